/*
 * Shows one player's public profile. The static Setting, SettingFriendId and UnityCallSetting
 * record, before the scene loads, whether to look the player up by user id or by friend id, which
 * scene to return to, and an optional URL; OnDestroy resets these statics. Start builds the title
 * board and the UserInfoData view, then GetUserInfo sends get_user_public. Its response chains
 * into get_user_public_detail, and that response fills the view and arms the delayed display in
 * Update. The back button returns to the stored scene, opening a web view first when a URL is
 * held.
 */
using UnityEngine;
using System;

/// <summary>
/// ユーザー情報シーン.
/// </summary>
public class UserInfo : MonoBehaviour
{
    /// <summary>
    /// ユーザーIDを設定する.
    /// </summary>
    /// <param name="user_id">User identifier.</param>
    public static void Setting(int user_id, SceneNo before_scene)
    {
        // A user id lookup clears the friend id, because GetUserInfo takes the friend id path
        // whenever one is set.
        m_userId = user_id;
        m_friendId = null;
        m_beforeSceneNo = before_scene;
    }

    /// <summary>
    /// FromURL ユーザーIDを設定する.
    /// </summary>
    /// <param name="user_id">User identifier.</param>
    public static void Setting(int user_id, string url)
    {
        // Unlike the other overload, this one leaves m_beforeSceneNo unchanged. The non-empty
        // m_url later makes the back button open a web view.
        m_userId = user_id;
        m_friendId = null;

        m_url = url;
    }

    /// <summary>
    /// フレンドIDを設定する.
    /// </summary>
    /// <param name="friend_id">Friend identifier.</param>
    public static void SettingFriendId(string friend_id, SceneNo before_scene)
    {
        // -1 marks the user id as unused, so both requests go by friend id.
        m_userId = -1;
        m_friendId = friend_id;
        m_beforeSceneNo = before_scene;
        Debug.Log("SettingFriendId=" + m_friendId);
    }

    /// <summary>
    /// Unitycall 受渡値を保持
    /// </summary>
    /// <param name="tmpUser_id"></param>
    /// <param name="tmpUrl"></param>
    public static void UnityCallSetting(int tmpUser_id, string tmpUrl)
    {
        // The values go only into the m_tmp fields. They reach m_userId and m_url when the next
        // Start runs setUnityCallValue. The FromURL button type waits until SetUserInfoData uses
        // it on the user id path.
        m_tmpUserId = tmpUser_id;
        m_friendId = null;
        m_tmpUrl = tmpUrl;
        m_infoDataButtonType = UserInfoData.ButtonType.FromURL;

    }

    /// <summary>
    /// ページ遷移時に保持した値をセットする
    /// </summary>
    private static void setUnityCallValue()
    {
        // Copies only when a non-negative id and a non-empty URL are both held. For example, id 0
        // with a URL is copied, while id -1 is ignored. The temporaries are then cleared so a
        // later visit does not reuse them.
        if ( 0 <= m_tmpUserId && !String.IsNullOrEmpty(m_tmpUrl) )
        {
            m_userId = m_tmpUserId;
            m_url = m_tmpUrl;

            m_tmpUserId = -1;
            m_tmpUrl = String.Empty;
        }
    }

    /// <summary>
    /// 現在設定されているユーザーID.
    /// </summary>
    /// <value>The current setting user identifier.</value>
    public static int CurrentSettingUserId
    {
        get
        {
            return m_userId;
        }
    }

    [SerializeField]
    public GameObject m_titleBoardPrefab;

    [SerializeField]
    public GameObject m_userInfoDataPrefab;

    [SerializeField]
    public Transform m_topRoot;

    [SerializeField]
    public Transform m_centerRoot;

    [SerializeField]
    public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

    private TitleBoard m_titleBoardScript;
    private UserInfoData m_userInfoDataScript;

    private float m_currentWaitTime = 0;
    private bool m_screenAnimePlay = false;

    [SerializeField]
    public float m_waitTime = 0.1f;

    private GssSiteSystem.GameConnectProt.get_user_public_detail_R m_user_detail;
    private GssSiteSystem.GameConnectProt.s_user_public m_s_user_public;

    /// <summary>
    /// -1 means no user id. GetUserInfo replaces it with the own id when no friend id is set.
    /// </summary>
    private static int m_userId = -1;
    private static int m_tmpUserId = -1;
    private static string m_friendId;
    private static SceneNo m_beforeSceneNo = SceneNo.MyPage;

    private static string m_url = String.Empty;
    private static string m_tmpUrl = String.Empty;

    private static UserInfoData.ButtonType m_infoDataButtonType = UserInfoData.ButtonType.None;

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        // タイトルボードの生成.
        GameObject titleBoardObject = Instantiate(m_titleBoardPrefab) as GameObject;
        titleBoardObject.transform.parent = m_topRoot;
        titleBoardObject.transform.localPosition = this.m_titleBoardPos;
        titleBoardObject.transform.localScale = UnityEngine.Vector3.one;

