/*
 * Shows one rebuild material slot: SetMaterialData fills it with a member and ClearMaterialDetail
 * empties it, and both reset the release flag. Update raises that flag when the release button is
 * clicked while a member is set. The flag stays up for the owner to read until one of those two
 * methods is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common.GUI;

/// <summary>
/// 再建造の素材枠. SetMaterialDataで素材を表示し, 解除ボタンが押されるとIsReleaseが立つ.
/// 持ち主(RemodelingPopup)が素材を外してClearMaterialDetailまたはSetMaterialDataを呼ぶと下りる.
/// </summary>
public class MaterialPanel : MonoBehaviour
{
	#region Member
	[SerializeField]
	private Text charaNameVal;					// 名前
	[SerializeField]
	private Text charaLevelVal;					// レベル
	[SerializeField]
	private Image charaBanner;					// バナー
	[SerializeField]
	private Image charaKind;					// 種別
	[SerializeField]
	private GameObject materialInfo;			// 素材ありの表示
	[SerializeField]
	private GameObject notSelect;				// 素材なしの表示
	[SerializeField]
	public UGUIMenuButton btnRelease;			// 解除ボタン

	private BattalionMember unitData;			// 素材の隊員
	private bool isRelease;						// 解除ボタンが押されたか
	#endregion // Member

	#region Property
	/// <summary>
	/// 素材の隊員.
	/// </summary>
	public BattalionMember Data {
		get { return unitData; }
	}

	/// <summary>
	/// 解除ボタンが押されたか.
	/// </summary>
	public bool IsRelease {
		get { return isRelease; }
	}
	#endregion // Property

	#region Unity
	void Update()
	{
		// An empty slot ignores the release button, so IsRelease can only become true while Data
		// is non-null.
		if (unitData != null && btnRelease.ClickAction()) {
			isRelease = true;
		}
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 素材を表示.
	/// </summary>
	public void SetMaterialData(BattalionMember data)
	{
		unitData = data;
		isRelease = false;
		charaNameVal.text = data.nickname;
		charaLevelVal.text = data.lv.ToString();
		// Without the resource manager the banner keeps whatever sprite it had before.
		if (RemodelingResourceManager.Instance != null) {
			charaBanner.sprite = RemodelingResourceManager.Instance.GetBannerSprite(this);
		}
		// The kind icon path is built from kind minus one and mrg.
		charaKind.sprite = Resources.Load<Sprite>(UnitDef.GetCharacterKindImagePath(data.kind - 1, data.mrg));
		materialInfo.SetActive(true);
		notSelect.SetActive(false);
		btnRelease.CashGameObject.SetActive(true);
	}

	/// <summary>
	/// 素材なしの表示に戻す.
	/// </summary>
	public void ClearMaterialDetail()
	{
		unitData = null;
		isRelease = false;
		materialInfo.SetActive(false);
		notSelect.SetActive(true);
		// Hiding the release button along with the data keeps a cleared slot from offering a
		// release.
		btnRelease.CashGameObject.SetActive(false);
	}
	#endregion // Method
}
