/*
 * Keeps a static roster of PilotPlayer units. One is the current PLAYER-mode unit and every other
 * unit follows it in an ordered slot. AddPlayer registers units, and the first one registered
 * becomes the player. ChangePlayerModeMS cycles to the next non-ghost unit, and SelectPlayerModeMS
 * picks a given one. Both store the controller's lock-on target and tap-targeting flag in static
 * fields, then reassign follow slots through ChangeFollowPlayer. The instance part reads press
 * state from OnPress in Update. A short tap shows a cursor over the current unit. A hold past
 * m_longTapTime lets the pointer's horizontal position choose a partner, and releasing the hold
 * switches to that partner.
 */
using UnityEngine;
using System.Collections.Generic;

public class MSChangeScript : MonoBehaviour {
	/// <summary>
	/// Shared by every instance and null until the first AddPlayer. Destroyed units are pruned by
	/// RefreshList, but ghost units stay in the list.
	/// </summary>
	private static List<PilotPlayer> m_astarPlayerList = null;
	private static PilotPlayer m_currentPlayerModeMS = null;

	public Camera m_uiCamera;

	public UISprite m_buttonBackground;
	public UISprite m_buttonText;
	public UISprite m_leftArrow;
	public UISprite m_rightArrow;

	public float m_longTapTime = 0.5f;
	public float m_cursorSpeed = 10f;
	public float m_changeCoolTime = 0.8f;
	private TweenPosition m_leftArrowTween;
	private TweenPosition m_rightArrowTween;
	
	private bool m_isTap = false;
	private bool m_isLongTap = false;
	private bool m_isLongTapRelease = false;
	private bool m_isCoolTime = false;
	private float m_tapTime = 0f;
	private float m_currentCoolTime = 0f;
	
	private GameObject m_changeCursorObject;
	private PilotPlayer m_manualSelectPlayer = null;

	private float m_dispCursorTime = -1f;

    private static Transform m_tmpPlayerCurrentTarget;
    public static Transform TmpPlayerCurrentTarget { get { return m_tmpPlayerCurrentTarget; } }
    private static bool m_tmpPlayerIsTapTargeting;
    public static bool TmpPlayerIsTapTargeting { get { return m_tmpPlayerIsTapTargeting; } }

    public static bool m_disp = true;

	public static int GetPlayerMSnum
	{
		get { 
			// Before any AddPlayer this returns 0. Otherwise destroyed entries are removed first,
			// so the count covers live units, ghosts included.
			if (m_astarPlayerList == null)
				return 0;
			
			RefreshList();
			
			return m_astarPlayerList.Count;
		}
	}
	
	public static void AddPlayer(PilotPlayer player)
	{
		if (m_astarPlayerList == null)
			m_astarPlayerList = new List<PilotPlayer>();

		if (m_astarPlayerList.Contains(player))
			return;

		RefreshList();

		// The new unit's slot is the current count minus one. For example, with [current, A] the
		// count is 2 and the new unit gets slot 1, after A's slot 0, which matches
		// ChangeFollowPlayer's numbering when the current unit is listed first.
		if (m_currentPlayerModeMS != null)
			player.SetFollowPlayModeMS(m_currentPlayerModeMS.transform, GetPlayerMSnum - 1);
		else
		{
			m_currentPlayerModeMS = player;
			m_currentPlayerModeMS.PlayerMode = Pilot.PLAYER_MODE.PLAYER;
		}

		m_astarPlayerList.Add(player);
	}

