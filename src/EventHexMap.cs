/// <summary>
/// イベントヘックスマップデータ（EventSortieMap の応答。AreaSelectView.eventHexMapData）
/// </summary>
public class EventHexMap
{
}
