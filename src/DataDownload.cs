/*
 * Runs the startup download as a chain of steps indexed by the Progress enum. JUMPProgress
 * dispatches the step for the current m_progress; each step starts an asynchronous request or
 * load, and its completion callback advances m_progress and calls JUMPProgress again. Start picks
 * a Haro or Normal load type, prepares the loading screen and fades in, and FadeInEnd begins the
 * chain. The chain sets up csvb data and the custom shop, checks the master data version, fetches
 * master tables and user data into StorageData, then loads scenes, cue sheets and the auto team
 * setting. Update reports the step to LoadingManager each frame and, once loading is finished,
 * runs DownLoadEnd, which fades out, pushes the next scene and destroys this one.
 */
using UnityEngine;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using System;

//------------------------------------------------------------------------------
public class DataDownload : MonoBehaviour
{
	/// <summary>
	/// Seconds passed to ScreenEffectScript.FadeInBegin in Start; FadeInEnd is called by name when
	/// that fade ends.
	/// </summary>
	public float m_fadeInDuration = 0.6f;
	/// <summary>
	/// Seconds passed to ScreenEffectScript.FadeOutBegin in DownLoadEnd2; FadeOutEnd then adds a
	/// further 0.25 second delay before teardown.
	/// </summary>
	public float m_fadeOutDuration = 0.3f;

	public int m_targetPoint = 1000;
	public int m_maxItem = 5;

	/// <summary>
	/// Chosen once in Start from StorageData.CheckNeedHaroDownload. Haro clears the asset bundle
	/// cache, refetches the master tables whatever the version check says, and shows a completion
	/// dialog in Update. Normal may skip the master tables and finishes without a dialog.
	/// </summary>
	public enum LoadType
	{
		Haro = 0,
		Normal,
	}
	private LoadType m_loadType;		// 通信タイプ

	//----------------------------------------------

	public enum Progress : int
	{
		/// <summary>
		/// Value order is step order, because most handlers advance with m_progress++; inserting or
		/// reordering values changes which step follows which.
		/// </summary>
		ResVersionCheck = 0,// アセットバンドルバージョンチェック

		AssetBundlesDataDownLoad,// カタログファイル(AssetBundleManifest)取得とアセットバンドルデータのディスク書き込み&キャッシュ化

		AssetBundlesDataDownLoadCsvbs,// csvbの取得とセットアップ

		/// <summary>
		/// The explicit 3 equals the value the enum would assign anyway after Csvbs (2), so it
		/// leaves no gap or duplicate.
		/// </summary>
		CustomizeInfo = 3, // カスタムショップ通信

		/// <summary>
		/// Step 4. In Normal mode a matching version jumps straight to LoadSaveData (23), skipping
		/// every get_all_* step from 5 to 22.
		/// </summary>
		MasterDataVersionCheck, // マスターデータバージョンチェック
								// ゲームマスター情報取得

		get_all_ms_master,
		get_all_pilot_master,
		get_all_part_master,
		get_all_item_master,
		get_all_blueprint_master,
		get_all_custom_parts_master,
		get_all_sp_skill_master,
		get_all_skill_master,
		get_all_sense_master,
		get_all_material_type_master,
		get_all_exp_type_master,
		get_all_level_master,
		get_all_rarity_master,
		get_all_define_value,
		/// <summary>
		/// Steps 19 to 21 share one handler, get_all_mission_master, which tells them apart by
		/// m_mission_type 1, 2 and 3 rather than by the enum value.
		/// </summary>
		get_all_mission_master_Are,
		get_all_mission_master_Chro,
		get_all_mission_master_Eve,
		get_all_ex_mission_master,
		LoadSaveData,			// ユーザーデータコネクト
		LoadBirthDate,			// 搭乗者誕生日データを取得
		LoadMissionSaveData,	// ミッションセーブ用データ取得
		LoadEffectivenessData,  // 戦側データ取得.

		//リソースローディング
		AssetBundlesDataDownLoadSceneStart,
		/// <summary>
		/// Scene steps run from 27 to 78, 52 values in all; subtracting
		/// AssetBundlesDataDownLoadSceneStart maps them to SceneNo 0 to 51.
		/// </summary>
		AssetBundlesDataDownLoadSceneEnd = AssetBundlesDataDownLoadSceneStart + 51,

