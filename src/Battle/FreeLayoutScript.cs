using UnityEngine;

/// <summary>
/// Lets a battle UI piece be dragged in layout mode. Its place is kept in the app data's layout string
/// ("name:x,y;" per piece) and read back by Load2; without an entry it goes back to where it started.
/// </summary>
public class FreeLayoutScript : MonoBehaviour
{
	private UIDragDropItem m_dragItem;
	private Vector3 m_defaultPosition;

	void Start()
	{
		m_defaultPosition = transform.localPosition;
		m_dragItem = gameObject.AddComponent<UIDragDropItem>();
		m_dragItem.enabled = false;
		Load2();
	}

	public void ChangeMode(bool flag)
	{
		if (m_dragItem != null) {
			m_dragItem.enabled = flag;
		}
		Collider col = GetComponent<Collider>();
		if (col != null) {
			col.enabled = flag;
		}
		if (!flag) {
			Save();
		}
	}

	private void Save()
	{
		string layout = StorageData.saveData.m_appData.m_uiLayout ?? string.Empty;
		Vector3 pos = transform.localPosition;
		layout += name + ":" + pos.x + "," + pos.y + ";";
		StorageData.saveData.m_appData.m_uiLayout = layout;
	}

	/// <summary>
	/// Puts the piece where the layout string says.
	/// </summary>
	public void Load2()
	{
		Vector3 pos = m_defaultPosition;
		string layout = StorageData.saveData.m_appData.m_uiLayout;
		if (!string.IsNullOrEmpty(layout)) {
			foreach (string entry in layout.Split(';')) {
				int colon = entry.LastIndexOf(':');
				if (colon <= 0 || entry.Substring(0, colon) != name) {
					continue;
				}
				string[] xy = entry.Substring(colon + 1).Split(',');
				float x, y;
				if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y)) {
					pos = new Vector3(x, y, m_defaultPosition.z);
				}
			}
		}
		transform.localPosition = pos;
	}
}
