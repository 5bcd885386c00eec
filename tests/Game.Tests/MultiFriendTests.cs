using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// The multiplayer battle (rooms in the Photon stand-in's in-process lobby, mission_multiplay on the server) and friends.
public class MultiFriendTests
{
	// MyPage -> quests -> the first area -> the multiplay mission (the list's second) -> its sortie confirmation -> multiplay: in the lobby.
	static readonly string[] MyPageToMultiLobby = { "click ShortCutKeys.OnQuestButton", "frames 60", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone) 2", "frames 90",
		"click SortieConfirmation.OnSortieMulti", "frames 30" };

	static GameRun ToMultiLobby(string name)
	{
		GameRun run = GameRun.ToMyPage(name);
		run.Do(MyPageToMultiLobby);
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
			int en = run.Server.Player(StorageData.MyUserId).quest_en;
			run.Do("click QuestMultiManager.cancelConnect", "frames 30", "click SortieConfirmation.OnSortie", "frames 30",
				"click SortieConfirmation.ConfirmOkButtonCB", "frames 120");
			Assert.Equal(SceneNo.OfflineAction, SceneManager.currentSceneNo);
			Assert.NotNull(StorageData.m_missionStartInfo.m_mission_multiplay_start_R);
			Assert.Equal(en - 3, run.Server.Player(StorageData.MyUserId).quest_en);
			Assert.Equal(10010003, run.Server.Player(StorageData.MyUserId).playing_mission);
			// the battle's opening and the fight (as QuestBattleTests'): the mission clears and its result goes back as mission_multiplay_end
			run.Do(GameRun.BattleOpening);
			run.Do(QuestBattleTests.Fight);
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal(1, StorageData.m_missionResultInfo.clear);
			Assert.True(StorageData.m_missionResultInfo.break_num >= 2, "destroyed: " + StorageData.m_missionResultInfo.break_num);
			Assert.NotNull(StorageData.m_missionResultInfo.multiplay_info);
			Assert.Contains("m_value: 300G\n", run.Screen);	// the server's gold and exp counted once the destroy mark closes
			Assert.Contains("m_expValue: 60EXP\n", run.Screen);
			Assert.Equal(0, run.Server.Player(StorageData.MyUserId).playing_mission);
			Assert.Equal(2, run.Server.Player(StorageData.MyUserId).missions.Single(m => m.mission_id == 10010003).mission_status);
		}
	}

	// The text on the line after the first marker that starts with the second.
	static string Between(string screen, string after, string label)
	{
		string rest = screen.Substring(screen.IndexOf(after));
		rest = rest.Substring(rest.IndexOf(label) + label.Length);
		return rest.Substring(0, rest.IndexOf('\n'));
	}

	[Fact]
	public void ASortieAloneInARoomIsRefusedAndAClosedRoomCannotBeJoined()
	{
		using (GameRun run = ToMultiLobby("Amuro")) {
			run.Do("click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomCreate", "frames 30");
			// the host's sortie with nobody else in the room: refused, nothing started on the server
			int en = run.Server.Player(StorageData.MyUserId).quest_en;
			run.Do("click QuestMultiManager.callSortie", "frames 10", "tap OK", "frames 10");
			Assert.Contains("人数が１人の為出撃できませんでした", run.Screen);
			Assert.True(PhotonNetwork.inRoom);
			Assert.Equal(en, run.Server.Player(StorageData.MyUserId).quest_en);
			// a room closed meanwhile (as its host closes it when full) is still listed, but joining it fails as PUN's does
			run.Do("tap OK", "frames 10");
			PhotonNetwork.room.open = false;
			run.Do("click QuestMultiManager.cancelConnect", "frames 30", "click SortieConfirmation.OnSortieMulti", "frames 30",
				"click MultiQuestSelect.callRoomJoin", "frames 30", "click QuestMultiManager.setupStart", "click MultiRoomListItem.callback", "frames 60");
			Assert.False(PhotonNetwork.inRoom);
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			Assert.Contains("ルームに入室できませんでした", run.Screen);
		}
	}

	[Fact]
	public void ReadyInARoomIsSentAndFlipsBack()
	{
		using (GameRun run = ToMultiLobby("Amuro")) {
			run.Do("click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomCreate", "frames 30", "click QuestMultiManager.callReadyButton", "frames 10");
			QuestMultiManager room = UnityEngine.Object.FindObjectOfType<QuestMultiManager>();
			Assert.True(room.isAllReady());	// the room's data took it to every player (oneself)
			Assert.Equal("ui_qus_cancel_txt", room.m_redaySprite.spriteName);
			run.Do("tap m_backButton", "frames 60");
			Assert.True(PhotonNetwork.inRoom);	// the back button suspended while ready: a tap leaves nothing
			run.Do("click QuestMultiManager.callReadyButton", "frames 10");
			Assert.False(room.isAllReady());
			Assert.Equal("ui_qus_ready_txt", room.m_redaySprite.spriteName);
			Assert.True(TitleBoard.Ref.m_backButtonController.isEnabled);
		}
	}

	// The device's back key: it closes an open web page; on MyPage with nothing open it asks the title-back question, then presses
	// that dialog's back-key button (CANCEL); in a room it leaves nothing while ready and after goes back as the back button; with the
	// sortie screen left for MyPage it asks again there (the screen's key went with it); on the title it asks to quit.
	[Fact]
	public void TheBackKeyClosesAPageAsksOnMyPagePressesADialogsCancelDoesNothingWhileReadyGoesBackAndAsksToQuitOnTheTitle()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("touch m_button3DIcon_お知らせ", "frames 30", "key Escape", "frames 30");
			Assert.False(UIWebViewScript.IsDisp);
			run.Do("key Escape", "frames 30");
			Assert.Contains("m_messageLabel: タイトル画面へ戻りますか？", run.Screen);
			run.Do("key Escape", "frames 30");
			Assert.False(CommonMessageDialogScript.Ref.isOpened);
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			run.Do(MyPageToMultiLobby);
			run.Do("click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomCreate", "frames 30", "click QuestMultiManager.callReadyButton", "frames 10",
				"key Escape", "frames 60");
			Assert.True(PhotonNetwork.inRoom);
			Assert.Contains("m_titleLable: マルチプレイ", run.Screen);
			run.Do("click QuestMultiManager.callReadyButton", "frames 10", "key Escape", "frames 60");
			Assert.False(PhotonNetwork.inRoom);
			Assert.Contains("m_titleLable: 出撃確認", run.Screen);
			run.Do("click ShortCutKeys.OnMyPageButton", "frames 150", "key Escape", "frames 30");
			Assert.True(CommonMessageDialogScript.Ref.isOpened);
			Assert.Contains("m_messageLabel: タイトル画面へ戻りますか？", run.Screen);
			run.StartApp(EngineHost.DataPath, true);
			run.Do("frames 5", "click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen", "click Title.TouchScreen",
				"frames 30", "key Escape", "frames 30");
			Assert.Contains("m_messageLabel: アプリを終了しますか？", run.Screen);
		}
	}

	[Fact]
	public void ARandomJoinMakesARoomWhenNoneIsOpenAndJoinsAnOpenOne()
	{
		using (GameRun run = ToMultiLobby("Amuro")) {
			Assert.Empty(PhotonNetwork.GetRoomList());
			run.Do("click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomRandom", "frames 30");
			Assert.True(PhotonNetwork.inRoom);	// no match: the game made one
			string made = PhotonNetwork.room.name;
			run.Do("click QuestMultiManager.cancelConnect", "frames 30", "click SortieConfirmation.OnSortieMulti", "frames 30",
				"click QuestMultiManager.setupStart", "click MultiQuestSelect.callRoomRandom", "frames 30");
			Assert.True(PhotonNetwork.inRoom);
			Assert.Equal(made, PhotonNetwork.room.name);	// the open room of the same mission is found
			Assert.Single(PhotonNetwork.GetRoomList());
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
			// the ID search finds oneself, whose offer is refused with the message on the same page
			run.Do(ToFriendList);
			run.Do("click FriendList.OnSearchButton", "frames 60", "click FriendTopButtons.OnClick3", "frames 30", "type m_dialogInput " + me,
				"click FriendSearch.SearchStart", "frames 60", "tap Amuro", "frames 60", "click UserInfoData.FriendSend", "frames 30");
			Assert.Contains("入力した内容が正しくありません。", run.Screen);
			run.Do("tap OK", "frames 30");
			Assert.Contains("m_userId: " + me, run.Screen);
			// the first tab lists players of one's level: Bob; his page offers friendship
			run.Do("click FriendSearch.UserInfoBack", "frames 30", "click FriendTopButtons.OnClick1", "frames 60",
				"tap Bob", "frames 60", "click UserInfoData.FriendSend", "frames 30", "tap OK", "frames 60");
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

	[Fact]
	public void AFriendRowShowsTheTimeSinceThatPlayerSignedIn()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob");
			Ask(run, "friend_offer", bob, new { friend_id = me });
			Ask(run, "friend_accept", me, new { friend_id = bob });
			run.Server.Player(bob).last_login = DateTime.UtcNow.AddHours(9 - 3).ToString("yyyyMMddHHmmss");	// Bob signed in three hours ago (Japan time)
			run.Do(ToFriendList);
			Assert.Matches(@"m_userName: Bob\n(.*\n)*?\s*m_info2value: 3時間前\n", run.Screen);
		}
	}

	[Fact]
	public void ARejectedOfferAddsNoFriendAndABreakEndsTheFriendshipOnBothSides()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob"), carol = NewPlayer(run, "Carol"), dave = NewPlayer(run, "Dave");
			foreach (int f in new[] { bob, carol, dave }) Ask(run, "friend_offer", f, new { friend_id = me });
			run.Server.Player(me).offered_at[bob] = "20261130120000";	// Bob's offer was made on 30 November
			GameServer.Player d = run.Server.Player(dave);
			d.ms.Single(m => m.user_ms_id == d.teams[0].user_ms_ids[0]).ms_mst_id = 10002;	// Dave's ace: Starter B (Carol's Starter A)
			// the offers tab, with the day each was made: Bob's is rejected, Carol's and Dave's accepted
			run.Do(ToFriendList);
			run.Do("click FriendTopButtons.OnClick2", "frames 60");
			Assert.Matches(@"m_userName: Bob\n(.*\n)*?\s*m_info2value: 2026/11/30\n", run.Screen);
			run.Do("tap Bob", "frames 60", "click UserInfoData.Rejection", "frames 90");
			Assert.Empty(run.Server.Player(me).friends);
			Assert.Empty(run.Server.Player(bob).offers_out);
			Assert.DoesNotContain("m_userName: Bob", run.Screen);
			run.Do("tap Carol", "frames 60", "click UserInfoData.Permission", "frames 90", "tap Dave", "frames 60", "click UserInfoData.Permission", "frames 90",
				"click FriendTopButtons.OnClick1", "frames 60");
			Assert.Equal(new[] { carol, dave }, run.Server.Player(me).friends);
			Assert.DoesNotContain("m_userName: Bob", run.Screen);
			// in the same visit the list holds the two friends' rows only, each under its grid (no row of a destroyed list left
			// live), and each row's long press shows its own friend's unit (Carol's the first row's, Dave's below); back to the list
			Transform grid = UnityEngine.Object.FindObjectOfType<FriendList>().m_listGrid.transform;
			FriendListItem[] rows = UnityEngine.Object.FindObjectsOfType<FriendListItem>();
			Assert.Equal(2, rows.Length);
			Assert.All(rows, r => Assert.Same(grid, r.transform.parent));
			run.Do("touch 274 436 40", "frames 60");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			run.Do("key Escape", "frames 60", "touch 274 194 40", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			Assert.DoesNotContain("m_unitName: Starter A\n", run.Screen);
			run.Do("key Escape", "frames 60");
			Assert.Equal(SceneNo.FriendList, SceneManager.currentSceneNo);
			Assert.Contains("m_titleLable: フレンドリスト", run.Screen);
			// the friend's page breaks it off
			run.Do("tap Carol", "frames 60", "click UserInfoData.Cancellation", "frames 90");
			Assert.Equal(new[] { dave }, run.Server.Player(me).friends);
			Assert.Empty(run.Server.Player(carol).friends);
			Assert.Contains("m_Selected1Batch: 1/20", run.Screen);
		}
	}

	[Fact]
	public void TheRentalListPutsFriendsFirstAndRentsTheirAceIntoTheTeam()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob"), carol = NewPlayer(run, "Carol");
			Ask(run, "friend_offer", carol, new { friend_id = me });
			Ask(run, "friend_accept", me, new { friend_id = carol });
			// the first mission's sortie screen, the team's empty third slot: rent
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone) 1", "frames 90",
				"tap m_friendButtons2", "frames 60");
			string list = run.Screen;
			Assert.True(list.IndexOf("m_titleLabel: Carol") < list.IndexOf("m_titleLabel: Bob"));
			Assert.Equal("フレンド", Between(list, "m_titleLabel: Carol", "m_userTypeLabel: "));
			Assert.Equal("ゲスト", Between(list, "m_titleLabel: Bob", "m_userTypeLabel: "));
			// the first row (Carol's ace) is rented into the slot
			run.Do("click FriendUnitListItem.RentalButtonCB", "frames 30", "click FriendUnitRental.OkButtonCB", "frames 90");
			Assert.Equal(SceneNo.SortieConfirmation, SceneManager.currentSceneNo);
			Assert.Equal(carol, StorageData.m_rentalUnitInfo.m_rentalUserInfo.user_id);
			Assert.True(StorageData.m_rentalUnitInfo.m_isFriend);
			Assert.Equal(2, StorageData.m_rentalUnitInfo.m_index);
			Assert.Contains("m_unitNameLabels2: Starter A", run.Screen);
			// the sortie with the friend's unit, fought to the clear: the result's OK gives the list's 5 points, kept by the player
			run.Do(ChanceRewardTests.ToClear.Skip(8).ToArray());
			run.Do("click MissionResult.OnSkip", "frames 30");
			Assert.Contains("フレンドポイントを5pt獲得しました", run.Screen);
			Assert.Equal(5, run.Server.Player(me).friend_point);
		}
	}

	[Fact]
	public void ALongPressOnARentalRowShowsThatRowsUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob"), carol = NewPlayer(run, "Carol");
			Ask(run, "friend_offer", carol, new { friend_id = me });
			Ask(run, "friend_accept", me, new { friend_id = carol });
			GameServer.Player b = run.Server.Player(bob);
			b.ms.Single(m => m.user_ms_id == b.teams[0].user_ms_ids[0]).ms_mst_id = 10002;	// Bob's ace (the second row's): Starter B
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone) 1", "frames 90",
				"tap m_friendButtons2", "frames 60");
			// a finger held past the long press on Carol's unit icon (the first row's, at the screen point a script touches), then
			// back to the list and on Bob's (the second row's, below it)
			run.Do("touch 248 526 20", "frames 60");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			Assert.DoesNotContain("m_titleLabel: Carol", run.Screen);	// the rows hidden under the info
			run.Do("tap m_backButton", "frames 60", "touch 248 331 20", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			Assert.DoesNotContain("m_unitName: Starter A\n", run.Screen);
			run.NoExceptionLogged();
		}
	}

	[Fact]
	public void ALongPressOnAFriendRowShowsThatFriendsUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int me = StorageData.MyUserId, bob = NewPlayer(run, "Bob"), carol = NewPlayer(run, "Carol");
			foreach (int f in new[] { carol, bob }) { Ask(run, "friend_offer", f, new { friend_id = me }); Ask(run, "friend_accept", me, new { friend_id = f }); }
			GameServer.Player b = run.Server.Player(bob);
			b.ms.Single(m => m.user_ms_id == b.teams[0].user_ms_ids[0]).ms_mst_id = 10002;	// Bob's ace: Starter B (Carol's Starter A)
			// the friend list: a short touch on Carol's row (the first, off its unit icon) opens her user info; back, then a long one
			// on her icon her unit; back, then Bob's (below)
			run.Do(ToFriendList);
			run.Do("touch m_listItem(Clone)", "frames 60");
			Assert.Contains("m_titleLable: ユーザー情報\n", run.Screen);
			Assert.Contains("m_userName: Carol\n", run.Screen);
			Assert.DoesNotContain("m_unitName: ", run.Screen);
			run.Do("key Escape", "frames 60", "touch 274 409 40", "frames 60");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			run.Do("key Escape", "frames 60");
			Assert.Contains("m_titleLable: フレンドリスト", run.Screen);
			Assert.DoesNotContain("m_unitName: ", run.Screen);
			run.Do("touch 274 194 40", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			Assert.DoesNotContain("m_unitName: Starter A\n", run.Screen);
			// the search's rows alike (players of one's level: Bob first)
			run.Do("tap m_backButton", "frames 60", "click FriendList.OnSearchButton", "frames 60", "touch 274 409 40", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			run.NoExceptionLogged();
		}
	}
}
