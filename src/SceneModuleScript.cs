/*
 * Base class for scene root scripts and for SceneManager. It holds a pause flag, passes that flag
 * to an optional dialog, and runs an optional per-frame task delegate. It also builds lower-case
 * image file names from zero-padded ids and pauses the scene while a URL is shown in a web view.
 * When the app resumes, it asks the web view to redraw.
 */
using UnityEngine;
using System;
using Ionic.Zlib;

public abstract class SceneModuleScript : MonoBehaviour
{
	protected delegate void Task();		// ディレゲード(Update内でポーズするので処理を移譲する機能：中途半端にしか作ってない)

	public static long INVALIDCARDNO = -1L;
	public static int InvalidCardID = -1;

	/// <summary>
	/// Aliases share a value (DeckNo equals CardID at 11, Old equals GStoreMax at 12), so a switch
	/// can list only one of each. Max is 16.
	/// </summary>
	public enum CardSortKey
	{
		RareHight, RareLow,
		CostHight, CostLow,
		FightHight, FightLow,
		ShootHight, ShootLow,
		DefenseHight, DefenseLow,
		CardColor,
		CardID, DeckNo = CardID,
		GStoreMax, Old = GStoreMax,	// グレイドが存在する場合このボタンの値は使用していません。
		New,
		LevelHight, LevelLow,
		Max,
	};

	public static float FADEDURATION = 0.15f;

	public static bool			isGC
	{
		get { return m_isGC; }
		set { m_isGC = value; }
	}
	static private bool		m_isGC	= false;	// ガベージコレクトするフレームかどうか "不稼動"

	protected bool				m_isPause;
	protected Task				m_task;
	protected GameObject		m_dialogObject;

	// シーン動作開始
	virtual public void Pause( bool _enable )
	{
		Debug.Log( "Pause(bool "+_enable.ToString()+")" );
		// m_dialogObject, when set, must carry a UIDialogScript, which is suspended along with the
		// scene.
		m_isPause = _enable;
		if ( m_dialogObject != null ) {
			m_dialogObject.GetComponent<UIDialogScript>().suspend = _enable;
		}
	}

	// 毎フレーム実行・thisがDestroyされると無効になる
	virtual protected void Update()
	{
		// A subclass that overrides Update without calling base, such as SceneManager, never runs
		// m_task.
		if ( m_task != null ) {
			m_task();
		}
	}

	//--------------------------------------------------------------------------------
	// S画像名取得
	//--------------------------------------------------------------------------------
	static public string	FnameCardS( int id )
	{		
		// For example, id 123 gives "card_S_000123", returned as "card_s_000123"; ids longer than
		// six digits are not cut.
		string	nextTextureStr = "card_S_" + string.Format("{0:D6}", id);
		return nextTextureStr.ToLower();
	}
	//--------------------------------------------------------------------------------
	// M画像名取得
	//--------------------------------------------------------------------------------
	protected string	FnameCardM( int id )
	{		
		string	nextTextureStr = "card_M_" + string.Format("{0:D6}", id);
		return nextTextureStr.ToLower();
	}
	//--------------------------------------------------------------------------------
	// Icon画像名取得
	//--------------------------------------------------------------------------------
	protected string	FnameCardI( int id )
	{		
		string	nextTextureStr = "card_I_" + string.Format("{0:D6}", id);
		return nextTextureStr.ToLower();
	}

	//--------------------------------------------------------------------------------
	// ギアサイン画像名を取得
	//--------------------------------------------------------------------------------
	protected string	GSignIconName( int colorId )
	{
		// Two-digit padding, for example colorId 3 gives "gicon03".
		string	file = "gicon"+string.Format("{0:D2}",colorId);
		return file.ToLower();
	}

	//--------------------------------------------------------------------------------
	// ボス画像文字列取得
	//--------------------------------------------------------------------------------
	protected string BossFname( int id )
	{
		return string.Format( "boss_{0:D6}", id ).ToLower();
	}

	//--------------------------------------------------------------------------------
	// カットイン画像文字列取得
	//--------------------------------------------------------------------------------
	protected string FnameCutin( int id )
	{
		return string.Format( "cutin_{0:D6}", id ).ToLower();
	}

	void OnApplicationPause( bool pause )
	{
		// Nothing happens when the app is being paused; only the resume call redraws the web view.
		if ( pause ) {
			return;
		}
		// アプリがPause？Resumeになったらwebviewも再描画
		UIWebViewScript.ResumeWebView();
	}

	protected void DetectMessageURL( string url, UIWebViewScript.Callback cb )
	{
		// URLを入れてきたらwebviewを開く
		if ( url.Contains( "http://" ) || url.Contains( "https://" ) ) {
			// シーンをポーズ
			Pause( true );
			// コールバックを確保
			UIWebViewScript.m_cb = cb;
			UIWebViewScript.OpenWebView( url, true );
		} else {
			cb();
		}
	}

}
