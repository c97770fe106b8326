/*
 * Holds the tunable constants for damage calculation as a ScriptableObject asset, each exposed
 * through a read-only property. The initializers only give the defaults for a new asset, since the
 * values saved in the asset replace them on load.
 */
using UnityEngine;

/// <summary>
/// ダメージ計算に使うパラメータ
/// </summary>
[System.Serializable]
public class DamageParamData : ScriptableObject{
	[SerializeField]
	float powBaseAttak = 0.7f;

	[SerializeField]
	float powDefaultDef = 0.7f;

	[SerializeField]
	float powRandomDef = 0.8f;

	[SerializeField]
	float ratioRandomDef = 4;

	[SerializeField]
	float criticalPow = 1.5f;

	[SerializeField]
	float powMLRSAttack	= 0.9f;

	public float PowBaseAttak {
		get {
			return powBaseAttak;
		}
	}

	public float PowDefaultDef {
		get {
			return powDefaultDef;
		}
	}

	public float PowRandomDef {
		get {
			return powRandomDef;
		}
	}

	public float RatioRandomDef {
		get {
			return ratioRandomDef;
		}
	}

	public float CriticalPow {
		get {
			return criticalPow;
		}
	}

	public float PowMLRSAttack {
		get {
			return powMLRSAttack;
		}
	}
}
