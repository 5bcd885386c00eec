using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using JsonFx.Json;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using GssSiteSystem.GameConnectSys;

/// <summary>
/// The game server client (GameConnectServer). Each request is posted as JSON to
/// Base_URL + "/" + the protocol name without "_Q" (user_id, and the auth key as ticket, in the query).
/// The answer is parsed into the request's "_R" class; an answer holding "_error_num" comes back as a
/// GssProtocolError with GameProtocolError (shown first by CommonMessageDialogScript.OpenSystemErrorDialog, and
/// handed on only where that leaves it to the caller), a failed request as a GssProtocolError with NetworkError.
/// </summary>
public static class GssSiteServer
{
	public delegate void OnResponseFunc(GssProtocolBase cR);

	public enum AppVersionCheckResult
	{
		Disuse = 0,			// 更新不要
		VersionUp = 1,		// バージョンアップが必要
		Examination = 2,	// 審査中のバージョン
		Error = 3,			// 通信失敗
	}

	public static string[] ServerURLList = new string[0];
	public static string forceResourceVersion = string.Empty;
	public static bool MaintenanceFlagOnResourceCheck = false;

	private static bool s_serverClose = false;
	private static int s_connectCount = 0;
	private static bool s_forceIcon = false;
	private static bool s_disableIcon = false;
	private static bool s_iconDisp = false;
	private static GameConnectBehaviour s_behaviour = null;
	private static MethodInfo s_parse = typeof(JsonReader).GetMethods().First(m => m.Name == "Deserialize" && m.IsGenericMethodDefinition && m.GetParameters().Length == 1);

	#region URL

	public static void SetURL(string url)
	{
		GameConnectDef.Base_URL = url;
		if (Array.IndexOf(ServerURLList, url) < 0) {
			ServerURLList = ServerURLList.Concat(new string[] { url }).ToArray();
		}
	}

	public static void SetURL(int index)
	{
		GameConnectDef.Base_URL = ServerURLList[index];
	}

	public static string GetURLHead()
	{
		return GameConnectDef.Base_URL;
	}

	// マルチプレイの部屋合わせに使う接続先
	public static string GetURLHead_Normal()
	{
		return GameConnectDef.Base_URL;
	}

	public static string WebviewUrlHead(string path)
	{
		return GameConnectDef.Base_URL.TrimEnd('/') + "/" + AppMainScript.appVersion + path;
	}

	public static string WebviewUrlHeadNonVersion(string path)
	{
		return GameConnectDef.Base_URL.TrimEnd('/') + path;
	}

	public static DateTime GetDateTimeFromServerDateString(string date)
	{
		return DateTime.Parse(date, CultureInfo.InvariantCulture);
	}

	#endregion

	#region 通信

	public static void Connect<T>(object request, OnResponseFunc callback)
	{
		Send(request, typeof(T), false, callback);
	}

	public static void Connect(object request, OnResponseFunc callback)
	{
		Send(request, null, false, callback);
	}

	public static void ConnectWithTicket<T>(object request, OnResponseFunc callback)
	{
		Send(request, typeof(T), true, callback);
	}

	public static void ConnectWithTicket(object request, OnResponseFunc callback)
	{
		Send(request, null, true, callback);
	}

	// The answer class is the request's pair (X_Q -> X_R), which is what the callbacks cast to;
	// T is used only where a request has no pair.
	private static void Send(object request, Type answerType, bool ticket, OnResponseFunc callback)
	{
		Type requestType = request.GetType();
		string name = requestType.Name.EndsWith("_Q") ? requestType.Name.Substring(0, requestType.Name.Length - 2) : requestType.Name;
		Type pair = requestType.Assembly.GetType(requestType.Namespace + "." + name + "_R");
		if (pair != null) {
			answerType = pair;
		}

		string url = GameConnectDef.Base_URL.TrimEnd('/') + "/" + name + "?user_id=" + StorageData.MyUserId;
		if (ticket) {
			url += "&ticket=" + Uri.EscapeDataString(StorageData.MyUserAuthKey ?? string.Empty);
		}
		byte[] body = Encoding.UTF8.GetBytes(JsonWriter.Serialize(request));

		if (s_behaviour == null) {
			GameObject obj = new GameObject("GssSiteServer");
			UnityEngine.Object.DontDestroyOnLoad(obj);
			s_behaviour = obj.AddComponent<GameConnectBehaviour>();
		}
		s_behaviour.StartCoroutine(Post(url, body, answerType, callback, () => Send(request, answerType, ticket, callback)));
	}

