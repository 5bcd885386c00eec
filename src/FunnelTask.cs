/*
 * Per-frame movement steps for a single Funnel. The FunnelTask base caches the funnel's transform,
 * its target, the target's ActionControllerScript and the owning actor's transform, and subclasses
 * override Update to move and turn the funnel toward a goal. FunnelTaskAnimPosition follows a
 * given node, and FunnelTaskFlatPosition holds a slot beside the actor. Both can aim at the
 * target's middle, and both invoke the finished callback on every frame the goal is reached.
 */
using UnityEngine;

public class FunnelTask
{
    public delegate void CallBack();

    protected Funnel m_funnel;
    protected Transform m_transform;
    protected Transform m_target;
    protected Transform m_acTransform;
    protected ActionControllerScript m_targetAc;
    protected float m_moveSpeed;
    protected float m_rotaSpeed;
    protected CallBack m_finishedCB;

    /// <summary>
    /// Reads the target from the funnel once; later changes need the Target setter to keep
    /// m_targetAc in step.
    /// </summary>
    public FunnelTask(Funnel funnel, float move_speed, float rota_speed, CallBack finished_cb = null)
    {
        m_funnel = funnel;
        m_transform = funnel.transform;
        m_target = funnel.Target;
        m_acTransform = funnel.ActionController.transform;
        if (m_target != null)
        {
            m_targetAc = m_target.GetComponent<ActionControllerScript>();
        }
        else
        {
            m_targetAc = null;
        }

        m_moveSpeed = move_speed;
        m_rotaSpeed = rota_speed;
        m_finishedCB = finished_cb;
    }

    /// <summary>
    /// Setting the target also refreshes the cached controller, or clears it for a null target.
    /// </summary>
    public Transform Target
    {
        get
        {
            return m_target;
        }
        set
        {
            m_target = value;
            if (m_target != null)
            {
                m_targetAc = m_target.GetComponent<ActionControllerScript>();
            }
            else
            {
                m_targetAc = null;
            }
        }
    }

    public virtual void Init()
    {
    }

    public virtual void Update()
    {
    }
}

public class FunnelTaskAnimPosition : FunnelTask
{
    private Transform m_followNode;
    private bool m_isTargetingRota;

    private Vector3 m_toPos;
    private Vector3 m_toRota;


    public FunnelTaskAnimPosition(Funnel funnel, float move_speed, float rota_speed, Transform follow_node, bool is_targeting_rota, CallBack finished_cb = null)
        : base(funnel, move_speed, rota_speed, finished_cb)
    {
        m_followNode = follow_node;
        m_isTargetingRota = is_targeting_rota;
    }

    /// <summary>
    /// The callback runs on each frame the goal is met, not only the first.
    /// </summary>
    public override void Update()
    {
        base.Update();

        FollowMove();
        TargetingRota();

        if(IsReached() == true && m_finishedCB != null)
        {
            m_finishedCB();
        }
    }

    private void FollowMove()
    {
        if (m_followNode == null)
        {
            return;
        }

        if (m_transform == null)
        {
            return;
        }

        m_toPos = m_followNode.position;

        // Speed is in units per second of game time; MoveTowards never overshoots the node.
        float moveSpeed = m_moveSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        m_transform.position = Vector3.MoveTowards(m_transform.position, m_toPos, moveSpeed);
    }

    private void TargetingRota()
    {
        float rotaSpeed = m_rotaSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

        // Aims at the target's middle only when targeting rotation is enabled; otherwise it
        // matches the follow node's facing.
        if (m_target != null && m_isTargetingRota == true)
        {
            Vector3 targetPos = m_target.position + Vector3.up * m_targetAc.CharacterColliderHeight / 2f;
            m_toRota = targetPos - m_transform.position;
        }
        else
        {
            m_toRota = m_followNode.forward;
        }

        // Turns at most rotaSpeed radians per frame toward the goal direction; a maxMagnitudeDelta
        // of 0 keeps the forward vector's length.
        Vector3 lookToward = Vector3.RotateTowards(m_transform.forward, m_toRota, rotaSpeed, 0f);
        m_transform.rotation = Quaternion.LookRotation(lookToward);
    }

    /// <summary>
    /// Reached means within 0.1 units of the goal, with the forward vector within 0.1 of the unit
    /// goal direction, which is about 5.7 degrees.
    /// </summary>
    private bool IsReached()
    {
        float distance = Vector3.Distance(m_toPos, m_transform.position);
        float lookToward = Vector3.Distance(m_toRota.normalized, m_transform.forward);
        return distance <= 0.1f && lookToward <= 0.1f;
    }
}

public class FunnelTaskFlatPosition : FunnelTask
{
    private int m_followPosNo;
    private float m_followLength;
    private bool m_isFollowLeft;
    private float m_followRate;

    private Vector3 m_toPos;
    private Vector3 m_toRota;

    /// <summary>
    /// Even slot numbers go left with a negative rate and odd ones right: slot 0 gives -1, 1 gives
    /// 1.5, 2 gives -2 and 3 gives 2.5, each then multiplied by follow_length.
    /// </summary>
    public FunnelTaskFlatPosition(Funnel funnel, float move_speed, float rota_speed, int follow_pos_no, float follow_length, CallBack finished_cb = null)
        : base(funnel, move_speed, rota_speed, finished_cb)
    {
        m_followPosNo = follow_pos_no;
        m_followLength = follow_length;
        m_isFollowLeft = follow_pos_no % 2 == 0;
        m_followRate = follow_pos_no / 2f + 1f;
        m_followRate *= (m_isFollowLeft == true)? -1f : 1f;
    }

    public override void Update()
    {
        base.Update();

        FollowMove();
        TargetingRota();

        if(IsReached() == true && m_finishedCB != null)
        {
            m_finishedCB();
        }
    }

    private void FollowMove()
    {
        if (m_acTransform == null)
        {
            return;
        }

        if (m_transform == null)
        {
            return;
        }

        m_toPos = m_acTransform.position;
        // The goal is the actor's position, moved sideways along its right axis by length times
        // rate and raised 2 units, so the slot travels with the actor.
        m_toPos += m_acTransform.right * m_followLength * m_followRate + Vector3.up * 2f;

        float moveSpeed = m_moveSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        m_transform.position = Vector3.MoveTowards(m_transform.position, m_toPos, moveSpeed);
    }

    private void TargetingRota()
    {
        float rotaSpeed = m_rotaSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

        // Without a target, the funnel turns to face the actor's forward.
        if (m_target != null)
        {
            Vector3 targetPos = m_target.position + Vector3.up * m_targetAc.CharacterColliderHeight / 2f;
            m_toRota = targetPos - m_transform.position;
        }
        else
        {
            m_toRota = m_acTransform.forward;
        }

        Vector3 lookToward = Vector3.RotateTowards(m_transform.forward, m_toRota, rotaSpeed, 0f);
        m_transform.rotation = Quaternion.LookRotation(lookToward);
    }

    /// <summary>
    /// Same test as the node-following task: 0.1 units of distance and about 5.7 degrees of
    /// heading.
    /// </summary>
    private bool IsReached()
    {
        float distance = Vector3.Distance(m_toPos, m_transform.position);
        float lookToward = Vector3.Distance(m_toRota.normalized, m_transform.forward);
        return distance <= 0.1f && lookToward <= 0.1f;
    }
}
