using UnityEngine;
using UnityEngine.UI;

public class DebugQuestList : MonoBehaviour
{
	public GameObject button_base;

	public GameObject baseObject;

	public DebugCanvasCheck check;

	public RectTransform panel;

	/// <summary>
	/// Builds one 60-unit row per quest that is not null. Null entries leave a gap at their index
	/// but do not add to the panel height.
	/// </summary>
	public void wakeUp(QuestData[] list, float x)
	{
		int num = 0;
		for (int i = 0; i < list.Length; i++)
		{
			if (list[i] != null)
			{
				GameObject gameObject = Object.Instantiate(this.button_base) as GameObject;
				DebugQuestObject component = gameObject.GetComponent<DebugQuestObject>();
				component.setup(list[i], this);
				RectTransform component2 = gameObject.GetComponent<RectTransform>();
				component2.parent = this.panel;
				component2.anchoredPosition3D = new Vector3(0f, (float)(i * -60), 0f);
				component2.localScale = new Vector3(1f, 1f, 1f);
				component2.localRotation = default(Quaternion);
				num += 60;
			}
		}
		this.panel.sizeDelta = new Vector2(x, (float)num);
		this.panel.anchoredPosition3D = new Vector3(0f, (float)(-(float)num / 2), 0f);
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
