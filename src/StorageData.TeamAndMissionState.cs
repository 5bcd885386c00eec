using System;
using System.Collections.Generic;
using UnityEngine;

using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;

public partial class StorageData
{
	//ゲームサーバーから読み込んだ情報

	//----------------------------------
	// 基本パラメータ(マスターテーブル)
	//----------------------------------

	//レアリティ基本パラメータ
	public static void SetBaseParamDictionary(s_rarity_base_param[] baseParamList)
	{
		// The existing dictionary instance is cleared and reused, so the previous contents never
		// survive a reload.
		if (m_rarityBaseParamDict != null)
		{
			m_rarityBaseParamDict.Clear();
		}
		else
		{
			m_rarityBaseParamDict = new Dictionary<int, s_rarity_base_param>();
		}

		// A null list leaves an empty dictionary rather than the old entries or a null field.
		if (baseParamList == null)
		{
			Debug.Log("baseParamList == null");
			return;
		}

		foreach (s_rarity_base_param baseParam in baseParamList)
		{
			// Dictionary.Add throws on a repeated rarity_id, and the entries added before the
			// duplicate stay in the dictionary.
			m_rarityBaseParamDict.Add(baseParam.rarity_id, baseParam);
		}
	}

	//共通固定値基本パラメータ
	public static void SetBaseParamDictionary(s_define_value[] baseParamList)
	{
		if (m_defineValueBaseParamDict != null)
		{
			m_defineValueBaseParamDict.Clear();
		}
		else
		{
			m_defineValueBaseParamDict = new Dictionary<string, s_define_value>();
		}

		if (baseParamList == null)
		{
			Debug.Log("baseParamList == null");
			return;
		}

		foreach (s_define_value baseParam in baseParamList)
		{
			// Keyed by name, so two entries with the same name throw partway through, as in the
			// rarity overload.
			m_defineValueBaseParamDict.Add(baseParam.name, baseParam);
		}
	}

	//機体基本パラメーター取得
	public static s_ms_base_param GetMsMaster(int unitMasterId)
	{
		// Ids of zero or below always give null, so 0 can serve as "no unit".
		if (unitMasterId > 0 && m_msBaseParamDict != null && m_msBaseParamDict.ContainsKey(unitMasterId))
		{
			return m_msBaseParamDict[unitMasterId];
		}
		return null;
	}

	//機体特殊スキル基本パラメーター取得
	public static s_sp_skill_base_param GetSpSkillMaster(int unitMasterId, int skillIndex = 0)
	{
		s_ms_base_param msBaseParam = GetMsMaster(unitMasterId);
		if (msBaseParam != null && m_spSkillBaseParamDict != null)
		{
			// skillIndex must be a valid index into the unit's skill_id array; the index is not
			// range-checked here.
			int spSkillId = msBaseParam.skill_id[skillIndex];
			if (m_spSkillBaseParamDict.ContainsKey(spSkillId))
			{
				return m_spSkillBaseParamDict[spSkillId];
			}
		}
		return null;
	}

	//バッジ情報更新
	public static void UpdateBadge(EventDelegate.Callback success = null)
	{
		//バッジ情報取得
		get_badges_Q sendData = new get_badges_Q();

		// The callback runs when the response arrives. On any error it returns at once, so success
		// is not invoked and no screen is refreshed.
		GssSiteServer.Connect<get_badges_R>(sendData,
			(GssSiteSystem.GameConnect.GssProtocolBase cR) =>
			{
				GssSiteSystem.GameConnectError error = cR._error;
				if (error != GssSiteSystem.GameConnectError.NONE)
				{
					return;
				}

				//記録
				get_badges_R cR2 = (get_badges_R)cR;
				// The whole badge array is kept in m_badgeData for UpdateBadgeInMenu and
				// DispEventPage to read later.
				m_badgeData = cR2.badge_data;

				//ゲーム内告知情報
				if (m_badgeData != null)
				{
					foreach (var data in m_badgeData)
					{
						switch (data.badge_type)
						{
						// A type-6 badge with num above 0 only matters in the six listed scenes.
						// There, success is invoked and the method returns before the screen
						// refresh below, whether or not the event page was opened.
						case 6:
							if (data.num > 0)
							{
								switch (SceneManager.currentSceneNo)
								{
								case SceneNo.QuestSelection:
								case SceneNo.DevelopSelect:
								case SceneNo.UnitInfomation:
								case SceneNo.FriendList:
								case SceneNo.HaveList:
								case SceneNo.MissionSelection:
									// Windows player and editor never open the web view. Other
									// platforms open it only when tutorialFlag is 99 or more.
									switch (Application.platform)
									{
									case RuntimePlatform.WindowsPlayer:
									case RuntimePlatform.WindowsEditor:
										break;
									default:
										//チュートリアルシーン内で動作させない
										if (tutorialFlag >= 99)
										{
											//UIWebView Android/iOS対応
											DispEventPage();
										}
										break;
									}
									if (success != null)
									{
										success();
									}

									//イベントページがあるときは、更新処理を飛ばして、ページの終了時に続きの処理を行うようにしました。
									return;
								}
							}
							// This break only leaves the switch, so the loop goes on to the next
							// badge entry.
							break;
						}
					}
				}

				//バッジ更新
				if (MyPage.Ref != null)
				{
					// Each screen is refreshed only when its Ref is set, so screens without a
					// current instance are skipped.
					MyPage.Ref.SetBadge();
					MyPage.Ref.GetGashaList();
				}

				if (FriendList.Ref != null)
				{
					FriendList.Ref.BadeUpdate();
					FriendList.Ref.FriendNumUpdate();
				}

				if (QuestSelection.Ref != null)
				{
					QuestSelection.Ref.SetBadge();
				}

				if (SelectListTypeB.Ref != null)
				{
					SelectListTypeB.Ref.listNumUpdate();
				}

				if (success != null)
				{
					success();
				}
			});
	}

