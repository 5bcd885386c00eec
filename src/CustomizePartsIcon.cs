/*
 * Drives one customize-part slot icon: setTexture takes a part id and picks a display mode,
 * setTextureMode applies that mode's texture, label, collider and colour tween, and touchAction
 * later branches on the stored mode and id. An id of zero or less gives an empty slot; any other
 * id loads a thumbnail and becomes either Develop or Active. Active and Develop touches open an
 * info panel built from m_list.m_info, Empty touches call m_list.Open with this slot's index, and
 * setCost separately turns on cost markers.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class CustomizePartsIcon : MonoBehaviour
{
    [SerializeField]
    public UITexture m_texture;
    public GameObject m_LockIcon;
    public Texture2D m_emptyIcon = null;
    public Texture2D m_nouseIcon = null;
    public CustomPartsList m_list;
    public BoxCollider m_collider;
    public int m_index;
    public GameObject[] m_costs;
    public AssetBundleTexture m_loader;

    public int m_shopIndex;


    int m_pertsID;


    public bool isCustomize;
    public GssSiteSystem.GameConnectProt.s_ms_save_data msSave;

    public UILabel m_text;
    public TweenColor m_tweenColor;

    public enum Mode
    {
        None,
        //空き
        Empty,
        //ロック
        Lock,
        //使用不可
        NoUse,
        Active,
        //未開発
        Develop
    }

    public Mode m_mode = Mode.None;

	/// <summary>
	/// The id is stored before the empty check, so touchAction always looks up the id from the
	/// latest call, even when it was zero or negative and no thumbnail was requested.
	/// </summary>
	public void setTexture(int id , int common_type,bool dev = false)
    {
        m_pertsID = id;

        if (id <= 0)
        {
            setTextureMode(Mode.Empty);
            return;
        }

        // The thumbnail request runs for both the Develop and Active paths, before the mode is
        // chosen.
        StorageData.ItemLoadThumbnail(id, common_type, m_loader.gameObject);

        if (dev)
        {
            // The colour tween is turned on after setTextureMode because that method's Develop
            // branch changes only the label text and never touches the tween.
            setTextureMode(CustomizePartsIcon.Mode.Develop);

            //色付けする
            if (m_tweenColor != null)
                m_tweenColor.enabled = true;

            return;
        }


        // Active is assigned directly rather than through setTextureMode, so the lock icon, the
        // collider and the texture keep whatever an earlier Lock or NoUse call left on them.
        m_mode = Mode.Active;
        if (m_tweenColor != null)
            m_tweenColor.enabled = false;

        if (m_text != null)
        {
            m_text.gameObject.SetActive(false);

            if (m_tweenColor != null)
                m_tweenColor.enabled = false;
        }

    }

    /// <summary>
    /// Lock and NoUse disable the collider so the icon stops taking touches, and no branch here
    /// enables it again. Lock keeps the current texture and shows the lock icon, while NoUse swaps
    /// in m_nouseIcon.
    /// </summary>
    public void setTextureMode(Mode m)
    {
        m_mode = m;

        if (m_mode == Mode.Empty)
        {
            //パーツ追加

            m_texture.mainTexture = m_emptyIcon;

            if (m_text != null)
            {
                m_text.gameObject.SetActive(true);
                m_text.text = LanguageManager.getText("パーツ追加");
            }

            //色付けしない
            if (m_tweenColor != null)
                m_tweenColor.enabled = false;

        }
        else if (m_mode == Mode.Lock)
        {
            m_collider.enabled = false;
            m_LockIcon.SetActive(true);
            if (m_text != null)
            {
                m_text.gameObject.SetActive(false);
            }

            //色付けしない
            if (m_tweenColor != null)
                m_tweenColor.enabled = false;
        }
        else if (m_mode == Mode.NoUse)
        {
            m_collider.enabled = false;

            m_texture.mainTexture = m_nouseIcon;

            if (m_text != null)
            {
                m_text.gameObject.SetActive(false);
            }

            //色付けしない
            if (m_tweenColor != null)
                m_tweenColor.enabled = false;
        }
        else if (m_mode == Mode.Develop)
        {
            m_text.text = LanguageManager.getText("開発中");
        }
        else
        {
            //色付けしない
            if (m_tweenColor != null)
                m_tweenColor.enabled = false;
        }
    }

    public bool isAddParts()
    {
        return false;
    }

    public bool isEmpty()
    {
        return false;
    }

    /// <summary>
    /// Only Active, Develop and Empty do anything. Active and Develop differ only in the final flag
    /// passed to Setup, and Lock, NoUse and None fall through without acting.
    /// </summary>
    public void touchAction()
    {

        if (m_mode == Mode.Active)
        {
            // A fresh copy of the info template is created each touch and filled from the part
            // parameters found by the stored id.
            GameObject obj = CustomizeScene.Ref.createAndParentSetting(m_list.m_info.gameObject);
            CustomPertsInfo info = obj.GetComponent<CustomPertsInfo>();

            info.Setup(CustomPartsCommon.GetCustomPertsToID(m_pertsID),m_shopIndex,m_index,isCustomize,msSave,false);
        }
        else if(m_mode != Mode.Lock)
        {
            if (m_mode == Mode.Empty)
            {
                m_list.Open(m_index);
            }
            else if (m_mode == Mode.Develop)
            {
                GameObject obj = CustomizeScene.Ref.createAndParentSetting(m_list.m_info.gameObject);
                CustomPertsInfo info = obj.GetComponent<CustomPertsInfo>();

                info.Setup(CustomPartsCommon.GetCustomPertsToID(m_pertsID), m_shopIndex, m_index, isCustomize, msSave,true);
            }

            return;
        }
    }



    /// <summary>
    /// The first cost markers are shown and the rest hidden: with cost 2 and four markers, indexes
    /// 0 and 1 are on and 2 and 3 off. A cost of zero or less hides all of them, and a cost above
    /// the array length shows all.
    /// </summary>
    public void setCost(int cost)
    {
        for(int i = 0;i < m_costs.Length; ++i)
        {
            if (cost > i)
            {
                m_costs[i].SetActive(true);
            }
            else
            {
                m_costs[i].SetActive(false);
            }
        }
    }
}
