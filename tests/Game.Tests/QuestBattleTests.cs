using System.Linq;
using Xunit;

// From MyPage: the quest list, the sortie, the single-player battle and its result.
public class QuestBattleTests
{
	static readonly string[] ToQuests = { "touch m_button3DIcon_クエスト", "frames 120", "click QuestSelection.AreaQuestSelect", "frames 60" };	// the home screen's 3D button, the area quests' tab
	// The area's list item, then (the area list hidden) the mission's item of the same prefab.
	static readonly string[] ToMissions = { "tap m_areaListItem(Clone)", "frames 60" };
	static readonly string[] ToSortie = { "tap m_areaListItem(Clone)", "frames 90", "click SortieConfirmation.OnSortie", "frames 30" };
	static readonly string[] Sortie = { "click SortieConfirmation.ConfirmOkButtonCB", "frames 120" };
	// The battle's opening (as the prefabs' tweens and animation events would end it), until the player can move.
	static readonly string[] Opening = { "frames 120", "click ConditionsPresented.ConditionsMoveEnd", "frames 90",
		"click StartProcess/PilotAndWords.LeaderWordsMoveEnd", "click ConditionsPresented.NextProgress", "frames 10",
		"click StartProcess/PilotAndWords.LeaderWordsHideEnd", "frames 10", "click MissionStartPanel.OpenWindowFinish", "frames 30",
		"click MissionStartPanel.WindowFadeOut", "frames 120" };
	// The fight: tap shots (a short tap on the field fires at the enemy the leader locks on), then the auto switch (its button):
	// the team fights through the start room's enemies on to the last room, the mission clears by its condition, then the
	// clear's count-down and fades until the result screen has the server's answer.
	public static readonly string[] Fight = { "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10",
		"touch 850 320 2", "frames 10", "click ControlSwitch.ButtonPress", "frames 3600" };

	static GameServer.Player Player(GameRun run) { return run.Server.Player(StorageData.MyUserId); }
	static int Blueprints(GameServer.Player p) { return p.blueprints.Where(b => b.blueprint_mst_id == 5001).Sum(b => b.num); }

