/// <summary>
/// 遠征先一覧（DispatchList の応答。AreaSelectView.dispatchData）
/// </summary>
public class Dispatch
{
	#region 遠征先
	/// <summary>
	/// 遠征先
	/// </summary>
	public List_Dispatch[] list_dispatch { get; set; } = new List_Dispatch[0];
	#endregion
}