	//下部分がListSelectContentsのためにprotectedはだめだった
	public static void UpdateBadgeInMenu(string listName, int dispBadgeType, string[] listMenu, ref TopMenuListItem[] topMenuListItem)
	{
		// If any of the three inputs is missing, every menu badge keeps its current state.
		if (string.IsNullOrEmpty(listName) == true)
		{
			return;
		}
		if (listMenu == null)
		{
			return;
		}
		if (topMenuListItem == null)
		{
			return;
		}
		//トップメニューバッジ更新処理

		if (m_badgeData != null)
		{
			// i stays 0 when listName is not found in listMenu, so item 0's badge is the one
			// updated. topMenuListItem must have an element at the found index.
			int i = 0;
			for (int n = 0; n < listMenu.Length; n++)
			{
				if (listName == listMenu[n])
				{
					i = n;
					break;
				}
			}
			// Only entries whose badge_type equals dispBadgeType are used, and only types 4 and 8
			// toggle the badge. If several entries match, the last one decides.
			foreach (var data in m_badgeData)
			{
				//自分へのパラメータと、対象のタイプが一致するか
				if (dispBadgeType != data.badge_type)
				{
					continue;
				}
				switch (data.badge_type)
				{
				//未読メッセージ(パイロットから、自分へ)
				case 4:
					if (data.num > 0)
					{
						topMenuListItem[i].BadgeEnable(true);
					}
					else
					{
						topMenuListItem[i].BadgeEnable(false);
					}
					break;
				//新規パイロット達成
				case 8:
					if (data.num > 0)
					{
						topMenuListItem[i].BadgeEnable(true);
					}
					else
					{
						topMenuListItem[i].BadgeEnable(false);
					}
					break;
				}
			}
		}
	}

	//UIWebView Android/iOS対応
	public static void DispEventPage()
	{
		//=============================
		// 追加処理開始
		//=============================

		//ゲーム内情報を知らせてあげないと動かないので、チェック
		if (m_badgeData != null)
		{
			// Every type-6 entry opens the web view, with that entry's num sent as event_id. For
			// example, num 12 appends "&event_id=12&first_access=1".
			foreach (var data in m_badgeData)
			{
				switch (data.badge_type)
				{
				//ゲーム内告知情報
				case 6:
					//ウェブビュー
					GameConnectUrlmake makeUrl = new GameConnectUrlmake();
					// makeURI builds the base address from the web view path, the user id and the
					// auth key. The extra query parameters are then appended to it with "&".
					string eventUrlString = makeUrl.makeURI(GssSiteServer.WebviewUrlHead("/wv/event/index.php/"), MyUserId, MyUserAuthKey);
					eventUrlString += "&event_id=" + data.num + "&first_access=1";
					//ウェブビューURL(イベントページ)
					UIWebViewScript.DispOn(eventUrlString);
					break;
				}
			}
		}
		//=============================
		// 追加処理終了
		//=============================
	}

	//現在のバトルチーム
	//既定は上書きできる仕組み
	public static int m_battleTeamId
	{
		// Stored in saveData.m_appData, so the selected team is kept with the app's save data
		// rather than in m_userData.
		get { return saveData.m_appData.m_battleTeamId; }
		set { saveData.m_appData.m_battleTeamId = value; }
	}

	public static s_team_save_data BattleTeam
	{
		get
		{
			// Gives null once the id reaches team_num. Negative ids are not checked.
			if (m_battleTeamId < m_userData.team_num)
			{
				return m_userData.team_data[m_battleTeamId];
			}
			return null;
		}
	}

	//ここから下は廻りくどいゲーム管理IDから、マスターIDへの変換など

	public enum TeamMember
	{
		/// <summary>
		/// Ace, Left and Right are 0, 1 and 2. Leader is set to Ace's value 0, and Wing1 and Wing2
		/// continue from it as 1 and 2, the same values as Left and Right.
		/// </summary>
		Ace = 0,
		Left,
		Right, Leader = Ace, Wing1, Wing2,
	}

	public static MemberInfo BattleMember(TeamMember memberOffset)
	{
		return BattleMember((int)memberOffset);
	}

	public static MemberInfo BattleMember(int memberOffset)
	{
		//既定値で作る
		MemberInfo ret = m_membersInfo[memberOffset];

		// The saved team overrides the cached entry only when the team exists, its team_index
		// matches the selected id and m_nouseDBTeam is false. Otherwise the cached entry is
		// returned unchanged.
		if (BattleTeam != null && BattleTeam.team_index == m_battleTeamId && !m_nouseDBTeam)
		{
			// A missing unit sets the master id to 0 and disables the slot, but m_user_ms_Id keeps
			// its previous value.
			s_ms_save_data msSave = GetSaveDataMsm(BattleTeam.user_ms_ids[memberOffset]);
			if (msSave != null)
			{
				//編成済みのユニット
				ret.m_user_ms_Id = msSave.user_ms_id;
				ret.m_msmId = msSave.ms_mst_id;

				//機体配置可能
				ret.m_enable = true;
			}
			else
			{
				//編成してない
				ret.m_msmId = 0;

				//機体配置不可
				ret.m_enable = false;
			}
			// The pilot is looked up separately, so a slot can have a unit with no pilot; in that
			// case m_pirotId becomes 0.
			s_pilot_save_data pilotSave = GetSaveDataPilot(BattleTeam.user_pilot_ids[memberOffset]);
			if (pilotSave != null)
			{
				//編成済みのユニット
				ret.m_pirotId = pilotSave.pilot_mst_id;
			}
			else
			{
				ret.m_pirotId = 0;
			}
		}

		return ret;
	}

