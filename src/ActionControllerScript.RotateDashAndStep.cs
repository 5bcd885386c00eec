/*
 * Movement-state handling for a unit controller: spawning, retreating, stopping, guarding, turning
 * toward stick input or an attack target, running, dashing, stepping and preparing a step-in
 * toward a target. Nearly every entry point first checks m_currentMoveState and returns early in
 * states it must not disturb. Run, dash and step all write this frame's velocity into
 * m_tmpMoveDirection. Dash and step share m_dashRota, m_currentDashTime and m_dashTime, so a step
 * reuses the dash timing fields. ManualRotateForAttack may start an attack turn that
 * AttackTurnUpdate advances on each later call until the body is aligned, and then it fires.
 * InitStep fills the step-in radii and speed that StepIntoTarget reads.
 */
using UnityEngine;

/// <summary>
/// アクションコントローラ
/// </summary>
public partial class ActionControllerScript : MonoBehaviour
{
	//---------------------------------
	//	ActionController.cs
	//---------------------------------

	/// <summary>
	/// 出撃時処理。
	/// </summary>
	public void SetAppear()
	{
		// StopMove runs while the old state is still set. If that state is JUMP, APPEAR, RETREAT
		// or DAMAGE, it returns without clearing movement, but the state is overwritten to APPEAR
		// anyway.
		StopMove();
		m_currentMoveState = MOVE_STATE.APPEAR;
		m_unmovedTimer = 1.0f;

		// Ten units of invulnerability on spawn, far shorter than the 100 given on retreat.
		SetMatchless( 10.0f );

		if( m_rootNode != null ){
			// The root node starts at zero scale; a null root node is skipped.
			m_rootNode.localScale = Vector3.zero;
		}
	}

	/// <summary>
	/// 設定する
	/// </summary>
	public void SetRetreat()
	{
		// As in SetAppear, StopMove may return early, but RETREAT is forced regardless.
		StopMove();
		m_currentMoveState = MOVE_STATE.RETREAT;
		m_unmovedTimer = 0.7f;
		SetMatchless( 100.0f );		//退場時は長時間無敵

		//	撤退時のエフェクト
		PhotonSet photonSet = GetPhotonSet;
		// GetPhotonSet may give null, in which case no retreat effect plays.
		if (photonSet != null)
		{
			photonSet.PlayRetreat();
		}
	}

	public void StopMove()
	{
		// A zero time takes StopMove's else branch, so the state becomes STAY at once instead of
		// UNMOVED.
		StopMove( 0.0f );
	}

	public void StopMove( float time )
	{
		// ジャンプ中は変更しない（設定保留）
		switch(m_currentMoveState)
		{
		// These states cannot be interrupted: the method returns before clearing vectors or ending
		// a dash or step.
		case MOVE_STATE.JUMP:
		case MOVE_STATE.APPEAR:
		case MOVE_STATE.RETREAT:
		case MOVE_STATE.DAMAGE:
			return;
		}
		
		m_moveDirection				= Vector3.zero;
		m_tmpMoveDirection			= Vector3.zero;

		m_isRun						= false;

		m_isStepIntoTarget = false;

		MoveErrorReset();
		// A positive time sets UNMOVED through the CurrentMoveState property, while the STAY path
		// writes the field directly, so any setter logic runs only for UNMOVED.
		m_unmovedTimer = time;
		if(m_unmovedTimer > 0.0f)
		{
			CurrentMoveState = MOVE_STATE.UNMOVED;
		}
		else
		{
			// Re-enables the animator layer and clears Guard, undoing what RequestGurad sets.
			SetEnableAnimatorLayer( true );
			m_animator.SetBool("Guard", false );		//Animatorのｶﾞｰﾄﾞﾓｰｼｮﾝ中ﾌﾗｸﾞを下ろす。
			m_currentMoveState = MOVE_STATE.STAY;		// 設定を移動時に変更
		}

		// Dash and step are ended after the new state is written.
		if (m_isDash == true)
		{
			DashEnd();
		}

		if (m_isStep == true)
		{
			StepEnd();
		}
	}

