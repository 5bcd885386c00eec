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
		"GlobalBackGroundManager", "ResidentUIManager", "ScreenSwitchingDirecting", "ScreenEffectScript", "BillingManager", "RegularUpdateAccess",
		"UIWebViewScript" };

	// What prefabs hold that a blank placeholder cannot guess: "path: scripts" (a scene gets a child for each script).
	static readonly string[] Prefabs = {
		"Scene/OfflineActionScene: MissionManager PhotonStageManager PhotonRoomManager PauseSwitch SpecialPause ChronicleManager ControlSwitch"
			+ " QuestGuide StartProcess ClearProcess FailedProcess TimeOverProcess DropItemManager GlobalGameTimeManager GlobalReferenceManager"
			+ " EffectManager SPAttackInfoManager",
		"Scene/MyPageScene: FastUserInformation",
		"Prefabs/Action/PhotonPlayerSet: PhotonPlayerSet", "Prefabs/Action/PhotonEnemySet: PhotonEnemySet",
		"Prefabs/Action/PhotonStageObject: PhotonStageObject", "Prefabs/TeamRepair: TeamRepair", "Prefabs/TeamTop: TeamTop",
		"Prefabs/OtherMenuTop: OtherMenuTop", "Prefabs/ShopTop: ShopTop", "Scene/OptionScene: OptionSetting", "Scene/ItemListScene: OutGameItemList",
		"Scene/EnhanceBaseListScene/m_listPrefab: SelectListTypeB" };

	// Prefab fields a blank cannot stand for: "Owner.m_field: path" holds that prefab, "Owner.m_field: N" an array of N blanks
	// ("Owner.*: N" every array of Owner).
	static readonly string[] PrefabFields = { "TitleBoard.m_teamRepairDialogPrefab: Prefabs/TeamRepair",
		"ShortCutKeys.m_teamTopPrefab: Prefabs/TeamTop", "ShortCutKeys.m_otherMenuTopPrefab: Prefabs/OtherMenuTop",
		"TeamOrganization.m_arrowObj: 2", "TeamOrganization.m_listRoot: 2", "TeamOrganization.m_switchButtonText: 2",
		"ArrowButton.m_button: 2", "ArrowButton.m_buttonBoxCol: 2", "ArrowButton.m_buttonCont: 2", "ArrowButton.m_dummySprite: 2",
		"TeamListItem.*: 6", "ShortCutKeys.m_shopTopPrefab: Prefabs/ShopTop",
		// the gacha: a capsule a result item (one in the single-draw rig, ten in the other), a name plate a rarity
		// (GashaGetPlay.Rare), ten stars on the card; the rarity (and range) marks' sprite names by rarity (battle type)
		"GashaDirecting.m_capsuleHalf: 1", "GashaDirecting.m_capsuleHalf10: 10", "GashaGetPlay.m_rarityNameObj: 5", "GashaGetPlay.m_starObjects: 10",
		"GashaGetPlay.m_rarityTexNameBottom: 6", "UnitInfo.m_rarityTexNameBottom: 6", "UnitInfo.m_rangeTexNameBottom: 4", "PilotInfo.m_rarityTexNameBottom: 6" };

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
			// the web view's root (its child 0) with the "NowLoading" widgets
			new GameObject("NowLoading").transform.parent = Object.FindObjectOfType<UIWebViewScript>().transform;
			if (debug) DebugStart();
		});
		Dress();
		EngineHost.LoadScene("Boot");
	}

	static Type GameType(string name)
	{
		Type t = Type.GetType(name + ", Game");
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
		foreach (string[] p in Prefabs.Select(l => l.Split(':'))) {
			GameObject prefab = Asset(p[0]);
			foreach (Type t in p[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(GameType).Where(t => t != null)) {
				if (!p[0].StartsWith("Scene/") || !p[0].EndsWith("Scene")) { prefab.AddComponent(t); continue; }
				GameObject child = Resources.Load<GameObject>(p[0] + "/" + t.Name);
				child.transform.parent = prefab.transform;
				child.AddComponent(t);
			}
		}
		EngineHost.PrefabFields.Clear();
		foreach (string[] p in PrefabFields.Select(l => l.Split(':'))) EngineHost.PrefabFields[p[0]] = p[1].Trim();
		// the footer menus' rows (the handlers go by these labels)
		TeamTop team = Resources.Load<GameObject>("Prefabs/TeamTop").GetComponent<TeamTop>();
		team.m_listMenu = new[] { "チーム編成", "強化", "開発", "リスト", "売却" };
		OtherMenuTop other = Resources.Load<GameObject>("Prefabs/OtherMenuTop").GetComponent<OtherMenuTop>();
		other.m_listMenu = new[] { "図鑑", "オプション", "アイテム一覧", "ユーザー情報", "フレンド", "引き継ぎ情報", "リスト", "Language" };
		other.m_listNum = other.m_listMenu.Length;
		Resources.Load<GameObject>("Prefabs/ShopTop").GetComponent<ShopTop>().m_listMenu = new[] { "ガシャ", "ハロコイン購入", "アイテム購入", "プレゼントBOX", "交換所" };
		// the title's four "touch" texts
		Title title = Resources.Load<GameObject>("Scene/TitleScene").GetComponent<Title>();
		title.m_touchTextObj = Enumerable.Range(0, 4).Select(i => new GameObject("m_touchText" + i)).ToArray();
		foreach (GameObject go in title.m_touchTextObj) go.transform.parent = title.transform;
	}

	// A prefab by its Resources path; "path/m_field" is the prefab held in that field of the prefab's script (a prefab of its own, not a child).
	static GameObject Asset(string path)
	{
		int i = path.LastIndexOf("/m_");
		if (i < 0) return Resources.Load<GameObject>(path);
		string name = path.Substring(i + 1);
		GameObject field = Asset(path.Substring(0, i)).GetComponents<MonoBehaviour>().Select(c => c.GetType().GetField(name) == null ? null : c.GetType().GetField(name).GetValue(c))
			.OfType<Object>().Select(o => o as GameObject ?? ((Component)o).gameObject).First();
		field.transform.parent = null;
		return field;
	}

	static void DebugStart()
	{
		DebugGameStartScene d = Placeholder("DebugGameStart", null).AddComponent<DebugGameStartScene>();
		d.m_startScene = SceneNo.Title;
		foreach (string[] p in DebugToggles.Select(t => t.Split(':')))
			((UIToggle)typeof(DebugGameStartScene).GetField(p[0]).GetValue(d)).onChange.Add(new EventDelegate(d, p[1]));
	}

	// One script line: frames N | click Type.Method | tap Name [N] | type Name text | gui Label | screen.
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

	static bool Do(string[] w)
	{
		string rest = w.Length > 1 ? string.Join(" ", w, 1, w.Length - 1) : "";
		switch (w[0]) {
		case "frames": EngineHost.RunFrames(int.Parse(rest)); return true;
		case "click":
			string[] a = rest.Split(' ');	// click Type.Method [argument...]: a handler the prefab wires with arguments
			return EngineHost.Click(a[0].Substring(0, a[0].LastIndexOf('.')), a[0].Substring(a[0].LastIndexOf('.') + 1), a.Skip(1).ToArray());
		case "tap": return w.Length > 2 ? TapNth(w[1], int.Parse(w[2])) : EngineHost.Tap(rest);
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
