using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In a multiplayer mission, shows a panel for each player who fires an SP skill (the unit's picture)
/// for a few seconds. When every player's panel is up at once, the SP turns into a team burst.
/// </summary>
public class SPAttackInfoManager : MonoBehaviour
{
	private class Panel
	{
		public GameObject m_owner;		// SPを撃ったユニット
		public GameObject m_object;		// 表示中のパネル
		public float m_time;
	}

	private const string PANEL_PREFAB = "Prefabs/UI/SPAttackInfoPanel";
	private static SPAttackInfoManager m_ref;

	public float m_dispTime = 2.0f;			// パネルの表示時間
	public float m_panelSpace = 80.0f;		// パネルの縦の間隔
	private List<Panel> m_panels = new List<Panel>();
	private bool m_burstEnable;

	/// <summary>
	/// The battle scene's manager.
	/// </summary>
	public static SPAttackInfoManager Ref {
		get {
			return m_ref;
		}
	}

	void Awake()
	{
		m_ref = this;
	}

	void OnDestroy()
	{
		if (m_ref == this) {
			m_ref = null;
		}
	}

	void Update()
	{
		foreach (Panel panel in m_panels) {
			panel.m_time += Time.deltaTime;
			if (panel.m_time >= m_dispTime && panel.m_object != null) {
				panel.m_object.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Starts loading the pictures a panel of this player will show.
	/// </summary>
	public void LoadAssetBundle(int ms_mst_id, int pilot_mst_id, int sp_no, int user_id)
	{
		string[] names = { StorageData.GetMsmThumbnailName(ms_mst_id), StorageData.GetPilotThumbnailName(pilot_mst_id) };
		foreach (string name in names) {
			if (AssetBundleManagerScript.IsExist(name)) {
				AssetBundleManagerScript.StartDownLoad(name, null, true);
			}
		}
	}

	/// <summary>
	/// Shows the panel of owner's SP. True when this makes every player's panel shown at once and the
	/// SP is this client's own: the caller then starts the team burst.
	/// </summary>
	public bool CreateSPAttackInfoPanel(GameObject owner, int ms_mst_id, int pilot_mst_id, int sp_no, bool is_mine, int user_id)
	{
		Panel panel = m_panels.Find(p => p.m_owner == owner);
		if (panel == null) {
			panel = new Panel();
			panel.m_owner = owner;
			m_panels.Add(panel);
		}
		panel.m_time = 0f;
		if (panel.m_object == null) {
			GameObject prefab = Resources.Load<GameObject>(PANEL_PREFAB);
			if (prefab != null) {
				panel.m_object = (GameObject)Instantiate(prefab);
				panel.m_object.transform.parent = transform;
				panel.m_object.transform.localScale = Vector3.one;
			}
		}
		if (panel.m_object != null) {
			panel.m_object.SetActive(true);
			panel.m_object.transform.localPosition = new Vector3(0f, -m_panelSpace * m_panels.IndexOf(panel), 0f);
			UITexture icon = panel.m_object.GetComponentInChildren<UITexture>();
			if (icon != null) {
				icon.mainTexture = AssetBundleManagerScript.GetAssetFromCache<Texture>(StorageData.GetMsmThumbnailName(ms_mst_id));
			}
		}

		int players = 0;
		if (MissionManager.Ref != null && MissionManager.Ref.PlayersList != null) {
			players = MissionManager.Ref.PlayersList.Count;
		}
		int active = m_panels.FindAll(p => p.m_time < m_dispTime).Count;
		if (players >= 2 && active >= players) {
			m_burstEnable = true;
		}
		return m_burstEnable && is_mine;
	}

	/// <summary>
	/// The burst has started: the chance is used up.
	/// </summary>
	public void useBurstEnableParam()
	{
		m_burstEnable = false;
	}

	public bool allPanelDispFinish()
	{
		return m_panels.TrueForAll(p => p.m_time >= m_dispTime);
	}

	public bool IsSpAttackInfoPanelsActive(ActionControllerScript ac)
	{
		return m_panels.Exists(p => p.m_owner == ac.gameObject && p.m_time < m_dispTime);
	}

	/// <summary>
	/// Removes every panel at once.
	/// </summary>
	public void ForcePanelDeleteCB()
	{
		foreach (Panel panel in m_panels) {
			if (panel.m_object != null) {
				Destroy(panel.m_object);
			}
		}
		m_panels.Clear();
	}
}
