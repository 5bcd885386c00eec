using System;

/// <summary>
/// One entry of the asset bundle file list: the time the server's file was made, which the sound
/// cache compares with its own copy.
/// </summary>
public class AssetBundleItemScript
{
	public DateTime m_sdt;
}
