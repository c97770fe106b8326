/*
 * Drives a pop-up panel that compares an attacking unit and weapon against a target. ShowInfo
 * activates the panel, starts the scale-up animation and fills the attacker side: sprite, name,
 * weapon name, a class-specific firepower stat and the weapon's best damage against the target's
 * class. It then fills the target side: sprite, name and class icon and label. Hide reuses the
 * same coroutine with showFlag cleared, so the panel shrinks and deactivates itself. Child widgets
 * are looked up by name on first use and cached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AttackInfoPanel : MonoBehaviour {
  #region member
  /// <summary>
  /// Seconds for a full open or close; ShowUpRoutine divides elapsed time by it to get a scale from
  /// 0 to 1.
  /// </summary>
  [SerializeField]
  float showTime = 0.2f;

  #region info ゲームオブジェクトの参照
  Transform refAttackerInfo;
  Image imgAttackerSD;
  Text lblAttackerName;
  InfoPart refAttackerStatus;
  Text lblWarning;
  Text lblWeaponName;
  InfoPart refAttackWeaponInfo;

  Transform refTargetInfo;
  Image imgTargetSD;
  Text lblTargetUnitName;
  Transform infoDefClass;
  Image imgDefClassIcon;
  Text lblDefClass;

  /// <summary>
  /// Each accessor below finds its child by name on first use and caches it, so the names must
  /// match the panel's hierarchy; a missing child makes the GetComponent call throw.
  /// </summary>
  Transform AttackerInfo {
    get {
      if (refAttackerInfo == null) refAttackerInfo = transform.FindChild("AttackerInfo");
      return refAttackerInfo;
    }
  }

  Image ImageAttackerSD {
    get {
      if (imgAttackerSD == null) imgAttackerSD = AttackerInfo.FindChild("imgUnitSD").GetComponent< Image >();
      return imgAttackerSD;
    }
  }

  Text LabelAttackerName {
    get {
      if (lblAttackerName == null) lblAttackerName = AttackerInfo.FindChild("lblUnitName").GetComponent< Text >();
      return lblAttackerName;
    }
  }

  InfoPart AttackerStatus {
    get {
      if (refAttackerStatus == null) refAttackerStatus = AttackerInfo.FindChild("AttackerStatus").GetComponent< InfoPart >();
      return refAttackerStatus;
    }
  }

  Text LabelWarning {
    get {
      if (lblWarning == null) lblWarning = AttackerInfo.FindChild("lblWarning").GetComponent< Text >();
      return lblWarning;
    }
  }

  Text LabelAttackerWeaponName {
    get {
      if (lblWeaponName == null) lblWeaponName = AttackerInfo.FindChild("lblWeaponName").GetComponent< Text >();
      return lblWeaponName;
    }
  }

  InfoPart AttackWeaponInfo {
    get {
      if (refAttackWeaponInfo == null) refAttackWeaponInfo = AttackerInfo.FindChild("AttackWeaponInfo").GetComponent< InfoPart >();
      return refAttackWeaponInfo;
    }
  }

  Transform TargetInfo {
    get {
      if (refTargetInfo == null) refTargetInfo = transform.FindChild("TargetInfo");
      return refTargetInfo;
    }
  }

  Image ImageTargetSD {
    get {
      if (imgTargetSD == null) imgTargetSD = TargetInfo.FindChild("imgUnitSD").GetComponent< Image >();
      return imgTargetSD;
    }
  }

  Text LabelTargetUnitName {
    get {
      if (lblTargetUnitName == null) lblTargetUnitName = TargetInfo.FindChild("lblUnitName").GetComponent< Text >();
      return lblTargetUnitName;
    }
  }

  Transform DefClassInfo {
    get {
      if (infoDefClass == null) infoDefClass = TargetInfo.FindChild("infoDefClass");
      return infoDefClass;
    }
  }

  Image ImageDefClassIcon {
    get {
      if (imgDefClassIcon == null) imgDefClassIcon = DefClassInfo.FindChild("imgInfoIcon").GetComponent< Image >();
      return imgDefClassIcon;
    }
  }

  Text LabelDefClass {
    get {
      if (lblDefClass == null) lblDefClass = DefClassInfo.FindChild("lblInfo").GetComponent< Text >();
      return lblDefClass;
    }
  }
  #endregion info ゲームオブジェクトの参照

  bool showFlag;
  /// <summary>
  /// Elapsed open time, clamped to 0..showTime and never reset, so reversing mid-animation
  /// continues from the current scale instead of jumping.
  /// </summary>
  float showCountTime;
  /// <summary>
  /// Handle to the running animation so it can be stopped before a new one starts; the routine
  /// clears it when it finishes.
  /// </summary>
  IEnumerator activeRoutine;
  #endregion member

  public bool ShowFlag {
    get {
      return showFlag;
    }
  }

  public void ShowInfo(CombatUnitObj attackerUnit, CombatUnitObj targetUnit, CombatWeaponData attackerUseWeapon) {
    // Activation must come before StartCoroutine, because Unity cannot start a coroutine on an
    // inactive object, and a finished Hide leaves the object inactive.
    gameObject.SetActive(true);
    showFlag = true;
    //アニメーション中断
    if(activeRoutine != null) {
      // Stopping the old routine keeps two coroutines from writing the scale in the same frame.
      StopCoroutine(activeRoutine);
      activeRoutine = null;
    }
    activeRoutine = ShowUpRoutine();
    StartCoroutine(activeRoutine);

    //Attacker情報設定
    ImageAttackerSD.sprite = attackerUnit.ImageSD.sprite;
    LabelAttackerName.text = attackerUnit.Data.nickName;
    LabelAttackerWeaponName.text = attackerUseWeapon.weaponName;
    int damage = 0;
    int[] damageTable = null;
    string message = string.Empty;
    // The target's class picks both the weapon's damage table and the prefix; the three infantry
    // kinds share one branch, and the same prefix labels the attacker's stat and the weapon
    // damage.
    switch(targetUnit.Data.unitClass) {
      case UnitDef.UnitClass.Infantry:
      case UnitDef.UnitClass.MechanizedInfantryGround:
      case UnitDef.UnitClass.MechanizedInfantryFlying:
        damageTable = attackerUseWeapon.atk_InfactryWithRangeTable;
        message = "対歩兵火力:";
        AttackWeaponInfo.SetInfoIcon(CombatDef.InfomationType.ParamAtkToInfantry);
        AttackerStatus.SetInfoIcon(CombatDef.InfomationType.ParamAtkToInfantry);
        AttackerStatus.SetInfoString(message + attackerUnit.Data.atk_Infantry);
        break;
      case UnitDef.UnitClass.Armar:
        damageTable = attackerUseWeapon.atk_ArmoredWithRangeTable;
        message = "対装甲火力:";
        AttackWeaponInfo.SetInfoIcon(CombatDef.InfomationType.ParamAtkToArmor);
        AttackerStatus.SetInfoIcon(CombatDef.InfomationType.ParamAtkToArmor);
        AttackerStatus.SetInfoString(message + attackerUnit.Data.atk_Armor);
        break;
      case UnitDef.UnitClass.Aviation:
        damageTable = attackerUseWeapon.atk_AviationWithRangeTable;
        message = "対航空火力:";
        AttackWeaponInfo.SetInfoIcon(CombatDef.InfomationType.ParamAtkToAviation);
        AttackerStatus.SetInfoIcon(CombatDef.InfomationType.ParamAtkToAviation);
        AttackerStatus.SetInfoString(message + attackerUnit.Data.atk_Aviation);
        break;
    }
    // Keeps the largest entry, starting from 0; for a table {0, 12, 8} damage becomes 12, while an
    // empty or all-zero table leaves 0.
    for (int i = 0; i < damageTable.Length; ++i) {
      if (damage < damageTable[i]) {
        damage = damageTable[i];
      }
    }
    // Positive damage is shown in cyan, zero in red.
    string msgDmg = damage.ToString().Color(damage > 0 ? Color.cyan : Color.red);
    AttackWeaponInfo.SetInfoString(message + msgDmg);

    // The warning label is visible only when no entry in the table exceeds 0.
    if (damage > 0) {
      LabelWarning.gameObject.SetActive(false);
    } else {
      LabelWarning.gameObject.SetActive(true);
      LabelWarning.text = "※この武器ではダメージを与える事が出来ません！".Color(Color.yellow);
    }

    ImageTargetSD.sprite = targetUnit.ImageSD.sprite;

    //Target情報設定
    LabelTargetUnitName.text = targetUnit.Data.unitName;
    // The icon path comes from UnitDef and is loaded from Resources every call.
    ImageDefClassIcon.sprite = Resources.Load<Sprite>(UnitDef.GetUnitClassIcon(targetUnit.Data.unitClass));
    LabelDefClass.text = "種別:" + UnitDef.GetUnitClassName(targetUnit.Data.unitClass);
  }

  public void Hide() {
    // Clearing the flag makes the shared routine count down; the GameObject must still be active
    // for StartCoroutine to succeed.
    showFlag = false;
    //アニメーション中断
    if (activeRoutine != null) {
      StopCoroutine(activeRoutine);
      activeRoutine = null;
    }
    activeRoutine = ShowUpRoutine();
    StartCoroutine(activeRoutine);
  }

  IEnumerator ShowUpRoutine() {
    float nextScale = 0.0f;
    while (true) {
      if (showFlag) {
        // Example: showTime 0.2 with 0.05 s frames reaches full scale after four frames.
        if (showCountTime < showTime) {
          showCountTime += Time.deltaTime;
        }
        if (showCountTime >= showTime) {
          showCountTime = showTime;
        }
        nextScale = showCountTime / showTime;
        transform.localScale = new Vector3(nextScale, nextScale, 1.0f);
        // Exact equality is reliable because the clamp above sets showCountTime to showTime
        // itself, so the division gives exactly 1.
        if (nextScale == 1.0f) {
          activeRoutine = null;
          break;
        }
      } else {
        if (showCountTime > 0.0f) {
          showCountTime -= Time.deltaTime;
        }
        if (showCountTime <= 0.0f) {
          showCountTime = 0.0f;
          nextScale = 0.0f;
        }
        nextScale = showCountTime / showTime;
        transform.localScale = new Vector3(nextScale, nextScale, 1.0f);
        // The count is clamped to 0 just above, so this comparison is exact; the panel then
        // deactivates itself.
        if (nextScale == 0.0f) {
          this.gameObject.SetActive(false);
          activeRoutine = null;
          break;
        }
      }
      yield return null;
    }
  }
}
