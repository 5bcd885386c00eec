// Stand-in for the Mesh Baker asset-store plugin (MB2_MultiMeshBaker, MB2_TextureBakeResults): keeps the objects and bake results it is given; combines and draws nothing.
using System.Collections.Generic;
using UnityEngine;

public class MB2_TextureBakeResults : Object { }

public class MB2_MultiMeshBaker : MonoBehaviour
{
	public MB2_TextureBakeResults textureBakeResults;
	List<GameObject> m_objects = new List<GameObject>();

	public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs)
	{
		if (deleteGOs != null) foreach (GameObject go in deleteGOs) m_objects.Remove(go);
		if (gos != null) foreach (GameObject go in gos) if (!m_objects.Contains(go)) m_objects.Add(go);
		return true;
	}

	public void ClearMesh() { m_objects.Clear(); }
	public void Apply() { }
}
