/*
 * Plain data for one banner, filled by CreateUnitBanner and read by UnitBannerInfo. leader is
 * nonzero only for the leader, and skill stays null when the unit has no skills.
 */
using UnityEngine;

public class UnitInfoData {
    public int lv {
        get;
        set;
    }

    public int kind {
        get;
        set;
    }

    public int cls {
        get;
        set;
    }	// クラス（0:入っていない、1:ジョブ、2:合体、3:ストライカー）
    
    public int hp {
        get;
        set;
    }
    public int hp_max {
        get;
        set;
    }

    /// <summary>
    /// Passed directly to UnitDef.GetUnitStateIconPath to pick the damage icon.
    /// </summary>
    public int state {
        get;
        set;
    }

    // スキル
    public string skillName {
        get;
        set;
    }
    public string skillDetail {
        get;
        set;
    }
    public int striker {
        get;
        set;
    }

    public Sprite faceImg {
        get;
        set;
    }

    public int leader {
        get;
        set;
    }
    public UnitInfoSkillData[] skill {
        get;
        set;
    }

    public int mrg {
        get;
        set;
    }
}
