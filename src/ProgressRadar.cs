/*
 * Draws a horizontal progress radar of the stage's rooms from NGUI pieces while a mission is in
 * the Action state. ProgressRadarDisplay finds the room holding the camera's player. It builds the
 * radar when that room's generator is destroyed, or clears it and records the room number once the
 * player is inside. CreateRadar lays out a room piece and a route piece per room from left to
 * right, plus one player marker on the first room past the recorded number. DeleteRadar destroys
 * the pieces and resets the layout cursor.
 */
using UnityEngine;
using System.Collections.Generic;
//using RandomMapMaker;

public class ProgressRadar : MonoBehaviour {

	public GameObject	m_roomFloor;		//空間
	public GameObject	m_routeFloor;		//ルート
	public GameObject	m_playerFloor;		//プレイヤーがいる部屋表示用

	//内部変数
	private PhotonStageManager	m_stgManager;		//ステージ管理
	private PlayerCamera		m_playerCamera;

	private Transform		m_playerTrans;		//プレイヤーのトランスフォーム管理情報
	private IPos2			m_pixelsize;		//ピクセルサイズ設定
	private float			m_currentPosX = 0;	//現在のルームのポジション確認用

	private List<GameObject> m_floorObject = null;

	private RandomMapMaker.RoomInfo		m_playerRoom;		//プレイヤーがいる部屋
	private int				m_inRoomNo;			//移動済みの最大部屋NO

	void Start () {

		m_stgManager = PhotonStageManager.Ref;
		m_playerCamera = PlayerCamera.GetComponent();
		// The route texture's width and height serve as the layout unit for every piece.
		m_pixelsize = new IPos2(m_routeFloor.GetComponent<UITexture>().width, m_routeFloor.GetComponent<UITexture>().height);
	}

	void Update () {
	}

	private void ProgressRadarDisplay()
	{
		// Any state other than Action removes the radar.
		switch (MissionManager.Ref.missionState)
		{
			case MissionManager.MissionState.Action:
			break;
			default:
				DeleteRadar();
				return;
		}

		if( ChronicleManager.Ref.IsUIHide() ) {
			DeleteRadar();
			return;
		}

		//移動情報の適用
		m_playerTrans = null;
		m_playerRoom = null;
		// The room stays null if the camera has no player, so the check below covers both a
		// missing player and a position outside every room.
		if (m_playerCamera.m_player != null)		//プレイヤー情報の確認
		{
			m_playerTrans = m_playerCamera.m_player.transform;
			if (m_playerTrans != null)			//保持しているトランスフォームの確認
			{
				m_playerRoom = m_stgManager.GetRoomInfo(m_playerTrans.position);
			}
		}
		//いる部屋がないので例外処理として処理を止める。
		if (m_playerRoom == null)
		{
			// Outside any room, the radar is created only on fixed or space stages. Otherwise the
			// current radar is left as it is.
			if ( PhotonStageManager.Ref.IsFixedOrSpace ) {
				CreateRadar();
			}
			return;
		}


		// A destroyed generator in the player's room shows the radar. Entering a room with players
		// records it as the furthest room reached and hides the radar.
		if (m_stgManager.CheckDestroyRoomGenerator(m_playerRoom.m_no))
		{
			CreateRadar();
		}
		else if (m_stgManager.CheckRoomInPlayers(m_playerRoom.m_no, m_playerTrans))
		{
			m_inRoomNo = m_playerRoom.m_no;
			DeleteRadar();
		}
	}

	//レーダーの表示
	private void CreateRadar()
	{
		// An existing radar is kept as it is, so DeleteRadar must run before the radar can be
		// rebuilt with new state.
		if( m_floorObject != null ) return;
		m_floorObject = new List<GameObject>();

			int roomCount = m_stgManager.roomCount;		//部屋の数
			bool once = true;
			for (int i = 0; i < roomCount; i++)
			{
				//ルーム情報を取得する
				RandomMapMaker.RoomInfo roomInfo = m_stgManager.GetRoomInfo(i);
                // On fixed or space stages, rooms after the first that have no generator for their
                // route index are skipped entirely. This includes their route piece and the cursor
                // advance.
                if( PhotonStageManager.Ref.IsFixedOrSpace && i > 0 ) {
                    if( QuestSetting.GetGeneratorFromRouteIndex(i) == null ) {
                        continue;
                    }
                }

				//スタート地点以外の生成
				if (roomInfo.m_no != 0)
				{
				    var _obj = Instantiate( m_roomFloor ) as GameObject;
				    _obj.transform.parent = transform;
				    _obj.transform.localScale = Vector3.one;
				    _obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
				    _obj.transform.localPosition = new Vector3( m_currentPosX + (1 * m_pixelsize.x), m_pixelsize.y, 0 );
                    _obj.SetActive( true );
					m_floorObject.Add(_obj);
				}
				
				//最終部屋以外ならルートを作成する
				if (i < roomCount-1) 
				{
				    var _obj = Instantiate( m_routeFloor ) as GameObject;
				    _obj.transform.parent = transform;
				    _obj.transform.localScale = Vector3.one;
				    _obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
				    _obj.transform.localPosition = new Vector3( m_currentPosX + (3 * m_pixelsize.x), m_pixelsize.y, 0 );
                    _obj.SetActive( true );
					m_floorObject.Add(_obj);
				}

                //一番最近移動した階層
                if (roomInfo.m_no >= m_inRoomNo+1 && roomInfo.m_no != 0)
                {
                    if(once){
				        var _obj = Instantiate( m_playerFloor ) as GameObject;
				        _obj.transform.parent = transform;
				        _obj.transform.localScale = Vector3.one;
				        _obj.transform.localRotation = Quaternion.Euler( Vector3.zero );
				        _obj.transform.localPosition = new Vector3( m_currentPosX + (1 * m_pixelsize.x), m_pixelsize.y, 0 );
                        _obj.SetActive( true );
					    m_floorObject.Add(_obj);
                        once = false;
                    }
                }

				//現在のポジションを動かす
				m_currentPosX += (3* m_pixelsize.x) + m_pixelsize.x;
			}
	}


	//レーダーの削除
	private void DeleteRadar()
	{
		// The cursor is reset here too, so the next CreateRadar starts again from x 0.
		if( m_floorObject != null ) {
			foreach ( var _floor in m_floorObject )
			{
				Destroy(_floor);
			}
	        m_floorObject.Clear();
			m_floorObject = null;
			m_currentPosX = 0;
		}
	}
}
