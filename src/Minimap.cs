/*
 * Runs the mission-selection minimap as a lazily found singleton that SetMinimapObject initializes
 * with the minimap object, caching its scroll view, mission root, background root and collider and
 * sizing the clip region. Sortie, new sortie and next-story buttons are scaled in and out by
 * tweens, and the current mission in MissionSelectionUi decides which button acts. Each LateUpdate
 * re-anchors the sortie button to the panel's movement since its position was set, steps any
 * pending auto-scroll and offsets the background. MapTweenPosition slides the scroll view between
 * x -1000 and 0, and its finish handler arms a short refresh in Update that restores panel alpha
 * and non-static widgets. LateUpdate dereferences roots that only SetMinimapObject assigns, so
 * that call has to come first.
 */
using UnityEngine;

public class Minimap : MonoBehaviour {

  public delegate void CallBack();
  static private Minimap	m_instance;
  /// <summary>
  /// Found with FindObjectOfType on first access and cached; while no Minimap exists it stays null
  /// and the search repeats on each access.
  /// </summary>
  static public Minimap	Ref{
    get{
      if(m_instance == null)
        m_instance = FindObjectOfType(typeof(Minimap)) as Minimap;
      return m_instance;
    }
  }
  /// <summary>
  /// Target visibility of the scroll view object, set by MapTweenPosition and MapEnable;
  /// MapTwFinish reads it so a hide deactivates the object only after the slide ends.
  /// </summary>
  bool m_minimapEnable = true;
  public Camera			m_screenCamera;		//ボタンのレンダーテクスチャを取る為のカメラ
  public GameObject		m_maskObject;		//タッチ操作をブロックする為のTouchDefineマスクオブジェクト	
  public Transform		m_centerRoot;			//ミニマップスクロールビューセンター用ルート
  GameObject			m_minimapObject;	//ミニマップオブジェクト
  Transform				m_minimapMissionRoot;//ミニマップ上の出撃位置ルート
  Transform				m_minimapScrollPanelRoot;		//ミニマップスクロールビューのパネル
  Transform				m_minimapBackGroundPanelRoot;	//ミニマップ上の背景張り付け位置
  UIScrollView			m_minimapScrollView;		//ミニマップのScrollView
  public Transform		m_LeaderSpriteRoot;
  public Transform		m_newSortieButtonTopRoot;		//新人出撃ボタントップルート
  public Transform		m_sortieButtonTopRoot;			//出撃ボタントップルート
  public Transform		m_sortieButtonRoot;					//出撃ボタンルート
  public Transform		m_nextStoryButtonRoot;			//次章遷移ボタンルート
  public TweenScale		m_sortieButtonTweenScale;		//出撃ボタン用 TweenScaleスクリプト
  public UIDragScrollView		m_sortieButtonDragScroll;	//ドラッグスクロールコンポーネント
  public UIDragScrollView		m_nextButtonDragScroll;		//ドラッグスクロールコンポーネント
  public GameObject		m_newSortieButtonPrefab;

  Vector3		m_sortieButtonPos;						//出撃ボタンの位置
  Vector3		m_newSortieButtonPos;					//出撃ボタンの位置
  /// <summary>
  /// LateUpdate adds the panel's movement since this snapshot to the stored sortie button position.
  /// </summary>
  Vector3		m_panelPosOnSetSortiePos;		//出撃ボタンの位置を更新した時のパネルの位置
  float	m_backGroundScrollRate;			//ミニマップ背景のスクロール速度
  /// <summary>
  /// Panel alpha applied while the slide tween runs; Update sets it back to 1 after the refresh
  /// delay.
  /// </summary>
  const float	MASK_ALPHA = 0.9f;

  GameObject     m_newSortieButtonObject;
  TweenScale     m_newSortieButtonTweenScale;
  TweenAlpha[]   m_newSortieButtonTweenAlpha;
  Vector3        m_newSortieButtonToScale;
  UIDragScrollView m_newSortieButtonDragScrollView;

  BoxCollider			m_minimapCollider;		//ミニマップ当たり判定
  TweenPosition		m_mapTwPos;
  UIPanel					m_mapPanel;
  bool					m_isAutoScrolling;		//自動スクロール中かどうか
  float					m_autoScrollValue;		//自動スクロール移動量
  float					m_autoScrollSpeed;		//自動スクロールスピード

