using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that plays scripted scenes ("chronicles") for the current mission. Only one instance
/// may exist; Awake destroys any later copy, and other objects reach it through Ref.
/// </summary>
public class ChronicleManager : MonoBehaviour
{
    public enum Timing
    {
        Beginning,
        Clear,
        Ending,
        Floor1Begin,
        Floor2Begin,
        Floor3Begin,
        Floor4Begin,
        Floor5Begin,
        Floor6Begin,
        Floor7Begin,
        Floor8Begin,
        Floor9Begin,
        Floor10Begin,
        BossBegin,
        NPCHPZero,
        ClearJustBefore,
        TimeElapsed,
        LeaderHP,
        MembersDied,
        BossHP,
        BossSP,
        EnemyHP,
        EnemySP,
        NPCHP,
        Floor1End,
        Floor2End,
        Floor3End,
        Floor4End,
        Floor5End,
        Floor6End,
        Floor7End,
        Floor8End,
        Floor9End,
        Floor10End,
        RareTargetBegin,
        RareTargetEnd,
        RareTargetEscape, BattleField1, iventB01 = BattleField1,
    };

    public float m_fadeOutDura = 1.0f;
    public float m_twDuration = 0.5f;

    public GameObject m_pilotWordPrefab;
    public Transform m_anchorBottomRight;
    float m_currentDuration;

    public string m_eventBGPath = "EventBG/";
    bool m_targetUnitUndeadForClear;
    bool m_rareTargetUnitUndead;
    public bool targetUnitUndeadForClear { get { return m_targetUnitUndeadForClear; } }
    public bool rareTargetUnitUndead { get { return m_rareTargetUnitUndead; } }

    static ChronicleManager m_instance;
    GameObject m_pilotWordObj;
    PilotAndWords m_pilotAndWords;
    bool m_isPlayChronicle;
    bool m_isUIHide;
    float m_missionTimeF;
    float m_missionTimeAtWay;
    float m_missionTimeInBattleField;

    public float MissionTimer() { return m_missionTimeF; }
    public bool IsUIHide()
    {
        if (m_isUIHide)
        { return true; }
        return false;
    }
    public bool IsPlaying()
    {
        if (m_isPlayChronicle)
        { return true; }
        return false;
    }
    public bool IsPlaying(Timing _timing)
    {
        if (m_isPlayChronicle && m_playTiming == _timing)
        { return true; }
        return false;
    }
    public bool PlayEffectList()
    {
        if (m_playEffect != null && m_playEffect.Count > 0)
        { return true; }
        return false;
    }

    bool m_autoMode;
    float m_autoModeTime = 2.0f;
    float m_currentAutoTime;

    int m_progress;
    ChronicleEffectParameter[] m_chronicleEffectData;
    List<ChronicleEffectParameter> m_chronicleEffectList;
    List<ChronicleEffectParameter> m_playEffect;
    Texture m_nextTex;

    int m_endSettingNum = 2;

    int m_playScenarioID;
    Timing m_playTiming;
    int m_playTimingParam;

    bool m_continues;
    float m_continueCount;
    public float m_continueInterval = 1f;

    public static ChronicleManager Ref
    {
        get { return m_instance; }
    }

    void Awake()
    {
        //自分インスタンスをstaticに保存
        // （他のオブジェクトが呼ぶ時は Ｘｘｘ Instance で取得できる）
        if (m_instance != null)
        {
            Debug.LogError("シングルトンを多重に生成しました!");
            Destroy(gameObject);
            return;
        }
        m_instance = this;
    }

    /// <summary>
    /// Resets per-mission state and builds a new dialogue window. Does nothing in the offline
    /// action scene.
    /// </summary>
    public void ChronicleReset()
    {
        if (SceneManager.currentSceneNo == SceneNo.OfflineAction)
        { return; }

        if (m_filmPictureList != null)
        {
            for (int i = 0; i < m_filmPictureList.Count; i++)
            {
                if (m_filmPictureList[i] != null)
                {
                    Destroy(m_filmPictureList[i].gameObject);
                }
            }
            m_filmPictureList.Clear();
        }

        m_filmPictureList = new List<FilmPicture>();

        m_missionTimeF = 0.0f;
        m_missionTimeAtWay = 0.0f;
        m_missionTimeInBattleField = 0.0f;
        m_targetUnitUndeadForClear = false;
        m_rareTargetUnitUndead = false;

        ChronicleLoad();

        m_pilotWordObj = Instantiate(m_pilotWordPrefab) as GameObject;
        m_pilotWordObj.transform.parent = m_anchorBottomRight;
        m_pilotWordObj.transform.localPosition = new Vector3(-260.0f, 280f, 0);
        m_pilotWordObj.transform.localScale = Vector3.one;

        m_pilotAndWords = m_pilotWordObj.GetComponent<PilotAndWords>();
        m_pilotAndWords.m_duration = m_twDuration;
        m_pilotAndWords.m_watchingTime = -1;
        m_currentDuration = m_twDuration;
    }

    //---------------------------------
    //▽▽▽ 画像スクロール対応部分 ▽▽▽
    //---------------------------------
    public Transform m_filmListRoot;        //!< 画像達のルート
    public Transform m_onepicListRoot;      //!< 画像１枚演出用（シングルトンのかませが不満だがヤムを得ず’Ｘ’）
    public Transform m_picture;             //!< 画像達のルート

    public Vector3 m_startPicPos = new Vector3(300, -180f, 0);  //!< 始点
    public Vector3 m_showPicPos = new Vector3(0, -180f, 0);     //!< フィルムのスクロール先
    public float m_filmHeight = 407.5f;                         //!< フィルムの次の写真までのオフセット

