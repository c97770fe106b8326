using Quarotor.Common.GUI;

/// <summary>
/// HOMEのポップアップを閉じるボタン. The popup polls ClickAction, which is true once the press
/// has finished blinking.
/// </summary>
public class HMPopupCloseBtn : UGUIMenuButton
{
}
