/*
 * Drives a debug battle setup screen that can run offline or inside a Photon room. In a room, each
 * client announces its unit and pilot choice through the SetMemberIcon RPC. Remote clients get a
 * row of icons with an info label. The master client also keeps a per-player DebugTeamStatus table
 * and rebroadcasts it to the others through SendTeamAssignment. Ready flags arrive through
 * SetReadyFlag, and the master's Update sends startBattleMember to everyone once every recorded
 * member is ready. Static helpers look up unit and pilot parameters by number and dump public
 * fields through reflection.
 */
using GssSiteSystem.GameConnectProt;

using System;

using System.Collections.Generic;

using System.Reflection;

using UnityEngine;

using UnityEngine.UI;

public class DebugBattleMenu : Photon.MonoBehaviour
{
	public struct DebugForceUnit
	{
		public int unit_id;

		public int unit_lv;

		public int pilot_id;

		public int pilot_lv;

		public int enemy_ai;
	}

	public Camera mainCamera;

	public DebugUnitIcon[] playerUnits;

	public DebugUnitIcon[] enemyUnits;

	public DebugCharaIcon[] playerCharas;

	public DebugCharaIcon[] enemyCharas;

	public Text[] playerInfo;

	public Text[] enemyInfo;

	public GameObject MenuBase;

	public GameObject UnitListPrefb;

	public GameObject CharaListPrefb;

	public GameObject Courrent;

	public GameObject menuBase;

	public GameObject questList;

	public GameObject AIList;

	public Text stageText;

	public Text AIText;

	public Toggle[] playerToggle;

	/// <summary>
	/// These arrays describe three player slots, where index i of an id array goes with index i of
	/// the matching level array.
	/// </summary>
	public int[] player_unit_id = new int[] { 100000, 100000, 100000 };

	public int[] player_unit_level = new int[] { 1, 1, 1 };

	public int[] player_chara_id = new int[] { 100000, 100000, 100000 };

	public int[] player_chara_level = new int[] { 1, 1, 1 };

	public int[] enemy_unit_id = new int[] { 100000, 100000, 100000 };

	public int[] enemy_unit_level = new int[] { 1, 1, 1 };

	public int[] enemy_chara_id = new int[] { 100000, 100000, 100000 };

	public int[] enemy_chara_level = new int[] { 1, 1, 1 };

	public int[] enemy_ai_mode = new int[3];

	public int time = 300;

	/// <summary>
	/// These flags are static, so they outlive this component; GotoActionScene sets
	/// DebugBattleSetting just before the current scene is destroyed.
	/// </summary>
	public static bool DebugBattleSetting;

	public static bool m_onlineMode;

	public static bool m_questDataOnlineUpdate;

	public GameObject m_onlineMemberRootObj;

	/// <summary>
	/// Index i of the three icon and label lists belongs to m_memberList[i]. SetMemberIcon appends
	/// to all four together and OnPhotonPlayerDisconnected removes from all four at one index, so
	/// any change must touch every list to keep them aligned.
	/// </summary>
	private List<PhotonPlayer> m_memberList;

	private List<DebugUnitIcon> m_memberListIcon;

	private List<DebugCharaIcon> m_memberCharaListIcon;

	private List<Text> m_memberListIconInfo;

	/// <summary>
	/// Keyed by PhotonPlayer.ID. The master fills it from SetMemberIcon and other clients fill it
	/// from SendTeamAssignment. Update treats its entries as the full member list for the ready
	/// check.
	/// </summary>
	private Dictionary<int, DebugTeamStatus> debugTeamStatus;

	/// <summary>
	/// Cleared once the start RPC goes out, so Update sends startBattleMember at most once per
	/// instance.
	/// </summary>
	private bool m_readyCheck = true;

	private float m_fadeDuration = 1f;

	/// <summary>
	/// SetReadyFlag appends this marker to an info label and later finds it again with IndexOf to
	/// strip it, so its text must not otherwise appear in a label.
	/// </summary>
	private string m_readyStr = "\n準備完了！！";

	public int stage_type;

	/// <summary>
	/// One member's team slot, unit and pilot selection with levels, and ready flag.
	/// </summary>
	private class DebugTeamStatus
	{
		public int m_teamIndex;

		public int m_player_unit_id;

		public int m_player_unit_level = 1;

		public int m_player_chara_id = 100000;

		public int m_player_chara_level = 1;

		public bool m_memberReady;
	}

