/*
 * Banner list entry that starts a banner image load based on the banner's action type and reports
 * clicks, presses and releases through callbacks keyed by its two ids. Start hooks the UIButton
 * click to the select callback if a UIButton is present. Setting BannerTexture shows the image at
 * a fixed size and hides the loading object.
 */
using System;
using UnityEngine;

//=========================================================================================
//	バナーの管理:個別に持つ
//=========================================================================================
public class BannerListItem : MonoBehaviour
{
	public UITexture m_texture;
	public GameObject m_loading;//  バナー生成時 127番のローディング中素材
	public Vector2 m_textureSize;

    public GameObject m_bannerTexture;

	public UIButtonControllerScript m_buttonController;

	UIButton m_button;

	/// <summary>
	/// Click reports both ids; press and release report only m_uniqID.
	/// </summary>
	protected System.Action< int, int > m_itemSelectCB;
	protected System.Action< int > m_itemPressCB;
	protected System.Action< int > m_itemReleaseCB;

	//  アイテムのキー
	protected int m_uniqID;
	protected int m_uniqID2;


	public System.Action< int, int > itemSelectCB{
		get
		{
			return m_itemSelectCB;
		}
		set
		{
			m_itemSelectCB = value;
    	}
	}

	public System.Action< int > itemPressCB
	{
		set
		{
			m_itemPressCB = value;
		}
	}

	public System.Action< int > itemReleaseCB
	{
		set
		{
			m_itemReleaseCB = value;
		}
	}
		
	public int uniqID
	{
		get{ return m_uniqID; }
		set{ m_uniqID = value; }
	}

	public int uniqID2
	{
		get{ return m_uniqID2; }
		set{ m_uniqID2 = value; }
	}

	public Texture BannerTexture
	{
		set
		{
			m_texture.mainTexture = value;

			//縦横比ズレ防止のため自動リサイズするのを無くしUIに付けているコンポーネントのサイズを再反映
			m_texture.width = ( int )m_textureSize.x;
			m_texture.height = ( int )m_textureSize.y;

			//ロード中のバナーを非表示に
			SwichTexture();
		}
	}

	void Start()
	{
		m_button = gameObject.GetComponent<UIButton>();
		if ( m_button != null )
		{
			EventDelegate.Set( m_button.onClick, SelectButton );
		}
	}

	void Update()
	{

	}

	//ローディング中のバナーを無効にしてバナーを表示する
	private void SwichTexture()
	{
		m_loading.SetActive( false );
	}

	//アイテム押下時の処理
	void SelectButton()
	{
		if( m_itemSelectCB != null )
		{
			m_itemSelectCB( m_uniqID, m_uniqID2 );
		}
	}

	//	何のパラメータを取るかでストアを拾う関係があるので安全性が高い方を記載
	public void LoadBannerTexture( GssSiteSystem.GameConnectProt.s_mypage_bnr_data bnr_data )
    {
        LoadBannerTexture( bnr_data.type, bnr_data.bnr_id);
    }
    public void LoadBannerTexture(byte bannerType, int bnr_id)
    {
        // The byte type is compared with the enum values cast to int; a type with no case loads
        // nothing, leaving the loading object visible. Each loader is given m_bannerTexture, not
        // m_texture.
        switch (bannerType)
        {
            //外部リンク
            case (int)GameDefine.eBannerDispAction.URL:
                AssetBundleTexture.StartLoadURLBanner(bnr_id, m_bannerTexture);
                break;
            //WebView
            case (int)GameDefine.eBannerDispAction.URL_IN_GAME:
                AssetBundleTexture.StartLoadWebviewBanner(bnr_id, m_bannerTexture);
                break;
            //ショップへ遷移
            case (int)GameDefine.eBannerDispAction.OPEN_SHOP:
                AssetBundleTexture.StartLoadShopBanner(bnr_id, m_bannerTexture);
                break;
            //花屋コインページへ遷移するバナー
            case (int)GameDefine.eBannerDispAction.HANAYA_TITLE_PAGE:
                AssetBundleTexture.StartLoadHaroCoinBanner(bnr_id, m_bannerTexture);
                break;
            // クエストへ遷移
            case (int)GameDefine.eBannerDispAction.QUEST:
                AssetBundleTexture.StartLoadQuestBanner(bnr_id, m_bannerTexture);
                break;
			// 特殊伝令表示→クエスト挑戦
			case (int)GameDefine.eBannerDispAction.TOKU_REI_QUEST:
				AssetBundleTexture.StartLoadSpecialMissionBanner(bnr_id, m_bannerTexture);
				break;
        }
    }

	/// <summary>
	/// Called with isDown true on press and false on release; each calls its own callback when one
	/// is set.
	/// </summary>
	public void OnPress( bool isDown )
	{
		if( isDown )
		{
			if( m_itemPressCB != null )
			{
				m_itemPressCB.Invoke( m_uniqID );
			}
		}
		else{
			if( m_itemReleaseCB != null )
			{
				m_itemReleaseCB.Invoke( m_uniqID );
			}
		}
	}

	/// <summary>
	/// Does nothing without a controller. With setEnabled false only suspend changes. Suspend is
	/// set before disabling, and the button is enabled again before suspend is cleared.
	/// </summary>
	public void ButtonSuspend( bool flag, bool setEnabled )
	{
		if( m_buttonController != null )
		{
			if( flag )
			{
				m_buttonController.suspend = flag;

				if( setEnabled )
				{
					m_buttonController.isEnabled = !flag;
				}
			}
			else
			{
				if( setEnabled )
				{
					m_buttonController.isEnabled = !flag;
				}

				m_buttonController.suspend = flag;
			}
		}
	}
}
