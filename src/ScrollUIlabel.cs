/*
 * Makes an NGUI UILabel scroll sideways, like a ticker, when its text is wider than a display
 * area. On the first Update, init creates or reuses a UITexture one depth below the label, sized
 * from widget, panelSize or the label itself. It also gives the label a copied material with the
 * given shader. Whenever the text changes, the label is measured again. If the text fits, the
 * texture is hidden and the original shader and pivot come back. Otherwise modeWidthOnly moves the
 * label SCROLL_SPEED units per frame after a wait, wrapping it around at the edges.
 */
using UnityEngine;

[AddComponentMenu("Evverel/ScrollUIlabel")]
public class ScrollUIlabel : MonoBehaviour {

	public enum ScrollMode
	{
		/// <summary>
		/// With NONE, the label is shown as it is and never moves.
		/// </summary>
		NONE = 0,	//高さ、横幅を超える場合
		RIGHT,
		BUTTOM,
	}

	public ScrollMode		mode = ScrollMode.RIGHT;
	/// <summary>
	/// Units per frame. Positions subtract it, so a positive value moves the text left and a
	/// negative value moves it right.
	/// </summary>
	public float			SCROLL_SPEED = 1f;
	/// <summary>
	/// Counted in Update calls, not seconds, because each call subtracts 1.
	/// </summary>
	public float			WAIT_TIME_BASE = 60f;	//表示まで何も無い時間
	private const float		WAIT_TIME_COUNT = 1f;	//タブ切り替えの時の開始
	public Vector2			offsetSize = new Vector2(2f, 2f);		//表示テキストの大きさ
	public Vector2			offsetPos = new Vector2(0f, 0f);		//テキストの開始位置

	private UILabel			uiLabel;
	private UITexture		uiTexture;
	
	private bool			initFlag = false;
	private Vector2			textWH = new Vector2(0, 0);
	/// <summary>
	/// The text as it was at the last measurement; initCheck compares against it to spot changes.
	/// </summary>
	private string			tempTextHash = string.Empty;

	private float			waitTime = 0f;

	public Vector2			panelSize = Vector2.zero;	//ラベルの背景サイズ（widgetが優先）
	public UIWidget			widget;
	public Shader			shader;
	private Shader			_baseShader;
	public Material			depthMaterial;				//複製元マテリアル
	public UITexture		depthTexture;				//背景が指定されるとそれをつかう

	private Vector3			basepos;
	private UIWidget.Pivot	basePivot;

	private float			offset;

	private Vector2 getTextWidthHeight()
	{
		Vector2 w = new Vector2(0, 0);
		var label = uiLabel;
		if(label == null)
			return w;

		w.x = label.width;
		w.y = label.height;
		Debug.Log(w);
		return w;
	}

	/// <summary>
	/// Turns a pivot-based position into the centre of a box of the given size. For example,
	/// BottomLeft at (0,0) with a 200x40 box gives (100,20).
	/// </summary>
	private Vector3 getBasePos(Vector3 pos, UIWidget.Pivot pivot, float width, float height)
	{
		Vector3 r = pos;
		switch(pivot)
		{
			case UIWidget.Pivot.Bottom:
				r.Set(r.x, r.y + height / 2f, r.z);
			break;
			case UIWidget.Pivot.BottomLeft:
				r.Set(r.x + width / 2f, r.y + height / 2f, r.z);
			break;
			case UIWidget.Pivot.BottomRight:
				r.Set(r.x - width / 2f, r.y + height / 2f, r.z);
			break;
			case UIWidget.Pivot.Top:
				r.Set(r.x, r.y - height / 2f, r.z);
			break;
			case UIWidget.Pivot.TopLeft:
				r.Set(r.x + width / 2f, r.y - height / 2f, r.z);
			break;
			case UIWidget.Pivot.TopRight:
				r.Set(r.x - width / 2f, r.y - height / 2f, r.z);
			break;
			case UIWidget.Pivot.Center:
				r.Set(r.x, r.y, r.z);
			break;
			case UIWidget.Pivot.Left:
				r.Set(r.x + width / 2f, r.y, r.z);
			break;
			case UIWidget.Pivot.Right:
				r.Set(r.x - width / 2f, r.y, r.z);
			break;
			default:
			break;
		}
		return r;
	}
	
