/*
 * Shows an in-game unit icon whose picture loads from an asset bundle, and hands clicks to a
 * callback one frame later behind a cooldown shared by every icon. Setup records the parent,
 * position, scale and sibling index, detaches the transform and hides the image. Update reattaches
 * the icon and shows it once the sprite exists. Clicks count only while MissionManager reports the
 * Action state. SetDispPlayerTag toggles the tag image and starts a change effect that
 * changePlayerTagUpdate hides after the tween time.
 */
using UnityEngine;

public class IngamePlayerIcon : MonoBehaviour {
	
	/// <summary>
	/// Cooldown in seconds after an accepted click.
	/// </summary>
	private const float RapudClickTime = 0.45f;

	public AssetBundleTexture m_assetbundleTexture;
	public UnityEngine.UI.Image m_unitImage;

	public UnityEngine.UI.Image m_playerTag;
	public GameObject m_playerTagChangeEff;
	/// <summary>
	/// The two flags stay opposite, so the effect starts only on an off-to-on change and is stopped
	/// only on an on-to-off change.
	/// </summary>
	private bool m_IsChangeTagOn = false;
	private bool m_IsChangeTagOff = true;
	private float m_CurrentWaitTime = 0;
	/// <summary>
	/// Defaults to 1 second. Start replaces it with the uGUItweenScale time when that component
	/// exists.
	/// </summary>
	private float m_ChangeWaitTime = 1;

	public void SetDispPlayerTag(bool onOff)
	{
		if( m_playerTag == null ){
			return;
		}

		if (onOff)
		{
			if (!m_playerTag.enabled)
			{
				m_playerTag.enabled = onOff;
			}

			if (!m_IsChangeTagOn && m_IsChangeTagOff)
			{
				m_IsChangeTagOn = onOff;
				m_IsChangeTagOff = !onOff;
				m_playerTagChangeEff.SetActive(onOff);
			}
		}
		else
		{
			if (m_playerTag.enabled)
			{
				m_playerTag.enabled = onOff;
			}

			if (m_IsChangeTagOn && !m_IsChangeTagOff)
			{
				m_IsChangeTagOn = onOff;
				m_IsChangeTagOff = !onOff;
				// Resetting the timer here gives the next on-transition a full effect duration.
				m_CurrentWaitTime = 0;
				m_playerTagChangeEff.SetActive(onOff);
			}
		}
	}
	
	private EventDelegate.Callback m_onClickCB;
	private EventDelegate.Callback m_onDragCB;

	private Transform m_parentRoot;
	private Vector3 m_localPos;
	private Vector3 m_localScale;
	private int m_siblingIndex;
	
	/// <summary>
	/// Static, so one accepted click blocks clicks on every icon.
	/// </summary>
	private static float m_rapidTime = 0f;
	/// <summary>
	/// Frames left before the stored click callback runs. 1 means the next qualifying Update.
	/// </summary>
	private int m_clickLate = 0;
	public void Setup(int mst_id, EventDelegate.Callback on_click_cb){
		Setup( mst_id, on_click_cb, null);
	}
	
	public void Setup(int mst_id, EventDelegate.Callback on_click_cb, EventDelegate.Callback on_drag_cb){
		
		bool force_msm_id = true;
		if (MissionManager.Ref != null) {
			if (!MissionManager.Ref.IsExistIngameUnitIcon (mst_id, true)) {
				// Falls back to a fixed id when MissionManager reports no icon for mst_id.
				mst_id = 423;
			}
			if (MissionManager.Ref.m_debugUI) {
				force_msm_id = false;
			}
		}

		m_assetbundleTexture.StartLoadInGamMsmPicture(mst_id, force_msm_id);

		m_onClickCB = on_click_cb;
		m_onDragCB = on_drag_cb;
		m_parentRoot = transform.parent;
		m_localPos = transform.localPosition;
		m_localScale = transform.localScale;
		m_siblingIndex = transform.GetSiblingIndex();
		// The icon stays detached and hidden until Update sees a loaded sprite.
		transform.parent = null;
		m_unitImage.enabled = false;
		m_clickLate = 0;
		m_rapidTime = 0f;
	}
	
	public static void UnloadAssetBundle() {
		AssetBundleManagerScript.UnLoadStartWith("B_MSM", true);
	}
	
	public void OnClickCB(){
		
		if (MissionManager.Ref != null) {
			if(MissionManager.Ref.missionState != MissionManager.MissionState.Action) {
				m_clickLate = 0;
				return;
			}
		}
		
		// Accepted only when the shared cooldown has expired and a callback exists. Example: a
		// click at time 0 sets 0.45, so further clicks are ignored for about 0.45 s of
		// Action-state frames.
		if( m_rapidTime <= 0f ){
			if (m_onClickCB != null) {
				m_clickLate = 1;
				m_rapidTime = RapudClickTime;
			}
		}
	}
	
	public void OnDragCB(){
		if (m_onDragCB != null) {
			m_onDragCB();
		}
	}
	
	private void Start() {
		if ( m_playerTag != null ) {
			m_playerTag.enabled = false;
		}		
        uGUItweenScale uGUITs = null;
		uGUITs = m_playerTagChangeEff.GetComponent<uGUItweenScale> ();
		if (uGUITs != null) {			
			m_ChangeWaitTime = uGUITs.time;
		}

		m_clickLate = 0;
	}
	
	private static bool m_rapidTimeCountOnceFlag = false;
	private void Update() {

		changePlayerTagUpdate ();

		if (m_unitImage.sprite != null) {
			if( transform.parent != m_parentRoot ){
				transform.parent = m_parentRoot;
				transform.localPosition = m_localPos;
				transform.localScale = m_localScale;
				transform.SetSiblingIndex( m_siblingIndex );
				m_unitImage.enabled = true;
			}
		}

		if (MissionManager.Ref == null) {
			return;
		}
		if(MissionManager.Ref.missionState != MissionManager.MissionState.Action) {
			m_clickLate = 0;
			return;
		}
		
		if (m_onClickCB != null && m_clickLate > 0) {
			m_clickLate--;
			// A count of 1 drops to 0 and the callback runs in this frame.
			if (m_clickLate <= 0) {
				m_onClickCB();
			}
		}
		
		// The first icon to reach this point each frame decrements the shared cooldown, and
		// LateUpdate clears the flag. Example: three icons with deltaTime 0.05 lower it by 0.05
		// per frame, not 0.15, clamping at 0.
		if( !m_rapidTimeCountOnceFlag ){
			m_rapidTimeCountOnceFlag = true;
			if( m_rapidTime > 0f ){
				m_rapidTime -= Time.deltaTime;
				if( m_rapidTime < 0f ){
					m_rapidTime = 0f;
				}
			}
		}
	}
	
	private void LateUpdate() {
		m_rapidTimeCountOnceFlag = false;
		
	}

	private void changePlayerTagUpdate() {
		if (!m_playerTagChangeEff.GetActive()) {
			return;
		}
		// Game time scale applies, and the effect is switched off once the elapsed time reaches
		// m_ChangeWaitTime.
		m_CurrentWaitTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		if (m_CurrentWaitTime >= m_ChangeWaitTime)
		{
			m_playerTagChangeEff.SetActive(false);
		}
	}
}