    public GameObject m_filmPicture;                            //!< クロニクルフィルム
    public GameObject m_onePicture;                             //!< 全画面演出用画像オブジェクト
    public float m_scalePortrait = 0.9f;                        //!< 縦向きの時のスケール値
    public float m_scaleLandscape = 1f;                         //!< 横向きの時のスケール値
    public Vector3 m_posPortrait = new Vector3(380f, -820f, 0); //!< 縦向きの時の位置値
    public Vector3 m_posLandscape = new Vector3(410f, -1000f, 0);   //!< 横向きの時の位置値
    public TweenPosition m_filmListTwPos;                       //!< 写真を操作するＴＷ
    public GameObject m_arrowObj;                               //!< 下矢印
    public SKIPButton m_skipButton;                             //!< SKIPボタン
    public float m_skipDuration = 0.5f;                         //!< SKIP時のTween値

    //!< こいつらを"ChronicleManagerPrefab"の"ChronicleManager"のInspectorで登録するのを忘れないで下さい
    //-------------------------------------
    //△△△ 画像スクロール対応部分ここまで △△△
    //-------------------------------------

    void Start()
    {
        m_filmPictureList = new List<FilmPicture>();
        m_onePictureList = new Dictionary<int, OnePicture>();

        m_missionTimeF = 0.0f;
        m_missionTimeAtWay = 0.0f;
        m_missionTimeInBattleField = 0.0f;
        m_targetUnitUndeadForClear = false;
        m_rareTargetUnitUndead = false;

        ChronicleLoad();

        m_pilotWordObj = Instantiate(m_pilotWordPrefab) as GameObject;
        m_pilotWordObj.transform.parent = m_anchorBottomRight;
        m_pilotWordObj.transform.localPosition = new Vector3(-260.0f, 280f,0);
        m_pilotWordObj.transform.localScale = Vector3.one;

        m_pilotAndWords = m_pilotWordObj.GetComponent<PilotAndWords>();
        m_pilotAndWords.m_duration = m_twDuration;
        m_pilotAndWords.m_watchingTime = -1;
        m_currentDuration = m_twDuration;
    }

    void OnDestroy()
    {
        AssetBundleTextureUnload();
    }

    public void ChronicleLoad()
    {
        m_chronicleEffectData = CsvbManager.ChronicleEffectParameter;
        if (m_chronicleEffectData != null)
        {
            if (m_chronicleEffectList != null) { m_chronicleEffectList.Clear(); }
            m_chronicleEffectList = new List<ChronicleEffectParameter>(m_chronicleEffectData);
        }
    }
    void Update()
    {
        if (m_chronicleEffectData == null && CsvbManager.ChronicleEffectParameter != null)
        { ChronicleLoad(); }

        if (!m_isPlayChronicle)
        {
            // Mission time only accumulates in the Action state and while no pause is active. It
            // is scaled by the global time scale, so slowed time moves the chronicle clock more
            // slowly.
            if (MissionManager.Ref.missionState == MissionManager.MissionState.Action && !GlobalGameTimeManager.Instance.IsPause && !SpecialPause.Ref.IsPause)
            {
                m_missionTimeF += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                int n_timer = Mathf.FloorToInt(m_missionTimeF);

                // Elapsed-time scenes fire on whole seconds. Both the search and the start compare
                // with <=, so a row's threshold counts as reached from that second onward. Rows
                // that have played are removed from the list, so they do not fire again.
                if (ChronicleEffectSearch(PhotonStageManager.Ref.m_questData.m_no, Timing.TimeElapsed, n_timer))
                {
                    ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, Timing.TimeElapsed, n_timer, TimeChronicleEffectEnd);
                }
            }
            return;
        }

        // The picture root is placed again every frame while a scene plays, so it follows
        // orientation changes in the middle of a scene.
        switch (ScreenInformation.orientation)
        {
            case ScreenInformation.Orientation.Portrait:
                m_picture.localScale = new Vector3(m_scalePortrait, m_scalePortrait, m_scalePortrait);
                m_picture.localPosition = m_posPortrait;
                break;

            case ScreenInformation.Orientation.Landscape:
                m_picture.localScale = new Vector3(m_scaleLandscape, m_scaleLandscape, m_scaleLandscape);
                m_picture.localPosition = m_posLandscape;
                break;
        }

        if(Input.GetMouseButton(0))
        {
            // Holding the button longer than m_pressTime switches to fast skipping: the text and
            // picture tweens use m_skipDuration until the button is released.
            if (m_currentPressTime < 0)
            {
                m_autoSkip = true;
                m_currentDuration = m_skipDuration;
                m_pilotAndWords.m_duration = m_currentDuration;
            }
            else
            {
                m_currentPressTime -= Time.deltaTime; 
            }
        }

        // This local shadows nothing; it only marks that auto mode's m_autoModeTime interval
        // passed this frame without a press.
        bool m_autoAdvance = false;

