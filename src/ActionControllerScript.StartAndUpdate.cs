/*
 * Sets up a Unity-driven combat unit once in Start and then advances it every frame in Update.
 * Start reads components, named bones and unit parameters, spawns trigger colliders from prefabs,
 * hooks up aiming, Photon networking and pilot components, and seeds bullet pools, so
 * m_csvbUnitParameter, a parent transform and a Pilot component must be present before it runs.
 * Update does nothing but an optional out-of-game callback unless the room is in the Game state,
 * then scales animation by game time and recovers units that fall off the stage. It then runs the
 * per-state update for the current MOVE_STATE. Copies not owned by this client take the same state
 * path but return before gravity, movement, clamping and sending sync data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public partial class ActionControllerScript : MonoBehaviour
{
	/// <summary>
	/// Always sets the "SP" animator bool before playing. With several SP skills the index picks
	/// the state: 0 plays "SPAction1", 1 plays "SPAction2", and any other index plays "SPAction".
	/// With a single skill, the Space bool picks the "Base Layer 1" variant, the same layer naming
	/// Start uses for Idle.
	/// </summary>
	private void playSpAction()
	{
		if (isSpSkillMultiple())
		{
			int spIndex = m_currentSpSkillIndex;
			if (spIndex != 0)
			{
				if (spIndex != 1)
				{
					m_animator.SetBool("SP", true);
					m_animator.Play("SPAction");
				}
				else
				{
					m_animator.SetBool("SP", true);
					m_animator.Play("SPAction2");
				}
			}
			else
			{
				m_animator.SetBool("SP", true);
				m_animator.Play("SPAction1");
			}
		}
		else
		{
			m_animator.SetBool("SP", true);
			if (m_animator.GetBool("Space"))
			{
				m_animator.Play("Base Layer 1.SPAction");
			}
			else
			{
				m_animator.Play("SPAction");
			}
		}
	}

	/// <summary>
	/// Prepares the unit for display outside gameplay: loads parameters for charaNo, zeroes gravity
	/// and unmoved time, sets the SP gauge to 0 of 100 and passes -1f as the gauge interval.
	/// </summary>
	public void InitializeForUI(int charaNo)
	{
		SetCSVBParameter(charaNo);
		m_gravity = 0f;
		SetSPSkillGauge(0, 100);
		UpdateSPSkillGaugeUpInterval(-1f);
		m_unmovedTime = 0f;
	}

	private void Start()
	{
		this.CountDrawCall();
		// Collected once for the bone scan below; GetComponentsInChildren also returns this
		// object's own transform.
		Transform[] componentsInChildren = base.transform.GetComponentsInChildren<Transform>();
		this.m_rootNode = base.transform.FindChild("Root_01");
		this.m_mainCamera = PlayerCamera.GetCamera();
		this.m_screenCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
		this.m_disableDamageCheck = base.transform.GetComponent<CharacterControllerDisableDamageCheck>();
		this.m_animator = base.GetComponent<Animator>();
		// With no controller, m_animatorNone is set and the Space, Hover and Idle setup is skipped
		// entirely.
		if (this.m_animator.runtimeAnimatorController == null)
		{
			this.m_animatorNone = true;
		}
		else
		{
			// Rebind resets the animator's bindings and Update(1f) steps it one second, so it has
			// a state before the parameters below are written.
			this.m_animator.Rebind();
			this.m_animator.Update(1f);
			this.m_spaceMotionAlways = false;
			this.m_hoverMotion = false;
			// Space motion is on for space stages or motion option 1; hover needs a ground stage
			// with option 2. For example, a ground stage with option 2 gives Space false and Hover
			// true.
			if (PhotonStageManager.Ref.IsSpace || this.m_csvbUnitParameter.m_motionOption == 1)
			{
				this.m_spaceMotionAlways = true;
			}
			if (PhotonStageManager.Ref.IsGround && this.m_csvbUnitParameter.m_motionOption == 2)
			{
				this.m_hoverMotion = true;
			}
			this.m_animator.SetBool("Space", this.m_spaceMotionAlways);
			this.m_animator.SetBool("Hover", this.m_hoverMotion);
			this.SetEnableAnimatorLayer(true);
			// Reads back the bool just written, so the crossfade target follows
			// m_spaceMotionAlways.
			if (!this.m_animator.GetBool("Space"))
			{
				this.m_animator.CrossFade("Idle", this.SPSkillCSVB.m_transitionTimeToIdle);
			}
			else
			{
				this.m_animator.CrossFade("Base Layer 1.Idle", this.SPSkillCSVB.m_transitionTimeToIdle);
			}
		}
		// Names must match exactly and a later match overwrites an earlier one; a child whose name
		// starts with "Ef_muzzle_" also replaces RootRifle, so whichever of it and "shotP" comes
		// later in traversal order wins.
		foreach (Transform child in componentsInChildren)
		{
			string name = child.name;
			switch (name)
			{
			case "JointRoot":
				this.m_body = child;
				break;
			case "Hip":
				this.m_hip = child;
				break;
			case "Spine":
				this.RootSpine = child;
				break;
			case "shotP":
				this.RootRifle = child;
				break;
			case "CR_SHOLD":
				this.RootSholder = child;
				break;
			}
			if (child.name.StartsWith("Ef_muzzle_"))
			{
				this.RootRifle = child;
			}
		}
		// A mesh assigned beforehand is kept; otherwise the first SkinnedMeshRenderer in the
		// children is used, and ghost units start with it hidden.
		if (this.m_mesh == null)
		{
			this.m_mesh = base.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		}
		if (this.m_mesh && this.IsGhost)
		{
			this.m_mesh.enabled = false;
		}
		// ShotSpineDeg is set by controller name prefix: 30 for PlayerAnimator, 0 for
		// TankAnimator; any other name leaves it unchanged.
		if (this.m_animator.runtimeAnimatorController != null)
		{
			string controllerName = this.m_animator.runtimeAnimatorController.ToString();
			if (controllerName.StartsWith("PlayerAnimator"))
			{
				this.ShotSpineDeg = 30f;
			}
			else if (controllerName.StartsWith("TankAnimator"))
			{
				this.ShotSpineDeg = 0f;
			}
		}
		// The lock-on search sphere is only created when the search radius is positive.
		if (this.m_targetSearchRadius > 0f)
		{
			UnityEngine.Object original = Resources.Load<GameObject>("Prefabs/Action/TargetSearch");
			GameObject targetSearch = (GameObject)UnityEngine.Object.Instantiate(original);
			targetSearch.transform.localScale = Vector3.one;
			this.m_lockonRangeCollider = null;
			this.m_lockonRangeCollider = targetSearch.GetComponent<SphereCollider>();
			if (this.m_lockonRangeCollider != null)
			{
				this.m_lockonRangeCollider.isTrigger = true;
				// Only the collider's centre height is zeroed; x and z are kept from the prefab.
				this.m_lockonRangeCollider.center = new Vector3(this.m_lockonRangeCollider.center.x, 0f, this.m_lockonRangeCollider.center.z);
			}
			// m_isLockon is set true so that SetLockonFlag(false) sees a change and calls
			// SetLockonRange once, sizing the sphere.
			this.m_isLockon = true;
			this.SetLockonFlag(false);
			targetSearch.gameObject.GetComponent<FlatHeightColliderScript>().Parent = base.transform;
			targetSearch.gameObject.GetComponent<FlatHeightColliderScript>().TopHierarchyActionController = this;
			this.TargetSearch = targetSearch;
			targetSearch.transform.parent = base.transform;
			targetSearch.transform.localPosition = Vector3.zero;
			targetSearch.transform.localRotation = Quaternion.identity;
		}
		// One target collider is placed on the unit and one more per parts entry on that part's
		// node; each takes the CharacterController radius and points its FlatHeightColliderScript
		// back at this controller.
		UnityEngine.Object original2 = Resources.Load<GameObject>("Prefabs/Action/TargetCollider");
		GameObject targetCollider = (GameObject)UnityEngine.Object.Instantiate(original2);
		targetCollider.transform.parent = base.transform;
		targetCollider.transform.localPosition = Vector3.zero;
		targetCollider.transform.localRotation = Quaternion.identity;
		targetCollider.transform.localScale = Vector3.one;
		SphereCollider targetSphere = targetCollider.GetComponent<SphereCollider>();
		targetSphere.isTrigger = true;
		if (targetSphere != null)
		{
			targetSphere.radius = base.GetComponent<CharacterController>().radius;
			targetSphere.center = new Vector3(targetSphere.center.x, 0f, targetSphere.center.z);
		}
		targetCollider.gameObject.GetComponent<FlatHeightColliderScript>().Parent = base.transform;
		targetCollider.gameObject.GetComponent<FlatHeightColliderScript>().TopHierarchyActionController = this;
		this.TargetCollider = targetCollider;
		// Only the unit's own target collider is kept here; the per-part colliders are not stored
		// in any field.
		this.m_lockedCollider = targetCollider.gameObject.GetComponent<FlatHeightColliderScript>();
		foreach (ActionControllerScript.PartsInfo partsInfo in this.m_partsInfo.Values)
		{
			GameObject partsCollider = (GameObject)UnityEngine.Object.Instantiate(original2);
			partsCollider.transform.parent = partsInfo.m_node;
			partsCollider.transform.localPosition = Vector3.zero;
			partsCollider.transform.localRotation = Quaternion.identity;
			partsCollider.transform.localScale = Vector3.one;
			SphereCollider partsSphere = partsCollider.GetComponent<SphereCollider>();
			partsSphere.isTrigger = true;
			if (partsSphere != null)
			{
				partsSphere.radius = base.GetComponent<CharacterController>().radius;
				partsSphere.center = new Vector3(partsSphere.center.x, 0f, partsSphere.center.z);
			}
			partsCollider.gameObject.GetComponent<FlatHeightColliderScript>().Parent = base.transform;
			partsCollider.gameObject.GetComponent<FlatHeightColliderScript>().TopHierarchyActionController = this;
		}
		this.m_actionAiming = UtilityScript.GetAddComponent<ActionAiming>(base.gameObject);
		this.m_controller = base.GetComponent<CharacterController>();
		this.m_controller.slopeLimit = 45f;
		// ShotUpdate is run by ActionAiming through this callback, and the arms type is copied
		// from the aiming component.
		this.m_actionAiming.ShotUpdateCB = new ActionAiming.CallBack(this.ShotUpdate);
		this.m_armsType = this.m_actionAiming.m_armsType;
		// An extra trigger capsule 0.5 wider than the CharacterController, with the same height
		// and centre and the unit's tag; the gravity-free Rigidbody lets its trigger events fire,
		// and entries go to UnitCollisionEnterCB.
		GameObject capsuleObject = new GameObject("CapsuleColliderObject");
		capsuleObject.transform.parent = base.transform;
		capsuleObject.transform.localPosition = Vector3.zero;
		capsuleObject.transform.rotation = Quaternion.identity;
		capsuleObject.transform.localScale = Vector3.one;
		capsuleObject.tag = base.gameObject.tag;
		Rigidbody rigidbody = capsuleObject.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;
		CapsuleCollider capsuleCollider = capsuleObject.AddComponent<CapsuleCollider>();
		capsuleCollider.radius = this.m_controller.radius + 0.5f;
		capsuleCollider.height = this.m_controller.height;
		capsuleCollider.center = this.m_controller.center;
		capsuleCollider.isTrigger = true;
		ColliderCallBackScript colliderCallBackScript = capsuleObject.AddComponent<ColliderCallBackScript>();
		colliderCallBackScript.TriggerEnterCB = new ColliderCallBackScript.TriCallBack(this.UnitCollisionEnterCB);
		// The PhotonView lives on the parent; only the owning client seeds the synchronizer with
		// the current hit points.
		if (base.transform.parent.GetComponent<PhotonView>() != null)
		{
			this.m_photonView = base.transform.parent.GetComponent<PhotonView>();
			this.m_syncronizer = base.transform.parent.GetComponent<PhotonCharacterSyncronizer>();
			if (this.m_syncronizer != null && this.m_photonView.isMine)
			{
				this.m_syncronizer.SetReceiveHitPoint = this.m_currentHitPoint;
			}
		}
		this.EffectInit(false);
		this.m_effectInit = false;
		this.PhysiqueInit();
		this.InitSaberMove();
		this.m_tmpMoveDirection = Vector3.zero;
		this.m_tmpJumpDirection = Vector3.zero;
		this.m_isStepIntoTarget = false;
		this.ResetErrorAimAngle();
		this.JumpCheckReset();
		this.MoveErrorReset();
		this.SetFireOff();
		this.InitSeSource("SEAction");
		// Bullet pools are only built inside a mission and only by the owning client.
		if (MissionManager.Ref != null)
		{
			this.GetComponentAddBulletResourceScript();
			if (this.m_photonView != null && this.m_photonView.isMine)
			{
				this.GenerateBulletAll();
			}
		}
		this.m_total_damage_value = 0;
		this.m_total_damage_num = 0;
		this.CurrentMoveState = ActionControllerScript.MOVE_STATE.STAY;
		if (base.transform.parent.GetComponent<PhotonPlayerSet>() != null)
		{
			this.m_photonSetType = ActionControllerScript.PhotonSetType.Player;
		}
		else if (base.transform.parent.GetComponent<PhotonEnemySet>() != null)
		{
			this.m_photonSetType = ActionControllerScript.PhotonSetType.Enemy;
		}
		this.m_photonSet = base.transform.parent.GetComponent<PhotonSet>();
		this.m_pilot = base.transform.GetComponent<Pilot>();
		// m_initCB runs once the Photon set and Pilot are known, but before the pilot-mode
		// components, steps and SP skills are initialised.
		if (this.m_initCB != null)
		{
			this.m_initCB();
		}
		// Players and partners get a PilotPlayer, enemies a PilotEnemy; any other mode gets
		// neither.
		Pilot.PLAYER_MODE playerMode = this.m_pilot.PlayerMode;
		switch (playerMode)
		{
		case Pilot.PLAYER_MODE.PLAYER:
		case Pilot.PLAYER_MODE.PARTNER:
			this.m_pilotPlayer = base.GetComponent<PilotPlayer>();
			break;
		case Pilot.PLAYER_MODE.ENEMY:
			this.m_pilotEnemy = base.GetComponent<PilotEnemy>();
			break;
		}
		this.InitStep();
		this.InitSpSkill();
		// In multiplayer missions each player unit loads its SP attack assets. userId starts at
		// -1, becomes MyUserId for the local owner, and the owner's "id" custom property replaces
		// either value when present.
		if (this.MyPhotonView != null && StorageData.isMultiMission() && this.m_photonSetType == ActionControllerScript.PhotonSetType.Player)
		{
			int userId = -1;
			if (this.MyPhotonView.isMine)
			{
				userId = StorageData.MyUserId;
			}
			if (this.MyPhotonView.owner != null && this.MyPhotonView.owner.customProperties.ContainsKey("id"))
			{
				userId = (int)this.MyPhotonView.owner.customProperties["id"];
			}
			SPAttackInfoManager.Ref.LoadAssetBundle(this.MsMstId, this.m_pilotMasterId, this.m_spSkillCSVB[this.m_currentSpSkillIndex].m_no, userId);
		}
		// Units on team 1 are not registered with the player camera.
		if (PlayerCamera.GetComponent() != null && this.m_playerTeam != 1)
		{
			PlayerCamera.GetComponent().RegistCharacter(this.m_controller);
		}
		this.m_spBeforeWaitTime = 0f;
		this.m_spBeforeEffectWaitTime = 0f;
		this.PartsInit();
		this.SPTextureInit();
		this.InitRestTime();
		this.AllColliderEnabled(false);
	}

	/// <summary>
	/// Builds the networked bullet pools: normal bullets, one pool per SP skill index from 0 to
	/// m_spSkillNum - 1, and explosion bullets only when either blast damage is positive. For
	/// example, SP blast damage 10 with rapidTime 3 gives 3 explosion bullets, while unit blast
	/// damage alone gives 1.
	/// </summary>
	private void GenerateBulletAll()
	{
		this.GeneratePhotonBullet(this.m_bulletCount);
		for (int i = 0; i < this.m_spSkillNum; i++)
		{
			this.GeneratePhotonSPBullet(this.m_bulletCountSp[i], i);
		}
		if (this.m_csvbUnitParameter.m_blastDamage > 0f || this.SPSkillCSVB.m_blastDamage > 0f)
		{
			int expBulletCount = 1;
			if (this.SPSkillCSVB.m_blastDamage > 0f && this.SPSkillCSVB.m_rapidTime > expBulletCount)
			{
				expBulletCount = this.SPSkillCSVB.m_rapidTime;
			}
			this.GeneratePhotonExpBullet(expBulletCount);
		}
	}

	/// <summary>
	/// Recomputes the range only when the flag actually changes.
	/// </summary>
	private void SetLockonFlag(bool onOff)
	{
		if (this.m_isLockon != onOff)
		{
			this.m_isLockon = onOff;
			this.SetLockonRange();
		}
	}

	/// <summary>
	/// Search radius is bullet range plus lock-on range plus adjustment, e.g. 20 + 5 + 0 = 25.
	/// While locked on, the collider grows by a constant table value, but m_targetSearchRadius
	/// keeps the base sum.
	/// </summary>
	private void SetLockonRange()
	{
		this.m_targetSearchRadius = this.bulletRange + this.m_csvbUnitParameter.m_lockonRange + this.m_adjustTargetSearchRadius;
		if (this.m_lockonRangeCollider != null)
		{
			this.m_lockonRangeCollider.radius = this.m_targetSearchRadius;
			if (this.m_isLockon)
			{
				this.m_lockonRangeCollider.radius += CsvbManager.ActionConstData[3].m_valueF;
			}
		}
	}

	/// <summary>
	/// Pooled bullets are removed with SafePhotonDestroy and their lists cleared; funnel manager
	/// entries are only set to null here.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_bulletObjectList != null)
		{
			foreach (GameObject go in this.m_bulletObjectList)
			{
				UtilityScript.SafePhotonDestroy(go);
			}
			this.m_bulletObjectList.Clear();
		}
		if (this.m_spBulletObjectList != null)
		{
			foreach (List<GameObject> list in this.m_spBulletObjectList)
			{
				foreach (GameObject go2 in list)
				{
					UtilityScript.SafePhotonDestroy(go2);
				}
				list.Clear();
			}
		}
		if (this.m_ResBulletObjectList != null)
		{
			foreach (GameObject go3 in this.m_ResBulletObjectList)
			{
				UtilityScript.SafePhotonDestroy(go3);
			}
			this.m_ResBulletObjectList.Clear();
		}
		if (this.m_funnelManager != null)
		{
			for (int i = 0; i < this.m_funnelManager.Length; i++)
			{
				if (!(this.m_funnelManager[i] == null))
				{
					this.m_funnelManager[i] = null;
				}
			}
			this.m_funnelManager = null;
		}
		if (this.m_equipCpParam != null)
		{
			this.m_equipCpParam.Clear();
		}
		this.PartsRelease();
		this.ReleaseSense();
	}

	private void Update()
	{
		PhotonRoomManager.RoomState roomState = PhotonRoomManager.roomState;
		if (roomState != PhotonRoomManager.RoomState.Game)
		{
			if (this.m_outGameTask != null)
			{
				this.m_outGameTask();
			}
			return;
		}
		// The failed-wait flag is dropped as soon as hit points are positive again.
		if (this.m_failedWait && this.CurrentHitPoint > 0)
		{
			this.m_failedWait = false;
		}
		// TARGET_CRASH plays at 2% of game time scale. Otherwise the animator follows game time
		// scale only while an SP skill plays; at other times motionSpeed replaces it.
		switch (this.m_damageAction)
		{
		case ActionControllerScript.DAMAGE_ACTION.TARGET_CRASH:
			this.m_animator.speed = 0.02f * GlobalGameTimeManager.Instance.TimeScale;
			break;
		default:
			this.m_animator.speed = GlobalGameTimeManager.Instance.TimeScale;
			if (!this.isSPSkillPlaying)
			{
				this.m_animator.speed = this.motionSpeed;
			}
			break;
		}
		// At zero or negative game time scale nothing moves or changes state; effects still
		// update, but only when Unity's Time.timeScale is also 0.
		if (GlobalGameTimeManager.Instance.TimeScale <= 0f)
		{
			if (Time.timeScale == 0f)
			{
				this.UpdateEffect();
			}
		}
		else
		{
			// Gravity defaults on each frame; off ground stages a unit at or below y = 0 is pinned
			// to y = 0 with gravity off.
			this.m_isGravity = true;
			if (MissionManager.Ref != null)
			{
				if (PhotonStageManager.Ref.IsGround)
				{
					// A unit below y = -1 on a ground stage is moved back. Up to 8 random spots
					// are tried at 1.3 or 2.6 units from the origin in a random direction,
					// flattened to y = 0 and pushed into the room when a battlefield is active;
					// the first spot passing the position check is used. If none passes the
					// position is left as is, and movement stops either way.
					if (base.transform.position.y <= -1f)
					{
						GameObject playerObject = MissionManager.Ref.PlayerObject;
						// With no player object the unit is ghosted, and its own position is used
						// as the origin.
						if (playerObject == null)
						{
							this.ForceGhost();
						}
						// Without a player object the unit's own position is used as the origin.
						Vector3 origin = (playerObject != null) ? playerObject.transform.position : base.transform.position;
						// Player units use the active battlefield position, or else the centre of
						// room 0 converted from chip coordinates.
						if (this.IsPlayer)
						{
							if (PhotonStageManager.Ref.CheckActiveBattleField())
							{
								origin = PhotonStageManager.Ref.GetBattleFieldPosition();
							}
							else
							{
								Vector2 centerFloat = PhotonStageManager.Ref.GetRoomInfo(0).m_centerFloat;
								origin = PhotonStageManager.Ref.ChipToWorldPositoin(centerFloat.x, centerFloat.y);
							}
						}
						for (int i = 0; i < 8; i++)
						{
							Vector3 vector = origin;
							float d = (float)UnityEngine.Random.Range(1, 3) * 1.3f;
							vector += Quaternion.AngleAxis((float)UnityEngine.Random.Range(0, 360), Vector3.up) * new Vector3(0f, 2f, d);
							vector.y = 0f;
							if (PhotonStageManager.Ref.CheckActiveBattleField())
							{
								vector = PhotonStageManager.Ref.RoomInForce(MissionManager.Ref.NowStageProgressRoomNo, vector, this.CharacterColliderRadius);
							}
							if (PhotonStageManager.Ref.CheckUnitPositionError(this, vector) >= 0f)
							{
								base.transform.position = vector;
								break;
							}
						}
						this.StopMove();
					}
				}
				else if (base.transform.position.y > 0f)
				{
					this.m_isGravity = true;
				}
				else
				{
					base.transform.position = new Vector3(base.transform.position.x, 0f, base.transform.position.z);
					this.m_isGravity = false;
				}
			}
			// Non-boss enemies are ghosted when at least a constant table distance from the player
			// while no battlefield is active.
			if (this.IsEnemy && !PhotonStageManager.Ref.CheckActiveBattleField() && !this.isBoss && !this.isExBoss && PilotPlayer.PlayerController != null)
			{
				Vector3 toPlayer = PilotPlayer.PlayerController.transform.position - base.transform.position;
				if (toPlayer.magnitude >= CsvbManager.ActionConstData[244].m_valueF)
				{
					this.ForceGhost();
				}
			}
			this.UpdateLookAtSPSkillTargetMonitoring();
			this.TriggeringCheck(ActionControllerScript.GenerationTiming.StartOnce, null);
			if (this.isExBoss)
			{
				StorageData.m_bossHPCurrent = this.m_currentHitPoint;
			}
			// The stun wait counts down in scaled time; once it reaches or passes zero the next
			// frame sets it to exactly 0.
			if (this.m_HitDamageAddStunValCurrentWaitTime > 0f)
			{
				this.m_HitDamageAddStunValCurrentWaitTime -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
			}
			else
			{
				this.m_HitDamageAddStunValCurrentWaitTime = 0f;
			}
			// Remote copies first apply received state with SyncronizeUpdate, then run the shared
			// per-frame updates.
			if (this.m_photonView != null && !this.m_photonView.isMine)
			{
				this.SyncronizeUpdate();
				this.UpdateEffect();
				this.UpdateStatusUp();
				this.HoldUpdate();
				this.DownValueUpdate();
				this.UIUpdate();
				this.StepIntoUpdate();
				this.AvoidanceUpdate();
				// In this branch, a non-ghost unit at zero or fewer hit points is forced into
				// DAMAGE unless it is appearing or retreating.
				switch (this.CurrentMoveState)
				{
				case ActionControllerScript.MOVE_STATE.APPEAR:
				case ActionControllerScript.MOVE_STATE.RETREAT:
					break;
				default:
					if (!this.m_isGhost && this.CurrentHitPoint <= 0)
					{
						this.CurrentMoveState = ActionControllerScript.MOVE_STATE.DAMAGE;
					}
					break;
				}
				// SP_ACTION and SP_TO_STRIKERS_BURST_BEFORE_WAIT share SPActionUpdate; states not
				// listed run no state update.
				switch (this.CurrentMoveState)
				{
				case ActionControllerScript.MOVE_STATE.STAY:
					this.StayUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.APPEAR:
					this.AppearUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.RETREAT:
					this.RetreatUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.UNMOVED:
					this.UnmovedUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.RUN:
					this.MoveUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.DASH:
					this.DashUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.STEP:
					this.StepUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.JUMP:
					this.JumpUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
					this.AttackTurnUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.DAMAGE:
					this.DamageActionUpdate();
					break;
				case ActionControllerScript.MOVE_STATE.SP_ACTION:
				case ActionControllerScript.MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
					this.SPActionUpdate();
					break;
				}
				this.UpdateSaberMove();
				this.SPSkillUpdate();
				this.UpdateDelayFireEnable();
				// Returning here keeps remote copies out of gravity, CharacterController movement,
				// space clamping and SendSyncronizeData.
				return;
			}
			// The owning copy runs the same updates in the same order, without SyncronizeUpdate
			// and without the hit-point check of the remote branch.
			this.UpdateEffect();
			this.UpdateStatusUp();
			this.HoldUpdate();
			this.DownValueUpdate();
			this.UIUpdate();
			this.StepIntoUpdate();
			this.AvoidanceUpdate();
			switch (this.CurrentMoveState)
			{
			case ActionControllerScript.MOVE_STATE.STAY:
				this.StayUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.APPEAR:
				this.AppearUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.RETREAT:
				this.RetreatUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.UNMOVED:
				this.UnmovedUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.RUN:
				this.MoveUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.DASH:
				this.DashUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.STEP:
				this.StepUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.JUMP:
				this.JumpUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.ATTACK_TURN:
				this.AttackTurnUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.DAMAGE:
				this.DamageActionUpdate();
				break;
			case ActionControllerScript.MOVE_STATE.SP_ACTION:
			case ActionControllerScript.MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
				this.SPActionUpdate();
				break;
			}
			this.UpdateSaberMove();
			this.SPSkillUpdate();
			this.UpdateDelayFireEnable();
			// Gravity lowers vertical velocity in scaled time, e.g. gravity 20, deltaTime 0.016
			// and scale 1 drop it by 0.32 this frame.
			if (this.m_isGravity)
			{
				this.m_moveDirection.y = this.m_moveDirection.y - this.m_gravity * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
			Vector3 moveDelta = this.m_moveDirection * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			if (this.m_controller.enabled)
			{
				this.m_controller.Move(moveDelta);
			}
			// m_isRising comes from this frame's delta, even when the controller is disabled and
			// did not move.
			this.m_isRising = (moveDelta.y > 0f);
			if (this.m_restIntervalDashTime > 0f)
			{
				this.m_restIntervalDashTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
			// Aim yaw and pitch are copied from ActionAiming every frame.
			this.m_shotDeg = this.m_actionAiming.Yaw;
			this.m_heightAim = this.m_actionAiming.Pitch;
			// On right-scrolling space stages, team 1 units are clamped to the camera's move rect,
			// whose y range limits world z.
			if (PhotonStageManager.Ref.IsSpace && PhotonStageManager.Ref.m_RightScrollSpace && this.m_playerTeam == 1)
			{
				Vector3 position = base.transform.position;
				Rect spaceMoveRect = PlayerCamera.GetSpaceMoveRect;
				position.x = Mathf.Clamp(position.x, spaceMoveRect.xMin, spaceMoveRect.xMax);
				position.z = Mathf.Clamp(position.z, spaceMoveRect.yMin, spaceMoveRect.yMax);
				base.transform.position = new Vector3(position.x, position.y, position.z);
			}
			// Sync data is sent last, after all movement this frame has been applied.
			this.SendSyncronizeData();
		}
	}

	public static void EffectResourcesLoad()
	{
	}
}
