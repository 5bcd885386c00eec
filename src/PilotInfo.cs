/*
 * Drives a pilot detail panel, filling labels, rank sprites, skill and sense rows from the
 * StorageData master tables. The source is a saved pilot, a level-1 record built from a master id,
 * or a fixed fallback layout when no record exists. After an enhancement, SetBuildUpData arms an
 * Update-driven animation. Each frame it counts a stored exp offset down, steps a level offset
 * whenever the gauge crosses a threshold, and reports sense slots as their levels are reached. It
 * then runs LevelUpPanelAnimeStart to show stat-gain badges and, directly or when a level tween
 * finishes, calls ExpAnimeEndCB. Lock state is toggled by a server request and written back to
 * StorageData only when the response reports no error.
 */
using System;
using System.Collections.Generic;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using UnityEngine;

public class PilotInfo : MonoBehaviour
{
	/// <summary>
	/// Parameterless callback type, used for the click handler and for the end-of-exp-animation
	/// notification.
	/// </summary>
	public delegate void CallBack();

	public UITexture m_pilotTex;

	public GameObject m_thumbnailObj;

	public UISprite m_rarityMark;

	public UILabel m_pilotName;

	public UILabel m_pilotCost;

	public UILabel m_personality;

	public UILabel m_lv;

	/// <summary>
	/// One sprite per break step. The array's Length also divides the pilot's level range into cap
	/// steps in SetGainExp, SetParameter and LevelUpPanelAnimeStart, so changing the sprite count
	/// changes every step size.
	/// </summary>
	public UISprite[] m_limitValue;

	public UILabel m_atkS_Value;

	public UILabel m_atkM_Value;

	public UILabel m_atkL_Value;

	public UILabel m_atkX_Value;

	public UIProgressBar m_expBar;

	public UILabel m_expValue;

	public GameObject m_spSkill;

	public GameObject m_sense;

	public UILabel[] m_senseName;

	public UILabel[] m_senseGetLv;

	/// <summary>
	/// Index 0 colors a sense whose open level has been reached; index 1 colors one not yet
	/// reached.
	/// </summary>
	public Color[] m_senseColor;

	public UILabel m_spTitle;

	public UILabel m_spInfo;

	public BoxCollider m_boxCollider;

	public string m_rarityTexNameTop;

	/// <summary>
	/// Indexed by rarity - 1, so rarity 1 reads element 0. The chosen element is appended to
	/// m_rarityTexNameTop to form the sprite name.
	/// </summary>
	public string[] m_rarityTexNameBottom;

	public GameObject m_levelupObj;

	public GameObject m_levelupObjBG;

	/// <summary>
	/// The badge arrays share one slot layout: 0 is levels gained, 1 is break count, and 2 to 5 are
	/// the S, M, L and X attack gains.
	/// </summary>
	public GameObject[] m_stupObj;

	public UISprite[] m_stupBG;

	public UISprite[] m_stupBG_Add;

	public UILabel[] m_stuplabel;

	/// <summary>
	/// Element 0's finish event ends the level-up sequence when levels were gained. Element 1's is
	/// used when only the cap grew.
	/// </summary>
	public TweenPosition[] m_lvTwPos;

	public fukidashiText m_fukidashiText;

	/// <summary>
	/// Per sense slot, the popup position passed to m_fukidashiText.SetPosition by the matching
	/// PressSense method.
	/// </summary>
	public Vector3[] m_fukidashiPos;

	public float[] m_fukidashitogePos;

	public UIButton m_skillInfoButton;

	public TweenScale m_diaLogTw;

	public Transform m_dialogListPanel;

	public GameObject m_thumbnailPrefab;

	public GameObject m_nohaveLabel;

	public GameObject m_dialogTitleLabel;

	public UISprite m_gainExpGauge;

	public GameObject m_lockButton;

	public GameObject m_unLockButton;

	public GameObject[] m_senseObj;

	/// <summary>
	/// Number of Update frames the exp countdown is spread over. For example, an offset of 600 at
	/// 120 drains 5 per frame.
	/// </summary>
	public float m_countFrameRate = 120f;

	/// <summary>
	/// Update forces the thumbnail's x and y scale back to this value.
	/// </summary>
	public float m_thumbnailScale = 0.78f;

	public TickerUpdate m_tickerUpdate;

	public GameObject m_specialEffect;

	public GameObject[] m_specialEffectType;

	public UILabel[] m_senseTitleLabel;

	private CallBack m_callBack;

	/// <summary>
	/// Receives the index of each sense slot as the animated level reaches that slot's open level.
	/// </summary>
	private Action<int> m_senceOpenCB;

	/// <summary>
	/// Only pilot_data[0] of this result is ever read.
	/// </summary>
	private build_up_pilot_R m_buildUpData;

	/// <summary>
	/// Exp not yet shown by the animation. The float twin accumulates fractional per-frame
	/// decrements, and this int holds its floor.
	/// </summary>
	private int m_expCorrection;

	private float m_expCorrectionf;

	private bool m_expGaugeAnimeStart;

	/// <summary>
	/// Levels not yet shown; the displayed level is pilot_data[0].level minus this value.
	/// </summary>
	private int m_lvCorrection;

	private int m_decreaseExp;

	private float m_decreaseExpf;

	private CallBack m_expAnimeEndCB;

	private string[] m_senseInfoText;

	/// <summary>
	/// Next sense slot whose opening has not been reported through m_senceOpenCB.
	/// </summary>
	private int m_openSenceIndex;

	private TweenAlpha m_levelupTwAlpha;

	private TweenPosition m_levelupBGTwPos;

	private TweenAlpha m_levelupBGTwAlpha;

	private EventDelegate m_showFinishDelegate;

	private EventDelegate m_hideFinishDelegate;

	/// <summary>
	/// A sense id equal to this value hides its slot even when the id is present in the sense
	/// table.
	/// </summary>
	private int m_nullSenseID = 10000;

	/// <summary>
	/// Same literal that Setup(int) stores in synthesized records and SetParameter checks to hide
	/// the lock buttons.
	/// </summary>
	private const string c_NotUserPilotId = "__not_user_pilot__";

	/// <summary>
	/// Entries from m_msBaseParamDict for owned entries whose group_id matches a non-zero
	/// trigger_param of the pilot's skill.
	/// </summary>
	private List<s_ms_base_param> m_skillTargetMsList;

	/// <summary>
	/// Thumbnails instantiated under m_dialogListPanel, one per m_skillTargetMsList entry.
	/// </summary>
	private GameObject[] m_listIconObj;

