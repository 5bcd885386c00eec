/*
 * A unit-following HUD plate: SetUp binds it to an ActionControllerScript and a Transform and
 * picks one of three sub-layouts (player, lock-on target, ordinary enemy). Each frame Update
 * projects that Transform to screen space, clamps it inside screen margins and moves the plate
 * there. It then refreshes the HP and SP fills, the stun and invincible effects and the range
 * icons, and decides visibility from mission state, direction camera, UI hide and hint message.
 * Update returns at once until SetUp has given it a Transform. Buff and debuff entries from
 * AddStatus share one list that Update ages, expires and rotates through the icon images. Targets
 * with a fixed per-bar HP value show HP as stacked bars with a remaining-bar counter and lamp
 * colours, and debug builds draw stat text in OnGUI.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UI = UnityEngine.UI;

// Gaugeコンポーネント
public class SimpleInformation : MonoBehaviour
{
	/// UI設定에 필요한 하이어라키 설정
	public GameObject m_playerObj = null;
	public UI.Image m_playerHP = null;
	public UI.Image m_playerSP = null;
	public UI.Image m_playerSPMax = null;
	public UI.Image m_playerBG = null;
	public UI.Text m_playerName = null;
	/// <summary>
	/// Range-type icon images for the player layout; InitRangeImages switches every entry of these
	/// arrays on or off together.
	/// </summary>
	public UI.Image[] m_playerRange = null;
	public UI.Image m_playerPartnerHP = null;
	public UI.Image m_playerPartnerSP = null;
	public UI.Image m_playerPartnerSPMax = null;
	public UI.Image m_playerPartnerHpBG = null;
	public UI.Image m_playerPartnerSpBG = null;
	public UI.Image[] m_partnerRange = null;

	public GameObject m_targetSpObj = null;
	/// <summary>
	/// Stacked boss HP bar images; ChangeHpGauge indexes them by remaining bar count and reorders
	/// their siblings, and it reads the second-to-last entry, so at least two are needed.
	/// </summary>
	public UI.Image[] m_targetSpHP = null;
	public UI.Image m_targetSpStun = null;
	public UI.Text m_targetSpName = null;
	public UI.Image[] m_targetSpRange = null;

	/// <summary>
	/// Parents of the two-digit remaining-bar counter; DispTargetSpNum turns them all off when the
	/// count fits the single-image set.
	/// </summary>
	public GameObject[] m_targetSpNumObjs = null;
	/// <summary>
	/// Ones-digit images, indexed by digit value, so entry i is enabled only for digit i.
	/// </summary>
	public UI.Image[] m_targetSpNum = null;
	/// <summary>
	/// Tens-digit images, indexed by digit value; all stay disabled when the tens digit is zero.
	/// </summary>
	public UI.Image[] m_targetSpNum2 = null;
	/// <summary>
	/// Images for small bar counts, one per count; a count below this array's length uses these
	/// instead of the digit images.
	/// </summary>
	public UI.Image[] m_targetSpNum3 = null;
	/// <summary>
	/// Anchored position the first counter object moves to when the count needs only one digit
	/// image from the ones set.
	/// </summary>
	public Vector3 m_targetSpNumCenterPos = Vector3.zero;

	public GameObject m_targetSpBreakAnimObject = null;
	public Animator m_targetSpBreakAnim = null;
	public AnimationEnd m_targetSpBreakAnimEnd = null;
	public UI.Image m_targetSpBreakGaugeBG = null;
	public UI.Image m_targetSpBreakPlayBG = null;
	public UI.Image[] m_targetSpLamp = null;

	public GameObject m_targetSpLampAddObj = null;
	public uGUITweenAlpha m_targetSpLampAddTweenAlpha = null;
	public uGUItweenScale m_targetSpLampAddTweenScale = null;
	/// <summary>
	/// Lamp colours indexed by remaining bar count; counts past the single-image range all use the
	/// last entry, so this array needs at least as many entries as m_targetSpNum3.
	/// </summary>
	public Color[] m_targetSpLampColor = null;

	public GameObject m_enemyObj = null;
	public UI.Image m_enemyHP = null;
	public UI.Text m_enemyName = null;
	public UI.Image[] m_enemyRange = null;
	public GameObject m_targetMark = null; // ロックオンターゲットマーク

	public GameObject m_zakoObj = null;
	public UI.Image m_zakoHP = null;
	public UI.Image[] m_zakoRange = null;

	public GameObject m_statusIconRoot = null;
	/// <summary>
	/// Status icon images indexed by the int value of StatusInfo.ChangeState, so their order has to
	/// follow that enum.
	/// </summary>
	public UI.Image[] m_iconObjs = null;
	/// <summary>
	/// Up-arrow images; ChangeIcon uses entries 0, 1 and 2 for Atk, Dff and Spd.
	/// </summary>
	public UI.Image[] m_upObjs  = null;
	public UI.Image[] m_downObjs  = null;
	public UI.Image[] m_iconObjsTargetSp = null;
	public UI.Image[] m_upObjsTargetSp = null;
	public UI.Image[] m_downObjsTargetSp = null;
	public UI.Image[] m_iconObjsTarget = null;
	public UI.Image[] m_upObjsTarget = null;
	public UI.Image[] m_downObjsTarget = null;
	public UI.Image[] m_iconObjsEnemy = null;
	public UI.Image[] m_upObjsEnemy = null;
	public UI.Image[] m_downObjsEnemy = null;
    public GameObject m_tweenIconRoot = null;

    public GameObject m_strengthObj = null;
    public GameObject m_starObj = null;
    public Transform m_strengthNumRoot = null;
    public GameObject m_strengthNum = null;

	/// <summary>
	/// Invincible effect objects: entry 0 player, 1 partner, 2 normal target, 3 enemy, 4 boss
	/// target, as InvincibleEffectSwitch reads them.
	/// </summary>
	public GameObject[] m_invincibleObj;
	/// <summary>
	/// Seconds, in scaled game time, that each status icon is shown before Update moves to the next
	/// one.
	/// </summary>
	public float m_changeStaTime = 0.7f;

	public string m_numSpriteName = "ui_map_num";

	public GameObject m_ingamePlayerIconPrefab;
	/// <summary>
	/// Root position of the first member icon; SetUp adds m_playerIconOffsetPos multiplied by the
	/// member index.
	/// </summary>
	public Vector3 m_playerIconStartPos = new Vector3(120, 80, 0);
	public Vector3 m_playerIconOffsetPos = new Vector3(200, 0, 0);
	/// <summary>
	/// Local positions of the status icon root in the player and partner layouts; playerModeChange
	/// applies one of them. They are static, so every plate shares them.
	/// </summary>
	public static Vector3 m_iconPos_PLAYER = new Vector3(-56, -74, 0);
	public static Vector3 m_iconPos_PARTNER = new Vector3(-30, -58, 0);

    TweenAlpha[] m_tweenAlpha;
    TweenScale[] m_tweenScale;
    /// <summary>
    /// Pending one-shot callbacks set by AddStatus; Update runs the fade-in once the plate is
    /// visible in Action state, and the fade-out near expiry of the last status, then clears each.
    /// </summary>
    EventDelegate.Callback m_tweenAction;
    EventDelegate.Callback m_tweenEndAction;

    /// <summary>
    /// Gauge and name images bound by SetUp to whichever sub-layout is active; all later fills go
    /// through these references.
    /// </summary>
    UI.Image m_hpGauge;
    UI.Image m_spGauge;
    UI.Image m_partnerHpGauge;
    UI.Image m_partnerSpGauge;
    UI.Text m_namePlate;
    /// <summary>
    /// Reset to false by SetUp so the first placement snaps. Update turns it back on after
    /// positioning, so later frames move smoothly.
    /// </summary>
    bool m_isLerp = true;

	// 味方の種類
	public enum ForcesAttribute
	{
		NONE,
		PLAYER,
		TARGET,
		ENEMY
	}

    // 味方キャラ用
    ForcesAttribute m_forcesAttribute;

	// 現在のHit数値
	int m_currentHP;

	// HitMAX値
	int m_maxHP;

	// 現在のSP値
	int m_currentSP;

	//MAX値
	int m_maxSP;

	// SP満タンエフェクト再生中フラグ
	bool m_isSetMaxSPEffect;

	// オフセット情報
	float m_offSet;

	// 追従するtransform
	Transform m_targetTransform;

    /// <summary>
    /// Debug overlay switches shared by every plate because they are static.
    /// </summary>
    private static bool m_DispFlagEnemyParam = false;
    private static bool m_DispFlagPilotParam = false;

	// アクションコントローラ
	ActionControllerScript m_actionController;

	// 3Dカメラ
	Camera m_mainCamera;

	// ゲームUIのスクリーンカメラ
	Camera m_screenCamera;

    /// <summary>
    /// Active buffs and debuffs, at most one per ChangeState because AddStatus replaces a matching
    /// entry.
    /// </summary>
    List<StatusInfo> m_states = new List<StatusInfo>();
	public class StatusInfo
	{
		/// 補正可能ステータス
		public enum ChangeState
		{
            /// <summary>
            /// The numeric values index m_iconObjs and its sibling arrays, so reordering them
            /// changes which image is shown.
            /// </summary>
            Atk = 0,
            Dff,
            Spd,
            RecoveryS,
            RecoveryM,
            RecoveryL,
            SpP,
            SpMax,
		}

		public enum Direction
		{
			None,
			Up,
			Down
		}

		public ChangeState m_changeState;
		public Direction m_direction;
		/// <summary>
		/// Total duration and elapsed seconds; Update removes the entry once elapsed reaches the
		/// total.
		/// </summary>
		public float m_timeEffect;
		public float m_currentTime;
	}

	/// <summary>
	/// Index into m_states of the icon currently shown, and the seconds since it was last advanced.
	/// </summary>
	int m_showStateNo = 0;
	float m_changeCurrentStaTime = 0f;
	GameObject[] m_strengthNumList;

	/// <summary>
	/// Range type of the unit; it picks the Range icon name suffix, and SetUp uses Special when no
	/// controller is passed.
	/// </summary>
	private MissionManager.MSRangeType m_battleType;

	/// @brief ユニット非表示にしている場合はtrue
	bool deleteMode = false;
	/// @brief 時間経過設定用の時間
	private float base_time = 0;

	/// @brief ミッションオーバー判定
	bool m_timeOver = false;

	/// @brief ゲームUIのオブジェクトのスケーラーを取得
	private UI.CanvasScaler canvasState;

	/// <summary>
	/// Compares the cached values from the last gauge update; before any update both are zero, so
	/// the result is true.
	/// </summary>
	public bool GetIsMaxSP()
	{
		bool isMax = false;
		if (m_currentSP >= m_maxSP)
		{
			isMax = true;
		}
		return isMax;
	}

	public bool GetIsMaxHP()
	{
		bool isMax = false;
		if (m_currentHP >= m_maxHP)
		{
			isMax = true;
		}
		return isMax;
	}

	/// <summary>
	/// Defaults the active icon arrays to the player set, so Update's hide loops have arrays before
	/// SetUp chooses a set.
	/// </summary>
	private void Awake()
	{
		m_currentIconObjs = m_iconObjs;
		m_currentUpObjs   = m_upObjs;
		m_currentDownObjs = m_downObjs;
	}

	/// <summary>
	/// Finds the tagged UI camera and the canvas scaler; canvasState stays null when no object
	/// carries the Canvas tag.
	/// </summary>
	private void Start()
	{
		m_screenCamera = GameObject.FindWithTag ("CanvasCamera").camera;

		// Collects every tween under the status icon root; TweenStart and TweenEnd drive all of
		// them together.
		m_tweenScale = m_tweenIconRoot.GetComponentsInChildren<TweenScale>();
		m_tweenAlpha = m_tweenIconRoot.GetComponentsInChildren<TweenAlpha>();

		GameObject uiroot = GameObject.FindWithTag ("Canvas");

		if (uiroot != null) {
			canvasState = uiroot.GetComponent<UI.CanvasScaler> ();
		}

		m_isSetMaxSPEffect = false;

		// Puts the boss stun display into its idle state before the first frame.
		StunGaugeInit ();
	}

	void StunGaugeInit()
	{
		
		// Hides the break animation object when the animation reports its end, so a replay starts
		// hidden.
		m_targetSpBreakAnimEnd.Callback = delegate { m_targetSpBreakAnim.gameObject.SetActive(false); };

		m_targetSpBreakGaugeBG.enabled = true;
		m_targetSpBreakPlayBG.enabled = false;

		m_targetSpLampAddObj.SetActive(false);

		// Replaces any finish handlers on the lamp tweens with empty delegates.
		EventDelegate.Set(m_targetSpLampAddTweenAlpha.onFinished, delegate { });
		EventDelegate.Set(m_targetSpLampAddTweenScale.onFinished, delegate { });
	}

	// Update
	private void Update()
	{
		// Nothing is bound until SetUp supplies a Transform.
		if(m_targetTransform == null) return;

		// The member icon is created in SetUp, so its button is fetched lazily the first time it
		// exists.
		if(m_changeButton == null){
			if(m_playerIcon != null){
				m_changeButton = m_playerIcon.GetComponentInChildren<UI.Button>();
			}
		}

		// Stays ENEMY except on player plates or in layout mode, where it is read from the pilot.
		Pilot.PLAYER_MODE mode = Pilot.PLAYER_MODE.ENEMY;
		// In layout editing, networked player plates are forced visible and their gauge snaps back
		// onto the root; all other gauge work is skipped.
		if(PauseMenu.Ref.IsLayoutMode){
			PhotonPlayerSet photonSet = m_actionController.GetPhotonSet as PhotonPlayerSet;
			if(photonSet != null){
				if(deleteMode){
					deleteMode = false;
					SetDisp(true);
					if (m_changeButton != null){
						m_changeButton.enabled = false;
					}
				}
				mode = photonSet.m_playerMode;
				SetDisp(true);
				SetPartnerUiPos();
			}
			return;
		}

		bool isDelete = false;
		switch(m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			mode = m_actionController.GetPilotPlayer.PlayerMode;

			// Constant 275 selects how player plates are laid out: 0 follows the unit like other
			// plates, 1 uses the fixed member icon layout built in SetUp.
			int dipMenberType = CsvbManager.ActionConstData[275].m_valueI;

			if(dipMenberType == 0){
				//No Process.
			}else if(dipMenberType == 1){
				if(mode == Pilot.PLAYER_MODE.PLAYER){
					if(m_playerIcon != null){
						if (StorageData.isMultiMission())
						{
							// In multiplayer only the client that owns the unit shows the player
							// tag on it.
							m_playerIcon.SetDispPlayerTag (m_actionController.MyPhotonView.isMine);
						}else{
							m_playerIcon.SetDispPlayerTag (true);
						}
					}
				}else{
					if(m_playerIcon != null){
						m_playerIcon.SetDispPlayerTag (false);
					}
				}
			}
			break;
		default:
			break;
		}

		// Visibility starts from the current state and is overridden by the mission checks below.
		bool currentActive = activeFlagObject.activeSelf;
		// 戦闘不能ユニットは非表示
		if(!deleteMode){
			// HP at or below zero starts the hide timer; isDelete forces the SP max icons to
			// refresh this frame.
			if(m_actionController.CurrentHitPoint <= 0){
				deleteMode = true;
				isDelete = true;
				base_time = RealTime.time;
			}
		}else{
			//復帰判定
			if(m_actionController.CurrentHitPoint > 0){
				// On revival the plate is shown again only during Action; the player gauge and SP
				// max icon are restored and the frame ends there.
				if(MissionManager.Ref.missionState == MissionManager.MissionState.Action)SetDisp(true);
				deleteMode = false;
				if(m_forcesAttribute == ForcesAttribute.PLAYER){
					//player情報をデメリットから通常値に戻す
					m_playerObj.SetActive(true);
					SetSPMaxGauge(GetIsMaxSP(), mode, true);
					m_timeOver = false;
				}

				return;
			}

			//時間経過で非表示。
			if (RealTime.time - base_time > deleteTime)
			{
				if(m_forcesAttribute == ForcesAttribute.PLAYER){
					if(m_playerIcon != null){
						m_playerIcon.m_unitImage.color = m_deadIconColor;
					}
					m_playerObj.SetActive(false);
					//ミッションオーバーでない場合、表示判定呼出
					if(!m_timeOver)MissionStateSetDisp();
				}else{
					SetDisp(false);
				}

				return;
			}
		}

		//メイン
		m_mainCamera = Camera.main;

		// Raises the anchor with camera distance: 0.02 per unit, so a unit 150 units away is
		// lifted 3 units above its offset.
		float distanceRate = Vector3.Distance (m_targetTransform.position, m_mainCamera.transform.position);
		distanceRate *= 0.02f;

		Vector3 addOffset = new Vector3(m_targetTransform.position.x
			, m_targetTransform.position.y + m_offSet + distanceRate
			, m_targetTransform.position.z);

		Vector3 screenPos = m_mainCamera.WorldToScreenPoint (addOffset);

		// UIがCamera外かの判定
		bool isOutCamera = false;
		if(screenPos.x < 0.0f || screenPos.x > Screen.width
			|| screenPos.y < 0.0f || screenPos.y > Screen.height)
		{
			isOutCamera = true;
		}

		// 移動制限
		float uiMarginX = 0.0f;
		float uiMaxMarginX = 0.0f;
		// Margins are in reference-resolution pixels and are scaled below to the actual UI camera
		// height.
		float uiMarginLeft = 190f;
		float uiMarginLeftTarget = 35.0f;
		float uiMarginMax = 50f;
		float uiMarginMaxPlayer = 63.0f;

		//解像度によって座標を移動
		float magnif = m_screenCamera.pixelHeight / canvasState.referenceResolution.y;
        uiMarginLeft *= magnif;
        uiMarginLeftTarget *= magnif;
        uiMarginMax *= magnif;
		uiMarginMaxPlayer *= magnif;
		// Targets keep 35 scaled pixels on the left and 190 on the right; other plates keep 63 on
		// the left and 50 on the right.
		if (m_forcesAttribute == ForcesAttribute.TARGET) {
			uiMarginX = uiMarginLeftTarget;
			uiMaxMarginX = m_screenCamera.pixelWidth - uiMarginLeft;
		}
		else {
			uiMarginX = uiMarginMaxPlayer;
			uiMaxMarginX = m_screenCamera.pixelWidth - uiMarginMax;
		}
        
        
		screenPos.x = Mathf.Clamp (screenPos.x, uiMarginX, uiMaxMarginX);
		// The vertical bounds of 80 and 70 pixels are not scaled by resolution.
		screenPos.y = Mathf.Clamp (screenPos.y, 80f, m_screenCamera.pixelHeight - 70f);

		// ポジション取得用座標を更新
		m_UIPosition = screenPos;

		// UIを画面端に移動
		switch (m_forcesAttribute)
		{
		case ForcesAttribute.PLAYER:
			// Layout 0 moves the whole plate; layout 1 moves only the gauge of the controlling
			// unit and pins the partner gauge to its root.
			if (CsvbManager.ActionConstData [275].m_valueI == 0) {
				SetUiPos (screenPos);
			} else if (CsvbManager.ActionConstData [275].m_valueI == 1) {
				if (m_actionController.GetPilotPlayer.PlayerMode == Pilot.PLAYER_MODE.PLAYER) {
					SetPlayerUiPos (screenPos);
				} else {
					SetPartnerUiPos ();
				}
			}
			break;
		default:
			SetUiPos(screenPos);
			break;
		}

		if (m_forcesAttribute == ForcesAttribute.ENEMY)
		{
			if(PilotPlayer.PlayerController != null && PilotPlayer.PlayerController.LockonTarget == m_targetTransform)
			{
				currentActive = true;
			}
			else
			{
				currentActive = true;
			}
		}

		// Refreshes the gauges; a downed unit shows an empty SP bar.
		autoUpdateGauge(ref m_actionController, deleteMode);
        // Runs every frame but SetSPMaxGauge only reapplies when the max state changes or isDelete
        // forces it.
        SetSPMaxGauge(GetIsMaxSP(), mode, isDelete);

        switch (MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.Action:
            //UIプレイングカメラ時 表示非表示
            if (PlayerCamera.IsPlayingDirectionCamera())
            {
                currentActive = false;
                SetDisp(false);
                return;
            }
            else
            {
                currentActive = true;

                // Runs the pending fade-in once, at the first visible Action frame after
                // AddStatus.
                if (m_tweenAction != null)
                {
                    m_tweenAction();
                    m_tweenAction = null;
                }
            }
			break;
		default:
			currentActive = false;
			break;
		}

		//UI非表示中は強制非表示
		if(ChronicleManager.Ref.IsUIHide()){
			currentActive = false;
		}

		//HintMessage中は強制非表示
		if(HintMessage.Ref.IsHintMessage){
			currentActive = false;
		}

		// Applies the combined result of the mission, camera, UI hide and hint checks.
		SetDisp(currentActive);

		// アクションではない場合、ここで終了
		switch(MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.Action:
			break;
		default:
			return;
		}

		// 補正ステート
        LerpEnable(true);
		if (m_states != null
			&& m_states.Count > 0)
		{
            ChangeIcon();
            // Advances the shown status every m_changeStaTime seconds of scaled time, wrapping to
            // zero past the last entry.
            if (m_changeStaTime > m_changeCurrentStaTime)
            {
                m_changeCurrentStaTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            }
            else
            {
                ++m_showStateNo;

                if (m_showStateNo >= m_states.Count)
                {
                    m_showStateNo = 0;
                }

                m_changeCurrentStaTime = 0f;
			}

            // Status timers only age while neither global nor special pause is active.
            if (GlobalGameTimeManager.Instance.IsPause == false && SpecialPause.Ref.IsPause == false)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    m_states[i].m_currentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                    // With a single status left, the fade-out starts 0.2 seconds before it
                    // expires, and only once per AddStatus.
                    if (m_states[i].m_currentTime >= m_states[i].m_timeEffect - 0.2f)
                    {
                        if (m_states.Count == 1 && m_tweenEndAction != null)
                        {
                            m_tweenEndAction();
                            m_tweenEndAction = null;
                        }
                    }

                    if (m_states[i].m_currentTime >= m_states[i].m_timeEffect)
                    {
                        // Stepping i back after RemoveAt keeps the entry that slid into this slot
                        // from being skipped.
                        m_states.RemoveAt(i);

                        --i;
                    }
                }

                // Removals can leave the shown index past the end, so it is wrapped back to the
                // first entry.
                if (m_showStateNo >= m_states.Count)
                {
                    m_showStateNo = 0;
                }

            }
        }
		else
		{
			// With no statuses every icon and arrow of the active set is hidden.
			foreach (var item in m_currentIconObjs)
			{
				item.gameObject.SetActive(false);
			}

			foreach (var item in m_currentUpObjs)
			{
				item.gameObject.SetActive(false);
			}

			foreach (var item in m_currentDownObjs)
			{
				item.gameObject.SetActive(false);
			}
		}

		// Runs the one-time sibling reorder after the first full Action frame.
		OnceChangeHierarchy();
	}

	/// <summary>
	/// Copies HP and SP from the controller into the cached fields, then fills the bound images; a
	/// downed unit reports zero SP.
	/// </summary>
	void autoUpdateGauge(ref ActionControllerScript ac, bool isDeleteMode)
	{
		if( ac != null ) {
			m_currentHP = ac.CurrentHitPoint;
			m_maxHP = ac.m_maxHitPoint;

			int tempCurrentSp = 0;
			if(isDeleteMode) {
				tempCurrentSp = 0;
			}
			else {
				tempCurrentSp = ac.GetSPSkillGauge();
			}
			m_currentSP = tempCurrentSp;
			m_maxSP = ac.SPSkillGaugeMax;

			// Without a per-bar value the bar is simply current over max, e.g. 300 of 1200 gives
			// 0.25.
			if(m_bossHpFixedValue <= 0){
				m_hpGauge.fillAmount = (float)m_currentHP / (float)m_maxHP;
			}else{
				//床バグ防止
				if (m_currentHP <= m_nextGaugeHp && m_currentHP > 0){
					SetNextHpGauge();
					ChangeHpGauge();

					if(m_gaugeEndCB != null){
						m_gaugeEndCB();
					}
				}

				// A remainder of zero means a bar is exactly full, so it shows 1 rather than 0.
				// Example with 1000 per bar: HP 2500 fills 0.5, HP 2000 fills 1.
				if(m_currentHP % m_bossHpFixedValue == 0 && m_currentHP > 0){
					m_hpGauge.fillAmount = 1;
				}else{
					m_hpGauge.fillAmount = (float)m_currentHP % (float)m_bossHpFixedValue / (float)m_bossHpFixedValue;
				}

				m_targetSpStun.fillAmount = ac.NormalizedDownValue;
			}

			// Runs for every plate, so the break animation fields have to be assigned even on
			// layouts that never stun.
			StunAnim();

			if(m_spGauge != null) {
				m_spGauge.fillAmount = (float)m_currentSP / (float)m_maxSP;
			}

			// Player plates mirror the same values into the partner gauges.
			if( m_forcesAttribute == ForcesAttribute.PLAYER ) {

				if(m_partnerHpGauge != null) {
					m_partnerHpGauge.fillAmount = (float)m_currentHP / (float)m_maxHP;
				}


				if(m_partnerSpGauge != null) {
					m_partnerSpGauge.fillAmount = (float)m_currentSP / (float)m_maxSP;
				}
			}

			// ゴーストモードなら非表示
			if(ac.IsGhost) {
				SetDisp(false);
				return;
			}

			// 無敵エフェクトの切り替え
			InvincibleEffectSwitch (ac.isMatchless ());
		}
	}

	/// <summary>
	/// Set on first call so the reorder happens only once per plate.
	/// </summary>
	bool m_isOnceChangeHierarchy;

	/// UI表示的に即座に反応する必要があるものを呼ぶ（配置順序を変更）
	void OnceChangeHierarchy()
	{
		if (m_isOnceChangeHierarchy){
			return;
		}
		m_isOnceChangeHierarchy = true;


		switch(m_forcesAttribute) {
		case ForcesAttribute.TARGET:
			//一旦順番を最後にする
			Transform parent = this.transform.parent;
			Transform[] nobj = parent.GetComponentsInChildren<Transform> ();
			transform.SetSiblingIndex (nobj.Length - 1);
			break;
		}
	}

	/// ボスゲージスワップ ここから
	int m_bossHpFixedValue;
	/// <summary>
	/// HP threshold at which the current bar is used up, and the number of full bars below the
	/// current one.
	/// </summary>
	int m_nextGaugeHp;
	int m_gaugeNum;
	public Vector3 m_bossHpFixedPlusStarPos;
	EventDelegate.Callback m_gaugeEndCB;

	/// <summary>
	/// When bars fit the image array, the image at the bar count becomes the current white bar and
	/// the one beneath turns gray. Images below stay full and the current one and those above start
	/// empty until the next fill. Example with four images and 2500 HP at 1000 per bar: images 0
	/// and 1 full, 1 gray, image 2 current.
	/// </summary>
	void ChangeHpGauge()
	{
		if (m_gaugeNum < m_targetSpHP.Length - 1)
		{
			m_hpGauge = m_targetSpHP[m_gaugeNum];

			m_hpGauge.color = Color.white;

			if (m_gaugeNum > 0)
			{
				m_targetSpHP[m_gaugeNum - 1].color = new Color(0.5f, 0.5f, 0.5f);
			}

			for (int i = 0; i < m_targetSpHP.Length; i++)
			{
				m_targetSpHP[i].fillAmount = 1;
				// Sibling order 2 plus index keeps the first two children behind every bar and
				// puts higher bars on top.
				m_targetSpHP[i].transform.SetSiblingIndex(2 + i);
			}

			for (int i = m_gaugeNum; i < m_targetSpHP.Length; i++)
			{
				m_targetSpHP[i].fillAmount = 0;
			}
		}
		else
		{
			// With more bars than images, the second-to-last image is current and the last two
			// siblings swap, so a full bar stays drawn behind it.
			m_hpGauge = m_targetSpHP[m_targetSpHP.Length - 2];

			for (int i = 0; i < m_targetSpHP.Length; ++i)
			{
				m_targetSpHP[i].fillAmount = 1;
				m_targetSpHP[i].transform.SetSiblingIndex(2 + i);
			}

			m_targetSpHP[m_targetSpHP.Length - 2].transform.SetSiblingIndex(2 + (m_targetSpHP.Length - 1));
			m_targetSpHP[m_targetSpHP.Length - 1].transform.SetSiblingIndex(2 + (m_targetSpHP.Length - 2));
		}
	}

    bool m_isStartStun;
	/// <summary>
	/// Edge-triggered: the break animation and background swap happen once when stun starts and are
	/// undone once after it ends.
	/// </summary>
	void StunAnim()
	{
		if (m_actionController.IsStun)
		{
			if (!m_isStartStun)
			{
				m_isStartStun = true;

				m_targetSpBreakGaugeBG.enabled = false;
				m_targetSpBreakPlayBG.enabled = true;

				m_targetSpBreakAnimObject.SetActive(true);
				m_targetSpBreakAnim.gameObject.SetActive(true);
				m_targetSpBreakAnim.Play("PVE_break_anim");
			}
		}
		else
		{
			m_isStartStun = false;

			if (m_targetSpBreakAnimObject.activeSelf)
			{
				m_targetSpBreakAnimObject.SetActive(false);
				m_targetSpBreakGaugeBG.enabled = true;
				m_targetSpBreakPlayBG.enabled = false;
			}
		}
	}

	/// <summary>
	/// Resets the lamp tweens and primes lamp 1's alpha and scale to each tween's start value
	/// before enabling, so the first drawn frame matches the tween start.
	/// </summary>
	void OnConsumeGauge()
	{
		m_targetSpLampAddObj.SetActive(true);
		m_targetSpLampAddTweenAlpha.reset();
		m_targetSpLampAddTweenScale.reset();

		m_targetSpLamp[1].color = new Color(m_targetSpLamp[1].color.r, m_targetSpLamp[1].color.g, m_targetSpLamp[1].color.b, m_targetSpLampAddTweenAlpha.from);
		m_targetSpLamp[1].transform.localScale = m_targetSpLampAddTweenScale.from;

		m_targetSpLampAddTweenAlpha.enabled = true;
		m_targetSpLampAddTweenScale.enabled = true;
	}
	/// ここまで ボスゲージスワップ

	/// 以下までPlayerTag処理
	void SetUiPos(Vector3 ui_pos)
	{
		// 座標をスクリーン用座標に変更
		Vector3 lerp_pos = m_screenCamera.ScreenToWorldPoint(ui_pos);

		//　座標をゲームオブジェクト用座標へ変更
		Vector3 set_pos = new Vector3(lerp_pos.x, lerp_pos.y, gameObject.transform.position.z);

		// UIポジションを計算
		if (m_isLerp)
		{
			// Moves about a sixth of the remaining distance per frame at 60 fps and 1.0 time
			// scale; a time scale of 0 freezes the plate.
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, set_pos,
				Time.deltaTime * 10f * GlobalGameTimeManager.Instance.TimeScale);
		}
		else
		{
			gameObject.transform.position = set_pos;
		}
	}

	/// <summary>
	/// Moves only the player gauge child, leaving the root and its member icon at their fixed
	/// layout place.
	/// </summary>
	void SetPlayerUiPos(Vector3 ui_pos)
	{
		// 座標をスクリーン用座標に変更
		Vector3 lerp_pos = m_screenCamera.ScreenToWorldPoint(ui_pos);

		//　座標をゲームオブジェクト用座標へ変更
		Vector3 set_pos = new Vector3(lerp_pos.x, lerp_pos.y, m_playerObj.transform.position.z);

		// UIポジションを計算
		if (m_isLerp)
		{
			m_playerObj.transform.position = Vector3.Lerp(m_playerObj.transform.position, set_pos,
				Time.deltaTime * 10f * GlobalGameTimeManager.Instance.TimeScale);
		}
		else
		{
			m_playerObj.transform.position = set_pos;
		}
	}

	/// <summary>
	/// Snaps the gauge child back onto the plate root.
	/// </summary>
	void SetPartnerUiPos()
	{
		m_playerObj.transform.localPosition = Vector3.zero;
	}
	/// ここまで
	public void SetUp(string name, ActionControllerScript actionController
        , Transform target, float offSet, ForcesAttribute attribute)
	{
		// Passes -1 as the member index, which also places the member icon one offset before the
		// start position.
		this.SetUp(name, actionController, target, offSet, attribute, -1);
	}

	float m_rscAtk;

	/// <summary>
	/// PLAYER plates with member layout 1 and TARGET plates read the controller without checking it
	/// for null.
	/// </summary>
	public void SetUp(string name, ActionControllerScript actionController
		, Transform target, float offSet, ForcesAttribute attribute, int member_offset)
	{
		if(actionController == null){
			m_battleType = MissionManager.MSRangeType.Special;
		}else{
			m_battleType = actionController.UnitType;
		}

		// Clearing the tracked modes and setting the setup flag makes the next SetRangeIcon look
		// up its icons again.
		m_SpPlayerMode = Pilot.PLAYER_MODE.NONE;
		m_RangePlayerMode = Pilot.PLAYER_MODE.NONE;
		m_RangeIconSetup = true;

		m_forcesAttribute = attribute;

		PilotEnemy pe = null;
		bool isShowNameMode = false;

		Pilot.PLAYER_MODE mode = Pilot.PLAYER_MODE.PLAYER;

		// Member icons, and with them names, are shown only for player plates in multiplayer
		// missions.
		bool isShowPlayerIcon = (attribute == ForcesAttribute.PLAYER && StorageData.isMultiMission());

		if (isShowPlayerIcon)
		{
			//プレイヤーアイコンを表示する場合、名前も表示する。
			isShowNameMode = true;
		}

		/// 攻撃対象によってUIを変更
		switch( m_forcesAttribute ) {
		case ForcesAttribute.PLAYER:
			m_playerObj.SetActive(true);
			m_enemyObj.SetActive(false);
			m_zakoObj.SetActive(false);

			m_namePlate = m_playerName;
			m_hpGauge = m_playerHP;
			m_spGauge = m_playerSP;

			m_partnerHpGauge = m_playerPartnerHP;
			m_partnerSpGauge = m_playerPartnerSP;

			StrengthObjSetting(false, 0);
			int dipMemberType = CsvbManager.ActionConstData[275].m_valueI;
			if(dipMemberType == 1){
				PilotPlayer player = actionController.GetComponentInParent<PilotPlayer>();
				mode = player.PlayerMode;

				if (StorageData.CheckMissionZero())
				{
					m_playerIcon = null;
					break;
				}

				RectTransform rt = base.GetComponent<RectTransform> ();
				// Example: start (120, 80), offset (200, 0) and member index 1 put the plate at
				// (320, 80).
				Vector3 correctVec = new Vector3(m_playerIconOffsetPos.x * member_offset, m_playerIconOffsetPos.y * member_offset, 0);
				rt.localPosition = new Vector3(m_playerIconStartPos.x + correctVec.x, m_playerIconStartPos.y + correctVec.y,0);
				IngamePlayerIcon playericon = ((GameObject)Instantiate (m_ingamePlayerIconPrefab)).GetComponent<IngamePlayerIcon> ();

				playericon.transform.parent = activeFlagObject.transform;
				playericon.transform.localPosition = Vector3.zero;
				playericon.transform.localScale = m_ingamePlayerIconPrefab.transform.localScale;
				playericon.transform.localRotation = Quaternion.identity;
				// Index 0 puts the icon behind the plate's other children.
				playericon.transform.SetSiblingIndex (0);

				//ParterのUIであるなら色を指定して表示する。
				if(member_offset != 0){
					playericon.m_unitImage.color = Color.gray;
				}
				
				EventDelegate.Callback cb = null;
				if(!StorageData.CheckMissionZero()){
					// Clicking the icon selects that unit, except while it is down.
					cb = delegate {
						if(m_actionController != null && m_actionController.CurrentHitPoint <= 0){
							return;
						}

						MSChangeScript.SelectPlayerModeMS(player);
					};
				}
				playericon.Setup (actionController.MsMstId, cb);
				m_playerIcon = playericon;

				UtilityScript.GetAddComponent<FreeLayoutScript> (this.gameObject);

				m_currentIconObjs = m_iconObjs;
				m_currentUpObjs   = m_upObjs;
				m_currentDownObjs = m_downObjs;
			}
			break;
		case ForcesAttribute.TARGET:
			m_playerObj.SetActive(false);
			m_zakoObj.SetActive(false);

			if(actionController.UnitParameterEx != null){
				m_bossHpFixedValue = actionController.UnitParameterEx.m_bossHpFixedValue;
			}

			// A value of zero or less means no stacked bars, so the plain enemy gauge is used.
			if(m_bossHpFixedValue <= 0){
				m_enemyObj.SetActive(true);
				m_targetSpObj.SetActive(false);

				m_enemyObj.transform.localPosition = new Vector3(50, 0, 0);

				m_namePlate = m_enemyName;
				m_hpGauge = m_enemyHP;
			}else{
				m_targetSpObj.SetActive(true);
				m_enemyObj.SetActive(false);

				m_targetSpObj.transform.localPosition = new Vector3(50, 0, 0);

				m_namePlate = m_targetSpName;
				if(actionController != null){
					// Bound before SetNextHpGauge, which reads the controller to count bars.
					m_actionController = actionController;
					SetNextHpGauge();
				}
				ChangeHpGauge();

				// Each later bar change plays the lamp effect through this callback.
				m_gaugeEndCB = OnConsumeGauge;
			}

			m_spGauge = null;

			if( actionController != null ) {
				pe = actionController.GetComponentInParent<PilotEnemy>();
			}
			if (pe != null) {
				StrengthObjSetting (true, pe.m_csvAIPatternNo);
				// The strength display sits at (85, -3) on target plates and at the origin on
				// enemy plates.
				m_strengthObj.transform.localPosition = new Vector3 (85, -3, 0);
			} else {
				StrengthObjSetting (false, 0);
			}

			mode = Pilot.PLAYER_MODE.ENEMY;

			if(m_bossHpFixedValue <= 0){
				m_currentIconObjs = m_iconObjsTarget;
				m_currentUpObjs   = m_upObjsTarget;
				m_currentDownObjs = m_downObjsTarget;
			}else{
				m_currentIconObjs = m_iconObjsTargetSp;
				m_currentUpObjs   = m_upObjsTargetSp;
				m_currentDownObjs = m_downObjsTargetSp;
			}

			break;
		case ForcesAttribute.ENEMY:
			m_playerObj.SetActive(false);
			m_enemyObj.SetActive(false);
			m_zakoObj.SetActive(true);

			m_zakoObj.transform.localPosition = new Vector3(0, 0, 0);

			m_namePlate = m_enemyName;
			m_hpGauge = m_zakoHP;

			m_spGauge = null;

			if( actionController != null ) {
				pe = actionController.GetComponentInParent<PilotEnemy>();
			}
			if (pe != null) {
				StrengthObjSetting (true, pe.m_csvAIPatternNo);
				m_strengthObj.transform.localPosition = new Vector3 (0, 0, 0);
			} else {
				StrengthObjSetting (false, 0);
			}
			mode = Pilot.PLAYER_MODE.ENEMY;

			m_currentIconObjs = m_iconObjsEnemy;
			m_currentUpObjs   = m_upObjsEnemy;
			m_currentDownObjs = m_downObjsEnemy;
			break;
		}

		// Shows the base range icon for the chosen layout and mode.
		SetRangeIcon(false, true, mode);

		//プレイヤー以外のゲージには名前を設定しない
		if(isShowNameMode){
			// Only plates with a member icon show a name; all others get an empty label.
			m_namePlate.text = name;
		}else{
			m_namePlate.text = string.Empty;
		}

		m_actionController = actionController;
		m_targetTransform = target;
		m_offSet = offSet;

		m_targetPilotPlayer = null;

		// Turns smoothing off so the first Update snaps into place, then hides any leftover status
		// icons from a previous binding.
		LerpEnable(false);
		foreach (var item in m_currentIconObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		foreach (var item in m_currentUpObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		foreach (var item in m_currentDownObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		deleteMode = false;

		m_rscAtk = StorageData.GetResourceAtkValue (m_actionController);
	}

#region ボスグラフィック

	/// <summary>
	/// Bars below the current one: HP divided by the per-bar value, minus one on an exact multiple.
	/// Example with 1000 per bar: 2500 gives 2 with threshold 2000, and 2000 gives 1 with threshold
	/// 1000. Both callers only reach this with a positive per-bar value.
	/// </summary>
	void SetNextHpGauge()
	{
		if(m_actionController == null){
			return;
		}

		m_gaugeNum = m_actionController.CurrentHitPoint / m_bossHpFixedValue;
		if(m_actionController.CurrentHitPoint % m_bossHpFixedValue == 0){
			m_gaugeNum--;
		}

		m_nextGaugeHp = m_bossHpFixedValue * m_gaugeNum;

		DispTargetSpNum(m_gaugeNum);
	}

	/// <summary>
	/// Counts within the single-image set show one image and a matching lamp colour. Larger counts
	/// show separate ones and tens digits, e.g. 12 enables ones image 2 and tens image 1.
	/// </summary>
	void DispTargetSpNum(int num)
	{
		if(num <= m_targetSpNum3.Length - 1){
			for(int i = 0; i < m_targetSpNumObjs.Length; i++){
				m_targetSpNumObjs[i].SetActive(false);
			}

			for(int i = 0; i < m_targetSpNum3.Length; i++){
				m_targetSpNum3[i].enabled = (num == i);
			}

			for(int i = 0; i < m_targetSpLamp.Length; i++){
				m_targetSpLamp[i].color = m_targetSpLampColor[num];
			}
		}else{
			for(int i = 0; i < m_targetSpNum3.Length; i++){
				m_targetSpNum3[i].enabled = false;
			}

			for(int i = 0; i < m_targetSpLamp.Length; i++){
				m_targetSpLamp[i].color = m_targetSpLampColor[m_targetSpLampColor.Length - 1];
			}

			int n1 = num % 10;
			int n10 = num / 10 % 10;

			for(int i = 0; i < m_targetSpNum.Length; i++){
				m_targetSpNum[i].enabled = (n1 == i);
			}

			for(int i = 0; i < m_targetSpNum2.Length; i++){
				if( n10 == 0 ){
					m_targetSpNum2[i].enabled = false;
				}else{
					m_targetSpNum2[i].enabled = (n10 == i);
				}
			}

			//10以下のスタンゲージは位置が2ケタの時と違うため、座標も変える
			if(n10 == 0){
				RectTransform rt = m_targetSpNumObjs [0].GetComponent<RectTransform> ();
				rt.anchoredPosition3D = m_targetSpNumCenterPos;
			}
		}
	}

#endregion

#region 共通処理
	/// @brief 敵の上に表示するロックオンマーク
	public void targetMarkEnable(bool flag)
	{
		// SetActive is only called when the state actually changes.
		if(m_targetMark.activeSelf != flag)
		{
			m_targetMark.SetActive(flag);
		}
	}

	/// <summary>
	/// Pushes values directly into the plain fill formula without the boss bar logic; while a
	/// controller is bound, the next Update overwrites them.
	/// </summary>
	public void ManualUpdate(int hp, int maxHP, int sp, int maxSP)
	{
		m_currentHP = hp;
		m_maxHP = maxHP;

		m_currentSP = sp;
		m_maxSP = maxSP;

		m_hpGauge.fillAmount = (float)m_currentHP / (float)m_maxHP;

		if(m_spGauge != null) {
			m_spGauge.fillAmount = (float)m_currentSP / (float)m_maxSP;
		}

		if( m_forcesAttribute == ForcesAttribute.PLAYER ) {
			if(m_partnerHpGauge != null) {
				m_partnerHpGauge.fillAmount = (float)m_currentHP / (float)m_maxHP;
			}

			if(m_partnerSpGauge != null) {
				m_partnerSpGauge.fillAmount = (float)m_currentSP / (float)m_maxSP;
			}
		}
	}

	public void LerpEnable(bool flag)
	{
		m_isLerp = flag;
	}

	/// <summary>
	/// A status of the same kind is replaced in place, timer included, so the icon rotation order
	/// is kept; both tweens are armed again either way.
	/// </summary>
	public void AddStatus(StatusInfo info)
	{
        bool isOverlapMyself = false;
        for (int i = 0; i < m_states.Count; ++i)
        {
            if (m_states[i].m_changeState == info.m_changeState)
            {
                m_states[i] = info;
                isOverlapMyself = true;
                break;
            }
        }

        if (isOverlapMyself == false)
        {
            m_states.Add(info);
        }

        m_tweenAction = TweenStart;
        m_tweenEndAction = TweenEnd;
	}

	/// UI表示時の演出用にバフ・デバフを取得する
	public StatusInfo GetStatus(StatusInfo.ChangeState status)
	{
		// Returns the first entry of that kind, or null when none is active.
		StatusInfo ret = null;

		if(m_states == null)
		{
			return ret;
		}

		foreach (var stat in m_states)
		{
			if(stat.m_changeState == status)
			{
				ret = stat;
				break;
			}
		}

		return ret;
	}

	/// バフ・デバフを取得し、明示的な表示時間が希望であればそれを返却する
	public float GetStatusUpDispTime(StatusInfo.ChangeState changeState, float time)
	{
		// Returns the larger of the remaining time and the requested time, e.g. 10 s total with 4
		// s elapsed gives 6 for a request of 3 and 8 for a request of 8; with no entry it returns
		// the requested time when it is positive and 0 otherwise.
		float totalDispTime = 0.0f;
		float elapceTime = 0.0f;
		StatusInfo info = GetStatus(changeState);
		if(info != null)
		{
			totalDispTime = info.m_timeEffect;
			elapceTime = info.m_currentTime;
		}
		float remain = totalDispTime - elapceTime;

		totalDispTime = remain;
		if(time > totalDispTime)
		{
			totalDispTime = time;
		}

		return totalDispTime;
	}

	public void ClearStatus()
	{
		if(m_states != null)
		{
			m_states.Clear();
		}
	}

	/// <summary>
	/// Hides every icon of the active set before showing the chosen one, so at most one icon and
	/// one arrow are visible at a time.
	/// </summary>
	void ChangeIcon()
	{
		if (m_states == null)
		{
			return;
		}

		foreach (var item in m_currentIconObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		foreach (var item in m_currentUpObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		foreach (var item in m_currentDownObjs)
		{
			if (item.gameObject.activeSelf) {
				item.gameObject.SetActive(false);
			}
		}

		bool isOvelapMyself = false;
		int updatedIndex = 0;
		// Recovery and SP entries take priority over the rotation; if several exist, the last one
		// in the list is shown.
		for (int i = 0; i < m_states.Count; ++i)
		{
			switch (m_states[i].m_changeState)
			{
			case StatusInfo.ChangeState.RecoveryS:
			case StatusInfo.ChangeState.RecoveryM:
			case StatusInfo.ChangeState.RecoveryL:
			case StatusInfo.ChangeState.SpP:
			case StatusInfo.ChangeState.SpMax:
				isOvelapMyself = true;
				updatedIndex = i;
				break;
			default:
				break;
			}
		}

		if (isOvelapMyself == false)
		{
			if (m_states.Count <= m_showStateNo)
			{
				return;
			}

			//メント待ち時以外のみ使用
			m_currentIconObjs[(int)m_states[m_showStateNo].m_changeState].gameObject.SetActive(true);

			if (m_states[m_showStateNo].m_direction == StatusInfo.Direction.Up)
			{
				switch (m_states[m_showStateNo].m_changeState)
				{
				case StatusInfo.ChangeState.Atk:
					m_currentUpObjs[0].gameObject.SetActive(true);
					break;
				case StatusInfo.ChangeState.Dff:
					m_currentUpObjs[1].gameObject.SetActive(true);
					break;
				case StatusInfo.ChangeState.Spd:
					m_currentUpObjs[2].gameObject.SetActive(true);
					break;
				}
			}
			else if (m_states[m_showStateNo].m_direction == StatusInfo.Direction.Down)
			{
				switch (m_states[m_showStateNo].m_changeState)
				{
				case StatusInfo.ChangeState.Atk:
					m_currentDownObjs[0].gameObject.SetActive(true);
					break;
				case StatusInfo.ChangeState.Dff:
					m_currentDownObjs[1].gameObject.SetActive(true);
					break;
				case StatusInfo.ChangeState.Spd:
					m_currentDownObjs[2].gameObject.SetActive(true);
					break;
				}
			}
		}
		else
		{
			m_currentIconObjs[(int)m_states[updatedIndex].m_changeState].gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Fades every status tween in from 0 to 1 alpha while shrinking it from triple size to normal.
	/// </summary>
	void TweenStart()
	{
		foreach (var tween in m_tweenAlpha)
		{
			tween.from = 0f;
			tween.to = 1f;
			tween.enabled = true;

			tween.ResetToBeginning();
		}

		foreach (var scale in m_tweenScale)
		{
			scale.from = Vector3.one * 3f;
			scale.to = Vector3.one;
			scale.enabled = true;

			scale.ResetToBeginning();
		}
	}

	/// <summary>
	/// Reverse of TweenStart: fades out while growing to triple size.
	/// </summary>
	void TweenEnd()
	{
		foreach (var tween in m_tweenAlpha)
		{
			tween.from = 1f;
			tween.to = 0f;
			tween.enabled = true;

			tween.ResetToBeginning();
		}

		foreach (var scale in m_tweenScale)
		{
			scale.from = Vector3.one;
			scale.to = Vector3.one * 3f;
			scale.enabled = true;

			scale.ResetToBeginning();
		}
	}

	void StrengthObjSetting(bool flag, int aiNo)
	{
        m_strengthObj.SetActive(flag);

        if (flag)
        {
			// Level comes from the AI parameter table unless a mission start level and its maximum
			// are both positive.
			int strength = CsvbManager.NPCAIParam[aiNo].m_level;

			if(StorageData.missionStartLevel > 0 && StorageData.missionStartLevelMax > 0){
				strength = StorageData.missionStartLevel;
			}

			string strengthStr = strength.ToString();

            float w = 0;
            // Entry 0 is the template object from the scene, so only the clones are destroyed.
            if (m_strengthNumList != null)
            {
                for (int i = 0; i < m_strengthNumList.Length; ++i)
                {
                    if (i != 0)
                    {
                        Destroy(m_strengthNumList[i]);
                    }
                }
            }
            m_strengthNumList = new GameObject[strengthStr.Length];

            int num = 0;

            // Places digits left to right with the most significant first, e.g. "12" puts a clone
            // showing 1 at x 0 and the template showing 2 at one spacing.
            for (int i = strengthStr.Length - 1; i >= 0; --i)
            {
                if (i == 0)
                {
                    m_strengthNumList[i] = m_strengthNum;
                }
                else
                {
                    m_strengthNumList[i] = Instantiate(m_strengthNum) as GameObject;
                }
                
                m_strengthNumList[i].transform.parent = m_strengthNumRoot;

				// Spacing is measured once from the first digit image's width minus 2 pixels and
				// then cached.
				if(_targetX <= 0){
					_targetX = m_strengthNumList[i].GetComponent<UI.Image>().rectTransform.rect.width;
					_targetX -= 2;
				}

		m_strengthNumList[i].transform.localPosition = new Vector3(num * _targetX, 0, 0);
		m_strengthNumList [i].transform.localScale = Vector3.one;

				if(m_bossHpFixedValue > 0){
					m_strengthNumList [i].transform.localPosition += m_bossHpFixedPlusStarPos;
				}
				
                // The digit character's value indexes the sprite manager's list directly.
                m_strengthNumList[i].GetComponent<UI.Image>().sprite = manager.sprites[
                    int.Parse(strengthStr[strengthStr.Length - 1 - i].ToString())];

                ++num;
            }

			Vector3 fixedPos = m_starObj.transform.localPosition;
			fixedPos.x = 4-(strengthStr.Length - 1) * w * 0.8f;
			if(m_bossHpFixedValue > 0){
				fixedPos += m_bossHpFixedPlusStarPos;
			}
			m_starObj.transform.localPosition = fixedPos;
        }
	}

	/// <summary>
	/// Static, so the setting applies to every plate at once.
	/// </summary>
	public static void SetDispEnemyParam(bool onOff)
	{
		m_DispFlagEnemyParam = onOff;
	}
	public static bool GetDispEnemyParam()
	{
		return m_DispFlagEnemyParam;
	}

    public static void SetDispPilotParam(bool onOff)
    {
		m_DispFlagPilotParam = onOff;
    }
    public static bool GetDispPilotParam()
    {
        return m_DispFlagPilotParam;
    }

	/// <summary>
	/// In debug builds player plates draw pilot stats and return; enemy plates draw enemy stats
	/// only while the enemy flag is on.
	/// </summary>
	void OnGUI()
	{
        //攻撃力ステータス表示
        if (DispPilotParam())
        {
            return;
        }


		if( Debug.isDebugBuild && m_targetTransform != null ) {

			if( m_actionController == null ) {
				return;
			}

			StringBuilder sb = new StringBuilder();
			float strX = m_UIPosition.x - 80.0f;
			// Converts the bottom-origin screen position to GUI coordinates, which start at the
			// top, and moves 30 pixels down.
			float strY = Screen.height - m_UIPosition.y + 30.0f;

			PilotEnemy pe = m_actionController.GetComponentInParent<PilotEnemy>();
			if (pe == null) {
				return;
			}

            // デバッグ表示
	        int patternNo = pe.m_csvAIPatternNo;
            NPCAIParameter DebugAIData = CsvbManager.NPCAIParam[patternNo];


            if (m_DispFlagEnemyParam) {
				sb.AppendFormat(m_actionController.UnitParameter.m_prefabName);
				sb.AppendFormat("\nAI: "+DebugAIData.m_name);
				sb.AppendFormat("\nHP: " + (m_actionController.CurrentHitPoint) + " / " + (m_actionController.m_maxHitPoint));
				sb.AppendFormat("\nSP1: " + (m_actionController.GetSPSkillGauge(0)) + " / 100  SP2: " + (m_actionController.GetSPSkillGauge(1)) + " / 100");
				sb.AppendFormat("\nAtk: " + (m_actionController.bulletDamage));
				sb.AppendFormat("\nDef: " + (m_actionController.armor));
				sb.AppendFormat("\nMovSpd: " + (m_actionController.moveSpeed));
				sb.AppendFormat("\nDashSpd: " + (m_actionController.DashSpeed));
				sb.AppendFormat("\nGunSpd: " + (m_actionController.bulletSpeed));
				sb.AppendFormat("\nGunRange: " + (m_actionController.bulletRange));
				sb.AppendFormat("\nDownTime: " + (m_actionController.CurrentDownTime) + " / " + (m_actionController.DownTime));
			}

			DebugDispMenu.GUIPrintf(strX, strY, sb.ToString());
		}
	}

	/// パイロットの攻撃力とかを表示する
	private bool DispPilotParam()
	{
		if (Debug.isDebugBuild) {
			if (m_actionController == null) {
				return false;
			}
			if(m_actionController.IsGhost){
				return false;
			}

			StringBuilder sb = new StringBuilder();
			float strX = m_UIPosition.x - 80.0f;
			float strY = Screen.height - m_UIPosition.y + 30.0f;

			PilotPlayer pp = m_actionController.GetComponentInParent<PilotPlayer>();
			if (pp == null) {
				return false;
			}

			if (m_DispFlagPilotParam)
			{
				// 表示情報を作る
				sb.AppendFormat("\nRscAtk: "+(m_rscAtk));
				sb.AppendFormat("\nAtk: "+(m_actionController.bulletDamage));
				sb.AppendFormat("\nDef: "+(m_actionController.armor));
				sb.AppendFormat("\nHP: " + (m_actionController.CurrentHitPoint) + " / "+(m_actionController.m_maxHitPoint));
				sb.AppendFormat("\nMoveSpd: "+(m_actionController.moveSpeed));
				sb.AppendFormat("\nDashSpd: "+(m_actionController.DashSpeed));
				sb.AppendFormat("\nStepSpd: "+(m_actionController.StepSpeed));
			}

			DebugDispMenu.GUIPrintf(strX, strY, sb.ToString());

			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the active state of every range image in the arrays for this plate's layout; a player
	/// mode other than PLAYER or PARTNER adds no arrays.
	/// </summary>
	private void InitRangeImages(bool isEnable, Pilot.PLAYER_MODE mode)
	{
		List<UI.Image[]> images = new List<UI.Image[]> ();

		switch (m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			switch (mode) {
			case Pilot.PLAYER_MODE.PLAYER:
				{
					images.Add (m_playerRange);
					images.Add (m_partnerRange);
				}
				break;
			case Pilot.PLAYER_MODE.PARTNER:
				{
					images.Add (m_playerRange);
					images.Add (m_partnerRange);
				}
				break;
			}
			break;
		case ForcesAttribute.TARGET:
		case ForcesAttribute.ENEMY:
			images.Add (m_targetSpRange);
			images.Add (m_enemyRange);
			images.Add (m_zakoRange);
			break;
		}

		foreach (UI.Image[] imgArray in images) {
			if (imgArray == null) {
				continue;
			}
			//配列を見てBattlemodeの画像をすべて非アクティブにする
			for (int i = 0; i < imgArray.Length; ++i) {
				imgArray [i].gameObject.SetActive (isEnable);
			}
		}

		images.Clear ();
	}

	/// <summary>
	/// Gives the sub-layout root searched for Range icons: player or partner object by mode, the
	/// boss or normal target gauge, or the enemy gauge.
	/// </summary>
	private GameObject GetRangeImages(Pilot.PLAYER_MODE mode)
	{
		GameObject go = null;

		switch (m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			switch (mode) {
			case Pilot.PLAYER_MODE.PLAYER:
				go = PlayerObject;
				break;
			case Pilot.PLAYER_MODE.PARTNER:
				go = PartnerObject;
				break;
			}
			break;
		case ForcesAttribute.TARGET:
			if(m_bossHpFixedValue <= 0){
				go = m_enemyObj;
			}else{
				go = m_targetSpObj;
			}
			break;
		case ForcesAttribute.ENEMY:
			go = m_zakoObj;
			break;
		}

		return go;
	}

	/// <summary>
	/// Only player plates have an SP max image, so every other layout gets null.
	/// </summary>
	private GameObject GetSpMaxImages(Pilot.PLAYER_MODE mode, bool isEnable)
	{
		GameObject go = null;

		switch (m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			switch (mode) {
			case Pilot.PLAYER_MODE.PLAYER:
				go = m_playerSPMax.gameObject;
				break;
			case Pilot.PLAYER_MODE.PARTNER:
				go = m_playerPartnerSPMax.gameObject;
				break;
			}
			break;
		}

		return go;
	}

	private Pilot.PLAYER_MODE m_SpPlayerMode;
	private Pilot.PLAYER_MODE m_RangePlayerMode;

	public GameObject activeFlagObject;

	public GameObject PlayerObject;
	public GameObject PartnerObject;

	/// プロトタイプ用に動的に画像生成
	/// 以下（プロトタイプ用前提）
	public uGUISpriteManager manager;
	GameObject m_RangeIconImg;
	GameObject m_RangeIconImgAdd;

	GameObject m_SpMaxObj;

	UI.Button m_changeButton;

	/// <summary>
	/// Skipped while the plate is inactive, while no SP max image is assigned, and when the max
	/// state is unchanged unless forced.
	/// </summary>
	public void SetSPMaxGauge(bool isEnable, Pilot.PLAYER_MODE mode, bool isForceUpdate = false)
	{
		if((!transform.gameObject.GetActive()))
		{
			return;
		}

		if (m_playerSPMax == null)
			return;

		if(isForceUpdate == false && m_isSetMaxSPEffect == isEnable)
		{
			return;
		}

		m_isSetMaxSPEffect = isEnable;

		SetRangeIcon(true, isEnable, mode, isForceUpdate);
	}

	/// <summary>
	/// The effect path toggles the SP max image and the _add range highlight; the other path
	/// toggles the base range icon. Cached objects are reused while the mode matches the one they
	/// were found for, and forcing clears that mode to make the lookup run again.
	/// </summary>
	public void SetRangeIcon(bool isEff, bool isEnable, Pilot.PLAYER_MODE mode, bool forceUpdate = false)
	{
		if (isEff) {
			if (forceUpdate) {
				m_RangeIconSetup = true;
				m_SpPlayerMode = Pilot.PLAYER_MODE.NONE;
			}
		}
		if (isEff == false) {
			if (forceUpdate) {
				m_RangeIconSetup = true;
				m_RangePlayerMode = Pilot.PLAYER_MODE.NONE;
			}
		}

		bool isActiveCheck = true;

		//一度処理されており、SPでなく、変更もなければ通さない
		if (m_RangeIconSetup == false && isEff == false && _battleType == m_battleType) return;
		///SP専用処理
		if (isEff)
		{
			if (m_SpMaxObj != null && m_SpPlayerMode == mode) {
				isActiveCheck = false;
				bool curE = m_SpMaxObj.GetActive ();
				if (curE != isEnable) {
					m_SpMaxObj.SetActive (isEnable);
				}
			} else {				
				m_SpMaxObj = this.GetSpMaxImages (mode, isEnable);
				if (m_SpMaxObj != null) {
					bool curE = m_SpMaxObj.GetActive ();
					if (curE != isEnable) {
						m_SpMaxObj.SetActive (isEnable);
					}
				}
			}

			//Addのみ引数次第なので通常処理しない
			if (m_RangeIconImgAdd != null && m_SpPlayerMode == mode) {
				isActiveCheck = false;
				bool curEA = m_RangeIconImgAdd.GetActive ();
				if (curEA != isEnable) {
					m_RangeIconImgAdd.SetActive (isEnable);
				}
			} else {
				// Builds the highlight name from the range type, e.g. Short gives RangeS_add and
				// Special gives RangeSP_add.
				string name3 = "Range";
				switch (m_battleType) {
				case MissionManager.MSRangeType.Short:
					name3 += "S";
					break;
				case MissionManager.MSRangeType.Middle:
					name3 += "M";
					break;
				case MissionManager.MSRangeType.Long:
					name3 += "L";
					break;
				case MissionManager.MSRangeType.Special:
					name3 += "SP";
					break;
				}
				name3 += "_add";

				var root = GetRangeImages (mode);
				if (root != null) {
					m_RangeIconImgAdd = AppMainScript.FindDeep (root, name3, true);
				}

				if (m_RangeIconImgAdd != null) {
					bool curEA = m_RangeIconImgAdd.GetActive ();
					if (curEA != isEnable) {
						m_RangeIconImgAdd.SetActive (isEnable);
					}
				}
			}

			// The mode is recorded only when a lookup ran, so the cache stays tied to the mode it
			// was found for.
			if (isActiveCheck) {
				m_SpPlayerMode = mode;
			}

			playerModeChange (mode);

			return;
		}

		//BattleMode画像1枚目
		if (m_RangeIconImg != null && m_RangePlayerMode == mode) {
			isActiveCheck = false;
			bool curE = m_RangeIconImg.GetActive ();
			if (curE != isEnable) {
				m_RangeIconImg.SetActive (isEnable);
			}
		} else {
			//非表示フラグ
			InitRangeImages (false, mode);

			string name = "Range";
			switch (m_battleType) {
			case MissionManager.MSRangeType.Short:
				name += "S";
				break;
			case MissionManager.MSRangeType.Middle:
				name += "M";
				break;
			case MissionManager.MSRangeType.Long:
				name += "L";
				break;
			case MissionManager.MSRangeType.Special:
				name += "SP";
				break;
			}

			//親のオブジェクトから検索

			var parent = GetRangeImages (mode);
			if (parent != null) {
				m_RangeIconImg = AppMainScript.FindDeep (parent, name, true);
			}

			if (m_RangeIconImg != null) {
				bool curE = m_RangeIconImg.GetActive ();
				if (curE != isEnable) {
					m_RangeIconImg.SetActive (isEnable);
				}
			}
		}

		if (isActiveCheck) {
			m_RangePlayerMode = mode;
		}

		//グラフィック変更(他ゲージ復帰処理が追加されているため、一旦メソッドを残しておく）
		playerModeChange (mode);

		//初回処理フラグ処理OFF
		m_RangeIconSetup = false;
		// Remembers which range type the icons were resolved for, so the early return above can
		// spot a change.
		_battleType = m_battleType;
	}

	private MissionManager.MSRangeType _battleType;

	private bool dispSetTemp = false;

	/// <summary>
	/// Player plates show the player or partner sub-object; the partner layout shrinks the status
	/// icons to 0.75 and moves them.
	/// </summary>
	private void playerModeChange(Pilot.PLAYER_MODE mode)
	{
		switch (m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			{
				switch(mode){
				case Pilot.PLAYER_MODE.PLAYER:
					PlayerObject.SetActive (true);
					PartnerObject.SetActive (false);
					m_statusIconRoot.transform.localScale = new Vector3(1f, 1f, 1f);
					m_statusIconRoot.transform.localPosition = m_iconPos_PLAYER;
					break;
				case Pilot.PLAYER_MODE.PARTNER:
					PlayerObject.SetActive (false);
					PartnerObject.SetActive (true);
					m_statusIconRoot.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
					m_statusIconRoot.transform.localPosition = m_iconPos_PARTNER;
					break;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Player plates find the pilot following the same Transform and light the effect for its
	/// current mode while turning the other off; target and enemy plates use their own fixed
	/// entries.
	/// </summary>
	void InvincibleEffectSwitch(bool flag)
	{
		switch (m_forcesAttribute) {
		case ForcesAttribute.PLAYER:
			if (GlobalReferenceManager.GetPilotPlayerList != null)
			{
				foreach (PilotPlayer pp in GlobalReferenceManager.GetPilotPlayerList)
				{
					if(pp.transform == m_targetTransform){
						if(pp.PlayerMode == Pilot.PLAYER_MODE.PLAYER){
							if(m_invincibleObj[0].GetActive() != flag){
								m_invincibleObj[0].SetActive(flag);
							}

							if(m_invincibleObj[1].GetActive()){
								m_invincibleObj[1].SetActive(false);
							}
						}else{
							if(m_invincibleObj[0].GetActive()){
								m_invincibleObj[0].SetActive(false);
							}

							if(m_invincibleObj[1].GetActive() != flag){
								m_invincibleObj[1].SetActive(flag);
							}
						}
					}
				}
			}
			break;
		case ForcesAttribute.TARGET:
			if(m_bossHpFixedValue <= 0){
				if(m_invincibleObj[2].GetActive() != flag){
					m_invincibleObj[2].SetActive(flag);
				}
			}else{
				if(m_invincibleObj[4].GetActive() != flag){
					m_invincibleObj[4].SetActive(flag);
				}
			}
			break;
		case ForcesAttribute.ENEMY:
			if(m_invincibleObj[3].GetActive() != flag){
				m_invincibleObj[3].SetActive(flag);
			}
			break;
		}
	}

	/// <summary>
	/// Setting the flag to the opposite of the current max state makes the next SetSPMaxGauge call
	/// see a change and reapply its icons.
	/// </summary>
	public void ChangePlayerIcon(Pilot.PLAYER_MODE mode)
	{
		if(m_playerIcon == null){
			return;
		}

		bool isBurstMax = GetIsMaxSP();
		m_isSetMaxSPEffect = !isBurstMax;

		switch (mode) {
		case Pilot.PLAYER_MODE.PLAYER:
			if(StorageData.isMultiMission()){
				if(m_actionController.MyPhotonView.isMine){
					// The controlling unit's icon is white, and in multiplayer only on the owning
					// client; every other case is gray.
					m_playerIcon.m_unitImage.color = Color.white;
				}else{
					m_playerIcon.m_unitImage.color = Color.gray;
				}
			}else{
				m_playerIcon.m_unitImage.color = Color.white;
			}
			break;
		default:
			m_playerIcon.m_unitImage.color = Color.gray;
			break;
		}
	}

	/// @brief インゲームアイコン
	IngamePlayerIcon m_playerIcon;

	/// @brief Icon表示に使用する画像を切り替えて表示する
	UI.Image[] m_currentIconObjs;
	UI.Image[] m_currentUpObjs;
	UI.Image[] m_currentDownObjs;

	updateMode[] updatePlayerFunc;
	PilotPlayer m_targetPilotPlayer;

	/// <summary>
	/// Seconds a unit stays visible after its HP reaches zero.
	/// </summary>
	public float deleteTime = 0.3f;

	/// @brief 一時的な移動変数
	private Vector3 m_UIPosition;

	/// <summary>
	/// Same visibility rules as Update, used by a downed player plate that has hidden its gauge but
	/// keeps its root and icon.
	/// </summary>
	public void MissionStateSetDisp()
	{

		switch (MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.Action:
			bool isActive = true;
            //UIプレイングカメラ時 表示非表示
            if (PlayerCamera.IsPlayingDirectionCamera())
            {
				isActive = false;
                SetDisp(false);
                return;
            }
            else
            {
				isActive = true;

                if (m_tweenAction != null)
                {
                    m_tweenAction();
                    m_tweenAction = null;
                }
            }

			//UI非表示中は強制非表示
			if(ChronicleManager.Ref.IsUIHide()){
				isActive = false;
			}

			//HintMessage中は強制非表示
			if(HintMessage.Ref.IsHintMessage){
				isActive = false;
			}
			
			SetDisp(isActive);
			break;
		default:
			SetDisp(false);
			break;
		}
	}

	bool[] flagPool = new bool[8];

	/// <summary>
	/// In mission-zero play, units with the wing flag stay hidden whatever is requested; otherwise
	/// the visibility object changes only when the state differs.
	/// </summary>
	public void SetDisp(bool onOff)
	{
		if(m_actionController != null){
			var isWing = m_actionController.IsWing;

			if(StorageData.CheckMissionZero())
			{
				if(isWing)
				{
					if (activeFlagObject.GetActive ()) {
						activeFlagObject.SetActive(false);
					}
					
					return;
				}
			}
		}
		
		if(activeFlagObject.GetActive() != onOff) {
			activeFlagObject.SetActive(onOff);
		}
	}
	
	/// <summary>
	/// While set, a downed player plate no longer calls MissionStateSetDisp; revival clears it.
	/// </summary>
	public void SetTimeOverFlag(bool flag)
	{
		m_timeOver = flag;
	}

	Vector3 m_onOffScale = new Vector3 (1f, 1f, 1f);
	/// <summary>
	/// True until the base range icon has been resolved once; SetUp and forced updates set it
	/// again.
	/// </summary>
	bool m_RangeIconSetup = true;
	/// <summary>
	/// Cached digit spacing for the strength number; a value of zero or below means it has not been
	/// measured yet.
	/// </summary>
	float _targetX = -1f;

	/// <summary>
	/// Opaque black, applied to a member icon once its unit has been down for deleteTime.
	/// </summary>
	public Color m_deadIconColor = new Color (0f, 0f, 0f, 1f);

	delegate void updateMode ();

#endregion
}