	public void RequestGurad()
	{
		// Guard is refused while spawning, retreating, jumping, taking damage or in any
		// special-action or burst phase.
		switch(m_currentMoveState)
		{
		case MOVE_STATE.APPEAR:
		case MOVE_STATE.RETREAT:
		case MOVE_STATE.JUMP:
		case MOVE_STATE.DAMAGE:
		case MOVE_STATE.SP_SKILL_CUTIN:
		case MOVE_STATE.SP_ACTION_BEFORE:
		case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
		case MOVE_STATE.SP_ACTION_START:
		case MOVE_STATE.SP_ACTION:
		case MOVE_STATE.SP_ACTION_AFTER:
		case MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
		case MOVE_STATE.STRIKERS_BURST_BEFORE:
		case MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
		case MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
		case MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
		case MOVE_STATE.STRIKERS_BURST_START:
		case MOVE_STATE.STRIKERS_BURST_ACTION:
		case MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
			return;
		}
		
		m_moveDirection		= Vector3.zero;
		m_tmpMoveDirection	= Vector3.zero;

		m_isRun				= false;

		m_isStepIntoTarget = false;

		// Guard locks movement for 0.75 through UNMOVED, while invulnerability lasts 1.3, so
		// protection outlasts the lock.
		m_unmovedTimer = 0.75f;
		SetMatchless( 1.3f );
		CurrentMoveState = MOVE_STATE.UNMOVED;

		m_isGuard = true;

		// The layer stays disabled until StopMove's zero-time path turns it back on.
		SetEnableAnimatorLayer( false );

		m_animator.SetBool("Guard", true );		//Animatorのガード中モーションをONに。
		m_animator.Play("Guard");

		// Only a dash is ended here; unlike StopMove, a running step is left alone.
		if (m_isDash == true)
		{
			DashEnd();
		}
	}

	public void ManualRotate( float accel,float axisH, float axisV )
	{
		// No free turning during spawn, retreat, dash, step, attack turn, jump or damage.
		switch(m_currentMoveState)
		{
		case MOVE_STATE.APPEAR:
		case MOVE_STATE.RETREAT:
		case MOVE_STATE.DASH:
		case MOVE_STATE.STEP:
		case MOVE_STATE.ATTACK_TURN:
		case MOVE_STATE.JUMP:
		case MOVE_STATE.DAMAGE:
			return;
		}

		switch (m_armsType)
		{
			case ActionAiming.ArmsType.SaberDouble:
			case ActionAiming.ArmsType.Saber:
			case ActionAiming.ArmsType.SaberLeft:
				// Saber weapons cannot turn while their fire interval runs, unless m_isSaberMove
				// is set.
				if (m_fireIntervalCnt > 0 && !m_isSaberMove)
				{
					return;
				}
				break;
		}

		// Stick axes map onto the horizontal XZ plane.
		Vector3	dir			= new Vector3( axisH, 0.0f, axisV );

		if( dir != Vector3.zero ){
			Quaternion	rotaTarget	= Quaternion.LookRotation( dir );
			float angle = Quaternion.Angle(transform.rotation, rotaTarget);
			// The Lerp factor is deltaTime × RotaSpeed × close-target factor × time scale;
			// Quaternion.Lerp clamps it to 1, so a large factor snaps straight to the target.
			transform.rotation = Quaternion.Lerp( transform.rotation, rotaTarget, Time.deltaTime * RotaSpeed * AdjustRotateSpeedOnCloseTarget() * GlobalGameTimeManager.Instance.TimeScale );
			// Animation speed is stick magnitude × accel × remaining angle / 180. For example,
			// full stick (1,0) with accel 1 and 90° still to turn gives 0.5, and it falls toward 0
			// as the body aligns.
			m_currentAnimSpeed = Mathf.Sqrt(axisH * axisH + axisV * axisV) * accel * (angle / 180.0f);
		}else{
			m_currentAnimSpeed = 0.0f;
		}
		if (!m_animatorNone)
		{
			// Speed is damped over m_transitionTime × 0.01 seconds rather than set instantly.
			m_animator.SetFloat("Speed", m_currentAnimSpeed, m_transitionTime * 0.01f, Time.deltaTime);
		}
			
		// Writes STAY directly to the field, bypassing the property.
		m_currentMoveState = MOVE_STATE.STAY;
	}

	float AdjustRotateSpeedOnCloseTarget()
	{
		// Returns 1 with no target or a far one. A target closer than 2 units returns 0.2, making
		// turns five times slower.
		float adjust = 1;
		if (ShotTarget != null)
		{
			float dist = Vector3.Distance(ShotTarget.position, transform.position);
			const float cloeTargetDist = 2.0f;
			if (dist < cloeTargetDist)
			{
				const float minRateAdjust = 0.2f;
				adjust = minRateAdjust;
			}
		}
		return adjust;
	}

