/*
 * Relays slider movement to the ArmsMake component on the ArmsMakeDisp object, tagged with this
 * slider's type value.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

public class ARInvestSlider : MonoBehaviour {

	private ArmsMake armsMake;

	public int type;

	private ArmsMake _ArmsMake
	{
		get { return armsMake ?? (armsMake = GameObject.Find("ArmsMakeDisp").GetComponent<ArmsMake>()); }
	}

	public void OnMove()
	{
		_ArmsMake.InputInvestVal(type);
	}

}
