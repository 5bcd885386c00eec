using UnityEngine;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public class AppMainScript : MonoBehaviour
{
	private const int VersionStringLength = 6;
	
	//バージョンフォルダからアプリバージョンの参照
	static string _androidAppVersion;
	static string _iPhoneAppVersion;
	static string _buildVersion;
	static string _buildDate;
	static string _multiPlayVersion;
	public bool m_enableConsoleLog;
	
	//バージョンチェック用ファイル
	//ビルドするたびに手動で内容を変更する
	public UnityEngine.Object m_androidAppVersionFile;
	public UnityEngine.Object m_iOSAppVersionFile;
	public UnityEngine.Object m_iOSJudgeAppVersionFile;
	public UnityEngine.Object m_buildVersionFile;
	public UnityEngine.Object m_multiPlaydVersionFile;
	public UnityEngine.Object m_appleJudgeFlagFile;
	public UnityEngine.Object m_enableConsoleLogFlagFile;
	public UnityEngine.Object m_buildDateFile;
	public UnityEngine.Object m_binaryTypeFile;

	public bool m_isGC;
	
	//PartyTrackAppID
	private int _partyTrackAppID;
	
	//PartyTrackAppKey
	private string _partyTrackAppKey;

	/// <summary>
	/// PasrtyTrackを計測するか
	/// AppMainScriptで値を変更
	/// </summary>
	static bool _isPartyTracking;
	
	//GrowthPushAppID
	private int growthPushAppId;
	
	//GrowthPushSecret
	private string growthPushSecret = string.Empty;
	
	//GrowthPushEnv
	private GrowthPush.Environment growthPushEnv;

	//isGrowthDebug
	private bool isGrowthPushDebug = true;
	
	//GCM Sender ID
	private string growthPushSenderId = string.Empty;
	
	static bool _isRecivePush;

	public static bool isAlphaVersion = false;
	public static bool isJudgeVersion = false;

	//rootかどうか
	public static bool m_isTerminalRoot = false;

	public static string appSettingFilesPath = "/_Arts/AppSettings/";

	//BinryType
	//エディタ上から参照するとビルド情報が反映されないため、テキストから検索
	//ビルドするたびに手動で内容を変更する
	private static int m_binaryType = ( int ) BinaryType.Japan;
	public static byte binaryType{ get{ return (byte)m_binaryType; } }
	public static BinaryType BinaryTypeEnum { get{ return (BinaryType)binaryType; } }

	public static bool SaveTerminalRoot
	{
		set      { m_isTerminalRoot = value; }
		get { return m_isTerminalRoot; }
	}

	static bool _enableConsoleLog = false;

	public static bool enableConsoleLog{
		set{ _enableConsoleLog = value; }
		get{ return _enableConsoleLog; }
	}

	public static string androidAppVersion{ get{ return _androidAppVersion; } }
	public static string iPhoneAppVersion{ get{ return _iPhoneAppVersion; } }
	public static string buildDate{ get{ return _buildDate; } }

	//Party Track計測に使用
	public static bool isPartyTracking{ get{ return _isPartyTracking; } }
	//Grouth Pushに使用
	public static bool isRecivePush{ get{ return _isRecivePush; } }
	
	//multiPlayer時に対応したバージョン
	public static string multiPlayVersion{ get{ return _multiPlayVersion; } }


    private static int m_CurrentSleepConf = -99; //-99:未設定状態

	/// <summary>
	/// ミッション機能有効/無効
	/// </summary>
	public bool m_disablePlayMission;
	private static bool _disablePlayMission;
	public static bool DisablePlayMission { get { return _disablePlayMission; } }

 	public static string appVersion{ 
		get{
			return _androidAppVersion;
		}
	}
	public static string buildVersion{ get{ return _buildVersion; } }
	
	public static byte osType{
		get{
			return 2;
		}
	}
	
	public static bool IsAndroid{
		get{
			switch( Application.platform )
			{
			case RuntimePlatform.WindowsPlayer:			// スタンドアロンの Windows からビルドし、スタンドアロンのプレイヤーで起動
			case RuntimePlatform.WindowsEditor:			// スタンドアロンの Windows 上のエディタから起動
			case RuntimePlatform.Android:				// Androidプレイヤーで起動
				return true;
			}
			return false;
		}
	}
	public static bool IsIOS{
		get{
			switch( Application.platform )
			{
			case RuntimePlatform.OSXEditor:				// スタンドアロンの OSX でエディタから起動
			case RuntimePlatform.OSXPlayer:				// スタンドアロンの OSX からビルドし、スタンドアロンのプレイヤーで起動
			case RuntimePlatform.IPhonePlayer:			// iOS デバイスでスタンドアロンのプレイヤーで起動
				return true;
			}
			return false;
		}
	}
	public static bool isEditor { get{ return false; } }
	
	public static bool isSmartPhone{
		get{
			switch( Application.platform )
			{
			case RuntimePlatform.IPhonePlayer:			// iOS デバイスでスタンドアロンのプレイヤーで起動
			case RuntimePlatform.Android:				// Androidプレイヤーで起動
				return true;
				
			default:
				break;
			}
			return false;
		}
	}

    //Androidの言語設定を取得する為に使用;
    public string GetLanguage()
    {
        using (AndroidJavaClass ajc = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject ajo = ajc.CallStatic<AndroidJavaObject>("getDefault"))
            {
                return ajo.Call<string>("getDisplayLanguage");
            }
        }
    }

	static string m_termId = string.Empty;
	public static string TermId{
		get{
			return m_termId;
		}
	}
	static void InitTermId()
	{
		//IMEIとAndroidSERIALで端末を識別する
		m_termId = string.Empty;
		var imei = InfoObject.GetIMEI();
		var serial = InfoObject.GetAndroidSERIAL();
		var termIdStr = string.Empty;
		if( imei != null && serial != null )
		{
			termIdStr = imei + "," + serial;
		}
		else if( imei != null )
		{
			termIdStr = imei + ",";
		}
		else if( serial != null )
		{
			termIdStr = "," + serial;
		}
		else
		{
			termIdStr = null;
		}
		m_termId = termIdStr;
	}
	
	public static string IdForVender{
		get{
			return InfoObject.GetAndroidID();
		}
	}
	
	static string m_fileIOPath;
	public static string FileIOPath{
		get{
			return m_fileIOPath;
		}
	}
	
	void InitializePath()
	{
	    m_fileIOPath = Application.persistentDataPath;
	    Debug.Log("■File IO Path: " + m_fileIOPath);
	    if (!File.Exists(m_fileIOPath))
	    {
	        Directory.CreateDirectory(m_fileIOPath);
	    }
#if UNITY_EDITOR
#else
	    if (Application.platform == RuntimePlatform.IPhonePlayer)
	    {
	        string oldPath = Application.temporaryCachePath;
	        oldPath = oldPath.Replace("Caches", "Application Support");
	        
	        if (File.Exists(oldPath))
	        {
	            //ゴミファイルの削除
	            try
	            {
	                Directory.Delete(oldPath, true);
	                Debug.Log(oldPath + " を削除しました。");
	            }
	            catch
	            {
	                Debug.LogError(oldPath + " の削除に失敗しました。");
	            }
	        }
	    }
#endif
		
		SetEnableBackupSaveFile();
	}
	
	public static void SetEnableBackupSaveFile()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			iOSMiscPlugin.SkipBackupAttribute(m_fileIOPath);
		}
	}
	
	static string m_deviceInfo = string.Empty;
	public static string DeviceInfo{
		get{
			return m_deviceInfo;
		}
	}
	
	static void GetDeviceInfo()
	{
		string DeviceInfo = 
			SystemInfo.deviceType + ":" +
			SystemInfo.deviceModel + ":" +
			SystemInfo.graphicsDeviceName + 
			SystemInfo.graphicsDeviceVersion;
		if(String.IsNullOrEmpty(DeviceInfo)){
			m_deviceInfo = string.Empty;
		}else{
			//byte配列で255byteまでになるようにカット
			int endIndex = Mathf.Min(DeviceInfo.Length - 1 - 1, 254);
			DeviceInfo = DeviceInfo.Substring(0, endIndex);
			m_deviceInfo = DeviceInfo;
		}
		Debug.Log("DeviceInfo=<" + m_deviceInfo + ">");
	}


	public static string OsBuildModel {
		get {
			return InfoObject.GetOsBuildModel();
		}
	}

	public static string DefaultLocale {
		get {
			return InfoObject.GetDefaultLocale();
		}
	}

	public static string DefaultLocaleCountry {
		get {
			return InfoObject.GetDefaultLocaleCountry();
		}
	}

	public static string CurrencyCode {
		get {
			return InfoObject.GetCurrencyCode();
		}
	}

	public static string Language {
		get {
			return DefaultLocale;
		}
	}
	
	//端末に登録されている時刻を取得
	public static string TerminalSetTime {
		get {
			return InfoObject.GetTerminalSetTime();
		}
	}

	//端末に登録されている時刻を日本時間で取得
	public static string TerminalSetTimeJST {
		get {
			return InfoObject.GetTerminalSetTimeJST();
		}
	}

	//日本時間の現在時刻
	public static DateTime NowDateTimeJST {
		get {
			string format = "yyyy/MM/dd HH:mm:ss";
			return DateTime.ParseExact(TerminalSetTimeJST, format, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
	
	//現在のBinaryType(静的変数)
	public static Localization.LangType definishLanguage {
		get {
			Localization.LangType retVal = Localization.LangType.JAPANESE;
			
			if(BinaryTypeEnum != BinaryType.Japan){
				if(Language.StartsWith("ja")){
					retVal = Localization.LangType.JAPANESE;
				}else if(Language == "zh_TW"){
					retVal = Localization.LangType.TAIWAN;
				}else if(Language == "zh_CN"){
					retVal = Localization.LangType.HONGKONG;
				}else if(Language.StartsWith("en")){
					retVal = Localization.LangType.ENGLISH;
				}else{
					retVal = Localization.LangType.ENGLISH;
				}
			}
			
			return retVal;
		}
	}
	
	//rootチェック
	public static bool TerminalIsRoot {
		get {
			return InfoObject.GetTerminalIsRoot();
		}
	}

	/// <summary>
	/// 完全探索
	/// </summary>
	/// <param name="self">探索元GameObject</param>
	/// <param name="name">探索対象のName</param>
	/// <param name="includeInactive">非アクティブなオブジェクトの取得有無</param>
	/// <returns>発見したGameObject or Null</returns>
	public static GameObject FindDeep(GameObject self, string name, bool includeInactive = false)
	{
		var transforms = self.transform.GetComponentsInChildren<Transform>(includeInactive);
		foreach(Transform trans in transforms)
		{
			if(trans.name == name)
			{
				return trans.gameObject;
			}
		}
		return null;
	}
	
	/// <summary>
	/// 完全探索
	/// </summary>
	/// <param name="obj">探索元Transform</param>
	/// <param name="name">探索対象のName</param>
	/// <param name="includeInactive">非アクティブなオブジェクトの取得有無</param>
	/// <returns>発見したGameObject or Null</returns>
	public static GameObject FindDeep(Transform obj, string name, bool includeInactive = false)
	{
		var transforms = obj.GetComponentsInChildren<Transform>(includeInactive);
		foreach(Transform trans in transforms)
		{
			if(trans.name == name)
			{
				return trans.gameObject;
			}
		}
		return null;
	}
	
	private static GPURenderType m_gpuRenderingFlag = GPURenderType.GPU_RENDER_UNKNOWN;
	public static GPURenderType gpuRenderingFlag {
		get { return m_gpuRenderingFlag; }
		set { m_gpuRenderingFlag = value; }
	}
	
	public static bool CheckBackKey()
	{
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			return true;
		}
		return false;	
	}
	
	public static void ClearCache()
	{
		AssetBundleManagerScript.UnLoadAll(true);
		AssetBundleMsmPrefab.ClearCacheAll ();
		CriSoundManager.ClearCache();
		AssetBundleManagerScript.RemoveFileList ();
		Caching.CleanCache();
		Debug.Log("全キャッシュをクリアしました");
		
		// 不定期でメモリ大量消費によるクラッシュが発生するためガーベージコレクションを促す
		GC.Collect();
	}
	
	public static void ClearCache2()
	{
		AssetBundleManagerScript.UnLoadAll(true);
		AssetBundleMsmPrefab.ClearCacheAll ();
		AssetBundleManagerScript.RemoveFileList ();
		Caching.CleanCache();
		Debug.Log("全キャッシュをクリアしました(サウンド以外)");
		
		// 不定期でメモリ大量消費によるクラッシュが発生するためガーベージコレクションを促す
		GC.Collect();
	}
	
	void SetupAppVersion()
	{
		//アップル審査バージョン
		if(isJudgeVersion){
			if(m_iOSJudgeAppVersionFile != null){
				TextAsset androidAsset = (TextAsset)m_iOSJudgeAppVersionFile;
				_androidAppVersion = androidAsset.text;
				//属性情報を削除
				_androidAppVersion = UtilityScript.StringRemove(_androidAppVersion,VersionStringLength);
	            _iPhoneAppVersion = androidAsset.text;
				//属性情報を削除
				_iPhoneAppVersion = UtilityScript.StringRemove(_iPhoneAppVersion,VersionStringLength);

				TextAsset judgeTextAsset = (TextAsset)m_multiPlaydVersionFile;
				_multiPlayVersion = judgeTextAsset.text;
			}
		}else{
			//マルチプレイ対応バージョン
			if(m_multiPlaydVersionFile != null){
				TextAsset multiPlayTextAsset = (TextAsset)m_multiPlaydVersionFile;
				_multiPlayVersion = multiPlayTextAsset.text;
			}

			//androidアプリ本体
			if(m_androidAppVersionFile != null){
				TextAsset androidAsset = (TextAsset)m_androidAppVersionFile;
				_androidAppVersion = androidAsset.text;
				//属性情報を削除
				_androidAppVersion = UtilityScript.StringRemove(_androidAppVersion,VersionStringLength);
			}

			//iPhoneアプリ本体
			if(m_iOSAppVersionFile != null){
				TextAsset iosTextAsset = (TextAsset)m_iOSAppVersionFile;
				_iPhoneAppVersion = iosTextAsset.text;
				//属性情報を削除
				_iPhoneAppVersion = UtilityScript.StringRemove(_iPhoneAppVersion,VersionStringLength);
			}
		}
	}
	
	void SetupPartyTrack()
	{
		if(isJudgeVersion){
			_partyTrackAppID  = 0;
			_partyTrackAppKey = string.Empty;
		}else{
			//BinryType
			switch(m_binaryType){
				case (int)BinaryType.Japan:
					_isPartyTracking = true;
					_partyTrackAppID  = 0;
					_partyTrackAppKey = "YOUR_PARTYTRACK_APP_KEY_JAPAN";
				break;
					
				case (int)BinaryType.World:
					_isPartyTracking = true;
					_partyTrackAppID  = 0;
					_partyTrackAppKey = "YOUR_PARTYTRACK_APP_KEY_WORLD";
				break;
				default :
					_partyTrackAppID  = 0;
					_partyTrackAppKey = string.Empty;
				break;
			}
		}
	}
	
	void SetupGrowthPush()
	{
		if(isJudgeVersion){
			growthPushAppId = 0;
			growthPushSecret = string.Empty;
			isGrowthPushDebug = true;
			growthPushEnv = GrowthPush.Environment.Unknown;
			growthPushSenderId = string.Empty;
		}else{
			if(Debug.isDebugBuild){
				switch(m_binaryType){
				case (int)BinaryType.Japan:
					_isRecivePush = true;
					growthPushAppId = 0;
					growthPushSecret = "YOUR_GROWTHPUSH_SECRET_JAPAN";
					isGrowthPushDebug = true;
					growthPushEnv = GrowthPush.Environment.Development;
					growthPushSenderId = "YOUR_GCM_SENDER_ID_JAPAN";
					break;
					
				case (int)BinaryType.World:
					_isRecivePush = true;
					growthPushAppId = 0;
					growthPushSecret = "YOUR_GROWTHPUSH_SECRET_WORLD";
					isGrowthPushDebug = true;
					growthPushEnv = GrowthPush.Environment.Development;
					growthPushSenderId = "YOUR_GCM_SENDER_ID_WORLD";
					break;
				}
			}else{
				switch(m_binaryType){
				case (int)BinaryType.Japan:
					_isRecivePush = true;
					growthPushAppId = 0;
					growthPushSecret = "YOUR_GROWTHPUSH_SECRET_JAPAN";
					isGrowthPushDebug = false;
					growthPushEnv = GrowthPush.Environment.Production;
					growthPushSenderId = "YOUR_GCM_SENDER_ID_JAPAN";
					break;
					
				case (int)BinaryType.World:
					_isRecivePush = true;
					growthPushAppId = 0;
					growthPushSecret = "YOUR_GROWTHPUSH_SECRET_WORLD";
					isGrowthPushDebug = false;
					growthPushEnv = GrowthPush.Environment.Production;
					growthPushSenderId = "YOUR_GCM_SENDER_ID_WORLD";
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// PartyTrackCommon起動
	/// </summary>
	void startPartyTrack(int appID,string appKey)
	{
		if(_isPartyTracking){
			if(Debug.isDebugBuild){
				Partytrack.openDebugInfo();
			}
			Partytrack.start(_partyTrackAppID,_partyTrackAppKey);
		}
	}
	
	//訓練EVENT通知
	public enum PartyTrackEventType
	{
	    Unknown = -1,
	    Tutorial,
	}
	
	// 日本Ver ()共通
	// 30936 TUTORIAL_END	チュートリアル終了ボタンが押され、ホーム画面に遷移したことを取得する
	public enum PartyTrackEventJP
	{
	    Tutorial = 30936,
	}

	// WW (World-Wide) Ver.
	// 33536 TUTORIAL_END_WW	チュートリアル終了ボタンが押され、ホーム画面に遷移したことを取得する
	public enum PartyTrackEventWW
	{
		Tutorial = 33536,
	}

	public enum BinaryType
	{
		Error = 0,
		Japan = 1,
		World = 2,
	}

	public enum GPURenderType
	{
		GPU_RENDER_OFF = 0,
		GPU_RENDER_ON = 1,
		GPU_RENDER_UNKNOWN = 2,
	}
	
	static void sendPartyTrackEvent(PartyTrackEventJP eventID)
	{
	    Partytrack.sendEvent((int)eventID);
	}

	static void sendPartyTrackEvent(PartyTrackEventWW eventID)
	{
	    Partytrack.sendEvent((int)eventID);
	}

	public static void sendPartyTrackEvent(PartyTrackEventType eventType)
	{
		if (!_isPartyTracking) {
			return;
		} // if

		switch (BinaryTypeEnum) {
			case BinaryType.Japan: {
				switch (eventType) {
					case PartyTrackEventType.Tutorial: {
						sendPartyTrackEvent(PartyTrackEventJP.Tutorial);
					} break;
				} // switch
			} break;

			case BinaryType.World: {
				switch (eventType) {
					case PartyTrackEventType.Tutorial: {
						sendPartyTrackEvent(PartyTrackEventWW.Tutorial);
					} break;
				} // switch
			} break;
		} // switch
	}
	
	/// <summary>
	/// Partyへ課金情報を送信
	/// </summary>
	/// <param name="in_ItemName">商品名</param>
	/// <param name="in_ItemNum">商品数</param>
	/// <param name="in_ItemPriceCurrency">通貨単位</param>
	/// <param name="in_ItemPrice">商品価格</param>
	public static void sendPartyTrackPayment(string in_ItemName,int in_ItemNum,string in_ItemPriceCurrency,double in_ItemPrice)
	{
		if(_isPartyTracking){
			if(in_ItemName == null || in_ItemName.Length <= 0){
				return;
			}
			
			if(in_ItemNum <= 0){
				return;
			}
			
			if(in_ItemPriceCurrency == null || in_ItemPriceCurrency.Length <= 0){
				return;
			}
			
			if(in_ItemPrice < 0){
				return;
			}
			
			Partytrack.sendPayment(in_ItemName,in_ItemNum,in_ItemPriceCurrency,in_ItemPrice);
		}
	}
	
	void initialGrowthPush(int in_AppId,string in_Secret,GrowthPush.Environment in_Env,bool in_isDebug,string in_SenderId)
	{
		if(_isRecivePush){
			GrowthPush.Initialize(in_AppId,in_Secret,in_Env,in_isDebug,in_SenderId);
			GrowthPush.TrackEvent("Launch");
			GrowthPush.SetDeviceTags();
			string countryTag = string.Empty;
			if(DefaultLocaleCountry != null){
				countryTag = DefaultLocaleCountry;
			}
			GrowthPush.SetTag("Country",countryTag);
			GrowthPush.ClearBadge();
		}
	}
	
	/// <summary>
	/// GrouthPushへプッシュの受信状態を送信
	/// </summary>
	/// <param name="isReception">受信ON、OFF</param>
	public static void sendReceptionGrowthPushTag(bool isReception)
	{
		string tllXedStr = "ON";
		if(!isReception){
			tllXedStr = "OFF";
		}
		
		GrowthPush.SetTag("PushNotification",tllXedStr);
	}
	
	/// <summary>
	/// 端末の向きのチェックを行う。(ハローカジノ用)
	/// </summary>
	/// <param name="cb">縦向きになった後に呼ぶコールバック</param>
	public static void terminalOrientationCheck(EventDelegate.Callback cb)
	{
		if(Screen.orientation != ScreenOrientation.Portrait && isIOS8MajorVersion()){
			// 縦にしてくださいのメッセージを出す
			CommonMessageDialogScript.Ref.OpenDialog("お手持ちの端末を縦向きにしてください",
	             "OK",
	             false,
			     new EventDelegate.Callback(() => {terminalOrientationCheck(cb);}) // 再帰呼び出し
			);	
		}else{
			cb.Invoke();
		}
	}
	
	/// <summary>
	/// Canvas参照エラーが発生する問題について、ゲームオブジェクトの切り替えを行うことでその問題を回避する。
	/// </summary>
	/// <param name="rootObjName">探索元のゲームオブジェクト名</param>
	/// <param name="loadObjName">ローディング用のゲームオブジェクト名</param>
	public static void nonActiveLoading(string rootObjName, string loadObjName)
	{
		if(Screen.orientation != ScreenOrientation.Portrait && isIOS8MajorVersion()){
			GameObject rootObj = GameObject.Find(rootObjName);
			if(rootObj != null){
				GameObject loadObj = AppMainScript.FindDeep(rootObj, loadObjName, false);
				if(loadObj != null){
					loadObj.SetActive(false);
				}
			}
		}
	}

	
	public static bool isIOS8MajorVersion(){
		bool retBool = false;
		return retBool;
	}

	public static bool isAndOverIOS7Version(){
		bool retBool = false;
		if(GetIOSMajorVersion() >= 7){
			retBool = true;
		}
		return retBool;
	}

	// Returns IOS Version
	public static string GetIOSVersion() {
		return "1";
	}

	// Returns IOS Major Version
	public static int GetIOSMajorVersion() {
		return 1;
	}
	
	/// <summary>
	/// sleep条件を設定をする
	/// デフォルトの設定値を保存して -1(sleep無効)を設定する。
	/// </summary>
	public static void SetTerminalSleepConf(bool isNotDefaultSleep)
	{
		if(isNotDefaultSleep){
			if(m_CurrentSleepConf == -99){
				m_CurrentSleepConf = Screen.sleepTimeout;
				Screen.sleepTimeout = -1;
				Debug.Log("【Sleep対応】設定値:" + Screen.sleepTimeout.ToString());
			}
		}else{
			//保存しておいた値に戻す
			if(m_CurrentSleepConf != -99){
				Screen.sleepTimeout = m_CurrentSleepConf;
				m_CurrentSleepConf = -99;
				Debug.Log("【Sleep対応】設定値:" + Screen.sleepTimeout.ToString());
			}
		}
	}

    bool OnRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
		return sslPolicyErrors == SslPolicyErrors.None;
    }

	// Use this for initialization
	void Awake()
	{
		Caching.maximumAvailableDiskSpace = (52428800);

        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnRemoteCertificateValidationCallback);
		System.Net.WebRequest.Create("https://app.example/");
		System.Net.WebRequest.Create("https://app-sb.example/");
		System.Net.WebRequest.Create("https://app-stg.example/");
		System.Net.WebRequest.Create("https://app-judge.example/");
		System.Net.WebRequest.Create("https://app-dev.example/");
		System.Net.WebRequest.Create("https://app-dev2.example/");
		System.Net.WebRequest.Create("https://app-dev3.example/");
		System.Net.WebRequest.Create("https://app-en.example/");
		System.Net.WebRequest.Create("https://app-sb-en.example/");
		System.Net.WebRequest.Create("https://app-stg-en.example/");
		System.Net.WebRequest.Create("https://app-judge-en.example/");
		System.Net.WebRequest.Create("https://app-dev-en.example/");
		System.Net.WebRequest.Create("https://app-dev2-en.example/");
		System.Net.WebRequest.Create("https://app-dev3-en.example/");
		System.Net.WebRequest.Create("https://app-zhtw.example/");
		System.Net.WebRequest.Create("https://app-sb-zhtw.example/");
		System.Net.WebRequest.Create("https://app-stg-zhtw.example/");
		System.Net.WebRequest.Create("https://app-judge-zhtw.example/");
		System.Net.WebRequest.Create("https://app-dev-zhtw.example/");
		System.Net.WebRequest.Create("https://app-dev2-zhtw.example/");
		System.Net.WebRequest.Create("https://app-dev3-zhtw.example/");
		System.Net.WebRequest.Create("https://app-zhhk.example/");
		System.Net.WebRequest.Create("https://app-sb-zhhk.example/");
		System.Net.WebRequest.Create("https://app-stg-zhhk.example/");
		System.Net.WebRequest.Create("https://app-judge-zhhk.example/");
		System.Net.WebRequest.Create("https://app-dev-zhhk.example/");
		System.Net.WebRequest.Create("https://app-dev2-zhhk.example/");
		System.Net.WebRequest.Create("https://app-dev3-zhhk.example/");
		System.Net.WebRequest.Create("https://app-bucket.storage.example/");
		System.Net.WebRequest.Create("https://app-sb-bucket.storage.example/");
		System.Net.WebRequest.Create("https://app-jdg-bucket.storage.example/");
		System.Net.WebRequest.Create("https://app-stg-bucket.storage.example/");
		System.Net.WebRequest.Create("https://app-dev-bucket.storage.example/");
		
		
		_enableConsoleLog = m_enableConsoleLog;
        SaveTerminalRoot = TerminalIsRoot;
		Debug.Log("SuperUser:" + (SaveTerminalRoot ? "有効" : "無効"));

		//バイナリータイプ
		//エディタ上から参照するとビルド情報が反映されないため、テキストから検索
		if(m_binaryTypeFile != null)
		{
			TextAsset binaryAsset = (TextAsset) m_binaryTypeFile;
			m_binaryType = Int32.Parse(binaryAsset.text);
		}
		
		//ビルド日
		if(m_buildDateFile != null)
		{
			TextAsset buildDateAsset = (TextAsset) m_buildDateFile;
			_buildDate = buildDateAsset.text;
		}

		if(m_appleJudgeFlagFile != null){
			TextAsset flagText = (TextAsset)m_appleJudgeFlagFile;
			isJudgeVersion = (int.Parse(flagText.text) == 1);
		}
		if(m_enableConsoleLogFlagFile != null){
			TextAsset flagText = (TextAsset)m_enableConsoleLogFlagFile;
			_enableConsoleLog = (int.Parse(flagText.text) == 1);
		}
		
		//アプリバージョン
		SetupAppVersion();
		
		//PartyTrack
		SetupPartyTrack();
		//GrowthPush
		SetupGrowthPush();

		//ビルドバージョン
		if(m_buildVersionFile != null){
			TextAsset buildTextAsset = (TextAsset)m_buildVersionFile;
			_buildVersion = buildTextAsset.text;
		}
		
		SceneModuleScript.isGC = m_isGC;
		_disablePlayMission = m_disablePlayMission;
		
		StorageData.Init();
		
		//終端ID取得
		InitTermId();
		//端末情報取得
		GetDeviceInfo();
		//Path系取得
		InitializePath();
		
		StoreKitManager.receptFilePath = FileIOPath;
		
		m_applicationPauseFlag = false;

		startPartyTrack(_partyTrackAppID,_partyTrackAppKey);
		initialGrowthPush(growthPushAppId,growthPushSecret,growthPushEnv,isGrowthPushDebug,growthPushSenderId);
	}
	
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_applicationPauseFlag == true){
			return;
		}

		//合計プレイ時間の計測
		StorageData.saveData.m_appData.m_toralPlayTime += Time.deltaTime;
	}
	
	private bool m_applicationPauseFlag;
	
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus){
			//アイテム確認中はポーズ処理を無効とする
			if(MissionManager.Ref != null && StorageData.isMultiMission()){
				return;
			}
			
			//アプリケーションポーズ中
			Debug.Log("applicationWillResignActive or onPause");
			if(!m_applicationPauseFlag){
				m_applicationPauseFlag = true;
				switch(SceneManager.currentSceneNo){
				case SceneNo.OfflineAction:
					if(	PauseSwitch.Ref != null &&
						SpecialPause.Ref != null &&
						ChronicleManager.Ref != null &&
						PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Game &&
						PauseSwitch.Ref.IsPause == false && 
						SpecialPause.Ref.IsPause == false &&
						ChronicleManager.Ref.IsUIHide() == false){
						
						//オフラインアクション中お知らせがない場合
						//ポーズボタンオン
						PauseSwitch.Ref.ButtonPress();
					}
					break;
				}
			}
		}else{
			//アプリケーションポーズから復旧
			Debug.Log("applicationDidBecomeActive or onResume");
			Debug.Log("m_applicationPauseFlag=" + m_applicationPauseFlag);
			Debug.Log("SceneManager.currentSceneNo=" + SceneManager.currentSceneNo);
			Debug.Log("StorageData.tutorialFlag=" + StorageData.tutorialFlag);
			if(m_applicationPauseFlag){
				m_applicationPauseFlag = false;
				switch(SceneManager.currentSceneNo){
				case SceneNo.BuyHaroCoin:
					//GW-5255:1yen決済対策(特定シーンでのresume無効)
					return;
				case SceneNo.Title:
				case SceneNo.DebugGameStart:
				case SceneNo.OfflineAction:
				case SceneNo.DataDownload:
					return;
				}
				//一旦ゲームデータを保存する
				StorageData.SaveApp();
				
				//チュートリアル完了まで無効
				if(StorageData.tutorialFlag >= StorageData.FINAL_TUTORIAL_STEP){
					string socialDeepLinkUrlJson = string.Empty;
					if(UrlScheme.Check(false, "userPage","friend_id", out socialDeepLinkUrlJson)) {
						ScreenSwitch.GotoScene(SceneNo.MyPage, string.Empty);
					}
				}
				
				if(Debug.isDebugBuild){
					DebugDispMenu.updateDebugConsoleDispParam();
				}
				
				StorageData.resetHpRecoverTimer();
			}
		}
	}

	void OnApplicationQuit()
	{
		
	}
}
