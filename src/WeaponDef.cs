/// <summary>
/// 装備の定義
/// </summary>
public static class WeaponDef
{
	#region 装備種別
	/// <summary>
	/// Equipment group; the values are the type numbers of the equipment data (1 weapon, 2 vehicle, 3 armor, 4 carried item).
	/// </summary>
	public enum EquipKind
	{
		Firearms = 1,		// 武器
		Vehicle = 2,		// 車両
		Armord = 3,			// 装甲
		CarringItem = 4,	// 携行品
	}

	/// <summary>
	/// Resources path of the kind icon. type is an EquipKind value; kind only matters for weapons, where it follows the UODef.EquipSlotIcon order 1 to 6.
	/// </summary>
	public static string GetEquipIconPath(int type, int kind)
	{
		return UODef.EquipSlotIcon[GetSlotRow(type), GetSlotColumn(type, kind)];
	}

	/// <summary>
	/// Kind label, read from the same cell of UODef.EquipSlotName. An unknown type or weapon kind gives an empty string.
	/// </summary>
	public static string GetEquipKindStr(int type, int kind)
	{
		return UODef.EquipSlotName[GetSlotRow(type), GetSlotColumn(type, kind)];
	}

	/// <summary>
	/// Armor is only in the slot-role row (row 1, column 4); every other group is in the kind row (row 0).
	/// </summary>
	private static int GetSlotRow(int type)
	{
		return (type == (int)EquipKind.Armord) ? 1 : 0;
	}

	/// <summary>
	/// Weapons use the kind column (1 rifle to 6 as in UODef, out of range gives the empty column 0);
	/// vehicles and armor use column 4, carried items column 6.
	/// </summary>
	private static int GetSlotColumn(int type, int kind)
	{
		switch ((EquipKind)type)
		{
			case EquipKind.Firearms:
				return (kind >= 1 && kind <= 6) ? kind : 0;
			case EquipKind.Vehicle:
			case EquipKind.Armord:
				return 4;
			case EquipKind.CarringItem:
				return 6;
			default:
				return 0;
		}
	}
	#endregion

	#region ソート設定
	/// <summary>
	/// Sort setting of one group. A new one is the default order, descending, as EquipmentPopup starts.
	/// </summary>
	public class EquipmentSort
	{
		public EquipmentSort()
		{
			sortMenu = UODef.EquipmentSortMenuList.Default;
			orderMenu = SortUtil.OrderMenuList.Descending;
		}
		public UODef.EquipmentSortMenuList sortMenu { get; set; }
		public SortUtil.OrderMenuList orderMenu { get; set; }
	}

	/// <summary>
	/// Last sort settings of the equipment popup, one instance per group, kept in the save data.
	/// </summary>
	public class AllEquipmentSort
	{
		public AllEquipmentSort()
		{
			fireSort = new EquipmentSort();
			vehicleSort = new EquipmentSort();
			armorSort = new EquipmentSort();
			amuletSort = new EquipmentSort();
		}
		public EquipmentSort fireSort { get; set; }
		public EquipmentSort vehicleSort { get; set; }
		public EquipmentSort armorSort { get; set; }
		public EquipmentSort amuletSort { get; set; }
	}
	#endregion
}
