/*
 * Drives one character's combat movement: a charge toward a locked target, sidestep avoidance,
 * jumps, point or target shots, the forward saber lunge, and the start and end of SP skills.
 * StepIntoUpdate, AvoidanceUpdate and UpdateSaberMove advance by Time.deltaTime and are meant to
 * run once per frame, while the Play, Fire and Jump methods only set the flags and vectors those
 * updaters read. m_currentMoveState is the shared gate: most entry points refuse to act in damage,
 * appear or retreat states, and the SP flow moves it to SP_SKILL_CUTIN and back to STAY. An SP
 * skill is checked by CheckSPSkillStart, broadcast by SPSkillPreprocessStart, run on every
 * instance by SPSkillStart, and undone by SPSkillEnd or the forced-end RPC.
 */
using System;
using UnityEngine;

/// <summary>
/// キャラクタ操作の汎用クラス.
/// 動きに関しては、トランスフォームか、アニメ制御を直接行います.
/// </summary>
public partial class ActionControllerScript : MonoBehaviour
{
	//突撃用
	private void StepIntoUpdate()
	{
		// While an SP skill plays the charge is cancelled, so the idle branch below runs instead.
		if(isSPSkillPlaying)
		{
			m_isStepIntoTarget = false;
		}

		// With no charge active, only the remembered target is tidied: it is dropped when its
		// controller became a ghost or the pilot now locks on to a different transform, so the
		// next charge starts fresh.
		if(!m_isStepIntoTarget)
		{
			// Stays null for a null pilot or any other mode, and then only the ghost test can
			// clear the target.
			Transform nowTarget = null;
			if(m_pilot != null)
			{
				switch( m_pilot.PlayerMode )
				{
				case Pilot.PLAYER_MODE.PLAYER:
				case Pilot.PLAYER_MODE.PARTNER:
					nowTarget = GetPilotPlayer.LockonTarget;
					break;
				case Pilot.PLAYER_MODE.ENEMY:
					nowTarget = GetPilotEnemy.LockonTarget;
					break;
				}
			}
			if( (m_stepIntoTargetAc != null && m_stepIntoTargetAc.IsGhost) ||
				(nowTarget != null && nowTarget != m_stepIntoTarget) )
			{
				m_stepIntoTarget = null;
				m_stepIntoTargetAc = null;
			}
			return;
		}
		// A charge cannot go on without a live target, so movement stops here and the finished
		// callback is not called.
		if( m_stepIntoTarget == null ||
			(m_stepIntoTargetAc != null && m_stepIntoTargetAc.IsGhost) )
		{
			m_isStepIntoTarget = false;
			StopMove();
			return;
		}

		// Distance and direction are taken once and shared by every branch below.
		Vector3 targetVel = m_stepIntoTarget.position - this.transform.position;
		float targetVelLength = targetVel.magnitude;
		Vector3 moveDirection = targetVel.normalized;

		// After slashes, once the target was reached earlier, the charge ends with a shot only
		// when aiming is held; until then each frame does nothing.
		if (m_slashCount > 0 && m_isStepIntoTargetLeached)
		{
			if( m_actionAiming.Hold == true )
			{
                Fire(m_stepIntoTargetPosition);
				m_isStepIntoTarget = false;
				if( m_stepIntoFinishedCB != null ) m_stepIntoFinishedCB();
			}
		}
		else
		{
			bool isMove = false;

			// A negative record marks the first frame: it stores the distance and moves. After
			// that the record only rises; if the target drifts farther away the record is raised
			// and this frame does not move. Example: record 5, distance 6 gives record 6 and no
			// move; next frame at 5.5 moves.
			if(m_stepIntoTargetCloseDis < 0)
			{
				m_stepIntoTargetCloseDis = targetVelLength;
				isMove = true;
			}
			else if (m_stepIntoTargetCloseDis < targetVelLength)
			{
				m_stepIntoTargetCloseDis = targetVelLength;
			}
			else
			{
				isMove = true;
			}

			// Contact test: the sum of both controller radii plus one 0.02 step at StepIntoSpeed.
			// With radii 0.5 and 0.5 and speed 10 the limit is 1.2. This reads the target's
			// controller, so m_stepIntoTargetAc must be set alongside m_stepIntoTarget.
			if(targetVel.magnitude <= m_controller.radius + m_stepIntoTargetAc.m_controller.radius + StepIntoSpeed*0.02f)
			{
				isMove = false;
			}

			bool bMoveNow = false;
			// Dashing happens only beyond the near radius, inside the long radius (or with the
			// long radius set to -1), in dash mode and when isMove allows it.
			if (targetVelLength > m_stepIntoTargetRadius)
			{
				if(m_stepIntoLongRadius == -1 || targetVelLength <= m_stepIntoTargetLongRadius)
				{
					if(m_isStepIntoDash == true)
					{
						if(isMove == true)
						{
							// These states leave the whole update early, skipping the stop and
							// finish logic, so the charge is simply retried next frame.
							switch (m_currentMoveState)
							{
								case ActionControllerScript.MOVE_STATE.APPEAR:
								case ActionControllerScript.MOVE_STATE.RETREAT:
								case ActionControllerScript.MOVE_STATE.STEP:
								case ActionControllerScript.MOVE_STATE.UNMOVED:
								case ActionControllerScript.MOVE_STATE.DAMAGE:
									return;
								default:
									// The direction's x and z are passed as stick input;
									// invincibility is set on every dashing frame and released
									// with -1 when the charge ends below.
									float moveSpeed = StepIntoSpeed;

									float r = moveDirection.x;
									float y = moveDirection.z;
									DashMove(r, y, delegate() { }, true, moveSpeed);
                                    SetMatchless(1.0f);
									bMoveNow = true;
									break;
							}
						}
					}
				}
			}

			// Without a dash this frame: beyond the long radius the unit walks on; otherwise it
			// has arrived, so it stops, fires if within combat radius, calls back and ends the
			// charge.
			if (bMoveNow != true)
			{
				if (m_stepIntoLongRadius != -1 && targetVelLength > m_stepIntoTargetLongRadius &&
					isMove != false)
				{
					ManualMove(2.0f, moveDirection.x, moveDirection.z, true);
				}
				else
				{
					StopMove();

					if(m_isStepIntoTargetAttack != false && targetVelLength <= m_stepIntoTargetCombatRadius) {
						Fire(m_stepIntoTargetPosition);
					}
					if( m_stepIntoFinishedCB != null ) m_stepIntoFinishedCB();
					m_isStepIntoTarget = false;
					// Setting this makes the next charge with a slash count take the aiming branch
					// above.
					m_isStepIntoTargetLeached = true;
		            SetMatchless(-1f);
				}
			}

			// A single shot while still closing in, not yet arrived and not avoiding; clearing the
			// attack flag stops repeats and also skips the arrival shot.
			if(m_isStepIntoTargetAttack != false && m_isStepIntoTarget != false
				 && m_isStepIntoTargetLeached == false
				 && m_isAvoidance == false
				 && targetVelLength <= m_stepIntoTargetCombatRadius) {
				Fire(m_stepIntoTargetPosition);
				m_isStepIntoTargetAttack = false;
			}
		}
	}

