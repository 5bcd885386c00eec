/*
 * Calls m_cb once after the object has been held pressed for m_duration seconds and records the
 * calling instance in m_current; releasing resets the timer and the fired flag.
 */
using UnityEngine;

public class LongPressDelegate : MonoBehaviour {
  public static LongPressDelegate m_current;
  public EventDelegate.Callback m_cb;
  public float m_duration = 1.0f;
  bool m_isPress;
  bool m_isCallBack;
  float m_timeCount;

  // Update is called once per frame
  void Update () {
    // A null callback also stops the timer, so no hold time builds up while none is set.
    if (m_cb == null) return;

    if (m_isPress && !m_isCallBack) {
      if (m_timeCount >= m_duration) {
        m_current = this;
        m_isCallBack = true;
        m_cb.Invoke();
      } else {
        m_timeCount += Time.deltaTime;
      }
    }
  }

  void OnPress(bool isDown)
  {
    if (isDown) {
      m_isPress = true;
    } else {
      m_isPress = false;
      m_isCallBack = false;
      m_timeCount = 0.0f;
    }
  }

}
