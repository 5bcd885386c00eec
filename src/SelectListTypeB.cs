using System;
using System.Collections.Generic;
using System.Linq;
//using GssSiteServer = GssSiteSystem.GameConnectServer;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using UnityEngine;

//共通リスト画面		//グローバルなステータス保存用データ
public class SelectListTypeB : MonoBehaviour
{
	/// <summary>
	/// Each value except Max indexes a column of m_selectType and picks the branch taken by the
	/// per-mode switches in Start, CreateList, OnIconSelect and the other handlers; Max is not a
	/// valid column, because the array has six columns for values 0 to 5.
	/// </summary>
	public enum UseType{					//使用用途
		EnhanceBase,						//強化用(なりたい人)
		EnhanceMaterial,					//強化用(なれる人)
		List,								//所持リスト画面用
		Sale,								//売却用
		CustomizeBase,						//カスタマイズ用
		CommonSelector,						//他画面からの指定で使用
		Max
	}
	/// <summary>
	/// Other screens must set this before this screen starts, because Start and every later switch
	/// read it; nothing in this class ever assigns it.
	/// </summary>
	public static UseType					m_useType = UseType.EnhanceBase;
	/// <summary>
	/// Chooses the row of m_selectType, so the enhancement-material screen can remember one tab for
	/// a unit base and a different tab for a pilot base.
	/// </summary>
	public enum BaseEnhanceType{
		Unit,
		Pilot,
		Max
	}
	/// <summary>
	/// Inside this class only ChangeUnitButton and ChangePilotButton change it, and only while in
	/// EnhanceBase mode.
	/// </summary>
	public static BaseEnhanceType			m_baseEnhanceType = BaseEnhanceType.Unit;
	/// <summary>
	/// The numeric order, Unit 0 through EnhanceParts 4, matters: it indexes m_tabEnable, and
	/// ButtonColorChange maps the tabs to its button arrays in the same order.
	/// </summary>
	public enum SelectType{					//選択タイプ
		Unit,								//ユニット
		Pilot,								//パイロット
		Parts,								//開発パーツ
		Blueprint,							//設計図
		EnhanceParts,                       //強化パーツ
	}
	/// <summary>
	/// Remembers the tab for each [BaseEnhanceType, UseType] pair. Every mode starts on Unit except
	/// EnhanceMaterial, which starts on EnhanceParts. Because the array is static, the choice
	/// survives this screen being destroyed and opened again.
	/// </summary>
	private static SelectType[,]			m_selectType = {
		{ SelectType.Unit, SelectType.EnhanceParts, SelectType.Unit, SelectType.Unit, SelectType.Unit, SelectType.Unit },
		{ SelectType.Unit, SelectType.EnhanceParts, SelectType.Unit, SelectType.Unit, SelectType.Unit, SelectType.Unit }
	};
	/// <summary>
	/// The getter reads the cell for the current base type and mode. In EnhanceMaterial mode the
	/// setter writes only that one cell; in every other mode it writes both rows. Outside
	/// EnhanceMaterial the two rows therefore never differ, and m_baseEnhanceType has no effect on
	/// the result.
	/// </summary>
	public static SelectType CurSelectType{					//現在のタブ
		get { return m_selectType[(int)m_baseEnhanceType, (int)m_useType]; }		
		set{
			if(m_useType == UseType.EnhanceMaterial){
				m_selectType[(int)m_baseEnhanceType, (int)m_useType] = value;
			}else{
				m_selectType[(int)BaseEnhanceType.Unit, (int)m_useType] = value;
				m_selectType[(int)BaseEnhanceType.Pilot, (int)m_useType] = value;
			}
		}
	}

	//共通用
	public static SceneNo m_nextSceneNo = SceneNo.Invalid;	//呼び出し先指定が必要な場合に使ってください。
	public static SceneNo m_backSceneNo = SceneNo.Invalid;	//呼び出し先指定が必要な場合に使ってください。
	/// <summary>
	/// Returns the cached instance, searching the loaded scene with FindObjectOfType when the cache
	/// is empty. Unity's overloaded null test also treats a destroyed component as null, so once an
	/// old screen is gone the next access finds the new one. It returns null when no instance
	/// exists.
	/// </summary>
	public static SelectListTypeB Ref{
		get{
			if(m_instance == null){
				m_instance = GameObject.FindObjectOfType<SelectListTypeB>();
			}
			return m_instance;
		}
	}
	/// <summary>
	/// TabChangeMove restarts the TweenPosition components on these objects: tween group 1 slides
	/// them out and group 0 slides them back in.
	/// </summary>
	public GameObject[] m_tabChangeMoveObj;	//指定オブジェクトを移動して画面を切り替える際に使用
	public GameObject m_titleBoardPrefab;
	/// <summary>
	/// Local position of the instantiated title board under m_topRoot.
	/// </summary>
	public Vector3 m_titleBoardPos = new Vector3(0, -162, 0);
	public Transform m_topRoot;
	public Transform m_centerRoot;
	public GameObject m_unitListItemPrefab;
	public GameObject m_iconListBG;
	public Transform m_listgrid;
	public GameObject m_bottomInfo;
	/// <summary>
	/// Caps the number of distinct entries in m_sellListState, not the total number of pieces. It
	/// is also shown as the denominator of the selected count, for example 3/20.
	/// </summary>
	public int		m_maxSellNum = 20;
    public int		m_enhanceBase_Unit = 4004;	//4004強化：ユニット選択_強化用
    public int		m_enhanceBase_Pilot = 4010;	//4010強化：キャラ選択
    public int		m_enhanceMaterial_Unit = 4006;//4006強化：素材選択_ユニット
    public int		m_enhanceMaterial_Parts = 4007;//4007強化：素材選択_パーツでの強化
    public int		m_enhanceMaterial_Pilot = 4012;//4012強化：パイロット
    public int		m_list_Unit = 4019;			//4019全所持リスト：ユニットタブ
    public int		m_list_Parts = 4021;			//4021全所持リスト：パーツタブ
    public int		m_list_Pilot = 4020;			//4020全所持リスト：パイロット
	public int		m_list_BluePrint = 4027;		//4027全所持リスト：設計図
    public int		m_sale_Unit = 4022;			//4022売却：ユニット選択
    public int		m_sale_Parts = 4024;			//4024：売却：パーツ選択
    public int		m_sale_Pilot = 4023;			//4023売却：キャラ選択
    public int		m_customize_Unit = 4029;		//4029カスタマイズ：ユニット選択
    public int		m_sale_Blueprint = 4035;		//4035設計図売却
    public int		m_shortPixelY = 452;		    //下部インフォメーションなしの高さ
    /// <summary>
    /// The 108-pixel gap between the two heights drives CreateList's layout. Half of it raises the
    /// first icon row in modes without bottom info, half of it moves each page background, and the
    /// full gap moves the bottom panel.
    /// </summary>
    public int		m_longPixelY = 560;			//下部インフォメーションありの高さ
    public float	m_listIconBaseY = 154f;			//下部インフォメーションなしのアイコン縦軸

	/// <summary>
	/// These arrays hold slot positions for the visible top tabs, and CreateList assigns slots per
	/// mode. In List mode, for example, the enhancement-parts tab takes slot 2 and the
	/// development-parts tab takes slot 3.
	/// </summary>
	public Vector3[] m_2ButtonPos;              //トップタブ2個の時のポジション
	public Vector3[] m_3ButtonPos;              //トップタブ3個の時のポジション
	public Vector3[] m_4ButtonPos;              //トップタブ4個の時のポジション
	public Vector3[] m_5ButtonPos;              //トップタブ5個の時のポジション
	public UIButton m_unitButton;
	public UIButton m_charaButton;
	public UIButton m_partsButton;
	public UIButton m_b_printButton;
	public UIButton m_enhancePtButton;
	public BoxCollider m_unitButtonCol;
	public BoxCollider m_charaButtonCol;
	public BoxCollider m_partsButtonCol;
	public BoxCollider m_b_printButtonCol;
	public BoxCollider m_enhancePtButtonCol;
	public UISprite m_unitButtonSpr;
	public UISprite m_charaButtonSpr;
	public UISprite m_partsButtonSpr;
	public UISprite m_b_printButtonSpr;
	public UISprite m_enhancePtButtonSpr;
	public UILabel m_sortlabel;
	public UILabel m_pageValue;
	public UILabel m_possessionValue;
	public UISprite m_bottomInfoBG;
	public UILabel m_bottomInfoTitle;
	public UILabel m_bottomInfoValue;
	public UILabel m_bottomInfoValUnit;
	public UICenterOnChild m_centerOnChild;
	public GameObject m_sortWindowPrefab;
	public GameObject m_listRoot;
	public GameObject m_arrow;
	public GameObject[] m_arrowObj;
	public GameObject m_bottomRoot;
	public GameObject m_sortButton;
	public GameObject m_topButtons;
	public GameObject m_unitInfoRoot;
	public GameObject m_unitInfoPrefab;
	public GameObject m_pilotInfoPrefab;
	public GameObject m_dialogObj;
	public GameObject m_lockButton;
	public UILabel m_lockText;
	public GameObject m_selectButton;
	public GameObject m_detailButton;
	public GameObject m_backButton;
	public Vector3 m_backButtonPos;
	public TweenScale m_dialogTw;
	public UITexture m_dialogTexture;
	public UIProgressBar m_hpGauge;
	public UILabel m_hpValue;
	public UILabel[] m_unitValue;
	public UILabel[] m_pilotValue;
	public UILabel m_partValue;
	public UILabel m_bluePriValue;
	public GameObject m_unitStatus;
	public GameObject m_pilotStatus;
	public GameObject m_partStatus;
	public GameObject m_bluePriStatus;
	public GameObject m_arrowButtonPrefab;
	public TickerUpdate m_tickerUpdate;
	public GameObject m_bottomInfoPanel;
	public GameObject m_hintStartPrefab;
	public UIScrollView m_scrollView;
	public UIButtonControllerScript m_okButtonControl;
	/// <summary>
	/// Parallel to m_buttonLabel, in tab order Unit, Pilot, Parts, Blueprint, EnhanceParts.
	/// ButtonColorChange needs at least five entries here, and two entries (normal, then selected)
	/// in m_buttonSpriteName and m_buttonTextColor.
	/// </summary>
	public UISprite[] m_buttonSprite;
	public UILabel[] m_buttonLabel;
	public string[] m_buttonSpriteName;
	public Color[] m_buttonTextColor;
	private GameObject m_hintStartObj;
	private ArrowButton m_listArrowButton;
	private UnitInfo m_unitInfo;
	private PilotInfo m_pilotInfo;
	private TitleBoard m_titleBoardScript;
	private GameObject m_sortWindowObj;
	private string m_partSortText;
	private string m_enhancePtSortText;
	private string m_bPriSortText;
	private int m_listNum;
	/// <summary>
	/// Page count from the last CreateList, equal to the last page index plus one.
	/// </summary>
	private int m_pageMax;
	/// <summary>
	/// Index of the centred page. Update keeps it in step with UICenterOnChild, and the arrow
	/// callbacks move it one page at a time.
	/// </summary>
	private int m_pageIndex;
	/// <summary>
	/// Icons for the current tab, indexed like the matching status list; each icon's uniqID is that
	/// same index. In the blueprint tab, slots for entries with num 0 stay null.
	/// </summary>
	private UnitIconListItem[] m_iconListItem;
	/// <summary>
	/// One background object per page, acting as parent of that page's icons; every CreateList
	/// destroys and rebuilds them.
	/// </summary>
	private List<GameObject> m_iconListBGObjs;
	/// <summary>
	/// Running funds and experience for EnhanceMaterial. Every add and remove of a material adjusts
	/// them so they stay in step with EnhanceConf.Materials, and SetBottomValue displays them.
	/// </summary>
	private int m_totalfound;
	private int m_totalExp;
	/// <summary>
	/// Sale totals: the number of sell-list entries and the summed sell price. Each toggle or
	/// quantity change adjusts them, and a clear or a finished sale sets them to zero.
	/// </summary>
	private int m_totalSelect;
	private int m_totalPrice;
	/// <summary>
	/// OKButton sets these flags, and the chained warning dialogs read them to decide which warning
	/// comes next.
	/// </summary>
	private bool m_limitSellFlag;
	private bool m_customizeSellFlag;
	/// <summary>
	/// Only the denominator of the blueprint possession counter; nothing limits the list to this
	/// size.
	/// </summary>
	public int m_bluePrintlistMax = 999;
	/// <summary>
	/// Wraps either one development part or one enhancement part. m_saveData is filled for entries
	/// of m_partStatusList and m_buildSaveData for entries of m_enhancePtStatusList; the other
	/// field stays null. m_getDateTime comes from first_get_date and serves the acquisition-order
	/// sort.
	/// </summary>
	public class PartStatus{
		public s_part_save_data				m_saveData;
		public s_part_base_param			m_baseParam;
		public s_buildup_part_save_data		m_buildSaveData;
		public DateTime			            m_getDateTime;
	}
	/// <summary>
	/// Wraps one blueprint save entry together with its master row and its parsed first acquisition
	/// time.
	/// </summary>
	public class BlueprintStatus{
		public s_blueprint_save_data		m_saveData;
		public s_blueprint_base_param		m_baseParam;
		public DateTime			            m_getDateTime;
	}

	/// <summary>
	/// One pending sale entry. Only the data field that matches m_mateType is filled. Units and
	/// pilots match on their user ids, but parts and blueprints match on master ids, so one entry
	/// covers a whole stack. m_partUseNum is the count to sell, and SetSellListState sets it to 1
	/// for units and pilots.
	/// </summary>
	public class SellListState
	{
		public SelectType m_mateType;
		public s_ms_save_data m_msData;									//ユニット素材のみ使用
		public s_pilot_save_data m_pilotData;							//パイロット素材のみ使用
		public s_part_save_data m_partData;								//パーツ素材のみ使用
		public s_buildup_part_save_data m_buildPartData;				//強化パーツ素材のみ使用
		public s_blueprint_save_data m_blueprintData;					//設計図のみ使用
		public int m_partUseNum;										//全ての素材で使用
	}
	/// <summary>
	/// These lists are static, so they outlive the screen. When SetUseOriginalStatusList(true) is
	/// used, another screen can fill them through the properties below; otherwise Start and
	/// SellReset rebuild them from StorageData.
	/// </summary>
	private static List<UnitSelect.UnitStatus> m_unitStatusList;			//共通で	→中身
	private static List<UnitSelect.PilotStatus> m_pilotStatusList;			//共通で	→中身,StorageData.PilotSortName
	private static List<PartStatus> m_partStatusList;						//共通で	→中身,StorageData.sparePartsSortName
	private static List<PartStatus> m_enhancePtStatusList;                  //共通で	→中身,StorageData.sparePartsSortName
	private static List<BlueprintStatus> m_bluepriStatusList;				//共通で	→中身,StorageData.blueprintSortName	
	/// <summary>
	/// Start uses these two only in CommonSelector mode, in place of the sort names kept in the app
	/// save data.
	/// </summary>
	private static string m_unitSortName = "ID順";							//ユニットソート名を外部から変更する際に使用
	private static string m_pilotSortName = "ID順";							//パイロットソート名を外部から変更する際に使用
	/// <summary>
	/// Only CreateList reads this, in CommonSelector mode, indexed by (int)SelectType. The defaults
	/// show the unit tab alone.
	/// </summary>
	private static bool[] m_tabEnable = { true, false, false, false, false };							//使用するリストの指定(unit、character、devParts、bluePrint、enhanceParts)

	//他画面でリストを利用するようにするために用意したもの
	public static void SetSortName(string unitSortName = "ID順", string pilotSortName = "ID順")
	{
		// Takes effect at the next Start in CommonSelector mode, where these names are pushed onto
		// StorageData's sort-name lists and so become the current sort.
		m_unitSortName = unitSortName;
		m_pilotSortName = pilotSortName;
	}
	/// <summary>
	/// Parameter order follows SelectType, so each value lands at the index CreateList reads for
	/// that tab. Leaving out arguments gives a unit-only selector.
	/// </summary>
	public static void SetTabEnable(bool unitTab = true, bool charaTab = false, bool devPartsTab = false, bool bluePrintTab = false, bool enhPartsTab = false)
	{
		m_tabEnable[0] = unitTab;
		m_tabEnable[1] = charaTab;
		m_tabEnable[2] = devPartsTab;
		m_tabEnable[3] = bluePrintTab;
		m_tabEnable[4] = enhPartsTab;
	}
	private static string m_topMessage;
	/// <summary>
	/// Kept for SetDispTopMessageWindow, which shows it only in CommonSelector mode.
	/// </summary>
	public static void SetTopMessage(string message)
	{
		m_topMessage = message;
	}
	public GameObject m_topMessageWindow;
	public UILabel m_topMessageWindowLabel;
	/// <summary>
	/// Start calls this, and UnitInfoDestroy calls it again because UnitInfoScreen hides the
	/// window. In CommonSelector mode the window is always shown, but the label is overwritten only
	/// when a message is set, so an empty message keeps whatever text the label already has.
	/// </summary>
	private void SetDispTopMessageWindow()
	{
		switch (m_useType)
		{
		case UseType.CommonSelector:
			if (string.IsNullOrEmpty(m_topMessage))
			{
				m_topMessageWindow.SetActive(true);
			}
			else
			{
				m_topMessageWindow.SetActive(true);
				m_topMessageWindowLabel.text = m_topMessage;
			}
			break;
		default:
			m_topMessageWindow.SetActive(false);
			break;
		}
	}

	private static string m_titleName;
	/// <summary>
	/// CreateList and UnitInfoDestroy use this as the title in CommonSelector mode.
	/// </summary>
	public static void SetTitleName(string name)
	{
		m_titleName = name;
	}
	public GameObject m_iconCountPrefab;
	private static int m_tickerUpdateId;
	/// <summary>
	/// In CommonSelector mode this ticker screen number replaces the per-mode ticker fields above.
	/// </summary>
	public static void SetTickerUpdateid(int id)
	{
		m_tickerUpdateId = id;
	}
	private static EventDelegate.Callback m_iconTouchCallback;
	/// <summary>
	/// OnIconSelect calls this in CommonSelector mode after it has stored the tapped entry, so the
	/// callback can read that entry through the Get...Info methods.
	/// </summary>
	public static void SetIconTouchCallback(EventDelegate.Callback callback)
	{
		m_iconTouchCallback = callback;
	}
	private static EventDelegate.Callback m_backButtonCallback;
	/// <summary>
	/// In CommonSelector mode this becomes the title board's back action, because OnBackButton has
	/// no case for that mode.
	/// </summary>
	public static void SetBackButtonCallback(EventDelegate.Callback callback)
	{
		m_backButtonCallback = callback;
	}
	private static bool m_useOriginalStatusList = false;
	/// <summary>
	/// When true, Start skips SetUpStatusList and hides the icon count. The caller must then have
	/// filled the status-list properties before the screen starts.
	/// </summary>
	public static void SetUseOriginalStatusList(bool onOff)
	{
		m_useOriginalStatusList = onOff;
	}
    /// <summary>
    /// Direct access to the shared lists; with SetUseOriginalStatusList(true), a caller uses these
    /// to supply its own lists.
    /// </summary>
    public static List<UnitSelect.UnitStatus> unitStatusList
    {
        get { return m_unitStatusList; }
        set { m_unitStatusList = value; }
    }
    public static List<UnitSelect.PilotStatus> pilotStatusList
    {
        get { return m_pilotStatusList; }
        set { m_pilotStatusList = value; }
    }
    public static List<PartStatus> partStatusList
    {
        get { return m_partStatusList; }
        set { m_partStatusList = value; }
    }
    public static List<PartStatus> enhancePtStatusList
    {
        get { return m_enhancePtStatusList; }
        set { m_enhancePtStatusList = value; }
    }
    public static List<BlueprintStatus> bluepriStatusList
    {
        get { return m_bluepriStatusList; }
        set { m_bluepriStatusList = value; }
    }