	/// <summary>
	/// Record whose lock flag LockSend inverts and LockSendResponse updates.
	/// </summary>
	private s_pilot_save_data m_sendData;

	public static string TitleName
	{
		get
		{
			return "キャラ詳細";
		}
	}

	public CallBack OnClickCB
	{
		set
		{
			m_callBack = value;
		}
	}

	public Action<int> OnSenceOpenCB
	{
		set
		{
			m_senceOpenCB = value;
		}
	}

	public CallBack ExpAnimeEndCB
	{
		set
		{
			m_expAnimeEndCB = value;
		}
	}

	private void Start()
	{
		// The tween finish delegates are bound by method name, so ShowFinish and HideFinish must
		// keep those exact names.
		m_skillTargetMsList = new List<s_ms_base_param>();
		m_showFinishDelegate = new EventDelegate();
		m_showFinishDelegate.target = this;
		m_showFinishDelegate.methodName = "ShowFinish";
		m_hideFinishDelegate = new EventDelegate();
		m_hideFinishDelegate.target = this;
		m_hideFinishDelegate.methodName = "HideFinish";
		// Update's level-up effect plays these cached tweens, so they must be fetched before an
		// animation begins.
		m_levelupTwAlpha = m_levelupObj.GetComponent<TweenAlpha>();
		m_levelupBGTwPos = m_levelupObj.GetComponent<TweenPosition>();
		m_levelupBGTwAlpha = m_levelupObjBG.GetComponent<TweenAlpha>();
		// The sense popup stays hidden until a PressSense method shows it.
		m_fukidashiText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shows the sense and special-skill groups before filling them. A null record switches to the
	/// SetParameterCommon fallback layout.
	/// </summary>
	public void Setup(s_pilot_save_data _pilot_save_data_, CallBack _onclick_cb_)
	{
		OnClickCB = _onclick_cb_;
		EnableSense(true);
		EnableSpSkill(true);
		SettingBoxCollider(new Vector3(0f, 67f, 0f), new Vector3(680f, 600f, 1f));
		if (_pilot_save_data_ != null)
		{
			SetParameter(_pilot_save_data_);
		}
		else
		{
			SetParameterCommon();
		}
	}

	/// <summary>
	/// Builds a display-only level-1 record from master data, marked with the not-user id so the
	/// lock buttons stay hidden. An unknown master id leaves the record null, which makes the other
	/// Setup overload use the fallback layout.
	/// </summary>
	public void Setup(int _master_id_, CallBack _onclick_cb_)
	{
		s_pilot_save_data s_pilot_save_data = null;
		if (StorageData.m_pilotBaseParamDict.ContainsKey(_master_id_))
		{
			s_pilot_base_param s_pilot_base_param = StorageData.m_pilotBaseParamDict[_master_id_];
			s_pilot_save_data = new s_pilot_save_data();
			s_pilot_save_data.user_pilot_id = "__not_user_pilot__";
			s_pilot_save_data.pilot_mst_id = _master_id_;
			s_pilot_save_data.level = 1;
			// The cap comes out as level[0]. For example, level {20, 80} gives a span of 60, a
			// step of 15 and a cap of 20.
			int levelSpan = s_pilot_base_param.level[1] - s_pilot_base_param.level[0];
			int capStep = (int)((float)levelSpan / 4f);
			s_pilot_save_data.level_cap = (short)(s_pilot_base_param.level[0] + capStep * 0);
			// Exp is set to the threshold of level 1 as computed by NeedExpCalculation.
			s_pilot_save_data.exp = StorageData.NeedExpCalculation(s_pilot_save_data.level, s_pilot_base_param.rarity, s_pilot_base_param.exp_type);
			s_pilot_save_data.get_date = "29991231235959";
			s_pilot_save_data.lock_flag = 0;
		}
		Setup(s_pilot_save_data, _onclick_cb_);
	}

	private void Update()
	{
		if (m_expGaugeAnimeStart)
		{
			// Thresholds are taken for the displayed level (final level minus m_lvCorrection), not
			// the final level, so the bar measures progress within the level currently on screen.
			s_pilot_base_param s_pilot_base_param = StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id];
			int levelExp = StorageData.NeedExpCalculation(m_buildUpData.pilot_data[0].level - m_lvCorrection, s_pilot_base_param.rarity, s_pilot_base_param.exp_type);
			int nextLevelExp = StorageData.NeedExpCalculation(m_buildUpData.pilot_data[0].level - m_lvCorrection + 1, s_pilot_base_param.rarity, s_pilot_base_param.exp_type);
			// Subtracts one per-frame step and floors it. For example, an offset of 100 over 120
			// frames removes about 0.83 per frame, so the int drops by one on most frames. The
			// value is clamped at zero so it never goes negative.
			if (m_expCorrection > 0)
			{
				m_expCorrectionf -= m_decreaseExpf;
				m_expCorrection = Mathf.FloorToInt(m_expCorrectionf);
				if (m_expCorrection <= 0)
				{
					m_expCorrection = 0;
					m_expCorrectionf = 0f;
				}
			}
			else
			{
				m_expCorrection = 0;
				m_expValue.text = string.Concat((m_buildUpData.pilot_data[0].exp - m_expCorrection - levelExp).ToString(), "/", (nextLevelExp - levelExp).ToString());
				m_expBar.value = (float)(m_buildUpData.pilot_data[0].exp - m_expCorrection - levelExp) / (float)(nextLevelExp - levelExp);
				LevelUpPanelAnimeStart();
				m_expGaugeAnimeStart = false;
			}
			// When the shown exp reaches the next threshold, the displayed level advances by one
			// and the level-up tweens replay. Only one level can advance per frame. For example,
			// exp 1500 minus an offset of 200 shows 1300, which crosses a threshold of 1250.
			if (nextLevelExp - (m_buildUpData.pilot_data[0].exp - m_expCorrection) <= 0)
			{
				m_lvCorrection--;
				m_levelupObj.SetActive(true);
				m_levelupObjBG.SetActive(true);
				m_levelupTwAlpha.ResetToBeginning();
				m_levelupTwAlpha.enabled = true;
				m_levelupBGTwPos.ResetToBeginning();
				m_levelupBGTwPos.enabled = true;
				m_levelupBGTwAlpha.ResetToBeginning();
				m_levelupBGTwAlpha.enabled = true;
			}
			// Reports at most one newly reached sense slot per frame, advancing m_openSenceIndex
			// so that no slot is reported twice.
			if (m_senceOpenCB != null && m_openSenceIndex < s_pilot_base_param.sense_id.Length && s_pilot_base_param.sense_open_level[m_openSenceIndex] <= m_buildUpData.pilot_data[0].level - m_lvCorrection)
			{
				m_senceOpenCB(m_openSenceIndex);
				m_openSenceIndex++;
			}
			// The displayed level is compared with the final record's cap. At the cap, the bar is
			// emptied and shows MAXLv.
			if (m_buildUpData.pilot_data[0].level - m_lvCorrection == m_buildUpData.pilot_data[0].level_cap)
			{
				m_expValue.text = "MAXLv";
				m_expBar.value = 0f;
			}
			else
			{
				m_expValue.text = string.Concat((m_buildUpData.pilot_data[0].exp - m_expCorrection - levelExp).ToString(), "/", (nextLevelExp - levelExp).ToString());
				m_expBar.value = (float)(m_buildUpData.pilot_data[0].exp - m_expCorrectionf - levelExp) / (float)(nextLevelExp - levelExp);
			}
			// The gain gauge shows the final exp relative to the displayed level while m_expBar
			// counts up toward it. For example, with 80 of 100 already earned, the gauge fills to
			// 0.8 ahead of the bar.
			SetGainExp(0, m_buildUpData.pilot_data[0].exp - levelExp, nextLevelExp - levelExp);
		}
		Vector3 vector;
		// x and y are replaced only when both differ from m_thumbnailScale; z is kept.
		if (m_thumbnailObj.transform.localScale.x != m_thumbnailScale && m_thumbnailObj.transform.localScale.y != m_thumbnailScale)
		{
			vector = m_thumbnailObj.transform.localScale;
			vector.x = m_thumbnailScale;
			vector.y = m_thumbnailScale;
			m_thumbnailObj.transform.localScale = vector;
		}
	}

