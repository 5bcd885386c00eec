/*
 * Plans a way to a target around obstacles, doing one step per frame as a small state machine.
 * SetTarget makes the target the only waypoint and starts planning. Update runs
 * GetTargetPositionWithFieldAI each frame until it returns true, then goes back to Standby. Each
 * time an obstacle blocks the straight line, a planning pass finds the passage centres to the
 * right and left of the hit point and inserts the nearer one as the new first waypoint. Casting
 * then starts again toward that waypoint. GetNextPath gives out waypoints only in Standby and
 * drops the first one once the unit is within the arrival radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class EasyNavi : MonoBehaviour
{

    public enum Task
    {
        Standby,
        Calculating,
        RightCheck,
        LeftCheck,
    }

    //----------------------------------
    // 定数的なもの
    //----------------------------------
    // 移動位置間隔
    float m_arrivalRadius = 1.0f;

    //----------------------------------
    // LOCAL MEMBER VALIABLE
    //----------------------------------
    List<Vector3> m_autoMovePath = new List<Vector3>();
    Task m_task;
    Vector3 m_rayStart;
    Vector3 m_hitPosition;
    Vector3 m_rayDirection;
    Vector3 m_centerR;
    Vector3 m_centerL;
    /// <summary>
    /// 100000 marks a side where no passage was found.
    /// </summary>
    float m_lengthR = 100000;
    float m_lengthL = 100000;


    public void SetTarget(Vector3 targetPosition)
    {
        Reset();
        m_autoMovePath.Add(targetPosition);
        m_task = Task.Calculating;
    }

    /// <summary>
    /// 計算中かどうか
    /// </summary>
    public bool isCalculating
    {
        get
        {
            return m_task != Task.Standby;
        }
    }

    /// <summary>
    /// 次の位置をとってくる
    /// </summary>
    public bool GetNextPath(ref Vector3 nextPath, float arrivalRarius = 1)
    {
        // The ref value is left unchanged whenever false is returned.
        if (isCalculating) { return false; }

        if (m_autoMovePath.Count <= 0) { return false; }
        // 次の位置を受け取る
        nextPath = m_autoMovePath[0];

        // 機体の位置との距離
        Vector3 vect = nextPath - transform.position;
        vect.y = 0;
        float dist = vect.magnitude;
        // 到着圏内であれば削除
        if (dist <= arrivalRarius) { m_autoMovePath.RemoveAt(0); }

        return true;
    }



    public void Reset()
    {
        m_task = Task.Standby;
        m_autoMovePath.Clear();
    }

    //=======================================================================
    // Use this for initialization
    void Start()
    {
        Reset();
    }

    // Update is called once per frame
    void Update()
    {
        // 計算中
        if (m_task != Task.Standby)
        {
            // Radius 0 makes each SphereCast act as a thin ray.
            if (GetTargetPositionWithFieldAI(ref m_autoMovePath, transform.position, 0))
            {
                m_task = Task.Standby;
            }
        }
    }

    // rayRadius = 半径引数(0ならRAY)
    public bool GetTargetPositionWithFieldAI(ref List<Vector3> pathList, Vector3 myPos, float rayRadius)
    {
        float radius = rayRadius;
        int layer = LayerMask.GetMask("Map", "Obstacle", "Hill Obstacle");

        switch (m_task)
        {
            // 計算開始
            case Task.Calculating:
                {
                    // Needs at least one waypoint; SetTarget guarantees this.
                    Vector3 pathTarget = pathList[0];
                    Vector3 m_goalVec = pathTarget;
                    float	adjustY = myPos.y;
                    m_rayStart = new Vector3(myPos.x, adjustY, myPos.z);
                    // Flat and not normalized, so its length limits the cast to the distance to
                    // the waypoint.
                    m_rayDirection = m_goalVec - myPos;
                    m_rayDirection.y = 0;

                    RaycastHit hit;
                    if (Physics.SphereCast(m_rayStart, radius, m_rayDirection
                        , out hit, m_rayDirection.magnitude, layer))
                    {
                        // Pushes the hit point 0.2 into the obstacle, against its normal, so the side
                        // rays start inside it and do not hit it: the way back from the far wall
                        // stops at the obstacle's side.
                        hit.point -= hit.normal * 0.2f;
                        m_hitPosition = hit.point;
                        Debug.DrawLine(m_rayStart, m_hitPosition);
                        m_task = Task.RightCheck;
                        m_lengthR = m_lengthL = 100000;
                        return false;
                    }
                }
                break;

            // 右チェック
            case Task.RightCheck:
                {
                    // Turned 90° about y and normalized, since GetCenterOfWay uses its own length
                    // of 100.
                    m_rayDirection = (Quaternion.Euler(0, 90, 0) * m_rayDirection);
                    m_rayDirection = m_rayDirection.normalized;
                    if (GetCenterOfWay(m_hitPosition, m_rayDirection, 100, radius, layer, out m_centerR))
                    {
                        m_lengthR = (m_centerR - m_rayStart).magnitude;
                    }
                    m_task = Task.LeftCheck;
                }
                return false;

            // 左チェック
            case Task.LeftCheck:
                {
                    // The opposite of the right-hand direction.
                    m_rayDirection *= -1;
                    if (GetCenterOfWay(m_hitPosition, m_rayDirection, 100, radius, layer, out m_centerL))
                    {
                        m_lengthL = (m_centerL - m_rayStart).magnitude;
                    }
                    // どちらも存在しない
                    if (m_lengthR >= 100000 && m_lengthL >= 100000)
                    {
						// With no passage on either side, the path is left unchanged and true ends
						// planning, so the unit heads straight for the waypoint.
						Debug.LogError("通路移動で次の移動目標までに障害物があり、障害物の左右に移動を試みましたが目標となる壁などがなかったため、そのまま直進させます。"
							+ "\nクエストID : " + PhotonStageManager.Ref.m_questData.m_no
						    + "\n移動目標の座標 : " + pathList[0] + "\n機体の座標 : " + myPos + "\n障害物の座標 : " + m_hitPosition);
                        m_task = Task.Calculating;
                        return true;
                    }
                    // 障害物を避けて右か左かを判断
                    else if (m_lengthR <= m_lengthL)
                    {
                        // The nearer centre wins and ties go right; the next Calculating pass
                        // casts toward it, which repeats until the line is clear.
                        pathList.Insert(0, m_centerR);
                    }
                    else
                    {
                        pathList.Insert(0, m_centerL);
                    }
                }
                m_task = Task.Calculating;
                return false;
        }
        // No obstacle on the line: planning is done and Update sets Standby.
        m_task = Task.Calculating;
        return true;
    }
    /// <summary>
    /// 通り道の座標をとってくる
    /// </summary>
    static bool GetCenterOfWay(Vector3 rayStart, Vector3 direction, float length, float radius, int layer, out Vector3 center)
    {
        center = Vector3.zero;
        Debug.DrawRay(rayStart, direction);
        RaycastHit hit;
        // Casts out to a wall and then back from that hit point; the centre is the midpoint of the
        // two hits, for example 7 for hits at x=10 and x=4. Returns false if either cast misses.
        if (Physics.SphereCast(rayStart, radius, direction, out hit, length, layer))
        {
            direction *= -1;
            RaycastHit hit2;
            if (Physics.SphereCast(hit.point, radius, direction, out hit2, length, layer))
            {
                center = (hit.point + hit2.point) * 0.5f;
                Debug.DrawLine(hit.point, hit2.point);
                return true;
            }
        }
        return false;
    }
}
