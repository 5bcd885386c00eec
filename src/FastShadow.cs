/*
 * Draws a looping shadow effect under the object each frame, with a ripple effect shown while it
 * is over water. The shadow sits at height 0, or just above the water level set through
 * SetWaterInfo. Start creates both effects, and Update then moves them. Update does nothing while
 * the burst movie plays or on space-style maps. The shadow's scale is m_scale * m_scaleRate, and
 * it is reapplied only when that value changes.
 */
using UnityEngine;

public class FastShadow : MonoBehaviour
{
	private Transform m_transform = null;
	private EffectObject m_effect = null;
	private EffectObject m_rippleEffect = null;
	public float m_scaleRate = 0.05f;
	private float m_scale = 1f;
	private float m_setScale = 0f;

	private bool m_waterFlag = false;
	private float m_waterY = 0f;

	/// <summary>
	/// Both values are only stored here and are read on the next Update.
	/// </summary>
	public void SetWaterInfo(bool waterFlag, float waterY)
	{
		m_waterFlag = waterFlag;
		m_waterY = waterY;
	}

	private void Start()
	{
		m_transform = transform;

		m_effect = EffectObject.Create(gameObject, "FastShadow");
		m_rippleEffect = EffectObject.Create(gameObject, "effRipple");
		// The ripple is parented to the shadow at its local origin, so it follows the shadow's
		// position and scale.
		m_rippleEffect.ObjectTransform.parent = m_effect.ObjectTransform;
		m_rippleEffect.ObjectTransform.localPosition = new Vector3(0f, 0f, 0f);
	}

	private void Update()
	{
		if (null == MissionManager.Ref) return;

		// ストライカーズバーストの演出が再生されている間は何もしない
		if (MissionManager.Ref.missionState == MissionManager.MissionState.StrikersBurst &&
			MissionManager.Ref.StrikersBurst.CheckPlayingMovie())
		{
			return;
		}

		if (PhotonStageManager.Ref.m_questData != null)
		{
			if ((MapSettingInfo.MakeType)PhotonStageManager.Ref.m_questData.m_mapStyle == MapSettingInfo.MakeType.Space)
			{
				return;
			}
		}

		Vector3 p = m_transform.position;
		Vector3 pos = new Vector3(p.x, 0f, m_transform.position.z);

		if (m_waterFlag)
		{
			// For example, water at 2 puts the shadow at 2.01, just above the surface instead of
			// at 0.
			pos.y = m_waterY + 0.01f;
			m_rippleEffect.PlayLoop();
		}
		else
		{
			m_rippleEffect.Stop();
		}

		float s = m_scale * m_scaleRate;

		// With the defaults this is 1 * 0.05 = 0.05. m_setScale starts at 0, so the first Update
		// always applies the scale. Z is kept at 1.
		if (m_setScale != s)
		{
			m_setScale = s;
			m_effect.ObjectTransform.localScale = new Vector3(m_setScale, m_setScale, 1f);
		}

		m_effect.PlayLoop(pos);
	}
}
