/*
 * Drives the pre-game account screens: a start menu with a rules check box, a new-user
 * registration form, its confirmation page, and a takeover form that moves an existing account to
 * this device. WindowChange is the one place that switches which root panel is visible and how the
 * shared title board looks. Screen switches are wrapped in ScreenSwitchingDirecting: ScreenHide
 * takes a callback that calls WindowChange and then ScreenDisplay. Registration runs as a chain of
 * server calls (auth key, then user entry, then tutorial progress from the confirmation page) that
 * ends in mission zero or the data-download scene. Takeover runs an auth key request, then the
 * account change, then reboots the app, while Update enables each form's OK button only once all
 * its fields are non-empty.
 */
using UnityEngine;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;

public class StartMenu : MonoBehaviour
{
	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	/// <summary>
	/// Local position inside m_topRoot given to the instantiated title board in Start.
	/// </summary>
	public Vector3 m_titleBoardPos = new Vector3(0f, -162f, 0);
	/// <summary>
	/// Set once in Start; WindowChange uses it for every window, and Start assigns it before the
	/// fade-in that leads to the first WindowChange.
	/// </summary>
	private TitleBoard m_titleBoardScript;
	
	/// <summary>
	/// Start button gated by the rules check box in CheckBoxToggle.
	/// </summary>
	public UIButtonControllerScript m_buttonController;
	
	public GameObject m_startMenuRoot;
	public GameObject m_registrationRoot;
	public GameObject m_regConfirmationRoot;
	public GameObject m_takeoverRoot;
	
	public TweenColor m_startButtonTweenColor;
	
	//ユーザー情報入力
	public UIInput m_userNameInput;
	public UIInput m_passwordInput;
	public UIInput m_repasswordInput;
	
	public UIButtonControllerScript m_regiOKButton;
	
	//引き継ぎ情報入力
	public UIInput m_userNameInput_TO;
	public UIInput m_passwordInput_TO;
	public UIInput m_repasswordInput_TO;
	public UIInput m_securityIDInput_TO;
	
	public UIButtonControllerScript m_toOKButton;

	//確認画面用ラベル
	public UILabel m_userNameLabel;
	public UILabel m_passwordLabel;	
	public UILabel m_userIDLabel;
	public UILabel m_securityIDLabel;
	
	/// <summary>
	/// Two entries are read: with the rules box checked the start button text tweens from index 0
	/// to index 1, and unchecked it tweens from 1 back to 0.
	/// </summary>
	public Color[] m_textColor;
	
	private bool m_screenAnimePlay;
	
	/// <summary>
	/// Seconds for the opening fade-in and for the fade-out before the data-download scene.
	/// </summary>
	public float m_fadeDuration = 0.6f;
	public float m_fadeOutDuration = 0.3f;
	
	//ボタンなどの反応が早すぎるので、フェード前より少し待つ（0.1秒）
	public float m_waitTime = 0.1f;
	private float m_currentWaitTime;
	
	/// <summary>
	/// Its default value is StartMenu, which Update has no case for, so no OK button is touched
	/// until a form window is shown.
	/// </summary>
	private WindowType m_windowType;
	
	
	
	
	/// <summary>
	/// Result of InputUserInfoCheck; only SUCCESS, NAME_INPUT_NONE and PASSWORD_INPUT_MISTAKE are
	/// ever returned, and SwitchConfirmation lets any other value fall to its empty default.
	/// </summary>
	private enum UserInfoRegistErrorType
	{
		UNKONWN = -1,
		SUCCESS = 0,
		PASSWORD_INPUT_LESS,		//パスワードが規定文字数以下
		PASSWORD_INPUT_OVER,		//パスワードが規定文字数以上
		PASSWORD_INPUT_MISTAKE,		//パスワードが間違っている
		NAME_INPUT_NONE,			//ニックネームが未入力
		NAME_INPUT_LESS,			//ニックネームが規定文字数以下
		NAME_INPUT_OVER,			//ニックネームが規定文字数以上
	};
	
