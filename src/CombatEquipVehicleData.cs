/// <summary>
/// Combat data of one vehicle. Kept in CombatGameData's JSON.
/// </summary>
public class CombatEquipVehicleData
{
	public string vehicleName { get; set; }
	/// <summary> Vehicle kind, as the equipment icon type of a vehicle slot. </summary>
	public int kindType { get; set; }
}
