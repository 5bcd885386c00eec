/*
 * Builds one row per non-null quest under the panel, 60 apart, and sizes and centres the panel on
 * the total row height; a row reports its quest back through close.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugQuestList : MonoBehaviour
{
	public GameObject button_base;

	public GameObject baseObject;

	public DebugCanvasCheck check;

	public RectTransform panel;

	public void wakeUp(QuestData[] list, float x)
	{
		int panelHeight = 0;
		// Row position uses the list index while the height counts only non-null quests, so a null
		// entry leaves a gap in the rows.
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i] != null)
			{
				GameObject row = Object.Instantiate(this.button_base) as GameObject;
				DebugQuestObject questButton = row.GetComponent<DebugQuestObject>();
				questButton.setup(list[i], this);
				RectTransform rowRect = row.GetComponent<RectTransform>();
				rowRect.parent = this.panel;
				rowRect.anchoredPosition3D = new Vector3(0f, i * -60, 0f);
				rowRect.localScale = new Vector3(1f, 1f, 1f);
				rowRect.localRotation = default(Quaternion);
				panelHeight += 60;
			}
		}
		this.panel.sizeDelta = new Vector2(x, panelHeight);
		this.panel.anchoredPosition3D = new Vector3(0f, -(float)panelHeight / 2, 0f);
	}

	public void close()
	{
		this.close(null);
	}

	public void remove()
	{
	}

	public void close(QuestData q)
	{
	}
}
