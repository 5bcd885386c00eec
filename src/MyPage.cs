/*
 * Runs the home screen. A per-frame Update drives five things: a Progress state machine that
 * chains the notices web view, the login bonus, the special login bonus and the invite step into
 * banner and server-information fetches; a banner carousel that advances on a timer; a one-time
 * fade-in set up once unit CSV data is loaded; and, in NewLayout mode, raycast taps on 3D icon
 * buttons plus badge and HP gauge refreshes. In Nomal mode, up to three character models sit on
 * three slots and flicks rotate them. Server calls go through GssSiteServer, and their response
 * callbacks drop errors and drop responses that arrive after the scene has changed.
 * GetBannerResponse calls GetServerInformation, and that response calls progressCheckAndDo.
 * progressCheckAndDo runs one queued step from progressDict, or shows the page when the queue is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using UnityEngine;
using CriWare;
using GssSiteSystem.GameConnectProt;
using SmartBeat;
using GssSiteSystem.GameConnect;
public partial class MyPage : MonoBehaviour {
    //--公開変数--
    public GameObject m_titleBoardPrefab;
    /// <summary>
    /// Camera whose fieldOfView Create3DModel sets to 60 after the models and HP gauges are placed.
    /// </summary>
    public Camera m_msCamera;
    public Transform m_topRoot;

    /// <summary>
    /// Steps of the start-up sequence that Update polls. Declaration order matters: InfoWebView
    /// treats every value from LoginBonusBefore through SPLoginBonusAfter as "login bonus in
    /// progress" with a range comparison, so inserting a value inside that span changes the test.
    /// </summary>
    public enum Progress
    {
        None,               //進行なし
        InfoWebView,        //お知らせのWebView
        LoginBonusBefore,   //ログインボーナス前
        LoginBonus,         //ログインボーナス中
        LoginBonusAfter,    //ログインボーナス後
        SPLoginBonusBefore,     //特別ログインボーナス前
        SPLoginBonus,       //特別ログインボーナス中
        SPLoginBonusAfter,  //特別ログインボーナス後

        InviteInputWebView, //招待コード入力のWebView

        AchievementWebView, //実績のWebView
        JumpUserInfo,       //ユーザー情報画面へ直接移動
        EventOpen,          //イベントアラーム

        MyPage,             //マイページ
    }
    /// <summary>
    /// Parameterless step stored per Progress key in progressDict; InfoWebView stores an empty
    /// lambda when a step should pass through without doing anything.
    /// </summary>
    public delegate void Callback();
    /// <summary>
    /// Queue of pending start-up steps keyed by Progress. Dictionary keys are unique, so each step
    /// is held at most once, and InfoWebView checks ContainsKey before Add because a duplicate Add
    /// throws ArgumentException. progressCheckAndDo removes and runs one entry per call.
    /// </summary>
    private Dictionary<Progress, Callback> progressDict;
    
    /// <summary>
    /// Current step, read every frame by the switch near the end of Update. It is advanced either
    /// directly or from server callbacks, and the After states are the ones Update waits on before
    /// starting the next check.
    /// </summary>
    public Progress m_progress = Progress.None;
    /// <summary>
    /// Parent under which both login bonus windows are created; setting a window's parent to it
    /// keeps world position, so local values are reset afterwards.
    /// </summary>
    public Transform m_loginRoot;           //ログインボーナスの親オブジェクトの参照
    /// <summary>
    /// マイページモード
    /// </summary>
    public enum MyPageMode
    {
        /// <summary>
        /// 通常モード
        /// </summary>
        Nomal = 0,
        /// <summary>
        /// ニューレイアウトモード
        /// </summary>
        NewLayout,
    }
    /// <summary>
    /// Selects which half of the code runs. NewLayout enables 3D icon taps, badge refresh, map
    /// arrows and team icon gauges in Update, and OnDestroy restores resident UI. Nomal makes
    /// Update build the flickable models through Create3DModel.
    /// </summary>
    public MyPageMode m_myPageMode = MyPageMode.NewLayout;  //マイページのモード

    public Transform m_modelRoot;            //モデルの親オブジェクトの参照
    /// <summary>
    /// Container of the banner carousel; banner items themselves are parented to m_bannerListGrid.
    /// </summary>
    public GameObject m_bannerRootObj;      //バナーの親オブジェクトの参照
    /// <summary>
    /// Instantiated once per banner by GetBannerResponse, which expects a BannerListItem component
    /// on it.
    /// </summary>
    public GameObject m_bannerListItemPrefab;   //バナーのプレハブ
    /// <summary>
    /// Grid that holds the banner items and carries the UICenterOnChild used to centre one banner
    /// at a time.
    /// </summary>
    public GameObject m_bannerListGrid;     //バナーのグリッドの参照
    /// <summary>
    /// Update shows or hides these from the centred banner index, and copies their active state
    /// into the suspend flags of m_bannerArrowButton.
    /// </summary>
    public GameObject[] m_bannerArrow;      //バナーの左右確認矢印の配列(0:左、1:右)
    public GameObject m_uiModeCharacterPrefab;  //マイページキャラのプレハブ
    public Vector3 m_titleBoardPos = new Vector3(0f, -162, 0);//タイトルボードの場所
    /// <summary>
    /// Three model slots, slot 0 being the centre. OnFlick and OnCharaTouch find a model's slot by
    /// Vector3 equality (Unity's approximate comparison) with these entries, so a model placed
    /// elsewhere, such as at m_msLsizePos, is neither moved nor touched through them.
    /// </summary>
    public Vector3[] m_msPos = new Vector3[3];
    /// <summary>
    /// Target positions of the three HP gauges, indexed by the slot number stored for each gauge in
    /// m_nextPos.
    /// </summary>
    public Vector3[] m_hpGaugePos = new Vector3[3];
    public GameObject[] m_hpGaugeObj = new GameObject[3];
    public UILabel[] m_hpGaugelabel = new UILabel[3];
    public UIProgressBar[] m_hpGaugeBar = new UIProgressBar[3];
    /// <summary>
    /// Position used instead of the slot position for a unit whose GetMSSize is 3 or more; the
    /// floor is lowered to y -910 at the same time.
    /// </summary>
    public Vector3 m_msLsizePos = new Vector3(0f, -1610f, 3150f);
    /// <summary>
    /// Slot count that OnFlick wraps around: with 3, LEFT sends slot 2 back to 0 and RIGHT sends 0
    /// to 2. m_msPos, m_hpGaugePos and the gauge tween arrays are sized 3, matching this default.
    /// </summary>
    public int m_modelNum = 3;
    public GameObject m_floor;
    public FlickCheck m_flickCheck;
    /// <summary>
    /// Model-swap arrows, index 0 left and 1 right. Create3DModel and OnFlick turn them on and off
    /// from which back slots are filled and from the last flick, and ArrowAnimeStart replays the
    /// tween of whichever is active.
    /// </summary>
    public TweenPosition[] m_arrowTween;

    public Transform m_anchorTop;                                       //上タブ今持っていないので、出しておきます

    [SerializeField]
    public float m_bannerTimer = 5.0f;  //バナーが回転する時間
    [SerializeField]
    public float m_defaultAngle = 195f; //モデルのデフォルト角度
    [SerializeField]
    public float m_fadeDuration = 0.3f;  //フォード時間
    /// <summary>
    /// Prefab of the raid recruitment button.
    /// </summary>
    public GameObject m_raidBossButton; //レイド募集ボタンのプレハブ
    public Vector3 m_bossButtonPos = new Vector3(0, -230f, 0);  //レイド募集の見ための位置
    public GameObject m_loginBonusPrefab;   //ログインボーナスのプレハブ
    /// <summary>
    /// Label showing the present count; SetBadge writes the badge-type-2 number into it.
    /// </summary>
    public UILabel m_giftbLabel;            //プレゼント個数を表示するラベル

    /// <summary>
    /// 単例参照用変数
    /// </summary>
    private static MyPage m_instance = null;
    /// <summary>
    /// スクロール横位置
    /// </summary>
    private static float m_3dScrollPos = 0.0f;

    private static string m_prefabResourcesRoot = "Prefabs/Action/MSM/";
    private static string m_dataPath = "GameParameters/UnitParameter";

    /// <summary>
    /// 単例 Ref
    /// </summary>
    public static MyPage Ref
    {
        // Finds the scene's MyPage with FindObjectOfType on first use and caches it in the static
        // field. A destroyed page compares equal to null under Unity's overloaded ==, so the
        // search runs again once the cached page is gone.
        get
        {
            if (m_instance == null)
            {
                m_instance = GameObject.FindObjectOfType<MyPage>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 3Dカメラのスクロール横位置
    /// </summary>
    public static float Set3DCameraScrollPos
    {
        // Static so the horizontal 3D camera position outlives one MyPage instance; Update writes
        // it from the scroll camera every frame in NewLayout mode.
        get
        {
            return m_3dScrollPos;
        }
        set
        {
            m_3dScrollPos = value;
        }
    }

    /// <summary>
    /// シーンの進行状態をチェックして、次へ移行させる
    /// Progressにあるものを順不同で処理する。
    /// </summary>
    /// <returns>Progressの残渣がなくなったらMyPageへ帰す。次のProgressが見つかったらtrue</returns>
    private bool progressCheckAndDo()
    {
        // Returns true when a queued step ran. A null dictionary returns false without starting
        // the screen. An empty one falls through to the MyPage state and ScreenDisplayStart.
        bool result = false;

        // Reset first, so a null dictionary leaves the state at None, which Update's switch
        // ignores.
        m_progress = Progress.None;
        if (progressDict == null)
        {
            return result;
        }

        // Only the first key in enumeration order is taken, and Dictionary promises no order, so
        // queued steps run in an unspecified order, one per call.
        foreach (Progress key in progressDict.Keys)
        {
            // Setting m_progress to the key lets Update wait on that step. For InfoWebView it
            // starts the login bonus once the web view closes. For AchievementWebView and
            // EventOpen it calls back here when the web view closes.
            m_progress = key;
            progressDict[key]();

            // Removing and then breaking at once keeps the enumerator from advancing over a
            // modified dictionary, which would throw InvalidOperationException.
            progressDict.Remove(key);
            result = true;
            break;
        }
        if(result == false)
        {
            // Nothing was queued, so the sequence is marked finished and the page is shown with
            // its first-run hint and menu BGM.
            m_progress = Progress.MyPage;
            ScreenDisplayStart();
        }
        return result;
    }
    /// <summary>
    /// NEW mark for notices, driven by badge type 1 both in Update and in SetBadge.
    /// </summary>
    public GameObject m_3dInfoNewBadge;
    /// <summary>
    /// Mark driven by badge type 5 in Update: shown for a count of 1 or more, hidden for 0.
    /// </summary>
    public GameObject m_achieveNewBadge;

    /// <summary>
    /// Raid button used in NewLayout; SetBadge shows it for a badge-type-15 count of 1 or more.
    /// </summary>
    public GameObject m_raidBossMyPageButton;

    /// <summary>
    /// 不可侵ではない領域
    /// </summary>
    public GameObject m_3dDragScrollObj;
    /// <summary>
    /// タッチ開始座標とのフレーム毎の距離  
    /// タッチ中はドラッグ扱いにしたくなるので、このタッチ開始点でタッチを許可する値を用意しました
    /// </summary>
    public float m_mouseEnableDistance = 1.0f;
    /// <summary>
    /// チームのアイコンプレハブ
    /// </summary>
    public GameObject m_teamIconPrefab;
    /// <summary>
    /// チームのHPゲージプレハブ
    /// </summary>
    public GameObject m_hpGaugePrefab;
    /// <summary>
    /// Team icon gauges filled by updateTeamHpGauge in NewLayout; entries that are null are
    /// skipped.
    /// </summary>
    private UIProgressBar[] m_teamIconGauge;
    /// <summary>
    /// チームのアイコンの親オブジェクト
    /// </summary>
    public Transform m_teamIconRoot;

    /// <summary>
    /// Panel of the scroll arrows.
    /// </summary>
    public UIPanel m_arrowpanel;                                            //矢印のUIPanel
    public UIScrollView m_scrollView;                                       //ScrollView(ドラックボタンのonDragにdragStartをつける用（矢印の消える＿出現のため））

    public GameObject m_arrowRoot;                                          //矢印のRoot

    public GameObject m_beginnerButton;                                     //初心者向けバナーボタンの参照

    /// <summary>
    /// 3D icons keyed by their label text. Set3DIconLabel fills this dictionary, and Update's badge
    /// loop and SetBadge look icons up in it by the same label strings.
    /// </summary>
    private Dictionary<string, Button3DIcon> m_button3DIconList;            //3Dボタンリスト
    /// <summary>
    /// Scroll camera whose local x is copied into the static scroll position every frame in
    /// NewLayout mode.
    /// </summary>
    public GameObject m_3dScrollCamera;                                     //3Dマップカメラ


    /// <summary>
    /// Turned on while the NewLayout unit detail panel is open and off when it closes; the panel
    /// and its header are parented here.
    /// </summary>
    public Transform m_newRayoutUnitInfoRoot;                               //ニューレイアウト用ユニット情報画面の親オブジェクトの参照
    /// <summary>
    /// Dims the background to 0.5 alpha while the detail panel opens and back to 0 when it closes.
    /// </summary>
    public TweenAlpha m_newUnitInfoBGTwAlpha;                               //ニューレイアウト用ユニット情報画面の背景フェード
    public AnimationCurve m_twAnimeCurve;                                   //ユニット情報画面の移動カーブ
    /// <summary>
    /// Its LeftLimit and RightLimit hide the map arrows each frame; its CameraMoveEnable is
    /// switched by the drag-scroll press and release handlers.
    /// </summary>
    public TouchMoveCamera m_touchMoveCamera;                               //3Dマップのカメラ移動
    public GameObject[] m_3dMapArrowRoot;                                   //3Dマップの移動矢印のルート
    /// <summary>
    /// Map arrows, 0 left and 1 right, disabled while the camera sits at that side's limit.
    /// </summary>
    public UISprite[] m_3dMapArrow;                                         //3Dマップの移動矢印
    public GameObject m_teamRepairDialogPrefab;                             //アイテムダイアログのプレハブ
    /// <summary>
    /// Dialog currently shown by OpenItemDiaLog; its close callback destroys it.
    /// </summary>
    private GameObject m_teamRepairDialog;                                  //アイテムダイアログの表示用プレイロード

    /// <summary>
    /// Instance created by HintStart, kept so that a later call does not create a second one.
    /// </summary>
    private GameObject m_hintStartObj;                                      //ヒント画面へ
    /// <summary>
    /// 初回起動時に HintView を生成する
    /// </summary>
    private void HintStart()
    {
        // Creates the hint at most once per page; any later call returns here.
        if (m_hintStartObj != null)
        {
            return;
        }

        // A missing prefab is recorded through SmartBeat as extra data and skipped, so the page
        // still opens without the hint.
        if (m_hintStartPrefab == null)
        {
            SmartBeat.SmartBeat.addExtraData("Error", "m_hintStartPrefab == null !");
            return;
        }

        m_hintStartObj = GameObject.Instantiate(m_hintStartPrefab) as GameObject;
        // Parented to this object so it goes away with the page. Reparenting keeps the world
        // transform, so local position and scale are reset afterwards.
        m_hintStartObj.transform.parent = gameObject.transform;
        m_hintStartObj.transform.localPosition = Vector3.zero;
        m_hintStartObj.transform.localScale = Vector3.one;
    }

    public GameObject[] m_3DMyPageTopButton;                                //上タブ

    public GameObject m_exchangePlaceIcon;                                  //交換所アイコン

    public GameObject m_hintStartPrefab;

    public GameObject m_msObjectRoot;                                       //オジェクトルートのTween用
    public GameObject m_3dCameraObj;                                        //3Dカメラオブジェクト

    public Camera m_newlayOut3DCamera;                                      //ニューレイアウト画面の3Dカメラ
    public GameObject m_anchorCenter;                                       //センターアンカー
    public Camera m_3dCamera;                                               //3Dカメラ

    #region Button3DIcon
    public GameObject m_button3DIconPrefab;                                 //3Dボタンオブジェクト
    /// <summary>
    /// 3D objects hit-tested in Update; the index of a match is also the index into m_buttonText
    /// and the per-icon scale tweens.
    /// </summary>
    public GameObject[] m_button3DIconObj;
    /// <summary>
    /// Labels parallel to m_button3DIconObj; a click passes the label at the same index to
    /// Select3DButton.
    /// </summary>
    public string[] m_buttonText;                                           //3Dボタンのテキスト
    public Vector3[] m_buttonTextPos;
    #endregion
    public GameObject[] m_topButtonList;                                    //表示非表示切り替えNewLayout上タブ

    //--3用公開変数--
    public GameObject m_noticeNew;                                          //お知らせの未読あり表示
    public GameObject[] m_centerbottomRoot;                                 //中央上のルート
    public GameObject m_teamNamePanel;                                      //チーム名表示

    //--4用公開変数--
    public GameObject m_unitInfoRoot;
    public GameObject m_unitInfoPrefab;                                     //キャラ詳細オブジェクト

    //--共通公開変数--
    public GameObject m_titleBoardRoot;                                     //タイトルボードのルート
    /// <summary>
    /// Page roots hidden while a unit detail panel is open and restored after it closes; the
    /// NewLayout close path leaves the one named CenterRoot hidden.
    /// </summary>
    public GameObject[] m_myPageRootObj;                                    //マイページの親オブジェクトの参照 センターと下は切り替えたいので

    public GameObject m_arrowButtonPrefab;                                  //画像送り矢印ボタンのプレハブ
    //--公開変数--

    //--非公開変数--

    private TitleBoard m_titleBoardScript;
    /// <summary>
    /// Title board reused as the header of the NewLayout detail panel; Create3DUnitInfo creates it
    /// once and then only shows and hides it.
    /// </summary>
    private TitleBoard m_infoBackScript;                                    //プロジェクト3キャラ詳細の背景

    /// <summary>
    /// Last flick direction. With fewer than three models, OnFlick refuses the same direction twice
    /// in a row; Create3DModel presets it when a back slot is empty.
    /// </summary>
    private FlickCheck.FlickDirection m_currentFlick = FlickCheck.FlickDirection.NULL;

    /// <summary>
    /// Slide tween of the detail header, added once together with m_infoBackScript.
    /// </summary>
    private TweenPosition m_infoBackTwPos;
    /// <summary>
    /// Slide tween of the current NewLayout detail panel; a new one is added whenever the previous
    /// panel has been destroyed.
    /// </summary>
    private TweenPosition m_unitInfoTwPos;

    private GameObject m_raidBossObj;

    /// <summary>
    /// Detail panel currently open; the hide-finish handlers destroy its object.
    /// </summary>
    private UnitInfo m_unitInfo;
    /// <summary>
    /// True while the NewLayout detail panel is open; Update ignores 3D icon taps while it is set.
    /// </summary>
    private bool m_isInfo = false;
    /// <summary>
    /// Set only by a successful login bonus response. It makes the invite step end through
    /// SendAchievementTips instead of calling GetBanner directly.
    /// </summary>
    private bool m_goto_AchievementTips = false;


    /// <summary>
    /// Becomes null under Unity's == once the window object is destroyed, which is what Update
    /// waits for in the After states.
    /// </summary>
    private LoginBonus m_loginBonusObject;                                  //ログインボーナスのオブジェクトの参照
    /// <summary>
    /// Guards LoginBonus against a second start while a check is running; LoginBonusClose clears
    /// it.
    /// </summary>
    private bool m_isLoginCheck = false;                                    //ログインボーナスのチェック中か

    /// <summary>
    /// Banner objects in creation order, replaced as a whole on every banner response; index i also
    /// selects m_bannerData[i].
    /// </summary>
    private GameObject[] m_bannerObjs;                                      //バナーオブジェクトの配列
    private BannerListItem[] m_bannerItems;                                 //バナーオブジェクトのスクリプトの配列
    /// <summary>
    /// Seconds since the carousel last moved by itself.
    /// </summary>
    private float m_currentTime_Banner = 0.0f;

    private UICenterOnChild m_centerOnChild;                                //Bannerの中央にあるリストオブジェクト
    /// <summary>
    /// Index of the centred banner. Update re-syncs it each frame from the object the carousel
    /// actually centred.
    /// </summary>
    private int m_centerID = 0;                                             //Bannerのセンターに移動しているオブジェクトのID

    private int m_rote = 0;                                                 //点滅の時の色調の値

    /// <summary>
    /// Set on banner press and cleared on release; while set, Update holds the auto-advance timer
    /// at zero.
    /// </summary>
    private bool m_isBannerDragging = false;                                //バナー移動を認識するようだよ
    private ArrowButton m_bannerArrowButton;
    private ArrowButton m_modelArrowButton;
    private Transform[] m_3dObjTransList;

    /// <summary>
    /// Position tweens of the three HP gauges, taken from m_hpGaugeObj in Create3DModel.
    /// </summary>
    private TweenPosition[] m_hpGauge_twPos;
    private TweenScale[] m_hpGauge_twSca;
    /// <summary>
    /// Slot each HP gauge sits in or is moving to; every flick shifts all three entries with the
    /// same wrap-around as the models.
    /// </summary>
    private int[] m_nextPos;

    /// <summary>
    /// Created models in creation order, one per occupied slot. Index i pairs with m_uiCharaSet[i],
    /// but after an empty slot it no longer equals the slot number.
    /// </summary>
    private List<GameObject> m_modelObj;                                    //モデルオブジェクトの配列
    private List<UICharaSet> m_uiCharaSet;                                  //モデルのスクリプト管理の配列
    /// <summary>
    /// Set after the one-time setup in Update, so models and the fade-in are started only once.
    /// </summary>
    private bool m_ismodelCreate = false;                                   //モデルが作成されたかどうかの判定

    /// <summary>
    /// Seconds counted since the last arrow animation ended; ArrowAnimeStart runs once it exceeds
    /// 1.
    /// </summary>
    private float m_arrowAnimeInterval = 0.0f;                               //矢印アニメーションのインターバル
    private bool m_arrowAnimeCountStart = false;                             //アニメ開始についてのインターバルが始まったかの判定

    public Texture m_testBanner;

    /// <summary>
    /// Read at indices 0 to 2 by Create3DModel, by the touch and press handlers and by the unit
    /// detail code; an m_msmId of 0 marks an empty member.
    /// </summary>
    private StorageData.MemberInfo[] m_memberInfo = null;                   //自分のチーメン[0:センター|1:左奥|2:右奥]

    /// <summary>
    /// マイページバナー情報
    /// </summary>
    private GssSiteSystem.GameConnectProt.s_mypage_bnr_data[] m_bannerData;
    
    /// <summary>
    /// 中央のモデルのナンバー
    /// </summary>
    private int m_centerNum = 0;
    /// <summary>
    /// プレゼントボックスの個数
    /// </summary>
    private int m_giftBoxNum = 0;


    /// <summary>
    /// Press state used to tell a click from a drag; the position stored with it is compared on
    /// release.
    /// </summary>
    private bool m_isMouseDown = false;                         //マウスダウンしたかどうかと座標を調べるのに使います
    private Vector3 m_isMouseDownPos;

    
    /// <summary>
    /// Per-icon scale tweens, indexed like m_button3DIconObj and paired with the rest scales below.
    /// </summary>
    private TweenScale[] m_twScale3DButton;
    private Vector3[] m_default3DModelScale;                    //3Dボタンのデフォルトスケール
    /// <summary>
    /// Team index of the unit whose long press opened the NewLayout detail panel.
    /// </summary>
    private int m_celectUnitIndex;                              //選択したユニットのインデックス
    /// <summary>
    /// Set on pause and cleared on the next resume, so a resume with no pause before it does
    /// nothing.
    /// </summary>
    private bool m_applicationPauseFlag = false;


    #region Unity関数
    void Awake()
    {
        // Turns all resident UI on before this page's Start and Update run.
        ResidentUIManager.Ref.AllEnable(true);
    }

    void Update()
    {
        if(m_myPageMode == MyPageMode.NewLayout)
        {
            // Every transform in m_3dObjTransList is moved to the Map layer, but only element 0 is
            // tested, so the loop runs again only when that first object has left the layer.
            if (m_3dObjTransList[0].gameObject.layer != LayerMask.NameToLayer("Map"))
            foreach (Transform obj in m_3dObjTransList)
            {
                obj.gameObject.layer = LayerMask.NameToLayer("Map");
            }
        }
      
        //矢印アニメーション再生開始までのカウント
        if (m_arrowAnimeCountStart)
        {
            // After ArrowAnimeEnd, waits just over one second of frame time before replaying the
            // arrow tweens. The flag is cleared first, so each end callback causes exactly one
            // replay.
            if (m_arrowAnimeInterval > 1.0f)
            {
                m_arrowAnimeCountStart = false;

                ArrowAnimeStart();
            }
            else
            {
                m_arrowAnimeInterval += Time.deltaTime;
            }
        }

        //バナーが存在するかチェック
        if (m_bannerObjs != null)
        {
            //バナー移動中なら時間をリセット
            if (m_isBannerDragging)
            {
                // Pressing a banner holds the timer at zero, so auto-advance waits a full
                // m_bannerTimer after release.
                m_currentTime_Banner = 0f;
            }

            //キャッシュが消されているかチェック
            if (m_centerOnChild == null)
            {
                // Re-fetches the centring component while the cached reference is null or has been
                // destroyed.
                m_centerOnChild = m_bannerListGrid.GetComponent<UICenterOnChild>();
            }

            //キャッシュが無効でなければ。。。
            if (m_centerOnChild != null)
            {
                //バナーが１個以上なら。。。
                if (m_bannerObjs.Length >= 1)
                {
                    //時間になったかチェック
                    if (m_bannerTimer < m_currentTime_Banner)
                    {
                        //時間初期化
                        m_currentTime_Banner = 0f;

                        //中心ID更新
                        m_centerID++;
                        // Wraps to the first banner. With 3 banners and a 5 s timer, after more
                        // than 5 s on index 2 the index becomes 0 and banner 0 is centred.
                        if (m_centerID >= m_bannerObjs.Length)
                        {
                            m_centerID = 0;
                        }

                        //中心座標更新
                        m_centerOnChild.CenterOn(m_bannerObjs[m_centerID].transform);
                    }
                    else
                    {
                        //時間経過
                        m_currentTime_Banner += Time.deltaTime;
                    }

                    //矢印表示セット
                    for (int i = 0; i < m_bannerObjs.Length; i++)
                    {
                        // Syncs m_centerID from whatever the carousel centred, so manual drags and
                        // arrow taps are picked up. The first banner hides the left arrow, the
                        // last hides the right, and a middle banner shows both.
                        if (m_centerOnChild.centeredObject == m_bannerObjs[i])
                        {
                            m_centerID = i;
                            if (i == 0)
                            {
                                m_bannerArrow[0].SetActive(false);
                                m_bannerArrow[1].SetActive(true);

                            }
                            else if (i >= m_bannerObjs.Length - 1)
                            {
                                m_bannerArrow[0].SetActive(true);
                                m_bannerArrow[1].SetActive(false);
                            }
                            else
                            {
                                m_bannerArrow[0].SetActive(true);
                                m_bannerArrow[1].SetActive(true);
                            }
                            break;
                        }
                    }
                }


                // With zero or one banner both arrows are hidden, overriding the first-banner case
                // above, which would show the right arrow for a single banner.
                if (m_bannerObjs == null || m_bannerObjs.Length == 0 || m_bannerObjs.Length == 1)
                {
                    m_bannerArrow[0].SetActive(false);
                    m_bannerArrow[1].SetActive(false);
                }

                if(m_bannerArrowButton != null)
                {
                    // Each arrow button is suspended exactly when its arrow object is inactive, so
                    // a hidden arrow cannot take taps.
                    m_bannerArrowButton.ButtonSuspend(0, !m_bannerArrow[0].activeSelf);
                    m_bannerArrowButton.ButtonSuspend(1, !m_bannerArrow[1].activeSelf);
                }
              
            }
        }

        //キャラデータが読み込まれたか、モデルが作成されたかのどちらかをチェックしています
        if (CsvbManager.UnitParam != null && !m_ismodelCreate)
        {
            //モデル作成処理が入っているので、ボタン止めるようにしています
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
            // UI用キャラをセットアウトゲーム時にCsv読み込み
            if (m_myPageMode == MyPageMode.Nomal)
            {
                // Once, on the first frame unit CSV data exists, button input is suspended and the
                // page is prepared. Only Nomal mode builds the 3D models; NewLayout skips this
                // call.
                Create3DModel();
            }
            //作成完了
            m_ismodelCreate = true;

            // Name of the method the fade-in runs on this object when it ends; by default it
            // refreshes badges through GetFriendSendBadges.
            string callBack = "GetFriendSendBadges";

            // Before the final tutorial step the notice and bonus sequence is skipped: progress
            // jumps to MyPage, banners are fetched right away, and the fade-in gets no callback.
            if(StorageData.saveData.m_appData.m_tutorialFlag < StorageData.FINAL_TUTORIAL_STEP)
            {
                m_progress = Progress.MyPage;
                GetBanner();
                callBack = string.Empty;
            }


            ScreenEffectScript.FadeInBegin(m_fadeDuration, this.gameObject, callBack);
        }

        //進行状態を処理する。
        switch (m_progress)
        {
            // Only these states are polled. The Before states and LoginBonus and SPLoginBonus
            // advance from server callbacks and close handlers, so nothing here waits on them.
            case Progress.InfoWebView:
                //WebViewがまだ生きている
                if(!UIWebViewScript.IsDisp)
                {

                    // The notices web view has closed, so the login bonus check starts.
                    this.LoginBonus();
                }
                break;
            case Progress.LoginBonusAfter:
                //ログインボーナスが終わっている
                if(m_loginBonusObject == null)
                {
                    // Reaches here either straight from LoginBonus when no bonus is pending or
                    // after the bonus window has been destroyed; both lead to the special bonus
                    // check.
                    SPLoginBonus();
                }
                break;
            case Progress.SPLoginBonusAfter:
                //特別ログインボーナスが終わっている
                if (m_loginBonusObject == null)
                {
                    // The special bonus window is gone, or none was shown, so the sequence moves
                    // to the invite step.
                    InviteInputWebView();
                }
                break;
            case Progress.InviteInputWebView:
                // Last step of the chain: once no web view is showing, progress becomes MyPage and
                // either SendAchievementTips or GetBanner runs. Both paths end in a banner fetch.
                if(!UIWebViewScript.IsDisp)
                {
                    //すべて終わったのでバナー取得
                    m_progress = Progress.MyPage;

                    if(m_goto_AchievementTips)
                    {
                        SendAchievementTips();
                    }
                    else
                    {
                        GetBanner();
                    }
                }
                break;
            case Progress.AchievementWebView:
            case Progress.EventOpen:
                // Steps started by progressCheckAndDo wait here until their web view closes, then
                // the next queued step is taken.
                if(!UIWebViewScript.IsDisp)
                {
                    progressCheckAndDo();

                }
                break;
            case Progress.JumpUserInfo:
                // Set by CheckUrlScheme while its dialog is open. Its OK action leaves the scene,
                // so nothing is polled here.
                break;
        }

        //ニューマイページのみの処理
        if(m_myPageMode == MyPageMode.NewLayout)
        {
            //ヒント表示中でない時のみ操作可
            if (HintMessage.Ref != null && !HintMessage.Ref.IsHintMessage && !m_isInfo && !UIWebViewScript.IsDisp)
            {
                
                // Taps are taken only while no hint, detail panel or web view is up. A press
                // records the start point for the click-versus-drag test on release.
                if (Input.GetMouseButtonDown(0))
                {
                    //マウス押下判定
                    m_isMouseDown = true;
                    //マウスの開始座標を取っておく
                    m_isMouseDownPos = Input.mousePosition;

                    //マウスダウン(開始)して数フレーム間はレイの当たり判定が引っかかるものはレイごと止める
                    //理由：ドラッグスクロールと判定してしまう為
                    float move = Vector3.Distance(Input.mousePosition, m_isMouseDownPos);
                    RaycastHit hit = new RaycastHit();
                    // A UI raycast runs first. If it hits nothing, or hits only the drag-scroll
                    // area, the tap goes to the 3D camera to look for an icon; any other UI hit
                    // takes the tap.
                    Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);

                    if (m_mouseEnableDistance >= move)
                    {

                        bool is3DObjekeji = false;
                        if (Physics.Raycast(ray, out hit, 200f))
                        {
                            //ドラッグスクロールのオブジェクトなら
                            if (hit.collider.gameObject == m_3dDragScrollObj)
                            {
                                is3DObjekeji = true;
                            }
                        }

                        if (!Physics.Raycast(ray, out hit, 200f) || is3DObjekeji)
                        {
                                ray = m_3dCamera.ScreenPointToRay(Input.mousePosition);
                                hit = new RaycastHit();
                                // On press, the icon that was hit is remembered in
                                // m_select3DModelIndex and scaled up; its action waits for the
                                // release.
                                if (Physics.Raycast(ray, out hit, 200f))
                                {
                                    GameObject target = hit.collider.gameObject;
                                    for (int i = 0; i < m_button3DIconObj.Length; i++)
                                    {
                                        if (target == m_button3DIconObj[i])
                                        {
                                            m_select3DModelIndex = i;
                                            Button3DIconScaleChange(i, true);
                                        }
                                    }
                                }
                        }
                    }
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // A release counts as a click only if the pointer moved at most
                    // m_mouseEnableDistance pixels from the press; anything farther is treated as
                    // a drag.
                    float move = Vector3.Distance(Input.mousePosition, m_isMouseDownPos);
                    RaycastHit hit = new RaycastHit();
                    Ray ray = UICamera.currentCamera.ScreenPointToRay(Input.mousePosition);

                    if (m_mouseEnableDistance >= move)
                    {

                        bool is3DObjekeji = false;
                        if (Physics.Raycast(ray, out hit, 200f))
                        {
                            //ドラッグスクロールのオブジェクトなら
                            if (hit.collider.gameObject == m_3dDragScrollObj)
                            {
                                is3DObjekeji = true;
                            }
                        }
                        if (!Physics.Raycast(ray, out hit, 200f) || is3DObjekeji)
                        {
                            ray = m_3dCamera.ScreenPointToRay(Input.mousePosition);
                            hit = new RaycastHit();
                            if (Physics.Raycast(ray, out hit, 200f))
                            {
                                GameObject target = hit.collider.gameObject;
                                for (int i = 0; i < m_button3DIconObj.Length; i++)
                                {
                                    if (target == m_button3DIconObj[i])
                                    {
                                        // A click on an icon scales it back, clears the selection
                                        // and dispatches the icon's label at the same index
                                        // through Select3DButton.
                                        Button3DIconScaleChange(i, false);
                                        m_select3DModelIndex = -1;
                                        Select3DButton(m_buttonText[i]);

                                    }
                                }
                            }
                        }
                    }
                    //クリック失敗のため元に戻す
                    else if(m_select3DModelIndex != -1)
                    {
                        // A drag release shrinks the pressed icon back, so it does not stay
                        // enlarged.
                        Button3DIconScaleChange(m_select3DModelIndex, false);
                        m_select3DModelIndex = -1;
                    }
                    
                }
                
            }
            // Gauges, map arrows and the stored scroll position are refreshed every frame, even
            // while taps are blocked.
            updateTeamHpGauge();

            // Each map arrow is disabled while the camera sits at that side's limit.
            m_3dMapArrow[0].enabled = !m_touchMoveCamera.LeftLimit;
            m_3dMapArrow[1].enabled = !m_touchMoveCamera.RightLimit;
            m_3dScrollPos = m_3dScrollCamera.transform.localPosition.x;
            // Badge counts are matched by type: a count of 1 or more turns a mark on, and 0 turns
            // it off. 3D icons are looked up by label and skipped when that label was never
            // created.
            if (StorageData.m_badgeData != null)
            {
                foreach (GssSiteSystem.GameConnectProt.s_badge_data s in StorageData.m_badgeData)
                {
                    switch (s.badge_type)
                    {
                        case 1:
                            if (m_button3DIconList.ContainsKey("お知らせ"))
                            {
                                if (s.num >= 1)
                                {
                                    m_button3DIconList["お知らせ"].SetBadge(true, -1, true);
                                }
                                else
                                {
                                    m_button3DIconList["お知らせ"].SetBadge(false, -1, true);
                                }
                            }
                            if (s.num >= 1)
                            {
                                m_3dInfoNewBadge.SetActive(true);
                            }
                            else
                            {
                                m_3dInfoNewBadge.SetActive(false);
                            }
                            break;

                        case 5:
                            if (s.num >= 1)
                            {
                                m_achieveNewBadge.SetActive(true);
                            }
                            else
                            {
                                m_achieveNewBadge.SetActive(false);
                            }
                            break;

                        case 4:
                            if (m_button3DIconList.ContainsKey("フレンド"))
                            {
                                if (s.num >= 1)
                                {
                                    m_button3DIconList["フレンド"].SetBadge(true, -1, false);
                                }
                                else
                                {
                                    m_button3DIconList["フレンド"].SetBadge(false, -1, false);
                                }
                            }
                            break;

                        case 8:
                            if (m_button3DIconList.ContainsKey("カスタマイズ"))
                            {
                                if (s.num >= 1)
                                {
                                    m_button3DIconList["カスタマイズ"].SetBadge(true, -1, false);
                                }
                                else
                                {
                                    m_button3DIconList["カスタマイズ"].SetBadge(false, -1, false);
                                }
                            }
                            break;
                    }
                }
            }

            //ガシャリスト更新があるかの判定
            if (StorageData.m_gashaData != null)
            {
                // Once gasha data has arrived, GashaCheck decides every frame whether the ガシャ icon
                // shows its badge.
                bool _packButton3dIcon = StorageData.GashaCheck();
                if (m_button3DIconList.ContainsKey("ガシャ"))
                {
                    m_button3DIconList["ガシャ"].SetBadge(_packButton3dIcon, -1, false);
                }
            }

        }

    }

    void OnDestroy()
    {
        //myPageモードがNewLayoutならBGを消す
        if(m_myPageMode == MyPageMode.NewLayout)
        {
            // Leaving the page in NewLayout mode switches the resident background, buttons and
            // shortcut keys back on.
            ResidentUIManager.Ref.BackgroundActiveSwitch(true);
            ResidentUIManager.Ref.AllButtonSuspendEasy(true);
            ResidentUIManager.Ref.ShortcutKeyActiveSwitch(true, true);
        }
    }
    #endregion

    #region モデル表示関連関数
    /// <summary>
    /// 　ボタン拡大縮小開始関数
    /// </summary>
    /// <param name="index">拡大するボタンのindex</param>
    /// <param name="onoff">オンオフ</param>
    private void Button3DIconScaleChange(int index, bool onoff)
    {
        // Tweens between the rest scale and the rest scale times m_buttunTwScaleRate: true grows,
        // false shrinks from the enlarged size. For example, a rest scale of (1,1,1) with a rate
        // of 1.2 grows to (1.2,1.2,1.2) on press and returns on release.
        if(onoff)
        {
            m_twScale3DButton[index].from = m_default3DModelScale[index];
            m_twScale3DButton[index].to = m_default3DModelScale[index] * m_buttunTwScaleRate;
        }
        else
        {
            m_twScale3DButton[index].to = m_default3DModelScale[index];
            m_twScale3DButton[index].from = m_default3DModelScale[index] * m_buttunTwScaleRate;
        }
        m_twScale3DButton[index].duration = m_buttunTwDuration;
        m_twScale3DButton[index].enabled = true;
        // ResetToBeginning restarts from the from value, so a new press during a release tween
        // jumps back to the rest scale before growing.
        m_twScale3DButton[index].ResetToBeginning();
    }

    /// <summary>
    /// マイページキャラ作成
    /// センター上ではキャラ１体に座標をずらして設置するようにしています。
    /// </summary>
    private void Create3DModel()
    {
        //初期化に必要な変数
        int entry = CsvbManager.UnitParam.Length;
        // Converts the three team members' msm ids to CSV numbers; a result of 0 or below is
        // treated as an empty slot by the checks below.
        int[] res = new int[3] { CsvbManager.GetUnitCsvbNo(m_memberInfo[0].m_msmId), CsvbManager.GetUnitCsvbNo(m_memberInfo[1].m_msmId), CsvbManager.GetUnitCsvbNo(m_memberInfo[2].m_msmId)};



        //画面下でのキャラ3体が揃っていない時の移動矢印処理
        //後ろ2体のみ
        if (res[1] == 0 && res[2] != 0)
        {
            // Only the back slots decide the arrows. For example, res = {12, 0, 7} shows just the
            // left arrow and records RIGHT as the last flick, which OnFlick then refuses to
            // repeat. With all three slots filled, the arrows keep their authored state.
            m_arrowTween[0].gameObject.SetActive(true);
            m_arrowTween[1].gameObject.SetActive(false);
            m_currentFlick = FlickCheck.FlickDirection.RIGHT;
        }
        //前のみ
        else if (res[1] != 0 && res[2] == 0)
        {
            m_arrowTween[0].gameObject.SetActive(false);
            m_arrowTween[1].gameObject.SetActive(true);
            m_currentFlick = FlickCheck.FlickDirection.LEFT;
        }
        //全部いない
        else if (res[1] == 0 && res[2] == 0)
        {
            m_arrowTween[0].gameObject.SetActive(false);
            m_arrowTween[1].gameObject.SetActive(false);
        }

        // Arrow buttons are suspended exactly when their arrow is hidden.
        m_modelArrowButton.ButtonSuspend(0, !m_arrowTween[0].gameObject.activeSelf);
        m_modelArrowButton.ButtonSuspend(1, !m_arrowTween[1].gameObject.activeSelf);


        // Only occupied slots get a model, so m_modelObj can end up with fewer than three entries.
        for (int i = 0; i < m_modelNum; i++)
        {
            //キャラが居たら。。。
            if (res[i] > 0)
            {
                GameObject obj = GameObject.Instantiate(m_uiModeCharacterPrefab) as GameObject;
                obj.transform.parent = m_modelRoot;
                obj.transform.localScale = Vector3.one;
                obj.transform.localRotation = Quaternion.Euler(6.5f, m_defaultAngle, 0);
                obj.transform.localPosition = m_msPos[i];
                // The floor is set for every model and lowered for an L-size unit, so the last
                // model placed decides its final height.
                m_floor.transform.localPosition = new Vector3(0, -400f, 2300f);
		
                // キャラクタ変更
                UICharaSet charaSet = obj.GetComponent<UICharaSet>();
                charaSet.ChangeCharacter(res[i]);

                //[Lサイズのユニットは配置座標を別途指定する]
                if (StorageData.GetMSSize(m_memberInfo[i].m_msmId) >= 3)
                {
                    // An L-size unit moves to m_msLsizePos instead of its slot, so OnFlick's slot
                    // search never matches it.
                    obj.transform.localPosition = m_msLsizePos;
                    m_floor.transform.localPosition = new Vector3(0.0f, -910f, 2300f);
                }

                // 回転処理追加
                TweenRotation twRote = obj.AddComponent<TweenRotation>();
                // Both tweens are added disabled. OnFlick fills in their from and to values and
                // enables them, and the end of each move calls TweenPosEnd, which turns every
                // model back to its resting angle.
                twRote.enabled = false;

                // 移動処理追加
                TweenPosition twPos = obj.AddComponent<TweenPosition>();
                twPos.enabled = false;

                //onFinished登録
                EventDelegate.Set(twPos.onFinished, this.TweenPosEnd);

                // リストに追加
                m_modelObj.Add(obj);
                // m_modelObj and m_uiCharaSet are appended together, so the same index refers to
                // the same model in both lists.
                m_uiCharaSet.Add(charaSet);

                // Set only when slot 0 is occupied, and then from the slot-0 model, which is the
                // first one created; flicks update it later.
                if(i == 0)
                {
                    m_centerNum = CsvbManager.GetMsmId(m_uiCharaSet[0].m_charaNo);
                }
            }

        }

        //HPゲージOnOff処理
        m_hpGauge_twPos = new TweenPosition[3];
        // m_nextPos[i] starts at i, so each gauge begins in the slot with its own index.
        m_hpGauge_twSca = new TweenScale[3];
        m_nextPos = new int[m_hpGauge_twPos.Length];
        for (int i = 0; i < 3; i++)
        {
            m_hpGauge_twPos[i] = m_hpGaugeObj[i].GetComponent<TweenPosition>();
            m_hpGauge_twSca[i] = m_hpGaugeObj[i].GetComponent<TweenScale>();
            m_nextPos[i] = i;
        }
        // An empty slot hides its gauge. An occupied one keeps the gauge but hides the label's
        // parent, in the centre slot and the back slots alike.
        for (int i = 0; i < m_hpGaugeObj.Length; i++)
        {
            //キャラがいないならHPゲージ非表示
            if (res[i] <= 0)
            {
                m_hpGaugeObj[i].SetActive(false);
            }
            else if (i == 0)
            {
                m_hpGaugelabel[i].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                m_hpGaugelabel[i].transform.parent.gameObject.SetActive(false);   
            }
        }
        m_msCamera.fieldOfView = 60f;
    }
    #endregion


    #region マイページタッチ、フリック判定関数
    /// <summary>
    /// フリック時処理
    /// </summary>
    /// <param name="flickDirection">フリックの向き</param>
    private void OnFlick(FlickCheck.FlickDirection flickDirection)
    {
        //左右しか反応なし
        if (flickDirection == FlickCheck.FlickDirection.LEFT || flickDirection == FlickCheck.FlickDirection.RIGHT)
        {
            // Only horizontal flicks act, and a single model never moves.
            if (m_modelObj.Count == 1)
                return;

            //キャラが3体で最後が右はリターン, 二体以下の場合は振り治すことができる
            if(m_modelObj.Count != 3)
            {
                // With fewer than three models the same direction twice in a row is refused, so
                // the pair can only swap back and forth; three models rotate freely.
                if(flickDirection == m_currentFlick)
                {
                    return;
                }
            }

            

            //オブジェクトを調べる
            for (int i = 0; i < m_modelObj.Count; i++)
            {
                //座標から移動範囲外ならいったん取り出しておいて、その後に入れたオブジェクト座標ベースで設置する
                for (int j = 0; j < 3; j++)
                {
                    // A model moves only if it sits on a slot. LEFT sends slot j to j+1 and wraps
                    // the last slot to 0; RIGHT sends j to j-1 and wraps 0 to the last. With 3
                    // slots, LEFT gives 0→1, 1→2 and 2→0.
                    if (m_modelObj[i].transform.localPosition == m_msPos[j])
                    {
                        //Tween用スクリプトを取り出す
                        TweenRotation twRote = m_modelObj[i].GetComponent<TweenRotation>();
                        TweenPosition twPos = m_modelObj[i].GetComponent<TweenPosition>();

                        //回転
                        twRote.from = m_modelObj[i].transform.localRotation.eulerAngles;

                        //移動
                        twPos.from = m_modelObj[i].transform.localPosition;

                        if (flickDirection == FlickCheck.FlickDirection.LEFT)
                        {
                            if (j >= m_modelNum - 1)
                            {
                                twPos.to = m_msPos[0];
                            }
                            else
                            {
                                twPos.to = m_msPos[j + 1];
                            }
                        }
                        else if (flickDirection == FlickCheck.FlickDirection.RIGHT)
                        {
                            if (j <= 0)
                            {
                                twPos.to = m_msPos[m_modelNum - 1];
                            }
                            else
                            {
                                twPos.to = m_msPos[j - 1];
                            }
                        }

                        // The model arriving at slot 0 becomes the centre unit whose details a
                        // long press opens.
                        if (twPos.to == m_msPos[0])
                         {
                                m_centerNum = CsvbManager.GetMsmId(m_uiCharaSet[i].m_charaNo);
                         }
                        //回転回して欲しい向きは from - to の方向
                        Quaternion inverse = Quaternion.LookRotation(twPos.from - twPos.to);

                        //現状180度だけ変化するように
                        Vector3 rotate = inverse.eulerAngles;
                        // LookRotation of from minus to faces back along the path, and adding 180
                        // degrees of yaw turns the model toward the direction it travels.
                        inverse = Quaternion.Euler(rotate.x, inverse.eulerAngles.y + 180f, inverse.eulerAngles.z);
                        
                        //180度だけ回したい
                        twRote.to = inverse.eulerAngles;

                        // The turn takes 0.25 s, while the move keeps the tween's own duration.
                        twRote.duration = 0.25f;

                        twRote.enabled = true;
                        twRote.ResetToBeginning();

                        twPos.enabled = true;
                        twPos.ResetToBeginning();

                        UICharaSet charaSet = m_modelObj[i].GetComponent<UICharaSet>();
                        // The dash animation plays during the move.
                        charaSet.AnimeDash(true);
                        // Stops scanning slots once this model's slot has been found.
                        break;
                    }
                }
            }

            //座標から移動範囲外な順位を確定する処理
            for (int i = 0; i < 3; i++)
            {
                //移動開始座標取得
                m_hpGauge_twPos[i].from = m_hpGaugeObj[i].transform.localPosition;

                //移動したい位置を指定
                if (flickDirection == FlickCheck.FlickDirection.LEFT)
                {
                    // All three gauges shift with the same wrap-around whether or not their slot
                    // has a model. With 3 slots, LEFT turns an m_nextPos of 2 into 0 and RIGHT
                    // turns 0 into 2.
                    if (m_nextPos[i] >= m_modelNum - 1)
                    {
                        m_nextPos[i] = 0;
                    }
                    else
                    {
                        m_nextPos[i]++;
                    }
                }
                else if (flickDirection == FlickCheck.FlickDirection.RIGHT)
                {
                    if (m_nextPos[i] <= 0)
                    {
                        m_nextPos[i] = m_modelNum - 1;
                    }
                    else
                    {
                        m_nextPos[i]--;
                    }
                }


                //サイズ開始地点取得
                m_hpGauge_twSca[i].from = m_hpGaugeObj[i].transform.localScale;
                
                //サイズ最終地点指定
                if (m_nextPos[i] == 0)
                {                                        
                    // The gauge arriving at slot 0 grows to full size and the others shrink to
                    // 0.65; the label's parent is hidden either way.
                    m_hpGauge_twSca[i].to = new Vector3(1f, 1f, 1f);
                    m_hpGaugelabel[i].transform.parent.gameObject.SetActive(false);
                }
                else
                {                   
                   m_hpGauge_twSca[i].to = new Vector3(0.65f, 0.65f, 1f);
                   m_hpGaugelabel[i].transform.parent.gameObject.SetActive(false);
                }

                //サイズ処理
                m_hpGauge_twSca[i].enabled = true;
                m_hpGauge_twSca[i].ResetToBeginning();

                //移動最終地点座標取得
                m_hpGauge_twPos[i].to = m_hpGaugePos[m_nextPos[i]];

                //移動処理
                m_hpGauge_twPos[i].enabled = true;
                m_hpGauge_twPos[i].ResetToBeginning();
            }
            // Remembered so that, with fewer than three models, the next flick in the same
            // direction is refused.
            m_currentFlick = flickDirection;
            //左右差がけの矢印も更新する
            if (m_modelObj.Count < 3)
            {
                // With fewer than three models only the arrow leading back is shown: the right
                // arrow after LEFT, the left arrow after RIGHT.
                if(m_currentFlick == FlickCheck.FlickDirection.LEFT)
                {
                    m_arrowTween[0].gameObject.SetActive(false);
                    m_arrowTween[1].gameObject.SetActive(true);
                }
                else if(m_currentFlick == FlickCheck.FlickDirection.RIGHT)
                {
                    m_arrowTween[0].gameObject.SetActive(true);
                    m_arrowTween[1].gameObject.SetActive(false);
                }
                m_modelArrowButton.ButtonSuspend(0, !m_arrowTween[0].gameObject.activeSelf);
                m_modelArrowButton.ButtonSuspend(1, !m_arrowTween[1].gameObject.activeSelf);
            }

        }
    }

    /// <summary>
    /// マイユーティ移動タッチ処理終了時処理
    /// </summary>
    private void TweenPosEnd()
    {
        // Runs when any model's move ends and restarts the turn on every model. With three models
        // it can fire three times, but each restart begins at the current rotation and ends at the
        // same rest pose.
        foreach (GameObject obj in m_modelObj)
        {
            TweenRotation twRote = obj.GetComponent<TweenRotation>();
            twRote.from = obj.transform.localRotation.eulerAngles;
            twRote.to = Quaternion.Euler(6.5f, m_defaultAngle, 0).eulerAngles;
            twRote.duration = 0.25f;
            twRote.enabled = true;
            twRote.ResetToBeginning();
        }
    }
    #endregion


    #region キャラ、[編成変更]、[再生性]タッチ関数
    /// <summary>
    /// センター位置のキャラタッチ時処理
    /// </summary>
    public void OnCharaTouch()
    {
        // An L-size centre unit is not on a slot, so it is addressed as the first created model.
        // Otherwise the model on slot 0 plays its touch animation.
        if (StorageData.GetMSSize(m_memberInfo[0].m_msmId) >= 3)
        {
            UICharaSet charaSet = m_modelObj[0].GetComponent<UICharaSet>();
            charaSet.AnimeTouch();
        }
        else
        {
            foreach (GameObject obj in m_modelObj)
            {
                if (obj.transform.localPosition == m_msPos[0])
                {
                    UICharaSet charaSet = obj.GetComponent<UICharaSet>();
                    charaSet.AnimeTouch();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// センター位置のキャラプレス時処理
    /// </summary>
    public void OnCharaPress()
    {
        // The detail panel is built only once the hide transition has finished, in
        // CenterBottomHideFinish.
        ScreenSwitchingDirecting.Ref.ScreenHide(CenterBottomHideFinish);
    }

    /// <summary>
    /// センター位置のキャラプレス終了時処理
    /// </summary>
    public void CenterBottomHideFinish()
    {

        // Hides every page root while the detail panel is shown.
        foreach (GameObject obj in m_myPageRootObj)
            obj.SetActive(false);

        int id = 0;

        // Picks the master id to show: the slot-0 member's for an L-size unit, otherwise
        // m_centerNum as last updated by flicks.
        if (StorageData.GetMSSize(m_memberInfo[0].m_msmId) >= 3)
        {
            id = m_memberInfo[0].m_msmId;
        }
        else
        {
            id = m_centerNum;
        }

        GameObject unitInfoObj = GameObject.Instantiate(m_unitInfoPrefab) as GameObject;
        unitInfoObj.transform.parent = m_unitInfoRoot.transform;
        unitInfoObj.transform.localPosition = new Vector3(0, -20f, 0);
        unitInfoObj.transform.localScale = Vector3.one;
        m_unitInfo = unitInfoObj.GetComponent<UnitInfo>();
        m_unitInfo.OnClickCB = UnitInfoHide;
        m_unitInfo.EnableSpSkill(true);
        m_unitInfo.EnableRecGauge(false);
        m_unitInfo.SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));

        GssSiteSystem.GameConnectProt.s_ms_save_data setData = null;

        // Linear search of the save list by master id. The first match wins, and no match leaves
        // the panel without parameters.
        foreach (GssSiteSystem.GameConnectProt.s_ms_save_data saveData in StorageData.m_msSaveDataList)
        {
            if (saveData.ms_mst_id == id)
            {
                setData = saveData;
                break;
            }
        }

        // The header switches to a back button whose press runs UnitInfoHide.
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
        m_titleBoardScript.SetTitle("ユニット詳細", this.UnitInfoHide);

        if (setData != null)
            m_unitInfo.SetParameter(setData);

        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// プレハブのセンターキャラ詳細ボタンタッチ時処理
    /// </summary>
    public void UnitInfoHide()
    {
        ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoAnimeHideFinish);
    }

    /// <summary>
    /// プレハブのセンターキャラ詳細選択終了時処理
    /// </summary>
    public void UnitInfoAnimeHideFinish()
    {
        //表示を戻す
        foreach (GameObject obj in m_myPageRootObj)
            obj.SetActive(true);
        //情報欲しいよねーってことでNewアイコン用途のサーバー情報取得をしています。
        GameObject.Destroy(m_unitInfo.gameObject);
        // Header back to the home button with no callback once the panel is destroyed.
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Home);
        m_titleBoardScript.SetTitle("ホーム", null);

        // The server-information response runs progressCheckAndDo, so a step still queued runs
        // now; with none queued, ScreenDisplayStart shows the page again.
        GetServerInformation();
    }
    #endregion

    #region 画面表示、矢印アニメーション関連関数
    /// <summary>
    /// センター下画面の表示
    /// </summary>
    public void CenterBottomScreen()
    {
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// 表示中の矢印のアニメーションを開始する
    /// </summary>
    private void ArrowAnimeStart()
    {
        foreach (TweenPosition twPos in m_arrowTween)
        {
            // Only arrows active in the hierarchy are replayed.
            if (twPos.gameObject.activeInHierarchy)
            {
                twPos.enabled = true;
                twPos.ResetToBeginning();
            }
        }
    }

    /// <summary>
    /// 矢印アニメーション終了時処理（次の再生までのカウントを開始）
    /// </summary>
    public void ArrowAnimeEnd()
    {
        // Arms the interval counted in Update, which calls ArrowAnimeStart once more than one
        // second has passed, giving a play-and-pause loop.
        m_arrowAnimeCountStart = true;
        m_arrowAnimeInterval = 0f;
    }

    /// <summary>
    /// マイページの表示を開始する
    /// </summary>
    private void ScreenDisplayStart()
    {
        // End of the start-up chain, reached from progressCheckAndDo when nothing is queued.
        HintStart();
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
        CriSoundManager.PlayMainBgm("BGM_MENU");
    }
    #endregion

    #region お知らせ、ログインボーナス関連関数
    /// <summary>
    /// バッジ情報から進行を登録し、お知らせまたはログインボーナスへ進める
    /// </summary>
    private void InfoWebView()
    {
        // Builds queue entries from the current badges. Notices always get an InfoWebView entry:
        // the real page when the count is 1 or more, a no-op otherwise. Events are queued only
        // when their count is 1 or more and not already queued.
        if (StorageData.m_badgeData != null)
        {
            foreach (GssSiteSystem.GameConnectProt.s_badge_data badge in StorageData.m_badgeData)
            {
                switch (badge.badge_type)
                {
                    //お知らせ
                    case 1:
                        bool hasInfo = progressDict.ContainsKey(Progress.InfoWebView);
                        if (!hasInfo && badge.num >= 1)
                        {
                            progressDict.Add(Progress.InfoWebView, OnNoticeButton);
                        }
                        else if (!hasInfo)
                        {
                            // A no-op entry still passes through the InfoWebView step below, so
                            // Update waits on it and then starts the login bonus.
                            progressDict.Add(Progress.InfoWebView, () => { });
                        }
                        else
                        {
                            // An entry that already exists is replaced with a no-op, so a second
                            // pass does not reopen the notices page.
                            progressDict[Progress.InfoWebView] = () => { };
                        }
                        break;
                    //イベント
                    case 6:
                        if (!progressDict.ContainsKey(Progress.EventOpen) && badge.num >= 1)
                        {
                            progressDict.Add(Progress.EventOpen, OnEventOpen);
                        }
                        break;
                }
            }
        }

        //ログインボーナス処理中かどうか
        bool isLoginBonusProgress = m_progress >= Progress.LoginBonusBefore && m_progress <= Progress.SPLoginBonusAfter;

        // The bonus-in-progress test above relies on enum order. The notices step runs here at
        // once rather than through progressCheckAndDo, while a queued EventOpen entry stays for
        // later.
        if (progressDict.ContainsKey(Progress.InfoWebView))
        {
            m_progress = Progress.InfoWebView;
            progressDict[Progress.InfoWebView]();
            progressDict.Remove(Progress.InfoWebView);
        }
        else if (StorageData.m_loginBonus == 1)
        {
            // No notices entry but a bonus pending: the check starts unless a web view is open or
            // a bonus is already being handled.
            if (!UIWebViewScript.IsDisp && !isLoginBonusProgress)
            {
                this.LoginBonus();
            }
        }
        else if (m_loginBonusObject == null && !isLoginBonusProgress)
        {
            // Nothing pending and no bonus window up, so the sequence goes straight to banners.
            m_progress = Progress.MyPage;
            GetBanner();
        }
    }

    /// <summary>
    /// ログインボーナスの確認
    /// </summary>
    private void LoginBonus()
    {
        // A second call while a check is running only forces LoginBonusAfter, so Update moves on
        // instead of sending another request.
        if (!m_isLoginCheck)
        {
            m_isLoginCheck = true;
            m_progress = Progress.LoginBonusBefore;
            // With a bonus pending, input is suspended and the request sent; LoginBonusResponse
            // carries the chain on.
            if (StorageData.m_loginBonus == 1)
            {
                ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
                //リクエスト作成
                update_login_bonus_Q reqData = new update_login_bonus_Q();
                //サーバーにリクエスト送信
                GssSiteServer.ConnectWithTicket<update_login_bonus_R>(reqData, LoginBonusResponse);
                return;
            }
            // No bonus pending: the After state makes Update start the special bonus check on the
            // next frame.
            m_goto_AchievementTips = false;
            m_progress = Progress.LoginBonusAfter;
            return;
        }
        m_progress = Progress.LoginBonusAfter;
        UnityEngine.Debug.LogWarning("ホームでWebView閉じた際のハマリが発生しました。臨時対処で切り抜けます！");
    }

    /// <summary>
    /// ログインボーナスのレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void LoginBonusResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        // On success the pending flag is cleared so the bonus is not requested again, and the
        // achievement-tips path is chosen for the invite step. On an error the chain just moves on
        // to the special bonus.
        if (error == GssSiteSystem.GameConnectError.NONE)
        {
            StorageData.m_loginBonus = 0;
            m_goto_AchievementTips = true;
            update_login_bonus_R ret = (update_login_bonus_R)cR;
            ReloadSaveData(ret);
            return;
        }
        m_goto_AchievementTips = false;
        m_progress = Progress.LoginBonusAfter;
    }

    /// <summary>
    /// セーブデータを読み直してからログインボーナス画面を作成する
    /// </summary>
    /// <param name="response"></param>
    private void ReloadSaveData(update_login_bonus_R response)
    {
        // Shows a short loading indicator while the save data reloads; the window is created only
        // in the load callback.
        LoadingManager.Ref.LoadingEnable(LoadingManager.LOADTYPE.Short);
        GssSiteServer.LoadSaveData(() =>
        {
            CreateLoginBonusWindow(response);
        });
    }

    /// <summary>
    /// ログインボーナス画面の作成
    /// </summary>
    /// <param name="response"></param>
    private void CreateLoginBonusWindow(update_login_bonus_R response)
    {
        LoadingManager.Ref.LoadingDisable();    // the save data is in: the short loading shown for it is taken down
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        // While in LoginBonus, Update waits. Closing the window moves to LoginBonusAfter, and
        // Update then waits until the window object is gone.
        m_progress = Progress.LoginBonus;
        GameObject obj = GameObject.Instantiate(m_loginBonusPrefab) as GameObject;
        // The parent is set first, because reparenting keeps the world transform; the local values
        // that follow then apply inside the login root.
        obj.transform.parent = m_loginRoot.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        obj.transform.localPosition = new Vector3(0f, -5f, 0f);
        m_loginBonusObject = obj.GetComponent<LoginBonus>();
        m_loginBonusObject.SetResponse(response, LoginBonusClose);
    }

    /// <summary>
    /// ログインボーナス画面を閉じた時の処理
    /// </summary>
    private void LoginBonusClose()
    {
        m_progress = Progress.LoginBonusAfter;
        // Hides the window if it still exists, and clears the guard so a later check can run.
        if (m_loginBonusObject != null)
        {
            m_loginBonusObject.ScreenHide();
        }
        m_isLoginCheck = false;
    }

    /// <summary>
    /// 特別ログインボーナスの確認
    /// </summary>
    private void SPLoginBonus()
    {
        // Same request-then-window flow as LoginBonus. When no special bonus is pending, the state
        // goes straight to SPLoginBonusAfter.
        m_progress = Progress.SPLoginBonusBefore;
        if (StorageData.m_spLoginBonus == 1)
        {
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
            //リクエスト作成
            update_special_login_bonus_Q reqData = new update_special_login_bonus_Q();
            //サーバーにリクエスト送信
            GssSiteServer.ConnectWithTicket<update_special_login_bonus_R>(reqData, SPLoginBonusResponse);
        }
        else
        {
            m_progress = Progress.SPLoginBonusAfter;
        }
    }

    /// <summary>
    /// 特別ログインボーナスのレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void SPLoginBonusResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        // On success the pending flag is cleared before the save data reloads. On an error the
        // chain still advances to the invite step.
        if (error == GssSiteSystem.GameConnectError.NONE)
        {
            StorageData.m_spLoginBonus = 0;
            update_special_login_bonus_R ret = (update_special_login_bonus_R)cR;
            SPLoginReloadSaveData(ret);
            return;
        }
        m_progress = Progress.SPLoginBonusAfter;
    }

    /// <summary>
    /// セーブデータを読み直してから特別ログインボーナス画面を作成する
    /// </summary>
    /// <param name="response"></param>
    private void SPLoginReloadSaveData(update_special_login_bonus_R response)
    {
        // Input stays suspended through the reload; the window is created in the load callback.
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        LoadingManager.Ref.LoadingEnable(LoadingManager.LOADTYPE.Short);
        GssSiteServer.LoadSaveData(() =>
        {
            CreateSPLoginBonusWindow(response);
        });
    }

    /// <summary>
    /// 特別ログインボーナス画面の作成
    /// </summary>
    /// <param name="response"></param>
    private void CreateSPLoginBonusWindow(update_special_login_bonus_R response)
    {
        LoadingManager.Ref.LoadingDisable();    // the save data is in: the short loading shown for it is taken down
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        m_progress = Progress.SPLoginBonus;
        GameObject obj = GameObject.Instantiate(m_loginBonusPrefab) as GameObject;
        obj.transform.parent = m_loginRoot.transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        obj.transform.localPosition = new Vector3(0f, -5f, 0f);
        m_loginBonusObject = obj.GetComponent<LoginBonus>();
        // Closing calls SPLoginBonusClose, which hides the window; Update waits for it to be
        // destroyed before the invite step.
        m_loginBonusObject.SetResponse(response, SPLoginBonusClose);
    }

    /// <summary>
    /// 特別ログインボーナス画面を閉じた時の処理
    /// </summary>
    private void SPLoginBonusClose()
    {
        m_progress = Progress.SPLoginBonusAfter;
        m_loginBonusObject.ScreenHide();
    }

    /// <summary>
    /// 招待コード入力の進行へ
    /// </summary>
    private void InviteInputWebView()
    {
        // Only sets the state; Update then waits until no web view is shown and fetches banners.
        m_progress = Progress.InviteInputWebView;
    }
    #endregion

    #region サーバー情報、バナー関連関数
    /// <summary>
    /// サーバー情報取得のリクエスト処理
    /// </summary>
    private void GetServerInformation()
    {
        //リクエスト作成
        server_information_Q reqData = new server_information_Q();
        //サーバーにリクエスト送信
        GssSiteServer.Connect<server_information_R>(reqData, GetServerInformationResponse);
    }

    /// <summary>
    /// サーバー情報取得のレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void GetServerInformationResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        // Errors and responses arriving after the scene has changed are dropped, so nothing runs
        // against a page that is being left.
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }
        //マイページ以外に移動していたら何もしない
        if (SceneManager.currentSceneNo != SceneNo.MyPage)
        {
            return;
        }

        server_information_R ret = (server_information_R)cR;
        Bulletins.Ref.SetInfomation(ret.information);
        // Counts home-screen arrivals only after the tutorial.
        if (StorageData.tutorialFlag >= StorageData.FINAL_TUTORIAL_STEP)
        {
            StorageData.m_myPageCounter++;
        }
        // A pending URL-scheme request takes priority, and the queued steps wait for a later pass.
        if (!CheckUrlScheme())
        {
            progressCheckAndDo();
        }
    }

    /// <summary>
    /// バナー取得のリクエスト処理
    /// </summary>
    private void GetBanner()
    {
        //リクエスト作成
        mypage_bnr_Q reqData = new mypage_bnr_Q();
        //サーバーにリクエスト送信
        GssSiteServer.Connect<mypage_bnr_R>(reqData, GetBannerResponse);
    }

    /// <summary>
    /// バナー取得のレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void GetBannerResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }
        //マイページ以外に移動していたら何もしない
        if (SceneManager.currentSceneNo != SceneNo.MyPage)
        {
            return;
        }

        mypage_bnr_R ret = (mypage_bnr_R)cR;
        m_bannerData = ret.mypage_bnr_data;
        // The banner list is also kept in StorageData as well as in this page.
        StorageData.setMyPageBannerInfo(m_bannerData);

        //古いバナーを削除
        if (m_bannerObjs != null)
        {
            // Old banners are destroyed before rebuilding, so repeated fetches do not stack items
            // in the grid.
            for (int i = 0; i < m_bannerObjs.Length; i++)
            {
                UtilityScript.SafeDestroy(ref m_bannerObjs[i]);
            }
        }

        // The array size comes from bnr_num while textures come from mypage_bnr_data, so bnr_num
        // must not exceed that array's length.
        m_bannerObjs = new GameObject[(int)ret.bnr_num];
        m_bannerItems = new BannerListItem[m_bannerObjs.Length];
        for (int i = 0; i < m_bannerObjs.Length; i++)
        {
            m_bannerObjs[i] = GameObject.Instantiate(m_bannerListItemPrefab) as GameObject;
            m_bannerObjs[i].transform.parent = m_bannerListGrid.transform;
            m_bannerObjs[i].transform.localScale = Vector3.one;
            // Items are laid out 500 units apart along x; for example, index 2 is placed at x =
            // 1000.
            m_bannerObjs[i].transform.localPosition = new Vector3(i * 500f, 0f, 0f);
            m_bannerItems[i] = m_bannerObjs[i].GetComponent<BannerListItem>();
            // uniqID is the index into m_bannerData that OnBannerSelect uses.
            m_bannerItems[i].uniqID = i;
            m_bannerItems[i].itemSelectCB = OnBannerSelect;
            m_bannerItems[i].itemPressCB = OnBannerPress;
            m_bannerItems[i].itemReleaseCB = OnBannerRelease;
            m_bannerItems[i].LoadBannerTexture(m_bannerData[i]);
            m_bannerItems[i].ButtonSuspend(true, false);
            // The carousel is centred on the first banner once it exists.
            if (i == 0)
            {
                if (m_centerOnChild == null)
                {
                    m_centerOnChild = m_bannerListGrid.GetComponent<UICenterOnChild>();
                }
                m_centerOnChild.CenterOn(m_bannerObjs[i].transform);
            }
        }

        // Banners are followed by the server-information request, whose response continues the
        // queued steps.
        GetServerInformation();
    }

    /// <summary>
    /// バナー選択時処理
    /// </summary>
    /// <param name="uniqID">バナーのID</param>
    /// <param name="uniqID2"></param>
    private void OnBannerSelect(int uniqID, int uniqID2 = 0)
    {
        // Dispatches on banner type. Type 1 opens param in an external browser, and 2 opens it in
        // the in-app web view through makeURI with the user id and auth key. Type 3 runs the
        // ハロコイン購入 action, 4 uses param as a 3D-button label, and 5 hands param to
        // UnityCallCommand. Any other type is only logged.
        switch (m_bannerData[uniqID].type)
        {
            case 1:
                UnityEngine.Debug.Log("外部ブラウザタイプ");
                Application.OpenURL(m_bannerData[uniqID].param);
                break;
            case 2:
                UnityEngine.Debug.Log("Webview起動タイプ（ユーザを特定するため、引数pをアプリ側で付与）");
                GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();
                // A slash is appended to param before WebviewUrlHead adds the head.
                string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead(m_bannerData[uniqID].param + "/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
                WebviewDispOn(openURL);
                mPelderixConnectURL = null;
                break;
            case 3:
                UnityEngine.Debug.Log("ハロコイン購入移動タイプ");
                Select3DButton("ハロコイン購入");
                break;
            case 4:
                UnityEngine.Debug.Log("指定メニューへ遷移");
                Select3DButton(m_bannerData[uniqID].param);
                break;
            case 5:
                UnityEngine.Debug.Log("UnityCallCommandを呼び出し");
                UIWebViewScript.UnityCallCommand(m_bannerData[uniqID].param);
                break;
            default:
                UnityEngine.Debug.Log("URLでもシーン移動でもないタイプ、" + m_bannerData[uniqID].type + "らしいです");
                UnityEngine.Debug.Log("m_bannerData:" + m_bannerData[uniqID].param);
                break;
        }
    }

    /// <summary>
    /// バナー押下時処理
    /// </summary>
    /// <param name="uniqID"></param>
    private void OnBannerPress(int uniqID)
    {
        // Holds the auto-advance timer at zero while the banner is held.
        m_isBannerDragging = true;
    }

    /// <summary>
    /// バナー押下終了時処理
    /// </summary>
    /// <param name="uniqID"></param>
    private void OnBannerRelease(int uniqID)
    {
        m_isBannerDragging = false;
    }

    /// <summary>
    /// バナーを次へ送る
    /// </summary>
    private void BannerArrowNext()
    {
        if (m_bannerObjs != null && m_centerOnChild != null)
        {
            // Steps from the index Update synced; the arrow at the first or last banner is
            // suspended by Update.
            m_centerID++;
            m_centerOnChild.CenterOn(m_bannerObjs[m_centerID].transform);
        }
    }

    /// <summary>
    /// バナーを前へ戻す
    /// </summary>
    private void BannerArrowPrevious()
    {
        if (m_bannerObjs != null && m_centerOnChild != null)
        {
            m_centerID--;
            m_centerOnChild.CenterOn(m_bannerObjs[m_centerID].transform);
        }
    }

    /// <summary>
    /// モデルを右へ送る
    /// </summary>
    private void ModelArrowNext()
    {
        // The right arrow issues a RIGHT flick, so with fewer than three models it is refused when
        // RIGHT was the last move.
        OnFlick(FlickCheck.FlickDirection.RIGHT);
    }

    /// <summary>
    /// モデルを左へ送る
    /// </summary>
    private void ModelArrowPrevious()
    {
        OnFlick(FlickCheck.FlickDirection.LEFT);
    }
    #endregion

    #region WebView関連関数
    /// <summary>
    /// WebViewを表示する
    /// </summary>
    /// <param name="url">表示するURL</param>
    private void WebviewDispOn(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            // Only the part before '?' is logged, so no query string reaches the log.
            DispLog.D("Webview URL= <" + url.Split('?')[0] + ">", true);
            // Does nothing while a web view is already showing; the request is dropped, not
            // queued.
            if (!UIWebViewScript.IsDisp)
            {
                UIWebViewScript.OpenWebView(url, true);
            }
        }
    }

    /// <summary>
    /// WebViewを閉じる
    /// </summary>
    private void WebviewDispOff()
    {
        if (UIWebViewScript.IsDisp)
        {
            UIWebViewScript.CloseWebView();
        }
    }

    /// <summary>
    /// 初心者向けページを開く
    /// </summary>
    public void OnBeginnerButton()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        // Every web page opened here is built the same way: WebviewUrlHead prefixes the path and
        // makeURI adds the user id and auth key.
        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/beginner_room/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }

    /// <summary>
    /// お知らせページを開く
    /// </summary>
    public void OnNoticeButton()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/info/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }

    /// <summary>
    /// 実績ページを開く
    /// </summary>
    public void OnAchievements()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/achievement/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }

    /// <summary>
    /// 交換所ページを開く
    /// </summary>
    public void OnExchangePlaceIcon()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/event/exchange_list.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }

    /// <summary>
    /// イベントページを表示する
    /// </summary>
    public void OnEventOpen()
    {
        // Used as the EventOpen step; Update's EventOpen case waits until UIWebViewScript.IsDisp
        // is false and then takes the next queued step.
        StorageData.DispEventPage();
    }

    /// <summary>
    /// イベント一覧ページを開く
    /// </summary>
    public void OnEventButton()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/event/event_list.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }
    #endregion

    #region バッジ、ガシャリスト関連関数
    /// <summary>
    /// フレンド申請などのバッジ情報を更新する
    /// </summary>
    private void GetFriendSendBadges()
    {
        // Called by name as the fade-in callback that Update sets after the tutorial.
        StorageData.UpdateBadge(null);
    }

    /// <summary>
    /// ガシャリスト取得のリクエスト処理
    /// </summary>
    public void GetGashaList()
    {
        //リクエスト作成
        get_gasha_list_Q reqData = new get_gasha_list_Q();
        //サーバーにリクエスト送信
        GssSiteServer.Connect<get_gasha_list_R>(reqData, GetGashaListResponse);
    }

    /// <summary>
    /// ガシャリスト取得のレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void GetGashaListResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }
        get_gasha_list_R ret = (get_gasha_list_R)cR;
        // Storing the list lets Update start drawing the ガシャ badge; the notice and bonus sequence
        // then starts through dispInfoWebView.
        StorageData.m_gashaData = ret.gasha_data;
        dispInfoWebView();
    }

    /// <summary>
    /// マイページ表示中ならお知らせの進行を開始する
    /// </summary>
    public void dispInfoWebView()
    {
        // Starts the sequence only when MyPage is both the current and the next scene, so a
        // response arriving during a scene change does not start it.
        if (SceneManager.nextSceneNo == SceneNo.MyPage && SceneManager.currentSceneNo == SceneNo.MyPage)
        {
            InfoWebView();
        }
    }

    /// <summary>
    /// バッジ情報を画面に反映する
    /// </summary>
    public void SetBadge()
    {
        // Type 1 toggles the notice marks. Type 2 writes the present count to the label and, in
        // NewLayout, to the プレゼント icon, or else the プレゼントBOX icon. Type 15 toggles the raid
        // object, which NewLayout replaces with m_raidBossMyPageButton.
        if (StorageData.m_badgeData != null)
        {
            foreach (GssSiteSystem.GameConnectProt.s_badge_data badge in StorageData.m_badgeData)
            {
                switch (badge.badge_type)
                {
                    //お知らせ
                    case 1:
                        bool isNew = false;
                        if (badge.num >= 1)
                        {
                            isNew = true;
                        }
                        m_noticeNew.SetActive(isNew);
                        if (m_myPageMode == MyPageMode.NewLayout)
                        {
                            m_3dInfoNewBadge.SetActive(isNew);
                        }
                        break;
                    //プレゼント
                    case 2:
                        // Set3DIconLabel also reads this count, so icons created after this call
                        // start with it.
                        m_giftBoxNum = badge.num;
                        m_giftbLabel.text = badge.num.ToString();
                        if (m_myPageMode == MyPageMode.NewLayout)
                        {
                            if (m_button3DIconList.ContainsKey("プレゼント"))
                            {
                                m_button3DIconList["プレゼント"].SetBadge(true, m_giftBoxNum, false);
                            }
                            else if (m_button3DIconList.ContainsKey("プレゼントBOX"))
                            {
                                m_button3DIconList["プレゼントBOX"].SetBadge(true, m_giftBoxNum, false);
                            }
                        }
                        break;
                    //レイド募集
                    case 15:
                        if (badge.num >= 1)
                        {
                            m_raidBossObj.SetActive(true);
                        }
                        else
                        {
                            m_raidBossObj.SetActive(false);
                        }
                        if (m_myPageMode == MyPageMode.NewLayout)
                        {
                            // In NewLayout the raid object is always hidden after the toggle
                            // above.
                            m_raidBossObj.SetActive(false);
                            if (badge.num >= 1)
                            {
                                m_raidBossMyPageButton.SetActive(true);
                            }
                            else
                            {
                                m_raidBossMyPageButton.SetActive(false);
                            }
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// プレゼントボタンタッチ時処理
    /// </summary>
    public void OnGiftButton()
    {
        // The next scene is pushed first, and the current one is destroyed once the hide
        // transition finishes.
        SceneManager.Push(SceneNo.GiftBox);
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    /// <summary>
    /// 現在のシーンを破棄して次へ
    /// </summary>
    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }
    #endregion

    #region 実績Tips関連関数
    /// <summary>
    /// 実績Tipsを無効にしてバナー取得へ
    /// </summary>
    private void SendAchievementTips()
    {
        // Turns tips off and goes straight to banners; this path sends no request.
        StorageData.m_achievementTipsEnable = false;
        GetBanner();
    }

    /// <summary>
    /// 実績Tips取得のレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    private void SendAchievementTipsResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        if (error == GssSiteSystem.GameConnectError.NONE)
        {
            get_achievement_tips_R ret = (get_achievement_tips_R)cR;
            // Tips are enabled only when the response succeeds with at least one reward; in every
            // case banners are fetched next.
            if (ret.reward_num > 0)
            {
                StorageData.m_achievementTipsEnable = true;
                StorageData.m_achievementTipsData = ret;
            }
            else
            {
                StorageData.m_achievementTipsEnable = false;
            }
        }
        else
        {
            StorageData.m_achievementTipsEnable = false;
        }
        GetBanner();
    }
    #endregion

    #region 3d表示画面用マイページ関数
    /// <summary>
    /// 3D表示でマイページを表示されている際のチームのHP表示処理
    /// </summary>
    private void updateTeamHpGauge()
    {
        // Nomal mode fills m_hpGaugeBar and NewLayout fills m_teamIconGauge, each from the battle
        // team's user_ms_ids at the same index. For example, 450 HP out of a max of 600 gives
        // 0.75.
        if (m_myPageMode != MyPageMode.NewLayout)
        {
            for (int i = 0; i < m_hpGaugeBar.Length; i++)
            {
                GssSiteSystem.GameConnectProt.s_ms_save_data saveData = StorageData.GetSaveDataMsm(StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[i]);
                if (saveData != null)
                {
                    //HPを記憶しているように見えたので、[HPゲージの見栄え変更]が入ったら、接続する
                    int nowHp = StorageData.GetNowMsmHp(saveData.user_ms_id);
                    // Both sides are cast to float so the ratio is not truncated to 0; a max_hp of
                    // 0 would give Infinity or NaN.
                    m_hpGaugeBar[i].value = (float)nowHp / (float)saveData.max_hp;                   
                }              
            }
        }
        else
        {
            for (int i = 0; i < m_teamIconGauge.Length; i++)
            {
                // Team slots without an icon gauge are skipped.
                if (m_teamIconGauge[i] == null)
                {
                    continue;
                }
                GssSiteSystem.GameConnectProt.s_ms_save_data saveData = StorageData.GetSaveDataMsm(StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[i]);
                if (saveData != null)
                {
                    //HPを記憶しているように見えたので、[HPゲージの見栄え変更]が入ったら、接続する
                    int nowHp = StorageData.GetNowMsmHp(saveData.user_ms_id);
                    m_teamIconGauge[i].value = (float)nowHp / (float)saveData.max_hp;
                }
            }
        }
    }
    #endregion
}
