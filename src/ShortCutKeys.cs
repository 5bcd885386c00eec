/*
 * Runs the shortcut bar. On each frame it sets the home, team, shop and other badges from
 * StorageData. Its buttons open or toggle the team, shop and other menus, or push the quest and
 * my-page scenes. Each menu prefab is instantiated under the current scene object on the first
 * press, a second press hides it, and TopMenuRefresh hides the rest so only one stays open.
 * Leaving for a scene hides every open menu, then saves or destroys the current scene, either
 * directly or after the transition.
 */
using UnityEngine;

public class ShortCutKeys : MonoBehaviour {
	
	// インスタンス
	private static ShortCutKeys m_instance;
	
	public GameObject m_teamTopPrefab;		// チームメニュートッププレハブ
	public GameObject m_otherMenuTopPrefab;	// その他メニュートッププレハブ
	public GameObject m_shopTopPrefab;		// ショップトッププレハブ
	
	// バッジ
	public UISprite m_homeBadge;
	public UISprite m_teamBadge;
	public UISprite m_shopBadge;
	public UISprite m_otherBadge;
	// バッジ内ラベル
	public UILabel m_homeLabel;
	public UILabel m_teamLabel;
	public UILabel m_shopLabel;
	public UILabel m_otherLabel;
	
	public GameObject[] m_shortCutButton;
	public GameObject m_bulletins;
	
	/// <summary>
	/// Instances of the three menus. Unity's == reports a destroyed object as null, so these read
	/// null again once a menu has been destroyed.
	/// </summary>
	private GameObject m_teamTopObj;
	private GameObject m_otherMenuTopObj;
	private GameObject m_shopTopObj;
	
	/// <summary>
	/// Filled on the first suspend call with all child button controllers, inactive ones included;
	/// buttons added later are not in this cache.
	/// </summary>
	private UIButtonControllerScript[] m_buttonControllers;
	
	// クエスト選択（デバッグ用）
	public QuestSelection.SelectType m_debugQuestSelectType;
	public QuestSelection.MissionType m_debugQuestMissionType;
	public int m_debugQuestId;


