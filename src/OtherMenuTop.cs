/*
 * Builds and runs a slide-in menu list. Start first uses createDispList to strip entries from
 * m_listMenu for the current build type and review mode, then creates one row per remaining label
 * and plays the show tween. A row tap reaches OnSelectList, which dispatches on the row's label
 * text. Depending on the label it pushes another scene, opens an in-app web view or external
 * browser page, or spawns the language menu. Scene changes hand CurrentDestroy to the shared
 * screen transition and call ScreenHide, whose finishing tween destroys this menu. ScreenDisplay
 * and ScreenHide share m_firstCallBack so that each attaches its finish callback to a single
 * tween.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class OtherMenuTop : MonoBehaviour
{
    /// <summary>
    /// Row prefab; each copy must carry a TopMenuListItem component, which Start fetches and
    /// configures.
    /// </summary>
    public GameObject m_otherMenuTopListItem;
    public GameObject m_listgrid;
    /// <summary>
    /// Row count used by Start. createDispList overwrites it with the filtered label count, so when
    /// no removal runs it keeps its inspector value and must not exceed m_listMenu.Length.
    /// </summary>
    public int m_listNum = 5;
    /// <summary>
    /// Vertical spacing between rows; row i sits at y = 200 - i * m_listSizeY.
    /// </summary>
    public float m_listSizeY;
    /// <summary>
    /// Row labels in display order. OnSelectList matches these exact strings, so a label that
    /// matches no case does nothing when tapped.
    /// </summary>
    public string[] m_listMenu;

    /// <summary>
    /// Objects whose TweenPosition components play the show animation (tweenGroup 0) and the hide
    /// animation (tweenGroup 1).
    /// </summary>
    public GameObject[] m_twObject;
    public UISprite m_mask;

    private GameObject[] m_listObject;
    private TopMenuListItem[] m_menuListItem;

    /// <summary>
    /// Set true at the start of ScreenDisplay and ScreenHide, and cleared once the first matching
    /// tween has received the finish callback.
    /// </summary>
    private bool m_firstCallBack;
    public GameObject m_localizeMenu;

    private static OtherMenuTop m_instance = null;
    /// <summary>
    /// Found the first time it is read and then cached; returns null when no instance exists in the
    /// loaded scenes. Unity's null comparison treats a destroyed object as null, so a reference
    /// left over after HideFinish triggers a new search.
    /// </summary>
    public static OtherMenuTop Ref
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<OtherMenuTop>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Filtering has to finish before the row loop, because the loop reads m_listNum and m_listMenu
    /// as createDispList leaves them.
    /// </summary>
    void Start()
    {
        // 審査申請モードなら管理系のみ
        if (AppMainScript.isJudgeVersion)
        {
            string[] RemoveDispList = new string[]
            {
                "レイドボス履歴",
                "キャンペーン",
                "コミュニティ",
                "お問い合わせ",
                "オプション",
                "クレジット",
                "図鑑",
                "bradevoID登録"
            };

            // Review mode removes these labels. Removals are cumulative: the Japan case below can
            // still strip "Language" from the already shortened list.
            createDispList(RemoveDispList);
        }
        else
        {
            //Worldの場合は「コミュニティ」を非表示にする
            if( AppMainScript.BinaryTypeEnum == AppMainScript.BinaryType.World
              && AppMainScript.isJudgeVersion == false )
            {
                //除外リストに「コミュニティ」を加える
                string[] publicDispList = new string[]
                {
                    "コミュニティ",
                };

                // Outside review mode, World builds drop only the community entry.
                createDispList(publicDispList);
            }
        }

        // Runs in every mode, after the removals above.
        switch(AppMainScript.BinaryTypeEnum)
        {
            // Japan builds hide the language switch; World and all other build types keep it.
            case  AppMainScript.BinaryType.Japan:
                // Japanの場合は言語切り替えを非表示
                string[] removeListString = new string[]
                {
                    "Language",
                };

                createDispList(removeListString);

                break;
            case  AppMainScript.BinaryType.World:
                break;
            default:
            {
            }
            break;
        }

        // Both arrays are sized by m_listNum, which createDispList has set to the filtered count
        // whenever it removed anything.
        m_listObject = new GameObject[m_listNum];
        m_menuListItem = new TopMenuListItem[m_listObject.Length];
        for (int i = 0; i < m_listNum; ++i)
        {
            m_listObject[i] = Instantiate(m_otherMenuTopListItem) as GameObject;
            m_listObject[i].layer = this.gameObject.layer;
            m_listObject[i].transform.parent = m_listgrid.transform;
            m_listObject[i].transform.localScale = Vector3.one;
            m_listObject[i].transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
            // Example: with m_listSizeY = 80, rows 0, 1 and 2 sit at y = 200, 120 and 40.
            m_listObject[i].transform.localPosition = new Vector3(0f, i * -m_listSizeY + 200f, 0f);
            m_menuListItem[i] = m_listObject[i].GetComponent<TopMenuListItem>();
            m_menuListItem[i].LabelText = m_listMenu[i];
            // uniqID is the row's index into the filtered m_listMenu, which OnSelectList uses to
            // look the label back up.
            m_menuListItem[i].uniqID = i;
            m_menuListItem[i].itemSelectCB = OnSelectList;

            // Badges start hidden and not animating; DisplayFinish switches the animation on once
            // the show tween ends.
            m_menuListItem[i].BadgeAnimeSwich(false);
            m_menuListItem[i].BadgeEnable(false);

        }

        // 画面表示
        ScreenDisplay();
    }

    /// <summary>
    /// バッジ表示更新
    /// </summary>
    void Update()
    {
        // ＤＴネット対応
        StorageData.UpdateBadgeInMenu("フレンド", 4, m_listMenu, ref m_menuListItem);
    }

    /// <summary>
    /// リスト選択
    /// </summary>
    void OnSelectList(int uniqID)
    {
        // Dispatching on the label rather than the index keeps each action tied to its entry even
        // after createDispList has shifted the indices.
        switch (m_listMenu[uniqID])
        {
            case "図鑑":
            CBwv_UserCollection();

            break;
            case "オプション":
            // Scene entries share one pattern. When a different scene is current, the entry
            // records where to return, pushes the target and runs CurrentDestroy after the
            // transition hides the screen. When the target is already current, only the menu
            // closes.
            if (SceneManager.currentSceneNo != SceneNo.Option)
            {
                OptionSetting.BackSceneNo = SceneManager.currentSceneNo;
                SceneManager.Push(SceneNo.Option);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }

            break;
            case "アイテム一覧":
            if (SceneManager.currentSceneNo != SceneNo.ItemList)
            {
                // Unlike the other entries, the item list always returns to MyPage, not to the
                // scene the menu was opened from.
                OutGameItemList.m_backSceneNo = SceneNo.MyPage;
                SceneManager.Push(SceneNo.ItemList);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }
            break;
            case "ユーザー情報":
            if (SceneManager.currentSceneNo != SceneNo.UserInfo)
            {
                GotoUserInfo();
            }
            else
            {
                // 表示しているのが自分のデータだった場合は何もしない
                if (SceneManager.currentSceneNo == SceneNo.UserInfo
                    && UserInfo.CurrentSettingUserId != -1
                    && UserInfo.CurrentSettingUserId != StorageData.MyUserId)
                {
                    // Already on UserInfo but showing another user's profile (an id that is set
                    // and is not the player's), so UserInfo is pushed again. An id of -1 or the
                    // player's own id falls through to just closing the menu.
                    GotoUserInfo();
                }
                else
                {
                    ScreenHide();
                }
            }

            break;
            case "招待ID確認":
            CBwv_InviteData();
            break;
            case "ヘルプ":
            CBwv_Help();
            break;
            case "マイページ変更":
            if (SceneManager.currentSceneNo != SceneNo.MyPageChangeBg)
            {
                SceneManager.Push(SceneNo.MyPageChangeBg);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }
            break;
            case "フレンド":
            if (SceneManager.currentSceneNo != SceneNo.FriendList)
            {
                FriendList.m_friendListBackScene = SceneManager.currentSceneNo;
                SceneManager.Push(SceneNo.FriendList);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }

            break;
            case "引き継ぎ情報":
            if (SceneManager.currentSceneNo != SceneNo.TransferInfo)
            {
                SceneManager.Push(SceneNo.TransferInfo);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }
            break;

            case "プレゼントID確認":
            CBwv_PresentCode();
            break;

            case "レイドボス履歴":
            CBwv_BossTop();
            break;

            case "招待ID入力":
            CBwv_InviteInput();
            break;

            case "利用規約":
            CBwv_Regulation();
            break;

            case "お問い合わせ":
            CBwv_ContactUs();
            break;

            case "クレジット":
            CBwv_CreditTitle();
            break;

            case "実績":
            CBwv_Achievement();
            break;

            case "キャンペーン":
            CBwv_Campaign();
            break;

            case "コミュニティ":
            CBwv_Comunity();
            break;

            case "bradevoID登録":
            CBwv_Linkage();
            break;

            case "リスト":
            if (SceneManager.currentSceneNo != SceneNo.HaveList)
            {
                HaveList.m_backSceneNo = SceneManager.currentSceneNo;
                SceneManager.Push(SceneNo.HaveList);
                ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
                ScreenHide();
            }
            else
            {
                ScreenHide();
            }
            break;

            case "Language":
                {
                    GameObject localizeMenu = null;
                    LocalizeMenu localizeMenuComponent = null;
                    // The language menu is created as a sibling under this menu's parent, offset
                    // to x = 1000 and z = -100, and this menu is left in place. Its callback
                    // reactivates this menu's GameObject and ignores the int it receives.
                    localizeMenu = (GameObject)GameObject.Instantiate(m_localizeMenu);
                    localizeMenu.transform.parent =  this.transform.parent;
                    localizeMenu.transform.localPosition = new Vector3(1000, 0, -100);
                    localizeMenu.transform.localScale = new Vector3(1, 1, 1);
                    localizeMenu.transform.localRotation = new Quaternion();

                    localizeMenuComponent = localizeMenu.GetComponent<LocalizeMenu>();
                    localizeMenuComponent.callback = (int p) =>
                    {
                        gameObject.SetActive(true);
                    };
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Used both for the first entry into UserInfo and for the re-push that shows the player's own
    /// profile.
    /// </summary>
    void GotoUserInfo()
    {
        SceneManager.Push(SceneNo.UserInfo);
        ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
        ScreenHide();
    }

    /// <summary>
    /// 戻るボタン処理
    /// </summary>
    public void OnSelectBack()
    {
        // Back only plays the hide animation and pushes no scene, so HideFinish destroys the menu
        // and the current scene stays.
        ScreenHide();
    }

    /// <summary>
    /// 画面表示演出
    /// </summary>
    public void ScreenDisplay()
    {
        // Only the first group-0 tween gets DisplayFinish. The rest have their onFinished cleared,
        // so the badge animation starts once rather than once per tween.
        m_firstCallBack = true;
        foreach (GameObject gameObject in m_twObject)
        {
            TweenPosition[] twPos = gameObject.GetComponents<TweenPosition>();
            foreach (TweenPosition twdPos in twPos)
            {
                if (twdPos.tweenGroup == 0)
                {
                    // The duration comes from the shared screen transition, so the menu moves in
                    // step with it.
                    twdPos.duration = ScreenSwitchingDirecting.Ref.m_duration;
                    twdPos.enabled = true;
                    twdPos.ResetToBeginning();
                    if (m_firstCallBack)
                    {
                        EventDelegate.Set(twdPos.onFinished, new EventDelegate.Callback(DisplayFinish));
                        m_firstCallBack = false;
                    }
                    else
                    {
                        twdPos.onFinished.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 画面非表示演出
    /// </summary>
    public void ScreenHide()
    {
        // Mirrors ScreenDisplay, using group-1 tweens and HideFinish. If no group-1 tween exists,
        // HideFinish never runs and the menu is not destroyed.
        m_firstCallBack = true;
        foreach (GameObject gameObject in m_twObject)
        {
            TweenPosition[] twPos = gameObject.GetComponents<TweenPosition>();
            foreach (TweenPosition twdPos in twPos)
            {
                if (twdPos.tweenGroup == 1)
                {
                    twdPos.duration = ScreenSwitchingDirecting.Ref.m_duration;
                    twdPos.enabled = true;
                    twdPos.ResetToBeginning();
                    if (m_firstCallBack)
                    {
                        EventDelegate.Set(twdPos.onFinished, new EventDelegate.Callback(HideFinish));
                        m_firstCallBack = false;
                    }
                    else
                    {
                        twdPos.onFinished.Clear();
                    }
                }
            }
        }
        // The mask turns off at once rather than when the tween ends.
        m_mask.enabled = false;
    }

    /// <summary>
    /// Runs as the screen-transition callback after a scene push. Bulletins only has its screen
    /// number cleared. After that, team organization saving takes precedence over the gift box, and
    /// the current scene is destroyed here only when neither is present.
    /// </summary>
    void CurrentDestroy()
    {
        if (Bulletins.Ref != null)
        {
            Bulletins.Ref.ScreenNumberClear();
        }

        if (TeamOrganization.Ref != null)
        {
            TeamOrganization.Ref.SaveTeam();
        }
        else if (GiftBox.Ref != null)
        {
            GiftBox.Ref.LoadSaveData();
        }
        else
        {
            SceneManager.CurrentSceneDestroy();
        }
    }

    /// <summary>
    /// Finish callback of the hide tween chosen in ScreenHide.
    /// </summary>
    public void HideFinish()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Pages that need the player's identity are built by makeURI from the server path head plus
    /// the user id and auth key, then shown through WebviewDispOn.
    /// </summary>
    void CBwv_InviteData()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        
        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/invite/index.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        // Webview表示
        WebviewDispOn(connectUrl);

        urlConnect = null;
    }
    

    void CBwv_Help()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        
        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/help/index.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        // Webview表示
        WebviewDispOn(connectUrl);

        urlConnect = null;
    }


    void CBwv_PresentCode()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/present_code/index.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        // Webview表示
        WebviewDispOn(connectUrl);
        urlConnect = null;
    }

    void CBwv_UserCollection()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/user_collection/index.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        // Webview表示
        WebviewDispOn(connectUrl);

        urlConnect = null;
    }

    /// <summary>
    /// クレジット表記はレイアウトがずれるので暫定的にURLはここに
    /// </summary>
    void CBwv_CreditTitle()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        // オープンするURLを作る
        string connectUrl = GssSiteServer.WebviewUrlHead("/wv/credit/index.php/");
        
        // Webview表示
        WebviewDispOn(connectUrl);

        urlConnect = null;
    }

    /// <summary>
    /// レイドボス履歴
    /// </summary>
    void CBwv_BossTop()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();

        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
                       GssSiteServer.WebviewUrlHead("/wv/boss/index.php/"),
                        StorageData.MyUserId,
                        StorageData.MyUserAuthKey
        );


        // Webview表示
        WebviewDispOn(connectUrl);

        urlConnect = null;
    }

    /// <summary>
    /// 招待ID入力
    /// </summary>
    void CBwv_InviteInput()
    {
        // ゲームからのURLはコレを利用してください
        // URL生成クラス生成
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        
        // オープンするURLを作る
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/invite/input.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );
        
        // Webview表示
        WebviewDispOn(connectUrl);
        urlConnect = null;
    }


    /// <summary>
    /// 利用規約
    /// </summary>
    void CBwv_Regulation()
    {
        // The regulation page carries no user id; its query holds the os type, page=regulation,
        // first=2 and the binary type, appended in that order.
        string connectUrl = GssSiteServer.WebviewUrlHead(
            "/wv/regulation/?os_type="
            + AppMainScript.osType
            + "&page="
            );
        connectUrl += "regulation";
        connectUrl += "&first=2";
        connectUrl = connectUrl + "&app_type=" + AppMainScript.binaryType;

        // Webview表示
        WebviewDispOn(connectUrl);
    }

    /// <summary>
    /// お問い合わせ
    /// </summary>
    void CBwv_ContactUs()
    {
        string connectUrl = string.Empty;
        // Opens in the device's external browser through Application.OpenURL rather than the
        // in-app web view.
        connectUrl = "https://support.example/contact/faq_list/1665";

        if (connectUrl == null || connectUrl.Length == 0) { return;}
        Application.OpenURL(connectUrl);
    }

    /// <summary>
    /// 実績
    /// </summary>
    void CBwv_Achievement()
    {
        // ゲームからのURLはコレを利用してください
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        // The achievement, community and ID-linkage pages call OpenWebView directly with an extra
        // flag, so they bypass WebviewDispOn's empty-URL and already-showing checks.
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/achievement/index.php/"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        UIWebViewScript.OpenWebView(connectUrl, true);
    }

    /// <summary>
    /// キャンペーン
    /// </summary>
    void CBwv_Campaign()
    {
        // キャンペーンコード入力ページのURLは特殊なので
        // 汎用メソッドを使わずに、この処理内でURL操作を行い「外部ブラウザ」で開く
        string connectUrl = string.Empty;

        // Uses the unversioned head and rewrites the host to its prm counterpart. Only the first
        // matching host of the four is replaced, and an unmatched host is opened unchanged in the
        // external browser.
        connectUrl = GssSiteServer.WebviewUrlHeadNonVersion("/site/present_code/");
        if (connectUrl.IndexOf("portal.example") >= 0)
        {
            connectUrl = connectUrl.Replace("portal.example", "portal-prm.example");
        }
        else if (connectUrl.IndexOf("portal-zhtw.example") >= 0)
        {
            connectUrl = connectUrl.Replace("portal-zhtw.example", "portal-prm-zhtw.example");
        }
        else if (connectUrl.IndexOf("portal-zhhk.example") >= 0)
        {
            connectUrl = connectUrl.Replace("portal-zhhk.example", "portal-prm-zhhk.example");
        }
        else if (connectUrl.IndexOf("portal-en.example") >= 0)
        {
            connectUrl = connectUrl.Replace("portal-en.example", "portal-prm-en.example");
        }

        Application.OpenURL(connectUrl);
    }

    /// <summary>
    /// コミュニティ
    /// </summary>
    void CBwv_Comunity()
    {
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/bnid/index.php?m=community"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        UIWebViewScript.OpenWebView(connectUrl, false);
    }

    /// <summary>
    /// ID連携
    /// </summary>
    void CBwv_Linkage()
    {
        GssSiteSystem.GameConnectUrlmake urlConnect = new GssSiteSystem.GameConnectUrlmake();
        string connectUrl = urlConnect.makeURI(
            GssSiteServer.WebviewUrlHead("/wv/bnid/index.php?m=id_linkage"),
            StorageData.MyUserId,
            StorageData.MyUserAuthKey
            );

        UIWebViewScript.OpenWebView(connectUrl, false);
    }

    /// <summary>
    ///  Webview表示開始
    /// </summary>
    private void WebviewDispOn(string url)
    {
        // Null or empty URLs are ignored, and no second web view opens while one is already
        // showing.
        if (!string.IsNullOrEmpty(url))
        {
            DispLog.D("Webview URL open");
            if (UIWebViewScript.IsDisp == false)
            {
                UIWebViewScript.OpenWebView(url);
            }
        }
    }

    /// <summary>
    /// Webview表示終了
    /// </summary>
    private void WebviewDispOff()
    {
        // Webviewの表示状態を取得
        if (UIWebViewScript.IsDisp)
        {
            // 表示中につきwebview終了
            UIWebViewScript.CloseWebView();
        }
    }


    void DisplayFinish()
    {
        // Called once, from the first group-0 tween's finish, to start the badge animation on
        // every row.
        for (int i = 0; i < m_menuListItem.Length; ++i)
        {
            m_menuListItem[i].BadgeAnimeSwich(true);
        }
    }

    /// <summary>
    /// リストから削除するメニュー一覧を渡してリストを作成する
    /// </summary>
    bool createDispList(string[] in_RemoveListMenu)
    {
        // Returns false without touching m_listMenu or m_listNum when the removal list is null or
        // empty, and true after a rebuild.
        bool ret = true;

        if( in_RemoveListMenu == null){return !ret;}
        if( in_RemoveListMenu.Length == 0){return !ret;}

        // 除外数を取得しリストサイズを確定する
        int allocMenuSize = m_listMenu.Length;
        // The first pass counts the survivors so the new array can be sized exactly. Example:
        // labels A, B, C with removal list B give a size of 2.
        for(int baseIdx = 0; baseIdx < m_listMenu.Length; baseIdx++)
        {
            for(int removeIdx = 0; removeIdx < in_RemoveListMenu.Length; removeIdx++)
            {
                if( m_listMenu[baseIdx] == in_RemoveListMenu[removeIdx])
                {
                    allocMenuSize--;
                }
            }
        }

        // メニューのリストを再構築する
        string[] srcListMenu = m_listMenu;
        m_listMenu = new string[allocMenuSize];

        int setListIdx = 0;
        // The second pass copies the survivors in their original order, so the example yields A,
        // C.
        for(int srcIdx = 0;srcIdx < srcListMenu.Length; srcIdx++)
        {
            bool play = false;
            for(int removeIdx = 0; removeIdx < in_RemoveListMenu.Length; removeIdx++)
            {
                if( srcListMenu[srcIdx] == in_RemoveListMenu[removeIdx])
                {
                    play = true;
                    break;
                }
            }
            if( play == true)
            {
                continue;
            }

            m_listMenu[setListIdx++] = srcListMenu[srcIdx];
        }

        // Start relies on this to create exactly one row per filtered label.
        m_listNum = m_listMenu.Length;

        return ret;
    }
}