	// 機体メンバー編成情報
	public static MemberInfo[] BattleMember()
	{
		// Each call's return value is discarded, and the method returns m_membersInfo itself. The
		// bound of 3 matches the three TeamMember slots.
		for (int i = 0; i < 3; i++)
		{
			//バトルチーム最新情報
			BattleMember(i);
		}
		return m_membersInfo;
	}

	//チーム編成バッファを構築
	private static void RecoveryTeamBuffer()
	{
		// Without user data nothing is built, including m_membersInfo.
		if (m_userData == null)
		{
			return ;
		}

		// An absent or empty team list is rebuilt as three teams, and team_num is set to match so
		// BattleTeam can index them.
		if (m_userData.team_data == null || m_userData.team_data.Length <= 0)
		{
			m_userData.make_team_data((int)TeamMember.Right + 1);
			m_userData.team_num = (int)TeamMember.Right + 1;
		}

		int index = 0;
		foreach (var teamData in m_userData.team_data)
		{
			// team_index is rewritten to the array position, which BattleMember's team_index ==
			// m_battleTeamId check relies on.
			teamData.team_index = (byte)index;
			index++;
			if (teamData.user_ms_ids == null || teamData.user_ms_ids.Length <= 0)
			{
				teamData.make_user_ms_ids((int)TeamMember.Right + 1);
			}
			if (teamData.user_pilot_ids == null || teamData.user_pilot_ids.Length <= 0)
			{
				teamData.make_user_pilot_ids((int)TeamMember.Right + 1);
			}
			// Support arrays get six slots, while the unit and pilot arrays get three, one per
			// TeamMember.
			if (teamData.support_user_ms_ids == null || teamData.support_user_ms_ids.Length <= 0)
			{
				teamData.make_support_user_ms_ids(6);
			}
			if (teamData.support_user_pilot_ids == null || teamData.support_user_pilot_ids.Length <= 0)
			{
				teamData.make_support_user_pilot_ids(6);
			}

			// Null or empty ids are turned into "0", the empty-slot marker that CheckTeamEmpty and
			// AutoSettingTeam test for.
			for (int n = 0; n < teamData.user_ms_ids.Length; n++)
			{
				if (string.IsNullOrEmpty(teamData.user_ms_ids[n]) == true)
				{
					teamData.user_ms_ids[n] = "0";
				}
			}
			for (int n = 0; n < teamData.user_pilot_ids.Length; n++)
			{
				if (string.IsNullOrEmpty(teamData.user_pilot_ids[n]) == true)
				{
					teamData.user_pilot_ids[n] = "0";
				}
			}
			for (int n = 0; n < teamData.support_user_ms_ids.Length; n++)
			{
				if (string.IsNullOrEmpty(teamData.support_user_ms_ids[n]) == true)
				{
					teamData.support_user_ms_ids[n] = "0";
				}
			}
			for (int n = 0; n < teamData.support_user_pilot_ids.Length; n++)
			{
				if (string.IsNullOrEmpty(teamData.support_user_pilot_ids[n]) == true)
				{
					teamData.support_user_pilot_ids[n] = "0";
				}
			}
		}

		// m_membersInfo is created only once; later calls keep the existing entries.
		if (m_membersInfo == null)
		{
			m_membersInfo = new MemberInfo[(int)TeamMember.Right + 1];
			//機体構造体再生成
			for (int i = 0; i < (int)TeamMember.Right + 1; i++)
			{
				MemberInfo newMemberInfo = new MemberInfo();
				m_membersInfo[i] = newMemberInfo;
			}
		}
	}

	// チーム編成情報の初期化を行う
	public static void CheckTeam()
	{
		CheckTeam(null);
	}
	public static void CheckTeam(OnResponseAutoTeamSetting onResponse)
	{
		//チーム編成ではなく、リロード時にもウイングマン自動セットする要望により、機能拡張。
		//初期チームが作れる事を期待された関数名を使いつつ

		RecoveryTeamBuffer();

		// onResponse may run later, after a server save, or never, when the no-units dialog is
		// shown.
		AutoSettingTeam(onResponse, false);
	}
	public static void CheckTeamAutoWingSet(OnResponseAutoTeamSetting onResponse)
	{
		//チーム編成ではなく、リロード時にもウイングマン自動セットする要望により、機能拡張。
		RecoveryTeamBuffer();

		AutoSettingTeam(onResponse, true);
	}

