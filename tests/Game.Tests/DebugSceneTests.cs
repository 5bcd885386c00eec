using System.Linq;
using GssSiteSystem;
using UnityEngine;
using Xunit;

// The debug start's options and the test screens the code offers (OnGUI buttons and NGUI handlers).
public class DebugSceneTests
{
	[Fact]
	public void DialogTestScreenOpensADialogFromItsOnGuiButtonAndClosesIt()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene DiaLogTestScript", "frames 3");
			Assert.Contains("[gui] ButtonDLYesWindow", run.Screen);
			run.Do("gui ButtonDLYesWindow", "frames 3");
			Assert.Contains("m_buttons1: [button]", run.Screen);
			Assert.DoesNotContain("[gui] ButtonDLYesWindow", run.Screen);	// no second dialog over the first
			run.Do("tap m_buttons0", "frames 3");
			Assert.DoesNotContain("m_buttons1: [button]", run.Screen);
			Assert.Contains("[gui] WindowMiniFrame", run.Screen);
		}
	}

	[Fact]
	public void TheServerListShowsTheServerStartedWithAndPickingItSetsIt()
	{
		using (GameRun run = new GameRun(true)) {
			run.Do("frames 5", "click DebugGameStartScene.OnSelectServerURL", "frames 1");
			Assert.Contains("m_label: " + run.Server.Url, run.Screen);
			GameConnectDef.Base_URL = string.Empty;
			run.Do("tap m_urlListItemPrefab(Clone)", "frames 1");
			Assert.Equal(run.Server.Url, GameConnectDef.Base_URL);
			Assert.DoesNotContain(run.Server.Url, run.Screen);	// the list closes
		}
	}

	[Fact]
	public void WithTheDbOffMemoryTheTablesComeFromTheTablePack()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Restart("tap m_toggleOnMemoryCsvb");
			Assert.False(StorageData.saveData.m_appData.m_enableOnMemoryCsvb);
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Contains("m_userName: Char", run.Screen);
			Assert.Equal("Pilot A", CsvbManager.GetPilotParameter(101).m_name);
		}
	}

	[Fact]
	public void DebugStartHaroDownloadRunsTheMiniGameLoaderAndEndsOnMyPage()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Restart("tap m_toggleHaroDownload");
			Assert.Contains("データダウンロード完了！", run.Screen);
			run.Do("click LoadingHaro.PushNextButton", "frames 30", "click LoadingHaro.HAROJumpEnd", "frames 5");
			Assert.Contains("m_messageLabel: ダウンロードが完了しました", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 300");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void DebugStartEraseSaveStartsAsANewPlayer()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Restart("click DebugGameStartScene.OnCheckEraseSave");
			Assert.Equal(0, StorageData.MyUserId);
			Assert.Equal(SceneNo.StartMenu, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void SoundTestListsTheCuesOfEachKindAndPlaysTheOneTapped()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene SoundTest", "frames 3", "click SoundTest.SelectTypeBGM", "frames 3");
			Assert.Contains("m_label: BGM_MENU", run.Screen);
			run.Do("tap m_customListItemPrefab(Clone)", "frames 3");
			Assert.Equal("BGM_CLEAR", CriSoundManager.CurrentMainBgmName());
			run.Do("click SoundTest.SelectTypeSEAction", "frames 3");
			Assert.Contains("m_label: SE_EXP_L", run.Screen);
			run.Do("tap m_customListItemPrefab(Clone)", "frames 3");
			Assert.Equal(CriAtomSource.Status.Playing, Object.FindObjectOfType<SoundTest>().GetComponents<CriAtomSource>().Single(s => s.cueSheet == "SEAction").status);
			run.Do("click SoundTest.SelectTypeVoice", "frames 3");
			Assert.Contains("m_label: 101:Pilot A ST", run.Screen);
			Assert.DoesNotContain("(empty)", run.Screen);	// a pilot without a voice has no entries
		}
	}

	[Fact]
	public void NetTestButtonsSendTheirProtocolAndLogTheAnswer()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene NetTest03", "frames 3", "click NetTest03.CBLoadUserInfo", "frames 3");
			Assert.Contains("[gui] 0 Success! : 1", run.Screen);
			Assert.Contains("m_loginMessage: Char(UserId=" + StorageData.MyUserId + ")", run.Screen);
		}
	}

	[Fact]
	public void BattleTestScenesRunTheirUnits()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene TestBattleScript", "frames 30");
			Assert.Matches("m_unitNumLabel: Units:[1-9]", run.Screen);
		}
	}

	[Fact]
	public void AttachTestDressesTheModelWithTheNamedAnimatorAndTheBundleTestShowsTheCardTexture()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene SceneAttachTestScript", "frames 3");
			Animator model = Object.FindObjectOfType<PlayerControllerForTest>().GetComponent<Animator>();
			Assert.StartsWith("GroundAnimator", model.runtimeAnimatorController.name);
			run.Do("type AnimatorName TankAnimator", "click SceneAttachTestScript.ChangeAnimatorCB", "frames 3");
			Assert.StartsWith("TankAnimator", Object.FindObjectOfType<PlayerControllerForTest>().GetComponent<Animator>().runtimeAnimatorController.name);	// the model made again
			run.Do("scene AssetBundleTestScript", "frames 3");
			Texture texture = Object.FindObjectOfType<AssetBundleTestScript>().m_loadWrapperTexture.GetComponent<UITexture>().material.mainTexture;
			Assert.IsType<Texture2D>(texture);
			Assert.Equal("card_S_000001", texture.name, ignoreCase: true);
			// the other bundle test, once the title has read the bundles' file list (a new player's download drops it): its menu's
			// two pictures, the next pair on its change button
			run.Restart();
			run.Do("scene AssetBundleTest", "frames 10");
			Assert.Equal("S_MSM000004", GameObject.Find("Thumbnail").GetComponent<UITexture>().mainTexture.name);
			run.Do("tap Change", "frames 10");
			Assert.Equal("L_MSM000012", GameObject.Find("Picture").GetComponent<UITexture>().mainTexture.name);
		}
	}

	// The debug build's rows of the team and shop menus: an enhance play on the first unit, the login bonus window, a 3D gacha play.
	[Fact]
	public void TheTeamAndShopMenusDebugRowsPlayTheirScreens()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("click ShortCutKeys.OnTeamButton", "frames 30", "tap 強化演出テストMS大成功", "frames 300");
			Assert.Equal(SceneNo.EnhanceDirecting, SceneManager.currentSceneNo);	// its results
			Assert.Contains("m_unitName: Starter A", run.Screen);
			run.Do("click EnhanceResults.OnOkButton", "frames 100", "click ShortCutKeys.OnTeamButton", "frames 30", "tap ログインボーナステスト", "frames 120");
			Assert.NotNull(Object.FindObjectOfType<LoginBonus>());
			run.Do(GameRun.CloseLoginBonus);
			run.Do("click ShortCutKeys.OnShopButton", "frames 30", "tap ガシャ3D演出", "frames 90");
			Assert.Equal(SceneNo.GashaDirecting, SceneManager.currentSceneNo);
			Assert.Equal(10001, StorageData.m_gashaResult.m_items.Single().m_id);
		}
	}

	// The world-map test screen (a scene of its own), its map's colliders as its prefab would hold them: a tap on the mini map
	// opens the map, a flick on the map scrolls it by the whole drag, reported on the release.
	[Fact]
	public void WorldMapTestScrollsTheMapByTheWholeFlick()
	{
		using (GameRun run = new GameRun(true)) {
			run.Do("frames 5", "scene WorldMapTest", "frames 3");
			WorldMapTest map = Object.FindObjectOfType<WorldMapTest>();
			Camera camera = new GameObject("MapCamera").AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5f;	// 64 pixels a unit on the 1136x640 screen, its centre at the origin
			camera.transform.position = new Vector3(0f, 0f, -10f);
			MapCollider(camera, map, TapCollider.Mode.Tap, "OnTap", -6f);
			MapCollider(camera, map, TapCollider.Mode.Flick, "OnPress", 4f);
			run.Do("touch 184 320", "frames 40");	// the mini map tapped: the map opens
			run.Do("touch 888 320 10 632 320", "frames 2");	// a flick of 256 pixels to the left over ten frames
			Assert.Equal(-4f, map.transform.GetChild(0).localPosition.x, 3);
		}
	}

	static void MapCollider(Camera camera, WorldMapTest map, TapCollider.Mode mode, string cbName, float x)
	{
		GameObject go = new GameObject(cbName);
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0f, 0f);
		go.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
		TapCollider tap = go.AddComponent<TapCollider>();
		tap.m_camera = camera;
		tap.m_mode = mode;
		tap.m_cbScript = map;
		tap.m_cbName = cbName;
		go.SetActive(true);
	}

	[Fact]
	public void OnlineTestMenuCreatesTheTypedRoomInTheLobby()
	{
		using (GameRun run = GameRun.ToMyPage("Char")) {
			run.Do("scene OnlineTestMenu", "frames 10");
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			run.Do("type m_roomName Room1", "type m_roomPlayerNum 4", "click OnlineTestMenu.CreateRoom", "frames 10");
			Assert.Equal("Room1", PhotonNetwork.room.name);
			Assert.Equal(4, PhotonNetwork.room.maxPlayers);
		}
	}
}
