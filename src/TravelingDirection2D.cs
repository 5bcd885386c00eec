/*
 * Keeps a UI arrow and icon pointing toward the player's next destination. Each frame Update hides
 * both sprites unless the room is in game, play is not paused, the chronicle UI is not hiding
 * things and the mission is in Action. On the first visible frame it sets the sprites' depth from
 * the constant table. It then follows the player camera's target, lets SearchNextBf decide
 * visibility and the target point, projects that point through the main camera and the UI camera,
 * and rotates m_rootObj toward it. SearchNextExit is a separate search that walks doorway tiles
 * instead.
 */
using UnityEngine;

public class TravelingDirection2D : MonoBehaviour
{
	public GameObject	m_rootObj;				//	親のオブジェクト
	public GameObject	m_iconObj;				//	方向に表示するスプライト1 ( アイコン )
	public GameObject	m_arrowObj;				//	方向に表示するスプライト2 ( 矢印 )
	public UISprite		m_iconSprite;			//	スプライト1
	public UISprite		m_arrowSprite;			//	スプライト2

	public float		m_distance = 10.0f;		//	オブジェクトを表示する距離

	private PlayerCamera m_playerCamera;		//	メインのカメラ
	private Camera		m_mainCamera;			//	メインのカメラ
	private Camera		m_screenCamera;			//	スクリーンカメラ
	private GameObject	m_targetObj;			//	ターゲットカメラ
	private PhotonPlayerSet m_photonPlayerSet;	//	ターゲットキャラ
	/// <summary>
	/// Reset to 9999 while hidden, so SearchNextExit looks up the doorway tiles again after the
	/// marker reappears.
	/// </summary>
	private int			m_nowRoomNo = 9999;		//	現在の部屋番号
	private PhotonStageManager	m_stageManager;	//	ステージマネージャー

	private Vector3		m_directionPosition;	//	方向を指すポジション
	private IPos2[]		m_doorwaysPos;			//	部屋連接入口の座標
	
	private float		m_dis;

	/// <summary>
	/// Becomes true after the one-time depth setup on the first visible frame.
	/// </summary>
	private bool		m_markPosSetting;

	//----------------------------------------------------------------------------
	/*! 
	 * @brief	スタート関数
	*/
	//----------------------------------------------------------------------------
	void Start()
	{
		m_stageManager = PhotonStageManager.Ref;
		m_mainCamera = Camera.main;
		m_screenCamera = GameObject.FindWithTag("UICamera").camera;
	}
	
