/*
 * Serves assets from Resources under AssetBundle/ behind an asset-bundle style interface. Callers
 * queue a name with StartDownLoad, and Update takes one request a frame, records the name in
 * m_cache and then notifies the caller. m_cache maps the lower-cased name to the name as last
 * requested, so later lookups ignore case: StartDownLoad("Foo") stores "foo" for "Foo", and
 * GetAssetFromCache("FOO") then loads AssetBundle/Foo. The unload methods only forget names. The
 * file list is a separate dictionary, and only IsExist consults it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Loads the game's asset bundles by name and keeps them until unloaded. The bundles are read
/// through Resources under AssetBundle/&lt;name&gt; whichever m_loadFrom is set: nothing is
/// downloaded or decoded here. Requests finish one a frame, in order, and then call back.
/// </summary>
public class AssetBundleManagerScript : MonoBehaviour
{
	private const string RESOURCES_DIR = "AssetBundle/";

	public static AssetBundleLoaderScript.LoadFrom m_loadFrom = AssetBundleLoaderScript.LoadFrom.Resources;
	public static float		m_timeOut = 30.0f;			// 通信のタイムアウト(秒)
	public static byte[]	encryptBytes = new byte[0];	// 復号キー(ここでは持たない)
	public static string	DownloadURLPath = string.Empty;	// ダウンロード元

	// ファイルリスト(小文字のファイル名→項目)
	public static Dictionary<string, AssetBundleItemScript> assetBundleItemDictionary = new Dictionary<string, AssetBundleItemScript>();
	private static bool m_isFileListReadOK;

	private static Dictionary<string, string> m_cache = new Dictionary<string, string>();	// 小文字名→読み込んだ名前
	private static Queue<Request> m_queue = new Queue<Request>();
	private static AssetBundleManagerScript m_instance;

	private class Request
	{
		public string m_name;
		public AssetBundleLoadRequest m_request;
	}

	public static bool isFileListReadOK
	{
		get { return m_isFileListReadOK; }
	}

	public static bool IsLoading
	{
		get { return m_queue.Count > 0; }
	}

	public static int LoadQueueNum()
	{
		return m_queue.Count;
	}

	// ファイルリストを読む(Resources の AssetBundle/FileList、1行1ファイル名)
	public static void LoadFileList( EventDelegate.Callback callback, int retryCount )
	{
		assetBundleItemDictionary.Clear();
		TextAsset list = Resources.Load( RESOURCES_DIR + "FileList", typeof( TextAsset ) ) as TextAsset;
		if( list != null )
		{
			// Trim also strips the carriage return left by CRLF line ends, blank lines are
			// skipped, and a name listed twice keeps a single entry.
			foreach( string line in list.text.Split( '\n' ) )
			{
				string name = line.Trim();
				if( name.Length > 0 )
				{
					assetBundleItemDictionary[ name.ToLower() ] = new AssetBundleItemScript();
				}
			}
		}
		// The flag is set and the callback runs synchronously even when the FileList asset is
		// missing, which leaves the dictionary empty.
		m_isFileListReadOK = true;
		if( callback != null )
		{
			callback();
		}
	}

	public static void RemoveFileList()
	{
		assetBundleItemDictionary.Clear();
		m_isFileListReadOK = false;
	}

	// アセットバンドルがあるか
	public static bool IsExist( string fname )
	{
		// A name that is not in the list still counts if Resources can load it, so this works
		// before LoadFileList too; that fallback uses the name's own casing.
		return assetBundleItemDictionary.ContainsKey( fname.ToLower() ) || Resources.Load( RESOURCES_DIR + fname ) != null;
	}

	// ロード開始(終わったらコールバック)
	public static AssetBundleLoadRequest StartDownLoad( string fname, EventDelegate.Callback callback = null, bool isAutoRetry = false )
	{
		return Enqueue( fname, new AssetBundleLoadRequest( fname, callback, isAutoRetry ) );
	}

	// ロード開始(終わったら target の functionName に AssetBundleLoaderScript を送る)
	public static AssetBundleLoadRequest StartDownLoad( string fname, GameObject target, string functionName, bool isAutoRetry )
	{
		return Enqueue( fname, new AssetBundleLoadRequest( fname, target, functionName, isAutoRetry ) );
	}

	private static AssetBundleLoadRequest Enqueue( string fname, AssetBundleLoadRequest request )
	{
		// The host object is created on the first request and survives scene loads. If it is
		// destroyed, OnDestroy clears m_instance and the next request builds a new one, while
		// queued requests stay in the static queue.
		if( m_instance == null )
		{
			GameObject obj = new GameObject( "AssetBundleManager" );
			DontDestroyOnLoad( obj );
			m_instance = obj.AddComponent<AssetBundleManagerScript>();
		}
		Request req = new Request();
		req.m_name = fname;
		req.m_request = request;
		m_queue.Enqueue( req );
		return request;
	}

	void Update()
	{
		if( m_queue.Count <= 0 )
		{
			return;
		}
		// Only one request is handled per frame, in arrival order, so three queued names finish on
		// three consecutive frames. Because the dequeue comes first, IsLoading is already false
		// inside the last request's callback.
		Request req = m_queue.Dequeue();
		string key = req.m_name.ToLower();
		// The name is cached before the callbacks run, so they can already look it up with
		// GetAssetFromCache or GetAssetBundleFromCache.
		m_cache[ key ] = req.m_name;

		AssetBundleLoaderScript loader = new AssetBundleLoaderScript();
		loader.key = req.m_name;
		loader.mainAsset = Resources.Load( RESOURCES_DIR + req.m_name );
		loader.assetBundle = GetAssetBundleFromCache( req.m_name );
		loader.result = AssetBundleLoaderScript.LoadResult.OK;

		AssetBundleLoadRequest request = req.m_request;
		if( request.callback != null )
		{
			request.callback();
		}
		if( request.target != null && !string.IsNullOrEmpty( request.functionName ) )
		{
			request.target.SendMessage( request.functionName, loader, SendMessageOptions.DontRequireReceiver );
		}
	}

	void OnDestroy()
	{
		if( m_instance == this )
		{
			m_instance = null;
		}
	}

	public static bool IsContainCache( string fname )
	{
		return m_cache.ContainsKey( fname.ToLower() );
	}

	// 読み込み済みのアセットを取得する(未ロードならnull)
	public static T GetAssetFromCache<T>( string fname ) where T : UnityEngine.Object
	{
		string name;
		if( !m_cache.TryGetValue( fname.ToLower(), out name ) )
		{
			return null;
		}
		return Resources.Load( RESOURCES_DIR + name, typeof( T ) ) as T;
	}

	// Resources から読んだものは、そのアセットを主アセットに持つバンドルとして渡す
	public static AssetBundle GetAssetBundleFromCache( string fname )
	{
		string name;
		if( !m_cache.TryGetValue( fname.ToLower(), out name ) )
		{
			return null;
		}
		AssetBundle bundle = new AssetBundle();
		bundle.name = name;
		bundle.mainAsset = Resources.Load( RESOURCES_DIR + name );
		return bundle;
	}

	public static void UnLoad( string fname, bool unloadAllLoadedObjects = false )
	{
		m_cache.Remove( fname.ToLower() );
	}

	public static void UnLoadStartWith( string head, bool unloadAllLoadedObjects )
	{
		string lower = head.ToLower();
		List<string> keys = new List<string>();
		// Matching keys are collected first because removing from a Dictionary while enumerating
		// its Keys throws. The prefix is lower-cased like the keys, so "Ui" removes "ui_icon".
		foreach( string key in m_cache.Keys )
		{
			if( key.StartsWith( lower ) )
			{
				keys.Add( key );
			}
		}
		foreach( string key in keys )
		{
			m_cache.Remove( key );
		}
	}

	public static void UnLoadAll( bool unloadAllLoadedObjects )
	{
		m_cache.Clear();
	}

	public static void DebugLogAllCache()
	{
		foreach( string key in m_cache.Keys )
		{
			Debug.Log( "AssetBundleCache: " + key );
		}
	}
}
