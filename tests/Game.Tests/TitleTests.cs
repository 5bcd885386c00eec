using System;
using System.IO;
using UnityEngine;
using Xunit;

// The title and the account: version up, the server's refusals, maintenance and closing, the takeover, the title menu.
public class TitleTests
{
	static string Url { get { return UnityEngine.Object.FindObjectOfType<WebViewObject>().url; } }

	[Fact]
	public void AVersionUpShowsItsNoticeWhoseOkOpensTheVersionUpPage()
	{
		using (GameServer.Server server = ReleaseStartTests.Boot(new[] { "app_version", "990000" })) {
			foreach (string line in ReleaseStartTests.Title) Assert.True(Program.Run(line), line);
			Assert.Contains("アプリを更新してください。", EngineHost.Screen());
			Assert.True(Program.Run("tap OK"));
			Assert.True(Program.Run("frames 60"));
			Assert.Equal(SceneNo.Title, SceneManager.currentSceneNo);
			Assert.Contains("/wv/version_up/", Url);
		}
	}

	// A registered player at the title: during maintenance the maintenance notice, then its page; after the service
	// closed the close notice, whose OK opens the close page at the title, and the title menu's close dialog with its date.
	[Fact]
	public void MaintenanceAndClosingStopARegisteredPlayerAtTheTitle()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Server.Master.maintenance = 1;
			run.Restart();
			Assert.Contains("メンテナンス中です。", run.Screen);
			run.Do("tap OK", "frames 60");
			Assert.Equal(SceneNo.Title, SceneManager.currentSceneNo);
			Assert.Contains("/wv/maintenance/", Url);

			run.Server.Master.maintenance = 0;
			run.Server.Master.close = 1;
			run.Do("click Title.TouchScreen", "click Title.TouchAnimeEnd", "frames 60");
			Assert.Contains("サービスは終了しました。タイトルに戻ります。", run.Screen);
			run.Do("tap OK", "frames 60");
			Assert.Equal(SceneNo.Title, SceneManager.currentSceneNo);
			Assert.Contains("/wv/close/", Url);
			run.Do("click Title.TitleMenuButton", "frames 10");
			Assert.Contains("サービスは2016年7月28日に終了しました。", run.Screen);
		}
	}

	// The takeover info screen sets a password; a second device's takeover with a wrong one (or of a player who never set
	// one) is refused with the error dialog, with the right one and the security ID it takes the player over, and keeps it
	// across the app's restart; the first device's sign-in is refused.
	[Fact]
	public void APlayerTakenOverWithThePasswordSetOnTheInfoScreenStaysOnTheSecondDevice()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int id = StorageData.MyUserId;
			string first = EngineHost.DataPath, second = first + "-second";
			run.Do("click ShortCutKeys.OnMenuButton", "frames 30", "tap 引き継ぎ情報", "frames 60",
				"type m_passwordInput secret", "type m_repasswordInput secret", "click TransferInfo.OnPasswordButton", "frames 30", "tap OK");
			Assert.Equal("secret", run.Server.Player(id).password);
			string security = EngineHost.FindActive("m_securityIdLabel").GetComponent<UILabel>().text;
			Assert.Equal(run.Server.Player(id).security_id, security);

			run.Server.Call("user_entry", 0, "{\"nick_name\":\"Bob\"}");
			GameServer.Player bob = run.Server.Store.players[1];	// who never set a password

			run.StartApp(second);
			run.Do(ReleaseStartTests.Title);
			run.Do("click StartMenu.SwitchTakeover", "frames 30", "click StartMenu.ContactSecurityIdCB", "frames 30");
			Assert.Contains("/wv/landalin/inquiry/", Url);	// the security ID's inquiry page, closed by its ×
			run.Do("click WebViewObject.LoadURL unity:closeWebView", "frames 30");
			// refused: Bob without a password (his security ID right, any password typed), Amuro with a wrong password (his security ID right); then Amuro right
			foreach (string[] input in new[] { new[] { "" + bob.user_id, "pass1234", bob.security_id }, new[] { "" + id, "wrong", security }, new[] { "" + id, "secret", security } }) {
				run.Do("type m_userNameInput_TO " + input[0], "type m_passwordInput_TO " + input[1], "type m_repasswordInput_TO " + input[1],
					"type m_securityIDInput_TO " + input[2], "frames 1", "tap m_toOKButton", "frames 10", "tap OK", "frames 60");
				Assert.Contains(input[1] == "secret" ? "引き継ぎ完了しました" : "引き継ぎ情報が間違っています。", run.Screen);
				run.Do("tap OK", "frames 30");
			}

			run.StartApp(second);
			run.Do(ReleaseStartTests.Title);
			run.Do("frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal(id, StorageData.MyUserId);
			Assert.Contains("m_userName: Amuro", run.Screen);

			run.StartApp(first);
			run.Do(ReleaseStartTests.Title);
			run.Do("frames 300");
			Assert.Contains("このデータは別の端末に引き継がれました。", run.Screen);
			Assert.NotEqual(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal(2, run.Server.Store.players.Count);
		}
	}

	// The World build (its AppSettings say so) offers the language on the title menu; a debug build (only) the frame rate.
	[Fact]
	public void TheTitleMenuChangesTheFrameRateAndTheLanguage()
	{
		string world = Path.Combine(Path.GetTempPath(), "game-tests-world-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(EngineHost.ResourcesPath, "*", SearchOption.AllDirectories)) {
			string to = Path.Combine(world, Path.GetRelativePath(EngineHost.ResourcesPath, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to);
		}
		File.WriteAllText(Path.Combine(world, "AppSettings", "binaryType.txt"), "2");
		EngineHost.ResourcesPath = world;
		try {
			using (GameRun run = GameRun.ToMyPage("Amuro")) {
				run.StartApp(EngineHost.DataPath, true);	// the debug start (a development player)
				run.Do("frames 5", "click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen", "click Title.TouchScreen", "frames 30",
					"click Title.TitleMenuButton", "frames 30", "tap （D）低負荷モード", "frames 10", "tap 30FPS", "frames 10", "tap OK", "frames 10");
				Assert.Equal(30, Application.targetFrameRate);

				run.Do("click Title.TitleMenuButton", "frames 30", "tap Language", "click TitleMenu.finish", "frames 30", "tap English", "frames 10",
					"tap OK", "frames 10", "tap OK", "frames 120", "click DebugGameStartScene.OnPushStart", "frames 30");
				// after the reboot: read back from the saved data, the English texts in use
				Assert.Equal(Localization.LangType.ENGLISH, StorageData.saveData.m_appData.m_language);
				Assert.Equal("Please update the app.", LanguageManager.getText("APP_UPDATE_NOTIFY"));
				Assert.Equal(30, Application.targetFrameRate);

				run.StartApp(EngineHost.DataPath);	// the release start: no debug row
				run.Do("frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen", "click Title.TouchScreen", "frames 30",
					"click Title.TitleMenuButton", "frames 30");
				Assert.DoesNotContain("（D）低負荷モード", run.Screen);
				Assert.Contains("Language", run.Screen);
			}
		} finally {
			EngineHost.ResourcesPath = null;
			Directory.Delete(world, true);
		}
	}
}
