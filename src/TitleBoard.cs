/*
 * Drives the header bar of a menu screen: its title text, back button, team button, comment button
 * and the slide-and-fade tween that shows or hides it. SetTitle binds a title and back callback
 * and registers the back key; Push and Pop keep a stack of earlier title and callback pairs so a
 * nested screen can put the header back as it was on exit. SetButtonType chooses which buttons are
 * visible and stores the URL that OnCommentButton later opens in a web view. The team button opens
 * the repair dialog at once, or first reloads save data from the server when GiftBox reports
 * changed data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleBoard : MonoBehaviour
{
	public UILabel m_titleLable;					// タイトル表示用ラベル
	public UIButton m_backButton;					// 戻るボタン
	public UIButtonControllerScript m_backButtonController;	//  戻るボタン制御
	public UISprite m_backButtonSprite;				// 戻るボタンスプライト

	public UISprite[] m_backButtonReturnIcons;		// 戻るボタン内にいるアイコン達
	public UILabel m_backButtonLabel;				// 戻るボタン内にいるラベル

	public BackKey m_backKey;						// 戻るキー

	public UIButton m_itemButton;					// チームボタン
	public UIButtonControllerScript m_itemBController;
	public TweenPosition m_titleTw;					// 隠す動作のポジション用
	public TweenAlpha m_titleTwAlpha;				// 隠す動作のアルファ用
	public UnityEngine.GameObject m_boardObj;		// 全体のオブジェクト

	public UIButton m_commentButton;
	public UIButtonControllerScript m_commentBController;

	/// <summary>
	/// The display and hide positions differ only in x, by 2000, so hiding slides the board
	/// sideways off screen; SetTitleLabelLowHeight rewrites only their y.
	/// </summary>
	public Vector3 m_displayPos = new Vector3( 309.0f, 62.0f, 0.0f);	// 表示位置
	public Vector3 m_hidePos = new Vector3( 2309.0f, 62.0f, 0.0f);		// 非表示位置

	public float m_titleTwDuration = 0.3f;			// タイトルツイーンの実行秒数
	public UnityEngine.GameObject m_teamRepairDialogPrefab;

	public UnityEngine.GameObject m_effectObj = null;	// エフェクトオブジェクト
	public TweenAlpha m_effectTW = null;		// エフェクトツイーン
	public UISprite m_minimapShadowSprite = null;		// ミニマップの影用スプライト
	public float m_titleLabelLowHeight = 28.0f;			// タイトルラベルの下げた高さ

	/// <summary>
	/// Holds the last non-null callback given to SetTitle; Push saves it alongside the label text
	/// so Pop can bind it again.
	/// </summary>
	private EventDelegate.Callback m_callback;		// 初期設定のコールバック保存
	private UnityEngine.GameObject m_teamRepairDialog;
	/// <summary>
	/// Starts true so that the ItemButtonEffectEnable(false) call in Start passes the change check
	/// and really hides the effect.
	/// </summary>
	private bool m_isEffect = true;					// チーム更新ボタンのエフェクト表示状態
	/// <summary>
	/// Set only by the comment cases of SetButtonType when a non-empty URL is given; other calls
	/// leave the previous value in place.
	/// </summary>
	private string m_commentUrl = string.Empty;		// コメントするURI
	/// <summary>
	/// Replaced on every TitleMove call and run by HideFinish when the position tween ends.
	/// </summary>
	private CallBack m_FinishCB = null;
	
	/// <summary>
	/// Last in, first out: each Push adds one entry and each Pop removes the newest one, so nested
	/// screens unwind in reverse order.
	/// </summary>
	private Stack< TitleStack > m_titleStatck = new Stack<TitleStack>();

	private static TitleBoard m_instance;

	/// <summary>
	/// The instance is found once and cached; after the cached object is destroyed, Unity's null
	/// comparison makes the next access search the scene again.
	/// </summary>
	public static TitleBoard Ref{
		get {
			if (m_instance == null) {
				m_instance = FindObjectOfType<TitleBoard>();
			}
			return m_instance;
		}
	}

	// Use this for initialization
	void Start(){
		ItemButtonEffectEnable(false);
		EventDelegate.Set( m_itemButton.onClick, new EventDelegate.Callback( OnItemButton ) );
		EventDelegate.Set( m_commentButton.onClick, new EventDelegate.Callback( OnCommentButton ) );
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// The repair dialog is parented to the scene object, not to this board, so it is destroyed
	/// here to keep it from outliving the header.
	/// </summary>
	void OnDestroy(){
		if (m_teamRepairDialog != null) {
			Destroy( m_teamRepairDialog );
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	初期設定
	*/
	public void SetTitle( string name, EventDelegate.Callback cb = null )
	{
		m_titleLable.text = name;
		// With a null callback only the text changes; the back button keeps its previous handler
		// and the back key registration is left alone.
		if( cb != null ) {
			m_callback = cb;
			EventDelegate.Set( m_backButton.onClick, cb );
			// The BackKey is looked up among the children only the first time; every later call
			// runs BackKeyListDEL before BackKeyListADD.
			if( m_backKey == null ) {
				m_backKey = GetComponentInChildren<BackKey>();
			} else {
				m_backKey.BackKeyListDEL();
			}
			m_backKey.BackKeyListADD();
		}
	}

	/*
	 * @brief 戻るボタンの変更
	 * @param scene_no シーン番号
	 */
	public void ChangeBackButton( SceneNo scene_no )
	{
		// Invalid gives the icon-only button; any other scene hides the icons and shows the label,
		// whose text is specific only for SortieConfirmation and is "戻る" for every other scene.
		if( scene_no == SceneNo.Invalid ) {
			m_backButtonSprite.spriteName = "ui_multi_btn10";
			foreach( UISprite ui in m_backButtonReturnIcons ) {
				ui.enabled = true;
			}
			m_backButtonLabel.enabled = false;
		} else {
			m_backButtonSprite.spriteName = "ui_mission_ready_return";
			foreach( UISprite ui in m_backButtonReturnIcons ) {
				ui.enabled = false;
			}
			m_backButtonLabel.enabled = true;
			switch( scene_no ) {
			case SceneNo.SortieConfirmation://  出撃確認
				m_backButtonLabel.text = "出撃確認";
				break;
			default:
				m_backButtonLabel.text = "戻る";
				break;
			}
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	タイトル設定(現在タイトルをプッシュする再設定)
	*/
	public void Push( string name, EventDelegate.Callback cb )
	{
		// The label's current text and m_callback are saved, not whatever handler the back button
		// holds at this moment.
		m_titleStatck.Push( new TitleStack( m_titleLable.text, m_callback ) );
		SetTitle( name, cb );
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	タイトル復元（プッシュされていたタイトルをポップする）
	*/
	public void Pop()
	{
		// Stack<T>.Pop throws InvalidOperationException when nothing was pushed. If the saved
		// callback was null, SetTitle restores only the text and the pushed screen's back handler
		// stays bound.
		TitleStack t = m_titleStatck.Pop();
		SetTitle( t.TitleText, t.Callback );
	}

	// 以下「TitleStackクラス」はこのクラスでのみ使用する情報保持用クラス。
	//
	//					↓↓↓↓↓↓↓↓↓↓↓
	private class TitleStack
	{
		private string m_titleText;
		private EventDelegate.Callback m_callback;

		public TitleStack( string name, EventDelegate.Callback cb )
		{
			m_titleText = name;
			m_callback = cb;
		}

		public string TitleText{
			get{ return m_titleText; }
		}

		public EventDelegate.Callback Callback{
			get{ return m_callback; }
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	ボタンの種別
	*/
	public enum ButtonType
	{
		None = 0,			// ボタンなし
		Back = 1,			// 戻りボタンのみ
		Home = 2,			// 全部なし
		NoItem = 3,			// チームボタンのみなし
		NoItemAndNoBack = 4,// チームボタンと戻るボタンなし
		CommentCheck = 5,	// コメント見るボタン
		CommentSend = 6,	// コメントを送るボタン
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	アニメーション終了時のコールバック
	*/
	public delegate void CallBack();

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	ボタンの設定
	*/
	public void SetButtonType( ButtonType type, string commentUrl="" )
	{
		// Each call first restores a baseline (board shown, team button shown, comment button
		// hidden) and the switch then changes only what differs from it. A value outside the enum
		// leaves the back button as it was.
		m_boardObj.SetActive( true );
		m_itemBController.gameObject.SetActive( true );
		m_commentBController.gameObject.SetActive( false );
		switch( type ) {
		case ButtonType.None:		// ボタンなし
			m_backButton.gameObject.SetActive( false );
			break;
		case ButtonType.Back:		// 戻りボタンのみ
			m_backButton.gameObject.SetActive( true );
			break;
		case ButtonType.Home:		// 全部なし
			m_backButton.gameObject.SetActive( false );
			m_boardObj.SetActive( false );
			break;
		case ButtonType.NoItem:		// チームボタンのみなし
			m_backButton.gameObject.SetActive( true );
			m_itemBController.gameObject.SetActive( false );
			break;
		case ButtonType.NoItemAndNoBack:// チームボタンと戻るボタンなし
			m_backButton.gameObject.SetActive( false );
			m_itemBController.gameObject.SetActive( false );
			break;
		case ButtonType.CommentCheck:	// コメントを見る
			m_backButton.gameObject.SetActive( true );
			// The comment button appears only when a URL is given; with an empty URL it stays
			// hidden and m_commentUrl keeps its older value.
			if( string.IsNullOrEmpty( commentUrl ) ) {
				m_commentBController.gameObject.SetActive( false );
			} else {
				m_commentBController.gameObject.SetActive( true );
				UILabel label = m_commentBController.GetComponentInChildren<UILabel>();
				if( label != null ) {
					label.text = LanguageManager.getText( "コメントを見る" );
				}
				m_commentUrl = commentUrl;
			}
			m_itemBController.gameObject.SetActive( false );
			break;
		case ButtonType.CommentSend:		// コメントを送るを見る
			m_backButton.gameObject.SetActive( true );
			if( string.IsNullOrEmpty( commentUrl ) ) {
				m_commentBController.gameObject.SetActive( false );
			} else {
				m_commentBController.gameObject.SetActive( true );
				UILabel label = m_commentBController.GetComponentInChildren<UILabel>();
				if( label != null ) {
					label.text = LanguageManager.getText( "コメントを送る" );
				}
				m_commentUrl = commentUrl;
			}
			m_itemBController.gameObject.SetActive( false );
			break;
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	チーム更新ダイアログ表示(ユーザーデータのセーブが必要なら再読込)
	*/
	public void OnItemButton()
	{
		// When GiftBox is present and flags changed save data, opening the dialog waits for the
		// server response in LoadSaveDataResponse.
		if( GiftBox.Ref != null ) {
			if( GiftBox.Ref.SaveDataUpdate ) {
				// サーバーからセーブデータ取得
				GssSiteSystem.GameConnectProt.load_save_data_Q param = new GssSiteSystem.GameConnectProt.load_save_data_Q();
				GssSiteServer.Connect<GssSiteSystem.GameConnectProt.load_save_data_R>( param, LoadSaveDataResponse );
			} else {
				OpenItemDiaLog();
			}
		} else {
			OpenItemDiaLog();
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	チーム更新ダイアログの表示
	*/
	private void OpenItemDiaLog(){
		// Each call overwrites m_teamRepairDialog, and the close callback reads that field when it
		// runs, so both it and OnDestroy reach only the newest dialog.
		m_teamRepairDialog = Instantiate( m_teamRepairDialogPrefab ) as GameObject;
		m_teamRepairDialog.transform.parent = SceneManager.currentSceneObject.transform;
		m_teamRepairDialog.transform.localPosition = Vector3.zero;
		m_teamRepairDialog.transform.localScale = Vector3.one;
		// TeamRepair.Ref is read right after the dialog is instantiated, and its close callback
		// destroys the dialog.
		TeamRepair.Ref.m_closeCB = delegate() {
			Destroy( m_teamRepairDialog );
		};
	}

	//　セーブデータ取得終了
	private void LoadSaveDataResponse( GssSiteSystem.GameConnect.GssProtocolBase cR )
	{
		GssSiteSystem.GameConnectError gcE = cR._error;
		// On a connection error this branch does nothing, so the dialog is not opened.
		if(gcE != GssSiteSystem.GameConnectError.NONE ){ // ERROR
		} else {
			GssSiteSystem.GameConnect.GssProtocolBase resP = (GssSiteSystem.GameConnect.GssProtocolBase)cR;
			GssSiteSystem.GameConnectProt.load_save_data_R r = (GssSiteSystem.GameConnectProt.load_save_data_R)resP;
			// Only the first save_data entry is stored; when result is not 1 the dialog still
			// opens with the data already held.
			if( r.result == 1 ) {	// 取得成功
				StorageData.SetDownloadUserData( r.save_data[0] );
			}
			OpenItemDiaLog();
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	TEAM編成でオブジェクトを削除するか、現在のシーン削除
	*/
	private void CurrentDestroy()
	{
		// Only one action runs, chosen in this order: TeamOrganization saves the team, otherwise
		// GiftBox reloads save data, otherwise the current scene is destroyed.
		if( TeamOrganization.Ref != null ) {
			TeamOrganization.Ref.SaveTeam();
		} else if( GiftBox.Ref != null ) {
			GiftBox.Ref.LoadSaveData();
		} else {
			SceneManager.CurrentSceneDestroy();
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	チームボタンの休止状態を変更
	*/
	public void ItemButtonSuspend( bool flag )
	{
		// Suspending sets suspend before isEnabled, resuming sets isEnabled first; either way the
		// button ends with suspend equal to flag and isEnabled equal to its inverse.
		if( flag == true ) {
			m_itemBController.suspend = flag;
			m_itemBController.isEnabled = !flag;
		} else {
			m_itemBController.isEnabled = !flag;
			m_itemBController.suspend = flag;
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	戻るボタンの休止状態を変更
	*/
	public void BackButtonSuspend(bool flag)
	{
		if (flag == true) {
			m_backButtonController.suspend = flag;
			m_backButtonController.isEnabled = !flag;
		} else {
			m_backButtonController.isEnabled = !flag;
			m_backButtonController.suspend = flag;
		}
		// Besides the controller, the UIButton component itself is switched, so a suspended back
		// button also stops reacting as a button.
		m_backButton.enabled = !flag;
	}

	//---------------------------------------------------------------------------------------
	/*! 
	* @brief	チームボタンのエフェクトのオンオフ
	*/
	public void ItemButtonEffectEnable( bool flag )
	{
		// A call with the current state does nothing, so enabling again does not restart an effect
		// tween that is already running.
		if( m_isEffect != flag ) {
			if( flag ) {
				m_effectObj.SetActive( true );
				m_effectTW.enabled = true;
				m_effectTW.ResetToBeginning();
			} else {
				m_effectObj.SetActive( false );
				m_effectTW.enabled = false;
			}
			m_isEffect = flag;
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	*	@brief 上部表示のON/OFF管理 
	*/ 
	public void TitleMove( bool flag )
	{
		TitleMove( flag, null );
	}

	//---------------------------------------------------------------------------------------
	/*! 
	*	@brief 上部表示のON/OFF管理(アニメーション終了後に実行するコールバック処理指定) 
	*/ 
	public void TitleMove( bool flag, CallBack cb )
	{
		// Both tweens restart from their beginning with the same duration, so a call made
		// mid-animation jumps to the start instead of reversing from the current position.
		if( flag ) {
			m_titleTw.from = m_hidePos;
			m_titleTw.to = m_displayPos;
			m_titleTwAlpha.from = 0.0f;
			m_titleTwAlpha.to = 1.0f;
			m_titleTw.duration = m_titleTwDuration;
		} else {
			m_titleTw.from = m_displayPos;
			m_titleTw.to = m_hidePos;
			m_titleTwAlpha.from = 1.0f;
			m_titleTwAlpha.to = 0.0f;
			m_titleTw.duration = m_titleTwDuration;
		}
		m_titleTw.enabled = true;
		m_titleTw.ResetToBeginning();
		m_titleTwAlpha.duration = m_titleTwDuration;
		m_titleTwAlpha.enabled = true;
		m_titleTwAlpha.ResetToBeginning();
		m_FinishCB = cb;
		// EventDelegate.Set replaces any earlier onFinished handlers. Only the position tween
		// reports completion; the alpha tween's end is not watched.
		EventDelegate.Set( m_titleTw.onFinished, HideFinish );
	}

	// TitleMove を呼んだ時には、
	// アニメーションの終了を見て戻ってくる処理
	public void HideFinish() {
		if( m_FinishCB != null ) {
			m_FinishCB();
		}
	}

	//---------------------------------------------------------------------------------------
	/*! 
	*	@brief 名前の表示場所を低く設定する
	*/
	public void SetTitleLabelLowHeight()
	{
		// Only the stored positions change; the label moves to the new height at the next
		// TitleMove. With the defaults, y goes from 62 to 28 for both positions.
		m_displayPos = new Vector3( m_displayPos.x, m_titleLabelLowHeight, m_displayPos.z );
		m_hidePos = new Vector3( m_hidePos.x, m_titleLabelLowHeight, m_hidePos.z );
	}

	//---------------------------------------------------------------------------------------
	/*! 
	*	@brief 影スプライトの表示状態
	*/
	public bool DispMinimapShadow{
		// Write-only; it just switches the shadow sprite's visibility.
		set{ m_minimapShadowSprite.enabled = value; }
	}

	//---------------------------------------------------------------------------------------
	/*! 
	*	@brief コメントボタン　押下時処理
	*/
	public void OnCommentButton()
	{
		// URL生成
		GssSiteSystem.GameConnectUrlmake urlmake = new GssSiteSystem.GameConnectUrlmake();
		// The web view address is built from the head for m_commentUrl together with the player's
		// user id and auth key.
		string url = urlmake.makeURI( GssSiteServer.WebviewUrlHead( m_commentUrl ), StorageData.MyUserId, StorageData.MyUserAuthKey );
		WebviewDispOn( url );
		urlmake = null;
	}
	private void WebviewDispOn( string url )
	{
		// An empty URL is ignored, and nothing opens while a web view is already shown.
		if( !string.IsNullOrEmpty( url ) ) {
			DispLog.D( "Webview URL= <"+url+">", true );
			if( !UIWebViewScript.IsDisp ) {
				UIWebViewScript.OpenWebView( url, true );
			}
		}
	}
	private void WebviewDispOff( )
	{
		// Closes the web view only when one is shown.
		if( UIWebViewScript.IsDisp ) {
			UIWebViewScript.CloseWebView();
		}
	}
}
