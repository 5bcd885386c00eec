/*
 * Fills one team card. Every per-slot array is indexed by the same slot number, 0 to 2, which
 * callers pass to each setter; GetUnitNo and GetPilotNo map a pressed button back to that number.
 * Buttons are rebound through SetButton, and the online setters run the offline ones first and
 * then adjust which buttons are enabled.
 */
using UnityEngine;

/// <summary>
/// One team's card on the sortie screen: three slots, each with a unit (icon, name, HP, ATK,
/// DEF, repair / rent / return buttons) and its pilot, plus the team's number, cost and the
/// multiplayer parts.
/// </summary>
public class TeamStatus : MonoBehaviour
{
	private const int SLOT_NUM = 3;

	public UILabel		m_teamNameLabel;				// チーム名
	public UILabel		m_costLabel;					// コスト
	public GameObject	m_gotoTeamOrganizationButton;	// チーム編成へ
	public GameObject	m_leaderIcon;					// リーダーアイコン
	public GameObject	m_leaderOnlyPanel;				// リーダーのみ表示するパネル
	public GameObject	m_multiPanel;					// マルチプレイ用表示

	public UITexture[]	m_unitIcons;
	public UITexture[]	m_pilotIcons;
	public UIButton[]	m_unitButtons;
	public UIButton[]	m_pilotButtons;
	public UIButton[]	m_repairButtons;
	public UIButton[]	m_friendButtons;				// フレンドのユニットを借りる
	public UIButton[]	m_returnButtons;				// 借りたユニットを返す
	public GameObject[]	m_recoveryButtonObj;			// 回復ボタン
	public UILabel[]	m_unitNameLabels;
	public UILabel[]	m_hpLabels;
	public UISprite[]	m_hpGauges;
	public UILabel[]	m_atkLabels;
	public UILabel[]	m_defLabels;
	public GameObject[]	m_statusObjs;					// ステータス表示
	public GameObject[]	m_hpObjs;						// HP表示
	public GameObject[]	m_charaSkillIcons;
	public GameObject[]	m_customIcons;
	public GameObject[]	m_friendMarks;
	public GameObject[]	m_guestMarks;
	public UILabel[]	m_userNameLabels;
	public GameObject[]	m_readyLabels;
	public GameObject[]	m_multiSlots;					// マルチの参加枠
	public GameObject[]	m_waitingObjs;					// 参加待ち
	public GameObject[]	m_soloObjs;					// ソロ時の枠

	public bool m_multiFlag;

	private int m_teamNo;

	public int TeamNo
	{
		get { return m_teamNo; }
	}

	public void SetTeamNo( int no )
	{
		m_teamNo = no;
		if( m_teamNameLabel != null )
		{
			// The team number is shown one-based, so team 0 shows as TEAM1.
			m_teamNameLabel.text = "TEAM" + ( no + 1 );
		}
	}

	// ユニットの設定
	public void SetUnit( int no, string name, int msMstId, int hp, int hpMax, System.Action<int> longPressCB, EventDelegate.Callback unitCB, EventDelegate.Callback repairCB, EventDelegate.Callback friendCB, EventDelegate.Callback returnCB )
	{
		m_unitNameLabels[no].text = name;
		// The icon is shown, and its thumbnail loaded, only for an id above 0.
		m_unitIcons[no].enabled = msMstId > 0;
		AssetBundleTexture texture = m_unitIcons[no].GetComponent<AssetBundleTexture>();
		if( texture != null && msMstId > 0 )
		{
			texture.StartLoadMsmThumbnail( msMstId );
		}
		// An explicit unit callback wins; otherwise a long-press handler, if there is one, is
		// bound with the slot number captured.
		SetButton( m_unitButtons[no], unitCB != null ? unitCB : LongPressCallback( no, longPressCB ) );
		SetButton( m_repairButtons[no], repairCB );
		SetButton( m_friendButtons[no], friendCB );
		SetButton( m_returnButtons[no], returnCB );
		UpdateStatus( no, hp, hpMax );
	}