		AssetBundlesDataDownLoadBGMOnline01,
		/// <summary>
		/// BGM steps run from 79 to 92, 14 values loading BGMOnline01 to BGMOnline14; SEDemo itself
		/// is 93.
		/// </summary>
		AssetBundlesDataDownLoadSEDemo = AssetBundlesDataDownLoadBGMOnline01 + 14,

		AutoTeamSetting,
		AssetBundlesDataDownLoadLocaleAtlas,
		/// <summary>
		/// AllComp (96) has no handler, so reaching it ends the chain; it is also the total used by
		/// B_COMP.
		/// </summary>
		AllComp,
		/// <summary>
		/// Same value as LoadSaveData (23); the switch in JUMPProgress does not refer to it.
		/// </summary>
		JUMP_Code1 = LoadSaveData,
	}

	/// ミッション情報のタイプ
	byte m_mission_type = 0;

	//----------------------------------------------

	Progress m_progress;

	private bool m_pushNextButton;
	/// <summary>
	/// Points read from LoadingManager after a Haro download and shown in the completion dialog.
	/// </summary>
	private int m_getPoint;
	/// <summary>
	/// MasterDataVersionCheckResponse clears this and then sets it when the server reports a newer
	/// master data version. FadeOutEndMain calls StorageData.Save only when it is true.
	/// </summary>
	private bool m_needSave;

	void OnDestroy()
	{
	}

	/// <summary>
	/// Prepares the loading screen before the chain starts. It resets the guards, chooses the load
	/// type and loading display, sets the first step, hides the resident UI and starts the fade in.
	/// </summary>
	void Start ()
	{
		// Start clears the completion guard that Update checks before it finishes the download.
		m_downLoadComplete = false;
		m_pushNextButton = false;

		LoadingManager.Ref.m_root = this.transform;

		// Haro clears the asset bundle cache before its loading display starts; Normal keeps the
		// cache and uses the Long display with its extra setting.
		if (StorageData.CheckNeedHaroDownload())
		{
			m_loadType = LoadType.Haro;

      		// アセストバンドルを破棄する
      		AppMainScript.ClearCache();

			LoadingManager.Ref.LoadingEnable(LoadingManager.LOADTYPE.Haro);
		}
		else
		{
			m_loadType = LoadType.Normal;

  			// アセストバンドルキャッシュ継続なので何もしない
      		LoadingManager.Ref.LoadingEnable(LoadingManager.LOADTYPE.Long);
			LoadingManager.Ref.LOADTYPE_LongSetting();
		}

		m_progress = Progress.ResVersionCheck;

		// Hides the resident UI while the loading screen is up.
		ResidentUIManager.Ref.AllEnable(false);

		ScreenEffectScript.FadeInBegin(m_fadeInDuration, base.gameObject, "FadeInEnd");
	}

	/// <summary>
	/// Total step count for the loading bar: AllComp (96) minus ResVersionCheck (0) is 96, so at
	/// get_all_item_master Update passes 8 and 96.
	/// </summary>
	const int B_COMP = (int)Progress.AllComp - (int)Progress.ResVersionCheck;
	static EventDelegate.Callback acd;
	static EventDelegate.Callback ace;
	/// <summary>
	/// Runs every frame. It passes the current step to the loading bar, and the first time
	/// LoadingManager reports loading finished it triggers the end sequence. The m_downLoadComplete
	/// guard is set after the branch, so later frames skip it.
	/// </summary>
	void Update()
	{
		LoadingManager.Ref.LoadingProgress((int)m_progress, B_COMP);

		if (m_downLoadComplete == false && LoadingManager.Ref.LoadingFinish())
		{
			if (m_loadType == LoadType.Haro)
			{
				// マスターデータを保存
				StorageData.SetBaseParamDictionary(StorageData.saveData.m_masterDataItem);
				
				// Only the Haro path reads the mini game points and item list from LoadingManager.
				m_getPoint = LoadingManager.Ref.GetMiniGamePoint();
	
				var itemData = LoadingManager.Ref.GetItemData();
				string itemName = string.Empty;
				if (itemData != null)
				{
					// Joins item names with no separator, each built from the first two strings
					// that GetItemName returns; items A and B give A0A1B0B1.
					for (int i=0; i<itemData.Length; i++)
					{
						string[] name = StorageData.GetItemName(itemData[i]);
						itemName += name[0] + name[1];
					}
				}
				
				// A null or empty item list gets the plain dialog. Either dialog calls DownLoadEnd
				// only from its OK callback, so the exit waits on the player.
				if ((itemData != null) && (1 <= itemData.Length))
				{
					CommonMessageDialogScript.Ref.OpenDialog(
						LanguageManager.Format("ダウンロードが完了しました\n({0}) \n{1}ゲット！",
											   LanguageManager.Format(
												"{0}ポイント",
												m_getPoint), 
											   itemName), 
						"OK", false, () => 
						{
							DownLoadEnd();
							return;
						});
				}
				else
				{
					CommonMessageDialogScript.Ref.OpenDialog(
						"ダウンロードが完了しました",
						"OK", false, () => 
						{
							DownLoadEnd();
							return;
						});
				}
			}
			else
			{
				if (m_downLoadComplete == false)
				{
					DownLoadEnd();	
				}
			}

			// Set on both paths so the dialog or DownLoadEnd is triggered once, even if
			// LoadingFinish keeps returning true.
			m_downLoadComplete = true;
		}
	}

