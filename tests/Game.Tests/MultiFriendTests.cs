using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The multiplayer battle (rooms in the Photon stand-in's in-process lobby, mission_multiplay on the server) and friends.
public class MultiFriendTests
{
	// MyPage -> quests -> the first area -> the multiplay mission (the list's second) -> its sortie confirmation -> multiplay: in the lobby.
	static GameRun ToMultiLobby(string name)
	{
		GameRun run = GameRun.ToMyPage(name);
		run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone) 2", "frames 90",
			"click SortieConfirmation.OnSortieMulti", "frames 30");
		return run;
	}

	static JObject Ask(GameRun run, string protocol, int userId, object q = null)
	{
		return JObject.Parse(run.Server.Call(protocol, userId, q == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(q)));
	}

	[Fact]
	public void ARoomMadeIsListedAndJoinedAndTheMultiBattleStarts()
	{
		using (GameRun run = ToMultiLobby("Amuro")) {
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			run.Do("click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomCreate", "frames 30");
			Assert.Equal(10010003, PhotonNetwork.room.customProperties["quest"]);
			string made = PhotonNetwork.room.name;
			// leave it (the manager's cancel), enter the lobby again and pick it from the list
			run.Do("click QuestMultiManager.cancelConnect", "frames 30", "click SortieConfirmation.OnSortieMulti", "frames 30",
				"click MultiQuestSelect.callRoomJoin", "frames 30");
			Assert.Contains(PhotonNetwork.GetRoomList(), r => r.name == made);
			run.Do("click QuestMultiManager.setupStart", "click MultiRoomListItem.callback", "frames 60");
			Assert.True(PhotonNetwork.inRoom);
			Assert.Equal(made, PhotonNetwork.room.name);
			// no other player comes: leave and sortie alone in the multiplay mission
			int en = (int)Ask(run, "load_user_info", StorageData.MyUserId)["info_data"][0]["quest_en"];
			run.Do("click QuestMultiManager.cancelConnect", "frames 30", "click SortieConfirmation.OnSortie", "frames 30",
				"click SortieConfirmation.ConfirmOkButtonCB", "frames 60");
			Assert.Equal(SceneNo.OfflineAction, SceneManager.currentSceneNo);
			Assert.NotNull(StorageData.m_missionStartInfo.m_mission_multiplay_start_R);
			Assert.Equal(en - 3, (int)Ask(run, "load_user_info", StorageData.MyUserId)["info_data"][0]["quest_en"]);
		}
	}

	// A second player, made on the server as the game's own registration would.
	static int NewPlayer(GameRun run, string name)
	{
		return (int)Ask(run, "user_entry", 0, new { nick_name = name })["user_id"];
	}

	static readonly string[] ToFriendList = { "click ShortCutKeys.OnMenuButton", "frames 30", "tap フレンド", "frames 60" };

	[Fact]
	public void AFriendOfferSentByOneAndAcceptedByTheOtherShowsInBothFriendLists()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob");
			// the friend search's first tab lists players of one's level: Bob; his page offers friendship
			run.Do(ToFriendList);
			run.Do("click FriendList.OnSearchButton", "frames 60", "tap Bob", "frames 60", "click UserInfoData.FriendSend", "frames 30", "tap OK", "frames 60");
			Assert.Equal(SceneNo.FriendSearch, SceneManager.currentSceneNo);
			Assert.Contains(me, run.Server.Player(bob).offers_in);
			// Bob accepts on his side
			Ask(run, "friend_accept", bob, new { friend_id = me });
			run.Do("click FriendSearch.BackButton", "frames 60");
			Assert.Equal(SceneNo.FriendList, SceneManager.currentSceneNo);
			Assert.Contains("m_userName: Bob", run.Screen);
			Assert.Contains("m_Selected1Batch: 1/20", run.Screen);
			Assert.Equal("Amuro", (string)Ask(run, "get_friend_list", bob)["user_public_array"][0]["nickname"]);
		}
	}
}
