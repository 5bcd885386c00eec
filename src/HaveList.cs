/*
 * Sets up the owned units and parts list screen by configuring static fields on SelectListTypeB
 * and then instantiating the list prefab under this object. Awake stores these settings before the
 * prefab is created, so the list can read them when it starts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユニット・パーツ等一覧画面
/// </summary>
public class HaveList : MonoBehaviour 
{
    public GameObject m_listPrefab;

    // タブで使用
    public static SceneNo m_backSceneNo;

    void Awake()
    {
        SelectListTypeB.m_backSceneNo       = HaveList.m_backSceneNo;

        SelectListTypeB.m_useType           = SelectListTypeB.UseType.List;
        // Arriving from UnitDevelopmentConf or DevelopmentResults opens the Blueprint tab. Any
        // other previous scene opens the Unit tab.
        switch( StorageData.m_beforeSceneNo )
        {
            case SceneNo.UnitDevelopmentConf:
            case SceneNo.DevelopmentResults:
                SelectListTypeB.CurSelectType = SelectListTypeB.SelectType.Blueprint;
                break;
            default:
                SelectListTypeB.CurSelectType = SelectListTypeB.SelectType.Unit;
                break;
        }
        
        GameObject listViewClones   = GameObject.Instantiate(m_listPrefab) as GameObject;
        // The prefab is parented here with unit scale and zero offset, so it lines up with this
        // screen's origin.
        listViewClones.transform.parent         = this.transform;
        listViewClones.transform.localScale     = Vector3.one;
        listViewClones.transform.localPosition  = Vector3.zero;
    }

	void Start () 
	{
        
	}

	void Update () 
	{
	
	}


}
