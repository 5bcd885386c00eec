/*
 * Runs an actor's special (SP) skill and Strikers Burst as per-frame state machines keyed on
 * m_currentMoveState and m_spSkillActionProcess. SPSkillUpdate walks the cut-in, pre-wait and
 * start states. SPActionStart resets the per-skill counters and hands the shot phase to
 * SPActionUpdate, which detects when firing is done, cross-fades to idle and then calls
 * SpSkillEnd. SendBurstStart runs on every client as a Photon RPC and redirects the sequence into
 * the Strikers Burst states, depending on the current phase. Timers advance by Time.deltaTime
 * times the global time scale, and in both update methods any mission state other than Action,
 * SPSkill or StrikersBurst force-ends the skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;

public partial class ActionControllerScript : MonoBehaviour
{
	/// <summary>
	/// Per-frame driver for the SP and burst states; it returns at once unless m_spSkillPlaying is
	/// set. Most cases advance one state per call, so a chain such as SP_ACTION_BEFORE to
	/// SP_ACTION_START spans separate frames.
	/// </summary>
	private void SPSkillUpdate()
	{
		if (!m_spSkillPlaying)
		{
			return;
		}
		switch (MissionManager.Ref.missionState)
		{
			case MissionManager.MissionState.Action:
			case MissionManager.MissionState.SPSkill:
			case MissionManager.MissionState.StrikersBurst:
				// The gauge is consumed on every frame the skill plays in these mission states,
				// before the move state is looked at.
				UseSPSkillGauge();
				switch (m_currentMoveState)
				{
					case MOVE_STATE.SP_SKILL_CUTIN:
						// With cut-in disabled, a player actor in multiplayer creates an info
						// panel; if that call returns true, the skill is diverted into a Strikers
						// Burst instead of the normal SP action.
						if (!m_spSkillEnableCutIn)
						{
							bool resetSetting = false;
							if (StorageData.isMultiMission() && m_photonSetType == PhotonSetType.Player)
							{
								// id starts at -1 and takes the local user id for the own view,
								// but the owner's "id" custom property wins whenever it is
								// present.
								int id = -1;
								if (MyPhotonView.isMine)
								{
									id = StorageData.MyUserId;
								}
								if (MyPhotonView.owner.customProperties.ContainsKey("id"))
								{
									id = (int)MyPhotonView.owner.customProperties["id"];
								}
								resetSetting = SPAttackInfoManager.Ref.CreateSPAttackInfoPanel(base.gameObject, MsMstId, m_pilotMasterId, m_spSkillCSVB[m_currentSpSkillIndex].m_no, MyPhotonView.isMine, id);
							}
							if (!resetSetting)
							{
								m_currentMoveState = MOVE_STATE.SP_ACTION_BEFORE;
							}
							else
							{
								// This state is a no-op in the switch below, so the actor stays
								// parked until the SendBurstStart RPC moves it on; playerViewID
								// stays -1 when m_photonSet is not a PhotonPlayerSet.
								m_currentMoveState = MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT;
								int playerViewID = -1;
								int strikersBurstTargetViewID = getStrikersBurstTargetViewID();
								PhotonPlayerSet photonPlayerSet = m_photonSet as PhotonPlayerSet;
								if (photonPlayerSet != null)
								{
									playerViewID = photonPlayerSet.photonView.viewID;
								}
								// PhotonTargets.All makes every client, the sender included, run
								// SendBurstStart with the same view IDs.
								m_photonView.RPC("SendBurstStart", PhotonTargets.All, playerViewID, strikersBurstTargetViewID);
							}
						}
						else if (m_photonSetType == PhotonSetType.Player && m_effectCutinEffect != null)
						{
							m_effectCutinEffect.PlayLoop();
						}
						break;
					case MOVE_STATE.SP_ACTION_BEFORE:
						// A before-wait of zero or less jumps straight to SP_ACTION_START;
						// otherwise the wait animation starts once and the next state polls it.
						if (SPSkillCSVB.m_spBeforeWaitTime <= 0f)
						{
							m_currentMoveState = MOVE_STATE.SP_ACTION_START;
						}
						else
						{
							SPWaitAnime();
							m_currentMoveState = MOVE_STATE.SP_ACTION_BEFORE_WAIT;
						}
						break;
					case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
						{
							if (SPSkillCSVB != null)
							{
								SPWaitEffectUpdate(SPSkillCSVB.m_spWaitEffectPosName, SPSkillCSVB.m_spWaitEffectPosCnt);
							}
							// Until the wait animation reports finished, the target is re-picked
							// each frame and the body turns toward it with a lerp factor of
							// 2·dt·scale; at dt 0.016 and scale 1 that closes about 3.2% of the
							// remaining angle per frame.
							bool waitFinished = SPWaitAnimeUpdate();
							if (waitFinished)
							{
								m_currentMoveState = MOVE_STATE.SP_ACTION_START;
								break;
							}
							SetSpLookatRotate();
							base.transform.rotation = Quaternion.Lerp(base.transform.rotation, m_spLookatRotate, 2f * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
							break;
						}
					case MOVE_STATE.SP_ACTION_START:
						// Scaled countdown; SPActionStart sets the state to SP_ACTION, so it fires
						// only once.
						m_spSkillWait -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
						if (m_spSkillWait <= 0f)
						{
							SPActionStart();
						}
						break;
					case MOVE_STATE.SP_ACTION_AFTER:
						// The skill ends here unless this is a player actor, the last enemy is
						// cleared and the chronicle target is flagged undead-for-clear; in that
						// one case the state holds and nothing ends.
						if (m_photonSetType != PhotonSetType.Player || !MissionManager.Ref.CheckClearLastEnemy() || !ChronicleManager.Ref.targetUnitUndeadForClear)
						{
							SPSkillEnd();
							MissionManager.Ref.EndSpSkill();
						}
						break;
					case MOVE_STATE.STRIKERS_BURST_START:
						// The stored view IDs are consumed and reset to -1, so a later burst
						// cannot reuse them.
						MissionManager.Ref.StartStrikersBurst(m_playStrikersBurstViewID, m_StrikersBurstTargetViewID);
						m_playStrikersBurstViewID = -1;
						m_StrikersBurstTargetViewID = -1;
						m_currentMoveState = MOVE_STATE.STRIKERS_BURST_ACTION;
						break;
					case MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
						// Holds until every info panel has finished displaying, then deletes them
						// and moves to the zoom-up.
						if (SPAttackInfoManager.Ref.allPanelDispFinish())
						{
							SPAttackInfoManager.Ref.ForcePanelDeleteCB();
							m_currentMoveState = MOVE_STATE.STRIKERS_BURST_ZOOMUP_START;
						}
						break;
					// Staged burst order, one step per frame: BEFORE, BEFORE_WAIT, ZOOMUP_START,
					// ZOOMUP_WAIT, START, then ACTION.
					case MOVE_STATE.STRIKERS_BURST_BEFORE:
						m_currentMoveState = MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT;
						m_actionAiming.ResetParameters();
						break;
					case MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
						m_currentMoveState = MOVE_STATE.STRIKERS_BURST_START;
						break;
					// Nothing in this method advances these states; they wait for other calls to
					// change m_currentMoveState.
					case MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
					case MOVE_STATE.SP_ACTION:
					case MOVE_STATE.STRIKERS_BURST_ACTION:
					case MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
						break;
					case MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
						SpecialPause.Ref.Pause(true);
						PlayerCamera.SetEnableLookatOnly(true);
						CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_START");
						m_currentMoveState = MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT;
						break;
					// Any state not listed, such as the actor's normal movement states, lands
					// here, so the first frames of a skill go through playSpCutIn.
					default:
						playSpCutIn();
						break;
				}
				break;
			default:
				// Leaving the allowed mission states aborts the skill.
				PhotonSPSkillEndForce();
				break;
		}
	}

	/// <summary>
	/// Called on every client through the RPC above. What it does depends on the mission state and
	/// on whether this actor is mid-SP.
	/// </summary>
	public void SendBurstStart(int playerViewID, int targetViewID)
	{
		// The callback is built once and cached in wh. It makes every non-null player matchless,
		// and force-ends SP and resets damage actions on every non-null enemy.
		if (wh == null)
		{
			wh = delegate
			{
				foreach (ActionControllerScript item in MissionManager.Ref.PlayersList)
				{
					if (!(item == null))
					{
						item.ForceMatchless(true);
					}
				}
				foreach (ActionControllerScript enemy in MissionManager.Ref.EnemysList)
				{
					if (!(enemy == null))
					{
						enemy.PhotonSPSkillEndForce();
						enemy.DamageActionReset(false);
					}
				}
			};
		}
		EventDelegate.Callback callback = wh;
		switch (MissionManager.Ref.missionState)
		{
			// A burst already running ignores a repeated start.
			case MissionManager.MissionState.StrikersBurst:
				break;
			case MissionManager.MissionState.Action:
			case MissionManager.MissionState.SPSkill:
				// An actor not playing SP skips the staged states: it goes straight to
				// STRIKERS_BURST_ACTION and does the pause, camera, sound and StartStrikersBurst
				// at once.
				if (!m_spSkillPlaying)
				{
					if (callback != null)
					{
						callback();
					}
					m_currentMoveState = MOVE_STATE.STRIKERS_BURST_ACTION;
					SPAttackInfoManager.Ref.ForcePanelDeleteCB();
					SpecialPause.Ref.Pause(true);
					PlayerCamera.SetEnableLookatOnly(true);
					CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_START");
					MissionManager.Ref.StartStrikersBurst(playerViewID, targetViewID);
				}
				else
				{
					// Mid-SP, the IDs are stored and SPSkillUpdate walks the staged states from
					// STRIKERS_BURST_BEFORE; an actor already in a burst state is left untouched.
					switch (m_currentMoveState)
					{
						case MOVE_STATE.SP_SKILL_CUTIN:
						case MOVE_STATE.SP_ACTION_BEFORE:
						case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
						case MOVE_STATE.SP_ACTION_START:
						case MOVE_STATE.SP_ACTION:
						case MOVE_STATE.SP_ACTION_AFTER:
						case MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
							if (callback != null)
							{
								callback();
							}
							m_playStrikersBurstViewID = playerViewID;
							m_StrikersBurstTargetViewID = targetViewID;
							m_currentMoveState = MOVE_STATE.STRIKERS_BURST_BEFORE;
							break;
						case MOVE_STATE.STRIKERS_BURST_BEFORE:
						case MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
						case MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
						case MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
						case MOVE_STATE.STRIKERS_BURST_START:
						case MOVE_STATE.STRIKERS_BURST_ACTION:
						case MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
							break;
						default:
							if (callback != null)
							{
								callback();
							}
							m_playStrikersBurstViewID = playerViewID;
							m_StrikersBurstTargetViewID = targetViewID;
							m_currentMoveState = MOVE_STATE.STRIKERS_BURST_BEFORE;
							break;
					}
				}
				break;
			default:
				// Any other mission state only logs an error and starts nothing.
				Debug.LogError("ストライカーズバーストが発動できませんでした (MissionManager.Ref.missionState=" + MissionManager.Ref.missionState.ToString() + ")");
				break;
		}
	}

	/// <summary>
	/// With cut-in disabled it goes straight to SP_SKILL_CUTIN, which is handled on the next frame.
	/// Otherwise it counts m_spSkillWait down and, on expiry, starts the cut-in camera and the
	/// player's loop effect, and flags the loop effect when this skill has a type-3 effect.
	/// </summary>
	private void playSpCutIn()
	{
		if (!m_spSkillEnableCutIn)
		{
			m_currentMoveState = MOVE_STATE.SP_SKILL_CUTIN;
			return;
		}
		m_spSkillWait -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		if (m_spSkillWait <= 0f)
		{
			m_currentMoveState = MOVE_STATE.SP_SKILL_CUTIN;
			MissionManager.Ref.PlaySpSkillCamera(this);
			if (m_photonSetType == PhotonSetType.Player && m_effectCutinEffect != null)
			{
				m_effectCutinEffect.PlayLoop();
			}
			if (m_effectType3[m_currentSpSkillIndex] != null)
			{
				m_isPlaySpSkillLoopEffect = true;
			}
		}
	}

	public bool isSPSkillPlaying
	{
		get
		{
			return m_spSkillPlaying;
		}
	}

	/// <summary>
	/// Chooses SPSkillTarget and m_spLookatRotate. A target that is a ghost in the opposing list is
	/// dropped first. The rotation defaults to the current one, so finding no target leaves the
	/// facing unchanged, and every look direction has y zeroed so only yaw changes.
	/// </summary>
	private void SetSpLookatRotate()
	{
		if (SPSkillTarget != null)
		{
			List<ActionControllerScript> value = ((m_photonSetType == PhotonSetType.Player) ? MissionManager.Ref.EnemysList : MissionManager.Ref.PlayersList);
			for (int i = 0; i < value.Count; i++)
			{
				if (value[i] != null && value[i].transform == SPSkillTarget && value[i].IsGhost)
				{
					SPSkillTarget = null;
					break;
				}
			}
		}
		m_spLookatRotate = base.transform.rotation;
		// An enemy in the mission-zero case faces its pilot's lock-on target, falling back to the
		// player's controller, and snaps to it at once.
		if (m_photonSetType == PhotonSetType.Enemy && StorageData.CheckMissionZero())
		{
			if (m_pilotEnemy != null)
			{
				SPSkillTarget = m_pilotEnemy.LockonTarget;
				if (SPSkillTarget == null)
				{
					ActionControllerScript actionController = PilotPlayer.PlayerController.m_actionController;
					SPSkillTarget = actionController.transform;
				}
				Vector3 forward = SPSkillTarget.position - base.transform.position;
				forward.y = 0f;
				m_spLookatRotate = Quaternion.LookRotation(forward);
				base.transform.rotation = m_spLookatRotate;
			}
		}
		else
		{
			switch ((SPSkillParameter.TargetID)SPSkillCSVB.m_targetID)
			{
				case SPSkillParameter.TargetID.LockonTaregt:
				case SPSkillParameter.TargetID.NearEnemy:
					if (m_photonSetType == PhotonSetType.Player)
					{
						if (PilotPlayer.PlayerController.LockonTarget != null)
						{
							SPSkillTarget = PilotPlayer.PlayerController.LockonTarget;
						}
					}
					else if (m_pilotEnemy != null && m_pilotEnemy.LockonTarget != null)
					{
						SPSkillTarget = m_pilotEnemy.LockonTarget;
					}
					// The target is faced directly only when m_targetID equals 5 and the target
					// has no controller or still has hit points; otherwise the nearest living,
					// non-ghost opponent is searched for.
					if (SPSkillTarget != null && SPSkillCSVB.m_targetID == 5 && (SPSkillTarget.GetComponent<ActionControllerScript>() == null || SPSkillTarget.GetComponent<ActionControllerScript>().CurrentHitPoint > 0))
					{
						Vector3 forward2 = SPSkillTarget.position - base.transform.position;
						forward2.y = 0f;
						m_spLookatRotate = Quaternion.LookRotation(forward2);
					}
					else
					{
						List<ActionControllerScript> list = ((m_photonSetType == PhotonSetType.Player) ? MissionManager.Ref.EnemysList : MissionManager.Ref.PlayersList);
						float nearestDistance = -1f;
						int nearestIndex = -1;
						for (int i = 0; i < list.Count; i++)
						{
							if (!list[i].IsGhost && list[i].CurrentHitPoint > 0)
							{
								float distance = Vector3.Distance(list[i].transform.position, base.transform.position);
								// -1 marks "none found yet"; on equal distances the earlier index
								// is kept.
								if (nearestDistance == -1f || nearestDistance > distance)
								{
									nearestDistance = distance;
									nearestIndex = i;
								}
							}
						}
						if (nearestIndex != -1)
						{
							SPSkillTarget = list[nearestIndex].transform;
							Vector3 forward3 = SPSkillTarget.position - base.transform.position;
							forward3.y = 0f;
							m_spLookatRotate = Quaternion.LookRotation(forward3);
						}
						else
						{
							// With no candidate the rotation stays as it is and a point ahead is
							// stored instead: 10 units by default, or ActionConstData[118] when
							// the table is long enough. Facing +z from the origin gives (0,0,10),
							// and y is forced to 0.
							float forwardDistance = 10f;
							if (CsvbManager.ActionConstData.Length > 118)
							{
								forwardDistance = CsvbManager.ActionConstData[118].m_valueF;
							}
							m_TmpSpSkillLockonTargetPos = base.transform.position + base.transform.forward * forwardDistance;
							m_TmpSpSkillLockonTargetPos.y = 0f;
						}
					}
					break;
				case SPSkillParameter.TargetID.RandomEnemy:
					{
						List<ActionControllerScript> targets = ((m_photonSetType == PhotonSetType.Player) ? MissionManager.Ref.EnemysList : MissionManager.Ref.PlayersList);
						// Random.Range with ints excludes the upper bound, so the index falls in
						// [0, Count); ghosts and dead units are not filtered out here.
						int randomIndex = UnityEngine.Random.Range(0, targets.Count);
						SPSkillTarget = targets[randomIndex].transform;
						Vector3 forward4 = SPSkillTarget.position - base.transform.position;
						forward4.y = 0f;
						m_spLookatRotate = Quaternion.LookRotation(forward4);
						break;
					}
			}
		}
		// The rotation is applied in multiplayer, or in single player only when cut-in is enabled.
		if (StorageData.isMultiMission())
		{
			base.transform.rotation = m_spLookatRotate;
		}
		else if (m_spSkillEnableCutIn)
		{
			base.transform.rotation = m_spLookatRotate;
		}
	}

	/// <summary>
	/// Starts the shot phase. It switches the pause mode in single player without free burst,
	/// resets every per-skill counter, re-aims, and sets the action task: SPActionShot by default,
	/// SPActionFunnel for the funnel bullet type.
	/// </summary>
	public void SPActionStart()
	{
		if (m_photonSetType == PhotonSetType.Player || !m_isSpCutinOneTimeDone)
		{
			if (!StorageData.isMultiMission() && !StorageData.EnableFreeBurst)
			{
				SpecialPause.Ref.Pause(false);
				SpecialPause.Ref.PauseOnly(true);
			}
		}
		if (StorageData.isMultiMission())
		{
			m_photonSet.PlayVoice("SP");
			CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_START");
		}
		// The pilot stays disabled until UncontrollableUpdate or RefreshFromSPAction enables it
		// again.
		m_pilot.enabled = false;
		m_isLookatSPBullet = true;
		if (m_photonSetType == PhotonSetType.Player)
		{
			if (m_photonView.isMine)
			{
				PlayerCamera.SetEnableLookatOnly(true, false);
			}
			// The team SP counter grows for every player actor that starts an SP action, not only
			// for the own view.
			StorageData.m_specialMissionData.totalTeamUseSpCount++;
		}
		SPActionAnime();
		m_spSkillRapidTimeCount = 0;
		m_spSkillRapidIntervalCount = 0f;
		m_spSkillMatchlessTimeCount = 0f;
		m_spSkillUncontrollableTimeCount = 0f;
		m_spSkillAttackMoveTimeCount = 0f;
		m_spSkillMultiLookAtTimeCount = 0f;
		m_spBeforePosition = base.transform.position;
		m_spSamePositionTime = 0f;
		m_muzzleShotOffsetSp = 0;
		m_isFirstShotLatencyOver = false;
		m_isFirstShotRestartAnim = SPSkillCSVB.m_firstShotAnimationRestartFlag == 1;
		m_isFinishedSpSkillMatchlessTime = false;
		m_isFinishedSpSkillUncontrollableTime = false;
		if (SPSkillCSVB.m_toTargetAngleAxisX == 1 && SPSkillTarget != null)
		{
			m_toTargetPos = SPSkillTarget.position;
		}
		m_spRotateOption = (SPSkillParameter.RotateOption)SPSkillCSVB.m_rotateOption;
		m_spRotateAngle = SPSkillCSVB.m_rotateAngle;
		m_spRotateTime = SPSkillCSVB.m_rotateTime;
		m_spAdjustStartRotateAngle = SPSkillCSVB.m_adjustStartRotateAngle;
		m_spRotateTotalAngle = 0f;
		m_isSpRotateInit = false;
		m_isSpRotateLatencyOver = false;
		m_spRotateLatencyTimeCount = 0f;
		m_isFirstTimeEffect = false;
		m_isLastSpAttack = false;
		m_isMultiLookAtEnemy = false;
		m_isMultiLookAtPlayer = false;
		m_spSkillActionTask = SPActionShot;

		playSpStatusUpEff();
		if (m_photonSetType == PhotonSetType.Player || !m_isSpCutinOneTimeDone)
		{
			playSpStatusUp();
		}
		SetSpLookatRotate();
		if (SPSkillTarget != null)
		{
			ActionControllerScript spTargetController = SPSkillTarget.GetComponent<ActionControllerScript>();
			float radius = (spTargetController != null) ? spTargetController.m_controller.radius : 0f;
			float radius2 = m_controller.radius;
			// Close distance is both controller radii plus 0.5 plus the skill's adjustment; radii
			// 1 and 1.5 with adjustment 0 give 3. A target without a controller adds no radius.
			m_spTargetCloseDistance = radius + radius2 + 0.5f + SPSkillCSVB.m_closeDistanceAdjust;
		}
		UnitParameter.PhotonBulletType photonBulletType = (UnitParameter.PhotonBulletType)SPSkillCSVB.m_bulletType;
		if (photonBulletType == UnitParameter.PhotonBulletType.Funnel)
		{
			m_spSkillActionTask = SPActionFunnel;
			m_funnelManager[CurrentSpSkillIndex].StartFunnel();
		}
		m_isClosedSPTarget = false;
		// SPActionUpdate now drives the skill, and SP_ACTION is a no-op in SPSkillUpdate.
		m_spSkillActionProcess = SPSkillActionProcess.ActionUpdate;
		m_currentMoveState = MOVE_STATE.SP_ACTION;
	}

	/// <summary>
	/// All shots are done once the rapid count reaches m_rapidTime; when the bullet speed is
	/// negative, IsUnuseAllPhotonSPBullet must also return true.
	/// </summary>
	public bool SPActionCheckFinishedAllShot()
	{
		if (m_spSkillRapidTimeCount >= SPSkillCSVB.m_rapidTime)
		{
			if (SPSkillCSVB.m_bulletSpeed < 0f)
			{
				bool result = IsUnuseAllPhotonSPBullet();
				MissionManager.Ref.DebugLogWarningSpSkill("銃口ノード固定弾なので全弾丸使用チェックします=" + result);
				return result;
			}
			MissionManager.Ref.DebugLogWarningSpSkill("全弾発射完了(" + m_spSkillRapidTimeCount + " / " + SPSkillCSVB.m_rapidTime + ")");
			return true;
		}
		return false;
	}

	public bool SPActionCheckFirstShot()
	{
		if (m_spSkillRapidTimeCount >= 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Camera cue for the non-multiplayer path: a target exists, look-at is on, all shots are done,
	/// the uncontrollable time has reached ActionConstData[128], and the camera follows this
	/// object.
	/// </summary>
	public bool SPActionCheckTimingAllFireLookatTarget()
	{
		if (SPSkillTarget != null && m_isLookatSPBullet)
		{
			float valueF = CsvbManager.ActionConstData[128].m_valueF;
			if (SPActionCheckFinishedAllShot() && m_spSkillUncontrollableTimeCount >= valueF && PlayerCamera.GetPlayer() != null && PlayerCamera.GetPlayer().GetInstanceID() == base.gameObject.GetInstanceID())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// After the first shot the timer accumulates and fires once per ActionConstData[128] period.
	/// The counter resets even when the camera check that follows fails.
	/// </summary>
	public bool SPActionCheckTimingFirstFireLookatTarget()
	{
		if (SPSkillTarget != null && m_isLookatSPBullet)
		{
			float valueF = CsvbManager.ActionConstData[128].m_valueF;
			if (SPActionCheckFirstShot())
			{
				m_spSkillMultiLookAtTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				if (m_spSkillMultiLookAtTimeCount >= valueF)
				{
					m_spSkillMultiLookAtTimeCount = 0f;
					if (PlayerCamera.GetPlayer() != null && PlayerCamera.GetPlayer().GetInstanceID() == base.gameObject.GetInstanceID())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool IsLastSpAttack
	{
		get
		{
			return m_isLastSpAttack;
		}
	}

	public bool IsMultiLookAtPlayer
	{
		set
		{
			m_isMultiLookAtPlayer = value;
		}
	}

	/// <summary>
	/// Per-frame driver of the shot phase, after SPActionStart has set ActionUpdate.
	/// </summary>
	private void SPActionUpdate()
	{
		switch (MissionManager.Ref.missionState)
		{
			case MissionManager.MissionState.Action:
			case MissionManager.MissionState.SPSkill:
			case MissionManager.MissionState.StrikersBurst:
				switch (m_spSkillActionProcess)
				{
					case SPSkillActionProcess.ActionUpdate:
						{
							bool canFinish = true;
							if (StorageData.isMultiMission() && m_photonView.isMine)
							{
								// For the own view in multiplayer, the camera moves to the target
								// once, guarded by m_isMultiLookAtEnemy. canFinish blocks ending
								// while the look-at counter is above zero.
								if (SPActionCheckTimingFirstFireLookatTarget() && !m_isMultiLookAtEnemy && !m_isMultiLookAtPlayer && SPSkillTarget != null && SPSkillTarget.gameObject != null)
								{
									m_isMultiLookAtEnemy = true;
									ActionControllerScript targetController = SPSkillTarget.GetComponent<ActionControllerScript>();
									if (targetController != null && PlayerCamera.GetPlayer() == base.gameObject)
									{
										PlayerCamera.SetPlayer(SPSkillTarget.gameObject);
									}
								}
								canFinish = m_spSkillMultiLookAtTimeCount <= 0f;
							}
							else if (SPActionCheckTimingAllFireLookatTarget() && SPSkillTarget != null && SPSkillTarget.gameObject != null)
							{
								if (m_lookatSPBullet != null)
								{
									PlayerCamera.SetPlayer(m_lookatSPBullet);
									m_lookatSPBullet = null;
								}
								else
								{
									PlayerCamera.SetPlayer(SPSkillTarget.gameObject);
								}
							}
							// Ending needs all shots done, no dash and canFinish; the action task
							// still runs on the frame the process switches to ToIdle.
							if (SPActionCheckFinishedAllShot() && !m_isSpSkillDash && canFinish)
							{
								MissionManager.Ref.DebugLogWarningSpSkill("SPSkillActionProcess.ActionUpdateの終了判定");
								SPSkillActionToIdle();
							}
							if (m_spSkillActionTask != null)
							{
								m_spSkillActionTask();
							}
							m_spActionTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
							break;
						}
					// The cross-fade and the uncontrollable timer advance together, but only the
					// finished cross-fade ends the skill.
					case SPSkillActionProcess.ToIdle:
						ToIdleUpdate();
						UncontrollableUpdate();
						if (m_isToIdleFinished)
						{
							SpSkillEnd();
						}
						break;
				}
				break;
			default:
				PhotonSPSkillEndForce();
				break;
		}
	}

	/// <summary>
	/// Public end path: besides the two end calls, it clears the wait and action timers and zeroes
	/// the animator Speed.
	/// </summary>
	public void SpSkillEnd()
	{
		SPSkillEnd();
		MissionManager.Ref.EndSpSkill();
		m_spSkillWait = 0f;
		m_spActionTime = 0f;
		m_nonActionTime = 0f;
		m_animator.SetFloat("Speed", 0f);
	}

	private void SPSkillActionToIdle()
	{
		MissionManager.Ref.DebugLogWarningSpSkill("SPSkillActionProcess.ToIdleに移行します");
		m_spSkillActionProcess = SPSkillActionProcess.ToIdle;
		m_transitionTimeLatencyCount = 0f;
		m_toIdleTransitionTimeCount = 0f;
		m_isToIdle = false;
		m_isToIdleFinished = false;
		m_isSpSkillDash = false;
	}

	/// <summary>
	/// Once the uncontrollable time has elapsed, PilotPlayer is re-enabled on each call; until then
	/// the counter grows.
	/// </summary>
	private void UncontrollableUpdate()
	{
		if (m_spSkillUncontrollableTimeCount >= SPSkillCSVB.m_uncontrollableTime)
		{
			m_isFinishedSpSkillUncontrollableTime = true;
			PilotPlayer component = GetComponent<PilotPlayer>();
			if ((bool)component)
			{
				component.enabled = true;
			}
		}
		else
		{
			m_spSkillUncontrollableTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
	}

	private void ToIdleUpdate()
	{
		// The idle cross-fade starts only after the SP animation on layer 0 has played through and
		// a latency has passed; with a transition time of zero it switches to Idle at once.
		if (!m_isToIdle && UtilityScript.AnimatorGetNormalizeTime(m_animator, 0) >= 1f)
		{
			if (m_transitionTimeLatencyCount >= SPSkillCSVB.m_transitionTimeToIdleLatency)
			{
				// CrossFade takes a normalized duration, so seconds are divided by the clip
				// length: 0.5 s over a 2 s SPAction clip gives 0.25. Other states use a length of
				// 1, so the value passes through unchanged.
				float clipLength = 1f;
				AnimatorStateInfo currentAnimatorStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo.IsName("SPAction") || currentAnimatorStateInfo.IsName("SPAction1") || currentAnimatorStateInfo.IsName("SPAction2"))
				{
					clipLength = currentAnimatorStateInfo.length;
				}
				// When the Space flag is set, the idle state on the other layer path is used.
				if (!m_animator.GetBool("Space"))
				{
					m_animator.CrossFade("Idle", SPSkillCSVB.m_transitionTimeToIdle / clipLength);
				}
				else
				{
					m_animator.CrossFade("Base Layer 1.Idle", SPSkillCSVB.m_transitionTimeToIdle / clipLength);
				}
				m_isToIdle = true;
			}
			else
			{
				m_transitionTimeLatencyCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}
		if (!m_isToIdle)
		{
			return;
		}
		// Layers 1 and up ramp their weight from 0 toward 1 over the transition time (halfway
		// gives 0.5); when the count reaches that time, the animation stops and the skill can end.
		if (m_toIdleTransitionTimeCount >= SPSkillCSVB.m_transitionTimeToIdle)
		{
			m_isToIdleFinished = true;
			SPAnimeStop(true);
			return;
		}
		m_toIdleTransitionTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		for (int i = 1; i < m_animator.layerCount; i++)
		{
			m_animator.SetLayerWeight(i, m_toIdleTransitionTimeCount / SPSkillCSVB.m_transitionTimeToIdle);
		}
	}

	/// <summary>
	/// Multiplayer only: if the own skill target turns into a ghost during any SP or burst state,
	/// player mode is re-initialised once, and m_isMultiLookAtPlayer then also blocks the enemy
	/// look-at in SPActionUpdate.
	/// </summary>
	private void UpdateLookAtSPSkillTargetMonitoring()
	{
		if (!StorageData.isMultiMission())
		{
			return;
		}
		switch (m_currentMoveState)
		{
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
				if ((m_photonSetType == PhotonSetType.Player || !m_isSpCutinOneTimeDone) && SPSkillTarget != null && !m_isMultiLookAtPlayer && m_photonView.isMine)
				{
					ActionControllerScript component = SPSkillTarget.GetComponent<ActionControllerScript>();
					if (component != null && component.IsGhost)
					{
						m_isMultiLookAtPlayer = true;
						PilotPlayer.PlayerController.PlayerModeChangeInit();
					}
				}
				break;
		}
	}

	/// <summary>
	/// Leaves the SP action directly: it stops the animation, clears both matchless flags and gives
	/// control back to the pilot.
	/// </summary>
	public void RefreshFromSPAction()
	{
		SPAnimeStop(true);
		m_isMatchless = false;
		m_isSetMatchlessInvalid = false;
		m_pilot.enabled = true;
	}
}
