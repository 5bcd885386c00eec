/*
 * Drives one row in a list of units lent by friends or guests. The caller fills the stat labels,
 * stored user and parameter data, user type and rental-button state through properties and
 * setters. Start wires the rental button to RentalButtonCB, which hands this row to whatever
 * RentalCB holds at click time. Long presses on the unit or pilot icon pass the stored UserInfo to
 * their callbacks, but only after those callbacks are assigned. Cost is kept as plain text, and
 * nothing here writes it to a label.
 */
using UnityEngine;
using System;
using GssSiteSystem.GameConnectProt;

public class FriendUnitListItem : MonoBehaviour {
	public AssetBundleTexture m_thumbnailLeft;
	public AssetBundleTexture m_thumbnailRight;

	public UITexture m_unitTextureLeft;
	public UITexture m_unitTextureRight;

	public UIButton m_rentalButton;
	public UILabel m_rentalButtonLabel;
	public UILabel m_overCostLabel;
	public UILabel m_titleLabel;
	public UILabel m_numLabel;
	public UILabel m_hpLabel;
	public UILabel m_atkLabel;
	public UILabel m_defLabel;
	public UILabel m_friendPointLabel;
	public UILabel m_userTypeLabel;
	public UISprite m_userTypeBgSprite;
	public OnPressEvent m_onPressEventUnit;
	public OnPressEvent m_onPressEventPilot;
	public GameObject m_specialEffectUnit;
	public GameObject m_specialEffectChara;

	public delegate void CallBack(FriendUnitListItem item);
	private CallBack m_cb;

	public enum UserType
	{
		/// <summary>
		/// Normal has the same value as Guest, so it compares equal to Guest and gets the guest
		/// look; only Friend makes isFriend true.
		/// </summary>
		Friend = 0, Guest = 1, Normal = Guest
	}

	private UserType m_userType;
	private string m_cost;


	public UISprite m_customizeIcon;

	private GssSiteSystem.GameConnectProt.s_user_public m_userInfo = null;
	private GssSiteSystem.GameConnectProt.s_ms_base_param m_msBaseParam = null;
	private GssSiteSystem.GameConnectProt.s_pilot_base_param m_pilotBaseParam = null;
	protected System.Action<GssSiteSystem.GameConnectProt.s_user_public> m_longPressUnitCB;
	protected System.Action<GssSiteSystem.GameConnectProt.s_user_public> m_longPressPilotCB;

	public CallBack RentalCB
	{
		set{ m_cb = value; }
	}

	public GssSiteSystem.GameConnectProt.s_user_public UserInfo
	{
		get{ return m_userInfo; } 
		set{ m_userInfo = value; }
	}

	public GssSiteSystem.GameConnectProt.s_ms_base_param MsBaseParam
	{
        get { return m_msBaseParam; }
        set { m_msBaseParam = value; }
    }


    public GssSiteSystem.GameConnectProt.s_pilot_base_param PilotBaseParam
	{
        get { return m_pilotBaseParam; }
        set { m_pilotBaseParam = value; }
    }

	public string Title
	{
		get{ return m_titleLabel.text; }
		set{ m_titleLabel.text = value; }
	}

	public string Num
	{
		get{ return m_numLabel.text; }
		set{ m_numLabel.text = value; }
	}

	public string Hp
	{
		get{ return m_hpLabel.text; }
		set{ m_hpLabel.text = value; }
	}

	public string Atk
	{
		get{ return m_atkLabel.text; }
		set{ m_atkLabel.text = value; }
	}

	public string Def
	{
		get{ return m_defLabel.text; }
		set{ m_defLabel.text = value; }
	}

	public string Cost
	{
		get{ return m_cost; }
		set{ m_cost = value; }
	}

	public UIScrollView DragScrollView
	{
		// Needs a UIDragScrollView on the rental button, so drags that start on the button scroll
		// the given list; without one, GetComponent returns null and the assignment throws.
		set{ m_rentalButton.GetComponent<UIDragScrollView>().scrollView = value; }
	}

	public string FriendPoint
	{
		get{ return m_friendPointLabel.text; }
		set{ m_friendPointLabel.text = value; }
	}

	public bool isFriend
	{
		get{ return m_userType == UserType.Friend; }
	}

