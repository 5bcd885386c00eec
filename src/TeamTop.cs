/*
 * Builds a vertical menu of list rows from a prefab, labelling each row from m_listMenu and giving
 * it its index as uniqID. A row press comes back to OnSelectList, which dispatches on the row's
 * label. Navigation entries push a scene, ask ScreenSwitchingDirecting to hide the old screen with
 * CurrentDestroy as its callback, and start this menu's hide tweens. Test entries build sample
 * responses and open a directing scene or a login bonus popup. ScreenDisplay and ScreenHide play
 * tween groups 0 and 1 and share m_firstCallBack, so one tween per pass reports completion to
 * DisplayFinish or HideFinish.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

public class TeamTop : MonoBehaviour {

	public GameObject m_teamTopListItem;
	public GameObject m_listgrid;
	/// <summary>
	/// Row count. Start forces it to 5 outside debug builds, and m_listMenu must hold at least this
	/// many labels.
	/// </summary>
	public int m_listNum = 5;
	/// <summary>
	/// Vertical spacing between rows in local units. Start uses it to lay the rows out.
	/// </summary>
	public float m_listSizeY;
	public string[] m_listMenu;
	/// <summary>
	/// Objects whose TweenPosition components drive the show animation (tweenGroup 0) and the hide
	/// animation (tweenGroup 1).
	/// </summary>
	public GameObject[] m_twObject;
	public UISprite m_mask;
	public GameObject m_loginBonusPrefab;

	private GameObject[] m_listObject;
	private TopMenuListItem[] m_menuListItem;


	/// <summary>
	/// The most recently opened login bonus popup. LoginBonusClose hides only this one.
	/// </summary>
	private LoginBonus m_loginBonusObject;

	/// <summary>
	/// Set true at the start of each show or hide pass. It is cleared once the first matching tween
	/// has been given the finish callback.
	/// </summary>
	private bool m_firstCallBack;
	
	private static TeamTop m_instance = null;

	/// <summary>
	/// TeamTopのシングルトンインスタンスを返します。
	/// </summary>
	public static TeamTop Ref
	{
		get
		{
			// Lazily looked up and cached. Unity's overloaded == treats a destroyed component as
			// null, so a destroyed menu triggers a fresh search. The result is null when no
			// TeamTop exists.
			if( m_instance == null )
			{
				m_instance = FindObjectOfType<TeamTop>();
			}
			
			return m_instance;
		}
	}

	
	// Use this for initialization


	void Start () 
	{
		if( Debug.isDebugBuild == false )
		{
			m_listNum = 5;
		}

		m_listObject = new GameObject[m_listNum];
		m_menuListItem = new TopMenuListItem[m_listObject.Length];

		for(int i = 0;i < m_listNum; i++)
		{
			m_listObject[i] = Instantiate(m_teamTopListItem) as GameObject;
			m_listObject[i].layer = this.gameObject.layer;
			// Parenting under the grid before resetting scale, rotation and position makes those
			// values relative to the grid.
			m_listObject[i].transform.parent = m_listgrid.transform;
			m_listObject[i].transform.localScale = Vector3.one;
			m_listObject[i].transform.localRotation = Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f));
			// Rows stack downward from y = 200. With m_listSizeY 80, the five rows sit at 200,
			// 120, 40, -40 and -120.
			m_listObject[i].transform.localPosition = new Vector3( 0,i * -m_listSizeY + 200,0);
			
			m_menuListItem[i] = m_listObject[i].GetComponent<TopMenuListItem>();
			
			m_menuListItem[i].LabelText = m_listMenu[i];
			// The index doubles as uniqID, which OnSelectList uses to look the label up again in
			// m_listMenu.
			m_menuListItem[i].uniqID = i;
			m_menuListItem[i].itemSelectCB = this.OnSelectList;
			// Badges start switched off. DisplayFinish turns the badge animation on once the show
			// tween ends.
			m_menuListItem[i].BadgeAnimeSwich(false);
			m_menuListItem[i].BadgeEnable(false);
		}

		// Starts the show animation as soon as the rows exist.
		ScreenDisplay();

	}
	
	// Update is called once per frame
	void Update () 
	{
		// Refreshes badge state every frame, passing the rows by ref so it works on the same items
		// Start created.
		StorageData.UpdateBadgeInMenu("カスタマイズ", 8, m_listMenu, ref m_menuListItem);
	}

	void OnSelectList(int uniqID)
	{

		// Dispatch is by label text, so each case string must match an entry of m_listMenu
		// exactly. Any other label falls to default and does nothing.
		switch(m_listMenu[uniqID])
		{
			case "チーム編成":
				// A scene is pushed only when the target scene is not already current. Otherwise
				// the menu simply closes over the screen that is already there.
				if( SceneManager.currentSceneNo != SceneNo.TeamOrganization )
				{
					SceneManager.Push(SceneNo.TeamOrganization);
					TeamOrganization.m_backSceneNo = SceneNo.Invalid;
					// ScreenSwitchingDirecting hides the old screen and then calls CurrentDestroy,
					// while ScreenHide animates this menu away at the same time.
					ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );
					ScreenHide();
				}
				else
				{
					ScreenHide();
				}
				break;
			case "強化":
				if( SceneManager.currentSceneNo != SceneNo.EnhanceBaseList )
				{
					// Unlike the list and sell entries, this entry fixes the back scene to MyPage
					// rather than taking it from the current scene.
					EnhanceBaseList.m_backSceneNo = SceneNo.MyPage;
					SceneManager.Push(SceneNo.EnhanceBaseList);
					ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );
					ScreenHide();
				}
				else
				{
					ScreenHide();
				}
				break;
			case "開発":
				if( SceneManager.currentSceneNo != SceneNo.DevelopSelect )
				{
					SceneManager.Push(SceneNo.DevelopSelect);
					ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );

					ScreenHide();
				}
				else
				{
					ScreenHide();
				}
				break;
			case "リスト":
				if( SceneManager.currentSceneNo != SceneNo.HaveList )
				{
					// Records the current scene before Push so that HaveList can return to it.
					HaveList.m_backSceneNo = SceneManager.currentSceneNo;
					SceneManager.Push(SceneNo.HaveList);
					ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );
					ScreenHide();
				}
				else
				{
					ScreenHide();
				}
				break;
			case "売却":
				if( SceneManager.currentSceneNo != SceneNo.SellList )
				{
					SellList.m_backSceneNo = SceneManager.currentSceneNo;
					SceneManager.Push(SceneNo.SellList);
					ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );
					ScreenHide();
				}
				else
				{
					ScreenHide();
				}
				break;
			case "開発演出テスト":
				int[] material = new int[20]{
					10001,10002,10003,10004,10005,
					20001,20002,20003,20004,20005,
					30001,30002,30003,30004,30005,
					40001,40002,40003,40004,40005
				};
				// Preloads each listed parts texture, then the first battle member's model and
				// parameters, before the directing scene is pushed.
				for( int i=0; i<20; i++ )
				{
					DevelopmentDirecting.LoadPartsTexture( material[i] );
				}
				DevelopmentDirecting.LoadModel( StorageData.BattleMember(0).m_msmId );
				DevelopmentResults.m_developmsparam = StorageData.m_msBaseParamDict[StorageData.BattleMember(0).m_msmId];

				// Test entries push the directing scene and fade out, passing this object and the
				// name of FadeOutEnd, which destroys the current scene.
				SceneManager.Push( SceneNo.DevelopmentDirecting );
				ScreenEffectScript.FadeOutBegin(0.5f, this.gameObject, "FadeOutEnd");

				break;
			
			case "強化演出テストMS成功":
			case "強化演出テストMS大成功":
			case "強化演出テストMS超成功":
				build_up_ms_R TestBuildUpMsResponse = new build_up_ms_R();
				TestBuildUpMsResponse.diff_exp = 0;
				TestBuildUpMsResponse.diff_level = 0;
				TestBuildUpMsResponse.diff_level_cap = 0;
				TestBuildUpMsResponse.ms_data = new s_ms_save_data[1];
				// The sample response carries the save data of the first unit in the battle team,
				// with zero differences.
				TestBuildUpMsResponse.ms_data[0] = StorageData.GetSaveDataMsm(StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[0]);
				EnhanceResults.m_selectType		= EnhanceResults.SelectType.Unit;
				EnhanceResults.BuildUpMsResponse = TestBuildUpMsResponse;

				EnhanceDirecting.LoadModel(StorageData.BattleMember(0).m_msmId, EnhanceDirecting.LoadType.MS);

				int[] msdb = new int[StorageData.m_msBaseParamDict.Keys.Count];
				StorageData.m_msBaseParamDict.Keys.CopyTo(msdb, 0);
				int itemrand = 0;
				itemrand = Random.Range(0, msdb.Length);
				int[] matId = new int[10];
				for( int i=0;i<10;i++ )
				{
					matId[i] = msdb[itemrand];
				}
				// Random.Range with int arguments excludes the upper bound, so this gives 1 to 10
				// materials.
				EnhanceDirecting.m_materialnumMAX = Random.Range(1,11);

				// The three test labels share the setup above and differ only in success type: 1,
				// 2 or 3, in label order.
				switch(m_listMenu[uniqID])
				{
					case "強化演出テストMS成功":
						EnhanceDirecting.SetSuccessType(1);
						break;
						
					case "強化演出テストMS大成功":
						EnhanceDirecting.SetSuccessType(2);
						break;
						
					case "強化演出テストMS超成功":
						EnhanceDirecting.SetSuccessType(3);
						break;
				}

				for( int i=0;i<EnhanceDirecting.m_materialnumMAX;i++ )
				{
					EnhanceDirecting.LoadTexture( StorageData.m_msBaseParamDict[1].ms_mst_id, EnhanceDirecting.LoadType.MS, null );
				}
				

				SceneManager.Push( SceneNo.EnhanceDirecting );
				ScreenEffectScript.FadeOutBegin(0.5f, this.gameObject, "FadeOutEnd");

				break;
				
			case "強化演出テストPilot":
				s_pilot_save_data pilotSaveData = StorageData.GetSaveDataPilot(StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_pilot_ids[0]);
				
				s_pilot_base_param pilotBaseParam = StorageData.m_pilotBaseParamDict[pilotSaveData.pilot_mst_id];
				build_up_pilot_R TestBuildUpPilotResponse = new build_up_pilot_R();
				// The pilot sample reports level 10 after 9 levels gained. Its experience comes
				// from NeedExpCalculation for level 10 at the pilot's rarity and exp type.
				int exp = StorageData.NeedExpCalculation(10, pilotBaseParam.rarity, pilotBaseParam.exp_type);
					
					
				TestBuildUpPilotResponse.diff_exp = exp;
				TestBuildUpPilotResponse.diff_level = 9;
				TestBuildUpPilotResponse.diff_level_cap = 0;
				TestBuildUpPilotResponse.pilot_data = new s_pilot_save_data[1];
				TestBuildUpPilotResponse.pilot_data[0] = new s_pilot_save_data();
				TestBuildUpPilotResponse.pilot_data[0].pilot_mst_id = pilotSaveData.pilot_mst_id;
				TestBuildUpPilotResponse.pilot_data[0].user_pilot_id = pilotSaveData.user_pilot_id;
				TestBuildUpPilotResponse.pilot_data[0].exp = exp;
				TestBuildUpPilotResponse.pilot_data[0].level_cap = 100;
				TestBuildUpPilotResponse.pilot_data[0].level = 10;
				
				EnhanceResults.m_selectType		= EnhanceResults.SelectType.Pilot;
				EnhanceResults.BuildUpPilotResponse = TestBuildUpPilotResponse;

				EnhanceDirecting.LoadModel(StorageData.BattleMember(0).m_pirotId, EnhanceDirecting.LoadType.Pilot);

				int[] pilotdb = new int[10];
				pilotdb[0] = 1;
				pilotdb[1] = 2;
				pilotdb[2] = 3;
				pilotdb[3] = 4;
				pilotdb[4] = 5;
				pilotdb[5] = 6;
				pilotdb[6] = 7;
				pilotdb[7] = 8;
				pilotdb[8] = 9;
				pilotdb[9] = 10;
				EnhanceDirecting.m_materialnumMAX = Random.Range(1,11);
				// Success type is a random 1 to 3. m_materialnumMAX is at most 10, so the pilotdb
				// indices stay within its 10 entries.
				EnhanceDirecting.SetSuccessType( Random.Range(1,4) );

				for( int i=0;i<EnhanceDirecting.m_materialnumMAX;i++ )
				{
					EnhanceDirecting.LoadTexture( pilotdb[i], EnhanceDirecting.LoadType.Pilot ,TestBuildUpPilotResponse.pilot_data[0]);
				}


				SceneManager.Push( SceneNo.EnhanceDirecting );
				ScreenEffectScript.FadeOutBegin(0.5f, this.gameObject, "FadeOutEnd");
				
				break;

			case "ログインボーナステスト":
				s_result_data rdata = new s_result_data();
				rdata.common_type = (int)RESULT_DATA_TYPE.GOLD;
				rdata.num = 1000;
				rdata.common_mst_id = 0;
			
				update_login_bonus_R res = new update_login_bonus_R();
				res.regular_bonus_num = 2;
				// Two regular bonuses, both the 1000 gold entry.
				res.regular_bonus_item_data = new s_result_data[res.regular_bonus_num];
			
				res.regular_bonus_item_data[0] = rdata; 
				res.regular_bonus_item_data[1] = rdata; 
				res.stamp_pattern = 7;
				res.stamp_total = 5;
				res.stamp_bonus_item_data = new s_result_data[res.stamp_pattern];
			
		
			
				// Every stamp slot gets the gold entry except index 4, which gets its own charge
				// item entry. With stamp_pattern 7, that makes six gold slots and one item slot.
				for( int i=0; i<res.stamp_pattern; i++ )
				{
					res.stamp_bonus_item_data[i] = rdata;
					if( i == 4 )
					{
						res.stamp_bonus_item_data[i] = new s_result_data();
					
						res.stamp_bonus_item_data[i].common_type = (int)RESULT_DATA_TYPE.CHARGE_ITEM;
						res.stamp_bonus_item_data[i].common_mst_id = 10250;
						res.stamp_bonus_item_data[i].num = 1;
					}
				}

				// The popup is placed beside this menu under the same parent, at y -5. SetResponse
				// receives LoginBonusClose as the close callback.
				GameObject tgameob1 = Instantiate(m_loginBonusPrefab) as GameObject;
				tgameob1.transform.parent = transform.parent;
				tgameob1.transform.localScale = Vector3.one;
				tgameob1.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f));
				tgameob1.transform.localPosition = new Vector3( 0, -5,0);
			
				m_loginBonusObject = tgameob1.GetComponent<LoginBonus>();
				m_loginBonusObject.SetResponse(res,LoginBonusClose);

				break;

			case "スペシャルログインボーナステスト":

				s_result_data rdata1 = new s_result_data();
				rdata1.common_type = (int)RESULT_DATA_TYPE.GOLD;
				rdata1.num = 1000;
				rdata1.common_mst_id = 0;
			
				update_special_login_bonus_R res1 = new update_special_login_bonus_R();
			
				res1.img_id = 1;
			
				// Same layout as the regular test, but with 14 stamp slots and no regular bonuses.
				res1.stamp_pattern = 14;
				res1.stamp_total = 5;
				res1.stamp_bonus_item_data = new s_result_data[res1.stamp_pattern];
			
				for( int i=0; i<res1.stamp_pattern; i++ )
				{
					res1.stamp_bonus_item_data[i] = rdata1;
					if( i == 4 )
					{
						res1.stamp_bonus_item_data[i] = new s_result_data();
					
						res1.stamp_bonus_item_data[i].common_type = (int)RESULT_DATA_TYPE.CHARGE_ITEM;
						res1.stamp_bonus_item_data[i].common_mst_id = 10250;
						res1.stamp_bonus_item_data[i].num = 1;
					}
				}

				GameObject tgameob = Instantiate(m_loginBonusPrefab) as GameObject;
				tgameob.transform.parent = transform.parent;
				tgameob.transform.localScale = Vector3.one;
				tgameob.transform.localRotation = Quaternion.Euler(new Vector3(0.0f,0.0f,0.0f));
				tgameob.transform.localPosition = new Vector3( 0, -5,0);
			
				m_loginBonusObject = tgameob.GetComponent<LoginBonus>();
				m_loginBonusObject.SetResponse(res1,LoginBonusClose);

				break;
			case "カスタマイズ":
				// This entry has no current-scene check, so it always pushes Customize and closes
				// the menu.
				CustomizeScene.m_backSceneNo = SceneManager.currentSceneNo;
				SceneManager.Push(SceneNo.Customize);
				ScreenSwitchingDirecting.Ref.ScreenHide( this.CurrentDestroy );
				ScreenHide();
				break;
			default:
				break;
		}

	}

	/// <summary>
	/// Close callback for the test popups. It reaches only the latest popup held in
	/// m_loginBonusObject.
	/// </summary>
	void LoginBonusClose()
	{
		m_loginBonusObject.ScreenHide();

	}

	void FadeOutEnd()
	{
		SceneManager.CurrentSceneDestroy();
	}


	/// <summary>
	/// クリックされたらスクリーンを非表示にする
	/// </summary>
	public void OnSelectBack() 
	{
		ScreenHide();
	}

	public void ScreenDisplay()
	{
		// Group 0 tweens form the show animation. Each one gets the shared duration and restarts.
		// The first one found keeps DisplayFinish on onFinished and the rest have theirs cleared,
		// so with three such tweens DisplayFinish runs once.
		m_firstCallBack = true;

		foreach( GameObject obj in m_twObject )
		{
			TweenPosition[] tp = obj.GetComponents<TweenPosition>();
			foreach( TweenPosition tworg in tp )
			{
				if( tworg.tweenGroup == 0 )
				{
					//全部のトゥイーンの時間を設定ファイルの時間にあわせる
					tworg.duration = ScreenSwitchingDirecting.Ref.m_duration;

					tworg.enabled = true;
					tworg.ResetToBeginning();

					if( m_firstCallBack )
					{
						EventDelegate.Set(tworg.onFinished, DisplayFinish);
						m_firstCallBack = false;
					}
					else
					{
						tworg.onFinished.Clear();
					}
				}
			}
		}
	}

	/// <summary>
	/// スクリーンを非表示にする
	/// </summary>
	public void ScreenHide()
	{
		// Mirror of ScreenDisplay for group 1. It ends in HideFinish, which destroys the menu.
		m_firstCallBack = true;
		
		foreach( GameObject obj in m_twObject )
		{
			TweenPosition[] tp = obj.GetComponents<TweenPosition>();
			foreach( TweenPosition tworg in tp )
			{
				if( tworg.tweenGroup == 1 )
				{
					//全部のトゥイーンの時間を設定ファイルの時間にあわせる
					tworg.duration = ScreenSwitchingDirecting.Ref.m_duration;
					
					tworg.enabled = true;
					tworg.ResetToBeginning();

					if( m_firstCallBack )
					{
					    EventDelegate.Set(tworg.onFinished, HideFinish);
						m_firstCallBack = false;
					}
					else
					{
						tworg.onFinished.Clear();
					}
				}
			}
		}
		
		// The mask is turned off as soon as hiding starts, not when the tween ends.
		m_mask.enabled = false;
	}

	/// <summary>
	/// Runs when ScreenSwitchingDirecting finishes hiding the old screen. Mission and bulletin
	/// cleanup run first. Then exactly one of three things happens, in this priority order: saving
	/// the team, reloading gift box data, or destroying the current scene.
	/// </summary>
	private void CurrentDestroy()
	{

		if( MissionSelection.IsExistUi )
		{
			MissionSelection.DestroyObjects();
		}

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
		Destroy(this.gameObject);
	}

	private void DisplayFinish()
	{

		// Turns on the badge animation for every row once the show tween completes.
		for( int i=0; i<m_menuListItem.Length; i++ )
		{
			m_menuListItem[i].BadgeAnimeSwich(true);
		}
	}
}
