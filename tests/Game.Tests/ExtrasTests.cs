using System.Linq;
using Xunit;

// The battle's other parts: the chronicle path from the quest list, its map and its cut-ins to the mission's clear.
public class ExtrasTests
{
	static GameServer.Player Player(GameRun run) { return run.Server.Player(StorageData.MyUserId); }
	static UnityEngine.Vector3 Plate() { return UnityEngine.GameObject.Find("PlayerInfo0").transform.localPosition; }	// the leader's plate

	// The cut-in's speaker window (the tweens' ends as the prefab would report them) and a touch to go on.
	static readonly string[] NextWords = { "click ChroniclePilotAndWords(Clone)/PilotAndWords.LeaderWordsMoveEnd", "frames 5", "touch 568 320", "frames 30" };
	static readonly string[] WordsHidden = { "click ChroniclePilotAndWords(Clone)/PilotAndWords.LeaderWordsHideEnd", "frames 60" };

	[Fact]
	public void AChronicleMissionIsChosenOnItsMapAndPlayed()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			// a new player's first battle ("First Sortie", on the area quests' tab), given up from the pause menu
			run.Do("touch m_button3DIcon_クエスト", "frames 120", "click QuestSelection.AreaQuestSelect", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone)", "frames 90",
				"click SortieConfirmation.OnSortie", "frames 30", "click SortieConfirmation.ConfirmOkButtonCB", "frames 120");
			run.Do(GameRun.BattleOpening);
			run.Do("frames 180", "touch 300 300 60 700 300", "touch 300 600 60 300 200", "frames 300");	// the leader walked: an enemy falls, its drop left when the battle is given up
			// its pause menu's rows (shown only in the pause, hidden in the layout edit): the screen orientation switched, the leader's
			// plate dragged in the layout edit (100 x 50 pixels of the 640-high screen in the 720-high UI), its place kept
			Assert.DoesNotContain("m_label: あきらめる", run.Screen);
			bool rotation = StorageData.saveData.m_appData.m_optionEnableScreenOrientation;
			run.Do("click PauseSwitch.ButtonPress", "frames 10");
			Assert.Contains("m_label: BurstUnlimitedUse", run.Screen);	// the debug build's rows
			run.Do("tap 画面回転", "tap ボタンレイアウト変更", "frames 3");
			Assert.NotEqual(rotation, StorageData.saveData.m_appData.m_optionEnableScreenOrientation);
			Assert.Equal(!rotation, ScenePrefabOption.Ref.m_screenRotation);	// the battle's scene option follows it
			Assert.True(PauseMenu.Ref.IsLayoutMode);
			Assert.DoesNotContain("m_label: あきらめる", run.Screen);
			run.Do("touch PlayerInfo0 10 100 -50", "click PauseMenu.LayoutFinish", "frames 3");
			UnityEngine.Vector3 moved = Plate();
			Assert.InRange((moved - new UnityEngine.Vector3(232.5f, 23.75f, 0f)).magnitude, 0f, 0.01f);
			Assert.Contains("PlayerInfo0:" + moved.x + "," + moved.y + ";", StorageData.saveData.m_appData.m_uiLayout);
			run.Do("tap あきらめる", "frames 10", "tap OK", "frames 300");
			Assert.Equal(SceneNo.QuestSelection, SceneManager.currentSceneNo);
			// the chronicle tab lists the story open from the start (new); its banner opens the chronicle's map, its mission point is chosen and sortied
			run.Do("click QuestSelection.GundamChronicleSelect", "frames 60");
			Assert.Contains(": The first war", run.Screen);
			run.Do("tap m_areaListItem(Clone)", "frames 150");
			Assert.Equal(SceneNo.MissionSelection, SceneManager.currentSceneNo);
			Assert.Contains("m_chronicleTitleLabel: The first war", run.Screen);
			Assert.Contains("m_missionNameLabel: Chronicle Sortie", run.Screen);
			run.Do("tap Point01", "frames 60", "click Minimap.SortieButtonCB", "frames 120", "click SortieConfirmation.OnSortie", "frames 30",
				"click SortieConfirmation.ConfirmOkButtonCB", "frames 240");
			Assert.Equal(20000201, Player(run).playing_mission);
			Assert.Equal(20000201, PhotonStageManager.Ref.m_questData.m_no);
			// the opening cut-in (ChronicleEffectParameter, Beginning): two lines, then the battle's own opening
			Assert.Equal(MissionManager.MissionState.ChronicleStart, MissionManager.Ref.missionState);
			Assert.Contains("m_pilotWords: The first war begins here.", run.Screen);
			run.Do(NextWords);
			Assert.Contains("m_pilotWords: Enemy units ahead. Move out!", run.Screen);
			run.Do(NextWords); run.Do(WordsHidden);
			run.Do(GameRun.BattleOpening);
			Assert.Equal(MissionManager.MissionState.Action, MissionManager.Ref.missionState);
			// the leader's plate where the last battle's layout edit put it, until the layout's reset puts it back
			Assert.Equal(moved, Plate());
			run.Do("click PauseSwitch.ButtonPress", "frames 3", "tap ボタンレイアウトリセット", "click PauseSwitch.ButtonPress");
			Assert.Equal(new UnityEngine.Vector3(120f, 80f, 0f), Plate());
			Assert.Equal("", StorageData.saveData.m_appData.m_uiLayout);
			// five seconds into the fight (TimeElapsed): the battle pauses for its line, and goes on after it
			run.Do("frames 200");
			Assert.Contains("m_pilotWords: Reinforcements are coming. Hold the line!", run.Screen);
			Assert.True(SpecialPause.Ref.IsPause);
			run.Do(NextWords); run.Do(WordsHidden);
			Assert.False(SpecialPause.Ref.IsPause);
			// the fight (tap shots, then the auto switch) to the clear: the clear's cut-in (Clear) holds the battle until its line is read
			run.Do("touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10", "touch 850 320 2", "frames 10",
				"touch m_manualButton", "frames 4800");
			Assert.Equal(MissionManager.MissionState.Success, MissionManager.Ref.missionState);
			Assert.Contains("m_pilotWords: The area is ours. Well done!", run.Screen);
			run.Do(NextWords); run.Do(WordsHidden);
			// the clear's sequence: its cut-in before the clear's count-down (ClearJustBefore), and the one after it (Ending), then the result
			run.Do("frames 120");
			Assert.Contains("m_pilotWords: That was the last of them.", run.Screen);
			run.Do(NextWords); run.Do(WordsHidden); run.Do("frames 900");
			Assert.Contains("m_pilotWords: All units, return to base.", run.Screen);
			run.Do(NextWords); run.Do(WordsHidden); run.Do("frames 900");
			Assert.Equal(SceneNo.MissionResult, SceneManager.currentSceneNo);
			Assert.Equal(1, StorageData.m_missionResultInfo.clear);
			Assert.Equal(2, Player(run).missions.Single(m => m.mission_id == 20000201).mission_status);
		}
	}
}
