/*
 * Runs the title scene as a per-frame state machine. On a first launch it plays two logo fades
 * before the title screen. On later visits it goes straight to the title, or first to a close,
 * maintenance or version-up page when a static notice dialog set a mode flag before reloading the
 * scene. A touch on the title starts a chain of server calls: app version, resource version, file
 * list, locale atlas, tutorial process, an optional mini-game score and a user check. The chain
 * ends by pushing the start menu or data download scene, or by handing off to
 * StorageData.GoMissionZero. Screen fades report back through the callback names "FadeOutEnd" and
 * "FadeInEnd", and TouchScreen can skip logo steps by shortening or ending their tweens.
 */
using UnityEngine;
using System;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;

public class Title : MonoBehaviour
{
    /// <summary>
    /// States of the scene. The logo states run in declared order from None through CRILogoFadeOut,
    /// then TitleFadeIn, Title and TitleTouched. ClosePage, CloseDialog, Maintenance and VersionUp
    /// are entered only from Start, when a static mode flag is set.
    /// </summary>
    public enum Progress
    {
        None,
        GARRIREXLogoFadeIn,
        GARRIREXLogo,
        GARRIREXLogoFadeOut,
        CRILogoFadeIn,
        CRILogo,
        CRILogoFadeOut,
        TitleFadeIn,
        Title,
        TitleTouched,
        ClosePage,
        CloseDialog,
        Maintenance,
		VersionUp
    };

    public GameObject   m_title;
    public GameObject   m_touchScreen;
    public GameObject   m_MenuButton;
    public GameObject   m_cacheClear;
    public GameObject   m_torlalinLogo;

    public UITexture    m_garrirexTex;
    public TweenAlpha   m_garrirexLogoTw;
    public TweenAlpha   m_criLogoTw;
    /// <summary>
    /// Screen fade-in time used when the logo sequence hands over to the title in FadeOutEnd.
    /// m_fadeOutDuration is used for every scene exit.
    /// </summary>
    public float        m_fadeInDuration     = 0.6f;
    public float        m_fadeOutDuration    = 0.3f;
    /// <summary>
    /// Duration of both logo tweens and of the screen fade-out after the CRILogo hold.
    /// </summary>
    public float        m_garrirexLogofadeSpeed   = 0.5f;
    /// <summary>
    /// Hold time for both logos, counted in Update through m_currentWait.
    /// </summary>
    public float        m_garrirexLogoShowTime    = 1.0f;
    public float        m_logoStartWait      = 0.3f;

    /// <summary>
    /// Start copies this curve and duration onto every TweenAlpha under m_touchScreen.
    /// </summary>
    public AnimationCurve m_tcScAnimationCurve;
    public float          m_tcScDuration = 1.0f;

    /// <summary>
    /// TouchScreen hides elements 0 to 3, so this array needs at least four entries.
    /// </summary>
    public GameObject[] m_touchTextObj;
    public GameObject   m_touchAnime;

    public UILabel      m_copyrightLabel;
    public UILabel      m_versionLabel;
    public UILabel      m_userIdLabel;
    /// <summary>
    /// Indexed by the integer value of Localization.LangType, and setVisibleTitle walks indices 0
    /// to 3. Each name is searched for under m_title.
    /// </summary>
    public string[]	    m_allTitleLang = new string[]{ "Logo_JP",
						"Logo_TWN",
						"Logo_HKG",
						"Logo_EN"
    };


    Progress m_progress;
    /// <summary>
    /// Seconds spent in the current waiting state. It is reset to 0 at each timed transition in
    /// Update.
    /// </summary>
    float m_currentWait = 0.0f;

    /// <summary>
    /// Cleared at the top of TouchScreen so a second tap is ignored until a case or FadeInEnd turns
    /// it back on.
    /// </summary>
    bool m_touchEnable = true;
    /// <summary>
    /// Returns m_touchEnable, which is true while a tap will be accepted.
    /// </summary>
    public bool IsTouched
    {
        get{ return m_touchEnable; }
    }

    public Progress CurrentProgress
    {
        get{ return m_progress; }
    }

	/// <summary>
	/// Filled in this order (year, month, day) into the placeholders of the server-close message in
	/// DispServerCloseDialog.
	/// </summary>
	private static string  m_closeYear  = "2016";
    private static string  m_closeMonth = "7";
    private static string  m_closeDay   = "28";

    public static System.DateTime m_closeFriend   = new System.DateTime(2016, 5, 16, 14, 0, 0);
    public static System.DateTime m_serverCloseDay = new System.DateTime(2016, 12, 1, 12, 0, 0);

    /// <summary>
    /// These flags are static, so they survive the reload of the Title scene. The OK handlers of
    /// the notice dialogs set them, and Start reads them in this priority: m_closeMode2,
    /// m_closeMode, m_versionUpMode, m_maintenanceMode.
    /// </summary>
    private static bool m_closeMode = false;
    private static bool m_closeMode2 = false;
    private static bool m_maintenanceMode = false;
    private static bool m_versionUpMode = false;

