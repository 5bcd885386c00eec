/*
 * Runs the coin shop screen. Start builds the title board. World builds fetch the shop catalog
 * directly; other builds first request the user's birth date. AgeCheck then routes the user to the
 * age-verification scene, the consent window, or the catalog. The catalog response goes through
 * BillingManager product and shipping checks before CreateList builds one row per shop entry. A
 * row tap checks the coin cap, asks for confirmation, and hands the entry to BillingManager.Buy.
 * m_type selects which root ChangeWindow shows.
 */
using System;
using UnityEngine;

public class BuyHaroCoin : MonoBehaviour {

    public GameObject m_titleBoardPrefab;    //!< タイトルボードプレハブ
    public Transform m_topRoot;
    public GameObject m_listItem;   //!< リスト１行
    public GameObject m_listGrid;   //!< リストグリッドオブジェクト
    public GameObject m_haroCoinRoot;   //!< ハロコイン購入ルートオブジェクト
    public GameObject m_consentRoot;    //!< 同意書ルートオブジェクト
    public GameObject m_SettlementMethodButton;

    public UnityEngine.Vector3 m_titleBoardPos = new UnityEngine.Vector3(0, -162, 0);   //!< タイトルボード表示位置

    /// <summary>
    /// CreateList overwrites this with the number of shop entries.
    /// </summary>
    public int m_areaNum = 10;

    GameObject[] m_listItemObj;
    /// <summary>
    /// This stays empty if the birth-date request fails, which makes AgeCheck return -1.
    /// </summary>
    string m_birthDay = string.Empty;
    TitleBoard m_titleBoardScript;

    /// <summary>
    /// Filled by the catalog response; each row's uniqID indexes into it.
    /// </summary>
    private GssSiteSystem.GameConnectProt.s_shop_data[] m_shopData;

    public enum Type
    {
        HaroCoin,
        Consent,
    }

    Type m_type;

    void Start()
    {
        AppMainScript.BinaryType type = AppMainScript.BinaryTypeEnum;

        m_type = Type.HaroCoin;

        GameObject clone = Instantiate(m_titleBoardPrefab) as GameObject;
        // Setting transform.parent keeps the world transform, so local position and scale are set
        // afterwards.
        clone.transform.parent = m_topRoot;
        clone.transform.localPosition = m_titleBoardPos;
        clone.transform.localScale = UnityEngine.Vector3.one;

        m_titleBoardScript = clone.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
        m_titleBoardScript.SetTitle("ハロコイン購入", BackButton);

        if (type == AppMainScript.BinaryType.World)
        {
            m_SettlementMethodButton.SetActive(false);
            GetHaroCoinShopMaster();
        }
        else
        {
            GetBirthDay();
        }
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void CreateList()
    {
        m_type = Type.HaroCoin;

        // Rows from an earlier call are destroyed so a rebuild does not stack duplicates.
        if (m_listItemObj != null)
        {
            for (int i = 0; i < m_listItemObj.Length; ++i)
            {
                Destroy(m_listItemObj[i]);
            }
        }

        m_areaNum = m_shopData.Length;

        m_listItemObj = new GameObject[m_areaNum];
        for (int i = 0; i < m_areaNum; ++i)
        {
            m_listItemObj[i] = Instantiate(m_listItem) as GameObject;
            m_listItemObj[i].transform.parent = m_listGrid.transform;
            m_listItemObj[i].transform.localScale = UnityEngine.Vector3.one;
            // Rows are spaced 136 units apart going down: row 0 at y=180, row 1 at 44, row 2 at
            // -92.
            m_listItemObj[i].transform.localPosition = new UnityEngine.Vector3(0, (i * -136) + 180, 0);

            // アイテム情報の更新
            HaroCoinListItem listItem = m_listItemObj[i].GetComponent<HaroCoinListItem>();
            // The row reports this index back to OnHaroCoinListItemButton, which uses it to pick
            // the matching shop entry.
            listItem.uniqID = i;
            listItem.itemSelectCB = this.OnHaroCoinListItemButton;
            listItem.SetPrice(m_shopData[i].item_text, m_shopData[i].show_price, m_shopData[i].item_name);
            
        }

        ChangeWindow();
    }

    void OnHaroCoinListItemButton(int uniqID)
    {
        // The coins held plus the pack's coins must not exceed 999999999. For example, holding
        // 999999000 and buying 1000 gives 1000000000, so error dialog 3420 opens instead.
        if (999999999 >= StorageData.m_userData.player_data[0].haro_coin + m_shopData[uniqID].give_haro_coin)
        {
            CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
            setting.SetMessage("ハロコインを購入します\n\n[FFA000]※通信環境のいいところで\n通信を行ってください");
            string[] str ={ "OK", "CANCEL" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] colors ={
			                                                                                  CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			                                                                                  CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
			                                                                                  };
            // The order matches str and colors: OK (red) starts payment and CANCEL (blue) does
            // nothing.
            EventDelegate.Callback[] callBacks = { () =>
            {
                PaymentHaroCoin(m_shopData[uniqID]);
            },
            () =>
            {
                //キャンセルだから何もなし
            }
            };
            setting.SetButton(2, str, colors, callBacks);

            CommonMessageDialogScript.Ref.OpenDialog(setting);
        }
        else
        {
            CommonMessageDialogScript.Ref.OpenSystemErrorDialog(3420);
        }
    }

    void PurchaseHaroCoin()
    {

        Debug.Log("購入");
    }

    /// <summary>
    /// 生年月日取得
    /// </summary>
    void GetBirthDay()
    {
        GssSiteSystem.GameConnectProt.get_birth_date_Q request = new GssSiteSystem.GameConnectProt.get_birth_date_Q();

        GssSiteServer.ConnectWithTicket< GssSiteSystem.GameConnectProt.get_birth_date_R>(
            request, GetBirthDayResponse
        );
    }

    void GetBirthDayResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        // On error m_birthDay keeps its earlier value, so age parsing decides the route.
        if ( cR._error == GssSiteSystem.GameConnectError.NONE )
        {
            GssSiteSystem.GameConnectProt.get_birth_date_R response = cR as GssSiteSystem.GameConnectProt.get_birth_date_R;

            m_birthDay = response.code;
        }


        // 上で生年月日を取得した後年齢確認を行う。
        int age = AgeCheck(m_birthDay);

        // -1 means the date could not be parsed. The current back scene is stored for the
        // verification scene, which then replaces this one.
        if (age == -1)
        {
            AgeVerification.m_shopBackScene = StorageData.m_beforeSceneNo;
            SceneManager.Push(SceneNo.AgeVerification);
            SceneManager.CurrentSceneDestroy();
        }
        else
        {
            Debug.Log("年齢：" + age);
            // Users aged 20 or over go straight to the catalog; younger users see the consent
            // window first.
            if (age >= 20)
            {
                //年齢はいってたら大丈夫
                GetHaroCoinShopMaster();
            }
            else
            {
                //同意書
                m_type = Type.Consent;
                ChangeWindow();
            }
        }
    }