	public bool ManualRotateForAttack(Transform target)
	{
		// Fire is requested before the turn check. If the turn is still in progress (false), the
		// reserved fire flag is cleared.
		Fire(target);

		bool isFire = ManualRotateForAttack();

		
		if( !isFire ){
			m_isReserveFire = false;
		}

		return	isFire;
	}
	public bool ManualRotateForAttack()
	{
		// A true result means no turn is pending. These states cancel any attack turn and report
		// true.
		switch(m_currentMoveState)
		{
			case MOVE_STATE.APPEAR:
			case MOVE_STATE.RETREAT:
			case MOVE_STATE.DASH:
			case MOVE_STATE.STEP:
			case MOVE_STATE.JUMP:
			case MOVE_STATE.DAMAGE:
				m_rotateAttackState = false;
				return true;
		}

		switch (m_armsType)
		{
			case ActionAiming.ArmsType.Saber:
			case ActionAiming.ArmsType.SaberDouble:
			case ActionAiming.ArmsType.SaberLeft:
				// During a saber fire interval, the method returns true without touching the turn
				// state.
				if (m_fireIntervalCnt > 0)
				{
					return true;
				}
				break;
		}
			
		// An ATTACK_TURN state is dropped to STAY here on each call; AttackTurnUpdate puts it back
		// while the turn is still unfinished.
		if(m_currentMoveState != MOVE_STATE.ATTACK_TURN)
		{

		}
		else
		{
			m_currentMoveState = MOVE_STATE.STAY;
		}

		// Without a target there is nothing to turn toward, so any pending turn is cancelled.
		if(ShotTarget == null)
		{
			m_rotateAttackState = false;
			return	true;
		}

		// The target rotation is captured only when a turn starts, so a moving target is not
		// tracked until that turn ends.
		if( !m_rotateAttackState ){
			Vector3 targetvec = ShotTarget.position - transform.position;
			targetvec.y = 0.0f;
			Vector3 forwardvec = transform.forward;
			forwardvec.y = 0.0f;
			// Both vectors are flattened to the ground plane. With turn shot off (0) and the
			// target within 90°, no turn is needed: at 60° this returns true at once, and at 120°
			// a turn starts. With turn shot on, a turn starts even at small angles.
			if (m_csvbUnitParameter.m_turnShotFlag == 0 && Vector3.Angle(forwardvec, targetvec) <= 90)
			{
				//ターン撃ち不可&&目標90以内なら通常処理
				return true;
			}else{
				m_rotateAttackTarget	= Quaternion.LookRotation( targetvec );
				m_rotateAttackState		= true;
			}
		}

		return	AttackTurnUpdate();
	}

	bool AttackTurnUpdate()
	{
		// Each call moves one Lerp step toward the captured rotation. The turn completes only when
		// Quaternion.Angle reports zero.
		transform.rotation = Quaternion.Lerp( transform.rotation, m_rotateAttackTarget, Time.deltaTime * RotaSpeed * AdjustRotateSpeedOnCloseTarget() * GlobalGameTimeManager.Instance.TimeScale );

		if( Quaternion.Angle( transform.rotation, m_rotateAttackTarget ) <= 0.0f ){
			m_rotateAttackState = false;
			if (!m_animatorNone)
			{
				// Completion resets Speed, returns to STAY and fires at the current ShotTarget, if
				// any.
				m_animator.SetFloat("Speed", 0);
			}
			m_currentMoveState = MOVE_STATE.STAY;
			
			if( ShotTarget != null ){
				Fire( ShotTarget );
			}
			return	true;
		}else{
			if (!m_animatorNone)
			{
				// Speed 2 matches the forward-run value used by ManualMoveForRun, so the unit
				// animates as running while it turns.
				m_animator.SetFloat("Speed", 2.0f);
			}
			m_currentMoveState = MOVE_STATE.ATTACK_TURN;
		}
		return	false;
	}


