/*
 * Draws an in-game debug overlay through IMGUI in debug builds: a "DB" toggle button that, when
 * open, shows a red text panel rebuilt on each OnGUI call. During a mission, a second button
 * switches between a general page and a page of status lines for the player's unit and the first
 * boss and extra boss in the enemy list. The general page covers build, server, device, memory,
 * screen and last-click data. Static fields cache device and checksum strings so other code can
 * refresh them without an instance. The static GUIPrintf sizes and draws the final text. Nothing
 * is drawn while certain other screens are open.
 */
using UnityEngine;
using System.Text;

public class DebugDispMenu : MonoBehaviour {


	/// <summary>
	/// Start and OnGUI clear this on non-debug builds, so the overlay can't be switched on there.
	/// </summary>
	public bool		m_enable=true;				//	Disp.
	/// <summary>
	/// Base button size in pixels. When m_cameraViewScript is true, each axis is multiplied by
	/// CameraViewScript.m_sizeRateFromBase, so a rate of (1.5, 1.5) turns 100x40 into 150x60.
	/// </summary>
	public Vector2	m_ButtonSize = new Vector2( 100.0f, 40.0f);
	public bool		m_cameraViewScript=true;
	public Vector2	m_offset = new Vector2( 0.0f,0.0f	);
	/// <summary>
	/// When true, the button row starts one button width in from the right screen edge. m_offset is
	/// added afterwards in either case.
	/// </summary>
	public bool		m_positionRight = false;
	/// <summary>
	/// Copied into m_style in Start. GUIPrintf does not read it and uses its own fixed size.
	/// </summary>
	public	int		m_fontSize=18;
	private bool	m_openFlag=false;
	/// <summary>
	/// The displayed "Low" and "Ave" frame rates. They change only when a 120-call sampling window
	/// in OnGUI completes.
	/// </summary>
	private float	m_fpsMaxDisp = 60.0f;
	private float	m_fpsAveDisp = 60.0f;
	/// <summary>
	/// Mirrors the PUN button and is pushed to PhotonStatsGui whenever the button is toggled.
	/// </summary>
	private bool	m_isDispPhotonStatus = false;
	
	/// <summary>
	/// Selects the ActionControllerScript page instead of the general page. It is forced false
	/// whenever no mission runs or the panel closes.
	/// </summary>
	private bool	m_isActionDBOpenFlag = false;

	// buildDate
	private static string	m_TerminalSetTime = string.Empty;
	/// <summary>
	/// Device and locale strings filled by updateDebugConsoleDispParam. Because they are static,
	/// they can be refreshed before any overlay instance exists.
	/// </summary>
	private static string	m_TerminalSetTimeJST = string.Empty;
	private static string	m_OsBuildModel = string.Empty;
	private static string	m_DeviceOs = string.Empty;
	private static string	m_DefaultLocale = string.Empty;
	private static string	m_CurrencyCode = string.Empty;
	
	// Position
	private static string	m_MousePos = string.Empty;
	/// <summary>
	/// Last-click coordinates stored as ready-made text lines, each starting with a newline. They
	/// are set only on a left-button press and kept until the next one.
	/// </summary>
	private static string	m_ViewPortPos = string.Empty;
	private static string	m_WorldPos = string.Empty;
	private static string	m_LocalObjPos = string.Empty;
	
	// check sum.
	private static string	m_beforeCheckSumText = string.Empty;
	/// <summary>
	/// Checksum status, written through the write-only properties below and shown in the bottom
	/// text area of the general page.
	/// </summary>
	private static string	m_checkSumLastTime = string.Empty;
	
	/// <summary>
	/// Copies current values from AppMainScript and SystemInfo into the static cache. Start calls
	/// it once, so later changes appear only after another call.
	/// </summary>
	public static void updateDebugConsoleDispParam(){
		m_TerminalSetTime = AppMainScript.TerminalSetTime;
		m_TerminalSetTimeJST = AppMainScript.TerminalSetTimeJST;
		m_OsBuildModel = AppMainScript.OsBuildModel;
		m_DeviceOs = SystemInfo.operatingSystem;
		m_DefaultLocale = AppMainScript.DefaultLocale;
		m_CurrencyCode = AppMainScript.CurrencyCode;
	}
	
