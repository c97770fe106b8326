/*
 * Shared base for screens. Awake makes sure a "GlobalBox" object exists, caches the app
 * singletons, prepares MainFunction and applies the saved volume settings at the end of the frame.
 * Open, Close and Switch only change the object's active state. FindLockClick caches every
 * ClickableObj under the view, inactive ones included, and LockClick and UnlockClick act on that
 * cached set alone.
 */
using UnityEngine;
using System.Collections;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

public class BaseView : CustomBehaviour
{

    /// <summary>AppData</summary>
    protected AppData appData;
    /// <summary>SoundManager</summary>
    protected SoundManager soundManager;
    /// <summary>CustomInputManager</summary>
    protected CustomInputManager inputManager;
    /// <summary>WWWManager</summary>
    protected WWWManager netManager;
    /// <summary>AssetBundlesManager</summary>
    protected AssetBundlesManager bundleManager;
    /// <summary>MainFunction</summary>
    protected MainFunction mainFunction;
    /// <summary>SceneLoader</summary>
    protected SceneLoader sceneLoader;
    /// <summary>LoadPanelFullScreen</summary>
    protected LoadPanelFullScreen loadPanel;
    /// <summary> エリア選択専用シングルトン </summary>
    protected AreaSelectData areaDate;

    /// <summary>クリック可能オブジェクトたち</summary>
    private ClickableObj[] listClickable;


    protected virtual void Awake()
    {
        //ここはシーン変わってもあるので探す
        if(GameObject.Find("GlobalBox") == null)
        {
            // Created before the singletons are read, since loadPanel below is taken from the
            // GlobalBox instance.
            GlobalBox go = Instantiate(Resources.Load<GlobalBox>("Prefabs/Common/GlobalBox"));
            go.SetChildObj();
            // Instantiate names the copy with a "(Clone)" suffix, so renaming keeps the Find check
            // above matching on later Awakes.
            go.name = "GlobalBox";
        }
        // シングルトンなのでGetInstanceしてくる
        this.appData         = SingletonMonoBehaviour<AppData>.Instance;
        this.soundManager    = SingletonMonoBehaviour<SoundManager>.Instance;
        this.inputManager    = SingletonMonoBehaviour<CustomInputManager>.Instance;
        this.netManager      = SingletonMonoBehaviour<WWWManager>.Instance;
        this.bundleManager   = SingletonMonoBehaviour<AssetBundlesManager>.Instance;
        this.mainFunction    = SingletonMonoBehaviour<MainFunction>.Instance;
        this.mainFunction.Prepare();
        this.mainFunction.RefreshAllText();
		// Prepare()を呼んだ後にGetInstance()しないと初期化前の値を取ってしまう

        this.sceneLoader     = SingletonMonoBehaviour<SceneLoader>.Instance;
        this.loadPanel       = SingletonMonoBehaviour<GlobalBox>.Instance.LoadPanel;
        this.areaDate        = SingletonMonoBehaviour<AreaSelectData>.Instance;

        //Start()等だと初回時にコンフィグが確実に反映出来ないのでコルーチンで吸収する
        StartCoroutine(this.ApplicateConfData());
    }

    /// <summary>コンフィグの反映を行う</summary>
    private IEnumerator ApplicateConfData()
    {
        // If the object is deactivated before the frame ends, the coroutine stops and no volume is
        // applied.
        yield return new WaitForEndOfFrame();
        soundManager.SetBgmVolume(appData.savedata.volumeBGM);
        soundManager.SetSeVolume(appData.savedata.volumeSE);
        soundManager.SetVoiceVolume(appData.savedata.volumeVoice);
    }

    /// <summary>
    /// 最初に命令して開く方のメソッド
    /// 開く場合ほぼ共通ですので継承した先でも使えますが
    /// 継承先で使う場合はSetParent()等で親子関係を先に行っておいてください
    /// </summary>
    public virtual void Open()
	{
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// 最初に命令して閉じる方のメソッド
    /// 閉じる場合ほぼ共通ですので継承した先でも使えますが
    /// 継承先で使う場合はSetParent()等で親子関係を削除しておいてください
    /// </summary>
    public virtual void Close()
	{
        this.gameObject.SetActive(false);
    }

    public virtual void Switch(){
		// Toggles the object's own active flag, not activeInHierarchy, so under an inactive parent
		// the view can stay hidden after switching on.
		this.gameObject.SetActive(!gameObject.activeSelf);
    }


    /// <summary>
    /// クリック可能オブジェクトを子孫から探す
    /// 継承先でStart()等を使う場合は必ずル―トにします
    /// </summary>
    protected ClickableObj[] FindLockClick()
    {
        // 自分と子孫からクリック可能オブジェクトを探す
        listClickable = GetComponentsInChildren<ClickableObj>(true);
        // Objects added after this call are not covered by LockClick or UnlockClick until it runs
        // again.
        return listClickable;
    }

    /// <summary>
    /// オブジェクトたちのロック/アンロック切り替え
    /// </summary>
    /// <param name="isLock">ロック：true アンロック：false</param>
    private void SetLockClick(bool isLock)
    {
        // Before FindLockClick has run, locking and unlocking do nothing.
        if(listClickable == null) return;
        foreach(ClickableObj clickable in listClickable)
        {
            clickable.SetLock(isLock);
        }
    }

    /// <summary>
    /// クリック可能オブジェクトたちをアンロック
    /// </summary>
    protected void UnlockClick()
    {
        SetLockClick(false);
    }

    /// <summary>
    /// クリック可能オブジェクトたちをロック
    /// </summary>
    protected void LockClick()
    {
        SetLockClick(true);
    }

}
