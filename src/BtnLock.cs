/*
 * A menu button whose completed action flips a private lock flag, so each finished press toggles
 * IsLock; the Awake, Start and Update overrides only defer to the base button.
 */
using UnityEngine;
using Quarotor.Common.GUI;

public class BtnLock : UGUIMenuButton 
{
    private bool isLock;
    public bool IsLock
    {
        get
        {
            return isLock;
        }
        set
        {
            isLock = value;
        }
    }
    protected override void Awake()
    {
        base.Awake();
    }

	// Use this for initialization
	protected override void Start () 
	{
        base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
        base.Update();
	}
    protected override void ActionDone()
    {
        // ロックのトグル化をする
        isLock = !isLock;
    }
}
