/*
 * Plays the gacha, the shop and the gift box from MyPage and checks each result in two places. One
 * is the server, through Saved and Presents, which post straight to its endpoints with the
 * player's id. The other is the game's StorageData copy, so a change the server makes but the game
 * fails to reload, or the reverse, fails the test. Shop opens a footer menu row, and TapLink
 * follows a link in the web view's page, which is how draws and purchases start. Frames are run
 * after each step so scenes and requests finish before the checks.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net.Http;
using GssSiteSystem.GameConnectProt;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

// The gacha (web page + draw scenes), the gift box and the shop, from MyPage.
public class GachaGiftShopTests
{
	// The player's data as the server stand-in holds it.
	static s_player_save_data Saved(GameRun run)
	{
		// A new client for each call; the .Result calls block until the answer arrives, so the
		// check runs on settled data.
		using (HttpClient c = new HttpClient()) {
			// The user id goes in the query string with an empty JSON body; the first save_data
			// record is taken as the player's, and an empty array throws.
			string json = c.PostAsync(run.Server.Url + "load_save_data?user_id=" + StorageData.MyUserId, new StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
			return JsonConvert.DeserializeObject<load_save_data_R>(json).save_data[0];
		}
	}

	static int Presents(GameRun run)
	{
		using (HttpClient c = new HttpClient()) {
			// Only the answer's count is used, which is the number of presents still waiting in
			// the box.
			string json = c.PostAsync(run.Server.Url + "get_present_list?user_id=" + StorageData.MyUserId, new StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
			return JsonConvert.DeserializeObject<get_present_list_R>(json).num;
		}
	}

	// MyPage's footer shop menu, then its row with that label.
	internal static void Shop(GameRun run, string row)
	{
		// Opens the footer shop menu and waits for its rows to appear.
		run.Do("click ShortCutKeys.OnShopButton", "frames 30");
		// First throws if no row carries that label, so a renamed menu row fails here and not
		// later.
		UnityEngine.Object.FindObjectsOfType<TopMenuListItem>().First(i => i.m_label.text == row).SendMessage("OnClick");	// a tap on that row
	}

	// A tap on the link in the page the web view shows whose address ends so (the draw's gasha_id=N, the item's item_id=N).
	internal static void TapLink(string end)
	{
		// The first web view found is used, since the shop shows one page at a time.
		WebViewObject web = UnityEngine.Object.FindObjectOfType<WebViewObject>();
		// Each href is HTML-decoded before the match, so an href written as
		// "index.php?user_id=5&amp;gasha_id=1" becomes "...&gasha_id=1" and matches the end
		// "gasha_id=1"; First throws if no link matches.
		string href = Regex.Matches(web.page, "href=\"([^\"]*)\"").Select(m => System.Net.WebUtility.HtmlDecode(m.Groups[1].Value)).First(h => h.EndsWith(end));
		// Loading the link's address stands in for the tap, and the page's handler then starts the
		// draw or purchase.
		web.LoadURL(href);
	}

	/// <summary>
	/// Units and pilots are counted together, so a draw of either kind raises this by one.
	/// </summary>
	static int Units(s_player_save_data d) { return d.ms_num + d.pilot_num; }

	/// <summary>
	/// Thumbnail names are looked up by kind; anything that is neither a unit nor a pilot takes the
	/// devps name.
	/// </summary>
	static string Thumbnail(StorageData.GashaResultItem i)
	{
		return i.m_type == StorageData.ItemType.Msm ? StorageData.GetMsmThumbnailName(i.m_id)
			: i.m_type == StorageData.ItemType.Pilot ? StorageData.GetPilotThumbnailName(i.m_id) : StorageData.GetDevpsThumbnailName(i.m_id);
	}

	[Fact]
	public void ADrawChargesCoinsAndAddsTheDrawnUnit()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// The server's record before the draw, kept so the coin and unit changes can be
			// measured.
			s_player_save_data before = Saved(run);
			Shop(run, "ガシャ");
			run.Do("frames 5");
			TapLink("gasha_id=1");	// the 50-coin single draw
			run.Do("frames 60");
			// A successful draw leaves MyPage for the draw animation.
			Assert.Equal(SceneNo.GashaDirecting, SceneManager.currentSceneNo);
			// Single checks that a single draw gives exactly one thing.
			StorageData.GashaResultItem drawn = StorageData.m_gashaResult.m_items.Single();
			s_player_save_data after = Saved(run);
			Assert.Equal(before.player_data[0].haro_coin - 50, after.player_data[0].haro_coin);
			// Exactly one unit or pilot was added, which is why the name below comes from one of
			// those two tables.
			Assert.Equal(Units(before) + 1, Units(after));
			string name = drawn.m_type == StorageData.ItemType.Msm ? StorageData.m_msBaseParamDict[drawn.m_id].name : StorageData.m_pilotBaseParamDict[drawn.m_id].name;
			run.Do("tap m_knobButton", "frames 120");	// the capsule, paused for its knob, turned: it plays to its end and the card
			Assert.Contains("m_nameLabel: " + name, run.Screen);
			run.Do("click GashaGetPlay.OkButton", "frames 120");
			Assert.Equal(SceneNo.GashaResultInfo, SceneManager.currentSceneNo);
			Assert.Contains(name, run.Screen);
			// For the drawn id, the game's list must hold as many copies as the server's, so the
			// game reloaded its lists after the draw.
			Assert.True(drawn.m_type == StorageData.ItemType.Msm
				? StorageData.m_msSaveDataList.Count(m => m.ms_mst_id == drawn.m_id) == after.ms_save_array.Count(m => m.ms_mst_id == drawn.m_id)
				: StorageData.m_pilotSaveDataList.Count(p => p.pilot_mst_id == drawn.m_id) == after.pilot_save_array.Count(p => p.pilot_mst_id == drawn.m_id));
			run.Do("click GashaResultInfo.OkButtonCB", "frames 60");	// home, with the gacha page open again
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			// The header's coin count must match the server's after the draw.
			Assert.Contains("m_haroCoin: " + after.player_data[0].haro_coin + "\n", run.Screen);
			// The web view reopens on the gacha index for this player.
			Assert.Contains("/wv/gasha/index.php/?user_id=" + StorageData.MyUserId, UnityEngine.Object.FindObjectOfType<WebViewObject>().url);
		}
	}

	[Fact]
	public void ATenDrawShowsTheTenOnTheListScreen()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// The server's player gets 1000 coins so the 450-coin draw goes through; 1000 - 450
			// gives the 550 checked below.
			run.Server.Player(StorageData.MyUserId).haro_coin = 1000;
			Shop(run, "ガシャ");
			run.Do("frames 5");
			TapLink("gasha_id=2");	// 450 coins, ten things
			// The skip button cuts the capsule animation, and the result button leads to the list
			// of ten.
			run.Do("frames 60", "tap m_knobButton", "frames 5", "click GashaDirecting.OnSkipButton", "frames 120", "click GashaGetPlay.ResultButton", "frames 120");
			Assert.Equal(SceneNo.GashaResultTen, SceneManager.currentSceneNo);
			Assert.Contains("m_getNumLabel: 獲得個数　10個", run.Screen);
			GashaResultTen ten = UnityEngine.Object.FindObjectOfType<GashaResultTen>();	// an icon a thing drawn, its thumbnail loaded
			// The icons must hold the drawn things' thumbnails in draw order; an icon with no
			// texture gives null and fails the match.
			Assert.Equal(StorageData.m_gashaResult.m_items.Select(Thumbnail), ten.m_getGashaIconABtextureList.Select(a => a.GetComponent<UITexture>().mainTexture?.name));
			s_player_save_data after = Saved(run);
			Assert.Equal(550, after.player_data[0].haro_coin);
			Assert.Equal(550, StorageData.m_userData.player_data[0].haro_coin);	// the header's (the page's dataReload)
			// Unit count, pilot count and total part stock must all match the server's, so the
			// whole draw was reloaded.
			Assert.Equal(after.ms_num, StorageData.m_msSaveDataList.Count);
			Assert.Equal(after.pilot_num, StorageData.m_pilotSaveDataList.Count);
			Assert.Equal(after.part_save_array.Sum(p => p.num), StorageData.m_partSaveDataList.Sum(p => p.num));
		}
	}

	[Fact]
	public void ALongPressOnATenDrawIconShowsThatIconsThing()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// the shop's debug ten-draw play (its test units: Starter A, B, C, A...) to its list, a finger held on the second icon
			Shop(run, "ガシャ3D１０連演出");
			run.Do("frames 90", "tap m_knobButton", "frames 5", "click GashaDirecting.OnSkipButton", "frames 120", "click GashaGetPlay.ResultButton", "frames 120",
				"touch 461 373 40", "frames 120");
			// Starter B is the second of the debug test units, so the info shown belongs to the
			// held icon.
			Assert.Contains("m_unitName: Starter B\n", run.Screen);
			run.Do("click GashaResultInfo.OkButtonCB", "frames 120");	// back to the list
			Assert.Equal(SceneNo.GashaResultTen, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void AStepUpDrawShowsTheNextRewardItAnnounces()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			Shop(run, "ガシャ");
			run.Do("frames 5");
			TapLink("gasha_id=3");	// a single draw that names the next one's unit
			run.Do("frames 60", "tap m_knobButton", "frames 120", "click GashaGetPlay.OkButton", "frames 120");
			// A step-up draw passes through the next-reward scene before the usual result info.
			Assert.Equal(SceneNo.GashaNextDecisionPlay, SceneManager.currentSceneNo);
			// The scene names unit 10003 as the next reward.
			Assert.Contains("m_unitNameLabel: " + StorageData.m_msBaseParamDict[10003].name, run.Screen);
			run.Do("click GashaNextDecisionPlay.OkButton", "frames 120");
			Assert.Equal(SceneNo.GashaResultInfo, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void ADrawIsRefusedWithoutEnoughCoins()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			s_player_save_data before = Saved(run);
			// The player must start below 450 coins, or a refusal could not happen and the test
			// would prove nothing.
			Assert.True(before.player_data[0].haro_coin < 450);
			Shop(run, "ガシャ");
			run.Do("frames 5");
			TapLink("gasha_id=2");	// the 450-coin ten draw
			run.Do("frames 60");
			// The refusal is written into the page, and the game stays on MyPage.
			Assert.Contains("not enough coins", UnityEngine.Object.FindObjectOfType<WebViewObject>().page);
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			s_player_save_data after = Saved(run);
			Assert.Equal(before.player_data[0].haro_coin, after.player_data[0].haro_coin);
			// Neither coins nor units change on the server.
			Assert.Equal(Units(before), Units(after));
		}
	}

	[Fact]
	public void ACoinPurchaseDoesNotComplete()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int coins = Saved(run).player_data[0].haro_coin;
			Shop(run, "ハロコイン購入");
			run.Do("frames 60", "tap m_buttonPrefab(Clone)", "frames 10");	// no birth date yet: the age check first
			Assert.Equal(SceneNo.AgeVerification, SceneManager.currentSceneNo);
			// The date is entered, then OK is pressed twice: once to enter the date and once to
			// confirm it.
			run.Do("type m_year 1990", "type m_month 4", "type m_day 1", "click AgeVerification.OnOkButton", "frames 30",
				"click AgeVerification.OnOkButton", "frames 60");
			Assert.Equal(SceneNo.BuyHaroCoin, SceneManager.currentSceneNo);
			// The coin shop lists its packs once the age check is done.
			Assert.Contains("m_itemName: 100 coins", run.Screen);
			run.Do("tap m_listItem(Clone)", "frames 10");
			Assert.Contains("ハロコインを購入します", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 60");	// OK: the store answers unpaid
			Assert.Equal(SceneNo.BuyHaroCoin, SceneManager.currentSceneNo);
			// Coins stay the same on the server and in the game, since the store never pays.
			Assert.Equal(coins, Saved(run).player_data[0].haro_coin);
			Assert.Equal(coins, StorageData.m_userData.player_data[0].haro_coin);
		}
	}

	[Fact]
	public void TheAgeCheckShowsTheLimitsAndRefusesAnAmountOverTheLimitForTheAge()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// Adding 9 hours gives Japan's date, so at 20:00 UTC, when Japan is already on the
			// next day, the birth date is fifteen years back from that next day.
			DateTime born = DateTime.UtcNow.AddHours(9).AddYears(-15);	// fifteen in Japan today: 5,000 yen a month
			Shop(run, "ハロコイン購入");
			run.Do("frames 60", "tap m_buttonPrefab(Clone)", "frames 10");
			// The limits table is shown before the date is asked for.
			Assert.Contains("16歳未満     5,000円\n16歳～19歳   10,000円\n20歳以上     上限なし", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 10", "type m_year " + born.Year, "type m_month " + born.Month, "type m_day " + born.Day,
				"click AgeVerification.OnOkButton", "frames 30", "click AgeVerification.OnOkButton", "frames 60", "click BuyHaroCoin.OnOkButton", "frames 60",
				"tap m_listItem(Clone) 2", "frames 10", "tap m_buttonPrefab(Clone)", "frames 60");	// 600 yen: passed on to the store (unpaid)
			// Both results are read from the run's log, which the age check writes to.
			Assert.Contains("年齢購入制限チェックを通過しました", run.Log);
			Assert.DoesNotContain("年齢購入制限に該当する", run.Log);
			run.Do("tap m_listItem(Clone) 3", "frames 10", "tap m_buttonPrefab(Clone)", "frames 60");	// 6,000 yen: over the limit, refused with the error dialog
			// The refusal comes as an error dialog on the screen.
			Assert.Contains("年齢による購入金額の上限を超えるため、購入できません。", run.Screen);
			run.Do("tap OK", "frames 30");
			Assert.Equal(SceneNo.BuyHaroCoin, SceneManager.currentSceneNo);
			// Neither purchase added coins, so the player still holds 100.
			Assert.Equal(100, Saved(run).player_data[0].haro_coin);
		}
	}

	[Fact]
	public void AShopItemBoughtForCoinsIsHeldByTheGame()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			s_player_save_data before = Saved(run);
			Shop(run, "アイテム購入");
			run.Do("frames 5");
			TapLink("item_id=1");	// a repair kit, 50 coins
			run.Do("frames 30");
			s_player_save_data after = Saved(run);
			Assert.Equal(before.player_data[0].haro_coin - 50, after.player_data[0].haro_coin);
			// Single throws unless the player has exactly one record for item 1 both before and
			// after, so the kit must stack onto an existing entry.
			Assert.Equal(before.item_save_array.Single(i => i.item_mst_id == 1).num + 1, after.item_save_array.Single(i => i.item_mst_id == 1).num);
			Assert.Equal(after.player_data[0].haro_coin, StorageData.m_userData.player_data[0].haro_coin);	// the page's dataReload
			// The game's item count must match the server's after the page's reload.
			Assert.Equal(after.item_save_array.Single(i => i.item_mst_id == 1).num, StorageData.m_userData.item_save_array.Single(i => i.item_mst_id == 1).num);
		}
	}

	[Fact]
	public void TheGiftBoxListsAndTakesOnlyTheChosenCategory()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// The gift box opens, then its filter window.
			run.Do("click MyPage.OnGiftButton", "frames 90", "click GiftBox.OnFilterButton", "frames 5");
			UnityEngine.Object.FindObjectsOfType<SortListItem>().First(i => i.m_label.text == "ユニット").m_button.SendMessage("OnClick");	// a tap on that row
			run.Do("frames 30", "click SortWindow.OnOKButton", "frames 90");	// the choice holds until OK
			Assert.Contains("m_sortlabel: ユニット", run.Screen);
			// One present is of the unit kind.
			Assert.Contains("m_giftValue: 1", run.Screen);
			Assert.Contains("m_infolabel: Starter C", run.Screen);
			// Gold presents are hidden by the filter.
			Assert.DoesNotContain("m_infolabel: 資金", run.Screen);
			run.Do("click GiftBox.BulkReceives", "frames 30");
			Assert.Contains("m_messageLabel: 1個受け取りました", run.Screen);
			// Only the listed present was taken; the two of other kinds stay on the server.
			Assert.Equal(2, Presents(run));
		}
	}

	[Fact]
	public void APresentPilotsInfoShowsAFreshLevelOneWithAnEmptyExpBar()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click MyPage.OnGiftButton", "frames 90", "click GiftBox.OnFilterButton", "frames 5");
			UnityEngine.Object.FindObjectsOfType<SortListItem>().First(i => i.m_label.text == "キャラ").m_button.SendMessage("OnClick");
			// Tapping a present's thumbnail opens the info of the pilot it holds.
			run.Do("frames 30", "click SortWindow.OnOKButton", "frames 90", "click GiftBoxListItem.OnThumbnailClick", "frames 30");
			PilotInfo info = UnityEngine.Object.FindObjectOfType<PilotInfo>();
			// A fresh pilot shows zero experience in both the text and the bar.
			Assert.StartsWith("0/", info.m_expValue.text);
			Assert.Equal(0f, info.m_expBar.value);
		}
	}

	[Fact]
	public void TakingAPresentAddsItAndEmptiesThatBoxEntry()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click MyPage.OnGiftButton", "frames 90");
			Assert.Contains("m_sortlabel: ALL", run.Screen);	// the first visit's filter
			Assert.Contains("m_infolabel: 資金", run.Screen);	// the first row: 1000 gold
			Assert.Contains("m_infolabel: Starter C", run.Screen);
			int gold = Saved(run).player_data[0].gold;
			// Takes only the first row's present.
			run.Do("click GiftBoxListItem.OnReceiveButton", "frames 30");
			Assert.Contains("m_messageLabel: 受け取りました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 90");
			// The 1000 gold arrives on the server's player.
			Assert.Equal(gold + 1000, Saved(run).player_data[0].gold);
			// Two presents remain, and the gold row has left the list.
			Assert.Equal(2, Presents(run));
			Assert.DoesNotContain("m_infolabel: 資金", run.Screen);
			Assert.Contains("m_giftValue: 2", run.Screen);
		}
	}

	[Fact]
	public void TakingAllPresentsAtOnceEmptiesTheBoxAndTheGameHoldsThem()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click MyPage.OnGiftButton", "frames 90", "click GiftBox.BulkReceives", "frames 30");
			// All three presents are taken in one go.
			Assert.Contains("m_messageLabel: 3個受け取りました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 90");
			// The server's box is empty and the badge count reads 0.
			Assert.Equal(0, Presents(run));
			Assert.Contains("m_giftValue: 0", run.Screen);
			run.Do("click GiftBox.OnBackButton", "frames 90");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			// Back on MyPage, the game's own lists hold the unit and the pilot taken from the box.
			Assert.Contains(StorageData.m_msSaveDataList, m => m.ms_mst_id == 10003);
			Assert.Contains(StorageData.m_pilotSaveDataList, p => p.pilot_mst_id == 103);
		}
	}
}