        if(!Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
        {
            if(m_autoMode)
            {
                m_currentAutoTime += Time.deltaTime;
                if(m_currentAutoTime >= m_autoModeTime)
                {
                    m_currentAutoTime = 0;
                    m_autoAdvance = true;
                }
            }
        }
        else
        {
            m_currentAutoTime = 0;
        }

        if(Input.GetMouseButtonDown(0) || m_autoSkip || m_autoAdvance)
        { 
            // A tap, a held press or auto mode moves the scene on only after the current line has
            // finished and any picture tween has reported back through OnePiecePictureDrawEnd
            // (m_pictureStandby).
            if (m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsEnd && m_pictureStandby)
            {
                m_progress++;

                // The last m_endSettingNum rows of m_playEffect are never shown as steps. For
                // example, with 5 rows and m_endSettingNum 2, steps run while m_progress is below
                // 3 and the scene ends at 3. CallOnePieceTex sets this to 0 for full-screen
                // pictures and back to 2 for film pictures.
                if (m_playEffect.Count - m_endSettingNum > m_progress)
                {

                    if (m_playEffect[m_progress].m_texSwitching == 0)
                    {
                        m_pilotAndWords.LeaderWordsHideStart();
                        m_arrowObj.SetActive(false);
                    }
                    else
                    {
                        PlayBGMAndSE();

                        m_pilotAndWords.WordsUpdate(
                            m_playEffect[m_progress].m_textureName,
                            m_playEffect[m_progress].m_name,
                            m_playEffect[m_progress].m_word
                        );

                        CallOnePieceTex();  //!< 全画面演出として表示が不要であれば関数内で弾かれる
                    }
                }
                else
                {
                    m_arrowObj.SetActive(false);
                    EndEffect();
                }
            }
        }

        if(Input.GetMouseButtonUp(0))
        {
            m_currentPressTime = m_pressTime;
            m_autoSkip = false;
            m_currentDuration = m_twDuration;
            m_pilotAndWords.m_duration = m_currentDuration;
        }

        // After the first line of a scene (m_progress 1) the next step is taken only for
        // full-screen pictures (m_oneTexSwitching 2), in the branch below. m_continueCount above 0
        // means a chained scene is waiting, so no new step starts until it runs out.
        if (m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsHideEnd && m_progress != 1 && m_continueCount <= 0)
        {
            if (m_playEffect.Count - m_endSettingNum > m_progress)
            {
                NextEffect();
            }
            else
            {
                RequestLastFadeout();
            }
        }
        else if (m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsHideEnd && m_progress == 1)
        {
            if (m_playEffect.Count - m_endSettingNum > m_progress)
            {
                if (m_playEffect[m_progress].m_oneTexSwitching == 2)
                {
                    NextEffect();
                }
            }
            else
            {
                // At the end, the row that was just shown is m_progress - 1, because m_progress
                // was already incremented past it.
                if (m_playEffect[m_progress - 1].m_oneTexSwitching == 2)
                {
                    RequestLastFadeout();
                }
            }
        }

        if (m_continueCount > 0 && m_continues)
	    {
            m_continueCount -= Time.deltaTime;
            if(m_continueCount <= 0)
            {
                m_skipButton.gameObject.SetActive(true);
                m_skipButton.ButtonCallBack = Skip;

                m_continues = false;
                RetryChronicleEffect(m_playScenarioID, m_playTiming, m_playTimingParam, m_FinishCB);
            }
        }
        // The "next" arrow is never shown for full-screen picture steps; those advance through
        // OnePiecePictureDrawEnd.
        if (m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsEnd && m_playEffect[m_progress].m_oneTexSwitching != 2)
        {
            m_arrowObj.SetActive(true);
        }
    }

    void RequestLastFadeout()
    {
        if (!m_continues)
        {
            m_isPlayChronicle = false;
            // Ending scenes fade fully to black; every other timing fades back in to the game.
            // Both paths call FadeInFinish, which lifts the pause and runs the caller's callback.
            switch (m_playTiming)
            {
                case Timing.Ending:
                    ScreenEffectScript.FadeOutBegin(m_fadeOutDura, gameObject, "FadeInFinish");
                    break;
                default:
                    ScreenEffectScript.FadeInBegin(m_fadeOutDura, gameObject, "FadeInFinish");
                    break;
            }
        }
        else
        {
            m_continueCount = m_continueInterval;
        }


        m_skipButton.gameObject.SetActive(false);
        m_skipButton.ButtonCallBack = null;

        // The camera is returned to the player only when no chained scene follows, so a chain
        // keeps the scene camera.
        if (!m_continues && m_changeCamera)
        {
            PlayerCamera.GetComponent().DirectionModeOff();
            PlayerCamera.PullPlayer();
            m_changeCamera = false;
        }
    }

    void TimeChronicleEffectEnd()
    {
    }

    public delegate void CallBack();
    public void ChronicleEffectStart(int scenarioID, Timing timing, CallBack callBack)
    {
        ChronicleEffectStart(scenarioID, timing, 0, callBack);
    }
    public void ChronicleEffectStart(int scenarioID, Timing timing, int timingParam, CallBack callBack = null)
    {
        if (!m_isUIHide)
        {
            RetryChronicleEffect(scenarioID, timing, timingParam, callBack);
        }
    }

