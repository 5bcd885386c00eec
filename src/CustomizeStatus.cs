/*
 * Status panel for one saved unit. setup looks up the unit's master data, then shows HP, level
 * against level cap, attack and defense, and lights the limit markers. clearSetup hides those
 * labels and markers again. Attack and defense include custom-parts bonuses, which are also shown
 * separately as (+n) only when positive. setWindow1 swaps which of two windows is visible.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class CustomizeStatus : MonoBehaviour
{

    public UILabel m_level;
    public UILabel m_atk;
    public UILabel m_def;
    public UILabel m_hp;
    public UILabel m_text;
    public GameObject[] m_limit;
    public GameObject m_window1;
    public GameObject m_window2;
    public UIButton m_button;
    public UILabel m_addAtk;
    public UILabel m_addDef;
    private s_ms_base_param m_backup;
    public void clearSetup()
    {
        m_level.enabled = false;
        m_atk.enabled = false;
        m_def.enabled = false;
        m_hp.enabled = false;
        m_text.enabled = false;
        for( int i = 0; i < m_limit.Length; i++ )
        {
            m_limit[i].SetActive( false );
        }
    }

    public void setup( s_ms_save_data save )
    {
        // 基礎データの取得
        s_ms_base_param baseData = StorageData.GetMsMaster( save.ms_mst_id );
        m_backup = baseData;
        int temp = StorageData.GetLevelBreakNum( baseData, save );
        // Lights the first temp markers, where temp is the level break count: 2 breaks with 4
        // markers lights markers 0 and 1, and a count above the array length lights all of them.
        for( int i = 0; i < m_limit.Length; i++ )
        {
            if( temp > i )
            {
                m_limit[i].SetActive( true );
            }
            else
            {
                 m_limit[i].SetActive( false );
            }

        }

        int buff1 = CustomPartsCommon.getCustomPertsEffect_ATK( save );
        int buff2 = CustomPartsCommon.getCustomPertsEffect_DEF( save );

        m_hp.text = save.hp.ToString() + "/" + save.max_hp.ToString();
        m_level.text = "Lv." + save.level.ToString() + "/" + save.level_cap.ToString();
        // Growth-curve total at the current level plus the parts bonus; a total of 120 with a
        // bonus of 15 shows 135, and the (+15) label appears below.
        m_atk.text = ( StorageData.GrowthCurveCalculationTotal( "atk", (int)save.level, baseData ) + buff1 ).ToString();
        m_def.text = ( StorageData.GrowthCurveCalculationTotal( "def", (int)save.level, baseData ) + buff2 ).ToString();
        if( buff1 > 0 )
        {
            m_addAtk.text = string.Format( "(+{0})", buff1 );
            m_addAtk.gameObject.SetActive( true );
        }
        else
        {
            m_addAtk.gameObject.SetActive( false );
        }
        if( buff2 > 0 )
        {
            m_addDef.text = string.Format( "(+{0})", buff2 );
            m_addDef.gameObject.SetActive( true );
        }
        else
        {
            m_addDef.gameObject.SetActive( false );
        }
        // m_text is enabled here, but its content only comes from setText.
        m_level.enabled = true;
        m_atk.enabled = true;
        m_def.enabled = true;
        m_hp.enabled = true;
        m_text.enabled = true;
    }
    public void setText( string t )
    {
        m_text.text = t;
    }

    public void setWindow1()
    {
        // If window1 is hidden, it is shown and window2 is hidden; otherwise the reverse.
        if( !m_window1.GetActive() )
        {
            m_window1.SetActive( true );
            m_window2.SetActive( false );
        }
        else
        {
            m_window1.SetActive( false );
            m_window2.SetActive( true );
        }
    }

}
