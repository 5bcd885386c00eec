/*
 * Turns mouse button 0 input on this object's collider into HitInfo messages sent by name to a
 * chosen script. It works in one of three modes. Each frame it casts a ray from m_camera through
 * the pointer against this collider only, up to 100 units. Tap sends on release if both press and
 * release hit. Press sends on the press and on every held frame that hits, with the movement since
 * the last hit. Flick measures from the press and sends the total movement once, on release.
 */
using UnityEngine;

//--------------------------
// GUIでTouch検知を行うスクリプト
//--------------------------
public class TapCollider : MonoBehaviour
{
// クラス
	//----------
	//	タッチ情報
	//----------
	public class HitInfo
	{
		/// <summary>
		/// The difference between ray origins (GetPoint(0)), in world units. With an orthographic
		/// camera, for example, x moving from 1.2 to 1.5 gives 0.3.
		/// </summary>
		public Vector2	m_moveVec;		// 移動タッチ用 シーン側に渡す
		/// <summary>
		/// Empty in Flick mode.
		/// </summary>
		public RaycastHit	m_raycastHit;	// 当たり判定に使うRaycastHit。
		//--------------------------
		// 移動量なしのコンストラクタ
		//--------------------------
		public HitInfo( RaycastHit _rayHit )
		{
			m_raycastHit	= _rayHit;
			m_moveVec		= new Vector2( 0.0f, 0.0f );
		}
		
		//--------------------------
		// コンストラクタ
		//--------------------------
		public HitInfo( RaycastHit _rayHit, Vector2 _move )
		{
			m_raycastHit	= _rayHit;
			m_moveVec		= new Vector2( _move.x, _move.y );
		}
	}

	//----------
	// 列挙値
	//----------
	//	タッチモード
	public enum Mode
	{
		Tap,			// 押した瞬間から離すまでを検出（離したタイミングで呼び出し）
		Press,			// 押し続けていると連続反応する（押したタイミング、押し続けている間はシーン側を呼び続ける挙動）
		Flick,			// 指えぐれ＝フリック	(スワイプと違い指の移動量)
	};
	public Camera	m_camera;			// コライダーを捉えるカメラ
	public Mode		m_mode;				// モード
	public MonoBehaviour	m_cbScript;	// コールバック先スクリプト
	public string	m_cbName;			// コールバック先メソッド名

// プライベートメンバ変数
	bool		m_tapFlag;				// TapMode(離し時のコールバックフラグ)
	float		m_flickTime;			// FlickMode指えぐれ時間を検出するため
	/// <summary>
	/// In Press mode this is the last ray that hit; in Flick mode it is the ray at the press.
	/// </summary>
	Ray			m_prevRay;				// 前回のRay
	Vector2		m_move;					// フリック量を計算して、シーンへ送る

	//--------------------------
	//	メインカメラ取得
	//--------------------------
	void Awake()
	{
		if( m_camera == null ){
			// Without a camera, Update throws as soon as the button is pressed.
			Debug.LogError( "Inspector設定不足です." );
		}
	}

	//--------------------------
	//	初期化
	//--------------------------
	void Start()
	{
		m_tapFlag = false;
	}

