using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HPバーに関わるコントロールクラス
/// </summary>
public class HpBarCtrl : CustomBehaviour
{
	[SerializeField]
	UnitCommonParams commonParams;			// ユニットカテゴリーの共通パラメータ

	/// <summary>
	/// Kept so HpVarUpdate can re-apply the last value; it is stored even when hp is zero or less
	/// and the rest of setHp is skipped.
	/// </summary>
	private int _hp;						// 受け取ったHP値
	private int _maxHp;						// 最大HP値
	void OnDestroy() {
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// HP値の更新処理
	/// </summary>
	public void HpVarUpdate()
	{
		Slider slider = GetComponent<Slider>();
		// Assumes maxValue was already set by setHp; Slider clamps value to its current range.
		slider.value = (float)_hp;
	}

	/// <summary>
	/// HP設定
	/// </summary>
	/// <param name="hp">HP</param>
	/// <param name="maxHp">最大HP</param>
	public void setHp(int hp, int maxHp)
	{
		setHp (hp, maxHp, false);
	}
	public void setHp(int hp, int maxHp, bool isExp)
	{
		_hp = hp;
		_maxHp = maxHp;
		// At zero or negative HP the slider value and colours are left as they were.
		if(hp <= 0) return;

		Slider slider = GetComponent<Slider>();
		GameObject imageBgr = transform.FindChild("Background").gameObject;
		Image baseBgrImg = imageBgr.GetComponent<Image>();
		GameObject imageFill = transform.FindChild("FillArea/Fill").gameObject;
		Image baseFillImg = imageFill.GetComponent<Image>();

		// Value is set before maxValue, so while the old maximum is lower it gets clamped;
		// HpVarUpdate re-applies _hp afterwards.
		slider.value = (float) _hp;
		slider.maxValue = (float) maxHp;

		if (isExp) {
		} else {

		// HPにより色を変更する
		Color baseColor = commonParams.colorFine;
		// Integer percent, e.g. hp 37 of 50 gives 74, so slightly damaged. A maxHp of 0 throws,
		// and hp * 100 overflows above about 21 million.
		int persent = (hp * 100) / maxHp;

		if (persent <= RLDefine.BadlyDamageRate){
			baseColor = commonParams.colorBadlyDamaged;
		}
		else if (persent <= RLDefine.HalfDamageRate){
			baseColor = commonParams.colorHalfDamaged;
		}
		else if (persent <= RLDefine.SlightDamagedRate){
			baseColor = commonParams.colorSlightDamaged;
		}

		baseBgrImg.color = baseColor;
		baseFillImg.color = baseColor;
		}

		// Sets the value again now that maxValue is final, undoing any clamp from the first
		// assignment above.
		HpVarUpdate();

	}
}
