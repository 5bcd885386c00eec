/*
 * Confirmation dialog for a chosen part. It shows the part row, each required material with owned
 * and needed counts, the build time and the gold. OK is shown only when
 * isCustomPertsSetAndCreateCheck passes, and that check's log is shown as the message. OKButton
 * disables both buttons and calls Connect on the owning list.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class CustomizeDialog : MonoBehaviour
{
    public AssetBundleTexture[] m_texture = null;
    public UILabel[] m_nums = null;

    public CustomizeIconBase[] m_icons = null;
    public UILabel m_text = null;

    public UILabel m_timeText = null;
    public UILabel m_goldText = null;

    public TweenScale m_scale = null;

    public CustomPartsListItem m_item = null;
    public UIButton m_okButton = null;
    public UIButton m_cancelButton = null;

    public CustomPartsList m_list = null;

    public void setup(s_custom_parts_base_param p,s_ms_save_data ms)
    {
        // Restarts the scale tween so each opening plays from the beginning.
        m_scale.ResetToBeginning();
        m_scale.enabled = true;
        m_scale.PlayForward();
        

        m_item.setup(p.custom_parts_mst_id, p.equip_size, p.name, p.comment, 
            delegate ()
            {
                
            },false);


        // All material slots are hidden first. Each non-zero id is shown at its own index i, so
        // m_texture, m_icons and m_nums need as many entries as common_mst_id.
        for (int i = 0; i < m_texture.Length; i++)
        {
            m_texture[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < p.common_mst_id.Length; i++)
        {
            if (p.common_mst_id[i] == 0)
            {
                continue;
            }
            StorageData.ItemLoadThumbnail(p.common_mst_id[i], p.common_type[i], m_texture[i].gameObject);
            m_texture[i].gameObject.SetActive(true);

            m_icons[i].setText(StorageData.GetItemName(p.common_type[i], p.common_mst_id[i],p.material_volume[i])[0]);

            // Owning 2 of a required 3 shows "2/3" in red.
            int itemnum = CustomPartsCommon.getDevPertsNum(p.common_mst_id[i]);
            int use_itemnum = p.material_volume[i];

            m_nums[i].text = string.Format("{0}/{1}", itemnum, use_itemnum);

            if (itemnum < use_itemnum)
            {
                m_nums[i].color = Color.red;
            }
            else
            {
                m_nums[i].color = Color.white;
            }

            // The time and gold labels are set inside the loop, so they update only when at least
            // one material id is non-zero.
            m_timeText.text = LanguageManager.Format("時間：{0}",new object[] {CustomPartsCommon.getTimeStringFromFloat_Second(p.develop_sec).ToString()});

            m_goldText.text = LanguageManager.Format("資金：{0}/{1}", new object[] { p.price, StorageData.playerSaveData.gold });
        }


        // Re-enables the buttons that OKButton disabled, so a reopened dialog can be used again.
        m_okButton.enabled = true;
        m_cancelButton.enabled = true;

        string log = string.Empty;
        if (CustomPartsCommon.isCustomPertsSetAndCreateCheck(p, ms, out log))
        {
            m_okButton.gameObject.SetActive(true);
            m_text.color = Color.white;
        }
        else
        {
            m_okButton.gameObject.SetActive(false);
            m_text.color = Color.red;
        }
        m_text.text = log;
    }

    public void OKButton()
    {
        // Disabling both buttons keeps a second press from sending another request while this one
        // is pending.
        m_okButton.enabled = false;
        m_cancelButton.enabled = false;
        m_list.Connect();
    }
}
