/*
 * At Start, makes the PhotonStageObject on the same object vulnerable and gives it the inspector's
 * hit points and jump-over flag.
 */
using UnityEngine;

public class FieldObjHpSetting : MonoBehaviour
{
    public int m_hp = 1000;
    public bool m_enableJump = true;			// 機体が飛び越えられるか

	void Start ()
	{
	    PhotonStageObject m_pcon = GetComponent<PhotonStageObject>();
        if (m_pcon != null)
        {
            m_pcon.m_invincible = false;
			m_pcon.SetMaxHitPoint(m_hp);
			m_pcon.m_jumpOver = m_enableJump;
        }
	}

	// Update is called once per frame
	void Update ()
	{
	    
	}
}
