/*
 * Shows a row of cost icons and a countdown label. CreateCost creates one icon per point of
 * capacity and lights the first `now` of them. UpdateCost with new data recolours those same
 * icons. SetTime starts a single coroutine. It counts the remaining seconds down, fires
 * delegateCallRevive at zero, repaints the icons and restarts from the recovery time, until the
 * stored data reports the cost as full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CostPanel : MonoBehaviour {
    #region variable

    public delegate void CallReviveCost();

    public CallReviveCost delegateCallRevive;

    [SerializeField] Sprite offSprite;

    [SerializeField] Sprite onSprite;

    [Header("time")] [SerializeField] Text lblTime;

    [Header("CostSetting")] [SerializeField]
    Transform transCostPanels;

    bool isStartTimer = false;
    int remainingTime;
    public int RemainingTime {
        get { return remainingTime; }
    }

    [SerializeField] Vector3 posCostStart = Vector3.zero;

    [SerializeField] Vector3 adjCostPos = new Vector3(100.0f, 0.0f, 0.0f);

    /// <summary>
    /// Holds the last data passed in. The timer coroutine and the private UpdateCost read max, now
    /// and recovery from it, so it changes only through CreateCost or UpdateCost(CostInfo).
    /// </summary>
    CostInfo costData = new CostInfo();

    List<Image> listCost = new List<Image>();

    #endregion

    #region CostPanel

    public void CreateCost(CostInfo costInfo) {
        costData = costInfo;

        Vector3 createLocalPos = posCostStart;
        // Each icon sits one adjCostPos step past the one before. With the default start of zero
        // and step of (100,0,0), the third icon lands at x = 200.
        for (int i = 0; i < costInfo.max; i++) {
            Image createObj = Instantiate<Image>(Resources.Load<Image>("Prefabs/PVPView/BC"));
            if (transCostPanels != null) {
                createObj.transform.SetParent(transCostPanels);
            } else {
                createObj.transform.SetParent(this.transform);
            }

            createObj.transform.localScale = Vector3.one;
            createObj.transform.localPosition = createLocalPos;
            createLocalPos += adjCostPos;

            // 発動できるかのステータスを取得
            if (i < costInfo.now) {
                createObj.sprite = onSprite;
            } else {
                createObj.sprite = offSprite;
            }

            listCost.Add(createObj);
        }

        // 残り時間を表示
        SetTime(costInfo.remain);
    }

    public void UpdateCost(CostInfo costInfo) {
        costData = costInfo;

        UpdateCost();

        // 残り時間を表示
        SetTime(costData.remain);
    }

    private void UpdateCost() {
        // Indexes listCost up to max, so CreateCost must already have built at least that many
        // icons.
        for (int i = 0; i < costData.max; i++) {
            if (i < costData.now) {
                listCost[i].sprite = onSprite;
            } else {
                listCost[i].sprite = offSprite;
            }
        }
    }
    #endregion

    #region time

    public void SetTime(int time) {
        remainingTime = time;

        DisplayTime(RemainingTime);

        // Only the first call starts the coroutine; later calls just reset the count it reads.
        if (!isStartTimer) {
            isStartTimer = true;
            StartCoroutine(TimeStart());
        }
    }

    IEnumerator TimeStart() {
        // This loop never changes now itself. It ends only after new data with now at max arrives
        // through UpdateCost(CostInfo); until then each expiry restarts the count from recovery.
        while (costData.now < costData.max) {
            while (RemainingTime > 0) {
                yield return new WaitForSeconds(1.0f);
                remainingTime--;
                DisplayTime(RemainingTime);
            }

            // リバイブ実行時のコールバック
            if (delegateCallRevive != null) {
                delegateCallRevive();
            }

            UpdateCost();
            SetTime(costData.recovery);
        }

        isStartTimer = false;
        DisplayTime(0);
    }

    void DisplayTime(int time) {
        lblTime.text = ConvertUtil.SecondsToMinutes(time);
    }
    #endregion

    #region Mono

    void OnDestroy() {
        if (offSprite != null) {
            Resources.UnloadAsset(offSprite.texture);
        }

        if (onSprite != null) {
            Resources.UnloadAsset(onSprite.texture);
        }
    }

    #endregion
}
