/*
 * Drives the SP skill button during a mission: each frame in the game it checks whether the local
 * guest pilot's SP gauge is full, or in multi missions whether every player is ready for a
 * Strikers Burst, and switches the button's effect and background objects to match. ButtonEnable
 * and StrikersBurstEffEnable both write m_isSP_Possible and the shared background pair, so
 * whichever runs last in a frame decides what is shown. SP_Invocation starts the local guest
 * pilot's SP skill and disables the button. A static flag hides the whole button by scaling it to
 * zero, and further methods suspend or hide the scene's other UI buttons.
 */
using UnityEngine;

/// <summary>
/// SPボタン管理スクリプト.
/// </summary>
public class SPButton : MonoBehaviour
{
	public bool m_unlimitedMode;			// リザルトリトライでおくる無制限モードのリミッター 

	/// <summary>
	/// Static, so other code can hide or show the button without a reference; Start resets it to
	/// true, and Update scales the button to zero while it is false.
	/// </summary>
	public static bool m_disp = true;

	public bool m_isSP_Possible;					// SPが押せるか押せないか
	public bool m_isStrikersBurst_Possible;			// ストライカーズバーストが押せるか押せないか

	public GameObject m_buttonEffect;				// 通常時のボタンのエフェクト
	public GameObject m_strikersBurstEffect;		// ストライカーズバーストの時のボタンのエフェクト

	public GameObject m_spBackGroundEnable;			// 押せるとき用背景画像
	public GameObject m_spBackGroundDisable;		// 押せない時用背景画像

	public UIButtonControllerScript[] m_missionZeroHideButton;		// ミッションゼロの時隠すボタン


	/// <summary>
	/// Every UIButtonControllerScript in the scene, found once on the first ButtonSuspend or
	/// ButtonHide call and reused afterwards, so controllers created later are not included.
	/// </summary>
	private UIButtonControllerScript[] m_buttonController=null;


	/// <summary>
	/// Set by Start; Ref falls back to a scene search when it is null.
	/// </summary>
	private static SPButton m_instance;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		//ゲーム終了時場合にそなえて常にtrueにしておく
		m_disp = true;

		m_instance = this;

