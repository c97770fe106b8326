// Stand-in for Unity UI's (UnityEngine.UI) ScrollRect, LayoutElement and GraphicRaycaster.
// There is no dragging or layout pass here: a scroll view keeps its content and position.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }

		[SerializeField] RectTransform m_Content;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_VerticalNormalizedPosition = 1f;

		/// <summary>The scrolled content; made (a child "Content") if the view was loaded without one.</summary>
		public RectTransform content
		{
			get
			{
				if (m_Content == null)
				{
					GameObject go = new GameObject("Content", typeof(RectTransform));
					go.transform.SetParent(transform, false);
					m_Content = (RectTransform)go.transform;
				}
				return m_Content;
			}
			set { m_Content = value; }
		}

		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }

		/// <summary>0 is the bottom, 1 the top.</summary>
		public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}

	public class LayoutElement : MonoBehaviour
	{
		[SerializeField] float m_MinHeight = -1f;

		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
	}

	public class GraphicRaycaster : MonoBehaviour { }
}
