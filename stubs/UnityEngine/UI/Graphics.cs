// Stand-in for UnityEngine.UI's Graphic, Image, RawImage, Text, Selectable, Button, Toggle and CanvasScaler: data holders; Text and Button show on the screen print, and a tap (OnClick) on a Button runs its onClick.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (sprite != null && rt != null) rt.sizeDelta = sprite.rect.size;
		}
	}

	public class RawImage : MaskableGraphic { }

	public class Text : MaskableGraphic, IScreenText
	{
		public string text = "";
		public Font font;
		public string ScreenText { get { return text; } }
	}

	public class Selectable : UIBehaviour { }

	public class Button : Selectable, IScreenText
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public string ScreenText { get { return "[button]"; } }
		void OnClick() { onClick.Invoke(); }
	}

	public class Toggle : Selectable { }

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}
}
