/// <summary>
/// 出撃先のマス（AreaSelectData.grid）
/// </summary>
public class Grid
{
}
