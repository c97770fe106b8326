/*
 * Persistent singleton that holds the area-selection choices shared across scenes. It keeps the
 * selected region, prefecture, map and dispatch area, the scout and unit picks, and item, grid and
 * dispatch-list objects. Callers read and write the public fields directly. ClearAreaData resets
 * only the region, prefecture, map and dispatch-selection fields.
 */
using Quarotor.Foundation;
using Quarotor.Common.Network;

public class AreaSelectData : SingletonMonoBehaviour< AreaSelectData >
{
	#region 地域ソリューションの情報
	public int selJrsAreaID = 0;
	#endregion

	#region 都道府県ソリューションの情報
	public int  selPrefectureID = 0;
	#endregion

	#region HEXマップソリューションの情報
	// 選択したマップ情報
	public int selMapID		 = 0;
	public int selMapChipType = 0;
	public bool isSelectArea = false;
	public bool isSallyArea = false;
	public bool isEventMap = false;
	#endregion

	#region 派遣ソリューションの情報
	public bool isSelectExpd = false;
	#endregion

	#region 出撃決定で使うスカウト情報
	public SUSResDefine.ScoutType selectScout = SUSResDefine.ScoutType.None;
	public int selUnitID = 0;
	public bool isSupportRequest;
	public int scoutType = 0;
	public int selExpdAreaID;
	#endregion

	public UseItemInfo   selectItem  = new UseItemInfo();
	public Grid          grid        = new Grid();
    public List_Dispatch dispatch    = new List_Dispatch();

	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		// A duplicate destroys only this component, not its GameObject, so the instance that
		// matches Instance is the one kept across scene loads.
		if( this != Instance )
		{
			Destroy( this );
			return;
		}

		DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// 地域情報をクリアする
	/// </summary>
	public void ClearAreaData()
	{
		// Scout, unit, support, selExpdAreaID, item, grid and dispatch fields are not reset here.
		selJrsAreaID	= 0;
		selPrefectureID	= 0;
		selMapID		= 0;
		selMapChipType	= 0;
		isSelectArea	 = false;
		isSallyArea		= false;
		isEventMap		= false;
		isSelectExpd	= false;
	}
}
