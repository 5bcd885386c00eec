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
	// What the run wrote to the log (standard output: Debug.Log and the exceptions the engine reports).
	public readonly StringWriter Log = new StringWriter();
	readonly TextWriter m_stdout = Console.Out;

	public GameRun(bool debug)
	{
		Console.SetOut(Log);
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

	// The first day's login bonus window, as the prefab's dialog, OK button and hide tween would close it.
	public static readonly string[] CloseLoginBonus = { "click LoginBonus.DiaLogOKButtonCB", "frames 30", "click LoginBonus.OnOKButton", "frames 30",
		"click LoginBonus.HideFinish", "frames 60" };

	// The debug screen's start button, then the title's logo, touches and animation end (as the prefab's events would end them).
	public static readonly string[] StartThroughTitle = { "click DebugGameStartScene.OnPushStart", "frames 30", "click Title.GARRIREXLogoFadeEnd",
		"click Title.TouchScreen", "click Title.TouchScreen", "frames 30", "click Title.TouchScreen", "click Title.TouchAnimeEnd" };

	// As ToMyPage, up to the login bonus that MyPage shows a new player on the first day.
	public static GameRun ToLoginBonus(string name)
	{
		GameRun run = new GameRun(true);
		run.Do("frames 5", "tap m_toggleMissionZero");
		run.Do(StartThroughTitle);
		run.Do("frames 60", "click StartMenu.SwitchRegistration", "frames 30",
			"type m_userNameInput " + name, "click StartMenu.SwitchConfirmation", "frames 60", "click StartMenu.RegistrationComp", "frames 300");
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

	static void FreshGameStatics()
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

	// A touch on one of MyPage's 3D menu buttons (the label is the button's text), as its raycast handler passes it on.
	public void MyPageButton(string label)
	{
		MyPage page = UnityEngine.Object.FindObjectOfType<MyPage>();
		Assert.NotNull(page);
		typeof(MyPage).GetMethod("Select3DButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(page, new object[] { label });
	}

	public string Screen { get { return EngineHost.Screen(); } }

	public void Dispose()
	{
		Console.SetOut(m_stdout);
		Server.Dispose();
	}
}
