/*
 * Steers a funnel toward its target each frame by turning its heading a capped angle and stepping
 * along it, then calls the finish callback while within reach. Init seeds the heading; each Update
 * then drops a target with no hit points left, moves, orients and tests arrival, in that order.
 */
using UnityEngine;

// 追尾
public class FunnelTaskHoming : FunnelTask
{
	private bool m_isTargetingRota;
	private Vector3 m_toTargetRota;

	public FunnelTaskHoming( Funnel funnel, float move_speed, float rota_speed, bool is_targeting_rota, FunnelTask.CallBack finished_cb = null )
		: base( funnel, move_speed, rota_speed, finished_cb )
	{
		m_isTargetingRota = is_targeting_rota;
	}


	public override void Init()
	{
		base.Init();

		// RotateTowards with a zero magnitude delta keeps this unit length, so the 5-unit
		// look-ahead below stays 5 units.
		m_toTargetRota = m_transform.forward;
	}


	public override void Update()
	{
		base.Update();


		UpdateTarget();
		HomingMove();
		TargetingRota();


		// 到着
		if( this.IsReached() == true )
		{
			if( m_finishedCB != null )
			{
				m_finishedCB();
			}
		}

	}


	// ターゲットの更新
	private void UpdateTarget()
	{
		if( m_target == null || m_targetAc == null )
		{
			return;
		}

		// After clearing, HomingMove steers along m_acTransform's forward and IsReached stays
		// false.
		if( m_targetAc.CurrentHitPoint <= 0 )
		{
			m_target    = null;
			m_targetAc  = null;
		}
	}


	// 移動
	private void HomingMove()
	{
		float rota_update_value = m_rotaSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

		Vector3 to_dir = m_acTransform.forward;

		if( m_target != null )
		{
			// ターゲットに向かう
			Vector3 enemy_pos = m_target.position + ( Vector3.up * m_targetAc.CharacterColliderHeight / 2f );
			to_dir = enemy_pos - m_transform.position;
		}

		// Turns at most rota_update_value radians; rotation speed 3, a 0.02 s frame and time scale
		// 1 give 0.06 rad.
		m_toTargetRota = Vector3.RotateTowards( m_toTargetRota, to_dir, rota_update_value, 0f );


		// 前に進む
		float move_value = m_moveSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		// MoveTowards stops at this point, capping a step at 5 units; speed 10, 0.02 s and scale 1
		// advance 0.2.
		Vector3 forward_dest_pos = m_transform.position + (m_toTargetRota * 5f);
		m_transform.position = Vector3.MoveTowards( m_transform.position, forward_dest_pos, move_value );
	}


	// ターゲット方向に向く
	private void TargetingRota()
	{
		if( m_isTargetingRota == true )
		{
			m_transform.rotation = Quaternion.LookRotation( m_toTargetRota );
		}
		else
		{
			m_transform.rotation = Quaternion.LookRotation( m_acTransform.forward );
		}
	}


	// 着弾しているか
	private bool IsReached()
	{
		if( m_target == null )
		{
			return false;
		}

		// Measured to the aimed point, half the collider height above the target's pivot.
		Vector3 aim_pos = m_target.position + ( Vector3.up * m_targetAc.CharacterColliderHeight / 2f );
		float dist = Vector3.Distance( aim_pos, m_transform.position );

		const float REACH_DIST = 0.1f;
		if( dist <= REACH_DIST )
		{
			// 一定距離まで近付けば到着している
			return true;
		}

		return false;
	}

}
