/*
 * Controls the loading screens shown over the game, reached through the Ref accessor.
 * LoadingEnable creates one of four prefab screens under m_root, first destroying any screen
 * already showing. It then forwards progress, completion checks and mini-game results to whichever
 * screen component exists. A separate short overlay, managed by ShortTypeEnable and
 * ShortTypeDisable, lives outside that cycle and is not counted by GetLoadType. Tips are filtered
 * per screen type and pushed again when the tips data arrives after a screen was made.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;
/// <summary>
/// ローディング管理
/// </summary>
public class LoadingManager : MonoBehaviour {
    public GameObject m_long;
    public GameObject m_short;
    public GameObject m_haro;
    public GameObject m_action;
    public Transform m_root;
    GameObject m_longObj;
    GameObject m_shortObj;
    GameObject m_haroObj;
    GameObject m_actionObj;
    Loading_Long m_loadingAction;
    Loading_Long m_loadingLong;
    LoadingHaro m_loadingHaro;
    
    TipsParameter[] m_tipsParameter;
    /// <summary>
    /// Cached by Ref on first lookup.
    /// </summary>
    private static LoadingManager m_instance = null;

    public enum LOADTYPE {
        None,
        Long,
        Short,
        Haro,
        Action,
    }

    /// <summary>
    /// These values match TipsParameter.m_option: 0 shows a tip on both screen types, 1 only on
    /// Long and 2 only on Action.
    /// </summary>
    private enum TipsListNo
    {
        all=0,
        Long = 1,
        Action =2,
    }
    /// <summary>
    /// True between LoadingEnable and LoadingDisable; GetLoadType and ShortLoadingCreate report no
    /// screen while it is false.
    /// </summary>
    private bool m_isCreate=false;

    // 参照を返す
    public static LoadingManager Ref
    {
        get
        {
            if (m_instance == null)
            {
                // Searches the scene once and caches the result, which is null if no
                // LoadingManager exists.
                m_instance = (LoadingManager)FindObjectOfType(typeof(LoadingManager));
            }
            return m_instance;
        }
    }
    // Use this for initialization
	void Start () {
        m_isCreate = false;
	}

	// Update is called once per frame
	void Update () {
        // Tips data may load after a screen is created. This runs once, when the data first
        // appears, and refills the tips on any Long or Action screen already up.
        if (CsvbManager.TipsParameter != null && m_tipsParameter == null) {
            m_tipsParameter = CsvbManager.TipsParameter;
            if (m_loadingLong != null)
            {
                m_loadingLong.SetTipsList = TipsListUp(LoadingManager.LOADTYPE.Long).ToArray();
            }
            if (m_loadingAction != null)
            {
                m_loadingAction.SetTipsList = TipsListUp(LoadingManager.LOADTYPE.Action).ToArray();
                m_loadingAction.SetTextActionResourceData();
            }
        }
	}

    public bool IsLoadingLong {
        get {
            // LoadingDisable destroys the object without clearing m_loadingLong. Unity's
            // overloaded equality reports a destroyed component as null, so this becomes false
            // once the destruction takes effect.
            return m_loadingLong == null ? false : true;
        }
    }
    public bool IsLoadingHaro
    {
        get
        {
            return m_loadingHaro == null ? false : true;
        }
    }

    /// <summary>
    /// Shortロードを生成できるか
    /// </summary>
    /// <returns></returns>
    public bool ShortLoadingCreate()
    {
        // True only while a Short screen from LoadingEnable is showing; the separate short overlay
        // does not count.
        return GetLoadType() == LoadingManager.LOADTYPE.Short && m_isCreate;
    }

    public Transform LoadingRootObj {

        get {
            return m_root;
        }
        set {
            m_root = value;
        }
    }

    /// <summary>
    /// LOADTYPE.None is ignored and leaves any current screen in place. Any other type replaces the
    /// current screen.
    /// </summary>
    public void LoadingEnable(LOADTYPE type) {
        if (type == LOADTYPE.None)
        {
            return;
        }
        if (m_isCreate) {
            LoadingDisable();
        }
        m_isCreate = true;
        switch (type)
        {
            case LOADTYPE.Long:
                // Destroy runs at end of frame, so LoadingDisable clears the old reference and a
                // new one is made here.
                if (m_longObj == null)
                {
                    m_longObj = Instantiate(m_long) as GameObject;
                    // Setting transform.parent keeps the world transform, so the local position
                    // and scale are reset to place the screen at the root's origin at unit scale.
                    m_longObj.transform.parent = m_root;
                    m_longObj.transform.localPosition = Vector3.zero;
                    m_longObj.transform.localScale = Vector3.one;
                    m_loadingLong = m_longObj.GetComponent<Loading_Long>();
                    m_loadingLong.SetTipsList = TipsListUp(type).ToArray();

                }
                break;
            case LOADTYPE.Short:
                if (m_shortObj == null)
                {
                    m_shortObj = Instantiate(m_short) as GameObject;
                    m_shortObj.transform.parent = m_root;
                    m_shortObj.transform.localPosition = Vector3.zero;
                    m_shortObj.transform.localScale = Vector3.one;
                }
                break;
            case LOADTYPE.Haro:
                if (m_haroObj == null)
                {
                    m_haroObj = Instantiate(m_haro) as GameObject;
                    m_haroObj.transform.parent = m_root;
                    m_haroObj.transform.localPosition = Vector3.zero;
                    m_haroObj.transform.localScale = Vector3.one;
                    m_loadingHaro = m_haroObj.GetComponent<LoadingHaro>();
                }
                break;
            case LOADTYPE.Action:
                if (m_actionObj == null) {
                    m_actionObj = Instantiate(m_action) as GameObject;
                    m_actionObj.transform.parent = m_root;
                    m_actionObj.transform.localPosition = Vector3.zero;
                    m_actionObj.transform.localScale = Vector3.one;
                    // The Action screen uses the same Loading_Long component as the Long screen,
                    // but with action tips and the action message.
                    m_loadingAction = m_actionObj.GetComponent<Loading_Long>();
                    m_loadingAction.SetTipsList = TipsListUp(type).ToArray();
                    ChangeActionLoadingMessage();
                }
                break;
        }
        // Starts the new screen at 0 out of 100.
        LoadingProgress(0, 100);
    }

    /// <summary>
    /// Destroys all four screen objects and clears their references, but leaves the separate short
    /// overlay alone.
    /// </summary>
    public void LoadingDisable() {
        m_isCreate = false;
        if (m_longObj != null) { Destroy(m_longObj); m_longObj = null; }
        if (m_shortObj != null) { Destroy(m_shortObj); m_shortObj = null; }
        if (m_haroObj != null) { Destroy(m_haroObj); m_haroObj = null; }
        if (m_actionObj != null) { Destroy(m_actionObj); m_actionObj = null; }
    }
    private GameObject m_subShortObj = null;
    /// <summary>
    /// Calling this again while the overlay exists does nothing, so nested callers share one
    /// overlay, and the first ShortTypeDisable removes it.
    /// </summary>
    public void ShortTypeEnable(){
        if (m_subShortObj == null)
        {
            m_subShortObj = Instantiate(m_short) as GameObject;
            m_subShortObj.transform.parent = m_root;
            m_subShortObj.transform.localPosition = Vector3.zero;
            m_subShortObj.transform.localScale = Vector3.one;
        }
    }
    public void ShortTypeDisable() {
        if (m_subShortObj != null) {
            Destroy(m_subShortObj);
            m_subShortObj = null;
        }
    }
    /// <summary>
    /// Checks in a fixed order: Long, Short, Haro, Action. Since LoadingEnable clears the old
    /// screen first, normally only one of them exists.
    /// </summary>
    public LOADTYPE GetLoadType() {

        if (m_isCreate) {
            if (m_longObj != null)
            {
                return LOADTYPE.Long;
            }
            if (m_shortObj != null)
            {
                return LOADTYPE.Short;
            }
            if (m_haroObj != null)
            {
                return LOADTYPE.Haro;
            }
            if(m_actionObj != null){
                return LOADTYPE.Action;
            }
        }
        return LOADTYPE.None;
    }
    /// <summary>
    /// The Haro and Long screens get raw counts, while the Action screen gets a percentage: 30 of
    /// 120 gives 25.
    /// </summary>
    public void LoadingProgress(int current , int max)
    {
        if (m_loadingHaro != null)
        {
            m_loadingHaro.SetDownLoadValue(current, max);
        }
        if (m_loadingLong != null)
        {
            float percent = 100 * ((float)current / (float)max);
            m_loadingLong.SetDownLoadValue(current, max);
        }
        if (m_loadingAction != null) {
            float percent = 100 * ((float)current / (float)max);
            m_loadingAction.SetProgress(percent);
        }
    }
    /// <summary>
    /// Reports on the Haro screen if one exists, otherwise on Long, then on Action. With no such
    /// screen, including a Short screen, it returns true, so callers waiting on it continue
    /// straight away.
    /// </summary>
    public bool LoadingFinish()
    {
        if (m_loadingHaro != null)
        {
            return m_loadingHaro.DownLoadComplte;
        }
        else if (m_loadingLong != null)
        {
            return m_loadingLong.DownLoadComplte;
        }
        else if (m_loadingAction != null) {
            return m_loadingAction.DownLoadComplte;
        }

        return true;
    }

    /// <summary>
    /// Prepares the Long screen through three of its setup calls; does nothing when no Long screen
    /// exists.
    /// </summary>
    public void LOADTYPE_LongSetting()
    {
        if (m_loadingLong != null)
        {
            m_loadingLong.DownLoadRootEnable();
            m_loadingLong.SetProgressRootParent();
            m_loadingLong.SetTextSaveData();
        }
    }
    public void ChangeLongLoadingMessage() {
        if (m_loadingLong != null)
        {
            m_loadingLong.SetTextResourceData();
        }
    }
    public void ChangeActionLoadingMessage() {
        if (m_loadingAction != null) {
            m_loadingAction.SetTextActionResourceData();
        }
    }

    public void SetHaroInfoLabel(string text) {
        if (m_loadingHaro != null)
        {
            m_loadingHaro.InfoLabel = text;
        }
    }

    /// <summary>
    /// Returns 0 when no Haro screen exists.
    /// </summary>
    public int GetMiniGamePoint() {

        if (m_loadingHaro != null)
        {
            return m_loadingHaro.TotalPoint;
        }
        return 0;
    }
    /// <summary>
    /// Returns null with no Haro screen, and also when the score response has not arrived or
    /// carried an error.
    /// </summary>
    public GssSiteSystem.GameConnectProt.s_result_data[] GetItemData() {
        if (m_loadingHaro != null)
        {
            return m_loadingHaro.GetItem;
        }
        return null;
    }
    /// <summary>
    /// Keeps rows with a non-empty word whose m_option matches the type or is the all value. For
    /// options 0, 1 and 2, Long keeps the first two rows and Action keeps the first and third.
    /// Other types, or missing tips data, give an empty list.
    /// </summary>
    private List<TipsParameter> TipsListUp(LOADTYPE loadType) {

        List<TipsParameter> tipsList = new List<TipsParameter>();
        if (m_tipsParameter != null)
        {
            for (int i = 0; i < m_tipsParameter.Length; i++)
            {
                if (m_tipsParameter[i].m_word != string.Empty)
                {
                    switch (loadType)
                    {
                        case LOADTYPE.Long:
                            if (m_tipsParameter[i].m_option == (int)TipsListNo.Long || m_tipsParameter[i].m_option == (int)TipsListNo.all)
                            {

                                tipsList.Add(m_tipsParameter[i]);
                            }
                            break;

                            case LOADTYPE.Action:
                            if (m_tipsParameter[i].m_option == (int)TipsListNo.Action || m_tipsParameter[i].m_option == (int)TipsListNo.all)
                            {

                                tipsList.Add(m_tipsParameter[i]);
                            }
                            break;
                    }
                }
            }
        }
        return tipsList;
    }
}
