using System.Linq;
using UnityEngine;
using Xunit;

public class OwnedOptionsTests
{
	static GameServer.Player Player(GameRun run) { return run.Server.Player(StorageData.MyUserId); }

	[Fact]
	public void TheOwnedListShowsTheUnitsAndASalePaysAndRemoves()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap リスト", "frames 60");
			Assert.Equal(SceneNo.HaveList, SceneManager.currentSceneNo);
			Assert.Contains("m_titleLable: 所有リスト", run.Screen);
			Assert.Contains("m_possessionValue: 2/100", run.Screen);
			Assert.False(ScreenSwitchingDirecting.Ref.IsActive);	// the screen has finished showing: the back key goes back, as its back button
			run.Do("key Escape", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			run.Do("click ShortCutKeys.OnMenuButton", "frames 30", "tap アイテム一覧", "frames 60");
			Assert.Equal(SceneNo.ItemList, SceneManager.currentSceneNo);
			Assert.Matches(@"m_titleLabel: Repair patch\s+m_numLabel: 3", run.Screen);

			int gold = Player(run).gold;
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 売却", "frames 60", "click SelectListTypeB.ChangePartsButton", "frames 30",
				"tap ×10", "frames 10", "tap 3", "click SortWindow.OnOKButton", "frames 10", "click SelectListTypeB.OKButton", "frames 10");
			Assert.Contains("m_messageLabel: 売却をしますか？", run.Screen);
			run.Do("tap OK", "frames 60");
			Assert.Equal(gold + 90, Player(run).gold);
			Assert.Equal(7, Player(run).parts.Single(p => p.part_mst_id == 3002).num);
			Assert.Equal(gold + 90, StorageData.m_userData.player_data[0].gold);
			Assert.Contains("m_infoLabel: ×7", run.Screen);
			run.Do("key Escape", "frames 60");	// the sale list shown again after the sale
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void AUnitInATeamOrALockedPartIsNotPutUpForSale()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// the part's detail from the owned list, then its lock button
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap リスト", "frames 60", "click SelectListTypeB.ChangePartsButton", "frames 30",
				"tap ×10", "frames 10", "click SelectListTypeB.OnLockButton", "frames 30");
			Assert.Equal(1, Player(run).parts.Single(p => p.part_mst_id == 3002).lock_flag);

			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 売却", "frames 60", "click SelectListTypeB.ChangePartsButton", "frames 30",
				"tap ×10", "frames 10");	// the sale keeps its own tab: the parts tab chosen
			Assert.Contains("m_bottomInfoValue: 0/20", run.Screen);
			Assert.DoesNotContain("m_label: 10", run.Screen);	// no count to choose for the locked part
			run.Do("click SelectListTypeB.ChangeUnitButton", "frames 30", "tap Lv.1", "frames 10");
			Assert.Contains("m_bottomInfoValue: 0/20", run.Screen);	// both units are in the first team: the tap picks nothing
			Assert.Equal(2, Player(run).ms.Count);
			Assert.Equal(10, Player(run).parts.Single(p => p.part_mst_id == 3002).num);
		}
	}

	[Fact]
	public void ALongPressOnASaleRowShowsThatRowsUnitOrPart()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// a finger held past the long press on the sale list's first unit row (at its screen point), then on the second's;
			// a short touch opens nothing (both units are in the team: no sale either)
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 売却", "frames 60", "touch 386 444 40", "frames 60");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			run.Do("tap m_backButton", "frames 60", "touch 476 444 40", "frames 60");
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			run.Do("tap m_backButton", "frames 60", "touch 476 444", "frames 60");
			Assert.DoesNotContain("m_unitName", run.Screen);
			// the parts tab's row: its part's info dialog, closed by its back button
			run.Do("click SelectListTypeB.ChangePartsButton", "frames 30", "touch 386 444 40", "frames 30");
			Assert.Contains("m_partValue: Alloy plate\n", run.Screen);
			run.Do("tap m_backButton", "frames 30");
			Assert.DoesNotContain("Alloy plate", run.Screen);
		}
	}

	[Fact]
	public void TheOtherMenusHelpRowOpensItsPage()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click ShortCutKeys.OnMenuButton", "frames 30", "tap ヘルプ", "frames 30");
			Assert.True(UIWebViewScript.IsDisp);
			Assert.Contains("/wv/help/", Object.FindObjectOfType<WebViewObject>().url);
		}
	}

	static readonly string[] OpenOptions = { "click ShortCutKeys.OnMenuButton", "frames 30", "tap オプション", "frames 60" };

	// An option set is kept after a fresh start: the auto-default switch alone (no other option changed), then the others.
	[Fact]
	public void AnOptionSetIsKeptAfterAFreshStart()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// a fresh start on the same device: a new engine on the kept data folder, the app's memory back to its defaults
			System.Action freshStart = () => {
				SceneManager.Clear();
				StorageData.saveData.m_appData.m_optionDefaultSemiAuto = false;
				StorageData.saveData.m_appData.m_optionEnablePushNotice = true;
				StorageData.saveData.m_appData.m_optionBgmVolume = 1f;
				StorageData.saveData.m_appData.m_optionQuestCacheLevel = 0;
				run.Restart();
			};
			run.Do(OpenOptions);
			Assert.Contains("m_autoDefaultBtLabel: OFF", run.Screen);
			Assert.DoesNotContain("m_itemButton", run.Screen);	// the title board's team button hidden on this screen
			run.Do("click OptionSetting.AutoDefaultPushCB", "frames 10", "tap OK", "frames 10", "click OptionSetting.OnBackButton", "frames 60");
			freshStart();
			Assert.True(StorageData.saveData.m_appData.m_optionDefaultSemiAuto);
			run.Do(OpenOptions);
			Assert.Contains("m_autoDefaultBtLabel: ON", run.Screen);
			Assert.Contains("m_pushButtonLabel: ON", run.Screen);
			run.Do("click OptionSetting.PushCB", "frames 10", "type m_bgmSlider 0.3", "type m_questCacheSlider 0.7", "click OptionSetting.OnBackButton", "frames 60");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);

			freshStart();
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.False(StorageData.saveData.m_appData.m_optionEnablePushNotice);
			Assert.Equal(0.3f, StorageData.saveData.m_appData.m_optionBgmVolume);
			run.Do(OpenOptions);
			Assert.Contains("m_pushButtonLabel: OFF", run.Screen);
			Assert.Contains("m_bgmNumLabel: 30\n", run.Screen);
			Assert.Contains("m_questCacheNumLabel: 2\n", run.Screen);
		}
	}

	// The options opened from the quest list's other menu: their back button returns to the quest list, not to MyPage.
	[Fact]
	public void TheOptionsBackButtonReturnsToTheSceneTheyWereOpenedFrom()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60");
			run.Do(OpenOptions);
			Assert.Equal(SceneNo.Option, SceneManager.currentSceneNo);
			run.Do("click OptionSetting.OnBackButton", "frames 60");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			Assert.Contains("m_titleLable: クロニクルクエスト選択", run.Screen);
		}
	}
}
