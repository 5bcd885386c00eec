// Stand-in for NGUI's event receivers (UIButtonColor, UIButton, UIButtonMessage, UIEventTrigger, UIPlaySound, UIDragDropItem...) and UICamera (touch events).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	GameObject mTweenTarget;
	Color mDefaultColor;
	bool mDefaultSet;

	public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
	public Color disabledColor = Color.grey;

	public GameObject tweenTarget { get { return mTweenTarget != null ? mTweenTarget : gameObject; } set { mTweenTarget = value; } }

	// Taken from the target widget's colour until set.
	public Color defaultColor
	{
		get
		{
			if (!mDefaultSet)
			{
				UIWidget w = NGUITools.Find<UIWidget>(tweenTarget);
				mDefaultColor = w != null ? w.color : Color.white;
				mDefaultSet = true;
			}
			return mDefaultColor;
		}
		set { mDefaultColor = value; mDefaultSet = true; }
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		UIWidget w = NGUITools.Find<UIWidget>(tweenTarget);
		if (w != null) w.color = shouldBeEnabled ? defaultColor : disabledColor;
	}
}

public class UIButton : UIButtonColor, IScreenText
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// Enabled means the component and its collider (when it has one) are on.
	public bool isEnabled
	{
		get
		{
			return enabled && NGUITools.Touchable(gameObject);
		}
		set
		{
			Collider c = NGUITools.Find<Collider>(gameObject);
			if (c != null) c.enabled = value;
			else enabled = value;
			UpdateColor(value, true);
		}
	}

	public string ScreenText { get { return isEnabled ? "[button]" : "[button, disabled]"; } }

	protected virtual void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	GameObject mTarget;

	public string functionName;

	public GameObject target { get { return mTarget; } set { mTarget = value; } }

	protected virtual void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName) || !NGUITools.Touchable(gameObject)) return;
		GameObject go = mTarget != null ? mTarget : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	protected virtual void OnClick() { Fire(onClick); }
	protected virtual void OnPress(bool pressed) { Fire(pressed ? onPress : onRelease); }

	void Fire(List<EventDelegate> list)
	{
		if (!NGUITools.Touchable(gameObject)) return;
		UIEventTrigger prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}
}

public class UIButtonScale : MonoBehaviour {}
public class UIButtonOffset : MonoBehaviour {}
public class UIPlaySound : MonoBehaviour {}
// While enabled, a drag moves its object as far as the finger went: the screen pixels in its parent's units, through the
// (orthographic) UI camera it sits under, the screen 2 x orthographicSize world units high, and the scales between (the UI root's).
public class UIDragDropItem : MonoBehaviour
{
	protected virtual void OnDrag(Vector2 delta)
	{
		if (!enabled) return;
		Camera cam = null;
		for (Transform t = transform; t != null && cam == null; t = t.parent) cam = NGUITools.Find<Camera>(t.gameObject);
		if (cam == null) cam = UICamera.currentCamera;
		float perPixel = 2f * cam.orthographicSize / cam.pixelHeight;
		Vector3 scale = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
		transform.localPosition += new Vector3(delta.x * perPixel / scale.x, delta.y * perPixel / scale.y, 0f);
	}
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	static List<UICamera> sList = new List<UICamera>();

	public static ControlScheme currentScheme = ControlScheme.Touch;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public LayerMask eventReceiverMask = -1;

	// The camera of the first enabled UICamera, else the main camera.
	public static Camera currentCamera
	{
		get
		{
			sList.RemoveAll(c => c == null);
			return sList.Count > 0 ? sList[0].GetComponent<Camera>() : Camera.main;
		}
	}

	protected virtual void OnEnable() { sList.Add(this); }
	protected virtual void OnDisable() { sList.Remove(this); }

	static int sFrame = -1;
	static GameObject sPressed;
	static Vector2 sPressPos;
	static bool sDragged;

	// The touches, once a frame: the object a touch begins on (the nearest collider under it through the UI cameras, the top
	// one first) gets OnPress(true), OnDrag(delta) while it moves, then OnPress(false) and, unless it was dragged away
	// (40 pixels), OnClick when it ends over the same object.
	protected virtual void Update()
	{
		if (sFrame == Time.frameCount || Input.touchCount == 0) return;
		sFrame = Time.frameCount;
		Touch t = Input.GetTouch(0);
		Vector2 delta = t.position - currentTouch.pos;
		currentTouch.pos = t.position;
		if (t.phase == TouchPhase.Began)
		{
			sPressed = Hit(t.position);
			sPressPos = t.position;
			sDragged = false;
			if (sPressed != null) sPressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		else if (sPressed == null) return;
		else if (t.phase == TouchPhase.Moved)
		{
			sDragged |= (t.position - sPressPos).magnitude > 40f;
			sPressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		}
		else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			GameObject pressed = sPressed;
			sPressed = null;
			pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			if (!sDragged && t.phase == TouchPhase.Ended && Hit(t.position) == pressed) pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}

	static GameObject Hit(Vector2 pos)
	{
		sList.RemoveAll(c => c == null);
		List<UICamera> cams = sList.FindAll(u => NGUITools.Find<Camera>(u.gameObject) != null);
		cams.Sort((a, b) => NGUITools.Find<Camera>(b.gameObject).depth.CompareTo(NGUITools.Find<Camera>(a.gameObject).depth));
		foreach (UICamera u in cams)
		{
			Camera c = NGUITools.Find<Camera>(u.gameObject);
			RaycastHit hit;
			if (c.enabled && Physics.Raycast(c.ScreenPointToRay(pos), out hit, c.farClipPlane - c.nearClipPlane, c.cullingMask & u.eventReceiverMask))
				return hit.collider.gameObject;
		}
		return null;
	}
}
