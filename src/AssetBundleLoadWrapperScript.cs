/*
 * Collects lowercase file names into a static queue, then loads them one at a time into a static
 * dictionary and reports the overall result through one callback. Load drains the queue: a bundle
 * found in the cache is added at once, and for one that is not, it starts a download and stops,
 * and LoadCB runs Load again when that download finishes. The first instance to run Awake creates
 * the shared collections, so Awake must run before any static method is called. A failed download
 * empties the queue and reports false.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * アセットバンドルのロードをまとめるクラス
 */
public class AssetBundleLoadWrapperScript : MonoBehaviour
{
	// ロード終了時のコールバック
	public delegate void CallBackFunc( bool result );

	/// <summary>
	/// Static state is shared by every caller, so only one batch can be running at a time.
	/// </summary>
	private static Queue< string > m_loadQueue;     // ロード待ちキュー
	private static Dictionary< string, AssetBundle > m_loadDict;    // ロード済みのアセットバンドルを管理する辞書
	private static CallBackFunc m_cbFunc;           // ロード終了時のコールバック
	private static GameObject m_instance;
	
	/**
	 * 初期化処理(キャッシュをクリアしない)
	 */
	public static void Clear()
	{
		// Throws if no instance has run Awake yet, because both collections would still be null.
		m_loadQueue.Clear();
		m_loadDict.Clear();
	}

	/**
	 * ロード対象のファイルを追加する
	 */
	public static void AddLoadFname( string fname )
	{
		// Duplicate names are dropped after lowercasing, so "A" and "a" are queued once.
		if( m_loadQueue.Contains( fname.ToLower() ) == false )
		{
			m_loadQueue.Enqueue( fname.ToLower() );
		}
	}
	
	/**
	 * ロード開始
	 */
	public static void LoadStart( CallBackFunc cbFunc )
	{
		// Bundles from an earlier batch are forgotten, so GetAsset only sees the latest batch.
		m_loadDict.Clear();

		m_cbFunc = cbFunc;
		
		// ローディング画面を表示
		UINowLoadingScript.Open();
		
		// ロード呼び出し
		Load();
	}
	
	/**
	 * アセットを取得する
	 *@param	fname 取得するアセットの名前
	 */
	public static T GetAsset< T >( string fname )
	where T : Object
	{
		if( m_loadDict.ContainsKey( fname.ToLower() ) )
		{
			// The cast throws if the bundle's main asset is not a T.
			return ( T ) m_loadDict[ fname.ToLower() ].mainAsset;
		}
		else
		{
			Debug.Log( "Invalid fileName " + fname );
			// A missing name logs a message and returns null instead of throwing.
			return ( T ) null;
		}
	}

	/**
	 * ダウンロード済みファイルのキーリストを取得
	 */
	public static Dictionary< string, AssetBundle >.KeyCollection GetKeyCollection()
	{
		return m_loadDict.Keys;
	}
	
	/**
	 * ロードを始める
	 */
	private static void Load()
	{
		while( true )
		{
			if( m_loadQueue.Count > 0 )
			{
				// ロード対象のファイルを取り出す
				string fname = m_loadQueue.Dequeue();
				// Entries were already lowercased when enqueued, so this only matters for names
				// that reach the queue by another path.
				fname = fname.ToLower();
				
				// キャッシュにあるかどうか
				if( AssetBundleManagerScript.IsContainCache( fname ) )
				{
					// キャッシュから取得する
					AssetBundle assetBundle = AssetBundleManagerScript.GetAssetBundleFromCache( fname );
					// The indexer overwrites the entry if the key exists, e.g. when a name was queued again
					// during a load.
					m_loadDict[ fname ] = assetBundle;
				}
				else
				{
					// ダウンロードを始める
					AssetBundleManagerScript.StartDownLoad( fname, m_instance, "LoadCB", false );

					// ループを抜ける
					break;
				}
			}
			else
			{
				// ロード終了
				// ローディング画面を閉じる
				UINowLoadingScript.Close();

				// Reached only after the queue is empty with no download pending, so true means
				// every queued file was added.
				if( m_cbFunc != null )
				{
					// コールバックを呼ぶ
					m_cbFunc( true );
				}
				
				// ループを抜ける
				break;
			}
		}
	}
	
	/**
	 * アセットバンドルのロード完了時の処理
	 */
	public void LoadCB( AssetBundleLoaderScript assetBundleLoaderScript )
	{
		// Any result other than OK counts as failure, including a timeout.
		if( assetBundleLoaderScript.m_result == AssetBundleLoaderScript.LoadResult.OK )
		{
			// ロード済みリストに追加する
			m_loadDict.Add( assetBundleLoaderScript.key.ToLower(), assetBundleLoaderScript.m_assetBundle );
			// 次のファイルのロードに進む
			AssetBundleLoadWrapperScript.Load();
		}
		else
		{
			// ロード対象のキューをクリアする
			m_loadQueue.Clear();
			
			// ローディング画面を閉じる
			UINowLoadingScript.Close();
			
			// コールバックを呼ぶ
			if( m_cbFunc != null )
			{
				m_cbFunc( false );
			}
		}
	}

	void OnDestroy()
	{
		// Only the instance that created the shared collections releases them; duplicate instances
		// leave them alone.
		if( m_instance != gameObject )
		{
			return;
		}
		m_loadDict = null;
		m_loadQueue = null;
	}
	
	/**
	 * 初期化
	 */
	private void Awake()
	{
		if( m_instance == null )
		{
			m_instance = gameObject;
			m_loadQueue = new Queue< string >();
			m_loadDict = new Dictionary< string, AssetBundle >();
		}
	}
}
