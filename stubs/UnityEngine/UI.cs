// Stand-in for the Unity engine: the UI (UnityEngine.UI) components and Canvas; Host's screen listing reads them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public int sortingOrder;
		public bool overrideSorting;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public float lineSpacing = 1f;
		public TextAnchor alignment;
	}

	public class Outline : MonoBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	// With SpriteSwap the target Image shows disabledSprite while not interactable.
	public class Selectable : MonoBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public Transition transition = Transition.ColorTint;
		public SpriteState spriteState;
		[SerializeField] bool m_interactable = true;
		Sprite normalSprite;
		public bool interactable
		{
			get => m_interactable;
			set
			{
				if (m_interactable == value) return;
				m_interactable = value;
				Image img = GetComponent<Image>();
				if (transition != Transition.SpriteSwap || img == null) return;
				// Here img.sprite itself is swapped and later restored, so reading sprite while
				// not interactable gives disabledSprite; Unity instead sets the Image's
				// overrideSprite and leaves sprite as it was.
				if (!value) { normalSprite = img.sprite; if (spriteState.disabledSprite != null) img.sprite = spriteState.disabledSprite; }
				else if (normalSprite != null) img.sprite = normalSprite;
			}
		}
		public bool IsActive() => isActiveAndEnabled;
		public bool IsInteractable() => m_interactable && isActiveAndEnabled;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[System.Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_isOn;
		public bool isOn { get => m_isOn; set { if (m_isOn == value) return; m_isOn = value; onValueChanged.Invoke(value); } }
		public void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
	}

	public class Slider : Selectable
	{
		public float minValue, maxValue = 1f;
		[SerializeField] float m_value;
		public float value { get => Mathf.Clamp(m_value, minValue, maxValue); set => m_value = Mathf.Clamp(value, minValue, maxValue); }
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class ScrollRect : MonoBehaviour
	{
		public bool horizontal = true, vertical = true;
	}
}
