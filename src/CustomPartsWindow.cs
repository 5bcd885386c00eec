/*
 * Builds the scrolling list of selectable parts from the owning CustomPartsList. Each row click
 * clears that part's new flag if set, then hands the row index to CustomPartsList.setCustomParts.
 * close slides the window out and destroys it when the tween ends.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class CustomPartsWindow : MonoBehaviour
{
    public GameObject m_parent = null;
    public GameObject m_prefab = null;

    private CustomPartsList m_list = null;

    public TweenPosition m_tween = null;

    public void Setup(CustomPartsList list,s_ms_save_data msSave)
    {
        m_list = list;

        for(int i=0;i<list.m_oepnPertsList.Length;i++)
        {
            // The loop variable is copied so each click closure captures its own row, not the
            // final value of i.
            int index = i;
            GameObject obj = Instantiate(m_prefab) as GameObject;

            bool newf = CustomPartsCommon.isNewCustomPertsID(list.m_oepnPertsList[i].custom_parts_mst_id);


            CustomPartsListItem item = obj.GetComponent<CustomPartsListItem>();

            int temp_id = list.m_oepnPertsList[i].custom_parts_mst_id;
            
            item.setup(list.m_oepnPertsList[i].custom_parts_mst_id, list.m_oepnPertsList[i].equip_size, list.m_oepnPertsList[i].name, list.m_oepnPertsList[i].comment,
                delegate ()
                {
                    if (newf)
                    {
                        item.setNewMark(false);
                        CustomPartsCommon.delateNewFlag(temp_id);
                    }
                    selectItem(index);
                },newf);

            //装備中で、被ったらアクティブ不可
            item.setActiveMode(!CustomPartsCommon.isEquipmentCustomParts(list.m_oepnPertsList[i], msSave.ms_mst_id)
                                           || !CustomPartsCommon.isDuplicationCustomPerts(list.m_oepnPertsList[i],msSave));

            // Rows stack 180 units apart downward from x = -145; row 2 sits at y = -360.
            obj.transform.parent = m_parent.transform;
            obj.transform.localPosition = new Vector3(-145, i * -180, 0);
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
    }

    public void selectItem(int index)
    {
        m_list.setCustomParts(index);
    }

    public void close()
    {
        // Slides from the origin to x = 1000, then closeFinish destroys the window.
        m_tween.to = new Vector3(1000, 0, 0);
        m_tween.from = new Vector3(0, 0, 0);
        EventDelegate.Set(m_tween.onFinished, closeFinish);

        m_tween.ResetToBeginning();
        m_tween.enabled = true;
    }

    public void closeFinish()
    {
        DestroyImmediate(gameObject);
    }

}