    /// <summary>
    /// Only OnIconSelect fills these, in CommonSelector mode, and the Get...Info methods return
    /// them. Each keeps the last pick until it is overwritten and is null before any pick.
    /// </summary>
    private static UnitSelect.UnitStatus m_selectUnitInfo;
    private static UnitSelect.PilotStatus m_selectPilotInfo;
    private static PartStatus m_selectPartsInfo;
    private static PartStatus m_selectEnhancePtInfo;
    private static BlueprintStatus m_selectBluepriInfo;
    /// <summary>
    /// Index of the entry that the detail view, the part dialog, the lock requests and the
    /// quantity-picker callback act on.
    /// </summary>
    private int m_selectId;
    /// <summary>
    /// The material or sale entry waiting for the quantity picker's answer; SelectNumCB completes
    /// it.
    /// </summary>
    private EnhanceConf.MaterialState m_addMaterial;
    /// <summary>
    /// Level of the enhancement base, read in Start. It sets the fund cost and is the starting
    /// point of the level forecast in SetBottomValue.
    /// </summary>
    private int m_baseLv;
    private List<SellListState> m_sellListState;
	private SellListState m_addSellList;
    private static SelectListTypeB m_instance;
    /// <summary>
    /// Set whenever a list is built. Update re-centres on m_pageIndex once the screen transition
    /// has ended, then clears it.
    /// </summary>
    private bool m_screenSwitchActive;
    /// <summary>
    /// True when the picked stack was not chosen before; the quantity picker then receives "0" as
    /// its previous value.
    /// </summary>
    private bool m_firstSelect;
    /// <summary>
    /// These two form a two-frame handshake for CheckIconUpdate. m_beforCheckNum remembers the
    /// selection count last numbered, and the flag asks the next frame to renumber.
    /// </summary>
    private bool m_checkUpdateFlag;
    private int m_beforCheckNum;
    /// <summary>
    /// These getters are only meaningful after a tap in CommonSelector mode.
    /// </summary>
    public static UnitSelect.UnitStatus		GetSelectUnitInfo()		{ return m_selectUnitInfo; }
	public static UnitSelect.PilotStatus	GetSelectPilotInfo()	{ return m_selectPilotInfo; }
	public static PartStatus				GetSelectDevPartsInfo()	{ return m_selectPartsInfo; }
    public static BlueprintStatus           GetSelectBlueprintInfo(){ return m_selectBluepriInfo; }
    public static PartStatus                GetSelectEnhPartsInfo() { return m_selectEnhancePtInfo; }
    /// <summary>
    /// The order of steps matters here. Sort names must be pushed before SortAll and CreateList
    /// read them, the status lists must exist before sorting, and m_baseLv must be read before the
    /// fund totals are rebuilt from the materials already in EnhanceConf.
    /// </summary>
    private void Start()
    {
        m_pageIndex = 0;
        // Registers the three UI roots that ScreenSwitchingDirecting animates during ScreenDisplay
        // and ScreenHide.
        ScreenSwitchingDirecting.Ref.m_twObject = new GameObject[3];
        ScreenSwitchingDirecting.Ref.m_twObject[0] = m_topRoot.gameObject;
        ScreenSwitchingDirecting.Ref.m_twObject[1] = m_centerRoot.gameObject;
        ScreenSwitchingDirecting.Ref.m_twObject[2] = m_bottomRoot;
        // The title board is created once per screen; CreateList and the detail view change only
        // its title and back callback.
        GameObject obj = Instantiate(m_titleBoardPrefab) as GameObject;
        obj.transform.parent = m_topRoot;
        obj.transform.localPosition = m_titleBoardPos;
        obj.transform.localScale = Vector3.one;
        m_titleBoardScript = obj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
        // The sell list always starts empty when the screen opens; nothing carries over from an
        // earlier visit.
        m_sellListState = new List<SellListState>();

        // The field initializer is true, so this reset is what leaves the flag off in every mode
        // except EnhanceMaterial. There it turns on when the base's master data has a level[1]
        // above the base's current level_cap. CreateList uses it to decide whether break-rate
        // texts are shown.
        m_limitBreakFlag = false;
		switch (m_useType)
		{
		case UseType.EnhanceMaterial:
			switch (EnhanceConf.m_selectType)
			{
			case EnhanceConf.SelectType.Unit:
				if (StorageData.m_msBaseParamDict[EnhanceConf.BaseMSData.ms_mst_id].level[1] > EnhanceConf.BaseMSData.level_cap)
				{
					m_limitBreakFlag = true;
				}
				break;
			case EnhanceConf.SelectType.Pilot:
				if (StorageData.m_pilotBaseParamDict[EnhanceConf.BasePilotData.pilot_mst_id].level[1] > EnhanceConf.BasePilotData.level_cap)
				{
					m_limitBreakFlag = true;
				}
				break;
			}
			break;
		}

		SetDispTopMessageWindow();
        // Each mode keeps its own set of sort names in the app save data, while CommonSelector
        // uses the names given through SetSortName. Part and blueprint sort texts stay null in
        // modes that do not load them, which leaves those lists unsorted.
        string unitSortName = string.Empty;
        string pilotSortName = string.Empty;
		switch (m_useType) {
		case UseType.EnhanceBase:
			unitSortName = StorageData.saveData.m_appData.m_enhanceBSelectSortStr_MS;
			pilotSortName = StorageData.saveData.m_appData.m_enhanceBSelectSortStr_PI;
            break;
		case UseType.EnhanceMaterial:
			unitSortName  = StorageData.saveData.m_appData.m_enhanceMSelectSortStr_MS;
			pilotSortName = StorageData.saveData.m_appData.m_enhanceMSelectSortStr_PI;
			m_partSortText	 = StorageData.saveData.m_appData.m_enhanceMSelectSortStr_PR;
            m_enhancePtSortText = StorageData.saveData.m_appData.m_enhanceMSelectSortStr_BUPR;
            break;
		case UseType.List:
			unitSortName  = StorageData.saveData.m_appData.m_listSelectSortStr_MS;
			pilotSortName = StorageData.saveData.m_appData.m_listSelectSortStr_PI;
			m_partSortText = StorageData.saveData.m_appData.m_listSelectSortStr_PR;
			m_bPriSortText = StorageData.saveData.m_appData.m_listSelectSortStr_BL;
            m_enhancePtSortText = StorageData.saveData.m_appData.m_listSelectSortStr_BUPR;
            break;
		case UseType.Sale:
			unitSortName  = StorageData.saveData.m_appData.m_sellSelectSortStr_MS;
			pilotSortName = StorageData.saveData.m_appData.m_sellSelectSortStr_PI;
			m_partSortText = StorageData.saveData.m_appData.m_sellSelectSortStr_PR;
            m_enhancePtSortText = StorageData.saveData.m_appData.m_sellSelectSortStr_BUPR;
            break;
		case UseType.CustomizeBase:
			unitSortName  = StorageData.saveData.m_appData.m_customizeBSelectSortStr_MS;
			pilotSortName = StorageData.saveData.m_appData.m_customizeBSelectSortStr_PI;
			break;
		case UseType.CommonSelector:
			unitSortName  = m_unitSortName;
			pilotSortName = m_pilotSortName;
			break;
		default:
			break;
		}
        // CreateList, OnSortButton and SortDecision all treat the last name in each StorageData
        // list as the current one, so pushing here selects it.
        StorageData.addUnitSortName(unitSortName);
        StorageData.addPilotSortName(pilotSortName);
		// In CommonSelector mode the lists are rebuilt from StorageData only when the caller did
		// not supply its own; otherwise the icon count is hidden.
		if (m_useType == UseType.CommonSelector)
		{
			if (!m_useOriginalStatusList)
			{
				SetUpStatusList();
				m_iconCountPrefab.SetActive(true);
			}
			else
			{
				m_iconCountPrefab.SetActive(false);
			}
		}
		else
		{
			SetUpStatusList();
			m_iconCountPrefab.SetActive(true);
		}
        // All five lists are sorted, so switching tabs later only needs the new tab re-sorted.
        SortAll();
		// When this screen opens with materials already chosen, the totals are rebuilt from
		// EnhanceConf.Materials. A part counts the experience of one piece at level 1 times its
		// count, while a unit or pilot counts its own level and one fund unit. For example, a part
		// worth 30 with count 4 plus a unit worth 200 gives m_totalExp 320.
		if (m_useType == UseType.EnhanceMaterial)
		{
			switch (EnhanceConf.m_selectType)
			{
			case EnhanceConf.SelectType.Unit:
				m_baseLv = StorageData.GetSaveDataMsm(EnhanceConf.BaseMSData.user_ms_id).level;
				break;
			case EnhanceConf.SelectType.Pilot:
				m_baseLv = StorageData.GetSaveDataPilot(EnhanceConf.BasePilotData.user_pilot_id).level;
				break;
			}
			foreach (var materialData in EnhanceConf.Materials)
			{
				int materialExp = 0;
				switch (materialData.m_mateType)
				{
				case SelectType.EnhanceParts:
				{
					materialExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[materialData.m_buildPartData.part_mst_id].material_type, 1, StorageData.m_partBaseParamDict[materialData.m_buildPartData.part_mst_id].rarity);
					m_totalExp += materialExp * materialData.m_partUseNum;
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, materialData.m_partUseNum);
					break;
				}
				case SelectType.Parts:
				{
					materialExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[materialData.m_partData.part_mst_id].material_type, 1, StorageData.m_partBaseParamDict[materialData.m_partData.part_mst_id].rarity);
					m_totalExp += materialExp * materialData.m_partUseNum;
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, materialData.m_partUseNum);
					break;
				}
				case SelectType.Unit:
					m_totalExp += StorageData.EnhanceExp(StorageData.GetMasterDataMsm(materialData.m_msData.user_ms_id).material_type
						, materialData.m_msData.level, StorageData.GetMasterDataMsm(materialData.m_msData.user_ms_id).rarity);
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, 1);
					break;
				case SelectType.Pilot:
					m_totalExp += StorageData.EnhanceExp(StorageData.GetMasterDataPilot(materialData.m_pilotData.user_pilot_id).material_type
						, materialData.m_pilotData.level, StorageData.GetMasterDataPilot(materialData.m_pilotData.user_pilot_id).rarity);
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, 1);
					break;
				default:
					break;
				}
			}
		}
        // Both arrows use a 73 by 62 hit size, take their positions from m_arrowObj and page
        // through m_scrollView by way of ListArrowPrevious and ListArrowNext.
        GameObject arrowObject = Instantiate(m_arrowButtonPrefab) as GameObject;
		arrowObject.transform.parent = m_arrow.transform;
		arrowObject.transform.localPosition = Vector3.zero;
		arrowObject.transform.localScale = Vector3.one;
        m_listArrowButton = arrowObject.GetComponent<ArrowButton>();
        Vector3[] settingPos = new Vector3[2];
        Vector2[] settingSize = new Vector2[2];
        ArrowButton.CallBack[] settingCallBack = new ArrowButton.CallBack[2];
        settingPos[0] = m_arrowObj[0].transform.localPosition;
        settingPos[1] = m_arrowObj[1].transform.localPosition;
        settingSize[0] = new Vector2(73, 62);
        settingSize[1] = new Vector2(73, 62);
        settingCallBack[0] = ListArrowPrevious;
        settingCallBack[1] = ListArrowNext;
        m_listArrowButton.ButtonSetting(m_arrowObj, settingPos, settingSize, settingCallBack, m_scrollView);
		// The remembered tab is highlighted and sorted before CreateList builds its grid, and then
		// the roots are shown. SellListEmptyCheck leaves the Sale OK button disabled because the
		// sell list starts empty.
		ButtonColorChange();
        SortStatusList(CurSelectType);
        CreateList();
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
        m_screenSwitchActive = true;
        SellListEmptyCheck();
    }
    /// <summary>
    /// Rebuilds all five shared lists from StorageData, replacing any lists a caller supplied. A
    /// master lookup throws KeyNotFoundException when a save entry's master id is missing.
    /// ParseExact throws FormatException unless a date string is exactly the 14 digits, year to
    /// second, that the format describes.
    /// </summary>
    public static void SetUpStatusList()
    {
        m_unitStatusList = new List<UnitSelect.UnitStatus>();		//List型。数の変更可能な配列
		m_pilotStatusList = new List<UnitSelect.PilotStatus>();
        m_partStatusList = new List<PartStatus>();
        m_bluepriStatusList = new List<BlueprintStatus>();
        m_enhancePtStatusList = new List<PartStatus>();
        string format = "yyyyMMddHHmmss";
        foreach (var data in StorageData.m_msSaveDataList)
        {
            UnitSelect.UnitStatus setData = new UnitSelect.UnitStatus();
            setData.m_saveData = data;
            setData.m_baseParam = StorageData.m_msBaseParamDict[data.ms_mst_id];
            setData.m_hp = data.max_hp;
            // Attack and defence are the level's growth-curve value plus the bonus from custom
            // parts; HP is the stored max_hp.
            setData.m_atk = StorageData.GrowthCurveCalculationTotal("atk", data.level, StorageData.m_msBaseParamDict[data.ms_mst_id])
                + CustomPartsCommon.getCustomPertsEffect_ATK(data);
            setData.m_def = StorageData.GrowthCurveCalculationTotal("def", data.level, StorageData.m_msBaseParamDict[data.ms_mst_id])
                + CustomPartsCommon.getCustomPertsEffect_DEF(data);
            setData.m_getDateTime = DateTime.ParseExact(data.get_date, format, null);
            m_unitStatusList.Add(setData);
        }
        foreach (var data in StorageData.m_pilotSaveDataList)
        {
            // Pilot wrappers are built by their own constructor from the save entry.
            UnitSelect.PilotStatus setData = new UnitSelect.PilotStatus(data);
            m_pilotStatusList.Add(setData);
        }
        foreach (var data in StorageData.m_partSaveDataList)
        {
            PartStatus setData = new PartStatus();
            setData.m_saveData = data;
            setData.m_baseParam = StorageData.m_partBaseParamDict[data.part_mst_id];
            setData.m_getDateTime = DateTime.ParseExact(data.first_get_date, format, null);
            m_partStatusList.Add(setData);
        }
        // Enhancement parts fill only m_buildSaveData and leave m_saveData null, which is why
        // every enhancement-parts branch reads m_buildSaveData.
        foreach (var data in StorageData.m_buildupPartSaveDataList)
        {
            PartStatus setData = new PartStatus();
            setData.m_buildSaveData = data;
            setData.m_baseParam = StorageData.m_partBaseParamDict[data.part_mst_id];
            setData.m_getDateTime = DateTime.ParseExact(data.first_get_date, format, null);
            m_enhancePtStatusList.Add(setData);
        }
        foreach (var data in StorageData.m_blueprintSaveDataList)
        {
            BlueprintStatus setData = new BlueprintStatus();
            setData.m_saveData = data;
            setData.m_baseParam = StorageData.m_blueprintBaseParamDict[data.blueprint_mst_id];
            setData.m_getDateTime = DateTime.ParseExact(data.first_get_date, format, null);
            m_bluepriStatusList.Add(setData);
        }
    }
    /// <summary>
    /// Sorting the blueprint tab also rebuilds m_bluepriStatusList from the sorted save list.
    /// </summary>
    private void SortAll()
    {
        SortStatusList(SelectType.Unit);
        SortStatusList(SelectType.Pilot);
        SortStatusList(SelectType.Parts);
        SortStatusList(SelectType.Blueprint);
        SortStatusList(SelectType.EnhanceParts);    //強化パーツ
    }
    /// <summary>
    /// Runs every frame. It handles page interaction, the deferred re-centre after a rebuild, check
    /// numbering and arrow visibility.
    /// </summary>
    private void Update()
    {
        // Only icons on the centred page keep their BoxColliders enabled, so taps cannot reach
        // icons on partly visible neighbouring pages. The centred index also becomes m_pageIndex
        // and sets the page label; the third of four pages, for example, shows 3/4.
        for (int icon = 0; icon < m_iconListBGObjs.Count; icon++)
        {
            if (m_iconListBGObjs[icon] == m_centerOnChild.centeredObject)
            {
                m_pageIndex = icon;
				m_pageValue.text = (icon + 1) + "/" + m_pageMax.ToString();
				BoxCollider[] buttonCols = m_iconListBGObjs[icon].transform.GetComponentsInChildren<BoxCollider>();
				foreach (BoxCollider col in buttonCols)
                {
                    col.enabled = true;
                }
            }
            else
            {
				BoxCollider[] buttonCols = m_iconListBGObjs[icon].transform.GetComponentsInChildren<BoxCollider>();
                foreach (BoxCollider col in buttonCols)
                {
                    col.enabled = false;
                }
            }
        }
        // Once the transition after a list build has ended, the view returns to the remembered
        // page. The index is clamped to the last page because the rebuilt list may have fewer
        // pages: index 3 with only 2 pages becomes 1.
        if (m_screenSwitchActive && !ScreenSwitchingDirecting.Ref.IsActive)
        {
            m_screenSwitchActive = false;
            if (m_iconListBGObjs.Count <= m_pageIndex) m_pageIndex = m_iconListBGObjs.Count - 1;
            m_centerOnChild.CenterOn(m_iconListBGObjs[m_pageIndex].transform);
        }
        // CheckIconUpdate must run every frame, because it spreads its work across two frames.
        CheckIconUpdate();
        if (m_arrowObj != null)
        {
            // The left arrow is hidden on the first page and the right arrow on the last, and both
            // are hidden when there is only one page. With 3 pages, for example, index 1 shows
            // both arrows.
            if (m_iconListBGObjs.Count > 1)
            {
                if (m_pageIndex == 0)
                {
                    SetArrowActive(false, true);
                }
                else if (m_pageIndex == m_iconListBGObjs.Count - 1)
                {
                    SetArrowActive(true, false);
                }
                else
                {
                    SetArrowActive(true, true);
                }
            }
            else
            {
                SetArrowActive(false, false);
            }
            // A hidden arrow also has its button suspended, so it cannot fire while invisible.
            if (m_listArrowButton != null)
            {
                m_listArrowButton.ButtonSuspend(0, !m_arrowObj[0].activeSelf);
                m_listArrowButton.ButtonSuspend(1, !m_arrowObj[1].activeSelf);
            }
        }
    }
    /// <summary>
    /// Calls SetActive only when the state changes, because Update calls this every frame.
    /// </summary>
    private void SetArrowActive(bool left, bool right)
    {
        if (m_arrowObj[0].activeSelf != left) m_arrowObj[0].SetActive(left);
        if (m_arrowObj[1].activeSelf != right) m_arrowObj[1].SetActive(right);
    }
    /// <summary>
    /// Re-evaluates whether one icon may still be chosen, after the detail view may have changed
    /// its lock. Depending on the mode, a unit or pilot is blocked when it sits in any team's main
    /// or support slots, is locked, or is the enhancement base itself, and units are also blocked
    /// when customised. Modes and tabs with no case here leave the icon as it is.
    /// </summary>
    private void IconStateUpdate(int target)
    {
        bool flag = true;
        switch (CurSelectType)
        {
            case SelectType.Unit:
                switch (m_useType)
                {
                    case UseType.CustomizeBase:
                        flag = true;
						//改修にロックがかかっているものはできない。
						if (CustomPartsCommon.isCustomize(m_unitStatusList[target].m_saveData))
						{
							flag = false;
						}
						m_iconListItem[target].NoSelect(!flag);
						break;
					case UseType.Sale:
						flag = true;
						// The inner breaks leave only one id array; the test after both loops ends
						// the team scan once a match has been found.
						foreach (var d in StorageData.m_userData.team_data)
						{
							foreach (var id in d.user_ms_ids)
							{
								if (id == m_unitStatusList[target].m_saveData.user_ms_id)
								{
									flag = false;
									break;
								}
							}
							foreach (var id in d.support_user_ms_ids)
							{
								if (id == m_unitStatusList[target].m_saveData.user_ms_id)
								{
									flag = false;
									break;
								}
							}
							if(!flag){ break; }
						}
						if (m_unitStatusList[target].m_saveData.lock_flag == 1)
						{
							flag = false;
						}
						if (CustomPartsCommon.isCustomize(m_unitStatusList[target].m_saveData))
						{
							flag = false;
						}
						m_iconListItem[target].NoSelect(!flag);
						break;
					case UseType.EnhanceMaterial:
						flag = true;
						foreach (var d in StorageData.m_userData.team_data)
						{
							foreach (var id in d.user_ms_ids)
							{
								if (id == m_unitStatusList[target].m_saveData.user_ms_id)
								{
									flag = false;
									break;
								}
							}
							foreach (var id in d.support_user_ms_ids)
							{
								if (id == m_unitStatusList[target].m_saveData.user_ms_id)
								{
									flag = false;
									break;
								}
							}
							if(!flag){ break; }
						}
						if (m_unitStatusList[target].m_saveData.user_ms_id == EnhanceConf.BaseMSData.user_ms_id || m_unitStatusList[target].m_saveData.lock_flag == 1)
						{
							flag = false;
						}
						if (CustomPartsCommon.isCustomize(m_unitStatusList[target].m_saveData))
						{
							flag = false;
						}
						m_iconListItem[target].NoSelect(!flag);
						break;
				}
				break;
			case SelectType.Pilot:
				switch (m_useType)
				{
					case UseType.Sale:
						flag = true;
						foreach (var d in StorageData.m_userData.team_data)
						{
							foreach (var id in d.user_pilot_ids)
							{
								if (id == m_pilotStatusList[target].m_saveData.user_pilot_id)
								{
									flag = false;
									break;
								}
							}
							foreach (var id in d.support_user_pilot_ids)
							{
								if (id == m_pilotStatusList[target].m_saveData.user_pilot_id)
								{
									flag = false;
									break;
								}
							}
							if(!flag){ break; }
						}
						if (m_pilotStatusList[target].m_saveData.lock_flag == 1)
						{
							flag = false;
						}
						m_iconListItem[target].NoSelect(!flag);
						break;
					case UseType.EnhanceMaterial:
						foreach (var d in StorageData.m_userData.team_data)
						{
							foreach (var id in d.user_pilot_ids)
							{
								if (id == m_pilotStatusList[target].m_saveData.user_pilot_id)
								{
									flag = false;
									break;
								}
							}
							foreach (var id in d.support_user_pilot_ids)
							{
								if (id == m_pilotStatusList[target].m_saveData.user_pilot_id)
								{
									flag = false;
									break;
								}
							}
							if(!flag){ break; }
						}
						if (m_pilotStatusList[target].m_saveData.user_pilot_id == EnhanceConf.BasePilotData.user_pilot_id || m_pilotStatusList[target].m_saveData.lock_flag == 1)
						{
							flag = false;
						}
						m_iconListItem[target].NoSelect(!flag);
						break;
				}
				break;
			case SelectType.Parts:
				switch (m_useType)
				{
					case UseType.Sale:
						// Sale mode binds the long press to the part dialog again, as CreateList
						// does.
						m_iconListItem[target].LongPressCB = PartInfoDiaLog;
						if (m_partStatusList[target].m_saveData.lock_flag == 1)
						{
							m_iconListItem[target].NoSelect(true);
						}
						else
						{
							m_iconListItem[target].NoSelect(false);
						}
						break;
					case UseType.EnhanceMaterial:
						if (m_partStatusList[target].m_saveData.lock_flag == 1)
						{
							m_iconListItem[target].NoSelect(true);
						}
						else
						{
							m_iconListItem[target].NoSelect(false);
						}
						break;
				}
				break;
		}
	}
	/// <summary>
	/// Destroys the current grid and rebuilds it for CurSelectType, then sets the tabs, title,
	/// ticker and bottom info for the mode. Icons fill 5 columns per row and columnMax rows per
	/// page. A new page is started when the row counter reaches columnMax, and pages sit 630 units
	/// apart along the grid.
	/// </summary>
	private void CreateList()
	{
		// Destroying a page also destroys the icons parented to it.
		if (m_iconListBGObjs != null)
		{
			foreach (var obj in m_iconListBGObjs)
			{
				Destroy(obj);
			}
			m_iconListBGObjs.Clear();
		}
		m_iconListBGObjs = new List<GameObject>();
		int columnCount = 0;
		int rowCount = 0;
		int setColumn = 0;
		// The first page always exists, so an empty list still shows one page labelled 1/1.
		GameObject bgObject = Instantiate(m_iconListBG) as GameObject;
		bgObject.transform.parent = m_listgrid;
		bgObject.transform.localScale = Vector3.one;
		bgObject.transform.localPosition = new Vector3(0, -14, 0);
		m_iconListBGObjs.Add(bgObject);
		// Despite its name, columnMax is the row limit per page: 4 rows (20 icons) normally, and 5
		// rows (25 icons) in EnhanceBase and List, which have no bottom info. In those two modes
		// the first row moves up by (560 - 452) * 0.5 = 54 with the default sizes.
		int columnMax = 4;
		float baseY = m_listIconBaseY;

		// The panel is reset before the offset applied at the end of this method, so repeated
		// rebuilds do not push it further down each time.
		m_bottomInfoPanel.transform.localPosition = Vector3.zero;
		switch (m_useType)
		{
			case UseType.EnhanceBase:
			case UseType.List:
				columnMax = 5;
				baseY += (m_longPixelY - m_shortPixelY) * 0.5f;
				break;
			default:
				break;
		}
		switch (CurSelectType)
		{
			case SelectType.Unit:
				// The last pushed sort name is the current one. It sets the label and decides
				// which stat the second info line shows.
				int unitSortIndex = StorageData.UnitSortNameList.Count - 1;
				if (unitSortIndex < 0)
				{
					unitSortIndex = 0;
				}
				m_sortlabel.text = StorageData.UnitSortNameList[unitSortIndex];
				m_listNum = StorageData.m_msSaveDataList.Count;
				// The array is sized from StorageData's count, while the loop walks
				// m_unitStatusList; the two counts agree whenever SetUpStatusList built the list
				// from that same save list.
				m_iconListItem = new UnitIconListItem[m_listNum];
				m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].ms_max_num;
				for (int idx = 0; idx < m_unitStatusList.Count; idx++)
				{
					// A new page starts at the top of the iteration. With 4 rows, icon index 20
					// finds rowCount 4 and starts page 2 at x 630.
					if (rowCount >= columnMax)
					{
						setColumn++;
						rowCount = 0;
						bgObject = Instantiate(m_iconListBG) as GameObject;
						bgObject.transform.parent = m_listgrid.transform;
						bgObject.transform.localScale = Vector3.one;
						bgObject.transform.localPosition = new Vector3((setColumn * 630), -14, 0);
						m_iconListBGObjs.Add(bgObject);
					}
					GameObject iconListItem = Instantiate(m_unitListItemPrefab) as GameObject;
					iconListItem.transform.parent = m_iconListBGObjs[setColumn].transform;
					iconListItem.transform.localScale = Vector3.one;
					iconListItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					// The five columns land at x -205, -103, -1, 101 and 203, and rows step 106
					// units down from baseY.
					iconListItem.transform.localPosition = new Vector3((columnCount * 102) - 205, rowCount * -106 + baseY, 0);
					m_iconListItem[idx] = iconListItem.GetComponent<UnitIconListItem>();
					// uniqID links the tap callbacks back to this index in the status list.
					m_iconListItem[idx].uniqID = idx;
					m_iconListItem[idx].itemSelectCB = OnIconSelect;
					// List mode leaves the long press unbound; in every other mode it opens the
					// detail view.
					if (m_useType != UseType.List)
					{
						m_iconListItem[idx].LongPressCB = DetailShortCut;
					}
					bool isDressup = true;
					bool flag = false;
					bool isInfo = false;
					string content = string.Empty;
					int infoCount = 0;
					switch (m_useType)
					{
						// A unit cannot be sold while it is in any team, locked or customised.
						case UseType.Sale:
							{
								isDressup = true;
								foreach (var d in StorageData.m_userData.team_data)
								{
									if (d.user_ms_ids.Any(id => id == m_unitStatusList[idx].m_saveData.user_ms_id)) { isDressup = false; break; }
									if (d.support_user_ms_ids.Any(id => id == m_unitStatusList[idx].m_saveData.user_ms_id)) { isDressup = false; break; }
								}
								if (m_unitStatusList[idx].m_saveData.lock_flag == 1) { isDressup = false; }
								if (CustomPartsCommon.isCustomize(m_unitStatusList[idx].m_saveData)) isDressup = false;
								if (!isDressup) m_iconListItem[idx].NoSelect();
							}
							// Entries already in m_sellListState get their check restored, so
							// returning to a tab shows earlier choices.
							foreach (var data in m_sellListState)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (data.m_msData.user_ms_id == m_unitStatusList[idx].m_saveData.user_ms_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
							break;
						// Team members stay selectable but are marked as in use.
						case UseType.EnhanceBase:
							flag = false;
							foreach (var d in StorageData.m_userData.team_data)
							{
								foreach (var id in d.user_ms_ids)
								{
									if (id == m_unitStatusList[idx].m_saveData.user_ms_id)
									{
										flag = true;
										break;
									}
								}
								foreach (var id in d.support_user_ms_ids)
								{
									if (id == m_unitStatusList[idx].m_saveData.user_ms_id)
									{
										flag = true;
										break;
									}
								}
								if (flag) { break; }
							}
							m_iconListItem[idx].Used(flag);
							// Units whose master id is 100000 or above are blocked as enhancement
							// bases.
							if (m_unitStatusList[idx].m_baseParam.ms_mst_id >= 100000)
							{
								m_iconListItem[idx].NoSelect();
							}
							break;
						// A unit is blocked as a material when it is in a team, is the base
						// itself, is locked or is customised; entries already in
						// EnhanceConf.Materials get their check restored.
						case UseType.EnhanceMaterial:
							{
								isDressup = true;
								foreach (var d in StorageData.m_userData.team_data)
								{
									foreach (var id in d.user_ms_ids)
									{
										if (id == m_unitStatusList[idx].m_saveData.user_ms_id)
										{
											isDressup = false;
											break;
										}
									}
									foreach (var id in d.support_user_ms_ids)
									{
										if (id == m_unitStatusList[idx].m_saveData.user_ms_id)
										{
											isDressup = false;
											break;
										}
									}
									if(!isDressup){ break; }
								}
								if (m_unitStatusList[idx].m_saveData.user_ms_id == EnhanceConf.BaseMSData.user_ms_id || m_unitStatusList[idx].m_saveData.lock_flag == 1) { isDressup = false; }
								if (CustomPartsCommon.isCustomize(m_unitStatusList[idx].m_saveData)) isDressup = false;
								if (!isDressup) m_iconListItem[idx].NoSelect();
							}
							// While the base's cap can still be raised, copies of the same master
							// as the base show their rarity's break rate. level_break_rate is
							// scaled by 0.01, so a value of 2500 shows 25%.
							if (m_limitBreakFlag && StorageData.m_msBaseParamDict[EnhanceConf.BaseMSData.ms_mst_id].ms_mst_id == m_unitStatusList[idx].m_baseParam.ms_mst_id)
							{
								float breakRate = StorageData.m_rarityBaseParamDict[m_unitStatusList[idx].m_baseParam.rarity].level_break_rate * 0.01f;
								content = breakRate + "%";
								isInfo = true;
							}
							if (isInfo)
							{
								infoCount++;
							}
							foreach (var data in EnhanceConf.Materials)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (m_unitStatusList[idx].m_saveData.user_ms_id == data.m_msData.user_ms_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
							break;
						// Only customised units are blocked here; every other unit stays
						// selectable as a customize target.
						case UseType.CustomizeBase:
							if (CustomPartsCommon.isCustomize(m_unitStatusList[idx].m_saveData))
							{
								//改修にロックがかかっているものはできない。
								isDressup = false;
								m_iconListItem[idx].NoSelect(!isDressup);
							}
							break;
					}
					// The first info line is the level. A second line shows cost, HP, attack or
					// defence when the current sort is one of those four, and any break-rate text
					// comes last.
					List<string> infoList = new List<string>();
					infoList.Add("Lv." + m_unitStatusList[idx].m_saveData.level);
					switch (StorageData.UnitSortNameList[unitSortIndex])
					{
						case "コスト順":
							infoList.Add(m_unitStatusList[idx].m_baseParam.cost.ToString());
							break;
						case "HP順":
							infoList.Add(m_unitStatusList[idx].m_hp.ToString());
							break;
						case "攻撃力順":
							infoList.Add(m_unitStatusList[idx].m_atk.ToString());
							break;
						case "防御力順":
							infoList.Add(m_unitStatusList[idx].m_def.ToString());
							break;
					}
					if (content != string.Empty)
					{
						infoList.Add(content);
					}
					m_iconListItem[idx].SetInfo(infoList.ToArray(), isInfo);
					// Unit icons always pass the new mark as set, and the lock mark follows
					// lock_flag; the last argument reflects whether custom parts are equipped.
					Texture thumbnail = null;
					bool isTentativeReceipt = false;
                    bool isNew = true;
					bool isLock = false;
					if (m_unitStatusList[idx].m_saveData.lock_flag == 1)
					{
						isLock = true;
					}
					m_iconListItem[idx].SetIcon(thumbnail, isTentativeReceipt, isNew, isLock, CustomPartsCommon.isCustomPertsEquipment(m_unitStatusList[idx].m_saveData));
					// The thumbnail is loaded by master id, and the limit-break count comes from
					// the master and save data together.
					m_iconListItem[idx].LoadThumbnail(m_unitStatusList[idx].m_baseParam.ms_mst_id, UnitIconListItem.IconType.Unit, null);
					m_iconListItem[idx].SetLimitBreakNum(StorageData.GetLevelBreakNum(m_unitStatusList[idx].m_baseParam, m_unitStatusList[idx].m_saveData));
					// columnCount wraps at 5 and advances rowCount, which the page check at the
					// top of the next iteration reads.
					columnCount++;
					if (columnCount >= 5)
					{
						columnCount = 0;
						rowCount++;
					}
				}
				break;
			case SelectType.Pilot:
				// The pilot branch uses the same page layout as the unit branch, with
				// pilot-specific selection rules and info lines.
				int pilotSortIndex = StorageData.PilotSortNameList.Count - 1;
				if (pilotSortIndex < 0)
				{
					pilotSortIndex = 0;
				}
				m_sortlabel.text = StorageData.PilotSortNameList[pilotSortIndex];
				m_listNum = StorageData.m_pilotSaveDataList.Count;
				m_iconListItem = new UnitIconListItem[m_listNum];
				m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].pilot_max_num;
				for (int idx = 0; idx < m_pilotStatusList.Count; idx++)
				{
					if (rowCount >= columnMax)
					{
						setColumn++;
						rowCount = 0;
						bgObject = Instantiate(m_iconListBG) as GameObject;
						bgObject.transform.parent = m_listgrid.transform;
						bgObject.transform.localScale = Vector3.one;
						bgObject.transform.localPosition = new Vector3((setColumn * 630), -14, 0);
						m_iconListBGObjs.Add(bgObject);
					}
					GameObject iconListItem = Instantiate(m_unitListItemPrefab) as GameObject;
					iconListItem.transform.parent = m_iconListBGObjs[setColumn].transform;
					iconListItem.transform.localScale = Vector3.one;
					iconListItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					iconListItem.transform.localPosition = new Vector3((columnCount * 102) - 205, rowCount * -106 + baseY, 0);
					m_iconListItem[idx] = iconListItem.GetComponent<UnitIconListItem>();
					m_iconListItem[idx].uniqID = idx;
					m_iconListItem[idx].itemSelectCB = OnIconSelect;
					if (m_useType != UseType.List)
					{
						m_iconListItem[idx].LongPressCB = DetailShortCut;
					}
					bool isDressup = true;
					bool flag = false;
					bool isInfo = false;
					string content = string.Empty;
					int infoCount = 0;
					switch (m_useType)
					{
						case UseType.Sale:
							{
								isDressup = true;
								foreach (var d in StorageData.m_userData.team_data)
								{
									if (d.user_pilot_ids.Any(id => id == m_pilotStatusList[idx].m_saveData.user_pilot_id)) { isDressup = false; break; }
									if (d.support_user_pilot_ids.Any(id => id == m_pilotStatusList[idx].m_saveData.user_pilot_id)) { isDressup = false; break; }
								}
								if (m_pilotStatusList[idx].m_saveData.lock_flag == 1) { isDressup = false; }
								if (!isDressup) m_iconListItem[idx].NoSelect();
							}
							foreach (var data in m_sellListState)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (data.m_pilotData.user_pilot_id == m_pilotStatusList[idx].m_saveData.user_pilot_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
							break;
						// A pilot in a team stays selectable as a base but is marked as in use.
						case UseType.EnhanceBase:
							flag = false;
							foreach (var d in StorageData.m_userData.team_data)
							{
								foreach (var id in d.user_pilot_ids)
								{
									if (id == m_pilotStatusList[idx].m_saveData.user_pilot_id)
									{
										flag = true;
										break;
									}
								}
								foreach (var id in d.support_user_pilot_ids)
								{
									if (id == m_pilotStatusList[idx].m_saveData.user_pilot_id)
									{
										flag = true;
										break;
									}
								}
								if (flag) { break; }
							}
							m_iconListItem[idx].Used(flag);
							// A pilot is also blocked as a base when its master id is 100000 or
							// above, or when its level equals the master's level[1].
							if (m_pilotStatusList[idx].m_baseParam.pilot_mst_id >= 100000)
							{
								m_iconListItem[idx].NoSelect();
							}
							else if (m_pilotStatusList[idx].m_saveData.level == m_pilotStatusList[idx].m_baseParam.level[1])
							{
								m_iconListItem[idx].NoSelect();
							}
                            break;
						case UseType.EnhanceMaterial:
							{
								isDressup = true;
								foreach (var d in StorageData.m_userData.team_data)
								{
									foreach (var id in d.user_pilot_ids)
									{
										if (id == m_pilotStatusList[idx].m_saveData.user_pilot_id)
										{
											isDressup = false;
											break;
										}
									}
									foreach (var id in d.support_user_pilot_ids)
									{
										if (id == m_pilotStatusList[idx].m_saveData.user_pilot_id)
										{
											isDressup = false;
											break;
										}
									}
									if(!isDressup){ break; }
								}
								if (m_pilotStatusList[idx].m_saveData.user_pilot_id == EnhanceConf.BasePilotData.user_pilot_id || m_pilotStatusList[idx].m_saveData.lock_flag == 1) { isDressup = false; }
								if (!isDressup) m_iconListItem[idx].NoSelect();
							}
							// A copy with the same master as the base shows the rarity break rate.
							// Separately, when the pilot's first skill exists in the skill master
							// and is one of the five listed skill ids, a fixed percentage replaces
							// that text, because it is assigned afterwards.
							if (m_limitBreakFlag)
							{
								if (StorageData.m_pilotBaseParamDict[EnhanceConf.BasePilotData.pilot_mst_id].pilot_mst_id == m_pilotStatusList[idx].m_baseParam.pilot_mst_id)
								{
									float breakRate = StorageData.m_rarityBaseParamDict[m_pilotStatusList[idx].m_baseParam.rarity].level_break_rate * 0.01f;
									content = breakRate + "%";
									isInfo = true;
								}
								// The skill lookup is guarded with ContainsKey, so a pilot whose
								// first skill is missing from the skill master simply shows no
								// skill percentage.
								if (StorageData.m_skillBaseParamDict.ContainsKey(m_pilotStatusList[idx].m_baseParam.skill_id[0]))
								{
									switch (StorageData.m_skillBaseParamDict[m_pilotStatusList[idx].m_baseParam.skill_id[0]].skill_id)
									{
										case 5186:
											content = "5%";
											isInfo = true;
											break;
										case 5187:
											content = "10%";
											isInfo = true;
											break;
										case 5188:
											content = "15%";
											isInfo = true;
											break;
										case 5189:
											content = "20%";
											isInfo = true;
											break;
										case 5190:
											content = "25%";
											isInfo = true;
											break;
									}
								}
							}
							if (isInfo)
							{
								infoCount++;
							}
							foreach (var data in EnhanceConf.Materials)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (m_pilotStatusList[idx].m_saveData.user_pilot_id == data.m_pilotData.user_pilot_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
							break;
					}
					List<string> infoList = new List<string>();
					infoList.Add("Lv." + m_pilotStatusList[idx].m_saveData.level);
					// The second line follows the current pilot sort: cost, or one of the four
					// attack-correction values.
					switch (StorageData.PilotSortNameList[pilotSortIndex])
					{
						case "コスト順":
							infoList.Add(m_pilotStatusList[idx].m_baseParam.cost.ToString());
							break;
						case "近距離攻撃補正順":
							infoList.Add(m_pilotStatusList[idx].m_atkS.ToString());
							break;
						case "中距離攻撃補正順":
							infoList.Add(m_pilotStatusList[idx].m_atkM.ToString());
							break;
						case "遠距離攻撃補正順":
							infoList.Add(m_pilotStatusList[idx].m_atkL.ToString());
							break;
						case "特殊攻撃補正順":
							infoList.Add(m_pilotStatusList[idx].m_atkX.ToString());
							break;
					}
					if (content != string.Empty)
					{
						infoList.Add(content);
					}
					m_iconListItem[idx].SetInfo(infoList.ToArray(), isInfo);
					Texture thumbnail = null;
					bool isTentativeReceipt = false;
                    bool isNew = true;
					bool isLock = false;
					if (m_pilotStatusList[idx].m_saveData.lock_flag == 1)
					{
						isLock = true;
					}
					// Pilot icons receive no customize flag, and their thumbnail load also gets
					// the save entry.
					m_iconListItem[idx].SetIcon(thumbnail, isTentativeReceipt, isNew, isLock);
					m_iconListItem[idx].LoadThumbnail(m_pilotStatusList[idx].m_baseParam.pilot_mst_id, UnitIconListItem.IconType.Pilot, m_pilotStatusList[idx].m_saveData);
					m_iconListItem[idx].SetLimitBreakNum(StorageData.GetLevelBreakNum(m_pilotStatusList[idx].m_baseParam, m_pilotStatusList[idx].m_saveData));
					columnCount++;
					if (columnCount >= 5)
					{
						columnCount = 0;
						rowCount++;
					}
				}
				break;
			// Enhancement parts show their stack count. Sale and material choices are matched by
			// part_mst_id, so one check covers the whole stack. The long press opens the part
			// dialog only in Sale and EnhanceMaterial mode, never the detail view.
			case SelectType.EnhanceParts:
				m_listNum = StorageData.m_buildupPartSaveDataList.Count;
				m_iconListItem = new UnitIconListItem[m_listNum];
				m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].part_max_num;
				m_sortlabel.text = m_enhancePtSortText;
				for (int idx = 0; idx < m_enhancePtStatusList.Count; idx++)
				{
					if (rowCount >= columnMax)
					{
						setColumn++;
						rowCount = 0;
						bgObject = Instantiate(m_iconListBG) as GameObject;
						bgObject.transform.parent = m_listgrid.transform;
						bgObject.transform.localScale = Vector3.one;
						bgObject.transform.localPosition = new Vector3((setColumn * 630), -14, 0);
						m_iconListBGObjs.Add(bgObject);
					}
					GameObject iconListItem = Instantiate(m_unitListItemPrefab) as GameObject;
					iconListItem.transform.parent = m_iconListBGObjs[setColumn].transform;
					iconListItem.transform.localScale = Vector3.one;
					iconListItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
					iconListItem.transform.localPosition = new Vector3((columnCount * 102) - 205, rowCount * -106 + baseY, 0);
					m_iconListItem[idx] = iconListItem.GetComponent<UnitIconListItem>();
					m_iconListItem[idx].uniqID = idx;
					m_iconListItem[idx].itemSelectCB = OnIconSelect;
                    bool isInfo = false;
                    string content = string.Empty;
                    int infoCount = 0;
					switch (m_useType)
					{
						case UseType.Sale:
							m_iconListItem[idx].LongPressCB = PartInfoDiaLog;
                            if (m_enhancePtStatusList[idx].m_buildSaveData.lock_flag == 1) { m_iconListItem[idx].NoSelect(); }
                            foreach (var data in m_sellListState)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (data.m_buildPartData.part_mst_id == m_enhancePtStatusList[idx].m_buildSaveData.part_mst_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
							break;
						case UseType.EnhanceMaterial:
							m_iconListItem[idx].LongPressCB = PartInfoDiaLog;
                            foreach (var data in EnhanceConf.Materials)
                            {
                                if (data.m_mateType == CurSelectType)
                                {
                                    if (m_enhancePtStatusList[idx].m_buildSaveData.part_mst_id == data.m_buildPartData.part_mst_id)
                                    {
                                        m_iconListItem[idx].Check(true);
                                        break;
                                    }
                                }
                            }
                            // Which buildup_part_type values are blocked depends on whether the
                            // enhancement base is a unit or a pilot.
                            switch (EnhanceConf.m_selectType)
                            {
                                case EnhanceConf.SelectType.Unit:
                                    if (m_enhancePtStatusList[idx].m_baseParam.buildup_part_type == 11)
                                    {
                                        m_iconListItem[idx].NoSelect();
                                    }
                                    break;
                                case EnhanceConf.SelectType.Pilot:
                                    if (m_enhancePtStatusList[idx].m_baseParam.buildup_part_type == 10 
                                        || m_enhancePtStatusList[idx].m_baseParam.buildup_part_type == 0)
                                    {
                                        m_iconListItem[idx].NoSelect();
                                    }
                                    break;
                            }
                            if (m_enhancePtStatusList[idx].m_buildSaveData.lock_flag == 1)
                            {
                                m_iconListItem[idx].NoSelect();
                            }

                            // While the base's cap can still be raised, parts whose
                            // item_effect_type is 3 show item_effect_volume as a percentage.
                            // SetBottomValue uses the same test to count them as limit-break
                            // items.
                            if (m_limitBreakFlag && m_enhancePtStatusList[idx].m_baseParam.item_effect_type == 3)
                            {
                                content = m_enhancePtStatusList[idx].m_baseParam.item_effect_volume + "%";
                                isInfo = true;
                            }
                            if (isInfo)
                            {
                                infoCount++;
                            }
                            break;
                    }
                    List<string> infoList = new List<string>();
                    // The info line is the stack size, for example ×12.
                    infoList.Add("×" + m_enhancePtStatusList[idx].m_buildSaveData.num);
                    if (content != string.Empty)
                    {
                        infoList.Add(content);
                    }
                    m_iconListItem[idx].SetInfo(infoList.ToArray(), isInfo);
                    Texture thumbnail = null;
                    bool isTentativeReceipt = false;
                    bool isNew = true;
                    bool isLock = false;
                    if (m_enhancePtStatusList[idx].m_buildSaveData.lock_flag == 1)
                    {
                        isLock = true;
                    }
                    m_iconListItem[idx].SetIcon(thumbnail, isTentativeReceipt, isNew, isLock);
                    m_iconListItem[idx].LoadThumbnail(m_enhancePtStatusList[idx].m_baseParam.part_mst_id, UnitIconListItem.IconType.Part, null);
                    columnCount++;
                    if (columnCount >= 5)
                    {
                        columnCount = 0;
                        rowCount++;
                    }
                }
                break;
            // Development parts follow the same rules as enhancement parts, reading m_saveData
            // instead of m_buildSaveData and with no base-type block.
            case SelectType.Parts:
                m_listNum = StorageData.m_partSaveDataList.Count;
                m_iconListItem = new UnitIconListItem[m_listNum];
                m_sortlabel.text = m_partSortText;
                m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].part_max_num;
                for (int idx = 0; idx < m_partStatusList.Count; idx++)
                {
                    if (rowCount >= columnMax)
                    {
                        setColumn++;
                        rowCount = 0;
                        bgObject = Instantiate(m_iconListBG) as GameObject;
                        bgObject.transform.parent = m_listgrid.transform;
                        bgObject.transform.localScale = Vector3.one;
                        bgObject.transform.localPosition = new Vector3((setColumn * 630), -14, 0);
                        m_iconListBGObjs.Add(bgObject);
                    }
                    GameObject iconListItem = Instantiate(m_unitListItemPrefab) as GameObject;
                    iconListItem.transform.parent = m_iconListBGObjs[setColumn].transform;
                    iconListItem.transform.localScale = Vector3.one;
                    iconListItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                    iconListItem.transform.localPosition = new Vector3((columnCount * 102) - 205, rowCount * -106 + baseY, 0);
                    m_iconListItem[idx] = iconListItem.GetComponent<UnitIconListItem>();
                    m_iconListItem[idx].uniqID = idx;
                    m_iconListItem[idx].itemSelectCB = OnIconSelect;
                    bool isInfo = false;
                    string content = string.Empty;
                    int infoCount = 0;
                    switch (m_useType)
                    {
                        case UseType.Sale:
                            m_iconListItem[idx].LongPressCB = PartInfoDiaLog;
                            if (m_partStatusList[idx].m_saveData.lock_flag == 1) { m_iconListItem[idx].NoSelect(); }
                            foreach (var data in m_sellListState)
                            {
                                if (data.m_mateType == CurSelectType)
                                {
                                    if (data.m_partData.part_mst_id == m_partStatusList[idx].m_saveData.part_mst_id)
                                    {
                                        m_iconListItem[idx].Check(true);
                                        break;
                                    }
                                }
                            }
                            break;
                        case UseType.EnhanceMaterial:
                            m_iconListItem[idx].LongPressCB = PartInfoDiaLog;
                            foreach (var data in EnhanceConf.Materials)
                            {
                                if (data.m_mateType == CurSelectType)
                                {
                                    if (m_partStatusList[idx].m_saveData.part_mst_id == data.m_partData.part_mst_id)
                                    {
                                        m_iconListItem[idx].Check(true);
                                        break;
                                    }
                                }
                            }
                            if (m_partStatusList[idx].m_saveData.lock_flag == 1)
                            {
                                m_iconListItem[idx].NoSelect();
                            }
                            if (m_limitBreakFlag && m_partStatusList[idx].m_baseParam.item_effect_type == 3)
                            {
                                content = m_partStatusList[idx].m_baseParam.item_effect_volume + "%";
                                isInfo = true;
                            }
                            if (isInfo)
                            {
                                infoCount++;
                            }
                            break;
                    }
                    List<string> infoList = new List<string>();
                    infoList.Add("×" + m_partStatusList[idx].m_saveData.num);
                    if (content != string.Empty)
                    {
                        infoList.Add(content);
                    }
                    m_iconListItem[idx].SetInfo(infoList.ToArray(), isInfo);
                    Texture thumbnail = null;
                    bool isTentativeReceipt = false;
                    bool isNew = true;
                    bool isLock = false;
                    if (m_partStatusList[idx].m_saveData.lock_flag == 1)
                    {
                        isLock = true;
                    }
                    m_iconListItem[idx].SetIcon(thumbnail, isTentativeReceipt, isNew, isLock);
                    m_iconListItem[idx].LoadThumbnail(m_partStatusList[idx].m_baseParam.part_mst_id, UnitIconListItem.IconType.Part, null);
                    columnCount++;
                    if (columnCount >= 5)
                    {
                        columnCount = 0;
                        rowCount++;
                    }
                }
                break;
			// Only blueprints with num above 0 get icons, but each icon is stored at its list
			// index. Skipped slots in m_iconListItem therefore stay null, while uniqID still
			// indexes m_bluepriStatusList.
			case SelectType.Blueprint:
				m_listNum = StorageData.m_blueprintSaveDataList.Count;
				m_iconListItem = new UnitIconListItem[m_listNum];
				m_sortlabel.text = m_bPriSortText;
				int listCount = 0;
				for (int idx = 0; idx < m_bluepriStatusList.Count; idx++)
				{
					// Blueprints reduced to 0, for example by a sale, disappear from the grid here
					// although they stay in the list.
					if (m_bluepriStatusList[idx].m_saveData.num > 0)
					{
						listCount++;
						if (rowCount >= columnMax)
						{
							setColumn++;
							rowCount = 0;
							bgObject = Instantiate(m_iconListBG) as GameObject;
							bgObject.transform.parent = m_listgrid.transform;
							bgObject.transform.localScale = Vector3.one;
							bgObject.transform.localPosition = new Vector3((setColumn * 630), -14, 0);
							m_iconListBGObjs.Add(bgObject);
						}
						GameObject iconListItem = Instantiate(m_unitListItemPrefab) as GameObject;
						iconListItem.transform.parent = m_iconListBGObjs[setColumn].transform;
						iconListItem.transform.localScale = Vector3.one;
						iconListItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
						iconListItem.transform.localPosition = new Vector3((columnCount * 102) - 205, rowCount * -106 + baseY, 0);
						m_iconListItem[idx] = iconListItem.GetComponent<UnitIconListItem>();
						m_iconListItem[idx].uniqID = idx;
						m_iconListItem[idx].itemSelectCB = OnIconSelect;
						bool isInfo = false;
						string content = string.Empty;
						int infoCount = 0;
						List<string> infoList = new List<string>();
						infoList.Add("×" + m_bluepriStatusList[idx].m_saveData.num);
						if (content != string.Empty)
						{
							infoList.Add(content);
						}
						m_iconListItem[idx].SetInfo(infoList.ToArray(), isInfo);
						Texture thumbnail = null;
						// The tentative mark shows whether development is possible now, and the
						// new mark shows whether develop_flag is non-zero. The thumbnail is loaded
						// by list index, not by master id.
						bool isTentativeReceipt = StorageData.DevelopPossibleCheck(m_bluepriStatusList[idx].m_saveData.blueprint_mst_id);
                        bool isNew = m_bluepriStatusList[idx].m_saveData.develop_flag != 0;
						bool isLock = false;
						m_iconListItem[idx].SetIcon(thumbnail, isTentativeReceipt, isNew, isLock);
						m_iconListItem[idx].LoadThumbnail(idx, UnitIconListItem.IconType.BluePrint, null);
						columnCount++;
						if (columnCount >= 5)
						{
							columnCount = 0;
							rowCount++;
						}
						// In Sale mode, blueprints already in the sell list get their check
						// restored, matched by blueprint_mst_id.
						if (m_useType == UseType.Sale)
						{
							foreach (var data in m_sellListState)
							{
								if (data.m_mateType == CurSelectType)
								{
									if (data.m_blueprintData.blueprint_mst_id == m_bluepriStatusList[idx].m_saveData.blueprint_mst_id)
									{
										m_iconListItem[idx].Check(true);
										break;
									}
								}
							}
						}
					}
				}
				// Counts shown blueprints only. Twelve entries with three at zero show 9/999 with
				// the default maximum.
				m_possessionValue.text = listCount + "/" + m_bluePrintlistMax;
				break;
		}
		// setColumn is the last page index. A 45-icon list at 20 per page ends with setColumn 2,
		// giving three pages and the label 1/3.
		m_pageMax = setColumn + 1;
		m_pageValue.text = 1 + "/" + m_pageMax.ToString();
		m_scrollView.ResetPosition();
		// Makes Update re-centre on the remembered page once any transition has finished.
		m_screenSwitchActive = true;
		// Sets the tab layout, ticker number, title and bottom info for each mode. The layout code
		// after this switch reads m_bottomInfo.activeSelf, so it must be decided here first.
		switch (m_useType)
		{
			case UseType.EnhanceBase:
				m_unitButton.gameObject.SetActive(true);
				m_unitButton.transform.localPosition = m_2ButtonPos[0];
				m_charaButton.gameObject.SetActive(true);
				m_charaButton.transform.localPosition = m_2ButtonPos[1];
				m_partsButton.gameObject.SetActive(false);
				m_b_printButton.gameObject.SetActive(false);
				m_enhancePtButton.gameObject.SetActive(false);

				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_tickerUpdate.SetScreenNumber(m_enhanceBase_Unit);
						m_titleBoardScript.SetTitle("強化ユニット選択", OnBackButton);
						break;
					case SelectType.Pilot:
						m_tickerUpdate.SetScreenNumber(m_enhanceBase_Pilot);
						m_titleBoardScript.SetTitle("強化キャラ選択", OnBackButton);
						break;
				}
				m_bottomInfo.SetActive(false);
				break;
			// Five tabs, filling slots 0 to 4 in the order unit, pilot, enhancement parts,
			// development parts, blueprint.
			case UseType.List:
				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_tickerUpdate.SetScreenNumber(m_list_Unit);
						break;
					case SelectType.Pilot:
						m_tickerUpdate.SetScreenNumber(m_list_Pilot);
						break;
					case SelectType.Parts:
						m_tickerUpdate.SetScreenNumber(m_list_Parts);
						break;
					case SelectType.EnhanceParts:
						m_tickerUpdate.SetScreenNumber(m_list_Parts);
						break;
					case SelectType.Blueprint:
						m_tickerUpdate.SetScreenNumber(m_list_BluePrint);
						break;
				}
				m_unitButton.gameObject.SetActive(true);
				m_unitButton.transform.localPosition = m_5ButtonPos[0];
				m_charaButton.gameObject.SetActive(true);
				m_charaButton.transform.localPosition = m_5ButtonPos[1];
				m_partsButton.gameObject.SetActive(true);
				m_partsButton.transform.localPosition = m_5ButtonPos[3];
				m_b_printButton.gameObject.SetActive(true);
				m_b_printButton.transform.localPosition = m_5ButtonPos[4];
				m_enhancePtButton.gameObject.SetActive(true);
				m_enhancePtButton.transform.localPosition = m_5ButtonPos[2];

				// Five tabs get narrower sprites and colliders; each collider copies its height
				// and depth from the blueprint tab's collider.
				m_unitButtonSpr.width = 180;
				m_unitButtonCol.size = new Vector3(130, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
				m_charaButtonSpr.width = 180;
				m_charaButtonCol.size = new Vector3(130, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
				m_partsButtonSpr.width = 180;
				m_partsButtonCol.size = new Vector3(130, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
				m_b_printButtonSpr.width = 180;
				m_b_printButtonCol.size = new Vector3(130, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
                m_enhancePtButtonSpr.width = 180;
                m_enhancePtButtonCol.size = new Vector3(130, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);

                m_titleBoardScript.SetTitle("所有リスト", OnBackButton);
				m_bottomInfo.SetActive(false);
				break;
			// A unit base offers units, enhancement parts and development parts as materials, and
			// a pilot base offers pilots and enhancement parts.
			case UseType.EnhanceMaterial:
				switch (EnhanceConf.m_selectType)
				{
					case EnhanceConf.SelectType.Unit:
						m_unitButton.gameObject.SetActive(true);
						m_unitButton.transform.localPosition = m_3ButtonPos[0];
						m_charaButton.gameObject.SetActive(false);
						m_partsButton.gameObject.SetActive(true);
						m_partsButton.transform.localPosition = m_3ButtonPos[2];
                        m_b_printButton.gameObject.SetActive(false);
                        m_enhancePtButton.gameObject.SetActive(true);
                        m_enhancePtButton.transform.localPosition = m_3ButtonPos[1];
                        break;
					case EnhanceConf.SelectType.Pilot:
						m_unitButton.gameObject.SetActive(false);
						m_charaButton.gameObject.SetActive(true);
						m_charaButton.transform.localPosition = m_2ButtonPos[0];
						m_partsButton.gameObject.SetActive(false);
						m_b_printButton.gameObject.SetActive(false);
                        m_enhancePtButton.gameObject.SetActive(true);
                        m_enhancePtButton.transform.localPosition = m_2ButtonPos[1];
                        break;
				}
				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_tickerUpdate.SetScreenNumber(m_enhanceMaterial_Unit);
						break;
					case SelectType.Pilot:
						m_tickerUpdate.SetScreenNumber(m_enhanceMaterial_Pilot);
						break;
					case SelectType.Parts:
						m_tickerUpdate.SetScreenNumber(m_enhanceMaterial_Parts);
						break;
					case SelectType.EnhanceParts:
						m_tickerUpdate.SetScreenNumber(m_enhanceMaterial_Parts);
						break;
				}
				m_titleBoardScript.SetTitle("強化素材選択", OnBackButton);
				// Three lines, level forecast, total experience and required funds, matching the
				// three values SetBottomValue writes.
				m_bottomInfoTitle.text = "" +
					 "Lv.：\n" +
					 "合計経験値：\n" +
					 "必要資金：";
				// The background is made taller and the value column shifted to fit the three-line
				// layout.
				m_bottomInfoBG.height = 105;
				m_bottomInfoBG.transform.localPosition = new Vector3(m_bottomInfoBG.transform.localPosition.x, -37, m_bottomInfoBG.transform.localPosition.z);
				m_bottomInfoValue.transform.localPosition = new Vector3(100, m_bottomInfoValue.transform.localPosition.y, m_bottomInfoValue.transform.localPosition.z);
				m_bottomInfoValUnit.gameObject.SetActive(true);
				SetBottomValue();
				m_bottomInfo.SetActive(true);
				break;
			// Four tabs, with the blueprint tab hidden; the sprites and colliders are wider than
			// in List mode.
			case UseType.Sale:
				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_tickerUpdate.SetScreenNumber(m_sale_Unit);
						break;
					case SelectType.Pilot:
						m_tickerUpdate.SetScreenNumber(m_sale_Pilot);
						break;
					case SelectType.Blueprint:
						m_tickerUpdate.SetScreenNumber(m_sale_Blueprint);
						break;
					case SelectType.Parts:
						m_tickerUpdate.SetScreenNumber(m_sale_Parts);
						break;
					case SelectType.EnhanceParts:
						m_tickerUpdate.SetScreenNumber(m_sale_Parts);
						break;
				}
				m_unitButton.gameObject.SetActive(true);
				m_unitButton.transform.localPosition = m_4ButtonPos[0];
				m_charaButton.gameObject.SetActive(true);
				m_charaButton.transform.localPosition = m_4ButtonPos[1];
				m_partsButton.gameObject.SetActive(true);
				m_partsButton.transform.localPosition = m_4ButtonPos[3];
				m_b_printButton.gameObject.SetActive(false);
				m_enhancePtButton.gameObject.SetActive(true);
				m_enhancePtButton.transform.localPosition = m_4ButtonPos[2];
				m_unitButtonSpr.width = 210;
				m_unitButtonCol.size = new Vector3(150, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
				m_charaButtonSpr.width = 210;
				m_charaButtonCol.size = new Vector3(150, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
				m_partsButtonSpr.width = 210;
				m_partsButtonCol.size = new Vector3(150, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);
                m_enhancePtButtonSpr.width = 210;
                m_enhancePtButtonCol.size = new Vector3(150, m_b_printButtonCol.size.y, m_b_printButtonCol.size.z);

                m_titleBoardScript.SetTitle("売却", OnBackButton);
				m_bottomInfoTitle.text = "" +
						"選択数：\n" +
						"合計売却額：";
				// Selected count over the maximum on the first line and total price on the second,
				// for example 3/20 and then 450.
				m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
						m_totalPrice;
				m_bottomInfo.SetActive(true);
				m_bottomInfoValUnit.gameObject.SetActive(false);
				break;
			case UseType.CustomizeBase:
				m_unitButton.gameObject.SetActive(true);
				m_unitButton.transform.localPosition = m_3ButtonPos[1];
				m_charaButton.gameObject.SetActive(false);
				m_partsButton.gameObject.SetActive(false);
				m_b_printButton.gameObject.SetActive(false);
				m_enhancePtButton.gameObject.SetActive(false);
				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_tickerUpdate.SetScreenNumber(m_customize_Unit);
						m_titleBoardScript.SetTitle("カスタマイズ対象選択", OnBackButton);
						break;
				}
				m_bottomInfo.SetActive(false);
				break;
			// Tabs follow m_tabEnable, and the caller's title, back callback and ticker id replace
			// the per-mode values.
			case UseType.CommonSelector:
				m_unitButton.gameObject.SetActive(m_tabEnable[ (int)SelectType.Unit ]);
				m_charaButton.gameObject.SetActive(m_tabEnable[ (int)SelectType.Pilot ]);
				m_partsButton.gameObject.SetActive(m_tabEnable[ (int)SelectType.Parts ]);
				m_b_printButton.gameObject.SetActive(m_tabEnable[ (int)SelectType.Blueprint ]);
				m_enhancePtButton.gameObject.SetActive(m_tabEnable[ (int)SelectType.EnhanceParts ]);
				m_bottomInfo.SetActive(false);
				m_titleBoardScript.SetTitle(m_titleName, m_backButtonCallback);
				m_tickerUpdate.SetScreenNumber(m_tickerUpdateId);
				break;
		}

		// Without bottom info, each page background is stretched to 560 and moved by (452 - 560) *
		// 0.5 = -54 with the default sizes. Pages are freshly instantiated, so the shift never
		// adds up across rebuilds.
		for (int i = 0; i < m_iconListBGObjs.Count; i++)
        {
            if (!m_bottomInfo.activeSelf)
            {
                m_iconListBGObjs[i].GetComponent<UISprite>().height = m_longPixelY;
                Vector3 setPos = m_iconListBGObjs[i].transform.localPosition;
                setPos.y = setPos.y + ((m_shortPixelY - m_longPixelY) * 0.5f);
                m_iconListBGObjs[i].transform.localPosition = setPos;
            }
        }
        // The bottom panel drops by the full difference of -108; it was reset to zero earlier in
        // this method.
        if (!m_bottomInfo.activeSelf)
        {
            Vector3 setPos = m_bottomInfoPanel.transform.localPosition;
            setPos.y = setPos.y + (m_shortPixelY - m_longPixelY);
            m_bottomInfoPanel.transform.localPosition = setPos;
        }
        // The hint object is recreated after every rebuild.
        HintStart();
    }
    /**
     * マイリスト画面から遷移してきた時は強化画面にとりあえず送る				
     **/
	private void OnIconSelect(int uniqId)
	{
		// Handles a tap on icon uniqId according to the mode; uniqId indexes the status list of
		// the current tab.
		switch (m_useType)
		{
			case UseType.EnhanceBase:
				if (m_iconListItem[uniqId].IsNoSelect == false)
				{
					switch (CurSelectType)
					{
						case SelectType.Unit:
							EnhanceConf.m_selectType = EnhanceConf.SelectType.Unit;
							EnhanceConf.SetBaseUnit(m_unitStatusList[uniqId].m_saveData);
							break;
						case SelectType.Pilot:
							EnhanceConf.m_selectType = EnhanceConf.SelectType.Pilot;
							EnhanceConf.SetBasePilot(m_pilotStatusList[uniqId].m_saveData);
							break;
					}
					// m_nextSceneNo overrides the destination for one use only and is then
					// cleared, so later taps go back to the default scene.
					if (m_nextSceneNo != SceneNo.Invalid) {
						SceneManager.Push(m_nextSceneNo);
						m_nextSceneNo = SceneNo.Invalid;
					} else {
						SceneManager.Push(SceneNo.EnhanceConf);
					}
					// The current scene is destroyed only after the hide transition has finished,
					// through NextScene.
					ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
				}
				break;
			case UseType.EnhanceMaterial:
				// && binds tighter than ||. A tap is accepted when the icon is selectable and
				// fewer than 10 materials are chosen, or whenever the icon is already checked, so
				// a chosen material can always be removed.
				if (m_iconListItem[uniqId].IsNoSelect == false && EnhanceConf.Materials.Count < 10 || m_iconListItem[uniqId].IsCheck)
            {
					// Experience is computed here only for units and pilots; stackable parts get
					// theirs in SelectNumCB once the count is known.
					EnhanceConf.MaterialState setMaterial = new EnhanceConf.MaterialState();
					setMaterial.m_mateType = CurSelectType;
                    int setExp	= 0;
					switch (CurSelectType) {
                        case SelectType.Unit:
                            setMaterial.m_msData = m_unitStatusList[uniqId].m_saveData;			//選ばれたユニットの情報が入る
                            setExp = StorageData.EnhanceExp(StorageData.GetMasterDataMsm(setMaterial.m_msData.user_ms_id).material_type
                                , setMaterial.m_msData.level, StorageData.GetMasterDataMsm(setMaterial.m_msData.user_ms_id).rarity);
                            break;
                        case SelectType.Pilot:
                            setMaterial.m_pilotData = m_pilotStatusList[uniqId].m_saveData;
                            setExp = StorageData.EnhanceExp(StorageData.GetMasterDataPilot(setMaterial.m_pilotData.user_pilot_id).material_type
                                , setMaterial.m_pilotData.level, StorageData.GetMasterDataPilot(setMaterial.m_pilotData.user_pilot_id).rarity);
                            break;
                        case SelectType.Parts:
                            setMaterial.m_partData = m_partStatusList[uniqId].m_saveData;
                            break;
                        case SelectType.EnhanceParts:
                            setMaterial.m_buildPartData = m_enhancePtStatusList[uniqId].m_buildSaveData;
                            break;
                    }
                    // Stackable items open the quantity picker instead of toggling.
                    if (setMaterial.m_mateType == SelectType.Parts || setMaterial.m_mateType == SelectType.EnhanceParts)
                    {
                        m_sortWindowObj = Instantiate(m_sortWindowPrefab) as GameObject;
                        m_sortWindowObj.transform.parent = this.transform.parent;
                        m_sortWindowObj.transform.localScale = Vector3.one;
                        m_sortWindowObj.transform.localPosition = Vector3.zero;
                        SortWindow sortWindow = m_sortWindowObj.GetComponent<SortWindow>();
                        int defaultUseNum = 1;
                        m_firstSelect = true;
                        
                        // If the same stack is already a material, its old contribution leaves the
                        // totals now and its count becomes the picker's default, so SelectNumCB
                        // can add the new count back. At 20 exp per piece, 3 chosen and the picker
                        // set to 5, for example, 60 leaves now and 100 comes back, a net gain of
                        // 40.
                        var data = EnhanceConf.Materials;
                        for (int i = 0; i < data.Count; i++)
                        {
                            var partMaterial = data[i];
                            if (partMaterial.m_mateType == CurSelectType)
                            {
                                if (setMaterial.m_mateType == SelectType.Parts)
                                {
                                    if (setMaterial.m_partData.part_mst_id == partMaterial.m_partData.part_mst_id)
                                    {
                                        m_firstSelect = false;
                                        defaultUseNum = partMaterial.m_partUseNum;
                                        int partExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[partMaterial.m_partData.part_mst_id].material_type
                                            , 1, StorageData.m_partBaseParamDict[partMaterial.m_partData.part_mst_id].rarity);
                                        m_totalExp -= partExp * partMaterial.m_partUseNum;
                                        m_totalfound -= StorageData.GetEnhancedFunds(m_baseLv, partMaterial.m_partUseNum);
                                        break;
                                    }
                                }
                                else if (setMaterial.m_mateType == SelectType.EnhanceParts)
                                {
                                    if (setMaterial.m_buildPartData.part_mst_id == partMaterial.m_buildPartData.part_mst_id)
                                    {
                                        m_firstSelect = false;
                                        defaultUseNum = partMaterial.m_partUseNum;
                                        int partExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[partMaterial.m_buildPartData.part_mst_id].material_type
                                            , 1, StorageData.m_partBaseParamDict[partMaterial.m_buildPartData.part_mst_id].rarity);
                                        m_totalExp -= partExp * partMaterial.m_partUseNum;
                                        m_totalfound -= StorageData.GetEnhancedFunds(m_baseLv, partMaterial.m_partUseNum);
                                        break;
                                    }
                                }
                            }
                        }
                        // The index and the pending material are kept for SelectNumCB, which
                        // answers the picker later.
                        m_selectId = uniqId;
                        m_addMaterial = setMaterial;
                        sortWindow.itemSelectCB = SelectNumCB;
                        if (setMaterial.m_mateType == SelectType.Parts)
                        {
                            // The picker's range tops out at the owned count of the stack.
                            sortWindow.CenterItem(defaultUseNum.ToString(), SortWindow.SortType.NumSelect, (int)setMaterial.m_partData.num);
                        }
                        else if (setMaterial.m_mateType == SelectType.EnhanceParts)
                        {
                            sortWindow.CenterItem(defaultUseNum.ToString(), SortWindow.SortType.NumSelect, (int)setMaterial.m_buildPartData.num);
                        }
                        // A stack not chosen before gives the picker "0" as its previous value.
                        if (m_firstSelect)
                        {
                            sortWindow.SetBeforeSort("0");
                        }
                    }
                    else
                    {
                        // Units and pilots toggle directly. Each one adds or removes its
                        // experience and one fund unit at the base level.
                        if (m_iconListItem[uniqId].IsCheck)
                        {
                            m_iconListItem[uniqId].Check(false);
                            EnhanceConf.RemoveMaterial(setMaterial);
							m_totalfound -= StorageData.GetEnhancedFunds(m_baseLv, 1);
							m_totalExp -= setExp;
						}
						else
                        {
                            m_iconListItem[uniqId].Check(true);
							EnhanceConf.SetMaterial(setMaterial);
							m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, 1);
							m_totalExp += setExp;
						}
						SetBottomValue();
					}
				}
				break;
			case UseType.Sale:
				// Uses the same precedence as the material case: a checked icon can always be
				// tapped again, and a new entry needs free room below m_maxSellNum.
				if (m_iconListItem[uniqId].IsNoSelect == false && m_sellListState.Count < m_maxSellNum || m_iconListItem[uniqId].IsCheck)
				{
					//売却値関連
					int price = 0;
					// The sell price is the master price plus coefficient × (level - 1)²,
					// truncated to int. Price 100, coefficient 3 and level 5 give 100 + 48 = 148.
					// Parts use base 0 for the level term, so it is always 0 for them, and
					// blueprints use disposal_price alone.
					int coefficient = 0;
					int levelPrice = 0;
					SellListState setSellList = new SellListState();
					setSellList.m_mateType = CurSelectType;
					switch (CurSelectType) {
                        case SelectType.Unit:
                            price = m_unitStatusList[uniqId].m_baseParam.price;
                            coefficient = StorageData.m_materialTypeBaseParamDict[m_unitStatusList[uniqId].m_baseParam.material_type].coefficient;
                            levelPrice = (int)(coefficient * Mathf.Pow(m_unitStatusList[uniqId].m_saveData.level - 1, 2));
                            setSellList.m_msData = m_unitStatusList[uniqId].m_saveData;
                            break;
                        case SelectType.Pilot:
                            price = m_pilotStatusList[uniqId].m_baseParam.price;
                            coefficient = StorageData.m_materialTypeBaseParamDict[m_pilotStatusList[uniqId].m_baseParam.material_type].coefficient;
                            levelPrice = (int)(coefficient * Mathf.Pow(m_pilotStatusList[uniqId].m_saveData.level - 1, 2));
                            setSellList.m_pilotData = m_pilotStatusList[uniqId].m_saveData;
                            break;
                        case SelectType.Parts:
                            price = m_partStatusList[uniqId].m_baseParam.price;
                            coefficient = StorageData.m_materialTypeBaseParamDict[m_partStatusList[uniqId].m_baseParam.material_type].coefficient;
                            levelPrice = (int)(coefficient * Mathf.Pow(0, 2));
                            setSellList.m_partData = m_partStatusList[uniqId].m_saveData;
                            break;
                        case SelectType.EnhanceParts:
                            price = m_enhancePtStatusList[uniqId].m_baseParam.price;
                            coefficient = StorageData.m_materialTypeBaseParamDict[m_enhancePtStatusList[uniqId].m_baseParam.material_type].coefficient;
                            levelPrice = (int)(coefficient * Mathf.Pow(0, 2));
                            setSellList.m_buildPartData = m_enhancePtStatusList[uniqId].m_buildSaveData;
                            break;
                        case SelectType.Blueprint:
							price = m_bluepriStatusList[uniqId].m_baseParam.disposal_price;
							setSellList.m_blueprintData = m_bluepriStatusList[uniqId].m_saveData;
							break;
					}
                    // Stacks open the picker. A stack already in the sell list first leaves the
                    // count and price, so SelectNumCB can add it back with the new quantity.
                    if (CurSelectType == SelectType.Parts || CurSelectType == SelectType.EnhanceParts || CurSelectType == SelectType.Blueprint)
                    {
                        m_sortWindowObj = Instantiate(m_sortWindowPrefab) as GameObject;
                        m_sortWindowObj.transform.parent = this.transform.parent;
                        m_sortWindowObj.transform.localScale = Vector3.one;
                        m_sortWindowObj.transform.localPosition = Vector3.zero;
                        SortWindow sortWindow = m_sortWindowObj.GetComponent<SortWindow>();
                        int defaultUseNum = 1;
                        m_firstSelect = true;
                        foreach (var data in m_sellListState)
                        {
                            if (data.m_mateType == CurSelectType)
                            {
                                if (CurSelectType == SelectType.Parts)
                                {
									if (setSellList.m_partData.part_mst_id == data.m_partData.part_mst_id)
									{
										m_firstSelect = false;
										defaultUseNum = data.m_partUseNum;
										m_totalSelect--;
										m_totalPrice -= (price + levelPrice) * defaultUseNum;
										break;
									}
								}
								else if (CurSelectType == SelectType.EnhanceParts)
								{
									if (setSellList.m_buildPartData.part_mst_id == data.m_buildPartData.part_mst_id)
									{
										m_firstSelect = false;
										defaultUseNum = data.m_partUseNum;
										m_totalSelect--;
										m_totalPrice -= (price + levelPrice) * defaultUseNum;
										break;
									}
								}
								else if (CurSelectType == SelectType.Blueprint)
								{
									if (setSellList.m_blueprintData.blueprint_mst_id == data.m_blueprintData.blueprint_mst_id)
									{
										m_firstSelect = false;
										defaultUseNum = data.m_partUseNum;
										m_totalSelect--;
										m_totalPrice -= (price + levelPrice) * defaultUseNum;
										break;
									}
								}
							}
                        }
                        // The index and the pending entry are kept for SelectNumCB.
                        m_selectId = uniqId;
                        m_addSellList = setSellList;
						sortWindow.itemSelectCB = SelectNumCB;
                        if (CurSelectType == SelectType.Parts)
                        {
                            sortWindow.CenterItem(defaultUseNum.ToString(), SortWindow.SortType.NumSelect, (int)setSellList.m_partData.num);
                        }
                        else if (CurSelectType == SelectType.EnhanceParts)
                        {
                            sortWindow.CenterItem(defaultUseNum.ToString(), SortWindow.SortType.NumSelect, (int)setSellList.m_buildPartData.num);
                        }
                        else if (CurSelectType == SelectType.Blueprint)
                        {
                            sortWindow.CenterItem(defaultUseNum.ToString(), SortWindow.SortType.NumSelect, (int)setSellList.m_blueprintData.num);
                        }
                        if (m_firstSelect)
                        {
                            sortWindow.SetBeforeSort("0");
                        }
                    }
					else if (!m_iconListItem[uniqId].IsNoSelect)
					{
						if (m_iconListItem[uniqId].IsCheck)
						{
							m_iconListItem[uniqId].Check(false);

							m_totalSelect--;
							m_totalPrice -= price + levelPrice;
							RemoveSellList(setSellList);
						}
						else
						{
							m_iconListItem[uniqId].Check(true);
							m_totalSelect++;
							m_totalPrice += price + levelPrice;
							SetSellListState(setSellList, 1);
						}
						m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
						m_totalPrice;
					}
				}
				break;
			// Hands the chosen unit to CustomizeScene and leaves for the next scene.
			case UseType.CustomizeBase:
				if (m_iconListItem[uniqId].IsNoSelect == false)
				{
					switch (CurSelectType)
					{
						case SelectType.Unit:
							EnhanceConf.m_selectType = EnhanceConf.SelectType.Unit;
							CustomizeScene.setData(m_unitStatusList[uniqId].m_saveData);
							break;
					}
					// The two static flags are set only when a one-time destination override is in
					// use.
					if (m_nextSceneNo != SceneNo.Invalid) {
						CustomizeScene.no_connect = true;//CustomizeSceneClassにいる人が接続をしていいと言っているかどうか。
						CustomizeScene.noDelete = true;//CustomizeSceneClassを削除するかどうか。
						SceneManager.Push(m_nextSceneNo);
						m_nextSceneNo = SceneNo.Invalid;
					} else {
						SceneManager.Push(SceneNo.EnhanceConf);
					}
					ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
				}
				break;
			// In List mode a tap opens information instead of selecting. Units and pilots go to
			// the detail view, parts open the dialog, and blueprints open the development screen.
			case UseType.List:
				m_selectId = uniqId;
				m_lockButton.SetActive(true);
				m_selectButton.SetActive(false);
				m_bluePriStatus.SetActive(false);
				bool isPartDialog = false;
				switch (CurSelectType)
				{
					case SelectType.Unit:
						DetailShortCut(uniqId);
						break;
					case SelectType.Pilot:
						DetailShortCut(uniqId);
						break;
					case SelectType.Parts:
						if (m_partStatusList[uniqId].m_saveData.lock_flag == 1)
						{
							m_lockText.text = "ロック解除";
						}
						else
						{
							m_lockText.text = "ロックする";
						}
						m_unitStatus.SetActive(false);
						m_pilotStatus.SetActive(false);
						m_partStatus.SetActive(true);
						m_detailButton.SetActive(false);
						// The detail button is hidden for parts, and the back button takes its
						// place.
						m_backButton.transform.localPosition = m_detailButton.transform.localPosition;
						SetPartInfo(m_partStatusList[m_selectId].m_baseParam);
						isPartDialog = true;
						break;
					case SelectType.EnhanceParts:
						if (m_enhancePtStatusList[uniqId].m_buildSaveData.lock_flag == 1)
						{
							m_lockText.text = "ロック解除";
						}
						else
						{
							m_lockText.text = "ロックする";
						}
						m_unitStatus.SetActive(false);
						m_pilotStatus.SetActive(false);
						m_partStatus.SetActive(true);
						m_detailButton.SetActive(false);
						m_backButton.transform.localPosition = m_detailButton.transform.localPosition;
						SetPartInfo(m_enhancePtStatusList[m_selectId].m_baseParam);
						isPartDialog = true;
						break;
					case SelectType.Blueprint:
						// The blueprint's master row is handed to the development screen before
						// leaving.
						UnitDevelopmentConf.m_selectBlueprint = StorageData.m_blueprintBaseParamDict[m_bluepriStatusList[m_selectId].m_saveData.blueprint_mst_id];
						SceneManager.Push(SceneNo.UnitDevelopmentConf);
						ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
						break;
				}
				// Scales the dialog in from zero. onFinished is cleared so that a close callback
				// left over from an earlier close does not fire when this opening tween ends.
				if (isPartDialog)
				{
					m_dialogTexture.mainTexture = m_iconListItem[m_selectId].m_iconObj.mainTexture;
					m_dialogObj.SetActive(true);
					m_dialogTw.transform.localScale = Vector3.zero;
					m_dialogTw.from = Vector3.zero;
					m_dialogTw.to = Vector3.one;
					m_dialogTw.enabled = true;
					m_dialogTw.onFinished.Clear();
					m_dialogTw.ResetToBeginning();
					ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
				}
				// The dialog's select button is suspended when the icon is blocked or marked as
				// over cost.
				if (m_iconListItem[m_selectId].IsNoSelect == true || m_iconListItem[m_selectId].IsCostOver == true)
				{
					m_selectButton.GetComponent<UIButtonControllerScript>().suspend = true;
				}
				else
				{
					m_selectButton.GetComponent<UIButtonControllerScript>().suspend = false;
				}
				break;
			// Stores the tapped wrapper for the Get...Info methods, then notifies the caller.
			case UseType.CommonSelector:
				switch (CurSelectType)
				{
					case SelectType.Unit:
                        m_selectUnitInfo = m_unitStatusList[uniqId];
						break;
					case SelectType.Pilot:
                        m_selectPilotInfo = m_pilotStatusList[uniqId];
                        break;
					case SelectType.Parts:
                        m_selectPartsInfo = m_partStatusList[uniqId];
                        break;
					case SelectType.Blueprint:
                        m_selectBluepriInfo = m_bluepriStatusList[uniqId];
                        break;
					case SelectType.EnhanceParts:
                        m_selectEnhancePtInfo = m_enhancePtStatusList[uniqId];
                         break;
				}
				// A selector opened without a callback only records the pick.
				if (m_iconTouchCallback != null) {
					m_iconTouchCallback();
				}
				break;
		}	//switch end (m_useType)
	}

	private void SetPartInfo(s_part_base_param _baseParam_)
	{
		// Fills the part status text with the name, the experience one piece gives at level 1, and
		// the recovery amount. The {1} and {2} placeholders sit inside the templates passed to
		// LanguageManager.getText, so translated templates must keep those indices for
		// string.Format to fill.
		string lineFeed = Environment.NewLine;
		string expText = "獲得経験値：{1}";
		string healText = "ＨＰ回復量：{2}";
        expText = LanguageManager.getText(expText);
        healText = LanguageManager.getText(healText);
		m_partValue.text = string.Format("{0}" + lineFeed + expText + lineFeed + healText
			, _baseParam_.name, StorageData.EnhanceExp(StorageData.m_partBaseParamDict[_baseParam_.part_mst_id].material_type, 1, _baseParam_.rarity), _baseParam_.recovery);

	}
    private void PartInfoDiaLog(int uniqID)
    {
		// Long-press handler. isSelectOK is cleared here, and OnDiaLogBackButton sets it back in
		// Sale and EnhanceMaterial modes.
		m_iconListItem[uniqID].isSelectOK = false;
        m_selectId = uniqID;
        // The lock and select buttons stay hidden, so this dialog only shows information.
        m_lockButton.SetActive(false);
        m_selectButton.SetActive(false);
        m_bluePriStatus.SetActive(false);
        m_unitStatus.SetActive(false);
        m_pilotStatus.SetActive(false);
        m_partStatus.SetActive(true);
        m_detailButton.SetActive(false);
        m_backButton.transform.localPosition = m_detailButton.transform.localPosition;
        m_dialogTexture.mainTexture = m_iconListItem[m_selectId].m_iconObj.mainTexture;
        switch (CurSelectType)
        {
            case SelectType.Parts:
                if (m_partStatusList[m_selectId].m_saveData.lock_flag == 1)
                {
					m_lockText.text = "ロック解除";
				}
                else
                {
					m_lockText.text = "ロックする";
				}
                SetPartInfo(m_partStatusList[m_selectId].m_baseParam);
                break;
            case SelectType.EnhanceParts:
                if (m_enhancePtStatusList[m_selectId].m_buildSaveData.lock_flag == 1)
                {
					m_lockText.text = "ロック解除";
				}
                else
                {
					m_lockText.text = "ロックする";
				}
                SetPartInfo(m_enhancePtStatusList[m_selectId].m_baseParam);
                break;
        }
        m_dialogObj.SetActive(true);
        m_dialogTw.transform.localScale = Vector3.zero;
        m_dialogTw.from = Vector3.zero;
        m_dialogTw.to = Vector3.one;
        m_dialogTw.enabled = true;
        m_dialogTw.onFinished.Clear();
        m_dialogTw.ResetToBeginning();
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
    }
    private void SelectNumCB(string numName)
    {
        // Receives the quantity picker's answer and destroys the picker first.
        if (m_sortWindowObj != null)
        {
            Destroy(m_sortWindowObj);
        }
        // int.Parse throws FormatException if the picked text is not a whole number.
        int addValue = int.Parse(numName);
		switch (m_useType)
		{
			case UseType.EnhanceMaterial:
				// A count of 0 removes the material; the old contribution already left the totals
				// in OnIconSelect.
				if (addValue == 0)
				{
					m_iconListItem[m_selectId].Check(false);
					EnhanceConf.RemoveMaterial(m_addMaterial);
				}
				else
				{
					m_iconListItem[m_selectId].Check(true);
					m_addMaterial.m_partUseNum = addValue;
					int setExp = 0;
					switch (CurSelectType)
					{
						case SelectType.Parts:
							// A false result from UpdataPartMaterial means the stack is not a
							// material yet, so it is added.
							if (!EnhanceConf.UpdataPartMaterial(m_addMaterial.m_partData.part_mst_id, addValue))
							{
								EnhanceConf.SetMaterial(m_addMaterial);
							}
							setExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[m_addMaterial.m_partData.part_mst_id].material_type
								, 1, StorageData.m_partBaseParamDict[m_addMaterial.m_partData.part_mst_id].rarity);
							break;
                        case SelectType.EnhanceParts:
                            if (!EnhanceConf.UpdataPartMaterial(m_addMaterial.m_buildPartData.part_mst_id, addValue))
                            {
                                EnhanceConf.SetMaterial(m_addMaterial);
                            }
                            setExp = StorageData.EnhanceExp(StorageData.m_partBaseParamDict[m_addMaterial.m_buildPartData.part_mst_id].material_type
                                , 1, StorageData.m_partBaseParamDict[m_addMaterial.m_buildPartData.part_mst_id].rarity);
                            break;
                    }
					// The new count's experience and funds are added back. Example: 25 exp per
					// piece × 4 adds 100.
					m_totalExp += setExp * addValue;
					m_totalfound += StorageData.GetEnhancedFunds(m_baseLv, addValue);
				}
				SetBottomValue();
				break;
			case UseType.Sale:
				// A count of 0 removes the entry; if the stack had been chosen, OnIconSelect
				// already took it out of the count and price.
				if (addValue == 0)
				{
					m_iconListItem[m_selectId].Check(false);
					RemoveSellList(m_addSellList);
				}
				else
				{
					m_iconListItem[m_selectId].Check(true);
					SetSellListState(m_addSellList ,addValue);
					// This increment balances the decrement OnIconSelect made for a stack that was
					// already chosen, so re-picking a stack keeps the entry count unchanged.
					m_totalSelect ++;
					//売却値関連
					int setPrice = 0;	//パーツの売却価格
					int addPrice = 0;	//パーツの追加売却額
					switch (CurSelectType)
					{
						case SelectType.Parts:
							setPrice = m_partStatusList[m_selectId].m_baseParam.price;
							addPrice = StorageData.m_materialTypeBaseParamDict[m_partStatusList[m_selectId].m_baseParam.material_type].coefficient;
							break;
						case SelectType.EnhanceParts:
							setPrice = m_enhancePtStatusList[m_selectId].m_baseParam.price;
							addPrice = StorageData.m_materialTypeBaseParamDict[m_enhancePtStatusList[m_selectId].m_baseParam.material_type].coefficient;
							break;
						case SelectType.Blueprint:
							setPrice = m_bluepriStatusList[m_selectId].m_baseParam.disposal_price;
							break;
					}
					// The level term is always 0 for stacks, so the added price is the unit price
					// times the count, for example 50 × 3 = 150.
					int levelPrice = (int)(addPrice * Mathf.Pow(0, 2));
					m_totalPrice += (setPrice + levelPrice) * addValue;
				}
				m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
					m_totalPrice;
				break;
		}
	}
	public void OnSortButton()
	{
		// Opens the sort picker only when no picker is open. Quantity pickers share
		// m_sortWindowObj, so an open one also blocks this.
		if (m_sortWindowObj == null)
		{
			m_sortWindowObj = Instantiate(m_sortWindowPrefab) as GameObject;
			m_sortWindowObj.transform.parent = this.transform.parent;
			m_sortWindowObj.transform.localScale = Vector3.one;
			m_sortWindowObj.transform.localPosition = Vector3.zero;
			SortWindow sortWindow = m_sortWindowObj.GetComponent<SortWindow>();
            sortWindow.itemSelectCB = SortDecision;
            string sortText = string.Empty;
            SortWindow.SortType setSortType = SortWindow.SortType.UnitSelect;
            switch (CurSelectType)
            {
                case SelectType.Unit:
                    // The last pushed sort name is the current one; an empty list falls back to
                    // index 0.
                    int unitIndex = StorageData.UnitSortNameList.Count > 0 ? StorageData.UnitSortNameList.Count - 1 : 0;
                    sortText = StorageData.UnitSortNameList[unitIndex];
                    setSortType = SortWindow.SortType.UnitSelect;
                    break;
                case SelectType.Pilot:
                    int pilotIndex = StorageData.PilotSortNameList.Count > 0 ? StorageData.PilotSortNameList.Count - 1 : 0;
                    sortText = StorageData.PilotSortNameList[pilotIndex];
                    setSortType = SortWindow.SortType.CharaSelect;
                    break;
                case SelectType.Parts:
                    sortText = m_partSortText;
                    setSortType = SortWindow.SortType.PartSelect;
                    break;
                case SelectType.EnhanceParts:
                    sortText = m_enhancePtSortText;
                    setSortType = SortWindow.SortType.PartSelect;
                    break;
                case SelectType.Blueprint:
					sortText = m_bPriSortText;
					setSortType = SortWindow.SortType.Develop;
					break;
			}
			sortWindow.CenterItem(sortText, setSortType);
		}
	}
	private void SortDecision(string sortName)
	{
		// Applies a chosen sort. The label changes at once, and the name is either pushed onto
		// StorageData's list (units, pilots) or kept in this screen's text fields (parts,
		// blueprints).
		m_sortlabel.text = sortName;
		if (m_sortWindowObj != null)
		{
			Destroy(m_sortWindowObj);
		}
		switch (CurSelectType)
		{
			case SelectType.Unit:
				StorageData.addUnitSortName(sortName);
				break;
			case SelectType.Pilot:
				StorageData.addPilotSortName(sortName);
				break;
			case SelectType.Parts:
				m_partSortText = sortName;
				break;
            case SelectType.EnhanceParts:
                m_enhancePtSortText = sortName;
                break;
            case SelectType.Blueprint:
				m_bPriSortText = sortName;
				break;
		}
		// Every current sort name is then written into this mode's fields of the app save data, so
		// Start restores them next time. CommonSelector has no case and saves nothing of its own.
		int unitIndex = StorageData.UnitSortNameList.Count - 1;
		int pilotIndex = StorageData.PilotSortNameList.Count - 1;
		if (unitIndex < 0)
		{
			unitIndex = 0;
		}
		if (pilotIndex < 0)
		{
			pilotIndex = 0;
		}
		string unitSortName = StorageData.UnitSortNameList[unitIndex];
		string pilotSortName = StorageData.PilotSortNameList[pilotIndex];
		switch (m_useType)
		{
			case UseType.EnhanceBase:
				StorageData.saveData.m_appData.m_enhanceBSelectSortStr_MS	= unitSortName;
				StorageData.saveData.m_appData.m_enhanceBSelectSortStr_PI	= pilotSortName;
				break;
            case UseType.EnhanceMaterial:
                StorageData.saveData.m_appData.m_enhanceMSelectSortStr_MS = unitSortName;
                StorageData.saveData.m_appData.m_enhanceMSelectSortStr_PI = pilotSortName;
                StorageData.saveData.m_appData.m_enhanceMSelectSortStr_PR = m_partSortText;
                StorageData.saveData.m_appData.m_enhanceMSelectSortStr_BUPR = m_enhancePtSortText;
                break;
			case UseType.List:
                StorageData.saveData.m_appData.m_listSelectSortStr_MS = unitSortName;
				StorageData.saveData.m_appData.m_listSelectSortStr_PI = pilotSortName;
				StorageData.saveData.m_appData.m_listSelectSortStr_PR = m_partSortText;
				StorageData.saveData.m_appData.m_listSelectSortStr_BL = m_bPriSortText;
                StorageData.saveData.m_appData.m_listSelectSortStr_BUPR = m_enhancePtSortText;
                break;
			case UseType.Sale:
                StorageData.saveData.m_appData.m_sellSelectSortStr_MS = unitSortName;
				StorageData.saveData.m_appData.m_sellSelectSortStr_PI = pilotSortName;
				StorageData.saveData.m_appData.m_sellSelectSortStr_PR = m_partSortText;
                StorageData.saveData.m_appData.m_sellSelectSortStr_BUPR = m_enhancePtSortText;
                break;
			case UseType.CustomizeBase:
                StorageData.saveData.m_appData.m_customizeBSelectSortStr_MS = unitSortName;
				StorageData.saveData.m_appData.m_customizeBSelectSortStr_PI = pilotSortName;
				break;
		}
        // After saving, only the current tab is re-sorted and rebuilt.
        StorageData.SaveApp();
        SortStatusList(CurSelectType);
		CreateList();
	}
	private void SortStatusList(SelectType selectType)
	{
		// Units and pilots are sorted inside StorageData. The other tabs switch on their stored
		// sort text, and an unknown or null text leaves the list unchanged.
		switch (selectType)
		{
			case SelectType.Unit:
				StorageData.unitSort(m_unitStatusList);
				break;
			case SelectType.Pilot:
				StorageData.pilotSort(m_pilotStatusList);
				break;
			case SelectType.Parts:
				switch (m_partSortText)
				{
					case "獲得順":
						// The comparers subtract keys or compare dates. List.Sort is not stable,
						// so entries with equal keys may change places between sorts.
						m_partStatusList.Sort((a, b) => a.m_getDateTime.CompareTo(b.m_getDateTime));
						break;
					case "ID順":
						m_partStatusList.Sort((a, b) => a.m_baseParam.part_mst_id - b.m_baseParam.part_mst_id);
						break;
					case "レアリティ順":
						m_partStatusList.Sort((a, b) => b.m_baseParam.rarity - a.m_baseParam.rarity);
						break;
					case "種類順":
						// Kind order sorts by the save entry's part_mst_id, descending.
						m_partStatusList.Sort((a, b) => b.m_saveData.part_mst_id - a.m_saveData.part_mst_id);
						break;
					case "所持数順":
						m_partStatusList.Sort((a, b) => b.m_saveData.num - a.m_saveData.num);
						break;
				}
				break;
            case SelectType.EnhanceParts:               //強化パーツ
                switch (m_enhancePtSortText)
                {
                    case "獲得順":
                        m_enhancePtStatusList.Sort((a, b) => a.m_getDateTime.CompareTo(b.m_getDateTime));
                        break;
                    case "ID順":
                        m_enhancePtStatusList.Sort((a, b) => a.m_baseParam.part_mst_id - b.m_baseParam.part_mst_id);
                        break;
                    case "レアリティ順":
                        m_enhancePtStatusList.Sort((a, b) => b.m_baseParam.rarity - a.m_baseParam.rarity);
                        break;
                    case "種類順":
                        m_enhancePtStatusList.Sort((a, b) => b.m_buildSaveData.part_mst_id - a.m_buildSaveData.part_mst_id);
                        break;
                    case "所持数順":
                        m_enhancePtStatusList.Sort((a, b) => b.m_buildSaveData.num - a.m_buildSaveData.num);
                        break;
                }
                break;
            case SelectType.Blueprint:
                // In debug builds, blueprints missing from the master data are reported in a
                // dialog, and the method returns before sorting or rebuilding m_bluepriStatusList.
                if (Debug.isDebugBuild) {
                    string ext = StorageData.ExistMsBaseParamStr();
					if (!string.IsNullOrEmpty(ext)) {
						string msg = string.Format(LanguageManager.getText("マスタに存在しない設計図データ\n「{0}」"), ext);
						CommonMessageDialogScript.Ref.OpenDialog(msg, "OK", false, delegate() { return; });
						return;				//表示させる処理だけにする。　
					}
                }

				// Sorts StorageData's own blueprint list, which other screens share. Each chain
				// orders by blueprint_mst_id first and then by the key; LINQ OrderBy is stable, so
				// ties on the key stay in id order. The acquisition sort compares 14-digit date
				// strings, which order the same way as the times they encode.
				switch (m_bPriSortText)
				{
					case "獲得順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(x => x.first_get_date).ToList();
						break;
					case "シリーズ順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].work).ToList();
						break;
					case "ID順":     
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).ToList();
						break;
					case "レアリティ順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].rarity).ToList();
						break;
					case "コスト順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].cost).ToList();
						break;
					case "開発可能順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderByDescending(x => StorageData.DevelopPossibleCheck(StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].blueprint_mst_id)).ToList();
						break;
					case "攻撃タイプ順":
						StorageData.m_blueprintSaveDataList = StorageData.m_blueprintSaveDataList.OrderBy(x => x.blueprint_mst_id).OrderBy(x => StorageData.m_msBaseParamDict[StorageData.m_blueprintBaseParamDict[x.blueprint_mst_id].ms_mst_id].battle_type).ToList();
						break;
				}
				// The wrapper list is rebuilt from the newly ordered save list, so the grid
				// follows the new order.
				string format = "yyyyMMddHHmmss";
				if (m_bluepriStatusList != null)
				{
					m_bluepriStatusList.Clear();
				}
				m_bluepriStatusList = new List<BlueprintStatus>();
				foreach (var data in StorageData.m_blueprintSaveDataList)
				{
					BlueprintStatus setData = new BlueprintStatus();
					setData.m_saveData = data;
					setData.m_baseParam = StorageData.m_blueprintBaseParamDict[data.blueprint_mst_id];
					setData.m_getDateTime = DateTime.ParseExact(data.first_get_date, format, null);
					m_bluepriStatusList.Add(setData);
				}
				break;
		}
	}
	public void DetailShortCut(int uniqID)
	{
		// Stores the entry and opens the detail view once the screen has hidden.
		m_selectId = uniqID;
		ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoScreen);
    }

	//タブ切り替え
	public void ChangeUnitButton()
	{
		// Switching to the current tab does nothing. In EnhanceBase mode the base type follows the
		// tab, so the material screen later uses the matching row of m_selectType. The list is
		// rebuilt only after the outgoing slide has finished.
		if (CurSelectType != SelectType.Unit)
		{
			if (m_useType == UseType.EnhanceBase)
			{
				m_baseEnhanceType = BaseEnhanceType.Unit;
			}
			CurSelectType = SelectType.Unit;
			ButtonColorChange();
			TabChangeMove(false, CreateListAndMove);
		}
	}
	public void ChangePilotButton()
	{
		if (CurSelectType != SelectType.Pilot)
		{
			if (m_useType == UseType.EnhanceBase)
			{
				m_baseEnhanceType = BaseEnhanceType.Pilot;
			}
			CurSelectType = SelectType.Pilot;
			ButtonColorChange();
			TabChangeMove(false, CreateListAndMove);
		}
	}
	public void ChangePartsButton()
	{
		if (CurSelectType != SelectType.Parts)
		{
			CurSelectType = SelectType.Parts;
			ButtonColorChange();
			TabChangeMove(false, CreateListAndMove);
		}
	}
	public void ChangeBlueprintButton()
	{
		if (CurSelectType != SelectType.Blueprint)
		{
			CurSelectType = SelectType.Blueprint;
			ButtonColorChange();
			TabChangeMove(false, CreateListAndMove);
		}
	}
	public void ChangeEnhancePartsButton()
	{
		if (CurSelectType != SelectType.EnhanceParts)
		{
			CurSelectType = SelectType.EnhanceParts;
			ButtonColorChange();
			TabChangeMove(false, CreateListAndMove);
        }
    }

    //ユニット情報
    public void UnitInfoScreen()
    {
        // Hides the list UI and builds the detail view for m_selectId. Only the Unit and Pilot
        // tabs create one.
        m_listRoot.SetActive(false);
        m_arrow.SetActive(false);
        m_bottomRoot.SetActive(false);
        m_sortButton.SetActive(false);
        m_topButtons.SetActive(false);
        m_topMessageWindow.SetActive(false);
        // Each detail view's click callback and the title's back action both lead to UnitInfoHide.
        switch (CurSelectType)
        {
            case SelectType.Unit:
                m_titleBoardScript.SetTitle("ユニット詳細", UnitInfoHide);
                GameObject unitInfo = GameObject.Instantiate(m_unitInfoPrefab) as GameObject;
                unitInfo.transform.parent = m_unitInfoRoot.transform;
                unitInfo.transform.localPosition = new Vector3(0f, -20f, 0f);
                unitInfo.transform.localScale = Vector3.one;
                m_unitInfo = unitInfo.GetComponent<UnitInfo>();
                m_unitInfo.OnClickCB = UnitInfoHide;
                m_unitInfo.EnableSpSkill(true);
                m_unitInfo.EnableRecGauge(false);
                // Box collider with centre offset and size for the detail view.
                m_unitInfo.SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));
                m_unitInfo.SetParameter(m_unitStatusList[m_selectId].m_saveData);
                break;
            case SelectType.Pilot:
                m_titleBoardScript.SetTitle("キャラ詳細", UnitInfoHide);
                GameObject pilotInfo = GameObject.Instantiate(m_pilotInfoPrefab) as GameObject;
                pilotInfo.transform.parent = m_unitInfoRoot.transform;
                pilotInfo.transform.localPosition = new Vector3(0f, -20f, 0f);
                pilotInfo.transform.localScale = Vector3.one;
                m_pilotInfo = pilotInfo.GetComponent<PilotInfo>();
                m_pilotInfo.OnClickCB = UnitInfoHide;
                m_pilotInfo.EnableSpSkill(true);
                m_pilotInfo.EnableSense(true);
                m_pilotInfo.SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));
                m_pilotInfo.SetParameter(m_pilotStatusList[m_selectId].m_saveData);
                break;
        }
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }
    public void UnitInfoHide()
    {
        // The detail view is torn down only after the hide transition, in UnitInfoDestroy.
        ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoDestroy);
    }
    public void UnitInfoDestroy()
    {
        // Restores the list UI. The message window goes through SetDispTopMessageWindow rather
        // than always being shown.
        m_listRoot.SetActive(true);
        m_arrow.SetActive(true);
        m_bottomRoot.SetActive(true);
        m_sortButton.SetActive(true);
        m_topButtons.SetActive(true);
		SetDispTopMessageWindow();
		switch (CurSelectType)
        {
            case SelectType.Unit:
                Destroy(m_unitInfo.gameObject);
                // Copies the entry's current lock_flag onto the icon.
                if (m_unitStatusList[m_selectId].m_saveData.lock_flag == 1)
                {
                    m_iconListItem[m_selectId].SetLock(true);
                }
                else {
                    m_iconListItem[m_selectId].SetLock(false);
                }
                // A checked entry that is now locked is unchecked, and its contribution is removed
                // with the same experience, fund and price formulas that OnIconSelect uses.
                if (m_unitStatusList[m_selectId].m_saveData.lock_flag == 1 && m_iconListItem[m_selectId].IsCheck) {
                    m_iconListItem[m_selectId].Check(false);
					switch (m_useType) {
                        case UseType.EnhanceMaterial:
                            EnhanceConf.MaterialState setMaterial = new EnhanceConf.MaterialState();
                            setMaterial.m_mateType = CurSelectType;
                            setMaterial.m_msData = m_unitStatusList[m_selectId].m_saveData;
                            int setExp = StorageData.EnhanceExp(m_unitStatusList[m_selectId].m_baseParam.material_type
                                , m_unitStatusList[m_selectId].m_saveData.level, m_unitStatusList[m_selectId].m_baseParam.rarity);
                            EnhanceConf.RemoveMaterial(setMaterial);
                            m_totalfound -= StorageData.GetEnhancedFunds(m_baseLv, 1);
                            m_totalExp -= setExp;
                            SetBottomValue();
                            break;
                        case UseType.Sale:
							int price = m_unitStatusList[m_selectId].m_baseParam.price;
							int coefficient = StorageData.m_materialTypeBaseParamDict[m_unitStatusList[m_selectId].m_baseParam.material_type].coefficient;
							int levelPrice = (int)(coefficient * Mathf.Pow(m_unitStatusList[m_selectId].m_saveData.level - 1, 2));
							SellListState setSellList = new SellListState();
							setSellList.m_mateType = CurSelectType;
							setSellList.m_msData = m_unitStatusList[m_selectId].m_saveData;
							m_totalSelect--;
							m_totalPrice -= price + levelPrice;
							RemoveSellList(setSellList);
							m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
							m_totalPrice;
							break;
					}
                }
				// Re-evaluates whether the icon may be chosen, since its lock may differ from when
				// the grid was built.
				IconStateUpdate( m_selectId );
				break;
            case SelectType.Pilot:
                Destroy(m_pilotInfo.gameObject);
                if (m_pilotStatusList[m_selectId].m_saveData.lock_flag == 1)
                {
                    m_iconListItem[m_selectId].SetLock(true);
                }
                else {
                    m_iconListItem[m_selectId].SetLock(false);
                }
                if (m_pilotStatusList[m_selectId].m_saveData.lock_flag == 1 && m_iconListItem[m_selectId].IsCheck) {
                    m_iconListItem[m_selectId].Check(false);
                    switch (m_useType) {
                        case UseType.EnhanceMaterial:
                            EnhanceConf.MaterialState setMaterial = new EnhanceConf.MaterialState();
                            setMaterial.m_mateType = CurSelectType;
                            setMaterial.m_pilotData = m_pilotStatusList[m_selectId].m_saveData;
                            int setExp = StorageData.EnhanceExp(m_pilotStatusList[m_selectId].m_baseParam.material_type
                                , m_pilotStatusList[m_selectId].m_saveData.level, m_pilotStatusList[m_selectId].m_baseParam.rarity);
                            EnhanceConf.RemoveMaterial(setMaterial);
                            m_totalfound -= StorageData.GetEnhancedFunds(m_baseLv, 1);
                            m_totalExp -= setExp;
                            SetBottomValue();
                            break;
                        case UseType.Sale:
							int price = m_pilotStatusList[m_selectId].m_baseParam.price;
							int coefficient = StorageData.m_materialTypeBaseParamDict[m_pilotStatusList[m_selectId].m_baseParam.material_type].coefficient;
							int levelPrice = (int)(coefficient * Mathf.Pow(m_pilotStatusList[m_selectId].m_saveData.level - 1, 2));
							SellListState setSellList = new SellListState();
							setSellList.m_mateType = CurSelectType;
							setSellList.m_pilotData = m_pilotStatusList[m_selectId].m_saveData;
							m_totalSelect--;
							m_totalPrice -= price + levelPrice;
							RemoveSellList(setSellList);
							m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
							m_totalPrice;
							break;
					}
                }
				IconStateUpdate( m_selectId );
                break;
        }
        // Restores the mode's title, which UnitInfoScreen replaced; the EnhanceMaterial and Sale
        // cases also show the bottom info again.
        switch (m_useType)
		{
			case UseType.CommonSelector:
				m_titleBoardScript.SetTitle(m_titleName, m_backButtonCallback);
				m_tickerUpdate.SetScreenNumber(m_tickerUpdateId);
				break;
			case UseType.CustomizeBase:
				m_titleBoardScript.SetTitle("カスタマイズ対象選択", OnBackButton);
				break;
			case UseType.EnhanceBase:
				switch (CurSelectType)
				{
					case SelectType.Unit:
						m_titleBoardScript.SetTitle("強化ユニット選択", OnBackButton);
						break;
					case SelectType.Pilot:
						m_titleBoardScript.SetTitle("強化キャラ選択", OnBackButton);
						break;
				}
				m_bottomInfo.SetActive(false);
				break;
			case UseType.List:
				m_titleBoardScript.SetTitle("所有リスト", OnBackButton);
				m_bottomInfo.SetActive(false);
				break;
			case UseType.EnhanceMaterial:
				m_titleBoardScript.SetTitle("強化素材選択", OnBackButton);
				m_bottomInfo.SetActive(true);
				break;
			case UseType.Sale:
				m_titleBoardScript.SetTitle("売却", OnBackButton);
				m_bottomInfo.SetActive(true);
				break;
		}
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	//戻るボタン
	public void OnBackButton()
	{
		// CommonSelector has no case here because its back action is m_backButtonCallback, which
		// the title board uses instead.
		switch (m_useType) {
            case UseType.EnhanceBase:
            case UseType.List:
            case UseType.Sale:
                SceneManager.Push(SceneNo.MyPage);
                break;
            case UseType.EnhanceMaterial:
                SceneManager.Push(SceneNo.EnhanceConf);
                break;
            case UseType.CustomizeBase:
                CustomizeScene.noDelete = true;
                CustomizeScene.no_connect = true;
                SceneManager.Push(SceneNo.Customize);
                break;
        }
        // The current scene is destroyed after the hide transition.
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }
    private void NextScene()
    {
        // Destroys the current scene; used as the completion callback of screen-hide transitions.
        SceneManager.CurrentSceneDestroy();
    }
    private void OnDestroy()
    {
        // Clears the one-time destination, so an unused override does not carry over to the next
        // time the screen opens.
        m_nextSceneNo = SceneNo.Invalid;
    }
    //OKボタン
	public void OKButton()
	{
		// In Sale mode this scans the sell list for rare entries, limit-broken entries (level_cap
		// above the master's level[0]) and units with custom parts. It then opens the first
		// warning that applies, and each warning's OK leads to the next one that applies and
		// finally to SellCheck. Enhancement parts and blueprints are not checked.
		switch (m_useType)
		{
			case UseType.Sale:
				bool is_rareMore = false;
				m_limitSellFlag = false;
				m_customizeSellFlag = false;
				foreach (var data in m_sellListState)
				{
					switch (data.m_mateType)
					{
						case SelectType.Unit:
							s_ms_base_param unitStatus = StorageData.m_msBaseParamDict[data.m_msData.ms_mst_id];
							if (!is_rareMore)
							{
								is_rareMore = StorageData.RarityCheck(unitStatus.rarity);
							}
							if (data.m_msData.level_cap > unitStatus.level[0])
							{
								m_limitSellFlag = true;
							}
							if (CustomPartsCommon.isCustomPertsEquipment(data.m_msData))
							{
								m_customizeSellFlag = true;
							}
							break;
						case SelectType.Pilot:
							s_pilot_base_param pilotStatus = StorageData.m_pilotBaseParamDict[data.m_pilotData.pilot_mst_id];
							if (!is_rareMore)
							{
								is_rareMore = StorageData.RarityCheck(pilotStatus.rarity);
							}
							if (data.m_pilotData.level_cap > pilotStatus.level[0])
							{
								m_limitSellFlag = true;
							}
							break;
						case SelectType.Parts:
							if (!is_rareMore)
							{
								is_rareMore = StorageData.RarityCheck(StorageData.m_partBaseParamDict[data.m_partData.part_mst_id].rarity);
							}
							break;
					}
				}
				if (is_rareMore)
				{
					RareCheck();
				}
				else if (m_limitSellFlag)
				{
					LimitCheck();
				}
				else if (m_customizeSellFlag)
				{
					CustomizeCheck();
				}
				else
				{
					SellCheck();
				}
				break;
			case UseType.EnhanceBase:
				break;
			case UseType.List:
				break;
			case UseType.EnhanceMaterial:
                // Confirms the chosen materials by returning to the enhancement screen.
                SceneManager.Push(SceneNo.EnhanceConf);
                ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
                break;
        }
    }
    //全解除ボタン
    public void AllClearButton()
    {
        // The null check is needed because the blueprint tab leaves slots empty.
        foreach (var unitItem in m_iconListItem)
        {
            if (unitItem != null) {
                if (unitItem.IsCheck)
                {
                    unitItem.Check(false);
                }
            }
        }
        // Clears the selections of every tab, not only the visible one, together with the matching
        // totals.
        switch (m_useType)
        {
            case UseType.EnhanceMaterial:
                m_totalExp = 0;
                m_totalfound = 0;
                EnhanceConf.ClearMaterial();
                SetBottomValue();
                break;
            case UseType.Sale:
                m_totalSelect = 0;
                m_totalPrice = 0;
                m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
                    m_totalPrice;
                m_sellListState.Clear();
				SellListEmptyCheck();
				break;
		}
	}
	public void SetSellListState(SellListState sellList, int valuenum)
	{
		// Adds an entry, or updates the count of a stack already listed.
		if (m_sellListState == null)
		{
			m_sellListState = new List<SellListState>();
		}
		// A unit or pilot already listed is left unchanged, while a listed stack only gets its
		// count replaced; neither case adds a second entry.
		foreach (var mateData in m_sellListState)
		{
			if (mateData.m_mateType == sellList.m_mateType)
			{
				switch (sellList.m_mateType)
				{
					case SelectType.Unit:
						if (sellList.m_msData.user_ms_id == mateData.m_msData.user_ms_id)
						{
							return;
						}
						break;
					case SelectType.Pilot:
						if (sellList.m_pilotData.user_pilot_id == mateData.m_pilotData.user_pilot_id)
						{
							return;
						}
						break;
					case SelectType.Parts:
						if (sellList.m_partData.part_mst_id == mateData.m_partData.part_mst_id)
						{
							mateData.m_partUseNum = valuenum;
							return;
						}
						break;
					case SelectType.EnhanceParts:
						if (sellList.m_buildPartData.part_mst_id == mateData.m_buildPartData.part_mst_id)
						{
							mateData.m_partUseNum = valuenum;
							return;
						}
						break;
					case SelectType.Blueprint:
						if (sellList.m_blueprintData.blueprint_mst_id == mateData.m_blueprintData.blueprint_mst_id)
						{
							mateData.m_partUseNum = valuenum;
							return;
						}
						break;
				}
			}
		}
		// Only a new entry reaches this point, so the OK button's state is refreshed only when the
		// list grows.
		sellList.m_partUseNum = valuenum;
		m_sellListState.Add(sellList);
        SellListEmptyCheck();
    }
	public void RemoveSellList(SellListState sellList)
	{
		// Removes the first matching entry only; when nothing matches, the list stays unchanged.
		for (int i = 0; i < m_sellListState.Count; i++)
		{
			if (m_sellListState[i].m_mateType == sellList.m_mateType)
			{
				switch (sellList.m_mateType)
				{
					case SelectType.Unit:
						if (m_sellListState[i].m_msData.user_ms_id == sellList.m_msData.user_ms_id)
						{
							m_sellListState.RemoveAt(i);
							SellListEmptyCheck();
							return;
						}
						break;
					case SelectType.Pilot:
						if (m_sellListState[i].m_pilotData.user_pilot_id == sellList.m_pilotData.user_pilot_id)
						{
							m_sellListState.RemoveAt(i);
							SellListEmptyCheck();
							return;
						}
						break;
					case SelectType.Parts:
						if (m_sellListState[i].m_partData.part_mst_id == sellList.m_partData.part_mst_id)
						{
							m_sellListState.RemoveAt(i);
							SellListEmptyCheck();
							return;
						}
						break;
					case SelectType.EnhanceParts:
						if (m_sellListState[i].m_buildPartData.part_mst_id == sellList.m_buildPartData.part_mst_id)
						{
							m_sellListState.RemoveAt(i);
							SellListEmptyCheck();
							return;
						}
						break;
					case SelectType.Blueprint:
						if (m_sellListState[i].m_blueprintData.blueprint_mst_id == sellList.m_blueprintData.blueprint_mst_id)
						{
							m_sellListState.RemoveAt(i);
							SellListEmptyCheck();
							return;
						}
						break;
				}
			}
		}
	}

	//売却ポップアップ一連
	private void RareCheck()
	{
		// First of the chained warnings. OK moves on to the limit, customize or final confirmation
		// according to the flags OKButton set, and CANCEL does nothing.
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		string message = "売却対象にＲａｒｅ以上が含まれています\n本当によろしいでしょうか？";
		setting.SetMessage(message);
		string[] buttonTexts = new string[2] { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColors = new CommonMessageDialogScript.DialogSetting.ButtonColor[2]
			{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };
		EventDelegate.Callback[] callbacks = new EventDelegate.Callback[2]
		{
			() => { if (m_limitSellFlag) { LimitCheck(); } else if (m_customizeSellFlag) { CustomizeCheck(); } else { SellCheck(); } },
			DiaLogCancel,
		};
		setting.SetButton(2, buttonTexts, buttonColors, callbacks);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	private void LimitCheck()
	{
		// Second warning; OK moves on to the customize warning when needed, and otherwise to the
		// final confirmation.
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		string message = "売却対象に限界突破されたものが含まれています\n本当によろしいでしょうか？";
		setting.SetMessage(message);
		string[] buttonTexts = new string[2] { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColors = new CommonMessageDialogScript.DialogSetting.ButtonColor[2]
			{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };
		EventDelegate.Callback[] callbacks = new EventDelegate.Callback[2]
		{
			() => { if (m_customizeSellFlag) { CustomizeCheck(); } else { SellCheck(); } },
			DiaLogCancel,
		};
		setting.SetButton(2, buttonTexts, buttonColors, callbacks);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	private void CustomizeCheck()
	{
		// Last warning before the final confirmation.
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		string message = "売却対象にカスタマイズされたものが含まれています\n本当によろしいでしょうか？";
		setting.SetMessage(message);
		string[] buttonTexts = new string[2] { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColors = new CommonMessageDialogScript.DialogSetting.ButtonColor[2]
			{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };
		EventDelegate.Callback[] callbacks = new EventDelegate.Callback[2]
		{
			() => { SellCheck(); },
			DiaLogCancel,
		};
		setting.SetButton(2, buttonTexts, buttonColors, callbacks);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}
	private void SellCheck()
	{
		// Final confirmation; OK sends the sale.
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		string message = "売却をしますか？";
		setting.SetMessage(message);
		string[] buttonTexts = new string[2] { "OK", "CANCEL" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColors = new CommonMessageDialogScript.DialogSetting.ButtonColor[2]
			{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };
		EventDelegate.Callback[] callbacks = new EventDelegate.Callback[2]
		{
			() => SellSend(),
			DiaLogCancel,
		};
		setting.SetButton(2, buttonTexts, buttonColors, callbacks);
		CommonMessageDialogScript.Ref.OpenDialog(setting);
		// Binds the sell sound effect to the dialog's OK button.
		CommonMessageDialogScript.Ref.SetButtonSE(UIPlayCriSound.SE.SYS_Sell, "OK");
	}

	//売却
	private void SellSend()
	{
		// Suspends all buttons before the request is sent.
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		disposal_list_select_Q setData = new disposal_list_select_Q();
		setData.disposal_data = new s_disposal_list_data[1];
		setData.disposal_data[0] = new s_disposal_list_data();
		// The client-side m_totalPrice goes out as total_amount.
		setData.disposal_data[0].total_amount = m_totalPrice;
		List<string> unitIdList = new List<string>();
		List<string> pilotIdList = new List<string>();
		List<string> partsIdList = new List<string>();
		List<short> partsNumList = new List<short>();
		List<string> blueIdList = new List<string>();
		List<short> blueNumList = new List<short>();
		for (int i = 0; i < m_sellListState.Count; i++)
		{
			switch (m_sellListState[i].m_mateType)
			{
				case SelectType.Unit:
					unitIdList.Add(m_sellListState[i].m_msData.user_ms_id);
					break;
				case SelectType.Pilot:
					pilotIdList.Add(m_sellListState[i].m_pilotData.user_pilot_id);
					break;
				case SelectType.Parts:
					// Development and enhancement parts share the same id and count arrays. Ids
					// are sent as strings, and counts are narrowed to short.
					partsIdList.Add(m_sellListState[i].m_partData.part_mst_id.ToString());
					partsNumList.Add((short)m_sellListState[i].m_partUseNum);
					break;
				case SelectType.EnhanceParts:
					partsIdList.Add(m_sellListState[i].m_buildPartData.part_mst_id.ToString());
					partsNumList.Add((short)m_sellListState[i].m_partUseNum);
					break;
				case SelectType.Blueprint:
					blueIdList.Add(m_sellListState[i].m_blueprintData.blueprint_mst_id.ToString());
					blueNumList.Add((short)m_sellListState[i].m_partUseNum);
					break;
			}
		}
		setData.disposal_data[0].ms_num = unitIdList.Count;
		setData.disposal_data[0].disposal_ms_list = unitIdList.ToArray();
		setData.disposal_data[0].pilot_num = pilotIdList.Count;
		setData.disposal_data[0].disposal_pilot_list = pilotIdList.ToArray();
		setData.disposal_data[0].part_num = partsIdList.Count;
		setData.disposal_data[0].disposal_part_ids = partsIdList.ToArray();
		setData.disposal_data[0].disposal_part_nums = partsNumList.ToArray();
		setData.disposal_data[0].blueprint_num = blueIdList.Count;
		setData.disposal_data[0].disposal_blueprint_ids = blueIdList.ToArray();
		setData.disposal_data[0].disposal_blueprint_nums = blueNumList.ToArray();
		// The reply goes to SellSendResponse.
		GssSiteServer.ConnectWithTicket<disposal_list_select_R>(setData, SellSendResponse);
	}
	private void SellSendResponse(GssProtocolBase cR)
	{

		// Only a reply without error is handled. Gold is taken from the reply, and the local data
		// changes in SellReset once the screen has hidden.
		switch (cR._error)
		{
			case GameConnectError.NONE:
				{
					disposal_list_select_R getData = (disposal_list_select_R)cR;

					StorageData.m_userData.player_data[0].gold = getData.gold;
					ScreenSwitchingDirecting.Ref.ScreenHide(SellReset);
				}
				break;
			default:
				break;
		}
	}
	private void SellReset()
	{
		// Removes the sold items from StorageData: units and pilots by user id, stacks by master
		// id and count.
		for (int i = 0; i < m_sellListState.Count; i++)
		{
			switch (m_sellListState[i].m_mateType)
			{
				case SelectType.Unit:
					StorageData.DeleteSaveDataMsm(m_sellListState[i].m_msData.user_ms_id);
					break;
				case SelectType.Pilot:
					StorageData.DeleteSaveDataPilot(m_sellListState[i].m_pilotData.user_pilot_id);
					break;
				case SelectType.Parts:
					StorageData.DeleteSaveDataPart(m_sellListState[i].m_partData.part_mst_id, m_sellListState[i].m_partUseNum);
					break;
				case SelectType.EnhanceParts:
					StorageData.DeleteSaveDataBuildPart(m_sellListState[i].m_buildPartData.part_mst_id, m_sellListState[i].m_partUseNum);
					break;
				case SelectType.Blueprint:
					// A blueprint keeps its save entry; only num drops by the sold count.
					var saveData = StorageData.GetSaveDataBluept(m_sellListState[i].m_blueprintData.blueprint_mst_id);
					saveData.num -= (short)m_sellListState[i].m_partUseNum;
					StorageData.UpdataSaveDataDevps(saveData);
					break;
			}
		}
		// Totals and the sell list are reset before the lists are rebuilt.
		m_totalSelect = 0;
		m_totalPrice = 0;
		m_bottomInfoValue.text = m_totalSelect + "/" + m_maxSellNum + "\n" +
					m_totalPrice;
		m_sellListState.Clear();
		SellListEmptyCheck();
		// Every list is rebuilt from the updated StorageData, re-sorted and redrawn. Blueprints
		// that dropped to 0 leave the grid through CreateList's num filter.
		SetUpStatusList();
        SortAll();
        CreateList();
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// Empty cancel handler shared by every sale warning.
    /// </summary>
    private void DiaLogCancel()
    {
    }
    public void OnLockButton()
    {
        // Suspends all buttons, then sends the lock request for the current tab; development and
        // enhancement parts share one request.
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        switch (CurSelectType)
        {
            case SelectType.Unit:
                MSLockSend();
                break;
            case SelectType.Pilot:
                PilotLockSend();
                break;
            case SelectType.Parts:
            case SelectType.EnhanceParts:
                PartLockSend();
                break;
        }
    }
    private void MSLockSend()
    {
        // One-entry request asking for the opposite of the current lock flag: 1 becomes 0, and any
        // other value becomes 1.
        save_ms_lock_flag_Q setData = new save_ms_lock_flag_Q();
        setData.num = 1;
        setData.user_ms_ids = new string[setData.num];
        setData.user_ms_ids[0] = m_unitStatusList[m_selectId].m_saveData.user_ms_id;
        setData.flag_array = new byte[setData.num];
        if (m_unitStatusList[m_selectId].m_saveData.lock_flag == 1)
        {
            setData.flag_array[0] = 0;
        }
        else
        {
            setData.flag_array[0] = 1;
        }

		GssSiteServer.ConnectWithTicket<save_ms_lock_flag_R>(setData, MSLockSendResponse);
	
	}
	private void MSLockSendResponse(GssProtocolBase cR)
	{

		// On success the local flag flips the same way it was requested, the icon and StorageData
		// are updated, and the dialog closes; an error changes nothing here.
		switch (cR._error)
		{
			case GameConnectError.NONE:					//変更に成功した時の処理
				if (m_unitStatusList[m_selectId].m_saveData.lock_flag == 1)
				{
					m_unitStatusList[m_selectId].m_saveData.lock_flag = 0;		//１だったら０に変更
					m_iconListItem[m_selectId].SetLock(false);
				}
				else
				{
					m_unitStatusList[m_selectId].m_saveData.lock_flag = 1;		//０だったら１に変更
					m_iconListItem[m_selectId].SetLock(true);
				}
				StorageData.UpdataSaveDataMsm(m_unitStatusList[m_selectId].m_saveData);
				OnDiaLogBackButton();
				break;
			default:										//エラー発生時の処理
				break;
		}
	}
	private void PilotLockSend()
	{
		// One-entry pilot request asking for the opposite of the current lock flag, keyed by
		// user_pilot_id.
		save_pilot_lock_flag_Q setData = new save_pilot_lock_flag_Q();
		setData.num = 1;
		setData.user_pilot_ids = new string[setData.num];
		setData.user_pilot_ids[0] = m_pilotStatusList[m_selectId].m_saveData.user_pilot_id;
		setData.flag_array = new byte[setData.num];
		if (m_pilotStatusList[m_selectId].m_saveData.lock_flag == 1)
		{
			setData.flag_array[0] = 0;
		}
		else
		{
			setData.flag_array[0] = 1;
		}
		GssSiteServer.ConnectWithTicket<save_pilot_lock_flag_R>(setData, PilotLockSendResponse);

	}
	private void PilotLockSendResponse(GssProtocolBase cR)
	{
		// On success the local pilot flag flips, the icon and StorageData are updated, and the
		// dialog closes.
		switch (cR._error)
		{
			case GameConnectError.NONE:
				if (m_pilotStatusList[m_selectId].m_saveData.lock_flag == 1)
				{
					m_pilotStatusList[m_selectId].m_saveData.lock_flag = 0;
					m_iconListItem[m_selectId].SetLock(false);
				}
				else
				{
					m_pilotStatusList[m_selectId].m_saveData.lock_flag = 1;
					m_iconListItem[m_selectId].SetLock(true);
				}
				StorageData.UpdataSaveDataPilot(m_pilotStatusList[m_selectId].m_saveData);
				OnDiaLogBackButton();
				break;
			default:
				break;
		}
	}
	private void PartLockSend()
	{

		// Both part kinds use the same request, keyed by part_mst_id as a string, so a lock
		// applies to the whole stack.
		save_part_lock_flag_Q setData = new save_part_lock_flag_Q();
		setData.num = 1;
		setData.part_mst_ids = new string[setData.num];
		setData.flag_array = new byte[setData.num];
		switch (CurSelectType)
		{
			case SelectType.Parts:
				setData.part_mst_ids[0] = m_partStatusList[m_selectId].m_saveData.part_mst_id.ToString();
				if (m_partStatusList[m_selectId].m_saveData.lock_flag == 1)
				{
					setData.flag_array[0] = 0;
				}
				else
				{
					setData.flag_array[0] = 1;
				}
				break;
			case SelectType.EnhanceParts:
				setData.part_mst_ids[0] = m_enhancePtStatusList[m_selectId].m_buildSaveData.part_mst_id.ToString();
				if (m_enhancePtStatusList[m_selectId].m_buildSaveData.lock_flag == 1)
				{
					setData.flag_array[0] = 0;
				}
				else
				{
					setData.flag_array[0] = 1;
				}
				break;
		}
		GssSiteServer.ConnectWithTicket<save_part_lock_flag_R>(setData, PartLockSendResponse);

    }
    private void PartLockSendResponse(GssProtocolBase cR)
    {
        // On success the flag of the current tab's stack flips, and the icon and save data are
        // updated before the dialog closes.
        switch (cR._error)
        {
            case GameConnectError.NONE:
                switch (CurSelectType)
                {
                    case SelectType.Parts:
                        if (m_partStatusList[m_selectId].m_saveData.lock_flag == 1)
                        {
                            m_partStatusList[m_selectId].m_saveData.lock_flag = 0;
                            m_iconListItem[m_selectId].SetLock(false);
                        }
                        else
                        {
                            m_partStatusList[m_selectId].m_saveData.lock_flag = 1;
                            m_iconListItem[m_selectId].SetLock(true);
                        }
                        StorageData.UpdataSaveDataPart(m_partStatusList[m_selectId].m_saveData);
                        break;
                    case SelectType.EnhanceParts:
                        if (m_enhancePtStatusList[m_selectId].m_buildSaveData.lock_flag == 1)
                        {
                            m_enhancePtStatusList[m_selectId].m_buildSaveData.lock_flag = 0;
                            m_iconListItem[m_selectId].SetLock(false);
                        }
                        else
                        {
                            m_enhancePtStatusList[m_selectId].m_buildSaveData.lock_flag = 1;
                            m_iconListItem[m_selectId].SetLock(true);
                        }
                        StorageData.UpdataSaveDataPart(m_enhancePtStatusList[m_selectId].m_buildSaveData);
                        break;
                }
                OnDiaLogBackButton();
                break;
            default:
                break;
        }
    }
    public void OnDetailButton()
    {
        // Shrinks the dialog, and when the tween ends, opens the detail view. EventDelegate.Set
        // replaces any earlier finish callback.
        m_dialogTw.from = Vector3.one;
        m_dialogTw.to = Vector3.zero;
        m_dialogTw.enabled = true;
        m_dialogTw.ResetToBeginning();
        EventDelegate.Set(m_dialogTw.onFinished, ScreenHideStart);
    }
    public void ScreenHideStart()
    {
        // Hides the dialog, then shows the detail view once the screen has hidden.
        m_dialogObj.SetActive(false);
        ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfoScreen);
    }
    public void OnDiaLogBackButton()
    {
        // Lets the part icon be selected again in the modes where PartInfoDiaLog blocked it, then
        // shrinks the dialog.
        switch (m_useType)
        {
            case UseType.EnhanceMaterial:
            case UseType.Sale:
                switch (CurSelectType)
                {
                    case SelectType.Parts:
					case SelectType.EnhanceParts:
                        m_iconListItem[m_selectId].isSelectOK = true;
                        break;
                }
                break;
        }
        m_dialogTw.from = Vector3.one;
        m_dialogTw.to = Vector3.zero;
        m_dialogTw.enabled = true;
        m_dialogTw.ResetToBeginning();
        EventDelegate.Set(m_dialogTw.onFinished, DiaLogTwAnimeEnd);
    }
    public void DiaLogTwAnimeEnd()
    {
        // Runs when the closing tween ends: hides the dialog and releases the buttons suspended
        // when it opened.
        m_dialogObj.SetActive(false);
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
    }
    private void TabChangeMove(bool flag, EventDelegate.Callback callback)
    {
        // flag false plays tween group 1 (slide out) and suspends all buttons; flag true plays
        // group 0 (slide in).
        bool moveSwitch = true;
        int twGroup = 0;
        if (flag)
        {
            twGroup = 0;
        }
        else
        {
            twGroup = 1;
            // Buttons stay suspended until AllButtonSuspendRelease runs after the slide-in.
            ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        }
        // The title board slides as well in the two enhancement modes.
        switch (m_useType)
        {
            case UseType.EnhanceBase:
            case UseType.EnhanceMaterial:
                if (TitleBoard.Ref != null)
                {
                    TitleBoard.Ref.TitleMove(flag);
                }
                break;
        }
        // Only active objects are animated, and the callback goes only to the first matching tween
        // so it fires once; the other tweens have their onFinished cleared. The callback therefore
        // runs only if at least one active object carries a tween of that group.
        foreach (GameObject obj in m_tabChangeMoveObj)
        {
            if (obj.activeSelf)
            {
                TweenPosition[] tw = obj.GetComponents<TweenPosition>();
                foreach (TweenPosition t in tw)
                {
                    if (t.tweenGroup == twGroup)
                    {
                        t.duration = ScreenSwitchingDirecting.Ref.m_duration;
                        t.enabled = true;
                        t.ResetToBeginning();
                        // The first matching tween receives the callback, and a flag stops any
                        // later tween from getting it.
                        if (moveSwitch)
                        {
                            moveSwitch = false;
                            EventDelegate.Set(t.onFinished, callback);
						}
                        else
                        {
                            t.onFinished.Clear();
                        }
                    }
                }
            }
        }
		// Resetting the count makes CheckIconUpdate renumber the checks for the new tab.
		m_beforCheckNum = 0;
    }
    private void CreateListAndMove()
    {
        // Runs after the slide-out: re-sorts and rebuilds the list for the new tab, then slides it
        // in.
        SortStatusList(CurSelectType);
        CreateList();
        TabChangeMove(true, AllButtonSuspendRelease);
    }
    private void AllButtonSuspendRelease()
    {
        // Runs after the slide-in. The new list opens on its first page, which always exists.
        m_centerOnChild.CenterOn(m_iconListBGObjs[0].transform);
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
    }
    private void ListArrowPrevious()
    {
        // Moves back one page, doing nothing on the first page.
        if (m_pageIndex > 0)
        {
            m_pageIndex--;
            m_centerOnChild.CenterOn(m_iconListBGObjs[m_pageIndex].transform);
        }
    }
    private void ListArrowNext()
    {
        // Moves forward one page, doing nothing on the last page.
        if (m_pageIndex < m_iconListBGObjs.Count - 1)
        {
            m_pageIndex++;
            m_centerOnChild.CenterOn(m_iconListBGObjs[m_pageIndex].transform);
        }
    }
    private void HintStart()
    {
        // Replaces any previous hint object with a fresh one under this screen.
        if (m_hintStartObj != null)
        {
            Destroy(m_hintStartObj);
        }
		m_hintStartObj = Instantiate(m_hintStartPrefab) as GameObject;
		m_hintStartObj.transform.parent = this.transform;
		m_hintStartObj.transform.localPosition = Vector3.zero;
		m_hintStartObj.transform.localScale = Vector3.one;
    }
    private void unitNumUpdate()
    {
        // Refreshes the possession counter from StorageData. The three methods below do the same
        // for the other tabs.
        m_listNum = StorageData.m_msSaveDataList.Count;
        m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].ms_max_num;
    }
    private void pilotNumUpdate()
    {
        m_listNum = StorageData.m_pilotSaveDataList.Count;
        m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].pilot_max_num;
    }
    private void partsNumUpdate()
    {
        m_listNum = StorageData.m_partSaveDataList.Count;
        m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].part_max_num;
    }
    private void buildupPartsNumUpdate()
    {
        m_listNum = StorageData.m_buildupPartSaveDataList.Count;
        m_possessionValue.text = m_listNum + "/" + StorageData.m_userData.player_data[0].part_max_num;
    }
    public void listNumUpdate()
    {
        // Refreshes the counter for the current tab; the blueprint tab has no case and keeps its
        // counter. player_data must have an element 0, or the index throws before the null test
        // runs.
        if (StorageData.m_userData.player_data[0] == null) return;
        switch (CurSelectType)
        {
            case SelectType.Unit:
                unitNumUpdate();
                break;
            case SelectType.Pilot:
                pilotNumUpdate();
                break;
            case SelectType.Parts:
                partsNumUpdate();
                break;
            case SelectType.EnhanceParts:
                buildupPartsNumUpdate();
                break;
		}
	}
    private void SellListEmptyCheck()
    {
		// In Sale mode the OK button is disabled while nothing is chosen; every other mode keeps
		// it enabled.
		switch (m_useType) {
		case UseType.Sale:
			if (m_sellListState == null || m_sellListState.Count == 0) {
				m_okButtonControl.suspend = true;
				m_okButtonControl.isEnabled = false;
			} else {
				m_okButtonControl.isEnabled = true;
				m_okButtonControl.suspend = false;
			}
			break;
		default:
			m_okButtonControl.isEnabled = true;
			m_okButtonControl.suspend = false;
			break;
		}
    }

	/// <summary>
	/// Resets every tab button to the normal sprite and colour, then marks the current tab with the
	/// selected ones.
	/// </summary>
	private void ButtonColorChange()
	{
		//全ボタンの色を元に戻す
		for(int i = 0; i < m_buttonSprite.Length; i++)		//set default
		{
			// Entry 0 of the sprite-name and colour arrays is the normal look, and entry 1 the
			// selected look.
			m_buttonSprite[i].spriteName = m_buttonSpriteName[0];
			m_buttonLabel[i].color = m_buttonTextColor[0];
		}

		int num = 0;
		switch(CurSelectType)
		{
			case SelectType.Unit:
			{
				num = 0;
				break;
			}
			case SelectType.Pilot:
			{
				num = 1;
				break;
			}
			case SelectType.Parts:
			{
				num = 2;
				break;
			}
			case SelectType.Blueprint:
			{
				num = 3;
				break;
			}
			case SelectType.EnhanceParts:
			{
				num = 4;
				break;
			}
		}
		//どのボタンが有効化
		m_buttonSprite[num].spriteName = m_buttonSpriteName[1];
		m_buttonLabel[num].color = m_buttonTextColor[1];
    }
    /// <summary>
    /// Numbers checked icons in selection order over two frames. On the first frame it only notices
    /// that the selection count differs from m_beforCheckNum while the icon array matches the
    /// status list; it then records the count, sets the flag and returns. On the next frame it
    /// stamps every match and clears the flag.
    /// </summary>
    private void CheckIconUpdate()
    {
        // Without the flag this frame only detects a change and then returns without numbering.
        if (m_checkUpdateFlag == false)
        {
			switch (m_useType)
			{
				case UseType.Sale:
                    // The count comparison catches both additions and removals, so numbers are
                    // refreshed after either.
                    if (m_beforCheckNum != m_sellListState.Count)
                    {
						switch (CurSelectType)
						{
							case SelectType.Unit:
								if (m_unitStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = m_sellListState.Count;
									}
								break;
							case SelectType.Pilot:
								if (m_pilotStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = m_sellListState.Count;
									}
								break;
							case SelectType.Parts:
								if (m_partStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = m_sellListState.Count;
									}
								break;
							case SelectType.Blueprint:
								if (m_bluepriStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = m_sellListState.Count;
									}
								break;
							case SelectType.EnhanceParts:
								if (m_enhancePtStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = m_sellListState.Count;
									}
								break;
						}
                    }
				break;
			case UseType.EnhanceMaterial:
                    if (m_beforCheckNum != EnhanceConf.Materials.Count)
                    {
						switch (CurSelectType)
						{
							case SelectType.Unit:
								if (m_unitStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = EnhanceConf.Materials.Count;
									}
								break;
							case SelectType.Pilot:
								if (m_pilotStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = EnhanceConf.Materials.Count;
									}
								break;
							case SelectType.Parts:
								if (m_partStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = EnhanceConf.Materials.Count;
									}
								break;
							case SelectType.EnhanceParts:
								if (m_enhancePtStatusList.Count == m_iconListItem.Length)
									{
										m_checkUpdateFlag = true;
										m_beforCheckNum = EnhanceConf.Materials.Count;
									}
								break;
						}
                    }
				break;
			}
            return;
        }
        // Numbers come from the position in the whole list, including other tabs' entries. With a
        // sell list of unit A, part P and unit B, the unit tab shows A as 1 and B as 3.
        for (int iconCount = 0; iconCount < m_iconListItem.Length; iconCount++)
        {
            switch (m_useType)
            {
                case UseType.Sale:
                    for (int saleCount = 0; saleCount < m_sellListState.Count; saleCount++)
                    {
                        if (m_sellListState[saleCount].m_mateType == CurSelectType)
                        {
                            switch (CurSelectType)
                            {
                                case SelectType.Unit:
                                    if (m_unitStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (m_sellListState[saleCount].m_msData.user_ms_id == m_unitStatusList[iconCount].m_saveData.user_ms_id)
                                        {
                                            // Only matches are stamped; unchecking is done where
                                            // an entry is removed.
                                            m_iconListItem[iconCount].Check(true, saleCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.Pilot:
                                    if (m_pilotStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (m_sellListState[saleCount].m_pilotData.user_pilot_id == m_pilotStatusList[iconCount].m_saveData.user_pilot_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, saleCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.Parts:
                                    if (m_partStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (m_sellListState[saleCount].m_partData.part_mst_id == m_partStatusList[iconCount].m_saveData.part_mst_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, saleCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.EnhanceParts:
                                    if (m_enhancePtStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (m_sellListState[saleCount].m_buildPartData.part_mst_id == m_enhancePtStatusList[iconCount].m_buildSaveData.part_mst_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, saleCount + 1);
                                        }
                                    }
                                    break;
								case SelectType.Blueprint:
									if (m_bluepriStatusList.Count == m_iconListItem.Length)
									{
										if (m_sellListState[saleCount].m_blueprintData.blueprint_mst_id == m_bluepriStatusList[iconCount].m_saveData.blueprint_mst_id)
										{
											m_iconListItem[iconCount].Check(true, saleCount + 1);
										}
									}
									break;
							}
                        }
                    }
                    break;
                case UseType.EnhanceMaterial:
                    var check = EnhanceConf.Materials;
                    for (int enCount = 0; enCount < check.Count; enCount++)
                    {
                        if (check[enCount].m_mateType == CurSelectType)
                        {
                            switch (CurSelectType)
                            {
                                case SelectType.Unit:
                                    if (m_unitStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (check[enCount].m_msData.user_ms_id == m_unitStatusList[iconCount].m_saveData.user_ms_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, enCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.Pilot:
                                    if (m_pilotStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (check[enCount].m_pilotData.user_pilot_id == m_pilotStatusList[iconCount].m_saveData.user_pilot_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, enCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.Parts:
                                    if (m_partStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (check[enCount].m_partData.part_mst_id == m_partStatusList[iconCount].m_saveData.part_mst_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, enCount + 1);
                                        }
                                    }
                                    break;
                                case SelectType.EnhanceParts:
                                    if (m_enhancePtStatusList.Count == m_iconListItem.Length)
                                    {
                                        if (check[enCount].m_buildPartData.part_mst_id == m_enhancePtStatusList[iconCount].m_buildSaveData.part_mst_id)
                                        {
                                            m_iconListItem[iconCount].Check(true, enCount + 1);
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
        }
        // Leaves the flag clear so the next change is detected again.
        m_checkUpdateFlag = false;
    }
	/// <summary>
	/// Writes the level forecast, total experience and funds. Limit-break items are counted, capped
	/// by the number of raises the base still allows, and the predicted level rises while the
	/// accumulated experience covers the next level's requirement, up to the raised cap.
	/// </summary>
	private void SetBottomValue()
	{
		int addLv = 0;
		bool is_lvOver = false;
		int artsCount = 0;
		// A limit-break item is a material with the same master as the base, or a part whose
		// item_effect_type is 3. If such an item's rate or volume is below 100, is_lvOver makes
		// the result uncertain and adds "?".
		for (int i = 0; i < EnhanceConf.Materials.Count; i++)
		{
			switch (EnhanceConf.Materials[i].m_mateType)
			{
				case SelectType.Unit:
					if (EnhanceConf.BaseMSData.ms_mst_id == EnhanceConf.Materials[i].m_msData.ms_mst_id)
					{
						artsCount++;
						float breakRate = StorageData.m_rarityBaseParamDict[StorageData.m_msBaseParamDict[EnhanceConf.Materials[i].m_msData.ms_mst_id].rarity].level_break_rate * 0.01f;
						if (breakRate < 100) { is_lvOver = true; }
					}
					break;
				case SelectType.Pilot:
					if (EnhanceConf.BasePilotData.pilot_mst_id == EnhanceConf.Materials[i].m_pilotData.pilot_mst_id)
					{
						artsCount++;
						float breakRate = StorageData.m_rarityBaseParamDict[StorageData.m_pilotBaseParamDict[EnhanceConf.Materials[i].m_pilotData.pilot_mst_id].rarity].level_break_rate * 0.01f;
						if (breakRate < 100) { is_lvOver = true; }
					}
					break;
				case SelectType.Parts:
					if (StorageData.m_partBaseParamDict[EnhanceConf.Materials[i].m_partData.part_mst_id].item_effect_type == 3)
					{
						artsCount++;
						if (StorageData.m_partBaseParamDict[EnhanceConf.Materials[i].m_partData.part_mst_id].item_effect_volume < 100) { is_lvOver = true; }
					}
					break;
				case SelectType.EnhanceParts:
					if (StorageData.m_partBaseParamDict[EnhanceConf.Materials[i].m_buildPartData.part_mst_id].item_effect_type == 3)
					{
						artsCount++;
						if (StorageData.m_partBaseParamDict[EnhanceConf.Materials[i].m_buildPartData.part_mst_id].item_effect_volume < 100) { is_lvOver = true; }
					}
					break;
			}
		}
		// "?" marks a forecast that depends on a rate below 100.
		string limitFlag = string.Empty;
		if (is_lvOver)
		{
			limitFlag = "?";
		}
		int effectNum = 0;
		int effectInterval = 0;
		int artsCap = 0;
		int capLimit = 0;
		// Both base types share the same logic and read from their own master and save entries.
		switch (EnhanceConf.m_selectType)
		{
			case EnhanceConf.SelectType.Unit:
			{
				var limit = StorageData.m_msBaseParamDict[EnhanceConf.BaseMSData.ms_mst_id];
				effectNum = limit.level[1] - limit.level[0];
				// Each raise adds a quarter of the master's level range, truncated: level[0] 40
				// and level[1] 80 give a range of 40 and a step of 10, while a range of 30 gives
				// 7.
				effectInterval = (int)(effectNum * 0.25f);
				// artsCap is the first raise count at which the cap reaches level[1]. With cap 50,
				// step 10 and level[1] 80 it is 3. If five steps never reach level[1], it stays 0
				// and no raise is counted.
				for (int loopNum = 0; loopNum < 5; loopNum++)
				{
					if (EnhanceConf.BaseMSData.level_cap + (loopNum * effectInterval) >= limit.level[1])
					{
						artsCap = loopNum;
						break;
					}
				}
				// More limit-break items than needed count only up to artsCap.
				if (artsCount >= artsCap) { artsCount = artsCap; }
				capLimit = EnhanceConf.BaseMSData.level_cap;
				// Loops while baseLv + m stays below cap + 1 + step × artsCount, adding a level
				// each time the total experience covers the next level. With cap 50, step 10 and
				// two items, a base at level 48 can reach at most 70.
				for (int m = 1; m_baseLv + m < EnhanceConf.BaseMSData.level_cap + 1 + (effectInterval * artsCount); m++)
				{
					if (m_totalExp + EnhanceConf.BaseMSData.exp >= StorageData.NeedExpCalculation(m_baseLv + 1 + addLv, limit.rarity, limit.exp_type))
					{
						addLv++;	//満枠素材による経験値算出
					}
					else { break; }	//素材による経験値で突破できるレベルを算出
				}
				break;
			}
			case EnhanceConf.SelectType.Pilot:
			{
				var limit = StorageData.m_pilotBaseParamDict[EnhanceConf.BasePilotData.pilot_mst_id];
				effectNum = limit.level[1] - limit.level[0];
				effectInterval = (int)(effectNum * 0.25f);
				for (int loopNum = 0; loopNum < 5; loopNum++)
				{
					if (EnhanceConf.BasePilotData.level_cap + (loopNum * effectInterval) >= limit.level[1])
					{
						artsCap = loopNum;
						break;
					}
				}
				if (artsCount >= artsCap) { artsCount = artsCap; }
				capLimit = EnhanceConf.BasePilotData.level_cap;
				for (int m = 1; m_baseLv + m < EnhanceConf.BasePilotData.level_cap + 1 + (effectInterval * artsCount); m++)
				{
					if (m_totalExp + EnhanceConf.BasePilotData.exp >= StorageData.NeedExpCalculation(m_baseLv + 1 + addLv, limit.rarity, limit.exp_type)) { addLv++; }
					else { break; }
				}
				break;
			}
		}
		string[] limitText = new string[2];
		limitText[0] = string.Empty;
		limitText[1] = string.Empty;
		// A forecast that stays within the current cap needs no raise, so the "?" is removed.
		if (m_baseLv + addLv <= capLimit)
		{
			limitFlag = string.Empty;
		}
		// Reaching exactly the raised cap with no uncertain item wraps the number in a colour tag;
		// "[-]" ends the tag.
		if (m_baseLv + addLv == (capLimit + (effectInterval * artsCount)) && !is_lvOver)
		{
			limitText[0] = "[FF6464]";
			limitText[1] = "[-]";
		}
		// Three lines are written: "base → forecast", then total experience, then required funds.
		m_bottomInfoValue.text = m_baseLv + " → " + limitText[0] + (m_baseLv + addLv) + limitFlag + limitText[1] + "\n" +
		m_totalExp + "\n" + m_totalfound;
	}

	/// <summary>
	/// Start resets this to false and turns it on only in EnhanceMaterial mode when the base's cap
	/// can still be raised; CreateList reads it to show break rates.
	/// </summary>
	private bool m_limitBreakFlag = true;

}