	//回避用
	public bool IsAvoidance { get { return m_isAvoidance; } }
	/// <summary>
	/// The roll against play_rate decides, so 0.3 starts roughly three times in ten; the way is
	/// stored even when the roll fails. Direction is transform.right or its opposite at random;
	/// dash lasts 0.5 s, walk 1.0 s.
	/// </summary>
	public void PlayAvoidance(AvoidanceWay way, float play_rate)
	{
		m_avoidanceWay = way;
		float r = UnityEngine.Random.Range(0.0f, 1.0f);
		if (r < play_rate)
		{
			m_isAvoidance = true;
			m_avoidanceTime = (way == AvoidanceWay.Dash) ? 0.5f : 1.0f;
			m_avoidanceTimeCount = 0;
			m_isAvoidanceRotaLeft = (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f) ? true : false;
			float rotaNum = (m_isAvoidanceRotaLeft == false) ? 1.0f : -1.0f;
			m_avoidanceRota = transform.right * rotaNum;
		}
	}
	/// <summary>
	/// Starts only when the target is within play_angle degrees of the facing; the direction is the
	/// target direction turned 90 degrees either way about up, and walk lasts 2.0 s here.
	/// </summary>
	public void PlayAvoidanceTarget(AvoidanceWay way, float play_rate, float play_angle, Transform target)
	{
		if(target == null)
		{
			return;
		}
		m_avoidanceWay = way;
		float r = UnityEngine.Random.Range(0.0f, 1.0f);
		if (r < play_rate)
		{
			Vector3 dirToTarget = (target.position - transform.position).normalized;
			if(Vector3.Angle(dirToTarget, transform.forward) < play_angle)
			{
				m_isAvoidance = true;
				m_avoidanceTime = (way == AvoidanceWay.Dash) ? 0.5f : 2.0f;
				m_avoidanceTimeCount = 0;
				m_isAvoidanceRotaLeft = (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f) ? true : false;
				float rotaNum = (m_isAvoidanceRotaLeft == false) ? 1.0f : -1.0f;
				m_avoidanceRota = Quaternion.Euler(Vector3.up * 90.0f * rotaNum) * dirToTarget;
			}
		}
	}
	/// <summary>
	/// No roll and no angle test: always starts, and left picks the minus 90 degree turn of
	/// forward.
	/// </summary>
	public void PlayAvoidanceTarget(AvoidanceWay way, bool left)
	{
		m_avoidanceWay = way;
		m_isAvoidance = true;
		m_avoidanceTime = (way == AvoidanceWay.Dash) ? 0.5f : 2.0f;
		m_avoidanceTimeCount = 0;
		m_isAvoidanceRotaLeft = left;
		float rotaNum = (m_isAvoidanceRotaLeft == false) ? 1.0f : -1.0f;
		m_avoidanceRota = Quaternion.Euler(Vector3.up * 90.0f * rotaNum) * transform.forward;
	}
	/// <summary>
	/// The counter is tested before it grows, so movement runs one more frame after reaching the
	/// duration; it advances by scaled time, so a TimeScale of 0.5 doubles the real length.
	/// </summary>
	private void AvoidanceUpdate()
	{
		if (m_isAvoidance)
		{
			if(m_avoidanceTimeCount > m_avoidanceTime)
			{
				m_isAvoidance = false;
				switch (m_avoidanceWay)
				{
				case AvoidanceWay.Walk:
					StopMove();
					break;
				case AvoidanceWay.Dash:
					DashMoveBrake();
					break;
				}
			}
			else
			{
				switch (m_avoidanceWay)
				{
				case AvoidanceWay.Walk:
					ManualMove(2.0f, m_avoidanceRota.x, m_avoidanceRota.z, true);
					break;
				case AvoidanceWay.Dash:
					float r = m_avoidanceRota.x;
					float y = m_avoidanceRota.z;
					DashMove(r, y, delegate() { }, true);
 					break;
				}
				m_avoidanceTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}
	}

	//ジャンプ用
	public void ManualJump()
	{
		// A jump needs ground contact and STAY or RUN; the stored vector holds only the upward
		// speed.
		if(!IsGrounded)
		{
			return;
		}

		switch(m_currentMoveState)
		{
		case ActionControllerScript.MOVE_STATE.STAY:
		case ActionControllerScript.MOVE_STATE.RUN:
			break;
		default:
			return;
		}

		if(!m_animatorNone)
		{
			m_animator.SetBool("Jump", true);
		}
		m_isJump = true;
		
		m_tmpJumpDirection = Vector3.zero;
		m_tmpJumpDirection.y = m_jumpSpeed;
	}
	/// <summary>
	/// Same gates, but this overload reads CurrentMoveState and adds the given horizontal vector to
	/// the jump.
	/// </summary>
	public void ManualJump(Vector3 addMoveDirection)
	{
		if(!IsGrounded)
		{
			return;
		}

		switch(CurrentMoveState)
		{
		case ActionControllerScript.MOVE_STATE.STAY:
		case ActionControllerScript.MOVE_STATE.RUN:
			break;
		default:
			return;
		}

		if(!m_animatorNone)
		{
			m_animator.SetBool("Jump", true);
		}
		m_isJump = true;
		
		m_tmpJumpDirection = Vector3.zero;
		m_tmpJumpDirection.y = m_jumpSpeed;
		m_tmpJumpDirection += addMoveDirection;
	}

	//ロックオン射撃
	public Transform ShotTarget { get { return m_shotTarget; } }

	/// <summary>
	/// Fires at a world point without lockon. Example with the unit at the origin facing yaw 0: a
	/// point at z=10 gives angleDeg -90, ret 0 and m_shotDeg 0; a point at z=-10 gives angleDeg 90,
	/// ret 180, a shift of -90 and m_shotDeg 90, so shots more than 90 degrees off the facing are
	/// pulled to the side edge.
	/// </summary>
	public void Fire(Vector3 point)
	{
		switch (m_currentMoveState)
		{
			case ActionControllerScript.MOVE_STATE.RETREAT:
			case ActionControllerScript.MOVE_STATE.APPEAR:
			case ActionControllerScript.MOVE_STATE.DAMAGE:
				return;
			default:
				m_isFire = true;
				m_isReserveFire = true;
				m_shotTarget = null;
				SetLockonFlag(false);
                m_fireTime = 0;

				float kyoriX, kyoriY, angle, angleDeg, originAngle;

				kyoriX =  this.transform.position.x - point.x;		
				kyoriY =  this.transform.position.z - point.z;		

				angle = Mathf.Atan2(kyoriY, kyoriX);
				angleDeg = angle * Mathf.Rad2Deg;
				originAngle = this.transform.eulerAngles.y;

				// The sum stays between 90 and 810 for any angle, so the modulo never sees a
				// negative value.
				float ret = (360 - (angleDeg) - 90 + (360f - originAngle ))%360;
				if(ret > 90 && ret < 270) {
					angleDeg += (ret < 180) ? (ret-90) : (ret-270);
				}
				m_shotDeg = (angleDeg + 90);
				m_heightAim = 0;

				break;
		}
	}

	public bool Fire(Transform target)
	{
		if(target == null) {
			Debug.LogError("!");
		}
		// A target that has this controller but is not flagged for auto aim is refused.
		if(target.GetComponent<ActionControllerScript>() != null && !target.GetComponent<ActionControllerScript>().m_isAutoAimed)
		{
			return false;
		}

		switch (m_currentMoveState)
		{
		case ActionControllerScript.MOVE_STATE.RETREAT:
		case ActionControllerScript.MOVE_STATE.APPEAR:
		case ActionControllerScript.MOVE_STATE.DAMAGE:
			return false;
		default:
			m_isFire = true;
			m_isReserveFire = true;
			m_shotTarget = target;
			// Any earlier finish callback is cleared; the callback overload sets its own after
			// this succeeds.
			m_finishShotCB = null;
			SetLockonFlag(true);
            m_fireTime = 0;
			break;
		}
		return true;
	}


	/// <summary>
	/// A callback is required; if the shot is refused it is called at once, so the caller's
	/// sequence still goes on.
	/// </summary>
	public bool Fire(Transform target, CallBack finishCB)
	{
		if (finishCB == null )
		{
			return false;
		}

		switch (m_currentMoveState)
		{
			case ActionControllerScript.MOVE_STATE.RETREAT:
			case ActionControllerScript.MOVE_STATE.APPEAR:
			case ActionControllerScript.MOVE_STATE.DAMAGE:
				return false;
			default:
				if(Fire(target) == false)
				{
					finishCB();
					return false;
				}
				else
				{
					m_finishShotCB = finishCB;
				}
				break;
		}
		return true;
	}

	/// <summary>
	/// Fires with the current target and leaves the reserve flag untouched; it refuses more states
	/// than Fire, including DASH, STEP and UNMOVED.
	/// </summary>
	public bool FireOnly()
	{
		switch (m_currentMoveState)
		{
		case ActionControllerScript.MOVE_STATE.APPEAR:
		case ActionControllerScript.MOVE_STATE.RETREAT:
		case ActionControllerScript.MOVE_STATE.DASH:
		case ActionControllerScript.MOVE_STATE.STEP:
        case ActionControllerScript.MOVE_STATE.UNMOVED:
		case ActionControllerScript.MOVE_STATE.DAMAGE:
			return false;
		default:
			m_isFire = true;
			SetLockonFlag(true);
			break;
		}
		return true;
	}

    //機体に追従するロックオンマーカーから手を離す
    public void ReleaseLockon()
    {
        // Resetting the fire timer goes with dropping the lockon marker.
        SetLockonFlag(false);
        m_fireTime = 0;
    }

	public void SetFireOff()
	{
		m_isFire = false;
		m_isReserveFire = false;
		m_shotTarget = null;
	}

	//サーベルのサーベルモーション用
	public bool IsSaberMove { get { return m_isSaberMove; } }

	//サーベル移動初期化
	private void InitSaberMove()
	{
		// Defaults come from constant table entries 112 and 113, and positive per-unit values
		// override them; zero or negative keeps the default.
		m_saberMoveLength = CsvbManager.ActionConstData[112].m_valueF;
		m_saberMoveTime = CsvbManager.ActionConstData[113].m_valueF;
		if( m_csvbUnitParameter.m_saberMvLen > 0f )
		{
			m_saberMoveLength = m_csvbUnitParameter.m_saberMvLen;
		}
		if( m_csvbUnitParameter.m_saberMvTime > 0f )
		{
			m_saberMoveTime = m_csvbUnitParameter.m_saberMvTime;
		}
	}

	//サーベルモーション開始
	private void StartSaberMove()
	{
		m_isSaberMove = true;
		m_saberMoveCurrentTime = 0f;
	}

	//サーベルモーション中
	private void UpdateSaberMove()
	{
		// 移動時間終了チェック
		if(m_saberMoveCurrentTime >= m_saberMoveTime)
		{
			m_isSaberMove = false;
		}
		else
		{
			m_saberMoveCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}

		if( m_isSaberMove == false )
		{
			return;
		}

		//敵の方を向かせる
		Transform targetTransform = m_shotTarget;

		// Without a shot target the lockon target is chosen by pilot mode, so m_pilot must be set
		// on this path.
		if(targetTransform == null) {
			switch( m_pilot.PlayerMode ) {
			case Pilot.PLAYER_MODE.PLAYER:
				targetTransform = PilotPlayer.PlayerController.LockonTarget;
				break;
			case Pilot.PLAYER_MODE.PARTNER:
			case Pilot.PLAYER_MODE.ENEMY:
				targetTransform = GetComponent<Pilot>().LockonTarget;
				break;
			}
		}

		if(targetTransform != null) {
			Vector3 targetVel = (targetTransform.position - this.transform.position).normalized;
			ManualRotate(2.0f, targetVel.x, targetVel.z);
		}

		// 移動向きに移動量セット
		m_moveDirection = transform.forward * (m_saberMoveLength / m_saberMoveTime);
	}

	/// <summary>
	/// A static flag shared by all instances; SPSkillEnd clears it after an enemy's paused SP
	/// skill.
	/// </summary>
	public static void SetSpActionPauseModeForEnemy(bool onOff)
	{
		m_spActonPauseModeForEnemy = onOff;
	}
	public static bool SpActionPauseModeForEnemy { get {return m_spActonPauseModeForEnemy; } }

	//---------------------------------
	/// <summary>
	/// SPスキルを発動できるか確認する処理
	/// </summary>
	/// <returns>使える場合はtrue</returns>
	public bool CheckSPSkillStart( int in_SpSkillIndex )
	{
		// The gates run in order and the first failure refuses.
		if( 0.0f >= QuestGuide.Ref.CurrentTime )
		{
			//ミッション中じゃないため生成しない
			return false;
		}

		if( null != PhotonStageManager.Ref
		&&	null != PhotonStageManager.Ref.GetBattleField
		&& !PhotonStageManager.Ref.GetBattleField.isExpandMidFiledInPlayer() )
		{
			return false;
		}

		//雑魚が居るかを確認
		bool spSkillUsableEnemyFlag = true;
		// Self and ghosts are skipped. The first living enemy sets the flag true and stops the
		// scan; a zero-HP enemy sets it false and stops only if it is a boss. An empty list leaves
		// it true; [dead grunt, living grunt] gives true, [dead boss, living grunt] gives false.
		foreach( ActionControllerScript enemy in MissionManager.Ref.EnemysList )
		{
			if( null != enemy
			&&	enemy.GetInstanceID() != this.GetInstanceID() ) //自分じゃなければ
			{
				//死んでるなら見ない
				if( enemy.IsGhost )
				{
					continue;
				}

				//撃破済みはデータとしてはここに込なくなっているので無視する形で
				//判定を返る
				if( 0 >= enemy.CurrentHitPoint )
				{
					spSkillUsableEnemyFlag = false;

					if( enemy.isBoss || enemy.isExBoss )
					{
						break;
					}
				}
				else
				{
					spSkillUsableEnemyFlag = true;
					break;
				}
			}
		}

		//SPスキル使用が可能かどうかの別を確認
		switch( StorageData.GetMissionClearCondition() )
		{
			case QuestData.MissionClearCondition.DestroyTargetOrDamage:
			case QuestData.MissionClearCondition.DestroyTarget:			//通常ミッション
			case QuestData.MissionClearCondition.DestroyTargetBase:		//通常ミッション(拠点を含む)
			case QuestData.MissionClearCondition.DestroyAllBattleField:
				if( false == spSkillUsableEnemyFlag )
				{
					return false;
				}
				break;
			case QuestData.MissionClearCondition.DestroyAll:			//殲滅戦ミッション
				if( false == spSkillUsableEnemyFlag )
				{
					return false;
				}
				break;
			// Count missions ignore the flag and refuse once the kill total reaches the goal;
			// conditions not listed pass.
			case QuestData.MissionClearCondition.DestroyAllCount:		//ノルマ撃破ミッション
				if( StorageData.m_specialMissionData.totalEnemyDown >= StorageData.GetMissionClearConditionParam() )
				{
					return false;
				}
				break;
			case QuestData.MissionClearCondition.TimeClear:				//時間内生存ミッション
				if( false == spSkillUsableEnemyFlag )
				{
					return false;
				}
				break;
		}

		//画面演出中は使用できない
		switch( MissionManager.Ref.missionState )
		{
			case MissionManager.MissionState.TargetAppear:				//撃破対象家禽出現
			case MissionManager.MissionState.TargetAppearChronicle:		//撃破対象家禽出現演出中
			case MissionManager.MissionState.ExBossAppear:				//EXボス出現演出中
			case MissionManager.MissionState.ExBossCrash:				//撃墜演出再生開始
			case MissionManager.MissionState.ClearChronicle:			//ラストエネミークリア演出中
			case MissionManager.MissionState.Success:					//ミッション成功画面遷移開始
			//開始から１秒間イベント中と返されるのでここで除外しておきます
			case MissionManager.MissionState.Continue:
			case MissionManager.MissionState.PhotonRpcSyncStart:
			case MissionManager.MissionState.PhotonRpcSyncWait:
			case MissionManager.MissionState.PhotonRpcSyncEnd:
			case MissionManager.MissionState.SuccessBefore:				//ミッション成功開始
			case MissionManager.MissionState.SuccessInfo:				//ミッション成功ダイアログ表示
			case MissionManager.MissionState.FailureBefore:				//ミッション失敗開始
			case MissionManager.MissionState.FailureInfo:				//ミッション失敗表示
				return false;
		}

		if (PlayerCamera.IsPlayingDirectionCamera())				//登場デモ再生中
		{
			return false;
		}

		//アクション中でなければ使うことはできない
		if( MissionManager.MissionState.Action != MissionManager.Ref.missionState )
		{
			return false;
		}

		//機体ＨＰが一定以下となった場合も使用できない(こちらを先にやる)
		if( 0 >= CurrentHitPoint )
		{
			return false;
		}

		//使用可能状態かの確認
		if( false == CheckSPSkillGaugeisFull( in_SpSkillIndex ) )
		{
			return false;
		}

		//自分の状態を確認して使用できない状態になっていないかを確認
		switch( m_currentMoveState )
		{
			case MOVE_STATE.DAMAGE:
				switch( m_damageAction )
				{
					case DAMAGE_ACTION.NO_REACTION_SP:
						if( null != m_pilotPlayer )
						{
							break;
						}
						return false;
					case DAMAGE_ACTION.WINCE:					//怯む
					case DAMAGE_ACTION.NO_REACTION:
						{
							if( null != m_pilotPlayer )
							{
								break;
							}
							return false;
						}
					case DAMAGE_ACTION.WINCE_DOWN:				//怯む(ダウン)
					case DAMAGE_ACTION.STUN:					//しびれ
					default:
						return false;
				}
				break;
		}

		if (m_isStun)			//スタン中
		{
			return false;
		}

		//1度の使役中に二度は使えない
		if( SpSkillUseTimeControll( in_SpSkillIndex ) == false )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 発動可能ならSPスキル開始を全員に通知する
	/// </summary>
	public void SPSkillPreprocessStart( int in_SpSkillIndex = 0 )
	{
		//チェックして
		bool ableCheck = CheckSPSkillStart( in_SpSkillIndex );
		//チェックがなければ帰る
		if( false == ableCheck )
		{
			return;
		}

		//呼び出す
		m_photonView.RPC( "SPSkillStart", PhotonTargets.All, in_SpSkillIndex);
	}

	public void SPSkillStart(int in_SpSkillIndex)
	{
		// Clears damage, target and motion speed bonuses, then spends the gauge.
		DamageActionReset(false);
		SPSkillTarget = null;
		ChangeSpSkill(in_SpSkillIndex);
		m_MotionSpeedAddRateItem = 0f;
		m_MotionSpeedAddRateSense = 0f;
		m_MotionSpeedAddRateSP = 0f;

		//SPを減らしに行く
		UseSPSkillGauge();

		float spActionWait = 1.0f;

		//SPスキル名表示の
		m_spSkillWait = spActionWait;
		//わちゃわちゃしてたらめんどくさいので、とりあえずここで弾く
		StopMove();

		//型の終了フラグだけ立てておく
		m_isSpCutinOneTimeDone = true;
		// With the one-time flag already true, the branch below depends only on whether this is
		// the player type.
		m_spSkillEnableCutIn = true;

		if ((m_photonSetType == PhotonSetType.Player) ||
			(m_isSpCutinOneTimeDone == false)
		)
		{
			//マルチの場合だけ別の処理を行います
			bool isMulti = StorageData.isMultiMission();

			// Multiplayer goes through setupMultiSPStart and the cut-in state; a local player
			// instead cancels every other unit's SP, moves the camera, starts the mission SP phase
			// and keeps the 1.0 s wait with the cut-in enabled.
			if( true == isMulti )
			{
				setupMultiSPStart();
				m_currentMoveState = ActionControllerScript.MOVE_STATE.SP_SKILL_CUTIN;
			}
			//ローカルの場合
			else
			{
				//敵味方すべてのＳＰスキルを無効化する処理
				foreach (ActionControllerScript ac in MissionManager.Ref.PlayersList)
				{
					if (ac != null && ac.GetInstanceID() != this.GetInstanceID())
					{
						ac.PhotonSPSkillEndForce();
					}
				}

				foreach (ActionControllerScript ac in MissionManager.Ref.EnemysList)
				{
					if (ac != null && ac.GetInstanceID() != this.GetInstanceID())
					{
						ac.PhotonSPSkillEndForce();
					}
				}

				//ポーズじゃなくて敵がＳＰモードに入っている場合があるので処理を通常表示にもっていく
				if (PlayerCamera.LookatTransform() != null &&
					PlayerCamera.LookatTransform().gameObject != null)
				{
					//ポーズで撮影してる場合はカメラを戻す
					SpecialPause.Ref.Pause(true);

					PlayerCamera.PushPlayer();

					if(m_photonSetType == PhotonSetType.Enemy) {
						PlayerCamera.SetPlayer(this.gameObject);
					}
				}

				PlayerCamera.SetEnableLookatOnly(true);

				m_lookatSPBullet = null;

				//このカットイン前のカットインは、１つだけ再生とする
				m_isSpCutinOneTimeDone = true;

				//マルチじゃない場合はここでＳＰスキルを発動したことにする
				MissionManager.Ref.StartSpSkill();

				CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_START");
			}
		}
		else
		{
			//敵味方すべてのＳＰスキルを無効化する処理（自機以外）
			if( false == StorageData.isMultiMission() )
			{
				foreach (ActionControllerScript ac in MissionManager.Ref.PlayersList)
				{
					//自分でなければ
					if( null != ac )
					{
						if( ac.GetInstanceID() != this.GetInstanceID() )
						{
							ac.PhotonSPSkillEndForce();
						}
					}
				}

				foreach( ActionControllerScript ac in MissionManager.Ref.EnemysList )
				{
					//自分でなければ
					if( null != ac )
					{
						if( ac.GetInstanceID() != this.GetInstanceID() )
						{
							ac.PhotonSPSkillEndForce();
						}
					}
				}
			}

			//敵の場合もあるんでそれを加味する
			if(m_photonSetType == PhotonSetType.Enemy) {
				playSpStatusUp();
			}

			//敵の場合もカメラをポーズ演出するかしないかで分岐
			if (m_photonSetType == PhotonSetType.Enemy) {
				//ポーズ演出をすると言われた場合にだけポーズをかけてみる
				if (m_spActonPauseModeForEnemy) {
					//ポーズで撮影してる場合はカメラを戻す
					SpecialPause.Ref.Pause(true);

					PlayerCamera.PushPlayer();
					PlayerCamera.SetPlayer(this.gameObject);

					m_lookatSPBullet = null;

					//ここでＳＰスキルを発動したことにする
					MissionManager.Ref.StartSpSkill();

					CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_START");
				}
			}

			//SPスキルカットインを30frame手前に持ってくる
			float actionCutinFrame = 1.5f;
			// The length test keeps the index in range; a negative entry keeps the 1.5 default.
			if( CsvbManager.ActionConstData.Length > 246 )
			{
				if( CsvbManager.ActionConstData[ 246 ].m_valueF >= 0f ) {
					actionCutinFrame = CsvbManager.ActionConstData[ 246 ].m_valueF;
				}
			}
			m_spSkillWait = actionCutinFrame;
			m_spSkillEnableCutIn = false;
			SetSpLookatRotate();
			m_currentMoveState = ActionControllerScript.MOVE_STATE.SP_SKILL_CUTIN;
		}
	}

	/// <summary>
	/// マルチ時のＳＰスキル発動に関する処理
	/// </summary>
	void setupMultiSPStart()
	{
		//SPスキルカットインを30frame手前に持ってくる
		float actionCutinFrame = 1.5f;
		if( CsvbManager.ActionConstData.Length > 246 )
		{
			if( CsvbManager.ActionConstData[ 246 ].m_valueF >= 0f ) {
				actionCutinFrame = CsvbManager.ActionConstData[ 246 ].m_valueF;
			}
		}

		//SPスキル発動時に仮想パットを非表示状態にさせる
		PilotPlayer.PlayerController.SetDispVirtualPad( false );
		ForceMatchless( true );

		//カメラを固定させる
		if ( m_photonView.isMine == true )
		{
			PlayerCamera.PushPlayer();
		}

		m_lookatSPBullet = null;
		m_spSkillWait = actionCutinFrame;
		m_spSkillEnableCutIn = false;
		SetSpLookatRotate();
	}

	public void SPSkillEnd()
	{
		m_isSpSkillDash = false;
		m_spSkillPlaying = false;
		m_isFirstTimeEffect = false;

		GameObject clearObj = null;
		
		// During StrikersBurst the move state is left as it is.
		if( MissionManager.Ref.missionState != MissionManager.MissionState.StrikersBurst )
		{
			m_currentMoveState = ActionControllerScript.MOVE_STATE.STAY;			//動けない人が居るため、移動STATEを正しくしておく
		}

		//大穴条件ボス処理
		RefreshFromSPAction();
		// isString becomes true when a clear-timing chronicle effect applies and the camera's unit
		// is a zero-HP boss, or an enemy that is the last one, with the undead flag; the camera is
		// then not pulled and look-at-only stays on.
		bool isString = false;
		if( MissionManager.Ref.ChronicleEffectCheck( ChronicleManager.Timing.Clear ) )		//解放条件が撃破時
		{
			clearObj = PlayerCamera.GetPlayer();
			if( null != clearObj )
			{
				ActionControllerScript clearAc = clearObj.GetComponent<ActionControllerScript>();
				if( null != clearAc )
				{
					if( clearAc.isBoss &&									//ボス状態で
						 0 >= clearAc.CurrentHitPoint )						//機体のＨＰが０になっている
					{
						if( true == ChronicleManager.Ref.targetUnitUndeadForClear )
						{
							isString = true;
						}
					}
					else
					if( clearAc.m_photonSetType == PhotonSetType.Enemy &&
						MissionManager.Ref.CheckClearLastEnemy() &&						//ラストエネミー
						true == ChronicleManager.Ref.targetUnitUndeadForClear )
					{
						isString = true;
					}
				}
			}
		}
		//大穴条件ボス処理エンド
		
		if( false == isString )
		{
			// With the one-time flag set earlier, this pulls the camera only for the owned player.
			if ((m_photonSetType == PhotonSetType.Player) ||
				(m_isSpCutinOneTimeDone == false)
			)
			{
				if ( m_photonView.isMine == true )
				{
					PlayerCamera.PullPlayer();
				}
			}
			PlayerCamera.SetEnableLookatOnly(false);
		}

		m_lookatSPBullet = null;
		SetFireOff();

		if ((m_photonSetType == PhotonSetType.Player) &&
			StorageData.isMultiMission()
		)
		{
			m_isMultiLookAtPlayer = false;
			//プレイヤー側
			ForceMatchless( false );
		}

		//敵の場合もポーズかどうか
		if(m_photonSetType == PhotonSetType.Enemy && m_spActonPauseModeForEnemy) {
			PlayerCamera.PullPlayer();
			m_spActonPauseModeForEnemy = false;
		}
	}

	/// <summary>
	/// SP強制中断処理
	/// </summary>
	public void SPSkillEndForce( bool isRPC = true ) {
		//rpcを飛ばす
		if( true == isRPC ) {
			// With isRPC only the owner broadcasts and other copies do nothing; without it the end
			// runs locally.
			if( true == m_photonView.isMine ) {
				m_photonView.RPC("PhotonSPSkillEndForce", PhotonTargets.All);
			}
		}
		else
		{
			PhotonSPSkillEndForce();
		}
	}

	[PunRPC]
	public void PhotonSPSkillEndForce() {
		// SPSkillEnd and the mission's end call run only from SP states; on an idle unit just the
		// animation and flags are reset.
		switch (m_currentMoveState)
		{
		case MOVE_STATE.SP_SKILL_CUTIN:
		case MOVE_STATE.SP_ACTION_BEFORE:
		case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
		case MOVE_STATE.SP_ACTION_START:
		case MOVE_STATE.SP_ACTION:
		case MOVE_STATE.SP_ACTION_AFTER:
			SPSkillEnd();
			MissionManager.Ref.EndSpSkill();
			break;
		}

		SPAnimeStop(true);
		m_spSkillPlaying = false;

		//ポーズとは関係ない
		m_lookatSPBullet = null;
		m_isPlaySpSkillLoopEffect = false;
	}

	/// <summary>
	/// SPカットイン終わり
	/// </summary>
	public void SPSkillCutinEnd()
	{
		// Unlike SPSkillEnd, this pulls the camera without checking type or ownership.
		PlayerCamera.PullPlayer();
		PlayerCamera.SetEnableLookatOnly(false);
		m_lookatSPBullet = null;
	}
}
