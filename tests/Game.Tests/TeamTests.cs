using System;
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
			Assert.Equal(saved.user_ms_ids, TeamOrganization.GetTeamAllData()[1].user_ms_ids);
		}
	}

	[Fact]
	public void BackOnTheTeamScreenTheNextTeamIsAutoFilled()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(AutoSetSecondTeam);
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			run.Do(AutoSetSecondTeam);	// the screen opens on the second team (the one to battle): the arrow leads to the third
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			Assert.Equal(Player(run).teams[1].user_ms_ids, Player(run).teams[2].user_ms_ids);
			Assert.Contains(Player(run).teams[2].user_ms_ids, id => id != "0");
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

	[Fact]
	public void ARefusedSaveAfterAPickByHandRollsBackToTheSavedTeam()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// a unit put into the (empty) second team on the unit select screen, then sold elsewhere meanwhile: the save is refused
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap チーム編成", "frames 60", "tap m_button1", "frames 10",
				"click TeamListItem.OnUnit1Button", "frames 60", "tap m_unitListItemPrefab(Clone) 2", "frames 60");
			Assert.Equal(Player(run).ms[1].user_ms_id, TeamOrganization.GetTeamAllData()[1].user_ms_ids[0]);
			Player(run).ms.RemoveAt(1);
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			Assert.All(TeamOrganization.GetTeamAllData()[1].user_ms_ids, id => Assert.Equal("0", id));
			SceneManager.Clear();
		}
	}

	[Fact]
	public void AUnitAndAPilotPutInByHandAreSavedOnTheServer()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			GameServer.Player p = Player(run);
			// the second team's first unit slot: Starter A (in team 1) and Starter B are offered, a pick goes back to the team
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap チーム編成", "frames 60", "tap m_button1", "frames 10",
				"click TeamListItem.OnUnit1Button", "frames 60", "tap m_unitListItemPrefab(Clone) 2", "frames 60");
			Assert.Equal(SceneNo.TeamOrganization, SceneManager.currentSceneNo);
			run.Do("click TeamListItem.OnPilot1Button", "frames 60", "tap m_unitListItemPrefab(Clone) 1", "frames 60");
			run.Do("click TeamOrganization.OnBackButton", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal(new[] { p.ms[1].user_ms_id, "0", "0" }, p.teams[1].user_ms_ids);
			Assert.Equal(new[] { p.pilots[0].user_pilot_id, "0", "0" }, p.teams[1].user_pilot_ids);
		}
	}

	[Fact]
	public void ALongPressOnATeamSlotShowsThatSlotsUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// the first team's card: a short touch on its second unit slot opens that slot's unit picker; back, then a finger held on
			// the first unit slot past the long press shows that unit (Starter A), and no picker; back, then held on the second unit's
			// pilot slot: that pilot (Pilot B)
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap チーム編成", "frames 60", "touch m_onPressEvent1 1", "frames 60");
			Assert.Equal(SceneNo.UnitSelect, SceneManager.currentSceneNo);
			Assert.Equal(1, UnitSelect.m_changeTarget);
			Assert.Contains("m_titleLable: ユニット選択\n", run.Screen);
			run.Do("key Escape", "frames 60", "touch m_onPressEvent0 40", "frames 60");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			Assert.Equal(SceneNo.TeamOrganization, SceneManager.currentSceneNo);
			run.Do("key Escape", "frames 60", "touch m_onPressEvent4 40", "frames 60");
			Assert.Contains("m_pilotName: Pilot B\n", run.Screen);
			Assert.DoesNotContain("m_unitName:", run.Screen);
		}
	}

	[Fact]
	public void TheSortieScreensUnitInfoShowsOverAHiddenTeamCard()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60",
				"tap m_areaListItem(Clone) 1", "frames 90", "tap m_unitButtons1", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			Assert.DoesNotContain("m_unitNameLabels", run.Screen);
			run.Do("tap m_backButton", "frames 60");
			Assert.Contains("m_unitNameLabels1: Starter B", run.Screen);
			Assert.DoesNotContain("m_unitName: ", run.Screen);
		}
	}

	// A unit back from a battle at 100 of its HP, recovering until an hour from now (TeamRepair's time left counts whole HP a minute):
	// as the server and the game both hold it.
	static string Damage(GameRun run, int n = 0)
	{
		s_ms_save_data held = Player(run).ms[n], local = StorageData.GetSaveDataMsm(held.user_ms_id);
		DateTime jst = DateTime.UtcNow.AddHours(9);
		foreach (s_ms_save_data ms in new[] { held, local }) {
			ms.hp = 100;
			ms.hp_update_time = jst.ToString("yyyyMMddHHmmss");
			ms.max_hp_estimated_time = jst.AddHours(1).ToString("yyyyMMddHHmmss");
		}
		return held.user_ms_id;
	}

	// The header's item button opens the repair dialog; the first unit's repair button, then use, then OK in the check dialog.
	static readonly string[] RepairFirstUnit = { "click TitleBoard.OnItemButton", "frames 30", "click TeamRepair.RepairButtonCB", "frames 30",
		"click TeamRepair.RepairUseButtonCB", "frames 10", "click TeamRepair.CheckDialogOkButtunCB", "frames 60" };

	[Fact]
	public void ARepairUsesTheItemAndRestoresHp()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = Damage(run);
			run.Do(RepairFirstUnit);
			Assert.Equal(250, Player(run).ms.Single(m => m.user_ms_id == id).hp);	// the pack restores half of 300
			Assert.DoesNotContain(Player(run).items, i => i.item_mst_id == 4005);
			Assert.Equal(250, StorageData.GetSaveDataMsm(id).hp);
			Assert.Equal(0, StorageData.GetSaveDataItem(4005).num);
			Assert.Null(TeamRepair.Ref);	// the dialog closed
		}
	}

	[Fact]
	public void ATapOnTheSecondUnitsRepairButtonRepairsThatUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = Damage(run, 1);
			run.Do("click TitleBoard.OnItemButton", "frames 30", "tap m_secondRepairButton", "frames 30", "click TeamRepair.RepairUseButtonCB", "frames 10",
				"click TeamRepair.CheckDialogOkButtunCB", "frames 60");
			Assert.Equal(300, Player(run).ms.Single(m => m.user_ms_id == id).hp);	// the pack restores half of 400
		}
	}

	[Fact]
	public void ARepairKitBoughtInTheShopRepairsAUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			GachaGiftShopTests.Shop(run, "アイテム購入");
			run.Do("frames 5");
			GachaGiftShopTests.TapLink("item_id=1");	// a repair kit (full repair), 50 coins
			run.Do("frames 30");
			int kits = Player(run).items.Single(i => i.item_mst_id == 1).num;
			string id = Damage(run);
			// the repair dialog's columns hold the repair items from the last master entry (pack, patch, kit): the kit's is the third
			run.Do("click TitleBoard.OnItemButton", "frames 30", "click TeamRepair.RepairEVENTButtonCB", "frames 30", "click TeamRepair.RepairUseButtonCB",
				"frames 10", "click TeamRepair.CheckDialogOkButtunCB", "frames 60");
			Assert.Equal(300, Player(run).ms.Single(m => m.user_ms_id == id).hp);
			Assert.Equal(kits - 1, Player(run).items.Single(i => i.item_mst_id == 1).num);
			Assert.Equal(300, StorageData.GetSaveDataMsm(id).hp);
			Assert.Equal(kits - 1, StorageData.GetSaveDataItem(1).num);
		}
	}

	[Fact]
	public void ARepairWithoutTheItemIsRefusedAndChangesNothing()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string id = Damage(run);
			Player(run).items.RemoveAll(i => i.item_mst_id == 4005);	// used up elsewhere meanwhile
			run.Do(RepairFirstUnit);
			Assert.Equal(100, Player(run).ms.Single(m => m.user_ms_id == id).hp);
			Assert.Equal(100, StorageData.GetSaveDataMsm(id).hp);
			Assert.Equal(1, StorageData.GetSaveDataItem(4005).num);
		}
	}

	// On MyPage's repair dialog (its 3D item button) the device's back key cancels the check window, then closes the dialog (no
	// title-back question over it).
	[Fact]
	public void TheBackKeyCancelsTheRepairCheckThenClosesTheDialog()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			Damage(run);
			run.Do("touch m_button3DIcon_アイテム", "frames 30", "click TeamRepair.AllMaxRepairButtonCB", "frames 30", "click TeamRepair.RepairUseButtonCB",
				"frames 60", "key Escape", "frames 60");
			Assert.Equal(new UnityEngine.Vector3(0f, 0f, 1f), TeamRepair.Ref.m_checkTweenScale.to);	// the check shrunk away, the dialog open
			run.Do("key Escape", "frames 60");
			Assert.Null(TeamRepair.Ref);
			Assert.False(CommonMessageDialogScript.Ref.isOpened);
		}
	}

	[Fact]
	public void AfterACancelledRepairAllTheDialogTakesARepairAgain()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			string first = Damage(run), second = Damage(run, 1);
			// each unit's gauge its own tween: both ends come back, so the second "repair all" is taken (patches, then the pack)
			run.Do("click TitleBoard.OnItemButton", "frames 30", "click TeamRepair.AllMaxRepairButtonCB", "frames 30", "click TeamRepair.RepairUseButtonCB",
				"frames 10", "click TeamRepair.CheckDialogCancelButtunCB", "frames 30", "click TeamRepair.AllMaxRepairButtonCB", "frames 30",
				"click TeamRepair.RepairUseButtonCB", "frames 10", "click TeamRepair.CheckDialogOkButtunCB", "frames 60");
			Assert.Equal(300, Player(run).ms.Single(m => m.user_ms_id == first).hp);
			Assert.Equal(400, Player(run).ms.Single(m => m.user_ms_id == second).hp);
		}
	}
}
