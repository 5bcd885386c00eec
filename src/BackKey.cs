/*
 * Keeps a static stack of BackKey components and sends the hardware back key to the newest one.
 * Enabling a component pushes it, storing its UIButton's first onClick delegate. Disabling or
 * destroying it cuts the stack back from that entry. PushBackKey pops the top entry and runs its
 * delegate, or, when the stack is empty, acts on the current scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackKey : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance; the last element is the one the back key acts on.
	/// </summary>
	static List<BackKey>	m_backKeyList;
	EventDelegate			m_backKeyCB;
	private UIButton		m_button;					// ボタン

	public static bool backkey_allway;			// trueならばいつでも有効

	// Use this for initialization
	void Start ()
	{
		
		// OnEnable runs before Start and usually has already pushed this object, so this adds it
		// only if it is missing.
		if( m_backKeyList == null || !m_backKeyList.Contains( this ) )
		{
			BackKeyListADD();
		}
			
	}
		
	// Update is called once per frame
	void Update ()
	{
	}

	void OnDestroy()
	{
		BackKeyListDEL();
	}
	void OnEnable()
	{
		BackKeyListADD();
	
	}
	void OnDisable()
	{
		BackKeyListDEL();
	
	}
	public void ClearList()
	{
		// Needs the list to exist, which happens at the first BackKeyListADD.
		m_backKeyList.Clear();
	}
	public void BackKeyListADD()
	{
		if( m_backKeyList == null )
		{
			m_backKeyList = new List<BackKey>();
		}
		
		bool isOn = false;
		int num = 0;

		m_button = GetComponent<UIButton>();
		// Components without a UIButton or without onClick entries are never pushed.
		if( m_button == null || m_button.onClick == null || m_button.onClick.Count <= 0 )
		{
			return;
		}
		
		EventDelegate cb = m_button.onClick[0];
		
		//画面遷移防止の為オブジェクトが過去にあるかのチェック
		for (int i = 0; i < m_backKeyList.Count; i++)
		{
			if( m_backKeyList[i].gameObject.GetInstanceID() == gameObject.GetInstanceID() )
			{
				isOn = true;
				num = i+1;
			}
		}

		if( isOn )
		{
			m_backKeyList.RemoveRange(num, m_backKeyList.Count - num);
		}
		
		if(isOn == false)
		{
			m_backKeyCB = cb;
			m_backKeyList.Add( this );
		}
	}

	public void BackKeyListDEL()
	{
		if( m_backKeyList == null ) return;
		
		bool delObject = false;
		int num = 0;
		
		// Uses the button cached by BackKeyListADD, so an object that was never pushed returns
		// here.
		if( m_button == null || m_button.onClick == null || m_button.onClick.Count <= 0 )
		{
			return;
		}

		EventDelegate cb = m_button.onClick[0];
		
		//画面遷移防止の為オブジェクトが過去にあるかのチェック
		for (int i = 0; i < m_backKeyList.Count; i++)
		{
			if( m_backKeyList[i].gameObject.GetInstanceID() == gameObject.GetInstanceID() )
			{
				delObject = true;
				num = i;
			}
		}
		
		if(delObject)
		{
			m_backKeyList.RemoveRange(num, m_backKeyList.Count - num);
		}
	}

	public static void PushBackKey()
	{
		Debug.LogWarning( "PushBackKey()" + backkey_allway );

		// CommonMessageDialogが開いている時は、常にok.
		bool isEnable = false;
		if( CommonMessageDialogScript.Ref.isOpened == true && CommonMessageDialogScript.Ref.isTwScaleActive == false ) {
			isEnable = true;
		}

		// フラグがtrueの場合は上書き
		if( backkey_allway == true ) {
			isEnable = true;
		}

		if( isEnable == false )
		{
			if( ScreenSwitchingDirecting.Ref && ScreenSwitchingDirecting.Ref.IsActive )
			{
				return;
			}
			if( ScreenEffectScript.IsActive )
			{
				return;
			}
		}

		// 閉じるキーを長押しして小型でバックキー識別が連射されたときに
		// CurrentSceneDestroyの重複が発生することの修正
		if( backkey_allway == false && LoadingManager.Ref && LoadingManager.Ref.ShortLoadingCreate() )
		{
			return;
		}
		// The flag applies to a single press and is cleared before any action runs.
		backkey_allway = false;                       //いつでも有効なフラグ


		//ポップアップが無かったらパネル画面で処理
		if( m_backKeyList != null && 0 < m_backKeyList.Count ) 
		{
			BackKey m_backKeyComponent = m_backKeyList[ m_backKeyList.Count - 1 ] as BackKey;

			if( m_backKeyComponent != null )
			{
			    List<EventDelegate> cbList = new List<EventDelegate>();     //void    型で保存しておかないといけないためリストで保存

				cbList.Add( m_backKeyComponent.m_backKeyCB );

				// The delegate runs only if the top object is active and its button is enabled.
				// Otherwise the press does nothing and the entry stays in the stack.
				if( m_backKeyComponent.gameObject != null &&
					m_backKeyComponent.m_button != null &&
					m_backKeyList[ m_backKeyList.Count - 1 ].gameObject.activeSelf &&
					m_backKeyList[ m_backKeyList.Count - 1 ].m_button.enabled )
				{
					//  主にポップアップで検索文字列が存在する場合に連続で戻された時の対策
					m_backKeyList.RemoveAt(m_backKeyList.Count - 1);

					//  uiButton.cs private void OnClick()  参考
					EventDelegate.Execute(cbList);
				}
			}
		}
		else
		{
		    SceneNo sceneNo = SceneManager.currentSceneNo;  //    シーン番号格納

		    switch (sceneNo)
		    {
                case SceneNo.MyPage:         //マイページ
			        MyPage mypage = SceneManager.Ref.GetComponentInChildren<MyPage>();
			        if( mypage != null ) 
			        {

                        MyPage.Progress mypeageProgress = mypage.m_progress;

				        switch( mypeageProgress )
				        {
				            case MyPage.Progress.MyPage:
                                // The title-back dialog opens only when the MyPage scene is both
                                // current and next and the page is in its MyPage progress state.
                                if (SceneManager.nextSceneNo == SceneNo.MyPage && SceneManager.currentSceneNo == SceneNo.MyPage)
                                {
								    CommonMessageDialogScript.Ref.OpenTitleBackDialog( () => DiaLogCancel() );//ポップアップ表示
                                }
					            break;
				        }
			        }
                    break;

                case SceneNo.Title:          //タイトル
			        Title title = SceneManager.Ref.GetComponentInChildren<Title>();
			        if( title != null )
			        {
				        Title.Progress progress = title.CurrentProgress;

				        switch( progress )
				        {
				            case Title.Progress.Title:
					            // ゲーム終了のお知らせ
                                CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();
                                setting.SetMessage("アプリを終了しますか？");
                                string[] buttonText = { "OK", "CANCEL" };
                                CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = { CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };
                                EventDelegate.Callback[] callback = new EventDelegate.Callback[2];
                                // OK quits the application and CANCEL just closes the dialog.
                                callback[0] = () => Application.Quit();
                                callback[1] = () => DiaLogCancel();
                                setting.SetButton( 2, buttonText, buttonColor, callback);
                                CommonMessageDialogScript.Ref.OpenDialog(setting);
                                break;
				        }
			        }
                    break;

                // In these scenes an empty stack means the back key does nothing.
                case SceneNo.OfflineAction:
                case SceneNo.DevelopmentDirecting:
                case SceneNo.EnhanceDirecting:
                case SceneNo.GashaDirecting:
                case SceneNo.MissionResult:  //ミッションリザルト
                case SceneNo.DataDownload:   //データダウンロード
                    break;

                default: //上記以外は演出をとおして戻る
                    // Other scenes return to MyPage through the screen-hide transition, but only
                    // when StorageData.CheckTeamEmpty() returns false.
                    if( StorageData.CheckTeamEmpty() == false )
                    {
                        ScreenSwitchingDirecting.Ref.ScreenHide( ScreenHideEnd );
                    }
                    break;
            }
        }
	}

	static void DiaLogCancel()
	{
	}

	/// <summary>
	/// Called after the hide transition: it queues MyPage and then destroys the current scene.
	/// </summary>
	static void ScreenHideEnd()
	{
		SceneManager.Push( SceneNo.MyPage );
		SceneManager.CurrentSceneDestroy();
	}
}
