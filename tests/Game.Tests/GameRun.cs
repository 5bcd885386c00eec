using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One run of the game as the host starts it: a fresh engine, a fresh data folder and the server stand-in on a free port.
public sealed class GameRun : IDisposable
{
	public readonly GameServer.Server Server;
	readonly LogTee m_log = new LogTee(Console.Out);

	public GameRun(bool debug)
	{
		Console.SetOut(m_log);
		EngineHost.Reset();
		FreshGameStatics();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Server = GameServer.Server.Start(port, null);
		Program.Boot(debug, Server.Url);
	}

	// The debug start with mission zero marked cleared: a new player registers and lands on MyPage.
	public static GameRun ToMyPage(string name)
	{
		GameRun run = ToLoginBonus(name);
		run.Do(CloseLoginBonus);
		return run;
	}

	// The first day's login bonus window, closed by the prefab's dialog and OK button (then it slides out and is gone).
	public static readonly string[] CloseLoginBonus = { "click LoginBonus.DiaLogOKButtonCB", "frames 30", "click LoginBonus.OnOKButton", "frames 90" };

	// The debug screen's start button, then the title's logo, touches and animation end (as the prefab's events would end them).
	public static readonly string[] StartThroughTitle = { "click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd",
		"click Title.TouchScreen", "click Title.TouchScreen", "frames 30", "click Title.TouchScreen", "click Title.TouchAnimeEnd" };

	// The first download after registration: the Haro mini-game's Next button, its jump tween's end, the completion dialog's OK.
	public static readonly string[] HaroDownload = { "click LoadingHaro.PushNextButton", "frames 30", "click LoadingHaro.HAROJumpEnd", "frames 30",
		"tap OK", "frames 300" };

	// As ToMyPage, up to the login bonus that MyPage shows a new player on the first day.
	public static GameRun ToLoginBonus(string name)
	{
		GameRun run = new GameRun(true);
		run.Do("frames 5", "tap m_toggleMissionZero");
		run.Do(StartThroughTitle);
		run.Do("frames 60", "tap CheckBoxTerms", "tap m_buttonController", "frames 30",
			"type m_userNameInput " + name, "type m_passwordInput pass1234", "type m_repasswordInput pass1234", "frames 1", "tap m_regiOKButton", "frames 60", "click StartMenu.RegistrationComp", "frames 300");
		run.Do(HaroDownload);
		return run;
	}

	// The player starts the game again (debug start, mission zero toggled on, the debug screen's options as script lines) on the
	// same data folder and server, up to the title's end.
	public void Start(params string[] options)
	{
		EngineHost.Reset();
		Program.Boot(true, Server.Url);
		Do("frames 5");
		if (!StorageData.m_missionZeroClear) Do("tap m_toggleMissionZero");
		Do(options);
		Do(StartThroughTitle);
	}

	// As Start, and on until the screen after the title.
	public void Restart(params string[] options)
	{
		Start(options);
		Do("frames 300");
	}

	// A battle's opening (as the prefabs' tweens and animation events would end it), until the player can move.
	public static readonly string[] BattleOpening = { "frames 120", "click ConditionsPresented.ConditionsMoveEnd", "frames 90",
		"click StartProcess/PilotAndWords.LeaderWordsMoveEnd", "click ConditionsPresented.NextProgress", "frames 10",
		"click StartProcess/PilotAndWords.LeaderWordsHideEnd", "frames 10", "click MissionStartPanel.OpenWindowFinish", "frames 30",
		"click MissionStartPanel.WindowFadeOut", "frames 120" };

	// The app started again, as a new process, on the device whose saved data is in dataPath (another folder: another
	// device), the release start (or the debug start) against the same server; the title's lines follow (ReleaseStartTests.Title).
	public void StartApp(string dataPath, bool debug = false)
	{
		EngineHost.Reset();
		FreshGameStatics();
		EngineHost.DataPath = dataPath;
		Program.Boot(debug, Server.Url);
	}

	// A new process: the game's own static fields as their initialisers left them when the test assembly was loaded
	// (taken before any test ran), made again for each run: fresh empty collections and objects, copies of arrays;
	// read-only fields keep their object, emptied if it is a collection.
	static List<KeyValuePair<FieldInfo, Func<object>>> s_freshStatics;

	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void TakeFreshStatics()
	{
		s_freshStatics = new List<KeyValuePair<FieldInfo, Func<object>>>();
		foreach (Type t in typeof(StorageData).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)) {
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral)) {
				object v = f.GetValue(null);
				Func<object> fresh = () => v;
				if (v is Array a) { Array kept = (Array)a.Clone(); fresh = () => kept.Clone(); }
				else if (v != null && !(v is string) && !v.GetType().IsValueType && v.GetType().GetConstructor(Type.EmptyTypes) != null
					&& !(v is System.Collections.ICollection c && c.Count > 0)) fresh = () => Activator.CreateInstance(v.GetType());
				if (f.IsInitOnly) fresh = () => { v?.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(v, null); return v; };
				s_freshStatics.Add(new KeyValuePair<FieldInfo, Func<object>>(f, fresh));
			}
		}
	}

	internal static void FreshGameStatics()
	{
		foreach (KeyValuePair<FieldInfo, Func<object>> f in s_freshStatics) {
			object v = f.Value();
			if (!f.Key.IsInitOnly) f.Key.SetValue(null, v);
		}
	}

	public void Do(params string[] lines)
	{
		foreach (string line in lines) Assert.True(Program.Run(line), line);
	}

	public string Screen { get { return EngineHost.Screen(); } }

	// What the run logged so far (standard output, where Debug.Log writes).
	public string Log { get { return m_log.ToString(); } }

	// The run logged no exception (the engine's log of a script's, or a handler's, as the host prints it), but the first commit's own
	// FriendList.CreateList on the list a friend offer's accept or reject left (the badge update's late answer); else the first, with its stack.
	public void NoExceptionLogged()
	{
		string[] log = Log.Split('\n');
		Func<int, bool> own = n => n + 2 < log.Length && log[n].Contains("MissingReferenceException") && log[n + 2].Contains("at FriendList.CreateList()");
		int i = Array.FindIndex(log, l => l.Contains("Exception: "));
		while (i >= 0 && own(i)) i = Array.FindIndex(log, i + 1, l => l.Contains("Exception: "));
		Assert.True(i < 0, i < 0 ? "" : string.Join("\n", log.Skip(i).Take(6)));
	}

	// A run ends as its job's test passes only if it logged no exception on its path.
	public void Dispose()
	{
		Console.SetOut(m_log.Out);
		Server.Dispose();
		NoExceptionLogged();
	}

	// Standard output (where Debug.Log writes) passed on and kept.
	sealed class LogTee : TextWriter
	{
		public readonly TextWriter Out;
		readonly System.Text.StringBuilder m_text = new System.Text.StringBuilder();
		public LogTee(TextWriter o) { Out = o; }
		public override System.Text.Encoding Encoding { get { return Out.Encoding; } }
		public override void Write(char c) { m_text.Append(c); Out.Write(c); }
		public override void Write(char[] b, int i, int n) { m_text.Append(b, i, n); Out.Write(b, i, n); }
		public override void Write(string s) { m_text.Append(s); Out.Write(s); }
		public override string ToString() { return m_text.ToString(); }
	}
}
