/*
 * Displays one user's profile on labels and buttons, and sends friend actions for that user. Most
 * properties write straight into label text, while the current and maximum counts are cached in
 * fields and rewritten together as zero-padded pairs. SetInfoData fills the view from the server
 * records and sets up the character icon, unit texture and title board button, and SetButton picks
 * the friend action button. Each action handler suspends all buttons and sends a request keyed by
 * the id read back from the UserID label. On error it re-enables the buttons; on success it moves
 * to another scene, after a dialog in the case of FriendSend.
 */
using UnityEngine;

/// <summary>
/// User info data.
/// </summary>
public class UserInfoData : MonoBehaviour
{
    /// <summary>
    /// ユーザー名.
    /// </summary>
    /// <value>The user name.</value>
    public string UserName
    {
        get
        {
            return m_userName.text;
        }

        set
        {
            m_userName.text = value;
        }
    }

    /// <summary>
    /// ユーザーID.
    /// </summary>
    /// <value>The user I.</value>
    public string UserID
    {
        get
        {
            return m_userId.text;
        }

        set
        {
            m_userId.text = value;
        }
    }

    /// <summary>
    /// コスト.
    /// </summary>
    public int CostNum
    {
        get
        {
            // Parses the label text back, so it returns whatever number the setter last wrote.
            return int.Parse(m_costNum.text);
        }

        set
        {
            m_costNum.text = value.ToString();
        }
    }

    /// <summary>
    /// 経験値.
    /// </summary>
    public int ExpNum
    {
        get
        {
            // The getter parses the label, so after a dash has been written int.Parse throws
            // FormatException.
            return int.Parse(m_expNum.text);
        }

        set
        {
            // Negative values, such as the -1 that SetInfoData passes when no player info is
            // given, show a dash instead of a number.
            if (value >= 0)
            {
                m_expNum.text = value.ToString();
            }
            else
            {
                m_expNum.text = "-";
            }
        }
    }

    /// <summary>
    /// ユニット数（現在）.
    /// </summary>
    public int UnitNumCurrent
    {
        get
        {
            return m_unitNumCurrent;
        }

        set
        {
            // Both numbers are cached so either setter can rebuild the whole text. For example,
            // current 5 with max 100 gives 005 / 100.
            m_unitNumCurrent = value;
            string str = ZeroFormat(m_unitNumCurrent) + " / " + ZeroFormat(m_unitNumMax);
            m_unitNum.text = str;
        }
    }
    /// <summary>
    /// ユニット数（最大）.
    /// </summary>
    public int UnitNumMax
    {
        get
        {
            return m_unitNumMax;
        }

        set
        {
            // Builds the same pair text as UnitNumCurrent, using the cached current value.
            m_unitNumMax = value;
            string str = ZeroFormat(m_unitNumCurrent) + " / " + ZeroFormat(m_unitNumMax);
            m_unitNum.text = str;
        }
    }

    /// <summary>
    /// キャラクター数（現在）.
    /// </summary>
    public int CharacterNumCurrent
    {
        get
        {
            return m_charaNumCurrent;
        }

        set
        {
            // Character pair built the same way. Until both setters have run, the side not yet set
            // shows its 999 default.
            m_charaNumCurrent = value;
            string str = ZeroFormat(m_charaNumCurrent) + " / " + ZeroFormat(m_charaNumMax);
            m_characterNum.text = str;
        }
    }
    /// <summary>
    /// キャラクター数（最大）.
    /// </summary>
    public int CharacterNumMax
    {
        get
        {
            return m_charaNumMax;
        }

        set
        {
            m_charaNumMax = value;
            string str = ZeroFormat(m_charaNumCurrent) + " / " + ZeroFormat(m_charaNumMax);
            m_characterNum.text = str;
        }
    }

    /// <summary>
    /// 撃破数.
    /// </summary>
    public int DestroyNum
    {
        get
        {
            return int.Parse(m_destroyNum.text);
        }

        set
        {
            m_destroyNum.text = value.ToString();
        }
    }

