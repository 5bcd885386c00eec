using System;

/// <summary>
/// The link the app was opened with (scheme://page?key=value&amp;...). Check tells whether it leads to a
/// page and hands over one of its parameters.
/// </summary>
public static class UrlScheme
{
	/// <summary>
	/// A key of the link: a page or parameter name. Plain strings convert to it.
	/// </summary>
	public class PARAM_KEY_TERMS
	{
		public static readonly PARAM_KEY_TERMS USER_PAGE = new PARAM_KEY_TERMS("userPage");
		public static readonly PARAM_KEY_TERMS FRIEND_ID = new PARAM_KEY_TERMS("friend_id");

		private readonly string m_key;

		private PARAM_KEY_TERMS(string key)
		{
			m_key = key;
		}

		public static implicit operator PARAM_KEY_TERMS(string key)
		{
			return new PARAM_KEY_TERMS(key);
		}

		public override string ToString()
		{
			return m_key;
		}
	}

	// Set by the platform when the app is opened or resumed through a link.
	public static string m_url = string.Empty;

	public static bool Check(bool clear, string page, string key, out string value)
	{
		value = string.Empty;
		if (string.IsNullOrEmpty(m_url)) {
			return false;
		}
		string url = m_url;
		int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
		if (schemeEnd >= 0) {
			url = url.Substring(schemeEnd + 3);
		}
		int query = url.IndexOf('?');
		string host = (query < 0) ? url : url.Substring(0, query);
		if (host.TrimEnd('/') != page) {
			return false;
		}
		bool found = false;
		if (query >= 0) {
			foreach (string pair in url.Substring(query + 1).Split('&')) {
				int eq = pair.IndexOf('=');
				if (eq > 0 && pair.Substring(0, eq) == key) {
					value = Uri.UnescapeDataString(pair.Substring(eq + 1));
					found = true;
					break;
				}
			}
		}
		if (found && clear) {
			m_url = string.Empty;
		}
		return found;
	}

	public static bool Check(bool clear, PARAM_KEY_TERMS page, PARAM_KEY_TERMS key, ref string value)
	{
		string result;
		bool found = Check(clear, page.ToString(), key.ToString(), out result);
		if (found) {
			value = result;
		}
		return found;
	}
}
