/*
 * Runs the character dictionary screen as a small state machine driven from Update. Start posts
 * the list request. While a request is in flight, every clickable object is locked, the load
 * circle shows and Update only polls the network. The answer then either fills resCDList and
 * starts the card list, or fills resCDDetail and opens the detail popup. Other parts ask for
 * actions by setting cdstat or cdStand, which Update consumes on its next frame: a detail request,
 * opening the standing picture, or closing a popup.
 */
using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.GUI;
using Quarotor.Common.Network;

/// <summary>
/// キャラ図鑑メインクラス
/// 一覧(CDBaseManager)、詳細ポップアップ(CDInfoManager)、立ち絵ポップアップ(CDStandManager)を切り替える.
/// 各部品は "MainCamera" という名前のオブジェクトからこのクラスを探す.
/// </summary>
public class CharaDictionaryView : BaseView
{
	#region field
	/// <summary> キャラカード一覧 (一覧の受信後に開始) </summary>
	[SerializeField]
	private CDBaseManager cdBaseManager;
	/// <summary> ポップアップのプレハブとボタン採択 </summary>
	[SerializeField]
	private CharaDictionaryDisp charaDictionaryDisp;
	/// <summary> 戻るボタン </summary>
	[SerializeField]
	private CDBackBtn backBtn;

	/// <summary> 詳細ポップアップの状態 (CharaDictionaryDisp.CD_DICT_BTN_*) </summary>
	[HideInInspector]
	public int cdstat;
	/// <summary> 立ち絵ポップアップの状態 (CharaDictionaryDisp.CD_DICT_BTN_*) </summary>
	[HideInInspector]
	public int cdStand;
	/// <summary> 選択中キャラの解放済み限界突破段階 </summary>
	[HideInInspector]
	public int stateNum;
	/// <summary> 選択中キャラのID </summary>
	[HideInInspector]
	public int selChID;
	/// <summary> 選択中キャラの詳細 </summary>
	public ResCDDetail resCDDetail = new ResCDDetail();

	private ResCDList resCDList = new ResCDList();
	private CDResourceManager resourceManager;
	private GameObject standObj;
	/// <summary>
	/// True from PostRequest until the answer arrives; meanwhile cdstat is not reset, so an action
	/// set during a request waits for it.
	/// </summary>
	private bool isConnecting;
	/// <summary>
	/// Tells UpdateConnect which answer type to deserialize; any API other than the list is read as
	/// a detail.
	/// </summary>
	private WWWDef.APIType connectingApi;
	#endregion

	#region property
	/// <summary> 詳細ポップアップ </summary>
	public GameObject popupObj { get; private set; }

	public CharaDictionaryDisp DictDisp
	{
		get { return charaDictionaryDisp; }
	}

	public CDResourceManager ResourceManager
	{
		// The component is looked up on first use and cached.
		get { return resourceManager ?? (resourceManager = GetComponent<CDResourceManager>()); }
	}
	#endregion

	#region unity
	protected override void Awake()
	{
		base.Awake();
		// The card list stays inactive until UpdateConnect has stored the list answer and
		// activates it.
		cdBaseManager.gameObject.SetActive(false);
		charaDictionaryDisp.Close();
	}

	void Start()
	{
		UAEventSender.SendViewCallEvent(GetType().FullName);
		SingletonMonoBehaviour<MainFunction>.Instance.HideMaterialInfo();
		PostRequest<ReqDetail>(WWWDef.APIType.CharaDictionaryList, null);
	}

	void Update()
	{
		if (isConnecting)
		{
			UpdateConnect();
			return;
		}

		// A close request for the standing picture is handled before cdstat, and cdStand is reset
		// so the close happens once.
		if (cdStand == CharaDictionaryDisp.CD_DICT_BTN_CLOSE)
		{
			cdStand = CharaDictionaryDisp.CD_DICT_BTN_NONE;
			Destroy(standObj);
			standObj = null;
		}

		switch (cdstat)
		{
			// Only the request is posted here; the popup opens in UpdateConnect once the answer is
			// in.
			case CharaDictionaryDisp.CD_DICT_BTN_INFO:
				ReqDetail req = new ReqDetail();
				req.chid = selChID;
				PostRequest(WWWDef.APIType.CharaDictionaryDetail, req);
				break;
			case CharaDictionaryDisp.CD_DICT_BTN_STAND:
				standObj = OpenPopup(charaDictionaryDisp.CreatePopupDictCharaStand());
				standObj.GetComponent<CDStandManager>();
				standObj.GetComponentInChildren<CDStandZoomNavi>();
				// 立ち絵のズーム
				transform.FindChild("StandZoom/StandCameraArea").GetComponent<CDCameraController>().target = standObj.transform.FindChild("StandUnit");
				break;
			case CharaDictionaryDisp.CD_DICT_BTN_CLOSE:
				Destroy(popupObj);
				popupObj = null;
				// Frees the detail bundles that CDInfoManager loaded for this popup.
				ResourceManager.ReleaseDetail();
				break;
		}
		// Reset on every frame that is not waiting for the network, so each cdstat value is acted
		// on once.
		cdstat = CharaDictionaryDisp.CD_DICT_BTN_NONE;
	}
	#endregion

