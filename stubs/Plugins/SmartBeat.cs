// Stand-in for the SmartBeat crash-report plugin: the calls are kept, nothing is sent.
using System.Collections.Generic;

namespace SmartBeat
{
	public static class SmartBeat
	{
		static Dictionary<string, string> s_extraData = new Dictionary<string, string>();
		static bool s_enabled = true;

		public static void addExtraData(string key, string value) { s_extraData[key] = value; }
		public static void enable() { s_enabled = true; }
		public static void disable() { s_enabled = false; }
	}
}