	/// <summary>
	/// Dispatches the step set in Start, ResVersionCheck, which starts the whole chain.
	/// </summary>
	void FadeInEnd()
	{
		JUMPProgress(m_progress);
	}

	//------------------------------------------------------------------------------

	void ResVersionCheck()
	{
		// No check is made here; the step only moves on to AssetBundlesDataDownLoad, which
		// likewise only advances.
		m_progress++;
		JUMPProgress(m_progress);
	}

	//------------------------------------------------------------------------------

	void MasterDataVersionCheck()
	{
		// コネクト通信開始
		data_version_check_Q connectPacket = new data_version_check_Q();

		// Sends the locally stored master data version; the reply's version_flag and
		// latest_version drive the branch in the response handler.
		connectPacket.current_version  = StorageData.saveData.m_appData.m_masterDataVersion;

		GssSiteServer.Connect<data_version_check_R>(connectPacket, MasterDataVersionCheckResponse);		
	}

	/// <summary>
	/// Decides whether to refetch the master tables. In Normal mode, version_flag 0 jumps to
	/// LoadSaveData. Otherwise the latest version is stored, the step moves from 4 to
	/// get_all_ms_master (5), and m_needSave is set. Haro mode always takes the refetch path. A
	/// nonzero _error advances nothing, so the chain stops here.
	/// </summary>
	void MasterDataVersionCheckResponse(GssProtocolBase cR)
	{
		// コネクト情報更新成功、ウェイトをやめる

		m_needSave = false;

		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			data_version_check_R recvPacket = (data_version_check_R)cR;

			Debug.Log ("MasterDataVersionSuccess!");

			if (m_loadType == LoadType.Normal)
			{
				if (recvPacket.version_flag == 0)
				{
					// バージョン一致
					m_progress = Progress.LoadSaveData;
					JUMPProgress(m_progress);
				}
				else
				{
					// ゲームデータを更新
					StorageData.saveData.m_appData.m_masterDataVersion = recvPacket.latest_version;
					m_progress++;
					JUMPProgress(m_progress);

					m_needSave = true;
				}
			}
			else
			{
				// ゲームデータを更新
				StorageData.saveData.m_appData.m_masterDataVersion = recvPacket.latest_version;
				m_progress++;
				m_needSave = true;
				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_ms_master()
	{		
		// Each get_all_* step sends a new request packet and names its handler, which receives the
		// reply as GssProtocolBase and casts it to the matching _R type.
		get_all_ms_master_Q connectPacket = new get_all_ms_master_Q();

		GssSiteServer.Connect<get_all_ms_master_R>(connectPacket, get_all_ms_masterResponse);		
	}

	/// <summary>
	/// Pattern shared by the get_all_* handlers: a nonzero _error stops the chain, and m_progress
	/// is incremented before result is checked. Only result 1 stores mst_list and dispatches the
	/// next step, so any other result leaves the chain stopped one step ahead.
	/// </summary>
	void get_all_ms_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新成功、ウェイトをやめる
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;

			get_all_ms_master_R recvPacket = (get_all_ms_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataMsm = recvPacket.mst_list;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_pilot_master()
	{		
		get_all_pilot_master_Q connectPacket = new get_all_pilot_master_Q();

		GssSiteServer.Connect<get_all_pilot_master_R>(connectPacket, get_all_pilot_masterResponse);		
	}

	void get_all_pilot_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新成功、ウェイトをやめる
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;

			get_all_pilot_master_R recvPacket = (get_all_pilot_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataPilot = recvPacket.mst_list;
				
				JUMPProgress(m_progress);
			}
		}
	}
	
	//------------------------------------------------------------------------------

	void get_all_part_master()
	{		
		get_all_part_master_Q connectPacket = new get_all_part_master_Q();

		GssSiteServer.Connect<get_all_part_master_R>(connectPacket, get_all_part_masterResponse);		
	}
	
	void get_all_part_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新成功、ウェイトをやめる
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;

			get_all_part_master_R recvPacket = (get_all_part_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataDevps = recvPacket.mst_list;
				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_item_master()
	{		
		get_all_item_master_Q connectPacket = new get_all_item_master_Q();

		GssSiteServer.Connect<get_all_item_master_R>(connectPacket, get_all_item_masterResponse);		
	}
	
	void get_all_item_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新成功、ウェイトをやめる
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_item_master_R recvPacket = (get_all_item_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				// Update later passes this item master to SetBaseParamDictionary after a Haro
				// download.
				StorageData.saveData.m_masterDataItem = recvPacket.mst_list;
				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_blueprint_master()
	{		
		get_all_blueprint_master_Q connectPacket = new get_all_blueprint_master_Q();

		GssSiteServer.Connect<get_all_blueprint_master_R>(connectPacket, get_all_blueprint_masterResponse);		
	}
	
	void get_all_blueprint_masterResponse(GssProtocolBase cR)
	{
		// コネクトウェイトを終了する
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;

			get_all_blueprint_master_R recvPacket = (get_all_blueprint_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataBluept = recvPacket.mst_list;
				// Sets the first mission type ahead of the mission steps. The handlers from
				// blueprint through define_value each repeat this, so on the refetch path the type
				// is 1 when get_all_mission_master_Are runs.
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}
	
	//------------------------------------------------------------------------------

	void get_all_custom_parts_master()
	{		
		get_all_custom_parts_master_Q connectPacket = new get_all_custom_parts_master_Q();

		GssSiteServer.Connect<get_all_custom_parts_master_R>(connectPacket, get_all_custom_parts_masterResponse);		
	}
	
	void get_all_custom_parts_masterResponse(GssProtocolBase cR)
	{
		// コネクトウェイトを終了する
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_custom_parts_master_R recvPacket = (get_all_custom_parts_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataCustomParts = recvPacket.mst_list;
				// This reply carries two lists, the custom parts master and a separate custom
				// parts rank master, and both are stored.
				StorageData.saveData.m_masterDataCustomRankParts = recvPacket.cp_rank_mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}
	
	//------------------------------------------------------------------------------

	void get_all_sp_skill_master()
	{		
		get_all_sp_skill_master_Q connectPacket = new get_all_sp_skill_master_Q();

		GssSiteServer.Connect<get_all_sp_skill_master_R>(connectPacket, get_all_sp_skill_masterResponse);		
	}

	void get_all_sp_skill_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_sp_skill_master_R recvPacket = (get_all_sp_skill_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataSpSkill = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}
	
	//------------------------------------------------------------------------------

	void get_all_skill_master()
	{		
		get_all_skill_master_Q connectPacket = new get_all_skill_master_Q();

		GssSiteServer.Connect<get_all_skill_master_R>(connectPacket, get_all_skill_masterResponse);		
	}

	void get_all_skill_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_skill_master_R recvPacket = (get_all_skill_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataSkill = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_sense_master()
	{		
		get_all_sense_master_Q connectPacket = new get_all_sense_master_Q();

		GssSiteServer.Connect<get_all_sense_master_R>(connectPacket, get_all_sense_masterResponse);		
	}
	
	void get_all_sense_masterResponse(GssProtocolBase cR)
	{
		// コネクトウェイトを終了する
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_sense_master_R recvPacket = (get_all_sense_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataSense = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_material_type_master()
	{		
		get_all_material_type_master_Q connectPacket = new get_all_material_type_master_Q();

		GssSiteServer.Connect<get_all_material_type_master_R>(connectPacket, get_all_material_type_masterResponse);		
	}
	
	void get_all_material_type_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_material_type_master_R recvPacket = (get_all_material_type_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataMaterialType = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_exp_type_master()
	{		
		get_all_exp_type_master_Q connectPacket = new get_all_exp_type_master_Q();

		GssSiteServer.Connect<get_all_exp_type_master_R>(connectPacket, get_all_exp_type_masterResponse);		
	}
	
	void get_all_exp_type_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_exp_type_master_R recvPacket = (get_all_exp_type_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataExpType = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------
	
	void get_all_level_master()
	{		
		get_all_level_master_Q connectPacket = new get_all_level_master_Q();

		GssSiteServer.Connect<get_all_level_master_R>(connectPacket, get_all_level_masterResponse);		
	}

	void get_all_level_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_level_master_R recvPacket = (get_all_level_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataLevel = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------
	
	void get_all_rarity_master()
	{		
		get_all_rarity_master_Q connectPacket = new get_all_rarity_master_Q();

		GssSiteServer.Connect<get_all_rarity_master_R>(connectPacket, get_all_rarity_masterResponse);		
	}

	void get_all_rarity_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_rarity_master_R recvPacket = (get_all_rarity_master_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataRarity = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_define_value()
	{		
		// This step uses the dbg_ packet pair, but its reply is handled like the other master
		// tables.
		dbg_get_all_define_value_Q connectPacket = new dbg_get_all_define_value_Q();

		GssSiteServer.Connect<dbg_get_all_define_value_R>(connectPacket, get_all_define_valueResponse);		
	}
	
	void get_all_define_valueResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			dbg_get_all_define_value_R recvPacket = (dbg_get_all_define_value_R)cR;
			
			if (recvPacket.result == 1)
			{
				StorageData.saveData.m_masterDataDefineValue = recvPacket.mst_list;
				m_mission_type = 1;

				JUMPProgress(m_progress);
			}
		}
	}

	//------------------------------------------------------------------------------

	void get_all_mission_master()
	{		
		get_all_mission_master_Q connectPacket = new get_all_mission_master_Q();
		// Tells the server which mission master to return: 1, 2 and 3 for the Are, Chro and Eve
		// steps in turn.
		connectPacket.mission_type = m_mission_type;

		GssSiteServer.Connect<get_all_mission_master_R>(connectPacket, get_all_mission_masterResponse);		
	}

	void get_all_mission_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			// This handler has no result check; instead, a null packet or mission list opens the
			// system error dialog with code 99 and stops the chain.
			get_all_mission_master_R recvPacket = (get_all_mission_master_R)cR;
			
			// ミッションタイプを増やしたらここのコードを増やす必要がある
			if (recvPacket == null || recvPacket.mission_mst_list == null)
			{
				Debug.LogError("get_all_mission_master_R or get_all_mission_master_R.mst_list is NULL !!");
				CommonMessageDialogScript.Ref.OpenSystemErrorDialog(
						99,
						string.Empty);
				return;
			}
			// Type n is stored at index n - 1, so types 1 to 3 fill m_masterDataMission[0] to [2].
			StorageData.saveData.m_masterDataMission[m_mission_type - 1].SetResponseGetAllMissionMaster(recvPacket);
			
			// After type 3 the chain moves on to the ex mission step.
			if (m_mission_type > 2)
			{
				m_progress = Progress.get_all_ex_mission_master;
			}
			else
			{
				// Type and step advance together: type 1 at step 19 becomes type 2 at 20, then
				// type 3 at 21.
				m_mission_type++;
				m_progress++;
			}
			
			JUMPProgress(m_progress);
		}
	}
	
	//------------------------------------------------------------------------------

	void get_all_ex_mission_master()
	{		
		get_all_ex_mission_master_Q connectPacket = new get_all_ex_mission_master_Q();

		GssSiteServer.Connect<get_all_ex_mission_master_R>(connectPacket, get_all_ex_mission_masterResponse);		
	}

	void get_all_ex_mission_masterResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_all_ex_mission_master_R recvPacket = (get_all_ex_mission_master_R)cR;

			// No result check here; whenever _error is 0 the list is stored and the chain
			// continues.
			StorageData.saveData.m_masterDataExMission = recvPacket.mst_list;

			JUMPProgress(m_progress);
		}
	}

	//------------------------------------------------------------------------------

	void LoadSaveData()
	{
		// The step advances whenever the completion callback of GssSiteServer.LoadSaveData runs;
		// this method has no error branch.
		GssSiteServer.LoadSaveData(() => {
			m_progress++;
			JUMPProgress(m_progress);
		});
	}

	//------------------------------------------------------------------------------

	void LoadBirthDate()
	{
		// 搭乗者誕生日取得
		get_birth_date_Q connectPacket = new get_birth_date_Q();

		// This is the only request here sent with ConnectWithTicket rather than Connect.
		GssSiteServer.ConnectWithTicket<get_birth_date_R>(connectPacket, LoadBirthDateResponse);		
	}
	
	void LoadBirthDateResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			get_birth_date_R recvPacket = (get_birth_date_R)cR;
			
			// The reply's code field is kept as the user birth date.
			StorageData.m_userBirthDate = recvPacket.code;
			
			JUMPProgress(m_progress);
		}
	} 

	//------------------------------------------------------------------------------

	void LoadMissionSaveData()
	{
		load_all_mission_state_Q connectPacket = new load_all_mission_state_Q();

		GssSiteServer.Connect<load_all_mission_state_R>(connectPacket, LoadMissionSaveDataResponse);		
	}
	
	void LoadMissionSaveDataResponse(GssProtocolBase cR)
	{
		// コネクト情報更新
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;
			
			load_all_mission_state_R recvPacket = (load_all_mission_state_R)cR;
			
			StorageData.LoadAllMissionStateSuccess(recvPacket);

			// The next request is dispatched first, so the effectiveness data is already requested
			// before the loading message changes and the tutorial update is sent.
			JUMPProgress(m_progress);

			LoadingManager.Ref.ChangeLongLoadingMessage();

			// Raises StorageData.tutorialFlag to at least 25 and sends the update only when it
			// changed; 10 becomes 25, and 30 stays 30.
			if(StorageData.tutorialFlag < 25)
			{
				StorageData.tutorialFlag = 25;
				StorageData.ConnectTutorialUpdate(null, null);
			}
		}
	}

	// ------------------------------------------------------------------------
	/// <summary>
	/// 戦側データ取得.
	/// </summary>
	void LoadEffectivenessData()
	{		
		get_effectiveness_data_Q connectPacket = new get_effectiveness_data_Q();

		GssSiteServer.Connect<get_effectiveness_data_R>(connectPacket, LoadEffectivenessDataResponse);		
	}

	void LoadEffectivenessDataResponse(GssProtocolBase cR)
	{
		if (cR._error != 0)
		{
			// エラー
		}
		else
		{
			m_progress++;

			get_effectiveness_data_R res = (get_effectiveness_data_R)cR;

			// The whole response object is kept, not a list taken from it.
			StorageData.m_effectivenessData = res;

			JUMPProgress(m_progress);
		}
	}

	//------------------------------------------------------------------------------
	// AssetBundle
	void AssetBundlesDataDownLoad()
	{
		// Nothing is downloaded in this step; it only advances to AssetBundlesDataDownLoadCsvbs.
		m_progress++;
		JUMPProgress(m_progress);
	}

	//------------------------------------------------------------------------------
	// csvb取得
	void AssetBundlesDataDownLoadCsvbs()
	{
		// 時間がかかるのでタイムアウトを長めに設定
		AssetBundleManagerScript.m_timeOut = 600.0f;

		// The chain advances only from CsvbManager.Setup's completion callback, moving on to the
		// CustomizeInfo step.
		CsvbManager.Setup(() =>
		{
			m_progress++;
			JUMPProgress(m_progress);
		});
	}

	//------------------------------------------------------------------------------

	void AssetBundlesDataDownLoadAllScene()
	{
		// Progress 27 gives SceneNo 0 and progress 78 gives SceneNo 51. StartLoadScene receives
		// the SceneNo member name with "Scene" appended.
		int sceneNo = (int)m_progress - (int)Progress.AssetBundlesDataDownLoadSceneStart;
		string sceneName = ((SceneNo)sceneNo).ToString() + "Scene";

		SceneManager.StartLoadScene(sceneName, () =>
		{
			m_progress++;
			JUMPProgress(m_progress);
		});
	}
	
	//------------------------------------------------------------------------------

	void AssetBundlesDataDownLoadBGMOnline()
	{
		// Progress 79 gives bgmNo 1 and "BGMOnline01", and progress 92 gives 14 and "BGMOnline14";
		// d2 pads single digits with a zero.
		int bgmNo = (int)m_progress - (int)Progress.AssetBundlesDataDownLoadBGMOnline01 + 1;
		string acbName = string.Format("BGMOnline{0:d2}", bgmNo);

		CriSoundManager.StartLoadAcb(acbName, () =>
		{
			m_progress++;
			JUMPProgress(m_progress);
		});
	}
	
	//------------------------------------------------------------------------------

	void AssetBundlesDataDownLoadSEDemo()
	{
		// Loads the single SEDemo cue sheet, then advances to AutoTeamSetting.
		CriSoundManager.StartLoadAcb("SEDemo", () =>
		{
			m_progress++;
			JUMPProgress(m_progress);
		});
	}

	//------------------------------------------------------------------------------

	void AutoTeamSetting()
	{
		//-------------------------------------------------------
		// オート編成設定
		//-------------------------------------------------------

		StorageData.CheckTeam( () =>
		{
			// Advances to AssetBundlesDataDownLoadLocaleAtlas, which JUMPProgress passes straight
			// through to AllComp.
			m_progress++;
			JUMPProgress(m_progress);
		});

	}

	//------------------------------------------------------------------------------

	private bool m_downLoadComplete;

	/// <summary>
	/// Called by name when the fade out from DownLoadEnd2 ends; Invoke delays the teardown in
	/// FadeOutEndMain by 0.25 seconds.
	/// </summary>
	void FadeOutEnd()
	{
		Invoke ("FadeOutEndMain", 0.25f);
	}

	/// <summary>
	/// Final teardown: hides the loading screen, builds the base parameter dictionaries, sets up
	/// sound, checks user data in debug builds only, saves if m_needSave is set, and destroys the
	/// current scene.
	/// </summary>
	void FadeOutEndMain()
	{
		LoadingManager.Ref.LoadingDisable();
		StorageData.SetALLBaseParamDictionary();

		// The online cue sheet file is updated only when on-memory sound is off; on-memory cue
		// sheets are added in both cases.
		if (!StorageData.saveData.m_appData.m_enableOnMemorySound)
		{
			CriSoundManager.UpdateOnlineAcbFile();
		}
		CriSoundManager.AddOnMemoryAcb();

		if (Debug.isDebugBuild)
		{
			StorageData.CheckUserDataError();
		}

		if (m_needSave)
		{
			StorageData.Save();
		}

		SceneManager.CurrentSceneDestroy();
	}

	/// <summary>
	/// Dispatches the step for pro. Each step ends by changing m_progress and calling this again,
	/// so the chain is a series of callbacks rather than a loop. A value with no case or range,
	/// such as AllComp, does nothing, which ends the chain.
	/// </summary>
	private void JUMPProgress(Progress pro)
	{
		switch (pro)
		{
		case Progress.ResVersionCheck:
			ResVersionCheck ();
			break;

		case Progress.MasterDataVersionCheck:
			MasterDataVersionCheck ();
			break;
			
		case Progress.get_all_ms_master:
			get_all_ms_master ();
			break;

		case Progress.get_all_pilot_master:
			get_all_pilot_master ();
			break;

		case Progress.get_all_part_master:
			get_all_part_master ();
			break;

		case Progress.get_all_item_master:
			get_all_item_master ();
			break;

		case Progress.get_all_blueprint_master:
			get_all_blueprint_master ();
			break;

		case Progress.get_all_custom_parts_master:
			get_all_custom_parts_master ();
			break;

		case Progress.get_all_sp_skill_master:
			get_all_sp_skill_master ();
			break;

		case Progress.get_all_skill_master:
			get_all_skill_master ();
			break;

		case Progress.get_all_sense_master:
			get_all_sense_master ();
			break;

		case Progress.get_all_material_type_master:
			get_all_material_type_master ();
			break;
			
		case Progress.get_all_exp_type_master:
			get_all_exp_type_master ();
			break;

		case Progress.get_all_level_master:
			get_all_level_master ();
			break;
			
		case Progress.get_all_rarity_master:
			get_all_rarity_master ();
			break;

		case Progress.get_all_define_value:
			get_all_define_value ();
			break;

		case Progress.get_all_mission_master_Are:
		case Progress.get_all_mission_master_Chro:
		case Progress.get_all_mission_master_Eve:
			get_all_mission_master();
			break;

		case Progress.get_all_ex_mission_master:
			get_all_ex_mission_master();
			break;

		case Progress.LoadSaveData:
			LoadSaveData ();
			break;

		case Progress.LoadBirthDate:
			LoadBirthDate ();
			break;

		case Progress.LoadMissionSaveData:
			LoadMissionSaveData ();
			break;

		case Progress.LoadEffectivenessData:
			LoadEffectivenessData();
			break;

		case Progress.AssetBundlesDataDownLoad:
			AssetBundlesDataDownLoad ();
			break;

		case Progress.AssetBundlesDataDownLoadCsvbs:
			AssetBundlesDataDownLoadCsvbs ();
			break;

		// The custom shop step is handled inline: the first callback advances to
		// MasterDataVersionCheck, and the second is empty, so that path does not advance.
		case Progress.CustomizeInfo:
			CustomPartsCommon.LoadCustomizeShopDataFormServer(
				() =>
				{
					m_progress++;
					JUMPProgress(m_progress);
				},
				() =>
				{
				});
			break;

		default:
			// The scene range includes both ends (27 to 78). The BGM range stops before SEDemo (79
			// to 92), which has its own branch.
			if ((Progress.AssetBundlesDataDownLoadSceneStart <= pro) && (pro <= Progress.AssetBundlesDataDownLoadSceneEnd))
			{
				AssetBundlesDataDownLoadAllScene ();
			}
			else if ((Progress.AssetBundlesDataDownLoadBGMOnline01 <= pro) && (pro < Progress.AssetBundlesDataDownLoadSEDemo))
			{
				AssetBundlesDataDownLoadBGMOnline ();
			}
			else if (pro == Progress.AssetBundlesDataDownLoadSEDemo)
			{
				AssetBundlesDataDownLoadSEDemo ();
			}
			else if (pro == Progress.AutoTeamSetting)
			{
				AutoTeamSetting ();
			}
			else if (pro == Progress.AssetBundlesDataDownLoadLocaleAtlas)
			{
				// The locale atlas step loads nothing here and moves straight to AllComp.
				m_progress++;
				JUMPProgress(m_progress);
			}
			break;
		}
	}

	/// <summary>
	/// Reached from Update's completion path; both callbacks of CheckProductShipping lead to
	/// DownLoadEnd2, so the exit goes on whichever one is invoked.
	/// </summary>
	public void DownLoadEnd()
	{
		BillingManager.Ref.CheckProductShipping(
			new EventDelegate.Callback(() => 
			{
				DownLoadEnd2();
				return;
			}),
			new EventDelegate.Callback(() => 
			{
				DownLoadEnd2();
				return;
			})
		);
	}

	private void DownLoadEnd2()
	{
		// FadeOutEnd runs by name when this fade ends and starts the delayed teardown that
		// destroys this scene.
		ScreenEffectScript.FadeOutBegin(m_fadeOutDuration, base.gameObject, "FadeOutEnd");

		// 走行前に親UIが生成され表示直ぐ非表示になると表示が被ってしまうので、下記扱いにします.
		RegularUpdateAccess.RequestRegularUpdateFirst(
			new EventDelegate.Callback(() =>
			{
				// An empty team with at least one devpt goes to DevelopSelect if
				// m_missionZeroClear is set, and otherwise to MyPage. Every other case goes to
				// MyPage after the tutorial adjustment below.
				if (StorageData.CheckTeamEmpty()
					&& (StorageData.GetDevptCount() > 0))
				{
					if (StorageData.m_missionZeroClear)
					{
						SceneManager.Push(SceneNo.DevelopSelect);
					}
					else
					{
						SceneManager.Push(SceneNo.MyPage);
					}
				}
				else
				{
					// チュートリアル0以下ならここでチュートリアル終了処理をさせてしまう
					if (StorageData.saveData.m_appData.m_tutorialFlag < StorageData.FINAL_TUTORIAL_STEP)
					{
						// Below FINAL_TUTORIAL_STEP the flag is raised to FINAL_TUTORIAL_STEP when
						// m_missionZeroClear is set. Otherwise it becomes 45 only if it is under
						// 45, so 30 becomes 45. Each change is sent with ConnectTutorialUpdate.
						if (StorageData.m_missionZeroClear)
						{
							StorageData.saveData.m_appData.m_tutorialFlag = StorageData.FINAL_TUTORIAL_STEP;
							StorageData.ConnectTutorialUpdate(null, null);
						}
						else if (StorageData.saveData.m_appData.m_tutorialFlag < 45)
						{
							StorageData.saveData.m_appData.m_tutorialFlag = 45;
							StorageData.ConnectTutorialUpdate(null, null);
						}
					}

					SceneManager.Push(SceneNo.MyPage);
				}
			})
		);
	}
}