	// チーム編成情報の初期化を行う
	private static void AutoSettingTeam(OnResponseAutoTeamSetting onResponse, bool enableWingSet)
	{
		// The callback is also stored in m_onResponseAutoTeamSetting, but every path below calls
		// the local onResponse directly.
		m_onResponseAutoTeamSetting = onResponse;
		// There are three paths. An empty ace slot in the current team switches to the first
		// formed team among 0–2, or builds team 0. An already formed team with wing set on gets
		// its empty slots filled. Anything else just calls onResponse.
		if (CheckTeamEmpty(m_battleTeamId) == true)
		{
			//現在のチームがカラー場合、チーム編成ができていない

			for (int i = 0; i < 3; i++)
			{
				if (CheckTeamEmpty(i) == false)
				{
					//編成がある物があったら、選択
					m_battleTeamId = i;

					//割り込み関数ある
					if (onResponse != null)
					{
						onResponse();
					}

					return;
				}
			}

			//=============================
			// 初期開発
			//=============================
			if (m_msSaveDataList.Count <= 0)
			{
				if (GetDevptCount() <= 0)
				{
					//開発済み機体がないとき

					//開発機体がない場合は、開発すらできないので、メッセージを出しておきましょう
					CommonMessageDialogScript.DialogSetting dialog = new CommonMessageDialogScript.DialogSetting();
					dialog.SetMessage(MyUserName +  "さん (ID: " + MyUserId + ")\n\n初期開発ができません！\n\n管理ツールから、設計図を１つ以上付与してください");
					dialog.SetButton("付与したら押してね", CommonMessageDialogScript.DialogSetting.ButtonColor.Red, new EventDelegate.Callback(()=>{
						//最初から
						SceneManager.Ref.RebootApplication(false);
					}));
					CommonMessageDialogScript.Ref.OpenDialog(dialog);

					return;
				}
			}	//機体所有がない状態のガード終わり
			else
			{
				//=============================
				// 機体の数だけ編成チーム１番にいれてみるぜ
				//=============================
				int numMember;	//メンバーの配置可能数
				s_ms_save_data targetMsm;

				//オートパーティを自動生成
				for (numMember = 0; numMember < (int)TeamMember.Right + 1; numMember++)
				{
					if (numMember < m_msSaveDataList.Count)
					{
						//自分への機体への所有数ある
						targetMsm = m_msSaveDataList[numMember];
						//リーダー枠
						m_userData.team_data[0].user_ms_ids[numMember] = targetMsm.user_ms_id;

						//サブパイロットもセット加算	//Left Right
						if (numMember < m_pilotSaveDataList.Count)
						{
							s_pilot_save_data pirotSaveData = m_pilotSaveDataList[numMember];
							m_userData.team_data[0].user_pilot_ids[numMember] = pirotSaveData.user_pilot_id;
						}
					}
					else
					{
						break;
					}
				}

				//表示機体　メインチームに設定する
				m_battleTeamId = 0;

				//チーム情報をサーバーへ保存する
				save_team_Q saveTeamQ = new save_team_Q();
				// num here carries the owned-unit count, sent together with the whole team_data
				// array.
				saveTeamQ.num = (short)m_msSaveDataList.Count;
				saveTeamQ.team_array = m_userData.team_data;
				// onResponse runs only if the save succeeds; any error reboots the application
				// instead.
				GssSiteServer.ConnectWithTicket<save_team_Q>(saveTeamQ,
					(GssSiteSystem.GameConnect.GssProtocolBase cR) =>
					{
						GssSiteSystem.GameConnectError error = cR._error;
						if (error == GssSiteSystem.GameConnectError.NONE)
						{
							//チーム情報を初期化
							if (onResponse != null)
							{
								onResponse();
							}
						}
						else
						{
							//再接続
							SceneManager.Ref.RebootApplication(false);
						}
					});

				return;
			}
		}
		else if (enableWingSet && m_userData != null
			&& m_userData.team_data != null
			&& m_msSaveDataList != null && m_msSaveDataList.Count <= (int)TeamMember.Right + 1)
		{
			//リロードチーム編成にて、チーム編成あるならば、ウイングマンも追加で自動生成できる事を期待する

			//使用中のチームがハッキリしたので、ここから攻める
			int haveSortieNum = 0;
			// This branch runs only with wing set requested and at most three owned units. It
			// counts the teams among 0–2 that have an ace and remembers the first one.
			int sortieTeamNum = -1;
			for (int i = 0; i < 3; i++)
			{
				if (CheckTeamEmpty(i) == false)
				{
					if (haveSortieNum == 0)
					{
						sortieTeamNum = i;
					}
					haveSortieNum++;

				}
			}

			//探索の結果、チーム編成が１つだけ完了していたら
			if (haveSortieNum == 1)
			{
				//表示しているプレイヤーの数値
				if (playerSaveData != null)
				{
					//部隊の現コスト値
					int currentTeamUseCost = playerSaveData.party_cost_max;
					// The remaining budget starts at party_cost_max, and the cost of every
					// occupied unit and pilot slot is subtracted. For example, max 100 with one
					// unit costing 30 and its pilot costing 10 leaves 60. firstTeamUseCost keeps
					// the start value so a change can be detected.
					int firstTeamUseCost = currentTeamUseCost;

					//一度カウントする
					for (int j = 0; j < 3; j++)
					{
						if (m_userData.team_data.Length <= sortieTeamNum)
						{
							continue;
						}
						if (m_userData.team_data[sortieTeamNum].user_ms_ids == null)
						{
							continue;
						}
						//一応最大値を超過した管理枠には侵入させない
						if (m_userData.team_data[sortieTeamNum].user_ms_ids.Length <= j)
						{
							continue;
						}
						//ここで、ユーザー機体IDを見る
						string sortieUserMsId = m_userData.team_data[sortieTeamNum].user_ms_ids[j];
						// Slot ids must be numeric strings, because int.Parse throws on anything
						// else.
						if (string.IsNullOrEmpty(sortieUserMsId) == false && int.Parse(sortieUserMsId) != 0)
						{
							//空枠機体ではない　有効な機体を編成しているとき、自分にコスト値から差し出す
							s_ms_base_param msData = GetMasterDataMsm(sortieUserMsId);
							currentTeamUseCost += -msData.cost;
						}
						string sortieUserMsPiloId = m_userData.team_data[sortieTeamNum].user_pilot_ids[j];
						if (string.IsNullOrEmpty(sortieUserMsPiloId) == false && int.Parse(sortieUserMsPiloId) != 0)
						{
							//空枠機体ではない　有効な機体を編成しているとき、自分にコスト値から差し出す
							s_pilot_base_param pilotData = GetMasterDataPilot(sortieUserMsPiloId);
							currentTeamUseCost += -pilotData.cost;
						}
					}

					//所有分空いている、戦闘チーム枠の場所に、回す
					for (int userMsaveDataNum = 0; userMsaveDataNum < m_msSaveDataList.Count; userMsaveDataNum++)
					{
						//機体をロード
						s_ms_save_data loopSaveMs = m_msSaveDataList[userMsaveDataNum];
						if (loopSaveMs == null)
						{
							continue;
						}
						// Units with no master record are skipped. A unit costing more than the
						// remaining budget is skipped, but later cheaper units can still fit: with
						// 25 left, a 30-cost unit is passed over and a following 20-cost unit is
						// placed, leaving 5.
						s_ms_base_param loopBaseMs = GetMasterDataMsm(loopSaveMs.user_ms_id);
						if (loopBaseMs == null)
						{
							continue;
						}
						//機体の上限コストエラー処理
						if (currentTeamUseCost >= loopBaseMs.cost)
						{
							//編成中枠を調べて、コスト超えないスロットに、入力する
							//コスト超えたら、終わる

							//編成中なのかを精査する
							bool alreadySortie = false;
							// A unit already present in any slot of the team is not placed a
							// second time.
							for (int k = 0; k < 3; k++)
							{
								//編成したチーム
								if (m_userData.team_data.Length <= sortieTeamNum)
								{
									continue;
								}
								if (m_userData.team_data[sortieTeamNum] == null)
								{
									continue;
								}
								if (m_userData.team_data[sortieTeamNum].user_ms_ids == null)
								{
									continue;
								}
								if (m_userData.team_data[sortieTeamNum].user_ms_ids.Length <= k)
								{
									continue;
								}
								//機体編成中枠リストの走査
								string userMsId = m_userData.team_data[sortieTeamNum].user_ms_ids[k];
								if (string.IsNullOrEmpty(userMsId) == true || int.Parse(userMsId) == 0)
								{
									continue;
								}

								//あるマスターの既保存機体IDが、同じである場合は、編成したスロットと競合している
								if (userMsId == loopSaveMs.user_ms_id)
								{
									//同じ機体が編成中の為に、編成が必要無い
									alreadySortie = true;
									break;
								}
							}

							//編成済みに入っているので、配置しない
							if (alreadySortie == true)
							{
								continue;
							}

							//編成してよい場所を探す
							for (int k = 0; k < 3; k++)
							{
								// The unit goes into the first empty slot. If no slot is empty, it
								// is not placed and its cost is not deducted.
								string userMsId = m_userData.team_data[sortieTeamNum].user_ms_ids[k];
								if (string.IsNullOrEmpty(userMsId) == true || int.Parse(userMsId) == 0)
								{
									//編成機体の保存情報を、追加する
									m_userData.team_data[sortieTeamNum].user_ms_ids[k] = loopSaveMs.user_ms_id;

									//コスト値を差し出す
									currentTeamUseCost += -loopBaseMs.cost;
									break;
								}
							}
						}
					}

					//表示機体を搭載チームに設定する
					m_battleTeamId = sortieTeamNum;

					//使用中のチームへパイロットを搭載できるか
					if (m_pilotSaveDataList != null && m_pilotSaveDataList.Count <= (int)TeamMember.Right + 1)//パイロット情報があったら
					{
						// Pilots are added only when at most three are owned, with the same cost
						// check and duplicate check as units.
						for (int pirotSaveNum = 0; pirotSaveNum < m_pilotSaveDataList.Count; pirotSaveNum++)
						{
							//パイロットをロード
							s_pilot_save_data pilotSaveMs = m_pilotSaveDataList[pirotSaveNum];
							if (pilotSaveMs == null)
							{
								continue;
							}
							s_pilot_base_param pilotBaseMs = GetMasterDataPilot(pilotSaveMs.user_pilot_id);
							if (pilotBaseMs == null)
							{
								continue;
							}
							//パイロットの上限コストエラー処理
							if (currentTeamUseCost >= pilotBaseMs.cost)
							{
								//編成中枠を調べて、コスト超えないスロットに、入力する
								//コスト超えたら、終わる

								//編成中なのかを精査する
								bool alreadySortie = false;
								for (int k = 0; k < 3; k++)
								{
									//もし、編成しているパイロットＩＤがあったら、編成してはならない
									if (m_userData.team_data[sortieTeamNum].user_pilot_ids == null)
									{
										continue;
									}
									if (m_userData.team_data[sortieTeamNum].user_pilot_ids.Length <= k)
									{
										continue;
									}
									//パイロット編成中枠リストの走査
									string userMsId = m_userData.team_data[sortieTeamNum].user_pilot_ids[k];
									if (string.IsNullOrEmpty(userMsId) == true || int.Parse(userMsId) == 0)
									{
										continue;
									}

									//既保存パイロットIDが、同じである場合は、編成したスロットと競合している
									if (userMsId == pilotSaveMs.user_pilot_id)
									{
										//同じパイロットが編成中の為に、編成が必要無い
										alreadySortie = true;
										break;
									}
								}

								//編成済みに入っているので、配置しない
								if (alreadySortie == true)
								{
									continue;
								}

								//編成してよい場所を探す
								for (int k = 0; k < 3; k++)
								{
									// A pilot goes only into the first slot that has a unit and no
									// pilot yet.
									string userMsId = m_userData.team_data[sortieTeamNum].user_ms_ids[k];
									if (string.IsNullOrEmpty(userMsId) == true || int.Parse(userMsId) == 0)
									{
										//機体を置かれてなければ、パイロットを置けない
										continue;
									}

									//パイロットが設置されているか探索する
									string userMsPirotId = m_userData.team_data[sortieTeamNum].user_pilot_ids[k];
									if (string.IsNullOrEmpty(userMsPirotId) == true || int.Parse(userMsPirotId) == 0)
									{
										//入っているパイロットＩＤは空である
										m_userData.team_data[sortieTeamNum].user_pilot_ids[k] = pilotSaveMs.user_pilot_id;

										//コスト値を差し出す
										currentTeamUseCost += -pilotBaseMs.cost;
										break;
									}
								}
							}
						}
					}

					//最終的に新規機体を搭載したか
					if (currentTeamUseCost != firstTeamUseCost)
					{
						//チーム情報をサーバーへ保存する
						save_team_Q saveTeamQ = new save_team_Q();
						// Unlike the first-team save, num here is the number of teams in
						// team_data.
						saveTeamQ.num = (short)m_userData.team_data.Length;
						saveTeamQ.team_array = m_userData.team_data;
						GssSiteServer.ConnectWithTicket<save_team_Q>(saveTeamQ,
							(GssSiteSystem.GameConnect.GssProtocolBase cR) =>
							{
								GssSiteSystem.GameConnectError error = cR._error;
								if (error == GssSiteSystem.GameConnectError.NONE)
								{
									//チーム情報を初期化
									if (onResponse != null)
									{
										onResponse();
									}
								}
								else
								{
									//再接続
									SceneManager.Ref.RebootApplication(false);
								}
							});
						//送信する必要がある
						return;
					}
				}
			}
		}

		//チーム情報を初期化
		if (onResponse != null)
		{
			// This is reached when no server save was started, so the caller is still notified.
			onResponse();
		}
	}

