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
}
