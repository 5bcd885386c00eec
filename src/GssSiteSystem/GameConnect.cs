// Callers that import only GssSiteSystem write GameConnectProt.X and GameConnect.X.
global using GameConnect = GssSiteSystem.GameConnect;
global using GameConnectProt = GssSiteSystem.GameConnectProt;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GssSiteSystem
{
	/// <summary>
	/// 通信結果
	/// </summary>
	public enum GameConnectError
	{
		NONE = 0,				// 正常終了
		NetworkError = 1,		// 通信失敗（接続できない・応答が読めない）
		GameProtocolError = 2,	// サーバーがエラー番号を返した（GssProtocolError._error_num）
		/// <summary>
		/// Same value as GameProtocolError, so a result compares equal under either name and a
		/// switch cannot list both as separate cases.
		/// </summary>
		api = GameProtocolError,
	}

	public static class GameConnectDef
	{
		/// <summary>
		/// A mutable static that starts as an empty string; one assignment is seen by every reader
		/// in the process.
		/// </summary>
		public static string Base_URL = string.Empty;
	}

	/// <summary>
	/// WebView で開く URL にユーザー情報とパラメータを付ける
	/// </summary>
	public class GameConnectUrlmake
	{
		/// <summary>
		/// Holds finished key=value pairs and is never cleared, so a reused instance repeats
		/// earlier parameters in every later URI.
		/// </summary>
		private List<string> m_params = new List<string>();

		public void setParame(string key, string value)
		{
			m_params.Add(key + "=" + Uri.EscapeDataString(value));
		}

		public string makeURI(string url, int userId, string authKey)
		{
			string query = "user_id=" + userId + "&auth_key=" + Uri.EscapeDataString(authKey ?? string.Empty);
			foreach (string param in m_params) {
				query += "&" + param;
			}
			// Joins with & when url already holds a ?, otherwise with ?: page?a=1 with user 5 and
			// key k/1 gives page?a=1&user_id=5&auth_key=k%2F1.
			return url + (url.Contains("?") ? "&" : "?") + query;
		}
	}
}

namespace GssSiteSystem.GameConnect
{
	public class GssProtocolBase
	{
		public GameConnectError _error;
	}

	public class GssProtocolError : GssProtocolBase
	{
		public int _error_num;
	}
}

namespace GssSiteSystem.GameConnectSys
{
	/// <summary>
	/// 通信のコルーチンを回すだけの MonoBehaviour
	/// </summary>
	public class GameConnectBehaviour : MonoBehaviour
	{
	}
}
