using Xunit;

// A pilot's character skill: what the skill master says it raises, in each unit of the team, on the sortie confirmation.
public class CharaSkillTests
{
	[Fact]
	public void EachPilotsSkillRaisesTheHpOfEveryUnitInTheTeam()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone)", "frames 90",
				"click SortieConfirmation.OnSortie", "frames 30");
			// two pilots' Focus (+50 HP a unit) over the two units; the empty third slot gains nothing
			Assert.Contains("m_totalBdLabels2: (200)", run.Screen);
		}
	}
}
