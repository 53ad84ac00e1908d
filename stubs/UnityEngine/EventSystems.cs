// Stand-in for the Unity engine: UnityEngine.EventSystems; the queued touch goes to the handlers of the topmost UI object under it.
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class PointerEventData
	{
		public int pointerId;
		public Vector2 position, delta, pressPosition;
		public GameObject rawPointerPress, pointerPress, pointerDrag, pointerEnter;
		public bool dragging;
	}

	// Unity's EventSystem and raycaster in one: hit-tests the touch against the visible UI (an enabled
	// Graphic with raycastTarget, inside its RectTransform) and sends each event to the first object
	// up the parent chain that handles it.
	internal static class EventState
	{
		static PointerEventData data;

		internal static void Reset() { data = null; }

		static GameObject Hit(Vector2 p)
		{
			Host.Item top = Host.Visible().LastOrDefault(i => i.rect.HasValue && i.rect.Value.Contains(p)
				&& i.obj.GetComponents<UI.Graphic>().Any(g => g.enabled && g.raycastTarget));
			return top?.obj;
		}

		static T Handler<T>(GameObject g) where T : class
		{
			for (Transform t = g?.transform; t != null; t = t.parent)
			{
				T h = t.gameObject.GetComponents<T>().FirstOrDefault(c => !(c is Behaviour b) || b.isActiveAndEnabled);
				if (h != null) return h;
			}
			return null;
		}
		static GameObject Owner<T>(GameObject g) where T : class => (Handler<T>(g) as Component)?.gameObject;

		internal static void Deliver()
		{
			if (Input.touchCount == 0) return;
			// Only the first touch is followed; Unity's input module tracks each touch.
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began)
			{
				GameObject hit = Hit(t.position);
				data = new PointerEventData { position = t.position, pressPosition = t.position, rawPointerPress = hit, pointerEnter = hit };
				if (hit == null) return;
				// Enter and exit reach only the nearest handler, at press and release; Unity sends
				// them up the whole hierarchy as the pointer crosses objects.
				Handler<IPointerEnterHandler>(hit)?.OnPointerEnter(data);
				data.pointerPress = Owner<IPointerDownHandler>(hit) ?? Owner<IPointerClickHandler>(hit);
				Handler<IPointerDownHandler>(hit)?.OnPointerDown(data);
				data.pointerDrag = Owner<IDragHandler>(hit) ?? Owner<IBeginDragHandler>(hit);
				return;
			}
			if (data == null || data.rawPointerPress == null) return;
			data.delta = t.position - data.position;
			data.position = t.position;
			if (t.phase == TouchPhase.Moved && data.pointerDrag != null)
			{
				// Any move starts the drag at once; Unity waits for the pointer to pass the
				// EventSystem's drag threshold.
				if (!data.dragging) { data.dragging = true; Handler<IBeginDragHandler>(data.pointerDrag)?.OnBeginDrag(data); }
				Handler<IDragHandler>(data.pointerDrag)?.OnDrag(data);
			}
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
			{
				if (data.dragging && data.pointerDrag != null) Handler<IEndDragHandler>(data.pointerDrag)?.OnEndDrag(data);
				if (data.pointerPress != null) Handler<IPointerUpHandler>(data.pointerPress)?.OnPointerUp(data);
				GameObject now = Hit(t.position);
				if (!data.dragging && now != null && Owner<IPointerClickHandler>(now) == Owner<IPointerClickHandler>(data.rawPointerPress))
					Handler<IPointerClickHandler>(now)?.OnPointerClick(data);
				if (data.pointerEnter != null) Handler<IPointerExitHandler>(data.pointerEnter)?.OnPointerExit(data);
				data = null;
			}
		}
	}
}
