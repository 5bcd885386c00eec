/*
 * Gathers every collider under this object, inactive ones included, once at Start. Raycast tests a
 * ray against each collider in that order, up to 100 units, and logs and returns the first hit.
 */
using UnityEngine; 
using System.Collections;

// class -----------------------------------------------
public class HitCheckCollider : MonoBehaviour
{
	private ArrayList m_colliders = new ArrayList();

	// Use this for initialization
	void Start()
	{
		var colliders = gameObject.GetComponentsInChildren<Collider>(true);
		foreach( var collider in colliders ) {
			m_colliders.Add(collider);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public bool Raycast(out RaycastHit hitInfo, Ray ray)
	{
		hitInfo = new RaycastHit();
		foreach( Collider collider in m_colliders ) {
			if( collider.Raycast(ray, out hitInfo, 100.0f) == false ) {
				continue;
			}

			Debug.Log(hitInfo.transform.name);

			return true;
		}
		return false;
	}

}
