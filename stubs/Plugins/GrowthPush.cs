// Stand-in for the GrowthPush push-notification plugin: the calls are kept, nothing is sent.
using System.Collections.Generic;

public static class GrowthPush
{
	public enum Environment { Unknown, Development, Production }

	static Dictionary<string, string> s_tags = new Dictionary<string, string>();
	static List<string> s_events = new List<string>();
	static Environment s_environment;

	/// <summary>
	/// Only the environment is kept; the id, secret, debug flag and sender id are ignored, so no
	/// device registers for pushes.
	/// </summary>
	public static void Initialize(int applicationId, string secret, Environment environment, bool debug, string senderId) { s_environment = environment; }
	public static void TrackEvent(string name) { s_events.Add(name); }
	public static void SetDeviceTags() { }
	public static void SetTag(string name, string value) { s_tags[name] = value; }
	public static void ClearBadge() { }
}