	public void EnableSpSkill(bool flag)
	{
		m_spSkill.SetActive(flag);
	}

	/// <summary>
	/// Also moves the special-skill group to a local position within its parent.
	/// </summary>
	public void EnableSpSkill(bool flag, Vector3 pos)
	{
		m_spSkill.SetActive(flag);
		m_spSkill.transform.localPosition = pos;
	}

	public void EnableSense(bool flag)
	{
		m_sense.SetActive(flag);
	}

	public void EnableSense(bool flag, Vector3 pos)
	{
		m_sense.SetActive(flag);
		m_sense.transform.localPosition = pos;
	}

	/// <summary>
	/// Previews an exp gain of gain plus limitOver pending breaks on sData without changing it. It
	/// sets the gain gauge, the exp text and the badges. When uncertaintyFlag is set, a "?" is
	/// appended to badge labels.
	/// </summary>
	public void SetGainExp(int limitOver, bool uncertaintyFlag, int gain, s_pilot_save_data sData)
	{
		s_pilot_base_param s_pilot_base_param = StorageData.m_pilotBaseParamDict[sData.pilot_mst_id];
		int levelSpan = s_pilot_base_param.level[1] - s_pilot_base_param.level[0];
		// For example, level {20, 70} with five limit sprites gives a step of 10.
		int capStep = (int)((float)levelSpan / (float)m_limitValue.Length);
		int breaksLeft = 0;
		string uncertainMark = string.Empty;
		// breaksLeft is the number of breaks left before the cap reaches level[1]. Cap 60 with step 10
		// gives i = 2. If no i from 0 to 4 reaches it, breaksLeft stays 0 and no break is counted.
		for (int i = 0; i < 5; i++)
		{
			if (sData.level_cap + i * capStep >= s_pilot_base_param.level[1])
			{
				breaksLeft = i;
				break;
			}
		}
		if (uncertaintyFlag)
		{
			uncertainMark = "?";
		}
		// Pending breaks are clamped to those still available. For example, 3 requested with 2
		// left becomes 2, and 0 left forces 0.
		if (limitOver >= breaksLeft)
		{
			limitOver = breaksLeft;
		}
		// At the cap with no pending break, no level can be gained. The gauge is emptied and the
		// method returns before touching any label or badge.
		if (sData.level == sData.level_cap && limitOver == 0)
		{
			m_gainExpGauge.fillAmount = 0f;
			return;
		}
		int levelExp = StorageData.NeedExpCalculation(sData.level, s_pilot_base_param.rarity, s_pilot_base_param.exp_type);
		int nextLevelExp = StorageData.NeedExpCalculation(sData.level + 1, s_pilot_base_param.rarity, s_pilot_base_param.exp_type);
		int expInLevel = sData.exp - levelExp;
		int levelExpSpan = nextLevelExp - levelExp;
		int expAfterGain = expInLevel + gain;
		// The ratio exceeds 1 when the gain crosses a level. For example, 30 of a 100-exp level
		// plus a gain of 150 gives 1.8.
		m_gainExpGauge.fillAmount = (float)expAfterGain / (float)levelExpSpan;
		m_expValue.text = string.Concat((sData.exp - levelExp).ToString(), "/", (nextLevelExp - levelExp).ToString());
		// Break badge. Width is 30 plus 15 per character, so "+2?" gives 75, and the add layer is
		// 15 wider at 90.
		if (limitOver > 0)
		{
			m_stuplabel[1].text = "+" + limitOver + uncertainMark;
			m_stupBG[1].width = 30 + m_stuplabel[1].text.Length * 15;
			m_stupBG_Add[1].width = m_stupBG[1].width + 15;
			m_stupObj[1].SetActive(true);
		}
		else
		{
			m_stupObj[1].SetActive(false);
		}
		// num9 and j advance together. The loop stops at the first threshold the total exp fails
		// to reach, or at the ceiling level_cap + capStep * limitOver. Example: level 10, exp 900,
		// gain 400, thresholds 1000 for level 11 and 1200 for level 12 gives num9 = 3, a gain of
		// +2 levels. With cap 20, step 10 and one break, the ceiling is level 30.
		int num9 = 1;
		for (int j = 1; sData.level + j < sData.level_cap + 1 + capStep * limitOver; j++)
		{
			if (gain + sData.exp >= StorageData.NeedExpCalculation(sData.level + num9, s_pilot_base_param.rarity, s_pilot_base_param.exp_type))
			{
				num9++;
				continue;
			}
			break;
		}
		if (num9 - 1 > 0)
		{
			// The "?" is dropped when the previewed level stays within the current cap, because
			// the uncertain breaks do not affect it.
			if (sData.level + (num9 - 1) <= sData.level_cap)
			{
				uncertainMark = string.Empty;
			}
			int atkS = StorageData.GrowthCurveCalculationTotal("atk_s", sData.level, s_pilot_base_param);
			int atkM = StorageData.GrowthCurveCalculationTotal("atk_m", sData.level, s_pilot_base_param);
			int atkL = StorageData.GrowthCurveCalculationTotal("atk_l", sData.level, s_pilot_base_param);
			int atkX = StorageData.GrowthCurveCalculationTotal("atk_x", sData.level, s_pilot_base_param);
			int newAtkS = StorageData.GrowthCurveCalculationTotal("atk_s", sData.level + (num9 - 1), s_pilot_base_param);
			int newAtkM = StorageData.GrowthCurveCalculationTotal("atk_m", sData.level + (num9 - 1), s_pilot_base_param);
			int newAtkL = StorageData.GrowthCurveCalculationTotal("atk_l", sData.level + (num9 - 1), s_pilot_base_param);
			int newAtkX = StorageData.GrowthCurveCalculationTotal("atk_x", sData.level + (num9 - 1), s_pilot_base_param);
			// Each attack label is written either way, but its badge is shown only for a positive
			// gain.
			m_stuplabel[2].text = "+" + (newAtkS - atkS) + uncertainMark;
			m_stupBG[2].width = 30 + m_stuplabel[2].text.Length * 15;
			m_stupBG_Add[2].width = m_stupBG[2].width + 15;
			if (newAtkS - atkS > 0)
			{
				m_stupObj[2].SetActive(true);
			}
			else
			{
				m_stupObj[2].SetActive(false);
			}
			m_stuplabel[3].text = "+" + (newAtkM - atkM) + uncertainMark;
			m_stupBG[3].width = 30 + m_stuplabel[3].text.Length * 15;
			m_stupBG_Add[3].width = m_stupBG[3].width + 15;
			if (newAtkM - atkM > 0)
			{
				m_stupObj[3].SetActive(true);
			}
			else
			{
				m_stupObj[3].SetActive(false);
			}
			m_stuplabel[4].text = "+" + (newAtkL - atkL) + uncertainMark;
			m_stupBG[4].width = 30 + m_stuplabel[4].text.Length * 15;
			m_stupBG_Add[4].width = m_stupBG[4].width + 15;
			if (newAtkL - atkL > 0)
			{
				m_stupObj[4].SetActive(true);
			}
			else
			{
				m_stupObj[4].SetActive(false);
			}
			m_stuplabel[5].text = "+" + (newAtkX - atkX) + uncertainMark;
			m_stupBG[5].width = 30 + m_stuplabel[5].text.Length * 15;
			m_stupBG_Add[5].width = m_stupBG[5].width + 15;
			if (newAtkX - atkX > 0)
			{
				m_stupObj[5].SetActive(true);
			}
			else
			{
				m_stupObj[5].SetActive(false);
			}
			m_stuplabel[0].text = "+" + (num9 - 1) + uncertainMark;
			m_stupBG[0].width = 30 + m_stuplabel[0].text.Length * 15;
			m_stupBG_Add[0].width = m_stupBG[0].width + 15;
			m_stupObj[0].SetActive(true);
		}
		else
		{
			m_stupObj[0].SetActive(false);
			m_stupObj[2].SetActive(false);
			m_stupObj[3].SetActive(false);
			m_stupObj[4].SetActive(false);
			m_stupObj[5].SetActive(false);
		}
	}

