/*
 * Plays the Strikers Burst sequence: a UI cut-in, then a movie-camera demo against one target,
 * then damage passed through the party and dealt to every living enemy. ResourcesLoad builds the
 * cut-in and movie objects into static fields, loading them from Resources or by asset bundle
 * download, and leaves them hidden. Play stores the view IDs and starts the cut-in. Update then
 * advances the Task stages, waiting on animations, screen effects and, online, the BURST_START
 * Photon sync. Callers poll IsFinished for Task.End, and Release destroys the shared objects and
 * unloads the bundles.
 */
using System.Collections.Generic;
using UnityEngine;

public class StrikersBurst : MonoBehaviour
{
	/// <summary>
	/// Update moves through CutIn, Demo00, Demo01, Demo02, Demo03, Demo03_Sync (online only),
	/// Demo03_SyncEnd, Demo04 and End.
	/// </summary>
	public enum Task : int
	{
		None	= 0,	//
		CutIn	,		//カットイン演出
		Demo00	,		//演出開始
		Demo01	,		//演出開始
		Demo01_2,		//演出開始
		Demo02	,		//演出開始
		Demo03_Sync,	//演出開始
		Demo03_SyncEnd,	//演出開始
		Demo03	,		//バーストゲージ０化
		Demo04	,		//カットアウト
		End		,		//演出終了
	}


	/// <summary>
	/// Static and shared by every instance; these are built by ResourcesLoad and destroyed by any
	/// instance's Release.
	/// </summary>
	static GameObject	m_cutIn					= null;		//カットイン
	static Animator		m_cutInAnime			= null;		//カットインのアニメ
	const string		m_cutInFname			= "SPBurstCutIn";

	static GameObject	m_movie					= null;		//ムービー演出
	static Animator		m_movieAnime			= null;		//ムービー演出のアニメ
	static Transform	m_movieCam				= null;		//カメラのTransform
	const string		m_movieFname			= "BurstSP00";

	/// <summary>
	/// Countdown in seconds for Demo04, set to 2.0 in Demo03_SyncEnd.
	/// </summary>
	float				m_timer					= 0f;		//タスクの時間
	Task				m_task					= Task.None;//現在のタスク
							
	float				m_cutInTimer			= 0f;		//ループ用タイマー
	float				m_cutInTimeLength		= 0f;		//ループ用の合計時間

	/// <summary>
	/// Photon view IDs given to Play; the player ID is the damage source for enemies, and both IDs
	/// are reset to -1 after the damage is dealt.
	/// </summary>
	int					m_playerViewID			= -1;		//プレイヤーのID
	int					m_targetViewID			= -1;		//相手のID

	ActionControllerScript	m_target;						//相手


	/// <summary>
	/// Saved by DemoInitalize before the target is moved to the movie position, and written back by
	/// DemoRelease.
	/// </summary>
	Vector3				m_targetPosition;				//相手の位置 プレイヤーディレクション開始の際演出専用の場所に移動させるための保険
	Quaternion			m_targetRotate;					//相手の角度 プレイヤーディレクション開始の際演出専用に角度が固定されるため保険
	CriSeComponent		m_seTracks				= new CriSeComponent();

	/// <summary>
	/// Enemies vanished during the demo, so that DemoRelease restores exactly these.
	/// </summary>
	List<ActionControllerScript> m_invisibleList= new List<ActionControllerScript>();  //時を止めるため、透明化したエネミーリスト


	/// <summary>
	///  リソースロード
	/// </summary>
	public static void ResourcesLoad()
	{
		// Nothing is loaded unless burst is enabled for this mission or the debug UI is on.
		if( !MissionManager.Ref.m_debugUI && !StorageData.CheckEnableBurst() ){
			//バーストではない
			return;
		}

		// Starts picture downloads for party slots 0 to 2, using the IDs from GetMsmMasterId.
		for( int i = 0 ; i < 3 ; i++ ){
			//画像があるならダウンロードしておく
			int msmId   = GetMsmMasterId( i );
			string name = StorageData.GetMsmPictureName( msmId );
			AssetBundleManagerScript.StartDownLoad( name );
		}

		string path = "Prefabs/Action/SPAnime/";
		//カットインのアセットバンドルロード
		GameObject cutIn = Resources.Load<GameObject>( path + m_cutInFname );
		// When the prefab is not in Resources, the bundle is downloaded and the cut-in is built in
		// the callback; if the asset is still missing, the system error dialog opens instead.
		if( cutIn == null )
		{
			AssetBundleManagerScript.StartDownLoad( m_cutInFname, delegate()
			{
				cutIn = AssetBundleManagerScript.GetAssetFromCache<GameObject>( m_cutInFname );
				if( cutIn == null ){
					CommonMessageDialogScript.Ref.OpenSystemErrorDialog( CommonMessageDialogScript.SystemErrCode.ASSETERROR );
					return;
				}
				InitializeCutInResource( cutIn );
				cutIn = null;
			});
		}else{
			InitializeCutInResource( cutIn );
			cutIn = null;
		}


		//ムービー演出のアセットバンドルロード
		GameObject movie = Resources.Load<GameObject>( path + m_movieFname );
		if( movie == null )
		{
			AssetBundleManagerScript.StartDownLoad( m_movieFname, delegate()
            {
                movie = AssetBundleManagerScript.GetAssetFromCache<GameObject>( m_movieFname );
                if( movie == null )
                {
                    CommonMessageDialogScript.Ref.OpenSystemErrorDialog( CommonMessageDialogScript.SystemErrCode.ASSETERROR );
                    return;
                }
				InitializeMovieResource( movie );
				movie = null;
            });
		}else{
			InitializeMovieResource( movie );
			movie = null;
		}
	}

