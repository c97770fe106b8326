using UnityEngine;

/// <summary>
/// Transform, GameObject and RectTransform of this object, each fetched once and kept.
/// </summary>
public class CustomBehaviour : MonoBehaviour
{
	#region Member
	private Transform cashTransform;
	private GameObject cashGameObject;
	private RectTransform cashRectTransform;
	#endregion // Member

	#region Property
	/// <summary>
	/// キャッシュしたTransform.
	/// </summary>
	public Transform CashTransform
	{
		get
		{
			if (cashTransform == null)
			{
				cashTransform = transform;
			}
			return cashTransform;
		}
	}

	/// <summary>
	/// キャッシュしたGameObject.
	/// </summary>
	public GameObject CashGameObject
	{
		get
		{
			if (cashGameObject == null)
			{
				cashGameObject = gameObject;
			}
			return cashGameObject;
		}
	}

	/// <summary>
	/// キャッシュしたRectTransform (null on an object without one).
	/// </summary>
	public RectTransform CashRectTransform
	{
		get
		{
			if (cashRectTransform == null)
			{
				cashRectTransform = GetComponent<RectTransform>();
			}
			return cashRectTransform;
		}
	}
	#endregion // Property
}