	//チーム編成情報が正常かをチェックする   false 正常 / true 異常
	public static bool CheckTeamEmpty()
	{
		//有効な所有機体があるか判定する
		//任意のチームに所有機体が１つあったら、探索終わり
		for (int i = 0; i < 3; i++)
		{
			// true only when none of teams 0–2 has an ace unit.
			if (CheckTeamEmpty(i) == false)
			{
				return false;
			}
		}
		return true;
	}
	public static bool CheckTeamEmpty(int teamNo)
	{
		// A team is empty when team_data is missing, teamNo is out of range, or the ace slot is
		// null, empty or "0". Only the ace slot is looked at.
		if (m_userData.team_data == null)
		{
			//未保持はOK
			return true;
		}
		if (m_userData.team_data.Length <= teamNo)
		{
			return true;
		}
		string stringMsid = m_userData.team_data[teamNo].user_ms_ids[(int)TeamMember.Ace];
		if (string.IsNullOrEmpty(stringMsid) == true || stringMsid == "0")
		{
			return true;
		}
		return false;
	}

	// 出撃ミッションID
	public static int m_sortieMissionId
	{
		get { return saveData.m_appData.m_sortieMissionId; }
		set { saveData.m_appData.m_sortieMissionId = value; }
	}

	public static void SetLoadMissionStateForce()
	{
		// A DateTime of zero ticks is earlier than any current time, so the next check always
		// reports the reload as due.
		m_nextConnectQuestState = new DateTime(0);	//強制的に再読込される
	}

