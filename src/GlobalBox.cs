using UnityEngine;
using Quarotor.Foundation;
using Quarotor.Common.Audio;
using Quarotor.Common.Network;
using Quarotor.Common.GUI;
using Quarotor.Common.Resource;

/// <summary>
/// シーンをまたいで残る共通オブジェクト.
/// BaseView.Awake creates it once from Prefabs/Common/GlobalBox; SetChildObj then puts up, under
/// it, the singletons every view fetches and the common load panel. Children live as long as it.
/// </summary>
public class GlobalBox : SingletonMonoBehaviour<GlobalBox>
{
	#region Definition
	/// <summary>
	/// 子オブジェクトのPrefabの置き場.
	/// </summary>
	private const string ChildPrefabRoot = "Prefabs/Common/";
	#endregion // Definition

	#region Member
	private Transform globalCanvas;
	private Transform globalCanvasUIRoot;
	private Transform mainFunctionCanvas;
	private LoadPanelFullScreen loadPanel;
	#endregion // Member

	#region Property
	/// <summary>
	/// 全シーン共通のキャンバス (popups over every view).
	/// </summary>
	public Transform GlobalCanvas
	{
		get
		{
			if (globalCanvas == null)
			{
				globalCanvas = transform.FindChild("globalBoxCanvas");
			}
			return globalCanvas;
		}
	}

	/// <summary>
	/// 共通キャンバスのUIの親.
	/// </summary>
	public Transform GlobalCanvasUIRoot
	{
		get
		{
			if (globalCanvasUIRoot == null)
			{
				globalCanvasUIRoot = GlobalCanvas.FindChild("basePanel");
			}
			return globalCanvasUIRoot;
		}
	}

	/// <summary>
	/// MainFunctionの置き場.
	/// </summary>
	public Transform MainFunctionCanvas
	{
		get
		{
			if (mainFunctionCanvas == null)
			{
				mainFunctionCanvas = transform.FindChild("mainFunctionCanvas");
			}
			return mainFunctionCanvas;
		}
	}

	/// <summary>
	/// 共通ロードパネル.
	/// </summary>
	public LoadPanelFullScreen LoadPanel
	{
		get
		{
			return loadPanel;
		}
	}
	#endregion // Property

	#region Unity
	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 子オブジェクトの生成. AppData comes first, as the others read it.
	/// </summary>
	public void SetChildObj()
	{
		PutChild<AppData>(transform);
		PutChild<GoogleAnalyticsEventSender>(transform);
		PutChild<CustomInputManager>(transform);
		PutChild<SoundManager>(transform);
		PutChild<WWWManager>(transform);
		PutChild<AssetBundlesManager>(transform);
		PutChild<AreaSelectData>(transform);
		PutChild<SceneLoader>(transform);
		PutChild<Purchase>(transform);
		PutChild<MainFunction>(MainFunctionCanvas);
		loadPanel = PutChild<LoadPanelFullScreen>(GlobalCanvas);
		loadPanel.name = "LoadPanel";
	}

	/// <summary>
	/// Prefabs/Common/(型名) を親の下に生成する.
	/// </summary>
	private T PutChild<T>(Transform parent) where T : MonoBehaviour
	{
		T child = Instantiate(Resources.Load<T>(ChildPrefabRoot + typeof(T).Name));
		child.name = typeof(T).Name;
		child.transform.SetParent(parent);
		child.transform.localScale = Vector3.one;
		child.transform.localPosition = Vector3.zero;
		return child;
	}
	#endregion // Method
}
