/*
 * Animates a map door that either sinks or vanishes to open and comes back to close. Start decides
 * its behaviour from the rooms on each side of it. A door into the room before the next one starts
 * open and closes once the player is inside that room, then forces every unit into the room. Any
 * other door starts closed, opens once its room's generator is destroyed and stays open. Update
 * acts only during the Action mission state while the game is running and no special pause is
 * active.
 */
using UnityEngine;
/// <summary>
/// ドアです
/// </summary>
[AddComponentMenu("Script/Action/Door (ドアの動き/動作)")]
public class Door : MonoBehaviour {
	
	public enum OpenType
	{
		Initialized,	// 初期化中
		Auto,			// 自動的に開く
		RoomClear,		// 次の部屋に進めたら開く
		Disable,		// 開かない
	}
	public enum CloseType
	{
		Initialized,	// 初期化中
		Auto,			// 自動的に閉じる
		RoomIn,			// 部屋に機体が入ったら閉じる
		Disable,		// 閉じない
	}
	public enum AnimeType
	{
		None,
		Sink,	// 沈み込み
	}

	//----------------------------------
	// PUBLIC MEMBER VALIABLE
	//----------------------------------
	public OpenType					m_openType = OpenType.Auto;
	public CloseType				m_closeType = CloseType.Auto;
	public AnimeType				m_animeType = AnimeType.Sink;
	/// <summary>
	/// Sink depth; the open position is the closed local position lowered by this amount.
	/// </summary>
	public float					m_moveY = 2.5f;
	//----------------------------------
	// LOCAL MEMBER VALIABLE
	//----------------------------------
	TweenPosition					m_tweenPos;
	Vector3							m_openPos;
	Vector3							m_closePos;
	bool							m_isOpen;
	// 自動ドアの表示設定距離
	float							m_autoDoorDist = 3.0f;
	Transform						m_myTransform;
	PlayerCamera					m_playerCamera;
	Renderer						m_renderer;
	RandomMapMaker.RoomInfo			m_roomInfo;

