/*
 * One row for a custom part: cost pips, name, description, thumbnail, a click callback, an
 * optional mask and a new mark.
 */
using UnityEngine;

public class CustomPartsListItem : MonoBehaviour
{
    //コス側
    public GameObject[] m_costs = null;
    public UILabel m_name = null;
    public UILabel m_text = null;
    public AssetBundleTexture m_loader = null;

    //管理
    public UIButton m_button = null;

    public GameObject m_mask = null;
    public GameObject m_new = null;


    /// <summary>
    /// With cost 3 and five pip objects, pips 0–2 are shown. EventDelegate.Set replaces any earlier
    /// click handler, so a reused row keeps only the latest callback.
    /// </summary>
    public void setup(int id,int cost,string name, string text,EventDelegate.Callback callback,bool newflag = false)
    {
        for(int i=0;i<m_costs.Length;i++)
        {
            m_costs[i].SetActive(cost > i);
        }
        m_name.text = name;
        m_text.text = text;

        if (m_button != null)
        {
            EventDelegate.Set(m_button.onClick, callback);
        }

        StorageData.ItemLoadThumbnail(id, (int)STORAGE_ITEM.CUSTOM_PERTS, m_loader.gameObject);

        // A false flag leaves the new mark as it was rather than hiding it.
        if (newflag)
        {
            setNewMark(true);
        }
    }

    /// <summary>
    /// true shows the mask object and false hides it.
    /// </summary>
    public void setActiveMode(bool f)
    {
        if (!f)
        {
            m_mask.SetActive(false);
            return;
        }

        m_mask.SetActive(true);
    }

    public void setNewMark(bool f)
    {
        if (m_new != null)
        {
            m_new.SetActive(f);
        }
    }

}
