/*
 * Holds the parameters of a single asset bundle load: the file name, a notification target (either
 * a GameObject plus a method name, or a callback delegate), the auto-retry flag and a failure
 * counter that callers can change.
 */
using UnityEngine; // GameObject

/**
 * アセットバンドルのロードリクエストクラス
 */
public class AssetBundleLoadRequest
{
	private string m_fname;                     // ファイル名
	private GameObject m_target;                // 通知先の GameObject
	private string m_functionName;              // 通知先の関数名
	private EventDelegate.Callback m_callback;  // コールバック
	private bool m_isAutoRetry;                 // 失敗時に自動的にもう1回ロードする
	private int m_retryCount;                   // 処理が失敗した回数

	// コンストラクタ
	public AssetBundleLoadRequest( string fname, GameObject target, string functionName, bool isAutoRetry )
	{
		// Unlike the callback constructor, this one keeps the file name's case as given.
		m_fname = fname;
		m_target = target;
		m_functionName = functionName;
		m_callback = null;
		m_isAutoRetry = isAutoRetry;
		m_retryCount = 0;
	}

	// コンストラクタ
	public AssetBundleLoadRequest( string fname, EventDelegate.Callback callback, bool isAutoRetry )
	{
		// Only this constructor lowercases the name, which matches the lowercase keys used by the
		// wrapper's queue and dictionary.
		m_fname = fname.ToLower();  // ファイル名を小文字化する
		m_target = null;
		m_functionName = string.Empty;
		m_callback = callback;
		m_isAutoRetry = isAutoRetry;
		m_retryCount = 0;
	}

	// ファイル名
	public string fname
	{
		get { return m_fname; }
	}

	// 通知先の GameObject
	public GameObject target
	{
		get{ return m_target; }
	}

	// 通知先の関数名
	public string functionName
	{
		get{ return m_functionName; }
	}
	
	// コールバック
	public EventDelegate.Callback callback
	{
		get{ return m_callback; }
	}

	// 失敗時に自動的にもう1回ロードするか
	public bool isAutoRetry
	{
		get { return m_isAutoRetry; }
	}
	
	// 失敗した回数
	public int retryCount
	{
		get{ return m_retryCount; }
		// Writable so that whoever handles failures can count attempts, for example 0 to 1 after
		// one failure.
		set{ m_retryCount = value; }
	}
	
	/**
	 * 取り消す
	 */
	public void Cancel()
	{
		// Only the GameObject target is dropped; a callback set by the other constructor is kept.
		m_target = null;
	}
}