	// オンライン時のユニットの設定(operable:ボタン操作できるか)
	public void SetUnitOnline( int no, string name, int msMstId, int hp, int hpMax, System.Action<int> longPressCB, EventDelegate.Callback unitCB, EventDelegate.Callback repairCB, EventDelegate.Callback friendCB, EventDelegate.Callback returnCB, bool operable, bool customize )
	{
		SetUnit( no, name, msMstId, hp, hpMax, longPressCB, unitCB, repairCB, friendCB, returnCB );
		setCustomIcon( no, customize );
		// Only the borrow, return and repair buttons follow operable; the unit button keeps the
		// handler SetUnit gave it.
		m_friendButtons[no].isEnabled = operable;
		m_returnButtons[no].isEnabled = operable;
		m_repairButtons[no].isEnabled = operable;
	}

	// パイロットの設定(0:なし 100000:未搭乗)
	public void SetPilot( int no, int pilotMstId, string userPilotId = null, System.Action<int> longPressCB = null )
	{
		m_pilotIcons[no].enabled = pilotMstId > 0;
		AssetBundleTexture texture = m_pilotIcons[no].GetComponent<AssetBundleTexture>();
		if( texture != null && pilotMstId > 0 )
		{
			texture.StartLoadPilotThumbnail( pilotMstId );
		}
		SetButton( m_pilotButtons[no], LongPressCallback( no, longPressCB ) );
	}

	public void SetPilotOnline( int no, int pilotMstId, System.Action<int> longPressCB, EventDelegate.Callback pilotCB, bool operable )
	{
		SetPilot( no, pilotMstId, null, longPressCB );
		if( pilotCB != null )
		{
			SetButton( m_pilotButtons[no], pilotCB );
		}
		// pilotCB replaces the long-press binding made by SetPilot. The button stays usable when
		// operable is true or when a long-press handler exists.
		m_pilotButtons[no].isEnabled = operable || longPressCB != null;
	}

	private EventDelegate.Callback LongPressCallback( int no, System.Action<int> longPressCB )
	{
		if( longPressCB == null )
		{
			return null;
		}
		// The closure captures this call's no, so each slot's button reports its own index.
		return delegate() { longPressCB( no ); };
	}

	private void SetButton( UIButton button, EventDelegate.Callback cb )
	{
		// Clearing first means a rebind replaces the old handler, and a null callback leaves the
		// button with none.
		button.onClick.Clear();
		if( cb != null )
		{
			EventDelegate.Set( button.onClick, cb );
		}
	}

	public int GetUnitNo( UIButton button )
	{
		// Returns -1 for a button that is not on this card.
		return System.Array.IndexOf( m_unitButtons, button );
	}

	public int GetPilotNo( UIButton button )
	{
		return System.Array.IndexOf( m_pilotButtons, button );
	}

	// HPの表示
	public void UpdateStatus( int no, int hp, int hpMax )
	{
		m_hpLabels[no].text = hp + "/" + hpMax;
		// Hp 30 of 120 shows 30/120 and fills a quarter of the gauge. Hp above the maximum fills
		// it fully, and a maximum of 0 gives an empty gauge instead of dividing by zero.
		m_hpGauges[no].fillAmount = ( hpMax > 0 ) ? Mathf.Clamp01( ( float )hp / hpMax ) : 0f;
	}

	public void SetStatus( int no, int hp, int hpMax, int atk, int def )
	{
		UpdateStatus( no, hp, hpMax );
		m_atkLabels[no].text = atk.ToString();
		m_defLabels[no].text = def.ToString();
	}

	// ステータスの表示(dispHp:HPを表示するか)
	public void DispStatus( int no, bool disp, bool dispHp )
	{
		m_statusObjs[no].SetActive( disp );
		// The HP part is shown only when the status itself is shown.
		m_hpObjs[no].SetActive( disp && dispHp );
	}

	public void DispCharaSkill( int no, bool flag )
	{
		m_charaSkillIcons[no].SetActive( flag );
	}

	public void setCustomIcon( int no, bool flag )
	{
		m_customIcons[no].SetActive( flag );
	}

