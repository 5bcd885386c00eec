/*
 * Runs the mission-selection screen: it builds a scrollable minimap of mission points from a
 * downloaded asset bundle, places a leader unit model over the map, and walks that model node by
 * node to whichever point the player taps. The map root, UI root, leader model and several indices
 * are static, so they outlive this component. OnDestroy keeps them when the next scene is the
 * sortie confirmation, which lets Start take the IsExistUi branch on return and rebuild only links
 * and callbacks instead of reloading. Loading is driven by m_task, a callback Update invokes every
 * frame until it clears itself. Paths come from Search, which spreads costs outward from the goal
 * node, and GetMinimapRoot, which follows the resulting m_toGoal links from the start node.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Expects exactly one instance in the scene; Ref finds it lazily, and most other members work on
/// the shared static objects listed further down.
/// </summary>
public class MissionSelection : MonoBehaviour
{
    /// <summary>
    /// シングルトン参照用.
    /// </summary>
    private static MissionSelection m_instance = null;

    /// <summary>
    /// タイトル名を取得.
    /// </summary>
    public static string TitleName
    {
        get { return "クエスト選択"; }
    }

    /// <summary>
    /// シングルトン参照実装用.
    /// </summary>
    public static MissionSelection Ref
    {
        get
        {
            // The lookup runs only while the cache is empty, so after the first successful find
            // later calls reuse the stored instance.
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<MissionSelection>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// タイトルボード.
    /// </summary>
    public GameObject m_titleBoardPrefab = null;

    /// <summary>
    /// コンテンツ用RootTransform.
    /// </summary>
    public Transform m_centerRoot = null;

    /// <summary>
    /// タイトルボード用のRootTransfom.
    /// </summary>
    public Transform m_topRoot = null;

    /// <summary>
    /// タイトルボードの位置.
    /// </summary>
    public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

    /// <summary>
    /// ミッションマップ.
    /// </summary>
    public GameObject m_missionMapPrefab = null;

    /// <summary>
    /// ミニマップのルートバックオブジェクト.
    /// </summary>
    public GameObject m_minimapRootPrefab = null;

    /// <summary>
    /// ミッションマップ上の操作キャラ.
    /// </summary>
    public GameObject m_photonPlayerSetPrefab = null;
    /// <summary>
    /// 画面切り替え演出後、選択画面に進む際のwaitTime.
    /// </summary>
    public float m_waitTime = 0.1f;
    /// <summary>
    /// ミッション情報が表示されたUiRootオブジェクト.
    /// </summary>
    public GameObject m_missionSelectionUiRootPrefab = null;

    /// <summary>
    /// マーカープレハブ.
    /// </summary>
    public GameObject m_markPrefab = null;

    /// <summary>
    /// ミッションマップ上のキャラのホバーモーションの移動量.
    /// </summary>
    public float m_hoverMotionWidth = 0.2f;
    /// <summary>
    /// ミッションマップ上のキャラのホバーモーションの速度.
    /// </summary>
    public float m_hoverMotionSpeed = 1.5f;
    /// <summary>
    /// ミッションマップ上のキャラの傾き.
    /// </summary>
    public float m_unitPitch = 345.0f;
    /// <summary>
    /// ミッションマップ上のキャラの１マス移動の時間.
    /// </summary>
    public float m_unitMoveSpeed = 1.0f;
    /// <summary>
    /// ミッションマップ上のキャラの位置調整値.
    /// </summary>
    public float m_leaderModelZvalue;

    /// <summary>
    /// 救護班、補給部隊出現時にキャラから音符が出る物.
    /// </summary>
    public GameObject m_mideaPrefab = null;

    /// <summary>
    /// 初めてストーリーを見たらあの方へ移動を促すヒント.
    /// </summary>
    public GameObject m_hintStartPrefab = null;

    private GameObject m_infomationObject = null;

    /// <summary>
    /// タイトルボードのスクリプト.
    /// </summary>
    private TitleBoard m_titleBoardScript = null;

    /// <summary>
    /// Static and assigned only while still null, so the UIRoot found the first time is kept across
    /// later instances; its manualHeight sizes the minimap and the screen-position conversion.
    /// </summary>
    private static UIRoot m_uiRoot = null;

    /// <summary>
    /// ミニマップを映すカメラ.
    /// </summary>
    private Camera m_screenCamera = null;

    /// <summary>
    /// Counts time only while the screen reveal is pending and the minimap has stopped
    /// auto-scrolling; see Update.
    /// </summary>
    private float m_currentWaitTime = 0.0f;
    /// <summary>
    /// Set by SetMissionSelection once the map, leader and UI exist, and cleared in Update after
    /// the reveal has run once.
    /// </summary>
    private bool m_screenAnimePlay = false;

    /// <summary>
    /// ミニマップ上のミッションポイント一覧.
    /// </summary>
    private List<MissionSelectionInfo> m_missionSelectionInfoList;
    
#region SE再生に必要な部分

    /// <summary>
    /// Count is not a track; it sizes m_seTracks, so every member above it gets one audio
    /// component.
    /// </summary>
    public enum SeTrackId
    {
        Attack,
        Move,
        Damage,
        Count
    }

    /// <summary>
    /// One audio component per track, so a cue on one track does not cut off a cue on another.
    /// </summary>
    private CriSeComponent[] m_seTracks = new CriSeComponent[(int)SeTrackId.Count];

    /// <summary>
    /// CRI用のSource初期化.
    /// </summary>
    /// <param name="cueSheetName"></param>
    private void InitSeSource(string cueSheetName)
    {
        // Fills only empty slots, so a second call adds no duplicate components and does not
        // change the cue sheet of tracks that already exist.
        for (int i = 0; i < (int)SeTrackId.Count; ++i)
        {
            if (null == m_seTracks[i])
            {
                m_seTracks[i] = gameObject.AddComponent<CriSeComponent>();
                m_seTracks[i].SetCueSheet(cueSheetName);
            }
        }
    }

    /// <summary>
    /// SEを鳴らす用.
    /// </summary>
    /// <param name="seTrackId"></param>
    /// <param name="cueName"></param>
    public void PlaySE(SeTrackId seTrackId, string cueName)
    {
        // Requires InitSeSource to have run first, since an empty slot has nothing to play on;
        // Start does this before anything else.
        m_seTracks[(int)seTrackId].Play(cueName);
    }

#endregion //SE再生に必要な部分
    
    /// <summary>
    /// 選択を開始する前に実行.
    /// </summary>
    /// <param name="mission_id"></param>
    /// <param name="release_src_mission_id"></param>
    public static void SetStart(int mission_id, int release_src_mission_id = 0)
    {
        // Forwards with is_auto_goto_sortie false, so the screen waits for the player instead of
        // jumping to sortie confirmation.
        SetStart(mission_id, release_src_mission_id, false);
    }

    /// <summary>
    /// 選択を開始する前に実行.
    /// </summary>
    /// <param name="mission_id"></param>
    /// <param name="release_src_mission_id"></param>
    /// <param name="is_auto_goto_sortie"></param>
    public static void SetStart(int mission_id, int release_src_mission_id, bool is_auto_goto_sortie)
    {
        // Both values are static so they survive until the next instance's Start;
        // m_setStartMissionId picks the point the map scrolls to and the leader stands on.
        m_setStartMissionId = mission_id;
        m_isAutoGotoSortieConfirmation = is_auto_goto_sortie;
        switch (StorageData.GetQuestMode(mission_id))
        {
            case StorageData.QuestMode.Chronicle:
                // The story id is derived from the mission id by integer arithmetic: for example
                // 20001203 / 100 = 200012, minus 200000 gives 12.
                QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, QuestSelection.MissionType.Chronicle, mission_id / 100 - 200000);
                break;
            case StorageData.QuestMode.Area:
                // In area mode QuestSelection is set only when a source mission is given, and that
                // source id is used instead of mission_id; other modes leave QuestSelection
                // untouched.
                if (release_src_mission_id > 0)
                {
                    QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, QuestSelection.MissionType.Chronicle, release_src_mission_id / 100 - 200000);
                }
                break;
        }
    }

    /// <summary>
    /// Written by a point click and by leader-model initialisation; DestroyObjects does not reset
    /// it, only InitSelectMissionId does.
    /// </summary>
    public static int SelectMissionId
    {
        get { return m_selectMissionId; }
    }

    public static void InitSelectMissionId()
    {
        m_selectMissionId = 0;
    }

    /// <summary>
    /// UIが存在するかどうかを返す
    /// </summary>
    public static bool IsExistUi
    {
        get
        {
            // True when any of the three static objects is still alive, which happens after a
            // return from sortie confirmation because OnDestroy skipped DestroyObjects.
            if (m_leaderModelObject != null ||
                m_minimapRootObject != null ||
                m_missionSelectionUiRootObject != null)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// UIの表示を行うかどうか
    /// </summary>
    public static bool DispUi
    {
        // Static and null-safe, so other code can hide or show whatever shared objects exist
        // without needing an instance.
        set
        {
            if (m_leaderModelObject != null)
            {
                m_leaderModelObject.SetActive(value);
            }
            if (m_minimapRootObject != null)
            {
                m_minimapRootObject.SetActive(value);
            }
            if (m_missionSelectionUiRootObject != null)
            {
                m_missionSelectionUiRootObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// リーダーモデルの表示を行うかどうか
    /// </summary>
    public bool DispLeaderModel
    {
        // Unlike DispUi this has no null check and needs the leader model to exist.
        set
        {
            m_leaderModelObject.SetActive(value);
        }
    }

    /// <summary>
    /// Shared static state: the leader model and its parts, the minimap root and UI root, and
    /// scroll and selection values. All of it outlives this component until DestroyObjects clears
    /// it.
    /// </summary>
    private static PhotonPlayerSet m_leaderModelPlayerSet = null;
    private static GameObject m_leaderModelObject = null;
    private static ActionControllerScript m_leaderModelAc = null;
    private static Transform m_leaderModelTrans = null;
    /// <summary>
    /// The dummy is a bare transform moved in minimap space; UpdateModelPos projects its position
    /// onto the real model each frame.
    /// </summary>
    private static Transform m_leaderModelDummyTrans = null;
    private static GameObject m_minimapRootObject = null;
    /// <summary>
    /// ミニマップを格納するルートオブジェクト.
    /// </summary>
    private static GameObject m_minimapObject = null;
    private static GameObject m_missionSelectionUiRootObject = null;
    private GameObject m_minimapLoadObject = null;
    private static Transform m_miniMapScrollRoot = null;
    /// <summary>
    /// Scroll root's local y when the map was built or reused; GetScrollValue measures scroll
    /// offset against it.
    /// </summary>
    private static float m_miniMapScrollStartValue = 0.0f;
    /// <summary>
    /// Index into m_missionSelectionInfoList and m_minimapList, which share order; it marks the
    /// point the leader stands on and the map returns to.
    /// </summary>
    private static int m_selectInfoListIndex = 0;
    private static int m_setStartMissionId;
    private static int m_selectMissionId;

    /// <summary>
    /// モデルのスプライト付きのルート.
    /// </summary>
    private Transform m_leaderSpriteRoot = null;
    /// <summary>
    /// モデルのルート.
    /// </summary>
    private Transform m_leaderModelRoot_01 = null;

    /// <summary>
    /// ルートのキャラクター移動用のルート.
    /// </summary>
    private int m_nextRootIndex = 0;
    /// <summary>
    /// 現在のミッションポイントから移動可能なポイントまであるミッションポイントのトランスフォームを格納するリスト.
    /// </summary>
    private List<MissionSelectionInfo> m_rootInfoList;

    /// <summary>
    /// ルートのミニマップ上のノード情報.
    /// </summary>
    private List<int> m_rootNodeIndexList;

    /// <summary>
    /// Taken from the static UI root in InitMissionInfo and used for mission details, showing and
    /// hiding.
    /// </summary>
    private MissionSelectionUi m_missionSelectionUi;
    /// <summary>
    /// マップスクロール.
    /// </summary>
    private Minimap m_minimap;

    /// <summary>
    /// Built as QuestSelection.SelectStoryID + 200000 in Start and as mission id / 100 in
    /// GotoNextStory; LoadMinimap appends it to "Minimap" to name the asset bundle.
    /// </summary>
    private int m_chronicleId;
    /// <summary>
    /// 該当クロニクルのAssetBundle.
    /// </summary>
    private string m_assetBundleName;
    /// <summary>
    /// 該当クロニクルの他のビルドタイプのAssetBundle.
    /// </summary>
    private string m_assetBundleTextureName;
    /// <summary>
    /// Reset by TaskInit alongside m_task.
    /// </summary>
    private float m_loadingTimeCount;
    /// <summary>
    /// When true, OnBackButton skips resetting QuestSelection before leaving.
    /// </summary>
    private bool m_isTimeOut = false;
    /// <summary>
    /// The point most recently chosen; a tap on the same point is ignored, and SortieButtonCB and
    /// GotoNextStory read their mission id from it.
    /// </summary>
    private MissionSelectionInfo m_nextInfo;
    /// <summary>
    /// Static so a SetStart call before the scene loads can make the leader-model task press the
    /// sortie button automatically.
    /// </summary>
    private static bool m_isAutoGotoSortieConfirmation = false;

    /// <summary>
    /// リーダーモデルのダミーの初期位置.
    /// </summary>
    private Vector3 m_startLeaderModelDummyPos = Vector3.zero;

    /// <summary>
    /// The title board and constants are set first. If the shared UI survived from an earlier visit
    /// the screen is rebuilt at once; otherwise the minimap bundle is downloaded and OnFinishedLoad
    /// continues the setup.
    /// </summary>
    void Start()
    {
        InitSeSource("SEAction");

        // タイトルボード作り
        GameObject obj = Instantiate(m_titleBoardPrefab) as GameObject;
        // The board is parented under m_topRoot before positioning, so m_titleBoardPos is a local
        // offset within that root.
        obj.transform.parent = m_topRoot;
        obj.transform.localPosition = m_titleBoardPos;
        obj.transform.localScale = Vector3.one;
        m_titleBoardScript = obj.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
        TitleSetting();

        // Looked up by name; if no object has this name and none was cached earlier, m_uiRoot
        // stays null.
        GameObject uiRoot = GameObject.Find("UIRootMenu");
        if (m_uiRoot == null && uiRoot != null)
        {
            m_uiRoot = uiRoot.GetComponent<UIRoot>();
        }

        // Restarts the shared game timer when the screen opens.
        GlobalGameTimeManager.Instance.Restart();

        m_chronicleId = QuestSelection.SelectStoryID + 200000;

        // These four ActionConstData entries overwrite the inspector values of the hover and move
        // fields, so the fields' defaults apply only until Start runs.
        m_hoverMotionWidth = CsvbManager.ActionConstData[280].m_valueF;
        m_hoverMotionSpeed = CsvbManager.ActionConstData[281].m_valueF;
        m_unitPitch = CsvbManager.ActionConstData[282].m_valueF;
        m_unitMoveSpeed = CsvbManager.ActionConstData[283].m_valueF;

        // IsExistUi is true only when the static objects from a previous visit were kept, so no
        // download is needed.
        if (IsExistUi)
        {
            SetMissionSelection();
        }
        else
        {
            LoadMinimap();
        }
    }

    /// <summary>
    /// タイトルボードのタイトルをセットする.
    /// </summary>
    private void TitleSetting()
    {
        // Integer division drops the last two digits of the story id: for example 1203 / 100 = 12,
        // giving area id 2012.
        int area_id = 2000 + QuestSelection.SelectStoryID / 100;
        string str = string.Empty;
        // マスターデータよりエリアID参照
        foreach (GssSiteSystem.GameConnectProt.s_area_base_param area_master_data in StorageData.saveData.m_masterDataMission[(int)StorageData.MasterDataIndex.MISSIONAREA].m_area_mst_list)
        {
            if (area_master_data.area_id == area_id)
            {
                str = area_master_data.name;
                break;
            }
        }

        // The title stays empty when no area entry matches; the back button callback is passed
        // along with it.
        m_titleBoardScript.SetTitle(str, OnBackButton);
        m_titleBoardScript.SetTitleLabelLowHeight();
        m_titleBoardScript.DispMinimapShadow = true;
    }

    /// <summary>
    /// ミニマップをロードする
    /// </summary>
    private void LoadMinimap()
    {
        // The chronicle id of the map loaded last time is kept in StorageData, so a different
        // chronicle's bundle can be released before a new one is requested.
        int chronicleId = StorageData.m_currentMissionSelectionChronicleId;
        if (0 < chronicleId && m_chronicleId != chronicleId)
        {
            string removeAssetBundleName = "Minimap" + chronicleId;
            Debug.Log("不要になったミニマップを削除-----------------------↓");
            Debug.Log(UtilityScript.GetStringUsingTotalMemory());
            AssetBundleManagerScript.UnLoad(removeAssetBundleName, true);
            Debug.Log(UtilityScript.GetStringUsingTotalMemory());
            Debug.Log("不要になったミニマップを削除-----------------------↑");
        }
        // Stored before the download starts, so the next call compares against this chronicle even
        // if this load never finishes.
        StorageData.m_currentMissionSelectionChronicleId = m_chronicleId;
        m_assetBundleName = "Minimap" + m_chronicleId;
        // Completion is reported by sending the method name "OnFinishedLoad" to this GameObject
        // rather than through a delegate.
        AssetBundleManagerScript.StartDownLoad(m_assetBundleName, gameObject, "OnFinishedLoad", true);
    }

    /// <summary>
    /// While non-null, Update runs only this callback each frame and skips model updates and the
    /// reveal; the callback must call TaskInit to end the wait.
    /// </summary>
    private EventDelegate.Callback m_task = null;
    /// <summary>
    /// タスクの初期化
    /// </summary>
    private void TaskInit()
    {
        m_task = null;
        m_loadingTimeCount = 0.0f;
    }

    /// <summary>
    /// Drives three stages: a pending task, then the leader model's motion, then the one-time
    /// reveal of the screen once the minimap has finished auto-scrolling.
    /// </summary>
    void Update()
    {
        // load中
        if (m_task != null)
        {
            // Returning here means UpdateModel does not run until the task clears itself.
            m_task.Invoke();
            return;
        }

        // モデルの更新
        UpdateModel();

        // The reveal waits for the minimap's auto-scroll to stop, and m_currentWaitTime grows only
        // while that is true.
        if (m_screenAnimePlay && m_minimap != null && !m_minimap.AutoScrollCheck())
        {
            // With the default m_waitTime of 0.1 the reveal fires on the first frame whose
            // accumulated time passes 0.1 seconds after scrolling ends.
            if (m_currentWaitTime > m_waitTime)
            {
                // Shows the screen content, fades in, opens the mission UI, enables the sortie
                // button and removes the map mask.
                ScreenSwitchingDirecting.Ref.ScreenDisplay();
                // 何もしないで3秒後にロードが表示されるのを消す
                GssSiteServer.ForceDispShortLoadingIcon(false);

                // Tweening the map in with MapTweenFinish as callback makes the leader model
                // appear only after the map is in place.
                ScreenEffectScript.FadeInBegin(0.3f, gameObject);
                m_missionSelectionUi.Display();
                SortieEnable(true);
                DispMinimapMask = false;
                // ミニマップが出る演出
                if (m_minimap != null)
                {
                    HintStart();
                    m_minimap.EnableBoxCollider = true;
                    m_minimap.MapBGAlpha(true);
                    m_minimap.MapTweenPosition(true, MapTweenFinish);
                }

                m_screenAnimePlay = false;
            }
            else
            {
                // Frame time is added only in frames where the reveal has not yet fired.
                m_currentWaitTime += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// 出撃ボタン制御用.
    /// </summary>
    /// <param name="flag"></param>
    public void SortieEnable(bool flag)
    {
        // Searches the whole minimap hierarchy by name; nothing happens if the root or the button
        // is missing.
        if(m_minimapRootObject)
        {
            GameObject target = AppMainScript.FindDeep(m_minimapRootObject, "SortieButton", true);
            if (target != null)
            {
                target.gameObject.SetActive(flag);
            }
        }
    }

    /// <summary>
    /// on destroy event.
    /// </summary>
    void OnDestroy()
    {
        // Moving on to sortie confirmation keeps the static map, model and UI so a return can
        // reuse them; any other next scene destroys them.
        if (SceneManager.nextSceneNo != SceneNo.SortieConfirmation) // インゲームに遷移するときは破棄しない.
        {
            DestroyObjects();
        }
    }

    /// <summary>
    /// オブジェクトの破棄.
    /// </summary>
    public static void DestroyObjects()
    {
        // Tears down and resets all static state so the next instance must download and build
        // everything again; GotoNextStory also uses it to switch chronicles.
        if (m_leaderModelObject != null)
        {
            Destroy(m_leaderModelObject);
            m_leaderModelObject = null;
        }
        // The dummy is a separate GameObject not parented to the model, so it needs its own
        // Destroy.
        if (m_leaderModelDummyTrans != null && m_leaderModelDummyTrans.gameObject != null)
        {
            Destroy(m_leaderModelDummyTrans.gameObject);
        }
        if (m_minimapRootObject != null)
        {
            Destroy(m_minimapRootObject);
            m_minimapRootObject = null;
        }
        if (m_missionSelectionUiRootObject != null)
        {
            Destroy(m_missionSelectionUiRootObject);
            m_missionSelectionUiRootObject = null;
        }
        // Clearing these references makes IsExistUi false and starts the next visit from the first
        // mission index.
        m_leaderModelPlayerSet = null;
        m_leaderModelAc = null;
        m_leaderModelTrans = null;
        m_leaderModelDummyTrans = null;
        m_minimapObject = null;
        m_miniMapScrollRoot = null;
        m_miniMapScrollStartValue = 0.0f;
        m_selectInfoListIndex = 0;
        m_setStartMissionId = 0;
        m_isAutoGotoSortieConfirmation = false;
    }

    /// <summary>
    /// Called by name from the asset bundle download; it takes the loaded prefab from the cache,
    /// since CreateMissionMap instantiates the map from it.
    /// </summary>
    public void OnFinishedLoad()
    {
        TaskInit();

        // Fetched from the download cache by the bundle name LoadMinimap built.
        m_minimapLoadObject = AssetBundleManagerScript.GetAssetFromCache<GameObject>(m_assetBundleName);
        OnFinishedBgLoad();
    }

    /// <summary>
    /// Clears any pending task before setup so Update stops calling an old callback.
    /// </summary>
    public void OnFinishedBgLoad()
    {
        TaskInit();

        SetMissionSelection();
    }

    /// <summary>
    /// ミッションセレクションの初期化を行う
    /// </summary>
    private void SetMissionSelection()
    {
        // The order matters: the map must create m_minimap and m_minimapList before the leader
        // model and mission UI, which read both.
        CreateMissionMap();
        CreateLeaderUnitModel();
        InitMissionInfo();

        // Starts the reveal stage in Update; the reveal waits for the minimap's auto-scroll to
        // finish.
        m_screenAnimePlay = true;

        CriSoundManager.PlayMainBgm("BGM_MENU");
    }

    /// <summary>
    /// ミニマップのマップをアニメーションさせた後のコールバック
    /// </summary>
    private void MapTweenFinish()
    {
        // Ends the next-story lock set by NextStoryButtonCB, so taps and sortie work again once
        // the new map has tweened in.
        m_isNextStoryMove = false;
        DispLeaderModel = true;
        SetModelPos(m_missionSelectionInfoList[m_selectInfoListIndex].UiRoot);
    }

    /// <summary>
    /// ミッションマップの作成
    /// </summary>
    private void CreateMissionMap()
    {
        // A kept static root means the map objects, links and marks from the earlier visit are
        // reused rather than rebuilt.
        bool isLoadedMinimap = m_minimapRootObject != null ? true : false;

        UIScrollView scroll = null;
        if (isLoadedMinimap == false)
        {
            // First visit: the root comes from the inspector prefab and the map body from the
            // downloaded bundle prefab, parented under the Minimap's m_centerRoot.
            m_minimapRootObject = Instantiate(m_minimapRootPrefab) as GameObject;
            m_minimapRootObject.transform.localPosition = Vector3.zero;
            m_minimapRootObject.transform.localRotation = Quaternion.identity;
            m_minimapRootObject.transform.localScale = Vector3.one;
            m_minimap = m_minimapRootObject.GetComponent<Minimap>();

            if (m_minimapLoadObject != null) 
            {
                m_minimapObject = Instantiate(m_minimapLoadObject) as GameObject;
            }
            m_minimapObject.transform.parent = m_minimap.m_centerRoot;
            m_minimapObject.transform.localPosition = Vector3.zero;
            m_minimapObject.transform.localRotation = Quaternion.identity;
            m_minimapObject.transform.localScale = Vector3.one;

            // The map height is passed from the UIRoot, so m_uiRoot has to be found in Start
            // before this point.
            m_minimap.SetMinimapObject(m_minimapObject, m_uiRoot.manualHeight);
            scroll = m_minimap.ScrollView;
            // Records the scroll root and its starting y so GetScrollValue can report how far the
            // map has scrolled.
            m_miniMapScrollRoot = scroll.transform;
            m_miniMapScrollStartValue = m_miniMapScrollRoot.localPosition.y;
        }
        else
        {
            // Reuse path: the scroll root stays, but the start value is read again from where it
            // now sits and the map is enabled again.
            m_minimap = m_minimapRootObject.GetComponent<Minimap>();
            scroll = m_minimap.ScrollView;
            m_miniMapScrollStartValue = m_miniMapScrollRoot.localPosition.y;

            if (m_minimap != null)
            {
                m_minimap.MapEnable(true);
            }
        }

        // The minimap's own camera; UpdateModelPos projects the dummy's position through it.
        m_screenCamera = m_minimap.m_screenCamera;

        // Point order here becomes the node index in m_minimapList, and every index-based lookup
        // in this class relies on the two lists matching.
        m_missionSelectionInfoList = new List<MissionSelectionInfo>(m_minimapObject.GetComponentsInChildren<MissionSelectionInfo>());

        // One node per mission point, created in the same order so m_minimapList[i] belongs to
        // m_missionSelectionInfoList[i].
        m_minimapList = new List<MinimapNode>();

        for (int i = 0; i < m_missionSelectionInfoList.Count; i++)
        {
            m_minimapList.Add(new MinimapNode());
            m_minimapList[i].m_info = m_missionSelectionInfoList[i];
            m_minimapList[i].m_nodeIndex = i;
        }

        // Links come from the hierarchy: a point's grandchildren that carry a MissionSelectionInfo
        // are the points that follow it.
        for (int j = 0; j < m_missionSelectionInfoList.Count; j++)
        {
            // Each direct child groups a set of following points; their forward routes are
            // collected per group and then attached to node j.
            foreach (Transform child in m_missionSelectionInfoList[j].transform)
            {
                List<MinimapRoot> beforeMountainRootList = new List<MinimapRoot>();
                foreach (Transform childOfChild in child)
                {
                    // Grandchildren without a MissionSelectionInfo are skipped and create no link.
                    MissionSelectionInfo nextInfo = childOfChild.GetComponent<MissionSelectionInfo>();
                    if (nextInfo != null)
                    {
                        // Records the forward link and the back link on the points themselves;
                        // InitLeaderModel and RegistEmptyInfo read them.
                        m_missionSelectionInfoList[j].m_nextInfo.Add(nextInfo);
                        // 次のポイントへの繋がり
                        nextInfo.m_beforeInfo = m_missionSelectionInfoList[j];

                        // A following point outside the collected list has no node, so no route is
                        // made for it.
                        MinimapNode connectNode = GetMinimapNode(nextInfo);
                        if (connectNode == null)
                        {
                            continue;
                        }

                        // Forward route from node j to the following node; every route has the
                        // default cost 1.
                        MinimapRoot root = new MinimapRoot();
                        root.m_connectNode = connectNode;
                        beforeMountainRootList.Add(root);

                        // The following node's route list is replaced with one route back to node
                        // j, so Search, which works outward from the goal, can also reach earlier
                        // points.
                        MinimapRoot connectRoot = new MinimapRoot();
                        connectRoot.m_connectNode = m_minimapList[j];
                        connectNode.m_rootList = new List<MinimapRoot>();
                        connectNode.m_rootList.Add(connectRoot);
                    }
                }

                // Forward routes are appended when node j already has a list from an earlier pass.
                if (beforeMountainRootList.Count > 0)
                {
                    if (m_minimapList[j].m_rootList == null)
                    {
                        m_minimapList[j].m_rootList = beforeMountainRootList;
                    }
                    else
                    {
                        m_minimapList[j].m_rootList.AddRange(beforeMountainRootList);
                    }
                }
            }

            // A parent named with the "Root" prefix is kept as m_beforeRoot; its RootPlane and
            // RootBorder sprites are shown according to mission status.
            if (m_missionSelectionInfoList[j].transform.parent.name.StartsWith("Root"))
            {
                m_missionSelectionInfoList[j].m_beforeRoot = m_missionSelectionInfoList[j].transform.parent.gameObject;
            }
        }

        // ミッションポイントがリストにない場合はリストに登録する
        for (int i = 0; i < m_missionSelectionInfoList.Count; i++)
        {
            // Points with no mission id get one derived from their predecessor.
            if (m_missionSelectionInfoList[i].m_missionId <= 0)
            {
                RegistEmptyInfo(m_missionSelectionInfoList[i]);
            }
            // 戻ってくるときに選択していたものにスクロールさせる
            if (m_missionSelectionInfoList[i].m_missionId > 0 && m_missionSelectionInfoList[i].m_missionId == m_setStartMissionId)
            {
                // When several points share m_setStartMissionId the last match wins; with no match
                // the index keeps its earlier value.
                m_selectInfoListIndex = i;
            }

            // Attaches master and save data to each numbered point; SetMissionInfo later needs
            // both and ignores the point if either is missing.
            GssSiteSystem.GameConnectProt.s_mission_base_param base_param = null;
            if (m_missionSelectionInfoList[i].m_missionId > 0)
            {
                if (StorageData.m_missionBaseParamDict.ContainsKey(m_missionSelectionInfoList[i].m_missionId))
                {
                    base_param = StorageData.m_missionBaseParamDict[m_missionSelectionInfoList[i].m_missionId];
                    m_missionSelectionInfoList[i].m_missionBase = base_param;
                }
                GssSiteSystem.GameConnectProt.s_mission_save_data save_data = StorageData.GetSaveDataMission(m_missionSelectionInfoList[i].m_missionId);
                if (save_data != null)
                {
                    m_missionSelectionInfoList[i].m_missionSave = save_data;
                }
            }

            // One click handler per point. It ignores taps during a story switch and plays an
            // error sound on closed points. For other new points it scrolls, moves the sortie
            // buttons, finds a path from the leader's node and starts walking it.
            EventDelegate.Set(m_missionSelectionInfoList[i].GetComponent<UIEventTrigger>().onClick, () =>
            {
                if (m_isNextStoryMove)
                {
                    return;
                }
                // The tapped point is read from UIEventTrigger.current, not from the loop
                // variable, so every handler resolves its own point.
                MissionSelectionInfo missionSelectInfo = UIEventTrigger.current.GetComponent<MissionSelectionInfo>();
                SetMissionInfo(missionSelectInfo);
                // Details of a closed point are still shown through SetMissionInfo above, but the
                // leader does not move.
                if (missionSelectInfo.m_missionSaveDataStatus == StorageData.MissionSaveDataStatus.Close)
                {
                    CriSoundManager.PlayCommonSe("SE_SYSTEM03");
                    return;
                }
                // A second tap on the current target is ignored, which keeps a walk in progress
                // from restarting.
                if (missionSelectInfo == m_nextInfo)
                {
                    return;
                }
                m_nextInfo = missionSelectInfo;
                m_selectMissionId = missionSelectInfo.m_missionId;
                CriSoundManager.PlayCommonSe("SE_SYSTEM01");
                // The sortie buttons sit just below the point, at offsets of -0.05 and -0.01 in y.
                m_minimap.SetAutoScrollMap(m_nextInfo);
                m_minimap.SetSortieButtonPosition(m_nextInfo.transform.position + new Vector3(0.0f, -0.05f, 0.0f));
                m_minimap.IsDispSortieButton(true);
                m_minimap.SetNewSortieButtonPosition(m_nextInfo.transform.position + new Vector3(0.0f, -0.01f, 0.0f));
                m_minimap.IsDispNewSortieButton(true);

                // Index 0 is kept when the point is not in the list.
                int index = 0;
                for (int k = 0; k < m_missionSelectionInfoList.Count; k++)
                {
                    if (missionSelectInfo == m_missionSelectionInfoList[k])
                    {
                        index = k;
                        break;
                    }
                }

                m_selectInfoListIndex = index;

                // Search works outward from this goal; m_startNode is the node the leader stands
                // on or is heading to.
                m_goalNode = m_minimapList[index];
                Search();

                // Null when start and goal are the same node, and then the leader does not move.
                m_rootInfoList = GetMinimapRoot();

                if (m_rootInfoList == null)
                {
                    return;
                }

                // The walk starts at the first node after the start; MoveNextRoot calls itself
                // when each step ends.
                m_nextRootIndex = 0;

                MoveNextRoot();
            });

            GameObject obj = m_missionSelectionInfoList[i].gameObject;
            // Lets drags that begin on a mission point scroll the map.
            obj.AddComponent<UIDragScrollView>().scrollView = scroll;
        }

        // マークを付ける処理
        if (isLoadedMinimap == false)
        {
            // Marks and route sprites are added only on a first build, because reused map objects
            // already carry them.
            for (int i = 0; i < m_missionSelectionInfoList.Count; i++)
            {
                // Points without a mission id or without master or save data get no mark.
                if (m_missionSelectionInfoList[i].m_missionId <= 0 )
                {
                    continue;
                }

                GssSiteSystem.GameConnectProt.s_mission_base_param base_param = m_missionSelectionInfoList[i].m_missionBase;
                GssSiteSystem.GameConnectProt.s_mission_save_data save_data = m_missionSelectionInfoList[i].m_missionSave;
                if (base_param == null || save_data == null)
                {
                    continue;
                }

                // Each mark set sits under its point; its child sprites are found by name and all
                // hidden before the status picks which to show.
                GameObject go = Instantiate(m_markPrefab) as GameObject;
                go.transform.parent = m_missionSelectionInfoList[i].transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                UISprite markGreen = go.transform.FindChild("Mark01").GetComponent<UISprite>();
                GameObject markOrange = go.transform.FindChild("Mark02").gameObject;
                GameObject markPurple = go.transform.FindChild("Mark03").gameObject;
                UISprite markLock = go.transform.FindChild("Lock").GetComponent<UISprite>();
                UISprite markNew = go.transform.FindChild("New").GetComponent<UISprite>();
                markGreen.enabled = false;
                markOrange.SetActive(false);
                markPurple.SetActive(false);
                markLock.enabled = false;
                markNew.enabled = false;

                UISprite planeSprite = null;
                UISprite borderSprite = null;
                // Called for every marked point; CreateMidea itself checks whether anything is
                // spawned.
                CreateMidea(m_missionSelectionInfoList[i]);

                // The route plane and border are found only when the point's parent was recorded
                // as m_beforeRoot.
                if (m_missionSelectionInfoList[i].m_beforeRoot != null)
                {
                    if (m_missionSelectionInfoList[i].m_beforeRoot.transform.FindChild("RootPlane") != null)
                    {
                        planeSprite = m_missionSelectionInfoList[i].m_beforeRoot.transform.FindChild("RootPlane").GetComponent<UISprite>();
                        planeSprite.enabled = false;
                    }

                    if (m_missionSelectionInfoList[i].m_beforeRoot.transform.FindChild("RootBorder") != null)
                    {
                        borderSprite = m_missionSelectionInfoList[i].m_beforeRoot.transform.FindChild("RootBorder").GetComponent<UISprite>();
                        borderSprite.enabled = false;
                    }
                }

                Transform bossTrans = m_missionSelectionInfoList[i].transform.FindChild("Boss");
                UITexture bossTexture = null;
                // ボスの場合は、攻略後でも画像を変えないので表示する
                if (bossTrans != null)
                {
                    // Reset to white first so only the Close case below darkens the image.
                    bossTexture = bossTrans.GetComponent<UITexture>();
                    if (bossTexture != null)
                    {
                        bossTexture.color = Color.white;
                    }
                }

                // A chronicle-mode mission whose id / 100 differs from this screen's chronicle id
                // is treated as belonging to another chronicle, and it gets no reward or new
                // marks.
                bool isChronicleQuest = StorageData.IsChronicleQuestMode(m_missionSelectionInfoList[i].m_missionId);
                bool isOtherChronicle = false;
                int chronicleId = m_missionSelectionInfoList[i].m_missionId / 100;
                if (isChronicleQuest && chronicleId != m_chronicleId)
                {
                    isOtherChronicle = true;
                }

                // The save status is copied onto the point here, and the click handler reads it to
                // block closed points.
                m_missionSelectionInfoList[i].m_missionSaveDataStatus = (StorageData.MissionSaveDataStatus)save_data.mission_status;
                switch (m_missionSelectionInfoList[i].m_missionSaveDataStatus)
                {
                    // Closed points show the lock and border, and a boss image is drawn in a
                    // darker tint.
                    case StorageData.MissionSaveDataStatus.Close:
                        markLock.enabled = true;
                        if (borderSprite != null)
                        {
                            borderSprite.enabled = true;
                        }
                        if (bossTexture != null)
                        {
                            // Equal red, green and blue components give the boss image an even,
                            // darker tint.
                            bossTexture.color = new Color(0.28515625f, 0.28515625f, 0.28515625f);
                        }
                        break;
                    case StorageData.MissionSaveDataStatus.Opened:
                        if (planeSprite != null)
                        {
                            planeSprite.enabled = true;
                        }
                        break;
                    case StorageData.MissionSaveDataStatus.Cleared:
                        // Reward marks are shown only for missions of this chronicle.
                        if (!isOtherChronicle)
                        {
                            // Total available rewards is the sum of the four reward counts from
                            // the master data.
                            int totalRewardNum = base_param.clear_reward_num + base_param.lucky_reward_num + base_param.sp_reward_num + base_param.first_clear_reward_num;
                            // Orange when fewer rewards have been collected than exist, purple
                            // otherwise, including when the total is zero.
                            if (totalRewardNum > save_data.reward_num)
                            {
                                // ダメだったけど％のオレンジ表記(報酬数が今取れるトータルの報酬数より少ない場合にオレンジ表記を表示)
                                markOrange.SetActive(true);
                                if (totalRewardNum > 0)
                                {
                                    // The percentage is truncated by the int cast: 2 of 3 rewards
                                    // gives 66.66 and is shown as "66%"; 3 of 4 gives "75%".
                                    float num = ((float)save_data.reward_num / (float)totalRewardNum) * 100.0f;

                                    UILabel markParsent = markOrange.GetComponentInChildren<UILabel>();
                                    if (markParsent != null)
                                    {
                                        markParsent.text = (int)num + "%";
                                    }
                                }
                            }
                            else
                            {
                                // 取り終わたクエて。報酬数が今取れるトータルの報酬数以上ならば紫.
                                markPurple.SetActive(true);
                            }
                        }

                        if (planeSprite != null)
                        {
                            planeSprite.enabled = true;
                        }
                        break;
                    // New-mark points still show their route plane like opened ones.
                    case StorageData.MissionSaveDataStatus.OpenedWithNew:
                        if (!isOtherChronicle)
                        {
                            markNew.enabled = true;
                        }

                        if (planeSprite != null)
                        {
                            planeSprite.enabled = true;
                        }
                        break;
                }
            }

            // Read only on a first build, so on a reused map m_leaderSpriteRoot keeps whatever it
            // held before.
            m_leaderSpriteRoot = m_minimap.m_LeaderSpriteRoot;
        }
    }

    /// <summary>
    /// ミッションポイントがリストにない場合はリストに登録する
    /// </summary>
    private void RegistEmptyInfo(MissionSelectionInfo info)
    {
        // The id is derived from the predecessor, and nothing changes when the point has none.
        MissionSelectionInfo beforeInfo = info.m_beforeInfo;
        if (beforeInfo == null)
        {
            return;
        }

        // Unnumbered predecessors are resolved first, so a chain of unnumbered points counts up
        // from the first numbered one.
        if (beforeInfo.m_missionId <= 0)
        {
            RegistEmptyInfo(beforeInfo);
        }

        // For example, a predecessor with id 20001203 gives this point 20001204, and an unnumbered
        // point after that gets 20001205.
        info.m_missionId = beforeInfo.m_missionId + 1;
        RegistMissionData(info);
    }

    /// <summary>
    /// ミッションポイントがリストにない場合はリストに登録する
    /// </summary>
    private void RegistMissionData(MissionSelectionInfo info)
    {
        // Fills the same master and save data that CreateMissionMap attaches to points that
        // already had an id.
        GssSiteSystem.GameConnectProt.s_mission_base_param base_param = null;
        if (info.m_missionId > 0)
        {
            if (StorageData.m_missionBaseParamDict.ContainsKey(info.m_missionId))
            {
                base_param = StorageData.m_missionBaseParamDict[info.m_missionId];
                info.m_missionBase = base_param;
            }
            GssSiteSystem.GameConnectProt.s_mission_save_data save_data = StorageData.GetSaveDataMission(info.m_missionId);
            if (save_data != null)
            {
                info.m_missionSave = save_data;
            }
        }
    }

    /// <summary>
    /// ミッションポイントに紐づくMinimapNodeを返す
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private MinimapNode GetMinimapNode(MissionSelectionInfo info)
    {
        // A linear search that relies on both lists sharing order; it returns null for a point
        // that was not collected.
        for (int k = 0; k < m_missionSelectionInfoList.Count; k++)
        {
            if (m_missionSelectionInfoList[k] == info)
            {
                return m_minimapList[k];
            }
        }

        return null;
    }

    /// <summary>
    /// ルートの移動を行う準備を行う
    /// </summary>
    private void MoveNextRoot()
    {
        // Walks the path one node at a time: each step sets its target, moves, and on arrival
        // calls this method again until the path list runs out.
        if (m_rootInfoList == null)
        {
            return;
        }

        if (m_rootInfoList.Count <= m_nextRootIndex)
        {
            return;
        }

        // The dash cue plays on the Damage track once per step.
        PlaySE(SeTrackId.Damage, "SE_MS_DASH");

        // The start node moves forward to the node being approached, so a new tap mid-walk
        // searches from there.
        m_startNode = m_minimapList[m_rootNodeIndexList[m_nextRootIndex]];

        m_moveTargetTransform = m_rootInfoList[m_nextRootIndex].transform;

        // Advanced before Move, so the callback that re-enters this method picks the next node.
        m_nextRootIndex++;

        Move(MoveNextRoot);
    }

    /// <summary>
    /// リーダーのモデルを作成する
    /// </summary>
    private void CreateLeaderUnitModel()
    {
        // The model always shows the first battle member, identified by its master id.
        int masterId = StorageData.BattleMember(0).m_msmId;
        int unitCsvbIndex = CsvbManager.GetUnitCsvbNo(masterId);

        // A model kept from an earlier visit is reused only when it shows the same master id;
        // otherwise it is destroyed along with its dummy and rebuilt.
        if (m_leaderModelObject != null)
        {
            PhotonPlayerSet photonPlayerSet = m_leaderModelObject.GetComponent<PhotonPlayerSet>();
            int prefabMasterId = photonPlayerSet.m_masterId;

            if (prefabMasterId == masterId)
            {
                // Reuse path: the leader is placed on the remembered point, and the dummy is
                // parked at the same far-off position the new-model path uses.
                m_startNode = m_minimapList[m_selectInfoListIndex];
                m_selectMissionId = m_missionSelectionInfoList[m_selectInfoListIndex].m_missionId;

                m_leaderModelObject.transform.position = Vector3.zero;
                // The far-off x and y put the model out of view until UpdateModelPos first
                // projects the dummy onto the map.
                m_leaderModelTrans.position = new Vector3(10000, 10000, m_leaderModelZvalue);
                m_leaderModelDummyTrans.position = m_leaderModelTrans.position;
                m_startLeaderModelDummyPos = m_leaderModelDummyTrans.position;

                m_leaderModelRoot_01 = m_leaderModelTrans.FindChild("Root_01");

                // Kept hidden until the task runs one frame later, then shown and initialised; it
                // also starts auto sortie when SetStart requested it.
                m_leaderModelObject.SetActive(false);

                m_task = () =>
                {
                    TaskInit();
                    m_leaderModelObject.SetActive(true);
                    InitLeaderModel();
                    if (m_isAutoGotoSortieConfirmation)
                    {
                        SortieButtonCB();
                    }
                };

                return;
            }
            else
            {
                Destroy(m_leaderModelObject);
                if (m_leaderModelDummyTrans != null && 
                    m_leaderModelDummyTrans.gameObject != null)
                {
                    Destroy(m_leaderModelDummyTrans.gameObject);
                }
                m_leaderModelObject = null;
                m_leaderModelPlayerSet = null;
                m_leaderModelAc = null;
                m_leaderModelTrans = null;
                m_leaderModelDummyTrans = null;
                m_startLeaderModelDummyPos = Vector3.zero;
            }
        }
        
        // The model root starts empty; its unit is created through SetCreateMsId, or loaded from
        // an asset bundle when the unit is not kept in memory.
        m_leaderModelObject = Instantiate(m_photonPlayerSetPrefab) as GameObject;
        m_leaderModelPlayerSet = m_leaderModelObject.GetComponent<PhotonPlayerSet>();
        m_leaderModelPlayerSet.SetCreateMsId(unitCsvbIndex);
        m_leaderModelPlayerSet.m_playerTeam = 1;
        m_leaderModelPlayerSet.m_memberOffset = 0;
        m_leaderModelPlayerSet.m_masterId = masterId;

        // Effect resources for the unit are loaded at the same time as the model.
        ActionControllerScript.UnitEffectResourcesLoad(unitCsvbIndex);

        UnitParameter param = CsvbManager.UnitParam[unitCsvbIndex];
        // Units with m_onMemory 0 are loaded from an asset bundle, and until then the root is
        // parked at an offset from the origin.
        if (param.m_onMemory == 0)
        {
            if (m_leaderModelObject != null)
            {
                m_leaderModelObject.transform.localPosition = new Vector3(-1000.0f, -500.0f, 0.0f);
            }
            AssetBundleMsmPrefab.LoadStart(m_leaderModelObject, masterId, true);
        }

        // A loading icon shows on the minimap until the task below finds the model built.
        m_minimap.DispLoadingIcon = true;
        // Polled every frame by Update. Once the player set has children, the task finishes setup
        // and clears itself; until then it calls ChangeCharacter again.
        m_task = () =>
        {
            if (m_leaderModelPlayerSet.transform.childCount > 0)
            {
                TaskInit();
                m_minimap.DispLoadingIcon = false;
                m_leaderModelObject.transform.localPosition = Vector3.zero;
                m_leaderModelObject.transform.localRotation = Quaternion.identity;
                m_leaderModelObject.transform.localScale = Vector3.one;
                m_leaderModelAc = m_leaderModelPlayerSet.GetComponentInChildren<ActionControllerScript>();
                m_leaderModelAc.InitOutGameUpdate();
                m_leaderModelTrans = m_leaderModelAc.transform;
                // Same far-off parking position as the reuse path; UpdateModelPos moves the model
                // onto the map.
                m_leaderModelTrans.position = new Vector3(10000, 10000, m_leaderModelZvalue);
                m_leaderModelTrans.Rotate(Vector3.up, 180);

                float scale = 1.0f;

                // Unit size picks an ActionConstData entry; SS and S share entry 289.
                switch ((UnitParameter.Size)param.m_size)
                {
                    case UnitParameter.Size.SS:
                        scale = CsvbManager.ActionConstData[289].m_valueF;
                        break;
                    case UnitParameter.Size.S:
                        scale = CsvbManager.ActionConstData[289].m_valueF;
                        break;
                    case UnitParameter.Size.M:
                        scale = CsvbManager.ActionConstData[290].m_valueF;
                        break;
                    case UnitParameter.Size.L:
                        scale = CsvbManager.ActionConstData[291].m_valueF;
                        break;
                    case UnitParameter.Size.LL:
                        scale = CsvbManager.ActionConstData[292].m_valueF;
                        break;
                }

                // Dividing by entry 289 makes the scale relative to SS and S units, which get
                // exactly 1.0; for example, if entry 291 were twice entry 289, an L unit would be
                // scaled by 2.
                scale = scale / CsvbManager.ActionConstData[289].m_valueF;
                m_leaderModelTrans.localScale = new Vector3(scale, scale, scale);

                // Colliders are turned off so the model does not take taps meant for the map under
                // it.
                Collider[] cs = m_leaderModelTrans.GetComponentsInChildren<Collider>();
                foreach (Collider c in cs)
                {
                    c.enabled = false;
                }


                // The hover motion moves this child, not the whole model.
                m_leaderModelRoot_01 = m_leaderModelTrans.FindChild("Root_01");

                // The dummy is created at the model's parked position and later moved by
                // SetModelPos and UpdateModelMovePos.
                GameObject obj = new GameObject("dummy");
                m_leaderModelDummyTrans = obj.transform;
                m_leaderModelDummyTrans.position = m_leaderModelTrans.position;
                m_startLeaderModelDummyPos = m_leaderModelDummyTrans.position;

                InitLeaderModel();
                // Auto sortie runs only after the model is ready, so sortie never starts with a
                // half-built leader.
                if (m_isAutoGotoSortieConfirmation)
                {
                    SortieButtonCB();
                }
            }
            else
            {
                // Calls ChangeCharacter again on each frame the model has no children yet.
                m_leaderModelPlayerSet.ChangeCharacter(unitCsvbIndex);
            }
        };
    }

    /// <summary>
    /// Path endpoints for Search and GetMinimapRoot: the start is the leader's current or
    /// approached node, the goal the tapped node.
    /// </summary>
    private MinimapNode m_startNode;
    private MinimapNode m_goalNode;

    /// <summary>
    /// ミニマップ上のノード一覧.
    /// </summary>
    private List<MinimapNode> m_minimapList;

    /// <summary>
    /// リーダー以降のモデルの初期化を行う
    /// </summary>
    private void InitLeaderModel()
    {
        // The leader is snapped to the selected point and both sortie buttons are placed under it.
        Vector3 barPos = m_missionSelectionInfoList[m_selectInfoListIndex].UiRoot.position;
        SetModelPos(m_missionSelectionInfoList[m_selectInfoListIndex].UiRoot);

        m_minimap.SetNewSortieButtonPosition(barPos + new Vector3(0.0f, -0.01f, 0.0f));
        m_minimap.SetSortieButtonPosition(barPos + new Vector3(0.0f, -0.05f, 0.0f));

        MissionSelectionInfo info = null;

        // The leader faces the first following point, or the previous point when there is none.
        if (m_missionSelectionInfoList[m_selectInfoListIndex].m_nextInfo.Count > 0)
        {
            info = m_missionSelectionInfoList[m_selectInfoListIndex].m_nextInfo[0];
        }
        else
        {
            info = m_missionSelectionInfoList[m_selectInfoListIndex].m_beforeInfo;
        }

        // Map x and y become x and z of the look direction, so LookRotation turns the model about
        // the vertical axis toward the neighbour.
        Vector3 beforeNextTrans = info.transform.position;
        Vector3 nowTrans = m_leaderModelDummyTrans.position;
        Vector3 nowAndBeforePos = new Vector3(beforeNextTrans.x, 0.0f, beforeNextTrans.y) - new Vector3(nowTrans.x, 0.0f, nowTrans.y);
        m_leaderModelTrans.rotation = Quaternion.LookRotation(nowAndBeforePos);

        // Sets the path start and SelectMissionId to the point the leader now stands on.
        m_startNode = m_minimapList[m_selectInfoListIndex];
        m_selectMissionId = m_missionSelectionInfoList[m_selectInfoListIndex].m_missionId;
    }

    /// <summary>
    /// ミッションマップ上のリーダーのトランスフォームのアップデートを行う
    /// </summary>
    private void UpdateModel()
    {
        // Position is interpolated before projecting, and rotation is applied before the hover
        // offset, so each frame shows the latest dummy position.
        UpdateModelMovePos();
        UpdateModelRotate();
        UpdateModelPos();
        UpdateModelHoverMotion();
    }

    private void Move()
    {
        Move(null);
    }

    /// <summary>
    /// ミッションマップ上のキャラの移動の初期化を行う
    /// </summary>
    private void Move(EventDelegate.Callback finished_cb)
    {
        // Dash animation plays for the length of the move and is switched off in the move callback
        // before finished_cb runs.
        m_leaderModelAc.DashAnime(true);
        // Speed is in map units per second, so a longer step takes longer.
        SetModelMovePos(m_unitMoveSpeed, () =>
        {
            m_leaderModelAc.DashAnime(false);
            if (finished_cb != null)
            {
                finished_cb();
            }
        });

        // Same x/y to x/z direction as InitLeaderModel; at 1000 degrees per second the turn takes
        // well under a second.
        Vector3 beforeNextTrans = m_moveTargetTransform.position;
        Vector3 nowTrans = m_leaderModelDummyTrans.position;
        Vector3 nowAndBeforePos = new Vector3(beforeNextTrans.x, 0.0f, beforeNextTrans.y) - new Vector3(nowTrans.x, 0.0f, nowTrans.y);
        SetModelRotate(Quaternion.LookRotation(nowAndBeforePos), 1000, null);
    }

    /// <summary>
    /// ミッションマップ上のキャラの瞬間移動を行う
    /// </summary>
    private void SetModelPos(Transform targetMapIcon)
    {
        // Does nothing before the leader model finishes loading, because the dummy does not exist
        // until then.
        if (m_leaderModelDummyTrans == null)
        {
            return;
        }

        // Also sets the move target, so UpdateModelMovePos keeps the dummy on this icon while no
        // move is running.
        m_moveTargetTransform = targetMapIcon;
        m_leaderModelDummyTrans.position = new Vector3(targetMapIcon.position.x, targetMapIcon.position.y, targetMapIcon.position.z);
    }

    /// <summary>
    /// Move state read each frame by UpdateModelMovePos; the start position, length and start time
    /// are fixed when the move begins.
    /// </summary>
    private EventDelegate.Callback m_finishedMoveCB = null;
    private bool m_isMove = false;
    private Vector3 m_movePos = Vector3.zero;
    private Transform m_moveTargetTransform;
    private Vector3 m_moveBeforePos = Vector3.zero;
    private float m_moveSpeed = 0.0f;
    private float m_moveLength = 0.0f;
    private float m_moveStartTime = 0.0f;
    /// <summary>
    /// ミッションマップ上のキャラの移動を行う
    /// </summary>
    private void SetModelMovePos(float speed, EventDelegate.Callback finished_cb)
    {
        // Requires m_moveTargetTransform to be set first; Move and MoveNextRoot set it before
        // calling this.
        m_isMove = true;
        m_movePos = m_moveTargetTransform.position;
        m_moveBeforePos = m_leaderModelDummyTrans.position;
        m_moveSpeed = speed;
        // Distance is measured once at the start; progress is then time elapsed times speed
        // divided by this length.
        m_moveLength = Vector3.Distance(m_moveBeforePos, m_movePos);
        m_moveStartTime = Time.time;
        m_finishedMoveCB = finished_cb;
    }

    /// <summary>
    /// Rotation state read each frame by UpdateModelRotate; m_rotateNow is the yaw it keeps
    /// applying under the pitch.
    /// </summary>
    private EventDelegate.Callback m_finishedRotateCB = null;
    private bool m_isRotate = false;
    private Quaternion m_rotate = Quaternion.identity;
    private Quaternion m_rotateBefore = Quaternion.identity;
    private Quaternion m_rotateNow = Quaternion.identity;
    private float m_rotateSpeed = 0.0f;
    private float m_rotateDis = 0.0f;
    private float m_rotateStartTime = 0.0f;

    /// <summary>
    /// ミッションマップ上のキャラ回転を行う
    /// </summary>
    private void SetModelRotate(Quaternion rotate, float speed, EventDelegate.Callback finished_cb)
    {
        // Starts from the current yaw in m_rotateNow, not from the transform, so the pitch applied
        // by UpdateModelRotate does not enter the interpolation.
        m_isRotate = true;
        m_rotate = rotate;
        m_rotateBefore = m_rotateNow;
        m_rotateSpeed = speed;
        // Angle in degrees; with speed in degrees per second, a 90 degree turn at 1000 lasts 0.09
        // seconds.
        m_rotateDis = Quaternion.Angle(m_rotate, m_rotateBefore);
        m_rotateStartTime = Time.time;
        m_finishedRotateCB = finished_cb;
    }

    /// <summary>
    /// ミッションマップ上のキャラの移動のアップデートを行う
    /// </summary>
    private void UpdateModelMovePos()
    {
        // When no move is running the dummy is pinned to the target transform every frame, so it
        // follows the point as the map scrolls.
        if (!m_isMove || m_leaderModelDummyTrans == null || m_moveTargetTransform == null)
        {
            if (m_leaderModelDummyTrans != null && m_moveTargetTransform != null)
            {
                m_leaderModelDummyTrans.position = m_moveTargetTransform.position;
            }
            return;
        }
        // The target is re-read every frame, so a move toward a point still lands on it while the
        // map scrolls.
        m_movePos = m_moveTargetTransform.position;
        // Example: a length of 2, speed 1 and 0.5 seconds elapsed give a fraction of 0.25; Lerp
        // clamps values past 1 to the target.
        float distCover = (Time.time - m_moveStartTime) * m_moveSpeed;
        float fracJourney = distCover / m_moveLength;
        m_leaderModelDummyTrans.position = Vector3.Lerp(m_moveBeforePos, m_movePos, fracJourney);
        // Within 0.001 units the position snaps exactly to the target, the move ends and its
        // callback runs, which can start the next step.
        if (Vector3.Distance(m_leaderModelDummyTrans.position, m_movePos) < 0.001f)
        {
            m_leaderModelDummyTrans.position = m_movePos;
            m_isMove = false;
            if (m_finishedMoveCB != null)
            {
                m_finishedMoveCB();
            }
        }
    }

    /// <summary>
    /// ミッションマップ上のキャラの回転のアップデートを行う
    /// </summary>
    private void UpdateModelRotate()
    {
        // Applied every frame even when idle: the fixed pitch about the x axis is combined with
        // the current yaw.
        if (m_leaderModelTrans != null)
        {
            m_leaderModelTrans.rotation = Quaternion.AngleAxis(m_unitPitch, new Vector3(1.0f, 0.0f, 0.0f)) * m_rotateNow;
        }
        if (!m_isRotate)
        {
            return;
        }

        // Zero angle means the model already faces the target, so the rotation is never marked
        // finished.
        if (m_rotateDis == 0)
        {
            return;
        }

        float distCover = (Time.time - m_rotateStartTime) * m_rotateSpeed;
        if (distCover <= 0.0f)
        {
            return;
        }
        // Quaternion.Lerp clamps the fraction, so a late frame lands on the target instead of
        // passing it.
        float fracJourney = distCover / m_rotateDis;
        m_rotateNow = Quaternion.Lerp(m_rotateBefore, m_rotate, fracJourney);
        // Finishes once within 0.1 degrees of the target.
        if (Quaternion.Angle(m_rotateNow, m_rotate) < 0.1f)
        {
            m_leaderModelTrans.rotation = m_rotate;
            m_isRotate = false;
            if (m_finishedRotateCB != null)
            {
                m_finishedRotateCB();
            }
        }
    }

    /// <summary>
    /// ミッションマップ上のキャラの位置のアップデートを行う
    /// </summary>
    private void UpdateModelPos()
    {
        // Projects the dummy from minimap space onto the main camera, so the 3D model appears over
        // the right map point.
        if (m_leaderModelDummyTrans == null)
        {
            return;
        }
        Vector3 worldPos = m_leaderModelDummyTrans.position;
        // World position to pixels through the minimap camera, then back to world through
        // Camera.main at the same pixel and depth.
        Vector3 uiPos = m_screenCamera.WorldToScreenPoint(worldPos);
        Vector3 newWorldPos = Camera.main.ScreenToWorldPoint(uiPos);
        // Depth is zeroed so the model stays on one plane whatever depth the projection returns.
        newWorldPos.z = 0.0f;
        m_leaderModelTrans.position = newWorldPos;
    }

    /// <summary>
    /// ミッションマップ上のキャラのホバーモーションのアップデートを行う
    /// </summary>
    private void UpdateModelHoverMotion()
    {
        // Hover stops during a move and starts again when the move ends.
        if (m_leaderModelRoot_01 == null || m_isMove)
        {
            return;
        }
        // Offset ranges over plus and minus the width with a period of 2π divided by the speed;
        // the field defaults 0.2 and 1.5 give ±0.2 about every 4.19 seconds.
        m_leaderModelRoot_01.localPosition = new Vector3(0.0f, Mathf.Sin(Time.time * m_hoverMotionSpeed) * m_hoverMotionWidth, 0.0f);
    }

    /// <summary>
    /// バックボタンが押された時の対応を行う
    /// </summary>
    public void OnBackButton()
    {
        // An open detail view is closed first; only a press with no detail view open leaves the
        // screen.
        if (m_missionSelectionUi == null || !m_missionSelectionUi.IsDispDetail)
        {
            // Points QuestSelection back at the current story so the quest list opens there.
            if (!m_isTimeOut)
            {
                QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, QuestSelection.MissionType.Chronicle, QuestSelection.SelectStoryID);
            }

            if (m_missionSelectionUi != null)
            {
                m_missionSelectionUi.Hide();
            }
            // The scene is pushed before the hide effect so NextScene destroys the current scene
            // with the quest screen already queued.
            SceneManager.Push(SceneNo.QuestSelection);
            ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
        }
        else
        {
            // Closing the detail runs HideDetailCB, which removes the mask and shows the leader
            // again.
            m_missionSelectionUi.HideDetail();
        }
    }

    /// <summary>
    /// 次のシーンに行く処理
    /// </summary>
    private void NextScene()
    {
        // Run after the hide effect: cancels auto sortie, applies the chosen mission to
        // StorageData, and destroys the current scene, which runs OnDestroy.
        m_isAutoGotoSortieConfirmation = false;
        if (m_missionSelectionUi != null)
        {
            // m_nextInfo's data is pushed to StorageData here so the next scene sees the chosen
            // mission.
            m_missionSelectionUi.ChangeChronicleTopObject();
            SetMissionInfo(m_nextInfo);
        }
        // Fade-in starts right after the scene is destroyed.
        SceneManager.CurrentSceneDestroy();
        ScreenEffectScript.FadeInBegin(0.3f, gameObject);
    }

    /// <summary>
    /// 移動回転の初期化
    /// </summary>
    private void InitMoveAndRota()
    {
        // Clears every move and rotation field so a rebuilt map does not go on with a walk or turn
        // from the previous one.
        m_isMove = false;
        m_movePos = Vector3.zero;
        m_moveBeforePos = Vector3.zero;
        m_moveSpeed = 0.0f;
        m_moveLength = 0.0f;
        m_moveStartTime = 0.0f;
        m_finishedMoveCB = null;

        m_isRotate = false;
        m_rotate = Quaternion.identity;
        m_rotateBefore = Quaternion.identity;
        m_rotateNow = Quaternion.identity;
        m_rotateSpeed = 0f;
        m_rotateDis = 0.0f;
        m_rotateStartTime = 0.0f;
        m_finishedRotateCB = null;
    }

    /// <summary>
    /// NGUIのシーンのワールドポジションをUIのワールドポジションに変換する
    /// </summary>
    /// <param name="ngui_world_pos"></param>
    /// <returns></returns>
    private Vector3 GetUiPos(Vector3 ngui_world_pos)
    {
        // Converts a world position to the map object's local space, then to screen pixels.
        return GetScreenPosition(m_minimapObject.transform.InverseTransformPoint(ngui_world_pos));
    }

    /// <summary>
    /// Treats ui_pos as centred UI coordinates whose height is manualHeight and whose width follows
    /// the screen's aspect ratio.
    /// </summary>
    private Vector3 GetScreenPosition(Vector3 ui_pos)
    {
        float screenW = Screen.width;
        float screenH = Screen.height;
        float uih = m_uiRoot.manualHeight;

        // Example: a 1920×1080 screen with manualHeight 640 gives a UI width of about 1137.8.
        float screenwhRatio = screenW / screenH;

        // Shifting by half the UI size moves the origin to the bottom-left corner; in the example
        // (0,0) becomes (568.9, 320).
        float uiW = (ui_pos.x + uih * screenwhRatio / 2);
        float uiH = (ui_pos.y + uih / 2);

        float ratioW = uiW / (uih * screenwhRatio);
        float ratioH = uiH / uih;

        // Scaling the 0–1 ratios by screen size gives pixels; the example centre maps to (960,
        // 540).
        float pointW = screenW * ratioW;
        float pointH = screenH * ratioH;

        return new Vector3(pointW, pointH, 0.0f);
    }

    private Vector3 GetScrollValue()
    {
        // Positive when the scroll root sits above where it was recorded in CreateMissionMap.
        float scrollValue = m_miniMapScrollRoot.localPosition.y - m_miniMapScrollStartValue;
        return new Vector3(0.0f, scrollValue, 0.0f);
    }

    /// <summary>
    /// ミニマップで設定したローカル座標にスクロールさせる場合に利用する.
    /// </summary>
    /// <param name="ngui_world_pos"></param>
    /// <returns></returns>
    private Vector3 GetNguiLocalPos(Vector3 ngui_world_pos)
    {
        // Local coordinates of the map object, which InitMissionInfo compares with the auto-scroll
        // limits.
        return m_minimapObject.transform.InverseTransformPoint(ngui_world_pos);
    }

    /// <summary>
    /// One tenth of the leader sprite root's local y, as a vertical-only offset.
    /// </summary>
    private Vector3 GetAdjustPosValue()
    {
        return new Vector3(0.0f, m_leaderSpriteRoot.localPosition.y / 10.0f, 0.0f);
    }

    /// <summary>
    /// A breadth-first cost spread from the goal: each node gets its lowest route cost to the goal
    /// and a link m_toGoal to the next node on that path.
    /// </summary>
    private void Search()
    {
        // Every node is reset to unvisited, with cost -1 and no link, before each search.
        foreach (MinimapNode node in m_minimapList)
        {
            node.Init();
        }

        if (m_startNode == null ||
            m_goalNode == null)
        {
            return;
        }

        // Start and goal being the same node leaves every node unvisited, and GetMinimapRoot
        // returns null.
        if(m_startNode == m_goalNode)
        {
            return;
        }

        // Two frontier lists are swapped each round instead of being allocated again.
        List<MinimapNode> nowNodeList = new List<MinimapNode>();
        List<MinimapNode> nextNodeList = new List<MinimapNode>();

        // The goal gets cost zero and forms the first frontier.
        m_goalNode.m_totalCost = 0;
        nowNodeList.Add(m_goalNode);

        // Stops when a round improves no node; since route cost is always 1 in the shown code,
        // each node gets its hop count to the goal.
        while (nowNodeList.Count > 0)
        {
            for (int i = 0; i < nowNodeList.Count; i++)
            {
                List<MinimapRoot> nowRoot = nowNodeList[i].m_rootList;
                for (int j = 0; j < nowRoot.Count; j++)
                {
                    // A route is followed from the frontier node to its connected node, so the
                    // search needs the back routes added in CreateMissionMap.
                    int newTotalCost = nowNodeList[i].m_totalCost + nowRoot[j].m_cost;
                    // A node is updated when unvisited or when this path is cheaper. Example for a
                    // chain A–B–C with goal C: B gets 1 and points to C, then A gets 2 and points
                    // to B.
                    if (nowRoot[j].m_connectNode.m_totalCost == -1 || newTotalCost < nowRoot[j].m_connectNode.m_totalCost)
                    {
                        nowRoot[j].m_connectNode.m_totalCost = newTotalCost;
                        nowRoot[j].m_connectNode.m_toGoal = nowNodeList[i];
                    }
                    else
                    {
                        continue;
                    }
                    // Only updated nodes join the next frontier, which keeps visited nodes from
                    // being expanded again at the same cost.
                    nextNodeList.Add(nowRoot[j].m_connectNode);
                }
            }

            // After the swap the old frontier is cleared to collect the next round.
            List<MinimapNode> tmpNodeList = nowNodeList;
            nowNodeList = nextNodeList;
            nextNodeList = tmpNodeList;
            nextNodeList.Clear();
        }
    }

    private void DispResultCost()
    {
        for (int i = 0; i < m_minimapList.Count; i++)
        {
            Debug.Log("[" + i + "]" + m_missionSelectionInfoList[i] + " : " + m_minimapList[i].m_totalCost);
        }
    }

    /// <summary>
    /// Turns the m_toGoal links into the walking path; in the A–B–C example, starting from A gives
    /// [B, C] and their node indices.
    /// </summary>
    private List<MissionSelectionInfo> GetMinimapRoot()
    {
        // Returns null when there is nothing to walk.
        if (m_startNode == m_goalNode)
        {
            return null;
        }

        List<MissionSelectionInfo> rootList = new List<MissionSelectionInfo>();

        // The index list is reused across taps and kept in step with the returned list;
        // MoveNextRoot reads both with the same index.
        if (m_rootNodeIndexList == null)
        {
            m_rootNodeIndexList = new List<int>();
        }
        else
        {
            m_rootNodeIndexList.Clear();
        }

        // The start node itself is left out, since the leader already stands on it; the goal is
        // the last entry.
        for (MinimapNode node = m_startNode.m_toGoal; node != null; node = node.m_toGoal)
        {
            rootList.Add(node.m_info);
            m_rootNodeIndexList.Add(node.m_nodeIndex);
        }

        return rootList;
    }

    /// <summary>
    /// ミニマップ上ののルート情報格納用のクラス.
    /// </summary>
    private class MinimapRoot
    {
        /// <summary>
        /// Node this route leads to.
        /// </summary>
        public MinimapNode m_connectNode;
        /// <summary>
        /// Every route created in this class keeps the default cost of 1.
        /// </summary>
        public int m_cost = 1;

        public MinimapRoot()
        {
        }
    }

    /// <summary>
    /// ミニマップ情報格納用のクラス.
    /// </summary>
    private class MinimapNode
    {
        /// <summary>
        /// Point this node stands for; m_nodeIndex is its position in the two parallel lists.
        /// </summary>
        public MissionSelectionInfo m_info;
        public List<MinimapRoot> m_rootList;
        /// <summary>
        /// -1 means unvisited, otherwise the cheapest route cost to the current goal found by
        /// Search.
        /// </summary>
        public int m_totalCost;
        /// <summary>
        /// Next node toward the goal on the cheapest path, or null at the goal and for unreached
        /// nodes.
        /// </summary>
        public MinimapNode m_toGoal;
        public int m_nodeIndex;

        public MinimapNode()
        {
        }

        /// <summary>
        /// Puts the node back into the unvisited state before each Search.
        /// </summary>
        public void Init()
        {
            m_totalCost = -1;
            m_toGoal = null;
        }
    }
    /// <summary>
    /// ミッション情報UIの初期化を行う
    /// </summary>
    private void InitMissionInfo()
    {
        // A kept UI root only needs its callbacks wired again; it keeps its chronicle id and
        // scroll state from the earlier visit.
        if (m_missionSelectionUiRootObject != null)
        {
            m_missionSelectionUi = m_missionSelectionUiRootObject.GetComponent<MissionSelectionUi>();
            m_missionSelectionUi.DispDetailCB = DispDetailCB;
            m_missionSelectionUi.HideDetailCB = HideDetailCB;
            m_minimap.SortieButtonCallBack = SortieButtonCB;
            m_minimap.NextStoryButtonCallBack = NextStoryButtonCB;

            // Current target starts as the remembered point, so tapping it again is ignored.
            m_nextInfo = m_missionSelectionInfoList[m_selectInfoListIndex];
        }
        else
        {
            // First build: the UI is created, given the chronicle id and the chosen mission, and
            // the map is scrolled so that point is within the allowed band.
            m_missionSelectionUiRootObject = Instantiate(m_missionSelectionUiRootPrefab) as GameObject;
            m_missionSelectionUiRootObject.transform.localPosition = Vector3.zero;
            m_missionSelectionUiRootObject.transform.localRotation = Quaternion.identity;
            m_missionSelectionUiRootObject.transform.localScale = Vector3.one;
            m_missionSelectionUi = m_missionSelectionUiRootObject.GetComponent<MissionSelectionUi>();
            m_missionSelectionUi.SetChronicleId(m_chronicleId);
            m_missionSelectionUi.DispDetailCB = DispDetailCB;
            m_missionSelectionUi.HideDetailCB = HideDetailCB;
            m_minimap.SortieButtonCallBack = SortieButtonCB;
            m_minimap.NextStoryButtonCallBack = NextStoryButtonCB;

            // Current target starts as the remembered point, so tapping it again is ignored.
            m_nextInfo = m_missionSelectionInfoList[m_selectInfoListIndex];

            SetMissionInfo(m_nextInfo);
            Vector3 missionPos = GetNguiLocalPos(m_nextInfo.transform.position);
            float autoScrollValue = 0.0f;
            float low = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionAutoScrollLow).m_valueF;
            float high = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.MissionSelectionAutoScrollHigh).m_valueF;
            // Example: with low -100 and a point at y -250 the value is -150, and
            // ScrollMinimap(150) brings the point back to the band's edge; inside the band it
            // scrolls by 0.
            if (missionPos.y < low)
            {
                autoScrollValue = missionPos.y - low;
            }
            else if (missionPos.y > high)
            {
                autoScrollValue = missionPos.y - high;
            }
            // The negated offset is applied at once, then auto-scroll is pointed at the chosen
            // point.
            m_minimap.ScrollMinimap(-autoScrollValue);
            m_minimap.SetAutoScrollMap(m_nextInfo);
        }
    }

    /// <summary>
    /// 選択したミッション上の情報を更新する
    /// </summary>
    /// <param name="info"></param>
    private void SetMissionInfo(MissionSelectionInfo info)
    {
        // A point missing master or save data changes nothing, and the UI keeps showing the
        // previous mission.
        if (info.m_missionBase == null || info.m_missionSave == null)
        {
            return;
        }
        // Shared StorageData fields are set first, because the UI's SetMissionInfo takes no
        // argument and reads the mission from there.
        StorageData.m_missionBase = info.m_missionBase;
        StorageData.m_missionSave = info.m_missionSave;
        m_missionSelectionUi.SetMissionInfo();
    }

    /// <summary>
    /// 出撃ボタンが押された時に対応を行う
    /// </summary>
    private void SortieButtonCB()
    {
        // Blocked while a story switch is running.
        if (m_isNextStoryMove)
        {
            return;
        }

        // Stored so the map scrolls back to this point and the leader stands on it after returning
        // from sortie confirmation.
        m_setStartMissionId = m_nextInfo.m_missionId;
        m_missionSelectionUi.Hide();
        // Hides the UI, sortie button, map and leader before switching scenes.
        SortieEnable(false);
        m_minimap.EnableBoxCollider = false;
        m_minimap.MapTweenPosition(false, null);
        DispLeaderModel = false;
        // Pushing sortie confirmation makes OnDestroy keep the static objects for the return trip.
        SceneManager.Push(SceneNo.SortieConfirmation);
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    /// <summary>
    /// 続きのあらすじボタンが押された時に対応を行う
    /// </summary>
    private void NextStoryButtonCB()
    {
        // A second press during the switch is ignored; the flag stays set until MapTweenFinish.
        if (m_isNextStoryMove == true)
        {
            return;
        }

        m_isNextStoryMove = true;

        CriSoundManager.PlayCommonSe("SE_SYSTEM15");
        // Buttons are suspended during the fade, and the fade calls GotoNextStory by name when it
        // ends.
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        ScreenEffectScript.FadeOutBegin(0.3f, gameObject, "GotoNextStory");
    }

    /// <summary>
    /// 次のストーリーへ行く処理
    /// </summary>
    private void GotoNextStory()
    {
        // The chronicle comes from the chosen point's mission id; for example 20001503 / 100 gives
        // 200015, and 200015 % 200000 gives story id 15.
        int nextChronicleId = m_nextInfo.m_missionId / 100;
        QuestSelection.SelectStoryID = nextChronicleId % 200000;
        m_chronicleId = nextChronicleId;

        // Motion state is cleared before the teardown so the rebuilt leader does not go on with an
        // old walk.
        InitMoveAndRota();
        // Everything static is destroyed, so the next build downloads the new chronicle's map and
        // creates a fresh model and UI.
        DestroyObjects();
        TitleSetting();
        // LoadMinimap releases the old chronicle's bundle because the stored chronicle id now
        // differs from m_chronicleId.
        LoadMinimap();
    }

    /// <summary>
    /// 詳細を表示した時に行う処理
    /// </summary>
    private void DispDetailCB()
    {
        // The map is masked and the leader hidden while mission details are open.
        DispMinimapMask = true;
        DispLeaderModel = false;
    }

    /// <summary>
    /// 詳細を閉じた時に行う処理.
    /// </summary>
    private void HideDetailCB()
    {
        // Reverses DispDetailCB when the detail view closes.
        DispMinimapMask = false;
        DispLeaderModel = true;
    }

    /// <summary>
    /// 救護班、補給部隊出現時にキャラから音符が出る.
    /// </summary>
    private void CreateMidea(MissionSelectionInfo missionSelectInfo)
    {
        // Spawned only for missions this StorageData check accepts, at the point's world position
        // under the minimap's mission root.
        if (StorageData.SupplySquadMissionCheck(missionSelectInfo.m_missionId))
        {
            GameObject go = Instantiate(m_mideaPrefab) as GameObject;
            // Parented before setting the world position so the object follows the map as it
            // scrolls.
            go.transform.parent = m_minimap.MinimapMissionRoot;
            go.transform.localScale = Vector3.one;
            go.transform.position = missionSelectInfo.transform.position;
        }
    }

    /// <summary>
    /// Setter only; it needs m_minimap, which CreateMissionMap assigns.
    /// </summary>
    public bool DispMinimapMask
    {
        set { m_minimap.DispMask = value; }
    }

    /// <summary>
    /// HintObjの読み込みを行う。
    /// </summary>
    private void HintStart()
    {
        // Any earlier hint is destroyed first, so at most one exists under this object.
        if (m_hintStartObj != null)
        {
            Destroy(m_hintStartObj);
        }
        m_hintStartObj = Instantiate(m_hintStartPrefab) as GameObject;
        m_hintStartObj.transform.parent = this.transform;
        m_hintStartObj.transform.localPosition = Vector3.zero;
        m_hintStartObj.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// ヒント表示用ゲームオブジェクト.
    /// </summary>
    private GameObject m_hintStartObj = null;

    /// <summary>
    /// Set while switching to the next story and cleared in MapTweenFinish; point taps and sortie
    /// presses are ignored while it is true.
    /// </summary>
    private bool m_isNextStoryMove = false;
}