	void Update()
	{
		// チュートリアル中と一時停止中と見通し表示中は隠れる
		bool isHide = false;
		if (PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game) {	// 部屋から出てるならば
			isHide = true;
		} else if (SpecialPause.Ref.IsPause) {	// ポーズ中ならば
			isHide = true;
		} else if (ChronicleManager.Ref.IsUIHide()) {	// 見通し表示中
			isHide = true;
		}
		// This check is separate from the chain above, so any single condition is enough to hide
		// the marker.
		if (MissionManager.Ref.missionState != MissionManager.MissionState.Action) {	// ミッションの状態がアクション中以外
			isHide = true;
		}

		// 隠れる処理
		if (isHide) {
			// 値をリセットしておく
			m_nowRoomNo = 9999;					//	現在の部屋番号

			// 隠れる
			SpriteEnable(false);
			return;
		}
		
		//	マーカーの表示位置を調整する ( 初回のみ )
		if ( !m_markPosSetting )
		{
			m_markPosSetting = true;
			{
				Vector3 pos = m_iconObj.transform.localPosition;
				// The depths are read only once, so later changes to these table entries are not
				// picked up.
				pos.z = CsvbManager.ActionConstData[273].m_valueF;
				m_iconObj.transform.localPosition = pos;
			}
			
			{
				Vector3 pos = m_arrowObj.transform.localPosition;
				pos.z = CsvbManager.ActionConstData[274].m_valueF;
				m_arrowObj.transform.localPosition = pos;
			}
		}
		
		// ---player camera / target player--- //
		if (m_playerCamera == null)
			m_playerCamera = PlayerCamera.GetComponent();
		if (m_playerCamera != null) {		
			// The PhotonPlayerSet is looked up again only when the camera's target changes;
			// otherwise the cached one is reused.
			if (m_targetObj != m_playerCamera.m_player) {
				m_photonPlayerSet = m_playerCamera.m_player != null ? m_playerCamera.m_player.GetComponentInParent<PhotonPlayerSet>() : null;
			}
			m_targetObj = m_playerCamera.m_player;
		// ---player camera / target player--- //

			if( m_targetObj != null )
			{
				SearchNextBf();
				// 方向矢印の方向をプレイヤーとの相対位置から求める
				Vector3 dir = m_mainCamera.WorldToScreenPoint( m_directionPosition );
				// A point behind the camera projects with negative z and mirrored x/y; mirroring
				// around the screen centre keeps the arrow on the correct side.
				if( dir.z < 0.0f ) {
					dir.x = m_mainCamera.pixelWidth - dir.x;
					dir.y = m_mainCamera.pixelHeight - dir.y;
					dir.z = -dir.z;
				}
				// The projected screen point, depth included, goes through the UI camera, and
				// lookPos keeps this object's own z, so the turn depends only on the screen-space
				// direction.
				Vector3 mapWorldPos = m_screenCamera.ScreenToWorldPoint( dir );
				Vector3 lookPos = new Vector3( mapWorldPos.x, mapWorldPos.y, gameObject.transform.position.z );
				m_rootObj.transform.LookAt( lookPos );
				
				// The icon's roll is minus the root's x angle when its y angle is at least 269,
				// plus that angle from 89 up to 269, and zero below 89; for example y 300 and x 20
				// give a roll of -20. The icon also cancels the root's yaw.
				float addition = 0.0f;
				if( m_rootObj.transform.localRotation.eulerAngles.y >= 269 )
					addition = -m_rootObj.transform.localRotation.eulerAngles.x;
				else if( m_rootObj.transform.localRotation.eulerAngles.y >= 89 )
					addition =  m_rootObj.transform.localRotation.eulerAngles.x;
				m_iconObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, -m_rootObj.transform.localRotation.eulerAngles.y, addition));
			}
		}
	}
	
	void SearchNextExit()
	{
		if (m_photonPlayerSet == null) {
			return;
		}
		
		// A null room means the player is outside any room, which hides the marker in the pilot
		// path below.
		RandomMapMaker.RoomInfo info = m_stageManager.GetRoomInfo(m_targetObj.transform.position);
		
		bool spriteFlag = false;
		if (m_photonPlayerSet.m_playerMode == Pilot.PLAYER_MODE.PILOT) {
			// In this stage type the marker shows only when no battlefield is active and a next
			// room for auto-move exists; it aims at that room's centre at the player's height and
			// returns before the doorway search.
			if (PhotonStageManager.Ref.IsFixedOrSpace) {
				bool spriteF = false;
				// 戦場側身か危険だ
				if (!PhotonStageManager.Ref.CheckActiveBattleField()) {
					RandomMapMaker.RoomInfo next_info = PhotonStageManager.Ref.GetNextRoomInfoForAutoMove(m_targetObj.transform);

					if (next_info != null) {
						spriteF = true;
						m_directionPosition =
							PhotonStageManager.Ref.MapChipToWorldPosition (next_info.m_centerFloat.x, m_targetObj.transform.position.y, next_info.m_centerFloat.y);
					}
				}
				SpriteEnable(spriteF);
				return;
			}
			else if (info != null)
			{
				bool existExits = false;
				
				if (m_stageManager.CheckDestroyRoomGenerator(info.m_no))
				{
					foreach (RandomMapMaker.PasswayInfo passwayInfo in info.m_passWayInfo)
					{
						if (passwayInfo.m_nextRoomNo > info.m_no)
						{
							foreach (IPos2 pos in passwayInfo.m_passways)
							{
								existExits = true;
								break;
							}
						}
					}
				}
				// Hides once the player is within m_distance of the target; m_directionPosition
				// still holds the value from the previous search, because it is updated further
				// down.
				if ( Vector3.Distance(m_targetObj.transform.position, m_directionPosition) <= m_distance ) {
					existExits = false;
				}
				spriteFlag = existExits;
			}
			else
			{
				spriteFlag = false ;
			}
		} else {
			spriteFlag = false ;
		}
		SpriteEnable (spriteFlag);


		if (info != null && info.m_doorways != null)
		{
			if (m_nowRoomNo != info.m_no)
			{
				m_nowRoomNo = info.m_no;
				m_doorwaysPos = PhotonStageManager.Ref.GetExitPositionToNextRoom(m_nowRoomNo,m_nowRoomNo+1);
			}

			if (m_doorwaysPos != null)
			{
				// もし行き先が見つからない場合は通路を順に検索していく
				Vector3 pos = Vector3.zero;
				// The four neighbours of the first doorway tile are checked in this order: x-1,
				// x+1, y+1, y-1. The first Pathway tile wins, and if none is found the target
				// becomes Vector3.zero.
				if (m_stageManager.GetMapChip(m_doorwaysPos[0].x - 1,m_doorwaysPos[0].y) == RandomMapMaker.ChipType.Pathway)
				{
					pos = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[0].x - 1, 0.0f, m_doorwaysPos[0].y);
				}
				else if (m_stageManager.GetMapChip(m_doorwaysPos[0].x + 1,m_doorwaysPos[0].y) == RandomMapMaker.ChipType.Pathway)
				{
					pos = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[0].x + 1, 0.0f, m_doorwaysPos[0].y);
				}
				else if (m_stageManager.GetMapChip(m_doorwaysPos[0].x,m_doorwaysPos[0].y + 1) == RandomMapMaker.ChipType.Pathway)
				{
					pos = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[0].x, 0.0f, m_doorwaysPos[0].y + 1);
				}
				else if (m_stageManager.GetMapChip(m_doorwaysPos[0].x,m_doorwaysPos[0].y - 1) == RandomMapMaker.ChipType.Pathway)
				{
					pos = m_stageManager.MapChipToWorldPosition(m_doorwaysPos[0].x, 0.0f, m_doorwaysPos[0].y - 1);
				}
				
				m_directionPosition = pos;
			}
		}
	}
	
	void SearchNextBf()
	{
		if (m_photonPlayerSet == null) {
			return;
		}
		
		// Visible only for a pilot with no active battlefield, outside a non-root quest, and,
		// online, not as a ghost; offline the ghost check is skipped.
		bool spriteF = false;
		if (m_photonPlayerSet.m_playerMode == Pilot.PLAYER_MODE.PILOT) {
			// 戦場側身か危険だ
			if (!PhotonStageManager.Ref.CheckActiveBattleField()) {
				spriteF = true;
			}
		} else {
			spriteF = false;
		}

		// 主護衛か危険です
		if( QuestSetting.IsNonRootType ) {
			spriteF = false;
		}

		// ゴースト中はチェンジ後のみマークを表示する
		if( !PhotonNetwork.offlineMode ) {
			if( m_photonPlayerSet.GetPilotPlayer.m_actionController.IsGhost ) {
				spriteF = false;
			}
		}

		SpriteEnable( spriteF );

		// The target moves only when a next room is known; otherwise the previous position stays.
		PhotonEnemyGenerator info = MissionManager.Ref.GetNextRoomInfo;
		if( info != null ) {
			m_directionPosition = info.m_spawnPointOrigin;
		}
	}

	void SpriteEnable(bool flag) {
		m_iconSprite.enabled = flag;
		m_arrowSprite.enabled = flag;
	}
}
