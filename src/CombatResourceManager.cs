/*
 * Loads combat sprites synchronously from Resources, with paths that UnitDef builds from a unit's
 * state and name. The cut-in sprite is loaded on request and kept with a finished flag, which is
 * set at once because Resources.Load blocks. Callers read CurrentReservedSprite after checking
 * IsReserveLoadFinished.
 */
using UnityEngine;
using Quarotor.Foundation;

/// <summary>
/// 戦闘画面の画像リソース：ユニットのバナーとカットインの立ち絵
/// </summary>
public class CombatResourceManager : SingletonMonoBehaviour<CombatResourceManager>
{
	#region Field
	private bool isReserveLoadFinished;
	private Sprite currentReservedSprite;
	#endregion

	#region Property
	/// <summary>
	/// 予約したカットイン立ち絵のロードが終わったか
	/// </summary>
	public bool IsReserveLoadFinished
	{
		get { return isReserveLoadFinished; }
	}

	/// <summary>
	/// 予約してロードしたカットイン立ち絵
	/// </summary>
	public Sprite CurrentReservedSprite
	{
		get { return currentReservedSprite; }
	}
	#endregion

	/// <summary>
	/// ユニットの状態に合わせたバナー画像
	/// </summary>
	public Sprite GetBannerSprite(CombatUnitObj unit)
	{
		// The state suffix is appended to the banner path, so each state has its own asset; a
		// missing asset gives null.
		return Resources.Load<Sprite>(UnitDef.GetBannerIconImagePath(unit.Data.state, unit.Data.unitName) + UnitDef.GetUnitStateSuffix(unit.Data.state));
	}

	/// <summary>
	/// 次のカットインの立ち絵のロードを始める
	/// </summary>
	/// <param name="unit">カットインするユニット</param>
	/// <param name="isPreload">先読みならtrue（ロードはすぐ終わるので区別しない）</param>
	public void StartLoadingCurrentCutInSprite(CombatUnitObj unit, bool isPreload)
	{
		currentReservedSprite = Resources.Load<Sprite>(UnitDef.GetStandImagePath(unit.Data.state, unit.Data.unitName));
		isReserveLoadFinished = true;
	}
}
