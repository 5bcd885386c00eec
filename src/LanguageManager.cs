/*
 * Maps source-language strings to translations. LoadLocaleList reads a binary table from Resources
 * or an asset bundle, _setup copies its records, and makeHashTable indexes them by a hash of the
 * normalized source text. getText, Format and getPluralText look up a string and fall back to the
 * source with the plural suffix removed. init clears the index and sprite map and picks the font
 * from the saved language, so calling it after a load makes lookups fall back until the table is
 * indexed again. LoadLocaleAtlas fills the sprite map that getAtlasTexture reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// ローカライズ言語管理クラス
/// </summary>
public class LanguageManager
{
	public enum LoadErrorType
	{
		ErrorDefault = 0,
	};

	//置換キーワード
	private enum ReplaceParam
	{
		USER_ID = 0,
		__KEYWORD_MAX__ = 1
	};
	
	/// <summary>
	/// 複数形扱いになる語尾
	/// </summary>
	private const string c_pluralKeyword = "_複";
	
	// \n へ変換する文字コードを置き換えの正規表現
	private static Regex s_regex = new Regex("\r\n|\r");
	
	// 「テキストの中黒が翻訳リソース作成用補助ツールで誤検知する」問題を修正するため、
	// 中黒にあたるテキストを同じ見た目の別の文字に変換するための正規表現
	private const string c_convert = "\n";
	private static Regex s_regexMiddleDots = new Regex("‧|˙|・");
	private const string c_convertMiddleDots = "·";
	
	/// <summary>
	/// インポートされた言語表
	/// </summary>
	private static LocaleList[] s_localeList = null;
	
	/// <summary>
	/// 翻訳文章ハッシュテーブル
	/// </summary>
	private static Dictionary<string, int > m_hash = new Dictionary<string, int> ();
	
	/// <summary>
	/// 翻訳対象スプライト管理テーブル
	/// </summary>
	private static Dictionary<string, UIAtlas > m_localeAtlas = new Dictionary<string, UIAtlas>();
	
	/// <summary>
	/// 初期化済みチェック
	/// </summary>
	private static bool m_isInit = false;
	
	/// <summary>
	/// 日本語用フォント
	/// </summary>
	private static UIFont s_CJKFont = null;
	/// <summary>
	/// Null unless init ran with Taiwan or Hong Kong selected.
	/// </summary>
	public static UIFont CJKFont
	{ get{ return s_CJKFont; } }
	
	/// <summary>
	/// デバッグ用翻訳済みチェックコード生成フラグ
	/// </summary>
	public static bool m_debugAddCheckCode = false;
	
	
	/// <summary>
	/// 初期化
	/// </summary>
	public static void init()
	{
		//辞書をクリア
		m_hash.Clear ();
		// アトラス管理を初期化
		m_localeAtlas.Clear ();
		
		//言語系の初期化
		switch(StorageData.saveData.m_appData.m_language) 
		{
		case Localization.LangType.TAIWAN:
		case Localization.LangType.HONGKONG:
			s_CJKFont = Resources.Load<UIFont>("Prefabs/LocalizeFont/CJKFont");		
			// Also puts the font on the shared dialog's message label, so
			// CommonMessageDialogScript.Ref has to be set before init runs for these languages.
			CommonMessageDialogScript.Ref.m_messageLabel.bitmapFont	= s_CJKFont;
			break;
		default:
			s_CJKFont = null;
			break;
		}
		m_isInit=true;
	}
	
	
	/// <summary>
	/// ハッシュテーブル初期化
	/// </summary>
	public static void makeHashTable ()	
	{
		// テーブル参照
		if (s_localeList != null) {
			// テーブルをクリア
			m_hash.Clear();
			
			for (int j = 0; j < s_localeList.Length; j++) {
				var text = s_localeList [j].m_name;
				if (string.IsNullOrEmpty (text)) {
					continue;
				}
				if(text.StartsWith("引き継ぎ完了")){
					Debug.Log("aaa");
				}
				// Key example: "A\r\nB  " is trimmed to "A\r\nB", becomes "A\nB", and its hash
				// code is stored as a decimal string. When two rows give the same key, the first
				// row's index is kept.
				string hashName = s_regex.Replace (text.TrimEnd (), c_convert).GetHashCode ().ToString ();
				if (m_hash.ContainsKey (hashName)) continue;
				// ハッシュテーブルに登録する
				m_hash.Add (hashName, j);
			}
		}
	}
	
	/// <summary>
	/// 翻訳文章取得
	/// </summary>
	public static string getText(string _name_)
	{
		if(string.IsNullOrEmpty(_name_)){
			return string.Empty;			
		}
		
		// Built the same way as in makeHashTable, so the name must match a row's source text up to
		// trailing whitespace and line-ending style.
		string hashName = s_regex.Replace(_name_.TrimEnd(), c_convert).GetHashCode().ToString();		
		if(!m_hash.ContainsKey(hashName)){
			// For a name not in the table, the source text is returned with the plural suffix
			// removed, so a plural key falls back to its singular text.
			return _name_.Replace(c_pluralKeyword, string.Empty);
		}
		int index = m_hash[hashName];
		if(s_localeList==null || s_localeList.Length <= index){
			return _name_.Replace(c_pluralKeyword, string.Empty);
		}
		
		string translated = s_localeList[index].m_translation;
		
		// 「テキストの中黒が翻訳リソース作成用補助ツールで誤検知する」問題を修正するため、
		// 中黒にあたるテキストを同じ見た目の別の文字に変換
		translated = s_regexMiddleDots.Replace(translated, c_convertMiddleDots);
		
		return translated;
	}
	public static string Format(string _name_, params object[] _args_)
	{
		// string.Format throws FormatException when the translated text names more arguments than
		// were passed.
		return string.Format (getText(_name_),_args_);
	}
	
	
	/// <summary>
	/// 複数系表示翻訳文章取得
	/// </summary>
	public static string getPluralText(string _name_, int _num_)
	{
		// Example: getPluralText("{0} item", 3) looks up "{0} item" plus the plural suffix and
		// formats it with 3. If that key is absent, the suffix is stripped, giving "3 item". A
		// count of exactly 1 uses the key unchanged.
		return Format (_name_ + ((_num_ == 1) ? string.Empty : c_pluralKeyword), _num_);		
	}
	
	
	/// <summary>
	/// システム側で指定したメッセージアトラスよりインゲームデータが置き換わる機能
	/// </summary>
	private string _getReplaceParameter(int _paramIndex_)
	{
		// Index 0 maps to USER_ID and returns a fixed literal; any other index, including
		// __KEYWORD_MAX__, yields string.Empty.
		switch((ReplaceParam)_paramIndex_) 
		{
		case ReplaceParam.USER_ID:
		{
			return "ABCDEFG65536";
		}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// アトラスを取得する
	/// </summary>
	public static UIAtlas getAtlasTexture(string _spriteName_)
	{
		// Japanese returns null before the map is read, in line with LoadLocaleAtlas, which never
		// fills the map for Japanese.
		switch(StorageData.saveData.m_appData.m_language) 
		{
		case Localization.LangType.JAPANESE:
			return null;
		}
		
		// 登録されていなければ、 nullを返す。
		if (m_localeAtlas.Count == 0 || !m_localeAtlas.ContainsKey(_spriteName_)) {
			return null;
		}		
		
		return m_localeAtlas[_spriteName_];
	}

	public static void LoadLocaleAtlas(Action cb)
	{
		switch(StorageData.saveData.m_appData.m_language) 
		{
		case Localization.LangType.JAPANESE:		// 日本語は現地語化しない
			cb();
			return ;
		}
		
		// スプライトパックを更新。
		string _atlasPackFileName = "LocaleAtlasPack" + LanguageCode;
		
		if(!AssetBundleManagerScript.IsExist(_atlasPackFileName)){
			cb ();
			return;
		}
		
		// On this path cb runs only from inside the download callback, after the map is rebuilt if
		// the cached object exists.
		AssetBundleManagerScript.StartDownLoad(_atlasPackFileName, delegate() {
			GameObject fpackObject = AssetBundleManagerScript.GetAssetFromCache<GameObject>(_atlasPackFileName);
			if(fpackObject!=null){
				_makeAtlasDictionary(fpackObject);
			}
			cb ();
		}, true);
	}
	
	/// <summary>
	/// アトラス化されたスプライトをDictionaryに登録
	/// </summary>
	static bool _makeAtlasDictionary (GameObject _fpackObject_)
	{
		bool result = false;
		
		// Cleared first, so a pack without a FilePack leaves the map empty and the method returns
		// false.
		m_localeAtlas.Clear();
		
		FilePack fpack = _fpackObject_.GetComponent<FilePack>();
		if(fpack==null){
			Debug.LogWarning("FilePackコンポーネントが見つかりません : ["+_fpackObject_.name+"]");
			return result;
		}
		
		foreach( var fileData in fpack.m_files ){
			GameObject data = fileData as GameObject;
			if(data == null){
				continue;
			}
			// アトラスをゲット.
			var atlas = data.GetComponent<UIAtlas>();
			if(atlas != null){
				// アトラス内のスプライトを登録
				foreach(var spriteData in atlas.spriteList ){
					// 既に登録されているスプライトは次にスキップ
					if (m_localeAtlas.ContainsKey (spriteData.name)) continue;
					// When several atlases hold a sprite with the same name, the first atlas in
					// m_files keeps it.
					m_localeAtlas.Add(spriteData.name, atlas);
				}
			}
		}
		
		if(m_localeAtlas.Count > 0){
			result = true;
		}
		
		return result;
	}
	
	
	/// <summary>
	/// 翻訳ファイルを読み込み
	/// </summary>
	public static void LoadLocaleList(EventDelegate.Callback _success_, Action<LoadErrorType> _error_)
	{
		string _csvbName = "LocaleList" + LanguageCode;
		
		// A null success callback forces the synchronous Resources path, where the table is bound
		// before the method returns; the on-memory flag also selects this path.
		if (_success_ == null || StorageData.saveData.m_appData.m_enableOnMemoryCsvb) {
			TextAsset binary = Resources.Load<TextAsset>("GameParameters/" + _csvbName);
			_setup(binary);
			if (_success_ != null) {
				_success_();
			}
		} else {
			AssetBundleManagerScript.StartDownLoad(_csvbName, delegate() {
				// ファイルを読み込むとき
				GameObject fpackObject = AssetBundleManagerScript.GetAssetFromCache<GameObject>(_csvbName);
				FilePack fpack = fpackObject.GetComponent<FilePack>();
				if(fpack == null){
					Debug.LogError(_csvbName + ".prefabにFilePackコンポーネントがアタッチされていません!");
					_error_(LoadErrorType.ErrorDefault);
				}else{
					TextAsset csvb = fpack.Get<TextAsset>(0);
					if(csvb == null){
						_error_(LoadErrorType.ErrorDefault);
					}else{
						_setup(csvb);
						_success_();
					}
				}
				
				// Unloaded on both the error and success branches, after the table has been copied
				// into s_localeList.
				AssetBundleManagerScript.UnLoad(_csvbName, true);
			}, true);
		}
	}
	
	
	/// <summary>
	/// 翻訳ファイルをセットアップ
	/// </summary>
	static private void _setup (TextAsset _csvbBinary_)
	{
		Csvb<LocaleList> csvb = new Csvb<LocaleList>();
		// If binding fails, the previous table and index are kept.
		if (csvb.Bind(_csvbBinary_)) {
			s_localeList = new LocaleList[csvb.GetRecordMax()];
			for(int index=0; index < s_localeList.Length; index++){
				s_localeList[index] = csvb.GetParams(index);
			}						
			makeHashTable();
		}
	}
	
	public static string LanguageCode
	{
		get{
			string lang = string.Empty;
			// Any language other than Japanese, Taiwan or Hong Kong falls through to "EN".
			switch(StorageData.saveData.m_appData.m_language) 
			{
			case Localization.LangType.JAPANESE: lang="JP"; break; 	// 日本
			case Localization.LangType.TAIWAN: lang="TW"; break; 	// 台湾
			case Localization.LangType.HONGKONG : lang="HK"; break; // 香港
			case Localization.LangType.ENGLISH: 					// 英語
			default: lang="EN"; break; 
			}
			return lang;
		}
	}
	
	private static string LanguageColorCode
	{
		get{
			switch (StorageData.saveData.m_appData.m_language) {
			case Localization.LangType.TAIWAN : return "[FF0000]";//赤
			case Localization.LangType.HONGKONG:return "[00FF00]";//緑
			case Localization.LangType.ENGLISH:return    "[0000FF]";//青
			case Localization.LangType.JAPANESE:return   "[FFFF00]";//黄
			default:return "[FFFFFF]";//白
			}
		}
	}
}
