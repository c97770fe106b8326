using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Quarotor.Foundation;

/// <summary>
/// シーン切り替え.
/// Every switch but AsyncNoWait first fades a cover (the loader) in over the screen; the cover
/// stays up across the load until the next view closes it (CloseLoader, or ForceCloseLoader).
/// </summary>
public class SceneLoader : SingletonMonoBehaviour<SceneLoader>
{
	#region Definition
	/// <summary>
	/// 切り替え演出の種類. Only AsyncNoWait switches with no cover; the Async types load with
	/// LoadSceneAsync.
	/// </summary>
	public enum SwitchType
	{
		Default,
		AsyncNoWait,
		AsyncAndWait,
		Fade,
		FADE,
		FadeToBlack,
		ALPHA_FADE_OUT,
		SW_FADE3D,
		SlideRight,
		HomeToResult,
		WaitAllSeqDoneWithLoader,
	}
	#endregion // Definition

	#region Member
	/// <summary>
	/// カバーのフェード秒数.
	/// </summary>
	[SerializeField]
	private float fadeTime = 0.3f;

	private Image imgCover;
	private bool isLoaderActive = false;
	private bool isLoading = false;
	private float closeCount = 0f;
	private Texture2D captureTex = null;
	#endregion // Member

	#region Property
	/// <summary>
	/// 遷移先のシーン名.
	/// </summary>
	public string NextSceneName { get; set; }

	/// <summary>
	/// 遷移元のシーン名.
	/// </summary>
	public string PrevSceneName { get; private set; }

	/// <summary>
	/// OrderListViewの開始タブ.
	/// </summary>
	public int OrderListViewStartTab { get; set; }

	/// <summary>
	/// UnitOrganizationViewの開始機能.
	/// </summary>
	public UODef.UOFunction uoStartFunction { get; set; }

	/// <summary>
	/// InvestigationViewが最初に開く機能.
	/// </summary>
	public IVDefine.InvestigationStartFunction ivStartFunction { get; set; }
	#endregion // Property

	#region Unity
	private void Awake()
	{
		if (this != Instance)
		{
			Destroy(this);
			return;
		}
		imgCover = transform.FindChild("loaderCanvas").FindChild("imgCover").GetComponent<Image>();
		imgCover.gameObject.SetActive(false);
	}
	#endregion // Unity

	#region Method
	/// <summary>
	/// 次のシーンへ. A switch asked for while one is under way is ignored.
	/// </summary>
	public void LoadNextScene(string sceneName, SwitchType type, float waitTime = 0f)
	{
		if (isLoading)
		{
			return;
		}
		PrevSceneName = SceneManager.GetActiveScene().name;
		NextSceneName = sceneName;
		StartCoroutine(LoadRoutine(sceneName, type, waitTime));
	}

	private IEnumerator LoadRoutine(string sceneName, SwitchType type, float waitTime)
	{
		isLoading = true;
		if (type != SwitchType.AsyncNoWait && !isLoaderActive)
		{
			isLoaderActive = true;
			closeCount = 0f;
			imgCover.gameObject.SetActive(true);
			for (float count = 0f; count < fadeTime; count += Time.deltaTime)
			{
				imgCover.SetAlpha(count / fadeTime);
				yield return null;
			}
			imgCover.SetAlpha(1f);
		}
		if (waitTime > 0f)
		{
			yield return new WaitForSeconds(waitTime);
		}
		isLoading = false;
		if (type == SwitchType.AsyncNoWait || type == SwitchType.AsyncAndWait)
		{
			SceneManager.LoadSceneAsync(sceneName);
		}
		else
		{
			SceneManager.LoadScene(sceneName);
		}
	}

	/// <summary>
	/// カバーが出ているか.
	/// </summary>
	public bool IsLoaderActive()
	{
		return isLoaderActive;
	}

	/// <summary>
	/// カバーを閉じる. Called each frame, it fades the cover out and answers true once it is gone.
	/// </summary>
	public bool CloseLoader()
	{
		if (!isLoaderActive)
		{
			return true;
		}
		// The cover of a switch under way is the next scene's to close.
		if (isLoading)
		{
			return false;
		}
		closeCount += Time.deltaTime;
		if (closeCount >= fadeTime)
		{
			ForceCloseLoader();
			return true;
		}
		imgCover.SetAlpha(1f - closeCount / fadeTime);
		return false;
	}

	/// <summary>
	/// カバーを即座に閉じる (a switch under way is stopped).
	/// </summary>
	public void ForceCloseLoader()
	{
		StopAllCoroutines();
		isLoading = false;
		isLoaderActive = false;
		imgCover.gameObject.SetActive(false);
	}

	/// <summary>
	/// 画面のキャプチャ (a texture of the screen's size), kept until ReleaseCapture.
	/// </summary>
	public Texture2D CaptureScreen()
	{
		ReleaseCapture();
		captureTex = new Texture2D(Screen.width, Screen.height);
		return captureTex;
	}

	public void ReleaseCapture()
	{
		if (captureTex != null)
		{
			Destroy(captureTex);
			captureTex = null;
		}
	}
	#endregion // Method
}
