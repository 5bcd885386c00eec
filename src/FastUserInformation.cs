/*
 * Shows the player's name, level, gold, coin balance and experience gauge from the first player
 * record in StorageData. Update redraws all of these every frame through InfoUpdating. A separate
 * popup shows progress within the current level as numbers.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class FastUserInformation : MonoBehaviour {
    public UILabel m_userName;
    public UILabel m_userLv;
    public UILabel m_gameMoney;
    public UILabel m_haroCoin;
    public UILabel m_ENtime;

    public UISprite m_expGauge;
    public UISprite m_enGauge;

    /// <summary>
    /// Evaluates to 10800 / 60 = 180.
    /// </summary>
    public float m_enRecoveryInterval = (60 * 60 * 3) / 60.0f;
      

    public GameObject m_fukidashiObject;
    public UILabel m_fukidashiExpLabel;

    private static FastUserInformation m_instance;
    public static FastUserInformation Ref{
		get{
			if(m_instance == null){
				// Found in the scene on first access, then cached.
				m_instance=FindObjectOfType<FastUserInformation>();
			}
			return m_instance;
		}
	}
    private float m_currentInterval;

    private s_player_info_data beforInfo;

	// Use this for initialization
	void Start () {
        m_currentInterval = 0f;
	}
	
	// Update is called once per frame
	void Update () {
        // Redraws every frame from the first player record.
        InfoUpdating(StorageData.m_userData.player_data[0]);



    }

    /// <summary>
    /// データベース情報を表示（仮）
    /// 情報更新時セットで呼んで欲しい
    /// </summary>
    public void InfoUpdating(s_player_info_data infoData)
    {
        beforInfo = infoData;
        
        m_userName.text = infoData.nickname;

        m_userLv.text = "Lv. " + infoData.user_level;

        m_gameMoney.text = infoData.gold.ToString();

        m_haroCoin.text = infoData.haro_coin.ToString();


        // Experience is measured within the current level: with prev 100, next 300 and current
        // 150, the gauge fills 50 / 200 = 0.25.
        int nowMaxExp = infoData.user_level_next_exp - infoData.user_level_prev_exp;
        int currExp = infoData.user_level_current_exp - infoData.user_level_prev_exp;

        if (nowMaxExp > 0)
        {
            if (currExp > 0)
            {
                m_expGauge.fillAmount = (float)currExp / (float)nowMaxExp;
            }
            else
            {
                m_expGauge.fillAmount = 0f;
            }
        }else
        {
            // A level span of zero or less shows a full gauge.
            m_expGauge.fillAmount = 1f;
        }
            
    }


    /// <summary>
    /// 吹き出し表示
    /// </summary>
    public void DispFukidashi()
    {
        m_fukidashiObject.SetActive(true);
        
        s_player_info_data infoData=StorageData.m_userData.player_data[0];
        int expFrom = infoData.user_level_current_exp - infoData.user_level_prev_exp;
        int expTo = infoData.user_level_next_exp - infoData.user_level_prev_exp;
        // A span of zero or less shows "MAX" in place of the numbers.
        if(expTo <= 0)
        {
            m_fukidashiExpLabel.text = "MAX";
        }else
        {
            m_fukidashiExpLabel.text = expFrom.ToString() + "/" + expTo.ToString();
        }

    }

    /// <summary>
    /// 吹き出し隠す
    /// </summary>
    public void HideFukidashi()
    {
        m_fukidashiObject.SetActive(false);
    }

    /// <summary>
    /// ハロコイン更新時
    /// </summary>
    public void updateHaroCoin()
    {
        // Updates only the coin label.
        m_haroCoin.text = StorageData.m_userData.player_data[0].haro_coin.ToString();
    }

}
