/*
 * One numbered button in the page strip. GiftBox sets m_uniqID to a zero-based page, the label to
 * that page plus one, and the colour and enabled state. OnSelectItemCB hands m_uniqID to the
 * callback when one is set.
 */
using UnityEngine;

public class GiftPageList : MonoBehaviour 
{
	#region Unity設定
	[SerializeField]
	public UISprite m_buttonSprite;
	[SerializeField]
    public UIButton m_button;
    [SerializeField]
	public UILabel m_pageNumLabel;

	public int m_uniqID = 0;

	#endregion

	protected System.Action<int> m_itemSelectCB;
    
	public System.Action<int> itemSelectCB { set { m_itemSelectCB = value; } }

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	public void ButtonColorChange(Color setColor)
    {
        m_button.defaultColor = setColor;
    }

    public void ButtonEnable(bool flag)
    {
        // Toggles the UIButton component; GiftBox disables it for the current page.
        m_button.enabled = flag;
    }

	public void SetPageNum(int num)
	{
		m_pageNumLabel.text = num.ToString();
	}

	public void OnSelectItemCB()
	{
		if(m_itemSelectCB != null)
		{
			m_itemSelectCB(m_uniqID);
		}
	}
}
