/*
 * Runs a test screen of buttons. Each button either sends one request to the game server through
 * GssSiteServer or opens a webview page, and results are written through DispLog. Many buttons
 * share one entry dialog (m_dialogUserEntry, three UIInput fields and an OK button): a SetDisp
 * method fills the fields with prompt text and rebinds OK to a continuation, which hides the
 * dialog, reads the fields and sends the request. Each response lambda checks _error, casts to the
 * matching _R type and acts only when result is 1, often storing data in StorageData. Some buttons
 * need earlier ones: present receipt needs a loaded list, and team saves and sales check counts in
 * m_userData.
 */
using UnityEngine;
using System;
using Ionic.Zlib;
using GssSiteSystem;
using GssSiteSystem.GameConnect;


public class NetTest03 : MonoBehaviour {

	/// <summary> UserEntryダイアログGameObject </summary>
	public GameObject m_dialogUserEntry = null;
	/// <summary> UserEntryダイアログテキスト フィールド (NickName) </summary>
	public UIInput m_inputNickName = null;
	/// <summary> UserEntryダイアログテキスト フィールド (Password) </summary>
	public UIInput m_inputPassword = null;
	/// <summary> UserEntryダイアログテキスト フィールド (SecurityId) </summary>
	public UIInput m_inputSecurityId = null;
	/// <summary> UserEntryダイアログ OKボタン </summary>
	public UIButton m_dialogButtonOk = null;
	/// <summary> UserLoginダイアログGameObject </summary>
	public GameObject m_dialogUserLogin = null;
	/// <summary> LOGIN文字 </summary>
	public GameObject m_loginMessage = null;
	/// <summary> グリッド情報 </summary>
	public UIGrid m_listGrid = null;

	/// <summary> UIRootへの参照 </summary>
	private UIRoot m_root;

	// バージョン情報テキスト
	private string _text_appver = string.Empty;
	// チケットのテキスト
	private string _text_ticket = string.Empty;
	// URLのテキスト
	private string _text_url = string.Empty;
	/// <summary> プレゼント一覧 </summary>
	private GssSiteSystem.GameConnectProt.s_present_data[] m_presentList;

	/// <summary>
	/// Has a single member, Nop. m_task is private and nothing in this class assigns it, so it
	/// keeps its default value Nop and Update's switch always takes that branch.
	/// </summary>
	private enum Task
	{
		Nop = 0
	}
	private Task m_task;

	/// <summary>
	/// Logs the received id by string concatenation. A null id prints nothing after the label
	/// rather than throwing.
	/// </summary>
	private void ListItemSelectCB(object uniqId){
		Debug.Log ("コールバック " + uniqId);
	}

	// ボタン：バージョンチェックサンプル
	private void VersionCheck()
	{
	}

	/// <summary>
	/// 端末情報のチェック
	/// </summary>
	private void CBDeviceInfoCheck()
	{
		// Only logs values held locally by AppMainScript. No request is sent and no state changes.
		DispLog.D("DeviceInfoCheck");
		DispLog.D("[No Access]  Term ID= " + AppMainScript.TermId);
		DispLog.D("[No Access]  Device Info= " + AppMainScript.DeviceInfo);
	}

	/// <summary>
	/// ユーザー変更
	/// </summary>
	private void CBChangeUser()
	{
		DispLog.D("ChangeUser");
		// Only opens the shared dialog here. The user switch happens in OnOkChangeUserButton when
		// OK is pressed, and that method reads whatever the fields hold at that moment.
		SetDispChangeUserDialog(new EventDelegate.Callback(this.OnOkChangeUserButton));
	}