	// true:借りるボタン false:返すボタン
	public void ChangeFriendButton( int no, bool flag )
	{
		m_friendButtons[no].gameObject.SetActive( flag );
		// Exactly one of the two buttons is visible afterwards.
		m_returnButtons[no].gameObject.SetActive( !flag );
	}

	// マルチプレイではユニットを借りない
	public void setFriendButtonDisp()
	{
		// Hides both buttons in all SLOT_NUM slots, whereas ChangeFriendButton always leaves one
		// of them visible.
		for( int i = 0; i < SLOT_NUM; i++ )
		{
			m_friendButtons[i].gameObject.SetActive( false );
			m_returnButtons[i].gameObject.SetActive( false );
		}
	}

	public void SetFriendUnitMarkEnable( int no, bool enable, bool isFriend )
	{
		// At most one mark shows: friend when isFriend, guest otherwise, and neither when
		// disabled.
		m_friendMarks[no].SetActive( enable && isFriend );
		m_guestMarks[no].SetActive( enable && !isFriend );
	}

	public void RecoveryButtonEnable( int no, bool flag, EventDelegate.Callback cb )
	{
		m_recoveryButtonObj[no].SetActive( flag );
		// The callback is bound only when the object carries a UIButton; the object is shown or
		// hidden either way.
		UIButton button = m_recoveryButtonObj[no].GetComponent<UIButton>();
		if( button != null )
		{
			SetButton( button, cb );
		}
	}

	public void RecoveryButtonEnableAll( bool flag )
	{
		foreach( GameObject obj in m_recoveryButtonObj )
		{
			obj.SetActive( flag );
		}
	}

	// コスト(レンタル中は上限を超えてもよい)
	public void SetTeamCost( int cost, int costMax, bool isRental )
	{
		if( m_costLabel != null )
		{
			m_costLabel.text = cost + "/" + costMax;
			// The label is red only when the cost is over the limit outside rental: 52/50 turns
			// red, 50/50 stays white, and 52/50 while renting stays white.
			m_costLabel.color = ( cost > costMax && !isRental ) ? Color.red : Color.white;
		}
	}

	public void SetGotoTeamOrganizationButtonCB( EventDelegate.Callback cb )
	{
		if( m_gotoTeamOrganizationButton != null )
		{
			UIButton button = m_gotoTeamOrganizationButton.GetComponent<UIButton>();
			if( button != null )
			{
				SetButton( button, cb );
			}
		}
	}

	// マルチの枠(maxPlayer:参加人数 waiting:参加待ち solo:ソロ時の表示)
	public void setMultiPlayer( int no, int maxPlayer, bool waiting, bool solo )
	{
		// Slots below maxPlayer are shown, so a maxPlayer of 2 shows slots 0 and 1; the waiting
		// and solo parts follow their own flags independently.
		m_multiSlots[no].SetActive( no < maxPlayer );
		m_waitingObjs[no].SetActive( waiting );
		m_soloObjs[no].SetActive( solo );
	}

	public void setMultiplayMode( bool flag )
	{
		m_multiFlag = flag;
		if( m_multiPanel != null )
		{
			m_multiPanel.SetActive( flag );
		}
	}

	public void setLeaderIconActive( bool flag )
	{
		if( m_leaderIcon != null )
		{
			m_leaderIcon.SetActive( flag );
		}
	}

	public void setLeaderOnlyPanel( bool flag )
	{
		if( m_leaderOnlyPanel != null )
		{
			m_leaderOnlyPanel.SetActive( flag );
		}
	}

	public void setUserNameActiveAll( bool flag )
	{
		foreach( UILabel label in m_userNameLabels )
		{
			label.gameObject.SetActive( flag );
		}
	}

	public void setUserName( int no, string name )
	{
		m_userNameLabels[no].text = name;
	}

	public void setReadyLabelActive( int no, bool flag )
	{
		m_readyLabels[no].SetActive( flag );
	}

	public void setReadyLabelActiveAll( bool flag )
	{
		foreach( GameObject obj in m_readyLabels )
		{
			obj.SetActive( flag );
		}
	}
}
