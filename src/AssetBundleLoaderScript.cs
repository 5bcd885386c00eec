/*
 * Holds the outcome of one asset bundle read: the bundle or a directly loaded asset, an error
 * message, a result code and a key. GetAsset and IsEmpty check the direct asset first and then the
 * bundle's main asset, so they agree on what counts as present.
 */
using UnityEngine;

/**
 * アセットバンドルの読み込みクラス
 */
public class AssetBundleLoaderScript
{
	// 読み込みタイプ
	public enum LoadFrom
	{
		MainAsset,
		Resources,
		WWW
	}

	// アセットバンドルの読み込み結果
	public enum LoadResult
	{
		OK,             // 成功
		InternalError,  // 指定したファイルがない等
		NetWorkError,   // 通信エラー
		TimeOut,        // タイムアウト
	}

	public AssetBundle m_assetBundle = null;        // アセットバンドル
	public Object      m_mainAsset = null;          // アセット
	public string      m_error = null;              // エラーメッセージ
	/// <summary>
	/// Starts as OK, so a loader that never sets it reports success.
	/// </summary>
	public LoadResult  m_result = LoadResult.OK;    // 判定
	public string      m_key;                       // キー

	/**
	 * Get / Set
	 */
	public AssetBundle assetBundle
	{
		get { return m_assetBundle; }
		set { m_assetBundle = value; }
	}

	public Object mainAsset
	{
		get { return m_mainAsset; }
		set { m_mainAsset = value; }
	}

	public string error
	{
		get { return m_error; }
		set { m_error = value; }
	}
	
	public LoadResult result
	{
		get { return m_result; }
		set { m_result = value; }
	}

	public string key
	{
		get { return m_key; }
		set { m_key = value; }
	}


	/**
	 * アセットを取得する
	 */
	public T GetAsset< T >()
	where T : Object
	{
		if( m_mainAsset != null )
		{
			// A directly set asset takes priority over the bundle's main asset.
			return ( T ) m_mainAsset;
		}
		else if( m_assetBundle != null )
		{
			return ( T ) m_assetBundle.mainAsset;
		}
		else
		{
			return ( T ) null;
		}
	}

	/**
	 * 空かどうか
	 */
	public bool IsEmpty()
	{
		// True exactly when GetAsset would return null, for example when a bundle is present but
		// has no main asset.
		if( m_mainAsset == null &&
			( m_assetBundle == null || m_assetBundle.mainAsset == null ) )
		{
			return true;
		}
		else
		{
			return false;
		}
	}
}
