/*
 * Drives an embedded web view overlay through static entry points that act on one instance,
 * registered in Awake. Opening shows the overlay, disables other UI cameras and turns on a loading
 * indicator. It then initialises the WebViewObject with a script callback that queues messages,
 * sets margins from the camera viewport and UI scaling, and loads the URL hidden until the load
 * callbacks reveal it. Update takes one queued message per frame, and UnityCallCommand splits it
 * on commas and routes it to scene changes, sound, an external browser or data refreshes. Start
 * must run before any open, because the margin getters rely on the camera and scaler it caches.
 * Closing suspends buttons, hides everything, detaches the web view callbacks and runs the
 * one-shot m_cb.
 */
using JsonFx.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// WebView用クラス
/// </summary>
public class UIWebViewScript : MonoBehaviour
{
    /// <summary>
    /// Both values are in portrait UI units and are scaled by Screen.height / m_portraitHeight in
    /// the margin getters. With a header height of 0, MarginTop is only the camera's viewport
    /// offset.
    /// </summary>
    private const float m_HeaderHeight = 0.0f;
    private const float m_FooterHeight = 90.0f;

    //インスタンス
    static GameObject m_instance = null;

    //WebView管理用オブジェクト
    static WebViewObject m_webView = null;

    /// <summary>
    /// WebView終了時のコールバック
    /// </summary>
    public static Callback m_cb = null;

    /// <summary>
    /// シーン遷移用コールバック
    /// </summary>
    public static MoveSceneCB m_moveSceneCB = null;

    /// <summary>
    /// サスペンド判定
    /// </summary>
    bool m_isSuspend = false;

    /// <summary>
    /// The first child of this object and a camera found among this object's children. Display
    /// enables or disables the camera. Both stay null until Start runs.
    /// </summary>
    static GameObject m_childRoot = null;
    static Camera m_childRootCamera = null;

    /// <summary>
    /// 表示URL
    /// </summary>
    static string m_url = null;

    /// <summary>
    /// deploy判定
    /// </summary>
    static bool m_isDeploy = false;

    /// <summary>
    /// When true, IsSetHardWareAcceleration returns false, so webViewInit never calls
    /// SetHardwareAccelerationEnabled.
    /// </summary>
    public static bool m_DontSetGpuRendererFlag = false;

    /// <summary>
    /// WebViewのOn/Off管理
    /// </summary>
    static bool m_isDisp = false;

    /// <summary>
    /// 読み込み中表示用のWidget
    /// </summary>
    //NGUI
    static UIWidget[] m_loadPrefabs = null;

    /// <summary>
    /// Both are cached in Start and used by MarginWidth, MarginTop and MarginBottom, so those
    /// getters need Start to have run first.
    /// </summary>
    static Camera m_camera = null;
    static AutoUIScaling m_autoUIScale = null;

    //webviewからのコマンドリクエスト
    static Queue<string> m_requestCommand = null;

    /// <summary>
    /// WebViewを表示
    /// </summary>
    /// <param name="url"></param>
    public static void DispOn(string url)
    {
		// A null or empty URL is ignored, and no state changes.
		if (string.IsNullOrEmpty (url))
		{
			return;
		}

        Debug.Log("Webview URL= <" + url + ">");

        // While the overlay is already shown, a second call does nothing, so the current page is
        // not replaced.
        if (!m_isDisp)
        {
            OpenWebView(url,true);
        }
    }

   /// <summary>
    /// WebView表示OFF
   /// </summary>
    public static void WebviewDispOff()
    {
        // Closes only when the view is shown. The static CloseWebView itself runs without this
        // check.
        if (m_isDisp)
        {
            CloseWebView();
        }
    }

