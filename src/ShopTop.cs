/*
 * Builds and runs the shop's top menu. Start trims the inspector label list according to build
 * flags, instantiates one list item per remaining label in a vertical column, and wires each
 * item's select callback to OnSelectList with its array index as id. It then plays the show
 * tweens. OnSelectList dispatches on the label text to web views, scene pushes or test gasha
 * result sequences, and closing plays the hide tweens, whose finish callback destroys this object.
 * Update keeps the badge on the 'ガシャ' entry in step with StorageData.GashaCheck.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GssSiteSystem;

public class ShopTop : MonoBehaviour {
	public GameObject m_teamTopListItem;	// メニューアイテムプレハブ
	public GameObject m_listgrid;	// リストグリッド
	public float m_listSizeY;	// アイテム1つの縦サイズ
	public string[] m_listMenu;	// メニュー一覧
	public GameObject[] m_twObject;	// トゥイーン
	public UISprite m_mask;	// マスク用（表示時OFF）
	public int m_listNum = 5;	// リストアイテム数
	
	public int[] m_testGashaNo;

	private GameObject[] m_listObject;	// リスト化するオブジェクト
	private TopMenuListItem[] m_menuListItem;	// クラス
	private bool m_firstCallBack;
	
	/// <summary>
	/// -1 means the 'ガシャ' entry has not been found yet; Update searches again on each frame until
	/// it is found.
	/// </summary>
	private int m_gashaIndex = -1;
	
	private static ShopTop m_instance;
	/// <summary>
	/// Lazily cached: FindObjectOfType returns an active ShopTop in the scene or null, and a null
	/// result is looked up again on the next access.
	/// </summary>
	public static ShopTop Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = GameObject.FindObjectOfType<ShopTop>();
			}
			return m_instance;
		}
	}
	
	void Start()
	{
		// The list is filtered in every case except a non-judge debug build. There the inspector
		// list and m_listNum are used unchanged, so m_listNum must not exceed the list's length.
		if( AppMainScript.isJudgeVersion || !Debug.isDebugBuild )
		{
		string[] bkListMenu = m_listMenu;
		// _listMenu holds the labels to remove: all five when isJudgeVersion runs outside debug,
		// only the coin-purchase label in a judge debug build, and the four presentation labels in
		// a non-judge release build.
		string[] _listMenu = new string[]{ "ハロコイン購入","ガシャ獲得演出","ガシャ確定演出","ガシャ3D演出","ガシャ3D１０連演出" };
			
		if( AppMainScript.isJudgeVersion && Debug.isDebugBuild )
			_listMenu = new string[]{ "ハロコイン購入" };
		
		if( !AppMainScript.isJudgeVersion && !Debug.isDebugBuild )
			_listMenu = new string[]{ "ガシャ獲得演出","ガシャ確定演出","ガシャ3D演出","ガシャ3D１０連演出" };
		
		// The first pass counts survivors. For example, the inspector list [A, 'ガシャ獲得演出', B] in a
		// non-judge release build gives 3 - 1 = 2.
		int _ln = m_listMenu.Length;
		for( int i=0;i<m_listMenu.Length;i++ )
		{
			for( int j=0;j<_listMenu.Length;j++ )
			{
				if( m_listMenu[i] == _listMenu[j] )
					_ln--;
			}
		}
		
		m_listMenu = new string[ _ln ];
		
		// 配列作成
		int _jsnt = 0;
		// The second pass copies the labels not found in _listMenu, keeping their original order,
		// so the example yields [A, B].
		for( int i=0;i<bkListMenu.Length;i++ )
		{
			bool _fractal = false;
			for( int j=0;j<_listMenu.Length;j++ )
			{
				if( bkListMenu[i] == _listMenu[j] )
				{
					_fractal = true;
					break;
				}
			}
			
			if( _fractal )
				continue;
			
			m_listMenu[_jsnt++] = bkListMenu[i];
		}
		
		// The item count follows the filtered list, so the creation loop below stays within
		// m_listMenu.
		m_listNum = m_listMenu.Length;
		}
		
		m_listObject = new GameObject[ m_listNum ];
		m_menuListItem = new TopMenuListItem[ m_listObject.Length ];
		for( int i=0;i<m_listNum;i++ )
		{
			// インスタンス生成
			m_listObject[i] = Instantiate( m_teamTopListItem ) as GameObject;
			m_listObject[i].layer = gameObject.layer;
			m_listObject[i].transform.parent = m_listgrid.transform;
			m_listObject[i].transform.localScale = Vector3.one;
			m_listObject[i].transform.localRotation = Quaternion.Euler( new Vector3( 0,0,0 ) );
			// Items stack downward from the grid origin: with m_listSizeY = 80, item 2 sits at y =
			// -160.
			m_listObject[i].transform.localPosition = new Vector3( 0,(i*(-m_listSizeY)),0 );
			// クラス
			m_menuListItem[i] = m_listObject[i].GetComponent<TopMenuListItem>();
			m_menuListItem[i].LabelText = m_listMenu[i];
			// The id is the array index, which OnSelectList uses to look the label back up in
			// m_listMenu.
			m_menuListItem[i].uniqID = i;
			// コールバック
			m_menuListItem[i].itemSelectCB = OnSelectList;
			
			// バッジ
			m_menuListItem[i].BadgeAnimeSwich( false );
			// Badges start off; Update and DisplayFinish switch them on later.
			m_menuListItem[i].BadgeEnable( false );
		}
		
		// 表示
		ScreenDisplay();
	}
	
	void Update()
	{
		// ユーザー情報があれば
		if( StorageData.m_gashaData != null )
		{
			// 配列番号を取得（通常検索後保持）
			if( m_gashaIndex == -1 )
			{
				for( int i=0;i<m_listMenu.Length;i++ )
				{
					if( "ガシャ" == m_listMenu[i] )
					{
						m_gashaIndex = i;
						break;
					}
				}
			}
			
			// Runs on each frame while gasha data exists, so the badge tracks GashaCheck without
			// needing any event.
			bool _activeFlag = StorageData.GashaCheck();
			
			// バッジ
			if( m_gashaIndex != -1 )
			{
				m_menuListItem[m_gashaIndex].BadgeAnimeSwich( _activeFlag );
				m_menuListItem[m_gashaIndex].BadgeEnable( _activeFlag );
			}
		}
	}
	
	// メニュー選択イベント
	private void OnSelectList( int uniqID )
	{
		// uniqID is the index assigned in Start, so the branch depends only on the label text; a
		// label that matches no branch does nothing.
		string _nm = m_listMenu[uniqID];
		// ガシャ
		if( _nm == "ガシャ" )
		{
			CBwv_GashaTop();
		}
		// ハロコイン購入
		else if( _nm == "ハロコイン購入" )
		{
			// Selecting the scene already shown only closes the menu. Otherwise the scene is
			// pushed, and the transition's hide ends by running CurrentDestroy.
			if( SceneManager.currentSceneNo != SceneNo.BuyHaroCoin )
			{
				SceneManager.Push( SceneNo.BuyHaroCoin );
				ScreenSwitchingDirecting.Ref.ScreenHide( CurrentDestroy );
				ScreenHide();
			}
			else
			{
				ScreenHide();
			}
		}
		// アイテム購入
		else if( _nm == "アイテム購入" )
		{
			CBwv_ShopTop();
		}
		// プレゼントボックス
		else if( _nm == "プレゼントBOX" )
		{
			OnPushPresentBox();
		}
		// 交換所
		else if( _nm == "交換所" )
		{
			CBwv_BarterTop();
		}
		
		// デバッグ用ガシャ演出表示
		// 演出１
		else if( _nm == "ガシャ獲得演出" )
		{
			if( SceneManager.currentSceneNo != SceneNo.GashaGetPlay )
			{
				SceneManager.Push( SceneNo.GashaGetPlay );
				ScreenSwitchingDirecting.Ref.ScreenHide( CurrentDestroy );
				ScreenHide();
			}
			else
			{
				ScreenHide();
			}
		}
		// 演出2
		else if( _nm == "ガシャ確定演出" )
		{
			if( SceneManager.currentSceneNo != SceneNo.GashaNextDecisionPlay )
			{
				SceneManager.Push( SceneNo.GashaNextDecisionPlay );
				ScreenSwitchingDirecting.Ref.ScreenHide( CurrentDestroy );
				ScreenHide();
			}
			else
			{
				ScreenHide();
			}
		}
		else if( _nm == "ガシャ3D演出" )
		{
			if( SceneManager.currentSceneNo != SceneNo.GashaDirecting )
			{
				// リスト作成
				StorageData.m_gashaResult = new StorageData.GashaResult();
				
				// Builds a one-item test result from the first entry of m_testGashaNo. The scene
				// change waits for GashaGetTexLoadEnd, which runs after the textures load.
				StorageData.m_gashaResult.m_items = new StorageData.GashaResultItem[1];
				StorageData.m_gashaResult.m_gashaDataNum = 1;
				for( int i=0;i<StorageData.m_gashaResult.m_items.Length;i++ )
				{
					StorageData.m_gashaResult.m_items[i] = new StorageData.GashaResultItem();
					StorageData.m_gashaResult.m_items[i].m_num = 1;
					StorageData.m_gashaResult.m_items[i].m_type = StorageData.ItemType.Msm;
					StorageData.m_gashaResult.m_items[i].m_id = m_testGashaNo[0];
				}
				
				// ガシャ演出テクスチャを読み込む
				GashaGetPlay.LoadTexture( StorageData.m_gashaResult.m_items,GashaGetTexLoadEnd );
				// ScreenHideEmpty is passed instead of CurrentDestroy because GashaGetTexLoadEnd
				// destroys the current scene, not the end of the hide transition.
				ScreenSwitchingDirecting.Ref.ScreenHide( ScreenHideEmpty );
				ScreenHide();
			}
			else
			{
				ScreenHide();
			}
		}
		else if( _nm == "ガシャ3D１０連演出" )
		{
			if( SceneManager.currentSceneNo != SceneNo.GashaDirecting )
			{
				// リスト作成
				StorageData.m_gashaResult = new StorageData.GashaResult();
				
				// In the ten-item variant, item i takes m_testGashaNo[i], so that array needs at
				// least ten entries.
				StorageData.m_gashaResult.m_items = new StorageData.GashaResultItem[10];
				StorageData.m_gashaResult.m_gashaDataNum = 10;
				
				int[] _keys0 = new int[ StorageData.m_msBaseParamDict.Keys.Count ];
				int[] _keys1 = new int[ StorageData.m_pilotBaseParamDict.Keys.Count ];
				
				StorageData.m_msBaseParamDict.Keys.CopyTo(_keys0,0);
				StorageData.m_pilotBaseParamDict.Keys.CopyTo(_keys1,0);
				
				for( int i=0;i<StorageData.m_gashaResult.m_items.Length;i++ )
				{
					StorageData.m_gashaResult.m_items[i] = new StorageData.GashaResultItem();
					StorageData.m_gashaResult.m_items[i].m_num = 1;
					StorageData.m_gashaResult.m_items[i].m_type = StorageData.ItemType.Msm;
					StorageData.m_gashaResult.m_items[i].m_id = m_testGashaNo[i];
				}
				
				// ガシャ演出テクスチャを読み込む
				GashaGetPlay.LoadTexture( StorageData.m_gashaResult.m_items,GashaGetTexLoadEnd );
				// A short loading indicator is shown while the ten textures load.
				LoadingManager.Ref.LoadingEnable( LoadingManager.LOADTYPE.Short );
				ScreenSwitchingDirecting.Ref.ScreenHide( ScreenHideEmpty );
				ScreenHide();
			}
			else
			{
				ScreenHide();
			}
		}
	}
	
	// ガシャ演出用
	private void ScreenHideEmpty()
	{
		// Runs the same save steps as CurrentDestroy but has no scene-destroy fallback.
		if( TeamOrganization.Ref != null )
		{
			TeamOrganization.Ref.SaveTeam();
		}
		else if( GiftBox.Ref != null )
		{
			GiftBox.Ref.LoadSaveData();
		}
	}
	
	private static void GashaGetTexLoadEnd()
	{
		// Static texture-load callback: it pushes the presentation scene, then destroys the
		// current one.
		SceneManager.Push( SceneNo.GashaDirecting );
		SceneManager.CurrentSceneDestroy();
	}
	
	// 戻るボタン
	public void OnSelectBack()
	{
		ScreenHide();
	}
	
	// 演出系
	public void ScreenDisplay()
	{
		// Only the first matching tween gets the finish callback, and later ones have theirs
		// cleared, so DisplayFinish runs once per show. ScreenHide shares this flag and resets it
		// the same way.
		m_firstCallBack = true;
	
		foreach( GameObject obj in m_twObject )
		{
			TweenPosition[] twl = obj.GetComponents<TweenPosition>();
			
			foreach( TweenPosition ob in twl )
			{
				if( ob.tweenGroup == 0 )
				{
					// Each group-0 tween runs with the transition duration and restarts from its
					// beginning.
					ob.duration = ScreenSwitchingDirecting.Ref.m_duration;
					ob.enabled = true;
					ob.ResetToBeginning();
					if( m_firstCallBack )
					{
						EventDelegate.Set( ob.onFinished,DisplayFinish );
						m_firstCallBack = false;
					}
					else
					{
						ob.onFinished.Clear();
					}
				}
			}
		}
	}
	public void ScreenHide()
	{
		m_firstCallBack = true;
	
		foreach( GameObject obj in m_twObject )
		{
			TweenPosition[] twl = obj.GetComponents<TweenPosition>();
			
			foreach( TweenPosition ob in twl )
			{
				if( ob.tweenGroup == 1 )
				{
					ob.duration = ScreenSwitchingDirecting.Ref.m_duration;
					ob.enabled = true;
					ob.ResetToBeginning();
					if( m_firstCallBack )
					{
						// HideFinish destroys this whole object when the first group-1 tween ends.
						EventDelegate.Set( ob.onFinished,HideFinish );
						m_firstCallBack = false;
					}
					else
					{
						ob.onFinished.Clear();
					}
				}
			}
		}
		
		// The mask is switched off as soon as hiding starts.
		m_mask.enabled = false;
	}
	/// <summary>
	/// Checks run in order. The bulletin screen number is cleared if present, then the team is
	/// saved if a team screen exists, otherwise the gift box data is loaded. The current scene is
	/// destroyed only when neither exists.
	/// </summary>
	private void CurrentDestroy()
	{
		if( Bulletins.Ref != null )
		{
			Bulletins.Ref.ScreenNumberClear();
		}
		
		if( TeamOrganization.Ref != null )
		{
			TeamOrganization.Ref.SaveTeam();
		}
		else if( GiftBox.Ref != null )
		{
			GiftBox.Ref.LoadSaveData();
		}
		else
		{
			SceneManager.CurrentSceneDestroy();
		}
	}
	public void HideFinish()
	{
		Destroy( this.gameObject );
	}

	// 外部ウェブページログインへ
	private void CBwv_GashaTop()
	{
		GameConnectUrlmake _url = new GameConnectUrlmake();
		// The URI combines the web view path with the user id and auth key; the three CBwv methods
		// differ only in that path.
		string _uri = _url.makeURI( GssSiteServer.WebviewUrlHead("/wv/gasha/index.php/"),StorageData.MyUserId,StorageData.MyUserAuthKey );
		WebviewDispOn(_uri);
		_url = null;
	}
	private void CBwv_ShopTop()
	{
		GameConnectUrlmake _url = new GameConnectUrlmake();
		string _uri = _url.makeURI( GssSiteServer.WebviewUrlHead("/wv/shop/index.php/"),StorageData.MyUserId,StorageData.MyUserAuthKey );
		WebviewDispOn(_uri);
		_url = null;
	}
	private void OnPushPresentBox()
	{
		ScreenSwitch.GotoScene( SceneNo.GiftBox,string.Empty );
	}
	private void CBwv_BarterTop()
	{
		GameConnectUrlmake _url = new GameConnectUrlmake();
		string _uri = _url.makeURI( GssSiteServer.WebviewUrlHead("/wv/event/exchange_list.php/"),StorageData.MyUserId,StorageData.MyUserAuthKey );
		WebviewDispOn(_uri);
		_url = null;
	}
	private void WebviewDispOn(string url)
	{
		// An empty URI is ignored, and a web view that is already shown is not reopened.
		if( !string.IsNullOrEmpty( url ) )
		{
			DispLog.D("Webview open",true);
			if( UIWebViewScript.IsDisp == false ) UIWebViewScript.OpenWebView(url,true);
		}
	}
	private void WebviewDispOff()
	{
		if( UIWebViewScript.IsDisp ) UIWebViewScript.CloseWebView();
	}
	
	// 完了処理
	private void DisplayFinish()
	{
		// Once the show tweens end, each item's badge animation is switched on; badge visibility
		// stays as Update sets it.
		for( int i=0;i<m_menuListItem.Length;i++ )
		{
			m_menuListItem[i].BadgeAnimeSwich( true );
		}
	}
}
