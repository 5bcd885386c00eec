/*
 * Drives one reward slot of the chance reward window: the slot gets a rarity container, is then
 * filled with a reward, and finally plays a delayed reveal. openAnim sets a wait that Update
 * counts down by one per frame. When the wait runs out, Update either tweens the slot upward and
 * starts the Animator when the tween finishes or, in no-get mode, starts the Animator at once.
 * While the Animator runs, passing showTime reveals the icon and hides the cover. Reaching the end
 * calls endAnim, which stops the animation and runs the optional callback. setData must run before
 * the reveal, because it hides the icon by giving it zero scale.
 */
using UnityEngine;

public class ChanceRewardIcon : MonoBehaviour
{
    private const float ADD_POS = 30f;

    public string[] raritySpritePath;
    public string[] raritySpriteBoxPath;
    public GameObject coverObject;

    public RewardIcon rewardIcon;
    public UISprite containerSprite;
    public UISprite containerSprite2;
    public ChanceRewardWindow manager;
    private StorageData.ContainerType cType;
    /// <summary>
    /// Set once the showTime reveal has run, so the scale and cover changes happen only once per
    /// slot.
    /// </summary>
    private bool one = false;

    public Animator anim;
    public GameObject animObject;
    private float waitTime;
    private bool animStart = false;
    private bool nogetMode = false;

    public float showTime = 0.6f;
    private EventDelegate.Callback m_callback;

    public TweenPosition tw;

    public void setData(int no, GssSiteSystem.GameConnectProt.s_result_data result_data, int rarity, bool isGet, bool newflag, bool noget, UIScrollView scrollView, RewardIcon.CallBack open_cb, RewardIcon.CallBack close_cb)
    {
        rewardIcon.m_containerSprite.enabled = true;
        rewardIcon.SetContainer(cType);
        // Zero scale keeps the icon invisible until Update restores it to 1 when the animation
        // passes showTime.
        rewardIcon.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
        rewardIcon.gameObject.SetActive(true);
        rewardIcon.SetIcon(no, result_data, rarity, isGet, newflag, scrollView, open_cb, close_cb);
        if (noget == true)
        {
            rewardIcon.setNoGetMode();
        }
        // The flag is kept so that endAnim applies no-get mode again after the animation, and so
        // that Update skips the upward tween.
        nogetMode = noget;
    }

    /// <summary>
    /// The window passes 1 for slot 0 and 2 for indices divisible by 4. Any other value changes
    /// nothing.
    /// </summary>
    public void setCenter(int t)
    {
        if (t == 1)
        {
            rewardIcon.IsAdjustMessageRight = true;
            rewardIcon.m_messageObject.transform.localPosition = rewardIcon.m_messageObject.transform.localPosition + new Vector3(35f,0f,0f);
        }
        else if (t == 2)
        {
            rewardIcon.IsAdjustMessageLeft = true;
            rewardIcon.m_messageObject.transform.localPosition = rewardIcon.m_messageObject.transform.localPosition + new Vector3(-20f, 0f, 0f);
        }
    }

    public void setContainerType(StorageData.ContainerType r)
    {
        // The container type is one-based against the sprite arrays: type 1 uses index 0, and a
        // type of 0 or one past the array length throws.
        containerSprite.spriteName = raritySpritePath[(int)r - 1];
        containerSprite2.spriteName = raritySpriteBoxPath[(int)r - 1];
        cType = r;
    }

    /// <summary>
    /// The wait is counted in frames, not seconds, because Update subtracts one per call. For
    /// example, a wait of 20 starts the reveal on the 21st Update call, and a wait of 0 starts it
    /// on the next call.
    /// </summary>
    public void openAnim(float wait, EventDelegate.Callback callbak)
    {
        waitTime = wait;
        animStart = true;
        m_callback = callbak;
    }

    public void endAnim()
    {
        anim.enabled = false;
        animObject.SetActive(false);
        if (nogetMode == true)
        {
            rewardIcon.setNoGetMode();
        }
        if (m_callback != null)
        {
            m_callback();
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (animStart == true)
        {
            if (waitTime <= 0f)
            {
                animStart = false;
                if (nogetMode == false)
                {
                    tw.enabled = true;
                    tw.from = transform.localPosition;
                    tw.to = transform.localPosition + new Vector3(0f,ADD_POS,0f);
                    // The Animator starts only after the upward tween of ADD_POS finishes.
                    // EventDelegate.Set replaces any earlier finish handler on the tween.
                    EventDelegate.Set(tw.onFinished, delegate()
                        {
                            anim.enabled = true;
                            animObject.SetActive(true);
                            CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
                        });
                }
                else
                {
                    anim.enabled = true;
                    animObject.SetActive(true);
                    CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
                }
            }
            else
            {
                waitTime--;
            }
        }
        // normalizedTime is the fraction of the current state that has played. With the default
        // showTime of 0.6, the icon appears at 60% and endAnim fires at 100%.
        if (anim.enabled == true)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if (!one)
            {
                if (info.normalizedTime >= showTime)
                {
                    rewardIcon.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                    coverObject.SetActive(false);
                    containerSprite.enabled = false;
                    one = true;
                }
            }

            if (info.normalizedTime >= 1f)
            {
                // endAnim turns the Animator off, so this branch stops running after the first
                // time it is reached.
                endAnim();
            }
        }
    }
}
