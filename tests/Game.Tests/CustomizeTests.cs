/*
 * Drives the customize flow from MyPage to its end. StartJob queues a part onto the first unit
 * through the UI, and each test then finishes that job by waiting it out, by spending coins or by
 * using a mechanic order. Fitted then checks that the part sits on the unit both in the server's
 * player record and in the game's own save data. P and Unit read from the server's store, so the
 * checks follow what the server holds rather than what the screen shows.
 */
using System.Linq;
using System.Threading;
using GameServer;
using GssSiteSystem.GameConnectProt;
using Xunit;

public class CustomizeTests
{
	/// <summary>
	/// The run's single player is taken to be the first entry of the server's player list.
	/// </summary>
	static Player P(GameRun run) { return run.Server.Store.players[0]; }
	/// <summary>
	/// First() throws if the player owns no unit, so every test here needs a player that already
	/// has one.
	/// </summary>
	static s_ms_save_data Unit(GameRun run) { return P(run).ms.First(); }

	// The team menu's カスタマイズ row, the first unit into dock 1, a part from the open designs (0 Booster: 1 s, 1 Armor: 60 s), OK.
	static void StartJob(GameRun run, int part)
	{
		// The "frames N" steps let each scene open or animate before the next tap looks for its
		// objects, which a tap would otherwise not find.
		run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap カスタマイズ", "frames 60", "click CustomizeScene.selectUnit", "frames 60", "tap m_unitListItemPrefab(Clone)", "frames 100",
			"click CustomizePartsIcon.touchAction", "frames 30", "click CustomPartsWindow.selectItem " + part, "frames 30",
			"click CustomizeDialog.OKButton", "frames 30");
		// The job's record is 1 while it runs; Fitted expects 0 once the part is on, and the
		// record must name the unit that was picked.
		Assert.Equal(1, P(run).customize[0].status);
		Assert.Equal(Unit(run).user_ms_id, P(run).customize[0].user_ms_id);
	}

	/// <summary>
	/// Both the server's unit and StorageData's copy of it are checked, so a job that the server
	/// finishes but the game does not reload fails here.
	/// </summary>
	static void Fitted(GameRun run, int part)
	{
		Assert.Contains(part, Unit(run).equip_cp_ids);
		Assert.Contains(part, StorageData.GetSaveDataMsm(Unit(run).user_ms_id).equip_cp_ids);
		Assert.Equal(0, P(run).customize[0].status);
		// The shop's master entry for the job is expected back at 0 as well, not only the player's
		// record.
		Assert.Equal(0, CustomPartsCommon.m_masterDataCustomShop[0].status);
	}

	[Fact]
	public void ACustomizeStartedAndFinishedFitsThePart()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int gold = P(run).gold;
			StartJob(run, 0);
			// The Booster costs 200 gold, which is taken when the job starts, not when it ends.
			Assert.Equal(gold - 200, P(run).gold);
			Assert.Equal(9, P(run).parts.First(p => p.part_mst_id == 3002).num);
			// Nothing is fitted while the job runs.
			Assert.Empty(Unit(run).equip_cp_ids);

			Thread.Sleep(1200);	// the Booster's second (the docks keep real time)
			// With the time already up, this click lands design 0's part, 6001; design 1 gives
			// 6002 in the other tests.
			run.Do("frames 10", "click CustomizeScene.shorteningButton", "frames 100");
			Fitted(run, 6001);

			// the customized unit's info on the enhance screen (its fitted part's slot), its easy fill and enhance
			run.Do("tap m_buttonPrefab(Clone)", "frames 30", "click ShortCutKeys.OnTeamButton", "frames 30", "tap 強化", "frames 60", "tap m_unitListItemPrefab(Clone)", "frames 100",
				"click EnhanceConf.OnTapEasyButton", "frames 100");
			Assert.Contains("m_unitName: Starter A\n", run.Screen);
			Assert.Contains("m_infoLabel: ×10\n", run.Screen);	// the easy fill's cores in the material slots
			// The enhance must raise the customized unit to level 2, on the server and in the
			// game's save.
			run.Do("click EnhanceConf.EnhanceButton", "frames 300");
			Assert.Equal(2, Unit(run).level);
			Assert.Equal(2, StorageData.GetSaveDataMsm(Unit(run).user_ms_id).level);
			run.NoExceptionLogged();
		}
	}

	[Fact]
	public void ShorteningWithCoinsFinishesTheJob()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			StartJob(run, 1);
			// The coin route: shortening, its coin button, then its confirm dialog's OK.
			run.Do("click CustomizeScene.shorteningButton", "frames 30", "click CustomizeShortening.HCButton", "frames 10",
				"click CustomizeShorteningDialog.OKButton", "frames 100");
			Fitted(run, 6002);
			Assert.Contains("カスタマイズが完了しました", run.Screen);	// after the completion animation
			run.Do("tap m_buttonPrefab(Clone)", "frames 30");
			Assert.DoesNotContain("開発中", run.Screen);
			Assert.DoesNotContain("m_timeLabel", run.Screen);
			// The coins spent show up the same on the server's player and in the game's saved
			// player data.
			Assert.Equal(90, P(run).haro_coin);
			Assert.Equal(90, StorageData.playerSaveData.haro_coin);
		}
	}

	[Fact]
	public void ShorteningWithoutCoinsIsRefusedButTheMechanicOrderShortens()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			StartJob(run, 1);
			// Coins are zeroed on the server's player directly, so the coin route below has
			// nothing to spend.
			P(run).haro_coin = 0;
			run.Do("click CustomizeScene.shorteningButton", "frames 30", "click CustomizeShortening.HCButton", "frames 10",
				"click CustomizeShorteningDialog.OKButton", "frames 100");
			// The refused shortening leaves the job running and the part off the unit.
			Assert.Equal(1, P(run).customize[0].status);
			Assert.Empty(Unit(run).equip_cp_ids);

			// The ticket route finishes the job where the coin route could not.
			run.Do("click CustomizeScene.shorteningButton", "frames 30", "click CustomizeShortening.TiketButton", "frames 10",
				"click CustomizeShorteningDialog.OKButton", "frames 100");
			Fitted(run, 6002);
			// The item 29 the ticket route used is gone from the player's items.
			Assert.DoesNotContain(P(run).items, i => i.item_mst_id == 29);
			// Coins stay at 0, so only the item paid for the shortening.
			Assert.Equal(0, P(run).haro_coin);
		}
	}
}
