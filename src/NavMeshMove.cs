/*
 * Drives this object's NavMeshAgent toward m_target, re-aiming every frame so it follows a moving
 * target.
 */
using UnityEngine;

public class NavMeshMove : MonoBehaviour
{
    public GameObject m_target;

    void Start()
    {
        if (m_target == null)
        {
            return;
        }

        //自身のナビメッシュエージェントで経路を計算し
        //目的地に向かって移動を開始するように命令する
        GetComponent<NavMeshAgent>().SetDestination(m_target.transform.position);
    }

    void Update()
    {
        // Re-aiming stops while the agent is disabled.
        if (!GetComponent<NavMeshAgent>().enabled)
        {
            return;
        }

        if (m_target != null)
        {
            GetComponent<NavMeshAgent>().SetDestination(m_target.transform.position);
        }
    }
}