	/// <summary>
	///  演出開始
	/// </summary>
	/// <param name="playerViewID">自分のID</param>
	/// <param name="targetViewID">ターゲットのID</param>
	public void Play( int playerViewID, int targetViewID )
	{
		// The task is set before CutInStart, so Update waits on the In animation from the next
		// frame; ReleaseId is called for BURST_START here, before Demo03 calls PhotonSync.Start
		// with the same ID.
		m_task	  = Task.CutIn;
		m_playerViewID 	= playerViewID;
		m_targetViewID 	= targetViewID;

		CutInStart();

		PhotonSync.ReleaseId( ( int )PhotonStageManager.SyncEvent.BURST_START );
	}

	/// <summary>
	///  演出終了チェック
	/// </summary>
	/// <returns>演出が終了していたならtrue</returns>
	public bool IsFinished()
	{
		switch( m_task ){
		case Task.End:
			return true;
		default:
			break;
		}
		return false;
	}

	/// <summary>
	///  映像演出を流しているかチェック
	/// </summary>
	/// <returns>流している映像演出チェック</returns>
	public bool CheckPlayingMovie()
	{
		switch( m_task ){
		case Task.Demo00:	//映像演出
		case Task.Demo01:	//映像演出
		case Task.Demo01_2:	//映像演出
		case Task.Demo02:	//映像演出
			return true;
		}
		return false;
	}

