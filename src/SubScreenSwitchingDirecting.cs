/*
 * Plays the slide-in and slide-out tween transitions of a sub screen. ScreenDisplay starts the
 * TweenPosition components with tweenGroup 0 on the active objects in m_twObject. ScreenHide
 * blocks input, plays a sound and starts the group 1 tweens. In each call only the first tween it
 * starts gets the finish handler and the others have theirs cleared, so DisplayFinish or
 * HideFinish runs once. HideFinish invokes the callback passed to ScreenHide. DisplayFinish
 * restores input and refreshes the child panels.
 */
using UnityEngine;

/// <summary>
/// サブ画面の切り替わりの演出を制御する
/// </summary>
public class SubScreenSwitchingDirecting : MonoBehaviour
{
    /// <summary>
    /// 演出用のGameObject
    /// </summary>
    public GameObject[] m_twObject;
    
    /// <summary>
    /// Replaced on every ScreenHide call; HideFinish invokes the latest one.
    /// </summary>
    private CallBack m_FinishCB;

    private bool m_firstCallBack = false;
    /// <summary>
    /// True from ScreenHide until the next DisplayFinish; HideFinish leaves it set.
    /// </summary>
    private bool m_active = false;      //  ポップアップ状態にある場合を演出の内容を
                                        //  含ませて判断する仕様になります

    private UIPanel[] m_panelList = null;

    public float m_duration = 0.3f;     //  アニメーションスピード

    void Start()
    {
        m_active = false;
    }

    public void ScreenDisplay()
    {
        m_firstCallBack = true;

        foreach (GameObject obj in m_twObject)
        {
            // Inactive objects are skipped, so their tweens neither play nor receive the finish
            // handler.
            if (obj.activeSelf == false)    continue;

            TweenPosition[] tw = obj.GetComponents<TweenPosition>();
            foreach (TweenPosition t in tw)
            {
                if (t.tweenGroup == 0)
                {
                    t.duration = m_duration;
                    t.enabled = true;
                    t.ResetToBeginning();

                    // The first tween started in this call carries DisplayFinish. Later ones have
                    // their onFinished cleared so stale handlers from earlier calls don't fire.
                    if (m_firstCallBack)
                    {
                        m_firstCallBack = false;
                        EventDelegate.Set(t.onFinished, new EventDelegate.Callback(this.DisplayFinish));
                    }
                    else
                    {
                        t.onFinished.Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 表示し終わった時
    /// </summary>
    public void DisplayFinish()
    {
        this.AllButtonSuspend(false);
        m_active = false;

        // 表示し終わったらパネルのクリッピングを更新する(スキャンの再生確認用パネル対策)
        if (m_panelList == null)
        {
            // The panel list is cached on the first DisplayFinish, so panels added later are not
            // refreshed.
            m_panelList = gameObject.GetComponentsInChildren<UIPanel>();
        }

        foreach (UIPanel uip in m_panelList)
        {
            uip.Refresh();
        }
    }

    /// <summary>
    /// シーンから外れるとき（演出がフェードアウト前）
    /// </summary>
    public void ScreenHide(CallBack cb)
    {
        this.AllButtonSuspend(true);
        m_active = true;

        m_firstCallBack = true;
        m_FinishCB = cb;

        // シーン戻るボタン音
        CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");

        bool seInvoke = false;
        foreach (GameObject obj in m_twObject)
        {
            if (obj.activeSelf == false)    continue;

            TweenPosition[] tw = obj.GetComponents<TweenPosition>();
            foreach (TweenPosition t in tw)
            {
                // Group 1 tweens already sitting at their target position are not restarted.
                if ((t.tweenGroup == 1)&&(t.to != t.transform.localPosition))
                {
                    t.duration = m_duration;
                    t.enabled = true;
                    t.ResetToBeginning();

                    if (m_firstCallBack)
                    {
                        m_firstCallBack = false;
                        EventDelegate.Set(t.onFinished, new EventDelegate.Callback(this.HideFinish));
                        seInvoke = true;
                    }
                    else
                    {
                        t.onFinished.Clear();
                        seInvoke = true;
                    }
                }
            }
        }
        // When no tween started, HideFinish is called directly so the callback still runs.
        if (seInvoke == false)
        {
            m_firstCallBack = false;
            this.HideFinish();
            seInvoke = true;
        }
    }

    /// <summary>
    /// シーンから外れるとき（演出がフェードアウト後）
    /// </summary>
    public void HideFinish()
    {
        if (m_FinishCB != null)
        {
          m_FinishCB();
        }
    }

    /// <summary>
    /// ボタン無効フラグを全ボタンにセットする
    /// </summary>
    public void AllButtonSuspend(bool flag)
    {
        // ボタンェブジェクトの無効フラグをセットしてボタン選択を無効にする（生成ボタン以外）
        UIButtonControllerScript[] m = gameObject.transform.GetComponentsInChildren<UIButtonControllerScript>();
        foreach (UIButtonControllerScript uibutton in m)
        {
            // GetComponentsInChildren without arguments reaches active objects only, so inactive
            // buttons keep their previous suspend state.
            uibutton.suspend = flag;
        }

        // ボタン＋生成ボタン以外＝にBoxColliderがあった場合ののタッチ判定を外す
        BoxCollider[] bCol = gameObject.transform.GetComponentsInChildren<BoxCollider>();
        foreach (BoxCollider bbox in bCol)
        {
            // Colliders that belong to button-controller objects are left alone; all other
            // colliders are turned off while suspended and back on when released.
            if ((bbox.GetComponent<UIButtonControllerScript>() == null))
            {
                bbox.enabled = !flag;
            }
        }
    }

    /// <summary>
    /// アクティブかどうか
    /// </summary>
    public bool IsActive
    {
        get { return m_active; }
    }

	public delegate void CallBack();
}