	// Use this for initialization
	private void Start()
	{
		m_myTransform = transform;
		m_tweenPos = gameObject.AddComponent<TweenPosition>();
		m_closePos = m_myTransform.localPosition;
		m_openPos = m_myTransform.localPosition;
		m_openPos.y -= m_moveY;
		EventDelegate.Set(m_tweenPos.onFinished, TweenEnd);
		m_tweenPos.enabled = false;

		// プレイヤー追尾系
		m_playerCamera = PlayerCamera.GetComponent();

		// みえなくする用
		m_renderer = GetComponent<Renderer>();
		// ドアの名前に"Rock"という名前が入っていれば沈み込まない。
		if( gameObject.name.IndexOf("Rock") != -1 ) {
			m_animeType = AnimeType.None;
		} else {
			m_animeType = AnimeType.Sink;
		}

		bool	resist = false;

		RandomMapMaker.RoomInfo nowRoom = PhotonStageManager.Ref.GetRoomInfoFromDoor(m_myTransform.position);
		RandomMapMaker.RoomInfo nextRoom = PhotonStageManager.Ref.GetNextRoomInfoFromDoor(m_myTransform.position);

		m_roomInfo = nowRoom;
		// The door starts open only when the current room's number is exactly one above the next
		// room's; Start overwrites both inspector types in either case.
		if (nowRoom != null && nextRoom != null && nowRoom.m_no == nextRoom.m_no + 1)
		{
			resist = true;
		}

		if( resist ) {
			m_openType = Door.OpenType.Initialized;
			m_closeType = Door.CloseType.RoomIn;
		} else {
			m_openType = Door.OpenType.RoomClear;
			m_closeType = Door.CloseType.Disable;
		}

		switch( m_openType ) {
		case Door.OpenType.Initialized:
			Open();
			break;
		case Door.OpenType.RoomClear:
			// 部屋のジェネレーターが倒されたら開く
			break;
		case Door.OpenType.Disable:
			// なにもなし
			break;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// プレイ中でなければ何もしない
		switch( MissionManager.Ref.missionState )
		{
		case MissionManager.MissionState.Action:
			break;

		default:
			return;
		}
		// A game speed of 0 or a special pause freezes every door.
		if( GlobalGameTimeManager.Instance.TimeScale <= 0 ) { return; }
		if( SpecialPause.Ref.IsPause ) { return; }

		Transform playerTransform = m_playerCamera.m_player != null ? m_playerCamera.m_player.transform : null;
		if( playerTransform == null ) { return; }

		Vector3 distVector = playerTransform.position - m_myTransform.position;
		distVector.y = 0;
		bool inDist = false;
		// Compares squared lengths: within 3 units horizontally.
		if( distVector.sqrMagnitude <= m_autoDoorDist*m_autoDoorDist ) {
			inDist = true;
		}

		// 開いているかどうか
		if (m_isOpen){
			// 閉まるスイッチは決まってる
			switch (m_closeType)
			{
			case CloseType.Auto:
				if (inDist == false)
				{
					Close();
				}
				break;
			case CloseType.RoomIn:
				// Closes once the player counts as being in the door's room, then forces every
				// unit into that room.
				if( PhotonStageManager.Ref.CheckRoomInPlayers(m_roomInfo.m_no, playerTransform ) ) {
					Close();
					// ドアを閉めた際に強制ルームインを行います。
					RoomInPlayersForce();
					break;
				}
				break;
			}
		}
		else
		{
			switch (m_openType)
			{
			case OpenType.Auto:
				if (inDist) { Open(); }
				break;

			case OpenType.RoomClear:
				// Opens once the generator of the door's room is destroyed.
				if( m_roomInfo != null && PhotonStageManager.Ref.CheckDestroyRoomGenerator(m_roomInfo.m_no) ) {
					Open();
				}
				break;
			}
		}

	}

	/// <summary>
	/// 開く
	/// </summary>
	void Open() {
		switch( m_animeType )
		{
		case AnimeType.Sink:
			if (m_tweenPos == null) { break; }
			// Sinking starts only when the door sits exactly at its closed position, so calls
			// while it is moving or open are ignored, and m_isOpen changes only when the tween
			// starts.
			if (m_myTransform.localPosition != m_closePos) { break; }
			m_isOpen = true;
			m_tweenPos.from = m_closePos;
			m_tweenPos.to = m_openPos;
			m_tweenPos.enabled = true;
			m_tweenPos.ResetToBeginning();
			break;

		case AnimeType.None:
			m_isOpen = true;
			// Without a sink animation the door jumps to world y -100 and hides its renderer;
			// Close puts it back at y 0 and shows it.
			m_myTransform.position = new Vector3(m_myTransform.position.x
			                                     ,-100
			                                     ,m_myTransform.position.z);
			m_renderer.enabled = false;
			break;
		}
	}
	/// <summary>
	/// 閉じる
	/// </summary>
	void Close() {
		switch( m_animeType )
		{
		case AnimeType.Sink:

			if (m_tweenPos == null) { break; }
			if (m_myTransform.localPosition != m_openPos) { break; }
			m_isOpen = false;
			m_tweenPos.from = m_openPos;
			m_tweenPos.to = m_closePos;
			m_tweenPos.enabled = true;
			m_tweenPos.ResetToBeginning();
			break;

		case AnimeType.None:
			m_isOpen = false;
			m_myTransform.position = new Vector3(m_myTransform.position.x
			                                     ,0
			                                     ,m_myTransform.position.z);
			m_renderer.enabled = true;
			break;
		}
	}
	/// <summary>
	/// アニメ終了時の処理
	/// </summary>
	public void TweenEnd() {
		// Registered in Start as the tween's finish callback, so the tween stops after each move.
		m_tweenPos.enabled = false;
	}

	/// <summary>
	/// 部屋に機体を入れる
	/// </summary>
	private void RoomInPlayersForce() {
		// Uses the room found in Start.
		PhotonStageManager.RoomInPlayersForce(m_roomInfo.m_no);
	}
}