    /// <summary>
    /// Set to 0.6 seconds in Start for the four special states, then counted down in Update before
    /// their page opens.
    /// </summary>
    float               m_maintenanceTimer;

    /// <summary>
    /// When true, GotoDataDownload resets the hint flags and saves options before going on. This
    /// class never clears it.
    /// </summary>
    public static bool  m_enableHintReset = false;

        
    void Awake()
    {
        // Forces a full garbage collection as the scene object is created, before Start runs.
        System.GC.Collect();
    }
    // Use this for initialization
    void Start()
    {
        AppMainScript.SetTerminalSleepConf(false);
        m_progress = Progress.None;

        m_touchAnime.SetActive(false);
        m_touchEnable = true;


        // Hides the resident UI for the title scene.
        ResidentUIManager.Ref.AllEnable(false);

        LanguageManager.init();
        CsvbManager.SetupOnMemory();

        // Applies the shared curve and duration to each fade tween under the touch screen object.
        TweenAlpha[] m_townTitleScreen = m_touchScreen.GetComponentsInChildren<TweenAlpha>();
        foreach (TweenAlpha p in m_townTitleScreen)
        {
            p.animationCurve = m_tcScAnimationCurve;
            p.duration = m_tcScDuration;
        }


        {
            bool cacheClear = false;

            // An app version that differs from the saved one triggers a cache clear. The new
            // version is saved first, so the next launch does not clear again.
            if (StorageData.saveData.m_appData.m_appVersion != AppMainScript.appVersion)
            {
                cacheClear = true;

                Debug.LogWarning("アプリバージョンの更新を検知しました。キャッシュをクリアします。 <"+StorageData.saveData.m_appData.m_appVersion+"→"+AppMainScript.appVersion+">");

                StorageData.saveData.m_appData.m_appVersion = AppMainScript.appVersion;
                StorageData.SaveApp();
            }

            // Each special mode waits m_maintenanceTimer in Update before showing its page, and
            // always clears the cache. The order of this chain decides which flag wins when more
            // than one is set.
            if (m_closeMode2)
            {
                m_progress = Progress.CloseDialog;
                m_maintenanceTimer = 0.6f;

                cacheClear = true;

            }
            else
            if (m_closeMode)
            {
                m_progress = Progress.ClosePage;
                m_maintenanceTimer = 0.6f;

                cacheClear = true;
                
            }
            else
            if (m_versionUpMode)
            {
                m_progress = Progress.VersionUp;
                m_maintenanceTimer = 0.6f;

                cacheClear = true;
            }
            else
            if (m_maintenanceMode)
            {
                m_progress = Progress.Maintenance;
                m_maintenanceTimer = 0.6f;

                cacheClear = true;
            }
            else
            if (StorageData.m_titleAgain)
            {
                TitleScreen();
                // The "FadeInEnd" callback moves the state to Title and re-enables touch once the
                // fade-in is done.
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "FadeInEnd");
            }
            else
            {
                StorageData.m_titleAgain = true;
                ZALVIDORlogoScreen();
                // No callback is given here: the state stays None and Update drives the logos from
                // there.
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, null);
            }

            // The cache clear runs after the state is chosen, and covers both the version change
            // and every special mode.
            if (cacheClear)
            {
                AppMainScript.ClearCache2();
            }
            SmartBeat.SmartBeat.addExtraData("ServerURL", GssSiteSystem.GameConnectDef.Base_URL);
            SmartBeat.SmartBeat.addExtraData("GPURendering", ((System.Enum)AppMainScript.gpuRenderingFlag).ToString());

