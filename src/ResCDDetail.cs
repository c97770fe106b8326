/// <summary>
/// キャラ図鑑詳細(CharaDictionaryDetail)のレスポンス.
/// </summary>
public class ResCDDetail
{
	public Detail detail = new Detail();
}
