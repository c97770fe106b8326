/*
 * Shows the event-point result popup after a battle. CreatePopup loads the prefab, parents it and
 * calls SetData, which works out the point breakdown and starts WaitForLoad. WaitForLoad loads
 * every detail thumbnail and the enemy stand image through the bundle manager into dictBundles. It
 * then builds one row per detail, sets the enemy image and runs WaitForStaging. Staging counts
 * each label up in turn, and a touch can cut each step short; it ends with the scaling animation
 * and the next-button callback. Loaded sprite textures stay in dictBundles until OnDestroy unloads
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Quarotor.Common;
using Quarotor.Foundation;
using Quarotor.Common.Network;
using CombatResult = Quarotor.Common.Network.CombatResult;
using Quarotor.Common.Resource;

public class BREventPointGet : BasePopup
{
    /// <summary>
    /// Resources path of the popup prefab that CreatePopup instantiates.
    /// </summary>
    private const string EvPtGetPrefabPath = "Prefabs/BattleResult/Event/EventPointGet";

    /// <summary>
    /// Signature of the callback that WaitForStaging invokes after the last count-up and the end
    /// sound.
    /// </summary>
    public delegate void CreateNextfButton();

    private CreateNextfButton createCallback;

    [SerializeField]
    private Image imgEnemy;

    [SerializeField, Header("point")]
    private Text lblTotalCapPoint;

    [SerializeField]
    private Text lblCaution;

    [SerializeField]
    private Text lblMapClearPoint;

    [SerializeField]
    private Text lblTotalPoint;

    [SerializeField]
    private Text lblPossessionPoint;

    [SerializeField]
    private Animator animatorPossession;

    [SerializeField]
    private EvCapPointRow BaseRow;

    [SerializeField]
    private ScrollRect scrBonus;

    [SerializeField]
    private Animator textAnimator;

    [SerializeField]
    private Text lblBonusRate;

    [SerializeField]
    private Text lblNonCap;

    /// <summary>
    /// Clones made by CreateDtlRow, kept in creation order.
    /// </summary>
    private List<EvCapPointRow> listRow = new List<EvCapPointRow>();

    /// <summary>
    /// Play and Hide drive the bonus text animator; Scaling drives the possession animator at the
    /// end of staging.
    /// </summary>
    private readonly int HashIDPlay = Animator.StringToHash("Play");
    private readonly int HashIDHide = Animator.StringToHash("Hide");
    private readonly int HashIDScaling = Animator.StringToHash("Scaling");

    /// <summary>
    /// The score sound that is currently playing; each count-up stops it before starting a new one,
    /// so score sounds never overlap.
    /// </summary>
    private AudioSource audioSource;

    /// <summary>
    /// Kept so that WaitForLoad and WaitForLoadChara can read the details and enemy id after
    /// SetData has returned.
    /// </summary>
    private CombatResult.EventPoint resEventPoint;

    /// <summary>
    /// ptCap comes from res.bonus, ptWin is the raw win, ptWinBonus is the win after the rate,
    /// ptTotal is ptCap plus ptWinBonus, ptPossession is the holding before this battle and
    /// ptPossessioned is res.total.
    /// </summary>
    private int ptCap;
    private int ptWin;
    private int ptWinBonus;
    private int ptTotal;
    private int ptPossession;
    private int ptPossessioned;

    private bool isCapAnim;
    private bool isBonusAnim;

    /// <summary>
    /// Keyed by asset path, with one entry per distinct thumbnail plus the enemy stand image; the
    /// loading, row-building and OnDestroy code all share it.
    /// </summary>
    private Dictionary<string, CharaTumbnail> dictBundles = new Dictionary<string, CharaTumbnail>();

    /// <summary>
    /// Pairs a bundle key with its sprite; the sprite stays null until a load succeeds.
    /// </summary>
    private class CharaTumbnail
    {
        public string key;
        public Sprite sprite;
    }

    /// <summary>
    /// This callback can be called when button created.
    /// </summary>
    public void CallbackCreateNextBtn(CreateNextfButton callback)
    {
        // Only stored here; WaitForStaging calls it at its very end and skips it when it is null.
        createCallback = callback;
    }

    /// <summary>
    /// objDestroy
    /// </summary>
    private void OnDestroy()
    {
        // Unloads the texture behind each filled sprite; entries whose load never set a sprite are
        // passed over.
        if (dictBundles.Count > 0)
        {
            foreach (CharaTumbnail bundle in dictBundles.Values)
            {
                if (bundle.sprite != null)
                {
                    Resources.UnloadAsset(bundle.sprite.texture);
                    bundle.sprite = null;
                }
            }
            dictBundles.Clear();
        }
    }

    /// <summary>
    /// CreatePopUpWindow
    /// </summary>
    public static BREventPointGet CreatePopup(Transform parent, CombatResult.EventPoint resData)
    {
        // SetTransform and SetData run on the new instance, so the coroutines SetData starts
        // belong to that live object.
        BREventPointGet popup = UnityEngine.Object.Instantiate(Resources.Load<BREventPointGet>(EvPtGetPrefabPath));
        popup.SetTransform(parent);
        popup.SetData(resData);

        return popup;
    }

    /// <summary>
    /// Set Battle result data
    /// </summary>
    public void SetData(CombatResult.EventPoint res)
    {
        resEventPoint = res;

        // Loading yields at least one frame before staging reads the point fields, so setting
        // those fields after this call is still in time.
        StartCoroutine(WaitForLoad());

        ptCap = res.bonus;
        isCapAnim = (ptCap > 0);
        lblNonCap.enabled = !isCapAnim;

        ptWin = res.win;
        // Rounded up, e.g. win 101 at rate 150 gives 151.5, so 152.
        ptWinBonus = Mathf.CeilToInt(res.win * res.rate / 100f);
        ptTotal = ptCap + ptWinBonus;
        // The holding before this battle, e.g. total 1000 minus ptTotal 300 shows 700 first, and
        // staging later counts it up to 1000.
        ptPossession = res.total - ptTotal;
        ptPossessioned = res.total;

        // The rate is a percentage, so 150 becomes 1.5 in the label; the bonus animation runs only
        // above 1, meaning above 100.
        float rate = res.rate / 100f;
        lblBonusRate.text = string.Format("編成ユニットボーナス{0}倍", rate);

        isBonusAnim = (rate > 1f);

        // The count-up labels start at zero, while the possession label starts at the earlier
        // holding.
        lblTotalCapPoint.text = "0";
        lblMapClearPoint.text = "0";
        lblTotalPoint.text = "0";
        lblPossessionPoint.text = ptPossession.ToString();
    }

    /// <summary>
    /// Create unit row
    /// </summary>
    public void CreateDtlRow(List<CombatResult.EvPtDetail> dtls)
    {
        // A null or empty list creates no rows and leaves the caution label and the scroll content
        // size unchanged.
        if (dtls == null || dtls.Count < 1)
        {
            return;
        }

        // Each clone starts at the template's position and steps down by its own height, so the
        // rows stack without gaps; addCY sums those heights.
        Vector3 pos = BaseRow.CashTransform.localPosition;
        float addCY = 0;

        for (int i = 0; i < dtls.Count; i++)
        {
            EvCapPointRow dtlRow = Instantiate(BaseRow);
            dtlRow.CashTransform.SetParent(BaseRow.CashTransform.parent);
            dtlRow.CashTransform.localScale = Vector3.one;

            dtlRow.CashTransform.localPosition = pos;

            dtlRow.IsVisible = true;

            string path = UnitDef.GetSDImagePath(dtls[i].img);
            // The lookup expects WaitForLoadChara to have added this path. ret is true only for
            // rows of the addition kind, and once true it keeps the caution label on.
            bool ret = dtlRow.SetInfo(dtls[i], dictBundles[path].sprite);

            // 加算対象が含まれていたら
            lblCaution.enabled = ret ? true : lblCaution.enabled;

            // 座標と高さを調整
            pos.y -= dtlRow.CashRectTransform.sizeDelta.y;
            // Example: three rows 60 tall sit at y0, y0-60 and y0-120, and the content height
            // becomes 180.
            addCY += dtlRow.CashRectTransform.sizeDelta.y;

            listRow.Add(dtlRow);
        }

        // Content
        Vector2 scrContent = scrBonus.content.sizeDelta;
        // The content height is replaced by the summed row heights, and a normalized position of 1
        // scrolls to the top.
        scrContent.y = addCY;
        scrBonus.content.sizeDelta = scrContent;
        scrBonus.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// 演出の流れを待つ
    /// </summary>
    private IEnumerator WaitForStaging()
    {
        //  **  スタート演出
        yield return WaitForAnim(0.5f);

        //  **  基礎点の表示
        yield return WaitForPointUp(lblMapClearPoint, ptWin);

        //  **  ボーナス演出
        if (isBonusAnim)
        {
            // The bonus text shows for 1.7 s and hides for 0.3 s, then the map-clear label counts
            // on from ptWin to ptWinBonus.
            textAnimator.Play(HashIDPlay);
            yield return WaitForAnim(1.7f);
            textAnimator.Play(HashIDHide);
            yield return WaitForAnim(0.3f);

            //  **  基礎点の更新
            yield return WaitForPointUp(lblMapClearPoint, ptWinBonus, ptWin);
        }

        //  **  キャップ突破点の表示
        if (isCapAnim)
        {
            // With no cap points this label stays at 0, and SetData has already enabled the
            // non-cap label instead.
            yield return WaitForPointUp(lblTotalCapPoint, ptCap);
        }

        //  **  ボーナス獲得点の表示
        yield return WaitForPointUp(lblTotalPoint, ptTotal);

        //  **　 持ちポイント演出
        yield return WaitForPointUp(lblPossessionPoint, ptPossessioned, ptPossession);

        //  **  スコア加算の効果音を停止
        if (audioSource != null)
        {
            // Stops the last count-up's score sound before the end sound replaces it.
            audioSource.Stop();
        }

        // The callback runs only after every count has finished, so whatever it creates comes
        // after staging.
        animatorPossession.Play(HashIDScaling);
        audioSource = soundManager.PlaySE(GenAudioRes.SEClips.ScoreUPEnd);

        if (createCallback != null)
        {
            createCallback();
        }
    }

    /// <summary>
    /// ポイント加算演出が終了するまで待つ
    /// </summary>
    private IEnumerator WaitForPointUp(Text lblDisp, int achieveValue, int startValue = 0)
    {
        // Counts lblDisp linearly from startValue to achieveValue over one second, playing the
        // score sound.
        float elapsedTime = 0f;
        float waitTime = 1f;
        if (audioSource != null)
        {
            audioSource.Stop();
        }
        audioSource = soundManager.PlaySE(GenAudioRes.SEClips.ScoreUP);

        // Example: from 700 to 1000 at 0.5 s, the label shows 700 + (int)(0.5 × 300) = 850. A
        // touch sets elapsed to the full time, so that frame shows the target and the loop ends;
        // the final assignment keeps the exact target if truncation fell short.
        while (elapsedTime < waitTime)
        {
            elapsedTime += Time.deltaTime;
            yield return null;

            // シングルプレイ時のみタッチして終了。マルチプレイ時の厳密なジャッジは出来ないため。
            if (CustomInputManager.Instance.GetSingleTouchUp())
            {
                elapsedTime = waitTime;
            }

            // 加算演出
            int dispNum = (int)((elapsedTime / waitTime) * (achieveValue - startValue));
            dispNum += startValue;
            lblDisp.text = dispNum.ToString();
        }

        // 終了時の調整
        lblDisp.text = achieveValue.ToString();
    }

    /// <summary>
    /// 演出の流れを待つ
    /// </summary>
    private IEnumerator WaitForAnim(float waitTime = 1f)
    {
        // Waits waitTime seconds of frame time and does nothing else; a touch release ends the
        // wait at once.
        float elapsedTime = 0f;

        while (elapsedTime < waitTime)
        {
            elapsedTime += Time.deltaTime;
            yield return null;

            // シングルプレイ時のみタッチして終了。マルチプレイ時の厳密なジャッジは出来ないため。
            if (CustomInputManager.Instance.GetSingleTouchUp())
            {
                elapsedTime = waitTime;
            }
        }
    }

    /// <summary>
    /// timingToStart
    /// </summary>
    private IEnumerator WaitForLoad()
    {
        // リソース読み込み処理
        yield return WaitForLoadChara(resEventPoint.dtl);
        // Rows and the enemy image need the loaded sprites, so they are set only after loading;
        // the enemy key is built the same way as in WaitForLoadChara.
        CreateDtlRow(resEventPoint.dtl);
        imgEnemy.sprite = dictBundles[UnitDef.GetStandImagePath(UnitDef.UnitState.None, resEventPoint.charaCid)].sprite;
        imgEnemy.enabled = true;

        yield return WaitForStaging();
    }

    /// <summary>
    /// Grid以外の情報をアセットバンドルを通して読み込み。
    /// </summary>
    private IEnumerator WaitForLoadChara(List<CombatResult.EvPtDetail> dtls)
    {
        // 読み込みが必要なアセットリスト
        List<string> bundles = new List<string>();
        // Each thumbnail path not yet in dictBundles gets one entry and one request, so a repeated
        // path is requested once.
        if (dtls != null && dtls.Count > 0)
        {
            // サムネイル画像の取得
            foreach (CombatResult.EvPtDetail dtl in dtls)
            {
                string key = UnitDef.GetSDImagePath(dtl.img);
                if (!dictBundles.ContainsKey(key))
                {
                    CharaTumbnail bundle = new CharaTumbnail();
                    bundle.key = key;
                    dictBundles[key] = bundle;
                    bundles.Add(bundle.key);
                }
            }
        }

        // 敵キャラのイラスト画像
        {
            // The enemy stand image is requested every time, and its fresh entry replaces any
            // entry with the same key.
            string key = UnitDef.GetStandImagePath(UnitDef.UnitState.None, resEventPoint.charaCid);
            CharaTumbnail bundle = new CharaTumbnail();
            bundle.key = key;
            dictBundles[key] = bundle;
            bundles.Add(bundle.key);
        }

        // 全部まとめて読み込み
        ABDef.LoadState state = ABDef.LoadState.Connecting;
        // Every path is requested in one batch, and the state is polled once per frame until it
        // leaves Connecting.
        bundleManager.LoadAssetBundles(bundles.ToArray(), true);
        do
        {
            yield return null;
            state = bundleManager.UpdateLoadState();
        }
        while (state == ABDef.LoadState.Connecting);

        // バンドルの解放とクリア
        if (state == ABDef.LoadState.Success)
        {
            // Asset取得
            foreach (CharaTumbnail bundle in dictBundles.Values)
            {
                // Only entries still without a sprite are filled, each with the first Sprite of
                // its loader. On any other final state the sprites stay null and the loaders are
                // not released.
                if (bundle.sprite == null)
                {
                    bundle.sprite = bundleManager.LoaderList[bundle.key].GetBundleAssets<Sprite>()[0];
                }
            }

            bundleManager.ReleaseLoaderList();
        }
    }
}