    int AgeCheck(string bd)
    {
        System.DateTime now;
        DateTime birth;
        int age = 0;

        try
        {
            now = System.DateTime.Today; // 今日の日付を取得
            // ParseExact throws on a null, empty or malformed string, and the catch turns that
            // into -1.
            birth = System.DateTime.ParseExact(bd, "yyyyMMdd", null);
            age = now.Year - birth.Year;     // 今年と誕生年の差をとる
                                             // 誕生日をまだ迎えていなかったら、-1する
            age -= (birth > now.AddYears(-age)) ? 1 : 0;

            return age;
        }
        catch
        {
            Debug.Log("年齢取得失敗！日付が不正の可能性があります");
            return -1;
        }
    }

    #region UI動作系
    public void BackButton()
    {
        // A stored back URL is opened once, with the user id and auth key added, and then cleared.
        if (!string.IsNullOrEmpty(ScreenSwitch.BackUrl))
        {
            GssSiteSystem.GameConnectUrlmake url = new GssSiteSystem.GameConnectUrlmake();
            string nowUrl = url.makeURI(ScreenSwitch.BackUrl, StorageData.MyUserId, StorageData.MyUserAuthKey);
            WebviewDispOn(nowUrl);

            url = null;
            ScreenSwitch.BackUrl = string.Empty;
        }

        // The screen always hides next; once hidden, the user goes to MyPage.
        ScreenSwitchingDirecting.Ref.ScreenHide(GotoBeforeScene);
    }

    void GotoBeforeScene()
    {

        SceneManager.Push(SceneNo.MyPage);
        SceneManager.CurrentSceneDestroy();
    }
    #endregion

