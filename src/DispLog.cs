/*
 * Keeps an in-memory log of up to 200 leveled messages for an on-screen window, and can echo each
 * one to the Unity console. The five level helpers act only when AppMainScript.enableConsoleLog is
 * set. They go through _Push, which splits long text into 10000-character pieces that _Push2
 * enqueues. DrawLogWindow, called from a scene's OnGUI, lists entries at or above the selected
 * level in their colors. It sets a flag while iterating so that messages pushed during drawing are
 * dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>ログ.
/// </summary>
/// <notes>
/// ログ出力の利用方法
/// --------------------
/// DispLog.DrawLogWindow(...).....各シーンの OnGUI にいれてください
/// DispLog.V(...).................ログ出力(見づらい)
/// DispLog.D(...).................ログ出力
/// DispLog.I(...).................ログ出力(目立つ)
/// DispLog.W(...).................ログ出力(警告)
/// DispLog.E(...).................ログ出力(エラー)
/// </notes>
public class DispLog : MonoBehaviour
{
	private static int						LOG_MAX	= 200;
	
	/// <summary>
	/// Order matters: filtering compares the numeric values, and LOG_COLOR is indexed by them with
	/// one color per level before Max.
	/// </summary>
	public enum Level
	{
		Verbose,
		Debug,
		Information,
		Warning,		// エラーや警告
		Error,			// エラー
		
		Max,
	}
	
	private static UnityEngine.Color[] LOG_COLOR	= new UnityEngine.Color[]
													{
														UnityEngine.Color.gray,
														UnityEngine.Color.white,
														UnityEngine.Color.cyan,
														UnityEngine.Color.yellow,
														UnityEngine.Color.red
													};
	private struct LogData
	{
		public Level Level{ get; set;}
		public string Message{ get; set;}
	}
	
	private static Level					_logLevel			= Level.Debug;
	private static Queue<LogData>			_logQue				= new Queue<LogData>(LOG_MAX);
	private static UnityEngine.Vector2		_scrollPosition 	= UnityEngine.Vector2.zero;
	private static bool						_isNeedScrollReset 	= false;
	private static bool						m_dispFlag			= false;
	
	/// <summary>ログ gui.
	/// </summary>
	/// <param name='message'>Message.</param>
	/// <param name='isConsole'>Is console.</param>
	public static void V(string message, bool isConsole=true)
	{
		if( AppMainScript.enableConsoleLog ){
			_Push(Level.Verbose, message, isConsole);
		}
	}
	
	public static void D(string message, bool isConsole=true)
	{
		if( AppMainScript.enableConsoleLog ){
			_Push(Level.Debug, message, isConsole);
		}
	}
	
	public static void I(string message, bool isConsole=true)
	{
		if( AppMainScript.enableConsoleLog ){
			_Push(Level.Information, message, isConsole);
		}
	}
	
	public static void W(string message, bool isConsole=true)
	{
		if( AppMainScript.enableConsoleLog ){
			_Push(Level.Warning, message, isConsole);
		}
	}
	
	public static void E(string message, bool isConsole=true)
	{
		if( AppMainScript.enableConsoleLog ){
			_Push(Level.Error, message, isConsole);
		}
	}
	
	/// <summary>ログ gui.
	/// </summary>
	public static void	DrawLogWindow(UnityEngine.Rect drawArea)
	{
		if( !AppMainScript.enableConsoleLog ){
			return;
		}
		
		UnityEngine.GUI.Box(drawArea, string.Empty);
		
		UnityEngine.GUILayout.BeginArea(drawArea);
		if (UnityEngine.GUILayout.Button(_logLevel.ToString()))
		{
			// Cycles the filter level, wrapping from Error back to Verbose.
			_logLevel = (Level)((int)(_logLevel + 1) % (int)Level.Max);
			
			_isNeedScrollReset = true;
		}
		_scrollPosition = UnityEngine.GUILayout.BeginScrollView(_scrollPosition, true, true);
		int count = 0;
		UnityEngine.GUIStyle logStyle = new UnityEngine.GUIStyle();
		// While this flag is set, _Push2 discards new messages, so the queue is not changed while
		// it is being enumerated.
		m_dispFlag = true;
		foreach( LogData logData in _logQue ){
			if( (int)logData.Level >= (int)_logLevel ){
				logStyle.normal.textColor = LOG_COLOR[(int)logData.Level];
				UnityEngine.GUILayout.Label(string.Format("{0} {1}",
				                                          count.ToString(),
				                                          logData.Message),
				                            logStyle);
				++count;
			}
		}
		m_dispFlag = false;
		
		if (_isNeedScrollReset)
		{
			_isNeedScrollReset 	= false;
			// Scrolls to the last shown entry, assuming 20 pixels per row: 5 entries give y 80.
			_scrollPosition.y 	= (count <= 0) ? 0 : ((count - 1) * 20);
		}
		
		UnityEngine.GUILayout.EndScrollView();
		UnityEngine.GUILayout.EndArea();
	}
	
	private static void _Push(Level level, string message, bool isConsole)
	{
		// A 25000-character message becomes pieces of 10000, 10000 and 5000. A message of exactly
		// 10000 gives one full piece followed by an empty one. message must not be null.
		int splitNum = message.Length / 10000;
		List<string>	splited = new List<string>();
		int	byteCount;
		for( byteCount=0; byteCount<splitNum; byteCount++ ){
			splited.Add( message.Substring( 0, 10000 ) );
			message = UtilityScript.StringRemove( message, 0, 10000 );
		}
		splited.Add( message );
		
		foreach( string currentPushMessage in splited ){
			_Push2( level, currentPushMessage, isConsole );
		}
	}
	
	private static void _Push2(Level level, string message, bool isConsole)
	{
		if( m_dispFlag ){
			return;
		}
		
		// Removes the oldest entry so the queue never holds more than LOG_MAX.
		if (_logQue.Count >= LOG_MAX)
		{
			// 溢れそうなら先頭の要素を削除
			_logQue.Dequeue();
		}
		
		LogData logData = new LogData();
		logData.Level = level;
		logData.Message = message;
		
		_logQue.Enqueue(logData);
		
		// Each new entry makes the next draw jump to the end of the list.
		_isNeedScrollReset = true;
		
		if (isConsole)
		{
			switch (level)
			{
			case Level.Warning:
				Debug.LogWarning(message);
				break;
			case Level.Error:
				Debug.LogError(message);
				break;
			default:
				Debug.Log(message);
				break;
			}
		}
	}
	
	public static void Clear(){
		_logQue.Clear();
	}
}
