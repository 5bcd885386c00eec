// Stand-in for NGUI's event receivers (UIButtonColor, UIButton, UIButtonMessage, UIEventTrigger, UIPlaySound...) and UICamera.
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

	protected virtual void OnClick()
	{
		if (!NGUITools.Touchable(gameObject)) return;
		UIEventTrigger prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIButtonScale : MonoBehaviour {}
public class UIButtonOffset : MonoBehaviour {}
public class UIPlaySound : MonoBehaviour {}
public class UIDragDropItem : MonoBehaviour {}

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
}