	/// <summary>
	/// The ready check runs only on the master client in online mode while m_readyCheck is still
	/// set. An empty table counts as all ready, so with no entries the RPC fires on the first frame
	/// the check runs.
	/// </summary>
	private void Update()
	{
		if (DebugBattleMenu.m_onlineMode && this.m_readyCheck && PhotonNetwork.isMasterClient)
		{
			bool allReady = true;
			int[] memberIds = new int[this.debugTeamStatus.Keys.Count];
			// The keys are copied into an array so the dictionary can be walked by index.
			this.debugTeamStatus.Keys.CopyTo(memberIds, 0);
			for (int i = 0; i < this.debugTeamStatus.Count; i++)
			{
				if (!this.debugTeamStatus[memberIds[i]].m_memberReady)
				{
					allReady = false;
				}
			}
			if (allReady)
			{
				this.m_readyCheck = false;
				base.photonView.RPC("startBattleMember", PhotonTargets.All, new object[0]);
			}
		}
	}

	private void Start()
	{
	}

	public void setup()
	{
	}

	public void unitTouchCall(int id)
	{
	}

	public void unitTouchCallEnemy(int id)
	{
	}

	public void charaTouchCall(int id)
	{
	}

	public void charaTouchCallEnemy(int id)
	{
	}

