/*
 * Requests a texture by kind. Each StartLoad overload turns an id, index or save record into a
 * file name through StorageData and passes it to StartLoad, which records the name and callback.
 * Only one request is held at a time, so a new call replaces the previous name and callback. isEnd
 * reports the m_isEnd flag.
 */
using GssSiteSystem.GameConnectProt;

using UnityEngine;

using UnityEngine.UI;

public class DebugTextureLoader : MonoBehaviour
{
	public delegate void SetTextureCall(Texture tex);

	/// <summary>
	/// Callback given with the latest request; it may be null, as DebugCharaState passes none.
	/// </summary>
	private DebugTextureLoader.SetTextureCall m_callback;

	/// <summary>
	/// Name of the most recently requested texture; it stays empty until StartLoad runs.
	/// </summary>
	private string m_request = string.Empty;

	private string m_fileName = string.Empty;

	public bool endActive;

	public bool endDeActive;

	public RawImage target;

	public bool setTexture = true;

	private bool m_isEnd;

	public void StartLoadMsmThumbnail(int msmId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetMsmThumbnailName(msmId), callback);
	}

	public void StartLoadMsmPicture(int msmId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetMsmPictureName(msmId), callback);
	}

	public void StartLoadPilotThumbnail(int pilotId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetPilotThumbnailName(pilotId, null), callback);
	}

/// <summary>
/// This overload takes an already resolved texture name and skips the StorageData lookup; the int
/// overload below resolves the name from a pilot id.
/// </summary>
public void StartLoadPilotPicture(string pilotTextureName, DebugTextureLoader.SetTextureCall callback)
{
    this.StartLoad(pilotTextureName, callback);
}

public void StartLoadPilotPicture(int pilotId, DebugTextureLoader.SetTextureCall callback)
{
    this.StartLoad(StorageData.GetPilotPictureName(pilotId), callback);
}

	public void StartLoadDevpsThumbnail(int devpsId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetDevpsThumbnailName(devpsId), callback);
	}

	public void StartLoadItemThumbnail(int itemId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetItemThumbnailName(itemId), callback);
	}

	/// <summary>
	/// The three blueprint variants resolve the name from a save-data list index, a save-data
	/// record or a master id respectively.
	/// </summary>
	public void StartLoadBlueptThumbnail(int blueprintSaveDataListIndex, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetBlueptThumbnailName(blueprintSaveDataListIndex), callback);
	}

	public void StartLoadBlueptThumbnail(s_blueprint_save_data saveData, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetBlueptThumbnailName(saveData), callback);
	}

	public void StartLoadBlueptThumbnail_MSTID(int blueprintSaveDataList_MSTID, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetBlueptThumbnailName_MSTID(blueprintSaveDataList_MSTID), callback);
	}

	public void StartLoadGiftThumbnail(int giftId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetGiftThumbnailName(giftId), callback);
	}

	public void StartLoadURLBanner(int bannerId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetURLBannerName(bannerId), callback);
	}

	public void StartLoadWebviewBanner(int bannerId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetWebviewBannerName(bannerId), callback);
	}

	public void StartLoadShopBanner(int bannerId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetShopBannerName(bannerId), callback);
	}

	public void StartLoadHaroCoinBanner(int bannerId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetHaroCoinBannerName(bannerId), callback);
	}

	public void StartLoadQuestBanner(int bannerId, DebugTextureLoader.SetTextureCall callback)
	{
		this.StartLoad(StorageData.GetQuestBannerName(bannerId), callback);
	}

	/// <summary>
	/// Only records the request; it loads nothing itself and does not reset m_isEnd.
	/// </summary>
	public void StartLoad(string fileName, DebugTextureLoader.SetTextureCall callback)
	{
		this.m_request = fileName;
		this.m_callback = callback;
	}

	public bool isEnd()
	{
		return this.m_isEnd;
	}

	private void Update()
	{
	}

	public void OnFinishedLoad()
	{
	}
}
