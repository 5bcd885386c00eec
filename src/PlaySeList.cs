/*
 * Plays fixed sound cues that other components trigger by method name. Most go through
 * CriSoundManager's shared common SE playback, while the footstep cue plays on a per-object source
 * that Start attaches once.
 */
using UnityEngine;


/// <summary>
/// SEを鳴らし分けます
/// </summary>
public class PlaySeList : MonoBehaviour
{
	private CriAtomSource m_seSource;

	// Use this for initialization
	private void Start()
	{
		if (m_seSource == null) {
			m_seSource = CriSoundManager.AddComponentActionSeSource (this.gameObject, "SEAction");
		}
	}

	public void Play_SE_SYS_BOSS_SUBTITLE ()
	{
		CriSoundManager.PlayCommonSe ("SE_SYS_BOSS_SUBTITLE");
	}

	public void Play_SE_SYSTEM16 ()
	{
		CriSoundManager.PlayCommonSe ("SE_SYSTEM16");
	}

	public void Play_SE_SYSTEM12 ()
	{
		CriSoundManager.PlayCommonSe ("SE_SYSTEM12");
	}

	public void Play_SE_MS_FOOT_L ()
	{
		m_seSource.Play ("SE_MS_FOOT_L");
	}

	// ボス 警報
	public void Play_SE_SYS_BOSS_WARNING ()
	{
		// This method plays the common cue "SE_SYSTEM11". Pushing it right after it starts is what
		// lets Stop_SE_SYS_BOSS_WARNING stop it later through StopPushedCommonSe.
		CriSoundManager.PlayCommonSe ("SE_SYSTEM11");
		CriSoundManager.PushPlayingCommonSe ();
	}

	public void Stop_SE_SYS_BOSS_WARNING ()
	{
		CriSoundManager.StopPushedCommonSe ();
	}
}