	/// <summary>
	/// Fills the gain gauge with (current + gain) / max. Update calls this with a gain of 0.
	/// </summary>
	private void SetGainExp(int gain, int current, int max)
	{
		int shownExp = current + gain;
		m_gainExpGauge.fillAmount = (float)shownExp / (float)max;
	}

	public void SettingBoxCollider(Vector3 center, Vector3 size)
	{
	}

	/// <summary>
	/// Fills the panel from a saved pilot at its current level, cap and exp. It also rebuilds the
	/// skill-target dialog, the sense rows, the limit sprites and the special-effect markers.
	/// </summary>
	public void SetParameter(s_pilot_save_data sData)
	{
		s_pilot_base_param pilotBaseParamRef = StorageData.m_pilotBaseParamDict[sData.pilot_mst_id];
		m_sendData = sData;
		// Guest, friend and synthesized records have no lock state, so -1 hides both lock buttons.
		if (sData.user_pilot_id == "guest" || sData.user_pilot_id == StorageData.FriendPilotID || sData.user_pilot_id == "__not_user_pilot__")
		{
			ChangeLockButton(-1);
		}
		else
		{
			ChangeLockButton(sData.lock_flag);
		}
		if (pilotBaseParamRef != null)
		{
			int atkS = StorageData.GrowthCurveCalculationTotal("atk_s", sData.level, pilotBaseParamRef);
			int atkM = StorageData.GrowthCurveCalculationTotal("atk_m", sData.level, pilotBaseParamRef);
			int atkL = StorageData.GrowthCurveCalculationTotal("atk_l", sData.level, pilotBaseParamRef);
			int atkX = StorageData.GrowthCurveCalculationTotal("atk_x", sData.level, pilotBaseParamRef);
			m_pilotName.text = pilotBaseParamRef.name;
			m_personality.text = pilotBaseParamRef.personality.ToString();
			m_atkS_Value.text = atkS.ToString();
			m_atkM_Value.text = atkM.ToString();
			m_atkL_Value.text = atkL.ToString();
			m_atkX_Value.text = atkX.ToString();
			m_pilotCost.text = string.Format(LanguageManager.getText("コスト：{0}"), pilotBaseParamRef.cost);
			m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[pilotBaseParamRef.rarity - 1];
			// Only the first skill id is displayed.
			if (StorageData.m_skillBaseParamDict.ContainsKey(pilotBaseParamRef.skill_id[0]))
			{
				s_skill_base_param s_skill_base_param = StorageData.m_skillBaseParamDict[pilotBaseParamRef.skill_id[0]];
				m_spTitle.text = s_skill_base_param.name;
				m_spInfo.text = s_skill_base_param.comment;
				// Trigger id 2 is the case that enables the info button and fills the target list.
				if (s_skill_base_param.trigger_id == 2)
				{
					m_skillInfoButton.gameObject.SetActive(true);
					EventDelegate.Set(m_skillInfoButton.onClick, OnSkillInfoButton);
					if (m_skillTargetMsList == null)
					{
						m_skillTargetMsList = new List<s_ms_base_param>();
					}
					// For each owned entry and each non-zero trigger_param, the entry is added
					// once if any of its group_ids matches. The Contains check keeps an entry
					// matched by several params from being added again.
					for (int i = 0; i < StorageData.m_msSaveDataList.Count; i++)
					{
						s_ms_base_param s_ms_base_param = StorageData.m_msBaseParamDict[StorageData.m_msSaveDataList[i].ms_mst_id];
						for (int j = 0; j < s_skill_base_param.trigger_param.Length; j++)
						{
							if (s_skill_base_param.trigger_param[j] == 0)
							{
								continue;
							}
							for (int k = 0; k < s_ms_base_param.group_id.Length; k++)
							{
								if (!m_skillTargetMsList.Contains(s_ms_base_param) && s_ms_base_param.group_id[k] == s_skill_base_param.trigger_param[j])
								{
									m_skillTargetMsList.Add(s_ms_base_param);
									break;
								}
							}
						}
					}
					m_listIconObj = new GameObject[m_skillTargetMsList.Count];
					int column = 0;
					int row = 0;
					if (m_skillTargetMsList.Count >= 1)
					{
						m_nohaveLabel.SetActive(false);
						m_dialogTitleLabel.SetActive(true);
					}
					else
					{
						m_nohaveLabel.SetActive(true);
						m_dialogTitleLabel.SetActive(false);
					}
					for (int l = 0; l < m_skillTargetMsList.Count; l++)
					{
						m_listIconObj[l] = UnityEngine.Object.Instantiate(m_thumbnailPrefab) as GameObject;
						m_listIconObj[l].transform.parent = m_dialogListPanel;
						// Grid of five columns, 105 apart from x = -210, with rows 93 apart from y
						// = 93. For example, the seventh entry (l = 6) lands in column 1, row 1,
						// at (-105, 0).
						m_listIconObj[l].transform.localPosition = new Vector3(-210 + column * 105, 93 - row * 93);
						m_listIconObj[l].transform.localScale = Vector3.one;
						AssetBundleTexture.StartLoadMsmThumbnail(m_skillTargetMsList[l].ms_mst_id, m_listIconObj[l]);
						column++;
						if (column >= 5)
						{
							column = 0;
							row++;
						}
					}
				}
				else
				{
					m_skillInfoButton.gameObject.SetActive(false);
				}
			}
			else
			{
				m_spTitle.text = string.Empty;
				m_spInfo.text = string.Empty;
				m_skillInfoButton.gameObject.SetActive(false);
			}
			// Sized by the sense label count while the loop runs over sense_id, so sense_id must
			// not be longer than m_senseName, m_senseGetLv or m_senseObj.
			m_senseInfoText = new string[m_senseName.Length];
			for (int m = 0; m < pilotBaseParamRef.sense_id.Length; m++)
			{
				m_senseInfoText[m] = string.Empty;
				// Three cases. A known id other than m_nullSenseID shows its name, open level and
				// color. A known m_nullSenseID blanks and hides the slot. An unknown id shows a
				// dash placeholder and hides the slot.
				if (StorageData.m_senseBaseParamDict.ContainsKey(pilotBaseParamRef.sense_id[m]))
				{
					if (pilotBaseParamRef.sense_id[m] != m_nullSenseID)
					{
						m_senseInfoText[m] = StorageData.m_senseBaseParamDict[pilotBaseParamRef.sense_id[m]].comment;
						m_senseName[m].text = StorageData.m_senseBaseParamDict[pilotBaseParamRef.sense_id[m]].name;
						m_senseGetLv[m].text = string.Format(LanguageManager.getText("取得Lv.{0}"), pilotBaseParamRef.sense_open_level[m]);
						if (pilotBaseParamRef.sense_open_level[m] <= sData.level)
						{
							m_senseName[m].color = m_senseColor[0];
							m_senseGetLv[m].color = m_senseColor[0];
						}
						else
						{
							m_senseName[m].color = m_senseColor[1];
							m_senseGetLv[m].color = m_senseColor[1];
						}
						m_senseObj[m].SetActive(true);
					}
					else
					{
						m_senseName[m].text = string.Empty;
						m_senseObj[m].SetActive(false);
					}
				}
				else
				{
					m_senseName[m].text = "- - - - - - - - - - - -";
					m_senseName[m].color = m_senseColor[0];
					m_senseObj[m].SetActive(false);
				}
			}
		}
		UISprite[] limitValue = m_limitValue;
		foreach (UISprite uISprite in limitValue)
		{
			uISprite.enabled = false;
		}
		// Sprite n lights when the cap is at least level[0] + step * n + 1. For example, level
		// {20, 70} with five sprites gives a step of 10; cap 40 lights n = 0 (needs 21) and n = 1
		// (needs 31) but not n = 2 (needs 41).
		int levelSpan = pilotBaseParamRef.level[1] - pilotBaseParamRef.level[0];
		int capStep = (int)((float)levelSpan / (float)m_limitValue.Length);
		for (int n = 0; n < m_limitValue.Length; n++)
		{
			if (sData.level_cap >= pilotBaseParamRef.level[0] + (capStep * n + 1))
			{
				m_limitValue[n].enabled = true;
			}
		}
		m_lv.text = "Lv." + sData.level + "/" + sData.level_cap;
		int levelExp = StorageData.NeedExpCalculation(sData.level, pilotBaseParamRef.rarity, pilotBaseParamRef.exp_type);
		int nextLevelExp = StorageData.NeedExpCalculation(sData.level + 1, pilotBaseParamRef.rarity, pilotBaseParamRef.exp_type);
		if (sData.level == sData.level_cap)
		{
			m_expValue.text = "MAXLv";
			m_expBar.value = 0f;
		}
		else
		{
			m_expValue.text = string.Concat((sData.exp - levelExp).ToString(), "/", (nextLevelExp - levelExp).ToString());
			m_expBar.value = (float)(sData.exp - levelExp) / (float)(nextLevelExp - levelExp);
		}
		AssetBundleTexture.StartLoadPilotPicture(pilotBaseParamRef.pilot_mst_id, m_thumbnailObj);
		SetSpecialEffect(pilotBaseParamRef.pilot_mst_id);
	}

