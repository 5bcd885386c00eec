/*
 * Shows NPC AI parameters in pages of 128 rows. wakeUp resets to page 0, next and back wrap
 * around, and setup rebuilds the panel's children for the current page and sizes the panel to fit.
 */
using UnityEngine;

public class DebugNpcAIList : MonoBehaviour
{
	public GameObject button_base;

	public GameObject baseObject;

	public DebugCanvasCheck check;

	public RectTransform panel;

	private int offset;

	private float pnaelX;

	private NPCAIParameter[] npclist;

	private int count = 128;

	public void wakeUp(NPCAIParameter[] list, float x)
	{
		this.npclist = list;
		this.pnaelX = x;
		this.offset = 0;
		this.setup();
	}

	/// <summary>
	/// The last page index is Length / 128. With 300 entries, next cycles through 0, 1, 2 and back
	/// to 0. With exactly 256 entries, page 2 is reachable and shows no rows.
	/// </summary>
	public void next()
	{
		this.offset++;
		if (this.offset > this.npclist.Length / this.count)
		{
			this.offset = 0;
		}
		this.setup();
	}

	public void back()
	{
		this.offset--;
		if (this.offset < 0)
		{
			this.offset = this.npclist.Length / this.count;
		}
		this.setup();
	}

	/// <summary>
	/// Old rows are destroyed immediately, from the last child down. Rows sit 90 apart by slot i,
	/// but the height counts only non-null entries. Three rows give a height of 270 and a panel y
	/// of -135.
	/// </summary>
	public void setup()
	{
		int panelHeight = 0;
		for (int i = this.panel.transform.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(this.panel.GetChild(i).gameObject);
		}
		for (int i = 0; i < this.count; i++)
		{
			if (this.offset * this.count + i >= this.npclist.Length)
			{
				break;
			}
			if (this.npclist[this.offset * this.count + i] != null)
			{
				GameObject row = Object.Instantiate(this.button_base) as GameObject;
				DebugAiObject aiButton = row.GetComponent<DebugAiObject>();
				aiButton.setup(this.npclist[this.offset * this.count + i], this);
				RectTransform rowRect = row.GetComponent<RectTransform>();
				rowRect.parent = this.panel;
				rowRect.anchoredPosition3D = new Vector3(0f, i * -90, 0f);
				rowRect.localScale = new Vector3(1f, 1f, 1f);
				rowRect.localRotation = default(Quaternion);
				panelHeight += 90;
			}
		}
		this.panel.sizeDelta = new Vector2(this.pnaelX, panelHeight);
		this.panel.anchoredPosition3D = new Vector3(0f, -(float)panelHeight / 2, 0f);
	}

	public void close()
	{
		this.close(null);
	}

	public void remove()
	{
	}

	public void close(NPCAIParameter q)
	{
	}
}