  EventDelegate.Callback	m_sortieButtonCB;		//出撃ボタン用コールバック関数設定
  EventDelegate.Callback	m_nextStoryButtonCB;//次章遷移ボタン用コールバック関数設定

  public GameObject      m_loadingIcon;
  /// <summary>
  /// Only active colliders are toggled, because GetComponentsInChildren is called without
  /// includeInactive; the new sortie button's UIButton colour is then updated to the same state.
  /// </summary>
  public bool EnableBoxCollider{
    set {
      var list = GetComponentsInChildren<BoxCollider>();
      foreach(var col in list)
          col.enabled = value;

      if(null!=m_newSortieButtonObject){
        var uiButton = m_newSortieButtonObject.GetComponent<UIButton>();
        uiButton.UpdateColor( value, false);
      }
    }
  }
  public bool DispMask{
    set {m_maskObject.SetActive( value);}
  }

  public bool DispLoadingIcon{
    set {m_loadingIcon.SetActive( value);}
  }

  //-----------------------------------------
  public void IsDispNewSortieButton( bool enable, EventDelegate.Callback finished_cb = null)
  {
      // When a new sortie button was created in Start it is animated instead of the classic one:
      // its scale tweens between zero and the prefab's original TweenScale.to, and every child
      // TweenAlpha fades 0 to 1 or 1 to 0.
      if(null!=m_newSortieButtonObject){
        EventDelegate.Set(m_newSortieButtonTweenScale.onFinished, finished_cb);
        // EventDelegate.Set replaces the existing finish handlers, and oneShot makes NGUI drop
        // this handler after it fires once, so a later tween won't call finished_cb again.
        m_newSortieButtonTweenScale.onFinished[0].oneShot = true;
        if (enable) {
          m_newSortieButtonTweenScale.from = new Vector3( 0.0f, 0.0f, 0.0f);
          m_newSortieButtonTweenScale.to = m_newSortieButtonToScale;
          for(int i=0 ; i < m_newSortieButtonTweenAlpha.Length ; i++){
            m_newSortieButtonTweenAlpha[ i].from = 0.0f;
            m_newSortieButtonTweenAlpha[ i].to = 1.0f;
            m_newSortieButtonTweenAlpha[ i].ResetToBeginning();
            m_newSortieButtonTweenAlpha[ i].enabled = true;
          }
          // Showing also switches the classic sortie and next-story roots to match the current
          // mission; hiding leaves them as they are.
          ChangeSortieButton( !MissionSelectionUi.Ref.IsCurrentMissionNextStory);
        } else {
          m_newSortieButtonTweenScale.from = m_newSortieButtonToScale;;
          m_newSortieButtonTweenScale.to = new Vector3( 0.0f, 0.0f, 0.0f);
          for(int i=0 ; i < m_newSortieButtonTweenAlpha.Length ; i++){
            m_newSortieButtonTweenAlpha[ i].from = 1.0f;
            m_newSortieButtonTweenAlpha[ i].to = 0.0f;
            m_newSortieButtonTweenAlpha[ i].ResetToBeginning();
            m_newSortieButtonTweenAlpha[ i].enabled = true;
          }
        }
        // Resetting before enabling restarts the tween from its new from value, even if an earlier
        // show or hide was still partway through.
        m_newSortieButtonTweenScale.ResetToBeginning();
        m_newSortieButtonTweenScale.enabled = true;
      } else {
        //出撃ボタンの表示
        EventDelegate.Set(m_sortieButtonTweenScale.onFinished, finished_cb);
        m_sortieButtonTweenScale.onFinished[0].oneShot = true;

        if (enable) {
          m_sortieButtonTweenScale.from = new Vector3( 0.0f, 0.0f, 0.0f);
          m_sortieButtonTweenScale.to = new Vector3( 1.0f, 1.0f, 1.0f);
          ChangeSortieButton( !MissionSelectionUi.Ref.IsCurrentMissionNextStory);
        } else {
          m_sortieButtonTweenScale.from = new Vector3( 1.0f, 1.0f, 1.0f);;
          m_sortieButtonTweenScale.to = new Vector3( 0.0f, 0.0f, 0.0f);
        }
        m_sortieButtonTweenScale.ResetToBeginning();
        m_sortieButtonTweenScale.enabled = true;
      }
  }