	/// <summary>
	/// Shows master data as a level-1 pilot. Attacks come from element 0 of each *_atk_up array,
	/// every limit sprite is off, and a sense is lit only when its open level is 1 or lower.
	/// </summary>
	public void SetParameter(s_pilot_base_param sData)
	{
		ChangeLockButton(-1);
		m_pilotName.text = sData.name;
		m_personality.text = sData.personality.ToString();
		m_atkS_Value.text = sData.s_atk_up[0].ToString();
		m_atkM_Value.text = sData.m_atk_up[0].ToString();
		m_atkL_Value.text = sData.l_atk_up[0].ToString();
		m_atkX_Value.text = sData.x_atk_up[0].ToString();
		m_pilotCost.text = string.Format(LanguageManager.getText("コスト：{0}"), sData.cost);
		m_lv.text = "Lv." + 1 + "/" + sData.level[0];
		m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[sData.rarity - 1];
		UISprite[] limitValue = m_limitValue;
		foreach (UISprite uISprite in limitValue)
		{
			uISprite.enabled = false;
		}
		if (StorageData.m_skillBaseParamDict.ContainsKey(sData.skill_id[0]))
		{
			m_spTitle.text = StorageData.m_skillBaseParamDict[sData.skill_id[0]].name;
			m_spInfo.text = StorageData.m_skillBaseParamDict[sData.skill_id[0]].comment;
			s_skill_base_param s_skill_base_param = StorageData.m_skillBaseParamDict[sData.skill_id[0]];
			if (s_skill_base_param.trigger_id == 2)
			{
				m_skillInfoButton.gameObject.SetActive(true);
				EventDelegate.Set(m_skillInfoButton.onClick, OnSkillInfoButton);
				if (m_skillTargetMsList == null)
				{
					m_skillTargetMsList = new List<s_ms_base_param>();
				}
				for (int j = 0; j < StorageData.m_msSaveDataList.Count; j++)
				{
					s_ms_base_param s_ms_base_param = StorageData.m_msBaseParamDict[StorageData.m_msSaveDataList[j].ms_mst_id];
					for (int k = 0; k < s_skill_base_param.trigger_param.Length; k++)
					{
						if (s_skill_base_param.trigger_param[k] == 0)
						{
							continue;
						}
						for (int l = 0; l < s_ms_base_param.group_id.Length; l++)
						{
							if (!m_skillTargetMsList.Contains(s_ms_base_param) && s_ms_base_param.group_id[l] == s_skill_base_param.trigger_param[k])
							{
								m_skillTargetMsList.Add(s_ms_base_param);
								break;
							}
						}
					}
				}
				m_listIconObj = new GameObject[m_skillTargetMsList.Count];
				int column = 0;
				int row = 0;
				if (m_skillTargetMsList.Count >= 1)
				{
					m_nohaveLabel.SetActive(false);
					m_dialogTitleLabel.SetActive(true);
				}
				else
				{
					m_nohaveLabel.SetActive(true);
					m_dialogTitleLabel.SetActive(false);
				}
				for (int m = 0; m < m_skillTargetMsList.Count; m++)
				{
					m_listIconObj[m] = UnityEngine.Object.Instantiate(m_thumbnailPrefab) as GameObject;
					m_listIconObj[m].transform.parent = m_dialogListPanel;
					m_listIconObj[m].transform.localPosition = new Vector3(-210 + column * 105, 93 - row * 93);
					m_listIconObj[m].transform.localScale = Vector3.one;
					AssetBundleTexture.StartLoadMsmThumbnail(m_skillTargetMsList[m].ms_mst_id, m_listIconObj[m]);
					column++;
					if (column >= 5)
					{
						column = 0;
						row++;
					}
				}
			}
			else
			{
				m_skillInfoButton.gameObject.SetActive(false);
			}
		}
		else
		{
			m_spTitle.text = string.Empty;
			m_spInfo.text = string.Empty;
		}
		m_senseInfoText = new string[m_senseName.Length];
		for (int n = 0; n < sData.sense_id.Length; n++)
		{
			m_senseInfoText[n] = string.Empty;
			if (StorageData.m_senseBaseParamDict.ContainsKey(sData.sense_id[n]))
			{
				if (sData.sense_id[n] != m_nullSenseID)
				{
					m_senseInfoText[n] = StorageData.m_senseBaseParamDict[sData.sense_id[n]].comment;
					m_senseName[n].text = StorageData.m_senseBaseParamDict[sData.sense_id[n]].name;
					m_senseGetLv[n].text = string.Format(LanguageManager.getText("取得Lv.{0}"), sData.sense_open_level[n]);
					if (sData.sense_open_level[n] <= 1)
					{
						m_senseName[n].color = m_senseColor[0];
						m_senseGetLv[n].color = m_senseColor[0];
					}
					else
					{
						m_senseName[n].color = m_senseColor[1];
						m_senseGetLv[n].color = m_senseColor[1];
					}
					m_senseObj[n].SetActive(true);
				}
				else
				{
					m_senseName[n].text = string.Empty;
					m_senseObj[n].SetActive(false);
				}
			}
			else
			{
				m_senseName[n].text = "- - - - - - - - - - - -";
				m_senseName[n].color = m_senseColor[0];
				m_senseObj[n].SetActive(false);
			}
		}
		// The exp text uses the level-2 threshold as its denominator, with the bar empty.
		int level2Exp = StorageData.NeedExpCalculation(2, sData.rarity, sData.exp_type);
		m_expValue.text = "0/" + level2Exp;
		m_expBar.value = 0f;
		AssetBundleTexture.StartLoadPilotPicture(sData.pilot_mst_id, m_thumbnailObj);
		SetSpecialEffect(sData.pilot_mst_id);
	}

