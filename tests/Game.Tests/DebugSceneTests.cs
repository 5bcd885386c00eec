using UnityEngine;
using Xunit;

// The debug start's options and the test screens the code offers (OnGUI buttons and NGUI handlers).
public class DebugSceneTests
{
	[Fact]
	public void DialogTestScreenOpensADialogFromItsOnGuiButtonAndClosesIt()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene DiaLogTestScript", "frames 3");
			Assert.Contains("[gui] ButtonDLYesWindow", run.Screen);
			run.Do("gui ButtonDLYesWindow", "frames 3");
			Assert.Contains("m_buttons1: [button]", run.Screen);
			Assert.DoesNotContain("[gui] ButtonDLYesWindow", run.Screen);	// no second dialog over the first
			run.Do("tap m_buttons0", "frames 3");
			Assert.Contains("[gui] WindowMiniFrame", run.Screen);
		}
	}

	// The debug start again on the same data, with the debug screen's options given as script lines, through the title.
	static void DebugStart(GameRun run, params string[] options)
	{
		EngineHost.Reset();
		Program.Boot(true, run.Server.Url);
		run.Do("frames 5");
		run.Do(options);
		run.Do("click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen",
			"click Title.TouchScreen", "frames 30", "click Title.TouchScreen", "click Title.TouchAnimeEnd", "frames 300");
	}

	[Fact]
	public void DebugStartHaroDownloadRunsTheMiniGameLoaderAndEndsOnMyPage()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			DebugStart(run, "tap m_toggleHaroDownload");
			Assert.Contains("データダウンロード完了！", run.Screen);
			run.Do("click LoadingHaro.PushNextButton", "frames 30", "click LoadingHaro.HAROJumpEnd", "frames 5");
			Assert.Contains("m_messageLabel: ダウンロードが完了しました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void DebugStartEraseSaveStartsAsANewPlayer()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			DebugStart(run, "click DebugGameStartScene.OnCheckEraseSave");
			Assert.Equal(0, StorageData.MyUserId);
			Assert.Equal(SceneNo.StartMenu, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void SoundTestListsTheCuesPlaysTheOneTappedAndGoesHome()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene SoundTest", "frames 3", "click SoundTest.SelectTypeBGM", "frames 3");
			Assert.Contains("m_label: BGM_MENU", run.Screen);
			run.Do("tap m_customListItemPrefab(Clone)", "frames 3");
			Assert.Equal("BGM_CLEAR", CriSoundManager.CurrentMainBgmName());
			run.Do("click SoundTest.OnGoHome", "frames 120");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void NetTestButtonsSendTheirProtocolAndLogTheAnswer()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene NetTest03", "frames 3", "click NetTest03.CBLoadUserInfo", "frames 3");
			Assert.Contains("[gui] 0 Success! : 1", run.Screen);
			Assert.Contains("m_loginMessage: Char(UserId=" + StorageData.MyUserId + ")", run.Screen);
		}
	}

	[Fact]
	public void BillingTestScreenBuysNothing()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene TestScript", "frames 3");
			System.IO.TextWriter stdout = System.Console.Out;
			System.IO.StringWriter log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			try { run.Do("gui Buy Product", "frames 2"); } finally { System.Console.SetOut(stdout); }
			Assert.Contains("Buy Failed.", log.ToString());
			Assert.Empty(StoreKitManager.PurchaseList);
		}
	}

	[Fact]
	public void BattleTestScenesRunTheirUnits()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene TestBattleScript", "frames 30");
			Assert.Matches("m_unitNumLabel: Units:[1-9]", run.Screen);
			run.Do("scene TestBattle2Script", "frames 30", "scene TestBattle3Script", "frames 30");
			Assert.Contains("m_fpsLabel: FPS: 30.0", run.Screen);
		}
	}

	[Fact]
	public void OnlineTestMenuCreatesTheTypedRoomInTheLobby()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene OnlineTestMenu", "frames 10");
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			run.Do("type m_roomName Room1", "type m_roomPlayerNum 4", "click OnlineTestMenu.CreateRoom", "frames 10");
			Assert.Equal("Room1", PhotonNetwork.room.name);
			Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		}
	}
}