  /// <summary>
  /// 出撃ボタンの表示/非表示。アニメーション付き
  /// </summary>
  /// <param name="enable">If set to <c>true</c> is disp.</param>
  public void IsDispSortieButton( bool enable, EventDelegate.Callback finished_cb = null)
  {
    //出撃ボタンの表示
    EventDelegate.Set(m_sortieButtonTweenScale.onFinished, finished_cb);
    m_sortieButtonTweenScale.onFinished[0].oneShot = true;

    if (enable) {
      m_sortieButtonTweenScale.from = new Vector3( 0.0f, 0.0f, 0.0f);
      m_sortieButtonTweenScale.to = new Vector3( 1.0f, 1.0f, 1.0f);
      ChangeSortieButton( !MissionSelectionUi.Ref.IsCurrentMissionNextStory);
    } else {
      m_sortieButtonTweenScale.from = new Vector3( 1.0f, 1.0f, 1.0f);;
      m_sortieButtonTweenScale.to = new Vector3( 0.0f, 0.0f, 0.0f);
    }
    m_sortieButtonTweenScale.ResetToBeginning();
    m_sortieButtonTweenScale.enabled = true;
  }

  public EventDelegate.Callback SortieButtonCallBack{
    set{
      m_sortieButtonCB = value;
    }
  }

  public EventDelegate.Callback NextStoryButtonCallBack{
    set{
      m_nextStoryButtonCB = value;
    }
  }

  public UIScrollView ScrollView{
    get{
      return m_minimapScrollView;
    }
  }

  /// <summary>
  /// ミニマップルートの取得
  /// </summary>
  /// <value>ミニマップルート</value>
  public Transform MinimapMissionRoot{
    get{
      return m_minimapMissionRoot;
    }
  }

  /// <summary>
  /// 出撃ボタンコールバック関数をコールする
  /// </summary>
  public void SortieButtonCB()
  {
    if( m_sortieButtonCB != null)
      m_sortieButtonCB();
  }

  //-----------------------------------------
  public void NextStoryButtonCB()
  {
    if( m_nextStoryButtonCB != null)
      m_nextStoryButtonCB();
  }

  //-----------------------------------------
  public void NewSortieButtonCB()
  {
    // This is the new button's single click handler, so one button serves both roles, routed by
    // whether the current mission is a next-story mission.
    if(MissionSelectionUi.Ref.IsCurrentMissionNextStory)
      NextStoryButtonCB();
    else
      m_sortieButtonCB();
  }

  /// <summary>
  /// 出撃ボタンの座標設定
  /// （ミニマップの手前に表示/もスクロールしないように）
  /// ボタンルートをRootにして子供を移動して実現する為、アニメーションを殺さないように
  /// 最終的な座標情報を指定して、LateUpdateで下に補正する
  /// </summary>
  /// <param name="ui_pos">User interface position.</param>
  public void SetSortieButtonPosition( Vector3 ui_pos)
  {
    // Converts the world position to a local one and snapshots the panel position; LateUpdate
    // rebuilds localPosition from both each frame. Example: stored (100, 50), panel moved from y 0
    // to 30 → button at (100, 80).
    m_sortieButtonTopRoot.position = ui_pos;
    m_sortieButtonPos = m_sortieButtonTopRoot.localPosition;
    m_panelPosOnSetSortiePos = m_minimapScrollView.transform.localPosition;
  }

  //-----------------------------------------
  public void SetNewSortieButtonPosition( Vector3 ui_pos)
  {
    // Start leaves this button inactive until now. Overwriting m_panelPosOnSetSortiePos also
    // shifts the reference the classic sortie button uses in LateUpdate.
    m_newSortieButtonTopRoot.gameObject.SetActive(true);
    m_newSortieButtonTopRoot.position = ui_pos;
    m_newSortieButtonPos = m_newSortieButtonTopRoot.localPosition;
    m_panelPosOnSetSortiePos = m_minimapScrollView.transform.localPosition;
  }

