/*
 * Builds and refreshes a party display of six unit banners. CreateUnit destroys any banners under
 * this object, creates six fresh slots and fills them. UpdateUnit refills the banners already
 * present. Both copy the face sprites into faceList and go through SetUnit, which turns each
 * member into a UnitInfoData and hands it to the banner for that member's slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreateUnitBanner : MonoBehaviour {
    #region ID

    List<Sprite> faceList = new List<Sprite>();

    public bool isHPDisp = true;

    #endregion

    #region Mono

    void OnDestroy() {
        ReleaseList();
    }

    #endregion

    #region CreateUnitBanner

    // バナーを作成
    public void CreateUnit(List<UnitMember> memList, List<Sprite> spriteFaceList, int leaderIdx = 1) {
        ReleaseList();

        faceList = new List<Sprite>(spriteFaceList);

        // Passing true also finds inactive banners. Destroy only takes effect later in the frame,
        // so each banner is detached first to drop it from the hierarchy at once.
        foreach (UnitBannerInfo oldBanner in transform.GetComponentsInChildren<UnitBannerInfo>(true)) {
            oldBanner.transform.SetParent(null);
            Destroy(oldBanner.gameObject);
        }

        List<UnitBannerInfo> unitBanners = CreateUnitBase();
        SetUnit(memList, unitBanners, leaderIdx);
    }

    // バナーをアップデート
    public void UpdateUnit(List<UnitMember> memList, List<Sprite> spriteFaceList, int leaderIdx = 1) {
        // Only active banners are returned, in hierarchy order. The list is then indexed by slot,
        // so this expects the six banners CreateUnit built.
        UnitBannerInfo[] createBanners = transform.GetComponentsInChildren<UnitBannerInfo>();

        faceList = new List<Sprite>(spriteFaceList);

        List<UnitBannerInfo> unitBanners = new List<UnitBannerInfo>(createBanners);
        SetUnit(memList, unitBanners, leaderIdx);
    }

    // 先にバナーを作成しておく
    List<UnitBannerInfo> CreateUnitBase() {
        List<UnitBannerInfo> unitBanners = new List<UnitBannerInfo>();

        // Creates six empty slots numbered 1 to 6. With no unit data, each banner hides its HP
        // gauge until SetUnit fills it.
        for (int i = 0; i < 6; i++) {
            UnitBannerInfo createObj
                = Instantiate<UnitBannerInfo>(Resources.Load<UnitBannerInfo>("Prefabs/PVPView/charaBanner"));
            createObj.transform.SetParent(this.transform);
            createObj.transform.localScale = Vector3.one;
            createObj.transform.localPosition = PVPDef.BannerPos[i];

            createObj.SetUnitData(i + 1);
            unitBanners.Add(createObj);
        }

        return unitBanners;
    }

    // インスタンスにユニットの情報をセット
    void SetUnit(List<UnitMember> memList, List<UnitBannerInfo> ubiList, int leaderIdx = 1) {
        // faceList is read by the member's position, but the banner is picked by the member's
        // 1-based idx. A member with idx 3 fills ubiList[2] and gets order number 3.
        // spriteFaceList needs at least as many entries as memList, and slots that no member names
        // keep what they had.
        for (int i = 0; i < memList.Count; i++) {
            UnitInfoData uid = CreateUserUnitInfoData(memList[i], faceList[i]);

            int idx = memList[i].idx;

            // リーダーの場合は色を変更
            if (idx == leaderIdx) {
                uid.leader = 1;
            }

            ubiList[idx - 1].ChangeTxtColor(PVPDef.PVPColorIndex.ally);
            ubiList[idx - 1].SetUnitData(idx, uid);
        }
    }
    #endregion

    #region

    UnitInfoData CreateUserUnitInfoData(UnitMember memData, Sprite spriteFace) {
        UnitInfoData unitInfoData = new UnitInfoData();
        unitInfoData.lv = memData.lv;
        unitInfoData.kind = memData.kind;
        unitInfoData.mrg = memData.mrg;

        unitInfoData.hp_max = memData.hp_max;
        // With HP hidden, hp is set to hp_max so the banner's gauge reads full.
        if (isHPDisp) {
            unitInfoData.hp = memData.hp;
            int nState = (int)UnitDef.GetCurrentStateWithOnlyHP(memData.hp, memData.hp_max);
            if (nState > (int)UnitDef.CharacterStateWithOnlyHP.HURT) {
                nState = (int)UnitDef.CharacterStateWithOnlyHP.HURT;
            }
        } else {
            unitInfoData.hp = memData.hp_max;
        }

        unitInfoData.state = memData.state;
        unitInfoData.striker = memData.striker;

        // With no skills the skill array stays null, and UnitBannerInfo.ChangeInfo then leaves the
        // banner text alone.
        if (memData.skill.Count > 0) {
            unitInfoData.skillName = memData.skill[0].title;
            unitInfoData.skillDetail = memData.skill[0].info;
            // スキルの数だけ配列生成
            unitInfoData.skill = new UnitInfoSkillData[memData.skill.Count];
            for (int n = 0; n < memData.skill.Count; ++n) {
                unitInfoData.skill[n] = new UnitInfoSkillData();
                unitInfoData.skill[n].lv = memData.skill[n].lv;
                unitInfoData.skill[n].cls = memData.skill[n].cls;
                unitInfoData.skill[n].title = memData.skill[n].title;
                unitInfoData.skill[n].info = memData.skill[n].info;
            }
        }

        unitInfoData.faceImg = spriteFace;

        return unitInfoData;
    }

    void ReleaseList() {
        if (faceList.Count > 0) {
            foreach (Sprite sprite in faceList) {
                if (sprite != null) {
                }
            }

            faceList.Clear();
        }
    }
    #endregion
}
