/*
 * Shows every possible chance reward, grouped into gold, silver and bronze panels stacked from top
 * to bottom. setup fills each tier's panel with reward icons on a five-column grid. It threads a
 * running vertical offset through the tiers so each panel sits 40 units below the previous one.
 * startUp slides the list in from x 1000. endAnime slides it back out, then reactivates the owning
 * window and calls its returnButton.
 */
using UnityEngine;

public class ChanceRewardList : MonoBehaviour
{
    private const int ROW_MAX = 5;
    private const float BASE_POS_X = -230f;
    private const float BASE_POS_Y = -90f;
    private const float OFFSET_X = 115f;
    private const float OFFSET_Y = -120f;
    private const int ADD_HEIGHT = 120;

    public GameObject m_bronzePanel;
    public GameObject m_silverPanel;
    public GameObject m_goldPanel;

    public GameObject rewardIconInstance;

    public ChanceRewardWindow window;

    public TweenPosition tw;
    private GssSiteSystem.GameConnectProt.get_mission_chance_reward_R m_data;

    /// <summary>
    /// A null or empty tier hides its panel and returns the offset unchanged, so the next tier
    /// moves up into that space. Panel height is 200 plus 120 for each whole group of five rewards.
    /// For example, 7 rewards give h = 1 and a height of 320, and the returned offset grows by 360.
    /// </summary>
    float setupRewards(float offset,GssSiteSystem.GameConnectProt.s_result_data[] data,ref GameObject target)
    {
        if (data == null)
        {
            target.SetActive(false);
            return offset;
        }
        if(data.Length == 0)
        {
            target.SetActive(false);
            return offset;
        }
        target.SetActive(true);

        int cnt = 0;
        float posX = BASE_POS_X;
        float posY = BASE_POS_Y;
        int h = data.Length / ROW_MAX;
        target.GetComponent<UISprite>().height = 200 + h * ADD_HEIGHT;
        target.transform.localPosition = new Vector3(0f, -offset, 0f);
        h *= 100;
        for (int i = 0; i < data.Length; i++)
        {
            // After five icons the row wraps: y moves down 120 units and x returns to -230.
            if (cnt >= ROW_MAX)
            {
                cnt = 0;
                posY += OFFSET_Y;
                posX = BASE_POS_X;
            }
            GameObject ic = (GameObject)Instantiate(rewardIconInstance);
            RewardIcon tic = ic.GetComponent<RewardIcon>();
            tic.SetIcon(0, data[i], 6, true, false, null, null, null);
            ic.transform.parent = target.gameObject.transform;
            ic.transform.localPosition = new Vector3(posX, posY, 0f);
            ic.transform.localRotation = new Quaternion();
            ic.transform.localScale = new Vector3(1f, 1f, 1f);

            // Icons in the first and last columns shift their message text inward, using the same
            // offsets as ChanceRewardIcon.setCenter.
            if (cnt == 0)
            {
                tic.IsAdjustMessageRight = true;
                tic.m_messageObject.transform.localPosition = tic.m_messageObject.transform.localPosition + new Vector3(35f, 0f, 0f);
            }
            else if(cnt == ROW_MAX-1)
            {
                tic.IsAdjustMessageLeft = true;
                tic.m_messageObject.transform.localPosition = tic.m_messageObject.transform.localPosition + new Vector3(-20f, 0f, 0f);
            }

            posX += OFFSET_X;
            cnt++;
        }

        offset+= target.GetComponent<UISprite>().height + 40;
        return offset;
    }

    public void setup(GssSiteSystem.GameConnectProt.get_mission_chance_reward_R data)
    {
        m_data = data;
        float offset = 0f;
        int rewardCnt = 0;
        string[] id = null;//報酬ID
        id = StorageData.m_missionSave.reward_id;
        rewardCnt = StorageData.m_missionSave.reward_num;

        // The call order fixes the stacking, because each call places its panel at the offset left
        // by the one before it.
        offset = setupRewards(offset, data.gold_chance_reward, ref m_goldPanel);
        offset = setupRewards(offset, data.silver_chance_reward, ref m_silverPanel);
        offset = setupRewards(offset, data.bronze_chance_reward, ref m_bronzePanel);
    }

    public void startUp()
    {
        tw.from.Set(1000f, 0f, 0f);
        tw.to.Set(0f, 0f, 0f);
        tw.duration = 0.25f;
        tw.enabled = true;
        tw.ResetToBeginning();
        // Clearing removes the handler left by endAnime, which would otherwise reopen the window
        // when this slide-in finishes.
        tw.onFinished.Clear();
        tw.onFinished.Add(new EventDelegate(delegate()
            {
            }));
    }

    public void endAnime()
    {
        tw.from.Set(0f, 0f, 0f);
        tw.to.Set(1000f, 0f, 0f);
        tw.duration = 0.25f;
        tw.enabled = true;
        tw.ResetToBeginning();
        tw.onFinished.Clear();
        // After sliding out, control returns to the window: its returnButton slides the window
        // back in and deactivates this list when done.
        tw.onFinished.Add(new EventDelegate(delegate()
            {
                window.gameObject.SetActive(true);
                window.returnButton();
                gameObject.SetActive(false);
            }));
        CriSoundManager.PlayCommonSe("SE_SYS_CANCEL");
    }
}
