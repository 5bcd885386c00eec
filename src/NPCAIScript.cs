/*
 * Runs an NPC's behaviour as a looping list of tasks. After Init, callers add tasks in the order
 * they should run by calling Stay, RandomWalk, TargetingDash and the other builders. Each frame
 * Update drives the current task. A task ends by invoking FinishTaskCB, which moves to the next
 * entry, wraps to the first, pushes the latest target into the new task and re-initialises it. The
 * nested Task base supplies scaled timing, a clamped move destination, stall detection from
 * sampled movement, and a missing-target check that is forwarded to m_missingTargetCB.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPCAIScript
{
	/// <summary>
	/// Parameterless signature used for the public missing-target hook below.
	/// </summary>
	public delegate void CallBack();
	/// <summary>
	/// Tasks in the order the builder methods appended them; the index advances through them and
	/// wraps back to the start.
	/// </summary>
	private List<Task> m_taskList;
	private Task m_currentTask;
	/// <summary>
	/// Index into m_taskList of the running task; only FinishTaskCB advances it and TaskInit puts
	/// it back to 0.
	/// </summary>
	private int m_currentTaskNo;
	/// <summary>
	/// True until the list has wrapped once; passed to every task Init so a task can tell its first
	/// pass from later loops (TaskAreaRandomWalk captures its centre only on the first pass).
	/// </summary>
	private bool m_isFirstInit;
	/// <summary>
	/// Shared references handed unchanged to every task constructor built by this object.
	/// </summary>
	private GameObject m_structure;
	private Transform m_navTarget;
	private ActionControllerScript m_controllMS;
	/// <summary>
	/// Latest target, kept here so that a task becoming current later can be given it before its
	/// Init runs.
	/// </summary>
	private Transform m_target;

	//事故→ターゲットが存在しなかったら、強制でActionしてFinishさせる
	public CallBack m_missingTargetCB;

	/// <summary>
	/// Does no setup; Init must be called before any builder, because the task list only exists
	/// after Init.
	/// </summary>
	public NPCAIScript()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="controll_ms">自機のActionController</param>
	/// <param name="structure">自データ(Structure)</param>
	/// <param name="nav_target">ナビメッシュ用Transform</param>
	public void Init(ActionControllerScript controll_ms, GameObject structure, Transform nav_target)
	{
		// Calling Init again replaces the list and drops every task added before; m_currentTaskNo
		// is not touched here, only by TaskInit and FinishTaskCB.
		m_taskList = new List<Task>();
		m_currentTask = null;
		m_isFirstInit = true;
		m_controllMS = controll_ms;
		m_structure = structure;
		m_navTarget = nav_target;
	}

	/// <summary>
	/// タスクの実行状況を最初に戻す
	/// </summary>
	public void TaskInit()
	{
		// After this the next Update starts again from the first task, with first-init semantics
		// restored.
		m_currentTaskNo = 0;
		m_isFirstInit = true;
		m_currentTask = null;
	}

	/// <summary>
	/// 更新することで、作ってたらTaskList実行していき、
	/// TaskListの最後まで達すれば、最初からループされる
	/// </summary>
	public void Update()
	{
		// Lazy start: with no current task it always takes index 0, so at least one task must have
		// been added, or the list indexer throws.
		if( m_currentTask == null ) {
			m_currentTask = m_taskList[ 0 ];
			// The target is handed over before Init because some Init overrides read it, for
			// example TaskTargetingDash widening its close distance by the target's collider
			// radius.
			m_currentTask.UpdateTarget( m_target );
			m_currentTask.Init( true );
		}
		// The task may call FinishTaskCB from inside this call, so m_currentTask can already point
		// to the next task when this line returns.
		m_currentTask.Update();
	}

	/// <summary>
	/// ターゲット更新
	/// </summary>
	/// <param name="target">TargetのTransform</param>
	public void UpdateTarget( Transform target )
	{
		// Stored even when no task is running, so the first task picked up by Update still
		// receives it.
		m_target = target;
		if ( m_currentTask != null ) {
			m_currentTask.UpdateTarget( m_target );
		}
	}

	/// <summary>
	/// ミスショットカウントを増やす
	/// </summary>
	public void MissShotCount()
	{
		// Counts live on the task instance, so a task that becomes current later starts from its
		// own count; only TaskPartnerTargeting reads the count.
		if ( m_currentTask != null ) {
			m_currentTask.MissShotCount();
		}
	}

	/// <summary>
	/// ミスショットカウントをゼロに戻す
	/// </summary>
	public void ClearMissShotCount()
	{
		// Forwards to the task's ClearShotCount.
		if( m_currentTask != null ) {
			m_currentTask.ClearShotCount();
		}
	}

	/// <summary>
	/// NPCの基本思考:TaskStay
	/// その場で静止
	/// </summary>
	/// <param name="stay_time">静止する時間</param>
	public void Stay( float stay_time )
	{
		// Each builder appends one task; the call order is the run order. FinishTaskCB is passed
		// so that finishing this task advances the list.
		TaskStay task = new TaskStay( stay_time, m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:TaskEndStay
	/// 終了時の静止(位置・向きの復帰)
	/// </summary>
	/// <param name="is_return_pos">初期座標に戻るか</param>
	/// <param name="is_return_rota">初期向きに戻るか</param>
	/// <param name="is_player_rota">プレイヤーの方へ向くか</param>
	public void EndStay( bool is_return_pos, bool is_return_rota, bool is_player_rota )
	{
		// No finish callback is given here, so nothing in TaskEndStay can advance the list; once
		// it is reached, the list stays on it.
		TaskEndStay task = new TaskEndStay( is_return_pos, is_return_rota, is_player_rota, m_navTarget, m_controllMS, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:TaskTargetingStay
	/// ターゲットに対する、狙い付き静止(スタミナ回復)
	/// </summary>
	/// <param name="stay_time">静止する時間</param>
	public void TargetingStay( float stay_time )
	{
		// Same as Stay, but the task also turns toward the target while waiting.
		TaskTargetingStay task = new TaskTargetingStay( stay_time, m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:TaskEndTargetingStay
	/// ターゲットに対する、狙い付き静止終了
	/// </summary>
	public void EndTargetingStay()
	{
		// TaskEndTargetingStay's Update never calls its finish callback, so it holds the list on
		// this entry and only keeps facing the target.
		TaskEndTargetingStay task = new TaskEndTargetingStay( m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:ランダム歩行
	/// 
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	public void RandomWalk( float walk_time, float walk_radius_min, float walk_radius_max )
	{
		// The walk ends either on reaching its random point, through MoveToPoint, or when
		// walk_time expires.
		TaskRandomWalk task = new TaskRandomWalk( walk_time, walk_radius_min, walk_radius_max, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:ターゲットアビリティ歩行
	/// 
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	public void TargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max )
	{
		// Picks a point on the NPC's side of the target inside the radius band; see
		// TaskTargetingWalk.SearchWalkPoint.
		TaskTargetingWalk task = new TaskTargetingWalk( walk_time, walk_radius_min, walk_radius_max, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:エリアランダム歩行
	/// 
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	public void AreaRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max )
	{
		// The area centre is the position at the first Init, so later loops keep wandering around
		// that same spot.
		TaskAreaRandomWalk task = new TaskAreaRandomWalk( walk_time, walk_radius_min, walk_radius_max, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:ターゲティング付きランダム移動
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	public void RandomCountTargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max )
	{
		// The composite shares FinishTaskCB with its inner walks, so an inner walk finishing
		// advances this list.
		TaskRandomCountTargetingWalk task = new TaskRandomCountTargetingWalk( walk_time, walk_radius_min, walk_radius_max, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// ランダムダッシュ
	/// </summary>
	public void RandomDash()
	{
		// Built without the missing-target callback, so a lost target does not trigger
		// m_missingTargetCB while this task runs.
		TaskRandomDash task = new TaskRandomDash( m_controllMS, FinishTaskCB);
		m_taskList.Add( task );
	}

	/// <summary>
	/// ターゲット方向にダッシュ機能クラス
	/// プレイヤーの場合は未対応
	/// </summary>
	/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
	/// <param name="close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
	public void TargetingDash( float dash_time, float close_dis )
	{
		// close_dis is widened by the target's collider radius at each Init when the target
		// carries an ActionControllerScript.
		TaskTargetingDash task = new TaskTargetingDash( dash_time, close_dis, m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// ランダム移動 : ターゲティング付きダッシュ移動
	/// </summary>
	/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
	/// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
	public void RandomCountTargetingDash( float dash_time, float dash_close_dis )
	{
		// Alternates random dashes with a targeting dash using a random count; see
		// TaskRandomCountTargetingDash.Init.
		TaskRandomCountTargetingDash task = new TaskRandomCountTargetingDash( dash_time, dash_close_dis, m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// ランダム移動 : ターゲティング付きダッシュ移動 : ターゲティング付き歩行移動
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
	/// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
	public void RandomCountTargetingWalkAndDash( float walk_time, float walk_radius_min, float walk_radius_max, float dash_time, float dash_close_dis )
	{
		// Each Init flips a coin between walking and dashing, and the count decides random versus
		// targeting.
		TaskRandomCountTargetingWalkAndDash task = new TaskRandomCountTargetingWalkAndDash( walk_time, walk_radius_min, walk_radius_max, dash_time, dash_close_dis, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// NPCの基本思考:ターゲットから逃げ
	/// 
	/// </summary>
	public void Escape()
	{
		// The escape point is computed once per run, from the target position at the first Update
		// that has a target.
		TaskEscape task = new TaskEscape( m_controllMS, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// ターゲットから逃げ
	/// 歩かない、全部ダッシュの場合
	/// </summary>
	public void EscapeDash()
	{
		// Dashes directly away from the target; with no target the task does nothing until one
		// arrives.
		TaskEscapeDash task = new TaskEscapeDash( m_controllMS, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// 指定した距離前方にある本隊を追いかける
	/// ただし、密着したら終わる設定
	/// </summary>
	/// <param name="follow_distance">追いかける距離</param>
	public void Follow( float follow_distance )
	{
		// follow_distance is how far short of the target the NPC aims to stop.
		TaskFollow task = new TaskFollow( follow_distance, m_controllMS, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// ターゲッティングさらに、ターゲットと半径を作って、距離を保とうとする力が
	/// あるタスク( 元は自軍で作った挙動 )
	/// 
	/// (ターゲットがProductにも対応)
	/// ターゲットに近すぎる時は、逃げ、遠すぎる時は、近づき、
	/// 適正時は、止まる
	/// 
	/// 横ストレイフをミスショット1回で実行
	/// 近づくのもミスショット1回で実行
	/// </summary>
	/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
	/// <param name="walk_radius_min">移動最長の半径(近い)</param>
	/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
	public void PartnerTargeting( float walk_time, float walk_radius_min, float walk_radius_max )
	{
		// The radii are widened by the target's collider radius at each Init; see
		// TaskPartnerTargeting for the state machine.
		TaskPartnerTargeting task = new TaskPartnerTargeting( walk_time, walk_radius_min, walk_radius_max, m_controllMS, m_structure, m_navTarget, FinishTaskCB, MissingTargetCB );
		m_taskList.Add( task );
	}

	/// <summary>
	/// タスク1つ終了時のコールバック
	/// </summary>
	private void FinishTaskCB()
	{
		// Advances the index, or wraps it. With three tasks the index runs 0, 1, 2, 0; the wrap
		// also clears m_isFirstInit, so every later Init receives false.
		if( m_currentTaskNo < m_taskList.Count - 1 ) {
			m_currentTaskNo++;
		} else {
			m_currentTaskNo = 0;
			m_isFirstInit = false;
		}
		// The target is pushed before Init, so Init overrides that inspect the target see the
		// current one.
		m_currentTask = m_taskList[ m_currentTaskNo ];
		m_currentTask.UpdateTarget( m_target );

		m_currentTask.Init( m_isFirstInit );
	}

	/// <summary>
	/// ターゲットがいなくなった時のコールバック
	/// </summary>
	private void MissingTargetCB()
	{
		// Fires the hook only when one is assigned; tasks reach this through their own
		// m_missingTargetCB.
		if ( m_missingTargetCB != null ) {
			m_missingTargetCB();
		}
	}

	/// <summary>
	/// 思考動作基底クラス : 各タスクはこのクラスを継承する
	/// </summary>
	public class Task
	{
		/// <summary>
		/// Separate from NPCAIScript.CallBack; task constructors receive the outer methods through
		/// this type.
		/// </summary>
		public delegate void CallBack();
		/// <summary>
		/// Stay means arrived or stopped, Moving means heading to the point, and BlindAlley means
		/// the stall check saw too little movement.
		/// </summary>
		public enum MoveState {
			Stay,
			Moving,
			BlindAlley,
		}

		/// <summary>
		/// Every task constructor sets this; base Init dereferences it straight away.
		/// </summary>
		protected ActionControllerScript m_controllMS;
		protected Transform m_target;
		protected float m_currentTime;
		protected GameObject m_structure;
		protected Transform m_navTarget;
		/// <summary>
		/// Written through MovePoint so that the battlefield and raycast adjustments apply; Init
		/// resets it to zero, which TaskEscape treats as no point chosen yet.
		/// </summary>
		private Vector3 m_moveToPoint;
		/// <summary>
		/// 前のフレームの座標
		/// </summary>
		protected Vector3 m_beforeFramePoint;

		/// <summary>
		/// 前のフレームでのターゲットと自機の距離
		/// </summary>
		protected float m_beforeFrameDistance;

		/// <summary>
		/// 停滞判定用にサンプリングした移動距離
		/// </summary>
		protected float[] m_samplingDistances;

		/// <summary>
		/// サンプリング総数
		/// </summary>
		protected int m_samplingCountMax = 5;
		/// <summary>
		/// Next slot in the m_samplingDistances ring; wraps to 0 after m_samplingCountMax samples.
		/// </summary>
		protected int m_samplingCount;
		/// <summary>
		/// Seconds of scaled time between two movement samples; with 5 samples the stall window
		/// spans about half a second.
		/// </summary>
		protected float m_samplingInterval = 0.1f;
		/// <summary>
		/// Scaled time accumulated since the last sample.
		/// </summary>
		protected float m_samplingIntervalCount;

		/// <summary>
		/// サンプリング終了フラグ
		/// 
		/// 一度true になったら二度とfalseにはならない
		/// </summary>
		protected bool m_isSamplingComplete;

		/// <summary>
		/// ミスショットカウント
		/// </summary>
		private int m_missShotCount;

		/// <summary>
		/// Cached in Init; IsInRoom and GetMapchipBaseRandomPosition depend on it, so they need
		/// Init to have run.
		/// </summary>
		protected PhotonStageManager m_stageManager;

		/// <summary>
		/// タスク終了時のコールバック
		/// このコールバックが呼ばれることで次のタスクに移行していく
		/// </summary>
		public CallBack m_finishCB;

		/// <summary>
		/// ターゲットがいなくなった時に呼ばれるコールバック
		/// </summary>
		public CallBack m_missingTargetCB;
		/// <summary>
		/// 到着した時に呼ばれるコールバック
		/// </summary>
		protected CallBack m_moveReached;

		/// <summary>
		/// 移動状況
		/// </summary>
		protected MoveState m_moveState;

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public virtual void Init( bool is_first_init )
		{
			// Resets per-run state; every override calls this first, before doing its own setup.
			m_currentTime = 0.0f;
			m_moveToPoint = Vector3.zero;
			// Baseline for the first movement sample taken in MoveToPoint.
			m_beforeFramePoint = m_controllMS.transform.position;
			// -1 marks that no distance has been recorded yet.
			m_beforeFrameDistance = -1.0f;
			// A fresh buffer means stall detection needs five new samples, about 0.5 s of scaled
			// time, before it can report BlindAlley again.
			m_samplingDistances = new float[ m_samplingCountMax ];
			m_samplingCount = 0;
			m_isSamplingComplete = false;
			m_samplingIntervalCount = 0.0f;

			// Fetched on each Init rather than in the constructor.
			m_stageManager = PhotonStageManager.Ref;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public virtual void Update()
		{
			// Scaled by the global time scale, so durations compared against m_currentTime stretch
			// or shrink with it.
			m_currentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			// Fires on every frame the target stays null, not once; overrides that return before
			// calling base.Update skip this check on that frame.
			if ( m_missingTargetCB != null && m_target == null ) {
				m_missingTargetCB();
			}
		}

		/// <summary>
		/// ターゲット情報の更新
		/// </summary>
		/// <param name="target">ターゲットのTransform</param>
		public virtual void UpdateTarget( Transform target )
		{
			// Overridden by the composite tasks so that their inner tasks receive the target too.
			m_target = target;
		}

		/// <summary>
		/// 移動座標をセットすると、セットした座標が移動可能距離内に補正される
		/// </summary>
		public Vector3 MovePoint {
			get { return m_moveToPoint; }
			// Adjusted in order: first pulled inside the battlefield, then shortened to stop
			// before the first obstacle the ray hits.
			set {
				m_moveToPoint = value;
				AdjustMoveToPointInBattleField();
				AdjustMoveToPointUseRaycast();
			}
		}

		/// <summary>
		/// 毎フレームによる、設定した座標への移動
		/// </summary>
		public void MoveToPoint()
		{
			// 初期化以前に呼ばれた時の初期化
			// 本来はありえないが、大会前のバグ取りとして記載
			// バグ取りの本質的な修正ではありません
			if( m_samplingDistances == null ) {
				// Recreates only the sampling state; timing and the move point keep their current
				// values.
				m_samplingDistances = new float[m_samplingCountMax];
				m_samplingCount = 0;
				m_isSamplingComplete = false;
				m_samplingIntervalCount = 0.0f;
			}

			bool is_blind_alley = false;
			// 行き止まりかどうかの判定
			if ( m_isSamplingComplete ) {
				// The ring holds the five most recent samples once filled. For example, samples of
				// 0.05 each total 0.25, which is under 0.3, so the NPC is treated as stuck.
				float total_distance = 0.0f;
				for ( int i = 0; i < m_samplingCountMax; i++ ) {
					total_distance += m_samplingDistances[ i ];
				}

				if ( total_distance < 0.3f ) {
					is_blind_alley = true;
					m_moveState = MoveState.BlindAlley;
				}
			}

			// Full 3D distance, so a height difference also counts toward the 0.5 arrival radius.
			float current_distance = Vector3.Distance( m_moveToPoint, m_controllMS.transform.position );
			bool is_stay = false;

			// Keeps moving only while farther than m_approachDistance and not stalled; a stall
			// ends the move exactly like an arrival.
			if ( current_distance > m_approachDistance && !is_stay && !is_blind_alley ) {
				// The direction keeps its vertical component; only x and z are passed to
				// ManualMove.
				Vector3 to_move = ( m_moveToPoint - m_controllMS.transform.position ).normalized;
				if(m_target == null) {
					m_controllMS.ManualMove( 2.0f, to_move.x, to_move.z, true );
				}else {
					// With a target present, the overload that also takes the target and 90 is
					// used instead.
					m_controllMS.ManualMove( 2.0f, to_move.x, to_move.z, true, m_target, 90 );
				}
				
				m_moveState = MoveState.Moving;
			} else {
				// Reached on arrival or on a stall, and repeated on every call while this stays
				// true.
				m_controllMS.StopMove();
				
				// Runs before m_moveReached; when this is NPCAIScript.FinishTaskCB, the next task
				// has already been initialised by the time m_moveReached runs here.
				if ( m_finishCB != null ) {
					m_finishCB();
				}
				
				if ( m_moveReached != null ) {
					m_moveReached();
				}

				// 行き止まりはStayにしない
				if ( !is_blind_alley ) {
					// BlindAlley is left standing so TaskPartnerTargeting's escape search can
					// react to it.
					m_moveState = MoveState.Stay;
				}
			}

			// 行き止まり判定のために、5個分自機の移動距離をサンプリングする
			// 気持ち的には、行き止まりではなく、停滞判定
			// （２回目以降は、初期化でリセットされる）
			
			// 前のフレームと比較
			m_beforeFrameDistance = current_distance;

			// Samples the distance moved over roughly one interval, whatever branch ran above.
			if ( m_samplingIntervalCount >= m_samplingInterval ) {
				m_samplingDistances[ m_samplingCount++ ] = Vector3.Distance( m_beforeFramePoint, m_controllMS.transform.position );

				// After the fifth sample the ring wraps, and the stall check stays active until
				// the next Init.
				if ( m_samplingCount >= m_samplingCountMax ) {
					m_samplingCount = 0;
					m_isSamplingComplete = true;
				}
				// Reset to zero, so the frame that takes a sample does not add its own delta time.
				m_samplingIntervalCount = 0;
				m_beforeFramePoint = m_controllMS.transform.position;
			} else {
				m_samplingIntervalCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}


		}

		/// <summary>
		/// ターゲットと自機の近づく距離
		/// </summary>
		protected float m_approachDistance = 0.5f;

		/// <summary>
		/// ミスショットカウント
		/// </summary>
		protected int CurrentMissShotCount {
			get { return m_missShotCount; }
		}

		/// <summary>
		/// 自機が部屋の中にいるかどうか
		/// </summary>
		public bool IsInRoom
		{
			get
			{
				// True when the stage manager finds room info at the NPC's current position.
				return m_stageManager.GetRoomInfo(m_controllMS.transform.position) != null;
			}
		}

		/// <summary>
		/// マップチップベースで範囲内ランダム取得
		/// 存在してない場合は、Vector3.zeroを返却する
		/// </summary>
		/// <returns>乱数</returns>
		public Vector3 GetMapchipBaseRandomPosition()
		{
			// Looks up the room that contains the NPC, not the target.
			RandomMapMaker.RoomInfo info = m_stageManager.GetRoomInfo( m_controllMS.transform.position );

			// The zero result cannot be told apart from a real origin point; callers check
			// IsInRoom first.
			if ( info == null ) {
				return Vector3.zero;
			}

			// 奇数の時は、左右の境界補正を付けない
			int x_fix_num = info.m_sizeX % 2 != 0 ? 0 : -1;
			// Unity's integer Random.Range excludes its upper bound. With center.x 10 and sizeX 5
			// (odd), x is drawn from 9 to 11; with sizeX 6 (even) it is drawn from 8 to 11.
			int y_fix_num = info.m_sizeY % 2 != 0 ? 0 : -1;

			int x = Random.Range( info.m_center.x - ( info.m_sizeX / 2 ) + 1, info.m_center.x + ( info.m_sizeX / 2 ) + x_fix_num );
			int y = Random.Range( info.m_center.y - ( info.m_sizeY / 2 ) + 1, info.m_center.y + ( info.m_sizeY / 2 ) + y_fix_num );

			// The map-chip y index becomes the world z coordinate, with height 0.
			return m_stageManager.MapChipToWorldPosition( x, 0.0f, y );
		}

		/// <summary>
		/// 戦闘領域外への移動を抑制するための補正
		/// 戦闘領域が稼働していない場合は実行しない
		/// </summary>
		private void AdjustMoveToPointInBattleField()
		{
			// Skipped while no battlefield is active, and skipped when the NPC is not inside a
			// room.
			if ( !PhotonStageManager.Ref.CheckActiveBattleField() ) {
				return;
			}
			RandomMapMaker.RoomInfo info = PhotonStageManager.Ref.GetRoomInfo( m_controllMS.transform.position );
			if ( info != null ) {
				Vector3 battlefield_center = PhotonStageManager.Ref.GetBattleFieldPosition();

				//　強制的にVectorをZにしないと、yが同じ位置まで補正しない
				float radius = Vector2.Distance( new Vector2( battlefield_center.x, battlefield_center.z ), new Vector2( m_moveToPoint.x, m_moveToPoint.z ) );

				// 座標補正は正方形限定
				float border = info.m_sizeX - ( m_controllMS.CharacterColliderRadius * 2.0f );
				
				// Compares horizontal distance from the battlefield centre with sizeX minus twice
				// the collider radius. For example, sizeX 10 and radius 0.5 give a border of 9, so
				// a point 12 away is pulled back to 9 along a direction turned by up to 30
				// degrees.
				if ( radius > border ) {
					// 境界外
					// 方向ベクトルを作成
					Vector3 to_move = ( m_moveToPoint - battlefield_center ).normalized;
					float random_angle = Random.Range( -30.0f, 30.0f );
					// 方向ベクトルを角度分回して新たな方向ベクトルを作成
					to_move = Quaternion.AngleAxis( random_angle, Vector3.up ) * to_move;
					// ステージ上限地点まで移動する座標を作る
					m_moveToPoint = battlefield_center + ( to_move * border );
				}
			}
		}

		/// <summary>
		/// NPCが行う移動を補正する
		/// 特に近づいて行く場合など、レイを飛ばす必要があるような移動はココで制限
		/// </summary>
		private void AdjustMoveToPointUseRaycast()
		{
			// Only NPCs whose controller reports IsEnemy get the obstacle raycast.
			if ( !m_controllMS.IsEnemy ) {
				return;
			}

			// レイの距離を取得
			float distance = Vector3.Distance( m_moveToPoint, m_controllMS.transform.position );
			// The ray length is the full 3D distance to the point, cast from the current position
			// along the flattened direction.
			int mask = LayerMask.GetMask( new string[] { "Map", "Obstacle", "Hill Obstacle", "Effect" } );

			RaycastHit hit;
			// 次に進む予定の座標 - 今の座標の方向ベクトル。高さ情報を破棄したものを使用
			Vector3 move_vec = m_moveToPoint - m_controllMS.transform.position;
			Vector3 to_move = new Vector3( move_vec.x, 0.0f, move_vec.z ).normalized;

			// On a hit the destination moves back from the hit point by three collider radii. With
			// radius 0.5 and a hit 4 units away, the new point is about 2.5 units away.
			if ( Physics.Raycast( m_controllMS.transform.position, to_move, out hit, distance, mask ) ) {
				// キャラクターの大きさ分だけヒット座標から逆行させてそこを移動先にする
				m_moveToPoint = hit.point - to_move* m_controllMS.CharacterColliderRadius*3.0f;
			}
		}

		/// <summary>
		/// ミスショットカウント
		/// </summary>
		public void MissShotCount()
		{
			// Counted per task instance; TaskPartnerTargeting compares it with a threshold from a
			// constant table.
			m_missShotCount++;
		}

		/// <summary>
		/// ミスショットカウントをクリア
		/// </summary>
		public void ClearShotCount()
		{
			m_missShotCount = 0;
		}
	}

	/// <summary>
	/// 立ち止まるタスク
	/// </summary>
	public class TaskStay : Task
	{
		/// <summary>
		/// Duration in scaled seconds; zero or negative means the time check never ends the task.
		/// </summary>
		private float m_time;

		/// <summary>
		/// 静止時間
		/// </summary>
		/// <param name="stay_time">静止時間</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskStay( float stay_time, ActionControllerScript controll_ms, CallBack finish_cb )
		{
			// This overload leaves m_missingTargetCB null, so base.Update never reports a lost
			// target for such a task.
			m_time = stay_time;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// 静止時間
		/// </summary>
		/// <param name="stay_time">静止時間</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskStay( float stay_time, ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = stay_time;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			// Stops any movement left over from the previous task.
			m_controllMS.StopMove();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// The check uses time accumulated up to the previous frame. With m_time 1.0 it
				// finishes on the first Update after 1.0 s, and the return skips base.Update on
				// that frame.
				m_finishCB();
				return;
			}

			base.Update();
		}
	}

	/// <summary>
	/// 終了静止タスク
	/// </summary>
	public class TaskEndStay : Task
	{
		/// <summary>
		/// Decide at construction whether the end phase returns to the start spot, turns back to
		/// the start facing, or first turns toward the player.
		/// </summary>
		private bool m_isReturnPos;
		private bool m_isReturnRota;
		private bool m_isToPlayerRota;
		/// <summary>
		/// Position and facing captured at Init, when the task starts.
		/// </summary>
		private Vector3 m_returnPos;
		private Vector3 m_returnRota;
		/// <summary>
		/// False while turning toward the player; true once that phase is over or skipped, which
		/// allows the return-rotation phase to run.
		/// </summary>
		private bool m_isEndRota;


		/// <summary>
		/// 終了時静止
		/// </summary>
		/// <param name="is_return_pos">初期座標に戻るか</param>
		/// <param name="is_return_rota">初期向きに戻るか</param>
		/// <param name="is_to_player_rota">プレイヤーの方へ向くか</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		public TaskEndStay( bool is_return_pos, bool is_return_rota, bool is_to_player_rota, Transform nav_target, ActionControllerScript controll_ms )
		{
			m_isReturnPos = is_return_pos;
			m_isReturnRota = is_return_rota;
			m_isToPlayerRota = is_to_player_rota;
			m_navTarget = nav_target;
			m_controllMS = controll_ms;
		}

		/// <summary>
		/// 終了時静止
		/// </summary>
		/// <param name="is_return_pos">初期座標に戻るか</param>
		/// <param name="is_return_rota">初期向きに戻るか</param>
		/// <param name="is_to_player_rota">プレイヤーの方へ向くか</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="missing_target_cb">ターゲット不在時のコールバック関数</param>
		public TaskEndStay( bool is_return_pos, bool is_return_rota, bool is_to_player_rota, Transform nav_target, ActionControllerScript controll_ms, CallBack missing_target_cb )
		{
			m_isReturnPos = is_return_pos;
			m_isReturnRota = is_return_rota;
			m_isToPlayerRota = is_to_player_rota;
			m_navTarget = nav_target;
			m_controllMS = controll_ms;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			// Captured after base.Init, so the start spot is wherever the previous task left the
			// NPC.
			m_returnPos = m_controllMS.transform.position;
			m_returnRota = m_controllMS.transform.forward;
			m_controllMS.StopMove();

			// プレイヤーの方向を向かないなら最初からEndRotaに入る
			if ( !m_isToPlayerRota ) {
				m_isEndRota = true;
			}
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Moves back while farther than 0.2, but MoveToPoint itself stops within 0.5. At 0.3
			// from the spot, MovePoint is set and MoveToPoint stops at once.
			if ( m_isReturnPos ) {
				// 元の位置に戻るまでは呼び続ける
				float distance = Vector3.Distance( m_controllMS.transform.position, m_returnPos );

				if ( distance > 0.2f ) {
					MovePoint = m_returnPos;
					MoveToPoint();
				}
			}

			// Turning back only happens while the controller is in STAY and after the
			// player-facing phase; within 10 degrees it stops turning.
			if ( m_isReturnRota && m_controllMS.CurrentMoveState == ActionControllerScript.MOVE_STATE.STAY && m_isEndRota ) {
				float angle = Vector3.Angle( m_returnRota, m_controllMS.transform.forward );

				if ( angle > 10.0f ) {
					// Steers with the normalised difference between the saved facing and the
					// current facing.
					Vector3 to_move = ( m_returnRota - m_controllMS.transform.forward ).normalized;
					m_controllMS.ManualRotate( 2.0f, to_move.x, to_move.z );
				}

			} else if( m_isToPlayerRota && !m_isEndRota) {
				// もし、プレイヤーが存在していないなら実行しない
				PilotPlayer player = PilotPlayer.PlayerController;
				// With no player controller present, this phase never ends, so the return-rotation
				// phase never starts.
				if( player != null ) {
					// Direction to the player keeps its height component; only x and z are used
					// for the turn.
					Vector3 to_move = ( player.transform.position - m_controllMS.transform.position ).normalized;
					m_controllMS.ManualRotate( 2.0f, to_move.x, to_move.z );
				
					// 向く向きと今の向きが近くに来たら
					if ( Vector3.Angle( m_controllMS.transform.forward, to_move ) < 5.0f ) {
						// Within 5 degrees the turn is complete; the saved facing is overwritten
						// so the later return phase holds the player-facing direction.
						m_isEndRota = true;

						// プレイヤー方向の方向を、初期方向にセットする
						m_returnRota = m_controllMS.transform.forward;
					}
				}
			}

			base.Update();
		}
	}

	/// <summary>
	/// ターゲットに対しての終始的な立ち止まりクラス
	/// </summary>
	public class TaskTargetingStay : Task
	{
		/// <summary>
		/// Duration in scaled seconds; zero or negative means the task waits indefinitely while
		/// still facing the target.
		/// </summary>
		private float m_time;

		/// <summary>
		/// 静止時間(ターゲットの方に顔を向けながら)
		/// </summary>
		/// <param name="stay_time">静止時間</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskTargetingStay( float stay_time, ActionControllerScript controll_ms, CallBack finish_cb )
		{
			m_time = stay_time;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// 静止時間(ターゲットの方に顔を向けながら)
		/// </summary>
		/// <param name="stay_time">静止時間</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskTargetingStay( float stay_time, ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = stay_time;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			// Stops movement at the start so only rotation happens during the wait.
			m_controllMS.StopMove();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// Returns before turning and before base.Update, so no rotation or missing-target
				// check runs on the finishing frame.
				m_finishCB();
				return;
			}

			// Turns toward the target every frame while one is set; with no target it only stands
			// still.
			if(m_target != null ) {
				Vector3 to_move_ = ( m_target.position - m_controllMS.transform.position ).normalized;
				m_controllMS.ManualRotate( 2.0f, to_move_.x, to_move_.z );
			}

			base.Update();
		}
	}

	/// <summary>
	/// ターゲットに対しての終始的な立ち止まりクラス
	/// </summary>
	public class TaskEndTargetingStay : Task
	{
		/// <summary>
		/// ターゲット情報の考察
		/// </summary>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskEndTargetingStay( ActionControllerScript controll_ms, CallBack finish_cb )
		{
			// m_finishCB is stored but Update below never calls it, so this task does not end by
			// itself.
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ターゲット情報の考察
		/// </summary>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskEndTargetingStay( ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			m_controllMS.StopMove();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Turning is the only work here; the base still advances time and checks for a missing
			// target.
			if ( m_target != null ) {
				Vector3 to_move = ( m_target.position - m_controllMS.transform.position ).normalized;
				m_controllMS.ManualRotate( 2.0f, to_move.x, to_move.z );
			}

			base.Update();
		}
	}

	/// <summary>
	/// ランダムウォーキングタスク
	/// </summary>
	public class TaskRandomWalk : Task
	{
		/// <summary>
		/// Walk duration in scaled seconds, and the distance band used for picking the random
		/// offset.
		/// </summary>
		private float m_time;
		private float m_radiusMax;
		private float m_radiusMin;
		/// <summary>
		/// Set once a destination has been chosen; Init already chooses one, so Update's search
		/// branch normally does not run.
		/// </summary>
		private bool m_isSearched;

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			
			m_isSearched = false;
			// The destination is chosen at start, so MoveToPoint can move on the first Update.
			SearchWalkPoint();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// 移動地点の決定
			if ( !m_isSearched ) {
				SearchWalkPoint();
			} else {
				// Finishes through MoveToPoint on arrival or stall, independently of the time
				// limit below.
				MoveToPoint();
			}

			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// Stops and finishes when the time limit is reached, even if the point has not
				// been reached yet.
				m_controllMS.StopMove();
				m_finishCB();
				return;
			}

			base.Update();
		}

		/// <summary>
		/// ランダムな移動地点の決定
		/// </summary>
		private void SearchWalkPoint()
		{
			// Random horizontal unit direction, used as the offset direction.
			Vector2 sp = Random.insideUnitCircle.normalized;

			// Inside a room the offset is applied to a random cell of that room; outside a room it
			// is applied to the current position.
			if ( IsInRoom ) {
				Vector3 point = GetMapchipBaseRandomPosition();
				// The offset length is uniform in [min, max]; with 2 and 4 the point lies 2 to 4
				// units from the base point before MovePoint adjusts it.
				MovePoint = point + (new Vector3( sp.x, 0.0f, sp.y ) * Random.Range( m_radiusMin, m_radiusMax ));
			} else {
				MovePoint = m_controllMS.transform.position + (new Vector3( sp.x, 0.0f, sp.y ) * Random.Range( m_radiusMin, m_radiusMax ));
			}
			
			// Marked as searched even if MovePoint later adjusted the point.
			m_isSearched = true;
		}
	}

	/// <summary>
	/// ターゲットに対して、注視しながらウォーキングタスク
	/// </summary>
	public class TaskTargetingWalk : Task
	{
		/// <summary>
		/// Walk duration and radius band measured from the target rather than from the NPC.
		/// </summary>
		private float m_time;
		private float m_radiusMax;
		private float m_radiusMin;
		private float m_tmpRadiusMax;
		private float m_tmpRadiusMin;
		private bool m_isSearched;
		private bool m_isBack;

		/// <summary>
		/// ターゲットアビリティと歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskTargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_tmpRadiusMin = walk_radius_min;
			m_tmpRadiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		///  ターゲットアビリティと歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskTargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_tmpRadiusMin = walk_radius_min;
			m_tmpRadiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			
			m_isSearched = false;
			// May leave m_isSearched false when there is no target or the point is too close, in
			// which case Update retries on every frame.
			SearchWalkPoint();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// 移動地点の決定
			if ( !m_isSearched ) {
				// Searching repeats each frame until a usable point is found.
				SearchWalkPoint();

				//アビリティ向きをさせる
				if ( !m_isSearched && m_target != null ) {
					// While still searching, the NPC turns to face the target instead of walking.
					Vector3 to_move = ( m_target.position - m_controllMS.transform.position ).normalized;
					m_controllMS.ManualRotate( 2.0f, to_move.x, to_move.z );
				}
			} else {
				MoveToPoint();
			}

			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// The time limit applies whether or not a point was ever found.
				m_controllMS.StopMove();
				m_finishCB();
				return;
			}

			base.Update();
		}

		/// <summary>
		/// ランダムな移動地点の決定
		/// </summary>
		private void SearchWalkPoint()
		{
			// ターゲットがいない場合は挙動を始めない
			if ( m_target == null ) {
				// Without a target there is nothing to place the point around; the task only
				// advances its timer and reports the missing target.
				return;
			}

			// ターゲットが、指定地点内に存在してたら、ターゲティングする
			// 存在しないなら、存在するまで地点を探し続ける
			float radius_min = m_radiusMin;
			float radius_max = m_radiusMax;
			float distance = Vector3.Distance( m_target.transform.position, m_controllMS.transform.position );
			// When already closer than the minimum, the band shifts down but keeps its width. With
			// min 5, max 8 and distance 3, the band becomes 3 to 6.
			if ( distance < m_radiusMin ) {
				radius_min = distance;
				radius_max = distance + ( m_radiusMax - m_radiusMin );
			}

			// 逆方向ベクトルを作成
			Vector3 to_move = ( m_controllMS.transform.position - m_target.position ).normalized;
			// 方向ベクトルをランダムに回転
			float random_angle = Random.Range( -45.0f, 45.0f );
			// The base direction points from the target toward the NPC, so the point lands on the
			// NPC's side, spread by up to 45 degrees.
			to_move = Quaternion.AngleAxis( random_angle, Vector3.up ) * to_move;
			// 回転させた方向ベクトルにランダムな距離を足して目的地を作成
			Vector3 move_point = m_target.position + ( new Vector3( to_move.x, 0, to_move.z ) * Random.Range( radius_min, radius_max ) );

			// 3未満の場合は、近すぎてもう一度
			if ( Vector3.Distance( move_point, m_controllMS.transform.position ) < 3.0f ) {
				// A point within 3 of the NPC is rejected. With the target at the origin, the NPC
				// at (6,0,0), band 5 to 8 and angle 0, a radius of 7 gives (7,0,0), only 1 away,
				// so the search retries next frame.
				return;
			}

			MovePoint = move_point;

			// Only set after a point far enough away has been accepted.
			m_isSearched = true;
		}
	}

	/// <summary>
	/// エリア内でのランダム移動クラス
	/// </summary>
	public class TaskAreaRandomWalk : Task
	{

		/// <summary>
		/// Walk duration and ring radii around m_firstPoint.
		/// </summary>
		private float m_time;
		private float m_radiusMax;
		private float m_radiusMin;
		private bool m_isSearched;
		/// <summary>
		/// 移動範囲の中心座標
		/// 
		/// 初回初期化時に現在の座標が入る
		/// </summary>
		private Vector3 m_firstPoint;

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskAreaRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskAreaRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="first_point">移動範囲の中心座標</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskAreaRandomWalk( float walk_time, float walk_radius_min, float walk_radius_max, Vector3 first_point, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			// This value is replaced whenever Init receives true, so it only lasts on runs where
			// Init is passed false.
			m_firstPoint = first_point;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			// 最初にTaskが始まった時は、現在自機の場所
			// ループした時は、前に検出した場所
			if ( is_first_init ) {
				// On the first pass the centre becomes the current position; on later loops the
				// stored centre is kept.
				m_firstPoint = m_controllMS.transform.position;
			}

			m_isSearched = false;
			// Chooses the first destination immediately so movement starts on the first Update.
			SearchWalkPoint();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// 移動地点の決定
			if ( !m_isSearched ) {
				SearchWalkPoint();
			} else {
				// Finishes through MoveToPoint on arrival or stall.
				MoveToPoint();
			}

			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// Time limit; zero or negative keeps the task running until MoveToPoint finishes
				// it.
				m_controllMS.StopMove();
				m_finishCB();
				return;
			}

			base.Update();
		}

		/// <summary>
		/// ランダムな移動地点の決定
		/// </summary>
		private void SearchWalkPoint()
		{
			Vector2 sp = Random.insideUnitCircle.normalized;

			// The point lies in a ring of radius min to max around the centre, before MovePoint
			// adjusts it.
			MovePoint = m_firstPoint + (new Vector3( sp.x, 0.0f, sp.y ) * Random.Range( m_radiusMin, m_radiusMax ));

			m_isSearched = true;
		}
	}

	/// <summary>
	/// ランダム移動 / 上位ターゲティングした歩行移動と交互に移動するタスク
	/// </summary>
	public class TaskRandomCountTargetingWalk : Task
	{
		/// <summary>
		/// Count of inner runs since the last reset, compared against m_targetingWalkCount.
		/// </summary>
		private int m_currentWalkCount;
		/// <summary>
		/// Random count from 1 to 3 that selects when the targeting walk runs.
		/// </summary>
		private int m_targetingWalkCount;
		/// <summary>
		/// Chooses which inner task Update drives.
		/// </summary>
		private bool m_isReachedCount;
		/// <summary>
		/// Inner tasks receive the same finish callback, so when one finishes it advances the outer
		/// NPCAIScript list directly.
		/// </summary>
		private TaskRandomWalk m_taskRandomWalk;
		private TaskTargetingWalk m_taskTargetingWalk;

		/// <summary>
		/// ランダム移動 : ターゲティング付き移動
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskRandomCountTargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			// This overload builds the inner walks without a missing-target callback.
			m_taskRandomWalk = new TaskRandomWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb );
			m_taskTargetingWalk = new TaskTargetingWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb );
		}

		/// <summary>
		/// ランダム移動 : ターゲティング付き移動
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		/// <param name="missing_target_cb">ターゲット不在時のコールバック関数</param>
		public TaskRandomCountTargetingWalk( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
			// Inner tasks also report a missing target, in addition to this task's own base check.
			m_taskRandomWalk = new TaskRandomWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb, missing_target_cb );
			m_taskTargetingWalk = new TaskTargetingWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb, missing_target_cb );
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			// Each Init runs the outer base setup and then initialises exactly one inner task.
			base.Init( is_first_init );

			// 最初の初期化時
			if ( m_currentWalkCount == 0 ) {
				// Integer Random.Range excludes 4, so the count is 1, 2 or 3. With 2, the first
				// three Inits pick random, random, then targeting.
				m_targetingWalkCount = Random.Range( 1, 4 );
				m_isReachedCount = false;
				m_taskRandomWalk.Init( is_first_init );
			} else if ( m_currentWalkCount == m_targetingWalkCount ) {
				// Reaching the count selects the targeting walk and resets the counter, which the
				// increment below raises to 1.
				m_isReachedCount = true;
				m_currentWalkCount = 0;
				m_taskTargetingWalk.Init( is_first_init );
			} else {
				m_taskRandomWalk.Init( is_first_init );
			}

			// Incremented after the choice, so the value checked on the next Init counts this run.
			m_currentWalkCount++;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Drives only the inner task chosen by the last Init; the outer base.Update then
			// advances this task's own timer and target check.
			if ( m_isReachedCount ) {
				m_taskTargetingWalk.Update();
			} else {
				m_taskRandomWalk.Update();
			}
			base.Update();
		}

		/// <summary>
		/// ターゲット情報の更新
		/// </summary>
		/// <param name="target">ターゲットのTransform</param>
		public override void UpdateTarget( Transform target )
		{
			// Forwarded to both inner tasks so that whichever one Init picks already has the
			// target.
			m_target = target;
			m_taskRandomWalk.UpdateTarget( target );
			m_taskTargetingWalk.UpdateTarget( target );
		}
	}
	
	/// <summary>
	/// ダッシュ移動クラス
	/// </summary>
	public class TaskRandomDash : Task
	{
		/// <summary>
		/// Set by the dash completion callback; prevents a second dash within the same run.
		/// </summary>
		private bool m_isDashed;

		/// <summary>
		/// ランダム移動
		/// </summary>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskRandomDash( ActionControllerScript controll_ms, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			m_isDashed = false;
		}

		public override void Update()
		{
			// A new dash is requested whenever the controller is not in DASH and no dash has
			// completed since Init.
			if( m_controllMS.CurrentMoveState != ActionControllerScript.MOVE_STATE.DASH && !m_isDashed ) {
				Dash();
			}
			
			base.Update();
		}

		/// <summary>
		/// 敵がランダムダッシュする際に呼ばれる
		/// </summary>
		private void Dash()
		{
			// 全方位ダッシュ
			Vector3 rota_dash = new Vector3( Random.Range( -1.0f, 1.0f ), 0.0f, Random.Range( -1.0f, 1.0f ) );

			// 0, 0, 0を防ぐ
			if( rota_dash == Vector3.zero) {
				// Both random components can be zero, and a zero direction has no heading, so the
				// current facing is used instead.
				rota_dash = m_controllMS.transform.forward;
			}

			// ジャンプダッシュ移動開始
			m_controllMS.DashMove( rota_dash.x, rota_dash.z,
				new ActionControllerScript.CallBack( () => {
					// On completion the task marks itself done and advances the list through the
					// finish callback.
					m_isDashed = true;
					m_finishCB();
				} ) );
		}
	}

	/// <summary>
	/// ターゲットに向かってダッシュするタスク
	/// </summary>
	public class TaskTargetingDash : Task
	{
		/// <summary>
		/// m_isDashed marks a dash as set up; m_isBack marks a dash away from the target, which
		/// disables the close-distance finish.
		/// </summary>
		private bool m_isDashed;
		private bool m_isBack;
		private float m_time;
		private float m_closeDis;
		/// <summary>
		/// Unwidened close distance, kept so each Init adds the target's radius to the original
		/// value instead of stacking it.
		/// </summary>
		private float m_tmpCloseDis;
		/// <summary>
		/// Dash direction chosen in InitDash and reused by every Dash call.
		/// </summary>
		private Vector3 m_rotaDash;

		/// <summary>
		/// ターゲット情報の考察 + ダッシュ
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
		/// <param name="close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskTargetingDash( float time, float close_dis, ActionControllerScript controll_ms, CallBack finish_cb )
		{
			m_time = time;
			m_closeDis = close_dis;
			m_tmpCloseDis = close_dis;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ターゲット情報の考察 + ダッシュ
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
		/// <param name="close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskTargetingDash( float time, float close_dis, ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = time;
			m_closeDis = close_dis;
			m_tmpCloseDis = close_dis;
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}
		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			// When the target has an ActionControllerScript, its collider radius is added. For
			// example, 2 plus 0.5 gives 2.5.
			ActionControllerScript ac = m_target != null ? m_target.GetComponent<ActionControllerScript>() : null;
			if( ac != null ) {
				m_closeDis = m_tmpCloseDis + ac.CharacterColliderRadius;
			}
			// Cleared so the next Update can set up a new dash.
			m_isDashed = false;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// Time limit; zero or negative leaves ending to the distance check or the dash
				// callback.
				m_controllMS.StopMove();
				m_finishCB();
				return;
			}

			if( m_controllMS.CurrentMoveState != ActionControllerScript.MOVE_STATE.DASH && !m_isDashed ) {
				// Sets up direction and m_isDashed, after which Dash below runs on the same frame.
				InitDash();
			}
                    
			// ターゲットが存在している場合
			if ( m_target != null && !m_isBack ) {
				// ターゲットとの距離を計測
				float distance = Vector3.Distance( m_target.position, m_controllMS.transform.position );

				// ターゲットとの距離が一定以下になったら終了
				if ( distance <= m_closeDis ) {
					// Finishes as soon as the NPC is within m_closeDis of the target, unless it is
					// dashing away or has no target.
					m_controllMS.StopMove();
					m_finishCB();
					return;
				}
			}

			if( m_isDashed ) {
				// Issued on every Update while m_isDashed stays true; the completion callback
				// clears it and finishes the task.
				Dash();
			}

			base.Update();
		}

		/// <summary>
		/// ダッシュ処理開始.
		/// </summary>
		private void InitDash()
		{
			if ( m_target != null ) {
				m_rotaDash = ( m_target.position - m_controllMS.transform.position ).normalized;
				float distance = Vector3.Distance( m_target.position, m_controllMS.transform.position );
				// Too close means within half the close distance. With m_closeDis 2.5, a distance
				// of 1.0 is at most 1.25, so the dash reverses away from the target.
				if ( distance <= m_closeDis / 2.0f ) {
					m_rotaDash = m_rotaDash * -1.0f;
					m_isBack = true;
				} else {
					m_isBack = false;
				}
			} else {
				// With no target, the dash goes straight ahead.
				m_rotaDash = m_controllMS.transform.forward;
				m_isBack = false;
			}
			// Set here, before any dash has completed, which is why Update now calls Dash.
			m_isDashed = true;
		}

		/// <summary>
		/// 敵がジャンプダッシュする際に呼ばれる
		/// </summary>
		private void Dash()
		{
			// ジャンプダッシュ移動開始
			m_controllMS.DashMove( m_rotaDash.x, m_rotaDash.z,
				new ActionControllerScript.CallBack( () => {
					// Completion callback from the controller; it clears the flag and advances the
					// list.
					m_isDashed = false;
					m_finishCB();
					return;
				} ), true );
		}
	}

	/// <summary>
	/// ランダム移動 / 上位ターゲティングしたダッシュ移動と交互に移動するタスク
	/// </summary>
	public class TaskRandomCountTargetingDash : Task
	{
		/// <summary>
		/// Counter and random threshold that decide when the targeting dash runs instead of a
		/// random dash.
		/// </summary>
		private int m_currentDashCount;
		private int m_targetingDashCount;
		private bool m_isReachedCount;
		private TaskRandomDash m_taskRandomDash;
		private TaskTargetingDash m_taskTargetingDash;

		/// <summary>
		/// ランダム移動 : ターゲティング付きダッシュ移動
		/// </summary>
		/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
		/// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskRandomCountTargetingDash( float dash_time, float dash_close_dis, ActionControllerScript controll_ms, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			// The inner random dash never gets a missing-target callback, in either constructor.
			m_taskRandomDash = new TaskRandomDash( controll_ms, finish_cb );
			m_taskTargetingDash = new TaskTargetingDash( dash_time, dash_close_dis, controll_ms, finish_cb );
		}

		/// <summary>
		/// ランダム移動 : ターゲティング付きダッシュ移動
		/// </summary>
		/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
		/// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskRandomCountTargetingDash( float dash_time, float dash_close_dis, ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
			m_taskRandomDash = new TaskRandomDash( controll_ms, finish_cb );
			m_taskTargetingDash = new TaskTargetingDash( dash_time, dash_close_dis, controll_ms, finish_cb, missing_target_cb );
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			// 最初の初期化時
			if ( m_currentDashCount == 0 ) {
				// Integer range gives 1 to 3; a new threshold is drawn whenever the counter is 0
				// at Init.
				m_targetingDashCount = Random.Range( 1, 4 );
				m_isReachedCount = false;
				m_taskRandomDash.Init( is_first_init );
			} else if ( m_currentDashCount == m_targetingDashCount ) {
				// The targeting dash is chosen and the counter reset; the increment below leaves
				// it at 1.
				m_isReachedCount = true;
				m_currentDashCount = 0;
				m_taskTargetingDash.Init( is_first_init );
			} else {
				m_taskRandomDash.Init( is_first_init );
			}

			// Counts this run toward the next threshold comparison.
			m_currentDashCount++;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Drives the inner task selected by Init; the outer base.Update also runs afterwards.
			if ( m_isReachedCount ) {
				m_taskTargetingDash.Update();
			} else {
				m_taskRandomDash.Update();
			}
			base.Update();
		}

		/// <summary>
		/// ターゲット情報の更新
		/// </summary>
		/// <param name="target">ターゲットのTransform</param>
		public override void UpdateTarget( Transform target )
		{
			// Pushes the target into both inner dashes so the targeting dash's Init can read the
			// target's collider radius.
			m_target = target;
			m_taskRandomDash.UpdateTarget( target );
			m_taskTargetingDash.UpdateTarget( target );
		}
	}

	/// <summary>
	/// ランダム移動 / 上位ターゲティングした歩行移動 / 上位ターゲティングしたダッシュ移動と交互に移動するタスク
	/// </summary>
	public class TaskRandomCountTargetingWalkAndDash : Task
	{
		/// <summary>
		/// Counter and random threshold shared by the walk and dash variants.
		/// </summary>
		private int m_currentMoveCount;
		private int m_targetingMoveCount;
		/// <summary>
		/// Chosen afresh at every Init, independently of the counter.
		/// </summary>
		private bool m_isWalk;
		private bool m_isReachedCount;
		private TaskRandomWalk m_taskRandomWalk;
		private TaskTargetingWalk m_taskTargetingWalk;
		private TaskRandomDash m_taskRandomDash;
		private TaskTargetingDash m_taskTargetingDash;

        /// <summary>
        /// ランダム移動 : ターゲティング付き移動 / ランダム移動 : ターゲティング付きダッシュ移動
        /// </summary>
        /// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
        /// <param name="walk_radius_min">移動最長の半径(近い)</param>
        /// <param name="walk_radius_max">移動最短の半径(遠い)</param>
        /// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
        /// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
        /// <param name="controll_ms">自機のActionController</param>
        /// <param name="structure">自データ(Structure)</param>
        /// <param name="nav_target">ナビメッシュ用Transform</param>
        /// <param name="finish_cb">タスク終了時のコールバック関数</param>
        public TaskRandomCountTargetingWalkAndDash( float walk_time, float walk_radius_min, float walk_radius_max, float dash_time, float dash_close_dis, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			// This overload builds all inner tasks without a missing-target callback.
			m_taskRandomWalk = new TaskRandomWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb );
			m_taskTargetingWalk = new TaskTargetingWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb );
			m_taskRandomDash = new TaskRandomDash( controll_ms, finish_cb );
			m_taskTargetingDash = new TaskTargetingDash( dash_time, dash_close_dis, controll_ms, finish_cb );
		}

		/// <summary>
		/// ランダム移動 : ターゲティング付き移動 / ランダム移動 : ターゲティング付きダッシュ移動
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="dash_time">移動する時間(-1.0f指定でWalkなど呼ばない限り、止まらない)</param>
		/// <param name="dash_close_dis">ターゲットと、この距離まで近づいたらタスクを終了</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		/// <param name="missing_target_cb">ターゲットが消失した時のコールバック関数</param>
		public TaskRandomCountTargetingWalkAndDash( float walk_time, float walk_radius_min, float walk_radius_max, float dash_time, float dash_close_dis, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
			m_taskRandomWalk = new TaskRandomWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb, missing_target_cb );
			m_taskTargetingWalk = new TaskTargetingWalk( walk_time, walk_radius_min, walk_radius_max, controll_ms, structure, nav_target, finish_cb, missing_target_cb );
			m_taskRandomDash = new TaskRandomDash( controll_ms, finish_cb );
			// The inner random dash is built without a missing-target callback even in this
			// overload.
			m_taskTargetingDash = new TaskTargetingDash( dash_time, dash_close_dis, controll_ms, finish_cb, missing_target_cb );
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			// Only one of the four inner tasks is initialised per run, picked by the coin flip and
			// the counter.
			base.Init( is_first_init );

			// true = Walk , false = Dash
			m_isWalk = Random.Range( 0, 2 ) == 0;

			// 最初の初期化時
			if ( m_currentMoveCount == 0 ) {
				// Integer Random.Range(0, 2) above yields 0 or 1, an even split between walking
				// and dashing; this line draws a threshold of 1 to 3.
				m_targetingMoveCount = Random.Range( 1, 4 );
				m_isReachedCount = false;
				if ( m_isWalk ) {
					m_taskRandomWalk.Init( is_first_init );
				} else {
					m_taskRandomDash.Init( is_first_init );
				}
			} else if ( m_currentMoveCount == m_targetingMoveCount ) {
				// At the threshold the targeting variant of the chosen kind runs and the counter
				// resets.
				m_isReachedCount = true;
				m_currentMoveCount = 0;
				if ( m_isWalk ) {
					m_taskTargetingWalk.Init( is_first_init );
				} else {
					m_taskTargetingDash.Init( is_first_init );
				}
			} else {
				if ( m_isWalk ) {
					m_taskRandomWalk.Init( is_first_init );
				} else {
					m_taskRandomDash.Init( is_first_init );
				}
			}

			// Counts this run whichever kind was chosen.
			m_currentMoveCount++;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// The same two flags from Init pick which inner task to drive.
			if ( m_isReachedCount ) {
				if ( m_isWalk ) {
					m_taskTargetingWalk.Update();
				} else {
					m_taskTargetingDash.Update();
				}
			} else {
				if ( m_isWalk ) {
					m_taskRandomWalk.Update();
				} else {
					m_taskRandomDash.Update();
				}
			}
			base.Update();
		}

		/// <summary>
		/// ターゲット情報の更新
		/// </summary>
		/// <param name="target">ターゲットのTransform</param>
		public override void UpdateTarget( Transform target )
		{
			// All four inner tasks receive the target, since any of them may be picked by the next
			// Init.
			m_target = target;
			m_taskRandomWalk.UpdateTarget( target );
			m_taskTargetingWalk.UpdateTarget( target );
			m_taskRandomDash.UpdateTarget( target );
			m_taskTargetingDash.UpdateTarget( target );
		}
	}

	/// <summary>
	/// ターゲットの位置から、逆方向へ逃げるタスク
	/// </summary>
	public class TaskEscape : Task
	{
		/// <summary>
		/// ターゲットから逃げ
		/// </summary>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskEscape( ActionControllerScript controll_ms, Transform nav_target, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ターゲットから逃げ
		/// </summary>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskEscape( ActionControllerScript controll_ms, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			// Only the base reset is needed; clearing the move point to zero is what triggers a
			// new escape point.
			base.Init( is_first_init );
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Zero is the marker left by base Init, so the escape point is computed once per run,
			// on the first frame with a target.
			if ( m_target != null && MovePoint == Vector3.zero ) {
				// 毎フレーム方向は変えない
				m_controllMS.StopMove();
				// Equals target + 5 × (self − target). With the target at the origin and the NPC
				// at (2,0,0), the point is (10,0,0), on the far side from the target.
				MovePoint = m_target.position - ( m_target.position - m_controllMS.transform.position ) * 5.0f;
			}

			// Runs every frame, so the task ends through MoveToPoint on arrival or stall.
			MoveToPoint();

			base.Update();
		}
	}

	/// <summary>
	/// ターゲットから遠ざかるタスク
	/// （ダッシュ専用）
	/// </summary>
	public class TaskEscapeDash : Task
	{
		/// <summary>
		/// Set when the away dash completes; prevents further dashes in this run.
		/// </summary>
		private bool m_isDashed;

		/// <summary>
		/// ターゲットから遠ざかる
		/// </summary>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskEscapeDash( ActionControllerScript controll_ms, CallBack finish_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ターゲットから遠ざかる
		/// </summary>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskEscapeDash( ActionControllerScript controll_ms, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_controllMS = controll_ms;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}
		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			m_isDashed = false;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// Requests a dash whenever the controller is not already dashing and none has
			// completed since Init.
			if ( m_controllMS.CurrentMoveState != ActionControllerScript.MOVE_STATE.DASH && !m_isDashed ) {
				Dash();
			}

			base.Update();
		}

		/// <summary>
		/// ターゲットから遠ざかるようにダッシュ。
		/// </summary>
		private void Dash()
		{
			// With no target, no dash is issued and the task waits.
			if ( m_target != null ) {
				Vector3 rota_dash = ( m_target.position - m_controllMS.transform.position ).normalized;

				// A zero vector means the NPC stands on the target, so the current facing is used;
				// negating it below then dashes backward.
				if ( rota_dash == Vector3.zero ) {
					rota_dash = m_controllMS.transform.forward;
				}

                // ジャンプダッシュ移動開始（ターゲットの逆方向）
                m_controllMS.DashMove(-rota_dash.x, -rota_dash.z,
                    new ActionControllerScript.CallBack(() =>
                    {
                        // Completion marks the run done and advances the list.
                        m_isDashed = true;
                        m_finishCB();
                    }));
            }
		}
	}

	/// <summary>
	/// ターゲット（モンスター本隊）追従タスク
	/// </summary>
	public class TaskFollow : Task
	{
		/// <summary>
		/// Stop-short distance from the target.
		/// </summary>
		private float m_followDistance;
		/// <summary>
		/// NPC position at the previous Update, used to detect that the NPC itself has stopped
		/// moving.
		/// </summary>
		private Vector3 m_beforeControlMSpos;
		/// <summary>
		/// Scaled time spent stalled near m_navTarget; ends the task once it passes 0.5.
		/// </summary>
		private float m_stayTime;
		/// <summary>
		/// Target position when the NPC last chose a follow point; Init does not reset it.
		/// </summary>
		private Vector3 m_beforeTargetPos;
		/// <summary>
		/// Random x/z offset added to the follow point so several followers do not pick the same
		/// spot.
		/// </summary>
		private Vector3 m_adjustPos;

		/// <summary>
		/// ターゲット（モンスター本隊）追従タスク
		/// </summary>
		/// <param name="follow_distance">追従成功扱いとなる距離</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskFollow( float follow_distance, ActionControllerScript controll_ms, Transform nav_target, CallBack finish_cb )
		{
			m_followDistance = follow_distance;
			m_controllMS = controll_ms;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ターゲット（モンスター本隊）追従タスク
		/// </summary>
		/// <param name="follow_distance">追従成功扱いとなる距離</param>
		/// <param name="controll_ms">自機操作スクリプト</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク完了時コールバック</param>
		public TaskFollow( float follow_distance, ActionControllerScript controll_ms, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_followDistance = follow_distance;
			m_controllMS = controll_ms;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}
		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );

			// Stayの状態の時に他の行動から移行した場合に、誤差を作る
			if ( m_controllMS.CurrentMoveState == ActionControllerScript.MOVE_STATE.STAY ) {
				// A new offset of up to 1 unit on x and z is drawn only when the controller is in
				// STAY; otherwise the previous offset is kept.
				m_adjustPos = new Vector3( Random.Range( -1.0f, 1.0f ), 0.0f, Random.Range( -1.0f, 1.0f ) );
			}

			// Baseline so the first Update measures only the NPC's movement since Init.
			m_beforeControlMSpos = m_controllMS.transform.position;
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update() 
		{
			// ターゲットがいる時だけ実行する
			if ( m_target != null ) {
				// Distance the target has moved since a follow point was last chosen, accumulated
				// across frames because the stored position changes only in the move branch.
				Vector3 buff_pos = m_beforeTargetPos - m_target.position;
				float target_distance = buff_pos.magnitude;
				buff_pos = m_beforeControlMSpos - m_controllMS.transform.position;
				float controll_ms_distance = buff_pos.magnitude;
				// ターゲットが動いてた場合、誤差分以上の差が出ているなら移動
				if ( target_distance >= 0.1f ) {
					// Aims follow_distance short of the target on the NPC's side, plus the offset.
					// With the target at (10,0,0), the NPC at the origin and distance 3, the point
					// is (7,0,0) plus the offset.
					MovePoint = m_target.position - ( m_target.position - m_controllMS.transform.position ).normalized * m_followDistance + m_adjustPos;

					// May finish the task at once if the NPC is already within 0.5 of the point or
					// stalled.
					MoveToPoint();

					// Recorded only after a move, so small target motions add up until they reach
					// 0.1.
					m_beforeTargetPos = m_target.position;
				} else {
					// ターゲットが動いていない => ターゲットの進行方向に移動 => ターゲットが到達した => ターゲットが動いていない...
					// のループを防ぐためにターゲットと自機both後に誤差以下の動きしかしていなかったなら
					if ( controll_ms_distance <= 0.1f && Vector3.Distance( m_controllMS.transform.position, m_navTarget.position ) <= 3.0f ) {
						// まったく取るにならない一瞬の停滞はスルー
						// 0.5秒間だめだったら、諦める
						if ( m_stayTime > 0.5f ) {
							// Reached only when the NPC has moved at most 0.1 since the last frame
							// and is within 3 of m_navTarget for more than 0.5 s of scaled time.
							m_controllMS.StopMove();
							m_finishCB();
							m_stayTime = 0.0f;
						} else {
							m_stayTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
						}
					} else {
						// Any movement, or being far from m_navTarget, restarts the stall timer.
						m_stayTime = 0.0f;
					}
				}

				// Updated every frame with a target, so controll_ms_distance always measures one
				// frame of movement.
				m_beforeControlMSpos = m_controllMS.transform.position;
			}
			
			// Runs even without a target, which is where a lost target is reported.
			base.Update();
		}
	}

	/// <summary>
	/// ターゲッティングさらに、ターゲットと半径を作って、距離を保とうとする力が
	/// あるタスク( 元は自軍で作った挙動 )
	/// 
	/// (ターゲットがProductにも対応)
	/// ターゲットに近すぎる時は、逃げ、遠すぎる時は、近づき、
	/// 適正時は、止まる
	/// 
	/// 横ストレイフをミスショット1回で実行
	/// 近づくのもミスショット1回で実行
	/// </summary>
	public class TaskPartnerTargeting : Task
	{
		/// <summary>
		/// 行動の種類
		/// </summary>
		enum ActionType {
			/// <summary>
			/// Move toward the target until within the outer radius.
			/// </summary>
			CloseTarget,
			/// <summary>
			/// Move away from the target until beyond the outer radius.
			/// </summary>
			EscapeTarget,
			/// <summary>
			/// Sideways move triggered by enough missed shots; ends on arrival, through
			/// MoveReached.
			/// </summary>
			ParallelMove,
			/// <summary>
			/// Default state; it holds position and picks CloseTarget or EscapeTarget from the
			/// distance.
			/// </summary>
			Stay,
		}
		
		/// <summary>
		/// Survives across Inits except on the first pass, so the state picked in Stay can be acted
		/// on by the next SearchWalkPoint.
		/// </summary>
		private ActionType m_currentActionType;
		private float m_time;
		private float m_radiusMax;
		private float m_radiusMin;
		/// <summary>
		/// Unwidened radii, kept so each Init adds the target's collider radius to the original
		/// values.
		/// </summary>
		private float m_tmpRadiusMax;
		private float m_tmpRadiusMin;
		private bool m_isSearched;
		/// <summary>
		/// Set when the miss count reaches its threshold; cleared by MoveReached, on timeout, or
		/// when ParallelMove ends.
		/// </summary>
		private bool m_isMissShotLimit;
		/// <summary>
		/// Sign of the sideways offset used when an escape is stuck; flips after each use, so
		/// successive escapes go to alternate sides.
		/// </summary>
		private float m_right = 1.0f;

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskPartnerTargeting( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_tmpRadiusMin = walk_radius_min;
			m_tmpRadiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
		}

		/// <summary>
		/// ランダム歩行
		/// 
		/// タスク終了は自分で呼ぶ
		/// </summary>
		/// <param name="walk_time">移動する時間(-1.0f指定で移動し続ける)</param>
		/// <param name="walk_radius_min">移動最長の半径(近い)</param>
		/// <param name="walk_radius_max">移動最短の半径(遠い)</param>
		/// <param name="controll_ms">自機のActionController</param>
		/// <param name="structure">自データ(Structure)</param>
		/// <param name="nav_target">ナビメッシュ用Transform</param>
		/// <param name="finish_cb">タスク終了時のコールバック関数</param>
		public TaskPartnerTargeting( float walk_time, float walk_radius_min, float walk_radius_max, ActionControllerScript controll_ms, GameObject structure, Transform nav_target, CallBack finish_cb, CallBack missing_target_cb )
		{
			m_time = walk_time;
			m_radiusMin = walk_radius_min;
			m_radiusMax = walk_radius_max;
			m_tmpRadiusMin = walk_radius_min;
			m_tmpRadiusMax = walk_radius_max;
			m_controllMS = controll_ms;
			m_structure = structure;
			m_navTarget = nav_target;
			m_finishCB = finish_cb;
			m_missingTargetCB = missing_target_cb;
		}

		/// <summary>
		/// 初回初期化時処理
		/// </summary>
		/// <param name="is_first_init">初期化時かどうかを取得</param>
		public override void Init( bool is_first_init )
		{
			base.Init( is_first_init );
			// Only the first pass forces the default state; later loops keep the state chosen
			// during the previous run.
			if ( is_first_init ) {
				m_currentActionType = ActionType.Stay;
			}

			ActionControllerScript ac = m_target != null ? m_target.GetComponent<ActionControllerScript>() : null;
			if ( ac != null ) {
				// With min 3, max 6 and a target radius of 0.5, the band becomes 3.5 to 6.5.
				m_radiusMin = m_tmpRadiusMin + ac.CharacterColliderRadius;
				m_radiusMax = m_tmpRadiusMax + ac.CharacterColliderRadius;
			}

			// Lets MoveToPoint clear the miss-shot flag when a move completes.
			m_moveReached = MoveReached;
			m_isSearched = false;
			// Called after base.Init has reset m_currentTime, so the stuck-escape time shift
			// inside the search is not overwritten.
			SearchWalkPoint();
		}

		/// <summary>
		/// 毎フレーム更新時処理
		/// </summary>
		public override void Update()
		{
			// The per-state behaviour runs only while a target exists; otherwise only the timer
			// and the missing-target check advance.
			if ( m_target != null ) {
				switch ( m_currentActionType ) {
					case ActionType.CloseTarget: CloseTarget(); break;
					case ActionType.EscapeTarget: EscapeTarget(); break;
					case ActionType.ParallelMove: ParallelMove(); break;
					case ActionType.Stay: Stay(); break;
				}
			}
			


			// 移動地点の決定
			if ( !m_isSearched ) {
				// Retried each frame while no target was available at Init.
				SearchWalkPoint();

				//アビリティ向きをさせる
				if ( !m_isSearched && m_target != null ) {
					// Faces the target while no point has been chosen yet.
					Vector3 to_move = ( m_target.position - m_controllMS.transform.position ).normalized;
					m_controllMS.ManualRotate( 2.0f, to_move.x, to_move.z );
				}
			}

			// -1.0以下は無限ループになる
			if ( m_time > 0.0f && m_currentTime >= m_time ) {
				// On timeout the destination is cleared to the current spot, the flag dropped and
				// the state reset, so the next run starts from Stay.
				MovePoint = m_controllMS.transform.position;
				m_isMissShotLimit = false;
				// デフォルトに戻す
				m_currentActionType = ActionType.Stay;
				m_controllMS.StopMove();
				m_finishCB();
				return;
			}

			base.Update();
		}

		/// <summary>
		/// 近づこうとするタスクの振る舞い
		/// </summary>
		private void CloseTarget()
		{
			// MoveToPoint may already have finished the task on arrival before the distance check
			// below runs.
			MoveToPoint();

			float distance = Vector3.Distance( m_target.transform.position, m_controllMS.transform.position );
			// Done once inside the outer radius. With a widened max of 6.5, it finishes at a
			// distance of 6.5 or less.
			if ( distance <= m_radiusMax ) {
				MovePoint = m_controllMS.transform.position;
				// デフォルトに戻す
				m_currentActionType = ActionType.Stay;
				m_controllMS.StopMove();
				m_finishCB();
			}
		}

		/// <summary>
		/// 逃げようとするタスクの振る舞い
		/// </summary>
		private void EscapeTarget()
		{
			// Moves toward the escape point chosen by SearchWalkPoint.
			MoveToPoint();

			float distance = Vector3.Distance( m_target.transform.position, m_controllMS.transform.position );
			// Done once beyond the outer radius; any distance up to 6.5 keeps the escape going.
			if ( distance > m_radiusMax ) {
				MovePoint = m_controllMS.transform.position;
				// デフォルトに戻す
				m_currentActionType = ActionType.Stay;
				m_controllMS.StopMove();
				m_finishCB();
			}
		}

		/// <summary>
		/// 横並行移動
		/// </summary>
		private void ParallelMove()
		{
			// The move itself can end through MoveToPoint, which also calls MoveReached and clears
			// the flag.
			MoveToPoint();

			// 途中でミスショットカウントがクリアされるか、到着したら抜ける
			if ( !m_isMissShotLimit ) {
				// デフォルトに戻す
				m_currentActionType = ActionType.Stay;
				// Leaves on the first Update after the flag is cleared, whether by arrival or by
				// the timeout path.
				m_controllMS.StopMove();
				m_finishCB();
			}
		}

		/// <summary>
		/// 何もしない状態
		/// </summary>
		private void Stay()
		{
			// Holds position, which also means MoveToPoint in a newly chosen state sees an arrival
			// until the next Init picks a real destination.
			MovePoint = m_controllMS.transform.position;

			// 遠すぎる時は近づき、近すぎる時は逃げ、適正距離の時は静止
			float distance = Vector3.Distance( m_target.transform.position, m_controllMS.transform.position );
			// Too far means beyond max, and too close means at or within min; between the two the
			// state stays Stay. With a band of 3.5 to 6.5, a distance of 8 chooses CloseTarget.
			if ( distance > m_radiusMax ) {
				// 近づく
				m_currentActionType = ActionType.CloseTarget;
			} else if ( distance <= m_radiusMin ) {
				// 逃げる
				m_currentActionType = ActionType.EscapeTarget;
			}
		}

		/// <summary>
		/// ランダムな移動地点の決定
		/// </summary>
		private void SearchWalkPoint()
		{
			// ターゲットがいない場合は挙動を始めない
			if ( m_target == null ) {
				// Leaves m_isSearched false so Update keeps retrying.
				return;
			}

			// ミスショットカウントが規定以上たまっていたら、行動する
			if ( CurrentMissShotCount >= CsvbManager.ActionConstData[ 252 ].m_valueI ) {
				// The threshold is read from a constant table entry; reaching it sets the flag and
				// resets the count, so the next trigger needs a full new count.
				m_isMissShotLimit = true;
				ClearShotCount();
			}

			// 逆方向ベクトルを作成
			Vector3 to_move = ( m_controllMS.transform.position - m_target.position ).normalized;

			// ミスショットカウントが多すぎるなら
			if ( m_isMissShotLimit ) {
				// 方向ベクトルをランダムに回転
				float random_angle = Random.Range( -45.0f, 45.0f );
				// Rotates the away-from-target direction by up to 45 degrees, and the state
				// becomes a sideways move.
				to_move = Quaternion.AngleAxis( random_angle, Vector3.up ) * to_move;
				// 横に動くようにする
				m_currentActionType = ActionType.ParallelMove;
			}

			// Stay sets no destination here; it keeps the point set during the last Update or run.
			switch(m_currentActionType) {
				// CloseTarget heads straight at the target's position.
				case ActionType.CloseTarget: MovePoint = m_target.position;break;
				// ParallelMove and EscapeTarget both aim at the outer radius from the target,
				// along the chosen direction.
				case ActionType.ParallelMove: MovePoint = m_target.position + ( to_move * m_radiusMax ); break;
				case ActionType.EscapeTarget:
					MovePoint = m_target.position + ( to_move * m_radiusMax );
					if(m_moveState == MoveState.BlindAlley) {
						// When the last move ended stuck, the point moves to one side of the
						// target and behind it. m_currentTime is then set to m_time − 2, so with
						// m_time 10 the timeout fires about 2 s later; with m_time zero or less it
						// has no effect.
						MovePoint = m_target.position + ( m_target.right * m_right * m_radiusMax ) - (m_target.forward * m_radiusMax);
						m_right *= -1.0f;
						// 定位置移動を阻害しないように -2.0秒して、一度すぐにループさせる
						m_currentTime = m_time - 2.0f;
					}
					break;
			}

			// Marked searched even when the current state set no new point.
			m_isSearched = true;
		}

		/// <summary>
		/// ターゲットへの移動が成功した際のコールバック
		/// （タスクが終了したわけではない）
		/// </summary>
		private void MoveReached()
		{
			// Clearing the flag makes ParallelMove end on the next Update.
			m_isMissShotLimit = false;
		}
	}
}