	private void init()
	{
		// This branch builds the texture once. On later frames uiTexture is set, so only the
		// measuring branch runs.
		if(uiTexture == null)
		{
			if(uiLabel == null)
				uiLabel = GetComponent<UILabel>();

			if(depthTexture != null)
				uiTexture = depthTexture;
			else
			{
				var obj = new GameObject("label depth(" + this.name + ")", typeof(UITexture));
				uiTexture = obj.GetComponent<UITexture>();


				// panelSize is used only when there is no widget and neither size was given.
				if(widget == null && panelSize.x <= 0 && panelSize.y <= 0)
				{
					//パネルサイズが指定されていなかったらラベルで作る
					panelSize.x = uiLabel.width;
					panelSize.y = uiLabel.height;
				}
				//テクスチャのサイズ決定
				uiTexture.width = (int)(widget == null ? panelSize.x : widget.width);
				uiTexture.height = (int)((widget == null ? panelSize.y : widget.height));
				// With the default offsetSize of (2,2), a 200x40 widget gives a 198x38 texture.
				uiTexture.width -= (int)offsetSize.x;	//オフセットサイズの設定
				uiTexture.height -= (int)offsetSize.y;	//オフセットサイズの設定

				//親は同じにする
				obj.transform.parent = this.transform.parent;

				if(widget != null)
				{
					obj.transform.localScale = widget.gameObject.transform.localScale;
					obj.transform.localPosition = getBasePos(widget.gameObject.transform.localPosition, widget.pivot, uiTexture.width, uiTexture.height) + new Vector3(offsetPos.x, offsetPos.y, 0);
				}
				else
				{
					obj.transform.localScale = uiLabel.gameObject.transform.localScale;
					obj.transform.localPosition = new Vector3(offsetPos.x, offsetPos.y, 0) + getBasePos(uiLabel.transform.localPosition, uiLabel.pivot, uiTexture.width, uiTexture.height);
				}
				// One depth below the label, so the texture draws behind the text.
				uiTexture.depth = uiLabel.depth - 1;
				uiTexture.material = depthMaterial;
				uiTexture.material.mainTexture = null;
				depthTexture = uiTexture;
			}

			basepos = getBasePos(uiTexture.transform.localPosition, uiTexture.pivot, uiTexture.width, uiTexture.height);

			//固定元のピボットを覚えて固定位置を設定
			basePivot = uiLabel.pivot;

			_baseShader = uiLabel.material.shader;
			// The material is copied so that changing the shader does not affect other labels
			// sharing the original material.
			uiLabel.material = new Material(uiLabel.material);
			uiLabel.material.shader = this.shader;
			uiLabel.gameObject.transform.localPosition = basepos;	//動かないようにLababuru用のベース座標を設定

			//デバッグ表示テストコード
			//uiLabel.text += "debug scroll test text add";
		}
		else
		{
			// Runs again after initCheck clears initFlag because the text changed.
			if(!initFlag)
			{
				if(uiLabel == null)
					uiLabel = GetComponent<UILabel>();

				initFlag = true;
				//テキスト情報の取得
				tempTextHash = string.Empty;
				textWH = new Vector2(0, 0);
				// The delay restarts on every text change.
				waitTime = WAIT_TIME_BASE;
				
				//ラベルを最適化して、サイズを取る
				updateUILabel(uiLabel);

				//座標情報の取得
				textWH = getTextWidthHeight();

				//取得した情報をハッシュに入れて、さらにその情報が有効かどうかを確認(update)
				tempTextHash = uiLabel.text;
				
				//ベースサイズよりでかかったら表示、小さかったら消す
				if(mode != ScrollMode.NONE)
				{
					// The text fits, for example 150 wide inside a 198-wide texture, so it does
					// not scroll.
					if(textWH.x <= uiTexture.width)
					{
						//指定が横の場合で、横幅が小さい場合
						uiLabel.pivot = UIWidget.Pivot.Center;	//ピボットは変更して位置合わせるのが一番
						uiLabel.transform.localPosition = basepos;

						uiTexture.gameObject.SetActive(false);
						uiLabel.material.shader = _baseShader;
						uiLabel.pivot = basePivot;	//ベースに戻す＋背景を表示しない場合もベースに戻す
					}
					else
					{
						//大きい等（ベースサイズのときも使われる）
						uiLabel.pivot = UIWidget.Pivot.Left;	//左基準にしないと縦になるので左寄せになる
						if(SCROLL_SPEED > 0f)
						{
							// Puts the label's left edge on the texture's left edge. For a width
							// of 198, x is basepos.x minus 99.
							uiLabel.transform.localPosition = new Vector3(-uiTexture.width * 0.5f, 0, 0) + basepos;
						}
						else
						{
							// Puts the label's right end on the texture's right edge, at basepos.x
							// plus 99 when the width is 198.
							uiLabel.transform.localPosition = new Vector3(-(uiLabel.width + -uiTexture.width * 0.5f), 0, 0) + basepos;
						}

						uiTexture.gameObject.SetActive(true);
						uiLabel.material.shader = this.shader;	//シェーダー変更
					}
				}
				else
				{
				//モードがどちらでもない = NONEの場合はそのまま表示
					uiTexture.gameObject.SetActive(false);
					uiLabel.material.shader = _baseShader;	//シェーダー変更
					uiLabel.pivot = basePivot;	//ベースに戻す＋背景を表示しない場合もベースに戻す

					uiLabel.transform.localPosition = basepos;
				}
			}
			else
			{
				//初期化完了済みなら何もしない
			}
		}
	}

