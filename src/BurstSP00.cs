/*
 * Attaches its own CriSeComponent on Start, bound to the SEAction cue sheet, and offers
 * parameterless PlaySe methods that fire cues either through that component or as shared cues
 * through CriSoundManager.PlayCommonSe.
 */
using UnityEngine;

public class BurstSP00 : MonoBehaviour
{
	//SE用
	CriSeComponent m_seTracks = new CriSeComponent();
	
	// Use this for initialization
	void Start ()
	{	
		// The PlaySe methods that use m_seTracks rely on this having run first.
		m_seTracks = gameObject.AddComponent<CriSeComponent>();
		
		//★SEの変更関数
		m_seTracks.SetCueSheet("SEAction");
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/***	SE再生用	****/
	void PlaySe00()
	{
		CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN_2");
	}

	void PlaySe01()
	{
		m_seTracks.Play("SE_WEA_MEGA_S");
		CriSoundManager.PlayCommonSe("SE_SYSTEM17");
	}
	
	void PlaySe02()
	{
		 CriSoundManager.PlayCommonSe("SE_SYS_STAGE_WIPE");
	}
	
	void PlaySe03()
	{
		m_seTracks.Play("SE_WEA_MEGA_WIDE");
	}	

    void PlaySe04()
    {
         m_seTracks.Play("SE_EXP_L");
    }

    void PlaySe05()
    {
        m_seTracks.Play("SE_EXP_LL");
    }
}
