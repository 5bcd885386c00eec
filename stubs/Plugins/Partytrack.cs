// Stand-in for the Partytrack analytics plugin: the calls are kept, nothing is sent.
using System.Collections.Generic;

public static class Partytrack
{
	static List<string> s_sent = new List<string>();

	public static void start(int appId, string appKey) { s_sent.Add("start " + appId); }
	public static void openDebugInfo() { }
	public static void sendEvent(int eventId) { s_sent.Add("event " + eventId); }
	public static void sendPayment(string itemName, int itemNum, string currency, double price) { s_sent.Add("payment " + itemName + " " + itemNum + " " + currency + " " + price); }
}
