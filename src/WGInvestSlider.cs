/*
 * Forwards slider movement to WeaponGirlMake.InputInvestVal with this slider's type. The lookup
 * result is used without a null check.
 */
using UnityEngine;
using Quarotor.Common.GUI;
using UnityEngine.UI;

public class WGInvestSlider : MonoBehaviour
{
	WeaponGirlMake weaponGirlMake	= null;
	/// <summary>
	/// Passed unchanged to InputInvestVal on every move.
	/// </summary>
	public int	type = 0;

	private WeaponGirlMake _WeaponGirlMake
	{
		get
		{
			if (weaponGirlMake == null)
			{
				weaponGirlMake = GameObject.Find("WeaponGirlMakeDisp").GetComponent<WeaponGirlMake>();
			}
			return	weaponGirlMake;
		}
	}
		
	public void OnMove()
	{
		_WeaponGirlMake.InputInvestVal( type );
	}
}
