// Stand-in for UnityEngine.RectTransform and the UnityEngine.UI / UnityEngine.EventSystems types the game uses;
// not the real library. They hold values; there is no layout and no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine {

	public class RectTransform : Transform {
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.EventSystems {

	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData {
		public bool dragging;
		public Vector2 position;
		public Vector2 delta;
	}
}

namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
		public Font font;
	}

	public class Scrollbar : Behaviour {
		public float value;
		public float size = 0.2f;
	}

	/// <summary>A drag moves content.anchoredPosition by the pointer delta (vertical or horizontal as set).</summary>
	public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public Vector2 velocity;

		bool dragging;

		public virtual void OnBeginDrag(PointerEventData eventData) {
			if (!isActiveAndEnabled) return;
			dragging = true;
			velocity = Vector2.zero;
		}

		public virtual void OnDrag(PointerEventData eventData) {
			if (!dragging || !isActiveAndEnabled || content == null) return;
			Vector2 d = eventData.delta;
			if (!horizontal) d.x = 0f;
			if (!vertical) d.y = 0f;
			content.anchoredPosition = content.anchoredPosition + d;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }
	}
}