	/// <summary>
	/// Draws _mes in red at (_x, _y) in a label sized from the text. Width is 18 times the longest
	/// line's character count and height is 18 times the line count. For "ab\ncde" both lines count
	/// 3, so the rect is 54x36. Null or empty text draws nothing.
	/// </summary>
	public static void GUIPrintf(float _x, float _y, string _mes)
	{
		// 改行数・文字数をカウント
		if (string.IsNullOrEmpty(_mes)) return;
		
		int lengthMax = 0;
		int lineCount = 0;
		int pos = 0;
		while (true) {
			int offset = 0;
			
			// 改行位置が検索に無ければ終了
			int newlinePos = -1;
			// A trailing newline makes the next search start at the string's end and return -1.
			// That adds a final zero-length line, so "ab\n" counts as two lines.
			newlinePos = _mes.IndexOf("\n", pos);
			if (newlinePos < 0) {
				lineCount += 1;
				offset = _mes.Length - pos;
				if (offset > lengthMax) {
					lengthMax = offset;
				}
				break;
			}
			
			// The length counted here includes the newline character itself.
			offset = newlinePos - pos + 1;
			if (offset > lengthMax) {
				lengthMax = offset;
			}
			
			pos = newlinePos;
			lineCount += 1;
			pos += 1;
		}
		
		// Fixed regardless of m_fontSize. It also serves as the assumed pixel width of each
		// character when sizing the rect.
		float fontSize = 18;
		GUIStyle _style = new GUIStyle();
		_style.fontSize = (int)fontSize;
		GUIStyleState _state = new GUIStyleState();
		_state.textColor = new Color(  1.0f, 0.0f, 0.0f);
		_style.normal    = _state;
		
		// 改行数・最大文字数から表示枠のサイズを設定して表示
		GUI.Label(new Rect(_x, _y, fontSize * lengthMax, fontSize * lineCount),_mes, _style);
	}
	
	/// <summary>
	/// Write-only setters let other code feed the checksum text area without reading it back.
	/// </summary>
	public static string	BeforeCheckSumText{	set{ m_beforeCheckSumText = value;	}	}
	public static string	CheckSumLastTime{	set{ m_checkSumLastTime = value;	}	}
	
	// Use this for initialization
	void Start()
	{
		// Non-debug builds disable the overlay here and skip the style setup.
		if( !Debug.isDebugBuild ){
			m_enable = false;
			return;
		}
		
		updateDebugConsoleDispParam();
		
		// スタイルをセット
		m_style.fontSize = m_fontSize;
		m_state.textColor = new Color(  1.0f, 0.0f, 0.0f, 1.0f);
		m_style.normal	  = m_state;
	}
	
	// Update is called once per frame
	void Update()
	{		
	}
	
	private int	m_fpsCount = 0;
	private float	m_fpsMax = 0.0f;
	private float	m_fpsAve = 0.0f;
	
	private GUIStyle				m_style = new GUIStyle();
	private GUIStyleState			m_state = new GUIStyleState();
	/// <summary>
	/// Gen-0 collection count and the frame time recorded on the call where that count last
	/// changed.
	/// </summary>
	float	lastCollectNum = 0;
	float	lastDeltaTime = 0;
	float	lastAllocSet = -9999;
	/// <summary>
	/// Controllers cached for the ACDB page. The leader and extra boss are cleared whenever the
	/// panel closes or no mission runs.
	/// </summary>
	ActionControllerScript	m_LreaderUnitAc = null;
	ActionControllerScript	m_ExBossAc = null;
	ActionControllerScript	m_BossAc = null;
	