		// Unlimited mode starts with the button enabled and Update re-enables it every frame;
		// otherwise it starts disabled until a gauge check turns it on.
		if( !m_unlimitedMode )
		{
			ButtonEnable( false );
		}
		else
		{
			ButtonEnable( true );
		}
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// ゲーム中じゃなくなったら非表示にする
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game )
		{
			// Outside the game the button is left exactly as it was, neither hidden nor updated.
			return;
		}
	
		//ボタンの表示、非表示の切り替え フラグによる制御
		if( m_disp )
		{
			this.gameObject.transform.localScale = Vector3.one;
		}
		else
		{
			this.gameObject.transform.localScale = Vector3.zero ; 
			return;
		}
	
		if( !m_unlimitedMode )// 通常時
		{	
			bool useStrikersBurst = false;	// ストライカーズバーストの使用
			// A successful Strikers Burst check has already forced the SP state on, so the gauge
			// check is skipped to keep it from being overwritten.
			useStrikersBurst = CheckStrikersBurstUse();
			// ストライカーズバーストが発動していない場合でSP使用できるかチェック
			if( !useStrikersBurst )
			{
				CheckSpUse();
			}
		}
		else// ミッションチュートリアル時
		{	
			ButtonEnable( true );
		}
	}
	
	/// <summary>
	/// Ref this instance.
	/// </summary>
	public static SPButton Ref
	{
		get
		{
			if( m_instance == null )
			{
				m_instance = GameObject.FindObjectOfType<SPButton>();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// SP が使用できるかどうか調べる
	/// </summary>
	private void CheckSpUse()
	{
		// プレイヤーリストが存在するか
		if( GlobalReferenceManager.GetPilotPlayerList!=null )
		{
			foreach( PilotPlayer pilotTmp in GlobalReferenceManager.GetPilotPlayerList )
			{
				// Online, pilots owned by other clients are skipped; offline, or without a
				// PhotonView, every pilot is considered.
				if( !PhotonNetwork.offlineMode && pilotTmp.m_actionController.MyPhotonView!=null && !pilotTmp.m_actionController.MyPhotonView.isMine )
				{
					continue;
				}
				
				// ゲストプレイヤー入場成功の確認
				if( pilotTmp.PlayerMode==PilotPlayer.PLAYER_MODE_TYPE.GUEST )
				{
					// A ghost or downed guest disables the button, but the loop goes on, so a
					// later living guest can still turn it back on.
					if( pilotTmp.m_actionController.IsGhost
						|| pilotTmp.m_actionController.CurrentHitPoint<=0 )
					{
						ButtonEnable( false );
						continue;
					}
				}
					
				// プレイヤーの行動できる事かつ、プレイヤーかつ生きてるかつ手動で操作中の操作キャラだったら
				if( pilotTmp.PlayerMode==PilotPlayer.PLAYER_MODE_TYPE.GUEST
					&& !pilotTmp.m_actionController.IsGhost				// ゴーストじゃない
					&& pilotTmp.m_actionController.CurrentHitPoint>0 )
				{
					// SPゲージが最大だったら
					if( pilotTmp.m_actionController.GetSPSkillGauge()==pilotTmp.m_actionController.SPSkillGaugeMax )
					{
						ButtonEnable( true );
					}
					else
					{
						ButtonEnable( false );	// それ以外は非アクティブ
					}
					
					// Only the first owned, living guest decides the state; if there is none, the
					// button keeps its previous state.
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// ストライカーズバーストが使用できるかどうか調べる
	/// </summary>
	private bool CheckStrikersBurstUse()
	{
		bool useStrikersBurst = false;												// StrikersBurst 使用判定本体

		// バーストマルチ意外発動しない
		if( !StorageData.isMultiMission () )
		{
			// Outside multi missions the burst is never active and the burst effects are left
			// untouched.
			return( useStrikersBurst );
		}

		int useStrikersBurstCount = 0;												// 本人 on off 判定用
		if( GlobalReferenceManager.GetPilotPlayerList!=null )
		{
			// Counts ready players: a full gauge, or else an active SP info panel for them; ghosts
			// are skipped but still count toward the list total below.
			foreach( PilotPlayer pilotTmp in GlobalReferenceManager.GetPilotPlayerList )
			{
				if( pilotTmp.m_actionController.IsGhost )							// ゴーストの場合はとばす
				{
					continue;
				}

				if( pilotTmp.m_actionController.GetSPSkillGauge()==pilotTmp.m_actionController.SPSkillGaugeMax )	// SPが使用できる
				{
					useStrikersBurstCount++;										// カウントアップ
				}
				else if( SPAttackInfoManager.Ref!=null )
				{
					bool activeSpInfoPanels=SPAttackInfoManager.Ref.IsSpAttackInfoPanelsActive( pilotTmp.m_actionController );
					if( activeSpInfoPanels ){
						useStrikersBurstCount++;
					}
				}
			}
		}

		// Every listed player must be counted; e.g. with three players and one ghost, at most two
		// are counted, so the burst stays off.
		if( GlobalReferenceManager.GetPilotPlayerList!=null && useStrikersBurstCount >= GlobalReferenceManager.GetPilotPlayerList.Count ) // マルチ全員がtrueになったか
		{
			useStrikersBurst = true;													// 同期させたい場合はここをfalse(RPCを使って判定させる)
		}
		else
		{
			useStrikersBurst = false;
		}

		// Called every frame in multi missions; when false it turns the normal effect on and shows
		// the disabled background, and CheckSpUse then sets the final state.
		StrikersBurstEffEnable( useStrikersBurst );

		return( useStrikersBurst );
	}
	
	/// <summary>
	/// ボタン活性処理.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> enable.</param>
	public void ButtonEnable(bool flag)
	{
		// Each SetActive runs only when the state differs, so calling this every frame does not
		// toggle the objects again.
		m_isSP_Possible = flag;
		
		if( m_buttonEffect.GetActive() != m_isSP_Possible )
		{
			m_buttonEffect.SetActive( m_isSP_Possible );			// ステートが変わる時のみ
		}
			
		if( m_isSP_Possible)
		{
			if(!m_spBackGroundEnable.GetActive())
				m_spBackGroundEnable.SetActive(true);
			if(m_spBackGroundDisable.GetActive())
				m_spBackGroundDisable.SetActive(false);
		}
		else
		{
			if(m_spBackGroundEnable.GetActive())
				m_spBackGroundEnable.SetActive(false);
			if(!m_spBackGroundDisable.GetActive())
				m_spBackGroundDisable.SetActive(true);
		}
	}
	
	/// <summary>
	/// ストライカーズバースト用ボタン活性処理.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> enable.</param>
	public void StrikersBurstEffEnable( bool flag )
	{
		m_isStrikersBurst_Possible = flag;
		if( m_isStrikersBurst_Possible )
		{
			m_isSP_Possible = true;													// ストライカーズバースト時はSP使用 可に書き換える
		}
		if( m_strikersBurstEffect.GetActive() != m_isStrikersBurst_Possible )
		{
			m_strikersBurstEffect.SetActive( m_isStrikersBurst_Possible );			// ステートが変わる時のみ
		}
		// Keeps the normal button effect opposite to the burst effect.
		if( m_buttonEffect.GetActive() == m_isStrikersBurst_Possible )
		{
			m_buttonEffect.SetActive( !m_isStrikersBurst_Possible );
		}
			
		// 背景エフェクトの活性状態制御
		if( m_isStrikersBurst_Possible)
		{
			if( !m_spBackGroundEnable.GetActive() )
				m_spBackGroundEnable.SetActive(true);
			if( m_spBackGroundDisable.GetActive() )
				m_spBackGroundDisable.SetActive(false);
		}
		else
		{
			if( m_spBackGroundEnable.GetActive() )
				m_spBackGroundEnable.SetActive(false);
			if( !m_spBackGroundDisable.GetActive() )
				m_spBackGroundDisable.SetActive(true);
		}
	}

	/// <summary>
	/// エルボタン一時非表示処理 mission_chronicle_main.csでcallします
	/// </summary>
	public void ButtonSuspend(bool flag)
	{
		//エルボタンのTouchGuadオブジェクトを取得しておく（初回だけ）
		if( null== m_buttonController){
			m_buttonController = GameObject.FindObjectsOfType<UIButtonControllerScript>();
		}

		foreach( var cont in  m_buttonController ){
			cont.suspend = flag;
		}
	}
	
	/// <summary>
	/// エルボタン非表示処理
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void ButtonHide( bool flag )
	{
		//エルボタンのTouchGuadオブジェクトを取得しておく（初回だけ）
		if( null== m_buttonController)
		{
			m_buttonController = GameObject.FindObjectsOfType<UIButtonControllerScript>();
		}

		foreach( var cont in  m_buttonController )
		{
			// Controllers that have been destroyed compare false here and are skipped.
			if( cont )
			{
				cont.gameObject.SetActive( !flag );
			}
		}

		// ミッションゼロチェック
		MissionZeroHideButton();
	}

	/// <summary>
	/// ミッションゼロのときのステージ攻撃ボタンを表示しない
	/// </summary>
	private void MissionZeroHideButton()
	{
		// In mission zero the listed buttons are turned off after every ButtonHide, so
		// ButtonHide(false) shows the others but leaves these hidden; only listed buttons that are
		// also in the cached set are affected.
		if( StorageData.CheckMissionZero() )
		{
			foreach( var cont in  m_buttonController )
			{
				// ステージ攻撃ボタンを非表示にする
				foreach ( var cont2 in m_missionZeroHideButton )
				{
					if( cont == cont2 )
					{
						cont.gameObject.SetActive( false );
					}
				}
			}
		}
	}

	/// <summary>
	/// SP召喚. マルチ仕様変更
	/// </summary>
	public void SP_Invocation()
	{
		// ゲームじゃない時は実行しない
		if( PhotonRoomManager.roomState != PhotonRoomManager.RoomState.Game )
		{
			return;
		}

		if( PlayerCamera.IsPlayingDirectionCamera() )// ムービー中は無効
		{
			return;
		}
	
		// SP使用出来る状態だったら
		if ( m_isSP_Possible )
		{
			bool spStart=false;				// SPスキル開始

			// Starts the skill for the first living guest pilot owned by this client, then stops
			// looking.
			foreach( PilotPlayer pilotTmp in GlobalReferenceManager.GetPilotPlayerList )
			{
				//プレイヤーかつ手動で操作中の操作キャラで生きていたら
				if( pilotTmp.PlayerMode==PilotPlayer.PLAYER_MODE_TYPE.GUEST && !pilotTmp.m_actionController.IsGhost )
				{
					if( !PhotonNetwork.offlineMode && pilotTmp.m_actionController.MyPhotonView!=null && !pilotTmp.m_actionController.MyPhotonView.isMine )
					{
						continue;
					}
					
					// SPスキル開始
					pilotTmp.m_actionController.SPSkillPreprocessStart( 0 );
					// The button is turned off at once; the next Update works it out again from
					// the gauge.
					this.ButtonEnable( false );
				
					spStart=true;				
					break;				
				}
			}
		}
	}
}