    /// <summary>
    /// フレンド数（現在）.
    /// </summary>
    public int FriendNumCurrent
    {
        get
        {
            return m_friendNumCurrent;
        }

        set
        {
            // Friend pair built the same way. Padding sets only a minimum width, so 1200 against
            // 50 shows as 1200 / 050.
            m_friendNumCurrent = value;
            string str = ZeroFormat(m_friendNumCurrent) + " / " + ZeroFormat(m_friendNumMax);
            m_friendNum.text = str;
        }
    }
    /// <summary>
    /// フレンド数（最大）.
    /// </summary>
    public int FriendNumMax
    {
        get
        {
            return m_friendNumMax;
        }

        set
        {
            m_friendNumMax = value;
            string str = ZeroFormat(m_friendNumCurrent) + " / " + ZeroFormat(m_friendNumMax);
            m_friendNum.text = str;
        }
    }

    /// <summary>
    /// 誕生日.
    /// </summary>
    public string BirthDayNum
    {
        get
        {
            return m_birthdayNum.text;
        }

        set
        {
            string user_birth = value;
            // Null, empty or "0" shows the LanguageManager text for 未登録, with no parsing
            // attempted.
            if (string.IsNullOrEmpty(user_birth) || user_birth == "0")
            {
                m_birthdayNum.text = LanguageManager.getText("未登録");
                return;
            }
            try
            {
                // Only an exact eight-digit yyyyMMdd value parses. For example, 19990305 shows
                // 1999 / 03 / 05, and anything else falls into the catch and shows the same 未登録
                // text.
                System.DateTime birth = System.DateTime.ParseExact(value, "yyyyMMdd", null);
                m_birthdayNum.text = birth.Year.ToString() + " / " + string.Format("{0:D2}", birth.Month) + " / " + string.Format("{0:D2}", birth.Day);
            }
            catch
            {
                m_birthdayNum.text = LanguageManager.getText("未登録");
            }
        }
    }

    /// <summary>
    /// ホーム背景
    /// </summary>
    public UITexture HomeBgTexture{
        get
        {
            return m_homeBg;
        }

        set
        {
            m_homeBg = value;
        }
    }

    /// <summary>
    /// 3桁ゼロ埋めの文字列にする.
    /// </summary>
    private string ZeroFormat(int num)
    {
        // For example, 7 becomes 007, and a negative number keeps its sign, so -5 becomes -005.
        return string.Format("{0:D3}", num);
    }

    /// <summary>
    /// タイトルボード.
    /// </summary>
    public TitleBoard TitleBoard
    {
        set
        {
            m_titleBoard = value;
        }
    }

    /// <summary>
    /// ボタン種別.
    /// </summary>
    public enum ButtonType
    {
		/// <summary>
		/// Friend is 1 and the members after it count up from there, so Receive is 2 and FromURL is
		/// 5.
		/// </summary>
		None = 0,
		Friend = 1,
		Receive,
		Send,
		Search,
        FromURL,
    }

    /// <summary>
    /// ターゲット名.
    /// </summary>
    public UILabel m_userName;

    /// <summary>
    /// ユーザーID.
    /// </summary>
    public UILabel m_userId;

    /// <summary>
    /// コスト.
    /// </summary>
    public UILabel m_costNum;

    /// <summary>
    /// 経験値.
    /// </summary>
    public UILabel m_expNum;

    /// <summary>
    /// ユニット数.
    /// </summary>
    public UILabel m_unitNum;

    /// <summary>
    /// キャラクター数.
    /// </summary>
    public UILabel m_characterNum;

    /// <summary>
    /// 撃破数.
    /// </summary>
    public UILabel m_destroyNum;

    /// <summary>
    /// フレンド数.
    /// </summary>
    public UILabel m_friendNum;

    /// <summary>
    /// 誕生日.
    /// </summary>
    public UILabel m_birthdayNum;

    /// <summary>
    /// 誕生日文字列オブジェクト.
    /// </summary>
    public GameObject m_birthdayObject;
    
    /// <summary>
    /// ホーム背景.
    /// </summary>
    public UITexture m_homeBg;

