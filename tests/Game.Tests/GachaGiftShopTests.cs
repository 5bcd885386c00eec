using System.Linq;
using System.Net.Http;
using GssSiteSystem.GameConnectProt;
using Newtonsoft.Json;
using Xunit;

// The gacha (web page + draw scenes), the gift box and the shop, from MyPage.
public class GachaGiftShopTests
{
	// The player's data as the server stand-in holds it.
	static s_player_save_data Saved(GameRun run)
	{
		using (HttpClient c = new HttpClient()) {
			string json = c.PostAsync(run.Server.Url + "load_save_data?user_id=" + StorageData.MyUserId, new StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
			return JsonConvert.DeserializeObject<load_save_data_R>(json).save_data[0];
		}
	}

	static int Presents(GameRun run)
	{
		using (HttpClient c = new HttpClient()) {
			string json = c.PostAsync(run.Server.Url + "get_present_list?user_id=" + StorageData.MyUserId, new StringContent("{}")).Result.Content.ReadAsStringAsync().Result;
			return JsonConvert.DeserializeObject<get_present_list_R>(json).num;
		}
	}

	[Fact]
	public void TakingAPresentAddsItAndEmptiesThatBoxEntry()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do("click MyPage.OnGiftButton", "frames 90");
			Assert.Contains("m_infolabel: 資金", run.Screen);	// the first row: 1000 gold
			Assert.Contains("m_infolabel: Starter C", run.Screen);
			int gold = Saved(run).player_data[0].gold;
			run.Do("click GiftBoxListItem.OnReceiveButton", "frames 30");
			Assert.Contains("m_messageLabel: 受け取りました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 90");
			Assert.Equal(gold + 1000, Saved(run).player_data[0].gold);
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
			Assert.Contains("m_messageLabel: 3個受け取りました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 90");
			Assert.Equal(0, Presents(run));
			Assert.Contains("m_giftValue: 0", run.Screen);
			run.Do("click GiftBox.OnBackButton", "frames 90");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Contains(StorageData.m_msSaveDataList, m => m.ms_mst_id == 100003);
			Assert.Contains(StorageData.m_pilotSaveDataList, p => p.pilot_mst_id == 103);
		}
	}
}
