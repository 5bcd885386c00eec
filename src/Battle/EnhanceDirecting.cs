/*
 * Plays the enhance result scene: the static loaders run before the scene exists, start asset
 * downloads for the base and the material icons, and leave their results in static fields that the
 * scene instance polls from Update. Update steps through Load, Gather, Success and Results, and
 * each phase is timed by m_time, which NextPhase resets. Loading ends when every material callback
 * has fired and the base is loaded, or when m_loadTimeOut passes, so the scene goes on with
 * whatever arrived. OnDestroy clears the shared static state so the next enhance starts from empty
 * lists and zero counts.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// The enhance directing scene. The enhance screen names the base (LoadModel), the materials
/// (LoadTexture, m_materialnumMAX) and the outcome (SetSuccessType) before pushing the scene; once
/// they are loaded the material icons gather into the base, the outcome shows, and the results follow.
/// </summary>
public class EnhanceDirecting : MonoBehaviour
{
	public enum LoadType
	{
		MS,
		Pilot,
		Parts,
	}

	private enum Phase
	{
		Load,
		Gather,
		Success,
		Results,
	}

	public static int m_materialnumMAX = 0;		// 素材の数
	private static int m_successType = 1;		// 1:成功 2:大成功 3:超成功
	/// <summary>
	/// Filled in the order the downloads complete, not the order of the calls. Failed loads are
	/// skipped, so the list can be shorter than m_materialnumMAX.
	/// </summary>
	private static List<Texture> m_materialTextures = new List<Texture>();
	/// <summary>
	/// Number of material downloads still pending: each LoadTexture call adds one, and its callback
	/// removes one whether or not a texture was found.
	/// </summary>
	private static int m_loadingNum = 0;
	private static LoadType m_modelType = LoadType.MS;
	private static int m_modelMstId = 0;
	/// <summary>
	/// Kept across calls so that repeated MS loads reuse one loader object; OnDestroy destroys it.
	/// </summary>
	private static GameObject m_loadmsObj = null;
	private static GameObject m_resModel = null;		// ユニットのモデル
	private static Texture m_resPicture = null;			// パイロットの絵
	private static bool m_modelLoaded = false;

	public Transform m_modelPos;
	public UITexture m_pilotTexture;
	public GameObject m_materialIconPrefab;
	public Transform m_materialRoot;
	public UILabel m_successLabel;
	public SKIPButton m_skipButton;
	public EnhanceResults m_results;
	public float m_fadeDuration = 0.3f;
	public float m_iconRadius = 200.0f;
	public float m_gatherTime = 1.5f;
	public float m_successTime = 1.5f;
	public float m_loadTimeOut = 10.0f;

	private Phase m_phase = Phase.Load;
	private float m_time;
	private List<Transform> m_icons = new List<Transform>();
	private int m_iconNum;

	public static void SetSuccessType(int type)
	{
		m_successType = type;
	}

	/// <summary>
	/// Starts loading the icon of one material.
	/// </summary>
	public static void LoadTexture(int mst_id, LoadType type, s_pilot_save_data pilot_data)
	{
		string name;
		switch (type) {
		case LoadType.MS:
			name = StorageData.GetMsmThumbnailName(mst_id);
			break;
		case LoadType.Pilot:
			name = StorageData.GetPilotThumbnailName(mst_id, pilot_data);
			break;
		default:
			name = StorageData.GetDevpsThumbnailName(mst_id);
			break;
		}
		// Counted before the download starts, so Update never sees zero pending while this
		// download is outstanding.
		m_loadingNum++;
		AssetBundleManagerScript.StartDownLoad(name, delegate() {
			Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture>(name);
			if (tex != null) {
				m_materialTextures.Add(tex);
			}
			m_loadingNum--;
		}, true);
	}

	/// <summary>
	/// Starts loading the base: a unit's model or a pilot's picture.
	/// </summary>
	public static void LoadModel(int mst_id, LoadType type)
	{
		m_modelType = type;
		m_modelMstId = mst_id;
		// Reset first so that Update waits for this call's callback and not for an earlier load's.
		m_modelLoaded = false;
		m_resModel = null;
		m_resPicture = null;
		if (type == LoadType.MS) {
			if (m_loadmsObj == null) {
				m_loadmsObj = new GameObject("LoadMSObj");
				m_loadmsObj.AddComponent<AssetBundleMsmPrefab>();
			}
			AssetBundleMsmPrefab.LoadStart(m_loadmsObj, mst_id, delegate() {
				// Reads the static m_modelMstId rather than the captured mst_id, so the id of the
				// latest LoadModel call is the one fetched.
				m_resModel = AssetBundleMsmPrefab.GetResource(m_modelMstId);
				m_modelLoaded = true;
			}, true);
		}
		else {
			string name = StorageData.GetPilotPictureName(mst_id);
			AssetBundleManagerScript.StartDownLoad(name, delegate() {
				m_resPicture = AssetBundleManagerScript.GetAssetFromCache<Texture>(name);
				m_modelLoaded = true;
			}, true);
		}
	}

	void Start()
	{
		m_successLabel.gameObject.SetActive(false);
		m_skipButton.ButtonCallBack = OnSkipButton;
		m_skipButton.gameObject.SetActive(false);
		GssSiteServer.ForceDispShortLoadingIcon(true);
		ScreenEffectScript.FadeInBegin(m_fadeDuration, gameObject, string.Empty);
	}

	void Update()
	{
		m_time += Time.deltaTime;
		switch (m_phase) {
		case Phase.Load:
			// Waits while any material is pending or the base is missing, but never past
			// m_loadTimeOut seconds. With a 10 s timeout and a stalled download, the scene moves
			// on at 10 s with the textures that have arrived.
			if ((m_loadingNum > 0 || !m_modelLoaded) && m_time < m_loadTimeOut) {
				break;
			}
			GssSiteServer.ForceDispShortLoadingIcon(false);
			CreateBase();
			CreateIcons();
			m_skipButton.gameObject.SetActive(true);
			NextPhase(Phase.Gather);
			break;

		case Phase.Gather:
			// The icons move in from the circle to the base.
			float rate = (m_gatherTime > 0f) ? Mathf.Clamp01(m_time / m_gatherTime) : 1f;
			// rate runs from 0 to 1 over m_gatherTime. With 1.5 s, at 0.75 s every icon is halfway
			// between its spot on the circle and the centre.
			for (int i = 0; i < m_icons.Count; i++) {
				m_icons[i].localPosition = Vector3.Lerp(IconPosition(i), Vector3.zero, rate);
			}
			// Once the icons reach the centre, the outcome shows. A zero gather time makes this
			// happen on the first Gather frame.
			if (rate >= 1f) {
				ShowSuccess();
			}
			break;

		case Phase.Success:
			if (m_time >= m_successTime) {
				ShowResults();
			}
			break;
		}
	}

	private void NextPhase(Phase phase)
	{
		m_phase = phase;
		m_time = 0f;
	}

	private void CreateBase()
	{
		if (m_modelType == LoadType.MS) {
			m_pilotTexture.gameObject.SetActive(false);
			if (m_resModel != null) {
				GameObject obj = (GameObject)Instantiate(m_resModel);
				obj.transform.parent = m_modelPos;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
			}
		}
		else {
			m_pilotTexture.gameObject.SetActive(true);
			m_pilotTexture.mainTexture = m_resPicture;
		}
	}

	// The material icons sit on a circle around the base.
	private void CreateIcons()
	{
		// Uses the larger of the expected count and the loaded count, so a failed download still
		// gets an icon, which keeps the prefab's own texture.
		m_iconNum = Mathf.Max(m_materialnumMAX, m_materialTextures.Count);
		for (int i = 0; i < m_iconNum; i++) {
			GameObject obj = (GameObject)Instantiate(m_materialIconPrefab);
			obj.transform.parent = m_materialRoot;
			obj.transform.localScale = Vector3.one;
			UITexture tex = obj.GetComponentInChildren<UITexture>();
			if (tex != null && i < m_materialTextures.Count) {
				tex.mainTexture = m_materialTextures[i];
			}
			m_icons.Add(obj.transform);
			obj.transform.localPosition = IconPosition(i);
		}
	}

	private Vector3 IconPosition(int index)
	{
		// Spreads the icons evenly. With 4 icons, index 1 gets 90 degrees, so the point (0, 200,
		// 0) turns about Z to (-200, 0, 0).
		float angle = (m_iconNum > 0) ? 360f * index / m_iconNum : 0f;
		return Quaternion.Euler(0f, 0f, angle) * new Vector3(0f, m_iconRadius, 0f);
	}

	private void ShowSuccess()
	{
		foreach (Transform icon in m_icons) {
			icon.gameObject.SetActive(false);
		}
		string[] texts = { "強化成功", "強化大成功", "強化超成功" };
		// m_successType 1 to 3 picks the text, and values outside that range are clamped: 0 shows
		// the first text and 5 the third.
		m_successLabel.text = LanguageManager.Format(texts[Mathf.Clamp(m_successType, 1, texts.Length) - 1]);
		m_successLabel.gameObject.SetActive(true);
		NextPhase(Phase.Success);
	}

	private void ShowResults()
	{
		m_skipButton.gameObject.SetActive(false);
		m_successLabel.gameObject.SetActive(false);
		m_results.Show();
		// Reached from the Success timer or from the skip button. Moving to Results stops Update
		// from calling this again.
		NextPhase(Phase.Results);
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
	}

	void OnSkipButton()
	{
		// Skip is ignored during Load and Results, so the results are shown only once.
		if (m_phase == Phase.Gather || m_phase == Phase.Success) {
			ShowResults();
		}
	}

	void OnDestroy()
	{
		// The load lists are static and are refilled for the next enhance.
		m_materialTextures.Clear();
		// Zeroing the pending count and the expected number makes the next scene's Load phase wait
		// only for its own loads.
		m_loadingNum = 0;
		m_materialnumMAX = 0;
		m_resModel = null;
		m_resPicture = null;
		if (m_loadmsObj != null) {
			Destroy(m_loadmsObj);
			m_loadmsObj = null;
		}
	}
}
