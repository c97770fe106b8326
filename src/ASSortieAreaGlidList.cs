/// <summary>
/// SortieAreaGlidList / EventSortieMap の送信データ
/// </summary>
public class ASSortieAreaGlidList
{
	/// <summary>
	/// 選択した都道府県ID
	/// </summary>
	public int prefid;
}
