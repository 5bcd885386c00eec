/*
 * Shows a row of dock icons, one per entry in the shop master data, with icon i matching entry i.
 * Clicking an icon passes its index to the scene. UpdateColor tints each icon by its status, marks
 * the selected one and refreshes the end overlay. setSystemActive shows or hides the whole row.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

public class CustomizeDockList : MonoBehaviour {

    public CustomizeIconBase m_icon = null;

    public float offsetx = 0.0f;
    public System.Collections.Generic.List<CustomizeIconBase> m_dockIcon = new System.Collections.Generic.List<CustomizeIconBase>();
    public Vector3 basepos = Vector3.zero;
    public CustomizeScene m_scene = null;

	void Start () {
	
	}
	
	void Update () {
	}

    public void setup(int index)
    {
        // Without shop data, the existing icons are kept unchanged.
        if (CustomPartsCommon.m_masterDataCustomShop == null)
        {
            return;
        }

        for (int i = 0; i < m_dockIcon.Count; i++)
        {
            DestroyImmediate(m_dockIcon[i].gameObject);
        }

        m_dockIcon.Clear();

        for (int i = 0; i < CustomPartsCommon.m_masterDataCustomShop.Length; i++)
        {
            CustomizeIconBase icon = (CustomizeIconBase)Instantiate(m_icon);
            icon.transform.parent = this.transform;
            // x = offsetx × i, offset by basepos.
            icon.transform.localPosition = new Vector3(offsetx * i,0.0f,0.0f) + basepos;
            icon.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            int use = i;
            EventDelegate.Set(icon.GetComponent<UIButton>().onClick, delegate ()
            {
                m_scene.setIndex(use);
            });

            //製作中のユニットがあるときサムネイル表示
            if (CustomPartsCommon.m_masterDataCustomShop[i].ms_mst_id > 0)
            {
                // A thumbnail is loaded only when the dock holds a unit.
                icon.LoadThumbnailParts(CustomPartsCommon.m_masterDataCustomShop[i].ms_mst_id, (int)STORAGE_ITEM.MS);
            }

            // Labels are 1-based, so icon 0 reads "Dock" over "1".
            icon.setDockNumber(i+1);

            m_dockIcon.Add(icon);
        }

        
        UpdateColor(index);
    }

    public void UpdateEndMark()
    {
        for(int i=0;i<m_dockIcon.Count;i++)
        {
            if (CustomPartsCommon.isCutomizeEnd(i))
            {
                // The overlay is shown exactly for the docks that isCutomizeEnd reports as
                // finished.
                m_dockIcon[i].m_overrideTexture.SetActive(true);
            }
            else
            {
                m_dockIcon[i].m_overrideTexture.SetActive(false);
            }
        }
    }

    public void setSystemActive(bool f)
    {
        for (int i = 0; i < m_dockIcon.Count; i++)
        {
            m_dockIcon[i].gameObject.SetActive(f);
        }
    }

    public void UpdateColor(int index)
    {
        if (CustomPartsCommon.m_masterDataCustomShop == null)
        {
            return;
        }

        UpdateEndMark();

        // Status 0 is blue, 1 red and 2 yellow, and any other status keeps the previous tint. The
        // tint is set before the selection sprite because that sprite copies it.
        for (int i=0;i< m_dockIcon.Count;i++)
        {
            var work = CustomPartsCommon.m_masterDataCustomShop[i];
            if (work.status == 0)
            {
                m_dockIcon[i].setColor(Color.blue);
            }
            else if (work.status == 1)
            {
                m_dockIcon[i].setColor(Color.red);
            }
            else if (work.status == 2)
            {
                m_dockIcon[i].setColor(Color.yellow);
            }
        
            if(index == i)
            {
                m_dockIcon[i].setSelectSpriteActive(true);
            }
            else
            {
                m_dockIcon[i].setSelectSpriteActive(false);
            }
        }
    }

}
