/*
 * Builds the local data for mission zero and runs the chain of dialogs shown after missions unlock
 * or change level; it also holds shared lookups for rewards and stories. Mission zero's allies
 * come from fixed pilot and sense entries plus unit table stats, and its result comes from a
 * hard-coded reward set rather than a server reply. SetNewMissionInfo stores a copy of the
 * released mission ids in m_releaseMissionIds. OpenNewMissionDialog then shows one dialog per id
 * above zero, zeroing each one and re-entering itself from the dialog buttons until none remain.
 * GetItemName and ItemLoadThumbnail both pick a GiftBoxParameter row by type and fall back to the
 * first row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;
using static UnitSelect;

public partial class StorageData
{
	#region Name:SetupPhotonPlayerSetForMissionZero Info:ミッション0用の味方データ作成
	/// <summary>
	/// Fills one ally slot for mission zero; memberIndex picks the pilot, the sense list and,
	/// through GetMsmIdMissionZero, the unit whose table row supplies the stats. Because the set is
	/// passed by ref, the changes reach the caller's variable even if PhotonPlayerSet is a value
	/// type.
	/// </summary>
	public static void SetupPhotonPlayerSetForMissionZero(ref PhotonPlayerSet aStarCharaSet,int memberIndex)
	{
		aStarCharaSet.SetPilotMasterId(GetPilotIdMissionZero(memberIndex),true);
		// Indexes 0 and 1 each get a fresh list of fixed sense ids, with four and three entries,
		// all marked valid. Index 2 gets an empty list, and any other index leaves m_senseParam as
		// it was.
		switch (memberIndex) {
			case 0:    // ガンダム
				aStarCharaSet.m_senseParam = new List<PilotStatus.SenseParam>();
				PilotStatus.SenseParam senseParam = new PilotStatus.SenseParam();
				senseParam.m_id = 90001;
				senseParam.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam);
				PilotStatus.SenseParam senseParam2 = new PilotStatus.SenseParam();
				senseParam2.m_id = 90005;
				senseParam2.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam2);
				PilotStatus.SenseParam senseParam3 = new PilotStatus.SenseParam();
				senseParam3.m_id = 90008;
				senseParam3.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam3);
				PilotStatus.SenseParam senseParam4 = new PilotStatus.SenseParam();
				senseParam4.m_id = 90007;
				senseParam4.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam4);
				break;
			case 1:    // シャア ザクⅡ
				aStarCharaSet.m_senseParam = new List<PilotStatus.SenseParam>();
				PilotStatus.SenseParam senseParam5 = new PilotStatus.SenseParam();
				senseParam5.m_id = 90001;
				senseParam5.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam5);
				PilotStatus.SenseParam senseParam6 = new PilotStatus.SenseParam();
				senseParam6.m_id = 90005;
				senseParam6.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam6);
				PilotStatus.SenseParam senseParam7 = new PilotStatus.SenseParam();
				senseParam7.m_id = 90006;
				senseParam7.m_valid = true;
				aStarCharaSet.m_senseParam.Add(senseParam7);
				break;
			case 2:   // アレックス
				aStarCharaSet.m_senseParam = new List<PilotStatus.SenseParam>();
				break;
		}
		// ステータスを取得
		int msmId = GetMsmIdMissionZero(memberIndex);
		// HP, attack and defence are read from the unit table row that CsvbManager maps this
		// member's unit id to.
		int unitNo = CsvbManager.GetUnitCsvbNo(msmId);
		aStarCharaSet.m_maxHp = CsvbManager.UnitParam[unitNo].m_maxHp;
		aStarCharaSet.m_atk = CsvbManager.UnitParam[unitNo].m_damage;
		aStarCharaSet.m_def = CsvbManager.UnitParam[unitNo].m_armor;
		// Current HP is set after max HP so the ally starts at full health.
		aStarCharaSet.m_currentHp = aStarCharaSet.m_maxHp;
	}
	#endregion
	#region Name:SetupMissionZeroResult Info:ミッション０のリザルト情報を作成　 
	/// <summary>
	/// Builds a mission_end_R locally with fixed values: a result of 1, 5000 gold, four clear
	/// rewards and four first-clear rewards, and no lucky, special, complete or released-mission
	/// entries.
	/// </summary>
	public static mission_end_R SetupMissionZeroResult()
	{
		mission_end_R result = new mission_end_R();
		result.result = 1;
		result.gold = 5000;
		result.exp = 0;
		result.new_flag = (sbyte)1;
		result.limit_time = (sbyte)1;
		result.clear_reward_num = (short)4;
		// make_clear_reward_data receives the count before the entries are filled by index 0 to 3
		// below, so the data must be made first and the count kept in step with those writes.
		result.make_clear_reward_data((int)result.clear_reward_num);
		result.lucky_reward_num = (short)0;
		result.special_reward_num = (short)0;
		result.complete_reward_num = (short)0;
		result.first_clear_reward_num = (short)4;
		// The first-clear data is handled the same way: it is made with a count of 4 before
		// indexes 0 to 3 are filled.
		result.make_first_clear_reward_data((int)result.first_clear_reward_num);
		result.here_comes_ex = (sbyte)0;
		result.release_mission_num = (short)0;
		// The player's data as it stands (the result screen copies its level and funds back after the count).
		result.info_data = m_userData.player_data;
		// Each reward entry pairs a master id with a common_type; the trailing comments name the
		// type's table, and reward_id is a string.
		result.clear_reward_data[0].common_mst_id = 10001;
		result.clear_reward_data[0].num = 20;
		result.clear_reward_data[0].common_type = 4;   // MSgenes
		result.clear_reward_data[0].reward_id = "1";
		result.clear_reward_data[1].common_mst_id = 20001;
		result.clear_reward_data[1].num = 20;
		result.clear_reward_data[1].common_type = 4;   // MSgenes
		result.clear_reward_data[1].reward_id = "2";
		result.clear_reward_data[2].common_mst_id = 30001;
		result.clear_reward_data[2].num = 20;
		result.clear_reward_data[2].common_type = 4;   // MSgenes
		result.clear_reward_data[2].reward_id = "3";
		result.clear_reward_data[3].common_mst_id = 200000;
		result.clear_reward_data[3].num = 400;
		result.clear_reward_data[3].common_type = 32;  // itempow
		result.clear_reward_data[3].reward_id = "8";
		result.first_clear_reward_data[0].common_mst_id = 4;
		result.first_clear_reward_data[0].num = 1;
		result.first_clear_reward_data[0].common_type = 21;  // musasi_mobilesuit_base_param
		result.first_clear_reward_data[0].reward_id = "4";
		result.first_clear_reward_data[1].common_mst_id = 48;
		result.first_clear_reward_data[1].num = 1;
		result.first_clear_reward_data[1].common_type = 21;  // musasi_mobilesuit_base_param
		result.first_clear_reward_data[1].reward_id = "5";
		result.first_clear_reward_data[2].common_mst_id = 119;
		result.first_clear_reward_data[2].num = 1;
		result.first_clear_reward_data[2].common_type = 21;  // musasi_mobilesuit_base_param
		result.first_clear_reward_data[2].reward_id = "6";
		result.first_clear_reward_data[3].common_mst_id = 100000;
		result.first_clear_reward_data[3].num = 10;
		result.first_clear_reward_data[3].common_type = 5;  // gold
		result.first_clear_reward_data[3].reward_id = "7";
		return result;
	}
	#endregion

	#region Name:SetNewMissionInfo Info:新規解放ミッションの設定
	/// <summary>
	/// 新規解放ミッションの設定
	/// </summary>
	/// <param name="missionCount">Mission count.</param>
	/// <param name="missoinIds">Mission identifiers.</param>
	public static void SetNewMissionInfo (short missionCount,ref int [] missoinIds)
	{
		// A zero or negative count clears the stored ids, so OpenNewMissionDialog finishes at once
		// and runs its next or cancel task; missoinIds is not read in that case.
		if (missionCount <= 0) {
			// 新規解放ミッション無し
			m_releaseMissionIds = null;
			return;
		}
		// Cloning matters because OpenNewMissionDialog zeroes entries as it shows them, and the
		// caller's array must stay unchanged.
		m_releaseMissionIds = missoinIds.Clone () as int[];
	}
	#endregion

	#region Name:OpenNewMissionDialog Info:新規解放ミッションの分DialogViewを表示
	/// <summary>
	/// 新規解放ミッションの分DialogViewを表示
	/// </summary>
	/// <param name="nextTask">Next task.</param>
	/// <param name="cancelTask">Cancel task.</param>
	public static void OpenNewMissionDialog(EventDelegate.Callback nextTask, EventDelegate.Callback cancelTask)
	{
		// 終了
		if (m_releaseMissionIds == null || m_releaseMissionIds.Length <= 0) {
			// With nothing stored, nextTask takes precedence over cancelTask, and at most one of
			// them runs.
			if (nextTask != null) {
				nextTask ();
			} else if (cancelTask != null) {
				cancelTask ();
			}
			return;
		}
		// Each call shows at most one dialog: it finds the first id above zero, opens its dialog,
		// zeroes the entry and returns. The dialog's buttons call this method again, so the chain
		// walks the array one entry per button press. Once every entry is zero or below, the loop
		// ends and the tail runs the next or cancel task.
		for(int i=0;i<m_releaseMissionIds.Length;i++)
		{
			int id = m_releaseMissionIds[i];
			if (id <= 0) {
				continue;
			}
			// mode is passed on as addLevel. It stays 0 for an unlock. For the sortie mission it
			// becomes 1 or -1 when the saved level is above or below missionStartLevel; for
			// example, saved level 3 with start level 2 gives 1, the level-up text. Missing save
			// data leaves it at 0.
			int mode = 0;
			if(m_sortieMissionId == id) {
				s_mission_save_data data = GetMissionSaveData(m_sortieMissionId);
				if(data != null) {
					if(data.mission_level>missionStartLevel) {
						mode = 1;
					} else if(data.mission_level<missionStartLevel) {
						mode = -1;
					}
				}

			}
			// is_last depends on position, so it is true only for the final array slot, whatever
			// the values before it.
			bool is_last = (i == m_releaseMissionIds.Length - 1);
			// コールバック登録
			EventDelegate.Callback okCB = null;
			EventDelegate.Callback cancelCB = null;
			EventDelegate.Callback nextOkCB = null;
			EventDelegate.Callback nextCancelCB = null;
			// Before the final slot, the outer tasks are passed on unchanged, so they travel
			// through each dialog until the final one.
			if(is_last == false) {
				nextOkCB = nextTask;
				nextCancelCB = cancelTask;
			} else {
				// When no next task reaches the final dialog, a default is built that opens the
				// released mission: chronicle quest ids go to MissionSelection, others go to
				// QuestSelection, and then the scene switches.
				if(nextTask == null){
					nextTask = () => {
						SceneNo sceneNo = SceneNo.QuestSelection;
						if (IsChronicleQuestMode(id)) {
							MissionSelection.SetStart(id, 0);
							sceneNo = SceneNo.MissionSelection;
						} else {
							QuestSelection.SetStart(QuestSelection.SelectType.MISSION, id);
						}
						ScreenSwitch.GotoScene(sceneNo, string.Empty);
					};
				}
				// On the final dialog, both paths force and reload the mission state before moving
				// on. OK hands nextTask to ConnectLoadMissionState, while cancel loads with no
				// task and then runs cancelTask itself.
				nextOkCB = () => {
					SetLoadMissionStateForce();
					ConnectLoadMissionState(nextTask, null);
					GssSiteServer.DisableDispShortLoadingIcon();
				};
				nextCancelCB = () => {
					SetLoadMissionStateForce();
					ConnectLoadMissionState(null, null);
					GssSiteServer.DisableDispShortLoadingIcon();
					if (cancelTask != null) {
						cancelTask();
					}
				};
			}
			// OK re-enters with both next callbacks, so the following dialog, or the final wrapped
			// tasks, come next.
			okCB = () => {
					OpenNewMissionDialog (nextOkCB, nextCancelCB);
			};
			// Cancel re-enters with no next task, so the end of the chain takes the cancel path.
			// If another dialog follows, its OK button still navigates, because the final dialog
			// then builds the default scene task.
			cancelCB = () => {
					OpenNewMissionDialog (null, nextCancelCB);
			};
			// Zeroing after opening marks this id as shown, and the return leaves the rest to the
			// button callbacks.
			OpenMissionDialog (id, is_last, okCB, cancelCB, mode);
			m_releaseMissionIds[i]=0;
			return;
		}
		// Reached only when no entry above zero is left, for example once every id has been shown.
		if (nextTask != null) {
			nextTask ();
		} else if (cancelTask != null) {
			cancelTask ();
		}
	}

	/// <summary>
	/// ミッション解放のダイアログ表示
	/// </summary>
	/// <param name="mission_id">Mission identifier</param>
	/// <param name="is_last">If set to <c>true</c> is last</param>
	/// <param name="cb">最後のミッションの為、対象ミッションへ遷移</param>
	/// <param name="cb2">次ミッションがある為、続いてダイアログを表示</param>
	static void OpenMissionDialog(int mission_id, bool is_last, EventDelegate.Callback cb, EventDelegate.Callback cb2,int addLevel=0)
	{
		// The message uses three names from master data: the area name for the mission's area, a
		// chapter name for story missions, and the mission name. Any name that is not found stays
		// empty.
		string storyName = string.Empty;
		string chapterName = string.Empty;
		string missionName = string.Empty;
		foreach (var data in m_missionBaseParamDict) {
			if (data.Key == mission_id) {
				s_area_base_param [] areaInfoAr= null;
				// mission_type values 1, 2 and 3 select the first three mission master sets for
				// the area list.
				switch (data.Value.mission_type ) {
				case 1:
					areaInfoAr = saveData.m_masterDataMission [0].m_area_mst_list;
					break;
				case 2:
					areaInfoAr = saveData.m_masterDataMission [1].m_area_mst_list;
					break;
				case 3:
					areaInfoAr = saveData.m_masterDataMission [2].m_area_mst_list;
					break;
				}
				foreach (var area in areaInfoAr) {
					if (data.Value.area_id == area.area_id) {
						storyName = area.name;
						break;
					}
				}

				if (data.Value.mission_type == 2) {
					// Worked example: mission id 20010305 becomes 10305 after the modulo and 103
					// after dividing by 100, and that value is matched against story_id.
					int chapterId = (mission_id % 20000000 ) / 100;
					// ストーリー保存データを検索
					var storyMastDatas=saveData.m_masterDataMission [(int)MissionKind.MissionCategoryType.Story].m_story_mst_list;
					foreach (var storyInfo in storyMastDatas) {
						if (chapterId == storyInfo.story_id) {
							chapterName = storyInfo.name;
							break;
						}
					}
				}
				missionName = data.Value.name;

				break;
			}
		}
		// The names are wrapped in colour tags, and the tag after the mission name switches the
		// colour back for the suffix text.
		string message = "[FFFF00]" + storyName;
		if (string.IsNullOrEmpty (chapterName) == false)
			message += "\n" + chapterName;
		string add_message = string.Empty;
		switch (addLevel) {
		case 0:
		default:
			add_message = "が開放されました！";
			break;
		case 1:
			add_message = "のレベルがアップしました！";
			break;
		case -1:
			add_message = "のレベルがダウンしました！";
			break;
		}
		message += "\n「" + missionName+ "」\n[FFFFFF]";
		// The suffix is appended to "{0}" before localizing, so the localized text carries the
		// placeholder that the built names then fill.
		message = string.Format(LanguageManager.getText("{0}"+add_message),message);
		// Every dialog except the final one gets a single OK button running cb, and so does the
		// final one when cb2 is null. Only the final dialog with both callbacks gets two buttons.
		if (is_last == false || cb2 == null) {
			CommonMessageDialogScript.Ref.OpenDialog (message, CommonMessageDialogScript.DialogSetting.ButtonSetting.OK, "OK", false, cb);
        } else {
			CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting ();
			setting.SetMessage(message);
			// The first button reads "new quest" for an unlock and plain "quest" for a level
			// change.
			string[] buttonTexts = new string[]{"新クエストへ","閉じる"};
			switch (addLevel) {
			case -1:	// 勢力不利でダウンした時
			case 1:	// 勢力有利でアップした時
				buttonTexts[0] = "クエストへ";
				break;
			default:
				buttonTexts[0] = "新クエストへ";
				break;
			}
			// Button order matches the callbacks: the red first button runs cb and the blue second
			// button runs cb2.
			setting.SetButton (CommonMessageDialogScript.SelectButton.Two,
				buttonTexts,
				new CommonMessageDialogScript.DialogSetting.ButtonColor[]{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue },
				new EventDelegate.Callback[]{cb,cb2 });
			CommonMessageDialogScript.Ref.OpenDialog (setting);
		}
    }
	#endregion
	#region メソッド

	/// <summary>
	/// ストーリー情報を取得する
	/// </summary>
	/// <returns>The story data.</returns>
	/// <param name="story_id">Story identifier.</param>
	public static s_story_base_param GetStoryData(int story_id)
	{
		// Scans the story master list in order and returns the first entry with a matching
		// story_id, or null if none matches.
		s_story_base_param[] m_masterData = saveData.m_masterDataMission[(int)MissionKind.MissionCategoryType.Story].m_story_mst_list;

		foreach (s_story_base_param storyMstData in m_masterData) {
			if (storyMstData.story_id == story_id) {
				return storyMstData;
			}
		}
		return null;
	}

	/// <summary>
	/// 種類とマスターIDから名称と個数を取得
	/// </summary>
	/// <returns>The item name.</returns>
	/// <param name="type">Type.</param>
	/// <param name="mst_id">Mst identifier.</param>
	/// <param name="num">Number.</param>
	public static string[] GetItemName(int type ,int mst_id,int num)
	{
		// Returns two strings: the localized item name and the count with the type's unit. For
		// example, num 20 with the unit 個 formats "{0}個" to give the count followed by that unit.
		string[] result=new string[2];
		string name=string.Empty;
		string unit=string.Empty;
		GiftBoxParameter param=null;
		// Picks the first GiftBoxParameter row for the type. An unknown type falls back to row 0,
		// so the null check below matters only if that row is null.
		for (int i = 0; i < CsvbManager.GiftBoxParameter.Length; i++) {
			if (CsvbManager.GiftBoxParameter[i].m_typeNo == type) {
				param = CsvbManager.GiftBoxParameter [i];
				break;
			}
		}
		if (param == null) {	// マスターデータ参照の防止
			param = CsvbManager.GiftBoxParameter [0];
		}
		if (param != null) {
			unit = param.m_unitName;
			// The row's data type decides which master dictionary supplies the name, and an id
			// missing from it leaves the name empty. None uses the row's own name.
			switch ((GiftBoxParameter.DataType)param.m_dataType) {
			case GiftBoxParameter.DataType.None:
				name = param.m_name;
				break;
			case GiftBoxParameter.DataType.MS:
				if (m_msBaseParamDict.ContainsKey (mst_id)) {
					name = m_msBaseParamDict[mst_id].name;
				} 
				break;
			case GiftBoxParameter.DataType.Pilot:
				if (m_pilotBaseParamDict.ContainsKey (mst_id)) {
					name = m_pilotBaseParamDict[mst_id].name;
					// Pilot entries whose pilot_mst_id is 100000 or more switch the unit to 個.
					if (m_pilotBaseParamDict [mst_id].pilot_mst_id >= 100000) {
						unit = "個";
					}
				} 
				break;
			case GiftBoxParameter.DataType.Parts:
				if (m_partBaseParamDict.ContainsKey (mst_id)) {
					name = m_partBaseParamDict[mst_id].name;
				}
				break;
			case GiftBoxParameter.DataType.BluePrint:
				if (m_blueprintBaseParamDict.ContainsKey (mst_id)) {
					name = m_blueprintBaseParamDict[mst_id].name;
				}
				break;
			case GiftBoxParameter.DataType.Item:
				if (m_itemBaseParamDict.ContainsKey (mst_id)) {
					name = m_itemBaseParamDict[mst_id].name;
				} 
				break;
			case GiftBoxParameter.DataType.CustomParts:
				if (m_customPartsBaseParamDict.ContainsKey (mst_id)) {
					name = m_customPartsBaseParamDict[mst_id].name;
				}
				break;
			}
		}
		// The name and the count format both go through LanguageManager before being returned.
		result[0] = LanguageManager.getText(name);
		result[1] = LanguageManager.Format ("{0}"+unit, num);
		return result;
	}
	/// <summary>
	/// Convenience overload that unpacks a reward entry into type, master id and count.
	/// </summary>
	public static string[] GetItemName(s_result_data result)
	{
		return GetItemName ((int)result.common_type, result.common_mst_id, result.num);
	}
	#endregion
	/// <summary>
	/// The argument order differs from GetItemName: the master id comes first, then the type.
	/// </summary>
	public static void ItemLoadThumbnail(s_result_data result, GameObject thumbnailObj)
	{
		ItemLoadThumbnail (result.common_mst_id, (int)result.common_type, thumbnailObj);
	}
	/// <summary>
	/// Uses the same row lookup and row-0 fallback as GetItemName, but switches on the texture load
	/// type and starts loading the matching thumbnail onto thumbnailObj.
	/// </summary>
	public static void ItemLoadThumbnail(int mstid, int type, GameObject thumbnailObj)
	{
		GiftBoxParameter param=null;
		for (int i = 0; i < CsvbManager.GiftBoxParameter.Length; i++) {
			if (CsvbManager.GiftBoxParameter [i].m_typeNo == type) {
				param = CsvbManager.GiftBoxParameter [i];
				break;
			}
		}
		if (param == null) {	// マスターデータ参照の防止
			param = CsvbManager.GiftBoxParameter [0];
		}
		if (param != null) {
			switch ((GiftBoxParameter.TextureLoadType)param.m_texLoadType) {
			case GiftBoxParameter.TextureLoadType.MS:
				AssetBundleTexture.StartLoadMsmThumbnail (mstid, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.Pilot:
				AssetBundleTexture.StartLoadPilotThumbnail (mstid, thumbnailObj, (s_pilot_save_data)null);
				break;
			case GiftBoxParameter.TextureLoadType.Parts:
				AssetBundleTexture.StartLoadDevpsThumbnail (mstid, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.BluePrint:
				AssetBundleTexture.StartLoadBlueptThumbnail_MSTID (mstid, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.Item:
				AssetBundleTexture.StartLoadItemThumbnail (mstid, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.Funds:
				// Funds, tickets and friend points use a fixed gift texture number, so mstid is
				// ignored for them.
				AssetBundleTexture.StartLoadGiftThumbnail ((int)GiftBoxParameter.TextureNo.Funds, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.Ticket:
				AssetBundleTexture.StartLoadGiftThumbnail ((int)GiftBoxParameter.TextureNo.Ticket, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.FriendPoint:
				AssetBundleTexture.StartLoadGiftThumbnail ((int)GiftBoxParameter.TextureNo.FriendPoint, thumbnailObj);
				break;
			case GiftBoxParameter.TextureLoadType.CustomParts:
				AssetBundleTexture.StartLoadCPThumbnail (mstid, thumbnailObj);
				break;
			}
		}
	}
}
