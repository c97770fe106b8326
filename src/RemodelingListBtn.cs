/*
 * A menu button whose only addition is a write-only ActPlaySound property that stores the given
 * sound in the inherited actPlaySound field; its lifecycle overrides just call the base.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using GenAudioRes;

public class RemodelingListBtn : UGUIMenuButton 
{
    #region 属性

    public SEClips ActPlaySound {
        set {
            actPlaySound = value;
        }
    }
    #endregion

    #region Unityメソッド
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
    #endregion

}
