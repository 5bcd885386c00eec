// Stand-in for the InfoObject native device-info bridge: answers from this machine (its clock, its culture, not rooted, a model name).
using System;
using System.Globalization;

public static class InfoObject
{
	const string TimeFormat = "yyyy/MM/dd HH:mm:ss";

	static CultureInfo Culture { get { return string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name) ? new CultureInfo("en-US") : CultureInfo.CurrentCulture; } }
	static RegionInfo Region { get { try { return new RegionInfo(Culture.Name); } catch (ArgumentException) { return new RegionInfo("US"); } } }

	/// <summary>
	/// Always null here, where the native bridge reads the device's IMEI.
	/// </summary>
	public static string GetIMEI() { return null; }
	public static string GetAndroidSERIAL() { return Environment.MachineName; }
	public static string GetAndroidID() { return ((uint)Environment.MachineName.GetHashCode()).ToString("x8"); }
	public static string GetOsBuildModel() { return "Desktop " + Environment.OSVersion.Platform; }
	public static string GetDefaultLocale() { return Culture.TwoLetterISOLanguageName + "_" + Region.TwoLetterISORegionName; }
	public static string GetDefaultLocaleCountry() { return Region.TwoLetterISORegionName; }
	public static string GetCurrencyCode() { return Region.ISOCurrencySymbol; }
	public static string GetTerminalSetTime() { return DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture); }
	public static string GetTerminalSetTimeJST() { return DateTime.UtcNow.AddHours(9).ToString(TimeFormat, CultureInfo.InvariantCulture); }
	public static bool GetTerminalIsRoot() { return false; }
}
