/// <summary>
/// Image names of the hex map chips under Images/AreaSelect/HexIcon/, as held and as liberated.
/// A chip type t reads entry t + 4 (types start at -4); both tables stay aligned entry for entry.
/// </summary>
public class PrfHexChipObj
{
	#region 定義
	/// <summary> Number of chip types, from -4 up. </summary>
	const int ChipTypeCount = 16;

	public static readonly string[] HexIconImgNames = MakeNames(string.Empty);

	public static readonly string[] HexIconImgNames_Liberation = MakeNames("_liberation");
	#endregion

	/// <summary>
	/// "hex_chip_00" ... with the suffix, one per chip type.
	/// </summary>
	static string[] MakeNames(string suffix)
	{
		string[] names = new string[ChipTypeCount];
		for (int i = 0; i < ChipTypeCount; i++) {
			names[i] = string.Format("hex_chip_{0:00}{1}", i, suffix);
		}
		return names;
	}
}