            CriSoundManager.PlayMainBgm("BGM_TITLE");
        }
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_progress)
        {
        case Progress.None:
            // Waits m_logoStartWait seconds in None before the first logo fade begins.
            if (m_currentWait > m_logoStartWait)
            {
                m_currentWait = 0.0f;
                m_progress = Progress.GARRIREXLogoFadeIn;

                {
                    // w is the screen width in UI units for the root's manual height. With a
                    // 1920x1080 screen and manualHeight 720, w = 1920 * 720 / 1080 = 1280. For a
                    // 512-wide texture, p = 0.5208333 * 1280 / 512 ≈ 1.302.
                    float w = Screen.width * ((float)base.GetComponentInParent<UIRoot>().manualHeight / (float)Screen.height);
                    float p = 0.5208333f * w / m_garrirexTex.width;
                    
                    m_garrirexLogoTw.gameObject.transform.localScale = new Vector3(p, p, 1.0f);
                }

                GARRIREXFadeInAnime();
            }
            else
            {
                m_currentWait += Time.deltaTime;   
            }
            break;


        // The two fade states have no case here. Only GARRIREXLogoFadeEnd moves them on, while
        // this state times the hold.
        case Progress.GARRIREXLogo:
            if (m_currentWait > m_garrirexLogoShowTime)
            {
                m_currentWait = 0.0f;
                m_progress = Progress.GARRIREXLogoFadeOut;

                GARRIREXFadeOutAnime();

            }
            else
            {
                m_currentWait += Time.deltaTime;   
            }
            break;


        // Reuses m_garrirexLogoShowTime for the hold. The exit is a full-screen fade whose
        // "FadeOutEnd" callback opens the title screen.
        case Progress.CRILogo:
            if (m_currentWait > m_garrirexLogoShowTime)
            {
                m_currentWait = 0.0f;
                m_progress = Progress.CRILogoFadeOut;
                ScreenEffectScript.FadeOutBegin(m_garrirexLogofadeSpeed, this.gameObject, "FadeOutEnd");
            }
            else
            {
                m_currentWait += Time.deltaTime;   
            }
            break;

        // Each of the four special states counts down once, then calls TitleScreen. That sets
        // TitleFadeIn, so its page is opened only one time per scene entry.
        case Progress.ClosePage:
            m_maintenanceTimer -= Time.deltaTime;
            if(m_maintenanceTimer <= 0f){
                GssSiteSystem.GameConnectUrlmake urlmake = new GssSiteSystem.GameConnectUrlmake();
                // The close page URL is built with the user id and auth key.
                string url_parameter = urlmake.makeURI(GssSiteServer.WebviewUrlHead("/wv/close/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
                UIWebViewScript.OpenWebView(url_parameter, true);
                TitleScreen();
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "FadeInEnd");
            }
            break;

        case Progress.CloseDialog:
            m_maintenanceTimer -= Time.deltaTime;
            if (m_maintenanceTimer <= 0f)
            {
                DispServerCloseDialog();
                TitleScreen();
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "FadeInEnd");
            }
            break;

        case Progress.Maintenance:
            m_maintenanceTimer -= Time.deltaTime;
            if (m_maintenanceTimer <= 0f)
            {
                UIWebViewScript.OpenWebView(GssSiteServer.WebviewUrlHeadNonVersion("/wv/maintenance/?app_type=" + AppMainScript.binaryType), true);
                // The flag is cleared here so the next title entry does not show the maintenance
                // page again. The close flags are not cleared in these cases.
                m_maintenanceMode = false;
                TitleScreen();
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "FadeInEnd");
            }
            break;

		case Progress.VersionUp:
            m_maintenanceTimer -= Time.deltaTime;
            if (m_maintenanceTimer <= 0f)
            {
                UIWebViewScript.OpenWebView(GssSiteServer.WebviewUrlHeadNonVersion("/wv/version_up/index.php?current_versoin=" + AppMainScript.appVersion + "&app_type=" + AppMainScript.binaryType + "&os=" + AppMainScript.osType), true);
                m_versionUpMode = false;
                TitleScreen();
                ScreenEffectScript.FadeInBegin(0.3f, this.gameObject, "FadeInEnd");
            }
			break;
        }
    }

    /// <summary>
    /// Static so other scenes can call it. World binaries use the English message key. The OK
    /// handler plays a random BGM before running the optional callback.
    /// </summary>
    public static void DispServerCloseDialog(EventDelegate.Callback callback = null)
    {
        string appendKey = "SERVER_CLOSE_INFO_1";
        if (AppMainScript.BinaryTypeEnum == AppMainScript.BinaryType.World)
        {
            appendKey = "SERVER_CLOSE_INFO_ENGLISH";
        }
        string message = LanguageManager.getText(appendKey);
				
        // The three static strings replace the message placeholders in year, month, day order.
        message = UtilityScript.CustomMessageSetString(message, new string[]
        {
            m_closeYear,
            m_closeMonth,
            m_closeDay
        });
        CommonMessageDialogScript.Ref.OpenDialog(message, "OK", true, delegate
        {
            Title.PlayRandomBGM();
            if (callback != null)
            {
                callback();
            }
        });
        // Called right after OpenDialog, with false.
        CommonMessageDialogScript.Ref.SetEnableCloseDialog(false);
    }

    /// <summary>
    /// Only starts when the tween is idle, so a repeated call cannot restart a fade that is still
    /// running. GARRIREXLogoFadeEnd moves the state on when the fade finishes.
    /// </summary>
    void GARRIREXFadeInAnime()
    {
        if (m_garrirexLogoTw.enabled == false)
        {
            m_garrirexLogoTw.from     = 0.0f;
            m_garrirexLogoTw.to       = 1.0f;
            m_garrirexLogoTw.duration = m_garrirexLogofadeSpeed;
            m_garrirexLogoTw.enabled  = true;
            m_garrirexLogoTw.ResetToBeginning();
        }
    }

    void GARRIREXFadeOutAnime()
    {
        // Same guard and set-up as the fade-in, with the alpha run from 1 to 0.
        if (m_garrirexLogoTw.enabled == false)
        {
            m_garrirexLogoTw.from     = 1.0f;
            m_garrirexLogoTw.to       = 0.0f;
            m_garrirexLogoTw.duration = m_garrirexLogofadeSpeed;
            m_garrirexLogoTw.enabled  = true;
            m_garrirexLogoTw.ResetToBeginning();
        }
    }

    /// <summary>
    /// Moves the logo sequence one step on, chosen by the current state. In any other state, such
    /// as CRILogo after a skip, the call does nothing.
    /// </summary>
    public void GARRIREXLogoFadeEnd()
    {
        switch(m_progress)
        {
        case Progress.GARRIREXLogoFadeIn:
            m_progress = Progress.GARRIREXLogo;
            break;

        case Progress.GARRIREXLogoFadeOut:
            // The CRI tween starts as the GARRIREX logo finishes fading out. A later call in
            // CRILogoFadeIn moves to CRILogo, where Update times the hold.
            m_progress = Progress.CRILogoFadeIn;

            if (m_criLogoTw.enabled == false)
            {
                m_criLogoTw.from     = 0.0f;
                m_criLogoTw.to       = 1.0f;
                m_criLogoTw.duration = m_garrirexLogofadeSpeed;
                m_criLogoTw.enabled  = true;
                m_criLogoTw.ResetToBeginning();
            }
            break;

        case Progress.CRILogoFadeIn:
            m_progress = Progress.CRILogo;
            break;
        }
    }

    /// <summary>
    /// UtilityScript.Random(0,2) picks the case. A result outside 0 to 2 plays nothing.
    /// </summary>
    public static void PlayRandomBGM()
    {
        int i = UtilityScript.Random(0,2);
        switch (i)
        {
        case 0: CriSoundManager.PlayMainBgm("BGM_TITLE"); break;
        case 1: CriSoundManager.PlayMainBgm("BGM_RESULT"); break;
        case 2: CriSoundManager.PlayMainBgm("BGM_CONTINUE"); break;
        }
    }

    public void TouchScreen()
    {
        // Taps are ignored while a common dialog is open, and m_touchEnable is left unchanged.
        if (CommonMessageDialogScript.Ref.isOpened)
        {
            return;
        }
        
        if (m_touchEnable == true)
        {
            // Every case below that should allow further taps sets m_touchEnable back. The Title
            // touch, the CRILogo skip and states with no case leave it false until FadeInEnd runs.
            m_touchEnable = false;
            switch(m_progress)
            {
            case Progress.None:
                m_touchEnable = true;
                break;
                
            case Progress.GARRIREXLogoFadeIn:
                // A zero duration makes the running fade-in reach full alpha at once. Its end
                // still moves through GARRIREXLogoFadeEnd.
                m_garrirexLogoTw.duration = 0f;
                m_touchEnable = true;
                break;
                
            case Progress.GARRIREXLogo:
            case Progress.GARRIREXLogoFadeOut:
            case Progress.CRILogoFadeIn:
                // Skips the rest of the GARRIREX logo: its tween stops, the CRI tween is enabled
                // with zero duration, and the state jumps to CRILogo for the normal hold.
                m_garrirexLogoTw.enabled = false;
                m_criLogoTw.enabled = true;
                m_criLogoTw.duration = 0f;
                m_touchEnable = true;
                m_progress = Progress.CRILogo;
                break;
                
            case Progress.CRILogo:
            case Progress.CRILogoFadeOut:
                // Skips the screen fade-out by calling FadeOutEnd directly in CRILogoFadeOut,
                // which opens the title screen and fades it in.
                m_criLogoTw.enabled = false;
                m_progress = Progress.CRILogoFadeOut;
                FadeOutEnd();
                break;
                
            case Progress.Title:
                {
					// With m_closeMode2 set, a title tap takes no action.
					if(m_closeMode2)
					{
					}
                    else
                    if(m_closeMode)
                    {
                        CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_2");
						
                        GssSiteSystem.GameConnectUrlmake urlmake = new GssSiteSystem.GameConnectUrlmake();
                        // In close mode a tap reopens the close page and re-enables touch, so the
                        // scene stays on the title.
                        string url_parameter = urlmake.makeURI(GssSiteServer.WebviewUrlHead("/wv/close/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
                        UIWebViewScript.OpenWebView(url_parameter, true);
                        PlayRandomBGM();
                        m_touchEnable=true;
                    }
					else
					{
                        // Disabling every child collider blocks further taps while the touch
                        // animation plays. TouchAnimeEnd then starts the server chain.
                        BoxCollider[] colliders = this.GetComponentsInChildren<BoxCollider>();
                        foreach (BoxCollider c in colliders)
                        {
                            c.enabled = false;
                        }

                        m_touchAnime.SetActive(true);
                        m_touchTextObj[0].SetActive(false);
                        m_touchTextObj[1].SetActive(false);
                        m_touchTextObj[2].SetActive(false);
                        m_touchTextObj[3].SetActive(false);

                        m_progress = Progress.TitleTouched;

                        CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_2");
					}
                }
                break;
            }
        }
    }

    /// <summary>
    /// Runs after the touch animation and starts the app version check, the first link of the
    /// server chain.
    /// </summary>
    public void TouchAnimeEnd()
    {
        AppVersionCheck();
    }

    /// <summary>
    /// Named as a string callback for ScreenEffectScript fades. In CRILogoFadeOut it opens the
    /// title screen. In TitleTouched it destroys this scene, after a new scene was pushed by
    /// UserCheck, UserCheckResponse or GotoDataDownload2.
    /// </summary>
    void FadeOutEnd()
    {
        switch(m_progress)
        {
        case Progress.CRILogoFadeOut:
            TitleScreen();
            ScreenEffectScript.FadeInBegin(m_fadeInDuration, this.gameObject, "FadeInEnd");
            break;

        case Progress.TitleTouched:
            SceneManager.CurrentSceneDestroy();
            break;
        }
    }

    /// <summary>
    /// Target of the "FadeInEnd" fade callback. Only here does the state reach Title, so taps
    /// before this point do not leave the title.
    /// </summary>
    void FadeInEnd()
    {
        m_progress = Progress.Title;
        m_touchEnable = true;
    }

    /// <summary>
    /// Prepares the first-launch logo sequence: the title UI is hidden, the logo object is shown,
    /// and the state is None so Update starts the wait.
    /// </summary>
    void ZALVIDORlogoScreen()
    {
        m_progress = Progress.None;
        m_title.SetActive(false);
        m_touchScreen.SetActive(false);
        m_MenuButton.SetActive(false);
        m_cacheClear.SetActive(false);
        m_torlalinLogo.SetActive(true);
    }

    void TitleScreen()
    {
        // Either close flag hides the menu and cache-clear buttons and the Facebook banner.
        bool closeMode = false;
        if (m_closeMode || m_closeMode2)
        {
            closeMode = true;
        }

        CriSoundManager.PlayMainBgm("BGM_TITLE");

        m_title.SetActive(true);

        InitializeFacebookBanner(closeMode);

        Localization.LangType lang = StorageData.saveData.m_appData.m_language;
        // Hides all four language title objects, then shows the one for the saved language.
        setVisibleTitle(m_title, lang);
        m_touchScreen.SetActive(true);

        m_MenuButton.SetActive(!closeMode);

        m_cacheClear.SetActive(!closeMode);
        m_torlalinLogo.SetActive(false);
        
        m_copyrightLabel.text = LanguageManager.getText("COPYRIGHT_NOTATION");

        m_versionLabel.gameObject.SetActive(true);
        string version = AppMainScript.appVersion;
        // Inserting from the highest index first keeps the lower positions valid. An 8-character
        // version such as 01020304 becomes 010203 04, then 0102.03 04, then 01.02.03 04. The
        // version needs at least 6 characters.
        version = version.Insert(6, " ");
        version = version.Insert(4, ".");
        version = version.Insert(2, ".");

		// The switch keys on the server URL from "://" onward. A listed host gets its short tag
		// and any other host gets "Ver. ".
		int friendSiteHeadLocation = GssSiteServer.GetURLHead().IndexOf("://");
		string GetURLheadSubstring = GssSiteServer.GetURLHead().Substring( friendSiteHeadLocation );
		
		switch( GetURLheadSubstring ){
		case "://gst-dev.channel.or.jp/" :
			version = "dev. " + version;
			break;
		case "://gst-dev2.channel.or.jp/" :
			version = "dv2. " + version;
			break;
		case "://gst-dev3.channel.or.jp/" :
			version = "dv3. " + version;
			break;
		case "://gcw01.fine-net.com/" :
			version = "gw1. " + version;
			break;
		case "://gcw02.fine-net.com/" :
			version = "gw2. " + version;
			break;
		case "://gcw03.fine-net.com/" :
			version = "gw3. " + version;
			break;
		case "://gcw04.fine-net.com/" :
			version = "gw4. " + version;
			break;
		case "://gcw05.fine-net.com/" :
			version = "gw5. " + version;
			break;
		case "://gcw06.fine-net.com/" :
			version = "gw6. " + version;
			break;
		case "://gcw07.fine-net.com/" :
			version = "gw7. " + version;
			break;
		case "://gcw08.fine-net.com/" :
			version = "gw8. " + version;
			break;
		case "://gcw09.fine-net.com/" :
			version = "gw9. " + version;
			break;
		case "://gst-sb.channel.or.jp/" :
			version = "sb. " + version;
			break;
		case "://gst-judge.channel.or.jp/" :
			version = "ver. " + version;
			break;
		default :
			version = "Ver. " + version;
			break;
		}
		
        m_versionLabel.text = version;

        int userId = StorageData.MyUserId;

        // The user id label is shown only for a positive id. Otherwise it keeps its state from the
        // scene.
        if (userId > 0)
        {
            m_userIdLabel.gameObject.SetActive(true);
            m_userIdLabel.text = "User ID: " + userId;
        }


        // TitleFadeIn has no Update case and no tap case, so the scene waits for FadeInEnd.
        m_progress = Progress.TitleFadeIn;
    }

    /// <summary>
    /// A user id of 0 skips the server. The player goes to the start menu, or to the maintenance
    /// dialog when the resource check reported maintenance. A known user asks for tutorial progress
    /// first.
    /// </summary>
    void UserCheck()
    {
        if (StorageData.MyUserId == 0)
        {
            StorageData.m_haroNadeNadeGamePlay = false;
            StorageData.m_registeredUsers = false;

            if (GssSiteServer.MaintenanceFlagOnResourceCheck)
            {
                MaintenanceInfo();
            }
            else
            {
                // The new scene is pushed before the fade-out. FadeOutEnd in TitleTouched then
                // destroys this scene.
                SceneManager.Push(SceneNo.StartMenu);
                ScreenEffectScript.FadeOutBegin(m_fadeOutDuration, this.gameObject, "FadeOutEnd");
            }
        }
        else
        {
            GssSiteSystem.GameConnectProt.get_tutorial_process_Q request = new GssSiteSystem.GameConnectProt.get_tutorial_process_Q();
            GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_tutorial_process_R>(request, (GssSiteSystem.GameConnect.GssProtocolBase cR) =>
            {

                GssSiteSystem.GameConnectError err = cR._error;
                // Only a NONE error with result 1 goes on. Any other error or result starts no
                // further call here.
                switch (err)
                {
                    case GssSiteSystem.GameConnectError.NONE:
                        {
                            GssSiteSystem.GameConnectProt.get_tutorial_process_R response = (GssSiteSystem.GameConnectProt.get_tutorial_process_R)cR;
                            {
                                switch (response.result)
                                {
                                    case 1:
                                        {
                                            DispLog.D("Success! : " + response.result, true);
                                            StorageData.tutorialFlag = response.number;

                                            // Below step 20 the mini-game score is not fetched and
                                            // the user check runs at once. UserCheckResponse uses
                                            // the same threshold of 20.
                                            if (StorageData.tutorialFlag < 20)
                                            {
                                                GssSiteSystem.GameConnectProt.user_check_Q request2 = new GssSiteSystem.GameConnectProt.user_check_Q();
                                                GssSiteServer.Connect<GssSiteSystem.GameConnectProt.user_check_R>(request2, UserCheckResponse);
                                            }
                                            else
                                            {
                                                GetMiniGameScore();
                                            }

                                        }
                                        break;
                                }
                            }
                        }
                        break;
                }
            });

        }
    }

    /// <summary>
    /// Requests the score of mini-game 0. Its response then continues to the user check.
    /// </summary>
    void GetMiniGameScore()
    {
        GssSiteSystem.GameConnectProt.get_mini_game_score_Q request = new GssSiteSystem.GameConnectProt.get_mini_game_score_Q();
        request.mini_game_id = 0;
        GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_mini_game_score_R>(request, GetMiniGameScoreResponse);
    }

    void GetMiniGameScoreResponse(GssProtocolBase cR)
    {

        GssSiteSystem.GameConnectError err = cR._error;
        switch (err)
        {
        case GssSiteSystem.GameConnectError.NONE:
            {
                GssSiteSystem.GameConnectProt.get_mini_game_score_R response = (GssSiteSystem.GameConnectProt.get_mini_game_score_R)cR;

                // A high score of -1 clears the played flag. Any other score sets it.
                if (response.high_score == -1)
                {
                    StorageData.m_haroNadeNadeGamePlay = false;
                }
                else
                {
                    StorageData.m_haroNadeNadeGamePlay = true;
                }

                GssSiteSystem.GameConnectProt.user_check_Q request2 = new GssSiteSystem.GameConnectProt.user_check_Q();
                GssSiteServer.Connect<GssSiteSystem.GameConnectProt.user_check_R>(request2, UserCheckResponse);
            }
            break;
        }
    }

    /// <summary>
    /// Stores the server's GPU rendering flag, then routes the player by response.flag and
    /// tutorialFlag.
    /// </summary>
    void UserCheckResponse(GssProtocolBase cR) 
    {
        GssSiteSystem.GameConnectError err = cR._error;
        switch (err)
        {
        case GssSiteSystem.GameConnectError.NONE:
            {
                GssSiteSystem.GameConnectProt.user_check_R response = (GssSiteSystem.GameConnectProt.user_check_R)cR;
				
				Debug.Log("■■■■■■■　GPUレンダリングフラグ(レスポンス)=" + response.gpu_rendering_flag);
				
				// The integer from the server is cast straight to the enum, so a value without a
				// matching member is kept as a bare number.
				AppMainScript.gpuRenderingFlag = (AppMainScript.GPURenderType)response.gpu_rendering_flag;
                
				Debug.Log("■■■■■■■　GPUレンダリングフラグ(保存)=" + ((System.Enum)AppMainScript.gpuRenderingFlag).ToString());

                if (response.flag > 0)
                {
                    // In debug builds only, a player who cleared mission zero is jumped to the
                    // final tutorial step, and the step is saved and synced.
                    if (Debug.isDebugBuild && StorageData.tutorialFlag < StorageData.FINAL_TUTORIAL_STEP && StorageData.m_missionZeroClear)
                    {
                        StorageData.tutorialFlag = StorageData.FINAL_TUTORIAL_STEP;
                        StorageData.SaveApp();
                        StorageData.ConnectTutorialUpdate(null, null);
                    }

                    // A registered user (flag above 0) below step 20 and below the final step goes
                    // to mission zero. For example, tutorialFlag 5 is raised to 10, saved and
                    // synced. At 25 this block is skipped and flag 1 leads to data download.
                    if (StorageData.tutorialFlag < StorageData.FINAL_TUTORIAL_STEP && StorageData.tutorialFlag < 20)
                    {
                        int missionZeroStep = 10;
                        if (StorageData.tutorialFlag < missionZeroStep)
                        {
                            StorageData.tutorialFlag = missionZeroStep;
                            StorageData.SaveApp();
                            StorageData.ConnectTutorialUpdate(null, null);
                        }

                        // the player's own data (the hints read its level in mission zero) and the masters its result names the rewards from, before the mission
                        GssSiteServer.LoadUserInfo(() => GssSiteServer.LoadRewardMasters(StorageData.GoMissionZero));
                        // The return skips the flag switch below, so no scene is pushed here. The
                        // lambda chain ends in StorageData.GoMissionZero.
                        return;
                    }
                }

                // Flag 0 sends an unregistered user to the start menu, and flags 1 and 2 go to
                // data download. Any other value pushes no scene.
                switch (response.flag)
                {
                case 0:
                    {
                        StorageData.m_registeredUsers = false;
                        
                        SceneManager.Push(SceneNo.StartMenu);
                        ScreenEffectScript.FadeOutBegin(m_fadeOutDuration, this.gameObject, "FadeOutEnd");
                        break;
                    }

                case 1:
                case 2:
                    {
                        StorageData.m_registeredUsers = true;
                        StorageData.m_invitationIncomp = false;

                        GotoDataDownload();
                    }
                    break;
                }
            }
            break;
        }
    }

    /// <summary>
    /// When m_enableHintReset is set, GotoDataDownload2 runs only after the save of the reset hint
    /// flags completes.
    /// </summary>
    void GotoDataDownload()
    {
        if (m_enableHintReset)
        {
            StorageData.HintFlagReset();
            StorageData.saveData.m_appData.SaveOption(delegate
            {
                GotoDataDownload2();
            });
        }
        else
        {
            GotoDataDownload2();
        }
    }

    void GotoDataDownload2()
    {
        // Options are reloaded before the DataDownload scene is pushed and this scene fades out.
        StorageData.saveData.m_appData.LoadOption(delegate
        {
            SceneManager.Push(SceneNo.DataDownload);
            ScreenEffectScript.FadeOutBegin(m_fadeOutDuration, this.gameObject, "FadeOutEnd");
        });
    }

    /// <summary>
    /// The short loading icon stays on through the whole nested chain. It is turned off just before
    /// UserCheck, or at once for VersionUp and any other result.
    /// </summary>
    void AppVersionCheck()
    {
        GssSiteServer.ForceDispShortLoadingIcon(true);

        GssSiteServer.AppVersionCheck(delegate(GssSiteServer.AppVersionCheckResult result)
        {
            switch (result)
            {
                case GssSiteServer.AppVersionCheckResult.Examination:
                case GssSiteServer.AppVersionCheckResult.Disuse:
                    GssSiteServer.ResVersionCheck(() => 
                        {
                            AssetBundleManagerScript.LoadFileList(() =>
                            {
                                LanguageManager.LoadLocaleAtlas(() =>
                                    {
                                        GssSiteServer.ForceDispShortLoadingIcon(false);
                                        UserCheck();
                                    });
                            }, 10);
                        });
                    break;

                // No further step is started here for VersionUp or an unlisted result. The
                // colliders stay disabled and the state stays TitleTouched.
                case GssSiteServer.AppVersionCheckResult.VersionUp:
                default:
                    GssSiteServer.ForceDispShortLoadingIcon(false);
                    break;
            }
        }
        );
    }

    /// <summary>
    /// Static so any scene can show it. Outside the start menu a line about returning to the title
    /// is added. OK sets m_versionUpMode and reloads the Title scene, whose Start then opens the
    /// version-up page.
    /// </summary>
    public static void VersionUpInfo()
    {
        string message = LanguageManager.getText("APP_UPDATE_NOTIFY");

        if (SceneManager.currentSceneNo != SceneNo.StartMenu)
        {
            message += LanguageManager.getText("RETURN_TITLE_FOR_UPDATE");
        }

        CommonMessageDialogScript.Ref.OpenDialog(
            message,
            "OK",
            true,
            delegate
                {
                    m_versionUpMode = true;
                    ScreenSwitch.GotoScene(SceneNo.Title, string.Empty);
                });
    }

    /// <summary>
    /// Same pattern as VersionUpInfo. OK sets m_maintenanceMode, and the reloaded Title opens the
    /// maintenance page.
    /// </summary>
    public static void MaintenanceInfo()
    {
        string message = LanguageManager.getText("MAINTENANCE_NOTIFY");

        if (SceneManager.currentSceneNo != SceneNo.StartMenu)
        {
            message += LanguageManager.getText("RETURN_TITLE");
        }

        CommonMessageDialogScript.Ref.OpenDialog(
            message,
            "OK",
            true,
            delegate
                {
                    m_maintenanceMode = true;
                    ScreenSwitch.GotoScene(SceneNo.Title, string.Empty);
                });
    }

    public static void CloseInfo()
    {
        string bodyKey = "CLOSE_NOTIFY";

        // The English body is used only for a World binary with the English language setting. Any
        // other case uses CLOSE_NOTIFY.
        if (AppMainScript.BinaryTypeEnum == AppMainScript.BinaryType.World)
        {
            var lang = StorageData.saveData.m_appData.m_language;
            if (lang == Localization.LangType.ENGLISH)
            {
                bodyKey = "CLOSE_NOTIFY_ENGLISH";
            }
        }
        string message = LanguageManager.getText(bodyKey);

        if (SceneManager.currentSceneNo != SceneNo.StartMenu)
        {
            message += LanguageManager.getText("RETURN_TITLE");
        }

        CommonMessageDialogScript.Ref.OpenDialog(
            message,
            "OK",
            true,
            delegate
                {
                     // m_closeMode is not cleared in this class. Once set, every later Title entry
                     // takes the ClosePage path.
                     m_closeMode = true;
                     ScreenSwitch.GotoScene(SceneNo.Title, string.Empty);
                });
        
    }

    /// <summary>
    /// The callback sets m_closeMode2 only when the player presses OK. The loading overlay is
    /// disabled right after the dialog opens.
    /// </summary>
    public static void CloseInfoDialog()
    {
        DispServerCloseDialog(
            delegate
            {
                m_closeMode2 = true;
            }
        );
        LoadingManager.Ref.LoadingDisable();
    }


    /// <summary>
    /// Opens the URL only when it is not empty and no web view is shown yet.
    /// </summary>
    private static void WebviewDispOn(string url)
    {
        if (string.IsNullOrEmpty(url) == false)
        {
            DispLog.D("Webview URL= <" + url + ">", true);
      
            if (UIWebViewScript.IsDisp == false)
            {   
                UIWebViewScript.OpenWebView(url, true);
            }
        }
    }

    private static void WebviewDispOff()
    {
        if (UIWebViewScript.IsDisp == true)
        {
            UIWebViewScript.CloseWebView();
        }
    }

    /// <summary>
    /// Forwards to TitleMenu.CacheClearButton with null for both arguments.
    /// </summary>
    public void CacheClearButton()
    {
        TitleMenu.CacheClearButton(null, null);
    }

    public GameObject MenuObject;
    public GameObject parentObject;
    /// <summary>
    /// When the server close check is true, the close dialog is shown instead of the menu.
    /// </summary>
    public void TitleMenuButton()
    {
        if (GssSiteServer.ServerCloseCheck())
        {
            CloseInfoDialog();
            return;
        }

        GameObject _gameObject = null;

        {

            _gameObject = (GameObject)Instantiate(MenuObject);

        }
        // The new menu is parented under parentObject with unit scale and identity rotation, and
        // placed 1000 units along local x.
        _gameObject.transform.parent = parentObject.transform;
        _gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        _gameObject.transform.localRotation = new Quaternion();
        _gameObject.transform.localPosition = new Vector3(1000f, 0f, 0f);
    }

    private void CacheClearOK()
    {

    }


    /// <summary>
    /// The language's integer value must index m_allTitleLang. A name not found under self is
    /// skipped.
    /// </summary>
    private void FindLangTitleObjectSetVisible(GameObject self, Localization.LangType in_LangType = Localization.LangType.JAPANESE, bool isActive = true)
    {
        string findLangText = m_allTitleLang[(int)in_LangType];
        GameObject langTitle = AppMainScript.FindDeep(self, findLangText, true);
        if (langTitle != null)
            langTitle.SetActive(isActive);
    }

    /// <summary>
    /// Hides the objects for language values 0 to 3, then sets the requested one to isActive.
    /// </summary>
    private void setVisibleTitle(GameObject self, Localization.LangType in_LangType = Localization.LangType.JAPANESE, bool isActive = true)
    {
        for (int i = 0; i < 4; i++)
        {
            FindLangTitleObjectSetVisible(self, (Localization.LangType)i, false);
        }
        
        FindLangTitleObjectSetVisible(self, in_LangType, isActive);
    }

    public GameObject       m_facebookBanner;

    public void OnTapFacebookBanner()
    {
        // Opens a fixed external page in the system handler.
        Application.OpenURL( "https://www.facebook.com/SDGundam.Strikers.CHT/" );
    }

    /// <summary>
    /// A missing banner is skipped. In close mode the banner is hidden. Otherwise it is shown only
    /// for World binaries.
    /// </summary>
    void InitializeFacebookBanner( bool closeMode = false )
    {
        if ( m_facebookBanner == null)
        {
            return;
        }
        if (closeMode == true)
        {
            m_facebookBanner.SetActive(false);
            return;
        }

        switch ( AppMainScript.BinaryTypeEnum )
        {
            case AppMainScript.BinaryType.World:
                m_facebookBanner.SetActive(true);
            break;
            default:
                m_facebookBanner.SetActive(false);
                break;
        }

    }


}