    void RetryChronicleEffect(int scenarioID, Timing timing, int timingParam, CallBack callBack)
    {

        m_filmUsed = false;

        m_autoSkip = false;

        m_currentPressTime = m_pressTime;

        m_progress = 1;
        m_picCount = 0;

        m_FinishCB = callBack;

        m_playScenarioID = scenarioID;
        m_playTiming = timing;
        m_playTimingParam = timingParam;

        if (m_playEffect != null) { m_playEffect.Clear(); }

        // Missions saved with status 2 play scenes in auto mode: a line advances every
        // m_autoModeTime seconds while the button is not pressed.
        if (StorageData.m_missionSave != null && StorageData.m_missionSave.mission_status == StorageData.M_MISSION_STATUS_CLEAR)
        {
            m_autoMode = true;
        }
        else
        {
            m_autoMode = false;
        }

        m_playEffect = new List<ChronicleEffectParameter>();
        for (int i = 0; i < m_chronicleEffectList.Count; i++)
        {
            // Matching is done by scenario and timing, and the HP, SP and count rules below are
            // then applied. Every matching row is collected in table order, so one trigger can
            // produce a multi-line scene.
            if (m_chronicleEffectList[i].m_scenarioID == m_playScenarioID && m_chronicleEffectList[i].m_timing == (int)m_playTiming)
            {
                bool result = false;
                switch (timing)
                {
                    case Timing.TimeElapsed:
                        if (m_chronicleEffectList[i].m_timingParam <= timingParam)
                        { result = true; }
                        break;
                    // HP rules: a positive threshold matches any positive current value at or
                    // below it. A threshold of 0 or less matches only when the value has dropped
                    // to 0 or below. Note that the preview search in ChronicleEffectSearch does
                    // not apply the "value > 0" condition.
                    case Timing.LeaderHP:
                        if (m_chronicleEffectList[i].m_timingParam > 0)
                        {
                            if (m_chronicleEffectList[i].m_timingParam >= timingParam && timingParam > 0)
                            { result = true; }
                        }
                        else
                        {
                            if (timingParam <= 0)
                            { result = true; }
                        }
                        break;
                    case Timing.NPCHP:
                        if (m_chronicleEffectList[i].m_timingParam > 0)
                        {
                            if (m_chronicleEffectList[i].m_timingParam >= timingParam && timingParam > 0)
                            { result = true; }
                        }
                        else
                        {
                            if (timingParam <= 0)
                            { result = true; }
                        }
                        break;
                    case Timing.BossHP:
                    case Timing.EnemyHP:
                        if (m_chronicleEffectList[i].m_timingParam > 0)
                        {
                            if (m_chronicleEffectList[i].m_timingParam >= timingParam && timingParam > 0)
                            { result = true; }
                        }
                        else
                        {
                            if (timingParam <= 0)
                            { result = true; }
                        }
                        break;
                    // SP rules are the reverse of HP: a positive threshold matches once the
                    // current value reaches it, and a threshold of 0 or less matches any value of
                    // 0 or more.
                    case Timing.BossSP:
                    case Timing.EnemySP:
                        if (m_chronicleEffectList[i].m_timingParam > 0)
                        {
                            if (m_chronicleEffectList[i].m_timingParam <= timingParam && timingParam > 0)
                            { result = true; }
                        }
                        else
                        {
                            if (timingParam >= 0)
                            { result = true; }
                        }
                        break;
                    case Timing.MembersDied:
                        if (m_chronicleEffectList[i].m_timingParam == timingParam)
                        { result = true; }
                        break;
                    default:
                        result = true;
                        break;
                }
                if (result)
                {
                    m_playEffect.Add(m_chronicleEffectList[i]);
                    //対象に選んで演出せしめる際に、「次の画像がすぐに表示される」という特性に合致する対象であれば、その後の演出は再生しない
                    if (m_chronicleEffectList[i].m_oneTexSwitching == 0)
                    {
                        m_continues = true;
                        break;
                    }
                }
            }
        }

        if (m_playEffect.Count > 0)
        {
            // Active special actions are ended before the scene starts, except once victory is
            // decided. Pause is only applied during Action.
            switch (MissionManager.Ref.missionState)
            {
                case MissionManager.MissionState.SuccessInfo:
                    break;
                default:
                    MissionManager.Ref.SPEndForceAllPlayersAndEnemys();//勝利確定時以外はSPOverを発動する
                    break;
            }

            switch (MissionManager.Ref.missionState)
            {
                case MissionManager.MissionState.Action:
                    SpecialPause.Ref.Pause(true);
                    break;
            }

            m_isUIHide = true;
           
            // Rows that are about to play are taken out of the working list, so each row plays at
            // most once until ChronicleLoad rebuilds the list.
            for (int i = 0; i < m_playEffect.Count; i++)
            {
                m_chronicleEffectList.Remove(m_playEffect[i]);
            }

            // A first row that is a full-screen picture starts at index 0. Otherwise index 0 is
            // skipped and playback starts at 1.
            if (m_playEffect[0].m_oneTexSwitching == 2)
            {
                m_progress = 0;
            }

            FilmCreate();
            Debug.Log("------------------ " + m_isPlayChronicle);
            // On a fresh start the screen is darkened first and the scene begins in FadeOutFinish.
            // A chained follow-up (already playing) goes straight on without a second fade.
            if (m_isPlayChronicle == false)
            {
                PlayBGMAndSE(()=>
                {
                    ScreenEffectScript.CameraDepth(0);
                    ScreenEffectScript.ToColorBegin(new Color32(0x00, 0x00, 0x00, 160), m_fadeOutDura, gameObject, "FadeOutFinish");
                });
            }
            else
            {
                FadeOutFinish();
            }
        }
        else
        {
            if (m_FinishCB != null)
            {
                m_FinishCB();
            }
        }
    }

    void FadeOutFinish()
    {
        // Guards against a table whose starting index has no row, for example a single row when
        // playback starts at 1.
        if (m_playEffect.Count <= m_progress)
        {
            Debug.LogError("不正なChronicle演出設定です！ Index=" + m_progress);
            return;
        }

        m_pilotAndWords.ChangeWindow(m_playEffect[m_progress].m_windowName);
        m_pilotAndWords.LeaderWordsMoveStart(
            m_playEffect[m_progress].m_textureName,
            m_playEffect[m_progress].m_name,
            m_playEffect[m_progress].m_word
        );

        if (m_pilotAndWords.IsHint)
        {
            CriSoundManager.PlayCommonSe("SE_SYS_POINT");
        }

        if (m_playEffect[m_progress].m_onePieceTex != "Null")
        {
            CallOnePieceTex();
        }
        else
        {
            m_pictureStandby = true;
        }

        m_isPlayChronicle = true;

        m_skipButton.gameObject.SetActive(true);
        m_skipButton.ButtonCallBack = Skip;

    }

    void NextEffect()
    {
        PlayBGMAndSE();

        m_pilotAndWords.ChangeWindow(m_playEffect[m_progress].m_windowName);
        m_pilotAndWords.LeaderWordsMoveStart(
            m_playEffect[m_progress].m_textureName,
            m_playEffect[m_progress].m_name,
            m_playEffect[m_progress].m_word
        );

        CallOnePieceTex();  //!< 全画面演出設定の判定は関数内に記述しております
    }

    bool m_filmUsed;
    bool m_pictureStandby;