        // インスタンスを取得
        m_titleBoardScript = titleBoardObject.GetComponent<TitleBoard>();

        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem);
        m_titleBoardScript.SetTitle("ユーザー情報", cb: this.OnBackButton);
        TitleBoard.Ref.ItemButtonSuspend(true);

        // ユーザー情報Dataの生成.
        GameObject userInfoDataObject = Instantiate(m_userInfoDataPrefab) as GameObject;
        userInfoDataObject.transform.parent = m_centerRoot;
        userInfoDataObject.transform.localPosition = this.m_titleBoardPos;
        userInfoDataObject.transform.localScale = UnityEngine.Vector3.one;

        m_userInfoDataScript = userInfoDataObject.GetComponent<UserInfoData>();
        // The labels are cleared to empty and zero so nothing from the prefab shows before server
        // data arrives.
        m_userInfoDataScript.UserName = String.Empty;
        m_userInfoDataScript.UserID = String.Empty;
        m_userInfoDataScript.CostNum = 0;
        m_userInfoDataScript.UnitNumCurrent = 0;
        m_userInfoDataScript.UnitNumMax = 0;
        m_userInfoDataScript.CharacterNumCurrent = 0;
        m_userInfoDataScript.CharacterNumMax = 0;
        m_userInfoDataScript.DestroyNum = 0;
        m_userInfoDataScript.FriendNumCurrent = 0;
        m_userInfoDataScript.FriendNumMax = 0;
        // Handed on so that SetInfoData can pass this board to the character icon setup.
        m_userInfoDataScript.TitleBoard = m_titleBoardScript;

        // Must run before GetUserInfo, so a user id and URL given through UnityCallSetting are the
        // ones requested.
        setUnityCallValue();


        this.GetUserInfo();
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // 表示に時間を有する場合のディレイ.
        if (m_screenAnimePlay)
        {
            // m_screenAnimePlay is raised only by SetUserInfoData. The screen is therefore
            // revealed after the data is set and m_waitTime more seconds have passed.
            if (m_currentWaitTime > m_waitTime)
            {
                ScreenSwitchingDirecting.Ref.ScreenDisplay();
                m_screenAnimePlay = false;
            }
            else
                m_currentWaitTime += Time.deltaTime;
        }
    }

    void OnDestroy()
    {
        // Resets the shared statics so the next visit defaults to the own user id and MyPage,
        // unless a Setting call comes first.
        m_userId = StorageData.MyUserId;
        m_friendId = null;
        m_beforeSceneNo = SceneNo.MyPage;
        m_url = String.Empty;
    }
    /// <summary>
    /// ユーザー情報をセットする.
    /// </summary>
    /// <param name="isPlayer">自分自身の情報か.</param>
    private void SetUserInfoData(bool isPlayer = true)
    {
        m_userInfoDataScript.SetInfoData(m_s_user_public, m_user_detail, StorageData.m_userData.player_data[0]);

        // A friend id lookup picks the button from friend_status. A status of 0 gives the FromURL
        // type and any other status gives none, and m_infoDataButtonType is left untouched.
        if (!String.IsNullOrEmpty(m_friendId))
        {
            if (m_user_detail.user_public_detail[0].friend_status == 0) // 未登録.
            {
                m_userInfoDataScript.SetButton(UserInfoData.ButtonType.FromURL, isPlayer);
            }
            else
            {
                m_userInfoDataScript.SetButton(UserInfoData.ButtonType.None, isPlayer);
            }
        }
        else
        {
            m_userInfoDataScript.SetButton( m_infoDataButtonType, isPlayer);

            // Reset after one use, so a FromURL type from UnityCallSetting applies to a single
            // display.
            m_infoDataButtonType = UserInfoData.ButtonType.None;
        }
        m_screenAnimePlay = true;
    }

    /// <summary>
    /// ユーザー情報を取得するリクエストを送る.
    /// </summary>
    private void GetUserInfo()
    {
        Debug.Log("m_friendId=" + m_friendId);
        Debug.Log("m_userId="+m_userId);
        // Chooses the lookup key. With no friend id the user id is used, falling back to the own
        // id when it is -1; with a friend id the user id is forced to -1.
        if (String.IsNullOrEmpty(m_friendId))
        {
            //ユーザー情報のつなぎ変え時に使う値が不正値になっている。
            if (m_userId == -1)
            {
                m_userId = StorageData.MyUserId;
            }
            m_friendId = null;
        }
        else
        {
            m_userId = -1;
        }
        if (m_beforeSceneNo == SceneNo.Invalid)
        {
            m_beforeSceneNo = SceneNo.MyPage;
        }

        // 情報を取得する
        GssSiteSystem.GameConnectProt.get_user_public_Q p = new GssSiteSystem.GameConnectProt.get_user_public_Q();
        // Exactly one list carries a real entry, with its count set to 1 and the other count to 0.
        // The unused array still holds one element, either an empty string or -1.
        if (m_userId != -1)
        {
            p.num = 1;
            p.user_id = new int[] { m_userId };
            
            p.friend_id_num = 0;
            p.friend_id = new string[] { string.Empty };
        }
        else
        {
            p.friend_id_num = 1;
            p.friend_id = new string[] { m_friendId };

            p.num = 0;
            p.user_id = new int[] { -1 };
        }

        Debug.Log("" + p.num + "," + p.user_id + "," + p.friend_id_num + "," + p.friend_id);

        GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_public_R>(p, this.GetUserInfoResponse);

    }

    //ユーザー情報リクエストのレスポンス.
    private void GetUserInfoResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        var error = cR._error;
        // On error the method returns with no dialog, so the screen is never displayed.
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }
        var Getuserinfo = (GssSiteSystem.GameConnectProt.get_user_public_R)cR;


        var num = Getuserinfo.num;

        //検索ユーザーが見つからないときの処理
        if(num == 0 )
        {
            // Closing the dialog runs OnBackButton, which leaves this screen.
            CommonMessageDialogScript.Ref.OpenDialog("ユーザーが見つかりませんでした", "OK", true, this.OnBackButton);
            return;
        }

        // Only the first returned user is kept. It is used for the own-user check in
        // GetUserInfoDetailResponse and by SetInfoData.
        m_s_user_public = Getuserinfo.user_public_array[0];

        //次の処理に引き継ぎ
        this.GetUserInfoDetail();
    }

    /// <summary>
    /// ユーザー詳細情報を取得するリクエストを送る.
    /// </summary>
    private void GetUserInfoDetail()
    {
        // 情報を取得する
        GssSiteSystem.GameConnectProt.get_user_public_detail_Q p = new GssSiteSystem.GameConnectProt.get_user_public_detail_Q();
        // Same key choice as GetUserInfo: a user id of -1 sends target_user_id 0 together with the
        // friend id.
        if (m_userId != -1)
        {
            p.target_user_id = m_userId;
            p.friend_id = String.Empty;
        }
        else
        {
            p.target_user_id = 0;
            p.friend_id = m_friendId;
        }

        GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_public_detail_R>(p, this.GetUserInfoDetailResponse);
    }

    //ユーザー情報リクエストのレスポンス.
    private void GetUserInfoDetailResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        var error = cR._error;
        if (error == GssSiteSystem.GameConnectError.NONE)
        {
            var userInfoDetail = (GssSiteSystem.GameConnectProt.get_user_public_detail_R)cR;
            m_user_detail = userInfoDetail;
        }
        // With no earlier value the screen stays unshown, as with an error on the first request.
        if (m_user_detail == null)
        {
            return;
        }


        // ユーザー情報をセットする
        bool player = true;
        // player stays true when no public record is held. Otherwise it is false only when the
        // returned id differs from the own id, and this lets SetButton show the FromURL button for
        // other users only.
        if (m_s_user_public != null)
        {
            if (StorageData.MyUserId != m_s_user_public.user_id){ 
                player = false;    
            }
        }

        this.SetUserInfoData(player);
    }

    /// <summary>
    /// 戻るボタンのデリゲート.
    /// </summary>
    public void OnBackButton()
    {
        // Both branches push m_beforeSceneNo and hide the screen. A non-empty m_url, from Setting
        // with a URL or from UnityCallSetting, first opens a web view for it.
        if( string.IsNullOrEmpty(m_url) )
        {
            SceneManager.Push(m_beforeSceneNo);
            ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
        }
        else
        {
            //FromUrlで遷移してきたとき
            OpenWebView();
            SceneManager.Push(m_beforeSceneNo);
            ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
        }


    }
    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }

    private void OpenWebView()
    {
        // URLスキームを生成する
        GssSiteSystem.GameConnectUrlmake Utility1 = new GssSiteSystem.GameConnectUrlmake();
        // makeURI combines the stored URL with the own user id and auth key.
        string scheme_url = Utility1.makeURI(m_url, StorageData.MyUserId, StorageData.MyUserAuthKey);
        WebviewDispOn(scheme_url);

        Utility1 = null;
    }

    // WebView表示要求. 
    private void WebviewDispOn(String url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            DispLog.D("Webview URL= <" + url + ">");
            // Skips the open while a web view is already showing.
            if (UIWebViewScript.IsDisp == false)
            {
                UIWebViewScript.OpenWebView(url, true);
            }
        }

    }

    // WebView終了要求.
    private void WebviewDispOff()
    {
        if (UIWebViewScript.IsDisp == true)
        {
            UIWebViewScript.CloseWebView();
        }
    }

}
