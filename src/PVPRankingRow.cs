/*
 * One row of the PVP ranking list. SetRankInfo colours the row and enables its Animator only for
 * the player's own entry. It shows a medal sprite for ranks 1 to 3 or the number otherwise, and
 * fills the leader's face, level, title, player name and unit name.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class PVPRankingRow : UGUIPanel {
    #region variable

    [Header("Ranking Sprites")] [SerializeField]
    Sprite[] spriteRank;

    [SerializeField] [Header("Rank Info")] Image imgRank;

    [SerializeField] Text lblRank;

    [Header("UnitInfo")] [SerializeField] Image imgUnitLeader;

    [SerializeField] Text lblLevel;

    [SerializeField] Text lblTitle;

    [SerializeField] Text lblPlayerName;

    [SerializeField] Text lblUnitName;

    [Space(5.0f)] [SerializeField] Image imgRowBack;

    [SerializeField] Button btnUnitDisp;
    public Button BtnUnitDisp {
        get { return btnUnitDisp; }
    }

    [SerializeField] Color colorNormal = Color.white;
    [SerializeField] Color colorPlayer = Color.white;
    
    private Animator _refAnimator;

    /// <summary>
    /// Looked up once on first use; RequireComponent guarantees the Animator is there.
    /// </summary>
    Animator animator {
        get {
            if (_refAnimator == null) {
                _refAnimator = GetComponent<Animator>();
            }

            return _refAnimator;
        }
    }
    #endregion

    #region PVP RankingModal

    public void SetRankInfo(PVPRankingModal.PVPRanking ranking, Sprite sprite) {
        // 自分かの判定
        bool isPlayer = (ranking.is_self != 0);

        // 自分か判定で当行の色を変更
        imgRowBack.color = (isPlayer) ? colorPlayer : colorNormal;
        // The Animator runs only on the player's row and stays off on every other row.
        animator.enabled = isPlayer;

        // A rank of zero or less leaves the rank image and label as they were. Each branch shows
        // its own control and hides the other.
        if (ranking.rank > 0) {
            if (ranking.rank <= 3) {
                lblRank.gameObject.SetActive(false);
                imgRank.gameObject.SetActive(true);

                // Ranks 1 to 3 map to entries 0 to 2, so spriteRank must hold at least three
                // sprites in rank order.
                imgRank.sprite = spriteRank[ranking.rank - 1];
            } else {
                imgRank.gameObject.SetActive(false);
                lblRank.gameObject.SetActive(true);

                lblRank.text = ranking.rank.ToString();
            }
        }

        // リーダーのユニット情報を表示
        imgUnitLeader.sprite = sprite;
        lblLevel.text = string.Format("Lv.{0}", ranking.lv);
        lblTitle.text = ranking.title;
        lblPlayerName.text = ranking.name;
        lblUnitName.text = ranking.unit_name;
    }

    #endregion
}
