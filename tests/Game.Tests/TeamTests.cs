using System.Linq;
using GssSiteSystem.GameConnectProt;
using Xunit;

public class TeamTests
{
	// MyPage's footer team menu, its team row, then the arrow to the second (empty) team and the auto set ("バランス").
	static readonly string[] AutoSetSecondTeam = { "click ShortCutKeys.OnTeamButton", "frames 30", "tap チーム編成", "frames 60",
		"tap m_button1", "frames 10", "click TeamOrganization.OnAutoTeamSetButton 0", "frames 10", "click SortWindow.OnOKButton", "frames 10" };

	static GameServer.Player Player(GameRun run) { return run.Server.Player(StorageData.MyUserId); }

	[Fact]
	public void ASavedTeamIsOnTheServerAndShownAgain()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string[] held = Player(run).ms.Select(m => m.user_ms_id).ToArray();
			run.Do(AutoSetSecondTeam);
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			s_team_save_data saved = Player(run).teams[1];
			Assert.Equal(held, saved.user_ms_ids.Where(id => id != "0").OrderBy(id => id).ToArray());
			Assert.Equal(1, StorageData.m_battleTeamId);

			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap チーム編成", "frames 60");
			Assert.Equal(SceneNo.TeamOrganization, SceneManager.currentSceneNo);
			Assert.Equal(1, TeamOrganization.GetTargetTeamIndex());
			Assert.Equal(saved.user_ms_ids, TeamOrganization.GetTeamData().user_ms_ids);
		}
	}

	[Fact]
	public void ATeamWithAUnitNoLongerHeldIsRefusedAndRolledBack()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(AutoSetSecondTeam);
			Assert.NotEqual("0", TeamOrganization.GetTeamData().user_ms_ids[0]);
			Player(run).ms.RemoveAt(1);	// sold elsewhere meanwhile: the server no longer holds it
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			Assert.All(Player(run).teams[1].user_ms_ids, id => Assert.Equal("0", id));
			Assert.All(TeamOrganization.GetTeamAllData()[1].user_ms_ids, id => Assert.Equal("0", id));
			Assert.All(StorageData.m_userData.team_data[1].user_ms_ids, id => Assert.Equal("0", id));
			SceneManager.Clear();	// the refused save leaves its MyPage push waiting in the game's statics; the next run starts afresh
		}
	}
}
