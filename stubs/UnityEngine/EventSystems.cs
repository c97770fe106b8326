// Stand-in for Unity's UnityEngine.EventSystems: the UI event system. There is no renderer to
// hit-test; while the runner's click is on, RaycastAll reports the object the pointer is on.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
	}

	public class EventSystem : MonoBehaviour
	{
		static EventSystem s_Current;

		/// <summary>The scene's event system; one (on no object) is made when there is none.</summary>
		public static EventSystem current
		{
			get
			{
				if (ReferenceEquals(s_Current, null) || s_Current.destroyed) s_Current = new EventSystem();
				return s_Current;
			}
			set { s_Current = value; }
		}

		void OnEnable() { s_Current = this; }

		/// <summary>The pointed object, while a click is on.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			GameObject go = Engine.Pointed;
			if (go != null) raycastResults.Add(new RaycastResult { gameObject = go });
		}
	}
}
