/*
 * Draws a small radar of the current room on the UI: once the player has stayed inside a room for
 * a set time during a mission, it builds a scaled floor image of that room plus markers for the
 * player, the enemies in it and its exits, and then moves the markers every frame. Update decides
 * each frame whether to show, hide or keep waiting, RoomRadarDisplay builds or refreshes the
 * markers, and RoomRadarClear destroys them all and resets the room number and timer. Markers are
 * instantiated as children of this object from the four template objects, and their positions are
 * room-local cell indices multiplied by a square cell size.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ルームレーダー.
/// </summary>
public class RoomRadar : MonoBehaviour
{
	public GameObject m_playerFloor;
	public GameObject m_enemyFloor;
	public GameObject m_roomFloor;
	public GameObject m_exitFloor;

	/// <summary>
	/// Seconds, scaled by the global game time scale, that the player must spend inside a room
	/// before the radar appears.
	/// </summary>
	public float m_radarInterval = 2.0f;

	/// <summary>
	/// Time gathered toward m_radarInterval; RoomRadarClear sets it back to 0 when it tears a radar
	/// down, so the player must wait a full interval again.
	/// </summary>
	private float m_currentInterval;
	private PlayerCamera m_playerCamera = null;
	private GameObject m_playerObject = null;
	/// <summary>
	/// Enemy markers, matched by index to the transforms in m_enemyTransform.
	/// </summary>
	private List<GameObject> m_enemyObject = null;
	/// <summary>
	/// Instantiated room floor; non-null means a radar is built, and RoomRadarClear does nothing
	/// while it is null.
	/// </summary>
	private GameObject m_floorObject = null;
	/// <summary>
	/// Last exit marker created; the list below holds every exit marker so each one can be
	/// destroyed.
	/// </summary>
	private GameObject m_exitObject = null;
	private List<GameObject> m_exitObjectList = new List<GameObject>();

	private Transform m_playerTrans = null;
	private PhotonStageManager m_stgManager = null;
	private List<Transform> m_enemyTransform = null;
	/// <summary>
	/// Room number the radar was built for; 9999 marks none, so any room with another number forces
	/// a rebuild.
	/// </summary>
	private int m_nowRoomNo = 9999;
	/// <summary>
	/// Square cell size in UI pixels, recomputed for each room so the whole room fits within
	/// m_mapSize.
	/// </summary>
	private IPos2 m_pixelsize;
	private PilotPlayer m_playerController = null;
	/// <summary>
	/// Longest side, in pixels, that the room image may take.
	/// </summary>
	public int m_mapSize = 100;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		m_stgManager = PhotonStageManager.Ref;

		// カメラの探索
		m_playerCamera = PlayerCamera.GetComponent();
		// 敵オブジェクトの初期化.
		m_enemyObject = new List<GameObject>();
		// ピクセルサイズの取得.
		m_pixelsize = new IPos2(m_roomFloor.GetComponent<UITexture>().width, m_roomFloor.GetComponent<UITexture>().height);
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// ゲーム中じゃなくなったら非表示にする
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game )
		{
			// Outside the game, outside the Action mission state, or while the UI is hidden, the
			// radar is torn down.
			RoomRadarClear();
			return;
		}

		// ミッションが行われている時のみ表示にする
		MissionManager.MissionState missionState = MissionManager.Ref.missionState;
		switch( missionState )
		{
			case MissionManager.MissionState.Action:	// ミッション中
				break;
			default:	// それ以外
				RoomRadarClear();
				return;
		}
		if( ChronicleManager.Ref.IsUIHide() )
		{
			RoomRadarClear();
			return;
		}
		// The two checks below return without clearing, so a radar already built stays on screen
		// but is not updated.
		if( m_playerCamera.m_player == null )		// カメラが設定されていない
		{
			return;
		}
		if( PhotonStageManager.Ref.IsFixedOrSpace ) //フィックスか宇宙マップの時は表示しない
		{
			return;
		}
		
		// キャラチェンジの対応
		if( m_playerController == null || m_playerController.gameObject.GetInstanceID() != m_playerCamera.m_player.gameObject.GetInstanceID() )
		{		
			// The PilotPlayer is fetched again only when the camera target changes, compared by
			// instance ID, so GetComponent is not called every frame.
			m_playerController = m_playerCamera.m_player.GetComponent<PilotPlayer>();
		}
		
		// プレイヤーが各修正している
		if( m_playerController != null && m_playerController.LockonTarget == null )
		{
			// インターバルの確認
			if( m_currentInterval > m_radarInterval )
			{
				// Once the timer passes the interval, the radar is built or refreshed every frame
				// until something clears it.
				RoomRadarDisplay();
			}
			else
			{
				// プレイヤーが部屋内にいるかどうかの確認
				m_playerTrans = m_playerCamera.m_player.transform;
				// Time builds up only while the player stands in a room; outside a room the timer
				// keeps its value rather than resetting.
				RandomMapMaker.RoomInfo roomInfo = m_stgManager.GetRoomInfo( m_playerTrans.position );
				if( roomInfo != null )
				{
					// A time scale of 0 adds nothing, so the wait cannot finish while it stays at
					// 0.
					m_currentInterval += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				}
			}
		}
		else
		{
			// A missing PilotPlayer or an active lock-on target hides the radar.
			RoomRadarClear();
		}
	}
	
	/// <summary>
	/// レーダーの表示を消す処理.
	/// </summary>
	private void RoomRadarClear()
	{
		// The floor object guards everything, so repeated calls while nothing is shown leave the
		// timer untouched.
		if( m_floorObject != null )
		{
			Destroy( m_floorObject );
			m_floorObject = null;

			if( m_playerObject != null )
			{
				Destroy( m_playerObject );
			}
			for( int i = 0; i < m_enemyObject.Count; i++ )
			{
				Destroy( m_enemyObject[ i ] );
			}
			
			if( m_exitObject != null )
			{
				Destroy( m_exitObject );
			}
			for( int i = 0; i < m_exitObjectList.Count; i++ )
			{
				if( m_exitObjectList[ i ] != null )
				{
					Destroy( m_exitObjectList[ i ] );
				}
			}
			m_exitObjectList.Clear();
			
			m_enemyObject.Clear();
			// Resetting the room number forces the next display to rebuild, and zeroing the timer
			// restarts the wait.
			m_nowRoomNo = 9999;
			m_currentInterval = 0.0f;
		}
	}
	
	/// <summary>
	/// ルームレーダーの表示（プレイヤー・ミッション中のみ）.
	/// </summary>
	private void RoomRadarDisplay()
	{
		// プレイヤーが部屋内にいるかどうかの確認
		RandomMapMaker.RoomInfo roomInfo = null;
		if( m_playerCamera.m_player != null )
		{
			m_playerTrans = m_playerCamera.m_player.transform;
			roomInfo = m_stgManager.GetRoomInfo( m_playerTrans.position );
		}
		
		if( roomInfo != null )
		{
			// 部屋の中にいるので、敵の位置を確認する
			m_enemyTransform = m_stgManager.EnemySearchofRoom( roomInfo.m_no );
			// A room with no enemies shows no radar, and the clear also zeroes the timer, so the
			// wait starts over even if enemies appear later.
			if( m_enemyTransform.Count <= 0 )	// 敵がいない場合は何もしない
			{
				RoomRadarClear();
				return;
			}
			
			// プレイヤーの現在値を確認
			Vector2 playerPos = m_stgManager.WorldToChipPositoinFloat( m_playerTrans.position );
			
			// 部屋レーダー表示に必要な座標を確認
			if( m_nowRoomNo != roomInfo.m_no )	// 部屋が変わったので、ルームレーダーのオブジェクト作成
			{
				// Markers from the previous room are destroyed first; on the very first build the
				// floor is null and this does nothing.
				RoomRadarClear();
				
				// レーダー更新
				m_currentInterval = m_radarInterval;
				m_nowRoomNo = roomInfo.m_no;
				
				// ピクセルサイズを再計算
				m_pixelsize = new IPos2( m_mapSize / roomInfo.m_sizeX, m_mapSize / roomInfo.m_sizeY );
				if( m_pixelsize.x > m_pixelsize.y )
				{
					m_pixelsize.x = m_pixelsize.y;
				}
				else
				{
					m_pixelsize.y = m_pixelsize.x;
				}
				
				// サイズ変更
				m_roomFloor.GetComponent<UITexture>().width = m_pixelsize.x * roomInfo.m_sizeX;
				m_roomFloor.GetComponent<UITexture>().height = m_pixelsize.y * roomInfo.m_sizeY;
				// Half the floor size less half a cell, e.g. 48 - 4 = 44 for a width of 96 with
				// 8-pixel cells.
				float centerAdjustX = m_roomFloor.GetComponent<UITexture>().width * 0.5f - m_pixelsize.x * 0.5f;
				float centerAdjustY = m_roomFloor.GetComponent<UITexture>().height * 0.5f - m_pixelsize.y * 0.5f;
				
				// 部屋の描写オブジェクトの作成（部屋全体）
				GameObject roomFloor = Instantiate( m_roomFloor ) as GameObject;
				roomFloor.transform.parent = this.transform;
				roomFloor.transform.localScale = Vector3.one;
				roomFloor.transform.localRotation = Quaternion.Euler( Vector3.zero );
				roomFloor.transform.localPosition = new Vector3( centerAdjustX, centerAdjustY, 0.0f );
				roomFloor.SetActive( true );
				m_floorObject = roomFloor;
				
				// 部屋レーダー全体の表示位置の調整
				float x = 0.0f;
				float y = 0.0f;
				// The whole radar is moved left by the floor's diagonal, about 115.4 for 96 by 64,
				// and up by three quarters of the floor width, 72 in that example.
				x = -Vector2.Distance( new Vector2( 0, 0 ), new Vector2( roomInfo.m_sizeX * m_pixelsize.x, roomInfo.m_sizeY * m_pixelsize.y ) );
				y = roomInfo.m_sizeX * ( m_pixelsize.x * 1.5f );	// ミニマップとかぶるので、調整
				y *= 0.5f;
				
				this.gameObject.transform.localPosition = new Vector3( x, y, 0.0f );
				
				// 部屋の描写オブジェクトの作成（プレイヤー）
				float xx = playerPos.x - roomInfo.m_center.x + roomInfo.m_sizeX / 2;
				// Map cell coordinates become room-local indices by subtracting the room centre
				// and adding half the room size; e.g. centre x 20 and width 12 put a player at x
				// 17 on index 3, drawn 24 pixels across with 8-pixel cells.
				float yy = playerPos.y - roomInfo.m_center.y + roomInfo.m_sizeY / 2;
			
				GameObject playerMarker = Instantiate( m_playerFloor ) as GameObject;
				playerMarker.transform.parent = this.transform;
				playerMarker.transform.localScale = Vector3.one;
				playerMarker.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 45 ) );
				// Both axes use m_pixelsize.x, which equals m_pixelsize.y after the squaring
				// above.
				playerMarker.transform.localPosition = new Vector3( xx * m_pixelsize.x, yy * m_pixelsize.x, 0.0f );
				playerMarker.SetActive( true );
				m_playerObject = playerMarker;
				
				// 部屋の描写オブジェクトの作成（出口位置）
				if( m_stgManager.CheckDestroyRoomGenerator( roomInfo.m_no ) )
				{
					// Exit markers are drawn only when CheckDestroyRoomGenerator returns true for
					// this room, and only for passages leading to a higher-numbered room.
					foreach( RandomMapMaker.PasswayInfo pathway in roomInfo.m_passWayInfo )
					{
						if( pathway.m_nextRoomNo > roomInfo.m_no )
						{
							foreach( IPos2 pos in pathway.m_passways )
							{
								// 画像のディメンションを変更.
								float exx = pos.x - roomInfo.m_center.x + roomInfo.m_sizeX / 2;
								float eyy = pos.y - roomInfo.m_center.y + roomInfo.m_sizeY / 2;
								
								// The template is sized to one cell before Instantiate, so each
								// clone starts one cell square.
								m_exitFloor.GetComponent<UITexture>().width = m_pixelsize.x;
								m_exitFloor.GetComponent<UITexture>().height = m_pixelsize.y;
								
								GameObject exitMarker = Instantiate( m_exitFloor ) as GameObject;
								exitMarker.transform.parent = this.transform;
								exitMarker.transform.localScale = Vector3.one;
								exitMarker.transform.localRotation = Quaternion.Euler( Vector3.zero );
								// Below, the first neighbouring Doorway cell, checked at y+1, y-1,
								// x+1, then x-1, doubles the marker along that axis and moves it
								// half a cell toward the doorway; separately, the first
								// neighbouring Pathway cell, checked at x+1, x-1, y+1, then y-1,
								// moves it another half cell that way.
								float exxx = exx * m_pixelsize.x;
								float eyyy = eyy * m_pixelsize.y;
								
								// 出口がある方向により、表示を変更する（廊下と出口が直結している場合は、表示を調整）
								if( m_stgManager.GetMapChip( pos.x, pos.y + 1 ) == RandomMapMaker.ChipType.Doorway )
								{
									exitMarker.GetComponent<UITexture>().height = m_pixelsize.y * 2;
									eyyy += m_pixelsize.y * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x, pos.y - 1 ) == RandomMapMaker.ChipType.Doorway )
								{
									exitMarker.GetComponent<UITexture>().height = m_pixelsize.y * 2;
									eyyy -= m_pixelsize.y * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x + 1, pos.y ) == RandomMapMaker.ChipType.Doorway )
								{
									exitMarker.GetComponent<UITexture>().width = m_pixelsize.x * 2;
									exxx += m_pixelsize.x * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x - 1, pos.y ) == RandomMapMaker.ChipType.Doorway )
								{
									exitMarker.GetComponent<UITexture>().width = m_pixelsize.x * 2;
									exxx -= m_pixelsize.x * 0.5f;
								}
								// Both checks can apply: a doorway above and a pathway to the
								// right give a marker two cells tall, moved half a cell up and
								// half a cell right.
								if( m_stgManager.GetMapChip( pos.x + 1, pos.y ) == RandomMapMaker.ChipType.Pathway )
								{
									exxx += m_pixelsize.x * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x - 1, pos.y ) == RandomMapMaker.ChipType.Pathway )
								{
									exxx -= m_pixelsize.x * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x, pos.y + 1 ) == RandomMapMaker.ChipType.Pathway )
								{
									eyyy += m_pixelsize.y * 0.5f;
								}
								else if( m_stgManager.GetMapChip( pos.x, pos.y - 1 ) == RandomMapMaker.ChipType.Pathway )
								{
									eyyy -= m_pixelsize.y * 0.5f;
								}
								exitMarker.transform.localPosition = new Vector3( exxx, eyyy, 0.0f );
								exitMarker.SetActive( true );
								
								m_exitObject = exitMarker;
								m_exitObjectList.Add( exitMarker );
								// Only the first cell of a passage gets a marker. Several
								// qualifying passages each replace m_exitObject, and every
								// marker is kept in m_exitObjectList for destruction.
								break;
							}
						}
					}
				}
			}

			// プレイヤーの表示位置の調整
			if( m_playerObject != null )
			{
				// プレイヤーの描写オブジェクトの作成（プレイヤー）
				float xx = playerPos.x - roomInfo.m_center.x + roomInfo.m_sizeX / 2;
				float yy = playerPos.y - roomInfo.m_center.y + roomInfo.m_sizeY / 2;
				// This runs on every display call, rebuilt or not, so the player marker follows
				// movement while the radar is shown.
				m_playerObject.transform.localPosition = new Vector3( xx * m_pixelsize.x, yy * m_pixelsize.x, 0.0f );
			}
			
			// 敵の表示を調整
			if( m_enemyTransform.Count < m_enemyObject.Count )
			{
				for( int i = 0; i < m_enemyObject.Count; i++ )
				{
					if( m_enemyTransform.Count == m_enemyObject.Count )
					{
						break;
					}
					Destroy( m_enemyObject[ i ] );
					m_enemyObject.Remove( m_enemyObject[ i ] );
				}
			}
		
			// Enemy i maps to marker i; a slot that is missing or whose object was destroyed gets
			// a new marker inserted at i, and otherwise the existing marker is moved.
			for( int i = 0; i < m_enemyTransform.Count; i++ )
			{
				// The same room-local conversion and square cell size as the player marker.
				Vector3 enemyPos = m_stgManager.WorldToChipPositoinFloat( m_enemyTransform[ i ].position );
				float xx = enemyPos.x - roomInfo.m_center.x + roomInfo.m_sizeX / 2;
				float yy = enemyPos.y - roomInfo.m_center.y + roomInfo.m_sizeY / 2;
				
				if( m_enemyObject.Count <= i  || m_enemyObject[ i ] == null )	// 今までのオブジェクトと同じだったら表示しない
				{
					// 部屋の描写オブジェクトの作成（敵）
					GameObject enemyMarker = Instantiate( m_enemyFloor ) as GameObject;
					enemyMarker.transform.parent = this.transform;
					enemyMarker.transform.localScale = Vector3.one;
					enemyMarker.transform.localRotation = Quaternion.Euler( new Vector3( 0.0f, 0.0f, 45 ) );
					enemyMarker.transform.localPosition = new Vector3( xx * m_pixelsize.x, yy * m_pixelsize.x, 0.0f );
					enemyMarker.SetActive( true );
				
					m_enemyObject.Insert( i, enemyMarker );
				}
				else	// 距離を更新
				{
					m_enemyObject[ i ].transform.localPosition = new Vector3( xx * m_pixelsize.x, yy * m_pixelsize.x, 0.0f );
				}
			}
		}
		else	// 描画の初期化
		{
			RoomRadarClear();
		}
	}
}
