/*
 * Lets an on-screen pad be dragged in layout mode. ChangeMode switches the drag item and collider
 * and toggles the UIAnchor, and does nothing while the pad sprite is hidden. Update keeps the
 * collider centred on the sprite while editing.
 */
using UnityEngine;

public class FreeLayoutPad : MonoBehaviour {

	public UISprite m_padSprite;
	private UIDragDropItem m_dragItem;
	private UIButton m_button;
	private bool  m_layoutMode;
	private UIAnchor m_anchor;
	private BoxCollider m_colider;

	// Use this for initialization
	void Start () {
		//UIButtonOffsetを外す
		UtilityScript.SafeRemoveComponent<UIButtonOffset>(gameObject);

		//失敗したときも編集モードをまた開くと使われてしまうので一応initialize
		m_layoutMode = false;
		//UIDragDropItemをつける
		m_dragItem = gameObject.AddComponent<UIDragDropItem>();
		m_dragItem.enabled = false;

		m_button = gameObject.GetComponent<UIButton>();
		m_anchor = gameObject.GetComponent<UIAnchor>();

		m_colider = gameObject.GetComponent<BoxCollider>();
		// The collider starts enabled only when the pad sprite is visible.
		m_colider.enabled = m_padSprite.enabled;
	}

	
	// Update is called once per frame
	void Update () {
		if(m_layoutMode)
		{
			//タッチ範囲を有効にする
			m_colider.center = m_padSprite.transform.localPosition;
		}


	}

	public void	ChangeMode(bool flag){

		// While the sprite is hidden, even m_layoutMode stays unchanged.
		if(m_padSprite.enabled)
		{
			m_layoutMode = flag;

			if(m_layoutMode)
			{
				m_dragItem.enabled = true;
				m_colider.enabled = true;
				if(m_anchor)
				{
					//編集モード中はアンカーをオフる
					m_anchor.enabled = false;
				}
			}
			else
			{
				m_dragItem.enabled = false;
				m_colider.enabled = false;
				if(m_anchor)
				{
					//編集モード終了後はアンカーをオンる
					m_anchor.enabled = true;
				}
			}
		}
	}
}
