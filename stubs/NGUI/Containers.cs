// Stand-in for NGUI's containers and value controls (UIGrid, UIScrollView, UIDragScrollView, UIScrollBar, UICenterOnChild, UIProgressBar, UISlider, UIToggle, UIInput).
using System.Collections.Generic;
using UnityEngine;

// Lays its active children out in cells on Start and on Reposition().
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	protected virtual void Start() { Reposition(); }

	public void Reposition()
	{
		int x = 0, y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, z) : new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
	}
}

// The panel's transform moves the content; clipOffset moves the clip region the other way, so the view stays on screen.
[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public Vector2 relativePositionOnReset = Vector2.zero;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	bool canMoveX { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	bool canMoveY { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	// The active widgets under the scroll view, in its local space.
	public Bounds bounds
	{
		get
		{
			bool any = false;
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				Vector3 p = transform.InverseTransformPoint(w.transform.position);
				Vector2 po = w.pivotOffset;
				Vector3 min = new Vector3(p.x - w.width * po.x, p.y - w.height * po.y, p.z);
				Vector3 max = new Vector3(min.x + w.width, min.y + w.height, p.z);
				if (!any) { b = new Bounds(min, Vector3.zero); any = true; }
				else b.Encapsulate(min);
				b.Encapsulate(max);
			}
			return b;
		}
	}

	// The visible region in local space: (min x, min y, max x, max y).
	internal Vector4 view
	{
		get
		{
			UIPanel p = panel;
			Vector2 size = p.GetViewSize();
			Vector4 c = p.baseClipRegion;
			float cx = c.x + p.clipOffset.x, cy = c.y + p.clipOffset.y;
			return new Vector4(cx - size.x * 0.5f, cy - size.y * 0.5f, cx + size.x * 0.5f, cy + size.y * 0.5f);
		}
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
	}

	// Aligns the content with the view: relativePositionOnReset (0,0) shows its top-left corner, (1,1) its bottom-right.
	public void ResetPosition()
	{
		Bounds b = bounds;
		Vector4 v = view;
		float rx = canMoveX ? v.x - b.min.x + (v.z - v.x - b.size.x) * relativePositionOnReset.x : 0f;
		float ry = canMoveY ? v.w - b.max.y - (v.w - v.y - b.size.y) * relativePositionOnReset.y : 0f;
		MoveRelative(new Vector3(rx, ry, 0f));
	}

	// Moves the content back so that the view stays inside it; true when it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector4 v = view;
		float dx = canMoveX ? Shift(v.x, v.z, b.min.x, b.max.x, true) : 0f;
		float dy = canMoveY ? Shift(v.y, v.w, b.min.y, b.max.y, false) : 0f;
		if (dx == 0f && dy == 0f) return false;
		MoveRelative(new Vector3(-dx, -dy, 0f));
		return true;
	}

	static float Shift(float vmin, float vmax, float bmin, float bmax, bool alignMin)
	{
		if (bmax - bmin < vmax - vmin) return alignMin ? bmin - vmin : bmax - vmax;
		if (vmin < bmin) return bmin - vmin;
		if (vmax > bmax) return bmax - vmax;
		return 0f;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScrollView;

	public UIScrollView scrollView { get { return mScrollView; } set { mScrollView = value; } }
}

// Centers the scroll view above on a child of this object, at once.
public class UICenterOnChild : MonoBehaviour
{
	GameObject mCentered;

	public float springStrength = 8f;

	// The child centred last (kept while the list is hidden), or else the active child nearest the view's centre.
	public GameObject centeredObject
	{
		get
		{
			if (mCentered != null) return mCentered;
			UIScrollView sv = FindScrollView();
			if (sv == null) return null;
			Vector4 v = sv.view;
			Vector3 c = new Vector3((v.x + v.z) * 0.5f, (v.y + v.w) * 0.5f, 0f);
			float best = float.MaxValue;
			GameObject found = null;
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform t = transform.GetChild(i);
				if (!t.gameObject.activeInHierarchy) continue;
				Vector3 p = sv.transform.InverseTransformPoint(t.position);
				p.z = 0f;
				float d = Vector3.Distance(p, c);
				if (d < best) { best = d; found = t.gameObject; }
			}
			return found;
		}
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = FindScrollView();
		if (sv == null || target == null) return;
		Vector4 v = sv.view;
		Vector3 p = sv.transform.InverseTransformPoint(target.position);
		sv.MoveRelative(new Vector3((v.x + v.z) * 0.5f - p.x, (v.y + v.w) * 0.5f - p.y, 0f));
		mCentered = target.gameObject;
	}

	UIScrollView FindScrollView()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			UIScrollView sv = NGUITools.Find<UIScrollView>(t.gameObject);
			if (sv != null) return sv;
		}
		return gameObject.m_placeholder ? GetComponent<UIScrollView>() : null;	// blank art: the grid scrolls itself
	}
}

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished();

	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;
	public int numberOfSteps;

	float mValue = 1f;

	// Snapped to the steps when numberOfSteps > 1; onChange runs when it changes.
	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

public class UISlider : UIProgressBar {}

public class UIScrollBar : UIProgressBar
{
	public float barSize = 1f;
	public float alpha = 1f;
}

public class UIToggle : MonoBehaviour, IScreenText
{
	public static UIToggle current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			UIToggle prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	public string ScreenText { get { return mValue ? "[x]" : "[ ]"; } }

	protected virtual void OnClick()
	{
		if (enabled && NGUITools.Touchable(gameObject)) value = !value;
	}
}

// Holds the typed text; the host types by setting value and submits with Submit().
public class UIInput : MonoBehaviour, IScreenText
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

	public static UIInput current;

	UILabel mLabel;
	public InputType inputType = InputType.Standard;
	public Validation validation = Validation.None;
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";

	// The child label that shows the text (on blank art, the one the placeholder gives).
	public UILabel label
	{
		get { if (mLabel == null) mLabel = GetComponentInChildren<UILabel>(); return mLabel; }
		set { mLabel = value; }
	}

	public string defaultText { get { return mDefaultText; } set { mDefaultText = value ?? ""; UpdateLabel(); } }
	public string text { get { return value; } set { this.value = value; } }

	public string value
	{
		get { return mValue; }
		set
		{
			string v = Validate(value ?? "");
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			Fire(onChange);
		}
	}

	public string ScreenText { get { return mValue; } }

	public void Submit() { Fire(onSubmit); }

	string Validate(string s)
	{
		if (validation == Validation.Integer)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach (char c in s) if (char.IsDigit(c) || (c == '-' && sb.Length == 0)) sb.Append(c);
			s = sb.ToString();
		}
		if (characterLimit > 0 && s.Length > characterLimit) s = s.Substring(0, characterLimit);
		return s;
	}

	void UpdateLabel()
	{
		UILabel l = label;
		if (l == null) return;
		l.text = mValue.Length == 0 ? mDefaultText : inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
	}

	void Fire(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		EventDelegate.Execute(list);
		current = prev;
	}
}