    /// <summary>
    /// サスペンド
    /// </summary>
    public bool suspend
    {
        set
        {
            m_isSuspend = value;

            // Only active children are collected here. Suspending disables every button and button
            // message below this object, and resuming enables them again.
            UIButton[] uIbuttons = transform.GetComponentsInChildren<UIButton>();
            foreach (UIButton btn in uIbuttons)
            {
                btn.isEnabled = !value;
            }
            UIButtonMessage[] btnmsgs = transform.GetComponentsInChildren<UIButtonMessage>();
            foreach (UIButtonMessage msg in btnmsgs)
            {
                msg.enabled = !value;
            }
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    public bool disp
    {
        set
        {
            // Passing !value includes inactive children only when hiding, so hidden widgets are
            // switched off too. Widgets on UILayer2 are skipped, so an open dialog keeps working.
            // When the view is shown, every other UICamera is then turned off.
            UIWidget[] widgets = transform.GetComponentsInChildren<UIWidget>(!value);
            foreach (UIWidget widget in widgets)
            {
              //ダイアログが表示中はダイアログだけアクティブにしておく処理
              if (widget.gameObject.layer == LayerMask.NameToLayer("UILayer2"))
              {
                continue;
              }
                widget.enabled = value;
              }

          AllButtonSuspend(!value);
        }
    }

    /// <summary>
    /// A flag of true enables and false disables every UICamera under SceneManager.Ref. The disp
    /// setter passes the opposite of its own value. Nothing happens when SceneManager.Ref is not
    /// set.
    /// </summary>
    public static void AllButtonSuspend(bool flag)
    {
      if (SceneManager.Ref)
      {
        UICamera[] list = SceneManager.Ref.GetComponentsInChildren<UICamera>();
        if (list != null)
        {
          foreach (UICamera cam in list)
          {
            //ダイアログだけ除外
            if (cam.eventReceiverMask == (1 << LayerMask.NameToLayer("UILayer2")))
            {
              continue;
            }
            cam.enabled = flag;
          }
        }
      }
    }

    /// <summary>
    /// サスペンド設定
    /// </summary>
    /// <param name="_enable"></param>
    public static void Suspend(bool _enable)
    {
        // Suspend does nothing before Awake has registered an instance.
        if (m_instance != null)
        {
            m_instance.GetComponent<UIWebViewScript>().suspend = _enable;
        }
    }

    /// <summary>
    /// 表示設定
    /// </summary>
    /// <param name="_enable"></param>
    public static void Display(bool _enable)
    {
        if (m_instance == null) return;

        // Applies the widget and camera state first, then records the flag that IsDisp, DispOn and
        // WebviewDispOff read.
        m_instance.GetComponent<UIWebViewScript>().disp = _enable;

        m_isDisp = _enable;

        // m_childRoot is null until Start caches it, so calls made before then skip the child
        // camera.
        if (m_childRoot != null)
        {
            if (_enable)
            {
                if (!m_childRootCamera.enabled)
                {
                    m_childRootCamera.enabled = true;
                }
            }
            else
            {
                if (m_childRootCamera.enabled)
                {
                    m_childRootCamera.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// 表示中か
    /// </summary>
    public static bool IsDisp
    {
        get { return m_isDisp; }
    }


    /// <summary>
    /// 起動時に実行
    /// </summary>
    void Awake()
    {
        // Only one instance may exist. A later copy logs an error and destroys itself, and its
        // OnDestroy then returns without touching the shared state.
        if (m_instance != null)
        {
            Debug.LogError("シングルトンの多重生成");
            Destroy(gameObject);
            return;
        }

        // The command queue is created here, so OpenWebView and UpdateUnityCallCommand depend on
        // Awake having run.
        m_instance = gameObject;

        //キューインスタンス作成
        m_requestCommand = new Queue<string>();
    }

    /// <summary>
    /// 開始時に実行
    /// </summary>
    void Start()
    {
        //auto notify
        UIButtonMessage[] btnmsgs = transform.GetComponentsInChildren<UIButtonMessage>();
        // Points every child UIButtonMessage at this object with the function name CloseWebView.
        foreach (UIButtonMessage msg in btnmsgs)
        {
            msg.target = gameObject;
            msg.functionName = "CloseWebView";
        }

        // The overlay starts suspended and hidden. m_isDisp is reset separately because the disp
        // setter does not touch it.
        suspend = true;
        disp = false;
        m_isDisp = false;

        // GetChild(0) requires this object to have at least one child.
        m_childRoot = transform.GetChild(0).gameObject;
        m_childRootCamera = gameObject.GetComponentInChildren<Camera>();

        {
          // The widgets under the NowLoading descendant form the loading indicator that
          // SetVisibleNowLoading toggles.
          Transform wiget = FindUtilityScript.GetComponentDeep<Transform>(m_instance.transform, "NowLoading");
          //NGUI
          m_loadPrefabs = wiget.GetComponentsInChildren<UIWidget>();
          m_camera = m_instance.GetComponentInChildren<Camera>();
          m_autoUIScale = m_instance.GetComponentInParent<AutoUIScaling>();

          // This call repeats the hiding now that m_childRoot is cached, so the child camera is
          // also turned off.
          Display(false);
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        //キュー
        UpdateUnityCallCommand();
    }

    void OnDestroy()
    {
        // Only the registered instance tears down the shared state. A duplicate destroyed in Awake
        // returns here.
        if (m_instance != gameObject)
        {
            return;
        }

        // CloseWebView runs m_cb. After any load, m_cb is OnDestroyCB, so this also releases the
        // web view.
        CloseWebView();

        m_instance = null;
    }

    /// <summary>
    /// WebViewの表示幅
    /// </summary>
    /// <returns></returns>
    public static int GetWebViewScreenWidth()
    {
        // The viewport's x offset is subtracted from both sides. For example, with Screen.width
        // 1080 and rect.x 0.05, the margin is 54 and the width is 1080 - 108 = 972.
        int width = (int)(UnityEngine.Screen.width - (MarginWidth * 2.0f));
        return width;
    }

    /// <summary>
    /// WebViewの表示高さ
    /// </summary>
    /// <returns></returns>
    public static int GetWebViewScreenHeight()
    {
        // For example, with Screen.height 1920, rect.y 0 and m_portraitHeight 960, the top margin
        // is 0 and the bottom margin is 0 + (1920 / 960) * 90 = 180, giving a height of 1740.
        int height = (int)(UnityEngine.Screen.height - (MarginTop + MarginBottom));
        return height;
    }
  
  private static float MarginWidth
  {
    get
    {
      // Converts the normalized viewport x offset into pixels.
      float marginWidth = m_camera.rect.x * Screen.width;
      return marginWidth;
    }
  }

    private static float MarginTop
    {
        get
        {
            // This value is the portrait UI height. The zero check skips the scaled header term,
            // leaving only the viewport offset, and avoids a division by zero.
            float caWidth = (float)m_autoUIScale.m_portraitHeight;
            float marginTop = m_camera.rect.y * Screen.height;
            if (caWidth != 0.0f)
            {
                marginTop += ((((float)Screen.height) / caWidth) * UIWebViewScript.m_HeaderHeight);
            }

            return marginTop;
        }
    }
    private static float MarginBottom
    {
        get
        {
            float caWidth = (float)m_autoUIScale.m_portraitHeight;
            // The bottom margin starts from the same rect.y offset as the top margin and then adds
            // the footer height scaled to screen pixels.
            float marginBottom = m_camera.rect.y * Screen.height;
            if (caWidth != 0.0f)
            {
                marginBottom += ((((float)Screen.height) / caWidth) * UIWebViewScript.m_FooterHeight);
            }

            return marginBottom;
        }
    }

    //webからのコマンド解析
    void UpdateUnityCallCommand()
    {
        // Only one command is handled per frame, and any others wait for later frames in arrival
        // order.
        if (m_requestCommand.Count <= 0)
        {
            return;
        }

        string request = m_requestCommand.Dequeue();

        UnityCallCommand(request);
    }

    /// <summary>
    /// Unityコール
    /// </summary>
    /// <param name="request"></param>
    public static void UnityCallCommand(string request)
    {
        //カンマ区切りでデータが受け渡されてくる
        string[] receiveData = request.Split(',');

        // Field 0 is the command name. For transScene, field 1 picks the target and later fields
        // carry its arguments. An unknown name is ignored.
        switch (receiveData[0])
        {
            case "closeWebView":    //×ボタン
                {
                    CloseWebView();
                }
                break;
            case "transScene":
                {
                    switch (receiveData[1])
                    {
                        case "title":
                              {
                                SceneManager.Ref.RebootApplication(false);
                              }
                            break;
                        //MyPageScene
                        case "myPage":
                            {
                                ScreenSwitch.GotoScene(SceneNo.MyPage);
                            }
                            break;
                        case "quest":
                            {
                                // The case is chosen by the number of fields. With 6 fields, field
                                // 3 is a 1-based mission type and field 5 an ID. With 8 fields,
                                // field 7 is a chronicle story ID. With 10 fields, field 9 is a
                                // mission ID. Any other count does nothing.
                                if (receiveData.Length == 6)
                                {
                                    // For example, "transScene,quest,a,2,b,15" has 6 fields, so
                                    // the mission type is (MissionType)(2 - 1) = 1 and the ID is
                                    // 15.
                                    QuestSelection.SetStart(QuestSelection.SelectType.AREA, (QuestSelection.MissionType)(int.Parse(receiveData[3]) - 1), int.Parse(receiveData[5]));
                                    ScreenSwitch.GotoScene(SceneNo.QuestSelection);
                                }
                                else if (receiveData.Length == 8)
                                {
                                    QuestSelection.SetStart(QuestSelection.SelectType.CHRONICLE_STORY, QuestSelection.MissionType.Chronicle, int.Parse(receiveData[7]));
                                    ScreenSwitch.GotoScene(SceneNo.QuestSelection);
                                }
                                else if (receiveData.Length == 10)
                                {
                                    SceneNo furtureSceneNo = SceneNo.QuestSelection;
                                    // The quest mode of the mission ID in field 9 decides the
                                    // target. Chronicle and Area go to MissionSelection, the
                                    // latter with the area from GetReleaseSrcID. Any other mode
                                    // stays on QuestSelection with the mission type from field 3.
                                    switch (StorageData.GetQuestMode(int.Parse(receiveData[9])))
                                    {
                                        case StorageData.QuestMode.Chronicle:
                                            {
                                                MissionSelection.SetStart(int.Parse(receiveData[9]), 0);
                                                furtureSceneNo = SceneNo.MissionSelection;
                                            }
                                            break;
                                        case StorageData.QuestMode.Area:
                                            {
                                                int areaId = StorageData.GetReleaseSrcID(int.Parse(receiveData[9]));
                                                MissionSelection.SetStart(int.Parse(receiveData[9]), areaId);
                                                furtureSceneNo = SceneNo.MissionSelection;
                                            }
                                            break;
                                        default:
                                            {
                                                QuestSelection.SetStart(QuestSelection.SelectType.MISSION, (QuestSelection.MissionType)(int.Parse(receiveData[3]) - 1), int.Parse(receiveData[9]));
                                            }
                                            break;
                                    }

                                    ScreenSwitch.GotoScene(furtureSceneNo);
                                }
                            }
                            break;
                        case "missionAttack":   //webView内で呼ばれます。
                            {
                                //出撃確認画面を開く
                                SceneNo furtureSceneNo = SceneNo.SortieConfirmation;
                                // Field 3 is the mission ID. Chronicle and Area modes open
                                // MissionSelection with a true third argument. Any other mode
                                // prepares SortieConfirmation, which is the default target.
                                switch (StorageData.GetQuestMode(int.Parse(receiveData[3])))
                                {
                                    case StorageData.QuestMode.Chronicle:
                                        MissionSelection.SetStart(int.Parse(receiveData[3]), 0, true);
                                        furtureSceneNo = SceneNo.MissionSelection;
                                        break;
                                    case StorageData.QuestMode.Area:
                                        int areaId = StorageData.GetReleaseSrcID(int.Parse(receiveData[3]));
                                        MissionSelection.SetStart(int.Parse(receiveData[3]), areaId, true);
                                        furtureSceneNo = SceneNo.MissionSelection;
                                        break;
                                    default:
                                        SortieConfirmation.SetStart(int.Parse(receiveData[3]));
                                        break;
                                }
                                ScreenSwitch.GotoScene(furtureSceneNo);
                            }
                            break;
                        case "exMissionAttack":
                            {
                                // The whole field array is handed to StorageData, and no scene
                                // change happens here.
                                StorageData.SetExMissionParameter(receiveData);
                            }
                            break;
                        case "haroCoinShop":
                            {
                                // Field 3 is passed through unchanged as the scene argument.
                                ScreenSwitch.GotoScene(SceneNo.BuyHaroCoin, receiveData[3]);
                            }
                            break;
                        case "presentBox":
                            {
                                ScreenSwitch.GotoScene(SceneNo.GiftBox);
                            }
                            break;
                        case "userPage":
                            {
                                // Field 3 is parsed as an int and field 5 is passed as a string
                                // before switching scenes.
                                UserInfo.UnityCallSetting(int.Parse(receiveData[3]), receiveData[5]);
                                ScreenSwitch.GotoScene(SceneNo.UserInfo);
                            }
                            break;
                        case "friend":
                            {
                                // This subcommand reads field 2, not field 3. An unknown
                                // subcommand does nothing.
                                switch (receiveData[2])
                                {
                                    case "list":
                                        {
                                            ScreenSwitch.GotoScene(SceneNo.FriendList);
                                        }
                                        break;
                                    case "notice":
                                        {
                                            FriendList.StartListType(FriendList.Type.Receive);
                                            ScreenSwitch.GotoScene(SceneNo.FriendList);
                                        }
                                        break;
                                    case "request":
                                        {
                                            FriendList.StartListType(FriendList.Type.Send);
                                            ScreenSwitch.GotoScene(SceneNo.FriendList);
                                        }
                                        break;
                                    default:
                                        {
                                        }
                                        break;
                                }
                            }
                            break;
                        case "buildUp":
                            {
                                // Field 2 is 1-based, and only 1 or 2 are accepted. For example,
                                // "2" gives listNum 1, which becomes SelectType 1. Any other value
                                // reaches the break below and leaves the scene unchanged.
                                int listNum = int.Parse(receiveData[2]) - 1;
                                if (listNum < 0 || listNum > 1)
                                {
                                    // This break leaves the transScene switch before any scene is
                                    // chosen.
                                    break;
                                }
                                //一覧を選択肢を指定
                                SelectListTypeB.CurSelectType = (SelectListTypeB.SelectType)listNum;
                                EnhanceBaseList.m_backSceneNo = SceneNo.MyPage;
                                ScreenSwitch.GotoScene(SceneNo.EnhanceBaseList);
                            }
                            break;
                        case "develop":
                            {
                                ScreenSwitch.GotoScene(SceneNo.DevelopSelect);
                            }
                            break;
                        case "teamMenu":
                            {
                                ScreenSwitch.GotoScene(SceneNo.TeamOrganization);
                            }
                            break;
                        case "customize":
                            {
                                // Records the current scene so that Customize can return to it.
                                CustomizeScene.m_backSceneNo = SceneManager.currentSceneNo;
                                ScreenSwitch.GotoScene(SceneNo.Customize);
                            }
                            break;
                        default:
                            break;
                    }
                }
                break;
            //ガシャ結果画面へ
            case "gashaResult":
                {
                    // The fields are parsed into StorageData first, and the scene changes only
                    // when the parsed item count is above zero.
                    StorageData.SetGashaResult(receiveData);

                    if (StorageData.m_gashaResult.m_gashaDataNum <= 0)
                    {
                        Debug.LogError("ガシャ獲得アイテム数が＜＝０");
                    }
                    else
                    {
                        SceneManager.nextSceneNo = SceneNo.GashaDirecting;

                      // After the screen is hidden, the fade-out is started with this object and
                      // the method name GashaLoad.
                      ScreenSwitchingDirecting.Ref.ScreenHide(() =>
                      {
                          ScreenEffectScript.FadeOutBegin(0.05f,
                                  m_instance.gameObject, "GashaLoad");
                      });
                    }

                }
                break;
            case "soundSE":
                {
                    // An empty sound name in field 2 is skipped.
                    if (!string.IsNullOrEmpty(receiveData[2]))
                    {
                        CriSoundManager.PlayCommonSe(receiveData[2]);
                    }
                }
                break;
            //外部ブラウザを起動
            case "openBrowser":
                {
                    // Field 2 is opened outside the app by Application.OpenURL, and the overlay
                    // stays as it is.
                    Application.OpenURL(receiveData[2]);
                }
                break;
            //ユーザー情報を更新
            case "dataReload":
                {
                    // Both refresh commands pass null to StorageData and leave the overlay as it
                    // is.
                    StorageData.RefreshUserData(null);
                }
                break;
            //ミッション情報を更新
            case "loadAllMissionState":
                {
                      StorageData.RefreshMissionData(null);
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// 表示中ならWebViewを閉じる
    /// </summary>
    void closeWebView()
    {
        // Unlike the static CloseWebView, this only closes when the view is shown. It is called
        // from GashaLoad.
        if (m_isDisp)
        {
            CloseWebView();
        }
    }

    /// <summary>
    /// ガシャ演出の読み込み
    /// </summary>
    void GashaLoad()
    {
        // The view is closed first, which runs m_cb, and then the gacha scene is pushed and the
        // current scene destroyed.
        closeWebView();
        GashaFadeOutEnd();
    }

    /// <summary>
    /// ガシャ演出シーンへ遷移
    /// </summary>
    void GashaFadeOutEnd()
    {
        SceneManager.Push(SceneNo.GashaDirecting);
        SceneManager.CurrentSceneDestroy();
    }

    /// <summary>
    /// WebViewを開く
    /// </summary>
    /// <param name="url"></param>
    /// <param name="isDeploy"></param>
    public static void OpenWebView(string url, bool isDeploy = true)
    {
        // On Windows player or editor the method returns before anything changes, so the overlay
        // is never shown there.
        switch (Application.platform)
        {
            //Windows環境はWebView非対応
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                Debug.LogWarning("- この環境ではWebViewは使用できません -");
                return;

            default:
                break;
        }

        // Opening is refused before Awake has run and while a common message dialog is open.
        if (m_instance == null)
        {
            return;
        }

        if (CommonMessageDialogScript.Ref.isOpened)
        {
            return;
        }

        // The deploy flag decides how BackKey navigates.
        m_isDeploy = isDeploy;

        //コマンドキューをクリア
        m_requestCommand.Clear();

        // Display shows the overlay and disables the other UI cameras before the loading indicator
        // and web view are set up.
        Display(true);

        SetVisibleNowLoading(true);

        // The order is fetch and init, then options, then hide, then load. webViewSettings and
        // webViewLoad return early when no WebViewObject component was found.
        webViewInit();
        webViewSettings();

        m_webView.SetVisibility(false);

        // The page loads hidden and becomes visible only through LoadStartCB or LoadFinishCB.
        webViewLoad(url);

        //フラグ
        Suspend(false);
    }

    /// <summary>
    /// Reloads the stored URL when one is set and registers LoadFinishCB for this load.
    /// </summary>
    private static void FinishedDispBG()
    {
        if (string.IsNullOrEmpty(m_url))
        {
            return;
        }

        m_webView.m_loadFinishCB = new WebViewObject.WebViewCB(LoadFinishCB);
        m_webView.LoadURL(m_url);
    }

    /// <summary>
    /// WebView読み込み開始
    /// </summary>
    public static void LoadStartCB()
    {
        // At load start the view is made visible and the loading indicator stays on above it.
        m_webView.SetVisibility(true);

        Debug.Log("   ----- Call LoadStartCB");
        SetVisibleNowLoading(true);
    }

    /// <summary>
    /// WebView読み込み完了
    /// </summary>
    public static void LoadFinishCB()
    {
        // When loading finishes, the view stays visible and the loading indicator is hidden.
        m_webView.SetVisibility(true);

        Debug.Log("   ----- Call LoadFinishCB");
        SetVisibleNowLoading(false);
    }

    /// <summary>
    /// WebView読み込みエラー
    /// </summary>
    public static void LoadErrorCB()
    {
        Debug.Log("   ----- Call LoadErrorCB");
        // A load error closes the overlay, which runs m_cb, and then opens the system error
        // dialog.
        CloseWebView();

        CommonMessageDialogScript.Ref.OpenSystemErrorDialog(6, string.Empty);
    }

    /// <summary>
    /// WebView破棄
    /// </summary>
    public static void OnDestroyCB()
    {
        Debug.Log("   ----- Call OnDestroy");
        // A second call does nothing. Clearing m_webView makes the next open fetch the component
        // again in webViewInit.
        if (m_webView == null) return;
        m_webView.OnDestroy();
        m_webView = null;
    }


    /// <summary>
    /// WebViewエンド
    /// </summary>
    public static void CloseWebView()
    {
        // Buttons are suspended first, so no input reaches the overlay while it closes.
        Suspend(true);

        Debug.Log("CloseWebView");

        // The callback is copied and cleared before any other step, so it runs at most once, and a
        // callback that sets a new m_cb is not overwritten afterwards.
        UIWebViewScript.Callback cb = m_cb;

        m_cb = null;

        SetVisibleNowLoading(false);

        Display(false);

        // Detaching every callback stops the web view from calling back into this class after it
        // closes, until webViewLoad attaches them again.
        if (m_webView != null)
        {
            m_webView.SetVisibility(false);
            m_webView.m_cb = null;
            m_webView.m_moveSceneCB = null;
            m_webView.m_loadStartCB = null;
            m_webView.m_loadFinishCB = null;
            m_webView.m_loadErrorCB = null;
        }

        if (cb != null)
        {
            // The callback runs last, after the overlay is hidden. After a load it defaults to
            // OnDestroyCB.
            cb();
        }
    }

    //------------------------------------------------------------------------
    /**
     * 	BackKeyコール
     */
    public static void BackKey()
    {
        // In deploy mode, back navigation goes to the page's backView script. Otherwise the web
        // view's own history goes back one step.
        if (m_webView == null) return;
        if (m_isDeploy)
        {
            m_webView.EvaluateJS("backView();");
        }
        else
        {
            m_webView.historyGoBack();
        }

    }

    public static void MoveScene(string message)
    {
        // Setting m_cb first makes the close destroy the web view. m_moveSceneCB must have been
        // set by the caller before this runs.
        m_cb = OnDestroyCB;
        CloseWebView();

        m_moveSceneCB(message);
    }

    public static void ResumeWebView()
    {
        if (m_webView == null) return;
        // Resume is called only when the view is currently visible.
        if (m_webView.Visibility)
        {
            m_webView.Resume();
        }
    }

    public static void ClearCache()
    {
        if (m_webView == null) return;
        m_webView.ClearCache();
    }

    public delegate void Callback();
    public delegate void MoveSceneCB(string message);

    /// <summary>
    /// 読み込み中表示の切り替え
    /// </summary>
    /// <param name="isVisible"></param>
    static void SetVisibleNowLoading(bool isVisible)
    {
        // Nothing happens before Start caches the widgets, and destroyed entries are skipped.
        if (m_loadPrefabs != null)
        {
            foreach (var loadPrefab in m_loadPrefabs)
            {
                if (loadPrefab != null)
                {
                    loadPrefab.enabled = isVisible;
                }
            }
        }
    }

    /// <summary>
    /// WebView初期化
    /// </summary>
    static void webViewInit()
    {
        //WebViewObjectの取得
        m_webView = m_instance.transform.GetComponent<WebViewObject>();
        // With no WebViewObject on this object, m_webView stays null and initialization stops
        // here.
        if (m_webView == null) return;

        // Script messages are only queued here. Update handles them on later frames, one per
        // frame, and empty messages are dropped.
        m_webView.Init(
            (msg) =>
            {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));

                if (string.IsNullOrEmpty(msg))
                {
                    return;
                }

                m_requestCommand.Enqueue(msg);
            },
            //DeviceInfo
            new string[] { 
				AppMainScript.appVersion,      // 		1.クライアントバージョン
				"",                 // 		2.接続先URL名
				string.Empty + AppMainScript.osType,   // 		3.OS種別
				"",                 // 		4.端末種別
				"",                 // 		5.端末識別
				GetWebViewScreenWidth().ToString(),         // 		6.画面解像度_横
				GetWebViewScreenHeight().ToString()         // 		7.画面解像度_縦
			});

        // OFF and ON apply a setting, false and true respectively, unless m_DontSetGpuRendererFlag
        // is set. UNKNOWN leaves the web view's setting untouched.
        bool isSettingHardWareAccelerationFlag = IsSetHardWareAcceleration(AppMainScript.gpuRenderingFlag);
        if (isSettingHardWareAccelerationFlag)
        {
            bool flagHardWareAcceleration = GetFlagHardWareAcceleration(AppMainScript.gpuRenderingFlag);
            m_webView.SetHardwareAccelerationEnabled(flagHardWareAcceleration);
        }
    }

    /// <summary>
    /// WebViewオプション設定
    /// </summary>
    static void webViewSettings()
    {
        if (m_webView == null) return;

        //オプション設定
        m_webView.setBounces(false);                    //バウンス無効
        // The scroll bar color uses the method's defaults, because no color is passed.
        m_webView.setScrollViewColor();            //スクロールバー色
        m_webView.SetDoubleTapGestureRecognizer();
    }



    /// <summary>
    /// WebView読み込み
    /// </summary>
    /// <param name="url"></param>
    static void webViewLoad(string url)
    {
        if (m_webView == null) return;

        Debug.Log("webViewLoad=<" + url + ">");

        float caHeight = (float)m_autoUIScale.m_portraitHeight;

        float marginWidth = MarginWidth;
        float marginTop = MarginTop;
        float marginBottom = MarginBottom;
        // The same horizontal margin is applied to the left and right sides. The values are
        // truncated to whole pixels.
        m_webView.SetMargins((int)marginWidth, (int)marginTop, (int)marginWidth, (int)marginBottom);

        // The URL is kept so that FinishedDispBG can load it again.
        m_url = url;
        // After any load, a close destroys the web view through OnDestroyCB unless m_cb is
        // replaced first.
        m_cb = OnDestroyCB;
        // The native close request is routed to CloseWebView and the scene-move request to
        // MoveScene.
        m_webView.m_cb = new WebViewObject.WebViewCB(CloseWebView);
        m_webView.m_moveSceneCB = new WebViewObject.MoveSceneCB(MoveScene);
        m_webView.m_loadStartCB = new WebViewObject.WebViewCB(LoadStartCB);
        m_webView.m_loadFinishCB = new WebViewObject.WebViewCB(LoadFinishCB);
        m_webView.m_loadErrorCB = new WebViewObject.WebViewCB(LoadErrorCB);

        m_webView.LoadURL(m_url);

        //非表示にして、
        m_webView.SetVisibility(false);

    }

    /// <summary>
    /// WebView内での、
    /// ハードウェアアクセラレーションをOnにするか？
    /// </summary>
    /// <returns></returns>
    private static bool GetFlagHardWareAcceleration(AppMainScript.GPURenderType in_GPU_RenderType)
    {
        // The result defaults to false, so UNKNOWN and any unlisted value give false.
        bool flagHardWareAcceleration = false;

        switch (in_GPU_RenderType)
        {
            case AppMainScript.GPURenderType.GPU_RENDER_OFF:
                flagHardWareAcceleration = false;
                break;
            case AppMainScript.GPURenderType.GPU_RENDER_ON:
                flagHardWareAcceleration = true;
                break;
            case AppMainScript.GPURenderType.GPU_RENDER_UNKNOWN:
                break;
        }

        return flagHardWareAcceleration;
    }

    /// <summary>
    /// WebView内での、
    /// ハードウェアアクセラレーションの設定を行うか？
    /// </summary>
    /// <returns></returns>
    private static bool IsSetHardWareAcceleration(AppMainScript.GPURenderType in_GPU_RenderType)
    {
        // Returns true only for OFF or ON while m_DontSetGpuRendererFlag is false.
        bool flagHardWareAcceleration = false;

        switch (in_GPU_RenderType)
        {
            case AppMainScript.GPURenderType.GPU_RENDER_OFF:
            case AppMainScript.GPURenderType.GPU_RENDER_ON:
                if (false == m_DontSetGpuRendererFlag)
                {
                    flagHardWareAcceleration = true;
                }
                break;
            case AppMainScript.GPURenderType.GPU_RENDER_UNKNOWN:
                break;
        }

        return flagHardWareAcceleration;
    }
}
