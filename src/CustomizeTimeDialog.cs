/*
 * Dialog component that stores a shop index and mode in Setup, then calls setTime once there and
 * again every frame from Update. The num and parts arguments of Setup are not stored.
 */
using UnityEngine;
using System;
using GssSiteSystem.GameConnectProt;

public class CustomizeTimeDialog : MonoBehaviour {
    private int UseTiket = 1;       // 使用するチケット
    private TimeSpan Time = TimeSpan.FromHours( 1 );       // この時間だけ短縮する
    private int UseHC = 100;        // 使用するハロコイン

    public UILabel m_timelabel;
    public UILabel m_timeAlabel;
    public UILabel m_numLabel;
    public UILabel m_numAlabel;
    public UILabel m_title;
    private int m_index;
    private int m_mode;


    // パーツのセットアップ
    public void Setup( int index, int type, int num, s_custom_parts_base_param p )
    {
        m_index = index;
        m_mode = type;
        //セットアップして、アウトゲームの時間を
        setTime();
    }
    public void setTime()
    {
    
        
    }

    void Update()
    {
        setTime();
    }

}
