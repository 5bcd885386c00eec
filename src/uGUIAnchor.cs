/*
 * Keeps this RectTransform's sizeDelta equal to the root's rect size, also in the editor, and
 * applies it only when the root's size or position changes. The RectTransform is looked up only
 * once; if it is missing, the component stays idle.
 */
using UnityEngine;

[ExecuteInEditMode]
public class uGUIAnchor : MonoBehaviour {

	public RectTransform root;
	private RectTransform rect;

	private bool init = false;

	private float width = 0;
	private float height = 0;
	
	private float px = 0;
	private float py = 0;

	// Update is called once per frame
	void Update () {
		if(root == null)
			return;

		if(rect == null)
		{
			if(!init)
			{
				init = true;
				rect = transform.GetComponent<RectTransform>();
				if(rect == null)
					return;
			}
			else
			{
				return;
			}
		}

		// Position is compared too, so a move of the root also applies the size again.
		if(width != root.rect.width || height != root.rect.height || px != root.rect.x || py != root.rect.y)
		{
			//大きさの情報が更新されたら差分を埋める
			width = root.rect.width;
			height = root.rect.height;
			px = root.rect.x;
			py = root.rect.y;
			rect.sizeDelta = new Vector2(width, height);
		}

	}
}