	/// <summary>
	/// 移動。
	/// </summary>
	/// <param name="accel">加速度</param>
	/// <param name="axisH">axis h.</param>
	/// <param name="axisV">axis v.</param>
	void ManualMoveForRun( float accel,float axisH, float axisV,bool isRun,Transform target = null )
	{
		// Running is only processed on the ground.
		if( IsGrounded == false )
		{
			return;
		}

		switch(m_currentMoveState)
		{
		case MOVE_STATE.APPEAR:
		case MOVE_STATE.RETREAT:
		case MOVE_STATE.UNMOVED:
		case MOVE_STATE.ATTACK_TURN:
		case MOVE_STATE.DAMAGE:
			return;
		}

		switch (m_armsType)
		{
			case ActionAiming.ArmsType.SaberDouble:
			case ActionAiming.ArmsType.Saber:
			case ActionAiming.ArmsType.SaberLeft:
				// Unlike ManualRotate, sabers cannot run during the fire interval even when
				// m_isSaberMove is set.
				if (m_fireIntervalCnt > 0)
				{
					return;
				}
				break;
		}

		float moveSpeed = this.moveSpeed;
		Vector3	dir	 =  new Vector3( axisH, 0.0f, axisV );
		// Input at or below speedLowestVal counts as released: velocity is zeroed and the state
		// becomes STAY.
		if (dir.magnitude > speedLowestVal)
		{
			if( dir != Vector3.zero ){
				Quaternion	rotaTarget;
				float		angle;
				float		rotaSpeed;

				rotaTarget	= Quaternion.LookRotation( dir );
				// With a target, the body faces the target instead of the stick. The quaternion's
				// x and z components are cleared, leaving only its y and w.
				if( target != null ){
					rotaTarget = Quaternion.LookRotation( target.position - transform.position );
					rotaTarget.x = 0.0f;
					rotaTarget.z = 0.0f;
				}

				angle		= Quaternion.Angle( transform.rotation, rotaTarget );
				rotaSpeed	= m_rotaSpeed;
				// Speed scales by 1 − angle/180: at 0° it is full, at 45° it is 0.75, at 90° it is
				// half. With keep-aiming on, angles above 90° use BackMoveSpeed instead of
				// dropping toward zero.
				if (StorageData.m_keepAiming == false)
				{
					//後ろ向き移動無し
					moveSpeed *= (1 - angle / 180.0f);
				}else{
					const float BackSpeedIgnoreAngle = 90.0f;
					if(angle > BackSpeedIgnoreAngle)
					{
						moveSpeed = BackMoveSpeed;
					}else{
						moveSpeed *= (1-angle / 180.0f);
					}
				}
				const float Quaternion0Angle = 45;
				// Forward input, or less than 45° to turn, rotates smoothly; backward input with a
				// wider angle snaps to the target rotation instantly.
				if (accel >= 0.0f || Quaternion.Angle(transform.rotation, rotaTarget) < Quaternion0Angle)
				{
					transform.rotation = Quaternion.Lerp( transform.rotation, rotaTarget, Time.deltaTime * rotaSpeed * GlobalGameTimeManager.Instance.TimeScale );
				} else
				{
					transform.rotation = rotaTarget;
				}
			}
			m_isRun	= isRun;

			const float TransitionMin = 0.01f;
			float transition = m_transitionTime * TransitionMin;
			// Negative accel means backpedalling: BackMoveSpeed is used and the animation speed
			// becomes −2.
			if(accel < 0f)
			{
				if(m_currentAnimSpeed > 0)
				{
					transition = 100.0f;
				}
				moveSpeed = BackMoveSpeed;
				m_currentAnimSpeed = -2;
			}else{
				//現在ﾌﾗｸﾞと移動方向が違うならtransition設定。
				//目的:早送りを即反応にすることによる違和感解消させる
				if(m_currentAnimSpeed < 0)
				{
					transition = 100.0f;
				}
				m_currentAnimSpeed = 2;
			}

			{
				if (!m_animatorNone)
				{
					m_animator.SetFloat("Speed", m_currentAnimSpeed, m_transitionTime * 0.01f, Time.deltaTime);
				}
			}

			// Negative accel reverses the stick direction. For example, stick (0,1) with accel −1
			// and BackMoveSpeed 3 gives (0,0,−3).
			m_tmpMoveDirection	= dir * moveSpeed * accel;
			m_isRun	= isRun;

			CurrentMoveState = MOVE_STATE.RUN;
		}else{
			m_tmpMoveDirection = Vector3.zero;
			CurrentMoveState = MOVE_STATE.STAY;
			m_currentAnimSpeed = 0;
			m_animator.SetFloat("Speed", m_currentAnimSpeed, m_transitionTime * 0.01f, Time.deltaTime);
		}
	}

	/// <summary>
	/// ダッシュします
	/// </summary>
	/// <param name="axisH">X軸</param>
	/// <param name="axisV">Y軸</param>
	/// <param name="finishDashCB">ダッシュ終了CB</param>
	public void DashMove( float axisH, float axisV, CallBack finishDashCB )
	{
		// The default is a short press.
		DashMove(axisH, axisV, finishDashCB, false);
	}
	/// <summary>
	/// ダッシュします
	/// </summary>
	/// <param name="axisH">X軸</param>
	/// <param name="axisV">Y軸</param>
	/// <param name="longArrowInput">長押し入力か？</param>
	/// <param name="finishDashCB">ダッシュ終了CB</param>
	public void DashMove( float axisH, float axisV, CallBack finishDashCB, bool longArrowInput )
	{
		// −1 is the marker for using DashSpeed.
		DashMove(axisH, axisV, finishDashCB, longArrowInput, -1);
	}

