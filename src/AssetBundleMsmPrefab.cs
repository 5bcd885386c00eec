/*
 * Loads prefabs from asset bundles by name or numeric id and keeps them in a dictionary that every
 * instance of the component shares. LoadStart asks AssetBundleManagerScript for a download,
 * passing this object and the method name OnFinishedLoad. It marks the name as loading by storing
 * a shared placeholder object. OnFinishedLoad replaces the placeholder with the cached prefab and
 * runs the caller's callback, and GetResource returns an entry only once it is no longer the
 * placeholder. Some instance must have run Awake before any static method is used, because Awake
 * creates the dictionary and the placeholder.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleMsmPrefab : MonoBehaviour
{

	/// <summary>
	/// ローディング中に表示するアイコン
	/// </summary>
	public GameObject m_loadingIcon;
	
	/// <summary>
	/// リクエストしているプレハブ
	/// </summary>
	private string m_requestName;

	/// <summary>
	/// 既に取得したプレハブのリスト
	/// </summary>
	private static List<string> m_requestIdList = null;

	/// <summary>
	/// Keyed by bundle name. A value equal to m_loadingDummy means a download is still pending, and
	/// any other value is the loaded prefab.
	/// </summary>
	private static Dictionary<string, GameObject> m_resourcesList = null;
	/// <summary>
	/// The gameObject of the first instance to run Awake, used only as a sentinel that is compared
	/// by instance id. GetResource never returns it.
	/// </summary>
	private static GameObject m_loadingDummy = null;

	/// <summary>
	/// 読み込み終了時に行いたい動作
	/// </summary>
	private OnFinishedLoadFunc m_onFinishedLoadFunc;
	public delegate void OnFinishedLoadFunc();
	
	/// <summary>
	/// 読み込み開始
	/// </summary>
	/// <param name="obj">AssetBundleMsmPrefabクラスをアタッチしたゲームオブジェクト</param>
	public static void LoadStart( GameObject obj, int msmId, bool autoRetry = false ) {
		AssetBundleMsmPrefab script = obj.GetComponent<AssetBundleMsmPrefab>();
		// The callback is reset so that one left from an earlier request on the same object is not
		// run when this load finishes.
		script.m_onFinishedLoadFunc = null;
		script.LoadStart( msmId, autoRetry );
	}
	public static void LoadStart( GameObject obj, string msmName, bool autoRetry = false ) {
		AssetBundleMsmPrefab script = obj.GetComponent<AssetBundleMsmPrefab>();
		script.m_onFinishedLoadFunc = null;
		script.LoadStart( msmName, autoRetry );
	}
	public static void LoadStart( GameObject obj, string msmName, OnFinishedLoadFunc onFinishedLoadFunc, bool autoRetry = false ) {
		AssetBundleMsmPrefab script = obj.GetComponent<AssetBundleMsmPrefab>();
		script.m_onFinishedLoadFunc = onFinishedLoadFunc;
		script.LoadStart( msmName, autoRetry );
	}
	public static void LoadStart( GameObject obj, int msmId, OnFinishedLoadFunc onFinishedLoadFunc, bool autoRetry = false ) {
		AssetBundleMsmPrefab script = obj.GetComponent<AssetBundleMsmPrefab>();
		script.m_onFinishedLoadFunc = onFinishedLoadFunc;
		script.LoadStart( msmId, autoRetry );
	}
	
	/// <summary>
	/// ロードしたリソースを取得
	/// </summary>
	/// <returns>ロードしてあるリソース。ロードしていなければnull</returns>
	public static GameObject GetResource( int msmId ) {
        string msmName = StorageData.GetMsmName(msmId);
        return GetResource( msmName );
    }

	public static GameObject GetResource( string msmName ) {
		// Returns null both for names never requested and for names still mapped to the
		// placeholder, so a caller cannot tell the two cases apart from the result.
		if( m_resourcesList.ContainsKey( msmName ) == true ) {
			// ロード終了しているかどうか
			if( m_resourcesList[msmName].GetInstanceID() != m_loadingDummy.GetInstanceID() ) {
				return m_resourcesList[msmName];
			}
		}else{
			// リザルトは読み込まれていないので何もしない
		}
		return null;
	}

	/// <summary>
	/// ロードしたリソースをすべて破棄する
	/// </summary>
	public static void ClearCacheAll() {
		if( m_resourcesList != null ) {
			// Only the dictionary is emptied. Unlike ClearCache, no bundle is unloaded here.
			m_resourcesList.Clear();
		}else{
			// 普通はあり得ないはず
		}
	}
	public static void ClearCache( int msmId ) {
		if( m_resourcesList != null ) {
            string msmName = StorageData.GetMsmName(msmId);
            if (m_resourcesList.ContainsKey(msmName) == true)
            {
                // The bundle is unloaded with false before its entry is dropped.
                // Resources.UnloadUnusedAssets then runs whenever the dictionary exists, even if
                // the name was not in it.
                AssetBundleManagerScript.UnLoad(msmName, false);
				m_resourcesList.Remove( msmName );
			}
			Resources.UnloadUnusedAssets();
		}else{
			// 普通はあり得ないはず
		}
	}
	
	/// <summary>
	/// 読み込み開始
	/// </summary>
	public void LoadStart( int msmId, bool isAutoRetry = false ) {
        LoadStart(StorageData.GetMsmName(msmId), isAutoRetry);
	}

	public void LoadStart( string msmName, bool isAutoRetry = false ) {
		// Stored per instance, so an instance tracks only its latest request. OnFinishedLoad and
		// the instance GetResource both read this name.
		m_requestName = msmName;

		AssetBundleLoadRequest request = AssetBundleManagerScript.StartDownLoad(m_requestName, gameObject, "OnFinishedLoad", isAutoRetry);

		// 何らによりまだリクエスト出来る状態じゃない場合は
		if(request == null)
		{
		}
		else
		{
			// The name is marked as loading only when a download was started. An entry that
			// already held a loaded prefab is overwritten with the placeholder, so GetResource
			// returns null until the new load ends. A null request leaves both the dictionary and
			// the icon untouched.
			if(m_resourcesList.ContainsKey(m_requestName))
			{
				// 既にリクエストしていてロード中なのでロード終了待ち
				m_resourcesList[m_requestName]	= m_loadingDummy;
			}
			else
			{
				// 新規リクエスト
				m_resourcesList.Add( m_requestName, m_loadingDummy );
			}
			// ローディングアイコンを点滅させる
			if( m_loadingIcon != null ) {
				m_loadingIcon.SetActive( true );
			}
		}
	}
	
	/// <summary>
	/// 終了したときに呼ばれる
	/// </summary>
	void OnFinishedLoad()
	{
		GameObject prefab = null;
		prefab	= AssetBundleManagerScript.GetAssetFromCache<GameObject>( m_requestName );
		// If the cache has no prefab, the entry keeps the placeholder, the callback is not run and
		// the loading icon stays shown.
		if( prefab != null ) {
			m_resourcesList[m_requestName]	= prefab;

			if( m_onFinishedLoadFunc != null ) {
				m_onFinishedLoadFunc();
			}

			if( m_loadingIcon != null ) {
				m_loadingIcon.SetActive( false );
			}
		}
	}
	
	/// <summary>
	/// ロードしたリソースを取得
	/// </summary>
	/// <returns>ロードしてあるリソース。ロードしていなければ空を返す</returns>
	public GameObject GetResource() {
		// Until LoadStart has been called on this instance there is no name to look up.
		if( string.IsNullOrEmpty( m_requestName ) ) {
			return null;
		}

		if( m_resourcesList.ContainsKey( m_requestName ) == true ){
			// ロード終了しているかどうか
			if( m_resourcesList[m_requestName].GetInstanceID() != m_loadingDummy.GetInstanceID() ) {
				return m_resourcesList[m_requestName];
			}
		} else {
			// リザルトは読み込まれていないので何もしない
		}
		return null;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake() {
		// Both statics are created once, by whichever instance wakes first, and are kept for every
		// later instance.
		if( m_resourcesList == null ) {
			m_resourcesList = new Dictionary<string, GameObject>();
		} else {
		}

		if( m_loadingDummy == null ) {
			m_loadingDummy = gameObject;
		} else {
		}
	}
}
