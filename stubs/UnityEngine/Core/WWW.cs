// Stand-in for UnityEngine's WWW and WWWForm: real HTTP requests (GET, or POST of a form or bytes with headers) over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		MemoryStream m_data = new MemoryStream();
		public void AddField(string fieldName, string value)
		{
			if (m_data.Length > 0) m_data.WriteByte((byte)'&');
			byte[] b = Encoding.UTF8.GetBytes(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value));
			m_data.Write(b, 0, b.Length);
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data { get { return m_data.ToArray(); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;


		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null) req.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) {
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			if (postData != null && (headers == null || !headers.ContainsKey("Content-Type"))) req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			m_task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try {
				using (HttpResponseMessage res = await s_client.SendAsync(req).ConfigureAwait(false)) {
					m_bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!res.IsSuccessStatusCode) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
				}
			}
			catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
		}

		public bool isDone { get { return m_task.IsCompleted; } }
		public string error { get { return isDone ? m_error : null; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		/// <summary>
		/// Does nothing in this stub; Unity's Dispose aborts a download in progress and frees its
		/// data.
		/// </summary>
		public void Dispose() { }
		internal bool Wait(TimeSpan timeout) { return m_task.Wait(timeout); }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}