	/// <summary>
	/// Linear search of CsvbManager.UnitParam by m_no. Null slots are skipped and the first match
	/// wins on duplicates. Null is returned when the table is missing or nothing matches.
	/// </summary>
	private static UnitParameter getIDtoUnitParam(int id)
	{
		UnitParameter[] unitParam = CsvbManager.UnitParam;
		if (unitParam == null)
		{
			return null;
		}
		for (int i = 0; i < unitParam.Length; i++)
		{
			if (unitParam[i] != null)
			{
				if (unitParam[i].m_no == id)
				{
					return unitParam[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Same search as getIDtoUnitParam, run over CsvbManager.PilotParameter.
	/// </summary>
	public static PilotParameter getIDtoCharaParam(int id)
	{
		PilotParameter[] pilotParameter = CsvbManager.PilotParameter;
		if (pilotParameter == null)
		{
			return null;
		}
		for (int i = 0; i < pilotParameter.Length; i++)
		{
			if (pilotParameter[i] != null)
			{
				if (pilotParameter[i].m_no == id)
				{
					return pilotParameter[i];
				}
			}
		}
		return null;
	}

	public void startBattle()
	{
	}

	/// <summary>
	/// DebugBattleSetting is static, so it survives the CurrentSceneDestroy that follows the push
	/// and stays readable from the action scene.
	/// </summary>
	private void GotoActionScene()
	{
		DebugBattleMenu.DebugBattleSetting = true;
		StorageData.m_nouseDBTeam = true;
		SceneManager.Push(SceneNo.OfflineAction);
		SceneManager.CurrentSceneDestroy();
	}

	private void CurrentDestroy()
	{
	}

	public static QuestData createDebugQuest()
	{
		return null;
	}

	/// <summary>
	/// Builds one "Name = value" line per field returned by GetFields, which includes public static
	/// fields, under a header with the type name. A null obj throws on GetType.
	/// </summary>
	public static string getPublicField(object obj)
	{
		Type type = obj.GetType();
		string dump = type.Name + " Public Field Data Dump\n";
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			dump = string.Concat(dump, fieldInfo.Name, " = ", fieldInfo.GetValue(obj), "\n");
		}
		return dump;
	}

	/// <summary>
	/// Works like getPublicField but is fixed to QuestData. Each line is prefixed with the member
	/// kind, which is Field for every FieldInfo, and the whole dump is written at error level
	/// through Debug.LogError.
	/// </summary>
	public static void debugDump(QuestData q)
	{
		string dump = "quest data debug log\n";
		Type type = typeof(QuestData);
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo fieldInfo in fields)
		{
			dump = string.Concat(new object[]
			{
				dump,
				fieldInfo.MemberType,
				" - ",
				fieldInfo.Name,
				" = ",
				fieldInfo.GetValue(q),
				"\n"
			});
		}
		Debug.LogError(dump);
	}

	public void questButton()
	{
		// Inside a room, only the master client gets past this check.
		if (DebugBattleMenu.m_onlineMode && !PhotonNetwork.isMasterClient)
		{
			return;
		}
	}

	public void AIButton()
	{
	}

	public void backButton()
	{
	}

	private void NextScene()
	{
	}

	/// <summary>
	/// Applies one member's unit and pilot choice. Each lookup stays null when the number is absent
	/// from StorageData, which leaves that part of the label blank. The local player never gets a
	/// row of its own here. On the master, the choice is also recorded and the whole table is
	/// rebroadcast.
	/// </summary>
	[PunRPC]
	private void SetMemberIcon(PhotonPlayer player, int unitid, int unitlevel, int charaid, int charalevel)
	{
		s_ms_base_param ms_base_param = null;
		if (StorageData.m_msBaseParamDict.ContainsKey(unitid))
		{
			ms_base_param = StorageData.m_msBaseParamDict[unitid];
		}
		s_pilot_base_param pilot_base_param = null;
		if (StorageData.m_pilotBaseParamDict.ContainsKey(charaid))
		{
			pilot_base_param = StorageData.m_pilotBaseParamDict[charaid];
		}
		if (player != PhotonNetwork.player)
		{
			// This is the first message from this player, so the row is cloned from the
			// playerUnits[0] template under the online member root.
			if (!this.m_memberList.Contains(player))
			{
				this.m_memberList.Add(player);
				GameObject memberRow = UnityEngine.Object.Instantiate(this.playerUnits[0].gameObject) as GameObject;
				memberRow.transform.parent = this.m_onlineMemberRootObj.transform;
				// Finds the first free row slot going down in steps of 120. Whenever a stored
				// icon's local Y equals rowY, rowY drops and the scan restarts (i = -1 becomes 0).
				// With icons at 0 and -120 the result is -240; with an icon only at -120 the
				// result is 0.
				float rowY = 0f;
				for (int i = 0; i < this.m_memberListIcon.Count; i++)
				{
					if (this.m_memberListIcon[i].transform.localPosition.y == rowY)
					{
						rowY -= 120f;
						i = -1;
					}
				}
				memberRow.transform.localPosition = new UnityEngine.Vector3(0f, rowY, 0f);
				memberRow.transform.localScale = UnityEngine.Vector3.one;
				DebugUnitIcon unitIcon = memberRow.GetComponentInChildren<DebugUnitIcon>();
				Text info = memberRow.transform.FindChild("Info").GetComponent<Text>();
				info.text = string.Empty;
				unitIcon.setup(ms_base_param);
				if (ms_base_param != null)
				{
					// The label holds id, name and level lines for the unit, followed by the same
					// lines for the pilot when it was found.
					info.text = info.text + ms_base_param.ms_mst_id + "\n" + ms_base_param.name + "\nlv:" + unitlevel + "\n";
				}
				unitIcon.callback = null;
				DebugCharaIcon charaIcon = memberRow.GetComponentInChildren<DebugCharaIcon>();
				if (pilot_base_param != null)
				{
					info.text = info.text + pilot_base_param.pilot_mst_id + "\n" + pilot_base_param.name + "\nlv:" + charalevel + "\n";
					charaIcon.setup(pilot_base_param);
				}
				charaIcon.callback = null;
				this.m_memberListIcon.Add(unitIcon);
				this.m_memberCharaListIcon.Add(charaIcon);
				this.m_memberListIconInfo.Add(info);
			}
			else
			{
				// For a known player, the existing row is refreshed in place and its label is
				// rebuilt from empty rather than appended to.
				int index = this.m_memberList.IndexOf(player);
				this.m_memberListIcon[index].setup(ms_base_param);
				this.m_memberListIconInfo[index].text = string.Empty;
				if (ms_base_param != null)
				{
					Text info = this.m_memberListIconInfo[index];
					info.text = info.text + ms_base_param.ms_mst_id + "\n" + ms_base_param.name + "\nlv:" + unitlevel + "\n";
				}
				if (pilot_base_param != null)
				{
					Text info = this.m_memberListIconInfo[index];
					info.text = info.text + pilot_base_param.pilot_mst_id + "\n" + pilot_base_param.name + "\nlv:" + charalevel + "\n";
					this.m_memberCharaListIcon[index].setup(pilot_base_param);
				}
			}
		}
		if (PhotonNetwork.isMasterClient)
		{
			if (this.debugTeamStatus.ContainsKey(player.ID))
			{
				this.debugTeamStatus[player.ID].m_player_unit_id = unitid;
				this.debugTeamStatus[player.ID].m_player_unit_level = unitlevel;
				this.debugTeamStatus[player.ID].m_player_chara_id = charaid;
				this.debugTeamStatus[player.ID].m_player_chara_level = charalevel;
			}
			else
			{
				// A new player gets the lowest team index not yet in use, because the scan
				// restarts whenever the candidate is taken. With indexes 0 and 2 in use, the
				// result is 1.
				int teamIndex = 0;
				int[] memberIds = new int[this.debugTeamStatus.Keys.Count];
				this.debugTeamStatus.Keys.CopyTo(memberIds, 0);
				for (int j = 0; j < this.debugTeamStatus.Count; j++)
				{
					if (this.debugTeamStatus[memberIds[j]].m_teamIndex == teamIndex)
					{
						teamIndex++;
						j = -1;
					}
				}
				DebugBattleMenu.DebugTeamStatus value = new DebugBattleMenu.DebugTeamStatus
				{
					m_teamIndex = teamIndex,
					m_player_unit_id = unitid,
					m_player_unit_level = unitlevel,
					m_player_chara_id = charaid,
					m_player_chara_level = charalevel
				};
				this.debugTeamStatus.Add(player.ID, value);
			}
			// Flattens the table into parallel primitive arrays in key order for the RPC, so index
			// k of each array describes playerIds[k]. Only other clients receive it, since the
			// master already holds the table.
			int[] playerIds = new int[this.debugTeamStatus.Keys.Count];
			this.debugTeamStatus.Keys.CopyTo(playerIds, 0);
			int[] teamIndexes = new int[playerIds.Length];
			int[] unitIds = new int[playerIds.Length];
			int[] unitLevels = new int[playerIds.Length];
			int[] charaIds = new int[playerIds.Length];
			int[] charaLevels = new int[playerIds.Length];
			for (int k = 0; k < this.debugTeamStatus.Count; k++)
			{
				teamIndexes[k] = this.debugTeamStatus[playerIds[k]].m_teamIndex;
				unitIds[k] = this.debugTeamStatus[playerIds[k]].m_player_unit_id;
				unitLevels[k] = this.debugTeamStatus[playerIds[k]].m_player_unit_level;
				charaIds[k] = this.debugTeamStatus[playerIds[k]].m_player_chara_id;
				charaLevels[k] = this.debugTeamStatus[playerIds[k]].m_player_chara_level;
			}
			base.photonView.RPC("SendTeamAssignment", PhotonTargets.Others, new object[]
			{
				playerIds,
				teamIndexes,
				unitIds,
				unitLevels,
				charaIds,
				charaLevels
			});
		}
	}

	[PunRPC]
	private void startBattleMember()
	{
	}

	/// <summary>
	/// Destroys the departed player's icon object and removes all four list entries at the same
	/// index, then drops the player's team status. A player without a row only loses the status.
	/// </summary>
	private void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		if (this.m_memberList.Contains(player))
		{
			int index = this.m_memberList.IndexOf(player);
			UnityEngine.Object.Destroy(this.m_memberListIcon[index].gameObject);
			this.m_memberListIcon.RemoveAt(index);
			this.m_memberCharaListIcon.RemoveAt(index);
			this.m_memberListIconInfo.RemoveAt(index);
			this.m_memberList.RemoveAt(index);
		}
		if (this.debugTeamStatus.ContainsKey(player.ID))
		{
			this.debugTeamStatus.Remove(player.ID);
		}
	}

	/// <summary>
	/// When this client becomes master, it takes team index 0 and sends its own choice to all
	/// clients. Its own SetMemberIcon call then runs on the master and rebroadcasts the full table
	/// through SendTeamAssignment.
	/// </summary>
	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		if (newMasterClient.ID == PhotonNetwork.player.ID)
		{
			CommonMessageDialogScript.Ref.OpenDialog("マスタークライアントが切り替わりました\nあなたがマスターです", "OK", true, delegate
			{
			});
			global::UnityEngine.Debug.Log("マスタークライアントが切り替わりました。あなたがマスターです。");
			if (this.debugTeamStatus.ContainsKey(PhotonNetwork.player.ID))
			{
				this.debugTeamStatus[PhotonNetwork.player.ID].m_teamIndex = 0;
				base.photonView.RPC("SetMemberIcon", PhotonTargets.All, new object[]
				{
					PhotonNetwork.player,
					this.debugTeamStatus[PhotonNetwork.player.ID].m_player_unit_id,
					this.debugTeamStatus[PhotonNetwork.player.ID].m_player_unit_level,
					this.debugTeamStatus[PhotonNetwork.player.ID].m_player_chara_id,
					this.debugTeamStatus[PhotonNetwork.player.ID].m_player_chara_level
				});
			}
		}
	}

	public void OnJoinedRoom()
	{
		// When online and the view has no id yet, the view is given a fixed id and observes this
		// component before the RPC below is sent on it.
		if (!PhotonNetwork.offlineMode && base.photonView.viewID == 0)
		{
			base.photonView.ObservedComponents.Clear();
			base.photonView.ObservedComponents.Add(this);
			base.photonView.viewID = 2;
		}
		// Announces fixed starting values to the members already in the room, then runs setup.
		base.photonView.RPC("SetMemberIcon", PhotonTargets.Others, new object[]
		{
			PhotonNetwork.player,
			1,
			1,
			100000,
			1
		});
		this.setup();
	}

	/// <summary>
	/// OthersBuffered keeps the call in the room buffer, so members who join later also receive it.
	/// </summary>
	private void SendQuestData()
	{
		base.photonView.RPC("SetQuestData", PhotonTargets.OthersBuffered, new object[]
		{
			0
		});
	}

	[PunRPC]
	private void SetQuestData(int questID)
	{
	}

	/// <summary>
	/// Non-master side of the table sync. The six arrays are read in parallel by index, so each
	/// must be at least as long as playerID. Each entry overwrites or inserts one player's record,
	/// and players missing from the arrays keep the record they had.
	/// </summary>
	[PunRPC]
	private void SendTeamAssignment(int[] playerID, int[] index, int[] unitID, int[] unitlv, int[] charaID, int[] charalv)
	{
		for (int i = 0; i < playerID.Length; i++)
		{
			if (this.debugTeamStatus.ContainsKey(playerID[i]))
			{
				this.debugTeamStatus[playerID[i]].m_teamIndex = index[i];
				this.debugTeamStatus[playerID[i]].m_player_unit_id = unitID[i];
				this.debugTeamStatus[playerID[i]].m_player_unit_level = unitlv[i];
				this.debugTeamStatus[playerID[i]].m_player_chara_id = charaID[i];
				this.debugTeamStatus[playerID[i]].m_player_chara_level = charalv[i];
			}
			else
			{
				DebugBattleMenu.DebugTeamStatus value = new DebugBattleMenu.DebugTeamStatus
				{
					m_teamIndex = index[i],
					m_player_unit_id = unitID[i],
					m_player_unit_level = unitlv[i],
					m_player_chara_id = charaID[i],
					m_player_chara_level = charalv[i]
				};
				this.debugTeamStatus.Add(playerID[i], value);
			}
		}
	}

	/// <summary>
	/// Sends only the newcomer this client's current choice, so the newcomer can build a row for
	/// it. The local player's entry must already be in debugTeamStatus, because the dictionary
	/// indexer throws KeyNotFoundException otherwise.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		base.photonView.RPC("SetMemberIcon", player, new object[]
		{
			PhotonNetwork.player,
			this.debugTeamStatus[PhotonNetwork.player.ID].m_player_unit_id,
			this.debugTeamStatus[PhotonNetwork.player.ID].m_player_unit_level,
			this.debugTeamStatus[PhotonNetwork.player.ID].m_player_chara_id,
			this.debugTeamStatus[PhotonNetwork.player.ID].m_player_chara_level
		});
	}

	/// <summary>
	/// After a failed join, the dialog's OK handler runs backButton.
	/// </summary>
	private void OnPhotonJoinRoomFailed()
	{
		CommonMessageDialogScript.Ref.OpenDialog("部屋参加に失敗しました\n部屋選択へ戻ります", "OK", true, delegate
		{
			this.backButton();
		});
	}

	/// <summary>
	/// Chooses the label to change: playerInfo[0] for the local player, otherwise the remote row
	/// found by the player's position in m_memberList.
	/// </summary>
	[PunRPC]
	private void SetReadyFlag(PhotonPlayer player, bool flag)
	{
		Text info;
		if (PhotonNetwork.player.ID == player.ID)
		{
			info = this.playerInfo[0];
		}
		else
		{
			int index = this.m_memberList.IndexOf(player);
			info = this.m_memberListIconInfo[index];
		}
		// The label follows the stored flag, not the argument. A stored true strips the marker if
		// it is present, and a stored false appends it. The argument is stored only afterwards,
		// and the player must already have an entry in debugTeamStatus.
		if (this.debugTeamStatus[player.ID].m_memberReady)
		{
			int readyIndex = info.text.IndexOf(this.m_readyStr);
			if (readyIndex != -1)
			{
				info.text = UtilityScript.StringRemove(info.text, readyIndex);
			}
		}
		else
		{
			info.text += this.m_readyStr;
		}
		this.debugTeamStatus[player.ID].m_memberReady = flag;
	}
}