    public static void SelectPlayerModeMS(PilotPlayer player)
    {
        // Null and unlisted units are ignored. Ghost state is not checked here.
        if (player == null)
            return;

        RefreshList();

        if (m_astarPlayerList == null)
            return;

        if (!m_astarPlayerList.Contains(player))
            return;

        // The controller's target is saved before any mode changes and is exposed through
        // TmpPlayerCurrentTarget and TmpPlayerIsTapTargeting.
        m_tmpPlayerCurrentTarget = PilotPlayer.PlayerController.LockonTarget;
        m_tmpPlayerIsTapTargeting = PilotPlayer.PlayerController.IsTapTargeting;

        // Every listed unit is visited. The chosen one becomes PLAYER and all others PARTNER, and
        // each unit's range icon and SP gauge are refreshed when it has info UI.
        for (int i = 0; i < m_astarPlayerList.Count; i++)
        {
            if (m_astarPlayerList[i] == player)
            {
                m_currentPlayerModeMS = m_astarPlayerList[i];
                var nextPlayerMode = Pilot.PLAYER_MODE.PLAYER;

                m_currentPlayerModeMS.PlayerMode = nextPlayerMode;

                if (m_currentPlayerModeMS.m_simpleInfomation != null)
                {
                    m_currentPlayerModeMS.m_simpleInfomation.SetRangeIcon(false, true, nextPlayerMode, true);
                    m_currentPlayerModeMS.m_simpleInfomation.SetSPMaxGauge(m_currentPlayerModeMS.m_simpleInfomation.GetIsMaxSP(), nextPlayerMode, true);
                }
            }
            else
            {
                var partnerPlayerMode = Pilot.PLAYER_MODE.PARTNER;

                m_astarPlayerList[i].PlayerMode = partnerPlayerMode;

                if (m_astarPlayerList[i].m_simpleInfomation != null)
                {
                    m_astarPlayerList[i].m_simpleInfomation.SetRangeIcon(false, true, partnerPlayerMode, true);
                    m_astarPlayerList[i].m_simpleInfomation.SetSPMaxGauge(m_astarPlayerList[i].m_simpleInfomation.GetIsMaxSP(), partnerPlayerMode, true);
                }
            }
        }
        ChangeFollowPlayer();

        // The switch sound plays only in the Action state.
        if (MissionManager.Ref.missionState == MissionManager.MissionState.Action)
        {
            CriSoundManager.PlayCommonSe("SE_SYS_MS_SWITCH");
        }
    }

	public static void ChangePlayerModeMS()
	{
        
        // No switching happens during the failure or fade-out states.
        switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.FailureBefore:
            case MissionManager.MissionState.FailureInfo:
            case MissionManager.MissionState.FadeOut:
                return;
        }

        RefreshList();
		
		if (m_astarPlayerList == null)
			return;

		// Switching needs at least two live (non-destroyed) units.
		if (m_astarPlayerList.Count <= 1)
			return;

        m_tmpPlayerCurrentTarget = PilotPlayer.PlayerController.LockonTarget;
        m_tmpPlayerIsTapTargeting = PilotPlayer.PlayerController.IsTapTargeting;

        PilotPlayer.PlayerController.AutoModeInit();

		int i;
        // When there is no current unit or it is a ghost, the first non-ghost unit in list order
        // becomes PLAYER. No unit is set to PARTNER on this path.
        if (m_currentPlayerModeMS == null || m_currentPlayerModeMS.m_actionController.IsGhost)
		{
			for (i = 0; i < m_astarPlayerList.Count; i++)
			{
				if (m_astarPlayerList[i] != null && !m_astarPlayerList[i].m_actionController.IsGhost)
				{
					m_currentPlayerModeMS = m_astarPlayerList[i];
					m_currentPlayerModeMS.PlayerMode = Pilot.PLAYER_MODE.PLAYER;

					if (m_currentPlayerModeMS.m_simpleInfomation != null)
					{
						m_currentPlayerModeMS.m_simpleInfomation.SetRangeIcon(false, true, Pilot.PLAYER_MODE.PLAYER, true);
                        m_currentPlayerModeMS.m_simpleInfomation.SetSPMaxGauge(m_currentPlayerModeMS.m_simpleInfomation.GetIsMaxSP(), Pilot.PLAYER_MODE.PLAYER, true);
					}
					break;
				}
			}
		}
		else
		{
			for (i = 0; i < m_astarPlayerList.Count; i++)
			{
				if (m_astarPlayerList[i] == m_currentPlayerModeMS)
				{
					// The search starts at the following index. If there is no other live
					// non-ghost unit, the method returns before ChangeFollowPlayer, leaving modes
					// and slots as they were.
					PilotPlayer nextPlayerMS = GetNextPlayerMS(i + 1);
					if (nextPlayerMS == null)
						return;

					m_currentPlayerModeMS.PlayerMode = Pilot.PLAYER_MODE.PARTNER;
					if (m_currentPlayerModeMS.m_simpleInfomation != null)
					{
						m_currentPlayerModeMS.m_simpleInfomation.SetRangeIcon(false, true, Pilot.PLAYER_MODE.PARTNER, true);
                        m_currentPlayerModeMS.m_simpleInfomation.SetSPMaxGauge(m_currentPlayerModeMS.m_simpleInfomation.GetIsMaxSP(), Pilot.PLAYER_MODE.PARTNER, true);
					}
					m_currentPlayerModeMS = nextPlayerMS;
					m_currentPlayerModeMS.PlayerMode = Pilot.PLAYER_MODE.PLAYER;

					if (m_currentPlayerModeMS.m_simpleInfomation != null)
					{
						m_currentPlayerModeMS.m_simpleInfomation.SetRangeIcon(false, true, Pilot.PLAYER_MODE.PLAYER, true);
                        m_currentPlayerModeMS.m_simpleInfomation.SetSPMaxGauge(m_currentPlayerModeMS.m_simpleInfomation.GetIsMaxSP(), Pilot.PLAYER_MODE.PLAYER, true);
					}
					break;
				}
			}
		}

