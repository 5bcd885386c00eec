/*
 * Confirmation panel that shows remaining time before and after, counts before and after (num, and
 * num minus use), a prompt and an item name, then runs the OK or cancel callback given to Setup.
 * OK disables both buttons before calling back, and Setup enables them again. Cancel hides the
 * panel first. Setup must run before either button is pressed.
 */
using UnityEngine;

public class CustomizeShorteningDialog : MonoBehaviour
{
    private EventDelegate.Callback m_callback;
    private EventDelegate.Callback m_cancelCall;
    public UILabel m_b_time;
    public UILabel m_a_time;
    public UILabel m_b_num;
    public UILabel m_a_num;
    public UILabel m_itemName;
    public UILabel m_commnet;
    public UIButton m_ok;
    public UIButton m_cancel;

    // 表示を合わせるだけ
    public void Setup( float time, float b_time, int num, int use, string text, string item, EventDelegate.Callback callback, EventDelegate.Callback cancel )
    {
        m_commnet.text = text;
        m_itemName.text = item;
        m_b_num.text = num.ToString();
        m_a_num.text = (num - use).ToString();
        m_b_time.text = CustomPartsCommon.getTimeStringFromFloat_Second( time );
        m_a_time.text = CustomPartsCommon.getTimeStringFromFloat_Second( b_time );
        m_callback = callback;
        m_cancelCall = cancel;
        m_ok.enabled = true;
        m_cancel.enabled = true;
        gameObject.SetActive(true);
    }
    public void Canncel()
    {
        gameObject.SetActive(false);
        m_cancelCall();
    }
    public void OKButton()
    {
        m_ok.enabled = false;
        m_cancel.enabled = false;
        m_callback();
    }
}