    /// <summary>
    /// MSテクスチャスクリプト.
    /// </summary>
    public AssetBundleTexture m_unitTexture;

    /// <summary>
    /// フレンド一覧ボタン.
    /// </summary>
    public GameObject m_friendListBt;

    /// <summary>
    /// 申請受けるボタン.
    /// </summary>
    public GameObject m_friendReceiveBt;

    /// <summary>
    /// 申請送るボタン.
    /// </summary>
    public GameObject m_friendSendBt;

    /// <summary>
    /// 検索ボタン.
    /// </summary>
    public GameObject m_friendSearchBt;

    /// <summary>
    /// URLから参加ボタン.
    /// </summary>
    public GameObject m_friendFromURLBt;

    /// <summary>
    /// キャラクタアイコンのアンカー.
    /// </summary>
    public Transform m_characterIconAttach;

    /// <summary>
    /// キャラアイコンプレハブ.
    /// </summary>
    public GameObject m_characterIconPrefab;

    private CharacterIconScript m_characterIconScript;

    /// <summary>
    /// Set by UserInfo through the TitleBoard property and passed on to the character icon setup.
    /// </summary>
    private TitleBoard m_titleBoard;

    /// <summary>
    /// These stay 999 until a setter runs. UserInfo sets every count to 0 right after instantiating
    /// the view.
    /// </summary>
    private int m_unitNumCurrent = 999;
    private int m_unitNumMax = 999;

    private int m_charaNumCurrent = 999;
    private int m_charaNumMax = 999;

