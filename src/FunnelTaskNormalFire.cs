/*
 * Each Update ticks the optional companion task, fires one bullet through the funnel and then
 * calls the finish callback, so the callback follows the first shot with no arrival test.
 */
using UnityEngine;

// 通常射出
public class FunnelTaskNormalFire : FunnelTask
{
	private FunnelTask m_sameTimeTask;

	public FunnelTaskNormalFire( Funnel funnel, float move_speed, float rota_speed, FunnelTask same_time_task = null, FunnelTask.CallBack finished_cb = null )
		: base( funnel, move_speed, rota_speed, finished_cb )
	{
		m_sameTimeTask = same_time_task;
	}


	public override void Update()
	{
		base.Update();


		if( m_sameTimeTask != null )
		{
			m_sameTimeTask.Update();
		}


		// 攻撃
		Fire();


		// 到着
		if( m_finishedCB != null )
		{
			m_finishedCB();
		}
	}


	// 攻撃
	private void Fire()
	{
		m_funnel.CreateBullet();
	}
}