	/// <summary>
	/// ダッシュします
	/// </summary>
	/// <param name="axisH">X軸</param>
	/// <param name="axisV">Y軸</param>
	/// <param name="longArrowInput">長押し入力か？</param>
	/// <param name="dash_speed">ダッシュに強制で指定するスピード</param>
	/// <param name="finishDashCB">ダッシュ終了CB</param>
	public void DashMove(float axisH, float axisV, CallBack finishDashCB, bool longArrowInput, float dash_speed)
	{
		// On a null callback or while paused, nothing happens and the callback is not invoked.
		if (finishDashCB == null || GlobalGameTimeManager.Instance.IsPause)
		{
			return;
		}

		switch (m_currentMoveState)
		{
			case MOVE_STATE.APPEAR:
			case MOVE_STATE.RETREAT:
			case MOVE_STATE.STEP:
			case MOVE_STATE.UNMOVED:
			case MOVE_STATE.DAMAGE:
				return;
		}

		// A dash cannot start during a slash.
		if (m_slashCount > 0)
		{
			return;
		}
		
		// When dash is disabled or still cooling down, the callback fires at once, so the caller
		// sees the dash end without it starting.
		if (m_isUseDash == false || m_restIntervalDashTime > 0f)
		{
			if (finishDashCB != null)
			{
				finishDashCB();
			}
			return;
		}

		Vector3 prevDashRota = new Vector3(m_dashRota.x, m_dashRota.y, m_dashRota.z);
		
		Vector3 dir = (new Vector3(axisH, 0.0f, axisV)).normalized;

		// The dash direction is steered toward the stick at m_dashTurnSpeed instead of snapping.
		m_dashRota = Vector3.Lerp(m_dashRota, dir, m_csvbUnitParameter.m_dashTurnSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);

		float angle = Vector3.Angle(prevDashRota, m_dashRota);

		bool isSwitching = false;
		{
			//補間は早めにしておく
			const float RotateSpeed = 5.0f;
			float turnSpeed = RotateSpeed;
			float dotAngle = 0.0f;
			// With a target, the body keeps turning toward it during the dash. dotAngle is the
			// 0–180° gap between the target direction and the dash direction.
			if (m_shotTarget != null)
			{
				Vector3 cameraVec = m_shotTarget.transform.position - transform.position;
				cameraVec.y = 0.0f;
				Quaternion shootRot = Quaternion.LookRotation(cameraVec);

				turnSpeed = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_AIMING_TURN_SPEED].m_valueF;

				transform.rotation = Quaternion.Lerp(transform.rotation, shootRot, turnSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);

				dotAngle = Vector3.Angle(cameraVec, m_dashRota);
				dotAngle = Mathf.Clamp(dotAngle, 0.0f, 180.0f);

				// Once the dash timer has run out, further calls do nothing; DashMoveBrake uses
				// this to end a dash early.
				if (m_isDash == true && m_currentDashTime >= m_dashTime)
				{
					return;
				}

				float hitAngle = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_AIMING_HIT_ANGLE].m_valueF;
				// A dash at hitAngle or more away from the target marks a switch, which earns the
				// speed boost below.
				if (dotAngle >= hitAngle)
				{
					isSwitching = true;
				}
			}

			if (m_isDash == true && m_currentDashTime >= m_dashTime)
			{
				return;
			}

			float dashSpeed = dash_speed == -1 ? this.DashSpeed : dash_speed;

			if (dashSpeed <= 0.0f)
			{
				return;
			}
			
			// An ongoing dash outside SP_ACTION follows the steered direction and resets its
			// timer, so repeated calls keep it alive. Boost is (dotAngle − hit) × (rate − 1) /
			// (180 − hit) + 1: with hit 90 and rate 1.5, 135° gives 1.25 and 180° gives 1.5.
			if (m_isDash == true && CurrentMoveState != MOVE_STATE.SP_ACTION)
			{
				m_tmpMoveDirection = m_dashRota * dashSpeed;
				if (m_shotTarget == null)
				{
					Quaternion rotaTarget = Quaternion.LookRotation(m_dashRota);
					transform.rotation = Quaternion.Lerp(transform.rotation, rotaTarget, m_csvbUnitParameter.m_dashTurnSpeed * 0.5f * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
				}else{
					if (isSwitching)
					{
						float maxDashSpeedRate = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_AIMING_BOOST_SPEED_RATE].m_valueF - 1.0f;
						float setMaxAngle = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_AIMING_HIT_ANGLE].m_valueF;
						maxDashSpeedRate = (dotAngle - setMaxAngle) * maxDashSpeedRate / (180.0f - setMaxAngle) + 1.0f;
						m_tmpMoveDirection *= maxDashSpeedRate;
					}
				}
				