	#region public
	/// <summary>
	/// 一覧のJSON
	/// </summary>
	public ResCDList ReadWriteJSON()
	{
		return resCDList;
	}

	/// <summary>
	/// 戻る: 立ち絵、詳細の順に閉じ、なければホームへ
	/// </summary>
	public void DoBackView()
	{
		if (standObj != null)
		{
			cdStand = CharaDictionaryDisp.CD_DICT_BTN_CLOSE;
			// Turning the overlay off lets CDInfoManager read its stand and close buttons again.
			popupObj.GetComponent<CDInfoManager>().OverrayImage.enabled = false;
		}
		else if (popupObj != null)
		{
			cdstat = CharaDictionaryDisp.CD_DICT_BTN_CLOSE;
		}
		else
		{
			SetIsLockClickableObj(true);
			sceneLoader.LoadNextScene("HomeView", SceneLoader.SwitchType.Default, 0.1f);
		}
	}

	/// <summary>
	/// シーン上のクリック可能オブジェクトをロック/アンロック
	/// </summary>
	public void SetIsLockClickableObj(bool isLock)
	{
		// FindObjectsOfType returns only active objects, so an object activated after this call
		// keeps its old lock state.
		foreach (ClickableObj obj in FindObjectsOfType<ClickableObj>())
		{
			obj.SetLock(isLock);
		}
	}

	public void ShowLoadCircle()
	{
		loadPanel.ShowUp(0f);
	}

	public void HideLoadCircle()
	{
		loadPanel.Hide(0f);
	}
	#endregion

	#region private
	private void PostRequest<T>(WWWDef.APIType type, T param)
	{
		SetIsLockClickableObj(true);
		ShowLoadCircle();
		connectingApi = type;
		isConnecting = true;
		// A null param, as for the list, posts with no body; any other value, such as a ReqDetail,
		// is sent as the parameters.
		if (param == null)
		{
			netManager.PostRequest(type);
		}
		else
		{
			netManager.PostRequest<T>(type, param);
		}
	}

	private void UpdateConnect()
	{
		// Polled once a frame from Update until the network manager reports Finish.
		if (netManager.WWWState != WWWDef.WWWState.Finish)
		{
			return;
		}
		isConnecting = false;
		SetIsLockClickableObj(false);
		HideLoadCircle();
		// On failure the network state is reset and nothing opens; the screen is already unlocked
		// and stays as it was.
		if (netManager.Result != WWWDef.Result.Success)
		{
			netManager.InitParams();
			return;
		}
		string json = netManager.GetReponsJSON();
		if (connectingApi == WWWDef.APIType.CharaDictionaryList)
		{
			resCDList = JsonUtil.Deserialize<ResCDList>(json);
			cdBaseManager.gameObject.SetActive(true);
		}
		else
		{
			resCDDetail = JsonUtil.Deserialize<ResCDDetail>(json);
			stateNum = resCDDetail.detail.state;
			popupObj = OpenPopup(charaDictionaryDisp.CreatePopupDictCharaInfo());
			popupObj.GetComponent<CDInfoManager>();
		}
	}

	private GameObject OpenPopup(GameObject prefab)
	{
		GameObject go = Instantiate(prefab);
		// Parented under this view and reset to unit scale at its origin, so the prefab appears at
		// the view's position whatever its saved transform.
		go.transform.SetParent(transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.SetActive(true);
		return go;
	}
	#endregion

	/// <summary>
	/// 詳細(CharaDictionaryDetail)のリクエスト
	/// </summary>
	public class ReqDetail
	{
		/// <summary>
		/// The detail request's only field; Update fills it from selChID.
		/// </summary>
		public int chid;
	}
}
