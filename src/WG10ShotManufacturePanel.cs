/*
 * Shows the costs of a ten-shot manufacture and plays the line animation. Show activates the
 * panel, keeps the view, wires the start button and fills each cost label. The start button sets
 * the view's ivstat to MAKE_START. StartLineAnimation fires every line animator and calls the
 * callback once at least 6.5 seconds of real time have passed.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Quarotor.Foundation;
using Quarotor.Common.Resource;
using System;

public class WG10ShotManufacturePanel : MonoBehaviour
{
    private const float MinAnimShowTime = 6.5f;
    private const string ConsumptionText = " {0}×{1}";
	[SerializeField] private Text lblSpProductionConsumption	= null;
	[SerializeField] private Text lblFastProductionConsumption	= null;
	[SerializeField] private Text lblFuelConsumption   			= null;
	[SerializeField] private Text lblAmmoConsumption   			= null;
	[SerializeField] private Text lblSteelConsumption   		= null;
	[SerializeField] private UGUIMenuButton btnStart            = null;
	[SerializeField] private Animator[] lineAnimators           = null;

	private InvestigationView ivView = null;
    private static int AnimKeyLineStartHash = Animator.StringToHash("Start");
    private System.Action animWaitCallBack;

    public void Show(InvestigationView _ivView, MakeArmsGacha gatchaData)
	{
		gameObject.SetActive(true);

		ivView = _ivView;
		btnStart.onClick = OnClickStart;

		// Each label reads as the material name followed by × and the count. Fuel, ammo and steel
		// all show the same need_mat amount.
		lblSpProductionConsumption.text		= string.Format(ConsumptionText, "SP製造材", gatchaData.need_item);
		lblFastProductionConsumption.text	= string.Format(ConsumptionText, "高速製造材", gatchaData.need_rapid);
		lblFuelConsumption.text				= string.Format(ConsumptionText, "燃料", gatchaData.need_mat);
		lblAmmoConsumption.text				= string.Format(ConsumptionText, "弾薬", gatchaData.need_mat);
		lblSteelConsumption.text			= string.Format (ConsumptionText, "鋼材", gatchaData.need_mat);
	}

	private	void OnClickStart(ClickableObj sender)
	{
		(sender as UGUIMenuButton).Prepare();
		ivView.ivstat = (int)STAT.MAKE_START;
	}

    public void StartLineAnimation(System.Action callback)
    {
        foreach (var animator in lineAnimators)
        {
            animator.SetTrigger(AnimKeyLineStartHash);
        }
        // The callback is read only when the wait ends. If this is called again before then, both
        // running coroutines invoke the newest callback.
        animWaitCallBack = callback;
        StartCoroutine(WaitAnimationRoutine());
    }

    private IEnumerator WaitAnimationRoutine()
    {
        // Uses realtimeSinceStartup, so the wait is not affected by Time.timeScale.
        float time = Time.realtimeSinceStartup + MinAnimShowTime;
        while (Time.realtimeSinceStartup < time)
        {
            yield return null;
        }
        if (animWaitCallBack != null)
        {
            animWaitCallBack();
        }
    }
}