		ChangeFollowPlayer();
	}

	private static PilotPlayer GetNextPlayerMS(int no)
	{
		// ghostNum counts the non-null, non-ghost units. With one or none there is no other unit
		// to move to.
		int ghostNum = 0;
		for (int i = 0; i < m_astarPlayerList.Count; i++)
		{
            if (m_astarPlayerList[i] != null && !m_astarPlayerList[i].m_actionController.IsGhost)
				ghostNum++;
		}
		if (ghostNum <= 1)
			return null;

		return CheckNextPlayerMS(no);
	}
	
	/// <summary>
	/// Walks forward with wrap-around, skipping null and ghost entries, and returns null on landing
	/// on the current unit. For example, with [A,B,C], current A and B a ghost, no=1 skips B and
	/// returns C. Every caller passes an index of at most Count with the current unit listed, so
	/// the walk ends within one lap.
	/// </summary>
	private static PilotPlayer CheckNextPlayerMS(int no)
	{
		if (no == m_astarPlayerList.Count)
			no = 0;

		if (m_astarPlayerList[no] != null && m_astarPlayerList[no] == m_currentPlayerModeMS)
			return null;

        if (m_astarPlayerList[no] != null && !m_astarPlayerList[no].m_actionController.IsGhost)
			return m_astarPlayerList[no];

		return CheckNextPlayerMS(no + 1);
	}
	
	public void ButtonChangePlayerModeMS()
	{
		// A button switch is ignored while a long press is active, while m_isLongTapRelease is set
		// after a long press ends, and during the cool time. A successful call starts the cool
		// time.
		if (m_isLongTap || m_isLongTapRelease || m_isCoolTime)
			return;

		ChangePlayerModeMS();
		m_isCoolTime = true;
	}

	private static void RefreshList()
	{
		if (m_astarPlayerList == null)
			return;

		// Iterating backwards keeps RemoveAt from skipping the entry that shifts into the removed
		// index.
		for (int i = m_astarPlayerList.Count - 1; i >= 0; i--)
		{
			if (m_astarPlayerList[i] == null)
				m_astarPlayerList.RemoveAt(i);
		}
	}
	
	private static void ChangeFollowPlayer()
	{
		if (m_currentPlayerModeMS == null)
			return;
		
		int cntNo = 0;
		// Every unit other than the current one follows its transform with slots 0,1,2… in list
		// order. For example, [A,B,C] with current B gives A slot 0 and C slot 1.
		for (int i = 0; i < m_astarPlayerList.Count; i++)
		{
			if (m_astarPlayerList[i] != m_currentPlayerModeMS)
				m_astarPlayerList[i].SetFollowPlayModeMS(m_currentPlayerModeMS.transform, cntNo++);
		}
	}

	private static PilotPlayer GetPartner(int no)
	{
		if (m_astarPlayerList == null || m_currentPlayerModeMS == null)
			return null;

		for (int i = 0; i < m_astarPlayerList.Count; i++)
		{
			if (m_astarPlayerList[i] == m_currentPlayerModeMS)
			{
				// The offset from the current index wraps. With three units, current index 2 and
				// no=1, it lands on 0. With two units, no=2 lands back on the current unit and
				// yields null.
				int nextNo = (i + no) % m_astarPlayerList.Count;

				return CheckNextPlayerMS(nextNo);
			}
		}
		return null;
	}

	void Start()
	{
		m_isCoolTime = false;
		m_leftArrow.enabled = false;
		m_rightArrow.enabled = false;
		m_leftArrowTween = m_leftArrow.GetComponent<TweenPosition>();
		m_rightArrowTween = m_rightArrow.GetComponent<TweenPosition>();
		m_leftArrowTween.enabled = false;
		m_rightArrowTween.enabled = false;

        // The cursor is a separate instance parented to the MissionManager object and starts
        // inactive.
        GameObject prefab = Resources.Load("Prefabs/Action/Effects/ChangePlayerCursorUI") as GameObject;
		m_changeCursorObject = (GameObject)Instantiate(prefab);
		m_changeCursorObject.transform.parent = MissionManager.Ref.gameObject.transform;
		m_changeCursorObject.SetActive(false);

        //UI非表示
        int ModeChangeUIDisp = CsvbManager.ActionConstData[275].m_valueI;

        // When this constant-table entry is 1, the button deactivates itself, which also runs
        // OnDisable.
        if (ModeChangeUIDisp == 1)
            this.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // The cursor is not a child of this object, so it must be destroyed explicitly.
        if (m_changeCursorObject != null)
            Destroy(m_changeCursorObject);
    }

	void OnDisable()
	{
		// A negative time lets HideCursor actually hide the cursor.
		m_dispCursorTime = -1f;
		HideCursor();
	}

	void Update ()
	{
        // m_disp is static, so it hides or shows every instance. When false, the button is scaled
        // to zero and all input handling is skipped.
        if (m_disp)
        {
            gameObject.transform.localScale = Vector3.one;
        }
        else
        {
            gameObject.transform.localScale = Vector3.zero;
            return;
        }

		if (m_isTap)
		{
			// The hold is measured in scaled time, and LongTap fires once when it crosses
			// m_longTapTime.
			m_tapTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

			if (m_tapTime >= m_longTapTime && !m_isLongTap)
			{
				LongTap();
				m_isLongTap = true;
			}
		}
		else
		{
			// Releasing before the long-press threshold shows the cursor over the current unit for
			// 2 seconds.
			if (m_tapTime > 0f && !m_isLongTap)
			{
				DispCursor(2f);
			}

			m_tapTime = 0f;
			// m_isLongTapRelease is cleared on each button-up frame and set again only on the
			// frame a long press ends, so it blocks ButtonChangePlayerModeMS until the next
			// button-up Update.
			m_isLongTapRelease = false;
			if (m_isLongTap)
			{
				LongTapRelease();
				m_isLongTap = false;
				m_isLongTapRelease = true;
			}
		}

		if (m_isLongTap)
		{
			// The pointer is converted into the button's local space. Beyond 20 units left or
			// right it selects a partner, and the band between selects the current unit and resets
			// the arrows.
			Vector3 MousePos = transform.InverseTransformPoint(m_uiCamera.ScreenToWorldPoint(Input.mousePosition));
			if (MousePos.x <= -20f)
			{
				if (SelectLeft())
					StartTweenLeftArrow();
			}
			else if (MousePos.x >= 20f)
			{
				if (SelectRight())
					StartTweenRightArrow();
			}
			else
			{
				SelectCenter();
				StopTweenArrow();
			}
		}

		if (m_isCoolTime)
		{
			// The cool time accumulates in scaled time and clears once it exceeds
			// m_changeCoolTime.
			if (m_currentCoolTime > m_changeCoolTime)
			{
				m_isCoolTime = false;
				m_currentCoolTime = 0f;
			}
			else
			{
				m_currentCoolTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}

        switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.Action:
                break;
            default:
                // Outside the Action state, OnDisable runs every frame, so the countdown stops and
                // the cursor is hidden.
                OnDisable();
                break;
        }

		if (m_dispCursorTime > 0f)
		{
			// The cursor follows the current unit's head, 2 units above its collider height. Its
			// countdown uses unscaled deltaTime, unlike the other timers here.
			m_changeCursorObject.transform.position = m_currentPlayerModeMS.transform.position + (Vector3.up * m_currentPlayerModeMS.m_actionController.CharacterColliderHeight) + (Vector3.up * 2f);
			m_dispCursorTime -= Time.deltaTime;
			if (m_dispCursorTime < 0f)
			{
				HideCursor();
			}
		}
	}

	public void OnPress(bool pressed)
	{
		m_isTap = pressed;
	}

	private void LongTap()
	{
	}

	private void LongTapRelease()
	{
		// Restores the idle button sprites and arrows, then switches to the partner last chosen by
		// SelectLeft or SelectRight. A release in the centre band leaves m_manualSelectPlayer
		// null, so no switch happens.
		m_buttonBackground.spriteName = "ui_btn_unit00a";
		m_buttonText.spriteName = "ui_btn_unit01a";
		m_leftArrow.enabled = false;
		m_rightArrow.enabled = false;
		m_leftArrowTween.enabled = false;
		m_rightArrowTween.enabled = false;
		HideCursor();

		if (m_manualSelectPlayer != null)
			SelectPlayerModeMS(m_manualSelectPlayer);
	}

	private void StartTweenLeftArrow()
	{
		// Disabling the opposite tween alone would freeze it mid-motion. Resetting it and writing
		// its from value returns that arrow to its start position.
		m_leftArrowTween.enabled = true;
		m_rightArrowTween.ResetToBeginning();
		m_rightArrowTween.value = m_rightArrowTween.from;
		m_rightArrowTween.enabled = false;
	}
	
	private void StartTweenRightArrow()
	{
		m_leftArrowTween.ResetToBeginning();
		m_leftArrowTween.value = m_leftArrowTween.from;
		m_leftArrowTween.enabled = false;
		m_rightArrowTween.enabled = true;
	}
	
	private void StopTweenArrow()
	{
		m_leftArrowTween.ResetToBeginning();
		m_rightArrowTween.ResetToBeginning();
		m_leftArrowTween.value = m_leftArrowTween.from;
		m_rightArrowTween.value = m_rightArrowTween.from;
		m_leftArrowTween.enabled = false;
		m_rightArrowTween.enabled = false;
	}

	private void DispCursor()
	{
		DispCursor(-1f);
	}
	/// <summary>
	/// A negative dispTime shows the cursor without a countdown, and it stays visible until
	/// HideCursor runs.
	/// </summary>
	private void DispCursor(float dispTime)
	{
        if (m_currentPlayerModeMS == null)
            return;

        m_changeCursorObject.SetActive(true);
		m_changeCursorObject.transform.position = m_currentPlayerModeMS.transform.position + (Vector3.up * m_currentPlayerModeMS.m_actionController.CharacterColliderHeight) + (Vector3.up * 2f);
		m_dispCursorTime = dispTime;
	}

	private void HideCursor()
	{
		// The cursor is hidden only when no positive countdown is running, so a timed display
		// survives intermediate HideCursor calls.
		if (m_dispCursorTime < 0 && m_changeCursorObject != null && m_changeCursorObject.activeSelf)
			m_changeCursorObject.SetActive(false);
	}

	private bool SelectLeft()
	{
		// Left prefers the partner one step after the current unit and falls back to two steps.
		// SelectRight does the reverse. The cursor eases toward the target with a per-frame lerp
		// factor of m_cursorSpeed times scaled deltaTime. Its height uses the current unit's
		// collider height, not the target's.
		PilotPlayer targetPlayer = GetPartner(1);
		m_manualSelectPlayer = targetPlayer;
		if (targetPlayer == null)
		{
			targetPlayer = GetPartner(2);
			m_manualSelectPlayer = targetPlayer;
			if (targetPlayer == null)
				return false;
		}
		
		m_changeCursorObject.transform.position = Vector3.Lerp(m_changeCursorObject.transform.position, targetPlayer.transform.position + (Vector3.up * m_currentPlayerModeMS.m_actionController.CharacterColliderHeight) + (Vector3.up * 2f), m_cursorSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
		return true;
	}
	
	private bool SelectRight()
	{
		PilotPlayer targetPlayer = GetPartner(2);
		m_manualSelectPlayer = targetPlayer;
		if (targetPlayer == null)
		{
			targetPlayer = GetPartner(1);
			m_manualSelectPlayer = targetPlayer;
			if (targetPlayer == null)
				return false;
		}
		
		m_changeCursorObject.transform.position = Vector3.Lerp(m_changeCursorObject.transform.position, targetPlayer.transform.position + (Vector3.up * m_currentPlayerModeMS.m_actionController.CharacterColliderHeight) + (Vector3.up * 2f), m_cursorSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
		return true;
	}
	
	private void SelectCenter()
	{
		m_manualSelectPlayer = null;
		if (m_currentPlayerModeMS == null)
			return;
		
		m_changeCursorObject.transform.position = Vector3.Lerp(m_changeCursorObject.transform.position, m_currentPlayerModeMS.transform.position + (Vector3.up * m_currentPlayerModeMS.m_actionController.CharacterColliderHeight) + (Vector3.up * 2f), m_cursorSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
	}
}
