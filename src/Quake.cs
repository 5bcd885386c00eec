/*
 * Shakes the attached object's local position around a rest position captured when a shake is
 * requested, and fades the offset as the remaining time runs out. Request stores the duration, the
 * per-axis cycle times and the amplitudes, but ignores new requests while more than 10% of a
 * running shake remains. Start must run before Request, because Request reads the transform that
 * Start caches. Each LateUpdate builds a vertical cosine offset and a horizontal sine offset
 * turned about the up axis, adds them to the rest position and counts the timer down. Reset
 * restores the rest position and ends the shake.
 */
using UnityEngine;

public class Quake : MonoBehaviour
{
    #region 私有
    private float m_time;
    /// <summary>
    /// Seconds per full cycle: x for the horizontal swing, y for the vertical wave and z for
    /// turning the swing's direction.
    /// </summary>
    private Vector3 m_ampTime = Vector3.zero;
    private Vector2 m_ampMax = Vector2.zero;

    private float m_ampX;
    private float m_angle;
    private float m_rotate;

    private float m_ampY;
    private float m_th;

    private Vector3 m_baseLocalPosition = Vector3.zero;

    private float m_timer;
    private Transform m_trans;
    #endregion

    public void Request(float time, Vector3 ampTime, Vector2 ampMax)
    {
        // 残り10%を切るまでは受付しない
        if(m_time > 0)
        {
            // Fraction of the shake still to run, falling from 1 to 0; with a time of 2 and a
            // timer of 0.1 it is 0.05, so the new request is accepted.
            var t = m_timer / m_time;
            if(t > 0.1f)
            {
                return;
            }
        }

        // 小刻みに揺れるので、すぐに実施
        Reset();
        
        m_time = time;
        m_ampTime = ampTime;
        m_ampMax = ampMax;
        m_ampX = m_ampMax.x;
        m_ampY = m_ampMax.y;
        m_timer = m_time;

        // Captured only after Reset has put the object back at the old rest position, so
        // back-to-back shakes do not build up drift.
        m_baseLocalPosition.Set(m_trans.localPosition.x, m_trans.localPosition.y, m_trans.localPosition.z);
    }
    void Start ()
    {
        m_trans = transform;
        Reset();
    }
	
	void LateUpdate ()
    {
        if(m_time <= 0)
        {
            return;
        }

        // タイムアップ調整
        Vector3 newPos = default(Vector3);
        // Scales both amplitudes, so the offset shrinks linearly to zero as the timer runs down.
        var rate = m_timer / m_time;

        // Y軸はサインカーブ
        var th = Mathf.Cos(m_th * Mathf.Deg2Rad);
        th *= m_ampY * rate;
        newPos.y = th;
        // Advances the phase by 360 degrees per ampTime.y seconds; for example, an ampTime.y of
        // 0.5 at 60 frames per second adds 12 degrees each frame.
        m_th = m_th + (360.0f * Time.deltaTime) / m_ampTime.y;
        m_th = UtilityScript.RepeatAngle(m_th);

        // X/Z軸は回転軸を駆使する
        // 単発最初は、（回転値、回転速度）=（0.0f, 0.0f) 
        var angle = Mathf.Sin(m_angle * Mathf.Deg2Rad);
        angle *= m_ampX * rate;
        var tmp = Quaternion.AngleAxis(m_rotate, Vector3.up) * new Vector3(0, 0, angle);
        newPos.x = tmp.x;
        newPos.z = tmp.z;

        // 次回動作へ
        m_angle = m_angle + (360.0f * Time.deltaTime) / m_ampTime.x;
        m_angle = UtilityScript.RepeatAngle(m_angle) * rate;
        m_rotate = m_rotate + (360.0f * Time.deltaTime) / m_ampTime.z;
        m_rotate = UtilityScript.RepeatAngle(m_rotate) * rate;


        // 最終反映
        m_trans.localPosition = newPos + m_baseLocalPosition;
        m_timer -= Time.deltaTime;
        // Once the timer passes zero, Reset leaves the object at the rest position instead of the
        // last offset.
        if(m_timer <= 0)
        {
            Reset();
        }
    }

    /// <summary>
    /// Returns the object to the captured rest position if a shake is running.
    /// </summary>
    public void Reset()
    {
        if(m_time > 0)
        {
            m_trans.localPosition = m_baseLocalPosition;
        }
        m_time = 0f;
        m_th = 0f;

        m_angle = 0f;
        m_rotate = 0f;
    }
}
