/*
 * Fills a row of part icons from a list of equipped part ids, colours a row of cost markers from a
 * maximum and remaining cost, and hides itself when the maximum is zero. The save-data overload
 * derives all three inputs and forwards them.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class CustomizePartsList : MonoBehaviour
{

	public CustomizePartsIcon[] m_icon;
    public UILabel[] m_label;
    public UISprite[] m_cost;

    public Color m_colorNormal;
    public Color m_colorDisable;

    public GameObject[] m_empty;

    public void Setup(s_ms_save_data save)
    {
        Setup(save.equip_cp_ids, CustomPartsCommon.getUnitCustomPertsCost(save), CustomPartsCommon.getUnitCustomPertsCostRemainder(save));
    }

    /// <summary>
    /// m_empty must be at least as long as m_icon. The count of usable ids must not exceed m_icon,
    /// m_empty or m_label, since each one takes the next slot.
    /// </summary>
    public void Setup(int[] ids,int max_cost,int rem_cost)
    {
        int i;

        //名前などの消去;
        for(i = 0;i < m_icon.Length; ++i)
        {
            m_icon[i].gameObject.SetActive(false);
            m_empty[i].SetActive(true);
        }


        // The first max_cost markers are shown, and of those the first max_cost minus rem_cost get
        // the normal colour. With max 5 and remainder 2, markers 0 to 2 are normal, 3 and 4 are
        // disabled, and any from 5 on are hidden.
        for (i = 0; i < m_cost.Length; ++i)
        {
            if (max_cost > i)
            {
                m_cost[i].gameObject.SetActive(true);

                //利用できるコスト以下以下ならば
                if (i < max_cost - rem_cost)
                {
                    m_cost[i].color = m_colorNormal;
                }
                else
                {
                    m_cost[i].color = m_colorDisable;
                }

            }
            else
            {
                m_cost[i].gameObject.SetActive(false);
            }
        }


        // index moves on only when a part is placed, so ids {0, 7, 0, 9} fill slots 0 and 1 and
        // leave the rest showing the empty marker.
        int index = 0;
        if (ids != null)
        {
            foreach (int get_id in ids)
            {
                //0の場合は属してない扱いになるから飛ばす
                if (get_id == 0)
                    continue;

                s_custom_parts_base_param param = CustomPartsCommon.GetCustomPertsToID(get_id);
                if (param == null)
                    continue;

                m_icon[index].gameObject.SetActive(true);

                m_empty[index].SetActive(false);

                m_icon[index].setCost(param.equip_size);
                m_icon[index].setTexture(param.custom_parts_mst_id, CustomPartsCommon.CUSTOM_PERTS_COMMON_TYPE,false);

                m_label[index].text = param.name + System.Environment.NewLine + param.comment;


                ++index;
            }
        }



        //装着できるコストが無ければ非アクティブにしときましょう
        {
            bool active = false;
            if (max_cost == 0)
                active = false;
            else
                active = true;

            // SetActive is called only when the object is already active, so this can hide the
            // list but never turns an inactive one back on.
            bool isActive = this.gameObject.GetActive();

            if (isActive)
                this.gameObject.SetActive(active);
        }

    }

}
