/*
 * Fills an equipment slot display from armour, vehicle or item data. Each setter first labels the
 * slot with an icon and title chosen by slot index and unit class, then writes the equipment name
 * into MainInfo. A null entry shows a dash instead. Only armour shows the durability row,
 * reporting damage as a percentage; the other setters and the null case hide it.
 */
using UnityEngine;

public class OtherEquipInfo : MonoBehaviour {
  #region member
  InfoPart refSlotInfo;
  InfoPart refMainInfo;
  InfoPart refArmorDurability;
  InfoPart SlotInfo {
    get {
      // Child parts are found by name on first use and cached.
      if (refSlotInfo == null) refSlotInfo = transform.FindChild("SlotInfo").GetComponent<InfoPart>();
      return refSlotInfo;
    }
  }

  InfoPart MainInfo {
    get {
      if (refMainInfo == null) refMainInfo = transform.FindChild("MainInfo").GetComponent<InfoPart>();
      return refMainInfo;
    }
  }

  InfoPart ArmorDurability {
    get {
      if (refArmorDurability == null) refArmorDurability = transform.FindChild("ArmorDurability").GetComponent<InfoPart>();
      return refArmorDurability;
    }
  }
  #endregion member

  public void SetSlotInfoAsArmor(CombatEquipArmorData data, UnitDef.UnitClass unitClass, int slotIndex) {
    // The slot label is set before the null check, so an empty slot still shows its title.
    SetSlotInfo(unitClass, slotIndex);

    if (data == null) {
      SetNullInfo();
      return;
    }

    ArmorDurability.gameObject.SetActive(true);
    string armorName = data.armorName;
    string invalid = string.Empty;
    // A broken armour gets a prefixed name and is reported at 100 percent in red.
    if (data.isBroken) {
      armorName = "【破損】" + data.armorName;
      invalid = "100％".Color(Color.red);
    } else {
      if (data.maxDurability > 0 && data.durability > 0) {
        // Shows damage taken, not durability left: durability 30 of 120 gives (1 - 0.25) * 100 =
        // 75; the int cast truncates fractions.
        int parsen = (int)((1.0f-((float)data.durability / (float)data.maxDurability)) * 100.0f);
        invalid = string.Format("{0}％", parsen).Color(Color.cyan);
      } else {
        // A zero maximum or zero remaining durability shows a dash.
        invalid = "―".Color(Color.white);
      }
    }
    ArmorDurability.SetInfoString("破損度:" + invalid);
    MainInfo.SetInfo(string.Empty, armorName);
  }

  public void SetSlotInfoAsVehicle(CombatEquipVehicleData data, UnitDef.UnitClass unitClass, int slotIndex) {
    ArmorDurability.gameObject.SetActive(false);
    SetSlotInfo(unitClass, slotIndex);

    if (data == null) {
      SetNullInfo();
      return;
    }
    MainInfo.SetInfo(string.Empty, data.vehicleName);
  }

  public void SetSlotInfoAsItem(CombatItemData data, UnitDef.UnitClass unitClass, int slotIndex) {
    ArmorDurability.gameObject.SetActive(false);
    SetSlotInfo(unitClass, slotIndex);

    if (data == null) {
      SetNullInfo();
      return;
    }

    string itemName = data.itemName;
    // A used item shows a dash instead of its name.
    if (data.isUsed) {
      itemName = "－";
    }
    MainInfo.SetInfo(string.Empty, itemName);
  }

  private void SetSlotInfo(UnitDef.UnitClass unitClass, int slotIndex) {
    string iconPath = string.Empty;
    string slotName = string.Empty;
    // The slot index is read as CombatUnitData.IndexType, and the titles come from
    // InfoTypeTitleStr indexed by the information type's integer value.
    switch ((CombatUnitData.IndexType)slotIndex) {
      case CombatUnitData.IndexType.ArmorOrVehicle:
        // Infantry use this slot for a vehicle; every other class uses it for armour.
        if (unitClass == UnitDef.UnitClass.Infantry) {
          iconPath = "17_equip_Vehicle-Helicopter";
          slotName = CombatDef.InfoTypeTitleStr[(int)CombatDef.InfomationType.EquipVehicle];
        } else {
          iconPath = "22_equip_Armor";
          slotName = CombatDef.InfoTypeTitleStr[(int)CombatDef.InfomationType.EquipArmor];
        }
        break;
      case CombatUnitData.IndexType.SubArmorOrVehicleWeapon:
        // Infantry get no icon or title for this slot, so SetInfo below hides the icon and clears
        // the label.
        if (unitClass == UnitDef.UnitClass.Infantry) {
        } else {
          iconPath = "23_equip_AuxiliaryArmor";
          slotName = CombatDef.InfoTypeTitleStr[(int)CombatDef.InfomationType.EquipSubArmor];
        }
        break;
      case CombatUnitData.IndexType.Accessory:
        iconPath = "19_equip_Amulet";
        slotName = CombatDef.InfoTypeTitleStr[(int)CombatDef.InfomationType.EquipItem];
        break;
    }
    string imgPath = string.Empty;
    // Without an icon the empty path makes SetInfo hide the icon image.
    if (!string.IsNullOrEmpty(iconPath)) {
      imgPath = "Images/Common/StatusIcon/" + iconPath;
    }
    SlotInfo.SetInfo(imgPath, slotName);
  }

  private void SetNullInfo() {
    MainInfo.SetInfo(string.Empty, "－");
    ArmorDurability.gameObject.SetActive(false);
  }
}
