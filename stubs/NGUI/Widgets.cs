// Stand-in for NGUI's widgets and panel-level classes (UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIFont, UIPanel, UIRoot, UIAnchor...): they hold their values.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Color mColor = Color.white;
	Material mMaterial;

	public int depth;
	public int width = 100;
	public int height = 100;
	public Pivot pivot = Pivot.Center;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public virtual Material material { get { return mMaterial; } set { mMaterial = value; } }
	public Vector2 localSize { get { return new Vector2(width, height); } }

	/// <summary>
	/// This does nothing here. NGUI's widget rounds its local position to whole pixels and sets its
	/// scale back to unit size.
	/// </summary>
	public virtual void MakePixelPerfect() {}

	// Pivot as a fraction of the size: x 0 left .. 1 right, y 0 bottom .. 1 top.
	internal Vector2 pivotOffset
	{
		get
		{
			int p = (int)pivot;
			return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
		}
	}
}

public class UILabel : UIWidget, IScreenText
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	UIFont mFont;
	Font mTrueTypeFont;
	string mText = "";

	public int fontSize = 20;
	public int spacingY;
	public Overflow overflowMethod = Overflow.ShrinkContent;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>
	/// This gives the text exactly as it was set. NGUI's processedText is the text after it has
	/// been wrapped and fitted to the label's width and height.
	/// </summary>
	public string processedText { get { return mText; } }
	public int lineHeight { get { return fontSize + spacingY; } }
	// The font's material; blank art gives a plain one.
	public override Material material
	{
		get { if (base.material == null) base.material = new Material(Shader.Find("Unlit/Transparent Colored")); return base.material; }
		set { base.material = value; }
	}
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
	public string ScreenText { get { return mText; } }
}

public class UISprite : UIWidget, IScreenText
{
	UIAtlas mAtlas;

	public string spriteName;
	public float fillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string ScreenText { get { return spriteName; } }

	public override void MakePixelPerfect()
	{
		UISpriteData sd = mAtlas != null && spriteName != null ? mAtlas.GetSprite(spriteName) : null;
		if (sd != null && sd.width > 0) { width = sd.width; height = sd.height; }
	}
}

public class UITexture : UIWidget
{
	Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public override void MakePixelPerfect()
	{
		if (mTexture != null && mTexture.width > 0) { width = mTexture.width; height = mTexture.height; }
	}
}

[System.Serializable]
public class UISpriteData
{
	public string name;
	public int x, y, width, height;
}

// A placeholder atlas holds every sprite asked of it (blank art).
public class UIAtlas : MonoBehaviour
{
	List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value; } }

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData sd in mSprites) if (sd.name == name) return sd;
		// A name that is not in the list gets an empty, zero-sized entry, which is added and
		// returned, so this never gives null. NGUI's atlas returns null for an unknown name.
		UISpriteData blank = new UISpriteData();
		blank.name = name;
		mSprites.Add(blank);
		return blank;
	}
}

public class UIFont : MonoBehaviour {}

// Sprite frame animation: cycles the sprite through the atlas sprites named namePrefix* (none in blank art).
public class UISpriteAnimation : MonoBehaviour
{
	public string namePrefix = "";
	public bool loop = true;

	/// <summary>
	/// Reset does nothing and the class has no Update, so the sprite never changes frame here.
	/// NGUI's animation steps through the frames, and its Reset starts them over.
	/// </summary>
	public void Reset() {}
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public bool widgetsAreStatic;

	Vector4 mClip;
	Vector2 mClipOffset;

	public Vector4 baseClipRegion { get { return mClip; } set { mClip = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// Unclipped panels see the whole screen in UIRoot units.
	public float height { get { return mClip.w > 0f ? mClip.w : UIRoot.activeHeight; } }
	public float width { get { return mClip.z > 0f ? mClip.z : UIRoot.activeHeight * Screen.width / Screen.height; } }

	public Vector2 GetViewSize() { return new Vector2(width, height); }
	/// <summary>
	/// This does nothing here. NGUI's panel rebuilds its draw calls.
	/// </summary>
	public void Refresh() {}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	static List<UIRoot> sList = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.FixedSize;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	internal static float activeHeight
	{
		get
		{
			sList.RemoveAll(r => r == null);
			if (sList.Count == 0) return Screen.height;
			UIRoot r = sList[0];
			// FixedSizeOnMobiles counts as a fixed size here on every platform. NGUI applies it
			// only on mobile builds and otherwise scales as PixelPerfect.
			return r.scalingStyle == Scaling.PixelPerfect ? Mathf.Clamp(Screen.height, r.minimumHeight, r.maximumHeight) : r.manualHeight;
		}
	}

	protected virtual void OnEnable() { sList.Add(this); }
	protected virtual void OnDisable() { sList.Remove(this); }
}

/// <summary>
/// Nothing moves the object here: there is no Update that places it at its side of the camera's
/// view, as NGUI's anchor does.
/// </summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	Camera mCamera;

	public Side side = Side.Center;
	public Camera uiCamera { get { return mCamera; } set { mCamera = value; } }
}

public static class UIDrawCall
{
	public static void resetMaterialScene() {}
	public static void resetMaterial() {}
}

// NGUI's unscaled clock: follows the frame count, ignoring Time.timeScale.
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public static class NGUITools
{
	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (Camera c in Camera.allCameras) if ((c.cullingMask & mask) != 0) return c;
		return Camera.main;
	}

	// A touch reaches an object only while its collider (when it has one) is enabled.
	internal static bool Touchable(GameObject go)
	{
		Collider c = Find<Collider>(go);
		return c == null || c.enabled;
	}

	// Looks a component up without the placeholder's add-on-GetComponent.
	internal static T Find<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}
}
