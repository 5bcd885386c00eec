/*
 * Controls three tabs. Each tab has an array of highlight sprites and a badge label.
 * SelectButtonChange hides every highlight, shows the chosen tab's sprites and then reports the
 * number through the callback. Numbers outside 1–3 leave all highlights hidden but are still
 * reported.
 */
using UnityEngine;

public class FriendTopButtons : MonoBehaviour {

	public UILabel m_Selected1Batch;
	public UILabel m_Selected2Batch;
	public UILabel m_Selected3Batch;

	public UISprite[] m_Selected1Sprite;
	public UISprite[] m_Selected2Sprite;
	public UISprite[] m_Selected3Sprite;
	private CallBack m_selectCB;

	/// <summary>
	/// Write-only; the owner registers its handler here, as FriendSearch does in Start.
	/// </summary>
	public CallBack SelectCB
	{
		set
		{
			m_selectCB = value;
		}
	}

	public delegate void CallBack(int id);

	void Start ()
	{
	
	}
	

	void Update ()
	{
	
	}

	public void SelectButtonChange(int num)
	{
		foreach (UISprite item in m_Selected1Sprite)
		{
			item.gameObject.SetActive(false);
		}
		foreach (UISprite item in m_Selected2Sprite)
		{
			item.gameObject.SetActive(false);
		}
		foreach (UISprite item in m_Selected3Sprite)
		{
			item.gameObject.SetActive(false);
		}

		switch (num)
		{
			case 1:
				foreach (UISprite item in m_Selected1Sprite)
				{
					item.gameObject.SetActive(true);
				}
				break;
			case 2:
				foreach (UISprite item in m_Selected2Sprite)
				{
					item.gameObject.SetActive(true);
				}
				break;
			case 3:
				foreach (UISprite item in m_Selected3Sprite)
				{
					item.gameObject.SetActive(true);
				}
				break;
		}

		// With no handler registered, only the highlights change.
		if (m_selectCB != null)
		{
			m_selectCB(num);
		}
	}

	public void OnClick1()
	{
		SelectButtonChange(1);
	}

	public void OnClick2()
	{
		SelectButtonChange(2);
	}

	public void OnClick3()
	{
		SelectButtonChange(3);
	}

	/// <summary>
	/// Sets the badge text shown on tab 1; SetBatch2 and SetBatch3 do the same for tabs 2 and 3.
	/// </summary>
	public void SetBatch1(string str)
	{
		m_Selected1Batch.text = str;
	}

	public void SetBatch2(string str)
	{
		m_Selected2Batch.text = str;
	}

	public void SetBatch3(string str)
	{
		m_Selected3Batch.text = str;
	}

}
