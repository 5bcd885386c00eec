/*
 * Runs a petting mini-game on the loading screen while a download proceeds. Strokes reported by
 * m_haronadenade call AddPoint, which counts points and hands out rewards at thresholds read
 * lazily from CsvbManager. LoadingManager feeds download counts into SetDownLoadValue, and Update
 * eases the progress bar toward them. Once the download is finished, PushNextButton (pressed, or
 * called by Update when all rewards are taken) stops the game and sends the score. After the
 * server responds, Update plays a happy, charge and jump sequence that ends in HAROJumpEnd, which
 * sets the DownLoadComplte flag LoadingManager polls.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class LoadingHaro : MonoBehaviour
{
    public string m_normalText="ナデナデシテー";
    public string m_happyText = "モットー";
    public string m_yattaText = "ヤッター";
    public string m_byeText = "バイバイ！";

    public Haronadenade m_haronadenade;
    public UILabel m_pointLabel;
    public TweenPosition m_pointLabelTw;
    public TweenScale m_pointLabelTwSca;
    public UISprite m_finger;
    public GameObject m_fingerEffect;
    public TweenPosition m_haroBound;
    public TweenRotation m_haroHappy;
    public TweenScale m_haroBodyScale;
    public float m_happyTime = 3;
    public UILabel m_hukidashiLabel;
    public TweenRotation m_earTweenLeft;
    public TweenRotation m_earTweenRight;
    public float m_earAnimeInterval=3;

    public TweenPosition m_haroJump;
    public GameObject m_loadingIcon;
    public GameObject m_progressRootObj;
    public UIProgressBar m_progressBar;
    public UILabel m_progresslabel;
    public GameObject m_downLoadLabelRootObj;
    public Vector3 m_downLoadCompPos;
    public UILabel m_nowLoadLabel;
    public UILabel m_downLoadLabel;

    public UILabel m_infoLabel;

    public AnimationCurve m_powerCharge;

    public Animator m_itemGetAnime;
    public GameObject[] m_getAnimeObjs;
    public UILabel m_getItemLabel;


    public UISpriteAnimation m_haropatapata;


    private float m_currentEarInterval=0;
    private float m_currentHappyTime = 0;
    private bool m_nowNadenade=false;
    private int m_nextPoint = 100;

    /// <summary>
    /// Set once the score response arrives, whether or not it carried an error. It releases the
    /// farewell sequence in Update and stops the idle squash effect.
    /// </summary>
    private bool m_pointSendEnd = false;

    private int totalPoint = 0;

    /// <summary>
    /// Becomes true only in HAROJumpEnd, at the very end of the farewell;
    /// LoadingManager.LoadingFinish returns this value.
    /// </summary>
    public bool DownLoadComplte {
        get {
            return m_downLoadComplte;
        }
    }

    public int TotalPoint
    {
        get {

            return totalPoint;
        }
    }
    public string InfoLabel {
        set {
            m_infoLabel.text = value;

        }
    }

    /// <summary>
    /// Bonus items from a successful score response; stays null before the response and after an
    /// error.
    /// </summary>
    public GssSiteSystem.GameConnectProt.s_result_data[] GetItem
    {
        get {
            return getItemData;
        }
    }

    private float testdownload = 0;
    private float testdownloadmax = 999f;

    /// <summary>
    /// True while strokes and download updates are accepted; PushNextButton clears it, after which
    /// AddPoint and SetDownLoadValue do nothing.
    /// </summary>
    private bool m_nadenadeTime = true;

    private int m_earAnimeCount = 0;

    public GameObject m_nextButton;
    public UIButtonControllerScript m_nextButtonController;

    /// <summary>
    /// The ear tween duration starts at m_earDurationMIN (3 s). Each stroke takes 0.07 s off while
    /// it is above m_earDurationMAX, and during petting it creeps back by 0.01 per frame. For
    /// example, ten quick strokes give 3 - 10 × 0.07 = 2.3 s.
    /// </summary>
    private float m_earDurationMIN = 3f;
    private float m_earDurationMAX = 0.1f;
    private float m_earDuration;

    private bool m_downLoadComplte = false;

    /// <summary>
    /// Target bar fill as a fraction from 0 to 1, set by SetProgress; Update lerps the bar toward
    /// it.
    /// </summary>
    private float m_percentBerGauge = 0f;

    /// <summary>
    /// Seconds the happy rotation plays after the score is sent before the charge squash begins.
    /// </summary>
    private float m_yurayuraTime = 1.5f;
    private float m_currentyuraTime=0f;
    /// <summary>
    /// Stays null until the first Update copies the reward rows; thresholds are walked in array
    /// order through m_haronadeParamIndex.
    /// </summary>
    private HaroNadeGameParameter[] m_haroNadeParam = null;
    private GssSiteSystem.GameConnectProt.s_result_data[] getItemData;
    private int m_haronadeParamIndex = 0;
    /// <summary>
    /// Set only after SetDownLoadValue has reported current == max for m_compModeChangeTime
    /// seconds' worth of calls; the following such call swaps the progress UI for the next button.
    /// </summary>
    private bool m_downLoadCompFlag = false;
    private string m_downLoadCompText = "データダウンロード完了！";
    private float m_compModeChangeTime = 1f;
    private float m_currentChangeTime=0;
    private static EventDelegate.Callback afa = null;
    /// <summary>
    /// Holds the onFinished delegate that calls HAROChargeEnd, so HAROChargeEnd can remove it
    /// before reusing the same scale tween.
    /// </summary>
    private EventDelegate m_boundEventDelegate;
    /// <summary>
    /// Stays -1 until the reward rows load, then holds the highest m_needPoint; points above it
    /// earn nothing.
    /// </summary>
    private int m_max_point = -1;
    // Use this for initialization
	void Start () {

        m_nextButton.SetActive(false);
        m_earDuration = m_earDurationMIN;
        m_progressBar.value = 0f;
        m_percentBerGauge = 0f;

        
        m_downLoadComplte = false;
        // Each stroke the petting component detects now calls AddPoint.
        m_haronadenade.SetCallBack(AddPoint);
        m_infoLabel.text=string.Empty;
        m_haronadeParamIndex = 0;
        // The reward animation objects stay hidden until AddPoint reaches the first threshold.
        for (int i = 0; i < m_getAnimeObjs.Length; i++)
        {
            m_getAnimeObjs[i].SetActive(false);
        }
        m_progressCountTime = 0f;
        m_progressSpeed = 0.3f;
        m_progressNow = 0;
        m_progressTarget = 0;
        m_progressMax = 0;


        // Update later passes false here once the bar is full or a common dialog is open, and true
        // otherwise.
        AppMainScript.SetTerminalSleepConf(true);


        m_pointLabel.text = LanguageManager.Format("{0}ポイント",totalPoint);
	}

    // Update is called once per frame
	void Update () {

        // The reward rows may not be loaded when Start runs, so they are fetched on the first
        // Update. That pass also finds the top threshold and replaces each m_name with its
        // localized text.
        if (m_haroNadeParam == null)
        {
            m_haroNadeParam = CsvbManager.HaroNadeGameParameter;
            foreach (HaroNadeGameParameter param in m_haroNadeParam)
            {
                if (m_max_point <= param.m_needPoint)
                {
                    m_max_point = param.m_needPoint;
                } 
                param.m_name = LanguageManager.getText(param.m_name);
            }
        }
        else {

            // The index still points at a valid row here, because AddPoint stops advancing it once
            // the top threshold is reached.
            if (totalPoint < m_max_point)
            {
                m_infoLabel.text = string.Format(LanguageManager.getText("次は{0}ポイントで{1}\nをゲット！(最大{2}ポイント分まで)"), m_haroNadeParam[m_haronadeParamIndex].m_needPoint, m_haroNadeParam[m_haronadeParamIndex].m_name, m_max_point);
            }
            else {
                m_infoLabel.text = "全報酬獲得！";
                // All rewards are taken and the download is done, so the game ends by itself. This
                // fires only once, because PushNextButton clears m_nadenadeTime.
                if (m_downLoadCompFlag &&m_nadenadeTime)
                {
                    PushNextButton();
                }
            }
        }
        
        // While petting, the body is pulled 10% of the way toward y = -84 each frame. Once
        // m_happyTime seconds pass with no new stroke (AddPoint resets the timer), the ears stop,
        // the bounce tween restarts and the normal text returns.
        if (m_nowNadenade)
        {
            m_haroBound.transform.localPosition = Vector3.Slerp(m_haroBound.transform.localPosition, 
                new Vector3(m_haroBound.transform.localPosition.x, -84, m_haroBound.transform.localPosition.z), 0.1f);
            if (m_happyTime < m_currentHappyTime)
            {
                //瞬き終了
                m_haropatapata.loop = false;

                m_currentHappyTime = 0;
                m_nowNadenade = false;
                m_earDuration = m_earDurationMIN;
                m_earTweenLeft.enabled = false;
                m_earTweenRight.enabled = false;
                m_earTweenLeft.ResetToBeginning();
                m_earTweenRight.ResetToBeginning();
                m_haroBound.Play(true);
                m_haroBound.ResetToBeginning();
                m_hukidashiLabel.text = m_normalText;

            }
            else {
                m_currentHappyTime += Time.deltaTime;
            
            }

            // Recovers the ear speed shortened by AddPoint, 0.01 s per frame, back up to the 3 s
            // start value.
            if (m_earDuration < m_earDurationMIN)
            {
                m_earDuration += 0.01f;
               
            }
            m_earTweenLeft.duration = m_earDuration;
            m_earTweenRight.duration = m_earDuration;


        }


        if (!m_nowNadenade)
        {


            // Outside petting, the body and ears are eased back to zero rotation, 10% of the way
            // each frame.
            m_haroBound.transform.localRotation = Quaternion.Slerp(m_haroBound.transform.localRotation, Quaternion.Euler(Vector3.zero), 0.1f);
            m_earTweenLeft.transform.localRotation = Quaternion.Slerp(m_earTweenLeft.transform.localRotation, Quaternion.Euler(Vector3.zero), 0.1f);
            m_earTweenRight.transform.localRotation = Quaternion.Slerp(m_earTweenRight.transform.localRotation, Quaternion.Euler(Vector3.zero), 0.1f);

            if (!m_pointSendEnd) {
                Vector3 tes = m_haroBound.transform.localPosition;
                // Each time the bouncing body dips to y ≤ -82 and no squash is running, a squash
                // plays with a sound. BoundScaleEnd switches the tween off again so the next dip
                // can restart it.
                if (tes.y <= -82f&&!m_haroBodyScale.enabled)
                {
                    m_haroBodyScale.enabled = true;
                    m_haroBodyScale.ResetToBeginning();
                    CriSoundManager.PlayCommonSe("SE_SYSTEM01");
                }
            }
        }


        // Farewell, run only after petting ends and the score response has arrived. The bounce
        // stops at its low point and the happy rotation starts; after m_yurayuraTime seconds the
        // body squashes to 60% height over 1 s along m_powerCharge, and HAROChargeEnd follows.
        if (!m_nadenadeTime && m_pointSendEnd)
        {


            if (m_haroBound.transform.localPosition.y <= -82f&&m_haroBound.enabled)
            {
                m_hukidashiLabel.text = m_yattaText;
                m_haroBound.enabled = false;
                m_haroHappy.enabled = true;
                m_haroHappy.ResetToBeginning();
            }
            else if (m_haroHappy.enabled)
            {
                if (m_currentyuraTime > m_yurayuraTime)
                {
                    m_currentyuraTime = 0;

                    m_haroHappy.enabled = false;

                    m_haroBodyScale.from = Vector3.one;
                    m_haroBodyScale.to = new Vector3(1, 0.6f, 1);
                    m_haroBodyScale.duration = 1f;
                    m_haroBodyScale.animationCurve = m_powerCharge;
                    EventDelegate.Set(m_haroBodyScale.onFinished, HAROChargeEnd);
                    m_boundEventDelegate = m_haroBodyScale.onFinished[0];
                    m_haroBodyScale.enabled = true;
                    m_haroBodyScale.ResetToBeginning();
                    CriSoundManager.PlayCommonSe("SE_SYSTEM08");
                }
                else {
                    
                    m_currentyuraTime += Time.deltaTime;
                   
                }
            }
          
        }

        {
            {
                    // The bar moves only while it is below full and at least one file has been
                    // counted.
                    if (m_progressBar.value < 1f&&m_progressTarget > 0)
                    {
                        // Lerp only approaches its target, so the bar is snapped to exactly 1 once
                        // within 0.000001 of it.
                        if (m_progressBar.value >= 0.999999f)
                        {
                            m_progressBar.value = 1f;
                            AppMainScript.SetTerminalSleepConf(false);

                        }
                        else {

                            if (CommonMessageDialogScript.Ref.isOpened) {
                                AppMainScript.SetTerminalSleepConf(false);
                            } else {

                                AppMainScript.SetTerminalSleepConf(true);
                            }
                            // The normal step is m_progressSpeed × deltaTime. When the bar lags
                            // the reported count by more than one file, a fixed 0.2 per frame is
                            // used to catch up.
                            float tesLerpTime = m_progressSpeed * Time.deltaTime;
                            if (m_progressNow + 1 < m_progressTarget)
                            {
                                tesLerpTime = 0.2f;
                            }

                            m_progressBar.value = Mathf.Lerp(m_progressBar.value, m_percentBerGauge, tesLerpTime);



                        }
                            // For example, a bar value of 0.4567 shows as "45.7%".
                            m_progresslabel.text = (m_progressBar.value * 100).ToString("0.0") + "%";

                            // barCount is the whole number of files the bar currently represents.
                            // Each time it rises, the speed becomes 1 divided by the seconds since
                            // the last rise: a rise after 0.5 s gives a speed of 2, so later steps
                            // use 2 × deltaTime.
                            int barCount = (int)(m_progressMax * m_progressBar.value);
                            if (m_progressNow < barCount)
                            {
                                m_progressSpeed = 1f / m_progressCountTime;
                                m_progressCountTime = 0f;
                            }
                            else
                            {
                                m_progressCountTime += Time.deltaTime;
                            }
                            m_progressNow = barCount;
                        
                    }

            }


        }

	}

    /// <summary>
    /// この関数は撫でるたびに呼ばれます！
    /// </summary>
    private void AddPoint()
    {
        // A reward is given when the points reach the current row's m_needPoint without passing
        // m_max_point. With thresholds 10, 30 and 50, point 10 shows the first reward and moves
        // the index to 1. Point 50 shows the last reward and leaves the index at 2, and point 51
        // gives nothing.
        if (m_nadenadeTime)
        {
            totalPoint++;
            //ここから上下にアイテム画像+アイテム画像を上に上げていく＆アイテム変動
            if (m_haroNadeParam != null && totalPoint >= m_haroNadeParam[m_haronadeParamIndex].m_needPoint
                && totalPoint <= m_max_point)
            {
                m_getItemLabel.text = string.Format(LanguageManager.getText("{0}をゲット！"), m_haroNadeParam[m_haronadeParamIndex].m_name);

                if (totalPoint < m_max_point)
                {
                    m_haronadeParamIndex++;
                } 
                m_pointLabelTw.ResetToBeginning();
                m_pointLabelTw.enabled = true;
                m_pointLabelTwSca.ResetToBeginning();
                m_pointLabelTwSca.enabled = true;
                m_itemGetAnime.enabled = true;
                m_itemGetAnime.Play("haro_success_animation", 0, 0f);
                for (int i = 0; i < m_getAnimeObjs.Length; i++)
                {
                    m_getAnimeObjs[i].SetActive(true);
                }
                
            }

            // The m_max_point > 0 test keeps the label from turning yellow before the reward rows
            // have loaded.
            if (m_max_point >0 &&totalPoint>=m_max_point) {
                m_pointLabel.color = Color.yellow;
            }
            m_pointLabel.text = LanguageManager.Format("{0}ポイント",totalPoint);

            //ここから踊る

            m_currentHappyTime = 0;
            // Marks petting active, which hands the body's position to Update's easing, so the
            // bounce tween is switched off below.
            m_nowNadenade = true;

            CriSoundManager.PlayCommonSe("SE_SYSTEM05");
            CriSoundManager.PlayCommonSe("SE_SYSTEM04");
            if (!m_haropatapata.enabled)
            {
                m_haropatapata.enabled = true;
            }
            m_haropatapata.loop = true;
            m_haropatapata.Reset();

            m_haroBound.enabled = false;

            // Each stroke shortens the ear tween by 0.07 s, speeding up the ear wiggle, while it
            // is longer than m_earDurationMAX.
            if (m_earDuration > m_earDurationMAX)
            {

                m_earDuration -= 0.07f;
            }
            m_earTweenLeft.enabled = true;
            m_earTweenRight.enabled = true;
            m_earTweenLeft.duration = m_earDuration;
            m_earTweenRight.duration = m_earDuration;

            m_hukidashiLabel.text = m_happyText;
        }

    }
    private void AnimeEventGetPresent1() { 
        CriSoundManager.PlayCommonSe("SE_SYSTEM18");
    }
    private void AnimeEventGetPresent2() { 
        CriSoundManager.PlayCommonSe("SE_SYS_LEVEL_UP_PLAYER");
    }
    private void AnimeEventGetPresentStep() { 
        CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
    }


    /// <summary>
    /// Called by LoadingManager.LoadingProgress with file counts; it is ignored once petting has
    /// ended. The counts drive both the label, such as "30/120", and the bar target of 25%.
    /// </summary>
    public void SetDownLoadValue(int current, int max) {

        if (m_nadenadeTime)
        {
            m_progressTarget = current;
            m_progressMax = max;
            m_downLoadLabel.text = current + "/" + max;

            SetProgress(((float)current / (float)max) * 100);


            // At completion, the first second of calls only accumulates Time.deltaTime. The next
            // call sets m_downLoadCompFlag, and a call after that hides the progress UI and shows
            // the next button. The timer grows only while this method keeps being called.
            if (current == max)
            {
                if (m_downLoadCompFlag)
                {
                    if (!m_nextButton.activeSelf)
                    {
                        m_progressRootObj.SetActive(false);
                        m_nowLoadLabel.text = m_downLoadCompText;
                        m_downLoadLabel.gameObject.SetActive(false);
                        m_loadingIcon.SetActive(false);
                        m_nextButton.SetActive(true);
                        
                    }
                    
                }
                else {

                    if (m_currentChangeTime >= m_compModeChangeTime)
                    {
                        m_currentChangeTime = 0;
                        m_downLoadCompFlag = true;
                    }
                    else {
                        m_currentChangeTime += Time.deltaTime;
                    }
                }
            }
            
        }
    }

    public void PushNextButton()
    {
// Raises the tutorial flag to 30 only if it is below that; the response callback is empty.
int HAROMIN_MINIGAME_EXIT = 30;
            if (StorageData.tutorialFlag < HAROMIN_MINIGAME_EXIT)
            {
                StorageData.sendTutorialFlg(HAROMIN_MINIGAME_EXIT, delegate() { 
                
                });
            }
        // Ends petting so that AddPoint and SetDownLoadValue stop, and suspends the next button.
        m_nextButtonController.suspend = true;
        m_nadenadeTime = false;
        m_finger.gameObject.SetActive(false);
        m_fingerEffect.gameObject.SetActive(false);
        m_earTweenLeft.enabled = false;
        m_earTweenRight.enabled = false;
        m_earTweenLeft.transform.localRotation = Quaternion.Euler(Vector3.zero);
        m_earTweenRight.transform.localRotation = Quaternion.Euler(Vector3.zero);

        // Pushes the happy timer past m_happyTime so the next Update ends the petting state. That
        // restarts the bounce tween, which the farewell branch needs enabled before it can begin.
        m_currentHappyTime = m_happyTime + 1;
        MiniGameScoreSend();

    }

    public void SetProgress(float progress) { 
        float progressPercent = progress / 100;
        m_percentBerGauge = progressPercent;
    }
    /// <summary>
    /// ミニゲームのスコア送信開始。
    /// </summary>
    private void MiniGameScoreSend()
    {
        // The short overlay stays until the response; on an error the score counts as sent, with
        // no bonus items.
        LoadingManager.Ref.ShortTypeEnable();

        // The score sent is the raw point total, which can exceed m_max_point; the request uses
        // mini-game id 0.
        update_mini_game_score_Q sendData = new update_mini_game_score_Q();

        sendData.mini_game_id = 0;

        sendData.score = totalPoint;

        GssSiteServer.ConnectWithTicket<update_mini_game_score_R>(sendData, new GssSiteServer.OnResponseFunc(MiniGameScoreSendResponse));
    }

    /// <summary>
    /// ミニゲームのスコア送信結果レスポンス
    /// </summary>
    /// <param name="cR"></param>
    private void MiniGameScoreSendResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        
        GssSiteSystem.GameConnectError err = cR._error;

        // An error differs from the default error value. Then getItemData stays null, but
        // m_pointSendEnd is still set so the farewell proceeds.
        if (err != default(GssSiteSystem.GameConnectError))
        {
            m_pointSendEnd = true;
            LoadingManager.Ref.ShortTypeDisable();
        }
        else
        {
            GssSiteSystem.GameConnectProt.update_mini_game_score_R _cR = (GssSiteSystem.GameConnectProt.update_mini_game_score_R)cR;
            getItemData = _cR.bonus_item_data;
            m_pointSendEnd = true;
            LoadingManager.Ref.ShortTypeDisable();
            
        }
    }



    /// <summary>
    /// Called when the 1 s charge squash finishes. The same tween is reused to spring from 60% back
    /// to full height in 0.3 s. The handler is removed first so finishing this rebound does not
    /// call HAROChargeEnd again.
    /// </summary>
    private void HAROChargeEnd() {
        m_haroBodyScale.from =new Vector3(1, 0.6f, 1);
        m_haroBodyScale.to = Vector3.one;
        m_haroBodyScale.duration = 0.3f;
        m_haroBodyScale.enabled = true;


        m_haroBodyScale.RemoveOnFinished(m_boundEventDelegate);
        m_haroBodyScale.ResetToBeginning();

        HAROJump();
    }

    /// <summary>
    /// Switches the scene to the goodbye text and starts the jump tween, with the finger and ear
    /// animations turned off.
    /// </summary>
    private void HAROJump() {
        m_hukidashiLabel.text = m_byeText;
        m_haroHappy.enabled = false;

        m_finger.gameObject.SetActive(false);
        m_fingerEffect.gameObject.SetActive(false);
        m_earTweenLeft.enabled = false;
        m_earTweenRight.enabled = false;
        m_haroJump.enabled = true;

        CriSoundManager.PlayCommonSe("SE_SYSTEM02");

    }
    /// <summary>
    /// Last step of the farewell; nothing in this class calls it. Once it runs,
    /// LoadingManager.LoadingFinish reports the Haro loading screen as done.
    /// </summary>
    public void HAROJumpEnd() {
        m_downLoadComplte = true;
        
        
    }

    /// <summary>
    /// Turning the squash tween off lets the idle check in Update start it again at the next low
    /// point of the bounce.
    /// </summary>
    public void BoundScaleEnd(){
        m_haroBodyScale.enabled = false;
    }

    /// <summary>
    /// State for the bar speed estimate: seconds since barCount last rose, the current speed
    /// factor, the last barCount shown, and the latest current and max counts.
    /// </summary>
    private float m_progressCountTime=0;
    private float m_progressSpeed = 0.3f;
    private int m_progressNow;
    private int m_progressTarget;
    private int m_progressMax;
}