				m_currentDashTime = 0f;
				m_finishDashCB = finishDashCB;
				m_isDash = true;
				CurrentMoveState = MOVE_STATE.DASH;
				return;
			}

			// A new dash, or any dash during SP_ACTION, snaps the direction to the normalized
			// stick input without smoothing.
			m_dashRota = (new Vector3(axisH, 0.0f, axisV)).normalized;
			m_tmpMoveDirection = m_dashRota * dashSpeed;

			if (CurrentMoveState != MOVE_STATE.SP_ACTION )
			{
				SetAnimatorDash();
			}

			// 新規ダッシュ
			if ( m_isDash == false )
			{
				m_currentDashTime = 0;
				// Duration is distance / speed: 12 units at 24 gives 0.5 s. A speed that is not
				// positive gives 0.
				m_dashTime = dashSpeed > 0 ? (m_dashDistance / dashSpeed) : 0;
				m_reduceDashTime = m_reduceDashSpeed > 0 ? (m_reduceDashDistance / m_reduceDashSpeed) : 0;

				m_changeDirDushCount = 0;

				PlaySE( SeTrackId.Move, m_csvbUnitParameter.m_seBoost );
			}
			else
			{
				// 連続ダッシュ
				if (longArrowInput == true)
				{
					m_currentDashTime = 0;
				}
				else
				{
					m_changeDirDushCount++;
				}
			}

			m_finishDashCB = finishDashCB;
			m_isDash = true;

			CurrentMoveState = MOVE_STATE.DASH;
		}
	}

	void SetAnimatorDash()
	{
		if (!m_animatorNone)
		{
			float zDash = 1.0f;
			float xDash = 0.0f;

			// World yaw of the dash direction in degrees.
			float t = Mathf.Atan2(m_dashRota.x, m_dashRota.z);
			float c = t * Mathf.Rad2Deg;

			float y = this.transform.rotation.eulerAngles.y;
			// Signed difference from the body's yaw, in −180 to 180.
			float a = Mathf.DeltaAngle(y, c);

			// Integer division by 45 truncates toward zero. Under 45° is forward, 45–134° is right
			// (x 1), −45 to −134° is left, and 135–179° either way is backward; for example, 100°
			// gives 2, which is right.
			int r = (int)(a / 45.0f);
			switch (r)
			{
				case 0:
					{
						zDash = 1.0f;
						xDash = 0.0f;
					}
					break;
				case 1:
				case 2:
					{
						zDash = 0.0f;
						xDash = 1.0f;
					}
					break;
				case -2:
				case -1:
					{
						zDash = 0.0f;
						xDash = -1.0f;
					}
					break;
				case -3:
				case 3:
					{
						zDash = -1.0f;
						xDash = 0.0f;
					}
					break;
			}

			m_animator.SetBool("Dash", true);
			m_animator.SetFloat("zDash", zDash, m_transitionTime * 0.01f, Time.deltaTime);
			m_animator.SetFloat("xDash", xDash, m_transitionTime * 0.01f, Time.deltaTime);

			// Speed is zeroed so the run blend does not mix with the dash blend.
			m_animator.SetFloat("Speed", 0);
		}
	}
	public void DashMoveBrake()
	{
		if (m_isDash == true)
		{
			// Jumping the timer to m_dashTime makes later DashMove calls return at their elapsed
			// check.
			if (0f <= m_currentDashTime && m_currentDashTime < m_dashTime)
			{
				m_currentDashTime = m_dashTime;
			}
		}
	}

	/// <summary>
	/// ステップ移動します
	/// </summary>
	/// <param name="axisH">axis H.</param>
	/// <param name="axisV">axis V.</param>
	public void StepMove( float axisH, float axisV )
	{
		if (GlobalGameTimeManager.Instance.IsPause)
		{
			return;
		}

		// A step is refused while locked, damaged, spawning or retreating.
		switch (m_currentMoveState)
		{
			case MOVE_STATE.UNMOVED:
			case MOVE_STATE.DAMAGE:
			case MOVE_STATE.APPEAR:
			case MOVE_STATE.RETREAT:
				return;
		}

		if (m_currentMoveState == MOVE_STATE.STEP)
		{
			// While already stepping, a new step needs a nonzero interval and m_stepIntervalCount
			// past m_stepInterval.
			if ((m_stepInterval == 0.0f) || (m_stepInterval >= m_stepIntervalCount))
			{
				return;
			}
		}

		// Steps are capped at m_stepNum. m_stepCount is only incremented in this method.
		if(m_stepNum <= m_stepCount)
		{
			return;
		}

		m_stepIntervalCount = 0.0f;
		m_stepCount++;


		m_dashRota = (new Vector3(axisH, 0.0f, axisV)).normalized;
		// A step writes the dash direction and timer fields, so the dash timing logic governs its
		// duration too.
		m_tmpMoveDirection = m_dashRota * StepSpeed;

		if (CurrentMoveState != MOVE_STATE.SP_ACTION)
		{
			SetAnimatorDash();
			// The animator runs at ten times normal speed for the step.
			m_animator.speed = 10;
		}

		m_currentDashTime = 0;
		m_dashTime = StepSpeed > 0.0f ? (m_stepDistance / StepSpeed) : 0;
		m_reduceDashTime = m_reduceStepSpeed > 0.0f ? (m_reduceStepDistance / m_reduceStepSpeed) : 0;

		m_changeDirDushCount = 0;

		PlaySE(SeTrackId.Move, m_csvbUnitParameter.m_seBoost);
		
		{
			// Invulnerability time comes from a per-unit-type table and is extended by a fraction:
			// 0.3 with 0.5 added gives 0.45.
			float ft = ActionControllerScript.FlickStepTimeInfo.GetInstance(UnitType, ActionControllerScript.FlickStepTimeInfo.InfoType.TYPE_NODAMEGE).GetF;
			//覇王効果付加
			ft += ft * m_senseEscapeNoDamageAddTime;
			SetMatchless(ft);
		}

		m_isStep = true;

		//センサ表示
		StepSenseCollider.Create(this);

		//	パイロットを正面に向ける
		{
			m_pilotPlayer.transform.rotation = Quaternion.LookRotation( m_tmpMoveDirection );
		}

		m_effectEscape.PlayOneShot(m_body.position, Quaternion.LookRotation(m_tmpMoveDirection));
		m_effectEscape.ObjectTransform.position = m_body.position;

		EffectObject.StopAll( m_effectVernier );
		EffectObject.StopAll( m_effectVernierS );
		EffectObject.PlayAllOneShot( m_effectVernierE );

		// STEP is written last, so the checks above saw the previous state.
		CurrentMoveState = MOVE_STATE.STEP;
	}

	public void InitStep()
	{
		// Global table values come first. Unit parameters then override any that are positive, and
		// an enemy's AI parameters override those.
		m_stepInterval = CsvbManager.ActionConstData[(int)ActionContstKind.FLICK_STEP_INTERVAL].m_valueF;
		m_stepNum = CsvbManager.ActionConstData[(int)ActionContstKind.FLICK_STEP_MAX].m_valueI;


		m_isUseStepInto = true;

		m_stepIntoRadius = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_ATTACK_DISTANCE].m_valueF;
		m_stepIntoLongRadius = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_ATTACK_DISTANCE_SPECIAL].m_valueF;
		m_stepIntoSpeed = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_ATTACK_SPEED].m_valueF;
		m_stepIntoCombatRadius = CsvbManager.ActionConstData[(int)ActionContstKind.DASH_ATTACK_DISTANCE_BATTLE].m_valueF;

		if (m_csvbUnitParameter.m_dashAttackDistance > 0.0f)
		{
			m_stepIntoRadius = m_csvbUnitParameter.m_dashAttackDistance;
		}
		if (m_csvbUnitParameter.m_dashAttackLongDistance > 0.0f)
		{
			m_stepIntoLongRadius = m_csvbUnitParameter.m_dashAttackLongDistance;
		}
		if (m_csvbUnitParameter.m_dashAttackSpeed > 0.0f)
		{
			m_stepIntoSpeed = m_csvbUnitParameter.m_dashAttackSpeed;
		}
		if (m_csvbUnitParameter.m_dashAttackCombatDistance > 0.0f)
		{
			m_stepIntoCombatRadius = m_csvbUnitParameter.m_dashAttackCombatDistance;
		}

		PilotEnemy pilotEnemy = GetComponent<PilotEnemy>();
		if (pilotEnemy != null)
		{
			// An AI parameter of 0 disables step-in for that enemy.
			if (pilotEnemy.AiParam.m_isUseDashAttack == 0)
			{
				m_isUseStepInto = false;
			}
			if (pilotEnemy.AiParam.m_dashAttackDistance > 0.0f)
			{
				m_stepIntoRadius = pilotEnemy.AiParam.m_dashAttackDistance;
			}
			if (pilotEnemy.AiParam.m_dashAttackLongDistance > 0.0f)
			{
				m_stepIntoLongRadius = pilotEnemy.AiParam.m_dashAttackLongDistance;
			}
			if (pilotEnemy.AiParam.m_dashAttackSpeed > 0.0f)
			{
				m_stepIntoSpeed = pilotEnemy.AiParam.m_dashAttackSpeed;
			}
			if (pilotEnemy.AiParam.m_dashAttackCombatDistance > 0.0f)
			{
				m_stepIntoCombatRadius = pilotEnemy.AiParam.m_dashAttackCombatDistance;
			}
		}

		// The combat radius is never below the basic radius: radius 5 with combat 3 gives a combat
		// radius of 5.
		if (m_stepIntoRadius > m_stepIntoCombatRadius)
		{
			m_stepIntoCombatRadius = m_stepIntoRadius;
		}
	}

	private float StepIntoSpeed
	{
		get
		{
			// Computed as (base + custom-part bonus) × ground rate + base × correction. Base 10,
			// bonus 2, rate 1 and correction 0.1 give 13.
			return ( m_stepIntoSpeed + m_stepIntoAddCustomParts ) * m_stepIntoRateGround + m_stepIntoSpeed * AllMoveSpeedAddRateCorrctVal;
		}
	}

	/// <summary>
	/// ステップ移動で突撃中かどうかの確認
	/// </summary>
	public bool IsStepIntoTargeting
	{
		get { return m_isStepIntoTarget; }
	}

	/// <summary>
	/// ターゲットまで距離を詰めます
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="is_attack">Is_attack.</param>
	/// <param name="step_into_finished_cb">Step_into_finished_cb.</param>
	public void StepIntoTarget(Transform target, bool is_attack, CallBack step_into_finished_cb)
	{
		// The extra distance defaults to m_stepIntoRadius from InitStep.
		StepIntoTarget(target, is_attack, step_into_finished_cb, m_stepIntoRadius);
	}

	/// <summary>
	/// ターゲットまで距離を詰めます
	/// </summary>
	/// <param name="target">移動目標.</param>
	/// <param name="is_attack">Is_attack.</param>
	/// <param name="step_into_finished_cb">Step_into_finished_cb.</param>
	/// <param name="add_target_distance">移動先の目標からの追加距離.</param>
	public void StepIntoTarget(Transform target, bool is_attack, CallBack step_into_finished_cb, float add_target_distance)
	{
		if (m_isUseStepInto == false)
		{
			return;
		}
		if (isSPSkillPlaying)
		{
			return;
		}
		// The call is ignored during a step-in already in progress, for targets lacking a
		// FlatHeightColliderScript in their children, or with a null callback.
		if (m_isStepIntoTarget == true || target.GetComponentInChildren<FlatHeightColliderScript>() == null ||  step_into_finished_cb == null)
		{
			return;
		}

		// The target's controller is stored before the slash check below, so it is updated even
		// when no step-in starts.
		m_stepIntoTargetAc = target.GetComponentInChildren<FlatHeightColliderScript>().TopHierarchyActionController;	// 攻撃目標のアクションコントローラを取得

		// During a slash, this fires at the previously stored step-in position instead of starting
		// an approach.
		if (m_slashCount > 0)
		{
			Fire(m_stepIntoTargetPosition);
			return;
		}

		//接近目標が決まっている時に
		if (m_actionAiming.slashTimeCount > 0)
		{
			return;
		}

		m_isStepIntoDash = true;
		m_isStepIntoTarget = true;
		m_isStepIntoTargetAttack = is_attack;
		m_isStepIntoTargetLeached = false;

		m_stepIntoFinishedCB = step_into_finished_cb;
		m_stepIntoTarget = target;
		m_stepIntoTargetPosition = target.position;

		// Both controllers' radii are added, so distances count between surfaces: 3 + 0.5 + 1
		// gives 4.5.
		m_stepIntoTargetRadius = add_target_distance + m_controller.radius + m_stepIntoTargetAc.m_controller.radius;
		m_stepIntoTargetLongRadius = m_stepIntoLongRadius + m_controller.radius + m_stepIntoTargetAc.m_controller.radius;
		m_stepIntoTargetCombatRadius = m_stepIntoCombatRadius + m_controller.radius + m_stepIntoTargetAc.m_controller.radius;
		// −1 marks the closest distance as not yet recorded.
		m_stepIntoTargetCloseDis = -1;
	}
}
