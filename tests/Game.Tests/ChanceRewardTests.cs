using System.Linq;
using GssSiteSystem.GameConnectProt;
using Xunit;

// After a cleared mission with a chance reward (the master's, on Second Sortie): the window, and its containers opened with coins.
public class ChanceRewardTests
{
	// The sortie of Second Sortie, its opening, and the fight to the clear (tap shots, then the auto switch), as the quest tests go.
	internal static readonly string[] ToClear = { "touch m_button3DIcon_クエスト", "frames 120", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap Second Sortie",
		"frames 90", "click SortieConfirmation.OnSortie", "frames 30", "click SortieConfirmation.ConfirmOkButtonCB", "frames 240",
		"click ConditionsPresented.ConditionsMoveEnd", "frames 90", "click StartProcess/PilotAndWords.LeaderWordsMoveEnd",
		"click ConditionsPresented.NextProgress", "frames 10", "click StartProcess/PilotAndWords.LeaderWordsHideEnd", "frames 10",
		"click MissionStartPanel.OpenWindowFinish", "frames 30", "click MissionStartPanel.WindowFadeOut", "frames 120",
		"touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10",
		"touch m_manualButton", "frames 3600" };

	// What the player holds of a thing a container can give.
	static int Held(GameServer.Player p, s_result_data r)
	{
		switch (r.common_type) {
		case 10: return p.ms.Count(m => m.ms_mst_id == r.common_mst_id);
		case 31: return p.gold;
		case 4: return p.parts.Where(x => x.part_mst_id == r.common_mst_id).Sum(x => x.num);
		default: return p.items.Where(x => x.item_mst_id == r.common_mst_id).Sum(x => x.num);
		}
	}

	[Fact]
	public void TheChanceRewardIsOpenedWithCoinsAndOneContainerIsKept()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			GameServer.Player p = run.Server.Player(StorageData.MyUserId);
			p.missions.Single(m => m.mission_id == 10010002).mission_status = 3;	// opened, new (as First Sortie's clear does)
			run.Do(ToClear);
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal(2, run.Screen.Split("m_title: クリア報酬").Length);	// one list
			s_result_data[] slots = p.chance.slots;
			int coins = p.haro_coin;
			int[] before = slots.Select(s => Held(p, s)).ToArray();
			run.Do("click MissionResult.OnSkip", "frames 120");
			Assert.True(UnityEngine.Object.FindObjectOfType<ChanceRewardWindow>().baseSheet.activeSelf);	// the window in, its opening ended
			run.Do("click ChanceRewardWindow.hcOpen", "frames 10");
			Assert.Contains("10HCを消費して、開けてよろしいですか？", run.Screen);
			run.Do("tap OK", "frames 150");
			Assert.Equal(coins - 10, p.haro_coin);
			Assert.Equal(p.haro_coin, StorageData.m_userData.player_data[0].haro_coin);
			Assert.Null(p.chance);
			Assert.All(slots.Where(s => s.reward_id == "s2"), s => Assert.Contains("Repair kit 1個", run.Screen));	// the silver slot's kit, named
			Assert.Contains(Enumerable.Range(0, slots.Length), i => Held(p, slots[i]) == before[i] + slots[i].num);	// the container won, kept
			Assert.All(UnityEngine.Object.FindObjectOfType<ChanceRewardWindow>().incons, b => Assert.Equal(UnityEngine.Vector3.one, b.rewardIcon.transform.localScale));	// each opening played: its reward shown
		}
	}
}
