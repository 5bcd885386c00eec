// The start: builds the first scene (release or debug) on the engine stand-in, then runs a script.
// dotnet run --project host -- [--debug] [--server URL] [script]
using System;
using System.IO;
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
		"GlobalBackGroundManager", "ResidentUIManager", "ShortCutKeys", "ScreenSwitchingDirecting", "ScreenEffectScript", "BillingManager", "RegularUpdateAccess" };

	// What prefabs hold that a blank placeholder cannot guess: "path: scripts" (a scene gets a child for each script), or
	// "path|child/path#Tag: components" for a named (and tagged) object inside it that the code finds by name or tag
	// ("path|child/path/: scripts": a child of it for each script);
	// "-field" after a script: a field (or array) the prefab leaves empty for the code to set (no blanks there).
	static readonly string[] Prefabs = {
		"Scene/OfflineActionScene: PhotonRoomManager PhotonStageManager MissionManager PauseSwitch SpecialPause ChronicleManager ControlSwitch"
			+ " DropItemManager GlobalGameTimeManager GlobalReferenceManager EffectManager SPAttackInfoManager TargetMarkerManager",
		"Scene/OfflineActionScene|GameCamera#GameCamera: PlayerCamera -m_player -m_lookObjects -m_cameraDirectional", "Scene/OfflineActionScene|GameCamera/MainCamera#MainCamera: Camera",
		"Scene/OfflineActionScene|CharacterManager: ", "Scene/OfflineActionScene|EnemyCharacter: ", "Scene/OfflineActionScene|SimpleInformations: ",
		"Scene/OfflineActionScene|UIRoot/Camera#UICamera: Camera UICamera", "Scene/OfflineActionScene|Canvas#Canvas: UI.CanvasScaler",
		"Scene/OfflineActionScene|Canvas/CanvasCamera#CanvasCamera: Camera",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/: QuestGuide StartProcess ClearProcess FailedProcess TimeOverProcess PauseMenu"
			+ " QuickRepairCapsule SupportAttack RareEnemyCheckBox DamageInscription SPButton MSChangeScript",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad/FirstMovePad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/MovePad/SecondMovePad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/AttackPad/FirstAttackPad: UISprite",
		"Scene/OfflineActionScene|UIRoot/Camera/Anchor/AttackPad/SecondAttackPad: UISprite",
		"Scene/MyPageScene: FastUserInformation",
		"Prefabs/Action/GameCameraDirectional|Pivot/Camera: Camera Animator",
		"Room|Map01_Floor: MeshRenderer BoxCollider",	// the random map's floor chip (the quest's map type names the prefab)
		"Scene/OfflineActionScene|PlayersInformation: ",
		// the units mission zero uses: a model carries its animator and aiming script (the code adds the rest)
		"AssetBundle/MSM200302: Animator ActionAiming FastShadow", "AssetBundle/MSM200308: Animator ActionAiming FastShadow",
		"AssetBundle/MSM900001: Animator ActionAiming FastShadow", "AssetBundle/MSM900002: Animator ActionAiming FastShadow",
		"Prefabs/Action/PhotonPlayerSet: PhotonPlayerSet", "Prefabs/Action/PhotonEnemySet: PhotonEnemySet",
		"Prefabs/Action/PhotonStageObject: PhotonStageObject" };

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
		EngineHost.AddScene("Boot", () => {
			GameObject root = new GameObject("Main");
			root.SetActive(false);	// the inspector fields are set before Awake
			AppMainScript app = root.AddComponent<AppMainScript>();
			foreach (FieldInfo f in typeof(AppMainScript).GetFields().Where(f => f.FieldType == typeof(Object) && f.Name.EndsWith("File")))
				f.SetValue(app, Resources.Load<TextAsset>("AppSettings/" + f.Name.Substring(2, f.Name.Length - 6)));
			root.AddComponent<CsvbManager>();
			root.AddComponent<SceneManager>().m_startSceneNo = debug ? SceneNo.Invalid : SceneNo.Title;
			root.AddComponent<SetDefaultServerURL>().m_defaultURL = serverUrl;
			root.SetActive(true);
			foreach (Type t in Residents.Select(GameType).Where(t => t != null)) Placeholder("Resident/" + t.Name, root.transform).AddComponent(t);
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
		EngineHost.BarePaths.AddRange(new[] { "AssetBundle/MSM", "Scene/OfflineActionScene/GameCamera", "Prefabs/Action/GameCameraDirectional" });
		foreach (string[] p in Prefabs.Select(l => l.Split(':'))) {
			string[] path = p[0].Split('|', '#');
			GameObject prefab = Resources.Load<GameObject>(path[0]), node = prefab;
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
			Component last = null;
			foreach (string word in p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (word.StartsWith("-")) {	// a field the prefab leaves empty (the code sets it at run time)
					FieldInfo f = last.GetType().GetField(word.Substring(1));
					object v = f.GetValue(last);
					foreach (object o in v is Array ? (Array)v : new[] { v })
						Object.DestroyImmediate((o is GameObject ? ((GameObject)o).transform : ((Component)o).transform).parent.gameObject);
					f.SetValue(last, v is Array ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : null);
					continue;
				}
				Type t = GameType(word);
				if (t == null) continue;
				if (!p[0].StartsWith("Scene/") || (p[0].Contains("|") && !path[1].EndsWith("/"))) { last = node.AddComponent(t); continue; }
				GameObject child = Resources.Load<GameObject>(at + "/" + t.Name);
				child.transform.parent = node.transform;
				last = child.AddComponent(t);
			}
		}
	}

	static void DebugStart()
	{
		DebugGameStartScene d = Placeholder("DebugGameStart", null).AddComponent<DebugGameStartScene>();
		d.m_startScene = SceneNo.Title;
		foreach (string[] p in DebugToggles.Select(t => t.Split(':')))
			((UIToggle)typeof(DebugGameStartScene).GetField(p[0]).GetValue(d)).onChange.Add(new EventDelegate(d, p[1]));
	}

	// One script line: frames N | click Type.Method | tap Name | type Name text | gui Label | screen.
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

	static bool Do(string[] w)
	{
		string rest = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : "";
		switch (w[0]) {
		case "frames": EngineHost.RunFrames(int.Parse(rest)); return true;
		case "click": return EngineHost.Click(rest.Substring(0, rest.LastIndexOf('.')), rest.Substring(rest.LastIndexOf('.') + 1));
		case "tap": return EngineHost.Tap(rest);
		case "type":
			GameObject go = EngineHost.FindActive(w[1]);
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input != null) input.value = w.Length > 2 ? w[2] : "";
			return input != null;
		case "gui": EngineHost.PressGui(rest); return true;
		case "screen": Console.Write(EngineHost.Screen()); return true;
		}
		return false;
	}
}