	//--------------------------
	//	更新処理
	//--------------------------
	void Update()
	{
		// Nothing is checked until both a target script and a method name are set.
		if ( m_cbScript == null ) {
			return;
		}
		if ( string.IsNullOrEmpty( m_cbName ) ) {
			return;
		}

		switch ( m_mode ){
		//----------
		//	通常のタップ検出
		//----------
		case Mode.Tap:
			if( Input.GetMouseButtonDown( 0 ) ) {
				Vector3 pos		= Input.mousePosition;
				Ray		ray		= m_camera.ScreenPointToRay( pos );

				RaycastHit hit = new RaycastHit();
				if ( GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					// A press outside the collider leaves the flag false, so its release sends
					// nothing.
					m_tapFlag = true;
				}
			}
			else if( Input.GetMouseButtonUp( 0 )	) {
				if ( m_tapFlag ) {
					Vector3 pos	= Input.mousePosition;
					Ray		ray	= m_camera.ScreenPointToRay( pos );
					RaycastHit hit	= new RaycastHit();
					if ( GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
						// ヒット情報を親メソッドへ送る
						HitInfo hitInfo = new HitInfo( hit );
						// Component.SendMessage calls the method on every MonoBehaviour of the
						// target's GameObject and requires a receiver by default.
						m_cbScript.SendMessage( m_cbName, hitInfo );
					}
				}
				m_tapFlag = false;
			}
			break;
		//----------
		//	押している間は連続処理する
		//----------
		case Mode.Press:
			if( Input.GetMouseButtonDown( 0 ) ) {
				Vector3 pos		= Input.mousePosition;
				Ray		ray		= m_camera.ScreenPointToRay( pos );

				RaycastHit hit = new RaycastHit();
				if ( GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					// m_prevRay changes only on frames that hit, so after the pointer leaves and
					// comes back, the next move spans the whole gap.
					m_prevRay = ray;
					// ヒット情報を親メソッドへ送る
					m_move.x = m_move.y = 0.0f;
					HitInfo hitInfo = new HitInfo( hit );
					m_cbScript.SendMessage( m_cbName, hitInfo );
				}
			}
			else if ( Input.GetMouseButton( 0 ) ) {
				Vector3 pos		= Input.mousePosition;
				Ray		ray		= m_camera.ScreenPointToRay( pos );

				RaycastHit hit = new RaycastHit();
				if ( GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					// 原点を無視した前回値との動き量(横方向)
					m_move.x	= ray.GetPoint( 0f ).x - m_prevRay.GetPoint( 0f ).x;
					m_move.y	= ray.GetPoint( 0f ).y - m_prevRay.GetPoint( 0f ).y;
					m_prevRay = ray;
					// ヒット情報を親メソッドへ送る
					HitInfo hitInfo = new HitInfo( hit, m_move );
					m_cbScript.SendMessage( m_cbName, hitInfo );
				}
			}
			break;
		//----------
		//	指えぐれ＝フリック	(スワイプと違い指の移動量)
		//----------
		case Mode.Flick:
			if ( Input.GetMouseButtonDown( 0 ) ) {	// 押したとき
				Vector3 pos		= Input.mousePosition;
				Ray		ray		= m_camera.ScreenPointToRay( pos );
				// The start ray is kept even when the press misses, but a miss never sets the
				// flag, so nothing is sent.
				m_prevRay = ray;						// 開始時点での座標を確保
				m_move.x = m_move.y = 0.0f;		// フリック量を初期化
				// 有効範囲内なら有効にする処理を続ける
				RaycastHit hit = new RaycastHit();
				if ( GetComponent<Collider>().Raycast( ray, out hit, 100f ) ) {
					// 押す前の座標から指を離した時の差分を取る
					m_tapFlag = true;
					m_flickTime = 0.0f;
				}
			}
			else if( Input.GetMouseButtonUp( 0 ) ) {// 押し続けて、ボタンを離したとき
				if ( m_tapFlag == true ) {
					m_flickTime += Time.deltaTime;
					Vector3 pos		= Input.mousePosition;	// 離したその瞬間の座標
					Ray		ray		= m_camera.ScreenPointToRay( pos );
					// m_prevRay still holds the press, so the reported flick is the total movement since
					// the press.
					m_move.x = ray.GetPoint( 0.0f ).x - m_prevRay.GetPoint( 0.0f ).x;
					m_move.y = ray.GetPoint( 0.0f ).y - m_prevRay.GetPoint( 0.0f ).y;
					m_prevRay = ray;
					Debug.Log( "mode =(" + m_move.x + "," + m_move.y+")" );
					// 押す前の座標から指を離した時の差分を取る
					// ヒット情報を親メソッドへ送る
					HitInfo hitInfo = new HitInfo( new RaycastHit(), m_move );
					// The release position is not checked against the collider, so a flick can end
					// anywhere.
					m_cbScript.SendMessage( m_cbName, hitInfo );
				}
				// 押している間じゅう、有効にしたので、押し終わった時点で無効にする
				m_tapFlag = false;
			}
			else if ( Input.GetMouseButton( 0 ) && m_tapFlag == true ) {
				// 指を押したまま時間取る・ってゆーかボタン放すまで押されてる間フリック量を取る。
				m_flickTime += Time.deltaTime;
				Vector3 pos		= Input.mousePosition;	// 現在の座標はマウスポインタが押されている状態なので・
				Ray		ray		= m_camera.ScreenPointToRay( pos );
				// Movement is measured from the press, and nothing is sent while the button is
				// held.
				m_move.x	= ray.GetPoint( 0f ).x - m_prevRay.GetPoint( 0f ).x;
				m_move.y	= ray.GetPoint( 0f ).y - m_prevRay.GetPoint( 0f ).y;
			}
			break;
		}

	}

}