    /// <summary>
    /// ウィンドウの切り替え
    /// </summary>
    void ChangeWindow()
    {
        // Both roots are turned off first, so only the one for m_type is left active.
        m_haroCoinRoot.SetActive(false);
        m_consentRoot.SetActive(false);

        switch (m_type)
        {
            case Type.HaroCoin:
                m_haroCoinRoot.SetActive(true);
                if (AppMainScript.BinaryTypeEnum == AppMainScript.BinaryType.World)
                {
                    // World builds also hide the SettlementMethod child, matching the button
                    // hidden in Start.
                    GameObject SettlementMethod = AppMainScript.FindDeep(m_haroCoinRoot, "SettlementMethod");
                    if (SettlementMethod != null)
                    {
                        SettlementMethod.SetActive(false);
                    }
                }
                m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
                m_titleBoardScript.SetTitle("ハロコイン購入", BackButton);
                break;
            case Type.Consent:
                m_consentRoot.SetActive(true);
                m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
                m_titleBoardScript.SetTitle("年齢確認", BackButton);
                break;
        }

        // Shows the screen again after the hide that came before this window change.
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    public void OnOkButton()
    {
        // Once the consent is accepted, the screen hides and then the catalog is fetched.
        ScreenSwitchingDirecting.Ref.ScreenHide(GetHaroCoinShopMaster);
    }

    public void OnCloseButton()
    {
        BackButton();
    }
    #region 決済手段押下

    public void OnSettlementMethod()
    {
        CBwv_Regulation();
    }

    void CBwv_Regulation()
    {
        string url = GssSiteServer.WebviewUrlHead("/wv/regulation/?os_type=" + AppMainScript.osType + "&page=settlement");
        url += "&first=2";

        url += "&app_type=" + AppMainScript.binaryType;

        WebviewDispOn(url);

    }
    void WebviewDispOn(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            // Only the part before '?' is logged, so the query values are not written to the log.
            DispLog.D("Webview URL= <" + url.Split('?')[0] + ">");

            // A new web view opens only when none is showing.
            if (!UIWebViewScript.IsDisp)
            {
                UIWebViewScript.OpenWebView(url, true);
            }
        }
    }
    void WebviewDispOff()
    {
        if (UIWebViewScript.IsDisp)
        {
            UIWebViewScript.CloseWebView();
        }
    }
    #endregion

    void PaymentHaroCoin(GssSiteSystem.GameConnectProt.s_shop_data shopdata)
    {
        // 課金ショップモードのセッティング
        ScreenSwitchingDirecting.Ref.ScreenHide(() =>
        {
            // The screen is redisplayed whichever of the two callbacks BillingManager calls.
            BillingManager.Ref.Buy(shopdata,
                () =>
                {
                    ScreenSwitchingDirecting.Ref.ScreenDisplay();
                },
                () =>
                {
                    ScreenSwitchingDirecting.Ref.ScreenDisplay();
                }
            );
        });
    }

    void GetHaroCoinShopMaster()
    {
        GssSiteSystem.GameConnectProt.get_all_shop_master_Q request = new GssSiteSystem.GameConnectProt.get_all_shop_master_Q();

        AppMainScript.BinaryType type = AppMainScript.BinaryTypeEnum;

        // Other binary types leave app_type at the request's initial value.
        switch (type)
        {
            //Japanだったらアプリタイプは１
            case AppMainScript.BinaryType.Japan:
                request.app_type = 1;
                break;
            //Worldだったらアプリタイプは２
            case AppMainScript.BinaryType.World:
                request.app_type = 2;
                break;
        }


        GssSiteServer.Connect< GssSiteSystem.GameConnectProt.get_all_shop_master_R>(
            request, GetHaroCoinShopMasterResponse
        );
    }

    void GetHaroCoinShopMasterResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        // On error the method returns without building the list or showing the screen.
        if ( cR._error != GssSiteSystem.GameConnectError.NONE )
        {
            return;
        }

        var response = cR as GssSiteSystem.GameConnectProt.get_all_shop_master_R;

        m_shopData = response.shop_master;

        // With no products a notice opens and its OK builds an empty list; the product checks
        // below still run.
        if (response.num <= 0)
        {
            string text = "商品がありません";

            if (AppMainScript.BinaryTypeEnum == AppMainScript.BinaryType.World)
            {
                Localization.LangType lang = StorageData.saveData.m_appData.m_language;
                switch (lang)
                {
                    case Localization.LangType.ENGLISH:
                        text = "商品がありません英語";
                        break;
                }
            }

            CommonMessageDialogScript.Ref.OpenDialog(text, "OK", false, () =>
            {
                CreateList();
            });
        }

        // The list is built only after both BillingManager checks succeed. If either check fails,
        // a dialog opens whose OK moves to MyPage and shows the screen again.
        BillingManager.Ref.CheckProducts(m_shopData, () =>
        {
            BillingManager.Ref.CheckProductShipping(() =>
            {
                CreateList();
            },
            () =>
            {
                CommonMessageDialogScript.Ref.OpenDialog("ハロコインを購入することができません\n\n「メニュー」→「お問い合わせ」へ\n\nエラー番号などの情報を添えて\nご連絡ください", "OK", false, () =>
                {
                        SceneManager.Push(SceneNo.MyPage);
                        ScreenSwitchingDirecting.Ref.ScreenDisplay();
                });
            });
        },
        ()=>
        {
            CommonMessageDialogScript.Ref.OpenDialog("ストア準備中のため、\n只今はご購入ができません", "OK", false, () =>
            {
                    SceneManager.Push(SceneNo.MyPage);
                    ScreenSwitchingDirecting.Ref.ScreenDisplay();
            });
        });
    }
}