	/// <summary>
	/// Fallback layout with fixed text and zero stats, using master id 100000 for the picture and
	/// the special effect.
	/// </summary>
	public void SetParameterCommon()
	{
		ChangeLockButton(-1);
		m_pilotName.text = "一般兵";
		m_personality.text = string.Empty;
		m_atkS_Value.text = "0";
		m_atkM_Value.text = "0";
		m_atkL_Value.text = "0";
		m_atkX_Value.text = "0";
		m_pilotCost.text = string.Format(LanguageManager.getText("コスト：{0}"), 0);
		m_lv.text = "Lv.1";
		m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[0];
		// Paths are relative to this object; a path that is not found is skipped through Unity's
		// object-to-bool check.
		string[] hiddenPaths = new string[4] { "UnitState2/Window1/Background3", "UnitState2/Window2", "SPSkillInfo", "SenseInfo" };
		foreach (string path in hiddenPaths)
		{
			Transform child = base.gameObject.transform.FindChild(path);
			if ((bool)child)
			{
				child.gameObject.SetActive(false);
			}
		}
		AssetBundleTexture.StartLoadPilotPicture(100000, m_thumbnailObj);
		SetSpecialEffect(100000);
	}

	/// <summary>
	/// Forwards to the callback set through OnClickCB, doing nothing if none is set.
	/// </summary>
	private void OnClick()
	{
		if (m_callBack != null)
		{
			m_callBack();
		}
	}

