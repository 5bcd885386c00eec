/*
 * Drives a networked unit's per-frame movement and firing. For a remotely synchronized unit it
 * blends hit points, rotation, animator parameters, aim angles and position toward the values held
 * by m_syncronizer. Dash and step each run on a timer through a full-speed phase, a deceleration
 * phase and an end handler. Firing passes a cooldown, a post-step freeze and a reserved-fire gate,
 * then either sends a saber RPC to all clients or spawns bullets through CreatePhotonBullet. That
 * method takes its effect and collision-node lists from GetBulletEffect, builds per-muzzle enable
 * masks by muzzle option, and calls CreateMuzzleBullet once or twice per bullet.
 */
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;
using ExitGames.Client.Photon;

//動作処理クラス
public partial class ActionControllerScript : MonoBehaviour
{
	//★動作同期処理
	private void SyncronizeUpdate()
	{
		//ゲームシーン以外では行わない
		if ((null == m_syncronizer) ||
			(null == MissionManager.Ref)) {
			// Both references must exist, because every later step dereferences m_syncronizer and
			// MissionManager.Ref without checking again.
			return;
		}
		//バースト演出中は行わない
		switch (MissionManager.Ref.missionState)
		{
		// In these mission states nothing is applied, so the unit keeps its last transform and
		// animator values until play resumes.
		case MissionManager.MissionState.PhotonRpcSyncStart:
		case MissionManager.MissionState.PhotonRpcSyncWait:
		case MissionManager.MissionState.PhotonRpcSyncEnd:
		case MissionManager.MissionState.SuccessBefore:
		case MissionManager.MissionState.SuccessInfo:
		case MissionManager.MissionState.FailureBefore:
		case MissionManager.MissionState.FailureInfo:
		case MissionManager.MissionState.Release:
		case MissionManager.MissionState.StrikersBurst:
			return;
		default:
			break;
		}
		// With a gauge, only the received current HP is mirrored into the fill; the float casts
		// avoid integer division, e.g. 300/1200 gives 0.25. Without a gauge, max HP is taken too,
		// and current HP is copied to the PhotonPlayerSet in normal or partner mode.
		if(m_hitpointGauge != null) {
			m_currentHitPoint = m_syncronizer.GetReceiveHitPoint;
			m_hitpointGauge.fillAmount = (float)m_currentHitPoint/(float)m_maxHitPoint;
		} else {
			m_maxHitPoint = m_syncronizer.GetReceiveMaxHitPoint;
			// During APPEAR the received current HP is ignored, so the locally held value stays.
			if(m_currentMoveState != MOVE_STATE.APPEAR) {
				m_currentHitPoint = m_syncronizer.GetReceiveHitPoint;
			}
			if(GetPilot.PlayerMode == Pilot.PLAYER_MODE.NORMAL ||
				GetPilot.PlayerMode == Pilot.PLAYER_MODE.PARTNER) {	//通常時/パートナー時
				var photonPlayerSet = m_photonSet as PhotonPlayerSet;
				if(photonPlayerSet != null)
					photonPlayerSet.m_currentHp = m_currentHitPoint;
			}
		};

		// Example: deltaTime 0.016 at TimeScale 1 gives 0.16. Values above 1 become 0.99, not 1,
		// so a long frame still stops just short of the target. Negative values become 0.
		float lerp = Time.deltaTime * 10.0f * GlobalGameTimeManager.Instance.TimeScale;
		if(lerp > 1.0f) lerp = 0.99f;
		if(lerp < 0.0f) lerp = 0.0f;
		Quaternion rota;
		// If the blend throws, the rotation is left as it was and an error is logged, so the rest
		// of the frame still runs.
		try	{
			rota = Quaternion.Lerp(transform.rotation, m_syncronizer.GetReceiveRota, lerp);	//受信したデータから向きを復元
		}catch	{
			rota = transform.rotation;
			Debug.LogError("ユニットの向きの通信補間処理で例外発生しました　");
		}
		transform.rotation = rota;

		//アニメーション同期
		float animSpped = 0.0f;
		float animXDash = 0.0f;
		float animZDash = 0.0f;
		// Without an animator the three floats stay 0. They are only used inside the animator
		// block further down.
		if((m_animatorNone == false) && (null != m_animator)) {
			// These blends use plain deltaTime, unlike the rotation and position blends, which are
			// also scaled by TimeScale.
			animSpped = Mathf.Lerp(m_animator.GetFloat("Speed"), m_syncronizer.GetReceiveAnimSpeed, Time.deltaTime * 10.0f);
			animXDash = Mathf.Lerp(m_animator.GetFloat("xDash"), m_syncronizer.GetReceiveAnimXDash, Time.deltaTime * 10.0f);
			animZDash = Mathf.Lerp(m_animator.GetFloat("zDash"), m_syncronizer.GetReceiveAnimZDash, Time.deltaTime * 10.0f);
		}
		

		// These flags are overwritten from received data every frame. ShotControl later reads
		// m_isFire, and the dash check below reads m_isDash.
		m_isFire = m_syncronizer.GetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Fire);
		m_isRun = m_syncronizer.GetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Run);
		m_isGuard = m_syncronizer.GetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Guard);
		m_isJump = m_syncronizer.GetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Jump);
		m_isDash = m_syncronizer.GetReceiveParamKind(PhotonCharacterSyncronizer.IsParamKind.Dash);
		
		// LerpAngle takes the short way across the 360° wrap, e.g. 350 blending toward 10 moves
		// through 0 rather than back through 180.
		m_shotDeg = Mathf.LerpAngle(m_shotDeg, m_syncronizer.GetReceiveShotDeg, Time.deltaTime * 10.0f);
		m_heightAim = Mathf.LerpAngle(m_heightAim, m_syncronizer.GetReceiveHeightAim, Time.deltaTime * 10.0f);
		
		m_actionAiming.Yaw = m_shotDeg;
		m_actionAiming.Pitch = m_heightAim;
		
		m_currentDownValue = m_syncronizer.GetReceiveCurrentDownValue;
		// A received down time is only taken when it is below m_downTime. A value at or above the
		// limit leaves the local count as it is.
		if(m_syncronizer.GetReceiveCurrentDownTime < m_downTime) {
			m_currentDownTime = m_syncronizer.GetReceiveCurrentDownTime;
		}
		
		if((m_animatorNone == false) && (null != m_animator)) {
			// The boost sound plays only on the frame Dash turns on. The check must run before
			// SetBool("Dash") below; doing it afterwards would find the flag already true and
			// never play.
			if(m_isDash == true) {
				if(m_animator.GetBool("Dash") == false) {
					PlaySE(SeTrackId.Move, m_csvbUnitParameter.m_seBoost);
				}
			}
			
			m_animator.SetBool("Fire", m_isFire);
			m_animator.SetBool("Jump", m_isJump);
			m_animator.SetBool("Dash", m_isDash);
			m_animator.SetBool("Space", m_spaceMotionAlways);
			m_animator.SetBool("Hover", m_hoverMotion);
			m_animator.SetBool("Guard", m_isGuard);
			
			// Speed uses the damped SetFloat overload over m_transitionTime. xDash and zDash are
			// set directly because they were already blended above.
			m_animator.SetFloat("Speed", animSpped, m_transitionTime, Time.deltaTime);
			m_animator.SetFloat("xDash", animXDash);
			m_animator.SetFloat("zDash", animZDash);
		}

		// In special-action and burst states, position is not pulled toward the received value,
		// although rotation and animator updates above have already been applied.
		switch (m_currentMoveState) {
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

		default:
			// Vector3.Lerp clamps its factor to 1, so on a long frame the unit snaps onto the
			// received position.
			transform.position = Vector3.Lerp(transform.position , m_syncronizer.GetReceivePos, Time.deltaTime * 10.0f * GlobalGameTimeManager.Instance.TimeScale);	//受信した位置へ補間
			break;
		}
	}


	//★動作処理	/* ダッシュ対応移動処理 */
	private void DashControl()
	{
		// Runs only while dash use is enabled and a dash is active.
		if ((false == m_isUseDash) || (false == m_isDash)) {
			return;
		}

		// Gravity is off during the full-speed phase and is switched back on in the deceleration
		// phase.
		m_isGravity = false;

		// The phase is chosen by elapsed dash time. Example: with dashTime 0.3 and reduceDashTime
		// 0.2, full speed lasts 0–0.3, deceleration 0.3–0.5, and DashEnd runs from 0.5 on.
		if (m_currentDashTime >= m_dashTime + m_reduceDashTime) 
		{
			DashEnd();
		}else if (m_currentDashTime >= m_dashTime) {
			m_isGravity = true;
			
			// During deceleration the move vector is m_dashRota scaled by m_reduceDashSpeed.
			m_tmpMoveDirection = m_dashRota * m_reduceDashSpeed;
			
			// This is the time left in the deceleration phase, used as damp time so both dash
			// floats ease to 0 by its end. At 0.4 in the example above it is 0.1.
			float animationTime = m_dashTime + m_reduceDashTime - m_currentDashTime;
			m_animator.SetFloat("zDash", 0.0f, animationTime, Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
			m_animator.SetFloat("xDash", 0.0f, animationTime, Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
		}else {
			SetAnimatorDash();
		}
		// The timer advances after the phase check, including on the frame DashEnd runs.
		m_currentDashTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		
		// This method never writes m_tmpMoveDirection in the full-speed phase, so that phase uses
		// whatever value is already stored there.
		m_moveDirection = m_tmpMoveDirection;
	}
	/* ダッシュ終了：ダッシュが終了した時に一度呼ばれる */
	private void DashEnd()
	{
		m_isDash = false;
		// The wait before the next dash scales with m_changeDirDushCount, e.g. interval 0.5 ×
		// count 2 gives 1.0.
		m_restIntervalDashTime = m_intervalDashTime * m_changeDirDushCount;
		m_isStepIntoTarget = false;
		
		if (false == m_animatorNone) {
			m_animator.SetBool("Dash", false);
			m_animator.SetFloat("zDash", 0.0f);
			m_animator.SetFloat("xDash", 0.0f);
		}
		
		// The callback runs after the animator has been reset.
		if(null != m_finishDashCB) {
			m_finishDashCB();
		}

		// The freeze time is read every time, but StopMove applies it only while the move state is
		// DASH.
		m_unmovedTime = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.UnmoveTimeAfterDash).m_valueF;
		switch(CurrentMoveState) {
		case MOVE_STATE.DASH:
			this.StopMove(m_unmovedTime);
			break;
		}
	}
	
	//★動作処理	/* ステップ対応移動処理 */
	private void StepControl()
	{
		if (false == m_isStep) {
			return;
		}
		// Firing is suppressed on every step frame.
		m_isFire = false;
		m_isGravity = false;

		// Uses the same three-phase timing as DashControl on the shared dash timers.
		if(m_currentDashTime >= m_dashTime + m_reduceDashTime) {
			StepEnd();
			// This is set after StepEnd. ShotControl refuses to fire until it counts down to 0.
			m_stepAfterIntervalCount = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.FlickDashShotFriezeTime).m_valueF;
		}else if (m_currentDashTime >= m_dashTime) {
			m_isGravity = true;
			
			m_tmpMoveDirection = m_dashRota * m_reduceDashSpeed;
			
			float animationTime = m_dashTime + m_reduceDashTime - m_currentDashTime;
			m_animator.SetFloat("zDash", 0.0f, animationTime, Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
			m_animator.SetFloat("xDash", 0.0f, animationTime, Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
		}else {
			// Only the player turns toward a lock-on target, and only in the full-speed phase.
			// Zeroing y keeps the turn around the vertical axis.
			if(IsPlayer && PilotPlayer.PlayerController.LockonTarget != null) {//プレイヤーのロックオン中、ステップ中に相手の方を向く
				Vector3 targetVelocity = PilotPlayer.PlayerController.LockonTarget.position - transform.position;
				targetVelocity.y = 0.0f;

				Quaternion targetRotation = Quaternion.LookRotation(targetVelocity);
				// The turn rate comes from the constant table and is scaled by frame time and
				// TimeScale.
				float lookSpeed = CsvbManager.ActionConstData[119].m_valueF;
				transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, lookSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
			}
			SetAnimatorDash();
		}
		m_currentDashTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		// This counter accumulates across step frames and is not reset in StepEnd.
		m_stepIntervalCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		m_moveDirection = m_tmpMoveDirection;
	}
	//ステップ終了処理
	private void StepEnd()
	{
		m_isStep = false;
		m_restIntervalDashTime = m_intervalDashTime * m_changeDirDushCount;
		m_isStepIntoTarget = false;
		// The step count resets here so the next step sequence starts from 0.
		m_stepCount = 0;

		// The freeze time depends on unit type, unlike DashEnd, which reads a single constant.
		m_unmovedTime = FlickStepTimeInfo.GetInstance(UnitType, FlickStepTimeInfo.InfoType.TYPE_RIGIDITY).GetF;
		if(m_animatorNone == false) {
			m_animator.SetBool("Dash", false);
			m_animator.SetFloat("zDash", 0.0f);
			m_animator.SetFloat("xDash", 0.0f);
		}

		if (null != m_finishDashCB) {
			m_finishDashCB();
		}

		switch(CurrentMoveState) {
		case MOVE_STATE.STEP:
			this.StopMove(m_unmovedTime);
			break;
		}
	}
	//★動作処理	/* 武器発射同期 */
	private void ShotUpdate()
	{
		// These are the same special-action and burst states in which SyncronizeUpdate stops
		// updating position; in them no firing is processed.
		switch (CurrentMoveState) {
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

		default:
			ShotControl();
			break;
		}
	}
	//★動作処理 /* 武器発射コントロール */
	private void ShotControl()
	{
		//連射用クールタイム処理
		if(m_fireIntervalCnt > 0.0f) {
			
			// The cooldown ticks down even on frames that the step freeze below ends early.
			m_fireIntervalCnt -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
		
		//ステップ後の硬直（射撃できない）
		if(m_stepAfterIntervalCount > 0.0f) {
			
			//クールタイム分を減らす
			m_stepAfterIntervalCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			// During the freeze, m_isReserveFire is left as it is, so a reserved shot survives the
			// freeze.
			return;
		}
		
		//発射ボタンが押されていないなら処理終了
		if (m_isFire == false) {
			return;
		}
		// Without lock-on, any previous target is cleared, so aiming and muzzle choice below work
		// without a target.
		if(m_isLockon == false) {	/* 非ロックオン時：ターゲットなし */
			m_shotTarget = null;
		}
		// A reserved shot is used up in one of two ways. If the cooldown is still running, it is
		// dropped at once (see the else branch) rather than buffered.
		if(m_isReserveFire == true) {
			if(m_fireIntervalCnt <= 0.0f) {	//クールタイムが終わっている時だけ発射
				bool isFirable = true;
				
				// With a target in STAY or ATTACK_TURN, the unit must finish turning first. Until
				// ManualRotateForAttack returns true, the shot stays reserved and is retried next
				// frame.
				if(ShotTarget != null) {
					switch(CurrentMoveState) {//ロックオンしている敵機がいる場合
					case MOVE_STATE.STAY:
					case MOVE_STATE.ATTACK_TURN:
						if(ManualRotateForAttack() == false) {	/* ユニットを回転させる */
							isFirable = false;
						}
						break;
					}
				}

				// If IsHold is false, the shot also stays reserved.
				if((isFirable == true)
					&& (IsHold == true)) {
					switch (m_armsType) {
					case ActionAiming.ArmsType.Saber:
					case ActionAiming.ArmsType.SaberDouble:
					case ActionAiming.ArmsType.SaberLeft:
						// PhotonTargets.All includes the sender, so RequestSaberAttackMotion also
						// runs on this client.
						m_photonView.RPC("RequestSaberAttackMotion", PhotonTargets.All);	/* RPCを飛ばす */
						break;

					default:
						CreatePhotonBullet();		//弾発射
						break;
					}
					// Example: m_rapidSpeed 0.2 × m_bulletRapidRateBySense 1.5 gives 0.3 s before
					// the next shot.
					m_fireIntervalCnt = m_rapidSpeed * m_bulletRapidRateBySense;				//発射間隔を設定する
					m_isReserveFire = false;
				}
			}else {
				m_isReserveFire = false;
			}
		}
	}
	//★動作処理
	/* RPC：剣攻撃動作 */
	[PunRPC]
	public void RequestSaberAttackMotion() {	//RPCが飛んできた時に実行される関数
		// Receivers check their own state only when online. In offline mode the motion always
		// proceeds.
		if(!PhotonNetwork.offlineMode) {
			switch (CurrentMoveState) {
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

			default:
				// Mission states SPSkill and StrikersBurst also block the motion.
				switch(MissionManager.Ref.missionState) {
				case MissionManager.MissionState.SPSkill:
				case MissionManager.MissionState.StrikersBurst:
					return;		
				}
				break;
			}
		}

		int wkSlashType = 0;

		/* 剣動作パターン算出 */

		//CSVデータから動作パターンを取得し、対応した値をセット
		UnitParameter.SaberMotionPattern motionPattern = m_csvbUnitParameter.GetSaberMotionPattern(m_slashCount);
		switch(motionPattern)
		{
		case UnitParameter.SaberMotionPattern.V:
		case UnitParameter.SaberMotionPattern.H:
		case UnitParameter.SaberMotionPattern.F:
			// V, H and F each store their own enum integer value. Other patterns leave m_slashType
			// unchanged.
			m_slashType	= 1 + (int)motionPattern - 1;
			break;
		}
		//剣移動開始
		if (0.0f < m_saberMoveLength && 0.0f < m_saberMoveTime) {
			if (m_slashCount < m_csvbUnitParameter.GetSaberMotionCountMax()) {
				if (m_actionAiming.slashTimeCount <= 0.0f || m_actionAiming.slashTimeCount > (m_actionAiming.slashMotionTime - m_actionAiming.slashCancelInputTime)) {
					// A DASH in progress never gets a saber move.
					switch (CurrentMoveState) {
					case MOVE_STATE.DASH:
						break;

					default:
						StartSaberMove();
						break;
					}
				}
			}
		}
	}

	//★動作処理
	/* 弾発射 */
	public GameObject CreatePhotonBullet()
	{
		Vector3 pos = RootRifle.TransformPoint(Vector3.zero);	//弾の発射位置
		Quaternion rot = RootRifle.rotation;					//弾の発射方向
		GameObject result = null;

		// Without a photon view no bullet is made, but the finish callback still runs and null is
		// returned.
		if(m_photonView != null) {
			List<EffectObject> effects = null;
			List<Transform> cols = null;
			int muzzleShotOffset = m_muzzleShotOffset;
			int muzzleShotCount = m_muzzleShotCount;
			int colShotOffset = m_colShotOffset;
			int colShotCount = m_colShotCount;
			// During SP_ACTION the bullet type, muzzle offset and muzzle count come from the
			// skill. The collision-node offset and count do not change.
			UnitParameter.PhotonBulletType bulletType = (UnitParameter.PhotonBulletType)m_csvbUnitParameter.m_bulletType;
			if (CurrentMoveState == MOVE_STATE.SP_ACTION) {
				bulletType = (UnitParameter.PhotonBulletType)SPSkillCSVB.m_bulletType;
				muzzleShotOffset = m_muzzleShotOffsetSp;
				muzzleShotCount = m_muzzleShotCountSp[m_currentSpSkillIndex];
			}
			// Both lists depend on the same SP_ACTION and bullet-type choice made inside
			// GetBulletEffect.
			GetBulletEffect(ref effects, ref cols);
			
			UnitParameter.MuzzleOption1 muzzleOption1 = UnitParameter.MuzzleOption1.Node;
			UnitParameter.MuzzleOption2 muzzleOption2 = UnitParameter.MuzzleOption2.Node;
			int muzzleBulletCount = 1;
			float muzzleRange = 0.0f;
			if (CurrentMoveState == MOVE_STATE.SP_ACTION) {
				muzzleOption1 = (UnitParameter.MuzzleOption1)SPSkillCSVB.m_muzzleOption1;
				muzzleOption2 = (UnitParameter.MuzzleOption2)SPSkillCSVB.m_muzzleOption2;
				muzzleBulletCount = SPSkillCSVB.m_muzzleShotCount;
				muzzleRange = SPSkillCSVB.m_muzzleRange;
			} else {
				muzzleOption1 = (UnitParameter.MuzzleOption1)m_csvbUnitParameter.m_muzzleOption1;
				muzzleOption2 = (UnitParameter.MuzzleOption2)m_csvbUnitParameter.m_muzzleOption2;
				muzzleBulletCount = m_csvbUnitParameter.m_muzzleShotCount;
				muzzleRange = m_csvbUnitParameter.m_muzzleRange;
			}
			
			// The base masks enable count consecutive slots starting at the offset, wrapping at
			// the end. Example: 4 effects, offset 3, count 2 gives indexes 3 and 0.
			bool[] isShotEnables = new bool[effects.Count];
			bool[] isShotEnables2 = new bool[cols.Count];
			int i = muzzleShotOffset;
			for (int j = muzzleShotCount; j > 0; j--) {
				// An offset already beyond the array restarts at 0.
				if (isShotEnables.Length <= i) i = 0;
				isShotEnables[i] = true;
				
				i++;
				if (i >= effects.Count) i = 0;
			}
			i = colShotOffset;
			for (int j = colShotCount; j > 0; j--) {
				if (isShotEnables2.Length <= i) i = 0;
				isShotEnables2[i] = true;
				
				i++;
				if (i >= cols.Count) i = 0;
			}
			
			// These stay −1 unless the Center option sets them below.
			int innerIdx = -1;
			int innerIdx2 = -1;
			// This flag is read from the skill data even outside a skill.
			bool isSPBulletDirForward = SPSkillCSVB.m_dirForwardFlag == 1;

			switch(muzzleOption1)
			{
			//ランダム
			case UnitParameter.MuzzleOption1.Random:
				// The mask is shuffled by two random swaps per position. Random.Range with int
				// bounds excludes the upper bound. Swapping keeps the number of enabled entries
				// the same.
				for(int popIndex = 0 ; popIndex < effects.Count*2 ; popIndex++){
					int index1 = popIndex/2;
					int index2 = Random.Range(0 , effects.Count);

					bool tmp = isShotEnables[ index1 ];

					isShotEnables[ index1 ] = isShotEnables[ index2 ];
					isShotEnables[ index2 ] = tmp ;
				}
				for(int popIndex = 0 ; popIndex < cols.Count*2 ; popIndex++){
					int index1 = popIndex/2 ;
					int index2 = Random.Range(0 , cols.Count);

					bool tmp = isShotEnables2[index1] ;
					isShotEnables2[index1] = isShotEnables2[index2] ;
					isShotEnables2[index2] = tmp ;
				}
				break;
			//順番
			case UnitParameter.MuzzleOption1.InTurn:
				break;
			//角度中心複数
			case UnitParameter.MuzzleOption1.Center:
				// Center passes the shot counts through as centerCount for CreateMuzzleBullet.
				innerIdx = muzzleShotCount;
				innerIdx2 = colShotCount;
				break;
			//Zスケール基準
			case UnitParameter.MuzzleOption1.Zscale:
				// A muzzle whose joint z scale is below 1 is disabled and its stored flag cleared.
				// An unflagged muzzle at scale 1 or more is enabled and flagged. Flagged muzzles
				// keep the base-mask value, and only newly enabled ones are counted.
				int shotEnabledCount = 0;
				if (CurrentMoveState == MOVE_STATE.SP_ACTION) {
					for (int j = 0; j < isShotEnables.Length; j++) {
						bool enable = (effects[j].m_jointNode.localScale.z >= 1.0f);
						if (!enable) m_tmpSpShotEnabledFlag[m_currentSpSkillIndex][j] = false;
						if (!m_tmpSpShotEnabledFlag[m_currentSpSkillIndex][j]) {
							isShotEnables[j] = enable;
							m_tmpSpShotEnabledFlag[m_currentSpSkillIndex][j] = enable;
							if (enable) shotEnabledCount++;
						}
					}
				} else {
					for (int j = 0; j < isShotEnables.Length; j++) {
						bool enable = (effects[j].m_jointNode.localScale.z >= 1.0f);
						if (!enable) m_tmpShotEnabledFlag[j] = false;
						if (!m_tmpShotEnabledFlag[j]) {
							isShotEnables[j] = enable;
							m_tmpShotEnabledFlag[j] = enable;
							if (enable) shotEnabledCount++;
						}
					}
				}
				// If nothing new was enabled, the method returns null before the finish callback.
				if (shotEnabledCount == 0) return (null);
				break;
			//ターゲットに向いている銃口を優先
			case UnitParameter.MuzzleOption1.Near:
				// With a target, every muzzle is first disabled. Each is then scored by the dot of
				// its parent's forward with the unit direction to the target, and the first
				// muzzleShotCount in MuzzleSort.Sort order are enabled. Muzzles whose effect has
				// no parent stay off. Without a target, the base mask is kept.
				if (m_shotTarget) {
					List<MuzzleSort> muzzleSortList = new List<MuzzleSort>();
					for (int j = 0; j < effects.Count; j++) {
						isShotEnables[j] = false;
						Transform node = effects[j].ObjectTransform.parent;
						if (node == null) continue ;

						Vector3 localTargetPos = node.InverseTransformPoint(m_shotTarget.position);
						localTargetPos = localTargetPos.normalized;

						MuzzleSort sort = new MuzzleSort();
						sort.muzzleIdx = j;
						sort.inner = Vector3.Dot(Vector3.forward, localTargetPos);
						muzzleSortList.Add(sort);
					}
					muzzleSortList.Sort(MuzzleSort.Sort);

					// This uses the count chosen above, which is the skill's count during a skill.
					for (int j = 0; j < muzzleShotCount; j++) {
						if (j < muzzleSortList.Count) {
							isShotEnables[muzzleSortList[j].muzzleIdx] = true;
						}
					}
				}
				break;
			//銃口を均等に選ぶ
			case UnitParameter.MuzzleOption1.EqualizeMuzzleNo:
				// Every (Length / count)-th slot is enabled, e.g. 6 slots and count 2 give step 3,
				// so indexes 0 and 3.
				for(int j = 0; j < isShotEnables.Length; j++) {
					isShotEnables[j] = (j % (isShotEnables.Length/muzzleShotCount) == 0);
				}
				for(int j = 0; j < isShotEnables2.Length; j++) {
					isShotEnables2[j] = (j % (isShotEnables2.Length/colShotCount) == 0);
				}
				break;
			//半分ずつ交互
			case UnitParameter.MuzzleOption1.InTurnHalf:
				// Only the pair whose index / 2 equals the offset is enabled, e.g. offset 1
				// enables 2 and 3. The counts are halved, and the offsets flip between 0 and 1 so
				// the next shot uses the other pair.
				int offsetCount = (CurrentMoveState != MOVE_STATE.SP_ACTION ? muzzleShotOffset : m_muzzleShotOffsetSp);
				for(int j = 0; j < isShotEnables.Length; j++) {
					isShotEnables[j] = ((j / 2) == offsetCount);
				}
				muzzleShotCount = muzzleShotCount/2;
				for(int j = 0; j < isShotEnables2.Length; j++) {
					isShotEnables2[j] = ((j / 2) == colShotOffset);
				}
				colShotCount = colShotCount/2;

				if (CurrentMoveState == MOVE_STATE.SP_ACTION) {
					m_muzzleShotOffsetSp = (m_muzzleShotOffsetSp == 0)? 1: 0;
				} else {
					m_muzzleShotOffset = (m_muzzleShotOffset == 0)? 1: 0;
					m_colShotOffset = (m_colShotOffset == 0)? 1: 0;
				}
				break;
			}
			
			// MuzzleOption2.Node fires a single bullet. Other options fire the configured muzzle
			// count.
			int bulletCount = 1;
			if(muzzleOption2 != UnitParameter.MuzzleOption2.Node) {
				bulletCount = muzzleBulletCount;
			}
			bool isBulletCreate = false;
			// Outside a skill with collision nodes, the effects call gets a false creation flag
			// and the node call creates the bullet. Otherwise the effects call creates it.
			if (CurrentMoveState != MOVE_STATE.SP_ACTION) {	//SPスキル中は銃口、銃身の片方しか発射出来ない仕様
				isBulletCreate = (cols.Count > 0);
			}

			for(int bulletIdx = 0 ; bulletIdx < bulletCount; bulletIdx++)
			{
				GameObject obj = CreateMuzzleBullet(
						bulletIdx, bulletCount,
						muzzleOption1, muzzleOption2, bulletType,
						effects.ToArray(), isShotEnables, muzzleShotCount, innerIdx, muzzleRange, isSPBulletDirForward, !isBulletCreate);
				if (isBulletCreate) {
					obj = CreateMuzzleBullet(
						bulletIdx, bulletCount,
						muzzleOption1, muzzleOption2, bulletType,
						cols.ToArray(), isShotEnables2, colShotCount, innerIdx2, muzzleRange, isSPBulletDirForward, true);
				}
				
				// Rapid options return the first bullet, other options the middle one, e.g.
				// bulletCount 5 returns index 2. When nodes are used, obj is the node call's
				// result.
				switch(muzzleOption2) {
				case UnitParameter.MuzzleOption2.RapidFireFast:
				case UnitParameter.MuzzleOption2.RapidFireUsually:
				case UnitParameter.MuzzleOption2.RapidFireSlow:
					if(bulletIdx == 0) {
						result = obj;
					}
					break;

				default:
					if(bulletIdx == bulletCount/2) {
						result = obj;
					}
					break;
				}
			}

			// InTurn moves the stored offset forward by the count, with one wrap. Example: 4
			// effects, offset 3, count 2 gives 5 − 4 = 1.
			if(CurrentMoveState == MOVE_STATE.SP_ACTION) {
				switch(muzzleOption1)
				{
				//ランダム
				case UnitParameter.MuzzleOption1.Random:
					break;
				//順番
				case UnitParameter.MuzzleOption1.InTurn:
					 m_muzzleShotOffsetSp += muzzleShotCount;
					 if(m_muzzleShotOffsetSp >= effects.Count){
						 m_muzzleShotOffsetSp -= effects.Count;
					 }
					break;
				}
			} else {
				switch(muzzleOption1)
				{
				//ランダム
				case UnitParameter.MuzzleOption1.Random:
					break;
				//順番
				case UnitParameter.MuzzleOption1.InTurn:
					 m_muzzleShotOffset += muzzleShotCount;
					 if(m_muzzleShotOffset >= effects.Count){
						 m_muzzleShotOffset -= effects.Count;
					 }
					break;
				}
			}
		}
		// The callback runs once after all bullets have been created.
		if(null != m_finishShotCB) {
			m_finishShotCB();
		}
		return result;
	}

	//★動作処理
	/* バレットエフェクトを取得 */
	public void GetBulletEffect(ref List<EffectObject> effects, ref List<Transform> cols)
	{
		UnitParameter.PhotonBulletType bulletType = (UnitParameter.PhotonBulletType)m_csvbUnitParameter.m_bulletType;
		if(CurrentMoveState == MOVE_STATE.SP_ACTION) {
			bulletType = (UnitParameter.PhotonBulletType)SPSkillCSVB.m_bulletType;
		}

		// For Non, both references are left as the caller passed them.
		switch(bulletType)
		{
		case UnitParameter.PhotonBulletType.Non:
			break;

		case UnitParameter.PhotonBulletType.BeamSaber:
		case UnitParameter.PhotonBulletType.Strike:
		case UnitParameter.PhotonBulletType.ShootArmAndReturn:
			effects	= m_effectSaber;
			cols = m_collisionNodeList;
			// A skill-specific saber list replaces the default only when it is non-empty.
			if (CurrentMoveState == MOVE_STATE.SP_ACTION && m_effectSpSaber[m_currentSpSkillIndex].Count > 0) {
				effects	= m_effectSpSaber[m_currentSpSkillIndex];
			}
			break;
			
		case UnitParameter.PhotonBulletType.Throwing:
			effects	= m_effectSaber;
			cols = m_collisionNodeList;
			if (CurrentMoveState == MOVE_STATE.SP_ACTION && m_effectSpSaber[m_currentSpSkillIndex].Count > 0) {
				effects = m_effectSpSaber[m_currentSpSkillIndex];
			}
			//剣エフェクトがない時はマズルエフェクトを代わりに使う
			if(null == effects || effects.Count == 0) {
				// Throwing weapons with no saber effects use the muzzle effects instead.
				effects = m_effectMuzzle;
				cols = m_collisionNodeList;
			}
			break;

		default:
			effects = m_effectMuzzle;
			cols = m_collisionNodeList;
			if (CurrentMoveState == MOVE_STATE.SP_ACTION && m_effectSpMuzzle[m_currentSpSkillIndex].Count > 0) {
				effects = m_effectSpMuzzle[m_currentSpSkillIndex];
			}
			break;
		}
	}
	
	/* 弾発射時のSE再生 */
	public void bulletLaunchPlaySE()
	{
		string seName = string.Empty;
		if (CurrentMoveState == MOVE_STATE.SP_ACTION) {
			// During a skill, its own attack sound is used unless that name is null or empty.
			if (!string.IsNullOrEmpty(SPSkillCSVB.m_attackSeName)) {
				seName = SPSkillCSVB.m_attackSeName;
			} else {
				seName = m_csvbUnitParameter.m_attackSeName;
			}
		} else {
			seName = m_csvbUnitParameter.m_attackSeName;
		}
		PlaySE(SeTrackId.Attack, seName);
	}

	//★動作処理
	/* バレット生成 */
	private GameObject CreateMuzzleBullet(int bulletNo, int bulletMaxNo, UnitParameter.MuzzleOption1 muzzle_option1, UnitParameter.MuzzleOption2 muzzle_option2, UnitParameter.PhotonBulletType bulletType, EffectObject[] effects, bool[] shotEnableFlag, int bulletSameCount, int centerCount, float muzzleRange, bool isSPBulletDirForward, bool is_create_bullet) {
		// The two overloads differ only in whether effect objects or transforms are passed; the
		// other slot is given as null.
		return CreateMuzzleBulletInRapid(bulletNo, bulletMaxNo, muzzle_option1, muzzle_option2, bulletType, effects, null, shotEnableFlag, bulletSameCount, centerCount, muzzleRange, isSPBulletDirForward, is_create_bullet);
	}
	private GameObject CreateMuzzleBullet(int bulletNo, int bulletMaxNo, UnitParameter.MuzzleOption1 muzzle_option1, UnitParameter.MuzzleOption2 muzzle_option2, UnitParameter.PhotonBulletType bulletType, Transform[] cols, bool[] shotEnableFlag, int bulletSameCount, int centerCount, float muzzleRange, bool isSPBulletDirForward, bool is_create_bullet) {
		return CreateMuzzleBulletInRapid(bulletNo, bulletMaxNo, muzzle_option1, muzzle_option2, bulletType, null, cols, shotEnableFlag, bulletSameCount, centerCount, muzzleRange, isSPBulletDirForward, is_create_bullet);
	}
}
