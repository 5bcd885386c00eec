using Xunit;

// From MyPage: the quest list, the sortie, the single-player battle and its result.
public class QuestBattleTests
{
	static readonly string[] ToQuests = { "click ShortCutKeys.OnQuestButton", "frames 120" };
	// The area's list item, then (the area list hidden) the mission's item of the same prefab.
	static readonly string[] ToMissions = { "tap m_areaListItem(Clone)", "frames 60" };
	static readonly string[] ToSortie = { "tap m_areaListItem(Clone)", "frames 90", "click SortieConfirmation.OnSortie", "frames 30" };
	static readonly string[] Sortie = { "click SortieConfirmation.ConfirmOkButtonCB", "frames 120" };

	static GameServer.Player Player(GameRun run) { return run.Server.Player(StorageData.MyUserId); }

	[Fact]
	public void QuestListShowsTheAreaAndItsOpenMissions()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests);
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			Assert.Contains("m_label: First area", run.Screen);
			run.Do(ToMissions);
			Assert.Contains("m_label: First Sortie", run.Screen);
			Assert.DoesNotContain("Second Sortie", run.Screen);	// still closed on the server
		}
	}

	[Fact]
	public void SortieStartsTheMissionOnTheServer()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int energy = Player(run).quest_en;
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
			Assert.Equal(SceneNo.SortieConfirmation, SceneManager.currentSceneNo);
			Assert.Contains(": Starter A", run.Screen);	// the team's units on the sortie screen
			run.Do(Sortie);
			Assert.Equal(energy - 3, Player(run).quest_en);
			Assert.Equal(10010001, Player(run).playing_mission);
			Assert.Equal(SceneNo.OfflineAction, SceneManager.currentSceneNo);
			Assert.Equal(10010001, StorageData.m_sortieMissionId);
		}
	}

	[Fact]
	public void SortieIsRefusedWithoutEnoughEnergy()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
			Player(run).quest_en = 2;
			run.Do(Sortie);
			Assert.Equal(2, Player(run).quest_en);
			Assert.Equal(0, Player(run).playing_mission);
			Assert.NotEqual(SceneNo.OfflineAction, SceneManager.currentSceneNo);
		}
	}
}