	public enum WindowType
	{
		StartMenu,
		Registration,
		RegConfirmation,
		Takeover,
	};
	
	
	private void Start()
	{
		// The board is parented under m_topRoot with its scale reset to one, then kept inactive
		// until WindowChange shows it for the form windows.
		GameObject obj = Instantiate(m_titleBoardPrefab) as GameObject;
		obj.transform.parent = m_topRoot;
		obj.transform.localPosition = m_titleBoardPos;
		obj.transform.localScale = Vector3.one;
		m_titleBoardScript = obj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.None, string.Empty);
		
		m_titleBoardScript.gameObject.SetActive(false);
		
		// Both OK buttons start suspended and disabled; Update takes over their state once a form
		// window is current.
		m_regiOKButton.suspend = true;
		m_regiOKButton.isEnabled = false;
		
		m_toOKButton.suspend = true;
		m_toOKButton.isEnabled = false;
		
		
		// ScreenDisplayStart is named as a string here, so renaming that method means changing
		// this argument too.
		ScreenEffectScript.FadeInBegin(m_fadeDuration, this.gameObject, "ScreenDisplayStart");
	}
	
	
	
	private void Update()
	{
		// Button states are left alone while a screen switch is in progress.
		if(ScreenSwitchingDirecting.Ref.IsActive == false)
		{
			switch(m_windowType)
			{
			case WindowType.Registration:
				// Any non-empty text counts, spaces included; the content itself is checked later
				// by SwitchConfirmation.
				if(0 < m_userNameInput.value.Length &&
				   0 < m_passwordInput.value.Length &&
				   0 < m_repasswordInput.value.Length)
				{
					// isEnabled is set before suspend is cleared, and suspend is set before
					// isEnabled is cleared; CheckBoxToggle uses the same order.
					m_regiOKButton.isEnabled = true;
					m_regiOKButton.suspend = false;
				}
				else
				{
					m_regiOKButton.suspend = true;
					m_regiOKButton.isEnabled = false;
				}
				break;
				
			case WindowType.Takeover:
				// The takeover form needs all four fields, the security ID included, before OK is
				// enabled.
				if(0 < m_userNameInput_TO.value.Length &&
				   0 < m_passwordInput_TO.value.Length &&
				   0 < m_repasswordInput_TO.value.Length &&
				   0 < m_securityIDInput_TO.value.Length)
				{
					m_toOKButton.isEnabled = true;
					m_toOKButton.suspend = false;
				}
				else
				{
					m_toOKButton.suspend = true;
					m_toOKButton.isEnabled = false;
				}
				break;
			}
		}
	}
	
	
	
	
	//リソース読み込み→フェードイン
	private void ScreenDisplayStart()
	{
		// First window shown once the opening fade-in finishes; it also hides the title board.
		WindowChange( WindowType.StartMenu );
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	
	
	//ルール同意チェック
	public void CheckBoxToggle()
	{
		// UIToggle.current is the toggle raising the event; its value both enables the start
		// button and chooses the color direction.
		if(UIToggle.current.value == true)
		{
			m_buttonController.isEnabled = UIToggle.current.value;
		}
		
		m_buttonController.suspend = !UIToggle.current.value;
		
		if(UIToggle.current.value == false)
		{		
			m_buttonController.isEnabled = UIToggle.current.value;
		}

		//ボタンテキストカラー
		if(UIToggle.current.value == true)
		{
			m_startButtonTweenColor.from = m_textColor[0];
			m_startButtonTweenColor.to = m_textColor[1];
		}
		else
		{
			m_startButtonTweenColor.from = m_textColor[1];
			m_startButtonTweenColor.to = m_textColor[0];
		}
		
		// Restarting the tween makes the text color run from the newly set from color.
		m_startButtonTweenColor.ResetToBeginning();
		}
	
	
	public void CheckBoxPassWord()
	{
		// Masking switches inputType and also rewrites the label so the shown text changes at
		// once: a value of "abc" is drawn as "***", and unmasking copies the raw value back.
		const char picPass = '*';
		
		// Only the Registration and Takeover windows have password fields; in other windows this
		// toggle does nothing.
		switch(m_windowType)
		{
		case WindowType.Registration:
			if(UIToggle.current.value == false)
			{
				m_passwordInput.inputType   = UIInput.InputType.Password;
				m_repasswordInput.inputType = UIInput.InputType.Password;
				
				string key = string.Empty;
				for(int i = 0; i < m_passwordInput.value.Length; ++i)
				{
					key += picPass;
				}
				m_passwordInput.label.text = key;
				
				key = string.Empty;
				for(int i = 0; i < m_repasswordInput.value.Length; ++i)
				{
					key += picPass;
				}
				m_repasswordInput.label.text = key;
			}
			else
			{
				m_passwordInput.inputType   = UIInput.InputType.Standard;
				m_repasswordInput.inputType = UIInput.InputType.Standard;
				m_passwordInput.label.text = m_passwordInput.value;
				m_repasswordInput.label.text = m_repasswordInput.value;
			}
			break;
			
		case WindowType.Takeover:
			if(UIToggle.current.value == false)
			{
				m_passwordInput_TO.inputType   = UIInput.InputType.Password;
				m_repasswordInput_TO.inputType = UIInput.InputType.Password;
				
				string key = string.Empty;
				for(int i = 0; i < m_passwordInput_TO.value.Length; ++i)
				{
					key += picPass;
				}
				m_passwordInput_TO.label.text = key;
				
				key = string.Empty;
				for(int i = 0; i < m_repasswordInput_TO.value.Length; ++i)
				{
					key += picPass;
				}
				m_repasswordInput_TO.label.text = key;
			}
			else
			{
				m_passwordInput_TO.inputType   = UIInput.InputType.Standard;
				m_repasswordInput_TO.inputType = UIInput.InputType.Standard;
				m_passwordInput_TO.label.text = m_passwordInput_TO.value;
				m_repasswordInput_TO.label.text = m_repasswordInput_TO.value;
			}
			break;
		}
	}
	
	//TOP→引き継ぎ情報入力
	public void SwitchTakeover()
	{
		// The window switch runs in GotoTakeover once the screen is hidden; the other Goto methods
		// follow the same hide, WindowChange, ScreenDisplay order.
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoTakeover);
	}
	
	private void GotoTakeover()
	{
		WindowChange(WindowType.Takeover);
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	
	//TOP→ユーザー登録
	public void SwitchRegistration()
	{
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoRegistration);
	}
	
	private void GotoRegistration()
	{
		WindowChange(WindowType.Registration);
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	
	//引き継ぎ情報入力→TOP
	public void BacktoStartMenu()
	{
		// Also the back action set on the title board for the Registration and Takeover windows.
		ScreenSwitchingDirecting.Ref.ScreenHide(GotoStartMenu);
	}
	
	private void GotoStartMenu()
	{
		WindowChange(WindowType.StartMenu);
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	
	//入力内容をチェック
	private UserInfoRegistErrorType InputUserInfoCheck()
	{
		// UNKONWN is only a starting value; every branch below overwrites it.
		UserInfoRegistErrorType errType = UserInfoRegistErrorType.UNKONWN;
		// The name is trimmed only for this check, so a name of spaces such as "   " is empty here
		// and gives NAME_INPUT_NONE. Passwords are compared exactly, with no length limits.
		string name = m_userNameInput.value.Trim();
		if(string.IsNullOrEmpty(name))
		{
			//ニックネームが未入力
			errType = UserInfoRegistErrorType.NAME_INPUT_NONE;
		}
		else if(m_passwordInput.value != m_repasswordInput.value)
		{
			//パスワードが間違っている
			errType = UserInfoRegistErrorType.PASSWORD_INPUT_MISTAKE;
		}
		else
		{
			// pass only "Success"
			errType = UserInfoRegistErrorType.SUCCESS;
		}
		return errType;
	}
	
	
	/// <summary>
	/// Shows msg with a single red OK button whose callback does nothing.
	/// </summary>
	private void errorDispDialog(string msg)
	{
		CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
		
		dialogSetting.SetMessage( msg );
		
		string[] btnText = { "OK" };
		CommonMessageDialogScript.DialogSetting.ButtonColor[] btnColor =
			new CommonMessageDialogScript.DialogSetting.ButtonColor[]
			{
				CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
		};
		EventDelegate.Callback[] btnCallback = new EventDelegate.Callback[]
		{
			delegate()
			{
				// ボタン処理
			},
		};
		dialogSetting.SetButton( 1, btnText, btnColor, btnCallback );
		CommonMessageDialogScript.Ref.OpenDialog( dialogSetting );
	}
	
	// ユーザー登録ボタン→確認画面
	public void SwitchConfirmation()
	{
		// Only SUCCESS starts the server chain: the screen is hidden, then AuthKeyRequest runs,
		// followed by UserEntry and GotoConfirmation.
		UserInfoRegistErrorType ret = InputUserInfoCheck();
		switch(ret)
		{
		case UserInfoRegistErrorType.NAME_INPUT_NONE:
			errorDispDialog("ユーザ名に空白文字のみ入力されています。\n入力した内容を確認してください。");
			break;
			
		case UserInfoRegistErrorType.PASSWORD_INPUT_MISTAKE:
			errorDispDialog("パスワードが異なっています。\n入力した内容を確認してください。");
			break;
			
		case UserInfoRegistErrorType.SUCCESS:
			ScreenSwitchingDirecting.Ref.ScreenHide(AuthKeyRequest);
			break;
			
		default:
			break;
		}
	}
	
	
	//認証ID取得
	private void AuthKeyRequest()
	{
		// Stores the new key in StorageData.MyUserAuthKey before calling UserEntry. Only a zero
		// error and a result of 1 continue; any other response ends the chain here.
		GssSiteSystem.GameConnectProt.generate_auth_key_Q sendData =
			new GssSiteSystem.GameConnectProt.generate_auth_key_Q();
		
		GssSiteServer.Connect<generate_auth_key_R>(sendData, delegate(GameConnect.GssProtocolBase cR)
		                      {
			var _er = cR._error;
			if( _er != 0)
			{
			}
			else if(cR != null)
			{
				var _result = (generate_auth_key_R)cR;

				if(_result.result == 1)
				{	
					DispLog.D("Success! : " + _result.result, true);
					
					StorageData.MyUserAuthKey = _result.auth_key;
					
					//ユーザ情報入力
					UserEntry();
				}
			}
		});
	}
	
	//ユーザ情報入力
	private void UserEntry()
	{
		GssSiteSystem.GameConnectProt.user_entry_Q sendData =
			new GssSiteSystem.GameConnectProt.user_entry_Q();
		
		// The same untrimmed field value is sent to the server and kept in StorageData.MyUserName.
		sendData.nick_name = StorageData.MyUserName = m_userNameInput.value;
		sendData.password = m_passwordInput.value;
		sendData.dry_run = 0;

		GssSiteServer.Connect<user_entry_R>(sendData, delegate(GameConnect.GssProtocolBase cR) 
		                       {
			var _er = cR._error;
			if( _er != 0)
			{
			}
			else
			{
				var _result = (user_entry_R)cR;

				DispLog.D("Success! : " + _result.result, true);
				if(_result.result == 1)
				{
					//ユーザ情報を保存する
					StorageData.MyUserId = _result.user_id;
					
					//アカウント確認用
					m_userNameLabel.text = StorageData.MyUserName;
					// Copies the password label, not its value, so when the password is masked the
					// confirmation shows asterisks of the same length.
					m_passwordLabel.text = m_passwordInput.label.text;
					m_userIDLabel.text = StorageData.MyUserId.ToString();
					m_securityIDLabel.text = _result.security_id;
					
					Debug.Log("■■■■■■■　GPUレンダリングフラグ(レスポンス)=" + _result.gpu_rendering_flag);
					// The server's render flag is cast straight to the GPURenderType enum.
					AppMainScript.gpuRenderingFlag = (AppMainScript.GPURenderType)_result.gpu_rendering_flag;
					Debug.Log("■■■■■■■　GPUレンダリングフラグ(保存)=" + AppMainScript.gpuRenderingFlag);
					
					//サーバー側の情報をローカルにセーブ
					if(_result.default_auto_play_flag == 1)
					{
						// Only a flag of exactly 1 turns the default semi-auto option on; any
						// other value turns it off.
						StorageData.saveData.m_appData.m_optionDefaultSemiAuto = true;
					}
					else
					{
						StorageData.saveData.m_appData.m_optionDefaultSemiAuto = false;
					}
					
					//Growth Push
					GrowthPush.SetTag("userName", StorageData.MyUserName);
					// Both push tags, name and user ID, are set only after a successful entry.
					GrowthPush.SetTag("userId", StorageData.MyUserId.ToString());
					
					// No ScreenHide here, since SwitchConfirmation already hid the screen before
					// the chain began.
					GotoConfirmation();
				}
				
			}
		});
	}
	
	//確認画面→入力情報画面
	private void BackWindow()
	{
		// Only redisplays the screen; m_windowType and the visible panel are not changed.
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	private void GotoConfirmation()
	{
		WindowChange(WindowType.RegConfirmation);
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}
	
	
	//ユーザー登録完了
	public void RegistrationComp()
	{
		// Reads tutorial progress and picks the next step: below 20 the flag is reset to 10, saved
		// and sent, then user info and reward masters load before mission zero; 20 or more goes to
		// the data-download scene.
		GssSiteSystem.GameConnectProt.get_tutorial_process_Q sendData =
			new GssSiteSystem.GameConnectProt.get_tutorial_process_Q();
		
		GssSiteServer.Connect<get_tutorial_process_R>(sendData, delegate(GameConnect.GssProtocolBase cR) 
		                       {
			var _er = cR._error;
			if( _er != 0)
			{
			}
			else
			{
				var _result = (get_tutorial_process_R)cR;
				
				if(_result.result == 1)
				{	
					DispLog.D("Success! : " + _result.result, true);
					//チュートリアル進捗状態を保存する
					StorageData.tutorialFlag = _result.number;
					
					// Example: a debug build with progress 5 and mission zero cleared sets 20, so
					// the check below fails and the player goes to data download; progress of 99
					// or more is left as it is.
					if (Debug.isDebugBuild) {
						// ja: デバッグビルドの時はチュートリアル状態を強制的に終了寸前に設定 //
						if ((99 > StorageData.tutorialFlag)&&
						    (StorageData.m_missionZeroClear)) {
							StorageData.tutorialFlag = 20;
							StorageData.SaveApp();
							StorageData.ConnectTutorialUpdate(null,null);
						}
					}
					if (StorageData.tutorialFlag < 20)
					{
						// Any progress under 20, even 0, becomes exactly 10 before being saved
						// locally and sent.
						StorageData.tutorialFlag = 10;
						StorageData.SaveApp();
						StorageData.ConnectTutorialUpdate(null,null);
						// the new player's own data (the hints read its level in mission zero) and the masters its result names the rewards from, before the mission
						GssSiteServer.LoadUserInfo(() => GssSiteServer.LoadRewardMasters(StorageData.GoMissionZero));
					}
					else {
						// The screen is hidden first, then GotoDataDownload fades out.
						ScreenSwitchingDirecting.Ref.ScreenHide(GotoDataDownload);
					}
				}
			}
		});
	}
	
	
	
	
	
	//そのまま始めるへ
	private void GotoDataDownload()
	{
		// FadeOutEnd is named as a string and is the method run when the fade ends.
		ScreenEffectScript.FadeOutBegin(m_fadeOutDuration, this.gameObject, "FadeOutEnd");
	}
	
	//フェードアウト→シーン切替
	private void FadeOutEnd()
	{
		// Saving comes first, before the data-download scene is pushed and this scene is
		// destroyed.
		StorageData.Save();
		SceneManager.Push(SceneNo.DataDownload);
		SceneManager.CurrentSceneDestroy();
	}
	
	
	
	//引き継ぎデータ送信
	public void user_model_changeStart()
	{
		// m_userNameInput_TO is parsed as the numeric user ID. An empty field skips parsing and
		// leaves isOK1 true, and user_model_change then sends 0.
		bool isOK1 = true;
		long tmp = 0;
		bool isOLVFlag = false;
		if(m_userNameInput_TO.value != "")
		{
			isOK1 = long.TryParse(m_userNameInput_TO.value, out tmp);

			DispLog.D("ユーザーID:" + tmp, true);
			
			// 2147483647 is int.MaxValue; rejecting larger values keeps the later int.Parse in
			// range. Example: "3000000000" parses as a long, sets isOLVFlag and shows the wrong-ID
			// dialog. A failed parse leaves tmp at 0, so it never sets this flag.
			if(tmp > 2147483647)
			{
				isOLVFlag = true;
			}

		}

		// Checks run in order (range, then non-numeric, then password match) and only one dialog
		// appears: "12a" fails TryParse and gets the non-numeric message even if the passwords
		// also differ.
		if(m_passwordInput_TO.value == m_repasswordInput_TO.value && isOK1 == true &&
		   isOLVFlag == false)
		{
			UserModelChangeCheckDiaLog();
		}
		else if(isOLVFlag == true)
		{
			CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
			dialogSetting.SetMessage("ユーザーIDが間違っています。\n入力した内容を確認してください。");
			string[] btnText = { "OK" };
			var btnColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]
			{
				CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			};
			EventDelegate.Callback[] btnCallback = new EventDelegate.Callback[]
			{
				delegate()
				{
					// ボタン処理
				},
			};
			dialogSetting.SetButton( 1, btnText, btnColor, btnCallback );
			CommonMessageDialogScript.Ref.OpenDialog( dialogSetting );
		}
		else if(isOK1 == false)
		{
			CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
			dialogSetting.SetMessage("ユーザーIDに数字以外が入っています。\n入力した内容を確認してください。");
			string[] btnText = { "OK" };
			var btnColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]
			{
				CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			};
			EventDelegate.Callback[] btnCallback = new EventDelegate.Callback[]
			{
				delegate()
				{
					// ボタン処理
				},
			};
			dialogSetting.SetButton( 1, btnText, btnColor, btnCallback );
			CommonMessageDialogScript.Ref.OpenDialog( dialogSetting );
		}
		else
		{
			CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
			dialogSetting.SetMessage("パスワードが異なっています。\n入力した内容を確認してください。");
			string[] btnText = { "OK" };
			var btnColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]
			{
				CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			};
			EventDelegate.Callback[] btnCallback = new EventDelegate.Callback[]
			{
				delegate()
				{
					// ボタン処理
				},
			};
			dialogSetting.SetButton( 1, btnText, btnColor, btnCallback );
			CommonMessageDialogScript.Ref.OpenDialog( dialogSetting );
		}
	}
	
	/// <summary>
	/// OK hides the screen and starts user_model_changeAuthKey; the CANCEL callback does nothing.
	/// </summary>
	private void UserModelChangeCheckDiaLog()
	{
		CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
		dialogSetting.SetMessage("異なるOS間で引き継ぎを行う場合、\n引き継ぎ元に残っているHC（ハロコイン）は\n引き継がれません\n事前にアイテムなどを購入して\nHC（ハロコイン）を消費することをオススメします\n\n引き継ぎを行ってもよろしいですか？");
		string[] btnText = { "OK", "CANCEL" };
		var btnColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]
		{
			CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
			CommonMessageDialogScript.DialogSetting.ButtonColor.Blue,
		};
		EventDelegate.Callback[] btnCallback = new EventDelegate.Callback[]
		{
			delegate()
			{
				// ボタン処理
				//エフェクトを挟む場合はシーチェン経由して処理を移す
				ScreenSwitchingDirecting.Ref.ScreenHide(user_model_changeAuthKey);
			},
			delegate()
			{
				// ボタン処理
			},
		};
		dialogSetting.SetButton( 2, btnText, btnColor, btnCallback );
		CommonMessageDialogScript.Ref.OpenDialog( dialogSetting );
	}
	
	
	//認証ID取得
	private void user_model_changeAuthKey()
	{
		// Same auth-key request as AuthKeyRequest but continues to user_model_change; a nonzero
		// error or a result other than 1 ends the takeover here.
		GssSiteSystem.GameConnectProt.generate_auth_key_Q sendData =
			new GssSiteSystem.GameConnectProt.generate_auth_key_Q();
		
		GssSiteServer.Connect<generate_auth_key_R>(sendData, delegate(GameConnect.GssProtocolBase cR)
		                      {
			var _er = cR._error;
			if( _er != 0)
			{
			}
			else
			{
				var _result = (generate_auth_key_R)cR;

				if(_result.result == 1)
				{	
					DispLog.D("Success! : " + _result.result, true);
					
					StorageData.MyUserAuthKey = _result.auth_key;
					
					user_model_change();
				}
			}
		});
	}
	
	private void user_model_change()
	{
		GssSiteSystem.GameConnectProt.user_model_change_Q sendData =
			new GssSiteSystem.GameConnectProt.user_model_change_Q();

		if(m_userNameInput_TO.value != "")
		{
			// user_model_changeStart has already parsed this text as a long no greater than
			// int.MaxValue before this runs.
			sendData.user_id = int.Parse(m_userNameInput_TO.value);
		}
		else
		{
			sendData.user_id = 0;
		}
		
		sendData.password = m_passwordInput_TO.value;
		sendData.security_id = m_securityIDInput_TO.value;
		sendData.dry_run = 0;

		// The reply is handled by user_model_changeRequest.
		GssSiteServer.Connect<user_model_change_R>(sendData, user_model_changeRequest);
	}
	
	private void user_model_changeRequest(GameConnect.GssProtocolBase cR)
	{
		// Only a zero error and a result of 1 apply the takeover.
		var _er = cR._error;
		if( _er != 0)
		{
		}
		else
		{
			var _result = (user_model_change_R)cR;

			if(_result.result == 1)
			{
				Debug.Log("Success! : " + _result.result);

				StorageData.MyUserId = _result.user_id;
				// the name as a registration keeps it: without it SaveApp refuses to save the taken-over player
				StorageData.MyUserName = _result.nickname;
				
				//引き継ぎ情報を保存し、再起動する
				StorageData.saveData.m_appData.m_toralPlayTime = _result.total_play_sec;
				
				Debug.Log("■■■■■■■　GPUレンダリングフラグ(レスポンス)=" + _result.gpu_rendering_flag);
				AppMainScript.gpuRenderingFlag = (AppMainScript.GPURenderType)_result.gpu_rendering_flag;
				Debug.Log("■■■■■■■　GPUレンダリングフラグ(保存)=" + AppMainScript.gpuRenderingFlag);
				
				// Everything taken over is saved before the dialog opens; the app reboots only
				// when its OK is pressed.
				StorageData.Save();

				CommonMessageDialogScript.Ref.OpenDialog(
					"引き継ぎ完了しました タイトル画面に戻ります",
					"OK",
					false,
					delegate() {
						SceneManager.Ref.RebootApplication (false);
					}
				);
			}
		}
	}
	
	
	private void WindowChange(WindowType type)
	{
		// The title board is activated for every window; the StartMenu case resets its buttons and
		// deactivates it again.
		m_windowType = type;
		m_titleBoardScript.gameObject.SetActive(true);
		switch(type)
		{
		case WindowType.StartMenu:
			m_startMenuRoot.SetActive(true);
			m_registrationRoot.SetActive(false);
			m_regConfirmationRoot.SetActive(false);
			m_takeoverRoot.SetActive(false);			
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.None, string.Empty);
			m_titleBoardScript.gameObject.SetActive(false);
			break;
			
		case WindowType.Registration:
			m_startMenuRoot.SetActive(false);
			m_registrationRoot.SetActive(true);
			m_regConfirmationRoot.SetActive(false);
			m_takeoverRoot.SetActive(false);			
			
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
			// BacktoStartMenu is the title's back action, so leaving the form uses the usual hide
			// and redisplay.
			m_titleBoardScript.SetTitle("ユーザー登録", BacktoStartMenu);
			break;
			
		case WindowType.RegConfirmation:
			m_startMenuRoot.SetActive(false);
			m_registrationRoot.SetActive(false);
			m_regConfirmationRoot.SetActive(true);
			m_takeoverRoot.SetActive(false);			
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItemAndNoBack, string.Empty);
			// A null back action goes with the NoItemAndNoBack button type for the confirmation
			// page.
			m_titleBoardScript.SetTitle("ユーザー登録", null);
			break;
			
		case WindowType.Takeover:
			m_startMenuRoot.SetActive(false);
			m_registrationRoot.SetActive(false);
			m_regConfirmationRoot.SetActive(false);
			m_takeoverRoot.SetActive(true);			
			
			m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
			m_titleBoardScript.SetTitle("引き継ぎ情報入力", BacktoStartMenu);
			break;
		}
	}
	
	//規約画面
	public void OnTermsOf()
	{
		// The terms URL carries the OS type and binary type and opens through WebviewDispOn, which
		// does nothing while a web view is already showing.
		string url = GssSiteServer.WebviewUrlHead ("/wv/regulation/?os_type=" + AppMainScript.osType + "&page=regulation");
		url += "&first=2";
		url = url + "&app_type=" + AppMainScript.binaryType;
		
		WebviewDispOn(url);
	}
	
	public void ContactSecurityIdCB()
	{
		string url = GssSiteServer.WebviewUrlHead ("/wv/landalin/inquiry/index.php");
		
		// Opened directly, without WebviewDispOn's empty and already-open checks.
		UIWebViewScript.OpenWebView(url, false);
	}
	
	private void WebviewDispOn(string url)
	{
		// An empty URL is ignored.
		if(!string.IsNullOrEmpty(url))
		{
			DispLog.D ("Webview URL= <" + url + ">", true);
			
			if(UIWebViewScript.IsDisp == false)
			{
				UIWebViewScript.OpenWebView(url, true);
			}
		}
	}
	
	private void WebviewDispOff()
	{
		// Closes the web view only if one is showing.
		if(UIWebViewScript.IsDisp == true)
		{
			UIWebViewScript.CloseWebView();
		}
	}
	
	public void MailButtonCB()
	{
		// Recipient and subject are left empty; only the body carries the takeover details.
		string to = string.Empty;
		string subject = string.Empty;
		
		
		string body =
			"「SDガンダム ストライカーズ」よりお知らせです。\n\n" +
				"引き継ぎ情報の内容は以下の通りです。\n" +
				"別の端末にデータの引き継ぎを行う際に御利用ください。\n\n" +
				"■ユーザー名 ＜" +
				m_userNameLabel.text +
				"＞ の引き継ぎ情報 \n\n\t" +
				"・ユーザーID：      " +
				m_userIDLabel.text +
				"\n\t" +
				"・セキュリティID：  " +
				m_securityIDLabel.text +
				"\n\t" +
				"・パスワード：      " +
				m_passwordInput.text +
				"\n";
		
		// EscapeDataString percent-encodes the whole body, newlines, tabs, spaces and Japanese
		// text included, so it can sit in the mailto query.
		body = System.Uri.EscapeDataString (body);
		
		Application.OpenURL("mailto:" + to + "?subejct=" + subject + "&body=" + body);
	}
}
