using UnityEngine;

/// <summary>
/// Moves a partner unit: it follows the leading unit until it has a target, then runs the attack
/// pattern against that target. Shooting stays with PilotPlayer.
/// </summary>
public class PartnerAIScript
{
	private ActionControllerScript m_controllMS;
	private Transform m_followMS;		// 追従する機体
	private Transform m_attackTarget;	// 攻撃対象

	public NPCAIScript FollowPatternAI;
	public NPCAIScript AttackPatternAI;
	public NPCAIParameter AIparam;
	public MissionManager.MSRangeType PilotPriorityTargetType;

	public PartnerAIScript()
	{
	}

	public void Init(ActionControllerScript controll_ms)
	{
		m_controllMS = controll_ms;
		m_followMS = null;
		m_attackTarget = null;
	}

	/// <summary>
	/// Back to following the unit given last.
	/// </summary>
	public void FollowTarget()
	{
		m_attackTarget = null;
		if (AttackPatternAI != null) {
			AttackPatternAI.TaskInit();
		}
		if (FollowPatternAI != null) {
			FollowPatternAI.TaskInit();
			FollowPatternAI.UpdateTarget(m_followMS);
		}
	}

	/// <summary>
	/// Follows follow_ms, as the follow_no-th unit behind it.
	/// </summary>
	public void FollowTarget(Transform follow_ms, int follow_no)
	{
		m_followMS = follow_ms;
		FollowTarget();
	}

	public void AttackTarget(Transform target)
	{
		if (target == null) {
			FollowTarget();
			return;
		}
		if (m_attackTarget != target && AttackPatternAI != null) {
			AttackPatternAI.TaskInit();
		}
		m_attackTarget = target;
		if (AttackPatternAI != null) {
			AttackPatternAI.UpdateTarget(target);
		}
	}

	public void Update()
	{
		if (m_controllMS == null) {
			return;
		}
		// A target that has gone (destroyed or hidden) sends the partner back to its leader.
		if (m_attackTarget != null && !m_attackTarget.gameObject.activeInHierarchy) {
			FollowTarget();
		}
		if (m_attackTarget != null && AttackPatternAI != null) {
			AttackPatternAI.Update();
		}
		else if (FollowPatternAI != null && m_followMS != null && m_followMS != m_controllMS.transform) {
			FollowPatternAI.Update();
		}
	}
}
