/*
 * Builds one reward row. Icons are created on demand by index and placed side by side, and the
 * background height grows for special-clear rows; GetBGHeight reports that height so the list can
 * place the next row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of a reward list: title, condition texts and a row of reward icons over a background
/// whose height the list uses to stack the rows.
/// </summary>
public class RewardListItem : MonoBehaviour
{
	public UILabel		m_title;
	public UILabel		m_content;
	public UILabel		m_content2;
	public UISprite		m_bg;					// 背景(高さ)
	public GameObject	m_iconPrefab;			// RewardIcon のプレハブ
	public Transform	m_iconRoot;				// アイコンを並べる親
	public float		m_iconInterval = 110f;	// アイコンの間隔
	public RewardIcon	m_unitIcon;				// 特殊クリア条件のユニット

	private List<RewardIcon>	m_icons = new List<RewardIcon>();
	private int					m_defaultHeight = -1;

	// 報酬アイコンの設定(left/right:端のアイコンのふきだし位置の補正)
	public void SetIcon( int no, GssSiteSystem.GameConnectProt.s_result_data data, byte rarity, bool isGet, bool newFlag, UIScrollView scrollView, int leftMessage, int rightMessage, RewardIcon.CallBack openCB, RewardIcon.CallBack closeCB )
	{
		RewardIcon icon = GetRewardIcon( no );
		icon.SetIcon( no, data, rarity, isGet, newFlag, scrollView, openCB, closeCB );
		// The first icon takes leftMessage as its bubble offset and every later icon takes
		// rightMessage, added to the prefab's position.
		icon.m_messageObject.transform.localPosition += new Vector3( ( no == 0 ) ? leftMessage : rightMessage, 0f, 0f );
	}

	public RewardIcon GetRewardIcon( int no )
	{
		// Creates every missing icon up to index no, each at m_iconInterval times its index, so
		// GetRewardIcon(2) on an empty row makes icons at x 0, 110 and 220.
		while( m_icons.Count <= no )
		{
			GameObject obj = Instantiate( m_iconPrefab ) as GameObject;
			obj.transform.parent = ( m_iconRoot != null ) ? m_iconRoot : transform;
			obj.transform.localPosition = new Vector3( m_iconInterval * m_icons.Count, 0f, 0f );
			obj.transform.localScale = Vector3.one;
			m_icons.Add( obj.GetComponent<RewardIcon>() );
		}
		return m_icons[ no ];
	}

	// 特殊クリア報酬の行(height:条件表示の高さ、msMstId:条件のユニット -1:なし)
	public void SpecialClearLayout( bool special, int height, int msMstId = -1, UIScrollView scrollView = null, RewardIcon.CallBack openCB = null, RewardIcon.CallBack closeCB = null )
	{
		// The prefab height is recorded on the first call so repeated calls don't accumulate: with
		// 200 and height 80 a special row is 280, and a later non-special call returns it to 200.
		if( m_defaultHeight < 0 )
		{
			m_defaultHeight = m_bg.height;
		}
		m_bg.height = m_defaultHeight + ( special ? height : 0 );
		if( m_unitIcon != null )
		{
			// Any id of 0 or less, including the default -1, hides the unit icon; otherwise the
			// icon shows one unit as an MS gift.
			m_unitIcon.gameObject.SetActive( msMstId > 0 );
			if( msMstId > 0 )
			{
				GssSiteSystem.GameConnectProt.s_result_data data = new GssSiteSystem.GameConnectProt.s_result_data();
				data.common_type = ( int )StorageData.GiftType.MS;
				data.common_mst_id = msMstId;
				data.num = 1;
				m_unitIcon.SetIcon( 0, data, 0, false, false, scrollView, openCB, closeCB );
			}
		}
	}

	public float GetBGHeight()
	{
		return m_bg.height;
	}

	// レア度のある報酬にレア演出を出す
	public void setRareEffectToFlag()
	{
		foreach( RewardIcon icon in m_icons )
		{
			if( icon.Rarity > 0 )
			{
				icon.ShowRareEffect();
			}
		}
	}
}
