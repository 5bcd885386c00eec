/*
 * Configures SelectListTypeB's static back scene and use type, then places an instance of the list
 * prefab under this object.
 */
using UnityEngine;

public class EnhanceBaseList : MonoBehaviour 
{
	public GameObject m_listPrefab;

	public static SceneNo m_backSceneNo;

	private void Awake()
	{
		// These statics are set before Instantiate, so an Awake on the new list already sees them.
		SelectListTypeB.m_backSceneNo = m_backSceneNo;
		SelectListTypeB.m_useType = SelectListTypeB.UseType.EnhanceBase;


		GameObject obj = (GameObject)Instantiate(m_listPrefab);
		obj.transform.parent = transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
	}


	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
