using System.Linq;
using GameServer;
using Xunit;

public class EnhanceDevelopTests
{
	static Player P(GameRun run) { return run.Server.Store.players[0]; }

	// The footer's team menu, 強化, the first unit as the base, the easy fill (enhance parts), up to the enhance button.
	static void ToEnhanceButton(GameRun run)
	{
		run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 強化", "frames 60", "tap m_unitListItemPrefab(Clone)", "frames 100", "click EnhanceConf.OnTapEasyButton", "frames 100");
		Assert.Equal(SceneNo.EnhanceConf, SceneManager.currentSceneNo);
	}

	[Fact]
	public void EnhanceRaisesTheUnitsLevelAndChargesGold()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = StorageData.m_msSaveDataList[0].user_ms_id;
			int gold = P(run).gold, parts = P(run).parts.Sum(p => p.num);
			ToEnhanceButton(run);
			run.Do("click EnhanceConf.EnhanceButton", "frames 300");

			var ms = P(run).ms.First(m => m.user_ms_id == id);
			Assert.True(ms.level > 1 && ms.exp > 0);
			Assert.True(P(run).gold < gold);
			Assert.True(P(run).parts.Sum(p => p.num) < parts);
			Assert.Equal(ms.level, StorageData.GetSaveDataMsm(id).level);
			Assert.Equal(P(run).gold, StorageData.m_userData.player_data[0].gold);
			Assert.Contains("m_lv: Lv." + ms.level + "/", run.Screen);
			run.Do("click EnhanceResults.OnOkButton", "frames 100");
			Assert.Equal(SceneNo.EnhanceBaseList, SceneManager.currentSceneNo);
			run.Do("key Escape", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void EnhanceIsRefusedWithoutEnoughGold()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = StorageData.m_msSaveDataList[0].user_ms_id;
			int parts = P(run).parts.Sum(p => p.num);
			ToEnhanceButton(run);

			// the screen's own check: no request
			int gold = StorageData.m_userData.player_data[0].gold;
			StorageData.m_userData.player_data[0].gold = 0;
			run.Do("click EnhanceConf.EnhanceButton", "frames 30");
			Assert.Contains("資金が足りないので", run.Screen);
			Assert.Equal(SceneNo.EnhanceConf, SceneManager.currentSceneNo);

			// the server's: refused, nothing taken, nothing applied
			StorageData.m_userData.player_data[0].gold = gold;
			P(run).gold = 0;
			run.Do("click EnhanceConf.EnhanceButton", "frames 100");
			Assert.Equal(SceneNo.EnhanceConf, SceneManager.currentSceneNo);
			Assert.Equal(1, P(run).ms.First(m => m.user_ms_id == id).level);
			Assert.Equal(parts, P(run).parts.Sum(p => p.num));
			Assert.Equal(1, StorageData.GetSaveDataMsm(id).level);
			Assert.Equal(gold, StorageData.m_userData.player_data[0].gold);
		}
	}

	[Fact]
	public void APilotIsEnhancedWithAPilot()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// the welcome presents bring Pilot C, in no team; the base list's character tab, Pilot A as the base, its material
			// list's character tab (Pilot A is the base, Pilot B in the team: Pilot C is the one that can be taken)
			run.Do("click MyPage.OnGiftButton", "frames 90", "click GiftBox.BulkReceives", "frames 30", "tap m_buttonPrefab(Clone)", "frames 90",
				"click GiftBox.OnBackButton", "frames 90", "click ShortCutKeys.OnTeamButton", "frames 30", "tap 強化", "frames 60",
				"click SelectListTypeB.ChangePilotButton", "frames 60", "tap m_unitListItemPrefab(Clone) 1", "frames 100",
				"tap m_iconItemPrefab(Clone)", "frames 100", "click SelectListTypeB.ChangePilotButton", "frames 60");
			Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<UnitIconListItem>().Length);
			run.Do("tap m_unitListItemPrefab(Clone) 2", "tap m_unitListItemPrefab(Clone) 3", "frames 10", "click SelectListTypeB.OKButton", "frames 100",
				"click EnhanceConf.EnhanceButton", "frames 300");
			string baseId = StorageData.m_pilotSaveDataList.Single(p => p.pilot_mst_id == 101).user_pilot_id;
			Assert.True(P(run).pilots.Single(p => p.user_pilot_id == baseId).exp > 0);
			Assert.DoesNotContain(P(run).pilots, p => p.pilot_mst_id == 103);	// used up as material; Pilot B, in the team, was refused
			Assert.Contains(P(run).pilots, p => p.pilot_mst_id == 102);
			Assert.DoesNotContain(StorageData.m_pilotSaveDataList, p => p.pilot_mst_id == 103);
		}
	}

	// The footer's team menu, 開発, the blueprint (the start kit's), its screen's develop button.
	static void Develop(GameRun run)
	{
		run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 開発", "frames 60", "tap m_unitIconListItemPrefab(Clone)", "frames 100", "click UnitDevelopmentConf.GotoDevelop", "frames 300");
	}

	[Fact]
	public void DevelopMakesANewUnitFromABlueprint()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			Assert.Single(StorageData.m_blueprintSaveDataList);
			int gold = P(run).gold, units = P(run).ms.Count;
			Develop(run);

			Assert.Equal(units + 1, P(run).ms.Count);
			var made = P(run).ms.Last();
			Assert.Equal(10003, made.ms_mst_id);
			Assert.Equal(0, P(run).blueprints[0].num);
			Assert.Equal(gold - 500, P(run).gold);
			Assert.Equal(8, P(run).parts.First(p => p.part_mst_id == 3002).num);
			Assert.NotNull(StorageData.GetSaveDataMsm(made.user_ms_id));
			Assert.Equal(SceneNo.DevelopmentResults, SceneManager.currentSceneNo);
			Assert.Contains("m_unitName: Starter C", run.Screen);
		}
	}

	// Each held part in one of the game's two lists: the develop's parts taken from the parts, the enhance's cores from the enhance parts.
	[Fact]
	public void ADevelopThenAnEnhanceInTheSameVisitAreAcceptedAndTheCountsAgree()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = StorageData.m_msSaveDataList[0].user_ms_id;
			Develop(run);
			run.Do("click DevelopmentResults.DevelopmentContinue", "frames 100");
			ToEnhanceButton(run);
			Assert.Contains("m_infoLabel: ×" + P(run).parts.Single(p => p.part_mst_id == 3001).num, run.Screen);	// the easy fill's cores
			run.Do("click EnhanceConf.EnhanceButton", "frames 300");

			Assert.True(P(run).ms.First(m => m.user_ms_id == id).exp > 0);
			Assert.Equal(P(run).parts.Select(p => p.part_mst_id + "×" + p.num).OrderBy(s => s),
				StorageData.m_partSaveDataList.Select(p => p.part_mst_id + "×" + p.num).Concat(StorageData.m_buildupPartSaveDataList.Select(p => p.part_mst_id + "×" + p.num)).OrderBy(s => s));
		}
	}

	[Fact]
	public void DevelopIsRefusedWithoutTheMaterials()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int gold = P(run).gold, units = P(run).ms.Count;
			P(run).parts.First(p => p.part_mst_id == 3002).num = 1;	// the blueprint needs two
			Develop(run);

			Assert.Equal(units, P(run).ms.Count);
			Assert.Equal(1, P(run).blueprints[0].num);
			Assert.Equal(gold, P(run).gold);
			Assert.Equal(units, StorageData.m_msSaveDataList.Count);
			Assert.Equal(SceneNo.UnitDevelopmentConf, SceneManager.currentSceneNo);
		}
	}
}