	public static bool CheckNextConnectLoadMissionState()
	{
		// Due once the current JST time reaches m_nextConnectQuestState.
		DateTime now = AppMainScript.NowDateTimeJST;
		if (now >= m_nextConnectQuestState)
		{
			return true;
		}
		return false;
	}

	public static void ConnectLoadMissionState(EventDelegate.Callback success, EventDelegate.Callback nextTask)
	{
		//条件を満たさなかったら、曜日クエの変動が無いので、先は処理しない
		if (CheckNextConnectLoadMissionState() == false)
		{
			// When no reload is due, only nextTask runs, and success is skipped.
			if (nextTask != null)
			{
				nextTask();
			}
			return;
		}

        Debug.Log("クエスト更新日時を経過したので、ゲームサーバーにアクセスします..." + AppMainScript.NowDateTimeJST.ToString() + " > " + m_nextConnectQuestState.ToString());
		load_all_mission_state_Q cQ = new load_all_mission_state_Q();

		GssSiteServer.Connect<load_all_mission_state_R>(cQ,
			(GssSiteSystem.GameConnect.GssProtocolBase cR) =>
			{
				//読み込むのが失敗しても、曜日クエの状態は更新したいから、先に処理しとこう
				GssSiteSystem.GameConnectError error = cR._error;
				// On error, success is skipped but nextTask still runs. On success, success runs
				// before nextTask.
				if (error == GssSiteSystem.GameConnectError.NONE)
				{
					//サーバーから取得したクエの情報を記録しておく
					load_all_mission_state_R cR2 = (load_all_mission_state_R)cR;

					//最終的に、次回読み込める時刻を格納しておく
					LoadAllMissionStateSuccess(cR2);

					if (success != null)
					{
						success();
					}
				}

				if (nextTask != null)
				{
					nextTask();
				}
			});
	}