	private static readonly List<Action> s_unanswered = new List<Action>();

	private static IEnumerator Post(string url, byte[] body, Type answerType, OnResponseFunc callback, Action resend)
	{
		s_connectCount++;
		UpdateLoadingIcon();

		WWW www = new WWW(url, body);
		yield return www;

		s_connectCount--;
		if (s_connectCount == 0) {
			s_disableIcon = false;
		}
		UpdateLoadingIcon();

		GssProtocolBase answer = null;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				Dictionary<string, object> fields = new JsonReader(www.text).Deserialize() as Dictionary<string, object>;
				if (fields != null && fields.ContainsKey("_error_num")) {
					GssProtocolError err = new GssProtocolError();
					err._error = GameConnectError.GameProtocolError;
					err._error_num = Convert.ToInt32(fields["_error_num"]);
					answer = err;
				} else if (fields != null) {
					answer = (GssProtocolBase)s_parse.MakeGenericMethod(answerType).Invoke(null, new object[] { www.text });
					answer._error = GameConnectError.NONE;
				}
			} catch (Exception e) {
				Debug.LogError("GssSiteServer: " + url + " " + e.Message);
			}
		}
		// No answer: one timeout dialog, whose OK sends every request that got none again.
		if (answer == null && CommonMessageDialogScript.Ref != null) {
			Debug.LogWarning("GssSiteServer: " + url + " " + www.error);
			s_unanswered.Add(resend);
			if (s_unanswered.Count == 1) {
				CommonMessageDialogScript.Ref.OpenTimeOutDialog(() => {
					List<Action> again = new List<Action>(s_unanswered);
					s_unanswered.Clear();
					foreach (Action send in again) send();
				});
			}
			yield break;
		}
		if (answer == null) {
			GssProtocolError err = new GssProtocolError();
			err._error = GameConnectError.NetworkError;
			err._error_num = -1;
			answer = err;
			Debug.LogWarning("GssSiteServer: " + url + " " + www.error);
		}
		// The service closed (9011): the close notice, whose OK opens the close page at the title (as the error row would, the scene stack cleared).
		if (answer._error == GameConnectError.GameProtocolError && ((GssProtocolError)answer)._error_num == 9011 && CommonMessageDialogScript.Ref != null) {
			SceneManager.Clear();
			Title.CloseInfo();
			yield break;
		}
		// A refusal: the game's error dialog shows its ErrorMessage row and leads where the row says; a row the
		// system does not handle (m_isUseSystem 0) goes to the caller.
		if (answer._error == GameConnectError.GameProtocolError && CommonMessageDialogScript.Ref != null
			&& CommonMessageDialogScript.Ref.OpenSystemErrorDialog(((GssProtocolError)answer)._error_num)) {
			yield break;
		}

		if (callback != null) {
			callback(answer);
		}
	}

	#endregion

	#region 通信中アイコン

	public static void ForceDispShortLoadingIcon(bool disp)
	{
		s_forceIcon = disp;
		UpdateLoadingIcon();
	}

	// 通信中の接続が終わるまで、アイコンを出さない
	public static void DisableDispShortLoadingIcon()
	{
		s_disableIcon = true;
		UpdateLoadingIcon();
	}

	private static void UpdateLoadingIcon()
	{
		bool disp = s_forceIcon || (s_connectCount > 0 && !s_disableIcon);
		if (disp == s_iconDisp || LoadingManager.Ref == null) {
			return;
		}
		s_iconDisp = disp;
		if (disp) {
			LoadingManager.Ref.ShortTypeEnable();
		} else {
			LoadingManager.Ref.ShortTypeDisable();
		}
	}

	#endregion

	#region 定型の通信

	public static void AppVersionCheck(Action<AppVersionCheckResult> callback)
	{
		app_version_check_Q cQ = new app_version_check_Q();
		cQ.current_version = AppMainScript.appVersion;
		Connect<app_version_check_R>(cQ, (GssProtocolBase cR) => {
			AppVersionCheckResult result = AppVersionCheckResult.Error;
			if (cR._error == GameConnectError.NONE) {
				result = (AppVersionCheckResult)((app_version_check_R)cR).version_flag;
			}
			// a newer app: the update notice (as the regular update does), whose OK opens the version-up page at the title
			if (result == AppVersionCheckResult.VersionUp) {
				Title.VersionUpInfo();
			}
			callback(result);
		});
	}

	// リソースのバージョンと、メンテナンス・サービス終了の確認
	public static void ResVersionCheck(EventDelegate.Callback callback)
	{
		resource_version_check_Q cQ = new resource_version_check_Q();
		cQ.current_version = AppMainScript.appVersion;
		Connect<resource_version_check_R>(cQ, (GssProtocolBase cR) => {
			if (cR._error == GameConnectError.NONE) {
				resource_version_check_R res = (resource_version_check_R)cR;
				MaintenanceFlagOnResourceCheck = res.maintenance_flag == 1;
				s_serverClose = res.close_flag == 1;
				StorageData.m_resourceVersion = string.IsNullOrEmpty(forceResourceVersion) ? res.latest_version : forceResourceVersion;
				if (!string.IsNullOrEmpty(res.latest_version_url)) {
					StorageData.saveData.m_appData.m_resourceURL = res.latest_version_url;
				}
			}
			if (callback != null) {
				callback();
			}
		});
	}

	public static bool ServerCloseCheck()
	{
		return s_serverClose;
	}

	// The player's own data alone (level, name, money), as the test screen's load_user_info stores it: what a new
	// player has before the first data download (mission zero's hints read the level).
	public static void LoadUserInfo(EventDelegate.Callback callback)
	{
		Connect<load_user_info_R>(new load_user_info_Q(), (GssProtocolBase cR) => {
			if (cR._error == GameConnectError.NONE) {
				load_user_info_R res = (load_user_info_R)cR;
				if (res.result == 1) {
					StorageData.m_userData.player_data = res.info_data;
				}
			}
			if (callback != null) {
				callback();
			}
		});
	}

	// The unit, part and item masters, which mission zero's result names its rewards from (the first data download comes after it).
	public static void LoadRewardMasters(EventDelegate.Callback callback)
	{
		Connect<get_all_ms_master_R>(new get_all_ms_master_Q(), (GssProtocolBase ms) => {
			Connect<get_all_part_master_R>(new get_all_part_master_Q(), (GssProtocolBase part) => {
				Connect<get_all_item_master_R>(new get_all_item_master_Q(), (GssProtocolBase item) => {
					if (ms._error == GameConnectError.NONE) StorageData.SetMasterData(((get_all_ms_master_R)ms).mst_list);
					if (part._error == GameConnectError.NONE) StorageData.SetMasterData(((get_all_part_master_R)part).mst_list);
					if (item._error == GameConnectError.NONE) StorageData.SetMasterData(((get_all_item_master_R)item).mst_list);
					if (callback != null) {
						callback();
					}
				});
			});
		});
	}

	public static void LoadSaveData(EventDelegate.Callback callback)
	{
		Connect<load_save_data_R>(new load_save_data_Q(), (GssProtocolBase cR) => {
			if (cR._error == GameConnectError.NONE) {
				load_save_data_R res = (load_save_data_R)cR;
				if (res.result == 1) {
					StorageData.SetDownloadUserData(res.save_data[0]);
				}
			}
			if (callback != null) {
				callback();
			}
		});
	}

	#endregion
}