	/// <summary>
	///  演出を強制的に停止
	/// </summary>
	public void EndForce()
	{
		// Only the Demo04 countdown can be cut short, and in any other task the call does nothing;
		// jumping to End skips the camera restore and pause release in the Demo04 branch.
		switch( m_task ){
		case Task.Demo04:		//カットアウト
			m_task = Task.End;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 画像を読み込むための対応IDを取得
	/// </summary>
	/// <param name="memberIndex"></param>
	/// <returns></returns>
	static int GetMsmMasterId( int memberIndex )
	{
		// Offline the ID comes from the battle member's m_msmId, online from unit_mst_id in the
		// multiplay list; a null entry gives 0, and InitializeCutInResource skips any ID of 0 or
		// less.
		int id = 0;
		if( PhotonNetwork.offlineMode ){
			//オフラインモード
			StorageData.MemberInfo member	= StorageData.BattleMember( memberIndex );
			if( member == null ){
				return 0;
			}
			id = member.m_msmId;
		}else{
			//オンライン
			StorageData.MissionResultInfo.MultiPlay.Player player = StorageData.m_multiPlayInfo.player[memberIndex];
			if( player == null ){
				return 0;
			}
			id = player.unit_mst_id;
		}
		return id;
	}



	/// <summary>
	/// カットインリソースを初期化
	/// </summary>
	/// <param name="cutIn">カットイン</param>
	static void InitializeCutInResource( GameObject cutIn )
	{
		if( cutIn == null ){
			Debug.LogError( "ストライカーズバーストのカットインリソースが存在していません" );
			return;
		}

		// The instance is parented under the first Canvas below ScenePrefabOption without keeping
		// its world position, panels Unit01 to Unit03 receive the party pictures, and scale zero
		// hides it until CutInStart.
		m_cutIn = Instantiate( cutIn ) as GameObject;
		m_cutInAnime = m_cutIn.transform.GetComponentInChildren<Animator>();

		Canvas canvas = ScenePrefabOption.Ref.transform.GetComponentInChildren<Canvas>();
		if( canvas != null ){
			m_cutIn.transform.SetParent( canvas.transform , false );
		}
		//パネルの設定
		for( int i = 0; i < 3; i++ ){
			UnityEngine.UI.Image img = FindUtilityScript.GetComponentDeep<UnityEngine.UI.Image>( m_cutIn.transform, "Unit0" + (i+1) );
			if( img == null ){
				continue;
			}
			int id = GetMsmMasterId( i );
			if( id <= 0 ){
				continue;
			}
			AssetBundleTexture.StartLoadMsmPicture( id, img.gameObject );
		}

		//縮小して非表示
		m_cutIn.transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// デモ演出のリソースを初期化
	/// </summary>
	/// <param name="movie">デモ</param>
	static void InitializeMovieResource( GameObject movie )
	{
		if( movie == null ){
			Debug.LogError( "ストライカーズバーストのデモ演出リソースが存在していません" );
			return;
		}

		// The SP_cam child becomes the camera transform handed to PlayerCamera in DemoInitalize;
		// the movie stays inactive until then.
		m_movie = Instantiate( movie ) as GameObject;
		m_movieAnime = m_movie.transform.GetComponentInChildren<Animator>();
		m_movieCam = UtilityScript.FindChildDeep( m_movie.transform, "SP_cam" );

		m_movie.SetActive( false );
	}


	/// <summary>
	///  スタート
	/// </summary>
	void Start()
	{
		m_task	= Task.None;
		// Replaces the field initializer's component with one attached to this object, so SEs play
		// from it.
		m_seTracks	= gameObject.AddComponent<CriSeComponent>();
		m_seTracks.SetCueSheet( "SEAction" );
	}

	/// <summary>
	/// After this the static objects are gone, so another burst needs ResourcesLoad again.
	/// </summary>
	public void Release()
	{
		UtilityScript.SafeDestroy( ref m_cutIn );
		UtilityScript.SafeDestroy( ref m_movie );

		AssetBundleManagerScript.UnLoad( m_cutInFname , true );
		AssetBundleManagerScript.UnLoad( m_movieFname , true );
	}

	void OnDestroy()
	{
		Release();
	}


	/// <summary>
	///  更新
	/// </summary>
	void Update()
	{
		// Each case either does its step and sets the next task or breaks without changing m_task
		// while it waits.
		switch( m_task ){
		case Task.None:
			break;
		case Task.CutIn:	//カットイン演出開始
			// Moves on once the In animation's normalized time reaches 1.
			if( CutInWait() ){
				m_task = Task.Demo00;
			}
			break;
		case Task.Demo00:	//演出開始前の初期化
			// Demo initialization and the Out animation start in the same frame, and the task
			// moves on whether or not the movie camera was found.
			DemoInitalize();	//演出の初期化
			m_task = Task.Demo01;
			CutOut();			//カットアウト開始
			break;
		case Task.Demo01:	//演出開始
			//フラッシュ演出
			if( UtilityScript.AnimatorCheckStateName( m_movieAnime, "Brust00_2", 0 ) ){
				// Checked every frame in Demo01, so the SE plays on any frame the animator reports
				// Brust00_2.
				m_seTracks.Play( "SE_HOV_L" );
			}
			//ダメージ
			if( UtilityScript.AnimatorCheckStateName( m_movieAnime, "Brust00_3", 0 ) ){
				// Reaching Brust00_3 starts a 3-second white-out and the target's damage
				// animation, after which Demo02 waits.
				m_task = Task.Demo02;
				ScreenEffectScript.WhiteOutBegin( 3.0f, null, null );
				if( m_target != null ){
					m_target.DamageAnime();
				}
			}
			break;
		case Task.Demo02:	//演出の初期化
			// Waits for the white-out to end and for Brust00_3 to pass normalized time 1 before
			// the demo is torn down.
			if( ScreenEffectScript.IsActive ){
				break;
			}
			if( UtilityScript.AnimatorCheckStateName( m_movieAnime, "Brust00_3", 0 ) &&
				UtilityScript.AnimatorGetNormalizeTime( m_movieAnime ) > 1.0f ){
				// The current camera is pushed here and pulled back in Demo04, while the target is
				// followed during the 1-second white-in.
				CutEnd();
				DemoRelease();
				m_task = Task.Demo03;

				//カメラ保存 -> プレイヤーを注視
				PlayerCamera.PushPlayer();
				if( m_target != null ){
					PlayerCamera.SetPlayer(m_target.gameObject);

					m_target.GetComponent<FastShadow>().enabled = true;
				}
				ScreenEffectScript.WhiteInBegin( 1.0f, null, null );
			}
			break;
		case Task.Demo03:	//演出終了 -> バーストゲージ０化
			if( ScreenEffectScript.IsActive ){
				break;
			}
			//オフラインでないならStart時の同期イベントの完了を待つ
			if( !PhotonNetwork.offlineMode ){
				// Online, both PhotonSync callbacks move to Demo03_SyncEnd, so the sequence
				// continues whether or not the sync succeeds; offline it moves on at once.
				PhotonSync.Start( ( int )PhotonStageManager.SyncEvent.BURST_START, delegate() {
					m_task = Task.Demo03_SyncEnd;
				},
				delegate() {
					m_task = Task.Demo03_SyncEnd;
				});
				m_task = Task.Demo03_Sync;
			}else{
				m_task = Task.Demo03_SyncEnd;
			}
			break;
		case Task.Demo03_Sync:
			break;
		case Task.Demo03_SyncEnd:
            CutInReset();
			m_timer = 2.0f;

			//SP中一時停止しているので一時停止中も演出したい
			SpecialPause.Ref.Pause( false );
			// PauseOnly stays on until Demo04 releases it after its 2-second countdown.
			SpecialPause.Ref.PauseOnly( true );

			// SPカットインを強制削除UIにしたい
			if ( SPAttackInfoManager.Ref != null )
			{
				SPAttackInfoManager.Ref.ForcePanelDeleteCB();
			}


			m_task = Task.Demo04;	//カットアウト -> 終了判定
			// Damage defaults to 1000 unless the table row exists; because it is passed by ref to
			// each party player's check, any change made there carries into the enemy damage.
			int damage = 1000;
			if( CsvbManager.ActionConstData[323] != null ){
				damage = CsvbManager.ActionConstData[323].m_valueI;
			}

			//パーティの突撃兵以外にはダメージを与える
			if( MissionManager.Ref != null && MissionManager.Ref.PlayersList != null ){
				foreach( ActionControllerScript player in MissionManager.Ref.PlayersList ){
					// Without a target, no party member is checked.
					if( m_target == null ){
						break;
					}
					if( player == null ){
						continue;
					}
					//フレンドリーファイア設定をして、ダメージを与える
					m_target.CustomPartsCheckDamage( player, 6, ref damage );
				}
			}

			//相手は死亡
			foreach( ActionControllerScript enemy in MissionManager.Ref.EnemysList ){
				// Ghost enemies and enemies already at zero hit points are skipped.
				if( enemy.IsGhost ){
					continue;
				}
				if( enemy.CurrentHitPoint <= 0 ){
					continue;
				}
				//ダウン取得値 : 1回あたりのダメージ量
				float downNum = CsvbManager.ActionConstData[327].m_valueF;
				// downValue is the enemy's m_downValueMax times the table value as a percentage;
				// for example 200 and 25 give 50.
				float downValue = enemy.UnitParameter.m_downValueMax * ( downNum * 0.01f );
				Vector3 dir = enemy.transform.position - PilotPlayer.PlayerController.m_actionController.transform.position;
				// The hit direction points from the local player to the enemy and is scaled to
				// length 0.01.
				dir = dir.normalized*0.01f;
				enemy.CharacterDamage( m_playerViewID, dir, damage, 0, MissionManager.MSRangeTypeJudge.Win, 0f, 0f, false, downValue );
			}
			m_playerViewID = -1;
			m_targetViewID = -1;

			MissionManager.Ref.SPResetAllPlayersAndEnemys(false);

			//爆発音
			m_seTracks.Play( "SE_EXP_S" );
			break;
		case Task.Demo04:	//カットアウト -> 演出終了
			// Counts down the 2 seconds set in Demo03_SyncEnd by frame deltaTime.
			m_timer-=Time.deltaTime;
			if( m_timer > 0f ){
				break;
			}
			//カメラ復帰
			PlayerCamera.PullPlayer();

			// SPの一時停止を解除
			SpecialPause.Ref.PauseOnly( false );

			m_task = Task.End;
			break;
		case Task.End:
			break;
		}
	}


	/// <summary>
	/// カットイン開始
	/// </summary>
	void CutInStart()
	{
		// Restores scale one from the hidden state and restarts the In animation from its first
		// frame.
		if( m_cutIn != null && m_cutInAnime != null ){
			m_cutIn.transform.localScale = Vector3.one;
			if( !m_cutIn.activeSelf ){
				m_cutIn.SetActive( true );
			}
			m_cutInTimer  = 0f;
			m_cutInTimeLength = 0f;
			m_cutInAnime.Play( "In", 0, 0f );

			//SE
			CriSoundManager.PlayCommonSe( "SE_SYS_SPECIAL_EFFECT" );
		}
	}


	/// <summary>
	/// カットインのインアニメーション終了チェック
	/// </summary>
	/// <returns>カットインのインアニメーション終了したならtrue</returns>
	bool CutInWait()
	{
		// A missing animator counts as unfinished.
		if( m_cutInAnime != null && UtilityScript.AnimatorGetNormalizeTime( m_cutInAnime ) >= 1.0f ){
			return true;
		}
		return false;
	}

	/// <summary>
	/// カットアウト
	/// </summary>
	void CutOut()
	{
		if( m_cutIn != null && m_cutInAnime != null ){
			if( !m_cutIn.activeSelf ){
				m_cutIn.SetActive( true );
			}
			m_cutInAnime.Play( "Out", 0, 0f );
		}
	}

	/// <summary>
	/// カットエンド
	/// </summary>
	void CutEnd()
	{
		if( m_cutIn != null && m_cutInAnime != null ){
			if( !m_cutIn.activeSelf ){
				m_cutIn.SetActive( true );
			}
			m_cutInAnime.Play( "End", 0, 0f );
		}
	}

	/// <summary>
	/// カットインリセット
	/// </summary>
	public void CutInReset()
	{
		if( m_cutIn != null && m_cutInAnime != null ){
			if( m_cutIn.activeSelf ){
				m_cutIn.SetActive( false );
			}
		}
	}

	/// <summary>
	/// デモ初期化
	/// </summary>
	void DemoInitalize()
	{
		// The demo runs only when the movie camera was found; the target is resolved from its view
		// ID, and if no target is found, no enemy is vanished.
		if( m_movieCam != null ){
			PlayerCamera.GetComponent().BurstModeOn(m_movieCam);

			m_movie.SetActive( true );
			m_movieAnime.SetInteger( "playId", 0 );
			m_movieAnime.Play( "Burst00", 0, 0f );

			PhotonView enemy = PhotonView.Find( m_targetViewID );
			ActionControllerScript targetActionController = null;
			if( enemy != null ){
				targetActionController = enemy.GetComponentInChildren<ActionControllerScript>();
			}
			m_target = targetActionController;

			//非表示
			m_invisibleList.Clear();

			foreach( ActionControllerScript enemyData in MissionManager.Ref.EnemysList ){
				if( enemyData.IsGhost ){
					continue;
				}
				if( m_target == null ){
					continue;
				}
				if( enemyData.gameObject.GetInstanceID() == m_target.gameObject.GetInstanceID() ){
					continue;
				}

				enemyData.ForceVanish( true );			//無敵
				m_invisibleList.Add( enemyData );
			}

			//ターゲットをムービー用の位置に設定
			if( m_target != null ){
				// Position and rotation are copied component by component before the target is
				// placed at the movie's position with identity rotation.
				m_targetPosition = new Vector3(m_target.transform.position.x,
												m_target.transform.position.y,
												m_target.transform.position.z );

				m_targetRotate   = new Quaternion( m_target.transform.rotation.x,
												   m_target.transform.rotation.y,
												   m_target.transform.rotation.z,
												   m_target.transform.rotation.w );

				m_target.transform.position = new Vector3( m_movie.transform.position.x,
															m_movie.transform.position.y,
															m_movie.transform.position.z );
				m_target.transform.rotation = Quaternion.identity;

				// The CharacterController is disabled while the target is moved, and DemoRelease
				// enables it again.
				CharacterController cc = m_target.GetComponentInChildren<CharacterController>();
				if( cc != null ){
					cc.enabled = false;
				}
			}
			// PhotonStageManager is deactivated for the demo and reactivated in DemoRelease.
			PhotonStageManager.Ref.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// デモ終了
	/// </summary>
	void DemoRelease()
	{
		// Undoes DemoInitalize in order: camera mode, movie visibility, vanished enemies, target
		// transform and controller, then the stage manager.
		PlayerCamera.GetComponent().BurstModeOff();
		m_movie.SetActive( false );

		//表示を元に戻す
		foreach( ActionControllerScript enemyData in m_invisibleList ){
			enemyData.ForceVanish( false );
		}

		if( m_target != null ){
			//無理やり動かしているので戻す
			m_target.transform.position = m_targetPosition;
			m_target.transform.rotation = m_targetRotate;

			CharacterController cc = m_target.GetComponentInChildren<CharacterController>();
			if( cc != null ){
				cc.enabled = true;
			}
		}
		PhotonStageManager.Ref.gameObject.SetActive( true );
	}
}
