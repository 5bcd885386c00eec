/*
 * Switches a button group between normal use and a drag-to-reposition layout mode. Start removes
 * UIButtonOffset, adds a disabled UIDragDropItem and disables the object's own collider.
 * ChangeMode turns those on while disabling input on the listed buttons, or reverses this.
 */
using UnityEngine;

public class FreeLayoutButtons : MonoBehaviour {

	public GameObject[] m_buttons;
	private UIDragDropItem m_dragItem;
	private UIButton m_button;
	private bool  m_layoutMode;
	private BoxCollider m_colider;


	// Use this for initialization
	void Start () {
		//UIButtonOffsetを外す
		UtilityScript.SafeRemoveComponent<UIButtonOffset>(gameObject);

		m_layoutMode = false;
		//UIDragDropItemをつける
		m_dragItem = gameObject.AddComponent<UIDragDropItem>();
		m_dragItem.enabled = false;

		//コライダーを読み込んでオフ
		m_colider = gameObject.GetComponent<BoxCollider>();
		m_colider.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {

	}



	/// <summary>
	/// Relies on Start having run, since Start creates m_dragItem and caches m_colider.
	/// </summary>
	public void	ChangeMode(bool flag){

		m_layoutMode = flag;

		if(m_layoutMode)
		{
			//移動ようコライダー作動
			m_dragItem.enabled = true;
			m_colider.enabled = true;

			//ポーズシーンだけはジョイスティックを押して入道雲まがポーズを開くとズンズン移動してしまうのでコライダーを消す
			if(GetComponentInParent<PauseSwitch>())
			{
				// Under a PauseSwitch parent, only colliders are switched, on every listed button
				// including inactive ones. Elsewhere, only active buttons are touched, on both the
				// collider and the UIButton.
				for(int i = 0;i < m_buttons.Length;i++)
				{
					m_buttons[i].GetComponent<BoxCollider>().enabled = false;
				}
			}else{
				for(int i = 0;i < m_buttons.Length;i++)
				{
					if(m_buttons[i].activeSelf)
					{
						m_buttons[i].GetComponent<BoxCollider>().enabled = false;
						m_buttons[i].GetComponent<UIButton>().enabled = false;
					}
				}
			}

		}
		else
		{
			m_dragItem.enabled = false;
			m_colider.enabled = false;

			if(GetComponentInParent<PauseSwitch>())
			{
				for(int i = 0;i < m_buttons.Length;i++)
				{
					m_buttons[i].GetComponent<BoxCollider>().enabled = true;
				}
			}else{
				for(int i = 0;i < m_buttons.Length;i++)
				{
					if(m_buttons[i].activeSelf)
					{
						m_buttons[i].GetComponent<BoxCollider>().enabled = true;
						m_buttons[i].GetComponent<UIButton>().enabled = true;
					}
				}
			}
		}


	}
}