	public static void LoadAllMissionStateSuccess(load_all_mission_state_R cR2)
	{
		//倉庫
		m_missionSaveDataList = new List<s_mission_save_data>(cR2.mission_save_array);
		m_chronicleChallengeSaveDataList = new List<s_chronicle_challenge_data>(cR2.challenge_data_array);
		// 支援解禁リスト
		m_supplySquadMissionIDList = new List<int>(cR2.supply_squad_mission_id_array);

		//クラスター（データセンター）切替処理
		if (string.IsNullOrEmpty(cR2.photon_connect_url) == false)
		{
			// The Photon server URL changes only when the response carries a non-empty one.
			m_photonNetworkServerURL = cR2.photon_connect_url;
		}
	}


	// ミッションセーブデータ取得
	public static s_mission_save_data GetMissionSaveData(int mission_id)
	{
		// Linear search that returns the first entry with a matching mission_id.
		foreach (var data in m_missionSaveDataList)
		{
			if (data.mission_id == mission_id)
			{
				//発見したら早期リターンする
				return data;
			}
		}
		//未発見
		return null;
	}

	// ミッションが解放されているかどうか
	public static bool IsOpenMission(int mission_id)
	{
		foreach (s_mission_save_data data in m_missionSaveDataList)
		{
			if (data.mission_id == mission_id)
			{
				// Missions without a save entry count as closed.
				return data.mission_status != M_MISSION_STATUS_CLOSE;
			}
		}

		return false;
	}

	// ストーリーが解放されているかどうか
	public static bool IsOpenStory(int story_id)
	{
		const int CHAPTER_FIGURE = 100;

		foreach (s_mission_save_data data in m_missionSaveDataList)
		{
			// For example, mission_id 20010203 gives 10203 after % 20000000, and 102 after / 100.
			int my_story_id = (data.mission_id % 20000000) / CHAPTER_FIGURE;

			if (my_story_id == story_id && data.mission_status != M_MISSION_STATUS_CLOSE)
			{
				//指定されたストーリーＩＤがオープンしているとき
				return true;
			}
		}

		return false;
	}