	public void SetUserType(UserType type)
	{
		m_userType = type;
		// Every value except Friend, including Normal, takes the guest branch.
		if (type == UserType.Friend)
		{
			m_userTypeLabel.text = "フレンド";
			m_userTypeBgSprite.spriteName = "ui_qus_friend01";
            m_friendPointLabel.color = new Color(0.31372551f, 1f, 0.70588237f, 1);

		}
		else
		{
			m_userTypeLabel.text = "ゲスト";
			m_userTypeBgSprite.spriteName = "ui_qus_friend02";
            m_friendPointLabel.color = new Color(1f, 1f, 0.19607843f, 1);
        }
	}

	/// <summary>
	/// over_cost is shown only when disabled; for example, 3 becomes "(+3)".
	/// </summary>
	public void SetButtonEnable(bool enable, int over_cost)
	{
        m_rentalButton.GetComponent<UIButtonControllerScript>().suspend = !enable;
        m_rentalButton.GetComponent<UIButtonControllerScript>().isEnabled = enable;

        if (enable)
		{
			m_rentalButtonLabel.text = "レンタル";
		}
		else
		{
			m_rentalButtonLabel.text = "コスト\nオーバー";
			m_rentalButtonLabel.fontSize = 40;
			m_rentalButtonLabel.spacingY = -8;
			// The offset is added to the current position, so each disabling call raises the label
			// another 22 units. The enable branch restores none of the font, spacing or position
			// changes.
			m_rentalButtonLabel.transform.localPosition += Vector3.up * 22;
			m_overCostLabel.text = "(+" + over_cost + ")";
		}
	}

	void Start()
	{
		// Set replaces any existing onClick delegates rather than adding to them. RentalCB may be
		// assigned before or after Start, because m_cb is read only when the button is clicked.
		EventDelegate.Set(m_rentalButton.onClick, RentalButtonCB);
    }

	public void RentalButtonCB()
	{
		if (m_cb != null)
		{
			m_cb(this);
		}
	}

	public void setCustomizeIcon(bool flag)
	{
		m_customizeIcon.gameObject.SetActive(flag);
	}

	public System.Action<GssSiteSystem.GameConnectProt.s_user_public> LongPressUnitCB
	{
		set
		{	
			m_longPressUnitCB = value;
			// Assigning null stores null but leaves any earlier onPress registration in place;
			// OnPress_UnitIcon then does nothing.
			if(m_onPressEventUnit != null && m_longPressUnitCB != null)
			{
				EventDelegate.Set(m_onPressEventUnit.onPress,OnPress_UnitIcon);
				m_onPressEventUnit.m_gaugeCreate = true;
			}
		}
	}

	public void OnPress_UnitIcon()
	{
		if(m_longPressUnitCB != null)
		{
			// Passes whatever UserInfo holds, which is null if it was never set.
			m_longPressUnitCB(m_userInfo);
		}
	}

	public System.Action<GssSiteSystem.GameConnectProt.s_user_public> LongPressPilotCB
	{
		set
		{	
			m_longPressPilotCB = value;
			if(m_onPressEventPilot != null && m_longPressPilotCB != null)
			{
				EventDelegate.Set(m_onPressEventPilot.onPress,OnPress_PilotIcon);
				m_onPressEventPilot.m_gaugeCreate = true;
			}
		}
	}

	public void OnPress_PilotIcon()
	{
		if(m_longPressPilotCB != null)
		{
			m_longPressPilotCB(m_userInfo);
		}
	}

    /// <summary>
    /// Removes the button, scale effect and collider from the right thumbnail so it no longer
    /// reacts to input. Each removal checks for null first, so repeated calls are harmless. Unity's
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public void GeneralPilot_ButtonComponentRemove()
    {
        UIButton Button = m_thumbnailRight.gameObject.GetComponent<UIButton>();
        if (Button != null) { Destroy(Button); }

        UIButtonScale ButtonScale = m_thumbnailRight.gameObject.GetComponent<UIButtonScale>();
        if (ButtonScale != null) { Destroy(ButtonScale); }

        BoxCollider BoxCollider = m_thumbnailRight.gameObject.GetComponent<BoxCollider>();
        if (BoxCollider != null) { Destroy(BoxCollider); }
    }
}
