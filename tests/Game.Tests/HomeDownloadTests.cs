using GssSiteSystem;
using UnityEngine;
using Xunit;

// The data download of a returning player and the home screen (MyPage): login bonus, banners, ticker, menu buttons.
public class HomeDownloadTests
{
	[Fact]
	public void AnOlderSavedDataVersionIsDownloadedAgain()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			StorageData.saveData.m_appData.m_masterDataVersion = "0";
			StorageData.SaveApp();
			run.Restart();
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal("1", StorageData.saveData.m_appData.m_masterDataVersion);
			Assert.Equal(run.Server.Master.ms.Length, StorageData.saveData.m_masterDataMsm.Length);
		}
	}

	[Fact]
	public void ADownloadFailureShowsTheErrorAndRetries()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Start();
			for (int i = 0; i < 300 && SceneManager.currentSceneNo != SceneNo.DataDownload; i++) run.Do("frames 1");
			string url = GameConnectDef.Base_URL;
			GameConnectDef.Base_URL = "http://127.0.0.1:1/";	// the network drops
			run.Do("frames 60");
			Assert.Equal(SceneNo.DataDownload, SceneManager.currentSceneNo);
			Assert.Contains("通信がタイムアウトしました", run.Screen);
			GameConnectDef.Base_URL = url;
			run.Do("tap m_buttonPrefab(Clone)", "frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Contains("m_userName: Char", run.Screen);
		}
	}

	// A returning player signs in, downloads the data and reaches MyPage, with the day's login bonus granted only once.
	[Fact]
	public void TheLoginBonusIsGrantedOnceADayAndTheReturningPlayerReachesMyPage()
	{
		using (GameRun run = GameRun.ToLoginBonus("Char")) {
			Assert.Contains("資金\n500 GET！", run.Screen);
			Assert.Equal(5500, StorageData.m_userData.player_data[0].gold);
			run.Do(GameRun.CloseLoginBonus);
			Assert.Null(Object.FindObjectOfType<LoginBonus>());
			Assert.Equal(MyPage.Progress.MyPage, Object.FindObjectOfType<MyPage>().m_progress);
			int id = StorageData.MyUserId;
			run.Restart();
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Equal(id, StorageData.MyUserId);
			Assert.Contains("m_userName: Char", run.Screen);
			Assert.Equal("Starter A", StorageData.saveData.m_masterDataMsm[0].name);
			Assert.Null(Object.FindObjectOfType<LoginBonus>());
			Assert.Equal(5500, StorageData.m_userData.player_data[0].gold);
		}
	}

	// A touch on the login bonus window stays there; then MyPage's 3D buttons: the repair dialog (a second touch on its button goes
	// to the dialog's mask: no second dialog), the notice page (closed by its ×), the friend list.
	[Fact]
	public void MyPagesButtonsOpenTheirDialogPageAndScreenWithNoWindowInFront()
	{
		using (GameRun run = GameRun.ToLoginBonus("Char")) {
			run.Do("touch m_button3DIcon_アイテム", "frames 30");
			Assert.Null(TeamRepair.Ref);
			run.Do(GameRun.CloseLoginBonus);
			Assert.Single(Object.FindObjectsOfType<ArrowButton>());	// the banners' (the model arrows are the plain layout's)
			run.Do("touch m_button3DIcon_アイテム", "frames 30");
			run.Do("touch m_button3DIcon_アイテム", "frames 30");
			Assert.Single(Object.FindObjectsOfType<TeamRepair>());
			run.Do("click TeamRepair.CloseDialogButtonCB", "frames 60", "touch m_button3DIcon_お知らせ", "frames 30");
			Assert.Contains("/wv/info/", Object.FindObjectOfType<WebViewObject>().url);
			GachaGiftShopTests.TapLink("closeWebView");
			run.Do("frames 30", "touch m_button3DIcon_フレンド", "frames 60");
			Assert.Equal(SceneNo.FriendList, SceneManager.currentSceneNo);
		}
	}

	// A swipe across MyPage's map scrolls it to its left end (its arrow there hidden): the point that reached the item button
	// reaches the team button.
	[Fact]
	public void ASwipeScrollsMyPagesMapToAnotherButton()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("touch 679 320 10 979 320", "frames 30");
			Assert.False(Object.FindObjectOfType<MyPage>().m_3dMapArrow[0].enabled);
			run.Do("touch 679 320", "frames 30");
			Assert.Equal(SceneNo.TeamOrganization, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void MyPageShowsTheTickerAndBannersAndItsMenuLeadsToEachScreenAndBack()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			Assert.Contains("m_infolabel: The game-server stand-in is running.", run.Screen);
			Assert.Equal(2, Object.FindObjectsOfType<BannerListItem>().Length);
			run.Do("tap m_bannerListItemPrefab(Clone) 2", "frames 10");	// the news page, on the server the game was started with
			Assert.Equal(run.Server.Url + "site/news", Application.OpenedURLs[Application.OpenedURLs.Count - 1]);
			run.Do("tap m_bannerListItemPrefab(Clone)", "frames 60");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			run.Do("click ShortCutKeys.OnMyPageButton", "frames 120");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			run.Do("click MyPage.OnGiftButton", "frames 60");
			Assert.Equal(SceneNo.GiftBox, SceneManager.currentSceneNo);
			run.Do("click ShortCutKeys.OnQuestButton", "frames 60");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
		}
	}
}
