/*
 * Fills a PVP class summary from one PVPClassInfo: rank label or hiding image, win rate, win, loss
 * and battle counts, the previous class icon and rank points.
 */
using Quarotor.Common.GUI;
using UnityEngine;
using UnityEngine.UI;

public class PVPClassInfoPanel : UGUIPanel {
    #region variable

    [Header("Class Sprites")] [SerializeField]
    Sprite[] spriteClass;

    [Header("Ranking")] [SerializeField] Image imgRankHide;

    [SerializeField] Text lblRank;

    [Header("Record")] [SerializeField] Text lblWinRate;

    [SerializeField] Text lblWins;

    [SerializeField] Text lblLoses;

    [SerializeField] Text lblTotalCombat;

    [Header("Class / RankPoint")] [SerializeField] Text lblRankPoints;

    [SerializeField] Image imgUserClass;

    #endregion

    #region PVP RankingModal

    // クラス情報プレハブのステータスを変更↑
    public void SetClassInfo(PVPRankingModal.PVPClassInfo classInfo) {
        // ランク設定
        if (classInfo.rank > 0) {
            // Only a positive rank is printed. Zero or less clears the label and shows imgRankHide
            // in its place.
            lblRank.text = string.Format("{0}位", classInfo.rank);
            imgRankHide.gameObject.SetActive(false);
        } else {
            lblRank.text = string.Empty;
            imgRankHide.gameObject.SetActive(true);
        }

        // 勝利数
        lblWinRate.text = string.Format("{0}%", classInfo.WinRate());
        // The #,0 format groups thousands and prints zero as 0, so 12345 wins shows as 12,345勝.
        lblWins.text = string.Format("{0:#,0}勝", classInfo.win);
        lblLoses.text = string.Format("{0:#,0}敗", classInfo.Lose());
        lblTotalCombat.text = string.Format("{0:#,0}回", classInfo.total);

        // クラス
        int index = classInfo.cls_prev == PVPDef.PVPClass.Champion ? 6 : (int)classInfo.cls_prev - 1;
        // The champion takes the last slot (index 6) and values 1 to 6 take 0 to 5, so spriteClass
        // needs at least seven entries in that order.
        imgUserClass.sprite = spriteClass[index];

        // ポイント
        lblRankPoints.text = string.Format("{0:#,0}", classInfo.point);
    }

    #endregion
}
