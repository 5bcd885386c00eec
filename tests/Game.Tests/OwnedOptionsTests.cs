using UnityEngine;
using Xunit;

public class OwnedOptionsTests
{
	static readonly string[] OpenOptions = { "click ShortCutKeys.OnMenuButton", "frames 30", "tap オプション", "frames 60" };

	[Fact]
	public void AnOptionSetIsKeptAfterAFreshStart()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(OpenOptions);
			Assert.Contains("m_pushButtonLabel: ON", run.Screen);
			run.Do("click OptionSetting.PushCB", "frames 10", "click OptionSetting.OnBackButton", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);

			// a fresh start on the same device: a new engine on the kept data folder, the app's memory back to its defaults
			string data = EngineHost.DataPath;
			EngineHost.Reset();
			EngineHost.DataPath = data;
			SceneManager.Clear();
			StorageData.saveData.m_appData.m_optionEnablePushNotice = true;
			Program.Boot(true, run.Server.Url);
			run.Do("frames 5", "click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen",
				"click Title.TouchScreen", "frames 30", "click Title.TouchScreen", "click Title.TouchAnimeEnd", "frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.False(StorageData.saveData.m_appData.m_optionEnablePushNotice);
			run.Do(OpenOptions);
			Assert.Contains("m_pushButtonLabel: OFF", run.Screen);
		}
	}
}
