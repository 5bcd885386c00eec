/*
 * Plays common system sound effects through CriSoundManager when its public methods are called.
 */
using UnityEngine;

public class DestroyAnimationSound : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnSlideIn()
    {
        CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
    }

    public void OnSetText()
    {
        CriSoundManager.PlayCommonSe("SE_SYS_BOSS_SUBTITLE");
    }

    public void OnShain()
    {
        // Both cues play together; the second becomes the manager's current playback handle.
        CriSoundManager.PlayCommonSe("SE_SYS_BOSS_SUBTITLE");
        CriSoundManager.PlayCommonSe("SE_SYSTEM15");
    }

    public void OnSlindeOut()
    {
        CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
    }
}