	// エリアが解放されているかどうか
	public static bool IsOpenArea(int area_id)
	{
		//ミッションの一覧から探査する
		foreach (s_mission_save_data data in m_missionSaveDataList)
		{
			//サーバーからプレイヤーに対して配布されたミッションパラメーター
			foreach (var param in m_missionBaseParamDict)
			{
				//ID比較ある
				if (data.mission_id == param.Value.mission_id)
				{
					// Each save entry is matched to its master record by scanning the whole of
					// m_missionBaseParamDict. The area and status are checked only for the
					// matching record.
					if (param.Value.area_id == area_id)
					{
						//解放の状態になる条件を探索している
						if (data.mission_status != M_MISSION_STATUS_CLOSE)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	//ミッション開始
	public static int missionStartLevel
	{
		get
		{
			// 0 is returned when either the start info or its response is missing.
			if (m_missionStartInfo == null)
			{
				return 0;
			}
			if (m_missionStartInfo.m_mission_start_R == null)
			{
				return 0;
			}
			return m_missionStartInfo.m_mission_start_R.mission_level;
		}
	}

	//ミッション開始
	public static int missionStartLevelMax
	{
		get
		{
			if (m_missionStartInfo == null)
			{
				return 0;
			}
			if (m_missionStartInfo.m_mission_start_R == null)
			{
				return 0;
			}
			return m_missionStartInfo.m_mission_start_R.mission_max_level;
		}
	}

	// 友達マイユニット情報
	static public string FriendUnitID
	{
		get { return "__friend_unit_id__"; }
	}
	/// <summary>
	/// The dictionary indexer throws if the friend's ace master id is not in m_msBaseParamDict.
	/// Each call replaces the shared s_friendUnitSaveData.
	/// </summary>
	static public UnitSelect.UnitStatus GetFriendUnitStatus(s_user_public _friend_)
	{
		//一致した情報があったら、保存する
		s_ms_base_param ownerMsBaseParam = m_msBaseParamDict[_friend_.ace_ms_mst_id];

		//一時データのリセット
		s_friendUnitSaveData = new s_ms_save_data();

		//新しく編成されたセーブデータを一時記録する
		s_friendUnitSaveData.user_ms_id = FriendUnitID;
		s_friendUnitSaveData.ms_mst_id = _friend_.ace_ms_mst_id;
		s_friendUnitSaveData.level = _friend_.ace_ms_level;
		//必要情報の転記を行って行く
		int levelDiff = ownerMsBaseParam.level[1 - 0] - ownerMsBaseParam.level[0];
		// Each level break adds (level[1] - level[0]) / 4, truncated. For example, 40 and 80 give
		// 10 per break, so 2 breaks make a cap of 50.
		int currentLbCap = (int)(levelDiff / 4f);

		s_friendUnitSaveData.level_cap = (short)(ownerMsBaseParam.level[0] + currentLbCap * _friend_.ace_ms_level_break_cnt);
		//コストを再計算して、機体の経験値を入れなければならない
		s_friendUnitSaveData.exp = NeedExpCalculation(s_friendUnitSaveData.level + 1, ownerMsBaseParam.rarity, ownerMsBaseParam.exp_type);
		s_friendUnitSaveData.hp = _friend_.ace_ms_max_hp;
		s_friendUnitSaveData.max_hp = _friend_.ace_ms_max_hp;
		//...装備チップを仮設定しなければ、使わないけど
		s_friendUnitSaveData.equip_cp_ids = _friend_.ace_ms_equip_cp;
		s_friendUnitSaveData.equip_cp_num = _friend_.ace_ms_cp_num;		

		//機体ステータスを出す
		return new UnitSelect.UnitStatus(_friend_.ace_ms_max_hp, s_friendUnitSaveData);
	}


	// 友達マイユニット情報
	static public string FriendPilotID
	{
		get { return "__friend_pilot_id__"; }
	}
	static public s_pilot_save_data CreateFriendPilotSaveData(s_user_public _friend_)
	{
		//マスターに存在しないパイロットは作らない
		if (m_pilotBaseParamDict.ContainsKey(_friend_.ace_pilot_mst_id) == false)
		{
			// Unlike the unit version, an unknown pilot master id gives null instead of throwing.
			return null;
		}
		//一致した情報があったら、保存する
		s_pilot_base_param pirotBaseParam = m_pilotBaseParamDict[_friend_.ace_pilot_mst_id];

		s_pilot_save_data pilotData = new s_pilot_save_data();

		//新しく編成されたセーブデータを一時記録する
		pilotData.user_pilot_id = FriendPilotID;
		pilotData.pilot_mst_id = _friend_.ace_pilot_mst_id; 				//パイロットマスターID
		pilotData.level = _friend_.ace_pilot_level;							//パイロットレベル
		//必要情報の転記を行って行く
		int levelDiff = pirotBaseParam.level[1 - 0] - pirotBaseParam.level[0];
		int currentLbCap = (int)(levelDiff / 4f);
		// Uses the same cap formula as GetFriendUnitStatus, applied to the pilot master levels and
		// the pilot break count.
		pilotData.level_cap = (short)(pirotBaseParam.level[0] + currentLbCap * _friend_.ace_pilot_level_break_cnt);					//パイロットリミットレベル
		//コストを再計算して、機体の経験値を入れなければならない
		pilotData.exp = NeedExpCalculation(pilotData.level + 1, pirotBaseParam.rarity, pirotBaseParam.exp_type);		//パイロット経験値

		//パイロットを所持した日時
		pilotData.get_date = "29991231235959";
		pilotData.lock_flag = 0;			//パイロット保存/解除

		//機体ステータスを出す
		return pilotData;
	}

	// サーティグラインド抽出情報作成
	#region --- 抽出情報 ---

	public static int SortieItemId
	{
		// Stored in the app save data, so the selected sortie item is kept together with the
		// battle team and the mission id.
		get { return m_saveData.m_appData.m_selectSortieItemId; }
		set { m_saveData.m_appData.m_selectSortieItemId = value; }
	}

	//SP修復剤（種別込）
	public static int RepairItemId
	{
		get { return m_saveData.m_appData.m_selectRepairItemId; }
		set { m_saveData.m_appData.m_selectRepairItemId = value; }
	}

	//有効な使用対象は、ゲームサーバーで解析したものであって、ゲーム上の機体IDか既定値を使用すべき
	//		item_class	1	アイテム種類	{1:サーティグラインド抽出}
	//		item_mst_id		アイテムマスターID	//機体マスターID			//武器マスターID			//アバターIDマスターID
	//		item_effect_type		アイテム効果種別	//{1　出撃アイテム時 : 出撃ストックコスト削減時 2 出撃アイテム時 : 出撃ストックコスト増加時}
	public static float GetItemEffectValue(int item_mst_id, float resource_value)
	{
		// Unknown ids and ids of zero or below return resource_value unchanged.
		if (m_itemBaseParamDict.ContainsKey(item_mst_id) == false)
		{
			//アイテムがシステムに存在しない
			return resource_value;
		}

		s_item_base_param param = null;

		if (item_mst_id > 0)
		{
			param = m_itemBaseParamDict[item_mst_id];
		}
		else
		{
			return resource_value;
		}


		// Rate effects multiply baseRate by (1 - volume/100), add effects sum their raw volumes,
		// and the result is resource × baseRate + addRate. For example, 200 with a rate of 20 and
		// an add of 5 gives 200 × 0.8 + 5 = 165. Two rates of 10 give 0.81.
		float baseRate = 1f;
		float addRate = 0;

		short[] itemEffectTypt = param.item_effect_type;
		short[] itemEffectVol = param.item_effect_volume;

		// item_effect_volume must be at least as long as item_effect_type. Effect types not listed
		// below are ignored.
		for (int j = 0; j < itemEffectTypt.Length; j++)
		{
			switch ((ItemEffectType)itemEffectTypt[j])
			{
				//設定結果をfloat型で保持
			case ItemEffectType.BuildUpSuperRareRate:
			case ItemEffectType.BuildUpRareRate:
			case ItemEffectType.LevelLimitRate:
			case ItemEffectType.HpRepairRate:
			case ItemEffectType.QeRepairRate:
			case ItemEffectType.SpGaugeValueRate:
			case ItemEffectType.SpRepairUpRate:
			case ItemEffectType.RespawnUnitHpRate:
			case ItemEffectType.ExpPlusRate:
			case ItemEffectType.FundPlusRate:
			case ItemEffectType.TimeLimitPlusRate:
			case ItemEffectType.AttackUpRate:
			case ItemEffectType.DefenseUpRate:
			case ItemEffectType.ContinueRespawnHpSpRate:
				//掛け算の合計を求めている
				baseRate *= 1f - itemEffectVol[j] * 0.01f;
				break;

			//以下の足し算の場合
			case ItemEffectType.HpRepairAdd:
			case ItemEffectType.QeRepairAdd:
			case ItemEffectType.NumPlus:
			case ItemEffectType.TimeLimitPlusAdd:
				addRate += itemEffectVol[j];
				break;
			}
		}

		//反映したリソース値を出す
		return resource_value * baseRate + addRate;
	}
	#endregion
}
