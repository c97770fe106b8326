/*
 * Drives a speech balloon: PlayAnim activates the balloon object and then plays its "Action"
 * state, while SetMsg fills the label and SetSize gives the frame and the label the same size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class BaloonCtrl : CustomBehaviour {
	[SerializeField]
	private GameObject ObjBaloon;
	[SerializeField]
	private Animator animator;
    [SerializeField]
    private RectTransform rTransBase;
    [SerializeField]
    private Text lblMsg;
	private readonly int HashIDAction = Animator.StringToHash("Action");


	public void PlayAnim() {
        ObjBaloon.SetActive(true);
        animator.Play(HashIDAction);
	}

    public void SetMsg(string str){
        this.lblMsg.text = str;
    }

    public void SetSize(Vector2 size){
        this.rTransBase.sizeDelta = size;
        this.lblMsg.rectTransform.sizeDelta = size;
    }
}
