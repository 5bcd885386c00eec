/*
 * Holds one mission's id, base parameters and save data for a selection entry, plus links to
 * neighbouring entries that are never serialized; Awake caches this object's transform so UiRoot
 * returns it.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

public class MissionSelectionInfo : MonoBehaviour {

	public int m_missionId;
	public s_mission_base_param m_missionBase;
	public s_mission_save_data m_missionSave;

	private Transform m_uiRoot;

	#region Editer

	[System.NonSerialized]
	public MissionSelectionInfo m_beforeInfo;

	[System.NonSerialized]
	public List<MissionSelectionInfo> m_nextInfo = new List<MissionSelectionInfo> ();

	[System.NonSerialized]
	public GameObject m_beforeRoot;

	[System.NonSerialized]
	public StorageData.MissionSaveDataStatus m_missionSaveDataStatus;

	#endregion Editer

	public Transform UiRoot
	{
		get{ return m_uiRoot;}
	}

	void Awake ()
	{
		m_uiRoot = this.transform;
	}

}
