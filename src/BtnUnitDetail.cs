using Quarotor.Common.GUI;

/// <summary>
/// 小隊パネルの詳細ボタン. 押下・点滅・有効/無効はUGUIMenuButtonのまま使う.
/// </summary>
public class BtnUnitDetail : UGUIMenuButton
{
}