	//label判定
	private void initCheck()
	{
		if(uiLabel == null || uiTexture == null)
			return;

		if(uiLabel.text != tempTextHash)
		{
			//ハッシュが違った＋
			initFlag = false;
		}
	}

	
	// 今回はUpdate()で処理を行う
	public void Update()
	{
		initCheck();
		init();

		if(uiTexture == null)
			return;

		switch(mode)
		{
		case ScrollMode.NONE:
			modeNone();
			break;
		case ScrollMode.RIGHT:
			modeWidthOnly();
			break;
		case ScrollMode.BUTTOM:
			modeHeightOnly();
			break;
		}
	}

	private void modeWidthOnly()
	{
		// Uses the width measured at the last text change and does not move when the text fits.
		if(uiTexture.width > textWH.x)
			return;

		if(waitTime <= 0)
		{
			float w = uiLabel.width;
			if(SCROLL_SPEED > 0f)
			{
				var lpos = uiLabel.gameObject.transform.localPosition;
				// Wraps once the label's right end has passed the texture's left edge. With a
				// width of 198, a 300-wide label and basepos.x at 0, it wraps at x of -399 or less
				// and restarts at 99.
				if( (lpos.x + (w + uiTexture.width * 0.5f) - basepos.x <= 0f))
				{
					uiLabel.gameObject.transform.localPosition = new Vector3(basepos.x + (uiTexture.width * 0.5f), basepos.y, basepos.z);
				}
				else
				{
					uiLabel.gameObject.transform.localPosition = new Vector3(uiLabel.gameObject.transform.localPosition.x - SCROLL_SPEED, basepos.y, basepos.z);
				}
			}
			else
			{
				var lpos = uiLabel.gameObject.transform.localPosition;
				// Once the left edge passes the right edge, the label restarts with its right end
				// on the left edge.
				if( (lpos.x > (uiTexture.width * 0.5f) + basepos.x))
				{
					uiLabel.gameObject.transform.localPosition = new Vector3(-(w + uiTexture.width * 0.5f) + basepos.x, basepos.y, basepos.z);
				}
				else
				{
					uiLabel.gameObject.transform.localPosition = new Vector3(uiLabel.gameObject.transform.localPosition.x - SCROLL_SPEED, basepos.y, basepos.z);
				}
			}
		}
		else
		{
			// One frame of delay is used up on each Update.
			waitTime -= 1;
		}
	}

	private void modeHeightOnly()
	{
		// BUTTOM mode does not move the label.
		return;
	}

	private void modeNone()
	{
		return;
	}

	
	//ラベル最適化
	public static void updateUILabel(UILabel label)
	{
		if(label == null)
			return;

		// Setting width to 0 with ResizeFreely and then MakePixelPerfect sizes the label to its
		// text. getTextWidthHeight then reads that natural size.
		var width = label.GetComponent<UIWidget>();
		label.width = 0;
		label.overflowMethod = UILabel.Overflow.ResizeFreely;
		width.MakePixelPerfect();
	}
}
