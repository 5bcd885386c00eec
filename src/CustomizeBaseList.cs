/*
 * Copies the static back-scene and use-type values into SelectListTypeB in Awake, then creates the
 * list prefab under this object. Those statics must be set before this object wakes.
 */
using UnityEngine;

public class CustomizeBaseList : MonoBehaviour {

    public GameObject m_listPrefab = null;


    public static SceneNo m_backSceneNo;
    public static SelectListTypeB.UseType m_useType;

    void Awake()
    {
        SelectListTypeB.m_backSceneNo = m_backSceneNo;
        SelectListTypeB.m_useType = m_useType;

        var lists = Instantiate(m_listPrefab) as GameObject;
        lists.transform.parent = this.transform;
        lists.transform.localScale = Vector3.one;
        lists.transform.localPosition = Vector3.zero;
    }

    void Start () {
	
	}
	
	void Update () {
	
	}
}
