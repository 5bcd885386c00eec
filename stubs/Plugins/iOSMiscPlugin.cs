// Stand-in for the iOSMiscPlugin native bridge: there is no iCloud backup here, so the flag is only kept.
using System.Collections.Generic;

public static class iOSMiscPlugin
{
	static HashSet<string> s_skipBackup = new HashSet<string>();

	public static void SkipBackupAttribute(string path) { s_skipBackup.Add(path); }
}