	void OnGUI()
	{
		// Checked again here, so the overlay stays hidden on non-debug builds even if m_enable is
		// set after Start.
		if( !Debug.isDebugBuild ){
			m_enable = false;
			return;
		}
		if( !m_enable ){
			return;
		}
		
		// Draws nothing while the mission's photo pause or the billing screen is active.
		if( MissionManager.Ref != null && MissionManager.Ref.m_debugPhotoPause ){
			return;
		}
		if( MyCardBillingManager.Ref != null && MyCardBillingManager.Ref.m_openFlag ){
			return;
		}
		
		float x = 0.0f;
		float y = 0.0f;
		if( m_positionRight ){
			if( m_cameraViewScript ){
				x = Screen.width - m_ButtonSize.x * CameraViewScript.m_sizeRateFromBase.x;
			}else{
				x = Screen.width - m_ButtonSize.x;
			}
		}
		x += m_offset.x;
		y += m_offset.y;
		
		Vector2 Pos;
		Pos = new Vector2();
		// Pos holds the effective button width and height. It is reused for every button and for
		// placing the text below them.
		if( m_cameraViewScript ){
			Pos.Set( m_ButtonSize.x * CameraViewScript.m_sizeRateFromBase.x , m_ButtonSize.y * CameraViewScript.m_sizeRateFromBase.y );
		}else{
			Pos.Set( m_ButtonSize.x , m_ButtonSize.y );
		}
		
		if( GUI.Button (new Rect (x, y, Pos.x, Pos.y), "DB" )) {	// 開く
			// 開く
			m_openFlag = !m_openFlag;
			
			AssetBundleManagerScript.DebugLogAllCache();									// AssetBundleManagerScript の Cache を表示する.
		}
		
		if( m_openFlag ) {											// 開いている
			if( MissionManager.Ref != null ){										// ゲーム中のみボタンを表示
				// The extra buttons sit to the right of DB, each one button width plus a 5-pixel
				// gap further. With x 0 and width 100, ACDB starts at 105 and PUN at 210.
				float buttonX = x + (Pos.x + 5 );
				if( GUI.Button (new Rect (buttonX, y, Pos.x, Pos.y), "ACDB" ) ) {						// 開く
					m_isActionDBOpenFlag = !m_isActionDBOpenFlag;								// ActionControllerScriptの情報
				}
				buttonX = buttonX + (Pos.x+5 );
				if( GUI.Button ( new Rect( buttonX, y, Pos.x, Pos.y ), "PUN:" + m_isDispPhotonStatus ) ){
					m_isDispPhotonStatus = !m_isDispPhotonStatus;
					if( PhotonStatsGui.Ref != null ){
						PhotonStatsGui.Ref.statsWindowOn = m_isDispPhotonStatus;
						PhotonStatsGui.Ref.statsOn = m_isDispPhotonStatus;
					}
				}
			}else{
				// Outside a mission, the ACDB page can't be shown, so its state is reset.
				m_LreaderUnitAc = null;
				m_ExBossAc = null;
				m_isActionDBOpenFlag = false;
			}
			
			StringBuilder sBuf = new StringBuilder();

			// FPSの更新
			float nowFps = 1.0f / Time.deltaTime;
			// nowFps is this call's instantaneous rate: a deltaTime of 0.02 gives 50. m_fpsMax
			// keeps the window's lowest value and m_fpsAve sums them. OnGUI can run several times
			// per frame, so a window is 120 calls rather than 120 frames. At the end of a window
			// the sum becomes the average, both values are published, and the minimum restarts
			// from 100000 so the next sample replaces it.
			m_fpsMax = Mathf.Min( nowFps, m_fpsMax );
			m_fpsAve += nowFps;
			if( ++m_fpsCount >= 120 ){
				m_fpsAve /= (float)m_fpsCount;
				m_fpsAveDisp = m_fpsAve;
				m_fpsAve = 0.0f;
				
				m_fpsMaxDisp = m_fpsMax;
				m_fpsMax = 100000.0f;
				m_fpsCount = 0;
			}
			sBuf.AppendFormat( "FPS: {0:f1}(Low {1:d}, Ave {2:d})", nowFps.ToString("0.0"), m_fpsMaxDisp.ToString("0"), m_fpsAveDisp.ToString("0") );
			
			if( !m_isActionDBOpenFlag ){	// 通常
			
				sBuf.AppendFormat( "\n" );
				// Adds a region tag from the binary type. Other values add nothing.
				switch( AppMainScript.BinaryTypeEnum ){
				case AppMainScript.BinaryType.Japan:	sBuf.AppendFormat( "[国内版]" );	break;
				case AppMainScript.BinaryType.World:	sBuf.AppendFormat( "[海外版]" );	break;
				}
				if( AppMainScript.isJudgeVersion ){
					sBuf.AppendFormat( "(審査用)" );	
				}
				sBuf.AppendFormat( " BuildDate : " + AppMainScript.buildDate );
				
				sBuf.AppendFormat( "\nServerURL=" + GssSiteSystem.GameConnectDef.Base_URL );
				sBuf.AppendFormat( "\nAppVer.=" + AppMainScript.appVersion );					//アプリのバージョン番号
				sBuf.AppendFormat( "\nMstVer.=" + StorageData.saveData.m_appData.m_masterDataVersion );	//マスターのバージョン番号
				sBuf.AppendFormat( "\nResVer.=" + StorageData.m_resourceVersion );	
				sBuf.AppendFormat( "\nResURL=" + AssetBundleManagerScript.DownloadURLPath );
				sBuf.AppendFormat( "\nDevice : " + m_OsBuildModel );
				sBuf.AppendFormat( "\nDevice OS : " + m_DeviceOs );
				sBuf.AppendFormat( "\nLocale : " + m_DefaultLocale );
				sBuf.AppendFormat( "\nCurrencyCode : " + m_CurrencyCode );
				sBuf.AppendFormat( "\nTerminalSetTime : " + m_TerminalSetTime );
				sBuf.AppendFormat( "\nTerminalSetTimeJST : " + m_TerminalSetTimeJST );
				sBuf.AppendFormat( "\nRecivePush : " + (AppMainScript.isRecivePush?"ON":"OFF"));
				sBuf.AppendFormat( "\nPhotonNetwork Connect State: " + PhotonNetwork.connectionState.ToString() );
				sBuf.AppendFormat( "\nPhotonNetwork Peer State: " + PhotonNetwork.connectionStateDetailed.ToString() );
				
				AppMainScript.GPURenderType	useGpuType = AppMainScript.gpuRenderingFlag;
				string	useGpuText = string.Empty;
				switch( useGpuType ){
				case AppMainScript.GPURenderType.GPU_RENDER_OFF:		useGpuText = "OFF";			break;
				case AppMainScript.GPURenderType.GPU_RENDER_ON: 		useGpuText = "ON"; 			break;
				case AppMainScript.GPURenderType.GPU_RENDER_UNKNOWN:	useGpuText = "UNKNOWN";		break;
				}
				sBuf.AppendFormat( "\nGPU Rendering : " +  useGpuText );
				
				// When the gen-0 collection count changes, this call's frame time is kept. "GC
				// Speed" therefore shows the last frame on which a collection was seen, along with
				// 1/deltaTime.
				int GC_num = System.GC.CollectionCount(0);
				if (lastCollectNum != GC_num)
				{
					lastCollectNum = GC_num;
					lastDeltaTime = Time.deltaTime;
				}
				// Memory
				if( Time.realtimeSinceStartup - lastAllocSet > 0.3f){
					lastAllocSet = Time.realtimeSinceStartup;
				}

				sBuf.Append( UtilityScript.GetStringUsingMonoMemory() );
				sBuf.Append( UtilityScript.GetStringUsingTotalMemory() );
				sBuf.AppendFormat("\nGC Speed: {0:f}s({1:f}fps)", lastDeltaTime.ToString("0.000"), (1/lastDeltaTime).ToString("0.0") );	// mono side

				// 現在のディスプレイ解像度を表示.
				switch( Screen.orientation )
				{
				// A resolution line is added only for the four fixed orientations. Unknown and
				// AutoRotation add none, though the name line below still reports them.
				case ScreenOrientation.Portrait:
				case ScreenOrientation.PortraitUpsideDown:
					sBuf.AppendFormat("\nScreen V({0:d}x{1:d})", Screen.width, Screen.height);
					break;
				case ScreenOrientation.LandscapeLeft:
				case ScreenOrientation.LandscapeRight:
					sBuf.AppendFormat("\nScreen H({0:d}x{1:d})", Screen.width, Screen.height);
					break;
				}
				
				string	debugTempStr = string.Empty;
				switch(Screen.orientation)
				{
				case ScreenOrientation.Unknown:				debugTempStr = "Unknown"; 				break;
				case ScreenOrientation.Portrait:            debugTempStr = "Portrait"; 				break;
				case ScreenOrientation.PortraitUpsideDown:  debugTempStr = "PortraitUpsideDown"; 	break;
				case ScreenOrientation.LandscapeLeft:       debugTempStr = "LandscapeLeft"; 		break;
				case ScreenOrientation.LandscapeRight:      debugTempStr = "LandscapeRight"; 		break;
				case ScreenOrientation.AutoRotation:        debugTempStr = "AutoRotation"; 			break;
				default: break;
				}
				sBuf.AppendFormat("\nScreen Orientatoin : " + debugTempStr);
				
				// Positions are captured only on a left-button press. Viewport and world values
				// need a UI camera; without one, the previous strings stay. LocalObj scales world
				// x by 640 and y by 480, so world (0.5, 0.25) gives (320, 120).
				if( Input.GetMouseButtonDown( 0 ) ){
					m_MousePos = "\nMouseInputX:" + Input.mousePosition.x + " MouseInputY:" + Input.mousePosition.y;
					if( UICamera.currentCamera != null ){
						Vector3 viewportPoint = UICamera.currentCamera.ScreenToViewportPoint( Input.mousePosition );
						m_ViewPortPos = "\nViewPortX:" + viewportPoint.x + " ViewPortY:" + viewportPoint.y + "";
						
						Vector3 worldPoint = UICamera.currentCamera.ScreenToWorldPoint( Input.mousePosition );
						m_WorldPos = "\nWorldPortX:" + Mathf.Floor( worldPoint.x ) + " WorldPortY:" + Mathf.Floor( worldPoint.y ) + "";
						m_LocalObjPos = "\nLocalObjX:" + Mathf.Floor( worldPoint.x*640f ) + " LocalObjY:" + Mathf.Floor( worldPoint.y*480f ) + "";
					}
				}
				sBuf.AppendFormat( m_MousePos );
				sBuf.AppendFormat( m_ViewPortPos );
				sBuf.AppendFormat( m_WorldPos );
				sBuf.AppendFormat( m_LocalObjPos );
				
				// The checksum area spans the bottom 50 pixels, inset 10 pixels at each side, and
				// is drawn only on the general page.
				GUI.TextArea( new Rect( 10, Screen.height - 50, Screen.width-20, 50 ), "CheckSumText : "+m_checkSumLastTime+"\n"+m_beforeCheckSumText );
			}else if( MissionManager.Ref != null ){													// ActionControllerScriptの情報
				//ゲーム中
				sBuf.AppendFormat( "\nMissionState : " + MissionManager.Ref.missionState.ToString() );
				
				// The leader is refreshed only while the player controller exists; otherwise the
				// last one found stays shown.
				if( ( PilotPlayer.PlayerController != null ) && PilotPlayer.PlayerController.m_actionController != null ){
					m_LreaderUnitAc = PilotPlayer.PlayerController.m_actionController;
				}
				
				if( m_LreaderUnitAc != null ){
					sBuf.AppendFormat( "\nLeaderUnit Status-------------------------");
					sBuf.AppendFormat( "\nLeaderUnit Name : " + m_LreaderUnitAc.name );
					sBuf.AppendFormat( "\nLeaderUnit HP : " + m_LreaderUnitAc.CurrentHitPoint.ToString());
					sBuf.AppendFormat( "\nLeaderUnit Move State : " + m_LreaderUnitAc.CurrentMoveState.ToString() );
					sBuf.AppendFormat( "\nLeaderUnit DamageAction : " + m_LreaderUnitAc.DamageAction.ToString() );
					sBuf.AppendFormat( "\nLeaderUnit DamageAnimation : " + m_LreaderUnitAc.CurrentDamageAnimation.ToString() );
					sBuf.AppendFormat( "\nLeaderUnit IsGround : " + m_LreaderUnitAc.IsGrounded.ToString());
					sBuf.AppendFormat( "\nLeaderUnit IsMatchless : " + m_LreaderUnitAc.isMatchless().ToString());
				}
				
				// Boss
				if( MissionManager.Ref.EnemysList != null ){
					// Only the first enemy with isBoss set is taken. If none has it, the
					// previously found boss remains.
					foreach( ActionControllerScript enemyAC in MissionManager.Ref.EnemysList ){
						if( enemyAC.isBoss ){
							m_BossAc = enemyAC;
							break;
						}
					}
				}
				
				if( m_BossAc != null ){
					sBuf.AppendFormat( "\nNormal Boss Status-------------------------");
					sBuf.AppendFormat( "\nNormal Boss Name : " + m_BossAc.name );
					sBuf.AppendFormat( "\nNormal Boss HP : " + m_BossAc.CurrentHitPoint.ToString());
					sBuf.AppendFormat( "\nNormal Boss MoveState : " + m_BossAc.CurrentMoveState.ToString() );
					sBuf.AppendFormat( "\nNormal Boss DamageAction : " + m_BossAc.DamageAction.ToString() );
					sBuf.AppendFormat( "\nNormal Boss DownTime : " + m_BossAc.CurrentDownTime.ToString() );
					sBuf.AppendFormat( "\nNormal Boss DamageAnimation : " + m_BossAc.CurrentDamageAnimation.ToString() );
					sBuf.AppendFormat( "\nNormal Boss IsGround : " + m_BossAc.IsGrounded.ToString());
					sBuf.AppendFormat( "\nNormal Boss IsMatchless : " + m_BossAc.isMatchless().ToString());
				}
				
				// Ex Boss
				if( MissionManager.Ref.EnemysList != null ){
					// Takes the first enemy with isExBoss set, the same way as the normal boss.
					foreach( ActionControllerScript enemyAC in MissionManager.Ref.EnemysList ){
						if( enemyAC.isExBoss ){
							m_ExBossAc = enemyAC;
							break;
						}
					}
				}
				
				if( m_ExBossAc != null ){
					sBuf.AppendFormat( "\nExBoss Status-------------------------");
					sBuf.AppendFormat( "\nExBoss Name : " + m_ExBossAc.name );
					sBuf.AppendFormat( "\nExBoss HP : " + m_ExBossAc.CurrentHitPoint);
					sBuf.AppendFormat( "\nExBoss MoveState : " + m_ExBossAc.CurrentMoveState.ToString() );
					sBuf.AppendFormat( "\nExBoss DamageAction : " + m_ExBossAc.DamageAction.ToString() );
					sBuf.AppendFormat( "\nExBoss DownTime : " + m_ExBossAc.CurrentDownTime.ToString() );
					sBuf.AppendFormat( "\nExBoss Boss DamageAnimation : " + m_ExBossAc.CurrentDamageAnimation.ToString() );
					sBuf.AppendFormat( "\nExBoss Boss IsGround : " + m_ExBossAc.IsGrounded.ToString());
					sBuf.AppendFormat( "\nExBoss Boss IsMatchless : " + m_ExBossAc.isMatchless().ToString());
				}
			}
			
			// The text starts just below the DB button. With scaling on, x is also multiplied by
			// the size rate.
			if( m_cameraViewScript ){
				GUIPrintf( x*CameraViewScript.m_sizeRateFromBase.x, y+m_ButtonSize.y*CameraViewScript.m_sizeRateFromBase.y, sBuf.ToString() );
			}else{
				GUIPrintf( x, y+m_ButtonSize.y, sBuf.ToString() );
			}
		}else{
			// Closing the panel drops the cached controllers and returns to the general page for
			// the next opening.
			m_LreaderUnitAc = null;
			m_ExBossAc = null;
			m_isActionDBOpenFlag = false;
		}
	}
};