	// インスタンスをパブリックにする
	public static ShortCutKeys Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = GameObject.FindObjectOfType<ShortCutKeys>();
			}
			return m_instance;
		}
	}
	
	void Start () {
		// バッジ
		HomeBadgeEnable( false );
		TeamBadgeEnable( false );
		ShopBadgeEnable( false );
		OtherBadgeEnable( false );
	}
	
	void Update () {
		// ユーザー情報があれば
		if( StorageData.m_badgeData != null )
		{
			// Badge types 1 and 2 both feed the home badge, which shows if any such entry has num
			// >= 1. Types 4 and 8 set the other and team badges directly, so with duplicate
			// entries the last one wins. Other types are ignored.
			bool _homeFlag = false;
			
			for( int i=0;i<StorageData.m_badgeData.Length;i++ )
			{
				switch( StorageData.m_badgeData[i].badge_type )
				{
					case 1:
						if( StorageData.m_badgeData[i].num >= 1 )
						{
							_homeFlag = true;
						}
						break;
					
					case 2:
						if( StorageData.m_badgeData[i].num >= 1 )
						{
							_homeFlag = true;
						}
						break;
					
					case 4:
						if( StorageData.m_badgeData[i].num >= 1 )
						{
							OtherBadgeEnable( true );
						}
						else
						{
							OtherBadgeEnable( false );
						}
						break;
					
					case 8:
						if( StorageData.m_badgeData[i].num >= 1 )
						{
							TeamBadgeEnable( true );
						}
						else
						{
							TeamBadgeEnable( false );
						}
						break;
					
					default:
						break;
				}
			}
			
		HomeBadgeEnable( _homeFlag );
		}
		
		if( StorageData.m_gashaData != null )
		{
			// The shop badge follows GashaCheck on each frame while gasha data exists.
			bool _activeFlag = StorageData.GashaCheck();
			
			ShopBadgeEnable( _activeFlag );
		}
	}
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　UIボタン機能制限
	//----- ----- ----- ----- ----- -----
	public void AllButtonSuspend( bool flag )
	{
		// 配列取得
		if( m_buttonControllers == null )
		{
			m_buttonControllers = this.gameObject.GetComponentsInChildren<UIButtonControllerScript>( true );
		}
		
		foreach( UIButtonControllerScript buttonScr in m_buttonControllers )
		{
			// In both directions, isEnabled changes only while suspend is true: suspend is raised
			// before disabling and lowered after enabling.
			if( flag )
			{
				buttonScr.suspend		= flag;
				buttonScr.isEnabled		= !flag;
			}
			else
			{
				buttonScr.isEnabled		= !flag;
				buttonScr.suspend		= flag;
			}
		}
	}
	
	public void AllButtonSuspendEasy( bool flag )
	{
		// 配列取得
		if( m_buttonControllers == null )
		{
			m_buttonControllers = this.gameObject.GetComponentsInChildren<UIButtonControllerScript>( true );
		}
		
		foreach( UIButtonControllerScript buttonScr in m_buttonControllers )
		{
			// Same as AllButtonSuspend, but toggles each button's collider instead of isEnabled.
			if( flag )
			{
				buttonScr.suspend			= flag;
				buttonScr.collider.enabled	= !flag;	// コライダーの有効・無効を操作する
			}
			else
			{
				buttonScr.suspend			= flag;
				buttonScr.collider.enabled	= !flag;	// コライダーの有効・無効を操作する
			}
		}
	}
	
	//==============================
	// 各メニューをクリックしたときの反応
	//==============================
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　クエスト
	//----- ----- ----- ----- ----- -----
	public void OnQuestButton()
	{
		bool _teamRet = true;
		// With no team screen the check passes; with one, an invalid team blocks the button
		// entirely.
		if( TeamOrganization.Ref != null )
		{
			_teamRet = TeamOrganization.Ref.CheckTeam();
		}

		if( _teamRet )
		{
			// Pressing the button for the scene already shown just closes any open menu through
			// TopMenuRefresh(null).
			if( SceneManager.currentSceneNo != SceneNo.QuestSelection )
			{
				QuestSelection.SetStartToTop( );
				SceneManager.Push( SceneNo.QuestSelection );
				ScreenHide();
			}
			else
			{
				TopMenuRefresh( null );
			}
		}
	}
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　ユーザー
	//----- ----- ----- ----- ----- -----
	public void OnMyPageButton()
	{
		bool _teamRet = true;
		if( TeamOrganization.Ref != null )
		{
			_teamRet = TeamOrganization.Ref.CheckTeam();
		}

		if( _teamRet )
		{
			if( SceneManager.currentSceneNo != SceneNo.MyPage )
			{
				SceneManager.Push( SceneNo.MyPage );
				ScreenHide();
			}
			else
			{
				TopMenuRefresh( null );
			}
		}
	}
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　チーム
	//----- ----- ----- ----- ----- -----
	public void OnTeamButton()
	{
		// Alpha versions ignore this button.
		if( AppMainScript.isAlphaVersion == false )
		{
			bool _teamRet = true;
			if( TeamOrganization.Ref != null )
			{
				_teamRet = TeamOrganization.Ref.CheckTeam();
			}

			if( _teamRet )
			{
				// The first press creates the menu under the current scene at z = -100; a press
				// while it still exists hides it instead.
				if( m_teamTopObj == null )
				{
					m_teamTopObj = Instantiate( m_teamTopPrefab ) as GameObject;
					m_teamTopObj.transform.parent = SceneManager.currentSceneObject.transform;
					m_teamTopObj.transform.localPosition = new Vector3( 0,0,-100 );
					m_teamTopObj.transform.localScale = Vector3.one;
				}
				else if( m_teamTopObj != null )
				{
					TeamTop.Ref.ScreenHide();
				}
				
				// Hides the other two menus so only this one remains.
				TopMenuRefresh( m_teamTopObj );
			}
		}
	}
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　ショップ
	//----- ----- ----- ----- ----- -----
	public void OnShopButton()
	{
		if( AppMainScript.isAlphaVersion == false )
		{
			bool _teamRet = true;
			if( TeamOrganization.Ref != null )
			{
				_teamRet = TeamOrganization.Ref.CheckTeam();
			}

			if( _teamRet )
			{
				if( m_shopTopObj == null )
				{
					m_shopTopObj = Instantiate( m_shopTopPrefab ) as GameObject;
					m_shopTopObj.transform.parent = SceneManager.currentSceneObject.transform;
					m_shopTopObj.transform.localPosition = new Vector3( 0,0,-100 );
					m_shopTopObj.transform.localScale = Vector3.one;
				}
				else if( m_shopTopObj != null )
				{
					ShopTop.Ref.ScreenHide();
				}
				
				TopMenuRefresh( m_shopTopObj );
			}
		}
	}
	
	//----- ----- ----- ----- ----- -----
	// ▼▼↓　その他メニュー
	//----- ----- ----- ----- ----- -----
	public void OnMenuButton()
	{
		if( AppMainScript.isAlphaVersion == false )
		{
			bool _teamRet = true;
			if( TeamOrganization.Ref != null )
			{
				_teamRet = TeamOrganization.Ref.CheckTeam();
			}

			if( _teamRet )
			{
				if( m_otherMenuTopObj == null )
				{
					m_otherMenuTopObj = Instantiate( m_otherMenuTopPrefab ) as GameObject;
					m_otherMenuTopObj.transform.parent = SceneManager.currentSceneObject.transform;
					m_otherMenuTopObj.transform.localPosition = new Vector3( 0,0,-100 );
					m_otherMenuTopObj.transform.localScale = Vector3.one;
				}
				else if( m_otherMenuTopObj != null )
				{
					OtherMenuTop.Ref.ScreenHide();
				}
				
				TopMenuRefresh( m_otherMenuTopObj );
			}
		}
	}
	
	/// <summary>
	/// Hides every open menu except exclusionObj; passing null hides all of them.
	/// </summary>
	private void TopMenuRefresh( GameObject exclusionObj )
	{
		if( m_otherMenuTopObj != null && m_otherMenuTopObj != exclusionObj )
		{
			OtherMenuTop.Ref.ScreenHide();
		}
		if( m_teamTopObj != null && m_teamTopObj != exclusionObj )
		{
			TeamTop.Ref.ScreenHide();
		}
		if( m_shopTopObj != null && m_shopTopObj != exclusionObj )
		{
			ShopTop.Ref.ScreenHide();
		}
	}
	
	/// <summary>
	/// Closes all menus, then runs CurrentDestroy after the transition's hide, or runs the same
	/// steps inline when no transition object exists.
	/// </summary>
	private void ScreenHide()
	{
		if( m_teamTopObj != null )
		{
			TeamTop.Ref.ScreenHide();
		}
		if( m_otherMenuTopObj != null )
		{
			OtherMenuTop.Ref.ScreenHide();
		}
		if( m_shopTopObj != null )
		{
			ShopTop.Ref.ScreenHide();
		}

		// インスタンスがなければ普通に切り替え
		if( ScreenSwitchingDirecting.Ref != null )
		{
			ScreenSwitchingDirecting.Ref.ScreenHide( CurrentDestroy );
		}
		else
		{
			if( Bulletins.Ref != null )
			{
				Bulletins.Ref.ScreenNumberClear();
			}
			
			// Only one of these runs: a team screen takes precedence over the gift box, and the
			// scene is destroyed only when neither exists.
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
	}
	
	// 遷移用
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
	
	//==============================
	// バッジ系
	//==============================
	public void HomeBadgeEnable( bool flag )
	{
		// The label inside each badge is toggled together with its sprite.
		m_homeBadge.enabled = flag;
		m_homeLabel.enabled = flag;
	}
	public void TeamBadgeEnable( bool flag )
	{
		m_teamBadge.enabled = flag;
		m_teamLabel.enabled = flag;
	}
	public void ShopBadgeEnable( bool flag )
	{
		m_shopBadge.enabled = flag;
		m_shopLabel.enabled = flag;
	}
	public void OtherBadgeEnable( bool flag )
	{
		m_otherBadge.enabled = flag;
		m_otherLabel.enabled = flag;
	}
	
	/// <summary>
	/// Shows or hides all shortcut buttons, and separately the bulletin object.
	/// </summary>
	public void ShortCutKeyActive( bool flag,bool bulletin_flag )
	{
		for( int i=0;i<m_shortCutButton.Length;i++ )
		{
			m_shortCutButton[i].SetActive( flag );
		}
		
		m_bulletins.SetActive( bulletin_flag );
	}
	/// <summary>
	/// Leaves active only the button whose GameObject is named 'Other'.
	/// </summary>
	public void MenuKeyOnly()
	{
		for( int i=0;i<m_shortCutButton.Length;i++ )
		{
			// Othersのみ有効
			if( m_shortCutButton[i].name == "Other" )
			{
				m_shortCutButton[i].SetActive( true );
			}
			else
			{
				m_shortCutButton[i].SetActive( false );
			}
		}
	}
	
	// メニューを開いているかどうかの判定
	public bool IsMenuOpened
	{
		get
		{
			// True while any of the three menu instances still exists.
			if( m_teamTopObj != null ||
				m_otherMenuTopObj != null ||
				m_shopTopObj != null )
			{
				return true;
			}
			return false;
		}
	}
}
