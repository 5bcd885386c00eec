/*
 * A networked bullet held in a unit's pool and reused shot after shot. Create and
 * CreateWithPhotonViewID build a hidden copy through Make, give it a view id from this player's
 * range, and ask the other clients to build theirs. Each shot goes through PhotonBulletSet and
 * SetParameter, which take speed, range, hit rules and size change from the SP skill or the unit,
 * then place the bullet and show it. Update then moves and scales it and hides it when its life
 * runs out, while Hit counts hits and hides a plain bullet. The static SP shot tables are shared
 * by every bullet and keyed by the shooter's id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A networked bullet. Units keep pools of them; PhotonBulletSet (sent to every client) places one
/// at the muzzle and lets it fly, and it turns itself off at the end of its range or on a hit. The
/// unit it hits reads the values here to work out the damage and reports back through Hit.
/// </summary>
public class PhotonBullet : MonoBehaviour
{
	/// <summary>
	/// Blast values an SP skill puts on a unit's explosion bullets for a while.
	/// </summary>
	public class BlastExpAddInfo
	{
		/// <summary>
		/// BlastRange and SetupBlast use these in place of the unit's values. In SetupBlast an
		/// added damage of -1 keeps the earlier damage, but the delays and hit count always come
		/// from here.
		/// </summary>
		public float m_AddblastRange;
		public float m_AddblastDamage;
		public float m_AddfirstBlastDelay;
		public float m_AddnextBlastDelay;
		public int m_AddblastHitTime;
		public int m_AddlostBlastEnable;
	}

	/// <summary>
	/// Make treats any bullet whose name starts with this as an explosion.
	/// </summary>
	private const string EXPLOSION_NAME = "BulletExplosion";
	/// <summary>
	/// Also the shortest time an explosion lasts after its first delay.
	/// </summary>
	private const float DEFAULT_LIFE_TIME = 0.3f;		// 射程・速度の無い弾の寿命
	private const int CONTINUE_HIT_MAX = 10;			// 持続弾の最大ヒット数

	public ActionControllerScript m_actionController { get; set; }	// 弾を持つユニット
	public int m_bulletPlayerID = -1;					// 撃ったユニットのviewID
	public int m_bulletTeam = -1;
	/// <summary>
	/// Reset to -1 each time the bullet is fired.
	/// </summary>
	public int m_hitViewId = -1;						// 最後に当たったユニットのviewID
	public bool m_enableContinueHit;					// 貫通・持続弾
	/// <summary>
	/// SetGunnerNo fills this with the SP flag off; SetParameter fills it again with the flag of
	/// the shot.
	/// </summary>
	public int m_gunnerUnitParameterNoAndSpFlag = -1;
	public int m_bulletDamage;
	public Vector3 m_startVelocity;
	public UnitParameter.SaberMotion m_saberMotion = UnitParameter.SaberMotion.None;

	// SPスキルによる弾の強化
	public bool IsSpUseBulletSizeMorph;
	/// <summary>
	/// MorphScale multiplies the morph from, to and time values by these. With
	/// IsSpUseBulletSizeMorph set, it scales even when the unit's own morph flag is off.
	/// SpColliderSizeUp scales the colliders in ReverseToCollider; 1 leaves a value as it is.
	/// </summary>
	public float SpScaleUpAddFromSize = 1.0f;
	public float SpScaleUpAddToSize = 1.0f;
	public float SpScaleUpAddTime = 1.0f;
	public float SpColliderSizeUp = 1.0f;

	private bool m_enabled;
	private bool m_isExplosion;
	private bool m_isSp;
	private bool m_isPod;								// ファンネル本体(FunnelManagerが"Funnel"と名付け、動きはFunnelが持つ)
	private int m_spShotNo;								// SP中に撃った何発目か
	private int m_hitCount;
	/// <summary>
	/// Set on each firing: 1 for a plain bullet, CONTINUE_HIT_MAX for a continue-hit one, or the
	/// blast count for an explosion.
	/// </summary>
	private int m_hitCountMax = 1;
	private int m_viewId;
	private int m_fmcdUnitParamNo = -1;
	private int[] m_fmcdSpParamNo;
	private UnitParameter.PhotonBulletType m_bulletType = UnitParameter.PhotonBulletType.Gun;
	private float m_speed;
	private float m_range;
	private float m_lifeTime;
	/// <summary>
	/// Scaled time since the shot, compared with m_blastStart and m_lifeTime.
	/// </summary>
	private float m_time;
	private float m_blastStart;
	private bool m_useMorph;
	private float m_morphFrom = 1.0f;
	private float m_morphTo = 1.0f;
	private float m_morphTime;
	private Vector3 m_baseScale = Vector3.one;
	private BlastExpAddInfo m_addInfo;
	private List<Collider> m_colliders;
	/// <summary>
	/// These are shared by every bullet and keyed by the shooter's id; CountSpShot numbers SP shots
	/// with them.
	/// </summary>
	private static Dictionary<int, float> s_spShotTime = new Dictionary<int, float>();
	private static Dictionary<int, int> s_spShotCount = new Dictionary<int, int>();
	private const float SP_SHOT_GAP = 2.0f;			// これ以上空いたら別のSP
	/// <summary>
	/// Size at setup, per collider: a sphere keeps (radius, 0, 0), a box its size, and a capsule
	/// (radius, height, 0).
	/// </summary>
	private Dictionary<Collider, Vector3> m_colliderBaseSize;

	public UnitParameter.PhotonBulletType BulletType {
		// The explosion flag wins over the type the parameters set.
		get { return m_isExplosion ? UnitParameter.PhotonBulletType.Explosion : m_bulletType; }
	}

	/// <summary>
	/// For a plain bullet this turns true after its first Hit.
	/// </summary>
	public bool IsHitCountLimitOver {
		get { return m_hitCount >= m_hitCountMax; }
	}

	/// <summary>
	/// The last shot of an SP skill that ends with a last attack.
	/// </summary>
	public bool IsLastAttack {
		get {
			if (!m_isSp || m_actionController == null || m_actionController.SPSkillCSVB == null) {
				return false;
			}
			SPSkillParameter sp = m_actionController.SPSkillCSVB;
			// Shots are numbered from 0. With m_rapidTime 3 only shot 2 or later counts; with
			// m_rapidTime 0 or 1 every SP shot counts.
			return sp.m_lastSpAttack == 1 && m_spShotNo >= Mathf.Max(1, sp.m_rapidTime) - 1;
		}
	}

	public PhotonView PhotonBulletPhotonView {
		// Searches the children on every read.
		get { return GetComponentInChildren<PhotonView>(); }
	}

	#region 生成
	/// <summary>
	/// Makes a pooled, switched-off bullet for ac, with a view id of its own, and has the other
	/// clients make theirs. Explosion bullets go to the unit's explosion pool.
	/// </summary>
	public static PhotonBullet Create(string bulletName, ActionControllerScript ac, int fmcd_unit_param_no = -1, int[] fmcd_sp_param_no = null, int spSkillIndex = -1)
	{
		PhotonBullet bullet = Make(bulletName, ac, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
		if (bullet == null) {
			return null;
		}
		PhotonView acView = ac.MyPhotonView;
		// An explosion is also built locally through the unit's CreateResBulletWithViewID with the
		// same view id before the RPC is sent.
		if (bullet.m_isExplosion) {
			ac.CreateResBulletWithViewID(bulletName, bullet.m_viewId, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
			// Only the client that owns the unit's view sends the RPC, so copies built from it do
			// not send it again.
			if (acView != null && acView.isMine) {
				acView.RPC("CreateResBulletWithViewID", PhotonTargets.Others, bulletName, bullet.m_viewId, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
			}
		}
		else if (acView != null && acView.isMine) {
			acView.RPC("CreateBulletWithViewID", PhotonTargets.Others, bulletName, bullet.m_viewId, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
		}
		return bullet;
	}

	/// <summary>
	/// Create for a bullet held in the unit's extra resources; the other clients add it with AddBullet.
	/// </summary>
	public static PhotonBullet CreateWithPhotonViewID(string bulletName, ActionControllerScript ac, int fmcd_unit_param_no, int[] fmcd_sp_param_no)
	{
		PhotonBullet bullet = Make(bulletName, ac, fmcd_unit_param_no, fmcd_sp_param_no, -1);
		if (bullet == null) {
			return null;
		}
		PhotonView acView = ac.MyPhotonView;
		if (acView != null && acView.isMine) {
			acView.RPC("AddBullet", PhotonTargets.Others, bulletName, bullet.m_viewId, fmcd_unit_param_no, fmcd_sp_param_no);
		}
		return bullet;
	}

	private static PhotonBullet Make(string bulletName, ActionControllerScript ac, int fmcd_unit_param_no, int[] fmcd_sp_param_no, int spSkillIndex)
	{
		GameObject obj = EffectManager.CreateModel(bulletName, spSkillIndex, ac);
		if (obj == null) {
			return null;
		}
		PhotonBullet bullet = UtilityScript.GetAddComponent<PhotonBullet>(obj);
		bullet.m_isExplosion = bulletName.StartsWith(EXPLOSION_NAME);
		bullet.m_actionController = ac;

		PhotonView view = obj.GetComponentInChildren<PhotonView>();
		if (view == null) {
			view = obj.AddComponent<PhotonView>();
		}
		int id = AllocateViewID();
		view.viewID = id;
		// SetFmcdParam must run before SetGunnerNo, which reads m_fmcdUnitParamNo. SetupCollider
		// must run before SetEnabled so the colliders it finds are switched off too.
		bullet.SetmanualyViewId(id);
		bullet.SetFmcdParam(fmcd_unit_param_no, fmcd_sp_param_no);
		bullet.SetGunnerNo(ref bullet, ac);
		bullet.SetupCollider();
		bullet.SetEnabled(false);
		return bullet;
	}

	// A free view id of this player's range (1000 a player, as PUN numbers them).
	private static int AllocateViewID()
	{
		// For player 2 the search runs from 2999 down to 2001 and takes the first id with no view.
		// If all are taken it returns 2000. A negative player id counts as 0.
		int baseId = Mathf.Max(PhotonNetwork.player.ID, 0) * 1000;
		for (int sub = 999; sub > 0; sub--) {
			if (PhotonView.Find(baseId + sub) == null) {
				return baseId + sub;
			}
		}
		return baseId;
	}

	// Hits are found through trigger colliders tagged "Bullet"; a model without one gets a sphere.
	private void SetupCollider()
	{
		// The scale at setup; MorphScale later multiplies it.
		m_baseScale = transform.localScale;
		Collider[] cols = GetComponentsInChildren<Collider>(true);
		if (cols.Length == 0) {
			SphereCollider sphere = gameObject.AddComponent<SphereCollider>();
			sphere.radius = 0.5f;
			cols = new Collider[] { sphere };
		}
		m_colliders = new List<Collider>(cols);
		m_colliderBaseSize = new Dictionary<Collider, Vector3>();
		foreach (Collider col in m_colliders) {
			// Each collider, including one on a child, is tagged and made a trigger.
			col.gameObject.tag = "Bullet";
			SphereCollider sphere = col as SphereCollider;
			BoxCollider box = col as BoxCollider;
			CapsuleCollider capsule = col as CapsuleCollider;
			if (sphere != null) {
				sphere.isTrigger = true;
				m_colliderBaseSize[col] = new Vector3(sphere.radius, 0f, 0f);
			}
			else if (box != null) {
				box.isTrigger = true;
				m_colliderBaseSize[col] = box.size;
			}
			else if (capsule != null) {
				capsule.isTrigger = true;
				m_colliderBaseSize[col] = new Vector3(capsule.radius, capsule.height, 0f);
			}
		}
	}
	#endregion

	#region 設定
	public void SetGunnerNo(ref PhotonBullet bullet, ActionControllerScript ac)
	{
		bullet.m_actionController = ac;
		bullet.m_bulletPlayerID = ac.m_playerID;
		bullet.m_bulletTeam = ac.m_playerTeam;
		// The fmcd number is used when it is 0 or more, or when the unit has no UnitParameter, in
		// which case it may still be -1.
		int no = (bullet.m_fmcdUnitParamNo >= 0 || ac.UnitParameter == null) ? bullet.m_fmcdUnitParamNo : ac.UnitParameter.m_no;
		bullet.m_gunnerUnitParameterNoAndSpFlag = ActionControllerScript.gunnerParameterIdAddSpFlag(no, false);
	}

	public void SetmanualyViewId(int viewId)
	{
		m_viewId = viewId;
	}

	[PunRPC]
	public void SetFmcdParam(int fmcd_unit_param_no, int[] fmcd_sp_param_no)
	{
		m_fmcdUnitParamNo = fmcd_unit_param_no;
		m_fmcdSpParamNo = fmcd_sp_param_no;
	}

	/// <summary>
	/// Blast values to use instead of the unit's; null goes back to the unit's.
	/// </summary>
	public void SetAddParameterInfo(BlastExpAddInfo info = null)
	{
		m_addInfo = info;
	}

	/// <summary>
	/// Applies SpColliderSizeUp to the hit colliders.
	/// </summary>
	public void ReverseToCollider()
	{
		if (m_colliders == null) {
			return;
		}
		// With rate 1.5, a box of (1, 2, 1) becomes (1.5, 3, 1.5), and an explosion with
		// BlastRange 4 gets a radius of 6.
		float rate = SpColliderSizeUp;
		foreach (Collider col in m_colliders) {
			Vector3 size;
			if (col == null || !m_colliderBaseSize.TryGetValue(col, out size)) {
				continue;
			}
			if (col is SphereCollider) {
				// An explosion's sphere is its blast radius.
				((SphereCollider)col).radius = (m_isExplosion && BlastRange > 0f) ? BlastRange * rate : size.x * rate;
			}
			else if (col is BoxCollider) {
				((BoxCollider)col).size = size * rate;
			}
			else if (col is CapsuleCollider) {
				((CapsuleCollider)col).radius = size.x * rate;
				((CapsuleCollider)col).height = size.y * rate;
			}
		}
	}

	public bool GetEnabled()
	{
		return m_enabled;
	}

	/// <summary>
	/// Shows or hides the bullet; the root stays active so its PhotonView keeps taking RPCs.
	/// </summary>
	public void SetEnabled(bool flag)
	{
		m_enabled = flag;
		// Only direct children are switched; the root object keeps its state.
		foreach (Transform child in transform) {
			child.gameObject.SetActive(flag);
		}
		if (m_colliders != null) {
			foreach (Collider col in m_colliders) {
				if (col != null) {
					// An explosion's colliders stay off here; Update switches them on once
					// m_blastStart is reached.
					col.enabled = flag && !m_isExplosion;
				}
			}
		}
	}
	#endregion

	#region 発射
	[PunRPC]
	public void PhotonBulletSet(int team, int playerID, bool isUseSp, int slashCount, Vector3 position, Quaternion rotation, int[] effectIdx, int bulletNo)
	{
		SetParameter(team, playerID, isUseSp, slashCount, position, rotation, effectIdx, bulletNo);
	}

	/// <summary>
	/// Fires the bullet from position, facing rotation, with the unit's (or its SP skill's) values.
	/// </summary>
	public void SetParameter(int team, int playerID, bool isUseSp, int slashCount, Vector3 position, Quaternion rotation, int[] effectIdx, int bulletNo)
	{
		ActionControllerScript ac = m_actionController;
		if (ac == null) {
			// A copy with no controller finds it through the shooter's view id.
			PhotonView view = PhotonView.Find(playerID);
			if (view != null) {
				ac = m_actionController = view.GetComponentInChildren<ActionControllerScript>();
			}
		}
		m_bulletTeam = team;
		m_bulletPlayerID = playerID;
		m_isSp = isUseSp;
		// A pod is known only by its object name.
		m_isPod = (name == "Funnel");
		m_spShotNo = isUseSp ? CountSpShot(playerID) : 0;
		m_hitViewId = -1;
		m_hitCount = 0;
		m_time = 0f;

		UnitParameter unit = (ac != null) ? ac.UnitParameter : null;
		SPSkillParameter sp = (isUseSp && ac != null) ? ac.SPSkillCSVB : null;
		int no = (m_fmcdUnitParamNo >= 0) ? m_fmcdUnitParamNo : ((unit != null) ? unit.m_no : 0);
		m_gunnerUnitParameterNoAndSpFlag = ActionControllerScript.gunnerParameterIdAddSpFlag(no, isUseSp);

		// The SP skill's values win when the shot uses SP and the unit has a skill. If there is
		// neither skill nor unit, the values of the last shot stay.
		if (sp != null) {
			m_bulletType = (UnitParameter.PhotonBulletType)sp.m_bulletType;
			m_speed = sp.m_bulletSpeed;
			m_range = sp.m_bulletRange;
			m_enableContinueHit = sp.m_continueHit == 1;
			m_useMorph = sp.m_isUseBulletSizeMorph == 1;
			m_morphFrom = sp.m_bulletMorphFromSize;
			m_morphTo = sp.m_bulletMorphToSize;
			m_morphTime = sp.m_bulletMorphTime;
		}
		else if (unit != null) {
			m_bulletType = (UnitParameter.PhotonBulletType)unit.m_bulletType;
			m_speed = ac.bulletSpeed;
			m_range = ac.bulletRange;
			m_enableContinueHit = unit.m_bulletHitContinue == 1;
			m_useMorph = unit.m_isUseBulletSizeMorph == 1;
			m_morphFrom = unit.m_bulletMorphFromSize;
			m_morphTo = unit.m_bulletMorphToSize;
			m_morphTime = unit.m_bulletMorphTime;
		}
		// The unit's bullet damage, cut to a whole number; SetupBlast may scale it.
		m_bulletDamage = (ac != null) ? (int)ac.bulletDamage : 0;

		switch (m_bulletType) {
		case UnitParameter.PhotonBulletType.BeamSaber:
		case UnitParameter.PhotonBulletType.Strike:
			// Slash counts run through three motions: 1→1, 3→3, 4→1, 7→1. A count of 0 or less
			// gives None.
			m_saberMotion = (slashCount > 0) ? (UnitParameter.SaberMotion)((slashCount - 1) % 3 + 1) : UnitParameter.SaberMotion.None;
			break;
		default:
			m_saberMotion = UnitParameter.SaberMotion.None;
			break;
		}

		if (m_isExplosion) {
			SetupBlast();
		}
		else {
			m_hitCountMax = m_enableContinueHit ? CONTINUE_HIT_MAX : 1;
			// Range 30 at speed 60 (or -60) gives 0.5 s of life; zero speed or no range gives
			// DEFAULT_LIFE_TIME.
			m_lifeTime = (m_speed != 0f && m_range > 0f) ? m_range / Mathf.Abs(m_speed) : DEFAULT_LIFE_TIME;
		}

		// Melee types keep the position they already have.
		if (!IsFollowType) {
			transform.position = position;
			transform.rotation = rotation;
		}
		// Only recorded here; Update moves the bullet by forward and m_speed itself.
		m_startVelocity = IsMoveType ? transform.forward * m_speed : Vector3.zero;
		// Starts at the morph from size.
		transform.localScale = m_baseScale * MorphScale(0f);

		SetEnabled(true);
		// Colliders are resized on each shot, so a changed SpColliderSizeUp takes effect on the
		// next one.
		ReverseToCollider();

		if (effectIdx != null && ac != null) {
			ac.playMuzzleEffect(effectIdx, rotation, isUseSp);
		}
	}

	// SP shots of one unit are numbered from the first one after a pause.
	private static int CountSpShot(int playerID)
	{
		float last;
		int count = 0;
		// Shots at 10.0, 10.5 and 13.0 seconds are numbered 0, 1 and 0, since 2.5 seconds passed
		// before the last.
		if (s_spShotTime.TryGetValue(playerID, out last) && Time.time - last < SP_SHOT_GAP) {
			count = s_spShotCount[playerID] + 1;
		}
		s_spShotTime[playerID] = Time.time;
		s_spShotCount[playerID] = count;
		return count;
	}

	private float BlastRange {
		get {
			if (m_addInfo != null) {
				return m_addInfo.m_AddblastRange;
			}
			return (m_actionController != null && m_actionController.UnitParameter != null) ? m_actionController.UnitParameter.m_blastRange : 0f;
		}
	}

	// An explosion stays where it was set and hits from its first delay until its last blast.
	private void SetupBlast()
	{
		UnitParameter unit = (m_actionController != null) ? m_actionController.UnitParameter : null;
		float damage = (unit != null) ? unit.m_blastDamage : 0f;
		float first = (unit != null) ? unit.m_firstBlastDelay : 0f;
		float next = (unit != null) ? unit.m_nextBlastDelay : 0f;
		int times = (unit != null) ? unit.m_blastHitTime : 1;
		SPSkillParameter sp = (m_isSp && m_actionController != null) ? m_actionController.SPSkillCSVB : null;
		// An SP blast damage of -1 keeps all of the unit's blast values.
		if (sp != null && sp.m_blastDamage != -1.0f) {
			damage = sp.m_blastDamage;
			first = sp.m_firstBlastDelay;
			next = sp.m_nextBlastDelay;
			times = sp.m_blastHitTime;
		}
		if (m_addInfo != null) {
			damage = (m_addInfo.m_AddblastDamage == -1.0f) ? damage : m_addInfo.m_AddblastDamage;
			first = m_addInfo.m_AddfirstBlastDelay;
			next = m_addInfo.m_AddnextBlastDelay;
			times = m_addInfo.m_AddblastHitTime;
		}
		if (damage > 0f) {
			// A damage of 100 with a rate of 1.5 gives 150. A tiny rate still gives at least 1,
			// and a rate of 0 or less leaves the damage unchanged.
			m_bulletDamage = Mathf.Max(1, (int)(m_bulletDamage * damage));
		}
		m_hitCountMax = Mathf.Max(1, times);
		m_blastStart = Mathf.Max(0f, first);
		// First 0.5, next 0.2 and 3 hits give 0.5 + max(0.3, 0.6) = 1.1 s of life.
		m_lifeTime = m_blastStart + Mathf.Max(DEFAULT_LIFE_TIME, next * m_hitCountMax);
		m_enableContinueHit = m_hitCountMax > 1;
		m_speed = 0f;
	}

	// Melee types stay on the node they were put on.
	private bool IsFollowType {
		get {
			switch (m_bulletType) {
			case UnitParameter.PhotonBulletType.BeamSaber:
			case UnitParameter.PhotonBulletType.Strike:
			case UnitParameter.PhotonBulletType.ShootArmAndReturn:
				return !m_isExplosion;
			}
			return false;
		}
	}

	private bool IsMoveType {
		// Explosions, pods, melee types and bullets with zero or negative speed are not moved by
		// Update.
		get { return !m_isExplosion && !m_isPod && !IsFollowType && m_speed > 0f; }
	}

	private float MorphScale(float time)
	{
		if (!m_useMorph && !IsSpUseBulletSizeMorph) {
			return 1.0f;
		}
		float from = m_morphFrom * SpScaleUpAddFromSize;
		float to = m_morphTo * SpScaleUpAddToSize;
		float morphTime = m_morphTime * SpScaleUpAddTime;
		if (morphTime <= 0f) {
			// A morph time of 0 or less jumps straight to the to size.
			return to;
		}
		// Lerp clamps its rate, so the scale stays at the to size after the morph time. From 1 to
		// 2 over 0.5 s gives 1.5 at 0.25 s.
		return Mathf.Lerp(from, to, time / morphTime);
	}
	#endregion

	#region 着弾
	/// <summary>
	/// A unit (hitViewId) was hit; a plain bullet ends there.
	/// </summary>
	[PunRPC]
	public void Hit(int hitViewId, int damage)
	{
		m_hitViewId = hitViewId;
		m_hitCount++;
		// These kinds count the hit but stay shown until their life runs out.
		if (m_isExplosion || m_isPod || m_enableContinueHit || IsFollowType) {
			return;
		}
		SetEnabled(false);
	}

	void Update()
	{
		if (!m_enabled) {
			return;
		}
		// Movement, blast start and life all follow the global time scale, so a scale of 0 holds
		// the bullet still.
		float delta = Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		m_time += delta;

		if (m_isExplosion && m_colliders != null) {
			bool blast = m_time >= m_blastStart;
			foreach (Collider col in m_colliders) {
				if (col != null) {
					col.enabled = blast;
				}
			}
		}
		if (IsMoveType) {
			if (m_bulletType == UnitParameter.PhotonBulletType.Homing && m_actionController != null && m_actionController.ShotTarget != null) {
				Quaternion look = Quaternion.LookRotation(m_actionController.ShotTarget.position - transform.position);
				// Homing turns toward the target, covering 3·delta of the remaining angle each
				// frame.
				transform.rotation = Quaternion.Slerp(transform.rotation, look, Mathf.Clamp01(3f * delta));
			}
			transform.position += transform.forward * m_speed * delta;
		}
		transform.localScale = m_baseScale * MorphScale(m_time);

		// A pod is never hidden by its own timer.
		if (m_time >= m_lifeTime && !m_isPod) {
			SetEnabled(false);
		}
	}
	#endregion
}
