/*
 * Holds the NGUI widgets of a develop button panel and lets callers show a required amount of
 * money, recolour that amount, attach the click handler and switch the button between usable and
 * suspended. Suspending greys the button text and stops its glow object and sprite animation;
 * resuming restores them.
 */
using UnityEngine;

/// <summary>
/// 開発に進むボタンを制御するコンポーネント
/// </summary>
public class GotoDevelop : MonoBehaviour
{
    public UIButton m_developButton;
    public GameObject m_buttonEF;
    public UILabel m_moneyLabel;
    public UISprite m_developButtonText;
    public SpriteAnimationExpand m_developButtonAnime;

    void Start ()
    {
    }

    void Update ()
    {

    }

    /// <summary>
    /// 必要金額を表示
    /// </summary>
    /// <param name="money">Money.</param>
    public void SetNeedMoney(int money)
    {
        // The amount is shown with a trailing "G", so 1500 becomes "1500G".
        this.m_moneyLabel.text = money.ToString() + "G";
    }

    /// <summary>
    /// 必要金額の色を指定
    /// </summary>
    /// <param name="setColor">Color.</param>
    public void SetNeedMoneyColor(Color setColor)
    {
        this.m_moneyLabel.color = setColor;
    }

    /// <summary>
    /// 開発を実行する時のコールバックを設定
    /// </summary>
    /// <param name="callBack">Call back.</param>
    public void SetDevelopButtonCB(EventDelegate.Callback callBack)
    {
        // EventDelegate.Set replaces any handlers already on onClick, so only the latest callback
        // runs.
        EventDelegate.Set(this.m_developButton.onClick, callBack);
    }

    /// <summary>
    /// 開発ボタンを押下できなくする
    /// </summary>
    /// <param name="flag">If set to <c>true</c> flag.</param>
    public void SuspendDevelopButton(bool flag)
    {
        // The two flags are set in mirrored order: suspend before disabling, and re-enable before
        // clearing suspend.
        if ( flag )
        {
            this.m_developButton.GetComponent<UIButtonControllerScript>().suspend = flag;
            this.m_developButton.GetComponent<UIButtonControllerScript>().isEnabled = !flag;
            // 色を変える
            this.m_developButtonText.color = this.m_developButton.disabledColor;
        }
        else
        {
            this.m_developButton.GetComponent<UIButtonControllerScript>().isEnabled = !flag;
            this.m_developButton.GetComponent<UIButtonControllerScript>().suspend = flag;
            // 色を戻す
            this.m_developButtonText.color = this.m_developButton.defaultColor;

        }

        // The glow object and sprite animation run only while the button can be pressed.
        this.m_buttonEF.SetActive(!flag);
        this.m_developButtonAnime.enabled = !flag;
    }
}
