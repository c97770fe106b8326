/*
 * A list-node button for the discard screen that shows one owned item from the ArmsDiscard
 * instance and toggles whether it is selected. SetInfo reads the list matching the current tab to
 * fill the icon, kind and name. When a click finishes, ActionDone applies a limit of twenty
 * selections, then reports the node to ArmsDiscard and flips the local highlight.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class ARDiscardNodeBtn : UGUIMenuButton
{
    [SerializeField]
    private Image imgIcon;
    [SerializeField]
    private Text lblKindName;
    [SerializeField]
    private Text lblName;
    [SerializeField]
    private Image imgSelecte;

    private int nodeID;
    private bool isSelected;

    private ArmsDiscard armsDiscard { get { return ArmsDiscard.RefInstance; } }

    /// <summary>
    /// ボタン情報設定
    /// </summary>
    /// <param name="_nodeID"></param>
    /// <param name="_isSelected"></param>
    public void SetInfo(int _nodeID, bool _isSelected)
    {
        nodeID = _nodeID;
        isSelected = _isSelected;

        imgSelecte.enabled = isSelected ? true : false;

        // Tabs 0 to 3 read weapons, vehicles, tanks and items, passing equipment categories 1 to
        // 4. Tanks use eff_kind as their kind, and any other tab value leaves the previous icon
        // and labels in place.
        switch(armsDiscard.SelDispTab)
        {
            case 0:
                imgIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(1, armsDiscard.arDisOwnList.weapons[_nodeID].kind));
                lblKindName.text = WeaponDef.GetEquipKindStr(1, armsDiscard.arDisOwnList.weapons[_nodeID].kind);
                lblName.text = armsDiscard.arDisOwnList.weapons[_nodeID].name;
                break;
            case 1:
                imgIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(2, armsDiscard.arDisOwnList.vehicles[_nodeID].kind));
                lblKindName.text = WeaponDef.GetEquipKindStr(2, armsDiscard.arDisOwnList.vehicles[_nodeID].kind);
                lblName.text = armsDiscard.arDisOwnList.vehicles[_nodeID].name;
                break;
            case 2:
                imgIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(3, armsDiscard.arDisOwnList.tanks[_nodeID].eff_kind));
                lblKindName.text = WeaponDef.GetEquipKindStr(3, armsDiscard.arDisOwnList.tanks[_nodeID].eff_kind);
                lblName.text = armsDiscard.arDisOwnList.tanks[_nodeID].name;
                break;
            case 3:
                imgIcon.sprite = Resources.Load<Sprite>(WeaponDef.GetEquipIconPath(4, armsDiscard.arDisOwnList.items[_nodeID].kind));
                lblKindName.text = WeaponDef.GetEquipKindStr(4, armsDiscard.arDisOwnList.items[_nodeID].kind);
                lblName.text = armsDiscard.arDisOwnList.items[_nodeID].name;
                break;
        }
    }

    protected override void ActionDone()
    {
        base.Prepare();
        if (IsPointerIn()) OnPointerEnter();
        // With 20 nodes already selected, clicking an unselected node does nothing, but a selected
        // node can still be clicked to deselect it.
        if (!isSelected && armsDiscard.SelNodeCnt >= 20) return;
        armsDiscard.ActionSelectNode(nodeID);
        SetSelected();
    }

    /// <summary>
    /// ボタンの色状態変化
    /// </summary>
    public void SetSelected()
    {
        // This inverts the flag rather than setting it, so it must run exactly once per accepted
        // click to stay in step.
        isSelected = !isSelected;
        imgSelecte.enabled = isSelected ? true : false;
    }
}
