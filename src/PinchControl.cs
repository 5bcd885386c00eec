/*
 * Tracks a two-finger pinch as a two-state machine advanced in Update. Once two or more touches
 * appear, it stores the distance between the first two as the baseline. While two remain, it
 * refreshes the current distance each frame, and when fewer remain it clears both. Other code
 * polls isPINCH and GetPinchDistance through the lazily found static Ref.
 */
using UnityEngine;

public class PinchControl : MonoBehaviour
{
    public enum PINCH_STATUS
    {
        NONE,
        PINCH,
    };

    public static PinchControl Ref // 레퍼런스 체크 후 없으면 시도 후 뱉어줌
    {
        get
        {
            if (null == m_instance)
            {
                // The scene is searched only while the cache is null, so a missing component is
                // searched for again on every access.
                m_instance = FindObjectOfType<PinchControl>();
            }
            return m_instance;
        }
    }

    private PINCH_STATUS m_pinchStatus = PINCH_STATUS.NONE;
    private float m_firstPinchDistance;
    private float m_currentPinchDistance;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_pinchStatus)
        {
            case PINCH_STATUS.NONE:
                {
                    if (Input.touchCount >= 2)
                    {
                        m_pinchStatus = PINCH_STATUS.PINCH;

                        Touch finger_0 = Input.GetTouch(0);
                        Touch finger_1 = Input.GetTouch(1);
                        m_firstPinchDistance = (finger_0.position - finger_1.position).magnitude;
                    }
                }
                break;
            case PINCH_STATUS.PINCH:
                {
                    if (Input.touchCount < 2)
                    {
                        m_pinchStatus = PINCH_STATUS.NONE;
                        m_firstPinchDistance = 0;
                        m_currentPinchDistance = 0;
                    }
                    else
                    {
                        Touch finger_0 = Input.GetTouch(0);
                        Touch finger_1 = Input.GetTouch(1);
                        m_currentPinchDistance = (finger_0.position - finger_1.position).magnitude;
                    }
                }
                break;
        }
    }

    public bool isPINCH()
    {
        if (m_pinchStatus == PINCH_STATUS.PINCH)
            return true;
        else
            return false;
    }

    public float GetPinchDistance()
    {
        // Positive when the fingers have spread since the pinch began, negative when they have
        // closed; a 200 px baseline and 260 px now gives 60.
        return m_currentPinchDistance - m_firstPinchDistance;
    }


    static PinchControl m_instance = null; // 인스턴스 객체
}
