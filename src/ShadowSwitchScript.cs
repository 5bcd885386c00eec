/*
 * Keeps the attached ShadowReceiver enabled only while the object keeps being rendered:
 * OnWillRenderObject sets a flag that the next Update consumes to enable the receiver, and an
 * Update without that flag disables it.
 */
using UnityEngine;

public class ShadowSwitchScript : MonoBehaviour
{

    private bool m_receiveOn;
    private ShadowReceiver m_shadowReceiver;

    void Start()
    {
        m_receiveOn = false;

        if (GetComponent<ShadowReceiver>())
        {
            m_shadowReceiver = GetComponent<ShadowReceiver>();
        }
    }

    void Update()
    {

        if (m_shadowReceiver)
        {
            if (m_receiveOn == false)
            {
                if (m_shadowReceiver.enabled)
                {
                    m_shadowReceiver.enabled = false;
                }

                return;
            }
            else if (m_receiveOn == true)
            {
                m_shadowReceiver.enabled = true;
                // Clearing the flag turns the receiver off in the first Update after rendering
                // stops.
                m_receiveOn = false;
            }
        }
    }

    void OnWillRenderObject()
    {
        m_receiveOn = true;
    } 
}
