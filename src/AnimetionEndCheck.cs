/*
 * Polls layer 0 of the assigned Animator each frame. A looping state disables the polling, and a
 * state reaching normalizedTime 1 calls the window's firstAnimeEnd and disables it.
 */
using UnityEngine;

public class AnimetionEndCheck : MonoBehaviour
{
    public Animator anim;
    public ChanceRewardWindow window;

    // Update is called once per frame
    void Update()
    {
        if (anim != null)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.loop)
            {
                enabled = false;
            }

            if (info.normalizedTime >= 1f)
            {
                window.firstAnimeEnd();
                enabled = false;
            }
        }
    }
}
