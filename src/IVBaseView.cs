using UnityEngine;

/// <summary>
/// 技術研究本部の各機能画面 (装備開発・装備破棄) の基底.
/// </summary>
public class IVBaseView : MonoBehaviour
{
	/// <summary>
	/// 画面を表示する.
	/// </summary>
	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 画面を閉じる.
	/// </summary>
	public virtual void Close()
	{
		gameObject.SetActive(false);
	}
}
