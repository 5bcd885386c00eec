using UnityEngine;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// The end of the enhance directing: the enhanced unit's or pilot's info panel counts from the values
/// before the enhance up to the new ones. The enhance screen leaves the server's answer and the old
/// values here; OK goes back to the enhance list.
/// </summary>
public class EnhanceResults : MonoBehaviour
{
	public enum SelectType
	{
		Unit,
		Pilot,
	}

	public static SelectType m_selectType = SelectType.Unit;
	public static build_up_ms_R BuildUpMsResponse;
	public static build_up_pilot_R BuildUpPilotResponse;
	public static int m_beforeLevelCap;		// 強化前のレベル上限
	public static int m_beforeMaxHP;		// 強化前の最大HP
	public static int m_beforeHp;			// 強化前のHP
	public static int m_recHp;				// 強化で回復したHP

	public GameObject m_unitInfoPrefab;
	public GameObject m_pilotInfoPrefab;
	public Transform m_infoRoot;
	public GameObject m_okButton;
	private bool m_closing;

	/// <summary>
	/// Puts up the info panel of what was enhanced.
	/// </summary>
	public void Show()
	{
		m_okButton.SetActive(true);
		if (m_selectType == SelectType.Unit && BuildUpMsResponse != null) {
			UnitInfo info = CreateInfo(m_unitInfoPrefab).GetComponent<UnitInfo>();
			info.SetParameter(BuildUpMsResponse.ms_data[0]);
			info.SetBuildUpData(BuildUpMsResponse);
			if (m_beforeMaxHP > 0) {
				info.HPGaugeAnimeSetUp(m_beforeHp, m_beforeMaxHP);
				info.HPGaugeAnimeStart();
			}
		}
		else if (m_selectType == SelectType.Pilot && BuildUpPilotResponse != null) {
			PilotInfo info = CreateInfo(m_pilotInfoPrefab).GetComponent<PilotInfo>();
			info.SetParameter(BuildUpPilotResponse.pilot_data[0]);
			info.SetBuildUpData(BuildUpPilotResponse);
		}
	}

	private GameObject CreateInfo(GameObject prefab)
	{
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = (m_infoRoot != null) ? m_infoRoot : transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		return obj;
	}

	// OKボタン
	public void OnOkButton()
	{
		if (m_closing) {
			return;
		}
		m_closing = true;
		m_okButton.SetActive(false);
		BuildUpMsResponse = null;
		BuildUpPilotResponse = null;
		m_beforeMaxHP = 0;
		SceneManager.Push(SceneNo.EnhanceBaseList);
		ScreenSwitchingDirecting.Ref.ScreenHide(SceneManager.CurrentSceneDestroy);
	}
}