    public float m_pressTime = 1.0f;
    float m_currentPressTime;
    bool m_autoSkip;
    void EndEffect()
    {
        m_pilotAndWords.LeaderWordsHideStart();
        m_nextTex = null;
        if (m_filmUsed)
        {
            // The film moves on by 4 slots so that the last picture scrolls out of view.
            m_filmPictureList[m_picCount].SepiaFadeIn(m_currentDuration);
            m_picCount += 4;
            FilmScroll();
        }
        else
        {
            if (m_onePictureList != null && m_onePictureList.Count > 0 && m_onePictureList.ContainsKey(m_progress-1))
            {
                m_onePictureList[m_progress - 1].FadeOut(m_currentDuration * 2f);
            }
        }
    }

    List<FilmPicture> m_filmPictureList;
    Dictionary<int, OnePicture> m_onePictureList;
    int m_picCount;
    static Dictionary<string, Texture> m_textureDict;
    static Dictionary<string, Texture> m_textureDict_b;
    static List<string> m_fileNameList;
    static List<string> m_fileNameList_b;

    static Dictionary<string, Texture> m_pilotTexDict;
    static List<string> m_pilotFileNameList;

    void FadeInFinish()
    {
        m_isUIHide = false;
        if (MissionManager.Ref.missionState == MissionManager.MissionState.Action)
        {
            SpecialPause.Ref.Pause(false);
        }
        if (m_FinishCB != null)
        {
            m_FinishCB();
        }
    }

    CallBack m_FinishCB;

    void CallOnePieceTex()
    {
        // Film pictures (m_oneTexSwitching other than 2) scroll a strip one slot per step.
        // Full-screen pictures cross-fade the previous index's picture out and this index's
        // picture in. OnePiecePictureDrawEnd runs when either finishes.
        if (m_playEffect[m_progress].m_onePieceTex != "Null" && m_playEffect[m_progress].m_oneTexSwitching != 2)
        {
            m_endSettingNum = 2;
            m_pictureStandby = false;
            if (m_picCount != 0)
            {
                m_filmPictureList[m_picCount].SepiaFadeIn(m_currentDuration);
            }

            m_picCount++;
            m_filmPictureList[m_picCount].SepiaFadeOut(m_currentDuration);
            FilmScroll();
        }
        else if (m_playEffect[m_progress].m_onePieceTex != "Null" && m_playEffect[m_progress].m_oneTexSwitching == 2)
        {
            m_endSettingNum = 0;
            m_pictureStandby = false;

            // m_onePictureList is keyed by row index, so the previous picture is only there if the
            // previous row was also full-screen.
            if (m_onePictureList.ContainsKey(m_progress - 1))
            {
                m_onePictureList[m_progress - 1].FadeOut(m_currentDuration * 2f);
            }

            m_onePictureList[m_progress].FadeIn(m_currentDuration * 2f,OnePiecePictureDrawEnd);
        }
    }

    /// <summary>
    /// Called when a film scroll or a full-screen fade finishes. Mid-scene, it lets input advance.
    /// After the last step, it destroys the film pictures and puts the strip back at its start
    /// position.
    /// </summary>
    public void OnePiecePictureDrawEnd()
    {
        if (m_playEffect.Count - m_endSettingNum > m_progress)
        {
            m_pictureStandby = true;
        }
        else
        {
            for (int i = 0; i < m_filmPictureList.Count; i++)
            {
                if (m_filmPictureList[i] != null)
                {
                    Destroy(m_filmPictureList[i].gameObject);
                }
            }
            m_filmListRoot.transform.localPosition = m_startPicPos;
        }
    }

    void PlayBGMAndSE(EventDelegate.Callback callback = null)
    {
        if (m_playEffect[m_progress].m_bgmName != string.Empty)
        {
            CriSoundManager.PlayMainBgm(m_playEffect[m_progress].m_bgmName);
        }
        if (m_playEffect[m_progress].m_seName != string.Empty)
        {
            CriSoundManager.PlayCommonSe(m_playEffect[m_progress].m_seName);
        }
        if (m_playEffect[m_progress].m_voiceAcb != string.Empty && m_playEffect[m_progress].m_voiceCue != string.Empty)
        {
            CriSoundManager.PlayActionVoice(gameObject, m_playEffect[m_progress].m_voiceAcb, m_playEffect[m_progress].m_voiceCue);
        }
        switch ((ChronicleManager.Timing)m_playEffect[m_progress].m_timing)
        {
            case Timing.Floor1Begin:
            case Timing.Floor2Begin:
            case Timing.Floor3Begin:
            case Timing.Floor4Begin:
            case Timing.Floor5Begin:
            case Timing.Floor6Begin:
            case Timing.Floor7Begin:
            case Timing.Floor8Begin:
            case Timing.Floor9Begin:
            case Timing.Floor10Begin:
            case Timing.BossBegin:
            case Timing.Floor1End:
            case Timing.Floor2End:
            case Timing.Floor3End:
            case Timing.Floor4End:
            case Timing.Floor5End:
            case Timing.Floor6End:
            case Timing.Floor7End:
            case Timing.Floor8End:
            case Timing.Floor9End:
            case Timing.Floor10End:
            case Timing.RareTargetBegin:
                // On floor, boss and rare-target start timings, m_timingParam 1 or 2 marks the
                // Clear target or the rare target as one that withdraws instead of dying. This
                // happens only if the mission has a matching Clear or RareTargetEnd scene.
                switch (m_playEffect[m_progress].m_timingParam)
                {
                    case 1://!< 特殊フラグ１番
                        if (MissionManager.Ref != null && MissionManager.Ref.ChronicleEffectCheck(Timing.Clear))
                        {
                            m_targetUnitUndeadForClear = true;
                            Debug.Log("ターゲットを撤退型に指定しました");
                        }
                        break;

                    case 2://!< 特殊フラグ２番
                        if (MissionManager.Ref != null && MissionManager.Ref.ChronicleEffectCheck(Timing.RareTargetEnd))
                        {
                            m_rareTargetUnitUndead = true;
                            Debug.Log("特殊クリア報酬ターゲットを撤退型に指定しました");
                        }
                        break;
                }
                break;
        }
        //!< 特殊フラグは RareTargetBegin までの扱いにしていますので気を付けて下さい

        GameControlsSwitch(m_playEffect[m_progress].m_gameControls);
        // The callback passed in (the opening fade) runs only once the camera change is done. For
        // enemy camera animations, DirectionModeOn receives the callback.
        CameraHotSwitch(m_playEffect[m_progress].m_cameraHot, m_playEffect[m_progress].m_enemyName,m_playEffect[m_progress].m_cameraAnimeName,callback);
    }