	[Fact]
	public void QuestListShowsTheAreaAndItsOpenMissions()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests);
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			Assert.Contains("m_label: First area", run.Screen);
			run.Do(ToMissions);
			Assert.Contains("m_label: First Sortie", run.Screen);
			Assert.DoesNotContain("Second Sortie", run.Screen);	// still closed on the server
		}
	}

	// A returning player whose stored states hold none for a mission not yet opened (Second Sortie, before the open ones in the
	// master list): the list shows each open mission by its own state, and the unopened one not at all.
	[Fact]
	public void AMissionWithNoStoredStateStaysClosedAndTheOthersKeepTheirOwnStates()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			Player(run).missions.RemoveAll(m => m.mission_id == 10010002);
			run.Restart();
			run.Do(ToQuests); run.Do(ToMissions);
			Assert.Contains("m_label: First Sortie", run.Screen);
			Assert.Contains("m_label: Multi Sortie", run.Screen);
			Assert.Contains("m_label: Fixed Sortie", run.Screen);
			Assert.DoesNotContain("Second Sortie", run.Screen);
		}
	}

	[Fact]
	public void AMissionsDetailsShowItsNameRowsAndValuesAndBackReturnsToTheList()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests); run.Do(ToMissions);
			run.Do("click MissionSelectItemEx.MissionDetailsButton", "frames 60");
			MissionDetails details = UnityEngine.Object.FindObjectsOfType<MissionDetails>().Single();
			Assert.Equal("First Sortie", details.m_missionTitleLabel.text);
			Assert.Equal(new[] { "クリア報酬", "追加報酬", "初回クリア報酬" }, details.GetComponentsInChildren<RewardListItem>().Select(r => r.m_title.text));
			Assert.Equal("300\n60\n500\n500", details.m_rewardValueLabel.text);	// gold, exp, the unit's and the pilot's exp
			Assert.DoesNotContain("m_label: Multi Sortie", run.Screen);	// the list hidden
			run.Do("click QuestSelection.MissionBack", "frames 60");
			Assert.Empty(UnityEngine.Object.FindObjectsOfType<MissionDetails>());
			Assert.Contains("m_label: Multi Sortie", run.Screen);
		}
	}

	// The device's back key on the sortie question cancels it and the sortie screen stays; pressed again, it leaves for the quest list.
	[Fact]
	public void TheBackKeyCancelsTheSortieQuestion()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie); run.Do("key Escape", "frames 60");
			Assert.Equal(SceneNo.SortieConfirmation, SceneManager.currentSceneNo);
			Assert.Equal(new UnityEngine.Vector3(0f, 0f, 1f), UnityEngine.Object.FindObjectOfType<SortieConfirmation>().m_confirmTweenScale.to);	// shrunk away
			run.Do("key Escape", "frames 90");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
		}
	}

	[Fact]
	public void SortieStartsTheMissionOnTheServer()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			int energy = Player(run).quest_en;
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
			Assert.Equal(SceneNo.SortieConfirmation, SceneManager.currentSceneNo);
			Assert.Contains(": Starter A", run.Screen);	// the team's units on the sortie screen
			Assert.Contains("m_missionStatusSprite: ui_cmn_new_icon", run.Screen);	// never cleared
			run.Do(Sortie);
			Assert.Equal(energy - 3, Player(run).quest_en);
			Assert.Equal(10010001, Player(run).playing_mission);
			Assert.Equal(SceneNo.OfflineAction, SceneManager.currentSceneNo);
			Assert.Equal(10010001, StorageData.m_sortieMissionId);
		}
	}

	[Fact]
	public void SortieIsRefusedWithoutEnoughEnergy()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
			Player(run).quest_en = 2;
			run.Do(Sortie);
			Assert.Equal(2, Player(run).quest_en);
			Assert.Equal(0, Player(run).playing_mission);
			Assert.NotEqual(SceneNo.OfflineAction, SceneManager.currentSceneNo);
		}
	}

	// broken: the team's first units back from an earlier battle with 10 of their HP, recovering for an hour; without: an item
	// the player holds none of (as the server and the game both hold them)
	static GameRun ToBattle(int broken = 0, int without = 0)
	{
		GameRun run = GameRun.ToMyPage("Amuro");
		Player(run).items.RemoveAll(x => x.item_mst_id == without);
		StorageData.m_itemSaveDataList.RemoveAll(x => x.item_mst_id == without);
		System.DateTime jst = System.DateTime.UtcNow.AddHours(9);
		foreach (string id in Player(run).teams[0].user_ms_ids.Take(broken))
			foreach (GssSiteSystem.GameConnectProt.s_ms_save_data ms in new[] { Player(run).ms.Single(m => m.user_ms_id == id), StorageData.GetSaveDataMsm(id) }) {
				ms.hp = 10;
				ms.hp_update_time = jst.ToString("yyyyMMddHHmmss");
				ms.max_hp_estimated_time = jst.AddHours(1).ToString("yyyyMMddHHmmss");
			}
		run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie); run.Do(Sortie); run.Do(Opening);
		return run;
	}

	[Fact]
	public void AFightClearsTheMissionAndTheResultAppliesTheRewardsAndOpensTheNextMission()
	{
		using (GameRun run = ToBattle()) {
			Assert.Equal(10010001, PhotonStageManager.Ref.m_questData.m_no);
			Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);
			// the team's two units (the leader under the player's control) standing on the map's floor, the leader at its start point
			Assert.Equal(new[] { "MSM010001", "MSM010002" }, MissionManager.Ref.PlayersList.Select(ac => ac.name).OrderBy(n => n).ToArray());
			Assert.Equal("MSM010001", PilotPlayer.PlayerController.name);
			Assert.All(MissionManager.Ref.PlayersList, ac => {
				Assert.True(ac.IsGrounded);
				Assert.InRange(ac.transform.position.y, 0f, 1f);	// the floor chips' top is 0
			});
			UnityEngine.Vector3 start = PhotonStageManager.Ref.m_spawnObject[0].position, leader = PilotPlayer.PlayerController.transform.position;
			Assert.InRange(new UnityEngine.Vector2(leader.x - start.x, leader.z - start.z).magnitude, 0f, 3f);
			GameServer.Player p = Player(run);
			int gold = p.gold, parts = p.parts.Single(x => x.part_mst_id == 3001).num, blueprints = Blueprints(p);
			run.Do(Fight);
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal(1, StorageData.m_missionResultInfo.clear);
			Assert.True(StorageData.m_missionResultInfo.break_num >= 2, "destroyed: " + StorageData.m_missionResultInfo.break_num);
			Assert.Equal(0, p.playing_mission);	// mission_end taken
			Assert.Equal(gold + 300, p.gold);
			// the clear reward and the energy cores that the containers picked up brought (the result's lucky rewards)
			string lucky = run.Screen.Split("m_title: 追加報酬").Skip(1).FirstOrDefault()?.Split("m_title:")[0] ?? "";
			Assert.Equal(parts + 2 + System.Text.RegularExpressions.Regex.Matches(lucky, "Energy core 1個").Count, p.parts.Single(x => x.part_mst_id == 3001).num);
			Assert.Equal(blueprints + 1, Blueprints(p));	// the first-clear reward
			Assert.Equal(2, p.missions.Single(m => m.mission_id == 10010001).mission_status);	// cleared
			Assert.Equal(3, p.missions.Single(m => m.mission_id == 10010002).mission_status);	// opened, new
			Assert.Equal(2, StorageData.m_missionSave.mission_status);	// the client's copy, as the result marks it cleared
			Assert.All(p.ms, m => Assert.True(m.hp > 0));	// the units come back with the HP they had
			Assert.Contains("クリア報酬", run.Screen);
			// untouched, the reward rows have slid in one after another (the auto-scroll), at whose end the back key presses OK;
			// then the new mission's notice: its button leads to the quest list, where the next mission is open
			RewardListItem[] rows = UnityEngine.Object.FindObjectsOfType<RewardListItem>();
			Assert.Equal(3, rows.Length);
			Assert.All(rows, r => Assert.Equal(0f, r.transform.localPosition.x));
			run.Do("key Escape", "frames 120");
			Assert.Contains("Second Sortie", run.Screen);
			run.Do("tap m_buttonPrefab(Clone)", "frames 150");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			Assert.Equal(3, StorageData.GetMissionSaveData(10010002).mission_status);
			// the cleared mission's sortie screen: the cleared icon and its progress (the rewards met of its five)
			run.Do("click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap First Sortie", "frames 90");
			Assert.Contains("m_missionStatusSprite: ui_cmn_cleared_icon", run.Screen);
			string[] met = p.missions.Single(m => m.mission_id == 10010001).reward_id;
			Assert.Contains("f1", met);	// (with the clear's c1 and the lucky ones met)
			Assert.Contains("m_missionProccessLabel: " + met.Length * 20 + "%", run.Screen);
			run.Do("click ShortCutKeys.OnMyPageButton", "frames 150");
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Contains("m_gameMoney: " + (gold + 300), run.Screen);
		}
	}

	// The debug screen's free burst switched on: the battle loads, the burst's cut-in built under the battle's Canvas (StrikersBurst
	// finds it through the scene's ScenePrefabOption)
	[Fact]
	public void WithFreeBurstOnTheBattleLoadsWithTheBurstsCutIn()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Restart("tap m_toggleEnableFreeBurst");
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie); run.Do(Sortie); run.Do(Opening);
			Assert.True(StorageData.CheckEnableBurst());
			Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);
			// (hidden until a burst; looked up without Transform.Find, which makes on blank art the path it is asked)
			UnityEngine.Transform cutIn = ScenePrefabOption.Ref.GetComponentsInChildren<UnityEngine.Transform>(true)
				.FirstOrDefault(t => t.name == "SPBurstCutIn(Clone)");
			Assert.NotNull(cutIn);
			Assert.Equal("Canvas", cutIn.parent.name);
			Assert.NotEmpty(cutIn.parent.GetComponents<UnityEngine.Canvas>());
		}
	}

	[Fact]
	public void ADragOnTheMovePadMovesTheLeaderThatWay()
	{
		using (GameRun run = ToBattle()) {
			UnityEngine.Vector3 before = PilotPlayer.PlayerController.transform.position;
			run.Do("touch 300 300 20 700 300");	// a finger on the left half, dragged to the right
			UnityEngine.Vector3 moved = PilotPlayer.PlayerController.transform.position - before;
			Assert.True(UnityEngine.Vector3.Dot(moved, PlayerCamera.GetCamera().transform.right) > 1f, moved.ToString());
		}
	}

	static ActionControllerScript[] Enemies()
	{
		return UnityEngine.Object.FindObjectsOfType<ActionControllerScript>().Where(ac => ac.IsEnemy && !ac.IsGhost).ToArray();
	}

	// The fixed-map quest (QS_10010004): the team starts at node 0, the first generator stands 30 ahead with a field of 12.
	[Fact]
	public void WalkingIntoAGeneratorsFieldSpawnsItsEnemiesWithTheirHP()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			run.Do(ToQuests);
			run.Do("tap m_areaListItem(Clone)", "frames 60", "tap Fixed Sortie", "frames 90", "click SortieConfirmation.OnSortie", "frames 30");
			run.Do(Sortie); run.Do(Opening);
			Assert.Equal(10010004, PhotonStageManager.Ref.m_questData.m_no);
			Assert.All(MissionManager.Ref.PlayersList, ac => Assert.True(ac.IsGrounded));
			run.Do("frames 300");
			Assert.Empty(Enemies());	// out of the field nothing comes
			run.Do("touch 300 600 90 300 200");	// the move pad pulled down (the camera faces back along the route): toward the generator
			Assert.InRange(PilotPlayer.PlayerController.transform.position.z, 18f, 42f);	// in the field
			for (int i = 0; i < 300 && Enemies().Length == 0; i++) run.Do("frames 1");
			Assert.NotEmpty(Enemies());
			Assert.All(Enemies(), ac => Assert.Equal(300, ac.m_maxHitPoint));	// the Enemy Grunt's HP (UnitParameter), as it appears
			Assert.All(Enemies(), ac => Assert.InRange(ac.CurrentHitPoint, 1, 300));	// (the partner may have hit it already)
		}
	}

	// The team back broken (10 HP each) from an earlier battle, a continue kit held: the leader stays in the start room, the
	// enemies shoot the team down and the kit continues; then the mission's time (300 seconds) runs out: a kit bought for the
	// coins it costs continues; the time runs out again: the coins short, only giving up is offered.
	[Fact]
	public void AFailedMissionAsksToContinueWithAKitThenForCoinsThenOnlyToGiveUp()
	{
		using (GameRun run = ToBattle(2)) {
			GameServer.Player p = Player(run);
			int gold = p.gold, coins = p.haro_coin, parts = p.parts.Single(x => x.part_mst_id == 3001).num;
			System.Func<int> kits = () => p.items.Where(x => x.common_type == 34).Sum(x => x.num);
			// the failure; a touch on the failed panel (or, once the panel has been passed, the end of the failure jingle) asks whether to continue
			System.Action<StorageData.MissionResult> failed = result => {
				for (int i = 0; i < 9600 && MissionManager.Ref.missionState == MissionManager.MissionState.Action; i++) run.Do("frames 1");
				Assert.Equal(result, StorageData.m_missionResult);
				run.Do("frames 300", "touch 568 320", "frames 240");
			};
			System.Action back = () => {
				Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);
				Assert.All(MissionManager.Ref.PlayersList, ac => Assert.True(ac.CurrentHitPoint > 0));
			};
			Assert.Equal(1, kits());
			failed(StorageData.MissionResult.Failure);
			Assert.All(MissionManager.Ref.PlayersList, ac => Assert.True(ac.CurrentHitPoint <= 0));	// MissionManager's own check: every unit down
			// the kit held: use it (and confirm); the team is back
			run.Do("tap m_buttons0", "frames 10", "tap m_buttons0", "frames 120");
			Assert.Equal(0, kits());
			back();
			// no kit now: one bought for the coins it costs, then used; the team is back and the timer starts again
			failed(StorageData.MissionResult.TimeOver);
			run.Do("tap m_buttons0", "frames 60", "tap m_buttons0", "frames 10", "tap m_buttons0", "frames 120");
			Assert.Equal(coins - 100, p.haro_coin);
			Assert.Equal(0, kits());
			back();
			Assert.True(QuestGuide.Ref.CurrentTime > 290f, QuestGuide.Ref.CurrentTime.ToString());
			// the coins short: only giving up is offered; the result without rewards
			failed(StorageData.MissionResult.TimeOver);
			run.Do("tap m_buttons0", "frames 300");
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal(0, StorageData.m_missionResultInfo.clear);
			Assert.Equal(0, p.playing_mission);	// mission_end taken
			Assert.Equal(gold, p.gold);
			Assert.Equal(parts, p.parts.Single(x => x.part_mst_id == 3001).num);
			Assert.Equal(1, p.missions.Single(m => m.mission_id == 10010001).mission_status);	// not cleared (no longer new once sortied)
			Assert.Equal(0, p.missions.Single(m => m.mission_id == 10010002).mission_status);	// the next stays closed
		}
	}

	// A unit of the team falls to the start room's enemies; the quick repair capsule's button (its count the repair kits the player
	// holds, item 1) repairs it at a tap.
	[Fact]
	public void AFallenUnitIsRepairedWithAKitFromTheQuickRepairCapsule()
	{
		using (GameRun run = ToBattle(broken: 1)) {
			GameServer.Player p = Player(run);
			System.Func<int> kits = () => p.items.Where(x => x.item_mst_id == 1).Sum(x => x.num);
			Assert.Equal(3, kits());
			ShotDown(run);
			ActionControllerScript leader = MissionManager.Ref.PlayersList.Single(a => a.IsGhost);
			Assert.Contains("m_capsuleNumLabel: 3", run.Screen);
			run.Do("tap m_capsuleButtonPrefab(Clone)", "frames 10");
			Assert.False(leader.IsGhost);
			Assert.Equal(leader.m_maxHitPoint, leader.CurrentHitPoint);
		}
	}

	// The leader (sortied broken) shoots at the start room's enemies until they bring a unit down.
	static void ShotDown(GameRun run)
	{
		for (int i = 0; i < 3600 && !MissionManager.Ref.PlayersList.Any(a => a.IsGhost); i++) run.Do(i % 10 == 0 ? "touch 850 320 2" : "frames 1");
		run.Do("frames 30");
	}

	// No repair kit held: the fallen leader gets no capsule button (the capsule's count, 0, is its limit).
	[Fact]
	public void WithoutAKitAFallenUnitGetsNoCapsule()
	{
		using (GameRun run = ToBattle(1, 1)) {
			ShotDown(run);
			Assert.Contains(MissionManager.Ref.PlayersList, a => a.IsGhost);
			Assert.DoesNotContain("m_capsuleButtonPrefab(Clone)", run.Screen);
		}
	}

	// The fixed-map quest's fight, just begun (QS_10010004's preset items: an SP full charge 3 seconds in, a support item 6 seconds
	// in, each 8 units from the leader as it appears (DropItemAroundDis), for a second (DropItemLifeTime); then hidden for the three
	// its delete effect plays).
	static GameRun ToFixedBattle()
	{
		GameRun run = GameRun.ToMyPage("Amuro");
		run.Do(ToQuests);
		run.Do("tap m_areaListItem(Clone)", "frames 60", "tap Fixed Sortie", "frames 90", "click SortieConfirmation.OnSortie", "frames 30");
		run.Do(Sortie); run.Do(Opening.Take(Opening.Length - 1).ToArray());
		return run;
	}

	// The battle's banner shows its messages in turn: the first battlefield's, slid out and hidden, then the second's.
	[Fact]
	public void TheBannerShowsEachBattlefieldInTurn()
	{
		using (GameRun run = ToFixedBattle()) {
			run.Do("touch 300 600 90 300 200");	// toward the first generator
			run.Do(Fight.Take(Fight.Length - 1).ToArray());
			System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
			for (int i = 0; i < 4800 && SceneManager.currentSceneNo != SceneNo.MissionResult; i++) {
				run.Do("frames 1");
				string text = GenericMessage.Ref.m_label.enabled ? GenericMessage.Ref.m_label.text : "";
				if (shown.LastOrDefault() != text) shown.Add(text);
			}
			Assert.Equal(new[] { "BATTLE 1 / 2", "", "BATTLE 2 / 2", "" }, shown.Take(4));
		}
	}

	// The leader walked at the item lying there with the move pad (a slow drag: a walk, not a flick's step) until it passes over it
	// and picks it up (DropItem's test: the item and the leader's body close on screen).
	static void StepOntoTheItem(GameRun run)
	{
		int picked = StorageData.m_specialMissionData.getItemCount;
		for (int i = 0; i < 200 && StorageData.m_specialMissionData.getItemCount == picked; i++) {
			// (dropped items float; one past its life has its collider off)
			DropItem item = UnityEngine.Object.FindObjectsOfType<DropItem>().FirstOrDefault(d => d.transform.position.y > 0.5f && d.GetComponent<UnityEngine.Collider>().enabled);
			if (item == null) { run.Do("frames 5"); continue; }
			WalkAt(run, item);
		}
		Assert.Equal(picked + 1, StorageData.m_specialMissionData.getItemCount);
	}

	// (aimed at the spot where the leader's body covers the item on screen: on the camera's ray through the item, at the body's height)
	static void WalkAt(GameRun run, DropItem item)
	{
		UnityEngine.Vector3 eye = UnityEngine.Camera.main.transform.position, ray = item.transform.position - eye;
		float body = PilotPlayer.PlayerController.transform.position.y + PilotPlayer.PlayerController.m_actionController.CharacterColliderHeight / 2f;
		UnityEngine.Vector3 to = eye + ray * ((body - eye.y) / ray.y) - PilotPlayer.PlayerController.transform.position;
		UnityEngine.Transform cam = PlayerCamera.GetCamera().transform;
		UnityEngine.Vector2 pad = new UnityEngine.Vector2(UnityEngine.Vector3.Dot(to, cam.right), UnityEngine.Vector3.Dot(to, UnityEngine.Vector3.Cross(cam.right, UnityEngine.Vector3.up))).normalized * 60f;
		run.Do(string.Format("touch 300 300 20 {0} {1}", 300 + (int)pad.x, 300 + (int)pad.y));
	}

	// The SP charge past its second: hidden while its delete effect plays, the leader walked over it picks nothing up.
	[Fact]
	public void AnItemPastItsLifeIsNotPickedUp()
	{
		using (GameRun run = ToFixedBattle()) {
			run.Do("frames 150");
			DropItem item = UnityEngine.Object.FindObjectsOfType<DropItem>().Single(d => d.transform.position.y > 0.5f);
			Assert.False(item.GetComponent<UnityEngine.Collider>().enabled);
			int picked = StorageData.m_specialMissionData.getItemCount;
			for (int i = 0; i < 3 && item != null; i++) WalkAt(run, item);
			Assert.Equal(picked, StorageData.m_specialMissionData.getItemCount);
		}
	}

	// The support item picked up: the support attack's explosions (DropItemParameter 11: five) go off around the leader.
	[Fact]
	public void ASupportItemPickedUpSetsOffTheSupportAttack()
	{
		using (GameRun run = ToFixedBattle()) {
			run.Do("frames 130");	// the SP charge gone, the support item there
			StepOntoTheItem(run);
			int most = 0;
			for (int i = 0; i < 30; i++) {
				run.Do("frames 1");
				most = System.Math.Max(most, UnityEngine.Object.FindObjectsOfType<PhotonBullet>().Count(b => b.GetEnabled() && b.name.StartsWith("BulletExplosion")));
			}
			Assert.Equal(5, most);
		}
	}

	// The SP full charge picked up fills the leader's SP gauge and its status plate shows the SP icon (its icon list as long as
	// the status changes), while the fight goes on.
	[Fact]
	public void AnSPChargePickedUpFillsTheGaugeAndShowsItsIcon()
	{
		using (GameRun run = ToFixedBattle()) {
			StepOntoTheItem(run);
			run.Do("frames 5");
			ActionControllerScript leader = PilotPlayer.PlayerController.m_actionController;
			Assert.Equal(leader.SPSkillGaugeMax, leader.GetSPSkillGauge());
			Assert.True(PilotPlayer.PlayerController.m_simpleInfomation.m_iconObjs[(int)SimpleInformation.StatusInfo.ChangeState.SpMax].gameObject.activeSelf);
			run.Do("frames 60");
		}
	}

	// The sortie item chosen on the sortie screen (its item list, the SP charge: item 5, SortieItemIdType.SpMax): mission_start
	// spends it and the leader starts the battle with its SP gauge full; the SP button spends the gauge on the special attack, whose shots hit the enemy.
	[Fact]
	public void TheSortieItemChosenOnTheSortieScreenIsSpentAndFillsTheSPGaugeForTheSpecialAttack()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			GameServer.Player p = Player(run);
			System.Func<int> charges = () => p.items.Where(x => x.item_mst_id == 5).Sum(x => x.num);
			Assert.Equal(2, charges());
			run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
			run.Do("click SortieConfirmation.SelectItemButtonCB", "frames 90");
			Assert.Equal(SceneNo.SortieItemList, SceneManager.currentSceneNo);
			run.Do("tap SP charge", "frames 90");
			Assert.Equal(SceneNo.SortieConfirmation, SceneManager.currentSceneNo);
			run.Do("click SortieConfirmation.SelectItemButtonCB", "frames 90");	// the list again: the chosen item's button removes it
			Assert.Contains("m_buttonLabel: はずす", run.Screen);
			run.Do("click SortieItemList.OnBackButton", "frames 90");
			run.Do(Sortie); run.Do(Opening);
			Assert.Equal(1, charges());
			ActionControllerScript leader = PilotPlayer.PlayerController.m_actionController;
			Assert.Equal(leader.SPSkillGaugeMax, leader.GetSPSkillGauge());
			// the first enemy of the start room comes down near; the SP button runs the special attack: its cut-in (until the skill
			// name's tween ends, as the prefab's tween would), then the skill's shots (SPSkillParameter 1) while the others stand paused
			run.Do("frames 60");
			ActionControllerScript enemy = MissionManager.Ref.EnemysList.Single(e => e.CurrentHitPoint > 0);
			int hp = enemy.CurrentHitPoint;
			run.Do("touch SPButton", "frames 60", "click SPEffect.SpNameMoveEnd", "frames 60");
			Assert.Equal(ActionControllerScript.MOVE_STATE.SP_ACTION, leader.CurrentMoveState);
			Assert.True(leader.GetSPSkillGauge() < leader.SPSkillGaugeMax);
			Assert.InRange(enemy.CurrentHitPoint, 1, hp - 1);
			run.Do("frames 120");
			Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);	// the skill over, the fight goes on
		}
	}

	// The battle entered with the SP charge chosen on the sortie screen: the leader's SP gauge full for the special attack.
	static GameRun ToBattleWithSPCharge()
	{
		GameRun run = GameRun.ToMyPage("Amuro");
		run.Do(ToQuests); run.Do(ToMissions); run.Do(ToSortie);
		run.Do("click SortieConfirmation.SelectItemButtonCB", "frames 90", "tap SP charge", "frames 90");
		run.Do(Sortie); run.Do(Opening);
		return run;
	}

	// A special attack whose skill turns to idle in no time (SPSkillParameter's m_transitionTimeToIdle 0) still ends after its
	// shots: the leader leaves the skill and the fight goes on.
	[Fact]
	public void ASpecialAttackWithNoTimeToIdleEndsAndTheFightGoesOn()
	{
		using (GameRun run = ToBattleWithSPCharge()) {
			CsvbManager.GetSpSkillParameter(1).m_transitionTimeToIdle = 0f;
			run.Do("frames 60", "touch SPButton", "frames 60", "click SPEffect.SpNameMoveEnd", "frames 180");
			Assert.False(PilotPlayer.PlayerController.m_actionController.isSPSkillPlaying);
			Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);
		}
	}

	// The leader's special attack aimed at a random enemy (SPSkillParameter's m_targetID RandomEnemy) takes an enemy, not one of the team.
	[Fact]
	public void ALeadersSpecialAttackAtARandomEnemyTakesAnEnemy()
	{
		using (GameRun run = ToBattleWithSPCharge()) {
			CsvbManager.GetSpSkillParameter(1).m_targetID = (int)SPSkillParameter.TargetID.RandomEnemy;
			ActionControllerScript leader = PilotPlayer.PlayerController.m_actionController;
			run.Do("frames 60", "touch SPButton", "frames 60", "click SPEffect.SpNameMoveEnd", "frames 60");
			Assert.Equal(ActionControllerScript.MOVE_STATE.SP_ACTION, leader.CurrentMoveState);
			Assert.Contains(MissionManager.Ref.EnemysList, e => e.transform == leader.SPSkillTarget);
		}
	}
}