	/// <summary>
	/// Arms the Update animation. The final values come from build_up, and diff_level and diff_exp
	/// are the amounts still to be shown.
	/// </summary>
	public void SetBuildUpData(build_up_pilot_R build_up)
	{
		m_buildUpData = build_up;
		m_lvCorrection = build_up.diff_level;
		m_expCorrection = build_up.diff_exp;
		m_expCorrectionf = m_expCorrection;
		m_openSenceIndex = 0;
		// Sets m_openSenceIndex to one past the last slot already open at the pre-enhancement
		// level, skipping id 10000, so Update reports only newly opened slots. For example, open
		// levels {1, 20, 40} at an old level of 25 give index 2.
		for (int i = 0; i < StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id].sense_id.Length; i++)
		{
			if (StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id].sense_id[i] != 10000 && StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id].sense_open_level[i] <= m_buildUpData.pilot_data[0].level - build_up.diff_level)
			{
				m_openSenceIndex = i + 1;
			}
		}
		// A diff_exp of 0 gives a step of 0, so the first Update goes straight to the finishing
		// branch.
		m_decreaseExpf = (float)m_expCorrection / m_countFrameRate;
		m_expGaugeAnimeStart = true;
	}

	private void LevelUpPanelAnimeStart()
	{
		s_pilot_base_param s_pilot_base_param = StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id];
		int levelSpan = s_pilot_base_param.level[1] - s_pilot_base_param.level[0];
		int capStep = (int)((float)levelSpan / (float)m_limitValue.Length);
		bool active = false;
		// When levels were gained, the level badge appears and the end callback waits for the
		// first level tween to finish.
		if (m_buildUpData.diff_level <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
			EventDelegate.Set(m_lvTwPos[0].onFinished, LevelUpPanelAnimeEnd);
		}
		m_stuplabel[0].text = "+" + m_buildUpData.diff_level;
		m_stupBG[0].width = 30 + m_stuplabel[0].text.Length * 15;
		m_stupBG_Add[0].width = m_stupBG[0].width + 15;
		m_stupObj[0].SetActive(active);
		m_levelupObj.SetActive(active);
		m_levelupObjBG.SetActive(active);
		// Break count is the cap gain divided by the step, truncated. For example, cap 40 to 60
		// with a step of 10 gives +2.
		int capGain = m_buildUpData.pilot_data[0].level_cap - EnhanceResults.m_beforeLevelCap;
		int breakGain = 0;
		if (capGain <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
			// With no level gain, the end callback is hooked to the break tween instead.
			if (m_buildUpData.diff_level <= 0)
			{
				EventDelegate.Set(m_lvTwPos[1].onFinished, LevelUpPanelAnimeEnd);
			}
			breakGain = (int)((float)capGain / (float)capStep);
		}
		m_stuplabel[1].text = "+" + breakGain;
		m_stupBG[1].width = 30 + m_stuplabel[1].text.Length * 15;
		m_stupBG_Add[1].width = m_stupBG[1].width + 15;
		m_stupObj[1].SetActive(active);
		// Attack gains are measured between the pre-enhancement level (level - diff_level) and the
		// final level.
		int beforeAtkS = StorageData.GrowthCurveCalculationTotal("atk_s", m_buildUpData.pilot_data[0].level - m_buildUpData.diff_level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int beforeAtkM = StorageData.GrowthCurveCalculationTotal("atk_m", m_buildUpData.pilot_data[0].level - m_buildUpData.diff_level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int beforeAtkL = StorageData.GrowthCurveCalculationTotal("atk_l", m_buildUpData.pilot_data[0].level - m_buildUpData.diff_level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int beforeAtkX = StorageData.GrowthCurveCalculationTotal("atk_x", m_buildUpData.pilot_data[0].level - m_buildUpData.diff_level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int afterAtkS = StorageData.GrowthCurveCalculationTotal("atk_s", m_buildUpData.pilot_data[0].level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int afterAtkM = StorageData.GrowthCurveCalculationTotal("atk_m", m_buildUpData.pilot_data[0].level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int afterAtkL = StorageData.GrowthCurveCalculationTotal("atk_l", m_buildUpData.pilot_data[0].level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		int afterAtkX = StorageData.GrowthCurveCalculationTotal("atk_x", m_buildUpData.pilot_data[0].level, StorageData.m_pilotBaseParamDict[m_buildUpData.pilot_data[0].pilot_mst_id]);
		if (afterAtkS - beforeAtkS <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
		}
		m_stuplabel[2].text = "+" + (afterAtkS - beforeAtkS);
		m_stupBG[2].width = 30 + m_stuplabel[2].text.Length * 15;
		m_stupBG_Add[2].width = m_stupBG[2].width + 15;
		m_stupObj[2].SetActive(active);
		if (afterAtkM - beforeAtkM <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
		}
		m_stuplabel[3].text = "+" + (afterAtkM - beforeAtkM);
		m_stupBG[3].width = 30 + m_stuplabel[3].text.Length * 15;
		m_stupBG_Add[3].width = m_stupBG[3].width + 15;
		m_stupObj[3].SetActive(active);
		if (afterAtkL - beforeAtkL <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
		}
		m_stuplabel[4].text = "+" + (afterAtkL - beforeAtkL);
		m_stupBG[4].width = 30 + m_stuplabel[4].text.Length * 15;
		m_stupBG_Add[4].width = m_stupBG[4].width + 15;
		m_stupObj[4].SetActive(active);
		if (afterAtkX - beforeAtkX <= 0)
		{
			active = false;
		}
		else
		{
			active = true;
		}
		m_stuplabel[5].text = "+" + (afterAtkX - beforeAtkX);
		m_stupBG[5].width = 30 + m_stuplabel[5].text.Length * 15;
		m_stupBG_Add[5].width = m_stupBG[5].width + 15;
		m_stupObj[5].SetActive(active);
		// With neither a level nor a cap gain reported, the end callback is called at once.
		if (m_buildUpData.diff_level <= 0 && m_buildUpData.diff_level_cap <= 0)
		{
			LevelUpPanelAnimeEnd();
		}
	}

	public void LevelUpPanelAnimeEnd()
	{
		if (m_expAnimeEndCB != null)
		{
			m_expAnimeEndCB();
		}
	}

	/// <summary>
	/// Shows the popup at slot 1's position only when that slot has description text. PressSense2
	/// to PressSense4 do the same for slots 2 to 4.
	/// </summary>
	public void PressSense1()
	{
		if (m_senseInfoText[0] != string.Empty)
		{
			m_fukidashiText.SetPosition(m_fukidashiPos[0], m_fukidashitogePos[0]);
			m_fukidashiText.SetText(m_senseInfoText[0]);
			m_fukidashiText.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each ReleaseSense method hides the one shared popup, whichever slot opened it.
	/// </summary>
	public void ReleaseSense1()
	{
		m_fukidashiText.gameObject.SetActive(false);
	}

	public void PressSense2()
	{
		if (m_senseInfoText[1] != string.Empty)
		{
			m_fukidashiText.SetPosition(m_fukidashiPos[1], m_fukidashitogePos[1]);
			m_fukidashiText.SetText(m_senseInfoText[1]);
			m_fukidashiText.gameObject.SetActive(true);
		}
	}

	public void ReleaseSense2()
	{
		m_fukidashiText.gameObject.SetActive(false);
	}

	public void PressSense3()
	{
		if (m_senseInfoText[2] != string.Empty)
		{
			m_fukidashiText.SetPosition(m_fukidashiPos[2], m_fukidashitogePos[2]);
			m_fukidashiText.SetText(m_senseInfoText[2]);
			m_fukidashiText.gameObject.SetActive(true);
		}
	}

	public void ReleaseSense3()
	{
		m_fukidashiText.gameObject.SetActive(false);
	}

	public void PressSense4()
	{
		if (m_senseInfoText[3] != string.Empty)
		{
			m_fukidashiText.SetPosition(m_fukidashiPos[3], m_fukidashitogePos[3]);
			m_fukidashiText.SetText(m_senseInfoText[3]);
			m_fukidashiText.gameObject.SetActive(true);
		}
	}

	public void ReleaseSense4()
	{
		m_fukidashiText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Scales the dialog from 0 to 1. Swapping the finish delegates lets only ShowFinish fire, and
	/// ResetToBeginning restarts the tween from its from value.
	/// </summary>
	private void OnSkillInfoButton()
	{
		m_diaLogTw.from = new Vector3(0f, 0f, 1f);
		m_diaLogTw.to = new Vector3(1f, 1f, 1f);
		m_diaLogTw.RemoveOnFinished(m_hideFinishDelegate);
		m_diaLogTw.onFinished.Add(m_showFinishDelegate);
		m_diaLogTw.enabled = true;
		m_diaLogTw.ResetToBeginning();
	}

	private void ShowFinish()
	{
	}

	private void HideFinish()
	{
	}

	/// <summary>
	/// Mirror of OnSkillInfoButton: scales the dialog from 1 to 0 with only HideFinish attached.
	/// </summary>
	public void SkillInfoClose()
	{
		m_diaLogTw.from = new Vector3(1f, 1f, 1f);
		m_diaLogTw.to = new Vector3(0f, 0f, 1f);
		m_diaLogTw.RemoveOnFinished(m_showFinishDelegate);
		m_diaLogTw.onFinished.Add(m_hideFinishDelegate);
		m_diaLogTw.enabled = true;
		m_diaLogTw.ResetToBeginning();
	}

	public void PushLockButton()
	{
		LockSend();
	}

	private void LockSend()
	{
		// Every button is suspended until LockSendResponse handles a successful reply.
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);
		save_pilot_lock_flag_Q save_pilot_lock_flag_Q = new save_pilot_lock_flag_Q();
		save_pilot_lock_flag_Q.num = 1;
		save_pilot_lock_flag_Q.user_pilot_ids = new string[save_pilot_lock_flag_Q.num];
		save_pilot_lock_flag_Q.user_pilot_ids[0] = m_sendData.user_pilot_id;
		save_pilot_lock_flag_Q.flag_array = new byte[save_pilot_lock_flag_Q.num];
		// Sends the inverse of the current flag: 1 becomes 0, and any other value becomes 1.
		if (m_sendData.lock_flag == 1)
		{
			save_pilot_lock_flag_Q.flag_array[0] = 0;
		}
		else
		{
			save_pilot_lock_flag_Q.flag_array[0] = 1;
		}
		GssSiteServer.ConnectWithTicket<save_pilot_lock_flag_R>(save_pilot_lock_flag_Q, LockSendResponse);
	}

	private void LockSendResponse(GameConnect.GssProtocolBase cR)
	{
		GameConnectError gameConnectError = cR._error;
		// Applies the same inversion locally only after an error-free reply, then stores the
		// record, refreshes the buttons, resumes input and plays a sound.
		if (gameConnectError == GameConnectError.NONE)
		{
			if (m_sendData.lock_flag == 1)
			{
				m_sendData.lock_flag = 0;
			}
			else
			{
				m_sendData.lock_flag = 1;
			}
			StorageData.UpdataSaveDataPilot(m_sendData);
			ChangeLockButton(m_sendData.lock_flag);
			ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
			CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_WIPE");
		}
	}

	/// <summary>
	/// 1 shows the unlock button, 0 shows the lock button, and any other value (SetParameter passes
	/// -1) hides both.
	/// </summary>
	private void ChangeLockButton(int isLock)
	{
		switch (isLock)
		{
		case 1:
			m_lockButton.SetActive(false);
			m_unLockButton.SetActive(true);
			break;
		case 0:
			m_lockButton.SetActive(true);
			m_unLockButton.SetActive(false);
			break;
		default:
			m_lockButton.SetActive(false);
			m_unLockButton.SetActive(false);
			break;
		}
	}

	public TickerUpdate TickerUpdate()
	{
		return m_tickerUpdate;
	}

	/// <summary>
	/// The root marker follows IsExistEffectivenessData. Every type marker is cleared first, so
	/// stale markers from a previous pilot never remain.
	/// </summary>
	private void SetSpecialEffect(int mst_id)
	{
		m_specialEffect.SetActive(StorageData.IsExistEffectivenessData(mst_id, false));
		int num;
		for (num = 0; num < m_specialEffectType.Length; num++)
		{
			m_specialEffectType[num].SetActive(false);
		}
		s_effectiveness_value_data[] effectivenessData = StorageData.GetEffectivenessData(mst_id, false);
		if (effectivenessData == null || effectivenessData.Length <= 0)
		{
			return;
		}
		s_effectiveness_value_data[] array = effectivenessData;
		foreach (s_effectiveness_value_data s_effectiveness_value_data in array)
		{
			// Atk and Def share marker 0, Point lights marker 1 and Drop lights marker 2. Any
			// other type lights nothing.
			switch ((StorageData.EffectivenessType)s_effectiveness_value_data.effectiveness_type)
			{
			case StorageData.EffectivenessType.Atk:
			case StorageData.EffectivenessType.Def:
				m_specialEffectType[0].SetActive(true);
				break;
			case StorageData.EffectivenessType.Point:
				m_specialEffectType[1].SetActive(true);
				break;
			case StorageData.EffectivenessType.Drop:
				m_specialEffectType[2].SetActive(true);
				break;
			}
		}
	}
}
