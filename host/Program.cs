// The start: builds the first scene (release or debug) on the engine stand-in, then runs a script.
// dotnet run --project host -- [--debug] [--server URL] [script]
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	// The server stand-in's default port (stubs/GameServer); --server or GAME_SERVER_URL override it.
	public const string DefaultServerUrl = "http://127.0.0.1:8080/";

	// Managers the code reaches through Ref / FindObjectOfType that no scene makes: each a blank placeholder carrying its script.
	static readonly string[] Residents = { "CriSoundManager", "CommonMessageDialogScript", "GenericMessage", "HintMessage", "LoadingManager",
		"GlobalBackGroundManager", "ResidentUIManager", "ShortCutKeys", "Bulletins", "ScreenSwitchingDirecting", "ScreenEffectScript", "BillingManager", "RegularUpdateAccess",
		"UIWebViewScript", "PhotonRoomManager", "UINowLoadingScript", "GlobalGameTimeManager" };	// the game's time scale (MissionSelection restarts it, effects read it outside battle)

	// What prefabs hold that a blank placeholder cannot guess: "path: scripts" (a scene gets a child for each script),
	// "path|child/path#Tag: components" for a named (and tagged) object inside it that the code finds by name or tag
	// ("path|child/path/: scripts": a child of it for each script), "path: inactive" or "path: outside" (in the prefab's
	// root, not inside its owner). "path/m_field" is what that field of the script on path holds.
	static readonly string[] Prefabs = {
		"Scene/OfflineActionScene: PhotonStageManager MissionManager PauseSwitch SpecialPause ChronicleManager ControlSwitch"
			+ " DropItemManager GlobalReferenceManager EffectManager SPAttackInfoManager TargetMarkerManager",
		"Scene/OfflineActionScene|GameCamera#GameCamera: PlayerCamera", "Scene/OfflineActionScene|GameCamera/MainCamera#MainCamera: Camera Quake",
		"Scene/OfflineActionScene|CharacterManager: ", "Scene/OfflineActionScene|CharacterManager/EnemyCharacter: ", "Scene/OfflineActionScene|SimpleInformations: ",
		"Scene/OfflineActionScene|UIRoot/Camera#UICamera: Camera UICamera", "Scene/OfflineActionScene|Canvas#Canvas: Canvas UI.CanvasScaler",
		"Scene/OfflineActionScene|Canvas/CanvasCamera#CanvasCamera: Camera",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/: QuestGuide StartProcess ClearProcess FailedProcess TimeOverProcess PauseMenu"
			+ " QuickRepairCapsule SupportAttack RareEnemyCheckBox DamageInscription SPButton MSChangeScript",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad/FirstMovePad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad/SecondMovePad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad/SecondMovePad/line: UISprite",	// the pad's direction arrow
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/AttackPad/FirstAttackPad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/AttackPad/SecondAttackPad: UISprite",
		"Scene/MyPageScene: FastUserInformation", "Scene/MyPageScene|UIRoot/Camera: Camera UICamera",
		"Scene/FriendUnitRentalScene|UIRoot/Camera: Camera UICamera",	// the rental screen's UI camera (its rows' icons are long-pressed)
		"Scene/TeamOrganizationScene|UIRoot/Camera: Camera UICamera",	// the team screen's UI camera (its team cards' slots are long-pressed)
		"Scene/FriendListScene|UIRoot/Camera: Camera UICamera", "Scene/FriendSearchScene|UIRoot/Camera: Camera UICamera",	// the friend list's and search's (alike)
		// the list screens' UI cameras (the owned and sale lists, the enhance base and material lists, the customize base list: their
		// rows are long-pressed), and the ten-draw gacha result's (its icons are)
		"Scene/HaveListScene|UIRoot/Camera: Camera UICamera", "Scene/SellListScene|UIRoot/Camera: Camera UICamera",
		"Scene/EnhanceBaseListScene|UIRoot/Camera: Camera UICamera", "Scene/EnhanceMaterialListScene|UIRoot/Camera: Camera UICamera",
		"Scene/CustomizeBaseListScene|UIRoot/Camera: Camera UICamera", "Scene/GashaResultTenScene|UIRoot/Camera: Camera UICamera",
		// the hint's speaker window: its picture and window parts carry the open/close tweens PilotAndWords plays
		"Prefabs/HintPilotAndWords: PilotAndWords", "Prefabs/HintPilotAndWords/m_leaderWords|Picture: TweenTransform TweenAlpha",
		"Prefabs/HintPilotAndWords/m_leaderWords|Window: TweenTransform TweenAlpha",
		// the chronicle cut-ins' speaker window, made alike
		"Prefabs/ChroniclePilotAndWords: PilotAndWords", "Prefabs/ChroniclePilotAndWords/m_leaderWords|Picture: TweenTransform TweenAlpha",
		"Prefabs/ChroniclePilotAndWords/m_leaderWords|Window: TweenTransform TweenAlpha",
		// the special attack's cut-in speaker window (SPEffect), made alike
		"Prefabs/SPPilotAndWords: PilotAndWords", "Prefabs/SPPilotAndWords/m_leaderWords|Picture: TweenTransform TweenAlpha",
		"Prefabs/SPPilotAndWords/m_leaderWords|Window: TweenTransform TweenAlpha",
		"Prefabs/Action/GameCameraDirectional|Pivot/Camera: Camera Animator Quake",
		// the random map's chips (the quest's map type names the prefab): the rock around the rooms and passages (Map00), a floor
		// (Map) and its collision (Hit) for each chip number SetChip places, an obstacle (Obj), and the generator model the quest's
		// gen name finds, with its spawn point
		"Room|Map00_Wall: MeshRenderer BoxCollider", "Room|Map01_Floor: MeshRenderer BoxCollider", "Room|Hit01_Floor: ", "Room|Map02_Side: MeshRenderer BoxCollider", "Room|Hit02_Side: ",
		"Room|Map03_Corner: MeshRenderer BoxCollider", "Room|Hit03_Corner: ", "Room|Map04_Inner: MeshRenderer BoxCollider", "Room|Hit04_Inner: ",
		"Room|Map05_Door: MeshRenderer BoxCollider", "Room|Hit05_Door: ", "Room|Map08_Path: MeshRenderer BoxCollider", "Room|Hit08_Path: ",
		"Room|Map09_Cross: MeshRenderer BoxCollider", "Room|Hit09_Cross: ", "Room|Map10_Turn: MeshRenderer BoxCollider", "Room|Hit10_Turn: ",
		"Room|Map11_End: MeshRenderer BoxCollider", "Room|Hit11_End: ", "Room|Obj01_Rock: MeshRenderer", "Room|GEN_1/GEN_1_gen_01: ",
		// the fixed map (quest 10010004): its QuestSetting (the QS files in m_settingFiles), the terrain and its collision
		// (COLI1's meshes), a barricade and the generator model
		"MAP_F01: QuestSetting", "MAP_F01|MAP/TERR1: MeshRenderer", "MAP_F01|MAP/COLI1/Floor: MeshRenderer",
		"MAP_F01|MAP/COLI1/WallW: MeshRenderer", "MAP_F01|MAP/COLI1/WallE: MeshRenderer", "MAP_F01|MAP/COLI1/WallS: MeshRenderer",
		"MAP_F01|MAP/COLI1/WallN: MeshRenderer",
		"MAP_F01|Barricade/Barricade1: MeshRenderer", "MAP_F01|GEN_1/GEN_1_gen_01: ",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/PlayersInformation: ",	// the team's plates in the UI (the layout edit drags them)
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad: FreeLayoutPad BoxCollider",	// the move pad as the layout edit moves it
		// the units (UnitParameter's models): a model carries its animator, aiming and shadow scripts (the code adds the rest)
		"AssetBundle/MSM200302: Animator ActionAiming FastShadow", "AssetBundle/MSM200308: Animator ActionAiming FastShadow",
		"AssetBundle/MSM900001: Animator ActionAiming FastShadow", "AssetBundle/MSM900002: Animator ActionAiming FastShadow",
		"AssetBundle/MSM010001: Animator ActionAiming FastShadow", "AssetBundle/MSM010002: Animator ActionAiming FastShadow",
		"AssetBundle/MSM010003: Animator ActionAiming FastShadow",
		"Prefabs/Action/PhotonPlayerSet: PhotonPlayerSet", "Prefabs/Action/PhotonEnemySet: PhotonEnemySet AssetBundleMsmPrefab PhotonCharacterSyncronizer",
		"Prefabs/Action/PhotonStageObject: PhotonStageObject", "Prefabs/TeamRepair: TeamRepair", "Prefabs/TeamTop: TeamTop",
		"Prefabs/RoomInfo: RoomData PhotonView",	// the multiplay room's shared data (QuestMultiManager.rootName, made by the room's master)
		"Prefabs/MissionDetails: MissionDetails",	// the mission details page (the quest list's, the chronicle map's and the sortie screen's)
		"Prefabs/TitleBoard: TitleBoard",	// every screen's title board (each screen's m_titleBoardPrefab)
		"Prefabs/UnitInfo: UnitInfo",	// every screen's unit info (each screen's m_unitInfoPrefab)
		"Scene/MissionResultScene|UIRoot/Camera#UICamera: Camera UICamera",	// the result screen's UI camera (its drop item reads it by tag)
		"Scene/QuestSelectionScene|UIRoot/Camera#UICamera: Camera UICamera",	// the quest list's UI camera (a battle given up: its drop item, gone the next frame, reads it by tag)
		"Scene/OfflineActionScene/m_dropItemPrefab: DropItem",	// the battle's drop item (DropItemManager makes one where an enemy falls)
		// a unit's target colliders and its step sensor move with it (a body each), so the lock-on ranges and shots they meet report them
		"Prefabs/Action/TargetCollider: Rigidbody", "Prefabs/Action/StepSenseCollider: Rigidbody",
		"Prefabs/Action/PhotonPlayerSet: AssetBundleMsmPrefab PhotonCharacterSyncronizer",	// (as the enemy set)
		"Prefabs/Action/StepSenseCollider: StepSenseCollider CapsuleCollider", "Prefabs/Action/TargetCollider: SphereCollider FlatHeightColliderScript",
		"Prefabs/OtherMenuTop: OtherMenuTop", "Prefabs/ShopTop: ShopTop", "Scene/OptionScene: OptionSetting", "Scene/ItemListScene: OutGameItemList",
		// a sortie item row's use button: its second button, whose colour SortieItemList sets on the item already chosen (its remove button)
		"Scene/SortieItemListScene/m_listItemPrefab: OutGameListItem", "Scene/SortieItemListScene/m_listItemPrefab/m_useButton: UIButton",
		"Scene/EnhanceBaseListScene/m_listPrefab: SelectListTypeB", "Scene/EnhanceMaterialListScene: SelectListTypeB",
		"Scene/CustomizeBaseListScene/m_listPrefab: SelectListTypeB", "Scene/CustomizeScene: CustomizeScene",
		"Scene/CustomizeScene/m_partslist/m_listPrefab: CustomPartsWindow", "Scene/CustomizeScene/m_shortening: inactive",
		"Scene/CustomizeScene/m_shortening/m_dialog: outside", "Prefabs/SelectListTypeB: SelectListTypeB",
		"Prefabs/SortWindow: SortWindow", "Prefabs/TitleMenu: TitleMenu", "Prefabs/LocalizeMenu: LocalizeMenu",
		// the chronicle's map (chronicle 200002, story 2): its mission points (the code makes their marks and click handlers)
		"AssetBundle/Minimap200002|Point01: MissionSelectionInfo UIEventTrigger BoxCollider",
		"AssetBundle/Minimap200002|Point01/Root02/Point02: MissionSelectionInfo UIEventTrigger BoxCollider",	// the route on (a point to come)
		"Scene/MissionSelectionScene|MainCamera#MainCamera: Camera",	// the camera the leader's model stands before
		// the leader's model starts as a battle unit (PilotPlayer.Init finds the pads by name)
		"Scene/MissionSelectionScene|UIRoot/Camera/Anchor/MovePad/FirstMovePad: UISprite", "Scene/MissionSelectionScene|UIRoot/Camera/Anchor/MovePad/SecondMovePad: UISprite",
		"Scene/MissionSelectionScene|UIRoot/Camera/Anchor/AttackPad/FirstAttackPad: UISprite", "Scene/MissionSelectionScene|UIRoot/Camera/Anchor/AttackPad/SecondAttackPad: UISprite",
		"Scene/MissionSelectionScene|UIRoot/Camera#UICamera: Camera UICamera", "Scene/MissionSelectionScene|UIRootMenu: UIRoot",	// its UI camera (the leader's model reads it by tag), the menu's UI root (its height)
		"Scene/MissionSelectionScene/m_photonPlayerSetPrefab: PhotonPlayerSet PhotonView AssetBundleMsmPrefab PhotonCharacterSyncronizer" };	// the leader's set (its model its only child)

	// Prefab fields a blank cannot stand for: "Owner.m_field: path" holds that prefab, "Owner.m_field: N" an array of N blanks
	// ("Owner.*: N" every array of Owner), "Owner.m_field: -" left empty for the code to set.
	static readonly string[] PrefabFields = { "PlayerCamera.m_player: -", "PlayerCamera.m_lookObjects: -", "PlayerCamera.m_cameraDirectional: -", "TitleBoard.m_teamRepairDialogPrefab: Prefabs/TeamRepair",
		"ShortCutKeys.m_teamTopPrefab: Prefabs/TeamTop", "ShortCutKeys.m_otherMenuTopPrefab: Prefabs/OtherMenuTop",
		"TeamOrganization.m_arrowObj: 2", "TeamOrganization.m_listRoot: 2", "TeamOrganization.m_switchButtonText: 2",
		"ArrowButton.m_button: 2", "ArrowButton.m_buttonBoxCol: 2", "ArrowButton.m_buttonCont: 2", "ArrowButton.m_dummySprite: 2",
		"TeamListItem.*: 6", "HaveList.m_listPrefab: Prefabs/SelectListTypeB", "SellList.m_listPrefab: Prefabs/SelectListTypeB",
		"SelectListTypeB.m_arrowObj: 2", "SelectListTypeB.m_buttonSprite: 5", "SelectListTypeB.m_buttonLabel: 5", "SelectListTypeB.m_buttonSpriteName: 2",
		"SelectListTypeB.m_buttonTextColor: 2", "SelectListTypeB.m_2ButtonPos: 2", "SelectListTypeB.m_3ButtonPos: 3", "SelectListTypeB.m_4ButtonPos: 4",
		"SelectListTypeB.m_5ButtonPos: 5", "TeamRepair.*: 3", "TeamRepair.m_itemUseNumLabel: 9", "CustomizeScene.m_shorteningTemp: -",
		"ShortCutKeys.m_shopTopPrefab: Prefabs/ShopTop", "StepSenseCollider.m_ac: -",
		"TeamStatus.*: 3", "UIDialogScript.m_buttons: 5",	// a team card's three slots; a dialog's buttons (the most the code gives one)
		"HintMessage.m_pilotWordPrefab: Prefabs/HintPilotAndWords", "ChronicleManager.m_pilotWordPrefab: Prefabs/ChroniclePilotAndWords",
		"SPEffect.m_pilotPrefab: Prefabs/SPPilotAndWords", "FreeLayoutPad.m_padSprite: -", "FreeLayoutButtons.m_buttons: -",
		"SPButton.m_missionZeroHideButton: -",	// (no stage attack buttons for the tutorial to hide: a blank one, asked by the pause for a switch above it, got one, whose start hid the menu)
		"ResidentUIManager.m_titleBoard: -",	// no title board of its own: each screen makes one, which TitleBoard.Ref finds (a blank one's buttons, alike, hid the battle's pause menu)
		// a status plate's icon for each status change (SimpleInformation.StatusInfo.ChangeState: ChangeIcon shows the one it holds)
		"SimpleInformation.m_iconObjs: 8", "SimpleInformation.m_iconObjsTarget: 8", "SimpleInformation.m_iconObjsTargetSp: 8", "SimpleInformation.m_iconObjsEnemy: 8",
		"GiftBox.m_sortWindowPrefab: Prefabs/SortWindow", "SelectListTypeB.m_sortWindowPrefab: Prefabs/SortWindow",
		"TeamOrganization.m_sortWindowPrefab: Prefabs/SortWindow", "DevelopSelect.m_sortWindowPrefab: Prefabs/SortWindow",
		// the gacha: a capsule a result item (one in the single-draw rig, ten in the other) and a colour template a capsule colour, a name plate a rarity
		// (GashaGetPlay.Rare), ten stars on the card, ten icons on the ten-draw list; the rarity (and range) marks' sprite names by rarity (battle type)
		"GashaDirecting.m_capsuleHalf: 1", "GashaDirecting.m_capsuleHalf10: 10", "GashaDirecting.m_capColors: 4", "GashaGetPlay.m_rarityNameObj: 5", "GashaGetPlay.m_starObjects: 10",
		"GashaGetPlay.m_rarityTexNameBottom: 6", "GashaResultTen.*: 10", "UnitInfo.m_rarityTexNameBottom: 6", "UnitInfo.m_rangeTexNameBottom: 4", "PilotInfo.m_rarityTexNameBottom: 6",
		"Title.MenuObject: Prefabs/TitleMenu", "TitleMenu.m_localizeMenu: Prefabs/LocalizeMenu",
		"DropItem.m_texturesName: 18",	// a drop item's sprite name for each item type (DropItem.ITEM_TYPE)
		// the damage pop-up's two prefabs, not children (blank children went with the pop-ups: a direction camera's Update destroys every child)
		"DamageInscription.m_DamageCounter: Prefabs/DamageCounter", "DamageInscription.m_DamageCounterRoot: Prefabs/DamageCounterRoot",
		"MissionResult.m_dropitemScript: -",	// the result screen holds no drop item (nothing there would take it)
		// the back keys that sit on the button they stand for (set below): the title board's (SetTitle finds it) with its controller, the result's OK, the pause's background;
		// the title board's item and comment buttons, each with its controller
		"TitleBoard.m_backButton: -", "TitleBoard.m_backButtonController: -", "TitleBoard.m_backKey: -", "MissionResult.m_okButtonBackKey: -", "PauseMenu.m_bg_BackKey: -",
		"TitleBoard.m_itemButton: -", "TitleBoard.m_itemBController: -", "TitleBoard.m_commentButton: -", "TitleBoard.m_commentBController: -",
		"TouchMoveCamera.m_targetCamera: -",	// MyPage's map mover takes the camera on its object
		"ContainerIcon.m_dropitemScript: Scene/OfflineActionScene/m_dropItemPrefab",	// the battle's drop item prefab (its sprite names)
		"QuestSelection.m_missionDetailsPrefab: Prefabs/MissionDetails", "MissionSelectionUi.m_missionDetailsPrefab: Prefabs/MissionDetails",
		"SortieConfirmation.m_missionDetailsPrefab: Prefabs/MissionDetails",
		"MissionManager.m_characterManagerObject: Scene/OfflineActionScene/CharacterManager" };	// the battle's character root (the team and EnemyCharacter under it): the lists of players and enemies

	// The debug screen's toggles and the handlers its prefab wires to them (field:method).
	static readonly string[] DebugToggles = { "m_toggleOnMemoryModel:OnCheckOnmemoryModel", "m_toggleOnMemoryCsvb:OnCheckDBAccess",
		"m_toggleOnMemorySound:OnCheckOnmemorySound", "m_toggleHaroDownload:OnCheckLoading", "m_toggleMissionZero:OnCheckMissionZero",
		"m_toggleEnableHintReset:OnCheckEnableHintReset", "m_toggleEnable3MinAccess:OnCheckEnable3MinAccess",
		"m_toggleEnablePauseMenuOff:OnCheckPauseMenuOff", "m_toggleLocaleCheck:OnLocaleCheck", "m_toggleBillingErrorMode:OnBillingErrorMode",
		"m_togglePhotonCloudMode:OnCheckPhotonCloudMode", "m_toggleResource000002:OnResource000002Mode", "m_toggleWWMode:OnWWMode",
		"m_toggleGpuRenderFlag:OnDontSetGpuRenderFlag", "m_toggleEnableFreeBurst:OnEnableFreeBurst" };

	public static int Main(string[] args)
	{
		int s = Array.IndexOf(args, "--server");
		string server = s >= 0 ? args[s + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? DefaultServerUrl;
		string script = args.Where((a, i) => !a.StartsWith("--") && (s < 0 || i != s + 1)).FirstOrDefault();
		Boot(args.Contains("--debug"), server);
		int failed = 0;
		foreach (string line in script == null ? new[] { "frames 300", "screen" } : File.ReadAllLines(script))
			if (!Run(line)) failed++;
		return failed == 0 ? 0 : 1;
	}

	// The first scene: one root with the app's boot scripts and the residents, plus the debug screen in the debug start.
	public static void Boot(bool debug, string serverUrl)
	{
		// the device keeps Japan time, as the game expects of it (it reads DateTime.Now against the server's Japan times)
		Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
		TimeZoneInfo.ClearCachedData();
		UnityEngine.Debug.isDebugBuild = debug;	// a development player for the debug start, a release player for the release start
		EngineHost.AddScene("Boot", () => {
			GameObject root = new GameObject("Main");
			root.SetActive(false);	// the inspector fields are set before Awake
			AppMainScript app = root.AddComponent<AppMainScript>();
			foreach (FieldInfo f in typeof(AppMainScript).GetFields().Where(f => f.FieldType == typeof(Object) && f.Name.EndsWith("File")))
				f.SetValue(app, Resources.Load<TextAsset>("AppSettings/" + f.Name.Substring(2, f.Name.Length - 6)));
			root.AddComponent<CsvbManager>().m_csvbPack = Resources.Load<GameObject>("AssetBundle/CsvbPack").GetComponent<FilePack>();	// the table pack asset
			root.AddComponent<SceneManager>().m_startSceneNo = debug ? SceneNo.Invalid : SceneNo.Title;
			root.AddComponent<SetDefaultServerURL>().m_defaultURL = serverUrl;
			root.SetActive(true);
			foreach (Type t in Residents.Select(GameType).Where(t => t != null)) Placeholder("Resident/" + t.Name, root.transform).AddComponent(t);
			// the web view's root (its child 0) with the "NowLoading" widgets
			new GameObject("NowLoading").transform.parent = Object.FindObjectOfType<UIWebViewScript>().transform;
			// the common dialog's unit icon, hidden until a dialog shows a unit (a shown blank one, asked by the pause for a switch above it, got one)
			Object.FindObjectOfType<CommonMessageDialogScript>().m_unitIcon.gameObject.SetActive(false);
			GssSiteServer.ServerURLList = new[] { serverUrl };	// the servers the client library knows (the debug screen lists them in Awake)
			if (debug) DebugStart();
		});
		Dress();
		EngineHost.LoadScene("Boot");
	}

	static Type GameType(string name)
	{
		Type t = Type.GetType(name + ", Game") ?? Type.GetType(name + ", Stubs") ?? Type.GetType("UnityEngine." + name + ", Stubs");
		if (t == null) Debug.LogWarning("host: the game has no " + name);
		return t;
	}

	static GameObject Placeholder(string path, Transform parent)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(path));
		go.name = Path.GetFileName(path);
		go.transform.parent = parent;
		return go;
	}

	static void Dress()
	{
		// unit models and cameras: the code adds the scripts they get (and asks for others only to see they are not there)
		EngineHost.BarePaths.AddRange(new[] { "AssetBundle/MSM", "Scene/OfflineActionScene/GameCamera", "Prefabs/Action/GameCameraDirectional",
			"Prefabs/Action/PhotonStageObject", "Prefabs/Action/PhotonEnemySet", "Room", "Prefabs/Action/StepSenseCollider",
			"Prefabs/Action/TargetCollider", "Prefabs/Action/PhotonPlayerSet", "Scene/OfflineActionScene/UIRoot/Camera/Anchor/MovePad" });	// (the random map carries no QuestSetting; the step sensor and a unit's target collider
		// nothing more than the scripts and collider they hold: the lock-on ranges they meet ask them for other scripts to tell a
		// unit's body from another range; the player set its own script, as the enemy set; the move pad its sprites and collider: the
		// layout edit asks it for a pause switch to see it is not one)
		// art that is not a prefab, which the code loads without a type: animator controllers, the units' card textures
		EngineHost.AssetKinds.Add(new KeyValuePair<string, Type>("Anim/", typeof(RuntimeAnimatorController)));
		EngineHost.AssetKinds.Add(new KeyValuePair<string, Type>("AssetBundle/card_", typeof(Texture2D)));
		EngineHost.PrefabFields.Clear();	// before the prefabs get their scripts, whose blank fields follow these
		foreach (string[] f in PrefabFields.Select(l => l.Split(':'))) EngineHost.PrefabFields[f[0]] = f[1].Trim();
		foreach (Type t in typeof(TitleBoard).Assembly.GetTypes().Where(t => t.GetField("m_titleBoardPrefab") != null)) EngineHost.PrefabFields[t.Name + ".m_titleBoardPrefab"] = "Prefabs/TitleBoard";	// one title board prefab
		foreach (Type t in typeof(UnitInfo).Assembly.GetTypes().Where(t => t.GetField("m_unitInfoPrefab") != null)) EngineHost.PrefabFields[t.Name + ".m_unitInfoPrefab"] = "Prefabs/UnitInfo";	// one unit info prefab (a prefab of its own, blank to full depth: its part slots' icons with their loaders)
		foreach (string[] p in Prefabs.Select(l => l.Split(':'))) {
			string[] path = p[0].Split('|', '#');
			GameObject prefab = Asset(path[0]), node = prefab;
			if (p[1].Trim() == "inactive") { prefab.SetActive(false); continue; }	// a template the code shows when needed
			if (p[1].Trim() == "outside") { prefab.transform.parent = Asset(p[0].Substring(0, p[0].IndexOf("/m_"))).transform; continue; }	// not inside its owner: in the prefab's root
			string at = path[0];
			if (p[0].Contains("|"))
				foreach (string name in path[1].TrimEnd('/').Split('/')) {
					Transform t = node.transform.Cast<Transform>().FirstOrDefault(c => c.name == name);
					at += "/" + name;
					if (t == null) {
						t = Resources.Load<GameObject>(at).transform;
						t.name = name;
						t.parent = node.transform;
					}
					node = t.gameObject;
				}
			if (p[0].Contains("#")) node.tag = path[2];
			foreach (Type t in p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(GameType).Where(t => t != null)) {
				if (!path[0].StartsWith("Scene/") || !path[0].EndsWith("Scene") || (p[0].Contains("|") && !path[1].EndsWith("/"))) { node.AddComponent(t); continue; }
				GameObject child = Resources.Load<GameObject>(at + "/" + t.Name);
				child.transform.parent = node.transform;
				child.AddComponent(t);
			}
		}
		// the battle scene's root script (it finds CharacterManager among its children and hands the stage manager its generator,
		// character root and spawn points)
		Resources.Load<GameObject>("Scene/OfflineActionScene").AddComponent<SingleMissionManager>();
		// and its scene options (ScenePrefabOption.Ref: the burst's cut-in goes under its Canvas, the pause menu sets its screen
		// rotation): the move and attack pads touched at once, its own UIRoot (the menus' UIRootMenu hidden)
		ScenePrefabOption sceneOption = Resources.Load<GameObject>("Scene/OfflineActionScene").AddComponent<ScenePrefabOption>();
		sceneOption.m_multiTouch = true;
		sceneOption.m_enableUIRootMenu = false;
		// the map chips are modelled z-up (SetChip turns them about z): a chip's floor box lies under its top face
		foreach (Transform chip in Resources.Load<GameObject>("Room").transform.Cast<Transform>().Where(c => !c.name.StartsWith("GEN"))) {
			chip.localRotation = Quaternion.Euler(270f, 0f, 0f);
			foreach (BoxCollider box in chip.GetComponents<BoxCollider>()) box.center = new Vector3(0f, 0f, -0.5f);
		}
		BoxCollider rock = Resources.Load<GameObject>("Room/Map00_Wall").GetComponent<BoxCollider>();	// a block as high as deep
		rock.center = Vector3.zero;
		rock.size = new Vector3(1f, 1f, 2f);
		// a unit model aims through its animator's blend (not by turning the spine from LateUpdate, which needs the battle's
		// ActionControllerScript: outside battle a model has none), ActionAiming.AimingType.Human; its rig's root joint (the
		// body a step and its effects start from)
		foreach (string model in Prefabs.Where(l => l.StartsWith("AssetBundle/MSM")).Select(l => l.Split(':')[0])) {
			Resources.Load<GameObject>(model).GetComponent<ActionAiming>().m_type = ActionAiming.AimingType.Human;
			Resources.Load<GameObject>(model).tag = "Target";	// what a lock-on range takes for a unit (PilotEnemy.TargetEnterCB)
			Resources.Load<GameObject>(model + "/JointRoot").transform.SetParent(Resources.Load<GameObject>(model).transform, false);
		}
		// the fixed map's setting files, floor and walls (the collision meshes' boxes: 40 x 100 under the route, its top at 0)
		Resources.Load<GameObject>("MAP_F01").GetComponent<QuestSetting>().m_settingFiles = new[] { Resources.Load<TextAsset>("QuestSetting/QS_10010004") };
		foreach (KeyValuePair<string, Vector3[]> box in new Dictionary<string, Vector3[]> {
			{ "Floor", new[] { new Vector3(0f, -0.5f, 30f), new Vector3(40f, 1f, 100f) } },
			{ "WallW", new[] { new Vector3(-20.5f, 2f, 30f), new Vector3(1f, 6f, 100f) } }, { "WallE", new[] { new Vector3(20.5f, 2f, 30f), new Vector3(1f, 6f, 100f) } },
			{ "WallS", new[] { new Vector3(0f, 2f, -20.5f), new Vector3(40f, 6f, 1f) } }, { "WallN", new[] { new Vector3(0f, 2f, 80.5f), new Vector3(40f, 6f, 1f) } } }) {
			Transform t = Resources.Load<GameObject>("MAP_F01/MAP/COLI1/" + box.Key).transform;
			t.localPosition = box.Value[0];
			t.localScale = box.Value[1];
		}
		Resources.Load<GameObject>("AssetBundle/Minimap200002/Point01").GetComponent<MissionSelectionInfo>().m_missionId = 20000201;	// its mission
		// the result's list waits past its count's start (the mission state's answer and the count each ask for the list: one list)
		Resources.Load<GameObject>("Scene/MissionResultScene").GetComponentsInChildren<MissionResult>(true)[0].m_waitTime = 1.5f;
		// the battle's pause menu: a row a destination, in their order (a release build keeps the screen orientation, the button
		// layout's edit and reset and give up; the debug rows go by their names)
		PauseMenu pause = Resources.Load<GameObject>("Scene/OfflineActionScene").GetComponentsInChildren<PauseMenu>(true)[0];
		string[] titles = { "画面回転", "ボタンレイアウト変更", "ボタンレイアウトリセット", "あきらめる" };
		pause.m_menuInfo = Enum.GetValues(typeof(PauseMenu.Destination)).Cast<PauseMenu.Destination>().Select(d => new PauseMenu.MenuInfo {
			m_menuTitle = d >= PauseMenu.Destination.ScreenOrientation && d <= PauseMenu.Destination.Abort ? titles[d - PauseMenu.Destination.ScreenOrientation] : d.ToString(), m_destination = d }).ToArray();
		PauseMenuSelectItem row = Asset("Scene/OfflineActionScene/m_menuItem").AddComponent<PauseMenuSelectItem>();	// (a prefab of its own)
		row.m_textTextureInfo = new PauseMenuSelectItem.TextTextureInfo[0];	// a row shows its label, and its check box's mark when on
		row.m_checkMark.AddComponent<UISprite>().spriteName = "ui_check";
		pause.m_layoutMsg.AddComponent<UILabel>().text = "ボタンをドラッグして配置を変更";	// the layout edit's note, shown in the edit
		pause.m_layoutMsg.SetActive(false);
		pause.m_listGrid.transform.SetParent(pause.m_listObj.transform, false);	// the rows in the list (hidden with it)
		foreach (Transform t in Asset("Scene/MissionSelectionScene/m_photonPlayerSetPrefab").transform.Cast<Transform>().ToArray()) t.parent = null;	// the set's prefabs lie outside it
		// the footer menus' rows (the handlers go by these labels)
		TeamTop team = Resources.Load<GameObject>("Prefabs/TeamTop").GetComponent<TeamTop>();
		team.m_listMenu = new[] { "チーム編成", "強化", "開発", "リスト", "売却", "開発演出テスト", "強化演出テストMS成功", "強化演出テストMS大成功",
			"強化演出テストMS超成功", "強化演出テストPilot", "ログインボーナステスト", "スペシャルログインボーナステスト", "カスタマイズ" };	// (a release build keeps the first five)
		team.m_listNum = team.m_listMenu.Length;
		OtherMenuTop other = Resources.Load<GameObject>("Prefabs/OtherMenuTop").GetComponent<OtherMenuTop>();
		other.m_listMenu = new[] { "図鑑", "オプション", "アイテム一覧", "ユーザー情報", "招待ID確認", "ヘルプ", "マイページ変更", "フレンド", "引き継ぎ情報",
			"プレゼントID確認", "レイドボス履歴", "招待ID入力", "利用規約", "お問い合わせ", "クレジット", "実績", "キャンペーン", "コミュニティ", "bradevoID登録", "リスト", "Language" };
		other.m_listNum = other.m_listMenu.Length;
		ShopTop shop = Resources.Load<GameObject>("Prefabs/ShopTop").GetComponent<ShopTop>();	// (a release build drops the gacha plays by name)
		shop.m_listMenu = new[] { "ガシャ", "ハロコイン購入", "アイテム購入", "プレゼントBOX", "交換所", "ガシャ獲得演出", "ガシャ確定演出", "ガシャ3D演出", "ガシャ3D１０連演出" };
		shop.m_listNum = shop.m_listMenu.Length;
		shop.m_testGashaNo = new[] { 10001, 10002, 10003, 10001, 10002, 10003, 10001, 10002, 10003, 10001 };	// the 3D plays' units
		// each menu's slide, a tween each way (group 0 in, group 1 out: its end destroys the menu), and the login bonus window's
		// (MyPage's, and the team menu's test rows'): after its OK it slides out and is gone
		foreach (GameObject[] slide in new[] { team.m_twObject, other.m_twObject, shop.m_twObject,
			Asset("Scene/MyPageScene/m_loginBonusPrefab").GetComponent<LoginBonus>().m_twObject, team.m_loginBonusPrefab.GetComponent<LoginBonus>().m_twObject })
			foreach (int g in new[] { 0, 1 }) { TweenPosition tw = slide[0].AddComponent<TweenPosition>(); tw.tweenGroup = g; tw.enabled = false; }
		// the title menu's rows in TitleMenuId order (the build drops the ones it does not offer)
		Resources.Load<GameObject>("Prefabs/TitleMenu").GetComponent<TitleMenu>().list = new[] { "Language", "（D）低負荷モード", "コミュニティ", "お問い合わせ" };
		// StartMenu's check boxes, each in its window and wired to its handler: the terms' (the start button off until it is
		// ticked) and the registration's and takeover's show-password (their passwords typed hidden until it is ticked)
		StartMenu start = Resources.Load<GameObject>("Scene/StartMenuScene").GetComponent<StartMenu>();
		foreach (UIInput pass in new[] { start.m_passwordInput, start.m_repasswordInput, start.m_passwordInput_TO, start.m_repasswordInput_TO }) pass.inputType = UIInput.InputType.Password;
		foreach (GameObject window in new[] { start.m_startMenuRoot, start.m_registrationRoot, start.m_takeoverRoot }) {
			GameObject box = new GameObject(window == start.m_startMenuRoot ? "CheckBoxTerms" : "CheckBoxPassWord");
			box.transform.SetParent(window.transform, false);
			box.AddComponent<UIToggle>().onChange.Add(new EventDelegate(start, window == start.m_startMenuRoot ? "CheckBoxToggle" : "CheckBoxPassWord"));
		}
		// and its held buttons, each in its window and wired to its handler: the new player's start (held as an unticked box:
		// suspended and not enabled), the registration's and the takeover's OK (held as Start leaves them, until their fields are typed)
		foreach (KeyValuePair<UIButtonControllerScript, GameObject> hold in new Dictionary<UIButtonControllerScript, GameObject> {
			{ start.m_buttonController, start.m_startMenuRoot }, { start.m_regiOKButton, start.m_registrationRoot }, { start.m_toOKButton, start.m_takeoverRoot } }) {
			hold.Key.transform.SetParent(hold.Value.transform, false);
			TouchButton(hold.Key.gameObject, new Vector3(0f, -250f, 0f), start,
				hold.Key == start.m_buttonController ? "SwitchRegistration" : hold.Key == start.m_regiOKButton ? "SwitchConfirmation" : "user_model_changeStart");
			hold.Key.suspend = true;
			hold.Key.isEnabled = false;
		}
		// the multiplay menu sits beside the multiplay manager on the sortie screen (not inside it: the menu hides the manager)
		SortieConfirmation sortie = Resources.Load<GameObject>("Scene/SortieConfirmationScene").GetComponent<SortieConfirmation>();
		sortie.multiSelect.transform.parent.SetParent(sortie.transform, false);
		// the room's sortie and ready buttons, each its own (not the screen's first button controller, the title board's back button's)
		sortie.multiManager.m_sortieButton = new GameObject("m_sortieButton").AddComponent<UIButtonControllerScript>();
		sortie.multiManager.m_radeyButton = new GameObject("m_radeyButton").AddComponent<UIButtonControllerScript>();
		foreach (UIButtonControllerScript b in new[] { sortie.multiManager.m_sortieButton, sortie.multiManager.m_radeyButton }) b.transform.SetParent(sortie.multiManager.transform, false);
		sortie.m_grid.transform.SetParent(sortie.m_scrollView.transform, false);	// the team cards in the scroll view (hidden with it under a unit's info)
		// the customize screen's completion animation (a clip it waits to end before the dialog and the refresh)
		// and its time panel and customize button holding their labels (hidden with them when the dock has no job)
		CustomizeScene customize = Asset("Scene/CustomizeScene").GetComponentsInChildren<CustomizeScene>(true)[0];
		customize.m_anim.runtimeAnimatorController = new RuntimeAnimatorController();
		customize.m_anim.runtimeAnimatorController.SetDefaultState("CustomizeComplete");
		customize.m_timeLabel.transform.SetParent(customize.m_customTimeTween.transform, false);
		customize.m_customizeButtonLabel.transform.SetParent(customize.m_customizeButton.transform, false);
		// the animations other screens wait on: the gacha rigs' capsule take (paused for the knob, its end the draw's card),
		// the multiplay result's destroy mark (its close clip's end lets the count start), the develop rig's take (its end starts
		// the completion text, whose tweens the code plays)
		GashaDirecting gasha = Asset("Scene/GashaDirectingScene").GetComponentsInChildren<GashaDirecting>(true)[0];
		DevelopmentDirecting develop = Asset("Scene/DevelopmentDirectingScene").GetComponentsInChildren<DevelopmentDirecting>(true)[0];
		foreach (Animator rig in new[] { gasha.m_gashaAnimator, gasha.m_gasha10Animator, develop.m_developAnimator }) rig.runtimeAnimatorController.SetDefaultState("Take 001");
		foreach (UITweener tw in new UITweener[] { develop.m_text1Tw, develop.m_text2TwScale, develop.m_text2TwAlpha }) tw.enabled = false;
		MissionResult result = Asset("Scene/MissionResultScene").GetComponentsInChildren<MissionResult>(true)[0];
		result.m_multiPlayDestroyAnimator.runtimeAnimatorController.SetDefaultState(result.m_multiPlayDestroyCloseAnimationClip.name);
		// the result's OK starts off to the right, where its slide in (to x = 0, after the reward rows') begins: the count's end starts the
		// rows' slides only while the OK is off its slide's end
		result.m_okButton.transform.localPosition = new Vector3(800f, 0f, 0f);
		// the chance window's opening, off until the window is in (its end shows the sheet, hidden till then)
		ChanceRewardWindow chance = Asset("Scene/MissionResultScene/m_chanceRewardInstance").GetComponent<ChanceRewardWindow>();
		AnimetionEndCheck opening = chance.animetion.AddComponent<AnimetionEndCheck>();
		opening.window = chance;
		opening.anim = chance.animetion.GetComponent<Animator>();
		opening.anim.runtimeAnimatorController.SetDefaultState("Open");
		chance.animetion.SetActive(false);
		chance.baseSheet.SetActive(false);
		ChanceRewardIcon container = chance.ChanceRewardInstance.GetComponent<ChanceRewardIcon>();
		container.anim.enabled = false;	// a chance container's opening, played when opened (its reward shows part way, its end closes it)
		container.anim.runtimeAnimatorController.SetDefaultState("Open");
		// the team screen's panels sit in its scroll view (which the view resets to the current team and centres on)
		TeamOrganization teams = Resources.Load<GameObject>("Scene/TeamOrganizationScene").GetComponent<TeamOrganization>();
		teams.m_teamTotalObjGrid.SetParent(teams.m_scrollView.transform, false);
		teams.m_scrollView.transform.SetParent(teams.m_listRoot[0].transform, false);	// (in the list, hidden with it while a unit's or pilot's info shows)
		// the home screen's 3D menu buttons and their labels (Select3DButton's cases, and the badges' お知らせ, 実績確認, フレンド)
		MyPage home = Resources.Load<GameObject>("Scene/MyPageScene").GetComponent<MyPage>();
		home.m_buttonText = new[] { "クエスト", "チーム編成", "プレゼント", "ガシャ", "ショップ", "アイテム", "お知らせ", "実績確認", "フレンド" };
		home.m_buttonTextPos = new Vector3[home.m_buttonText.Length];
		home.m_button3DIconObj = home.m_buttonText.Select(l => new GameObject("m_button3DIcon_" + l)).ToArray();
		foreach (GameObject go in home.m_button3DIconObj) go.transform.parent = home.m_3dCameraObj.transform;
		// the 3D map lies apart from the widgets, its camera facing the buttons (each with its collider and press tween, in a
		// row); the map's full-screen drag area lies in front of the widgets, and a touch through it reaches the map (MyPage's raycasts)
		home.m_3dCameraObj.transform.localPosition = home.m_3dCamera.transform.localPosition = new Vector3(0f, 0f, 1000f);
		for (int i = 0; i < home.m_button3DIconObj.Length; i++) {
			home.m_button3DIconObj[i].transform.localPosition = new Vector3(2f * i - home.m_button3DIconObj.Length + 1f, 0f, 10f);
			home.m_button3DIconObj[i].AddComponent<BoxCollider>();
			home.m_button3DIconObj[i].AddComponent<TweenScale>().enabled = false;	// the press's shrink
		}
		BoxCollider drag = home.m_3dDragScrollObj.AddComponent<BoxCollider>();
		drag.center = new Vector3(0f, 0f, -1f);
		drag.size = new Vector3(720f * Screen.width / Screen.height, 720f, 1f);	// (the UI 720 high)
		// one map camera: the scroll camera is the 3D camera's object, whose mover (its target left empty: its own camera) scrolls
		// it along the row, at most to an end button, while the drag area is held (the map after the UI root: the mover sees the
		// press's frame, in which the UI camera hands the drag area its press)
		home.m_3dScrollCamera = home.m_3dCamera.gameObject;
		home.m_3dCamera.transform.parent.SetSiblingIndex(home.transform.childCount);
		home.m_touchMoveCamera = home.m_3dScrollCamera.AddComponent<TouchMoveCamera>();
		home.m_touchMoveCamera.m_moveDistanceMin = -(home.m_touchMoveCamera.m_moveDistanceMax = home.m_button3DIconObj.Length - 1f);
		UIEventTrigger held = home.m_3dDragScrollObj.AddComponent<UIEventTrigger>();
		held.onPress.Add(new EventDelegate(home, "Press3DDragScroll"));
		held.onRelease.Add(new EventDelegate(home, "Release3DDragScroll"));
		// the login bonus window's full-screen collider in front of the drag area (a touch on the window does not reach the map);
		// the item button's repair dialog; the model arrows sit with the models of the plain layout, which the 3D layout hides
		BoxCollider bonus = Asset("Scene/MyPageScene/m_loginBonusPrefab").AddComponent<BoxCollider>();
		bonus.center = new Vector3(0f, 0f, -2f);
		bonus.size = drag.size;
		home.m_teamRepairDialogPrefab = Resources.Load<GameObject>("Prefabs/TeamRepair");
		foreach (TweenPosition arrow in home.m_arrowTween) arrow.transform.SetParent(home.m_msObjectRoot.transform, false);
		// each unit's repair buttons, the unit told by the button pressed (UIButton.current): an item, to full, the third column's item
		TeamRepair repair = Resources.Load<GameObject>("Prefabs/TeamRepair").GetComponent<TeamRepair>();
		UIButton[][] repairs = { new[] { repair.m_firstRepairButton, repair.m_secondRepairButton, repair.m_thirdRepairButton },
			new[] { repair.m_firstAllRepairButton, repair.m_secondAllRepairButton, repair.m_thirdAllRepairButton }, repair.m_eventRepairButton };
		for (int i = 0; i < repairs.Length; i++)
			foreach (UIButton b in repairs[i]) b.onClick.Add(new EventDelegate(repair, new[] { "RepairButtonCB", "MaxRepairButtonCB", "RepairEVENTButtonCB" }[i]));
		// its mask as the login bonus window's (the dialog at the scene root's origin; the mask scaled to zero on close)
		BoxCollider cover = repair.m_maskObject.gameObject.AddComponent<BoxCollider>();
		cover.center = bonus.center;
		cover.size = drag.size;
		// each menu's mask, alike, until the menu is destroyed at its slide out's end: the menu sits at z -100 under the scene's root
		// (scale one), beyond the UI camera's near plane (-10), so its box lies 98 further on, at -2
		foreach (UISprite mask in new[] { team.m_mask, other.m_mask, shop.m_mask }) {
			BoxCollider box = mask.gameObject.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 0f, 98f);
			box.size = drag.size;
		}
		// NGUI's UI cameras: orthographic, the screen two units high, seeing ten units either side of the widgets
		// (the home, rental, team, friend and list screens' and the ten-draw result's widgets lie at their root's scale (one, as
		// SceneManager sets it), sized in pixels: their cameras see a 720-high UI)
		string[] pixelScenes = { "Scene/MyPageScene", "Scene/FriendUnitRentalScene", "Scene/TeamOrganizationScene", "Scene/FriendListScene",
			"Scene/FriendSearchScene", "Scene/HaveListScene", "Scene/SellListScene", "Scene/EnhanceBaseListScene", "Scene/EnhanceMaterialListScene",
			"Scene/CustomizeBaseListScene", "Scene/GashaResultTenScene" };
		foreach (string scene in new[] { "Scene/OfflineActionScene" }.Concat(pixelScenes))
			foreach (UICamera ui in Resources.Load<GameObject>(scene).GetComponentsInChildren<UICamera>(true)) {
				Camera c = ui.GetComponent<Camera>();
				c.orthographic = true;
				c.orthographicSize = pixelScenes.Contains(scene) ? 360f : 1f;
				c.nearClipPlane = -10f;
				c.farClipPlane = 10f;
			}
		// a rental row's unit and pilot icons side by side at its left, each on its long press's object with a collider
		FriendUnitListItem rentalRow = Asset("Scene/FriendUnitRentalScene/m_listItemPrefab").AddComponent<FriendUnitListItem>();
		foreach (OnPressEvent press in new[] { rentalRow.m_onPressEventUnit, rentalRow.m_onPressEventPilot }) {
			press.transform.localPosition = new Vector3(press == rentalRow.m_onPressEventUnit ? -330f : -160f, 0f, 0f);
			press.gameObject.AddComponent<BoxCollider>().size = new Vector3(160f, 160f, 1f);
			(press == rentalRow.m_onPressEventUnit ? rentalRow.m_thumbnailLeft : rentalRow.m_thumbnailRight).transform.SetParent(press.transform, false);
		}
		// its rows in the menu root (hidden with it under a unit's or a pilot's info)
		FriendUnitRental rental = Resources.Load<GameObject>("Scene/FriendUnitRentalScene").GetComponentsInChildren<FriendUnitRental>(true)[0];
		rental.m_listgrid.transform.SetParent(rental.m_menuRoot.transform, false);
		// a team card's three slots side by side, each unit's icon above its pilot's, each one object with a collider: its long press
		// and its button (a unit slot's the parent of its frame, TeamListItem's m_iconButton), whose click opens that slot's picker
		// (a touch's press and click reach the same slot; clear of the list's arrow buttons at the centre)
		TeamListItem teamCard = teams.m_teamListItemPrefab.AddComponent<TeamListItem>();
		for (int i = 0; i < 6; i++) {
			teamCard.m_onPressEvent[i].transform.localPosition = new Vector3(190f * (i % 3 - 1), i < 3 ? 150f : -80f, 0f);
			teamCard.m_onPressEvent[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(140f, 140f, 1f);
			teamCard.m_onPressEvent[i].gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(teamCard, (i < 3 ? "OnUnit" : "OnPilot") + (i % 3 + 1) + "Button"));
			(i < 3 ? teamCard.m_unitIcon[i] : teamCard.m_pilotIcon[i - 3]).transform.SetParent(teamCard.m_onPressEvent[i].transform, false);
			if (i < 3) teamCard.m_iconFrame[i].transform.SetParent(teamCard.m_onPressEvent[i].transform, false);
		}
		// the home screen's team icons at its top left, clear of the 3D buttons' row, in its first root (hidden with it under a unit's
		// info): an icon is one object with its collider, long press and click (the team organization), its collider in front of the
		// map's drag area (behind the login bonus window's and the masks')
		home.m_teamIconRoot.SetParent(home.m_myPageRootObj[0].transform, false);
		home.m_teamIconRoot.localPosition = new Vector3(-560f, 200f, 0f);
		BoxCollider iconBox = home.m_teamIconPrefab.AddComponent<BoxCollider>();
		iconBox.center = new Vector3(0f, 0f, -1.5f);
		iconBox.size = new Vector3(100f, 100f, 1f);
		OnPressEvent iconPress = home.m_teamIconPrefab.AddComponent<OnPressEvent>();	// (first: the icon's script takes the one on its object)
		home.m_teamIconPrefab.AddComponent<UnitIconListItem>().m_onPressEvent = iconPress;
		// the friend list's and search's rows alike: a row is one object with its collider, long press (the row's OnPress_UnitIcon)
		// and click (the friend's user info), its unit icon at its left
		foreach (string scene in new[] { "Scene/FriendListScene", "Scene/FriendSearchScene" }) {
			GameObject rowObj = Asset(scene + "/m_listItem");
			rowObj.AddComponent<BoxCollider>().size = new Vector3(840f, 220f, 1f);
			OnPressEvent rowPress = rowObj.AddComponent<OnPressEvent>();	// (first, as the icon's)
			FriendListItem friendRow = rowObj.AddComponent<FriendListItem>();
			friendRow.m_onPressEvent = rowPress;
			rowPress.onPress.Add(new EventDelegate(friendRow, "OnPress_UnitIcon"));
			friendRow.m_thumbnail.transform.localPosition = new Vector3(-330f, 0f, 0f);
		}
		// their rows in the list root (hidden with it under a unit's or a player's info)
		FriendList friends = Resources.Load<GameObject>("Scene/FriendListScene").GetComponentsInChildren<FriendList>(true)[0];
		FriendSearch search = Resources.Load<GameObject>("Scene/FriendSearchScene").GetComponentsInChildren<FriendSearch>(true)[0];
		friends.m_listGrid.transform.SetParent(friends.m_listRoot.transform, false);
		search.m_listGrid.transform.SetParent(search.m_listRoot.transform, false);
		// the ten-draw result's icons in two rows of five, each one object with a collider: its button, long press and press event,
		// holding its pictures (the thumbnail the draw loads) and its effect
		GashaResultTen ten = Resources.Load<GameObject>("Scene/GashaResultTenScene").GetComponent<GashaResultTen>();
		for (int i = 0; i < ten.m_getGashaIconOnPress.Length; i++) {
			GameObject icon = ten.m_getGashaIconOnPress[i].gameObject;
			Object.DestroyImmediate(ten.m_getGashaIconButton[i].transform.parent.gameObject);	// (each blank in a frame of its own)
			Object.DestroyImmediate(ten.m_getGashaIconLongPress[i].transform.parent.gameObject);
			TouchButton(icon, new Vector3(120f * (i % 5) - 240f, 60f - 140f * (i / 5), 0f), ten, "IconButtonCB");
			ten.m_getGashaIconButton[i] = icon.GetComponent<UIButton>();
			ten.m_getGashaIconLongPress[i] = icon.AddComponent<LongPressDelegate>();
			foreach (Component part in new Component[] { ten.m_getGashaIconTextureList[i], ten.m_getGashaIconABtextureList[i], ten.m_gatGashaIconEffect[i].transform })
				part.transform.SetParent(icon.transform, false);
		}
		// the battle's UI root at NGUI's scale for a 720-high UI (its widgets sized in pixels, the screen two units high), apart
		// from the map, so that what its camera shows and touches is the UI alone
		Transform uiRoot = Resources.Load<GameObject>("Scene/OfflineActionScene").transform.Find("UIRoot");
		uiRoot.localScale = Vector3.one * (2f / 720f);
		uiRoot.localPosition = new Vector3(0f, -10000f, 0f);
		// the battle's buttons on the screen's right, as NGUI buttons (a collider, the handler the prefab wires): the special
		// attack below, the auto switch's two faces above (the switch sits in the UI)
		SPButton sp = uiRoot.GetComponentsInChildren<SPButton>(true)[0];
		TouchButton(sp.gameObject, new Vector3(520f, -250f, 0f), sp, "SP_Invocation");
		ControlSwitch auto = uiRoot.parent.GetComponentsInChildren<ControlSwitch>(true)[0];
		GameObject attack = new GameObject("AttackButtons");	// the two as one group the layout edit drags (its collider over both, on in the edit only)
		attack.transform.SetParent(sp.transform.parent, false);
		sp.transform.SetParent(attack.transform, false);
		auto.transform.SetParent(sp.transform.parent, false);
		foreach (GameObject face in new[] { auto.m_autoButton, auto.m_manualButton }) TouchButton(face, new Vector3(520f, 250f, 0f), auto, "ButtonPress");
		BoxCollider group = attack.AddComponent<BoxCollider>();
		group.center = new Vector3(520f, 0f, 0f);
		group.size = new Vector3(120f, 620f, 1f);
		attack.AddComponent<FreeLayoutButtons>().m_buttons = new[] { sp.gameObject, auto.m_autoButton, auto.m_manualButton };
		// the layout edit's other pieces: the move pad round its sprite, a team plate (its collider on in the edit only)
		FreeLayoutPad pad = uiRoot.GetComponentInChildren<FreeLayoutPad>();
		pad.m_padSprite = pad.transform.Find("FirstMovePad").GetComponent<UISprite>();
		pad.GetComponent<BoxCollider>().size = new Vector3(200f, 200f, 1f);
		BoxCollider plate = Asset("Prefabs/Action/PhotonPlayerSet/m_simpleInformationPrefab").AddComponent<BoxCollider>();
		plate.size = new Vector3(180f, 80f, 1f);
		plate.enabled = false;
		new GameObject("SpecialEffect").transform.parent = home.m_teamIconPrefab.transform;	// the unit icon's effect child
		home.m_hintStartPrefab.AddComponent<TickerUpdate>().m_id = (int)SceneNo.MyPage;	// the hint starter names its screen (HintParameter.m_sceneNo)
		// each list's tab-change slide (a tween each way; its end builds the next tab): the owned and sale lists, the enhance
		// base and material lists, the customize base list; and its screen's slide, the roots it registers with the screen
		// switch (group 0 in from off its edge, group 1 out: the in's end finishes the screen's showing)
		foreach (string path in new[] { "Prefabs/SelectListTypeB", "Scene/EnhanceBaseListScene/m_listPrefab", "Scene/EnhanceMaterialListScene",
			"Scene/CustomizeBaseListScene/m_listPrefab" }) {
			SelectListTypeB list = Asset(path).GetComponentsInChildren<SelectListTypeB>(true)[0];
			// an icon row: its collider, long press and click on one object (a touch's press and click reach the same row)
			GameObject rowPrefab = list.m_unitListItemPrefab;
			rowPrefab.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			OnPressEvent press = rowPrefab.AddComponent<OnPressEvent>();	// (first: the row's script takes the one on its object)
			rowPrefab.AddComponent<UnitIconListItem>().m_onPressEvent = press;
			list.m_listgrid.SetParent(list.m_listRoot.transform, false);	// the rows in the list (hidden under a unit's detail)
			// a part's info dialog, shut until a row opens it: its window (the open and close tween) holds the part's picture, status
			// and buttons, each of these calling its handler (its back button the dialog's close)
			list.m_dialogTw.transform.SetParent(list.m_dialogObj.transform, false);
			foreach (GameObject part in new[] { list.m_dialogTexture.gameObject, list.m_partStatus, list.m_lockButton, list.m_selectButton, list.m_detailButton, list.m_backButton })
				part.transform.SetParent(list.m_dialogTw.transform, false);
			list.m_partValue.transform.SetParent(list.m_partStatus.transform, false);
			list.m_lockText.transform.SetParent(list.m_lockButton.transform, false);
			foreach (KeyValuePair<GameObject, string> b in new Dictionary<GameObject, string> {
				{ list.m_lockButton, "OnLockButton" }, { list.m_detailButton, "OnDetailButton" }, { list.m_backButton, "OnDiaLogBackButton" } })
				b.Key.AddComponent<UIButton>().onClick.Add(new EventDelegate(list, b.Value));
			list.m_dialogObj.SetActive(false);
			GameObject slide = new GameObject("m_tabChangeMoveObj");
			slide.transform.parent = list.transform;
			foreach (int g in new[] { 0, 1 }) { TweenPosition tw = slide.AddComponent<TweenPosition>(); tw.tweenGroup = g; tw.enabled = false; }
			list.m_tabChangeMoveObj = new[] { slide };
			foreach (KeyValuePair<GameObject, Vector3> root in new Dictionary<GameObject, Vector3> { { list.m_topRoot.gameObject, new Vector3(0f, 200f, 0f) },
				{ list.m_centerRoot.gameObject, new Vector3(1000f, 0f, 0f) }, { list.m_bottomRoot, new Vector3(0f, -200f, 0f) } })
				foreach (int g in new[] { 0, 1 }) {
					TweenPosition tw = root.Key.AddComponent<TweenPosition>();
					tw.tweenGroup = g;
					tw.from = root.Key.transform.localPosition + (g == 0 ? root.Value : Vector3.zero);
					tw.to = root.Key.transform.localPosition + (g == 0 ? Vector3.zero : root.Value);
					tw.enabled = false;
				}
		}
		// the option screen's sliders call its handlers on a change; the quest cache slider has a step a cache level (0-3, MissionManager)
		OptionSetting option = Resources.Load<GameObject>("Scene/OptionScene").GetComponentsInChildren<OptionSetting>(true).First();
		option.m_bgmSlider.onChange.Add(new EventDelegate(option, "ChangeBgmVolume"));
		option.m_seSlider.onChange.Add(new EventDelegate(option, "ChangeSeVolume"));
		option.m_questCacheSlider.onChange.Add(new EventDelegate(option, "ChangeQuestCacheLevel"));
		option.m_questCacheSlider.numberOfSteps = 4;
		// the sort window's list: the grid of rows in the scroll view's panel, which sits the rows' offset (SortWindow.m_sc_offset)
		// above the window; centring a row moves the panel, whose height tells the row chosen
		SortWindow sort = Resources.Load<GameObject>("Prefabs/SortWindow").GetComponent<SortWindow>();
		sort.m_listPanel.AddComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		sort.m_listPanel.transform.localPosition = new Vector3(0f, 60f, 0f);
		sort.m_listgrid.transform.SetParent(sort.m_listPanel.transform, false);
		// the table packs, read with the DB on memory off: "CsvbPack" (the tables and the skill-name font, by name) and a
		// "LocaleList<language>" pack a language (its table first)
		Object[] tables = Directory.GetFiles(Path.Combine(EngineHost.ResourcesPath, "GameParameters"), "*.bytes").OrderBy(f => f)
			.Select(f => (Object)Resources.Load<TextAsset>("GameParameters/" + Path.GetFileNameWithoutExtension(f))).ToArray();
		Resources.Load<GameObject>("AssetBundle/CsvbPack").GetComponent<FilePack>().m_files = tables.Concat(new[] { Resources.Load<Font>(CsvbManager.m_spSkillNameFontPath) }).ToArray();
		foreach (Object t in tables.Where(t => t.name.StartsWith("LocaleList"))) Resources.Load<GameObject>("AssetBundle/" + t.name).GetComponent<FilePack>().m_files = new[] { t };
		// the hint speaker's picture and window tweens start from a place of their own (PilotAndWords keeps the thumbnail at its scale)
		foreach (string words in new[] { "Prefabs/HintPilotAndWords/m_leaderWords", "Prefabs/ChroniclePilotAndWords/m_leaderWords", "Prefabs/SPPilotAndWords/m_leaderWords" })
			foreach (TweenTransform tw in Asset(words).GetComponentsInChildren<TweenTransform>(true))
				tw.from = Resources.Load<GameObject>(words + "/" + tw.name + "/from").transform;
		// the unit models' animator controllers: the weapon arm raised to aim while firing (layer 1), lowered when not
		foreach (string unit in Prefabs.Where(l => l.StartsWith("AssetBundle/MSM")).Select(l => l.Split(':')[0])) {
			RuntimeAnimatorController arm = Resources.Load<GameObject>(unit).GetComponent<Animator>().runtimeAnimatorController;
			arm.AddBoolTransition(1, "Fire", true, "Aim");
			arm.AddBoolTransition(1, "Fire", false, "Idle");
			// and its gun's muzzle node (where the shot's effect plays and the shot starts), at the arm ahead of the body
			Transform muzzle = Resources.Load<GameObject>(unit + "/Ef_muzzle_00").transform;
			muzzle.name = "Ef_muzzle_00";
			muzzle.parent = Resources.Load<GameObject>(unit).transform;
			muzzle.localPosition = new Vector3(0.5f, 2f, 1.5f);
		}
		// a reward row's special-clear unit icon (its own), hidden until SpecialClearLayout shows it: the result's rows and the mission details'
		foreach (string item in new[] { "Scene/MissionResultScene/m_rewardListItem", "Prefabs/MissionDetails/m_rewardListItem" })
			Asset(item).AddComponent<RewardListItem>().m_unitIcon.gameObject.SetActive(false);
		// the drop item's picture: its renderer's material holds the item atlas (DropItem.SetUV reads the texture's size)
		Resources.Load<GameObject>("Scene/OfflineActionScene").GetComponentInChildren<DropItemManager>().m_dropItemPrefab.GetComponentInChildren<Renderer>().sharedMaterial.mainTexture = new Texture2D(256, 256);
		// the device's back key (BackKey) on the button it stands for, whose click it presses: the title board's back button with its
		// controller (the ready in a multiplay room suspends both); the result's OK, its friend dialog's OK and its guest dialog's cancel,
		// the pause's background (the layout edit's end), the rental dialog's cancel, the repair dialog's check window's cancel (its
		// window's opening, off until the check opens, ends in CheckWindowTweenFinish, which turns the key on). Those the code turns on
		// as their dialog opens start off.
		TitleBoard board = Resources.Load<GameObject>("Prefabs/TitleBoard").GetComponent<TitleBoard>();
		GameObject back = new GameObject("m_backButton");
		back.transform.SetParent(board.transform, false);
		back.AddComponent<BackKey>();
		board.m_backButtonController = back.AddComponent<UIButtonControllerScript>();
		board.m_backButton = back.AddComponent<UIButton>();
		// its item (team) and comment buttons alike, on the board (hidden with it on the screens without one): SetButtonType and
		// ItemButtonSuspend hide and hold the controller, Start wires the button
		GameObject itemB = new GameObject("m_itemButton"), commentB = new GameObject("m_commentButton");
		itemB.transform.SetParent(board.m_boardObj.transform, false);
		commentB.transform.SetParent(board.m_boardObj.transform, false);
		board.m_itemBController = itemB.AddComponent<UIButtonControllerScript>();
		board.m_itemButton = itemB.AddComponent<UIButton>();
		board.m_commentBController = commentB.AddComponent<UIButtonControllerScript>();
		board.m_commentButton = commentB.AddComponent<UIButton>();
		result.m_okButtonBackKey = result.m_okButton.AddComponent<BackKey>();
		pause.m_bg_BackKey = pause.m_background.AddComponent<BackKey>();
		foreach (KeyValuePair<BackKey, EventDelegate> k in new Dictionary<BackKey, EventDelegate> {
			{ result.m_okButtonBackKey, new EventDelegate(result, "OnSkip") }, { result.m_friendDialogBackKey, new EventDelegate(result, "FriendDialogOkButtonCB") },
			{ result.m_guestDialogBackKey, new EventDelegate(result, "GuestDialogCancelButtonCB") }, { pause.m_bg_BackKey, new EventDelegate(pause, "LayoutFinish") },
			{ rental.m_dailogCancelButtonBackKey, new EventDelegate(rental, "CancelButtonCB") },
			{ repair.m_checkWindowBackKey, new EventDelegate(repair, "CheckDialogCancelButtunCB") } }) {
			k.Key.gameObject.AddComponent<UIButton>().onClick.Add(k.Value);
			k.Key.enabled = k.Key == result.m_okButtonBackKey;
		}
		repair.m_checkTweenScale.enabled = false;
		repair.m_checkTweenScale.onFinished.Add(new EventDelegate(repair, "CheckWindowTweenFinish"));
		// and the buttons the code gives a back key as their dialog opens (the one on them, or one it adds), each its own click: the
		// sortie screen's dialogs' cancel and close (the sortie question's, the friend's and the support request's, the repair's and its
		// result's, the unit's and the pilot's menus), the repair dialog's close, the gacha card's OK (both gacha plays')
		GashaGetPlay[] card = { Resources.Load<GameObject>("Scene/GashaGetPlayScene").GetComponent<GashaGetPlay>(), gasha.m_gashaGetPlay };
		foreach (KeyValuePair<UIButton, EventDelegate> k in new Dictionary<UIButton, EventDelegate> {
			{ sortie.m_confirmDialogButtons[1], new EventDelegate(sortie, "ConfirmCancelButtonCB") }, { sortie.m_friendDialogButtons[1], new EventDelegate(sortie, "FriendDialgCancelButtonCB") },
			{ sortie.m_requestDialogButtons[2], new EventDelegate(sortie, "RequestSupportDialogCancelButtonCB") }, { sortie.m_repairDialogButtons[4], new EventDelegate(sortie, "CloseRepairDialog") },
			{ sortie.m_repairResultDialogButtons[0], new EventDelegate(sortie, "CloseRepairResultDialog") },
			{ sortie.m_unitMenuDialogButtons[3], new EventDelegate(sortie, "CloseUnitMenuDialog") }, { sortie.m_pilotMenuDialogButtons[1], new EventDelegate(sortie, "ClosePilotMenuDialog") },
			{ repair.m_closeButton, new EventDelegate(repair, "CloseDialogButtonCB") },
			{ card[0].m_okButton.gameObject.AddComponent<UIButton>(), new EventDelegate(card[0], "OkButton") },
			{ card[1].m_okButton.gameObject.AddComponent<UIButton>(), new EventDelegate(card[1], "OkButton") } })
			k.Key.onClick.Add(k.Value);
	}

	static void TouchButton(GameObject go, Vector3 at, MonoBehaviour target, string method)
	{
		go.transform.localPosition = at;
		go.AddComponent<BoxCollider>().size = new Vector3(120f, 120f, 1f);
		go.AddComponent<UIButton>().onClick.Add(new EventDelegate(target, method));
	}

	// A prefab by its Resources path; "path/m_field" is what that field of the prefab's script holds: a GameObject field
	// holds a prefab of its own (not a child), a script field an object inside the prefab.
	static GameObject Asset(string path)
	{
		int i = path.LastIndexOf("/m_");
		if (i < 0) return Resources.Load<GameObject>(path);
		MonoBehaviour owner;
		FieldInfo f = Field(path, out owner);
		object v = f.GetValue(owner);
		GameObject go = v as GameObject ?? ((Component)v).gameObject;
		if (f.FieldType == typeof(GameObject)) go.transform.parent = null;
		return go;
	}

	static FieldInfo Field(string path, out MonoBehaviour owner)
	{
		int i = path.LastIndexOf("/m_");
		string name = path.Substring(i + 1);
		owner = Asset(path.Substring(0, i)).GetComponentsInChildren<MonoBehaviour>(true).First(c => c.GetType().GetField(name) != null);
		return owner.GetType().GetField(name);
	}

	static void DebugStart()
	{
		DebugGameStartScene d = Placeholder("DebugGameStart", null).AddComponent<DebugGameStartScene>();
		d.m_startScene = SceneNo.Title;
		d.m_urlListPanel.transform.parent = d.m_urlListRoot.transform;	// the server list's panel sits in the root that opens and closes it
		foreach (string[] p in DebugToggles.Select(t => t.Split(':')))
			((UIToggle)typeof(DebugGameStartScene).GetField(p[0]).GetValue(d)).onChange.Add(new EventDelegate(d, p[1]));
	}

	// What the test scenes hold that a blank placeholder cannot guess: the lists their code indexes by hand, the scene's other scripts.
	static readonly Dictionary<string, Action<Component>> TestSceneData = new Dictionary<string, Action<Component>> {
		{ "TestScript", c => ((TestScript)c).m_products = new[] { "coin_100", "coin_500", "coin_1200", "coin_2500", "coin_5000" } },
		{ "TestBattleScript", c => ((TestBattleScript)c).m_uiPilotTextureArray = ((TestBattleScript)c).m_uiPilotTextureArray.Take(3).ToArray() },
		{ "AssetBundleTestScript", c => new GameObject("AssetBundleLoadWrapper").AddComponent<AssetBundleLoadWrapperScript>() },	// the scene's loader
		{ "DiaLogTestScript", c => ((DiaLogTestScript)c).m_diaLogPrefab.SetActive(false) },	// the dialog is closed until OpenWindow shows it
		{ "SceneAttachTestScript", c => {
			new GameObject("RuntimeAttachAnimation").AddComponent<RuntimeAttachAnimationScript>();	// the animator cache the test asks
			new GameObject("AnimatorName").AddComponent<UIInput>().onChange.Add(new EventDelegate((MonoBehaviour)c, "ChangeAnimatorNameCB")); } },	// its name's input
		{ "AssetBundleTest", c => {	// the menu it reads, under the root's UIRootMenu (ScenePrefabOption's): its two pictures and two buttons
			c.gameObject.AddComponent<ScenePrefabOption>();
			Transform menu = new GameObject("UIRootMenu").transform;
			menu.parent = SceneManager.Ref.transform;
			foreach (string n in new[] { "Thumbnail", "Picture", "Change", "CacheClear" }) {
				GameObject w = new GameObject(n);
				w.transform.parent = menu;
				if (n.StartsWith("C")) w.AddComponent<UIButton>(); else { w.AddComponent<UITexture>(); w.AddComponent<AssetBundleTexture>(); }
			} } },
		{ "TestBattle2Script", c => ((TestBattle2Script)c).m_uiPilotTextureArray = ((TestBattle2Script)c).m_uiPilotTextureArray.Take(3).ToArray() },
	};

	// A test scene that no SceneNo reaches (a scene file of its own): a fresh level whose root carries the game's script of that name.
	static bool LoadTestScene(string name)
	{
		Type t = GameType(name);
		if (t == null) return false;
		EngineHost.AddScene(name, () => {
			Component c = Placeholder("Scene/" + name, null).AddComponent(t);
			if (TestSceneData.ContainsKey(name)) TestSceneData[name](c);
		});
		EngineHost.LoadScene(name);
		return true;
	}

	// One script line: frames N | click Type.Method | tap Name [N] | touch X Y [N] [X2 Y2] | touch Name [N] [DX DY] | type Name text
	// (or a slider's value) | gui Label | screen | scene Type.
	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Console.WriteLine("> " + line);
		bool ok;
		try { ok = Do(line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries)); }
		catch (Exception e) { ok = false; Console.WriteLine((e.InnerException ?? e).ToString()); }	// as Unity logs a handler's exception
		if (!ok) Console.WriteLine("host: nothing took '" + line + "'");
		return ok;
	}

	// With no active instance: a script of the current screen that is hidden, as a prefab's button wired to it still calls it.
	static bool ClickHidden(string typeName, string method)
	{
		Type t = GameType(typeName);
		if (t == null || SceneManager.currentSceneObject == null) return false;
		Component c = SceneManager.currentSceneObject.GetComponentsInChildren(t, true).FirstOrDefault();
		MethodInfo m = c == null ? null : t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
		if (m == null) return false;
		m.Invoke(c, null);
		return true;
	}

	// tap Name N: the N-th (from 1, in the order made) active object of that name, as a touch on it would.
	static bool TapNth(string name, int n)
	{
		GameObject go = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).Skip(n - 1).FirstOrDefault();
		if (go == null) return false;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}

	// touch X Y [N] [X2 Y2] | touch Name [N] [DX DY]: a finger pressed at that point (or on that object), held N frames
	// (moving to X2 Y2, or by DX DY), then lifted.
	static bool Touch(string[] a)
	{
		float x, y;
		bool point = a.Length >= 2 && float.TryParse(a[0], out x) && float.TryParse(a[1], out y);
		float[] n = a.Skip(point ? 0 : 1).Select(float.Parse).ToArray();
		int at = point ? 2 : 0, frames = n.Length - at == 1 || n.Length - at == 3 ? (int)n[at++] : 1;
		if (!point) return EngineHost.Touch(a[0], frames, n.Length > at ? new Vector2(n[at], n[at + 1]) : Vector2.zero);
		Vector2 from = new Vector2(n[0], n[1]);
		EngineHost.Touch(from, n.Length > at ? new Vector2(n[at], n[at + 1]) : from, frames);
		return true;
	}

	// key Name: that device key (KeyCode) pressed for one frame (GetKeyDown in that frame), then let go (GetKeyUp in the next).
	static bool Key(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, out key)) return false;
		Input.SetKey(key, true);
		EngineHost.RunFrames(1);
		Input.SetKey(key, false);
		return true;
	}

	static bool Do(string[] w)
	{
		string rest = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : "";
		switch (w[0]) {
		case "frames": EngineHost.RunFrames(int.Parse(rest)); return true;
		case "click":
			string[] a = rest.Split(' ');	// click Type.Method [argument...]: a handler the prefab wires with arguments
			return EngineHost.Click(a[0].Substring(0, a[0].LastIndexOf('.')), a[0].Substring(a[0].LastIndexOf('.') + 1), a.Skip(1).ToArray())
				|| (a.Length == 1 && ClickHidden(a[0].Substring(0, a[0].LastIndexOf('.')), a[0].Substring(a[0].LastIndexOf('.') + 1)));
		case "tap": int nth; return w.Length > 2 && int.TryParse(w[2], out nth) ? TapNth(w[1], nth) : EngineHost.Tap(rest);	// (a label may hold spaces)
		case "type":
			GameObject go = EngineHost.FindActive(w[1]);
			UnityEngine.UI.Text text = go == null ? null : go.GetComponents<UnityEngine.UI.Text>().FirstOrDefault();	// a uGUI field
			UIProgressBar slider = go == null ? null : go.GetComponents<UIProgressBar>().FirstOrDefault();	// a slider dragged to that value
			if (slider != null) { slider.value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture); return true; }
			UIInput input = go == null || text != null ? null : go.GetComponent<UIInput>();
			if (text != null) text.text = w.Length > 2 ? w[2] : "";
			if (input != null) input.value = w.Length > 2 ? w[2] : "";
			return input != null || text != null;
		case "touch": return Touch(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
		case "gui": EngineHost.PressGui(rest); return true;
		case "screen": Console.Write(EngineHost.Screen()); return true;
		case "scene": return LoadTestScene(rest);
		case "key": return Key(rest);
		}
		return false;
	}
}