    void FilmCreate()
    {
        if (m_filmPictureList != null) { m_filmPictureList.Clear(); }
        m_filmPictureList = new List<FilmPicture>();

        if (m_onePictureList != null) { m_onePictureList.Clear(); }
        m_onePictureList = new Dictionary<int, OnePicture>();

        int count = 0;
        // Film pictures are stacked downwards m_filmHeight apart in play order. Full-screen
        // pictures are keyed by their row index in m_playEffect so they can be looked up by
        // m_progress. A texture that has not finished loading is left null.
        for (int i = 0; i < m_playEffect.Count; i++)
        {
            if (m_playEffect[i].m_onePieceTex != "Null" && m_playEffect[i].m_oneTexSwitching != 2)
            {
                Texture texture = null;
                Texture texture_b = null;

                string fname = m_playEffect[i].m_onePieceTex;
                string fname_b = m_playEffect[i].m_onePieceTex + "b";

                if (m_textureDict != null && m_textureDict.ContainsKey(fname))
                {
                    texture = m_textureDict[fname];
                }

                if (m_textureDict_b != null && m_textureDict_b.ContainsKey(fname_b))
                {
                    texture_b = m_textureDict_b[fname_b];
                }

                GameObject pic = Instantiate(m_filmPicture) as GameObject;
                pic.transform.parent = m_filmListRoot;
                pic.transform.localRotation = Quaternion.Euler(Vector3.zero);
                pic.transform.localPosition = new Vector3(0, count * -m_filmHeight, 0);
                pic.transform.localScale = Vector3.one;
                FilmPicture filmPic = pic.GetComponent<FilmPicture>();
                filmPic.m_mainTexture.mainTexture = texture;
                filmPic.m_sepiaTexture.mainTexture = texture_b;
                m_filmPictureList.Add(filmPic);
                count++;

            }
            else if (m_playEffect[i].m_onePieceTex != "Null" && m_playEffect[i].m_oneTexSwitching == 2)
            {
                Texture texture = null;
                Texture texture_b = null;


                string fname = m_playEffect[i].m_onePieceTex;
                string fname_b = m_playEffect[i].m_onePieceTex + "b";

                if (m_textureDict != null && m_textureDict.ContainsKey(fname))
                {
                    texture = m_textureDict[fname];
                }

                if (m_textureDict_b != null && m_textureDict_b.ContainsKey(fname_b))
                {
                    texture_b = m_textureDict_b[fname_b];
                }

                GameObject pic = Instantiate(m_onePicture) as GameObject;
                pic.transform.parent = m_onepicListRoot;
                pic.transform.localRotation = Quaternion.Euler(Vector3.zero);
                pic.transform.localPosition = new Vector3(0,0,0);
                pic.transform.localScale = Vector3.one;
                OnePicture onePic = pic.GetComponent<OnePicture>();
                onePic.m_mainTexture.mainTexture = texture;
                onePic.m_sepiaTexture.mainTexture = texture_b;
                m_onePictureList.Add(i, onePic);
            }
        }
    }

    //------------------------
    //!< 写真スクロール処理部
    //------------------------
    public void FilmScroll()
    {
        m_filmUsed = true;
        //スクロール終了時にOnePiecePictureDrawEndを呼ぶ
        EventDelegate.Set(m_filmListTwPos.onFinished, OnePiecePictureDrawEnd);
        m_filmListTwPos.duration = m_currentDuration;
        m_filmListTwPos.from = m_filmListTwPos.transform.localPosition;
        Vector3 goal = m_showPicPos;
        // The strip moves up one m_filmHeight for each picture. For example, with m_picCount 2 the
        // goal is y = -180 + 815 = 635.
        goal.y += m_filmHeight * m_picCount;
        m_filmListTwPos.to = goal;
        m_filmListTwPos.enabled = true;
        m_filmListTwPos.ResetToBeginning();
    }

    public bool ChronicleEffectSearch(int scenarioID, Timing timing)
    {
        for (int i = 0; i < m_chronicleEffectList.Count; i++)
        {
            if (m_chronicleEffectList[i].m_scenarioID == scenarioID && m_chronicleEffectList[i].m_timing == (int)timing)
            {
                return true;
            }
        }
        return false;
    }

    public int GetChronicleEffectCount(int scenarioID)
    {
       int count = 0;

        for (int i = 0; i < m_chronicleEffectList.Count; i++)
        {
            if (m_chronicleEffectList[i].m_scenarioID == scenarioID)
            {
                count += 1;
            }
        }

        return count;
    }

    public bool ChronicleEffectSearch(int scenarioID, Timing timing, int timingParam)
    {
        for (int i = 0; i < m_chronicleEffectList.Count; i++)
        {
            if (m_chronicleEffectList[i].m_scenarioID == scenarioID && m_chronicleEffectList[i].m_timing == (int)timing)
            {
                switch (timing)
                {
                    case Timing.TimeElapsed:
                        if (m_chronicleEffectList[i].m_timingParam <= timingParam)
                        { return true; }
                        break;
                    case Timing.LeaderHP:
                        if (m_chronicleEffectList[i].m_timingParam >= timingParam)
                        { return true; }
                        break;
                    case Timing.BossHP:
                    case Timing.EnemyHP:
                        if (m_chronicleEffectList[i].m_timingParam >= timingParam)
                        { return true; }
                        break;
                    case Timing.BossSP:
                    case Timing.EnemySP:
                        if (m_chronicleEffectList[i].m_timingParam <= timingParam)
                        { return true; }
                        break;
                    case Timing.MembersDied:
                        if (m_chronicleEffectList[i].m_timingParam == timingParam)
                        { return true; }
                        break;
                }
            }
        }
        return false;
    }

