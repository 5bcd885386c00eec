using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ReleaseStartTests
{
	// host/example.txt's lines: the title, its checks, a new player's registration, then mission zero's opening until the battle runs.
	internal static readonly string[] Title = { "frames 30", "click Title.GARRIREXLogoFadeEnd", "click Title.TouchScreen", "click Title.TouchScreen",
		"frames 30", "click Title.TouchScreen", "click Title.TouchAnimeEnd", "frames 60" };
	static readonly string[] Register = { "tap CheckBoxTerms", "tap m_buttonController", "frames 30", "type m_userNameInput Amuro",
		"type m_passwordInput pass1234", "type m_repasswordInput pass1234", "frames 1", "tap m_regiOKButton", "frames 60", "click StartMenu.RegistrationComp", "frames 240" };
	static readonly string[] Opening = { "click ConditionsPresented.ConditionsMoveEnd", "frames 90",
		"click StartProcess/PilotAndWords.LeaderWordsMoveEnd", "click ConditionsPresented.NextProgress", "frames 10",
		"click StartProcess/PilotAndWords.LeaderWordsHideEnd", "frames 10", "click MissionStartPanel.OpenWindowFinish", "frames 30",
		"click MissionStartPanel.WindowFadeOut", "frames 120",
		"click HintPilotAndWords(Clone)/PilotAndWords.LeaderWordsMoveEnd", "click HintMessage.NextHint", "frames 30" };	// the battle's first hint

	// host/example.txt's battle: tap shots at the locked-on enemy; the auto switch: the team fights on to the last room; the
	// clear's hint closed; the result's OK; the download's mini-game (Haro petted 11 times, Next, the jump's end, the dialog's
	// OK); MyPage's hint starter and its two pages.
	static readonly string[] Shots = Enumerable.Repeat(new[] { "touch 850 320 2", "frames 10" }, 30).SelectMany(l => l).ToArray();
	static readonly string[] ToClear = { "touch m_manualButton", "frames 3600" };
	static readonly string[] Hint = { "click HintPilotAndWords(Clone)/PilotAndWords.LeaderWordsMoveEnd", "click HintMessage.NextHint" };
	static readonly string[] Download = Enumerable.Repeat("click LoadingHaro.AddPoint", 11).Concat(new[] { "frames 10",
		"click LoadingHaro.PushNextButton", "frames 30", "click LoadingHaro.HAROJumpEnd", "frames 30" }).ToArray();

	[Fact]
	public void ANewPlayerGoesFromRegistrationThroughMissionZeroToMyPage()
	{
		using (GameRun run = new GameRun(false)) {
			run.Do(Title);
			run.Do(Register);
			GameServer.Player p = run.Server.Player(StorageData.MyUserId);
			Assert.Equal("Amuro", p.nickname);
			Assert.Equal(10, p.tutorial);	// mission zero under way
			run.Do(Opening);
			Assert.Equal(10020000, PhotonStageManager.Ref.m_questData.m_no);
			Assert.Equal(new[] { "MSM200302", "MSM200308" }, MissionManager.Ref.PlayersList.Select(ac => ac.name).OrderBy(n => n).ToArray());
			run.Do(Shots);
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<ActionControllerScript>(), e => e.name == "MSM900001" && e.CurrentHitPoint > 0 && e.CurrentHitPoint < 300);	// a grunt (300 HP) hit
			run.Do(ToClear);
			Assert.Equal(MissionManager.MissionState.Success, MissionManager.Ref.missionState);
			Assert.True(StorageData.m_specialMissionData.totalEnemyDown >= 3);	// the clear's count reached (on a random map the clear waits for the last room's generator)
			Assert.Contains("ミッションクリア！", run.Screen);	// the clear's hint
			run.Do(Hint);
			run.Do("frames 900");
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal("敵を3機撃破！", GenericMessage.Ref.m_label.text);	// the clear's count, the battle banner's last message
			Assert.DoesNotContain("敵を3機撃破！", run.Screen);	// slid out and hidden
			Assert.Contains("m_value: 5000G", run.Screen);	// mission zero's local result: its gold counted, its rewards named, one list
			Assert.Contains("Unit gene A 20個", run.Screen);
			Assert.Contains("Trainer A 1機", run.Screen);
			Assert.Equal(2, run.Screen.Split("m_title: 初回クリア報酬").Length);
			Assert.Equal(20, p.tutorial);
			int gold = p.gold;
			run.Do("click MissionResult.OnSkip", "frames 300");
			run.Do(Download);
			Assert.Contains("資金1000ゲット！", run.Screen);	// the first rank the score reached, given and stored
			Assert.Equal(11, p.mini_game[0]);
			Assert.Equal(gold + 1000, p.gold);
			run.Do("tap OK", "frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal(45, p.tutorial);
			run.Do("click HintMessage.HintStart", "frames 10");
			run.Do(Hint);
			run.Do("frames 10", "click HintMessage.NextHint", "frames 60");	// the second page ends the tutorial
			Assert.Equal(99, p.tutorial);
			Assert.Equal(99, StorageData.tutorialFlag);
		}
	}

	[Fact]
	public void AReturningPlayerSignsInAgainWithoutRegisteringAndResumesMissionZero()
	{
		using (GameRun run = new GameRun(false)) {
			run.Do(Title);
			run.Do(Register);
			int id = StorageData.MyUserId;
			string data = EngineHost.DataPath;
			EngineHost.Reset();	// the app starts again on the same device
			EngineHost.DataPath = data;
			Program.Boot(false, run.Server.Url);
			run.Do(Title);
			Assert.Equal(SceneNo.OfflineAction, SceneManager.currentSceneNo);
			Assert.Equal(id, StorageData.MyUserId);
			Assert.Single(run.Server.Store.players);
		}
	}

	// The start button takes no tap until the terms' check box is ticked, the registration's OK none while the passwords are
	// empty; the registration's show-password box shows the typed password and hides it again.
	[Fact]
	public void TheHeldStartAndOKWaitForTheTermsTickAndThePasswordsAndTheShowPasswordBoxShowsAndHides()
	{
		using (GameRun run = new GameRun(false)) {
			run.Do(Title);
			StartMenu menu = UnityEngine.Object.FindObjectOfType<StartMenu>();
			run.Do(Register[1], "frames 30");	// the start before the tick
			Assert.False(menu.m_registrationRoot.activeInHierarchy);
			run.Do(Register.Take(4).ToArray());	// ticked, the start, the name typed
			Assert.True(menu.m_registrationRoot.activeInHierarchy);
			run.Do("frames 1", "tap m_regiOKButton", "frames 60");	// the OK with the passwords empty
			Assert.True(menu.m_registrationRoot.activeInHierarchy);
			Assert.Empty(run.Server.Store.players);
			run.Do(Register.Skip(4).Take(2).ToArray());	// the passwords typed
			Assert.Contains("m_passwordInput: pass1234 | ********", run.Screen);
			run.Do("tap CheckBoxPassWord");
			Assert.Contains("m_passwordInput: pass1234 | pass1234", run.Screen);
			run.Do("tap CheckBoxPassWord");
			Assert.Contains("m_passwordInput: pass1234 | ********", run.Screen);
			run.Do(Register.Skip(6).Take(3).ToArray());	// the OK
			Assert.Single(run.Server.Store.players);
		}
	}

	// The server's version answers: a newer app on the server stops the start at the title; maintenance keeps a new player out.
	[Fact]
	public void TheVersionAndResourceChecksStopTheStart()
	{
		foreach (string change in new[] { "app_version:990000", "maintenance:1" }) {
			using (GameServer.Server server = Boot(change.Split(':'))) {
				foreach (string line in Title) Assert.True(Program.Run(line), line);
				Assert.NotEqual(SceneNo.StartMenu, SceneManager.currentSceneNo);
				Assert.Null(EngineHost.FindActive("m_userNameInput"));
				Assert.Empty(server.Store.players);
			}
		}
		using (GameServer.Server server = Boot(new[] { "app_version", "000001" })) {	// an older app on the server (under review) goes on
			foreach (string line in Title) Assert.True(Program.Run(line), line);
			Assert.Equal(SceneNo.StartMenu, SceneManager.currentSceneNo);
		}
	}

	// The release start against a server stand-in whose master data has one value changed.
	internal static GameServer.Server Boot(string[] change)
	{
		EngineHost.Reset();
		GameRun.FreshGameStatics();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		JObject master = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master.json")));
		master[change[0]] = JToken.FromObject(change[0] == "maintenance" ? (object)int.Parse(change[1]) : change[1]);
		string path = Path.Combine(EngineHost.DataPath, "master.json");
		File.WriteAllText(path, master.ToString());
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		GameServer.Server server = GameServer.Server.Start(port, null, path);
		Program.Boot(false, server.Url);
		return server;
	}
}
