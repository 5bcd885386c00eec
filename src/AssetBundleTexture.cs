/*
 * Shows a texture from an asset bundle on this object's UITexture or, when there is none, on its
 * Image. The many StartLoad variants turn an id into a bundle name through StorageData and call
 * StartLoad, which only records the name. The next Update sends the download request with
 * OnFinishedLoad as the callback name, and OnFinishedLoad puts the cached texture on screen. The
 * static overloads find this component on a given object and forward to the instance method.
 * Picture loads also pass through a least-recently-used list, shared by all instances, that
 * unloads the oldest bundle once the list holds more than four names.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class AssetBundleTexture : MonoBehaviour
{
	/// <summary>
	/// 同時に保持出来る外部テクスチャの最大数.
	/// </summary>
	private const int queueListMaxNum = 4;
    /// <summary>
    /// Used only as the initial capacity of the temporary queue in
    /// AssetBundleThumbnailTexCacheShorten.
    /// </summary>
    private const int queueListMaxNumForThumbnail = 200;

    /// <summary>
    /// 外部テクスチャの種類.
    /// </summary>
    private enum AssetBundleTexList
	{
		AssetBundleTex_Unknown		= -1,
        AssetBundleTex_MsmPic,
		AssetBundleTex_Max			,
	}
	/// <summary>
	/// One queue per picture kind. Because Unknown is -1, Max is 1, so the array has a single slot,
	/// for MsmPic. Slots start null and are created on first use in AssetBundleTexCacheUnload. The
	/// array is static, so every instance shares the order and the eviction.
	/// </summary>
	static Queue<string>[]	m_AssetBundleTexQueue	= new Queue<string>[ (int)AssetBundleTexList.AssetBundleTex_Max ];

	private enum AssetBundleThumbnailTexList
	{
		AssetBundleThumbnailTex_Unknown		= -1,
        AssetBundleThumbnailTex_MsmPic,
		AssetBundleThumbnailTex_Max			,
	}
	/// <summary>
	/// Same layout as m_AssetBundleTexQueue, with one slot, used for thumbnail names.
	/// </summary>
	static Queue<string>[]	m_AssetBundleThumbnailTexQueue	= new Queue<string>[ (int)AssetBundleThumbnailTexList.AssetBundleThumbnailTex_Max ];

	/// <summary>
	/// 外部テクスチャのキャッシュ数を数える.
	/// </summary>
	/// <returns>キャッシュ数.</returns>
	private int allTexCachingCount()
	{
		// Sums the counts of all created queues and skips null slots, so a kind that was never
		// used counts as zero.
		int	ret	= 0;
		
		for( int texLoop = 0; texLoop < m_AssetBundleTexQueue.Length; ++texLoop )
		{
			if( m_AssetBundleTexQueue[texLoop] == null )
			{
				continue;
			}

			ret	+= m_AssetBundleTexQueue[texLoop].Count;
		}

		return	ret;
	}

	/// <summary>
	/// 外部テクスチャのキャッシュを指定のものだけにする.
	/// </summary>
	/// <param name="texType">外部テクスチャタイプ.</param>
	/// <param name="texName">外部テクスチャファイル名.</param>
	private void AssetBundleTexCacheShorten( AssetBundleTexList texType, string texName )
	{
		// Rebuilds the queue with texName moved to the back and the other names kept in order. For
		// example, [a, b, c] with b gives [a, c, b]. A name that is not present, such as
		// string.Empty, leaves the order unchanged. The slot for texType must already exist.
		bool			exist			= false;
		int				texNameCount	= m_AssetBundleTexQueue[(int)texType].Count;
		Queue<string>	tmpQueue		= new Queue<string>( queueListMaxNum );	// 一応最大数分生成.
		
		for( int texLoop = 0; texLoop < texNameCount; ++texLoop )
		{
			string	tmp	= m_AssetBundleTexQueue[(int)texType].Dequeue();

			if( tmp == texName )
			{
				exist	= true;
			}
			else
			{
				tmpQueue.Enqueue( tmp );
			}
		}
		m_AssetBundleTexQueue[(int)texType].Clear();
		
		texNameCount	= tmpQueue.Count;
		for( int texLoop = 0; texLoop < texNameCount; ++texLoop )
		{
			string	tmp	= tmpQueue.Dequeue();
			
			m_AssetBundleTexQueue[(int)texType].Enqueue( tmp );
		}

		// Only one copy of texName is put back, so duplicates of the name collapse into a single
		// entry at the back.
		if( exist == true )
		{
			m_AssetBundleTexQueue[(int)texType].Enqueue( texName );
		}

		tmpQueue.Clear();
	}

	/// <summary>
	/// 外部テクスチャのキャッシュ管理.
	/// </summary>
	/// <param name="texType">外部テクスチャタイプ.</param>
	/// <param name="texName">外部テクスチャファイル名.</param>
	private void AssetBundleTexCacheUnload( AssetBundleTexList texType, string texName )
	{
		// Unknown and lower types have no queue slot, and null or empty names are never tracked.
		if( texType <= AssetBundleTexList.AssetBundleTex_Unknown )
		{
			return;
		}
		if( string.IsNullOrEmpty( texName ) == true )
		{
			return;
		}

		if( m_AssetBundleTexQueue[(int)texType] == null )
		{
			m_AssetBundleTexQueue[(int)texType]	= new Queue<string>( queueListMaxNum );	// 一応最大数分生成.
		}
		// A name already in the list is refreshed as most recently used, and nothing is unloaded.
		if( m_AssetBundleTexQueue[(int)texType].Contains( texName ) == true )
		{
			AssetBundleTexCacheShorten( texType, texName );

			return;
		}

		// The count covers every picture queue, but the evicted name always comes from the queue
		// of texType.
		if( allTexCachingCount() > queueListMaxNum )
		{
			// The oldest name leaves the front of the queue, and its bundle is unloaded with true
			// after the reorder call.
			string						unLoadName	= m_AssetBundleTexQueue[(int)texType].Dequeue();
			
			AssetBundleTexCacheShorten( texType, string.Empty );		// 全ての外部テクスチャのキャッシュを整理.
			
			AssetBundleManagerScript.UnLoad( unLoadName, true );
		}
		
		// A new name goes to the back, which makes it the most recently used.
		m_AssetBundleTexQueue[(int)texType].Enqueue( texName );

		return;
	}

	/// <summary>
	/// 外部テクスチャのキャッシュを数える.
	/// </summary>
	/// <returns>キャッシュ数.</returns>
	private int allThumbnailTexCachingCount()
	{
		// Counterpart of allTexCachingCount for the thumbnail queues, skipping null slots in the
		// same way.
		int	ret	= 0;
		
		for( int texLoop = 0; texLoop < m_AssetBundleThumbnailTexQueue.Length; ++texLoop )
		{
			if( m_AssetBundleThumbnailTexQueue[texLoop] == null )
			{
				continue;
			}

			ret	+= m_AssetBundleThumbnailTexQueue[texLoop].Count;
		}

		return	ret;
	}

	/// <summary>
	/// 外部テクスチャのキャッシュを指定のものだけにする.
	/// </summary>
	/// <param name="texType">外部テクスチャタイプ.</param>
	/// <param name="texName">外部テクスチャファイル名.</param>
	private void AssetBundleThumbnailTexCacheShorten( AssetBundleThumbnailTexList texType, string texName )
	{
		// Same move-to-back rebuild as AssetBundleTexCacheShorten, applied to the thumbnail
		// queues.
		bool			exist			= false;
		int				texNameCount	= m_AssetBundleThumbnailTexQueue[(int)texType].Count;
		Queue<string>	tmpQueue		= new Queue<string>( queueListMaxNumForThumbnail );	// 一応最大数分生成.
		
		for( int texLoop = 0; texLoop < texNameCount; ++texLoop )
		{
			string	tmp	= m_AssetBundleThumbnailTexQueue[(int)texType].Dequeue();

			if( tmp == texName )
			{
				exist	= true;
			}
			else
			{
				tmpQueue.Enqueue( tmp );
			}
		}
		m_AssetBundleThumbnailTexQueue[(int)texType].Clear();
		
		texNameCount	= tmpQueue.Count;
		for( int texLoop = 0; texLoop < texNameCount; ++texLoop )
		{
			string	tmp	= tmpQueue.Dequeue();
			
			m_AssetBundleThumbnailTexQueue[(int)texType].Enqueue( tmp );
		}

		if( exist == true )
		{
			m_AssetBundleThumbnailTexQueue[(int)texType].Enqueue( texName );
		}

		tmpQueue.Clear();
	}

	/// <summary>
	/// 外部テクスチャのサムネイルキャッシュ管理.
	/// </summary>
	/// <param name="texType">外部テクスチャタイプ.</param>
	/// <param name="texName">外部テクスチャファイル名.</param>
	private void AssetBundleThumbnailTexCacheUnload( AssetBundleThumbnailTexList texType, string texName )
	{
	}

    /// <summary>
    /// Does nothing when the object has no AssetBundleTexture.
    /// </summary>
    public static void StartLoadMsmThumbnail( int msmId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadMsmThumbnail( msmId );
        }
    }
    public void StartLoadMsmThumbnail( int msmId )
    {
        string  work    = StorageData.GetMsmThumbnailName( msmId );

		AssetBundleThumbnailTexCacheUnload( AssetBundleThumbnailTexList.AssetBundleThumbnailTex_MsmPic, work );

		StartLoad( work );
    }

    public static void StartLoadMsmPicture( int msmId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadMsmPicture( msmId );
        }
    }
    public void StartLoadMsmPicture( int msmId )
    {
        // The id is first passed through CsvbManager.MsmIdConvertbyPrefabName2, and the converted
        // id picks the picture name. Thumbnail loads use the id as given.
        msmId   = CsvbManager.MsmIdConvertbyPrefabName2( msmId );
        string  work    = StorageData.GetMsmPictureName(msmId);

		// The name is registered before the load starts, so reaching the limit can unload an older
		// picture bundle within this same call.
		AssetBundleTexCacheUnload( AssetBundleTexList.AssetBundleTex_MsmPic, work );

		StartLoad( work );
    }

    public void StartLoadInGamMsmPicture(int msmId , bool isRetry )
    {
        // Goes straight to the two-argument StartLoad, bypassing the picture list and setting the
        // retry flag for the next Update.
        StartLoad(StorageData.GetMsmIngameIconName(msmId) , isRetry );
    }

    public static void StartLoadPilotThumbnail( int pilotId, GameObject thumnailObject, GssSiteSystem.GameConnectProt.s_pilot_save_data save_data = null)
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadPilotThumbnail( pilotId, save_data );
        }
    }
    public void StartLoadPilotThumbnail( int pilotId, GssSiteSystem.GameConnectProt.s_pilot_save_data save_data = null)
    {
        string  work    = StorageData.GetPilotThumbnailName(pilotId, save_data);
		AssetBundleThumbnailTexCacheUnload( AssetBundleThumbnailTexList.AssetBundleThumbnailTex_MsmPic, work );

		StartLoad( work );
    }

    public static void StartLoadPilotPicture( string pilotTextureName, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadPilotPicture( pilotTextureName );
        }
    }
    public void StartLoadPilotPicture( string pilotTextureName )
    {
		// Pilot pictures share the MsmPic queue with unit pictures, so each counts toward the
		// limit and can evict the other.
		AssetBundleTexCacheUnload( AssetBundleTexList.AssetBundleTex_MsmPic, pilotTextureName );
		StartLoad( pilotTextureName );
    }

    public void StartLoadCPThumbnail( int mstId )
    {
        // Like the banner, item and gift loads, this bypasses the picture list.
        StartLoad(StorageData.GetCPThumbnailName(mstId));
    }

    public static void StartLoadPilotPicture( int pilotId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadPilotPicture( pilotId );
        }
    }
    public void StartLoadPilotPicture( int pilotId )
    {
        string  work    = StorageData.GetPilotPictureName(pilotId);
		AssetBundleTexCacheUnload( AssetBundleTexList.AssetBundleTex_MsmPic, work );

		StartLoad( work );
    }

    public static void StartLoadDevpsThumbnail( int devpsId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadDevpsThumbnail( devpsId );
        }
    }
    public void StartLoadDevpsThumbnail(int devpsId)
    {
        StartLoad( StorageData.GetDevpsThumbnailName( devpsId ) );
    }

    public static void StartLoadItemThumbnail( int itemId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadItemThumbnail( itemId );
        }
    }
    public void StartLoadItemThumbnail(int itemId)
    {
        StartLoad( StorageData.GetItemThumbnailName( itemId ) );
    }

    public static void StartLoadBlueptThumbnail( int blueprintSaveDataListIndex, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadBlueptThumbnail( blueprintSaveDataListIndex );
        }
    }
    public void StartLoadBlueptThumbnail(int blueprintSaveDataListIndex)
    {
        StartLoad( StorageData.GetBlueptThumbnailName( blueprintSaveDataListIndex ) );
    }

    public static void StartLoadBlueptThumbnail( GssSiteSystem.GameConnectProt.s_blueprint_save_data saveData, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadBlueptThumbnail( saveData );
        }
    }
    public void StartLoadBlueptThumbnail(GssSiteSystem.GameConnectProt.s_blueprint_save_data saveData)
    {
        StartLoad( StorageData.GetBlueptThumbnailName( saveData ) );
    }



    public static void StartLoadBlueptThumbnail_MSTID( int blueprintSaveDataList_MSTID, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadBlueptThumbnail_MSTID( blueprintSaveDataList_MSTID );
        }
    }
    public void StartLoadBlueptThumbnail_MSTID(int blueprintSaveDataList_MSTID)
    {
        StartLoad( StorageData.GetBlueptThumbnailName_MSTID( blueprintSaveDataList_MSTID ) );
    }

    public static void StartLoadGiftThumbnail( int giftId, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadGiftThumbnail( giftId );
        }
    }
    public void StartLoadGiftThumbnail(int giftId)
    {
        StartLoad( StorageData.GetGiftThumbnailName( giftId ) );
    }

    public static void StartLoadURLBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadURLBanner( bannerId );
        }
    }
    public void StartLoadURLBanner(int bannerId)
    {
        StartLoad( StorageData.GetURLBannerName( bannerId ) );
    }

    public static void StartLoadWebviewBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadWebviewBanner( bannerId );
        }
    }
    public void StartLoadWebviewBanner(int bannerId)
    {
        StartLoad( StorageData.GetWebviewBannerName( bannerId ) );
    }

    public static void StartLoadShopBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadShopBanner( bannerId );
        }
    }
    public void StartLoadShopBanner(int bannerId)
    {
        StartLoad( StorageData.GetShopBannerName( bannerId ) );
    }

    public static void StartLoadHaroCoinBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadHaroCoinBanner( bannerId );
        }
    }
    public void StartLoadHaroCoinBanner(int bannerId)
    {
        StartLoad( StorageData.GetHaroCoinBannerName( bannerId ) );
    }

    public static void StartLoadQuestBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadQuestBanner( bannerId );
        }
    }
    public void StartLoadQuestBanner(int bannerId)
    {
        StartLoad( StorageData.GetQuestBannerName( bannerId ) );
    }
    
    public static void StartLoadSpecialMissionBanner( int bannerId, GameObject bannerObject )
    {
        AssetBundleTexture asset    = bannerObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoadSpecialMissionBanner( bannerId );
        }
    }
    public void StartLoadSpecialMissionBanner(int bannerId)
    {
        StartLoad( StorageData.GetSpecialMissionBannerName( bannerId ) );
    }

    public static void StartLoad( string fileName, GameObject thumnailObject )
    {
        AssetBundleTexture asset    = thumnailObject.GetComponent<AssetBundleTexture>();
        if( asset != null )
        {
            asset.StartLoad( fileName );
        }
    }

	public static void StartLoadCPThumbnail( int mstId ,GameObject thumnailObject ) {
		AssetBundleTexture asset	= thumnailObject.GetComponent<AssetBundleTexture>();
		if( asset != null ) {
			asset.StartLoadCPThumbnail( mstId );
		}
	}

    /// <summary>
    /// 母艦アイコンをロードします。
    /// </summary>
    /// <param name="iconType"> アイコンのタイプ </param>
	public void StartLoadOutGameHomeIcon( StorageData.OutGameHomeIconType iconType )
    {
        StartLoad(StorageData.GetOutGameHomeIconName(iconType));
    }

    /// <summary>
    /// 母艦アイコンをロードします。static。
    /// </summary>
    /// <param name="iconType"> アイコンのタイプ </param>
    /// <param name="iconObject"> 画像を貼る先のオブジェクト </param>
    public static void StartLoadOutGameHomeIcon(StorageData.OutGameHomeIconType iconType, GameObject iconObject)
    {
        // Unlike the other static helpers, this one accepts a null object and simply returns.
        if(iconObject == null ) return;

        AssetBundleTexture asset = iconObject.GetComponent<AssetBundleTexture>();
        if(asset != null)
        {
            asset.StartLoadOutGameHomeIcon(iconType);
        }
    }

	/// <summary>
	/// ロード開始
	/// </summary>
	public void StartLoad( string fileName )
	{
		// Only the name is stored, and Update sends the request on the next frame. A second call
		// before then replaces the first name. m_IsRetry keeps whatever value an earlier
		// two-argument call set.
		m_request	= fileName;
	}

    public void StartLoad(string fileName , bool isRetry )
    {
        m_request = fileName;
        m_IsRetry = isRetry;
    }



    /// <summary>
	/// ローディング中に表示するアイコン
	/// </summary>
	public GameObject	m_loadingIcon;
	/// <summary>
	/// Passed to StartDownLoad as its last argument. Only the two-argument StartLoad sets it.
	/// </summary>
	bool m_IsRetry;

	/// <summary>
	/// Only one display target is used. The Image is looked up only when no UITexture is found.
	/// </summary>
	private UITexture			m_uiTexture;
	private Image				m_uiImage;

	/// <summary>
	/// リクエスト中のテクスチャ
	/// </summary>
	private string				m_request		= string.Empty;
	/// <summary>
	/// Name of the request that was sent. OnFinishedLoad reads the texture under this name, so it
	/// must stay unchanged until the callback arrives.
	/// </summary>
	private string				m_fileName		= string.Empty;
	
	/// <summary>
	/// 最初のフレーム更新の直前に呼ばれます。
	/// </summary>
	void Start()
	{
		m_uiTexture	= this.GetComponent<UITexture>();
		if( m_uiTexture == null ) {
			m_uiImage	= this.GetComponent<Image>();
		}

		if( m_loadingIcon != null ) {
			// Hidden at start. Update shows it only when a download request is accepted.
			m_loadingIcon.SetActive( false );
		}
	}
	
	/// <summary>
	/// フレームを揃えた状態で更新したい場合についてはFixedUpdateに直接記述するように
	/// </summary>
	void Update() {
		if( string.IsNullOrEmpty( m_request ) ) {
			return;
		}

		// The pending name is cleared before the request is made. If StartDownLoad returns null,
		// the load is dropped rather than tried again on the next frame.
		m_fileName	= m_request;
		m_request	= string.Empty;

		// 何らによりまだリクエスト出来る状態じゃない場合は
		if( AssetBundleManagerScript.StartDownLoad( m_fileName, gameObject, "OnFinishedLoad", m_IsRetry ) != null ) {
			if( m_loadingIcon != null ) {
				m_loadingIcon.SetActive( true );
			}
		} else {
		}
	}
	
	/// <summary>
	/// DLが終了したときに呼ばれて画像を表示する
	/// </summary>
	public void OnFinishedLoad()
	{
		// Read as Texture for the UITexture path. The Image path reads the same asset again as
		// Texture2D, because Sprite.Create needs a Texture2D.
		Texture	tex	= AssetBundleManagerScript.GetAssetFromCache<Texture>( m_fileName );

		if( tex != null ) {
			if( m_uiTexture != null ) {
				m_uiTexture.mainTexture	= tex;
				m_uiTexture.MakePixelPerfect();
			} else {
				if( m_uiImage != null ) {
					Texture2D	tex2	= AssetBundleManagerScript.GetAssetFromCache<Texture2D>( m_fileName );

					if( tex2 != null ) {
						// The sprite covers the whole texture, with its pivot at the bottom-left
						// corner (Vector2.zero). SetNativeSize then sizes the Image to the
						// texture's pixel size.
						m_uiImage.sprite	= Sprite.Create( tex2, new Rect( 0.0f, 0.0f, tex2.width, tex2.height ), Vector2.zero );
						m_uiImage.SetNativeSize();
					} else {
						// An asset that loads as a Texture but not as a Texture2D hides the Image.
						m_uiImage.enabled	= false;
					}
				}
			}
		}

		// Hidden after every callback, even when no texture was found and nothing was shown.
		if( m_loadingIcon != null ) {
			m_loadingIcon.SetActive( false );
		}
	}
}
