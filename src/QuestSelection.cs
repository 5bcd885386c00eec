/*
 * Runs the quest selection scene. Start builds the title board and the raid-boss button, then asks
 * the server for mission state. On success it refreshes badges and builds the list for the current
 * quest mode: area, chronicle or event. Static fields hold the selection (type, mode, IDs and
 * indexes) across scene loads: the static SetStart overloads check an ID and seed them before the
 * scene opens, and the Init*List methods turn those IDs into list indexes. Mode changes slide the
 * list out, rebuild it in the tween's finish callback and slide it back. Update follows the
 * diagonal scroller's centered item to show the matching banner and description lines.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;
using System.Text;
using System;

/// <summary>
/// @file QuestSelection.cs
/// @brief クエスト選択シーンの制御クラス。
/// @date 2015/09/28
/// @note
/// QuestSelectionをインスタンスを取得して参照する時はQuestSelection.Refを使用する。
/// 以下の内容で定義されている。
///   1.クエストの一覧表示
///   2.クエストの選択時処理
///   3.クロニクルクエストの選択時処理
///   4.レイドボス挑戦選択画面の生成
/// </summary>
public class QuestSelection : MonoBehaviour
{
	// 2015/12/07 以下変数名 tweak
	/// <summary>
	/// インスタンス
	/// </summary>
	private static QuestSelection m_instance = null;
	/// <summary>
	/// 管轄リストの親
	/// </summary>
	public GameObject m_areaList;
	/// <summary>
	/// クエストリストの親
	/// </summary>
	public GameObject m_missionList;
	/// <summary>
	/// クエストのBG
	/// </summary>
	public GameObject m_missionBG;
	/// <summary>
	/// クロニクルクエストのBG
	/// </summary>
	public TweenAlpha m_TwAlphaChronicleBG;
	/// <summary>
	/// イベントクエストのBG
	/// </summary>
	public TweenAlpha m_TwAlphaEventBG;

	/// <summary>
	/// クエスト種類選択の親
	/// </summary>
	public GameObject m_questTypeList;
	/// <summary>
	/// タイトルボードのPrefab
	/// </summary>
	public GameObject m_titleBoardPrefab;
	/// <summary>
	/// クエスト情報表示の親
	/// </summary>
	public GameObject m_missionInfo;
	/// <summary>
	/// クエスト詳細表示のPrefab
	/// </summary>
	public GameObject m_missionDetailsPrefab;
	/// <summary>
	/// 管轄・クエストの生成Positionの親
	/// </summary>
	public Transform m_centerRoot;
	/// <summary>
	/// TitleBoardの生成Positionの親
	/// </summary>
	public Transform m_topRoot;
	/// <summary>
	/// クエスト種類のパネル配列
	/// </summary>
	public GameObject[] m_questTypePanel;
	/// <summary>
	/// 矢印の表示回転
	/// </summary>
	public TweenRotation m_typeCursorTween;
	/// <summary>
	/// 横スクロールの切り替え矢印TweenPosition
	/// </summary>
	public TweenPosition[] m_arrowTween;
	/// <summary>
	/// レイドボスのPrefab
	/// </summary>
	public GameObject m_raidBossButton;
	/// <summary>
	/// クエスト種類の親
	/// </summary>
	public GameObject m_questTypeListObject;
	/// <summary>
	/// クエスト右側の親オブジェクト配列
	/// </summary>
	public GameObject[] m_questModeRightObjects;
	/// <summary>
	/// クエストのオブジェクト配列
	/// </summary>
	public GameObject[] m_questModeObjects;
	/// <summary>
	/// クエストラベル
	/// </summary>
	public UILabel[] m_questModeTitleLabels;
	/// <summary>
	/// クエスト詳細ラベル
	/// </summary>
	public UILabel[] m_questModeMessageLabels;
	/// <summary>
	/// クエスト右側スプライト配列
	/// </summary>
	public UISprite[] m_questModeSprite;
	/// <summary>
	/// モード種類のリストTween
	/// </summary>
	public TweenPosition m_questModeListTweenPosition;
	/// <summary>
	/// ボタンのTween配列
	/// </summary>
	public TweenPosition[] m_questModeButtonTweenPositions;
	/// <summary>
	/// クエスト詳細文TweenPosition配列
	/// </summary>
	public TweenPosition[] m_questModeMessageTweenPositions;
	/// <summary>
	/// 管轄パートを開始ボタンのスクリプト
	/// </summary>
	public UIButtonControllerScript m_areaModeButtonCtrl;
	/// <summary>
	/// クロニクルパートを開始ボタンのスクリプト
	/// </summary>
	public UIButtonControllerScript m_chronicleModeButtonCtrl;
	/// <summary>
	/// イベントパートを開始ボタンのスクリプト
	/// </summary>
	public UIButtonControllerScript m_eventModeButtonCtrl;
	/// <summary>
	/// 管轄NEWアイコンのオブジェクト
	/// </summary>
	public GameObject m_areaButtonNewIcon;
	/// <summary>
	/// クロニクルNEWアイコンのオブジェクト
	/// </summary>
	public GameObject m_chronicleButtonNewIcon;
	/// <summary>
	/// イベントNEWアイコンのオブジェクト
	/// </summary>
	public GameObject m_eventButtonNewIcon;
	/// <summary>
	/// 管轄NEWアイコンのスプライト
	/// </summary>
	public UISprite m_areaButtonNewIconSprite;
	/// <summary>
	/// クロニクルNEWアイコンのスプライト
	/// </summary>
	public UISprite m_chronicleButtonNewIconSprite;
	/// <summary>
	/// イベントNEWアイコンのスプライト
	/// </summary>
	public UISprite m_eventButtonNewIconSprite;
	/// <summary>
	/// 開始ボタンのラベル配列
	/// </summary>
	public UILabel[] m_questModeButtonLabels;
	/// <summary>
	/// 管轄情報のオブジェクト
	/// </summary>
	public GameObject m_areaInfoObject;
	/// <summary>
	/// クロニクル情報のオブジェクト
	/// </summary>
	public GameObject m_chronicleInfoObject;
	/// <summary>
	/// イベント情報のオブジェクト
	/// </summary>
	public GameObject m_eventInfoObject;
	/// <summary>
	/// 管轄タイトルラベル
	/// </summary>
	public UILabel m_areaSubTitleLabel;
	/// <summary>
	/// クロニクルメインタイトルラベル
	/// </summary>
	public UILabel m_chronicleTitleLabel;
	/// <summary>
	/// クロニクルサブタイトルラベル
	/// </summary>
	public UILabel m_chronicleSubTitleLabel;
	/// <summary>
	/// イベントサブタイトルラベル
	/// </summary>
	public UILabel m_eventSubTitleLabel;
	/// <summary>
	/// イベントメインタイトルラベル
	/// </summary>
	public UILabel m_eventMainTitleLabel;
	/// <summary>
	/// イベント通常時のラベルの色
	/// </summary>
	public Color m_normalEventColor;
	/// <summary>
	/// イベント協力時のラベルの色
	/// </summary>
	public Color m_multiEventColor;
	/// <summary>
	/// 管轄QuestテクスチャのAssetBundleTexture
	/// </summary>
	public AssetBundleTexture m_areaInfoTexture;
	/// <summary>
	/// クロニクルQuestテクスチャのAssetBundleTexture
	/// </summary>
	public AssetBundleTexture m_chronicleInfoTexture;
	/// <summary>
	/// イベントQuestテクスチャのAssetBundleTexture
	/// </summary>
	public AssetBundleTexture m_eventInfoTexture;
	/// <summary>
	/// 管轄Questテクスチャ
	/// </summary>
	public UITexture m_areaTexture;
	/// <summary>
	/// クロニクルQuestテクスチャ
	/// </summary>
	public UITexture m_chronicleTexture;
	/// <summary>
	/// イベントQuestテクスチャ
	/// </summary>
	public UITexture m_eventTexture;
	/// <summary>
	/// タッチ可能か判定するアイコン
	/// </summary>
	public UISprite m_eventTouchIcon;
	/// <summary>
	/// モード表示位置１
	/// </summary>
	public Vector3 m_titleBoardPos = new Vector3(0f,-162f,0f);
	/// <summary>
	/// Bossボタン表示位置
	/// </summary>
	public Vector3 m_bossButtonPos = new Vector3(0f,-100f,0f);
	/// <summary>
	/// 遷移時の待ち時間
	/// </summary>
	public float m_waitTime = 0.1f;
	/// <summary>
	/// スタートの案内表示
	/// </summary>
	public GameObject m_hintStartPrefab;
	/// <summary>
	/// Questテクスチャサイズ
	/// </summary>
	public Vector2 m_titleTextureSize;
	/// <summary>
	/// 複数プレイのクエストクエンオブジェクト
	/// </summary>
	public GameObject m_MultiPlayEnergyPrefab;
	/// <summary>
	/// 複数プレイのクエストクエン親
	/// </summary>
	public Transform m_MultiPlayEnergyAttach;

	/// <summary>
	/// 複数プレイのクエストクエンスクリプト
	/// </summary>
	private MultiPlayEnergy m_MultiPlayEnergy = null;

	/// <summary>
	/// モード表示
	/// </summary>
	private TitleBoard m_titleBoardScript;
	/// <summary>
	/// レイドボス挑戦オブジェクト
	/// </summary>
	private GameObject m_bossButton = null;
	/// <summary>
	/// 待ち時間
	/// </summary>
	private float m_currentWaitTime = 0f;
	/// <summary>
	/// 今、点滅中か判定
	/// </summary>
	private bool m_transitionAnime;
	/// <summary>
	/// バナーのPrefab
	/// </summary>
	public GameObject m_bannerListItemPrefab;
	/// <summary>
	/// バナー List表示の親
	/// </summary>
	public GameObject m_bannerList;
	/// <summary>
	/// 登録枠の個数分作る
	/// </summary>
	private BannerListItem[] m_bannerItems;
	/// <summary>
	/// 登録枠の個数分作る
	/// </summary>
	private GameObject[] m_bannerObjs;
	/// <summary>
	/// Webviewを表示中か
	/// </summary>
	private bool m_IsWebviewOpen;
	/// <summary>
	/// バナーを押下中か
	/// </summary>
	private bool m_isBannerDragging;
	/// <summary>
	/// クロニクル：選択したストーリー説明インデックス
	/// </summary>
	private ChronicleDescription m_ChronicleDescriptionIdx;
	/// <summary>
	/// クロニクル：選択したストーリー説明Label
	/// </summary>
	public UILabel[] m_ChronicleDescription;
	/// <summary>
	/// クロニクル：選択したストーリー説明文章
	/// </summary>
	private string[,] m_ChronicleDescriptionList;

	/// <summary>
	/// 選択した管轄ID
	/// </summary>
	/// <value>The select mission I.</value>
	private static int m_selectAreaID = 0;				// 2015/12/07 以下の変数名からtweak

	/// <summary>
	/// 選択したストーリーID
	/// </summary>
	private static int m_selectStoryID = 0;

	/// <summary>
	/// 外部選択されたクエストID
	/// </summary>
	private static int m_selectMissionID = 0;

	/// <summary>
	/// 選択した管轄Index（配列）
	/// </summary>
	private static int m_selectAreaIndex = 0;

	/// <summary>
	/// 選択したクロニクル クエストIndex（配列）
	/// </summary>
	private static int m_selectStoryIndex = 0;

	/// <summary>
	/// 選択したクエストIndex（配列）
	/// </summary>
	private static int m_selectMissionIndex = 0;

	/// <summary>
	/// 選択中のクエスト種類
	/// </summary>
	private static SelectType m_selectType;	// 2015/12/07 セーブファイル変数名tweak

	/// <summary>
	/// クロニクルを選択時をデフォルトする
	/// </summary>
	private static MissionType m_currentMissionType = MissionType.Chronicle;

	/// <summary>
	/// 選択したクエストのベースデータ
	/// </summary>
	private static GssSiteSystem.GameConnectProt.s_mission_base_param m_missionBase = null;

	/// <summary>
	/// 選択したクエストのセーブデータ
	/// </summary>
	private static GssSiteSystem.GameConnectProt.s_mission_save_data m_missionSave = null;

	/// <summary>
	/// 遊んでいるクエストの詳細オブジェクト
	/// </summary>
	private GameObject m_detailsObject = null;

	/// <summary>
	/// 管轄一覧登録用
	/// </summary>
	private List<AreaListData> m_areaData;

	/// <summary>
	/// 斜スクロールスクリプト
	/// </summary>
	private ScrollDiagonally m_scrollDiagonally;

	/// <summary>
	/// クエスト一覧登録用
	/// </summary>
	private List<MissionListData> m_missionData;

	/// <summary>
	/// 横スクロールスクリプト
	/// </summary>
	private ArchScroll m_archScroll;

	/// <summary>
	/// ストーリー一覧登録用
	/// </summary>
	private List<GssSiteSystem.GameConnectProt.s_story_base_param> m_storyData;

	/// <summary>
	/// サーバーから受け取った情報
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_mission_save_data[] m_missionSaveArray;

	/// <summary>
	/// クロニクル達成情報
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_chronicle_challenge_data[] m_chronicleChallengeSaveArray;

	/// <summary>
	/// 矢印のLoop
	/// </summary>
	private float m_arrowAnimeInterval = 0f;

	/// <summary>
	/// 矢印点滅のカウントを開始しているか
	/// </summary>
	private bool m_arrowAnimeCountStart = false;

	/// <summary>
	/// レイドボス挑戦する権利が存在する
	/// </summary>
	private bool m_exFlag = false;

	/// <summary>
	/// クロニクル達成状況
	/// </summary>
	private short[] completeStatus = new short[2];

	/// <summary>
	/// クエスト開始ボタンの高さ
	/// </summary>
	private float[] m_questButtonHeight = new float[]{ 348f, 285f, 188f };

	/// <summary>
	/// クエストの情報
	/// </summary>
	private QuestData m_areaQuestData;

	/// <summary>
	/// クロニクルクエストの情報
	/// </summary>
	private QuestData m_chronicleData;

	/// <summary>
	/// イベントクエストの情報
	/// </summary>
	private QuestData m_eventQuestData;

	/// <summary>
	/// 過去のクエスト種類
	/// </summary>
	private MissionType m_beforeMissionType;

	/// <summary>
	/// 変化後のクエスト種類
	/// </summary>
	private MissionType m_changeMissionType = MissionType.Chronicle;

	/// <summary>
	/// ミッションリストのセンターフラグ
	/// </summary>
	private bool m_isMissionListCenter = false;

	/// <summary>
	/// ミッションリストのセンターID
	/// </summary>
	private int m_missionListCenterIndex = 0;

	/// <summary>
	/// Holds the one live start-hint object. HintStart destroys the previous instance before making
	/// a new one, so each window change leaves exactly one behind.
	/// </summary>
	private GameObject m_hintStartObj = null;

	/// <summary>
	/// インスタンス
	/// </summary>
	/// <value>The reference.</value>
	public static QuestSelection Ref {
		get {
			// Looked up lazily and cached in the static field. Unity's overloaded null check
			// treats a destroyed instance as null, so after the scene is rebuilt the next access
			// searches again instead of returning a dead object.
			if (m_instance == null) {
				m_instance =FindObjectOfType<QuestSelection>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// 選択されているクエスト種類
	/// </summary>
	/// <value>The type of the get select.</value>
	public static SelectType GetSelectType { get { return m_selectType; }}

	/// <summary>
	/// 選択したストーリーID
	/// </summary>
	public static int SelectStoryID
	{
		set { m_selectStoryID = value; } 
		get { return m_selectStoryID; }
	}

	/// <summary>
	/// クエストを選択する情報を初期化する
	/// </summary>
	public static void InitSelectInfo() {
		// Puts the scene back to its default: chronicle story mode with every ID and index at
		// zero. Zero is the "nothing chosen" marker that later makes the Init*List methods pick
		// the first open area and choose a mission by difficulty.
		m_selectType = SelectType.CHRONICLE_STORY;
		m_currentMissionType = MissionType.Chronicle;
		m_selectAreaID = 0;
		m_selectStoryID = 0;

		m_selectMissionID = 0;
		m_selectAreaIndex = 0;
		m_selectStoryIndex = 0;
		m_selectMissionIndex = 0;
	}
	
	/// <summary>
	/// 選択しているクエストのベースデータ
	/// <returns>The mission.</returns>
	/// </summary>
	public static GssSiteSystem.GameConnectProt.s_mission_base_param SelectMissionBase { get {return m_missionBase; } }
	
	/// <summary>
	/// 選択しているクエストのセーブデータ
	/// <returns>The mission.</returns>
	/// </summary>
	public static GssSiteSystem.GameConnectProt.s_mission_save_data SelectMissionSave { get {return m_missionSave; } }


	/// <summary>
	/// 既存クエスト
	/// </summary>
	/// <var name="mission_base">クエスト情報</var>
	/// <var name="mission_save">クエスト保存情報</var>
	public class QuestData {
		/// <summary>
		/// Filled per mode in InitQuestList: m_missionBase is that mode's master data and
		/// m_missionSave is the array GetMissionSaveArray builds from it.
		/// </summary>
		public StorageData.QuestBaseData m_missionBase;
		public GssSiteSystem.GameConnectProt.s_mission_save_data[] m_missionSave;
	}
	/// <summary>
	/// 進行可能クエスト
	/// </summary>
	/// <var name="mission_name">クエスト名</var>
	/// <var name="mission_icon">New情報</var>
	public class AreaListData
	{
		/// <summary>
		/// m_isExistWebViewLink comes from the area's wv_link_flag and decides whether an event
		/// banner is built for it. m_isMultiPlay is only ever set true in InitEventQuestList.
		/// </summary>
		public string m_areaName;
		public bool m_isNew;
		public int m_areaId;
		public bool m_isExistWebViewLink;
		public bool m_isMultiPlay;
	}

	/// <summary>
	/// クエスト一覧の表示データ
	/// </summary>
	public class MissionListData
	{
		/// <summary>
		/// One row of a list. When m_isStory is true the row is a chronicle story: m_missionId then
		/// holds the story ID and m_missionBase/m_missionSave stay null.
		/// </summary>
		public string m_missionName;
		public int m_missionNum;
		public bool m_isNew;
		public bool m_isClear;
		public bool m_isComplete;
		public bool m_isStory;
		public int m_useEN;
		public int m_difficult;
		public float m_time;
		public int m_map;
		public int m_floor;
		public string m_clear;
		public int m_missionId;
		public string m_eventMessage;
		/// <summary>
		/// Set only by InitChronicleStoryList to the story's area ID, and copied into the banner's
		/// uniqID for URL building and progress lookup.
		/// </summary>
		public int m_chronicleQuestId;
		public string m_chronicleName;
		public GssSiteSystem.GameConnectProt.s_mission_base_param m_missionBase;
		public GssSiteSystem.GameConnectProt.s_mission_save_data m_missionSave;
		public StorageData.QuestMode m_questMode;
		/// <summary>
		/// Read by OnMissionSelect to block multiplayer missions when energy is short. Only the
		/// area/event mission branch of InitMissionList fills these two fields.
		/// </summary>
		public bool m_isMutilPlay;
		public int m_MultiPlayEnergyConsumption;
	}

	/// <summary>
	/// ストーリー分岐情報
	/// </summary>
	public enum ChronicleDescription
	{
		/// <summary>
		/// Start and 01 share the value 0, so loops from 0 to Max visit two entries. Entry 0 is the
		/// progress or event line; entry 1 is the name line in m_ChronicleDescriptionList.
		/// </summary>
		ChronicleDescription_Start = 0,
		ChronicleDescription01 = 0,
		ChronicleDescription02,
		ChronicleDescription_Max
	}

	/// <summary>
	/// クエスト進行形式
	/// </summary>
	/// <var name="Invalid">無効</var>
	/// <var name="AreaQuest">管轄クエスト全般</var>
	/// <var name="Chronicle">クロニクル</var>
	/// <var name="EventQuest">イベント</var>
	public enum MissionType
	{
		/// <summary>
		/// AreaQuest, Chronicle and EventQuest (0, 1, 2) index m_masterDataMission,
		/// m_questModeRightObjects and the per-mode button, label and tween arrays. MissionType_End
		/// and MissionType_Max both equal 3. Invalid is -1.
		/// </summary>
		MissionType_Start = 0,
		Invalid = -1,
		AreaQuest = 0,
		Chronicle,
		EventQuest,
		MissionType_End,
		MissionType_Max = 3
	}

	/// <summary>
	/// 操作種類
	/// </summary>
	/// <var name="Invalid">無効</var>
	/// <var name="AREA">管轄クエストを選択している</var>
	/// <var name="STORY">クロニクルストーリーを選択している</var>
	/// <var name="MISSION">クエストを確認している</var>
	/// <var name="CHRONICLE_STORY">クロニクルストーリーを選択している</var>
	public enum SelectType
	{
		/// <summary>
		/// In ChangeWindow, AREA and CHRONICLE_STORY show the diagonal scroller, while STORY and
		/// MISSION show the arch scroller with its select callback rebound.
		/// </summary>
		Invalid = -1,
		AREA = 0,
		STORY,
		MISSION,
		CHRONICLE_STORY,
	}

	/// <summary>
	/// クロニクルの説明文章の表示切替
	/// </summary>
	/// <param name="__isDisp">If set to <c>true</c> is disp.</param>
	private void allDispChronicleDescription(bool __isDisp = false)
	{
		for (int i = 0; i < (int)ChronicleDescription.ChronicleDescription_Max; i++)
		{
			// Writes both description labels, so m_ChronicleDescription needs at least two
			// entries.
			m_ChronicleDescription[i].enabled = __isDisp;
		}
	}

	/// <summary>
	/// クロニクルの説明文章更新
	/// </summary>
	/// <param name="idx">Index.</param>
	private void updateChronicleDescription(int idx)
	{
		// Callers must keep idx below the column count of m_ChronicleDescriptionList. The checks
		// below only cover negative indexes, unassigned labels and unset text entries.
		if (idx < 0) { return; }
		if ((m_ChronicleDescription[0] == null) || (m_ChronicleDescription[1] == null)) { return; }
		if ((m_ChronicleDescriptionList[0, idx] == null) || (m_ChronicleDescriptionList[1, idx] == null)) { return; }
		m_ChronicleDescription[0].text = m_ChronicleDescriptionList[0, idx];
		m_ChronicleDescription[1].text = m_ChronicleDescriptionList[1, idx];
	}

	/// <summary>
	/// サーバー通信で入っているストーリーナンバーからBanerを生成して、設定する
	/// </summary>
	private void initChronicleSpecialMissionBanner()
	{
		// Both lines are blanked first, so returning early on an empty list leaves no text from
		// the previous mode.
		m_ChronicleDescription[0].text = string.Empty;
		m_ChronicleDescription[1].text = string.Empty;
		// リソースが確立したす前に、まだデルしてないのオブジェクトを撤去する
		if (m_bannerObjs != null) {
			for (int i = 0; i < m_bannerObjs.Length; ++i) {
				Destroy(m_bannerObjs[i]);
			}
		}
		// そのストーリーIDが存在時には、Bannerを生成しないだから、BGフレームだけ遷移
		if (m_missionData == null) { return; }
		if (m_missionData.Count <= 0) { return; }

		m_bannerObjs = new GameObject[m_missionData.Count];
		m_bannerItems = new BannerListItem[m_bannerObjs.Length];
		// レイドボスIDとストーリーナンバーから拡張子なしファイル名を生成
		// バナー画像はイベントの都合により、フルパスのURLで指定しているので、bannerBasePath が入らないように注意
		m_ChronicleDescriptionList = new string[2,m_bannerObjs.Length];
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_bannerObjs.Length; ++i) {
			m_ChronicleDescriptionList[0,i] = string.Empty;
			m_ChronicleDescriptionList[1,i] = string.Empty;
			m_bannerObjs[i] = Instantiate(m_bannerListItemPrefab) as GameObject;
			m_bannerObjs[i].transform.parent = m_bannerList.transform;
			m_bannerObjs[i].transform.localScale = Vector3.one;
			// Each banner is built parked at x 1000, beside the view. Only setDispBanner or the
			// initial-selection block below moves one to x 0.
			m_bannerObjs[i].transform.localPosition = new Vector3(1000f, -168f, 0f);
			m_bannerItems[i] = m_bannerObjs[i].GetComponent<BannerListItem>();
			// updateCompleteStatus reads these two IDs back to look up progress. A non-zero
			// uniqID2 makes OnBannerSelect build the chronicle URL rather than the event one.
			m_bannerItems[i].uniqID = m_missionData[i].m_chronicleQuestId;		// ボーダのIDとして使う
			m_bannerItems[i].uniqID2 = m_missionData[i].m_missionId;		// ストーリーIDとして使う
			m_bannerItems[i].itemSelectCB = this.OnBannerSelect;
			m_bannerItems[i].itemPressCB = this.OnBannerPress;
			m_bannerItems[i].itemReleaseCB = this.OnBannerRelease;

			m_ChronicleDescriptionList[1,i] = m_missionData[i].m_missionName;

			// ストーリー選択Longバナー
			string prefix = "200";
			string story_id = m_missionData[i].m_missionId.ToString();
			if (story_id.Length == 4) {
				prefix = "20";
			}
			sb.Append(prefix); sb.Append(story_id);
			int ban_file = int.Parse(sb.ToString());
			m_bannerItems[i].LoadBannerTexture(100, ban_file);
			m_bannerItems[i].ButtonSuspend(true, false);
			// Zeroing Length empties the builder so the next banner starts from a blank string.
			sb.Length = 0;

			// クロニクル達成情報
			completeStatus = getChronicleChallengeCompleteStatus(m_missionData[i].m_chronicleQuestId, m_missionData[i].m_missionId);
			m_ChronicleDescriptionList[0,i] =
				string.Format(LanguageManager.getText("クロニクルクエスト{0} 達成状況{1}／{2}"), i + 1, completeStatus[0], completeStatus[1]);

			// 初期選択リストBanner
			if (i == m_selectStoryIndex)
			{
				m_bannerObjs[m_selectStoryIndex].SetActive(true);
				m_bannerObjs[m_selectStoryIndex].GetComponent<Collider>().enabled = true;
				m_bannerObjs[i].transform.localPosition = new Vector3(0f, -168f, 0f);
				updateChronicleDescription(m_selectStoryIndex);
			}
		}
	}

	/// <summary>
	/// サーバー通信で入っているストーリーナンバーからBanerを生成して、設定する
	/// </summary>
	private void initEventSpecialMissionBanner()
	{
		m_ChronicleDescription[0].text = string.Empty;
		m_ChronicleDescription[1].text = string.Empty;
		// リソースが確立したす前に、まだデルしてないのオブジェクトを撤去する
		if (m_bannerObjs != null) {
			for (int i = 0; i < m_bannerObjs.Length; ++i) {
				Destroy(m_bannerObjs[i]);
			}
		}
		// そのストーリーIDが存在時には、Bannerを生成しないだから、BGフレームだけ遷移
		if (m_areaData == null) { return; }
		if (m_areaData.Count <= 0) { return; }
		
		m_bannerObjs = new GameObject[m_areaData.Count];
		m_bannerItems = new BannerListItem[m_bannerObjs.Length];
		// レイドボスIDとストーリーナンバーから拡張子なしファイル名を生成
		// バナー画像はイベントの都合により、フルパスのURLで指定しているので、bannerBasePath が入らないように注意
		m_ChronicleDescriptionList = new string[2,m_bannerObjs.Length];
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < m_bannerObjs.Length; ++i) {
			m_ChronicleDescriptionList[0,i] = string.Empty;
			m_ChronicleDescriptionList[1,i] = string.Empty;
			// An event area without a web-view link leaves null in this slot of both arrays.
			// setDispBanner reacts to such a slot by hiding every banner and both description
			// lines.
			if (!m_areaData[i].m_isExistWebViewLink) { continue; }
			m_bannerObjs[i] = Instantiate(m_bannerListItemPrefab) as GameObject;
			m_bannerObjs[i].transform.parent = m_bannerList.transform;
			m_bannerObjs[i].transform.localScale = Vector3.one;
			m_bannerObjs[i].transform.localPosition = new Vector3(1000f, -168f, 0f);
			m_bannerItems[i] = m_bannerObjs[i].GetComponent<BannerListItem>();
			m_bannerItems[i].uniqID = m_areaData[i].m_areaId;		// ボーダのIDとして使う
			// A uniqID2 of 0 sends OnBannerSelect down the event URL branch.
			m_bannerItems[i].uniqID2 = 0;

			// イベント選択バナー
			m_bannerItems[i].itemSelectCB = this.OnBannerSelect;
			m_bannerItems[i].itemPressCB = this.OnBannerPress;
			m_bannerItems[i].itemReleaseCB = this.OnBannerRelease;
			// The file number is the area ID followed by "00", so area 57 gives "5700", parsed as
			// 5700.
			sb.Append(m_areaData[i].m_areaId.ToString()); sb.Append("00");
			int ban_file = int.Parse(sb.ToString());
			m_bannerItems[i].LoadBannerTexture(100, ban_file);
			m_bannerItems[i].ButtonSuspend(true, false);
			sb.Length = 0;

			// イベント説明文
			m_ChronicleDescriptionList[0,i] = LanguageManager.getText("イベントの詳しい説明はこちらから！");
			m_ChronicleDescriptionList[1,i] = string.Empty;

			// 初期選択リストBanner
			if (i == m_selectAreaIndex)
			{
				m_bannerObjs[m_selectAreaIndex].SetActive(true);
				m_bannerObjs[m_selectAreaIndex].GetComponent<Collider>().enabled = true;
				m_bannerObjs[i].transform.localPosition = new Vector3(0f, -168f, 0f);
				updateChronicleDescription(m_selectAreaIndex);
			}
		}
	}
	
	private bool IsExistsMyPageBanner(int missionId)
	{
		// Returns true when any entry's bnr_id, written as decimal text, starts with missionId's
		// text. For example, missionId 12 matches bnr_id 12 and 1205, but not 312.
		bool ret = false;
		for (int i = 0; i < StorageData.m_MypageBannerInfo.Length; i++)
		{
			string mstring = StorageData.m_MypageBannerInfo[i].bnr_id.ToString();
			bool check = mstring.StartsWith(missionId.ToString());
			if (check)
			{
				ret = true;
				break;
			}
		}
		return ret;
	}
	
	/// <summary>
	/// 全てのバナーの表示切替
	/// </summary>
	private void allDispBanner(bool __isDisp = false)
	{
		if (m_bannerObjs == null)					{ return; }
		if (m_bannerObjs.Length <= 0)				{ return; }

		for (int i = 0; i < m_bannerObjs.Length; ++i) {
			if (m_bannerObjs[i] == null)				{ continue; }

			// Only banners whose active state differs are changed, and null slots are skipped.
			bool t_qActive = m_bannerObjs[i].GetActive();
			if (t_qActive == !__isDisp)		// 違うだと、変更する
			{
				m_bannerObjs[i].SetActive(__isDisp);
			}
		}
	}

	/// <summary>
	/// 指定したバナーを表示する
	/// </summary>
	private void setDispBanner(int __dispIndex)
	{
		if (m_bannerObjs == null)					{ return; }
		if (m_bannerObjs.Length <= 0)				{ return; }
		// An index at or past the array length is ignored, and the banners keep their current
		// state.
		if (m_bannerObjs.Length <= __dispIndex)		{ return; }

		// そのストーリーIDが存在時には、Bannerを生成しないだから、BGフレームだけ遷移
		if (m_bannerObjs[__dispIndex] == null) {
			allDispBanner();
			allDispChronicleDescription();
			return;
		}

		// The first time an index is centered, its banner is activated and moved in. Update calls
		// this every frame, so later frames take the else branch: the centered banner is held at x
		// 0, every other banner is parked at x 1000, and its text is rewritten.
		bool t_qActive = m_bannerObjs[__dispIndex].GetActive();
		if (! t_qActive) {
			updateChronicleDescription(__dispIndex);
			m_bannerObjs[__dispIndex].SetActive(true);
			m_bannerObjs[__dispIndex].GetComponent<Collider>().enabled = true;
			m_bannerObjs[__dispIndex].transform.localPosition = new Vector3(0f, -168f, 0f);
		}
		else {
			for (int i = 0; i < m_bannerObjs.Length; ++i) {
				if (m_bannerObjs[i] == null)				{ continue; }
				if (i == __dispIndex) {
					updateChronicleDescription(__dispIndex);
					m_bannerObjs[__dispIndex].transform.localPosition = new Vector3(0f, -168f, 0f);
				}
				else {
					m_bannerObjs[i].transform.localPosition = new Vector3(1000f, -168f, 0f);
				}
			}
		}
	}

	/// <summary>
	/// 現在選択しているBannerの達成状況を更新する
	/// 2015/12/16
	/// </summary>
	private void updateCompleteStatus()
	{
		if (m_bannerItems == null)					{ return; }
		// Uses the diagonal scroller's center index as a banner index. This only holds while the
		// banners and the scroller are both built from the same m_missionData, as they are in
		// chronicle mode.
		int centerNo = m_scrollDiagonally.m_centerNo;
		if (centerNo >= m_bannerItems.Length)	{ return; }

		if (m_ChronicleDescriptionList == null)	{ return; }

		// ChronicleチェクのIDを決まる
		int cheallengeId_A = m_bannerItems[centerNo].uniqID;
		int cheallengeId_B = m_bannerItems[centerNo].uniqID2;
		// Reads the refreshed m_chronicleChallengeSaveArray and rewrites row 0 of the centered
		// column. setDispBanner then copies it into the label on the next frame.
		completeStatus = getChronicleChallengeCompleteStatus(cheallengeId_A, cheallengeId_B);
		m_ChronicleDescriptionList[0, centerNo] =
			string.Format(LanguageManager.getText("クロニクルクエスト{0} 達成状況{1}／{2}"), centerNo + 1, completeStatus[0], completeStatus[1]);
	}

	/// <summary>
	/// イベントのバナー押下
	/// </summary>
	public void OnEventBannerSelect()
	{
		if (m_areaData == null) { return; }
		// ストーリーボタン存在するかを判定
		bool pressButton = true;
		for (int i = 0; i < m_areaData.Count; ++i) {
			if (m_areaData[i].m_areaId == m_selectAreaID) {
				if (m_areaData[i].m_isExistWebViewLink == false) {
					pressButton = false;
				}
				break;
			}
		}
		if (pressButton == false)	{ return; }

		// uniqID2 is left at its default 0, so the event URL is built with the area ID as
		// quest_id.
		OnBannerSelect(m_selectAreaID);
	}

	/// <summary>
	/// クエストストーリー情報ボタン押下
	/// story_idから移動先情報を求めて、URLの生成に使い、
	/// WEBVIEWへ開く
	/// </summary>
	/// <param name="uniqID">Uniq identifier.</param>
	private void OnBannerSelect(int uniqID, int uniqID2 = 0)
	{
		// タッチする無効属性はTrueで返すので、ここで逆サイド還しない。

		// 荷物を生成
		GssSiteSystem.GameConnectUrlmake gameurl = new GssSiteSystem.GameConnectUrlmake();
		string url_head = string.Empty;
		// クエスト情報取得_u.php は廃止したので、IDを判断して、URLを自力生成に修正する
		gameurl.setParame("quest_id", uniqID.ToString());
		if (uniqID2 == 0) {
			// イベントクエスト外部へ移動URL取得
			url_head = GssSiteServer.WebviewUrlHead("/wv/event/auto_jump.php/");
		}
		else {
			// クロニクルクエスト外部へ移動URL取得
			url_head = GssSiteServer.WebviewUrlHead("/wv/challenge/chronicle_auto_jump.php/");
			gameurl.setParame("story_id", uniqID2.ToString());
		}
		// The user ID and auth key go into makeURI together with the parameters, and the result is
		// passed to WebviewDispOn.
		string url = gameurl.makeURI(url_head, StorageData.MyUserId , StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gameurl = null;
	}

	/// <summary>
	/// クリックされているフラフ区
	/// </summary>
	/// <param name="uniqID">Uniq identifier.</param>
	private void OnBannerPress(int uniqID)
	{
		// The press and release callbacks only flip m_isBannerDragging.
		m_isBannerDragging = true;
	}
	
	/// <summary>
	/// リリースされているフラフ区
	/// </summary>
	/// <param name="uniqID">Uniq identifier.</param>
	private void OnBannerRelease(int uniqID)
	{
		m_isBannerDragging = false;
	}

	/// <summary>
	/// Webview表示要求
	/// </summary>
	/// <param name="url">URL</param>
	private void WebviewDispOn(string url)
	{
		// An empty URL does nothing. If a web view is already shown, no new one opens and
		// m_IsWebviewOpen is not set.
		if (! string.IsNullOrEmpty(url)) {
			DispLog.D("Webview open", true);
			if (!UIWebViewScript.IsDisp) {
				// Update in chronicle mode watches this flag. Once the web view reports closed, it
				// clears the flag and reloads the progress numbers.
				m_IsWebviewOpen = true;
				UIWebViewScript.OpenWebView(url, true);
			}
		}
	}

	/// <summary>
	/// Webview表示止め要求
	/// </summary>
	private void WebviewDispOff()
	{
		if (UIWebViewScript.IsDisp) {
			UIWebViewScript.CloseWebView();
		}
	}

	// 2015/12/01 tweak初期化方法
	/// <summary>
	/// 選択情報を初期化する(掲載中のクエストへ移動を除く)
	/// </summary>
	public static void SetStartToTop()
	{
		// Resets to the default first. If a sortie mission ID is remembered, the selection is then
		// seeded from that mission so the scene reopens where it left off.
		InitSelectInfo();
		if (StorageData.m_sortieMissionId != 0) {
			SetStartToTop(StorageData.m_sortieMissionId);
		}
	}

	/// <summary>
	/// 選択情報を初期化を実施(掲載中のクエストへ移動辞書に遷移できめに使う)
	/// </summary>
	public static void SetStartToTop(int id)
	{
		StorageData.QuestMode qmode = StorageData.GetQuestMode(id);
			
		switch (qmode) {
		case StorageData.QuestMode.Chronicle:
			{
				// Integer division turns the mission ID into a story ID. For example, 20012345 /
				// 100 = 200123, and 200123 - 200000 = 123.
				SetStart(SelectType.CHRONICLE_STORY, MissionType.Chronicle, id / 100 - 200000);		// クロニクル
			}
			break;
		case StorageData.QuestMode.Area:
			{
				// An area-mode mission just resets, so the scene opens in the default chronicle
				// story mode.
				InitSelectInfo();	// 2015/12/01 管轄クエスト進行情報を念のために画面遷移する前に初期化する
			}
			break;
		case StorageData.QuestMode.Event:
			{
				// 2015/12/05 イベントストーリー可能判定を追加
				SetStart(SelectType.AREA, MissionType.EventQuest, id / 10000);	// イベント
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 選択情報を初期化を実行し、
	/// quest_idを元でセットアップのパラメータ設定する。
	/// この機能はクエスト画面の初期化時使っている。
	//  外部不正の遷移を防ぐリコードの位置を再設定(FW.301信)
	/// </summary>
	/// <param name="select_type">Select type.</param>
	/// <param name="quest_id">Quest identifier.</param>
	public static void SetStart(SelectType select_type,int id)
	{
		// mission_type 1, 2 and 3 map to AreaQuest, Chronicle and EventQuest. An unknown ID or any
		// other type leaves the previous static m_currentMissionType in place for the call below.
		if (StorageData.m_missionBaseParamDict.ContainsKey(id)) {
			switch (StorageData.m_missionBaseParamDict[id].mission_type) {
			case 1: {
				m_currentMissionType = MissionType.AreaQuest;
				break;
			}
			case 2: {
				m_currentMissionType = MissionType.Chronicle;
				break;
			}
			case 3: {
				m_currentMissionType = MissionType.EventQuest;
				break;
			}
			default:
				break;
			}
		}

		SetStart(select_type, m_currentMissionType, id);
	}

	/// <summary>
	/// 外部進入時のQuest状態を更新を実行
	/// 本来は一番最後出ている管轄のトップ状態を戻ることだが、
	/// Loop流れによって、古いQuestが非アクティブ表示する場合があり、
	/// 以後一番最後アクティブ表示ものに実施する。
	/// </summary>
	public static void SetStartToEventTop()
	{
		if ( (StorageData.saveData.m_masterDataMission[(int)MissionType.EventQuest].m_area_mst_list == null) ||
				(StorageData.m_missionSaveDataList == null)) {
			// With no event areas or no save list, there is nothing to search, so the selection is
			// reset.
			InitSelectInfo();
			return;
		}
		// Ends up holding the first event area, in master order, that has at least one non-closed
		// save whose mission ID / 10000 equals the area ID. It stays 0 if no area qualifies, and
		// that 0 is passed on as the area ID.
		int maxActiveMissionId = 0;
		// 管轄を中止して、合わない
		foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in StorageData.saveData.m_masterDataMission[(int)MissionType.EventQuest].m_area_mst_list) {
			// クエスト
			foreach (GssSiteSystem.GameConnectProt.s_mission_save_data control in StorageData.m_missionSaveDataList) {
				// 検索するクエストが管轄と関連ありだけ扱う。
				if (area.area_id != control.mission_id / 10000)		{ continue; }
				// 説明像を下って置かないから、移動格好なし。
				if (control.mission_status == StorageData.M_MISSION_STATUS_CLOSE)					{ continue; }
				// 遷移する管轄を決めるから、関数から外れ脱出
				maxActiveMissionId = area.area_id;
				// This break only leaves the save loop. The check after it stops the area loop
				// once an area is found.
				break;
			}
			// そのクエストに一度進捗すると、Loopを脱出
			if (maxActiveMissionId != 0) { break; }
		}

		SetStart(SelectType.AREA, MissionType.EventQuest, maxActiveMissionId);
	}

	
	/// <summary>
	/// 選択情報を初期化を実行し、
	/// quest_idを元でセットアップのパラメータ設定する。
	/// この機能はクエスト画面の初期化時使っている。
	/// </summary>
	/// <param name="select_type">Select type.</param>
	/// <param name="mission_type">Mission type.</param>
	/// <param name="quest_id">Quest identifier.</param>
	public static void SetStart(SelectType select_type, MissionType mission_type, int id)
	{
		// Both statics are written before validation. Each rejecting branch below overwrites them
		// through InitSelectInfo, SetStartToEventTop or the AREA recursion.
		m_selectType = select_type;
		m_currentMissionType = mission_type;

		switch (m_selectType) {
		case SelectType.AREA: {
				//対象管轄は開放されているの判定します。
				//クエストIDは決まった値でIDのの文字列を操作しているので、
				//終端文字列を削ると管轄が判定できる。　求めQuestIdは下２桁を削除
				//のカウントを基準に置いて、判定流
				if (StorageData.IsOpenArea(id) == false){
					//開放されてないの時、元に戻る
					switch (mission_type)
					{
						case MissionType.EventQuest:
							SetStartToEventTop();
							break;
						default:
							InitSelectInfo();
							break;
					}
					// A failed area check always returns here, so the area ID never reaches
					// m_selectAreaID.
					return;
				}
				
				// Each accepted branch stores only its own kind of ID and zeroes the rest. The
				// indexes stay 0 until the Init*List methods find the ID in the built list.
				m_selectAreaID = id;
				m_selectStoryID = 0;

				m_selectMissionID = 0;
				m_selectAreaIndex = 0;
				m_selectStoryIndex = 0;
				m_selectMissionIndex = 0;
				break;
			}
		case SelectType.STORY: {
				//開放されてないの時、元に戻る
				if (StorageData.IsOpenStory(id) == false){
					InitSelectInfo();
					return;
				}
				
				m_selectStoryID = id;
				m_selectAreaID = 0;

				m_selectMissionID = 0;
				m_selectAreaIndex = 0;
				m_selectStoryIndex = 0;
				m_selectMissionIndex = 0;
				break;
			}
		case SelectType.MISSION: {
				//開放されてないの時、元に戻る
				if (StorageData.IsOpenMission(id) == false){
					InitSelectInfo();
					return;
				}
				
				m_selectMissionID = id;
				m_selectAreaID = 0;
				m_selectStoryID = 0;

				m_selectAreaIndex = 0;
				m_selectStoryIndex = 0;
				m_selectMissionIndex = 0;
				break;
			}
		case SelectType.CHRONICLE_STORY: {
				//ストーリーIDは存在しない
				if (StorageData.IsOpenStory(id) == false){
					//エリアIDも存在しない場合
					if (StorageData.IsOpenArea(id)) {
						SetStart(QuestSelection.SelectType.AREA, mission_type, id);
						return;
					}
					//それでも存在しない場合は、初期化
					InitSelectInfo();
					return;
				}
				
				m_selectStoryID = id;
				m_selectAreaID = 0;

				m_selectMissionID = 0;
				m_selectAreaIndex = 0;
				m_selectStoryIndex = 0;
				m_selectMissionIndex = 0;
				break;
			}
		}
	}

	/// <summary>
	/// 生成時の初期化
	/// </summary>
	void Awake()
	{
		// The multiplayer energy widget only exists if Start creates it from the prefab. The null
		// checks in InitMissionList and OnMissionSelect rely on this reset.
		m_MultiPlayEnergy = null;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		// スリープさせないようにする
		AppMainScript.SetTerminalSleepConf(false);

		// タイトルボード生成
		GameObject titleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
		// The title board hangs under the top root at m_titleBoardPos, which defaults to (0, -162,
		// 0).
		titleBoard.transform.parent = m_topRoot;
		titleBoard.transform.localPosition = m_titleBoardPos;
		titleBoard.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();

		// Labels 0, 1 and 2 follow the MissionType order: area, chronicle, event. Label 0 is
		// blanked again below when the area mode is hidden.
		m_questModeMessageLabels[0].text = "強化、開発の素材となる\n開発パーツを獲得できます\n獲得できるパーツは\nエリアごとに異なります";
		m_questModeMessageLabels[1].text = "原作の追体験ができるモード\n各ストーリーの最終クエストで\nボスを撃破すると、\n新たなストーリーが追加！";
		m_questModeMessageLabels[2].text = "期間限定で開催されている\n特別なクエストが遊べるモード\n限定ユニットやレア素材を\n獲得しよう！";

		// These snapshots are what GetMissionSaveArray, the other save lookups and
		// getChronicleChallengeCompleteStatus read, not the live storage lists.
		m_missionSaveArray = StorageData.m_missionSaveDataList.ToArray();

		m_chronicleChallengeSaveArray = StorageData.m_chronicleChallengeSaveDataList.ToArray();

		// レイドボスボタン生成
		m_bossButton = Instantiate(m_raidBossButton) as GameObject;
		m_bossButton.transform.parent = m_topRoot;
		m_bossButton.transform.localPosition = m_bossButtonPos;
		m_bossButton.transform.localScale = Vector3.one;
		// クエストリストの子削除
		MissionSelection.DestroyObjects();

		// クエスト選択情報初期化
		MissionSelection.InitSelectMissionId ();
		// ジハードクエストの解放チュートリアル中はモードを無効
		if (m_areaModeButtonCtrl.transform.parent.gameObject != null)
		{
			// The area mode's parent object is hidden and its description emptied at start.
			// CheckAreaState can still disable the button itself later.
			m_areaModeButtonCtrl.transform.parent.gameObject.SetActive(false);
			m_questModeMessageLabels [0].text = string.Empty;
		}
		// The request answers through callbacks. The quest list is only built at the end of the
		// success chain, so nothing is selectable until then.
		RequestGetQuestSaveData();

		if(m_MultiPlayEnergyPrefab!=null)
		{
			// マルチプレイエネルギー
			var mpe = Instantiate(m_MultiPlayEnergyPrefab)as GameObject;

			if(mpe==null){
				Destroy(mpe);
			}else{
				// Passing false to SetParent keeps the prefab's local position, rotation and scale
				// under the attach point.
				mpe.transform.SetParent(m_MultiPlayEnergyAttach,false);
				m_MultiPlayEnergy = mpe.GetComponent<MultiPlayEnergy>();
			}
		}
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	void Update()
	{
		if (m_arrowAnimeCountStart) {
			// 1秒間隔で矢印の点滅
			if (m_arrowAnimeInterval > 1.0f) {
				m_arrowAnimeCountStart = false;
				ArrowAnimeStart();
			} else {
				m_arrowAnimeInterval += Time.deltaTime;
			}
		}

		// 遷移点滅中
		if (m_transitionAnime) {
			// After more than m_waitTime (0.1 s by default) the hidden screen is shown again. The
			// flag is set by CreateQuestList and by ChangeWindow on a window change.
			if (m_currentWaitTime > m_waitTime) {
				m_currentWaitTime = 0f;
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
				m_transitionAnime = false;
			}
			else {
				m_currentWaitTime += Time.deltaTime;
			}
		}

		// 2015/12/08 minmax tweak
		if ((m_areaTexture.gameObject.activeSelf) && (m_areaTexture.mainTexture != null)) {
			m_areaTexture.width = (int)m_titleTextureSize.x;
			m_areaTexture.height = (int)m_titleTextureSize.y;
		}
		if ((m_chronicleTexture.gameObject.activeSelf) && (m_chronicleTexture.mainTexture != null)) {
			m_chronicleTexture.width = (int)m_titleTextureSize.x;
			m_chronicleTexture.height = (int)m_titleTextureSize.y;
		}
		if ((m_eventTexture.gameObject.activeSelf) && (m_eventTexture.mainTexture != null)) {
			m_eventTexture.width = (int)m_titleTextureSize.x;
			m_eventTexture.height = (int)m_titleTextureSize.y;
		}

		// 機能で矢印を押下されて戻りの場合、
		if (m_centerRoot.transform.localPosition.x == 0) {
			// The exact compare to 0 triggers the pending centering once the center root rests at
			// x 0. MissionListCenter clears its own flag, so it runs once per request.
			MissionListCenter();
		}

		// スクロールリストが生成してない段階では文章及びリストのアクティブを制御してない
		if (m_scrollDiagonally == null)             return;
		// 常時動的で判定して、文章の更新と
		if (m_scrollDiagonally.m_isCenterObj == false)
		{
			// 真ん中オブジェクトがない（リスト入力がないので検索不可能）時には、情報表示を一環的に無効する。
			allDispChronicleDescription(false);
			// With no centered item there is nothing to describe, so every banner is hidden and
			// both lines are blanked.
			allDispBanner(false);
			if (m_ChronicleDescription[0] != null) {
				m_ChronicleDescription[0].text = string.Empty;
			}
			if (m_ChronicleDescription[1] != null) {
				m_ChronicleDescription[1].text = string.Empty;
			}
		}
		else
		{
			if (m_currentMissionType != MissionType.Chronicle) {
			}
			else {
				// クロニクルへのWebview対応
				if (m_IsWebviewOpen && (UIWebViewScript.IsDisp == false))	{
					// WebView閉じた
					m_IsWebviewOpen = false;
					// クエストの情報を再度読み込む
					m_chronicleChallengeSaveArray = StorageData.m_chronicleChallengeSaveDataList.ToArray();
					updateCompleteStatus();
				}
			}
			allDispChronicleDescription(true);
			// Runs every frame while an item is centered. It shows the lines and the banner for
			// the center index, which also rewrites the label text.
			setDispBanner(m_scrollDiagonally.m_centerNo);
		}
	}

	/// <summary>
	/// サーバーからデータを取得する
	/// </summary>
	/// <returns>The get bnr mission data.</returns>
	void RequestGetQuestSaveData()
	{
		// 失敗した場合のコールバック
		EventDelegate.Callback ng_dele = delegate {
			// On failure the snapshots are retaken and the selection reset, but no list is built
			// on this path.
			m_missionSaveArray = StorageData.m_missionSaveDataList.ToArray();
			m_chronicleChallengeSaveArray = StorageData.m_chronicleChallengeSaveDataList.ToArray();
			InitSelectInfo();
		};	
		// 成功した場合のコールバックロード描画
		EventDelegate.Callback ok_dele = delegate {
			// On success, effectiveness data loads next, then ConnectBadges refreshes badges, and
			// its callback finally calls CreateQuestList.
			StorageData.ConnectLoadEffectivenessData(null, ConnectBadges);
		};
		StorageData.ConnectLoadMissionState( ng_dele, ok_dele );
	}

	/// <summary>
	/// クエストリストを作成
	/// </summary>
	void CreateQuestList()
	{
		if (InitQuestList() == false)
		{
			// InitQuestList has already opened the error dialog when it returns false.
			return;
		}

		// クエストが存在しない場合
		if (IsAreaFullClose(m_areaQuestData) && IsAreaFullClose(m_chronicleData) && IsAreaFullClose(m_eventQuestData))
		{
			CommonMessageDialogScript.Ref.OpenDialog("現在選択できるクエストが存在しません\nホームに戻ります", "OK", true, GotoMyPage);
			return;
		}

		switch (m_selectType)
		{
			case SelectType.AREA:
				// CheckAreaState runs before the switch because it can move m_currentMissionType
				// off a closed mode. The list built below is then for an open one.
				CheckAreaState();
				// 該当クエストファイルの選択(保存された情報から選択箇所の変更)
				switch(m_currentMissionType)
				{
					case MissionType.AreaQuest:
						m_changeMissionType = MissionType.AreaQuest;
						CreateAreaQuestList();
						QuestModeChange(MissionType.AreaQuest);
						break;
					case MissionType.Chronicle:
						m_changeMissionType = MissionType.Chronicle;
						CreateChronicleStoryList();
						QuestModeChange(MissionType.Chronicle);
						break;
					case MissionType.EventQuest:
						m_changeMissionType = MissionType.EventQuest;
						CreateEventQuestList();
						QuestModeChange(MissionType.EventQuest);
						break;
				}
				break;
			case SelectType.STORY:
			case SelectType.CHRONICLE_STORY:
				CheckAreaState();
				switch(m_currentMissionType)
				{
					case MissionType.AreaQuest:
						m_changeMissionType = MissionType.AreaQuest;
						CreateAreaQuestList();
						QuestModeChange(MissionType.AreaQuest);
						break;
					case MissionType.Chronicle:
						m_changeMissionType = MissionType.Chronicle;
						CreateChronicleStoryList();
						QuestModeChange(MissionType.Chronicle);
						break;
					case MissionType.EventQuest:
						m_changeMissionType = MissionType.EventQuest;
						CreateEventQuestList();
						QuestModeChange(MissionType.EventQuest);
						break;
				}
				break;
			case SelectType.MISSION:
				switch(m_currentMissionType)
				{
					case MissionType.AreaQuest:
						// The area is found from the mission ID. The list build then sets
						// m_selectAreaIndex to that area's position, so AreaSelect and GotoMission
						// open the right mission list.
						m_selectAreaID = SearchAreaIdFromMissionId(m_selectMissionID, m_areaQuestData);
	
						InitAreaQuestList();
						AreaSelect(m_selectAreaIndex);
						GotoMission();
						// Posing as AreaQuest for this call makes QuestModeChange record AreaQuest
						// as the previous mode and slide the area button out. The real mode is
						// then put back.
						MissionType t_beforeMissionType = m_currentMissionType;
	
						m_currentMissionType = MissionType.AreaQuest;
						QuestModeChange(MissionType.AreaQuest);
						m_currentMissionType = t_beforeMissionType;
						break;
					case MissionType.Chronicle:
						m_selectAreaID = SearchAreaIdFromMissionId(m_selectMissionID, m_chronicleData);
						// The story ID comes from the mission ID. For example, 20012345 gives
						// (20012345 % 20000000) / 100 = 123.
						m_selectStoryID = SearchStoryIdFromMissionId(m_selectMissionID);
	
						InitChronicleList();
						AreaSelect(m_selectAreaIndex);
						// With m_selectType still MISSION, InitMissionList builds the story list
						// here, filling m_storyData and m_selectStoryIndex. Switching to STORY
						// then makes GotoStoryMission build the mission list of that story.
						InitMissionList();
						// 管轄の選択情報の初期化
						m_selectType = SelectType.STORY;
						GotoStoryMission();
						MissionType t_beforeMissionType2 = m_currentMissionType;
	
						m_currentMissionType = MissionType.AreaQuest;
						QuestModeChange(MissionType.Chronicle);
						m_currentMissionType = t_beforeMissionType2;
						break;
					case MissionType.EventQuest:
						m_selectAreaID = SearchAreaIdFromMissionId(m_selectMissionID, m_eventQuestData);
	
						InitEventQuestList();
						AreaSelect(m_selectAreaIndex);
						GotoMission();
						MissionType t_beforeMissionType3 = m_currentMissionType;
	
						m_currentMissionType = MissionType.AreaQuest;
						QuestModeChange(MissionType.EventQuest);
						m_currentMissionType = t_beforeMissionType3;
						break;
				}
				break;
		}

		// クエスト選択のBGM再生
		CriSoundManager.PlayMainBgm("BGM_MENU");

		// 2015/12/02 fw.296　Effectを用いて、表示確認
		m_transitionAnime = true;
	}

	/// <summary>
	/// 保存中のクエスト情報を変数に登録する
	/// </summary>
	/// <returns><c>true</c>, if quest list was inited, <c>false</c> otherwise.</returns>
	bool InitQuestList()
	{
		// Each failed check overwrites the code, so only the last failing check's number reaches
		// the dialog.
		int error_flag = 0;
		m_areaQuestData = new QuestData();
		m_areaQuestData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.AreaQuest];
		if (m_areaQuestData.m_missionBase == null){
			error_flag = 52;
			// A missing master block is replaced by an empty one in storage, so later reads find
			// an object. The error path below still returns false.
			StorageData.saveData.m_masterDataMission[(int)MissionType.AreaQuest] = new StorageData.QuestBaseData();
			m_areaQuestData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.AreaQuest];
		}
		m_areaQuestData.m_missionSave = GetMissionSaveArray(m_areaQuestData.m_missionBase.m_mission_mst_list);
		
		m_chronicleData = new QuestData();
		m_chronicleData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.Chronicle];
		if (m_chronicleData.m_missionBase == null){
			error_flag = 53;
			StorageData.saveData.m_masterDataMission[(int)MissionType.Chronicle] = new StorageData.QuestBaseData();
			m_chronicleData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.Chronicle];
		}
		m_chronicleData.m_missionSave = GetMissionSaveArray(m_chronicleData.m_missionBase.m_mission_mst_list);
		
		m_eventQuestData = new QuestData();
		m_eventQuestData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.EventQuest];
		if (m_eventQuestData.m_missionBase == null){
			error_flag = 54;
			StorageData.saveData.m_masterDataMission[(int)MissionType.EventQuest] = new StorageData.QuestBaseData();
			m_eventQuestData.m_missionBase = StorageData.saveData.m_masterDataMission[(int)MissionType.EventQuest];
		}
		m_eventQuestData.m_missionSave = GetMissionSaveArray(m_eventQuestData.m_missionBase.m_mission_mst_list);

		if (m_areaList == null){
			error_flag = 55;
		}
		
		if (m_missionList == null){
			error_flag = 56;
		}
		if (error_flag > 0)
		{
			StorageData.saveData.m_appData.m_masterDataVersion = "000000";	// マスターデータを再取得させる
			CommonMessageDialogScript.Ref.OpenSystemErrorDialog(error_flag, string.Empty);
			return false;
		}

		// クロニクルの選択をコールバック宣言
		m_scrollDiagonally = m_areaList.GetComponent<ScrollDiagonally>();
		m_scrollDiagonally.SelectCB = this.OnChronicleStorySelect;
		m_scrollDiagonally.CenterCB = this.OnCenter;
		// クエストの選択をコールバック宣言
		m_archScroll = m_missionList.GetComponent<ArchScroll>();
		m_archScroll.SelectCB = this.OnMissionSelect;

		// # 2015/10/10 Icon点灯位置間違えオリジン
		m_eventButtonNewIcon.SetActive(false);
		m_eventButtonNewIconSprite.enabled = false;
		m_areaButtonNewIcon.SetActive(false);
		m_areaButtonNewIconSprite.enabled = false;
		m_chronicleButtonNewIcon.SetActive(IsNewArea(m_chronicleData));
		m_chronicleButtonNewIconSprite.enabled = IsNewArea(m_chronicleData);
		m_eventButtonNewIcon.SetActive(IsNewArea(m_eventQuestData));
		m_eventButtonNewIconSprite.enabled = IsNewArea(m_eventQuestData);
			
		return true;
	}

	/// <summary>
	/// mission_statusがM_MISSION_STATUS_NEWが存在する場合、検出する
	/// </summary>
	/// <returns><c>true</c>, if area was newed, <c>false</c> otherwise.</returns>
	/// <param name="quest_data">Quest data.</param>
	bool IsNewArea(QuestData quest_data)
	{
		// Returns true as soon as any mission of any listed area has a NEW save. A null area list
		// gives false.
		if (quest_data.m_missionBase.m_area_mst_list != null) {
			foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in quest_data.m_missionBase.m_area_mst_list) {
				// Mission取得
				GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameQuestIdMissionSaveArray(area.area_id, quest_data.m_missionBase.m_mission_mst_list);
				foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
					if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 管轄が完全にクローズの場合は選択不可、リストが完全にクローズの時は、初期テンプレートに戻り
	/// </summary>
	void CheckAreaState()
	{
		// A closed mode's button is suspended and greyed and parked at x -30 on its row. If it was
		// the current mode, the current mode moves: for example AreaQuest becomes Chronicle.
		if (IsAreaFullClose(m_areaQuestData)) {
			// ジハードクエストの解放チュートリアル中はモードを無効
			m_areaModeButtonCtrl.suspend = true;
			m_areaModeButtonCtrl.isEnabled = false;
			m_questModeButtonLabels[0].color = Color.grey;
			m_questModeButtonTweenPositions[0].transform.localPosition = new Vector3(-30f, m_questButtonHeight[0], 0f);
			if (m_currentMissionType == MissionType.AreaQuest) {
				m_currentMissionType = MissionType.Chronicle;
			}
		}
		if (IsAreaFullClose(m_chronicleData)) {
			m_chronicleModeButtonCtrl.suspend = true;
			m_chronicleModeButtonCtrl.isEnabled = false;
			m_questModeButtonLabels[1].color = Color.grey;
			m_questModeButtonTweenPositions[1].transform.localPosition = new Vector3(-30f, m_questButtonHeight[1], 0f);
			if (m_currentMissionType == MissionType.Chronicle) {
				m_currentMissionType = MissionType.AreaQuest;
			}
		}
		// 2015.11.23 イベント解放チュートリアル中はモードを無効
		if ((IsAreaFullClose(m_eventQuestData)) ||
		    (StorageData.tutorialFlag < StorageData.FINAL_TUTORIAL_STEP)) {
			m_eventModeButtonCtrl.suspend = true;
			m_eventModeButtonCtrl.isEnabled = false;
			m_questModeButtonLabels[2].color = Color.grey;
			m_questModeButtonTweenPositions[2].transform.localPosition = new Vector3(-30f, m_questButtonHeight[2], 0f);
			if (m_currentMissionType == MissionType.EventQuest) {
				m_currentMissionType = MissionType.AreaQuest;
			}
		}
	}

	/// <summary>
	/// missionIDの一致しているmission_statusを配列に保存
	/// </summary>
	/// <returns>The mission save array.</returns>
	/// <param name="mission_base_array">Mission base array.</param>
	GssSiteSystem.GameConnectProt.s_mission_save_data[] GetMissionSaveArray(GssSiteSystem.GameConnectProt.s_mission_base_param[] mission_base_array)
	{
		// With a null master list or no save snapshot, an empty array is returned.
		List<GssSiteSystem.GameConnectProt.s_mission_save_data> save_array = new List<GssSiteSystem.GameConnectProt.s_mission_save_data>();
		if ((mission_base_array != null) && (m_missionSaveArray != null)) {
			for (int i = 0; i < mission_base_array.Length; ++i) {
				for (int j = 0; j < m_missionSaveArray.Length; ++j) {
					// Each master mission takes only its first matching save entry, and a mission
					// with no save gets a closed one, so this array lines up with the master list.
					if (mission_base_array[i].mission_id == m_missionSaveArray[j].mission_id) {
						save_array.Add(m_missionSaveArray[j]);
						break;
					}
				}
				// Count equals i exactly when the inner loop added nothing for mission i, because
				// every earlier mission has already added one entry.
				if (save_array.Count == i) {
					GssSiteSystem.GameConnectProt.s_mission_save_data closed = new GssSiteSystem.GameConnectProt.s_mission_save_data();
					closed.mission_id = mission_base_array[i].mission_id;
					closed.mission_status = StorageData.M_MISSION_STATUS_CLOSE;
					save_array.Add(closed);
				}
			}
		}

		return save_array.ToArray();
	}
	
	/// <summary>
	/// missionIDが一致しているmission_statusを配列で保存
	/// </summary>
	/// <returns>The same mission identifier saves.</returns>
	/// <param name="quest_id">Quest identifier.</param>
	/// <param name="list_data">List data.</param>
	GssSiteSystem.GameConnectProt.s_mission_save_data[] GetSameQuestIdMissionSaveArray(int quest_id, GssSiteSystem.GameConnectProt.s_mission_base_param[] mission_base_array)
	{
		// Unlike GetMissionSaveArray, no closed placeholders are added. An area whose missions
		// have no saves yields an empty array, which the callers count as fully closed (0 == 0).
		List<GssSiteSystem.GameConnectProt.s_mission_save_data> save_array = new List<GssSiteSystem.GameConnectProt.s_mission_save_data>();
		if ((mission_base_array != null) && (m_missionSaveArray != null)) {
			for (int i = 0; i < mission_base_array.Length; ++i) {
				for (int j = 0; j < m_missionSaveArray.Length; ++j) {
					if ((mission_base_array[i].mission_id == m_missionSaveArray[j].mission_id) && (mission_base_array[i].area_id == quest_id)) {
						save_array.Add(m_missionSaveArray[j]);
						break;
					}
				}
			}
		}

		return save_array.ToArray();
	}

	/// <summary>
	/// storyIdが一致しているmission_statusを配列で保存
	/// </summary>
	/// <returns>The same story identifier mission save array.</returns>
	/// <param name="story_id">Story identifier.</param>
	/// <param name="mission_base_array">Mission base array.</param>
	GssSiteSystem.GameConnectProt.s_mission_save_data[] GetSameStoryIdMissionSaveArray(int story_id, GssSiteSystem.GameConnectProt.s_mission_base_param[] mission_base_array)
	{
		List<GssSiteSystem.GameConnectProt.s_mission_save_data> save_array = new List<GssSiteSystem.GameConnectProt.s_mission_save_data>();
		if ((mission_base_array != null) && (m_missionSaveArray != null)) {
			for (int i = 0; i < mission_base_array.Length; ++i) {
				for (int j = 0; j < m_missionSaveArray.Length; ++j) {
					// Story membership is computed from the mission ID with
					// SearchStoryIdFromMissionId, not read from the master data.
					if ((mission_base_array[i].mission_id == m_missionSaveArray[j].mission_id) && (SearchStoryIdFromMissionId(mission_base_array[i].mission_id) == story_id)) {
						save_array.Add(m_missionSaveArray[j]);
						break;
					}
				}
			}
		}

		return save_array.ToArray();
	}

	/// <summary>
	/// 指定されているクエストIDのベスを判定して、相互系対応リストからQuestId
	/// 近年管轄データを後ったなので、アクティブ発牛がしてない。
	/// 他関数で総当たり検索をやったら、、Masterの形式変更を必要だが
	/// 対応期間がかなり短いので、ここで代用して起きます
	/// </summary>
	/// <returns>The area identifier from mission identifier.</returns>
	/// <param name="mission_id">Mission identifier.</param>
	/// <param name="quest_data">Quest data.</param>
	int SearchAreaIdFromMissionId(int mission_id, QuestData quest_data)
	{
		foreach (GssSiteSystem.GameConnectProt.s_mission_base_param mission in quest_data.m_missionBase.m_mission_mst_list) {
			if (mission.mission_id == mission_id) {
				// The first master mission with a matching ID decides the area. It returns 0 when
				// none matches.
				return mission.area_id;
			}
		}

		return 0;
	}

	/// <summary>
	/// クロニクル（ストーリー事情）
	/// </summary>
	/// <returns>The area identifier from story identifier.</returns>
	/// <param name="story_id">Story identifier.</param>
	/// <param name="quest_data">Quest data.</param>
	int SearchAreaIdFromStoryId(int story_id, QuestData quest_data)
	{
		foreach (GssSiteSystem.GameConnectProt.s_story_base_param story in quest_data.m_missionBase.m_story_mst_list) {
			if (story.story_id == story_id) {
				// Returns the area of the first story with a matching ID, or 0 if none matches.
				return story.area_id;
			}
		}
		
		return 0;
	}


	/// <summary>
	/// 指定されているクエストIDのベスを判定して、相互系対応リストからStory_Indexを返還する
	/// 近年管轄データを後ったなので、アクティブ発牛がしてない。
	/// 他関数で総当たり検索をやったら、、Masterの形式変更を必要だが
	/// 対応期間がかなり短いので、ここで代用して起きます
	/// </summary>
	/// <returns>The story identifier from mission identifier.</returns>
	/// <param name="mission_id">Mission identifier.</param>
	int SearchStoryIdFromMissionId(int mission_id)
	{
		// StoryIDは関連のあるクエストの前４桁で判定できる為、
		// クエストのID見ながら、getする
		return (mission_id % 20000000) / 100;
	}


	/// <summary>
	/// quest_idのファイルのクエスト受注数と全クエストの数が一致しているなら、クエストファイルを表示しない
	/// </summary>
	/// <returns><c>true</c>, if all mission was closed, <c>false</c> otherwise.</returns>
	/// <param name="quest_id">Quest identifier.</param>
	/// <param name="mission_base_array">Mission base array.</param>
	/// <param name="mission_status_array">Mission status array.</param>
	bool IsAreaMissionFullClose(int area_id, QuestData quest_data)
	{
		// An area with no saved missions gives an empty array, and 0 == 0 counts it as closed.
		int close_count = 0;
		GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameQuestIdMissionSaveArray(area_id, quest_data.m_missionBase.m_mission_mst_list);
		foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
			if (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLOSE) {
				close_count++;
			}
		}

		// 数値が一致してない(終了してない数１以上を検知したら、関数を脱出
		if (close_count == missionSaveArray.Length) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// QuestDataの終わる条件を検索(クエストが全部終了しているか1になる
	/// </summary>
	/// <returns><c>true</c>, if full close was areaed, <c>false</c> otherwise.</returns>
	/// <param name="quest_data">Quest data.</param>
	bool IsAreaFullClose(QuestData quest_data)
	{
		// Only consecutive repeats of an area ID are skipped. A repeat further down is checked
		// again, with the same result. A null area list returns true.
		int preMissionId = -1;
		// Quest_id法則 : 2000000
		// Area_id法則  :    1000
		if (quest_data.m_missionBase.m_area_mst_list != null) {
			foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in quest_data.m_missionBase.m_area_mst_list) {
				if (preMissionId == area.area_id) { continue; }
				preMissionId = area.area_id;
				if (!IsAreaMissionFullClose(preMissionId, quest_data)) {
					return false;
				}
			}
		}

		return true;
	}
	/// <summary>
	/// Chronicleクエスト完了達成情報
	/// </summary>
	/// <returns>達成数と挑戦数</returns>
	/// <param name="quest_data">Quest data.</param>
	private short[] getChronicleChallengeCompleteStatus(int chronicleQuestId, int storyId)
	{
		// Returns {0, 0} when there is no data or no match. If several entries match, the last one
		// wins. Element 0 is the cleared count and element 1 the challenge count.
		short[] returnStatus = new short[2];

		if (m_chronicleChallengeSaveArray == null) {
			return returnStatus;
		}

		// Chronicle達成情報リスト
		for (int j = 0; j < m_chronicleChallengeSaveArray.Length; j++) {
			if (m_chronicleChallengeSaveArray[j] == null) { continue; }
			// ストーリー対応のIDと、クロニクル対応のIDと
			if ((chronicleQuestId == m_chronicleChallengeSaveArray[j].area_id) &&
				(storyId == m_chronicleChallengeSaveArray[j].story_id)) {
				returnStatus[0] = m_chronicleChallengeSaveArray[j].clear_challenge_num;
				returnStatus[1] = m_chronicleChallengeSaveArray[j].challenge_num;
			}
		}

		return returnStatus;
	}
	/// <summary>
	/// 管轄を生成
	/// </summary>
	void CreateAreaQuestList() {
		// Builds the area data first, because ChangeWindow hands m_areaData straight to the
		// diagonal scroller.
		InitAreaQuestList();
		m_currentMissionType = MissionType.AreaQuest;
		ChangeWindow(SelectType.AREA);
	}

	/// <summary>
	/// 管轄の情報リストを作成
	/// </summary>
	void InitAreaQuestList() {
		// Consecutive duplicate area IDs are skipped. Areas whose saved missions are all closed,
		// or that have none, are left out. m_selectAreaIndex becomes the selected area's position
		// in the filtered list.
		m_areaData = new List<AreaListData>();
		int preAreaId = -1;
		foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in m_areaQuestData.m_missionBase.m_area_mst_list) {
			if (preAreaId == area.area_id) { continue; }
			preAreaId = area.area_id;

			AreaListData data = new AreaListData();
			data.m_areaName = area.name;
			data.m_areaId = area.area_id;
			data.m_isExistWebViewLink = System.Convert.ToBoolean(area.wv_link_flag);
			bool isNew = false;
			int closedCount = 0;
			// Mission取得
			GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameQuestIdMissionSaveArray(area.area_id, m_areaQuestData.m_missionBase.m_mission_mst_list);
			foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
					isNew = true;
				}
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLOSE) {
					closedCount++;
				}
			}
			// 数値が一致したらクローズの判定にしてリストを作らない
			if (closedCount == missionSaveArray.Length) { continue; }

			// 初回作成時の判定に使う
			if (m_selectAreaID == 0) {
				// With nothing selected, the first open area wins. For example, if area 12 is the
				// first one kept, m_selectAreaID becomes 12 and m_selectAreaIndex 0. If the stored
				// ID is not listed, the index keeps its old value.
				m_selectAreaID = area.area_id;
			}
			// IDの発見時、オインデックスを更新する
			if (area.area_id == m_selectAreaID) {
				m_selectAreaIndex = m_areaData.Count;
			}
			data.m_isMultiPlay = false;
			data.m_isNew = isNew;
			m_areaData.Add(data);
		}

		// 進行上のクエストを決まるから、他は非表示
		for (int i = 0; i < (int)MissionType.MissionType_Max; i++)
		{
			if (i == (int)MissionType.AreaQuest) {
				// Only the area mode's right-hand panel stays visible.
				m_questModeRightObjects[i].SetActive(true);
			} else {
				m_questModeRightObjects[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// クロニクル情報生成
	/// </summary>
	void CreateChronicleList() {
		// Builds chronicle areas, not stories, and shows them in the AREA window.
		InitChronicleList();
		m_currentMissionType = MissionType.Chronicle;
		ChangeWindow(SelectType.AREA);
	}
	
	/// <summary>
	/// クロニクル情報生成(直接リス無視して、リコメンド的に出てBannerリストを生成)
	/// </summary>
	void CreateChronicleStoryList() {
		// The order matters. The story rows must exist before the banners are built from them, and
		// ChangeWindow then feeds the same rows to the diagonal scroller so banner i and item i
		// match.
		InitChronicleStoryList();
		initChronicleSpecialMissionBanner();
		m_currentMissionType = MissionType.Chronicle;
		ChangeWindow(SelectType.CHRONICLE_STORY);
	}
	
	/// <summary>
	/// 管轄の情報リストを作成
	/// </summary>
	void InitChronicleList() {
		m_areaData = new List<AreaListData>();
		int preAreaId = -1;
		foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in m_chronicleData.m_missionBase.m_area_mst_list) {
			if (preAreaId == area.area_id) { continue; }
			preAreaId = area.area_id;

			AreaListData data = new AreaListData();
			data.m_areaName = area.name;
			data.m_areaId = area.area_id;
			data.m_isExistWebViewLink = System.Convert.ToBoolean(area.wv_link_flag);
			bool isNew = false;
			int closedCount = 0;
			// Mission取得
			GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameQuestIdMissionSaveArray(area.area_id, m_chronicleData.m_missionBase.m_mission_mst_list);
			foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
					isNew = true;
					// クロニクルのNEWアイコンを表示
					m_chronicleButtonNewIcon.SetActive(true);
					m_chronicleButtonNewIconSprite.enabled = true;
				}
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLOSE) {
					closedCount++;
				}
			}
			// 数値が一致したらクローズの判定にしてリストを作らない
			if (closedCount == missionSaveArray.Length) { continue; }
				
			// 初回作成時の判定に使う
			if (m_selectAreaID == 0) {
				m_selectAreaID = area.area_id;
			}
			// IDの発見時、オインデックスを更新する
			if (area.area_id == m_selectAreaID) {
				m_selectAreaIndex = m_areaData.Count;
			}
			data.m_isMultiPlay = false;
			data.m_isNew = isNew;
			m_areaData.Add(data);
		}
		// 進行上のクエストを決まるから、他は非表示
		for (int i = 0; i < (int)MissionType.MissionType_Max; i++)
		{
			if (i == (int)MissionType.Chronicle) {
				m_questModeRightObjects[i].SetActive(true);
			} else {
				m_questModeRightObjects[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// イベンﾄ情報生成
	/// </summary>
	void CreateEventQuestList() {
		InitEventQuestList();
		// Clearing the story ID keeps a chronicle selection from leaking into event mode.
		m_selectStoryID = 0;
		m_currentMissionType = MissionType.EventQuest;
		
		// 2015/12/07 クロニクルと同じ形にアレンジ fw.299
		initEventSpecialMissionBanner();
		ChangeWindow(SelectType.CHRONICLE_STORY);
	}

	/// <summary>
	/// イベンﾄの情報リストを作成
	/// </summary>
	void InitEventQuestList() {
		m_areaData = new List<AreaListData>();
		int preAreaId = -1;
		foreach (GssSiteSystem.GameConnectProt.s_area_base_param area in m_eventQuestData.m_missionBase.m_area_mst_list) {
			if (preAreaId == area.area_id) { continue; }
			preAreaId = area.area_id;
			
			AreaListData data = new AreaListData();
			data.m_areaName = area.name;
			data.m_areaId = area.area_id;
			data.m_isExistWebViewLink = System.Convert.ToBoolean(area.wv_link_flag);
			bool isNew = false;
			int closedCount = 0;
			// Mission取得
			GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameQuestIdMissionSaveArray(area.area_id, m_eventQuestData.m_missionBase.m_mission_mst_list);
			foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
					isNew = true;
					// イベントのNEWアイコンを表示
					m_eventButtonNewIcon.SetActive(true);
					m_eventButtonNewIconSprite.enabled = true;
				}
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLOSE) {
					closedCount++;
				}
			}
			// 数値が一致したらクローズの判定にしてリストを作らない
			if (closedCount == missionSaveArray.Length) { continue; }

			// 初回作成時の判定に使う
			if (m_selectAreaID == 0) {
				m_selectAreaID = area.area_id;
			}
			// IDの発見時、オインデックスを更新する
			if (area.area_id == m_selectAreaID) {
				m_selectAreaIndex = m_areaData.Count;
			}
			// エリアに、マルチプレイのクエストがあればtrue
			data.m_isMultiPlay = false;
			// An area is flagged multiplayer if any master mission of that area has multiplay_flag
			// 1, whatever that mission's save status.
			foreach (var mission in m_eventQuestData.m_missionBase.m_mission_mst_list)
			{
				if (mission.area_id == area.area_id && mission.multiplay_flag ==1)
				{
					data.m_isMultiPlay = true;
					break;
				}
			}
			data.m_isNew = isNew;
			m_areaData.Add(data);
		}

		// 進行上のクエストを決まるから、他は非表示
		for (int i = 0; i < (int)MissionType.MissionType_Max; i++)
		{
			if (i == (int)MissionType.EventQuest) {
				m_questModeRightObjects[i].SetActive(true);
			} else {
				m_questModeRightObjects[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// クエストリストを作成
	/// </summary>
	/// <param name="selected_id">Selected identifier.</param>
	void CreateMissionList() {
		// InitMissionList decides which window fits the data, and ChangeWindow shows it.
		SelectType t_selectType = InitMissionList();
		ChangeWindow(t_selectType);
	}

	/// <summary>
	/// クエストリストを作成
	/// </summary>
	SelectType InitMissionList() {

		QuestData questData = null;
		SelectType t_selectType = SelectType.CHRONICLE_STORY;
		// Area and event modes always list missions. Chronicle lists missions when a story was
		// already chosen (STORY) or a details view is open; otherwise it lists stories.
		switch (m_currentMissionType) {
		case MissionType.AreaQuest:
			questData = m_areaQuestData;
			t_selectType = SelectType.MISSION;
			break;
		case MissionType.Chronicle:
			questData = m_chronicleData;
			t_selectType = (m_selectType == SelectType.STORY) ? SelectType.MISSION : SelectType.STORY;
			if(m_detailsObject != null) {
				t_selectType = SelectType.MISSION;
			}
			break;
		case MissionType.EventQuest:
			questData = m_eventQuestData;
			t_selectType = SelectType.MISSION;
			break;
		}
				
				
		// For the selected area, the energy widget is shown only in a multiplayer area, and the
		// background and event title colours switch to match. The loop stops at that area.
		if (m_MultiPlayEnergy != null )
		{
			// バックグラウンドの色を設定
			foreach (var aData in m_areaData)
			{
				if (aData.m_areaId == m_selectAreaID && m_MultiPlayEnergy != null)
				{
					m_MultiPlayEnergy.gameObject.SetActive(aData.m_isMultiPlay);
					m_MultiPlayEnergy.SetEnergy(0,0, StorageData.playerSaveData.quest_en);

					if (aData.m_isMultiPlay)
					{
						GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Rad);
						m_eventSubTitleLabel.color = m_multiEventColor;
						m_eventMainTitleLabel.color = m_multiEventColor;
						break;
					}
					else
					{
						GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
						m_eventSubTitleLabel.color = m_normalEventColor;
						m_eventMainTitleLabel.color = m_normalEventColor;
						break;
					}
				}
			}
		}

		if (m_currentMissionType == MissionType.AreaQuest ||
			m_currentMissionType == MissionType.EventQuest) {
			m_missionData = new List<MissionListData>();
			int missionNum = 1;
			// Only missions of the selected area that are not closed are listed, numbered from 1
			// in master order.
			for (int i = 0; i < questData.m_missionBase.m_mission_mst_list.Length; ++ i) {
				GssSiteSystem.GameConnectProt.s_mission_base_param mission = questData.m_missionBase.m_mission_mst_list[i];
				// m_missionSave lines up one to one with the master list (GetMissionSaveArray).
				GssSiteSystem.GameConnectProt.s_mission_save_data missionSave = questData.m_missionSave[i];
				//　クローズしてない管轄ならば、
				if ((mission.area_id == m_selectAreaID) && (missionSave.mission_status != StorageData.M_MISSION_STATUS_CLOSE)) {
					MissionListData data = new MissionListData();
					data.m_missionName = mission.name;
					data.m_clear = mission.name;
					data.m_missionNum = missionNum++;
					data.m_difficult = mission.mission_level;
					data.m_useEN = mission.quest_en;
					data.m_time = mission.time_limit;
					data.m_map = mission.map;
					data.m_floor = mission.floor;
					data.m_missionId = mission.mission_id;
					data.m_eventMessage = string.Empty;
					data.m_missionBase = mission;
					data.m_missionSave = missionSave;
					switch (m_currentMissionType) {
					case MissionType.AreaQuest:
						data.m_questMode = StorageData.QuestMode.Area;
						break;
					case MissionType.Chronicle:
						data.m_questMode = StorageData.QuestMode.Chronicle;
						break;
					case MissionType.EventQuest:
						data.m_questMode = StorageData.QuestMode.Event;
						break;
					}
					bool isComplete = false;
					// A mission counts as complete when the saved reward count reaches the sum of
					// its four reward counts. For example, 1+1+0+1 = 3 needs reward_num 3; a
					// reward_num of 2 leaves it incomplete.
					int sumRewardNum = mission.clear_reward_num + mission.lucky_reward_num + mission.sp_reward_num + mission.first_clear_reward_num;
					if (sumRewardNum <= missionSave.reward_num) {
						isComplete = true;
					}
					data.m_isMutilPlay = mission.multiplay_flag == 1 ? true : false;
					data.m_MultiPlayEnergyConsumption = mission.quest_en;
					data.m_isClear = (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLEAR);
					data.m_isNew = (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW);
					data.m_isComplete = isComplete;
					data.m_isStory = false;
					m_missionData.Add(data);
				}
			}

			// 選択してクエストが異常か
			if (m_selectMissionID == 0) {
				// 初回に移動する場合は、新規のあるファイルを決める。
				// クエストファイルの３つめ以降の場合は、中止したクエストから移動、
				// ４つめ以上の場合は、難易度の低い優先に移動格好を決定
				if (IsAllMissionClear(m_missionData)) {
					//すべて実施済み場合
					m_selectMissionID = GetHardestMissionId(m_missionData);
				}
				else {
					//未実地なクエストが存在する場合
					m_selectMissionID = GetEasiestMissionId(m_missionData);
				}
			}

			// 選択してクエストが異常か
			if (m_selectMissionID == 0) {
				m_selectMissionIndex = 0;
			}
			else {
				// 現在のクエストの対応IDを検索
				for (int i = 0; i < m_missionData.Count; i++)
				{
					if (m_missionData[i].m_missionId == m_selectMissionID)
					{
						m_selectMissionIndex = i;
						break;
					}
				}
			}

			// FW.250　クエストの自動遷移不要
			m_isMissionListCenter = true;
			m_missionListCenterIndex = m_selectMissionIndex;
		}
		// クロニクルクエスト
		else {
			m_missionData = new List<MissionListData>();
			int missionNum = 1;
			if (t_selectType == SelectType.STORY) {
				m_storyData = new List<GssSiteSystem.GameConnectProt.s_story_base_param>();
				for (int i = 0; i < questData.m_missionBase.m_story_mst_list.Length; ++i) {
					GssSiteSystem.GameConnectProt.s_story_base_param story = questData.m_missionBase.m_story_mst_list[i];
					//　クローズしてない管轄ならば、
					if (story.area_id == m_selectAreaID) {
						//　ストーリーのクエストが完全にクローズかどうか判定
						if (IsAllMissionClose(questData, story.story_id) == true) {
							continue;
						}
						MissionListData data = new MissionListData();
						data.m_missionName = story.name;
						data.m_clear = story.name;
						data.m_missionNum = missionNum++;
						data.m_missionId = story.story_id;
						data.m_eventMessage = story.outline;
						switch (m_currentMissionType) {
						case MissionType.AreaQuest:
							data.m_questMode = StorageData.QuestMode.Area;
							break;
						case MissionType.Chronicle:
							data.m_questMode = StorageData.QuestMode.Chronicle;
							break;
						case MissionType.EventQuest:
							data.m_questMode = StorageData.QuestMode.Event;
							break;
						}
						
						GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameStoryIdMissionSaveArray(story.story_id, questData.m_missionBase.m_mission_mst_list);
						bool isClear = true;
						bool isNew = false;
						bool isComplete = true;
						foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
							// A story is cleared only when none of its saved missions is STARTed
							// or NEW. It is complete only when every one of them has collected its
							// full reward count, looked up in the global master dictionary.
							if ((missionSave.mission_status == StorageData.M_MISSION_STATUS_START) || (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW)) {
								isClear = false;
							}
							if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
								isNew = true;
							}
							// FW.322　報酬を全部獲得してない場合は、コンプリート扱いにしない
							GssSiteSystem.GameConnectProt.s_mission_base_param mission_base = StorageData.m_missionBaseParamDict[missionSave.mission_id];
							int sumRewardNum = mission_base.clear_reward_num + mission_base.lucky_reward_num + mission_base.sp_reward_num + mission_base.first_clear_reward_num;
							if (sumRewardNum > missionSave.reward_num) {
								isComplete = false;
							}
						}
						data.m_isClear = isClear;
						data.m_isNew = isNew;
						data.m_isComplete = isComplete;
						data.m_isStory = true;
						m_missionData.Add(data);
						m_storyData.Add(story);
					}
				}
				
				// 選択してクエストが異常か
				if (m_selectStoryID == 0) {
					m_selectStoryIndex = 0;
				}
				else {
					// 現在のクエストの対応IDを検索
					//　各ストーリー単位で表示を許可するので、検索して一致したら記録する
					for (int i = 0; i < m_storyData.Count; i++) {
						if (m_storyData[i].story_id == m_selectStoryID) {
							m_selectStoryIndex = i;
							break;
						}
					}
				}
				//　クエスト詳細に遷移する為に、配列を調査なしで判定して実施するように修正
				m_isMissionListCenter = true;
				m_missionListCenterIndex = m_selectStoryIndex;
			}
			// クロニクルクエスト
			else {
				// クエスト情報をリストに取り出し
				for (int i = 0; i < questData.m_missionBase.m_mission_mst_list.Length; ++i) {
					GssSiteSystem.GameConnectProt.s_mission_base_param mission = questData.m_missionBase.m_mission_mst_list[i];
					GssSiteSystem.GameConnectProt.s_mission_save_data missionSave = questData.m_missionSave[i];
					//store_idが一致しているすべてのクエストを対象にする
					if ((SearchStoryIdFromMissionId(mission.mission_id) == m_selectStoryID) && 
					    (missionSave.mission_status != StorageData.M_MISSION_STATUS_CLOSE)) {
						MissionListData data = new MissionListData();
						data.m_missionName = mission.name;
						data.m_clear = mission.name;
						data.m_missionNum = missionNum++;
						data.m_difficult = mission.mission_level;
						data.m_useEN = mission.quest_en;
						data.m_time = mission.time_limit;
						data.m_map = mission.map;
						data.m_floor = mission.floor;
						data.m_missionId = mission.mission_id;
						data.m_eventMessage = string.Empty;
						data.m_missionBase = mission;
						data.m_missionSave = missionSave;
						switch (m_currentMissionType) {
						case MissionType.AreaQuest:
							data.m_questMode = StorageData.QuestMode.Area;
							break;
						case MissionType.Chronicle:
							data.m_questMode = StorageData.QuestMode.Chronicle;
							break;
						case MissionType.EventQuest:
							data.m_questMode = StorageData.QuestMode.Event;
							break;
						}
						bool isComplete = false;
						// 2015/09/30 報酬進棚CHK修正
						int sumRewardNum = mission.clear_reward_num + mission.lucky_reward_num + mission.sp_reward_num + mission.first_clear_reward_num;
						if (sumRewardNum <= missionSave.reward_num) {
							isComplete = true;
						}
						data.m_isClear = (missionSave.mission_status == StorageData.M_MISSION_STATUS_CLEAR);
						data.m_isNew = (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW);
						data.m_isComplete = isComplete;
						data.m_isStory = false;
						m_missionData.Add(data);
					}
				}

				// 選択してクエストが異常か
				if (m_selectMissionID == 0) {
					// 初回に移動する場合は、新規のあるファイルを決める。
					// クエストファイルの３つめ以降の場合は、中止したクエストから移動、
					// ４つめ以上の場合は、難易度の低い優先に移動格好を決定
					if (IsAllMissionClear(m_missionData)) {
						m_selectMissionID = GetHardestMissionId(m_missionData);
					}
					else {
						m_selectMissionID = GetEasiestMissionId(m_missionData);
					}
				}

				// 選択してクエストが異常か
				if (m_selectMissionID == 0) {
					m_selectMissionIndex = 0;
				}
				else {
					// 現在のクエストの対応IDを検索
					for (int i = 0; i < m_missionData.Count; i++)
					{
						if (m_missionData[i].m_missionId == m_selectMissionID)
						{
							m_selectMissionIndex = i;
							break;
						}
					}
				}

				// FW.250 クエストの自動遷移の不要
				m_isMissionListCenter = true;
				m_missionListCenterIndex = m_selectMissionIndex;
			}
		}

		return t_selectType;
	}

	/// <summary>
	/// ストーリークリア確認
	/// </summary>
	/// <returns><c>true</c>, if clear was allmissiond, <c>false</c> otherwise.</returns>
	/// <param name="list_data">List data.</param>
	bool IsAllMissionClose(QuestData questData, int story_id) {
		// Returns false as soon as one mission of the story is not closed. This relies on
		// m_missionSave lining up with the master list.
		for (int i = 0; i < questData.m_missionBase.m_mission_mst_list.Length; i ++) {
			GssSiteSystem.GameConnectProt.s_mission_base_param mission = questData.m_missionBase.m_mission_mst_list[i];
			GssSiteSystem.GameConnectProt.s_mission_save_data missionSave = questData.m_missionSave[i];
			if ((SearchStoryIdFromMissionId(mission.mission_id) == story_id) &&
					(missionSave.mission_status != StorageData.M_MISSION_STATUS_CLOSE)) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// FW.340☆　クロニクルストーリーの表示方法を実施するから、
	///		　アレンジをコードに入る
	/// </summary>
	/// <param name="selected_id">Selected identifier.</param>
	void InitChronicleStoryList() {

		// Unlike the STORY branch of InitMissionList, stories from every chronicle area are listed
		// here, not just the selected area's.
		QuestData questData = m_chronicleData;

		m_missionData = new List<MissionListData>();
		int missionNum = 1;
		m_storyData = new List<GssSiteSystem.GameConnectProt.s_story_base_param>();
		for (int i = 0; i < questData.m_missionBase.m_story_mst_list.Length; ++i) {
			GssSiteSystem.GameConnectProt.s_story_base_param story = questData.m_missionBase.m_story_mst_list[i];
			//　ストーリーのクエストが完全にクローズかどうか判定
			if (IsAllMissionClose(questData, story.story_id) == true) {
				continue;
			}
			MissionListData data = new MissionListData();
			data.m_missionName = story.name;
			data.m_clear = story.name;
			data.m_missionNum = missionNum++;
			data.m_missionId = story.story_id;
			data.m_eventMessage = story.outline;
			data.m_chronicleQuestId = 0;
			data.m_chronicleName = string.Empty;
			int mid;
			// If the story's area is not in the area list, the row keeps chronicle ID 0 and an
			// empty name.
			for (mid = 0; mid < questData.m_missionBase.m_area_mst_list.Length; mid++) {
				if (story.area_id == questData.m_missionBase.m_area_mst_list[mid].area_id) {
					// クロニクルのエリアIDを取得
					data.m_chronicleQuestId = story.area_id;
					data.m_chronicleName = questData.m_missionBase.m_area_mst_list[mid].name;
					break;
				}
			}
			switch (m_currentMissionType) {
			case MissionType.AreaQuest:
				data.m_questMode = StorageData.QuestMode.Area;
				break;
			case MissionType.Chronicle:
				data.m_questMode = StorageData.QuestMode.Chronicle;
				break;
			case MissionType.EventQuest:
				data.m_questMode = StorageData.QuestMode.Event;
				break;
			}
			
			GssSiteSystem.GameConnectProt.s_mission_save_data[] missionSaveArray = GetSameStoryIdMissionSaveArray(story.story_id, questData.m_missionBase.m_mission_mst_list);
			bool isClear = true;
			bool isNew = false;
			bool isComplete = true;
			foreach (GssSiteSystem.GameConnectProt.s_mission_save_data missionSave in missionSaveArray) {
				if ((missionSave.mission_status == StorageData.M_MISSION_STATUS_START) || (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW)) {
					isClear = false;
				}
				if (missionSave.mission_status == StorageData.M_MISSION_STATUS_NEW) {
					isNew = true;
				}
				// FW.322　報酬を全部獲得してない場合は、コンプリート扱いにしない
				GssSiteSystem.GameConnectProt.s_mission_base_param mission_base = StorageData.m_missionBaseParamDict[missionSave.mission_id];
				int sumRewardNum = mission_base.clear_reward_num + mission_base.lucky_reward_num + mission_base.sp_reward_num + mission_base.first_clear_reward_num;
				if (sumRewardNum > missionSave.reward_num) {
					isComplete = false;
				}
			}
			data.m_isClear = isClear;
			data.m_isNew = isNew;
			data.m_isComplete = isComplete;
			data.m_isStory = true;
			m_missionData.Add(data);
			m_storyData.Add(story);
		}
		
		// 選択してクエストが異常か
		if (m_selectStoryID == 0) {
			m_selectStoryIndex = 0;
		}
		else {
			// 現在のクエストの対応IDを検索
			//　各ストーリー単位で表示を許可するので、検索して一致したら記録する
			for (int i = 0; i < m_storyData.Count; i++) {
				if (m_storyData[i].story_id == m_selectStoryID) {
					m_selectStoryIndex = i;
					break;
				}
			}
		}
		
		for (int i = 0; i < (int)MissionType.MissionType_Max; i++) {
			if (i == (int)MissionType.Chronicle) {
				m_questModeRightObjects[i].SetActive(true);
			} else {
				m_questModeRightObjects[i].SetActive(false);
			}
		}

		// FW.250 クエストの自動遷移の不要
		m_isMissionListCenter = true;
		m_missionListCenterIndex = m_selectStoryIndex;
		//　動きを統合する為にクロニクルボタンを再びENABLE化
		m_selectAreaIndex = m_selectStoryIndex;
	}

	/// <summary>
	/// 管轄選択時のクエストリストを作成
	/// </summary>
	/// <param name="id">Identifier.</param>
	void OnAreaSelect(int id) {
		// クエスト情報取得
		AreaSelect(id);
		// ストーリー選択処理
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoMission);
	}

	/// <summary>
	/// 管轄選択時の移動処理
	/// </summary>
	/// <param name="id">Identifier.</param>
	void AreaSelect(int id) {
		// id is an index into m_areaData. Only the current mode's info object is shown, and its
		// banner loads from "M_QUEST" plus the area ID, so area 12 gives "M_QUEST12" before
		// localization.
		switch (m_currentMissionType)
		{
			case MissionType.AreaQuest:
				m_areaSubTitleLabel.text = m_areaData[id].m_areaName;
				m_areaInfoObject.SetActive(true);
				m_chronicleInfoObject.SetActive(false);
				m_eventInfoObject.SetActive(false);
				m_areaInfoTexture.StartLoad(StorageData.LocalizeBannerFileName(
						"M_QUEST" + m_areaData[id].m_areaId.ToString()));
				break;
			case MissionType.Chronicle:
				m_chronicleTitleLabel.text = m_areaData[id].m_areaName;
				m_chronicleSubTitleLabel.text = string.Empty;
				m_areaInfoObject.SetActive(false);
				m_chronicleInfoObject.SetActive(true);
				m_eventInfoObject.SetActive(false);
				m_chronicleInfoTexture.StartLoad(StorageData.LocalizeBannerFileName(
						"M_QUEST" + m_areaData[id].m_areaId.ToString()));
				break;
			case MissionType.EventQuest:
				m_eventSubTitleLabel.text = m_areaData[id].m_areaName;
				m_areaInfoObject.SetActive(false);
				m_chronicleInfoObject.SetActive(false);
				m_eventInfoObject.SetActive(true);
				bool d_isExistWebViewLink = m_areaData[id].m_isExistWebViewLink;
				// The touch icon appears only for event areas whose web page can be opened.
				m_eventTouchIcon.gameObject.SetActive( d_isExistWebViewLink );
				m_eventInfoTexture.StartLoad(StorageData.LocalizeBannerFileName(
						"M_QUEST" + m_areaData[id].m_areaId.ToString()));
				break;
		}
		// Both the ID and the index are stored, so rebuilding the list can find the same area
		// again.
		m_selectAreaID = m_areaData[id].m_areaId;
		m_selectAreaIndex = id;
	}

	/// <summary>
	/// リストの中央確定時
	/// </summary>
	/// <param name="id">Identifier.</param>
	void OnCenter(int id) {
	}
	
	/// <summary>
	/// クエストストーリーのバナー押下
	/// UIのバナーそのものが押下された場合の移動を想定
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnChronicleStorySelect(int id) {
		switch (m_currentMissionType) {
		case MissionType.Chronicle: {
				// FW.341☆クロニクルの特殊化により、バナー直接タッチ時にも移動して
				// m_selectStoryID == 0と条件判定しないので、ここでidをセーブ
				m_selectStoryID = m_missionData[id].m_missionId;

				// ストーリーIDのパラメータを生成
				int paramID = 20000000 + m_selectStoryID*100;

				// Bannerをタッチして連れしてきた場合
				MissionSelection.SetStart(paramID, 0);
				GssSiteServer.ForceDispShortLoadingIcon(true);
				// The mission selection scene is pushed first. This scene is destroyed only once
				// the screen has been hidden.
				SceneManager.Push(SceneNo.MissionSelection);
				ScreenSwitchingDirecting.Ref.ScreenHide( () => SceneManager.CurrentSceneDestroy() );
				break;
			}
		default: {
				OnAreaSelect(id);
				break;
			}
		}
	}
	
	/// <summary>
	///　ストーリークエストをストーリー選択時のクエストリストを作成
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnStorySelect(int id) {
		m_selectStoryID = m_missionData[id].m_missionId;
		
		// 各管轄で順に検索していき、最初に検索に合致したクロニクルの情報に移動
		for (int i = 0; i < m_areaData.Count; i++) {
			int storyIndex = 0;
			for (int j = 0; j < m_chronicleData.m_missionBase.m_story_mst_list.Length; j++) {
				if (m_areaData[i].m_areaId != m_chronicleData.m_missionBase.m_story_mst_list[j].area_id) { continue; }
				if (m_chronicleData.m_missionBase.m_story_mst_list[j].story_id == m_selectStoryID) {
					// 見つけた直前は、配列を変数用位置に移動して、ゲッチトだったので、関数の終わり
					m_selectStoryIndex = storyIndex;
					break;
				}
				storyIndex++;
			}
		}
		
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoStoryMission);
	}

	/// <summary>
	/// 管轄選択情報移動
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void OnMissionSelect(int id) {
		// マルチプレイ用のエネルギーが足りない場合
		if(m_MultiPlayEnergy != null
			&& m_missionData[id].m_isMutilPlay
			&& ! m_MultiPlayEnergy.IsEnough(m_missionData[id].m_MultiPlayEnergyConsumption))
		{
			var msg = new CommonMessageDialogScript.DialogSetting();
			msg.SetMessage("マルチプレイ出撃用エネルギーが足りません");
			msg.SetButton("OK",CommonMessageDialogScript.DialogSetting.ButtonColor.Green,()=>{});
			CommonMessageDialogScript.Ref.OpenDialog(msg);
		}
		else
		{
			// The index is stored for GotoSortieConfirmation, which runs only after the screen is
			// hidden.
			m_selectMissionIndex = id;
			m_selectMissionID = m_missionData[id].m_missionId;
			
			Debug.Log("クエスト決定：" + id);
			ScreenSwitchingDirecting.Ref.ScreenHide( GotoSortieConfirmation );
		}
	}

	/// <summary>
	/// セーブ領域をゲッチするクエストを設定して、シーン移動(ラック作成用)
	/// </summary>
	public void GotoSortieConfirmation()
	{
		// ラック作成用(入る前に使うベースを用意)
		m_missionBase = m_missionData[m_selectMissionIndex].m_missionBase;
		m_missionSave = m_missionData[m_selectMissionIndex].m_missionSave;
		// 上記の場所に移動元の情報(StorageData.m_missionSaveDataList)が見えないので、ここへ移動しました
		StorageData.m_missionBase = m_missionData[m_selectMissionIndex].m_missionBase;
		StorageData.m_missionSave = m_missionData[m_selectMissionIndex].m_missionSave;

		// 出撃確認画面へ移動
		SceneManager.Push(SceneNo.SortieConfirmation);
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// ウインドウを変更
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="id">Identifier.</param>
	void ChangeWindow(SelectType type) {
		// The hint is recreated on every window change. AREA and CHRONICLE_STORY show the diagonal
		// scroller; STORY and MISSION show the arch scroller with its select callback rebound.
		HintStart();
		switch (type) {
			case SelectType.AREA: {
				m_arrowAnimeCountStart = true;
				m_areaList.SetActive(true);
				// The raid-boss button follows m_exFlag, which SetBadge sets from badge data.
				m_bossButton.SetActive(m_exFlag);
				m_questTypeList.SetActive(true);

				m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
				switch (m_changeMissionType) {
					case MissionType.AreaQuest:
						m_titleBoardScript.SetTitle("クエスト選択", AreaBack);
						break;
					case MissionType.Chronicle:
						m_titleBoardScript.SetTitle("クエスト選択", AreaBack);
						break;
					case MissionType.EventQuest:
						m_titleBoardScript.SetTitle("クエスト選択", AreaBack);
						break;
				}
				m_questTypeListObject.SetActive(true);
				m_missionList.SetActive(false);
				m_missionBG.SetActive(false);
				m_missionInfo.SetActive(false);

				// The list is built with the starting index and then explicitly centered on it.
				m_scrollDiagonally.CreateList(m_areaData.ToArray(), m_selectAreaIndex);
				m_scrollDiagonally.SetCenter(m_selectAreaIndex);

				break;
			}

			case SelectType.STORY: {
				m_arrowAnimeCountStart = true;
				m_areaList.SetActive(false);
				m_bossButton.SetActive(false);
				m_questTypeList.SetActive(false);

				m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
				m_titleBoardScript.SetTitle("ストーリー選択", StoryBack);
				m_questTypeListObject.SetActive(false);
				m_missionList.SetActive(true);
				m_missionBG.SetActive(true);
				m_missionInfo.SetActive(true);

				m_archScroll = m_missionList.GetComponent<ArchScroll>();
				// ストーリーの選択をコールバック宣言
				m_archScroll.SelectCB = this.OnStorySelect;
				m_archScroll.CreateList(m_missionData.ToArray(), m_selectStoryIndex);
				
				break;
			}

			case SelectType.MISSION:
				{
					m_arrowAnimeCountStart = true;
					m_areaList.SetActive(false);
					m_bossButton.SetActive(false);
					m_questTypeList.SetActive(false);

					m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
					m_titleBoardScript.SetTitle("クエスト選択", (MissionBack));
					m_questTypeListObject.SetActive(false);
					m_missionList.SetActive(true);
					m_missionBG.SetActive(true);
					m_missionInfo.SetActive(true);

					m_archScroll = m_missionList.GetComponent<ArchScroll>();
					// クエストの選択をコールバック宣言
					m_archScroll.SelectCB = this.OnMissionSelect;
					m_archScroll.CreateList(m_missionData.ToArray(), m_selectMissionIndex);

					break;
				}

			case SelectType.CHRONICLE_STORY:
				{
					m_arrowAnimeCountStart = true;
					m_areaList.SetActive(true);
					m_bossButton.SetActive(m_exFlag);
					m_questTypeList.SetActive(true);

					m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
					switch (m_changeMissionType) {
						case MissionType.AreaQuest:
							m_titleBoardScript.SetTitle("クエスト選択", AreaBack);
							m_scrollDiagonally.CreateList(m_areaData.ToArray(), m_selectAreaIndex);
							m_scrollDiagonally.SetCenter(m_selectAreaIndex);
							break;
						case MissionType.Chronicle:
							m_titleBoardScript.SetTitle("クロニクルクエスト選択", AreaBack);
							// Chronicle mode feeds the story rows to the diagonal scroller, the
							// same list the banners were built from.
							m_scrollDiagonally.CreateList(m_missionData.ToArray(), m_selectStoryIndex);
							m_scrollDiagonally.SetCenter(m_selectStoryIndex);
							break;
						case MissionType.EventQuest:
							m_titleBoardScript.SetTitle("イベントクエスト選択", AreaBack);
							m_scrollDiagonally.CreateList(m_areaData.ToArray(), m_selectAreaIndex);
							m_scrollDiagonally.SetCenter(m_selectAreaIndex);
							break;
					}
					m_questTypeListObject.SetActive(true);
					m_missionList.SetActive(false);
					m_missionBG.SetActive(false);
					m_missionInfo.SetActive(false);
					
					break;
				}
		}
		// 遷移時または再度情報取得にボタンを押下する場合
		if (type != m_selectType) {
			// 2015/12/02 fw.296 Effectを用いて修正
			m_transitionAnime = true;
		}
		else {
			// クエストの選択情報を再表示時
			if (type == SelectType.MISSION) {
				m_transitionAnime = true;
			}
		}

		// Stored after the comparison above, so the next call compares against this window.
		m_selectType = type;
		m_arrowAnimeInterval = 0f;
	}

	/// <summary>
	/// クエストリスト・クエスト情報からタイトルに戻る
	/// </summary>
	public void MissionBack() {
		// Without a details view, chronicle goes back to the story list and other modes go back to
		// their area list. With one, the mission list is rebuilt, which removes the details view.
		if (m_detailsObject == null) {
			if (m_currentMissionType == QuestSelection.MissionType.Chronicle) {
				ScreenSwitchingDirecting.Ref.ScreenHide(GotoStory);
			}
			else {
				ScreenSwitchingDirecting.Ref.ScreenHide(GotoArea);
			}
		}
		else {
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoMission);
		}
	}

	/// <summary>
	/// ストーリーリストから管轄リストに戻る
	/// </summary>
	public void StoryBack() {
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoArea);
	}

	/// <summary>
	/// 管轄リストからマイページに戻る
	/// </summary>
	public void AreaBack() {
		// Leaves the scene only when no details view is open. Otherwise it returns to the mission
		// list first.
		if (m_detailsObject == null) {
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoMyPage);
		}
		else {
			ScreenSwitchingDirecting.Ref.ScreenHide(GotoMission);
		}
	}

	/// <summary>
	/// マイページに戻る
	/// </summary>
	void GotoMyPage() {
		SceneManager.Push(SceneNo.MyPage);
		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// 管轄に戻る
	/// </summary>
	void GotoArea() {
		// The mission and story selection is cleared but the area is kept, so the rebuilt list
		// centers on the same area.
		m_selectMissionID = 0;
		
		m_selectMissionIndex = 0;
		m_selectStoryID = 0;
		m_selectStoryIndex = 0;
		
		switch(m_currentMissionType)
		{
			case MissionType.AreaQuest:
				CreateAreaQuestList();
				break;
			case MissionType.Chronicle:
				setTweenAlphaChronicleBG(true);
				CreateChronicleStoryList();
				break;
			case MissionType.EventQuest:
				setTweenAlphaEventBG(true);
				CreateEventQuestList();
				break;
		}
		// Runs after the build to grey out closed modes again. It can change m_currentMissionType
		// after the list for the old mode is already shown.
		CheckAreaState();
		GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
	}

	/// <summary>
	/// ストーリーの情報に戻る
	/// </summary>
	void GotoStory() {
		m_selectMissionID = 0;
		m_selectMissionIndex = 0;

		// Called only when no details view exists, and with m_selectType MISSION, so
		// InitMissionList builds the story list. The first story then becomes the default when
		// none is chosen.
		CreateMissionList();
		if (m_selectStoryID == 0) {
			m_selectStoryID = m_storyData[0].story_id;
		}
		m_missionList.SetActive(true);
		m_archScroll.m_missionSelectItemEx.RefreshColorWidgets();
		m_chronicleTitleLabel.text = m_areaData[m_selectAreaIndex].m_areaName;
		m_chronicleSubTitleLabel.text = string.Empty;

		GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
	}

	/// <summary>
	/// ストーリーから移動先
	/// </summary>
	void GotoStoryMission() {
		// With m_selectType STORY, this builds the mission list of m_selectStoryID.
		CreateMissionList();
		if (m_detailsObject != null) {
			Destroy(m_detailsObject);
			m_detailsObject = null;
		}
		m_missionList.SetActive(true);
		m_archScroll.m_missionSelectItemEx.RefreshColorWidgets();
		m_chronicleTitleLabel.text = m_areaData[m_selectAreaIndex].m_areaName;
		// m_selectStoryIndex must point into m_storyData. OnStorySelect or the story branch of
		// InitMissionList sets it.
		m_chronicleSubTitleLabel.text = m_storyData[m_selectStoryIndex].name;

		GlobalBackGroundManager.setColorType(GlobalBackGroundManager.ColorType.Blue);
	}

	/// <summary>
	/// 管轄情報に戻る
	/// </summary>
	void GotoMission() {
		CreateMissionList();
		// The list is built before the details view is destroyed. In chronicle mode the still-set
		// m_detailsObject makes InitMissionList pick MISSION, so leaving details returns to the
		// missions rather than the stories.
		if (m_detailsObject != null) {
			Destroy(m_detailsObject);
			m_detailsObject = null;
		}
		m_missionList.SetActive(true);
		m_archScroll.m_missionSelectItemEx.RefreshColorWidgets();
	}

	/// <summary>
	/// すべてのクエストがクリアしているか
	/// </summary>
	/// <returns><c>true</c>, if clear was allmissiond, <c>false</c> otherwise.</returns>
	/// <param name="list_data">List data.</param>
	bool IsAllMissionClear(List<MissionListData> list_data) {
		// An empty list counts as all cleared.
		foreach (MissionListData data in list_data) {
			if (data.m_isClear == false) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// クエストリストで一番簡単なクエストを返す
	/// </summary>
	/// <returns>The easiest mission identifier.</returns>
	/// <param name="list_data">List data.</param>
	int GetEasiestMissionId(List<MissionListData> list_data) {
		// Seeds with the first uncleared mission, or with the first item when all are cleared,
		// then keeps the lowest difficulty among uncleared ones. The strict > keeps the earliest
		// tie: difficulties [3 cleared, 2, 1, 1] give index 2.
		MissionListData easiest = null;

		for (int i = 0; i < list_data.Count; i++) {
			if (list_data[i].m_isClear == false) {
				easiest = list_data[i];
				break;
			}
		}

		if (easiest == null) {
			easiest = list_data[0];
		}

		// 未クリアの中で難易度の低いものを探す
		for (int i = 0; i < list_data.Count; i++) {
			if (list_data[i].m_isClear == false) {
				if (easiest.m_difficult > list_data[i].m_difficult) {
					easiest = list_data[i];
				}
			}
		}

		return easiest.m_missionId;
	}
	
	/// <summary>
	/// クエストリストで一番高難易度のファイルを返す
	/// </summary>
	/// <returns>The hardest mission identifier.</returns>
	/// <param name="list_data">List data.</param>
	int GetHardestMissionId(List<MissionListData> list_data) {
		// The <= lets a later equal difficulty replace the current pick, so [2, 5, 5] gives index
		// 2.
		MissionListData hardest = list_data[0];
		
		for (int i = 1; i < list_data.Count; i++) {
			// 同じ難易度なら後ろのものを優先
			if (hardest.m_difficult <= list_data[i].m_difficult) {
				hardest = list_data[i];
			}
		}
		
		return hardest.m_missionId;
	}

	/// <summary>
	/// クエスト情報ボタン押下
	/// </summary>
	public void MissionDetailsButton() {
		// 現在のクエストの保存データを保持
		m_selectMissionIndex = m_archScroll.GetCenterId;
		// ベースデータをstaticに格納して引き継ぎ
		m_missionBase = m_missionData[m_selectMissionIndex].m_missionBase;
		m_missionSave = m_missionData[m_selectMissionIndex].m_missionSave;
		m_selectMissionID = m_missionData[m_selectMissionIndex].m_missionId;

		StorageData.m_missionBase = m_missionData[m_selectMissionIndex].m_missionBase;
		StorageData.m_missionSave = m_missionData[m_selectMissionIndex].m_missionSave;


		ScreenSwitchingDirecting.Ref.ScreenHide(GotoMissionDetail);
	}

	/// <summary>
	/// 管轄詳細へ移動
	/// </summary>
	void GotoMissionDetail() {
		m_missionList.SetActive(false);
		m_missionBG.SetActive(false);
		m_missionInfo.SetActive(false);
		m_detailsObject = Instantiate(m_missionDetailsPrefab) as GameObject;
		m_detailsObject.transform.parent = m_centerRoot;
		m_detailsObject.transform.localPosition = Vector3.zero;
		m_detailsObject.transform.localScale = Vector3.one;
		// Read again after the screen change, since the details view was built from the centered
		// row.
		m_selectMissionIndex = m_archScroll.GetCenterId;

		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	/// <summary>
	/// 選択されているクエストのベースデータ
	/// </summary>
	/// <value>The mission.</value>
	public GssSiteSystem.GameConnectProt.s_mission_base_param CurrentMissionBaseData {
		// For story rows m_missionBase and m_missionSave were never set, so these two getters
		// return null there.
		get {return m_missionData[m_archScroll.GetCenterId].m_missionBase; }
	}

	/// <summary>
	/// 選択されているクエストのセーブデータ
	/// </summary>
	/// <value>The mission.</value>
	public GssSiteSystem.GameConnectProt.s_mission_save_data CurrentMissionSaveData {
		get {return m_missionData[m_archScroll.GetCenterId].m_missionSave; }
	}

	/// <summary>
	/// 選択されているストーリーのストーリーデータ
	/// </summary>
	/// <value>The mission.</value>
	public GssSiteSystem.GameConnectProt.s_story_base_param CurrentStoryData {
		get {
			// The centered row's m_missionId is treated as a story ID. Null comes back when no
			// chronicle story has that ID.
			int story_id = m_missionData[m_archScroll.GetCenterId].m_missionId;
			for (int i = 0; i < m_chronicleData.m_missionBase.m_story_mst_list.Length; i++) {
				if (m_chronicleData.m_missionBase.m_story_mst_list[i].story_id == story_id) {
					return m_chronicleData.m_missionBase.m_story_mst_list[i];
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 選択されているシリンダーのクエスト一覧
	/// </summary>
	/// <value>The mission.</value>
	public List<MissionListData> CurrentMissionListData {
		get {return m_missionData; }
	}

	/// <summary>
	/// 選択されているストーリーのベースデータ配列
	/// </summary>
	/// <value>The mission.</value>
	public GssSiteSystem.GameConnectProt.s_mission_base_param[] CurrentChronicleMissionBaseDataArray {
		get {return m_chronicleData.m_missionBase.m_mission_mst_list; }
	}

	/// <summary>
	/// 選択されているストーリーのセーブデータ配列
	/// </summary>
	/// <value>The mission.</value>
	public GssSiteSystem.GameConnectProt.s_mission_save_data[] CurrentChronicleMissionSaveDataArray {
		get {return m_chronicleData.m_missionSave; }
	}

	/// <summary>
	/// 管轄クエストボタン押下時
	/// </summary>
	public void AreaQuestSelect() {
		// Pressing the active mode does nothing. Otherwise the area selection is reset, so the new
		// list picks its first open area.
		if (m_currentMissionType == MissionType.AreaQuest) {
			return;
		}

		SetTypePanel(0);
		// クエスト情報初期化
		m_selectAreaID = 0;
		m_selectAreaIndex = 0;
		QuestModeChange(MissionType.AreaQuest);
	}

	/// <summary>
	/// イベントクエストボタン押下時
	/// </summary>
	public void EventQuestSelect() {
		// FW.341☆　チュートリアル実施中に考慮をする
		// 2015.12.01
		if (StorageData.tutorialFlag < StorageData.FINAL_TUTORIAL_STEP) {
			return ;
		}

		if (m_currentMissionType == MissionType.EventQuest) {
			return;
		}

		SetTypePanel(2);
		// クエスト情報初期化
		m_selectAreaID = 0;
		m_selectAreaIndex = 0;
		QuestModeChange(MissionType.EventQuest);
	}

	/// <summary>
	/// ガンダムクロニクルボタン押下時
	/// </summary>
	public void GundamChronicleSelect() {
		if (m_currentMissionType == MissionType.Chronicle) {
			return;
		}
		SetTypePanel(1);
		// クエスト情報初期化
		m_selectAreaID = 0;
		m_selectAreaIndex = 0;
		QuestModeChange(MissionType.Chronicle);
	}

	/// <summary>
	/// クエストタイプパネル回転
	/// </summary>
	/// <param name="num">Number.</param>
	void SetTypePanel(int num) {
		// Panel 0 turns the cursor to 0°, 1 to 344.5° and 2 to -344.5°. Any other number gives 0°
		// and deactivates every panel.
		float type_rota = 0f;
		if (num == 0) {
			type_rota = 0f;
		}
		else if (num == 1) {
			type_rota = 344.5f;
		}
		else if (num == 2) {
			type_rota = -344.5f;
		}
		
		// 現在の回転を現在値から、選択した削陽な値から回転
		m_typeCursorTween.from = m_typeCursorTween.transform.localRotation.eulerAngles;
		m_typeCursorTween.to = new Vector3(0, 0, type_rota);
		m_typeCursorTween.ResetToBeginning();
		m_typeCursorTween.enabled = true;

		for (int i = 0; i < m_questTypePanel.Length; i++) {
			if (i == num) {
				m_questTypePanel[i].SetActive(true);
			} else {
				m_questTypePanel[i].SetActive(false);
			}
		}
	}

	// 1秒間隔で矢印を点滅させる
	void ArrowAnimeStart() {
		// Visible arrows restart their tween. Hidden ones snap back to their start position and
		// stop.
		foreach (TweenPosition t in m_arrowTween) {
			// アクティブ中だけ
			if (t.gameObject.activeInHierarchy){
				t.enabled = true;
				t.ResetToBeginning();
			} else {
				t.transform.localPosition = t.from;
				t.enabled = false;
			}
		}
	}

	/// <summary>
	/// 矢印点滅の終了
	/// </summary>
	public void ArrowAnimeEnd() {
		m_arrowAnimeCountStart = true;
		m_arrowAnimeInterval = 0f;
	}

	/// <summary>
	/// クエスト種類のアローを表示非表示
	/// </summary>
	/// <param name="is_left">If set to <c>true</c> is left.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void DispQuestArrow(bool is_left, bool enable) {
		if (is_left) {
			// Slots 0 and 1 are the left and right mode arrows; slot 3 is the up and slot 2 the
			// down mission arrow.
			m_arrowTween[0].GetComponent<UISprite>().enabled = enable;
		} else {
			m_arrowTween[1].GetComponent<UISprite>().enabled = enable;
		}
	}
	
	/// <summary>
	/// クエストのアローを表示非表示
	/// </summary>
	/// <param name="is_up">If set to <c>true</c> is up.</param>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void DispMissionArrow(bool is_up, bool enable) {
		if (is_up) {
			m_arrowTween[3].GetComponent<UISprite>().enabled = enable;
		} else {
			m_arrowTween[2].GetComponent<UISprite>().enabled = enable;
		}
	}
	
	/// <summary>
	/// クエスト種類変更時の処理
	/// </summary>
	/// <param name="type">Type.</param>
	void QuestModeChange(MissionType type) {
		// m_beforeMissionType starts at 0, which is AreaQuest, so the first mode change plays no
		// sound.
		if (m_beforeMissionType != MissionType.Invalid && m_beforeMissionType != MissionType.AreaQuest) {
			CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
		}
		m_changeMissionType = type;
		m_beforeMissionType = m_currentMissionType;
		int t_changeMD = (int)type;
		int t_beforeMD = (int)m_currentMissionType;
		// Re-selecting the current mode treats AreaQuest as the previous one. For example,
		// Chronicle to Chronicle slides button 1 in (-30 to 30) and button 0 out, and sends
		// message 0 off to x 800.
		if (t_beforeMD == (int)type) {
			t_beforeMD = (int)MissionType.AreaQuest;
		}
		for (int i = 0; i < (int)MissionType.MissionType_Max; i++) {
			if (i == t_changeMD) {
				m_questModeButtonTweenPositions[i].from = new Vector3(-30f, m_questButtonHeight[i], 0f);
				m_questModeButtonTweenPositions[i].to = new Vector3(30f, m_questButtonHeight[i], 0f);
			}
			else {
				m_questModeButtonTweenPositions[i].from = new Vector3(30f, m_questButtonHeight[i], 0f);
				m_questModeButtonTweenPositions[i].to = new Vector3(-30f, m_questButtonHeight[i], 0f);
			}
			// Every button's from/to is rewritten, but only the new and previous buttons actually
			// restart their tween.
			if ((i == t_changeMD) || (i == t_beforeMD)) {
				m_questModeButtonTweenPositions[i].ResetToBeginning();
				m_questModeButtonTweenPositions[i].enabled = true;

			}
			if (i == t_beforeMD) {
				m_questModeMessageTweenPositions[i].from = new Vector3(45f, -8f, 0f);
				m_questModeMessageTweenPositions[i].to = new Vector3(800f, -8f, 0f);
				m_questModeMessageTweenPositions[i].ResetToBeginning();
				m_questModeMessageTweenPositions[i].enabled = true;
			}
		}
		
		switch (t_beforeMD) {
			case (int)MissionType.Chronicle: {
				// The background of the mode being left fades out.
				setTweenAlphaChronicleBG(false);
				break;
			}
			case (int)MissionType.EventQuest: {
				setTweenAlphaEventBG(false);
				break;
			}
		}
		
		
		// Set replaces any earlier finish handler, and oneShot makes it fire once. The list slides
		// from x 0 to 1500 and then calls QuestModeChangeInUI, with the list's colliders off
		// meanwhile.
		EventDelegate.Set(m_questModeListTweenPosition.onFinished, QuestModeChangeInUI);
		m_questModeListTweenPosition.onFinished[0].oneShot = true;
		m_questModeListTweenPosition.from = new Vector3(0f, 0f, 0f);
		m_questModeListTweenPosition.to = new Vector3(1500f, 0f, 0f);
		m_questModeListTweenPosition.ResetToBeginning();
		m_questModeListTweenPosition.delay = 0.0f;
		m_questModeListTweenPosition.enabled = true;

		m_scrollDiagonally.ListBoxColliderEnable(false);
	}

	/// <summary>
	/// クエスト種類変更時のUI処理
	/// </summary>
	void QuestModeChangeInUI() {
		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
		// The list for the new mode is rebuilt while it is off-screen.
		switch (m_changeMissionType)
		{
			case MissionType.AreaQuest:
				CreateAreaQuestList();
				break;
			case MissionType.Chronicle:
				CreateChronicleStoryList();
				break;
			case MissionType.EventQuest:
				CreateEventQuestList();
				break;
		}
		EventDelegate.Set(m_questModeListTweenPosition.onFinished, () => {
			// 表示して、動かないファイルが存在するので、位置を変えて再配置させる
			m_scrollDiagonally.m_listGrid.transform.localPosition = (m_scrollDiagonally.m_listGrid.transform.localPosition == Vector3.zero) ? new Vector3(0f, 0f, 1f) : Vector3.zero;
			m_scrollDiagonally.SetCenter(m_selectAreaIndex);
		});
		m_questModeListTweenPosition.onFinished[0].oneShot = true;
		m_questModeListTweenPosition.from = new Vector3(1500f, 0f, 0f);
		m_questModeListTweenPosition.to = new Vector3(0f, 0f, 0f);
		m_questModeListTweenPosition.ResetToBeginning();
		// The list slides back from x 1500 to 0 after a 0.1 s delay.
		m_questModeListTweenPosition.delay = 0.1f;
		m_questModeListTweenPosition.enabled = true;

		int t_changeMD = (int)m_changeMissionType;
		// The new mode's description slides in from x 1500 to its resting x 45.
		m_questModeMessageTweenPositions[t_changeMD].from = new Vector3(1500f, -8f, 0f);
		m_questModeMessageTweenPositions[t_changeMD].to = new Vector3(45f, -8f, 0f);
		m_questModeMessageTweenPositions[t_changeMD].ResetToBeginning();
		m_questModeMessageTweenPositions[t_changeMD].enabled = true;
		
		switch (t_changeMD) {
			case (int)MissionType.Chronicle: {
				// Fades in the background of the mode just shown.
				setTweenAlphaChronicleBG(true);
				break;
			}
			case (int)MissionType.EventQuest: {
				setTweenAlphaEventBG(true);
				break;
			}
		}
	}

	/// <summary>
	/// Badgeを受信して、クエストリストを作成する
	/// </summary>
	private void ConnectBadges()
	{
		// 成功した場合のコールバック
		StorageData.UpdateBadge(() => {
			// The quest list is built only after badges are refreshed.
			CreateQuestList();
		});
	}

	/// <summary>
	/// ボス情報に押下するかどうか
	/// </summary>
	public void SetBadge() {
		if (StorageData.m_badgeData != null) {
			foreach (GssSiteSystem.GameConnectProt.s_badge_data badge in StorageData.m_badgeData) {
				switch (badge.badge_type)
				{
					// m_exFlag becomes true when this badge's count is 1 or more. With several
					// such badges the last one wins, and with none the flag keeps its value.
					case 15:			// 無制限挑戦用ケス表示
					{
						if (badge.num >= 1) {
							m_exFlag = true;
						}
						else {
							m_exFlag = false;
						}
						break;
					}
					default:
						break;
				}
			}
		}
	}


	/// <summary>
	/// 背景表示非表示
	/// </summary>
	/// <param name="isActive">If set to <c>true</c> is active.</param>
	public void bgColorSetActive(bool isActive)
	{
		m_TwAlphaChronicleBG.gameObject.SetActive(isActive);
		m_TwAlphaEventBG.gameObject.SetActive(isActive);
	}

	/// <summary>
	/// クロニクルクエストバックグラウンド表示/非表示
	/// </summary>
	/// <param name="isDisp">If set to <c>true</c> is disp.</param>	True:表示, False:非表示
	public void setTweenAlphaChronicleBG(bool isDisp = true) {
		// Shown means alpha 0 to 1, hidden means 1 to 0. The int values are stored in the tween's
		// from/to.
		int fromAlpha = 1;
		int toAlpha = 0;
		if (isDisp) {
			fromAlpha = 0;
			toAlpha = 1;
		}
		// If the object is active and already set for the same direction, the call returns, so
		// repeated requests do not restart the fade.
		if ((m_TwAlphaChronicleBG.gameObject.GetActive() == true) && (m_TwAlphaChronicleBG.from == fromAlpha)) {
			// Nothing.
			return ;
		}

		m_TwAlphaChronicleBG.gameObject.SetActive(true);
		m_TwAlphaChronicleBG.from = fromAlpha;
		m_TwAlphaChronicleBG.to = toAlpha;
		m_TwAlphaChronicleBG.enabled = true;
		m_TwAlphaChronicleBG.ResetToBeginning();
	}

	/// <summary>
	/// イベントクエストバックグラウンド表示/非表示
	/// </summary>
	/// <param name="isDisp">If set to <c>true</c> is disp.</param> True:表示, False:非表示
	public void setTweenAlphaEventBG(bool isDisp = true) {
		int fromAlpha = 1;
		int toAlpha = 0;
		if (isDisp) {
			fromAlpha = 0;
			toAlpha = 1;
		}
		if ((m_TwAlphaEventBG.gameObject.GetActive() == true) && (m_TwAlphaEventBG.from == fromAlpha)) {
			// Nothing.
			return ;
		}

		m_TwAlphaEventBG.gameObject.SetActive(true);
		m_TwAlphaEventBG.from = fromAlpha;
		m_TwAlphaEventBG.to = toAlpha;
		m_TwAlphaEventBG.enabled = true;
		m_TwAlphaEventBG.ResetToBeginning();
	}

	/// <summary>
	/// ミッションリスト移動処理
	/// </summary>
	void MissionListCenter(){
		// 切り替わったらクエスト移動(FW.250クロニクルの移動時の挙動不愉快)
		if (m_isMissionListCenter) {
			// The flag is cleared first, so the arch list is centered only once per request.
			m_isMissionListCenter = false;
			m_archScroll.SetCenter(m_missionListCenterIndex);
		}
	}

	/// <summary>
	/// 開始メッセージの生成
	/// </summary>
	private void HintStart(){
		if (m_hintStartObj != null) {
			Destroy(m_hintStartObj);
		}
		m_hintStartObj = Instantiate(m_hintStartPrefab)as GameObject;
		// The hint is parented to this scene object at its origin with unit scale.
		m_hintStartObj.transform.parent = this.transform;
		m_hintStartObj.transform.localPosition = Vector3.zero;
		m_hintStartObj.transform.localScale = Vector3.one;
	}
}
