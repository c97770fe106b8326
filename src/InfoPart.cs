/*
 * Shows one icon and text pair found on child objects. SetInfoIcon maps an information type to a
 * status icon under Images/Common/StatusIcon/, SetInfoString replaces only the text, and SetInfo
 * takes a full Resources path and text together.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPart : MonoBehaviour {
  #region member
  Image imgInfoIcon;
  Text lblInfo;

  Image ImageInfoIcon {
    get {
      // Both children are looked up by name on first use and cached.
      if (imgInfoIcon == null) imgInfoIcon = transform.FindChild("imgInfoIcon").GetComponent< Image >();
      return imgInfoIcon;
    }
  }

  Text LabelInfo {
    get {
      if (lblInfo == null) lblInfo = transform.FindChild("lblInfo").GetComponent< Text >();
      return lblInfo;
    }
  }
  #endregion member

  public void SetInfoIcon(CombatDef.InfomationType infoType) {
    // Enabled first so any type that sets a path shows its icon; only EquipOtherName or a failed
    // load hides it afterwards.
    ImageInfoIcon.enabled = true;
    string iconPath = string.Empty;
    switch (infoType) {
      // Some types share an icon: ParamDef with EquipArmor, and both sub-weapon slots.
      case CombatDef.InfomationType.ParamAtkToInfantry:
        iconPath = "05_atk_sol";
        break;
      case CombatDef.InfomationType.ParamAtkToArmor:
        iconPath = "04_atk_amr";
        break;
      case CombatDef.InfomationType.ParamAtkToAviation:
        iconPath = "06_atk_fly";
        break;
      case CombatDef.InfomationType.ParamDef:
      case CombatDef.InfomationType.EquipArmor:
        iconPath = "22_equip_Armor";
        break;
      case CombatDef.InfomationType.ParamMove:
        iconPath = "prm_move";
        break;
      case CombatDef.InfomationType.ParamDex:
        iconPath = "prm_hit";
        break;
      case CombatDef.InfomationType.ParamEva:
        iconPath = "prm_Avoidance";
        break;
      case CombatDef.InfomationType.ParamLuck:
        iconPath = "prm_luck";
        break;
      case CombatDef.InfomationType.ParamAmmo:
        iconPath = "11_bullet";
        break;
      case CombatDef.InfomationType.EquipItem:
        iconPath = "19_equip_Amulet";
        break;
      case CombatDef.InfomationType.EquipMainWeapon:
        iconPath = "20_equip_MainArmament";
        break;
      case CombatDef.InfomationType.EquipSubWeapon1:
      case CombatDef.InfomationType.EquipSubWeapon2:
        iconPath = "21_equip_AuxiliaryArmament";
        break;
      case CombatDef.InfomationType.EquipSubArmor:
        iconPath = "23_equip_AuxiliaryArmor";
        break;
      case CombatDef.InfomationType.EquipRifle:
        iconPath = "13_equip_rifle";
        break;
      case CombatDef.InfomationType.EquipAntiArmor:
        iconPath = "14_equip_AntiArmorWeapon";
        break;
      case CombatDef.InfomationType.EquipAntiAviation:
        iconPath = "15_equip_AntiAircraftFire";
        break;
      case CombatDef.InfomationType.EquipVehicle:
        iconPath = "17_equip_Vehicle-Helicopter";
        break;
      case CombatDef.InfomationType.EquipVehicleWeapon:
        iconPath = "18_equip_AutomotiveWeapon";
        break;
      // EquipWeaponName and any type not listed leave the path empty, so the previous sprite stays
      // and the icon remains enabled.
      case CombatDef.InfomationType.EquipWeaponName:
        break;
      case CombatDef.InfomationType.EquipOtherName:
        ImageInfoIcon.enabled = false;
        break;
    }

    if (!string.IsNullOrEmpty(iconPath)) {
      ImageInfoIcon.sprite = Resources.Load<Sprite>("Images/Common/StatusIcon/" + iconPath);
      // A path that loads no sprite hides the icon instead of showing an empty image.
      if (ImageInfoIcon.sprite == null) imgInfoIcon.enabled = false;
    }
  }

  public void SetInfoString(string infoStr) {
    LabelInfo.text = infoStr;
  }
  
  public void SetInfo(string iconPath, string infoStr) {
    // An empty path hides the icon; otherwise the path is loaded from Resources as given.
    if (string.IsNullOrEmpty(iconPath)) {
      ImageInfoIcon.enabled = false;
    } else {
      ImageInfoIcon.enabled = true;
      ImageInfoIcon.sprite = Resources.Load<Sprite>(iconPath);
    }
    LabelInfo.text = infoStr;
  }
}
