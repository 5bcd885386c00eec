/*
 * A single row of the friend screen. Setters fill the icon, name, level, friend count and a second
 * caption and value pair, showing either the last play time or the request date. A tap reports
 * m_uniqID through the inherited select callback, and a long press reports it through LongPressCB.
 */
using UnityEngine;

public class FriendListItem : UIListItemScript
{
	public GameObject m_thumbnail;
	public UILabel m_userName;
	public UILabel m_lvLabel;
	public UILabel m_info1Title;
	public UILabel m_info1value;
	public UILabel m_info2Title;
	public UILabel m_info2value;
	public UITexture m_icon;
	public UISprite m_customizeIcon;

	/// <summary>
	/// Source of the long-press timing; its gauge is turned on by LongPressCB.
	/// </summary>
	public OnPressEvent m_onPressEvent;	// 長押しタイマー用

	// Use this for initialization
	void Start()
	{	
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	public void IconTextureSet( int mstid )
	{
		AssetBundleTexture.StartLoadMsmThumbnail( mstid, m_thumbnail );
	}

	public void UserNameSet(string name)
	{
		m_userName.text = name;
	}
	public void LevelSet(int lv)
	{
		m_lvLabel.text = lv.ToString();
	}
	public void LevelSet(short lv)
	{
		m_lvLabel.text = lv.ToString();
	}
	public void FriendSet(int now, int max)
	{
		m_info1Title.text="フレンド";
		// Formats the count as now/max, so 12 and 50 give "12/50".
		m_info1value.text=now+"/"+max;
	}
	public void FriendSet(short now, short max)
	{
		m_info1Title.text="フレンド";
		m_info1value.text=now+"/"+max;
	}
	public void LastPlaySet(string str)
	{
		m_info2Title.text="最終プレイ";
		m_info2value.text=str;
	}

	public void SendSet(string str)
	{
		m_info2Title.text="申請日";
		m_info2value.text=str;
	}

	//========================================
	// UserInfo表示
	//========================================
	public void OnUserInfo()
	{
		if(m_itemSelectCB != null)
		{
			m_itemSelectCB(m_uniqID);
		}
	}

	//========================================
	// 長押し
	//========================================
	protected System.Action<int> m_longPressCB = null;
	/// <summary>
	/// Setting a non-null callback also turns on the press gauge; setting null leaves the gauge as
	/// it was.
	/// </summary>
	public System.Action<int> LongPressCB
	{
		set
		{
			m_longPressCB = value;
			if( m_onPressEvent != null && m_longPressCB != null ) {
				m_onPressEvent.m_gaugeCreate = true;
			}
		}
	}
	public void OnPress_UnitIcon() {
		// Does nothing if no long-press callback was set.
		if( m_longPressCB != null ) {
			m_longPressCB( m_uniqID );
		}
	}
	public void setCustomize( bool f ) {
		// Shows the mark only when the caller reports customize parts equipped.
		m_customizeIcon.gameObject.SetActive( f );
	}
}