  /// <summary>
  /// ミニマップのゲームオブジェクトから各オブジェクトを取得し、初期化をする
  /// </summary>
  public void SetMinimapObject( GameObject minimap_object, float screen_height)
  {
    // FindChild paths are relative to the scroll view and to the minimap root, and a missing child
    // makes the following lines fail.
    m_minimapObject = minimap_object;
    m_minimapScrollView = m_minimapObject.GetComponentInChildren<UIScrollView>();
    m_minimapMissionRoot = m_minimapScrollView.transform.FindChild("Grid/MissionRoot");
    m_minimapBackGroundPanelRoot = m_minimapObject.transform.FindChild("Panel(BG)");

    //ミニマップを画面外に配置
    m_minimapScrollView.transform.localPosition = new Vector3( -1000.0f, m_minimapScrollView.transform.localPosition.y, m_minimapScrollView.transform.localPosition.z);

    // The background texture starts fully transparent with a disabled TweenAlpha; MapBGAlpha fades
    // it in later.
    m_bgTexture = m_minimapBackGroundPanelRoot.GetComponentInChildren<UITexture>();
    m_bgTexture.alpha = 0.0f;
    m_twAlpha = m_bgTexture.gameObject.AddComponent<TweenAlpha>();
    m_twAlpha.enabled = false;

    UIPanel panel = m_minimapScrollView.GetComponent<UIPanel>();
    m_minimapScrollPanelRoot = panel.transform;

    // Reuses a BoxCollider already on the mission root, otherwise adds a trigger one; either way
    // its size and centre are recomputed below.
    m_minimapCollider = m_minimapMissionRoot.GetComponent<BoxCollider>();
    if (m_minimapCollider == null)
    {
      m_minimapCollider = m_minimapMissionRoot.gameObject.AddComponent<BoxCollider>();
      m_minimapCollider.isTrigger = true;
    }

    var screen_half_height = screen_height;
    var scroll_view_height = m_minimapScrollView.bounds.size.y;
    // Both margins are what remains of half of screen_height after the low and high auto-scroll
    // constants; the low constant is used by absolute value.
    var min_height = screen_half_height / 2.0f - Mathf.Abs(CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionAutoScrollLow).m_valueF);
    var max_height = screen_half_height / 2.0f - CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionAutoScrollHigh).m_valueF;
    // Doubles the content's excess over screen_height, then adds both margins and 20. Example:
    // screen_height 640, bounds 1000, margins 220 and 220 → (1000-640)*2+640 = 1360, +440 = 1800,
    // +20 = 1820.
    scroll_view_height = (scroll_view_height - screen_half_height) * 2.0f + screen_half_height;
    scroll_view_height += min_height + max_height;
    scroll_view_height += 20.0f;

    // The clip centre's y is the margin difference, so it is 0 when both margins are equal; clip x
    // and width are kept.
    var rate = (min_height - max_height);
    panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, rate, panel.baseClipRegion.z, scroll_view_height);

    // The collider gets a fixed width of 800 and the computed clip height, and is centred in y on
    // the midpoint of the scroll view's bounds.
    var total_size = m_minimapScrollView.bounds.max;
    var center_point = m_minimapScrollView.bounds.min;
    var size = scroll_view_height;
    var center = (total_size.y + center_point.y) / 2.0f;

    m_minimapCollider.size = new Vector3( 800.0f, size, 1.0f);
    m_minimapCollider.center = new Vector3( 0.0f, center, 0.0f);
    // Places the background at once instead of waiting for the first LateUpdate.
    ScrollBackGround();
  }

  /// <summary>
  /// ミニマップをスクロールする
  /// ※スクロールビューの機能を使って表示領域をRestrictWithinBoundsでせずに、
  /// ミニマップのアイコンを移動させることによりスクロールを表現している
  /// Restrictをすると、動的にスクロールビューへ当たり判定を追加している
  /// 表示しているカードの数が変わるたびに、判定が変わる
  /// →めんどい
  /// </summary>
  /// <param name="scroll_value">Scroll value.</param>
  public void ScrollMinimap( float scroll_value)
  {
    // Moves the mission root rather than the panel; RestrictWithinBounds(true) then snaps the
    // panel back inside its bounds instantly.
    m_minimapMissionRoot.localPosition += new Vector3( 0.0f, scroll_value, 0.0f);
    m_minimapScrollView.RestrictWithinBounds( true);
  }

  /// <summary>
  /// 指定した条件で出撃ボタンと次章遷移ボタンの切り替えを行う
  /// </summary>
  /// <param name="is_sortie">If set to <c>true</c> is sortie.</param>
  public void ChangeSortieButton( bool is_sortie)
  {
    m_sortieButtonRoot.gameObject.SetActive( is_sortie);
    m_nextStoryButtonRoot.gameObject.SetActive( !is_sortie);
  }

  /// <summary>
  /// ミニマップ自動スクロールの開始
  /// 出撃ボタンオブジェクトから移動すべき座標を取得し、
  /// それを元に移動量を決め中央表示座標を現在座標から引いた座標までスクロールさせる
  /// マップスクロールの可否は呼び出し側でコントロールするように
  /// </summary>
  /// <param name="info">Info.</param>
  public void SetAutoScrollMap( MissionSelectionInfo info)
  {
    var ui_pos = info.transform.position;

    // Negating the info's y in m_centerRoot space gives the distance that brings it onto the
    // centre root; example: 150 above centre → scroll value -150. A new call replaces any distance
    // still left.
    var local_pos = m_centerRoot.InverseTransformPoint( ui_pos);
    m_isAutoScrolling = true;
    m_autoScrollValue = -local_pos.y;
  }

  public bool AutoScrollCheck()
  {
    return m_isAutoScrolling;
  }

  void Awake () {
    //ミニマップ背景比率の取得
    m_backGroundScrollRate = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionBackGroundScrollRate).m_valueF;
  }

  // Use this for initialization
  void Start () {
    // With a prefab, the new sortie button is parented under the scroll view so it moves with the
    // map, and its click goes through NewSortieButtonCB.
    if(null!=m_newSortieButtonPrefab){
      m_newSortieButtonObject = Instantiate( m_newSortieButtonPrefab) as GameObject;
      m_newSortieButtonObject.transform.parent = m_minimapScrollView.transform;
      m_newSortieButtonObject.transform.localRotation = Quaternion.identity;
      EventDelegate.Set(m_newSortieButtonObject.GetComponent<UIButton>().onClick, NewSortieButtonCB);
      m_newSortieButtonTweenScale = m_newSortieButtonObject.GetComponent<TweenScale>();
      // The prefab's TweenScale.to is kept as the shown scale that IsDispNewSortieButton tweens to
      // and from, and the button starts at it.
      m_newSortieButtonToScale = m_newSortieButtonTweenScale.to;
      m_newSortieButtonObject.transform.localScale = m_newSortieButtonToScale;
      m_newSortieButtonTweenAlpha = m_newSortieButtonObject.GetComponentsInChildren<TweenAlpha>();
      //ミニマップを画面外に配置
      if( m_minimapScrollView != null){
        m_minimapScrollView.transform.localPosition = new Vector3( -1000.0f, m_minimapScrollView.transform.localPosition.y, m_minimapScrollView.transform.localPosition.z);
        // The slide tween starts disabled; MapTweenPosition looks up an existing TweenPosition if
        // this block didn't create one.
        m_mapTwPos = m_minimapScrollView.gameObject.AddComponent<TweenPosition>();
        m_mapTwPos.enabled = false;
        EventDelegate.Set(m_mapTwPos.onFinished, MapTwFinish);

        m_newSortieButtonDragScrollView = m_newSortieButtonObject.GetComponent<UIDragScrollView>();
      }
      m_newSortieButtonTopRoot = m_newSortieButtonObject.transform;
    }

    // The classic sortie button waits at x 10000 until SetSortieButtonPosition places it; the new
    // button waits inactive at the origin.
    m_sortieButtonTopRoot.localPosition = new Vector3( 10000.0f, 0.0f, 0.0f);

    m_newSortieButtonTopRoot.localPosition = new Vector3( 0.0f, 0.0f, 0.0f);
    m_newSortieButtonTopRoot.gameObject.SetActive(false);

    m_sortieButtonPos = m_sortieButtonTopRoot.localPosition;
    m_newSortieButtonPos = m_newSortieButtonTopRoot.localPosition;

    if( m_minimapScrollView != null){
      m_panelPosOnSetSortiePos = m_minimapScrollView.transform.localPosition;
    }

    // Fraction of the remaining auto-scroll distance covered per second, as used in AutoScroll.
    m_autoScrollSpeed = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionAutoScrollSpeed).m_valueF;
  }

  void Update()
  {
    // Filled in each frame while still null, so the drag links pick up the scroll view once
    // SetMinimapObject has set it.
    if( m_sortieButtonDragScroll.scrollView == null) {
      m_sortieButtonDragScroll.scrollView = m_minimapScrollView;
    }

    if( m_nextButtonDragScroll.scrollView == null) {
      m_nextButtonDragScroll.scrollView = m_minimapScrollView;
    }

    if( m_newSortieButtonDragScrollView != null && m_newSortieButtonDragScrollView.scrollView == null) {
      m_newSortieButtonDragScrollView.scrollView = m_minimapScrollView;
    }

    // MapTwFinish arms this with 0.01 s; when it runs out the panel becomes non-static and opaque
    // again, undoing MapTweenPosition's settings, and the timer is reset to 1.
    if( m_refresh == true)
    {
      if( m_reFreshTimer > 0.0f)
      {
        m_reFreshTimer -= Time.deltaTime;
      }else{
        m_refresh = false;
        m_reFreshTimer = 1.0f;
        if( m_mapPanel == null)
        {
          m_mapPanel = m_minimapScrollView.GetComponent<UIPanel>();
        }
        m_mapPanel.widgetsAreStatic = false;
        m_mapPanel.alpha =1.0f;
      }
    }
  }

  void OnDestroy()
  {
    // Effect asset bundle resources are released together with this component.
    EffectManager.UnloadAssetBundleResourcesAll();
  }

  void LateUpdate ()
  {
    var panel_moved_pos = m_minimapScrollView.transform.localPosition;

    m_sortieButtonTopRoot.localPosition = m_sortieButtonPos + panel_moved_pos - m_panelPosOnSetSortiePos;
    // The loading icon stays 80 units above the re-anchored sortie button.
    m_loadingIcon.transform.localPosition = m_sortieButtonTopRoot.localPosition + new Vector3(0f, 80f, 0f);
    AutoScroll();
    ScrollBackGround();
  }

  //-------------------------------------------------
  /// <summary>
  /// フリックしたらその先に画面の中心にカードが移動するイメージ
  /// 自動スクロール中はフリック出来ない
  /// </summary>
  void AutoScroll()
  {
    if( m_isAutoScrolling == false)
      return;

    // Each frame covers speed × deltaTime of what remains, easing out. Example: 200 left, speed 5,
    // deltaTime 0.02 → moves 20, 180 left.
    var move_distance = m_autoScrollValue * Time.deltaTime * m_autoScrollSpeed;
    m_autoScrollValue -= move_distance;

    m_minimapScrollView.MoveRelative( new Vector3( 0.0f, move_distance, 0.0f));
    bool restrict_flag = m_minimapScrollView.RestrictWithinBounds( true);

    // Stops once under 1 unit remains, or as soon as RestrictWithinBounds reports that it had to
    // pull the panel back.
    if( Mathf.Abs(m_autoScrollValue) < 1.0f || restrict_flag)
      m_isAutoScrolling = false;
  }

  //--------------------------------------------------------------------------
  /// <summary>
  /// 背景のスクロール処理
  /// ・現在の位置をミニマップに登録されているスクロールの表示位置から算出 (物量位置)
  /// 数値を背景の表示位置にも加える
  /// スクロールの進む速度(背景位置/(物量位置＋背景位置))をスクロールする速さと合わせる
  /// </summary>
  private void ScrollBackGround()
  {
    // Adds the mission root and panel offsets, so both ScrollMinimap and dragging move the
    // background. Example: root 100, panel -40, rate 0.5 → background y 30.
    float map_pos = m_minimapMissionRoot.localPosition.y + m_minimapScrollPanelRoot.localPosition.y;
    m_minimapBackGroundPanelRoot.localPosition = new Vector3( 0.0f, map_pos*m_backGroundScrollRate, 0.0f);
  }

  bool   m_refresh =false;        //画面の再描画処理が必要かどうか
  float  m_reFreshTimer =0.0f;     //画面の再描画処理に必要な時間
  CallBack m_mapTwFinishCB;       //スクロールビュー移動演出の終了コールバック

  /// <summary>
  /// スクロールビュー移動演出用
  /// </summary>
  /// <param name="flag">true=表示する演出を開始する、false=非表示にする演出を開始する</param>
  public void MapTweenPosition( bool flag, CallBack cb)
  {
    if( m_mapTwPos == null)
    {
      m_mapTwPos = m_minimapScrollView.gameObject.GetComponent<TweenPosition>();
      m_mapTwPos.enabled = false;
      EventDelegate.Set(m_mapTwPos.onFinished, MapTwFinish);
    }

    // A single field, so each call replaces the callback and only the latest caller hears when the
    // slide finishes.
    m_mapTwFinishCB = cb;
    m_minimapEnable = flag;

    m_mapTwPos.duration = 0.3f;

    // Showing activates the object before the slide so it is visible; hiding leaves it active
    // until MapTwFinish deactivates it.
    if( m_minimapEnable){
      if (m_mapTwPos.gameObject.activeSelf != m_minimapEnable)
      {
        m_mapTwPos.gameObject.SetActive(m_minimapEnable);
      }
    }

    if( m_mapPanel == null)
    {
      m_mapPanel = m_minimapScrollView.GetComponent<UIPanel>();
    }

    // Update reverts the static flag and the dimmed alpha once MapTwFinish has armed the refresh.
    m_mapPanel.widgetsAreStatic = true;
    m_mapPanel.alpha = MASK_ALPHA;

    if( m_mapTwPos != null)
    {
      if( flag == true){
        // Only x moves, between -1000, where SetMinimapObject and Start park it, and 0; y and z
        // come from the current position.
        m_mapTwPos.from = new Vector3( -1000.0f, m_mapTwPos.transform.localPosition.y, m_mapTwPos.transform.localPosition.z);
        m_mapTwPos.to = new Vector3(0.0f, m_mapTwPos.transform.localPosition.y, m_mapTwPos.transform.localPosition.z);
        m_mapTwPos.ResetToBeginning();
        m_mapTwPos.enabled = true;
      }else{
        m_mapTwPos.from = new Vector3( 0.0f, m_mapTwPos.transform.localPosition.y, m_mapTwPos.transform.localPosition.z);
        m_mapTwPos.to = new Vector3(-1000.0f, m_mapTwPos.transform.localPosition.y, m_mapTwPos.transform.localPosition.z);
        m_mapTwPos.ResetToBeginning();
        m_mapTwPos.enabled = true;
      }
    }
  }

  /// <summary>
  /// スクロールビュー移動演出用 終了コールバック
  /// </summary>
  void MapTwFinish()
  {
    // Arms the near-immediate refresh that Update runs, then deactivates the object only after a
    // hide, and notifies the caller last.
    m_reFreshTimer = 0.01f;
    m_refresh = true;

    if( m_minimapEnable == false){
      if (m_mapTwPos.gameObject.activeSelf != m_minimapEnable)
      {
        m_mapTwPos.gameObject.SetActive(m_minimapEnable);
      }
    }
    if(m_mapTwFinishCB != null){
      m_mapTwFinishCB();
    }
  }

  /// <summary>
  /// スクロールビューをアニメーションなく表示/非表示
  /// </summary>
  /// <param name="flag">true=表示する、false=非表示にする</param>
  public void MapEnable( bool flag)
  {
    // Sets visibility instantly without touching panel alpha, static flags or the finish callback;
    // it relies on m_mapTwPos already existing.
    m_minimapEnable = flag;
    if (m_mapTwPos.gameObject.activeSelf != m_minimapEnable)
    {
      m_mapTwPos.gameObject.SetActive(m_minimapEnable);
    }
  }

  TweenAlpha m_twAlpha;
  UITexture m_bgTexture;

  /// <summary>
  /// 背景テクスチャをアニメーションして表示/非表示
  /// </summary>
  /// <param name="flag">true=表示する、false=非表示にする</param>
  public void MapBGAlpha( bool flag)
  {

    if( m_twAlpha != null)
    {
      m_twAlpha.duration = 0.3f;
      if( flag == true){
        // Fades only from an exact resting alpha, so a call while a fade is partway through, or
        // one at the target alpha, does nothing.
        if( m_bgTexture.alpha == 0.0f)
        {
          m_twAlpha.from = 0.0f;
          m_twAlpha.to = 1.0f;
          m_twAlpha.ResetToBeginning();
          m_twAlpha.enabled = true;
        }
      }else{
        if( m_bgTexture.alpha == 1.0f)
        {
          m_twAlpha.from = 1.0f;
          m_twAlpha.to = 0.0f;
          m_twAlpha.ResetToBeginning();
          m_twAlpha.enabled = true;
        }
      }
    }
  }

}
