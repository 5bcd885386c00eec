using UnityEngine;

/// <summary>
/// One reward: its thumbnail, name and count (in the message label), rarity frame, got / new
/// marks and treasure container. Pressing it calls the open callback, releasing the close one,
/// each with the icon's object.
/// </summary>
public class RewardIcon : MonoBehaviour
{
	public delegate void CallBack( GameObject icon );

	public GameObject	m_thumbnailObj;			// サムネイル(AssetBundleTexture)
	public UITexture	m_thumbnail;
	public UISprite		m_rareFrame;			// レア度の枠
	public UISprite		m_containerSprite;		// 宝箱
	public string[]		m_containerSpriteNames = new string[0];	// ContainerType順のスプライト名
	public GameObject	m_getMark;				// 獲得済み
	public GameObject	m_newMark;				// 新規
	public GameObject	m_rareEffect;			// レア演出
	public GameObject	m_messageObject;		// ふきだし
	public UILabel		m_messageLabel;			// 名前と個数

	public bool IsAdjustMessageRight;
	public bool IsAdjustMessageLeft;

	private int			m_no;
	private int			m_rarity;
	private CallBack	m_openCB;
	private CallBack	m_closeCB;

	public int Rarity
	{
		get { return m_rarity; }
	}

	// 報酬を表示する(data が null なら隠す)
	public void SetIcon( int no, GssSiteSystem.GameConnectProt.s_result_data data, int rarity, bool isGet = false, bool newFlag = false, UIScrollView scrollView = null, CallBack openCB = null, CallBack closeCB = null )
	{
		m_no = no;
		m_rarity = rarity;
		m_openCB = openCB;
		m_closeCB = closeCB;
		gameObject.SetActive( data != null );
		if( data == null )
		{
			return;
		}

		string[] name = StorageData.GetItemName( data );
		m_messageLabel.text = name[0] + " " + name[1];
		if( m_thumbnailObj != null )
		{
			StorageData.ItemLoadThumbnail( data, m_thumbnailObj );
		}
		if( m_rareFrame != null )
		{
			m_rareFrame.enabled = rarity > 0;
		}
		if( m_getMark != null )
		{
			m_getMark.SetActive( isGet );
		}
		if( m_newMark != null )
		{
			m_newMark.SetActive( newFlag );
		}
		if( m_rareEffect != null )
		{
			m_rareEffect.SetActive( false );
		}
		UIDragScrollView drag = GetComponent<UIDragScrollView>();
		if( drag != null && scrollView != null )
		{
			drag.scrollView = scrollView;
		}
	}

	// 宝箱の種類
	public void SetContainer( StorageData.ContainerType type )
	{
		int index = ( int )type;
		if( index < m_containerSpriteNames.Length )
		{
			m_containerSprite.spriteName = m_containerSpriteNames[ index ];
		}
	}

	// 獲得できなかった表示
	public void setNoGetMode()
	{
		if( m_getMark != null )
		{
			m_getMark.SetActive( false );
		}
		if( m_thumbnail != null )
		{
			m_thumbnail.color = Color.gray;
		}
	}

	// レア演出を出す
	public void ShowRareEffect()
	{
		if( m_rareEffect != null )
		{
			m_rareEffect.SetActive( true );
		}
	}

	void OnPress( bool pressed )
	{
		CallBack cb = pressed ? m_openCB : m_closeCB;
		if( cb != null )
		{
			cb( gameObject );
		}
	}
}