    public int[] ChronicleEffectSearchParam(int scenarioID, Timing timing)
    {
        List<int> paramList = new List<int>();

        for (int i = 0; i < m_chronicleEffectList.Count; i++)
        {
            if (m_chronicleEffectList[i].m_scenarioID == scenarioID 
                && m_chronicleEffectList[i].m_timing == (int)timing
                && !paramList.Contains(m_chronicleEffectList[i].m_timingParam))
            {
                paramList.Add(m_chronicleEffectList[i].m_timingParam);
            }
        }
        return paramList.ToArray();
    }

    public static void LoadBGTexture(int missionID, int serialNum)
    {
        string e_path = StorageData.GetChronicleBGName(missionID, serialNum);
        LoadBGTexture(e_path);
    }
    public static void LoadBGTexture(string fileName)
    {
        if(m_fileNameList == null) { m_fileNameList = new List<string>(); }
        if (m_fileNameList_b == null) { m_fileNameList_b = new List<string>(); }

        // The guard is keyed on the pending list, which the callbacks shrink once a texture
        // arrives. A name that has already loaded can therefore be requested again later; the
        // ContainsKey checks in the callbacks keep that repeat from adding a duplicate key.
        if (!m_fileNameList.Contains(fileName))
        {
            m_fileNameList.Add(fileName);
            m_fileNameList_b.Add(fileName + "b");
            // The main picture may come from a localized bundle name, but it is still stored under
            // the plain name, so FilmCreate can look it up with the table value as it stands. The
            // "b" variant is never localized.
            AssetBundleManagerScript.StartDownLoad(OnePieceTextLocalize(fileName), OnFinishedBGLoad);
            AssetBundleManagerScript.StartDownLoad(fileName + "b", OnFinishedBGLoad_b);
        }
    }

    static void OnFinishedBGLoad()
    {
        if (m_textureDict == null)
        { m_textureDict = new Dictionary<string, Texture>(); }

        for (int i = 0; i < m_fileNameList.Count; i++)
        {
            // The name has to be localized again here, because the cache holds the texture under
            // the name that was actually downloaded.
            string loadFname = OnePieceTextLocalize(m_fileNameList[i]);
            Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture>(loadFname);
            if (tex != null)
            {
                if(!m_textureDict.ContainsKey(m_fileNameList[i]))
                { 
                    m_textureDict.Add(m_fileNameList[i], tex);
                }
                // Only one queued name is moved into the cache per callback, the first whose
                // texture is already cached, so each finished download should clear exactly one
                // pending entry. Removing inside the loop is safe only because the loop breaks
                // right after.
                m_fileNameList.RemoveAt(i);
                break;
            }
        }
    }

    static void OnFinishedBGLoad_b()
    {
        if (m_textureDict_b == null)
        { m_textureDict_b = new Dictionary<string, Texture>(); }

        for (int i = 0; i < m_fileNameList_b.Count; i++)
        {
            Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture>(m_fileNameList_b[i]);
            if (tex != null)
            {
                if (!m_textureDict_b.ContainsKey(m_fileNameList_b[i]))
                {
                    m_textureDict_b.Add(m_fileNameList_b[i], tex);
                }
                m_fileNameList_b.RemoveAt(i);
                break;
            }
        }
    }

    static string OnePieceTextLocalize(string fname)
    {
        string localize = StorageData.LocalizeBannerFileName(fname);
        if (AssetBundleManagerScript.IsExist(localize))
        {
            return localize;
        }

        return fname;
    }