    private int m_friendNumCurrent = 999;
    private int m_friendNumMax = 999;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        // Created in Awake, so it exists before UserInfo calls SetInfoData. SetInfoData skips the
        // icon setup if Create returned null.
        m_characterIconScript = CharacterIconScript.Create(m_characterIconAttach, m_characterIconPrefab);
    }
    
    /// <summary>
    /// ユーザー情報をセットする.
    /// </summary>
    /// <param name="userData">Data.</param>
    /// <param name="user_detail">Detail.</param>
    public void SetInfoData(
        GssSiteSystem.GameConnectProt.s_user_public userData, 
        GssSiteSystem.GameConnectProt.get_user_public_detail_R user_detail,
        GssSiteSystem.GameConnectProt.s_player_info_data infoData = null)
    {
        // Only the first detail record is read, so the response must hold at least one.
        GssSiteSystem.GameConnectProt.s_user_public_detail userDetail = user_detail.user_public_detail[0];

        this.UserName = userData.nickname;
        this.UserID = userData.user_id.ToString();
        this.CostNum = userData.user_level;
        // -1 when no player info is passed, which ExpNum shows as a dash. UserInfo always passes
        // the first entry of the own player_data here, whichever user is shown.
        this.ExpNum = (infoData == null) ? -1 : infoData.user_level_current_exp;

        this.UnitNumCurrent = userDetail.ms_num;
        // Current is set before max, and each setter rewrites the label, so the final text holds
        // both new values.
        UnitNumMax = userDetail.ms_max_num;

        this.CharacterNumCurrent = userDetail.pilot_num;
        CharacterNumMax = userDetail.pilot_max_num;

        this.DestroyNum = userDetail.kills;

        this.FriendNumCurrent = userData.friend_num;
        FriendNumMax = userData.friend_max_num;

        // The birthday appears only in the Japan build and only on the user's own profile, taken
        // from locally stored data. Otherwise the whole birthday row is hidden.
        switch (AppMainScript.BinaryTypeEnum)
        {
            case AppMainScript.BinaryType.Japan:
                {
                    if (userData.user_id == StorageData.MyUserId)
                    {
                        BirthDayNum = StorageData.m_userBirthDate;
                    }
                    else
                    {
                        m_birthdayObject.SetActive(false);
                    }
                    break;
                }
            default:
                {
                    m_birthdayObject.SetActive(false);
                    break;
                }
        }
      

        // キャラアイコンのセットアップをする
        if (m_characterIconScript != null)
        {
            GssSiteSystem.GameConnectProt.s_pilot_save_data saveData = null;
            // Other users get pilot data built from their public record. The own user gets the
            // first pilot of the first team, so at least one team with one pilot id must exist.
            if (userData.user_id != StorageData.MyUserId)
            {
                saveData = StorageData.CreateFriendPilotSaveData(userData);
            }
            else
            {
                string myPilotId = StorageData.m_userData.team_data[0].user_pilot_ids[0];
                saveData = StorageData.GetSaveDataPilot(myPilotId);
            }

            m_characterIconScript.Setup(m_titleBoard, gameObject, saveData);
        }

        //ユニットのテクスチャを設定
        m_unitTexture.StartLoadMsmPicture(userData.ace_ms_mst_id);

        // The title board button becomes CommentSend for other users and CommentCheck for oneself.
        // Both receive the board URL from the detail response.
        if (userData.user_id != StorageData.MyUserId)
        {
            global::TitleBoard.Ref.SetButtonType(global::TitleBoard.ButtonType.CommentSend, user_detail.board_connect_url);
        }
        else
        {
            global::TitleBoard.Ref.SetButtonType(global::TitleBoard.ButtonType.CommentCheck, user_detail.board_connect_url);
        }


    }

    /// <summary>
    /// ボタン表示設定.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetButton(ButtonType type, bool isPlayer = true)
    {
        // Hides the list, receive, send and search buttons before the chosen one is switched on. A
        // repeated call therefore leaves at most one of these four visible.
        m_friendListBt.SetActive(false);
        m_friendReceiveBt.SetActive(false);
        m_friendSendBt.SetActive(false);
        m_friendSearchBt.SetActive(false);

        switch (type)
        {
            case ButtonType.None:
                break;

            case ButtonType.Friend:
                m_friendListBt.SetActive(true);
                break;

            case ButtonType.Receive:
                m_friendReceiveBt.SetActive(true);
                break;

            case ButtonType.Send:
                m_friendSendBt.SetActive(true);
                break;

            case ButtonType.Search:
                m_friendSearchBt.SetActive(true);
                break;

            case ButtonType.FromURL:
                // FromURL shows its button only on another user's profile. On one's own profile it
                // shows nothing.
                if (!isPlayer)
                {
                    m_friendFromURLBt.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// 申請解除(解消)ボタンのデリゲート.
    /// </summary>
    public void Cancellation()
    {
		// Buttons stay suspended until the response arrives. An error re-enables them, and success
		// leaves for the friend list.
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		FriendBreak();
    }
	private void FriendBreak()
	{
		GssSiteSystem.GameConnectProt.friend_break_Q param = new GssSiteSystem.GameConnectProt.friend_break_Q();
		// The friend id is parsed back from the UserID label, which SetInfoData filled with the
		// numeric user id.
		param.friend_id = int.Parse(UserID);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_break_R>(param, this.FriendBreakResponse);
	}
	
	private void FriendBreakResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		var error = cR._error;
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			return;
		}

		// The break path goes to FriendList without a badge update or the reset-skip flag.
		SceneManager.Push(SceneNo.FriendList);
		ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
	}

    /// <summary>
    /// 拒否ボタンのデリゲート.
    /// </summary>
    public void Rejection()
    {
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        FriendReject();
    }
	private void FriendReject()
	{
		GssSiteSystem.GameConnectProt.friend_reject_Q param = new GssSiteSystem.GameConnectProt.friend_reject_Q();
		param.friend_id = int.Parse(UserID);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_reject_R>(param, this.FriendRejectResponse);
	}
	
	private void FriendRejectResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		var error = cR._error;
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			return;
		}
		
        // UpdateBadge runs first, and the scene change happens only in its callback.
        StorageData.UpdateBadge(() =>
        {
			// The reset-skip flag is set before FriendList is pushed, as in the accept and cancel
			// paths.
			FriendList.setStartTypeResetSkip(true);
            SceneManager.Push(SceneNo.FriendList);
            ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
        });
	}

    /// <summary>
    /// 許可ボタンのデリゲート.
    /// </summary>
    public void Permission()
    {
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        FriendPermission();
    }
	private void FriendPermission()
	{
		GssSiteSystem.GameConnectProt.friend_accept_Q param = new GssSiteSystem.GameConnectProt.friend_accept_Q();
		param.friend_id = int.Parse(UserID);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_accept_R>(param, this.FriendPermissionResponse);
	}
	
	private void FriendPermissionResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		var error = cR._error;
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			return;
		}
		
        // Same order as the reject response: badge update first, then the flag, push and hide.
        StorageData.UpdateBadge(() =>
        {
			FriendList.setStartTypeResetSkip(true);
            SceneManager.Push(SceneNo.FriendList);
            ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
        });
	}

    /// <summary>
    /// 申請を取消ボタンのデリゲート.
    /// </summary>
    public void Withdrawn()
    {
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        FriendOfferCancel();
    }
	private void FriendOfferCancel()
	{
		GssSiteSystem.GameConnectProt.friend_offer_cancel_Q param = new GssSiteSystem.GameConnectProt.friend_offer_cancel_Q();
		param.friend_id = int.Parse(UserID);
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_offer_cancel_R>(param, this.FriendOfferCancelResponse);
	}
	
	private void FriendOfferCancelResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		var error = cR._error;
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			return;
		}
		
		// No badge update here; the scene changes right away.
		FriendList.setStartTypeResetSkip(true);
		SceneManager.Push(SceneNo.FriendList);
		ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
	}

    /// <summary>
    /// フレンド申請を送るボタンのデリゲート.
    /// </summary>
    public void FriendSend()
    {
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        this.FriendOffer();
    }
	private void FriendOffer()
	{
		GssSiteSystem.GameConnectProt.friend_offer_Q param = new GssSiteSystem.GameConnectProt.friend_offer_Q();
		param.friend_id = int.Parse(UserID);
        // invite_flag 0 marks an ordinary request, while FriendSendFromURLScheme sends 1.
        param.invite_flag = 0;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_offer_R>(param, this.FriendOfferResponse);
	}
	
	private void FriendOfferResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
	{
		var error = cR._error;
		if(error != GssSiteSystem.GameConnectError.NONE)
		{
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			return;
		}
		
		this.FriendOfferSUCCESS();
	}
	
	private void FriendOfferSUCCESS()
	{
		CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
		setting.SetMessage("フレンド申請をしました");
		// One red OK button. Pressing it sets the reset-skip flag and moves to FriendSearch, not
		// FriendList.
		setting.SetButton(1, new string[]{"OK"}, new CommonMessageDialogScript.DialogSetting.ButtonColor[]{CommonMessageDialogScript.DialogSetting.ButtonColor.Red}, new EventDelegate.Callback[]{delegate{
			FriendList.setStartTypeResetSkip(true);
			SceneManager.Push(SceneNo.FriendSearch);
			ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
		}});
		CommonMessageDialogScript.Ref.OpenDialog(setting);
	}

    /// <summary>
    /// Sends the same request as FriendOffer but with invite_flag 1, handled in an inline callback.
    /// On success it goes straight to MyPage without a dialog, and on error it re-enables the
    /// buttons.
    /// </summary>
    public void FriendSendFromURLScheme()
    {
        ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
        GssSiteSystem.GameConnectProt.friend_offer_Q param = new GssSiteSystem.GameConnectProt.friend_offer_Q();
        param.friend_id = int.Parse(UserID);
        param.invite_flag = 1; //UrlScheme
        GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.friend_offer_R>(param, delegate (GssSiteSystem.GameConnect.GssProtocolBase cR)
        {
            var error = cR._error;
            if (error != GssSiteSystem.GameConnectError.NONE)
            {
                ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
                return;
            }

            SceneManager.Push(SceneNo.MyPage);
            ScreenSwitchingDirecting.Ref.ScreenHide(this.CurrentSceneDestroy);
        });
    }

    private void CurrentSceneDestroy()
	{
		SceneManager.CurrentSceneDestroy();
	}
}