	private void OnOkChangeUserButton()
	{
		// The dialog is hidden first, but the UIInput values stay readable, so the reads below
		// still see what the user typed.
		SetDispOffUserEntryDialog();
		// The stored identity is wiped before the three assignments below, so the values typed
		// into the dialog are the last writes to StorageData in this method.
		StorageData.RemoveSaveData();
		// The fields take the meanings set by SetDispChangeUserDialog: the nickname field keeps
		// its earlier text, the security field carries the auth key, and the password field
		// carries the numeric user ID.
		StorageData.MyUserName = m_inputNickName.value;
		StorageData.MyUserAuthKey = m_inputSecurityId.value;
		// int.Parse throws FormatException on text that is not an integer, such as the unchanged
		// prompt "<ユーザーID>". Because it runs last, name and auth key are already stored when that
		// happens, and no request is sent.
		StorageData.MyUserId = int.Parse(m_inputPassword.value);

		GssSiteSystem.GameConnectProt.get_password_Q req = new GssSiteSystem.GameConnectProt.get_password_Q();
		// Sent with ConnectWithTicket rather than Connect. Only result 1 is logged; any other
		// result, and any _error other than NONE, passes through the lambda with no effect.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.get_password_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_password_R res = (GssSiteSystem.GameConnectProt.get_password_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// セーブデータ削除
	/// </summary>
	private void CBRemoveSaveData()
	{
		DispLog.D("RemoveSaveData");
		StorageData.RemoveSaveData();
	}

	// ボタン：アプリバージョンチェック
	private void CBAppVersionCheck()
	{
		// Passes OnAppVersionCheckResult as the handler. The result is delivered there and is not
		// returned from this call.
		GssSiteServer.AppVersionCheck(OnAppVersionCheckResult);
		// Printed as soon as AppVersionCheck returns. Whether it appears before or after the
		// result log depends on when the handler is called.
		Debug.Log("-----");
	}

	void OnAppVersionCheckResult(GssSiteServer.AppVersionCheckResult result)
	{
		// Logs the result through its ToString. Nothing is stored.
		Debug.Log(result);
	}

	private void CBResVersionCheck()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.resource_version_check_Q req = new GssSiteSystem.GameConnectProt.resource_version_check_Q();
		// The resource check and the master data check both send AppMainScript.appVersion as
		// current_version, so both compare against the application version.
		req.current_version = AppMainScript.appVersion;
		// Plain Connect. On NONE the result is logged whatever its value; no switch on result is
		// made here.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.resource_version_check_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{
				GssSiteSystem.GameConnectProt.resource_version_check_R res = (GssSiteSystem.GameConnectProt.resource_version_check_R)GssSiteProtocol;
				DispLog.D("Success! : " + res.result);
			}
			// エラー判定ここまで ***************************************
		}));
	}

	// ボタン：コード更新チェック
	private void CBMasterDataVersionCheck()
	{
		GssSiteSystem.GameConnectProt.data_version_check_Q req = new GssSiteSystem.GameConnectProt.data_version_check_Q();
		// Same version value as the resource check. Only the request and response types differ.
		req.current_version = AppMainScript.appVersion;
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.data_version_check_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{
				GssSiteSystem.GameConnectProt.data_version_check_R res = (GssSiteSystem.GameConnectProt.data_version_check_R)GssSiteProtocol;
				DispLog.D("Success! : " + res.result);
			}
			// エラー判定ここまで ***************************************
		}));
	}

	// ボタン：ユーザ情報チェック
	private void CBUserCheck()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.user_check_Q req = new GssSiteSystem.GameConnectProt.user_check_Q();
		// user_check_Q is sent with no fields set. Any result value is logged when _error is NONE.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.user_check_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{
				GssSiteSystem.GameConnectProt.user_check_R res = (GssSiteSystem.GameConnectProt.user_check_R)GssSiteProtocol;
				DispLog.D("Success! : " + res.result);
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 認証キー生成
	/// </summary>
	private void CBGenerateAuthKey()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.generate_auth_key_Q req = new GssSiteSystem.GameConnectProt.generate_auth_key_Q();
		// Only logs the result. Unlike CBUserEntryOk and CBUserModelChangeOk, the returned
		// auth_key is not stored and no follow-up request is sent.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.generate_auth_key_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{
				GssSiteSystem.GameConnectProt.generate_auth_key_R res = (GssSiteSystem.GameConnectProt.generate_auth_key_R)GssSiteProtocol;
				DispLog.D("Success! : " + res.result);
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ユーザー登録
	/// </summary>
	private void CBUserEntry()
	{
		// Opens the dialog with the nickname field prefilled from StorageData.MyUserName. Pressing
		// OK runs CBUserEntryOk.
		SetDispOnUserEntryDialog(new EventDelegate.Callback(CBUserEntryOk));
	}

	/// <summary>
	/// Userエントリーダイアログ キャンセルボタン
	/// </summary>
	public void CBUserEntryCancel()
	{
		Debug.Log("Push Cancel Button.");
		// Hides the shared dialog; whichever continuation is bound to OK stays attached until the
		// next SetDisp call replaces it.
		SetDispOffUserEntryDialog();
		// SetDispUserLoginDialog has an empty body in this class, so this call changes nothing on
		// screen.
		SetDispUserLoginDialog(false);
	}

	/// <summary>
	/// Userエントリーダイアログ OKボタン
	/// </summary>
	public void CBUserEntryOk()
	{
		Debug.Log("UserEntryOk");
		// The dialog closes before any network work. The nickname and password fields keep their
		// text and are read later by UserEntry, after the auth key response arrives.
		SetDispOffUserEntryDialog();

		GssSiteSystem.GameConnectProt.generate_auth_key_Q req = new GssSiteSystem.GameConnectProt.generate_auth_key_Q();
		// First step of a two-request chain: generate_auth_key, then user_entry on success. If the
		// key request fails or returns anything but 1, no entry is attempted.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.generate_auth_key_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.generate_auth_key_R res = (GssSiteSystem.GameConnectProt.generate_auth_key_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					// The auth key is stored before UserEntry is called, so it is already in
					// StorageData when the user_entry request is built and sent.
					DispLog.D("Success! : " + res.result);
					// 認証キー保存
					StorageData.MyUserAuthKey = res.auth_key;
					// ユーザー登録
					UserEntry();
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ユーザー登録
	/// </summary>
	private void UserEntry()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.user_entry_Q req = new GssSiteSystem.GameConnectProt.user_entry_Q();

		// ニックネーム
		string nickName = m_inputNickName.value;
		// MyUserName is written before the server answers, so the stored name changes even when
		// the entry later fails.
		StorageData.MyUserName = nickName;
		// The nickname field is read at the time the auth key response arrives, not when OK was
		// pressed.
		req.nick_name = nickName;

		// パスワード
		string password = m_inputPassword.value;
		// Sent as raw field text; if untouched it is the prompt string set by
		// SetDispOnUserEntryDialog.
		req.password = password;

		// 本登録モード
		req.dry_run = 0;

		// Plain Connect. On NONE the result is logged for any value, and only result 1 goes on to
		// store the user ID.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.user_entry_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.user_entry_R res = (GssSiteSystem.GameConnectProt.user_entry_R)GssSiteProtocol;
				DispLog.D("Success! : " + res.result);
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					// A nonzero user ID here changes the label built in Update from the
					// registration prompt to "name(UserId=n)" on the next frame.
					StorageData.MyUserId = res.user_id;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	// ボタン：サインアウト後のユーザID取得
	public void CBUserIdAfterEntry()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_user_id_after_entry_Q req = new GssSiteSystem.GameConnectProt.get_user_id_after_entry_Q();
		// No request fields are set. Only result 1 is logged.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_user_id_after_entry_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_user_id_after_entry_R res = (GssSiteSystem.GameConnectProt.get_user_id_after_entry_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// パスワード変更
	/// </summary>
	private void CBChangePassword()
	{
		// Reuses the entry dialog and its prefilled nickname, but CBChangePasswordOk reads only
		// the password field.
		SetDispOnUserEntryDialog(new EventDelegate.Callback(CBChangePasswordOk));
	}

	private void CBChangePasswordOk()
	{
		SetDispOffUserEntryDialog();
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.change_password_Q req = new GssSiteSystem.GameConnectProt.change_password_Q();

		// パスワード
		string password = m_inputPassword.value;
		// Field text is sent as is, so leaving the prompt in place sends the prompt string.
		req.password = password;

		// Sent with ConnectWithTicket; only result 1 is logged.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.change_password_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.change_password_R res = (GssSiteSystem.GameConnectProt.change_password_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// Same request as the one OnOkChangeUserButton sends, but without changing the stored identity
	/// first.
	/// </summary>
	private void CBGetPassword()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_password_Q req = new GssSiteSystem.GameConnectProt.get_password_Q();
		// Ticketed request; the response only produces a log line on result 1.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.get_password_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_password_R res = (GssSiteSystem.GameConnectProt.get_password_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	private void CBUserModelChange()
	{
		// The model change dialog asks for a user ID in the nickname field, so CBUserModelChangeOk
		// parses that field as an integer.
		SetDispOnUserModelChangeDialog(new EventDelegate.Callback(CBUserModelChangeOk));
	}

	private void CBUserModelChangeOk()
	{
		// Hides the shared dialog, whichever SetDisp method opened it.
		SetDispOffUserEntryDialog();

		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.generate_auth_key_Q req = new GssSiteSystem.GameConnectProt.generate_auth_key_Q();
		// First of two chained requests. The user_model_change request is only built inside this
		// callback, after result 1 with the new auth key stored.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.generate_auth_key_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.generate_auth_key_R res = (GssSiteSystem.GameConnectProt.generate_auth_key_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					{
						// The three fields are read here, when the key response arrives. int.Parse
						// on the nickname field throws FormatException for non-numeric text, in
						// which case no model change request is sent but the new auth key is
						// already stored.
						DispLog.D("Success! : " + res.result);

						// 認証キー保存
						StorageData.MyUserAuthKey = res.auth_key;

						// 通信要求パラメータの作成
						GssSiteSystem.GameConnectProt.user_model_change_Q modelReq = new GssSiteSystem.GameConnectProt.user_model_change_Q();
						// ユーザーID
						modelReq.user_id = int.Parse(m_inputNickName.value);
						// パスワード
						modelReq.password = m_inputPassword.value;
						// セキュリティＩＤ
						modelReq.security_id = m_inputSecurityId.value;
						// 本登録モード
						modelReq.dry_run = 0;
						// The second request uses plain Connect. Its lambda receives the model
						// change response as modelProtocol.
						GssSiteServer.Connect<GssSiteSystem.GameConnectProt.user_model_change_R>(modelReq, new GssSiteServer.OnResponseFunc((modelProtocol) => {

							if (null != GssSiteProtocol)
							{
								GssSiteSystem.GameConnectProt.user_model_change_R modelRes = (GssSiteSystem.GameConnectProt.user_model_change_R)modelProtocol;
								switch (modelRes.result)
								{
								case 1:/*(正常終了)*/
									// On result 1 the returned user ID replaces MyUserId, the same
									// field UserEntry sets, so the label switches to the returned
									// ID on the next Update.
									Debug.Log("Success! : " + modelRes.result);
									// ユーザーID保存
									StorageData.MyUserId = modelRes.user_id;
									break;
								}
							}
						}));
					}
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// チケット保持状態確認
	/// </summary>
	private void CBTicket()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.ticket_Q req = new GssSiteSystem.GameConnectProt.ticket_Q();
		// Plain Connect with no request fields. Only result 1 is logged.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.ticket_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.ticket_R res = (GssSiteSystem.GameConnectProt.ticket_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ログインボーナス
	/// </summary>
	private void CBUpdateLoginBonus()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.update_login_bonus_Q req = new GssSiteSystem.GameConnectProt.update_login_bonus_Q();
		// Ticketed; result 1 is logged and nothing is stored.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.update_login_bonus_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.update_login_bonus_R res = (GssSiteSystem.GameConnectProt.update_login_bonus_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ファーストウェブビュー完了通知
	/// </summary>
	private void CBCloseFirstWebview()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.close_first_webview_Q req = new GssSiteSystem.GameConnectProt.close_first_webview_Q();
		// Ticketed; only result 1 produces a log line.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.close_first_webview_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.close_first_webview_R res = (GssSiteSystem.GameConnectProt.close_first_webview_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// サーバインフォメーション
	/// </summary>
	private void CBServerInformation()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.server_information_Q req = new GssSiteSystem.GameConnectProt.server_information_Q();
		// Plain Connect with an empty request; the response contents beyond result are not used.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.server_information_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.server_information_R res = (GssSiteSystem.GameConnectProt.server_information_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// マイページバナー情報
	/// </summary>
	private void CBMypageBnr()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.mypage_bnr_Q req = new GssSiteSystem.GameConnectProt.mypage_bnr_Q();
		// Plain Connect; the returned data is not stored.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.mypage_bnr_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.mypage_bnr_R res = (GssSiteSystem.GameConnectProt.mypage_bnr_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// セーブデータ取得
	/// </summary>
	private void CBLoadSaveData()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_save_data_Q req = new GssSiteSystem.GameConnectProt.load_save_data_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_save_data_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_save_data_R res = (GssSiteSystem.GameConnectProt.load_save_data_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Replaces the whole m_userData object with the first save_data entry. The
					// list loaders below write into fields of that object, so running this after
					// them replaces what they stored. An empty save_data array makes the index
					// throw.
					StorageData.m_userData = res.save_data[0];
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ユーザー情報取得
	/// </summary>
	private void CBLoadUserInfo()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_user_info_Q req = new GssSiteSystem.GameConnectProt.load_user_info_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_user_info_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_user_info_R res = (GssSiteSystem.GameConnectProt.load_user_info_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Overwrites only player_data inside the current m_userData; the other fields
					// stay as they were.
					StorageData.m_userData.player_data = res.info_data; // ユーザー情報
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 機体所有リスト全取得
	/// </summary>
	private void CBLoadAllMsList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_ms_list_Q req = new GssSiteSystem.GameConnectProt.load_all_ms_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_ms_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_all_ms_list_R res = (GssSiteSystem.GameConnectProt.load_all_ms_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Only ms_save_array is replaced. CBSaveTeam and CBDisposalMs check ms_num
					// instead, which this loader does not touch.
					StorageData.m_userData.ms_save_array = res.ms_array; // 機体リスト
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// パイロット所有リスト全取得
	/// </summary>
	private void CBLoadAllPilotList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_pilot_list_Q req = new GssSiteSystem.GameConnectProt.load_all_pilot_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_pilot_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_all_pilot_list_R res = (GssSiteSystem.GameConnectProt.load_all_pilot_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Only pilot_save_array is replaced in the current m_userData.
					StorageData.m_userData.pilot_save_array = res.pilot_array; // パイロットリスト
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 開発パーツ所有リスト全取得
	/// </summary>
	private void CBLoadAllPartList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_part_list_Q req = new GssSiteSystem.GameConnectProt.load_all_part_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_part_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_all_part_list_R res = (GssSiteSystem.GameConnectProt.load_all_part_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Only part_save_array is replaced. CBDisposalPart checks part_num, which this
					// loader does not set.
					StorageData.m_userData.part_save_array = res.part_array; // 開発パーツリスト
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// アイテム所有リスト全取得
	/// </summary>
	private void CBLoadAllItemList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_item_list_Q req = new GssSiteSystem.GameConnectProt.load_all_item_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_item_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_all_item_list_R res = (GssSiteSystem.GameConnectProt.load_all_item_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Only item_save_array is replaced. CBDisposalItem checks item_num, which this
					// loader does not set.
					StorageData.m_userData.item_save_array = res.item_array; // アイテムリスト
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// プレゼント一覧取得
	/// </summary>
	private void CBGetPresentList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_present_list_Q req = new GssSiteSystem.GameConnectProt.get_present_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_present_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_present_list_R res = (GssSiteSystem.GameConnectProt.get_present_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// The list is stored only when num is above zero. With zero presents
					// m_presentList keeps its previous value, so a list from an earlier call, or
					// null, remains.
					if (0 < res.num) {
						m_presentList = res.present_data;
						DispLog.D(res.num + "個のプレゼントが届いています");
					}
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// プレゼント受取
	/// </summary>
	private void CBUpdatePresent()
	{
		// Without a stored list there is nothing to pick from, and SetDispGetPresentDialog reads
		// m_presentList.Length, so the dialog is not opened.
		if (m_presentList == null) {
			DispLog.D("まだプレゼント情報がありません");
			return;
		}
		SetDispGetPresentDialog(new EventDelegate.Callback(OnOkUpdatePresent));
	}

	private void OnOkUpdatePresent()
	{
		SetDispOffUserEntryDialog();

		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.update_present_Q req = new GssSiteSystem.GameConnectProt.update_present_Q();

		// Typing exactly "1" in the password field receives every stored present; any other text
		// selects one present by the index in the security field. With three presents, "1" sends
		// all three box IDs with num 3.
		if (m_inputPassword.value == "1") {
			string[] presList = new string[m_presentList.Length];
			for (int loop = 0; loop < m_presentList.Length; loop++) {
				presList[loop] = m_presentList[loop].present_box_id;
			}
			// num is the list length cast to short and matches catch_array's length.
			req.num = (short)m_presentList.Length;
			req.catch_array = presList;
		} else {
			string[] presList = new string[1];
			int presNum = -1;
			// A non-numeric index ends the method here. The dialog is already hidden and no
			// request is sent.
			if (false == int.TryParse (m_inputSecurityId.value, out presNum))
				return;
			// Accepts 0 to Length-1 only. With three presents, "2" sends the third box ID and "3"
			// or "-1" returns without a request.
			if (0 > presNum || m_presentList.Length <= presNum)
				return;
			presList [0] = m_presentList [presNum].present_box_id;
			req.num = 1;
			req.catch_array = presList;
		}

		// Ticketed. The stored m_presentList is not updated after receipt, so it still lists
		// presents already taken until CBGetPresentList runs again.
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.update_present_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE) {	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.update_present_R res = (GssSiteSystem.GameConnectProt.update_present_R)GssSiteProtocol;
				switch (res.result) {
				case 1:
					/*(正常終了)*/
					DispLog.D ("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// バッジ取得
	/// </summary>
	private void CBGetBadges()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_badges_Q req = new GssSiteSystem.GameConnectProt.get_badges_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_badges_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_badges_R res = (GssSiteSystem.GameConnectProt.get_badges_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Badge data goes to StorageData.m_badgeData, outside m_userData.
					StorageData.m_badgeData = res.badge_data;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 編成ロード
	/// </summary>
	private void CBLoadTeam()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_team_Q req = new GssSiteSystem.GameConnectProt.load_team_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_team_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				// The loaded team is not stored; only result 1 is logged.
				GssSiteSystem.GameConnectProt.load_team_R res = (GssSiteSystem.GameConnectProt.load_team_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 設計図所有リスト全取得
	/// </summary>
	private void CBLoadAllBlueprintList()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_blueprint_list_Q req = new GssSiteSystem.GameConnectProt.load_all_blueprint_list_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_blueprint_list_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				// Blueprint list is logged as success only and not stored.
				GssSiteSystem.GameConnectProt.load_all_blueprint_list_R res = (GssSiteSystem.GameConnectProt.load_all_blueprint_list_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ミッション状態一括取得
	/// </summary>
	private void CBLoadAllMissionState()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_all_mission_state_Q req = new GssSiteSystem.GameConnectProt.load_all_mission_state_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_all_mission_state_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				// Mission states are only logged on result 1.
				GssSiteSystem.GameConnectProt.load_all_mission_state_R res = (GssSiteSystem.GameConnectProt.load_all_mission_state_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// 編成保存
	/// </summary>
	private void CBSaveTeam()
	{
		// Both counts come from m_userData as last loaded. Zero or negative stops the save with a
		// log suggesting the full save data load.
		int msNum = StorageData.m_userData.ms_num;
		int pilotNum = StorageData.m_userData.pilot_num;
		if (msNum <= 0) {
			Debug.Log("機体をひとつも所持していないので、編成できません");
			Debug.Log("「セーブデータすべて取得」を一度実行してみてください");
			return;
		}
		if (pilotNum <= 0) {
			Debug.Log("パイロットをひとつも所持していないので、編成できません");
			Debug.Log("「セーブデータすべて取得」を一度実行してみてください");
			return;
		}
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.save_team_Q req = new GssSiteSystem.GameConnectProt.save_team_Q();
		req.num = 1;
		// The int overload of Random.Range excludes its maximum, so Range(1, msNum+1) yields 1 to
		// msNum. With msNum 3 the first slot gets "1", "2" or "3".
		StorageData.m_userData.team_data[0].user_ms_ids[0] = "" + UnityEngine.Random.Range(1, msNum+1);
		StorageData.m_userData.team_data[0].user_pilot_ids[0] = "" + UnityEngine.Random.Range(1, pilotNum+1);
		// The edit above is made in StorageData directly, and then the whole team_data array is
		// sent though num is 1.
		req.team_array = StorageData.m_userData.team_data;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.save_team_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.save_team_R res = (GssSiteSystem.GameConnectProt.save_team_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 機体売却
	/// </summary>
	private void CBDisposalMs()
	{
		// ms_num gates the request, but the request below is built from fixed values rather than
		// from any owned unit.
		int msNum = StorageData.m_userData.ms_num;
		if (msNum <= 0) {
			Debug.Log("機体をひとつも所持していないので、売却できません\n※「セーブデータすべて取得」を一度実行してみてください");
			return;
		}
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.disposal_ms_Q req = new GssSiteSystem.GameConnectProt.disposal_ms_Q();
		req.num = 1;
		// make_disposal_list is called with req.num, which is 1 here; total_amount is fixed at 1.
		req.make_disposal_list(req.num);
		req.total_amount = 1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.disposal_ms_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.disposal_ms_R res = (GssSiteSystem.GameConnectProt.disposal_ms_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 開発パーツ売却
	/// </summary>
	private void CBDisposalPart()
	{
		// part_num only gates the call; the request contents are not taken from save data.
		int partNum = StorageData.m_userData.part_num;
		if (partNum <= 0) {
			Debug.Log("開発パーツをひとつも所持していないので、売却できません\n※「セーブデータすべて取得」を一度実行してみてください");
			return;
		}
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.disposal_part_Q req = new GssSiteSystem.GameConnectProt.disposal_part_Q();
		req.num = 1;
		// Both make calls are passed req.num (1) before total_amount is set to 1.
		req.make_disposal_ids(req.num);
		req.make_disposal_nums(req.num);
		req.total_amount = 1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.disposal_part_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.disposal_part_R res = (GssSiteSystem.GameConnectProt.disposal_part_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// アイテム売却
	/// </summary>
	private void CBDisposalItem() {
		// item_num only gates the call; no owned item is looked up.
		int itemNum = StorageData.m_userData.item_num;
		if (itemNum <= 0) {
			Debug.Log("アイテムをひとつも所持していないので、売却できません\n※「セーブデータすべて取得」を一度実行してみてください");
			return;
		}
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.disposal_item_Q req = new GssSiteSystem.GameConnectProt.disposal_item_Q();
		req.num = 1;
		// Same fixed construction as the part sale: num 1, two make calls with that count,
		// total_amount 1.
		req.make_disposal_ids(req.num);
		req.make_disposal_nums(req.num);
		req.total_amount = 1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.disposal_item_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.disposal_item_R res = (GssSiteSystem.GameConnectProt.disposal_item_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 定期更新確認
	/// </summary>
	private void CBRegularUpdates()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.regular_updates_Q req = new GssSiteSystem.GameConnectProt.regular_updates_Q();
		// Only the application version is real; resource and data versions are sent as "0".
		req.app_current_version = AppMainScript.appVersion;
		req.resource_current_version = "0";
		req.data_current_version = "0";
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.regular_updates_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.regular_updates_R res = (GssSiteSystem.GameConnectProt.regular_updates_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// イベントミッション状態取得
	/// </summary>
	private void CBLoadEventMissionState()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.load_event_mission_state_Q req = new GssSiteSystem.GameConnectProt.load_event_mission_state_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_event_mission_state_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.load_event_mission_state_R res = (GssSiteSystem.GameConnectProt.load_event_mission_state_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ミッション開始
	/// </summary>
	private void CBMissionStart()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.mission_start_Q req = new GssSiteSystem.GameConnectProt.mission_start_Q();
		// int.Parse drops the leading zeros, so mission_id is 1.
		req.mission_id = int.Parse("000001");
		req.team_index = 0;
		// 0xFF is 255, sent with team index 0 and zero item and guest IDs.
		req.bench_index = 0xFF;
		req.item_mst_id = 0;
		req.guest_id = 0;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.mission_start_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.mission_start_R res = (GssSiteSystem.GameConnectProt.mission_start_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ミッション終了
	/// </summary>
	private void CBMissionEnd()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.mission_end_Q req = new GssSiteSystem.GameConnectProt.mission_end_Q();
		// Same mission ID 1 as CBMissionStart.
		req.mission_id = int.Parse("000001");
		req.clear = 1;
		req.check_sum = "1";
		req.time = 1;
		req.break_num = 1;
		req.break_time = 1;
		req.damage = 1;
		req.damage_num = 1;
		req.container_num = 1;
		// container_index and destroy_ids hold one element each, matching container_num and
		// destroy_num of 1; hp_list has three entries.
		req.container_index = new int[] { 1 };
		req.destroy_num = 1;
		req.destroy_ids = new int[] { 1 };
		req.hp_list = new int[] { 100, 200, 300 };
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.mission_end_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.mission_end_R res = (GssSiteSystem.GameConnectProt.mission_end_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ミッションクエスト専用回復順アイテム使用
	/// </summary>
	private void CBUseQuestEnPotion()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.use_quest_en_potion_Q req = new GssSiteSystem.GameConnectProt.use_quest_en_potion_Q();
		// Fixed item master ID 1, sent with ticket.
		req.item_mst_id = 1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.use_quest_en_potion_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.use_quest_en_potion_R res = (GssSiteSystem.GameConnectProt.use_quest_en_potion_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 機体HPアイテム使用
	/// </summary>
	private void CBMsHpPotion()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.ms_hp_potion_Q req = new GssSiteSystem.GameConnectProt.ms_hp_potion_Q();
		// The unit ID stays a string "000001" here, unlike mission_id, which is parsed to the int
		// 1.
		req.user_ms_id = "000001";
		req.item_mst_id = 1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.ms_hp_potion_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.ms_hp_potion_R res = (GssSiteSystem.GameConnectProt.ms_hp_potion_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// ミッションコンティニュー
	/// </summary>
	private void CBContinue()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.continue_Q req = new GssSiteSystem.GameConnectProt.continue_Q();
		// Continue type 1 for mission 1; only result 1 is logged.
		req.type = 1;
		req.mission_id = int.Parse("000001");
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.continue_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.continue_R res = (GssSiteSystem.GameConnectProt.continue_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 機体マスタデータ取得
	/// </summary>
	private void CBGetAllMsMaster()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_ms_master_Q req = new GssSiteSystem.GameConnectProt.get_all_ms_master_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_ms_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_all_ms_master_R res = (GssSiteSystem.GameConnectProt.get_all_ms_master_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Master lists go into StorageData.saveData, not m_userData, so the save data
					// loaders do not overwrite them.
					StorageData.saveData.m_masterDataMsm = res.mst_list;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// パイロットマスタデータ取得
	/// </summary>
	private void CBGetAllPilotMaster()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_pilot_master_Q req = new GssSiteSystem.GameConnectProt.get_all_pilot_master_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_pilot_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_all_pilot_master_R res = (GssSiteSystem.GameConnectProt.get_all_pilot_master_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Pilot master list stored beside the unit master list in saveData.
					StorageData.saveData.m_masterDataPilot = res.mst_list;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// 開発パーツマスタデータ取得
	/// </summary>
	private void CBGetAllPartMaster()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_part_master_Q req = new GssSiteSystem.GameConnectProt.get_all_part_master_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_part_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_all_part_master_R res = (GssSiteSystem.GameConnectProt.get_all_part_master_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Part master list stored in saveData.m_masterDataDevps.
					StorageData.saveData.m_masterDataDevps = res.mst_list;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// アイテムマスタデータ取得
	/// </summary>
	private void CBGetAllItemMaster()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_item_master_Q req = new GssSiteSystem.GameConnectProt.get_all_item_master_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_item_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_all_item_master_R res = (GssSiteSystem.GameConnectProt.get_all_item_master_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Item master list stored in saveData.m_masterDataItem.
					StorageData.saveData.m_masterDataItem = res.mst_list;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// 設計図マスタデータ取得
	/// </summary>
	private void CBGetAllBlueprintMaster()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_blueprint_master_Q req = new GssSiteSystem.GameConnectProt.get_all_blueprint_master_Q();
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_blueprint_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_all_blueprint_master_R res = (GssSiteSystem.GameConnectProt.get_all_blueprint_master_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					// Blueprint master list stored in saveData.m_masterDataBluept.
					StorageData.saveData.m_masterDataBluept = res.mst_list;
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}
	/// <summary>
	/// ミッションマスタデータ取得
	/// </summary>
	private void CBGetAllMissionMaster()
	{
		// The dialog prompt asks for a mission type from 1 to 3 in the nickname field.
		SetDispOnSelectMissionTypeDialog(new EventDelegate.Callback(_StartGetAllMissionMaster));
	}
	private void _StartGetAllMissionMaster()
	{
		SetDispOffUserEntryDialog();

		// byte.Parse throws on non-numeric text or values above 255, before any request is sent.
		byte missionType = byte.Parse(m_inputNickName.value);

		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_all_mission_master_Q req = new GssSiteSystem.GameConnectProt.get_all_mission_master_Q();
		req.mission_type = missionType;
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.get_all_mission_master_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// Only NONE has a case; every other error leaves the switch with no effect.
			switch (error)
			{
			case GameConnectError.NONE: /*エラーなし*/
				{
					// 正常終了の場合、レスポンス内容によって処理を変更 **************
					GssSiteSystem.GameConnectProt.get_all_mission_master_R res = (GssSiteSystem.GameConnectProt.get_all_mission_master_R)GssSiteProtocol;
					switch (res.result)
					{
					case 1:/*(正常終了)*/
						DispLog.D("Success! : " + res.result);
						// レスポンス内容受け取り
						int index = int.Parse(m_inputNickName.value) - 1;
						StorageData.saveData.m_masterDataMission[index].SetResponseGetAllMissionMaster(res);
						break;
					}
				}
				break;
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 機体ロックフラグ保存
	/// </summary>
	private void CBSaveMsLockFlag()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.save_ms_lock_flag_Q req = new GssSiteSystem.GameConnectProt.save_ms_lock_flag_Q();
		req.num = 1;
		// The arrays are created with size 1 before element 0 is written; the order matters
		// because indexing needs the array to exist.
		req.make_user_ms_ids(1);
		req.user_ms_ids[0] = "0";
		req.make_flag_array(1);
		req.flag_array[0]=1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.save_ms_lock_flag_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.save_ms_lock_flag_R res = (GssSiteSystem.GameConnectProt.save_ms_lock_flag_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// パイロットロックフラグ保存
	/// </summary>
	private void CBSavePilotLockFlag()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.save_pilot_lock_flag_Q req = new GssSiteSystem.GameConnectProt.save_pilot_lock_flag_Q();
		req.num = 1;
		// Same pattern for pilots: one ID "0" with lock flag 1.
		req.make_user_pilot_ids(1);
		req.user_pilot_ids[0] = "0";
		req.make_flag_array(1);
		req.flag_array[0]=1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.save_pilot_lock_flag_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.save_pilot_lock_flag_R res = (GssSiteSystem.GameConnectProt.save_pilot_lock_flag_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 開発パーツロックフラグ保存
	/// </summary>
	private void CBSavePartLockFlag()
	{
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.save_part_lock_flag_Q req = new GssSiteSystem.GameConnectProt.save_part_lock_flag_Q();
		req.num = 1;
		req.make_part_mst_ids(1);
		// Uses part master ID "1" where the unit and pilot versions use "0".
		req.part_mst_ids[0] = "1";
		req.make_flag_array(1);
		req.flag_array[0]=1;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.save_part_lock_flag_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.save_part_lock_flag_R res = (GssSiteSystem.GameConnectProt.save_part_lock_flag_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	/// <summary>
	/// 拡張ミッション情報取得
	/// </summary>
	private void CBGetExMissionInfo()
	{
		// Returns without a log when no extended mission parameters are stored.
		if (StorageData.m_exMissionParam == null) {
			return;
		}
		// 通信要求パラメータの作成
		GssSiteSystem.GameConnectProt.get_ex_mission_info_Q req = new GssSiteSystem.GameConnectProt.get_ex_mission_info_Q();
		req.discover_user_id = StorageData.m_exMissionParam.m_userId;
		req.ex_mission_id = StorageData.m_exMissionParam.m_exMissionId;
		// The cast to short is unchecked by default, so a count above 32767 wraps to a negative
		// value.
		req.ex_mission_cnt = (short)StorageData.m_exMissionParam.m_count;
		GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.get_ex_mission_info_R>(req, new GssSiteServer.OnResponseFunc((GssSiteProtocol) => {

			// エラー判定ここから ***************************************
			GameConnectError error = GssSiteProtocol._error;
			// エラー判定なし
			if (error == GameConnectError.NONE)
			{	// 正常終了の場合、レスポンス内容によって処理を変更 **************
				GssSiteSystem.GameConnectProt.get_ex_mission_info_R res = (GssSiteSystem.GameConnectProt.get_ex_mission_info_R)GssSiteProtocol;
				switch (res.result)
				{
				case 1:/*(正常終了)*/
					DispLog.D("Success! : " + res.result);
					break;
				}
			}
			// エラー判定ここまで ***************************************
		}));
	}

	private void CBwv_Blank()
	{
		// A fixed external page passed straight to WebviewDispOn without WebviewUrlHead.
		string url = "https://www.google.co.jp/webhp?tab=ww&ei=-pwzVMDuOYWi8AXR6IGgDQ&ved=0CAkQ1S4";
		WebviewDispOn(url);
	}
	private void CBwv_Test1()
	{
		// Fixed address, not built from the server head.
		string url = "http://japan.unity3d.com/";
		WebviewDispOn(url);
	}
	private void CBwv_Test2()
	{
		// Fixed address, opened like the other test pages.
		string url = "http://www.google.com/";
		WebviewDispOn(url);
	}

	private void CBwv_Regulation()
	{
		// The dialog asks for 1, 2 or 3 in the nickname field; _StartRegulation maps it to a page
		// name.
		SetDispOnSelectRegulation(new EventDelegate.Callback(_StartRegulation));
	}
	private void _StartRegulation()
	{
		SetDispOffUserEntryDialog();
		// The URL ends with "page=" so the branch below can append the page name directly.
		string url = GssSiteServer.WebviewUrlHead("/wv/regulation/?os_type=" + AppMainScript.osType + "&page=");

		string p = m_inputNickName.value;
		// Both half-width and full-width digits are matched. "2" produces
		// page=transaction&first=1&app_type=...; any other text leaves page empty but still
		// appends the rest.
		switch(p)
		{
		case "1":
		case "１": url += "regulation"; break;
		case "2":
		case "２": url += "transaction"; break;
		case "3":
		case "３": url += "settlement"; break;
		}
		// Always appended, whether or not a page name matched.
		url += "&first=1";
		url += "&app_type=" + AppMainScript.binaryType;
		WebviewDispOn(url);
	}

	// ボタン：ウェブビュー起動：バージョンアップのお知らせ
	private void CBwv_VersionUpInfo()
	{
		// Delegates to Title; nothing here builds a URL.
		Title.VersionUpInfo();
	}

	// ボタン：ウェブビュー起動：メンテ情報
	private void CBwv_MaintenanceInfo()
	{
		// Delegates to Title as well.
		Title.MaintenanceInfo();
	}

	// ボタン：ウェブビュー起動：インフォメーション Top
	private void CBwv_InfoTop()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		// makeURI combines the server head with the stored user ID and auth key, so these pages
		// depend on a registered identity in StorageData.
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/info/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：インフォメーション News一覧
	private void CBwv_InfoNewsList()
	{
		SetDispOnSelectNewsPage(new EventDelegate.Callback(_StartInfoNewsList));
	}
	private void _StartInfoNewsList()
	{
		SetDispOffUserEntryDialog();
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/info/news_list.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		// The page text is appended as typed, with no parsing or escaping.
		url += "&page=" + m_inputNickName.value;
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：インフォメーション New詳細
	private void CBwv_InfoNewsDetail()
	{
		SetDispOnSelectNewsId(new EventDelegate.Callback(_StartInfoNewsDetail));
	}
	private void _StartInfoNewsDetail()
	{
		SetDispOffUserEntryDialog();
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/info/news_detail.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		// The news ID is appended as typed, the same way as the page number.
		url += "&news_id=" + m_inputNickName.value;
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：招待コード入力
	private void CBwv_InviteInput()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		// Same makeURI pattern as the info top page, with only the path differing.
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/invite/input.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：ボスTop
	private void CBwv_BossTop()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/boss/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：ガシャTop
	private void CBwv_GashaTop()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/gasha/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：課金account進入
	private void CBwv_ShopTop()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/shop/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：招待コード確認
	private void CBwv_InviteData()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/invite/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：ヘルプ
	private void CBwv_Help()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/help/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：プレゼントコード
	private void CBwv_PresentCode()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/present_code/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：図鑑
	private void CBwv_UserCollection()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/user_collection/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}
	// ボタン：ウェブビュー起動：クレジット
	private void CBwv_CreditTitle()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		// Built from WebviewUrlHead alone, so unlike the neighbouring pages this URL carries no
		// user ID or auth key.
		string url = GssSiteServer.WebviewUrlHead("/wv/credit/index.php/");
		WebviewDispOn(url);
		gurl = null;
	}

	// ボタン：ウェブビュー起動：ヘッダチェック
	private void CBwv_CheckHeader()
	{
		GssSiteSystem.GameConnectUrlmake gurl = new GssSiteSystem.GameConnectUrlmake();
		// Same makeURI pattern as the other identity-carrying pages.
		string url = gurl.makeURI(GssSiteServer.WebviewUrlHead("/wv/test/check_header.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);
		WebviewDispOn(url);
		gurl = null;
	}
	/// <summary>
	/// ウェブビュー起動：UnityCallTest
	/// </summary>
	private void CBwv_UnityCallTest()
	{
		// Uses the server head without user ID or auth key.
		string url = GssSiteServer.WebviewUrlHead("/wv/test/appli_test.php/");
		WebviewDispOn(url);
	}

	/// <summary>
	/// ウェブビュー起動：UnityCallTest2
	/// </summary>
	private void CBwv_UnityCallTest2()
	{
		// A fixed absolute address that does not go through WebviewUrlHead.
		string url = "http://devweb.example/834b/wv/test/appli_test2.php";
		WebviewDispOn(url);
	}

    #region webview
	/// <summary>
	/// ログインOKダイアログ OKボタン
	/// </summary>
	public void CBUserLoginOk()
	{
	}
	#endregion

	/// <summary>
	/// UserEntryダイアログON
	/// </summary>
	public void SetDispOnUserEntryDialog(EventDelegate.Callback callback)
	{
		// Prefills the nickname from storage; the other two fields get prompt text that is sent
		// literally if left unchanged.
		m_inputNickName.value = StorageData.MyUserName;
		m_inputPassword.value = "<パスワードを入力>";
		m_inputSecurityId.value = "<不要>";

		// Clearing before adding keeps exactly one handler on OK. Without Clear, each opening
		// would add another continuation and one press would run all of them.
		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		// The same dialog object serves every SetDisp method; only the prompts and the bound
		// callback differ.
		m_dialogUserEntry.SetActive(true);
	}

	/// <summary>
	/// UserEntryダイアログOFF
	/// </summary>
	public void SetDispOffUserEntryDialog()
	{
		m_dialogUserEntry.SetActive(false);
	}

	public void SetDispChangeUserDialog(EventDelegate.Callback callback)
	{
		// The nickname field is not reset here, so it keeps whatever an earlier dialog left in it.
		m_inputPassword.value = "<ユーザーID>";
		m_inputSecurityId.value = "<認証キー>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}

	public void SetDispGetPresentDialog(EventDelegate.Callback callback)
	{
		m_inputPassword.value = "<全部受け取る場合はここに1を>";
		// Shows the valid index range, for example "0～4" for five presents. This reads
		// m_presentList.Length, which is why CBUpdatePresent refuses to open the dialog when the
		// list is null.
		m_inputSecurityId.value = "<個別受取はここに\nプレゼントNo. 0～"+(m_presentList.Length-1)+"を>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}

	/// <summary>
	/// UserLoginダイアログON
	/// </summary>
	/// <param name="onOff">If set to <c>true</c> on off.</param>
	public void SetDispUserLoginDialog(bool onOff)
	{
	}

	/// <summary>
	/// UserModelChangeダイアログON
	/// </summary>
	public void SetDispOnUserModelChangeDialog(EventDelegate.Callback callback)
	{
		// The nickname field is reused to carry a user ID, which CBUserModelChangeOk parses as an
		// int.
		m_inputNickName.value = "<ここではユーザーIDを入力のこと>";
		m_inputPassword.value = "<パスワード>";
		m_inputSecurityId.value = "<セキュリティID>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}
	public void SetDispOnSelectMissionTypeDialog(EventDelegate.Callback callback)
	{
		// Prompts for a mission type; _StartGetAllMissionMaster parses it as a byte.
		m_inputNickName.value = "<MissionType1～3>";
		m_inputPassword.value = "<不要>";
		m_inputSecurityId.value = "<不要>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}
	public void SetDispOnSelectRegulation(EventDelegate.Callback callback)
	{
		// Prompts for 1 to 3, matched in _StartRegulation against both digit widths.
		m_inputNickName.value = "<1=規約/2=特商法/3=決済法>";
		m_inputPassword.value = "<不要>";
		m_inputSecurityId.value = "<不要>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}
	public void SetDispOnSelectNewsPage(EventDelegate.Callback callback)
	{
		// The page text is appended to the URL as typed by _StartInfoNewsList.
		m_inputNickName.value = "<ページ1～（半角で！）>";
		m_inputPassword.value = "<不要>";
		m_inputSecurityId.value = "<不要>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}
	public void SetDispOnSelectNewsId(EventDelegate.Callback callback)
	{
		// The ID text is appended to the URL as typed by _StartInfoNewsDetail.
		m_inputNickName.value = "<ID 1～（半角で！）>";
		m_inputPassword.value = "<不要>";
		m_inputSecurityId.value = "<不要>";

		m_dialogButtonOk.onClick.Clear();
		m_dialogButtonOk.onClick.Add(new EventDelegate(callback));

		m_dialogUserEntry.SetActive(true);
	}
	/// <summary>
	/// Webviewダイアログ (ダイアログ表示)
	/// </summary>
	/// <param name="url">URL文字列</param>
	private void WebviewDispOn(string url)
	{
		// Null or empty URLs are ignored without a log.
		if (false == string.IsNullOrEmpty (url)) {
			DispLog.D ("Webview URL= <" + url + ">");

			// WebView表示
			if (false == UIWebViewScript.IsDisp) {
				// Opens only when no webview is displayed. A second button press while one is open
				// logs the URL but changes nothing.
				UIWebViewScript.OpenWebView (url);
			}
		}
	}

	/// <summary>
	/// Webviewダイアログ (ダイアログ非表示)
	/// </summary>
	private void WebviewDispOff()
	{
		// Closes only when a webview is displayed, so calling it with none open does nothing.
		if (UIWebViewScript.IsDisp) {
			// WebView非表示
			UIWebViewScript.CloseWebView ();
		}
	}

	/// <summary>
	/// Webviewダイアログ表示状態チェック
	/// </summary>
	/// <returns>Webviewダイアログ表示状態リザルト</returns>
	private bool CheckDispWebview()
	{
		// Returns UIWebViewScript.IsDisp; OnGUI uses it to choose the layout.
		if (UIWebViewScript.IsDisp) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// ボタン：TopMenu
	/// </summary>
	public void OnButtonTopMenu()
	{
		// The grid must carry a UICenterOnChild for these buttons to scroll; without one they do
		// nothing.
		UICenterOnChild child =  m_listGrid.GetComponent<UICenterOnChild>();
		if (null != child) {
			// Centers on the first child of the grid.
			child.CenterOn (m_listGrid.transform.GetChild (0));
		}
	}
	/// <summary>
	/// ボタン：TailMenu
	/// </summary>
	public void OnButtonTailMenu()
	{
		UICenterOnChild child =  m_listGrid.GetComponent<UICenterOnChild>();
		if (null != child) {
			// Centers on the last child, found by childCount-1.
			child.CenterOn (m_listGrid.transform.GetChild (m_listGrid.transform.childCount-1));
		}
	}
	/// <summary>
	/// ボタン：TopWebviewMenu
	/// </summary>
	public void OnButtonTopWebviewMenu()
	{
		UICenterOnChild child =  m_listGrid.GetComponent<UICenterOnChild>();
		if (null != child) {
			// ウェブビュー関数のアタッチされているGameObject名をもとにウェブビューTop位置をさがしだす
			for (int index = 0; index < m_listGrid.transform.childCount; index++) {
				Transform tr = m_listGrid.transform.GetChild (index);
				string str = tr.gameObject.name;
				// IndexOf returns -1 when "_wv_" is absent, so only names containing it match. The
				// loop stops at the first match in child order.
				int searchPos = str.IndexOf("_wv_");
				if (0 <= searchPos) {
					child.CenterOn (tr);
					break;
				}
			}
		}
	}

    #region
	// Use this for initialization
	void Start () {
		// The dialog is hidden and the login message shown before the first Update fills its
		// label.
		SetDispOffUserEntryDialog();
		SetDispUserLoginDialog(false);
		m_loginMessage.SetActive(true);

		// GetComponentInChildren searches this object and its children. OnGUI uses m_root without
		// a null check, so a UIRoot must exist there.
		m_root = transform.GetComponentInChildren<UIRoot>();

		// Log表示初期化
		DispLog.Clear();

		ScenePrefabOption option = this.transform.GetComponent<ScenePrefabOption>();
		// Assumes ScenePrefabOption sits on this object; GetComponent returns null otherwise and
		// this assignment throws.
		option.m_enableUIRootMenu = true;
	}
		
	// Update is called once per frame
	void Update () {

		// Looked up again every frame rather than cached.
		ScenePrefabOption option = this.transform.GetComponent<ScenePrefabOption>();
		if (null != option.UIRootMenu) {
			for (int index = 0; index < option.UIRootMenu.childCount; index++) {
				Camera cam = option.UIRootMenu.GetChild(index).GetComponent<Camera> ();
				// Any active camera under UIRootMenu is switched off every frame, so one
				// re-enabled elsewhere is turned off again on the next Update.
				if (null != cam && cam.gameObject.activeSelf) {
					cam.gameObject.SetActive(false);
				}
			}
		}

		switch(m_task){
		case Task.Nop:
			break;
		default:
			break;
		}

		UILabel label = m_loginMessage.GetComponent<UILabel>();
		if (null != label) {
			// A MyUserId of 0 counts as not registered. Otherwise the label reads name and ID, for
			// example "abc(UserId=42)".
			if (StorageData.MyUserId == 0) {
				label.text = "ユーザー登録が必要です";
			} else {
				label.text = StorageData.MyUserName + "(UserId=" + StorageData.MyUserId + ")";
			}
		}
	}

	//デバックウインドウ描画
	void OnGUI() {
        // ratio sets both the top edge and the height of the log window.
        float ratio = 0.5f;
		if(CheckDispWebview())
		{
			// While a webview is shown the UIRoot is hidden and the log takes a band from a
			// quarter to half of the screen height: on an 800-pixel screen, 200 to 400.
			ratio = 0.25f;
			if (m_root.gameObject.activeSelf) {
				m_root.gameObject.SetActive(false);
			}
		}
		else
		{
			// Without a webview the UIRoot is shown again and the log fills the lower half: on an
			// 800-pixel screen, 400 to 800.
			ratio = 0.5f;
			if (!m_root.gameObject.activeSelf) {
				m_root.gameObject.SetActive(true);
			}
		}
        // Drawn every OnGUI call at full screen width.
        DispLog.DrawLogWindow(new Rect(0, Screen.height * ratio, Screen.width * 1f, Screen.height * ratio));
    }
    #endregion
}