    public void PreReadStart(int scenarioID)
    {

        // The previous scenario's dictionaries are kept in the *Save fields, not thrown away, and
        // fresh dictionaries take their place. AssetBundleTextureUnload only walks the current
        // dictionaries.
        StaticListClear();

        List<ChronicleEffectParameter> pList = new List<ChronicleEffectParameter>();
        for (int i = 0; i < CsvbManager.ChronicleEffectParameter.Length; i++)
        {
            if (CsvbManager.ChronicleEffectParameter[i].m_scenarioID == scenarioID)
            {
                pList.Add(CsvbManager.ChronicleEffectParameter[i]);
            }
        }

        //---------------------------------------------
        //!< null参照のエラーを防ぐためのCountチェック
        //---------------------------------------------
        if (pList.Count > 0)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList[i].m_onePieceTex != "Null") { LoadBGTexture(pList[i].m_onePieceTex); }
                if (pList[i].m_textureName != "Null") { LoadPilotTexture(pList[i].m_textureName); }
                //---------------------
                //  音声の先行読み込みをかませます
                //---------------------
                if (!string.IsNullOrEmpty(pList[i].m_voiceAcb) && !string.IsNullOrEmpty(pList[i].m_voiceCue))
                {
                    string acb = pList[i].m_voiceAcb;
                    //---------------------
                    //!< 先行読み込み
                    //---------------------
                    CriSoundManager.StartLoadAcb(acb, () => { CriSoundManager.SetActionVoiceCueSheet(acb); });
                }
            }
        }
    }

    public static void LoadPilotTexture(string fileName)
    {
        if (m_pilotFileNameList == null) { m_pilotFileNameList = new List<string>(); }
  
        if (!m_pilotFileNameList.Contains(fileName))
        {
            m_pilotFileNameList.Add(fileName);
            AssetBundleManagerScript.StartDownLoad(fileName, OnFinishedPilotLoad);
        }
    }

    static void OnFinishedPilotLoad()
    {
        if(m_pilotTexDict == null)
        { m_pilotTexDict = new Dictionary<string, Texture>(); }

        for (int i = 0; i < m_pilotFileNameList.Count; i++)
        {
            Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture>(m_pilotFileNameList[i]);
            if (tex != null)
            {
                if (!m_pilotTexDict.ContainsKey(m_pilotFileNameList[i]))
                {
                    m_pilotTexDict.Add(m_pilotFileNameList[i], tex);
                }
                m_pilotFileNameList.RemoveAt(i);
                break;
            }
        }
    }

    static Dictionary<string, Texture> m_textureDictSave;
    static Dictionary<string, Texture> m_textureDict_bSave;
    static Dictionary<string, Texture> m_pilotTexDictSave;
    static void StaticListClear()
    {
        if (m_textureDict != null)
        {
            m_textureDictSave = m_textureDict;
            m_textureDict = new Dictionary<string, Texture>();
        }
        if (m_textureDict_b != null)
        {
            m_textureDict_bSave = m_textureDict_b;
            m_textureDict_b = new Dictionary<string, Texture>();
        }

        if (m_fileNameList != null)
        { m_fileNameList.Clear(); }
        if (m_fileNameList_b != null)
        { m_fileNameList_b.Clear(); }

        if (m_pilotTexDict != null)
        {
            m_pilotTexDictSave = m_pilotTexDict;
            m_pilotTexDict = new Dictionary<string, Texture>();
        }
        if (m_pilotFileNameList != null)
        { m_pilotFileNameList.Clear(); }

    }

    static void AssetBundleTextureUnload()
    {
        Debug.Log("---- クロニクル演出画像をすべてAssetBundle.Unload 中---");
        Debug.Log(UtilityScript.GetStringUsingTotalMemory());

        if (m_textureDict != null)
        {
            foreach (string path in m_textureDict.Keys)
            {
                AssetBundleManagerScript.UnLoad(path);
            }
        }

        if (m_textureDict_b != null)
        {
            foreach (string path in m_textureDict_b.Keys)
            {
                AssetBundleManagerScript.UnLoad(path);
            }
        }

        if (m_pilotTexDict != null)
        {
            foreach (string path in m_pilotTexDict.Keys)
            {
                AssetBundleManagerScript.UnLoad(path);
            }
        }

        Resources.UnloadUnusedAssets();
        Debug.Log(UtilityScript.GetStringUsingTotalMemory());
        Debug.Log("---- クロニクル演出画像をすべてAssetBundle.Unload 完了 ---");
    }

    //---------------------
    //!< 各自自動で行われることの実装
    //---------------------

    void Skip()
    {
        switch(m_pilotAndWords.ProgressState)
        {
            case PilotAndWords.Progress.LeaderWordsStart:
                m_pilotAndWords.LeaderWordsHideStart();
                break;
            case PilotAndWords.Progress.LeaderWordsEnd:
                m_pilotAndWords.LeaderWordsHideStart();
                break;
        }

        m_arrowObj.SetActive(false);

        for (int i = 0; i < m_filmPictureList.Count; i++)
        {
            if (m_filmPictureList[i] != null)
            {
                Destroy(m_filmPictureList[i].gameObject);
            }
        }

        foreach(KeyValuePair<int,OnePicture> p in m_onePictureList)
        {
            if(p.Value != null)
            {
                Destroy(p.Value.gameObject);
            }
        }

        m_onePictureList.Clear();

        m_filmListTwPos.enabled = false;
        m_filmListRoot.localPosition = Vector3.zero;

        RequestLastFadeout();
    }

    //---------------------
    //!< インスペクタからの実装
    //---------------------
    private void GameControlsSwitch(int flag)
    {
        // Flag 1 pauses enemy special actions while the scene shows; any other value lifts that
        // pause.
        ActionControllerScript.SetSpActionPauseModeForEnemy(flag == 1 ? true : false);
    }
    bool m_changeCamera;
    /// <summary>
    /// Flag 0 leaves the camera alone. Flags 1 to 3 follow the player whose member offset is
    /// flag-1. Flag 4 targets the first enemy with prefab name enemyName, using cameraAnimeName's
    /// animation if one is given. When no unit matches, the callback still runs at the end.
    /// </summary>
    private void CameraHotSwitch(int flag,string enemyName,string cameraAnimeName,EventDelegate.Callback callback)
    {
        switch (flag)
        {
            case 0:
                break;
            case 1:
            case 2:
            case 3:
                foreach (ActionControllerScript acs in MissionManager.Ref.PlayersList)
                {
                    PhotonPlayerSet pps = acs.GetComponentInParent<PhotonPlayerSet>();
                    if (pps.m_memberOffset == flag - 1)
                    {
                        PlayerCamera.PullPlayer();
                        PlayerCamera.PushPlayer();
                        PlayerCamera.SetPlayer(acs.gameObject);
                        m_changeCamera = true;
                        if (callback != null)
                        { callback(); }
                        return;
                    }
                }
                break;
            case 4:
                if (!string.IsNullOrEmpty(enemyName))
                {
                    ActionControllerScript acs = null;
                    foreach (ActionControllerScript enemy in MissionManager.Ref.EnemysList)
                    {
                        if (enemy.UnitParameter.m_prefabName != enemyName)
                        { continue; }
                        else
                        {
                            acs = enemy;
                            break;
                        }
                    }

                    if (acs == null) { break; }
                    if (!string.IsNullOrEmpty(cameraAnimeName))
                    {
                        PlayerCamera.PullPlayer();
                        PlayerCamera.PushPlayer();
                        PlayerCamera.GetComponent().DirectionModeOn(cameraAnimeName,acs.gameObject,callback);
                        m_changeCamera = true;
                        return;
                    }
                    else
                    {
                        PlayerCamera.PullPlayer();
                        PlayerCamera.PushPlayer();
                        PlayerCamera.SetPlayer(acs.gameObject);
                        m_changeCamera = true;
                    }
                    
                }
                break;
        }

        if (callback != null)
        { callback(); }
    }
}
