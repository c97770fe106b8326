/// <summary>
/// DispatchList の送信データ
/// </summary>
public class ASDispatchList
{
	/// <summary>
	/// 選択した管轄地域ID
	/// </summary>
	public int aid;
}
