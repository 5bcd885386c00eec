/*
 * Drives a unit detail panel. It fills labels, gauges, rarity and range sprites, and limit-break
 * marks, either from a unit's save data or from master data alone. It previews or animates the
 * stat gains from feeding experience, and it toggles a unit's lock flag through the server.
 * SetParameter (or a Setup overload that calls it) must run first, because it sets the current and
 * max HP, user id and save data that the other steps read. After a build-up, SetBuildUpData starts
 * the experience count in Update, and HPGaugeAnimeSetUp followed by HPGaugeAnimeStart starts the
 * HP fill. When the experience count finishes, LevelUpPanelAnimeStart shows the gain labels and
 * the ExpAnimeEndCB callback is eventually invoked.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class UnitInfo : MonoBehaviour {
	/// <summary>
	/// Signature used both for the click callback and for the end-of-level-up-animation callback.
	/// </summary>
	public delegate void CallBack();
	
	public UITexture			m_unitTex;
	public UnityEngine.GameObject		m_thumbnailObj;
	public UISprite				m_rarityMark;
	public UILabel				m_unitName;
	public UILabel				m_unitCost;
	public UILabel				m_groundProper;
	public UILabel				m_spaceProper;
	public UISprite				m_rangeMark;
	public UILabel				m_weaponName;
	public UILabel				m_lv;
	/// <summary>
	/// Limit-break marks; their count also splits the master level range into equal limit-break
	/// steps in every step calculation below.
	/// </summary>
	public UISprite[]			m_limitValue;
	public UIProgressBar		m_hpBar;
	public UILabel				m_hpValue;
	public UILabel				m_attackValue;
	public UILabel				m_defenseValue;
	public UIProgressBar		m_expBar;
	public UILabel				m_expValue;
	public UnityEngine.GameObject		m_spSkill;
	public UILabel				m_spTitle;
	public UILabel				m_spInfo;
	public UnityEngine.GameObject		m_recGauge;
	public UILabel				m_recTime;
	public UIProgressBar		m_recBar;
	public UnityEngine.BoxCollider		m_boxCollider;
	
	/// <summary>
	/// Sprite names are built as top + bottom, where the bottom is indexed by rarity-1 or
	/// battle_type-1, so both values are treated as 1-based.
	/// </summary>
	public string				m_rarityTexNameTop;
	public string[]				m_rarityTexNameBottom;
	public string				m_rangeTexNameTop;
	public string[]				m_rangeTexNameBottom;
	
	public UnityEngine.GameObject		m_levelupObj;
	public UnityEngine.GameObject		m_levelupObjBG;
	
	/// <summary>
	/// Number of Update frames the HP and experience counts are spread over; with 60, a gain of 300
	/// moves 5 per frame.
	/// </summary>
	public float				m_countFrameRate = 60;
	
	/// <summary>
	/// These four arrays are indexed alike: 0 level, 1 limit-break, 2 HP, 3 ATK, 4 DEF, so each
	/// needs at least five entries.
	/// </summary>
	public UnityEngine.GameObject[]		m_stupObj;
	public UISprite[]			m_stupBG;
	public UISprite[]			m_stupBG_Add;
	public UILabel[]			m_stuplabel;
	
	/// <summary>
	/// Entry 0 (level gain) or entry 1 (limit-break only) gets LevelUpPanelAnimeEnd as its finish
	/// handler.
	/// </summary>
	public TweenPosition[]		m_lvTwPos;

	public UnityEngine.GameObject		m_expWindow;
	public UISprite				m_gainHpGauge;
	public UISprite				m_gainExpGauge;
	
	public UnityEngine.GameObject		m_lockButton;
	public UnityEngine.GameObject		m_unLockButton;
	
	public TickerUpdate			m_tickerUpdate;
	
	public UnityEngine.GameObject		m_specialEffect;
	public UnityEngine.GameObject[]	m_specialEffectType;
	
	public CustomizePartsList	m_customPerts;
	public UILabel				m_addAttack;
	public UILabel				m_addDefence;
	
	/// <summary>
	/// Update forces the thumbnail's x and y scale back to this value every frame.
	/// </summary>
	public float				m_thumbnailScale = 0.58f;
	
	private CallBack			m_callBack;
	
	private build_up_ms_R		m_buildUpData;
	
	/// <summary>
	/// Marks save data that is not tied to a unit the user owns; such data gets no lock buttons and
	/// no HP lookup from storage.
	/// </summary>
	private const string		c_NotUserMsId = "__not_user_ms__";
	
	/// <summary>
	/// Empty until SetParameter; Update refreshes HP from storage only when this holds a real user
	/// unit id.
	/// </summary>
	private string				m_userId = string.Empty;
		
	/// <summary>
	/// Experience not yet counted into the gauge; the float keeps the fractional part lost by
	/// flooring each frame.
	/// </summary>
	private int					m_expCorrection;
	private float				m_expCorrectionf;
	
	private bool				m_expGaugeAnimeStart;
	private bool				m_hpGaugeAnimeStart;
	
	/// <summary>
	/// Levels not yet shown; the displayed level is the real level minus this, and it drops by one
	/// each time the count crosses a threshold.
	/// </summary>
	private int					m_lvCorrection;
	
	/// <summary>
	/// Experience removed from the correction each frame, set by SetBuildUpData.
	/// </summary>
	private float				m_decreaseExpf;
	private int					m_decreaseExp;
	
	/// <summary>
	/// Also serves as a marker: while it is 0, Update keeps reloading the current HP from storage.
	/// </summary>
	private int					m_beforeHp;
	/// <summary>
	/// Per-frame HP step and running total for the HP fill animation.
	/// </summary>
	private float				m_hpgaugeGain;
	private float				m_totalGain;
	
	private int					m_maxHp;
	private int					m_currentHp;
	
	private CallBack 			m_expAnimeEndCB;
	
	private TweenAlpha			m_levelupTwAlpha;
	private TweenPosition		m_levelupBGTwPos;
	private TweenAlpha			m_levelupBGTwAlpha;
	
	/// <summary>
	/// Max HP before the build-up, used as the baseline for the HP gain label in
	/// LevelUpPanelAnimeStart.
	/// </summary>
	private int					m_beforeMaxHP;
	
	/// <summary>
	/// Save data last shown; the lock toggle reads and flips its lock_flag.
	/// </summary>
	private s_ms_save_data m_sendData;
	
	public static string TitleName{
		get{ return "ユニット詳細"; }
	}
		
	public CallBack OnClickCB{
		set{ m_callBack = value; }
	}
	
	public CallBack ExpAnimeEndCB{
		set{ m_expAnimeEndCB = value; }
	}
	
	/// <summary>
	/// Caches the level-up tweens; the level-up branch in Update uses them, so Start must have run
	/// before an experience animation crosses a level.
	/// </summary>
	void Start(){
		m_levelupTwAlpha = m_levelupObj.GetComponent<TweenAlpha>();
		m_levelupBGTwPos = m_levelupObj.GetComponent<TweenPosition>();
		m_levelupBGTwAlpha = m_levelupObjBG.GetComponent<TweenAlpha>();
	}
	
	/// <summary>
	/// Shows a friend's unit; the friend's equipped custom part ids are passed so the parts and
	/// bonuses come from that list rather than the save data.
	/// </summary>
	public void Setup(s_user_public _friend_, CallBack _onclick_cb_){
		UnitSelect.UnitStatus unit_status = StorageData.GetFriendUnitStatus(_friend_);

		OnClickCB = _onclick_cb_;
		EnableSpSkill(true);
		EnableRecGauge(false);
		SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));	
		SetParameter(unit_status.m_saveData, false, _friend_.ace_ms_equip_cp);
	}
	
	/// <summary>
	/// Builds level-1 save data from master data alone, so the panel can show a unit the user does
	/// not own.
	/// </summary>
	public void Setup(int _master_id_, CallBack _onclick_cb_){
		s_ms_base_param ms_base_param = StorageData.m_msBaseParamDict[_master_id_];
		s_ms_save_data data = new s_ms_save_data();
		
		data.user_ms_id = c_NotUserMsId;
		data.ms_mst_id = _master_id_;
		data.level = 1;
		// drop_cap is multiplied by 0, so the cap is just level[0]; for levels [40, 80] the
		// section is 40, drop_cap 10, and the cap 40.
		var level_section = ms_base_param.level[1] - ms_base_param.level[0];
		var drop_cap = (int)(level_section / 4.0f);
		data.level_cap = (short)(ms_base_param.level[0] + drop_cap * 0);
		// Experience is set to the threshold of level 1 itself, so progress toward level 2 starts
		// at 0.
		data.exp = (int)StorageData.NeedExpCalculation(data.level, ms_base_param.rarity, ms_base_param.exp_type);
		data.hp = ms_base_param.hp[0];
		data.max_hp = ms_base_param.hp[0];
		
		OnClickCB = _onclick_cb_;
		EnableSpSkill(true);
		EnableRecGauge(false);
		SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));	
		SetParameter(data, false);
	}
	
	void Update(){
		// HP fill: the bar uses the float total and the text uses its floor; for HP 100 to 400
		// over 60 frames the step is 5, and the branch stops once 400 is reached.
		if (m_hpGaugeAnimeStart) {
			m_totalGain += m_hpgaugeGain;
			int gain = Mathf.FloorToInt(m_totalGain);
			m_hpBar.value = (float)(m_beforeHp + m_totalGain)/(float)m_maxHp;
			m_hpValue.text = (m_beforeHp + gain).ToString() + "/" + m_maxHp;
			
			if (m_beforeHp + gain >= m_currentHp) {
				// Resetting to 0 hands HP display back to the storage refresh below for owned
				// units.
				m_beforeHp = 0;
				m_hpGaugeAnimeStart = false;
			}
		}
		
		if (m_expGaugeAnimeStart) {
			// before and after are the experience thresholds of the displayed level and the next
			// one; they are recalculated every frame because the displayed level can change.
			int before = StorageData.NeedExpCalculation(m_buildUpData.ms_data[0].level - m_lvCorrection, StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id].rarity, StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id].exp_type);
			int after = StorageData.NeedExpCalculation(m_buildUpData.ms_data[0].level - m_lvCorrection + 1, StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id].rarity, StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id].exp_type);
			
			// Counts the correction down; when it reaches 0, the else branch on the next frame
			// draws the final values, starts the gain panel and ends the animation.
			if (m_expCorrection > 0) {
				m_expCorrectionf -= m_decreaseExpf; 
				m_expCorrection = Mathf.FloorToInt(m_expCorrectionf);
				if (m_expCorrection <= 0){
					m_expCorrection = 0;
					m_expCorrectionf = 0;
				}
			} else {
				m_expCorrection = 0;
				m_expValue.text = (m_buildUpData.ms_data[0].exp - m_expCorrection - before) + "/" + (after - before);
				m_expBar.value = (float)(m_buildUpData.ms_data[0].exp - m_expCorrection - before) / (float)(after - before);
				
				LevelUpPanelAnimeStart();
				
				m_expGaugeAnimeStart = false;
			}
			
			// Once the shown experience reaches the next threshold, one level is revealed and the
			// level-up tweens replay; at most one level per frame.
			if ((after - (m_buildUpData.ms_data[0].exp - m_expCorrection)) <= 0) {
				m_lvCorrection = m_lvCorrection - 1;
				
				m_levelupObj.SetActive(true);
				m_levelupObjBG.SetActive(true);
				
				m_levelupTwAlpha.ResetToBeginning();
				m_levelupTwAlpha.enabled = true;
				
				m_levelupBGTwPos.ResetToBeginning();
				m_levelupBGTwPos.enabled = true;
				
				m_levelupBGTwAlpha.ResetToBeginning();
				m_levelupBGTwAlpha.enabled = true;
			}
			
			// At the cap, the gauge shows MAXLv instead of progress.
			if ((m_buildUpData.ms_data[0].level - m_lvCorrection) == m_buildUpData.ms_data[0].level_cap) {
				m_expValue.text = "MAXLv";
				m_expBar.value = 0;
			} else {
				m_expValue.text = (m_buildUpData.ms_data[0].exp - m_expCorrection - before) + "/" + (after - before);
				m_expBar.value = (float)(m_buildUpData.ms_data[0].exp - m_expCorrectionf - before) / (after - before);
			}
			
			// The gain gauge uses the real experience, not the corrected one, so it shows the
			// final position within the displayed level.
			SetGainExp(0, m_buildUpData.ms_data[0].exp - before, after - before);
		}
		
		//初回のHPは赴任中チェックが無く、変動がないのでここで赴任中のユニットのみ赴任中のHPを反映させる
		if (m_beforeHp == 0 && m_userId != string.Empty && m_userId != c_NotUserMsId) {
			// Runs every frame while no HP animation is pending, so time-based HP changes in
			// storage show up live.
			m_currentHp = StorageData.GetNowMsmHp(m_userId);
			m_hpValue.text = m_currentHp.ToString() + "/" + m_maxHp;
			m_hpBar.value = (float)m_currentHp / (float)m_maxHp;
		}
		
		Vector3 pos;
		
		// Rescales only when both x and y differ from the target; z is kept.
		if(m_thumbnailObj.transform.localScale.x != m_thumbnailScale)
        {
            if(m_thumbnailObj.transform.localScale.y != m_thumbnailScale) {
                pos = m_thumbnailObj.transform.localScale;
                pos.x = m_thumbnailScale;
                pos.y = m_thumbnailScale;

                m_thumbnailObj.transform.localScale = pos;
            }
        }
	}
	
	/// <summary>
	/// The skill panel and the custom parts list are shown or hidden together.
	/// </summary>
	public void EnableSpSkill(bool flag){
		m_spSkill.SetActive(flag);
		EnableCustomPartsInfo(flag);
	}
	public void EnableSpSkill(bool flag, Vector3 pos){
		m_spSkill.SetActive(flag);
		EnableCustomPartsInfo(flag);
		m_spSkill.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Acts only when the parts list is already active, so this can hide the list but never turns
	/// on an inactive one.
	/// </summary>
	private void EnableCustomPartsInfo(bool flag){
		if(m_customPerts != null) {
			if(m_customPerts.gameObject.GetActive()) {
				m_customPerts.gameObject.SetActive(flag);
			}
		}
    }
    
	public void EnableRecGauge(bool flag){
		m_recGauge.SetActive(flag);
	}
	public void EnableRecGauge(bool flag, Vector3 pos){
		m_recGauge.SetActive(flag);
		m_recGauge.transform.localPosition = pos;
	}
	
	/// <summary>
	/// Fill is (current + gain) / max; for 300 + 100 of 500 it is 0.8.
	/// </summary>
	public void SetGainHP(int gain){
		int worp = m_currentHp + gain;
		m_gainHpGauge.fillAmount = (float)worp/(float)m_maxHp;
	}
	
	public void SetGainHPText(int gain){
		m_stuplabel[2].text = "+" + gain.ToString();
		// The background grows 15 per character; "+120" gives 25 + 4 × 15 = 85.
		m_stupBG[2].width = 25 + m_stuplabel[2].text.Length * 15;
		m_stupObj[2].SetActive(true);
	}
	
	/// <summary>
	/// Previews what feeding gain experience would do: it fills the gain gauge and sets the +level,
	/// +limit-break, +HP, +ATK and +DEF labels. When uncertaintyFlag is set, "?" is appended to the
	/// labels.
	/// </summary>
	public void SetGainExp(int limitOver, bool uncertaintyFlag, int gain, s_ms_save_data sData) {
		//機体定数取得
		s_ms_base_param msm_base_param = StorageData.m_msBaseParamDict[sData.ms_mst_id];
		
		var level_section = msm_base_param.level[1] - msm_base_param.level[0];
		var level_grow_limit = (int)( (float)level_section / m_limitValue.Length);

		int iv = 0;
		string concat = string.Empty;
		
		// Finds how many limit-break steps remain before the max level. For [40, 80] with 4 marks
		// the step is 10, and cap 60 reaches 80 at i = 2, so iv = 2. If no i from 0 to 4 reaches
		// it, iv stays 0.
		for(int i = 0; i < 5; i++){
			if(sData.level_cap + i * level_grow_limit >= msm_base_param.level[1]){
				iv = i;
				break;
			}
		}
		
		if (uncertaintyFlag) {
			concat = "?";
		}
		
		// A requested limit-break count is clamped to what remains possible.
		if (limitOver >= iv) {
			limitOver = iv;
		}
		
		
		//限界突破前
		if (sData.level == sData.level_cap && limitOver == 0) {
			m_gainExpGauge.fillAmount = 0;
		} else {
			//次のレベルまでの経験値取得
			int nowExpValue = StorageData.NeedExpCalculation(sData.level, msm_base_param.rarity, msm_base_param.exp_type);
			int needLevelUp = StorageData.NeedExpCalculation(sData.level + 1, msm_base_param.rarity, msm_base_param.exp_type);
			
			//経験値
			int nowExp = sData.exp - nowExpValue;
			int levelUpExp = needLevelUp - nowExpValue;
			
			//経験値Gageに変換
			int worp = nowExp + gain;
			// Fill can exceed 1 when the gain passes the next level.
			m_gainExpGauge.fillAmount = (float)worp / (float)levelUpExp;
			
			m_expValue.text = (sData.exp - nowExpValue) + "/" + (needLevelUp - nowExpValue);
			
			if (limitOver > 0) {
				int l = limitOver;
				m_stuplabel[1].text = "+" + l + concat;
				m_stupBG[1].width = 30 + m_stuplabel[1].text.Length * 15;
				m_stupBG_Add[1].width = m_stupBG[1].width + 15;
				m_stupObj[1].SetActive(true);
			}else{
				m_stupObj[1].SetActive(false);
			}
			
			int dropLevel = 1;
			// Counts thresholds passed by exp + gain, bounded by the cap raised by limitOver
			// steps. If level 10 passes the thresholds for 11 and 12 but not 13, dropLevel ends at
			// 3, which means +2 levels.
			for(int j = 1; sData.level + j < (sData.level_cap + 1 + (level_grow_limit * limitOver)) ; j++){
				if(gain + sData.exp >= StorageData.NeedExpCalculation(sData.level + dropLevel, msm_base_param.rarity, msm_base_param.exp_type)){
					dropLevel += 1;
				}else{
					break;
				}
			}
			
			if(dropLevel - 1 > 0){
				
				
				// If the predicted level stays within the current cap, the result does not depend
				// on a limit-break, so "?" is dropped.
				if(sData.level + (dropLevel - 1) <= sData.level_cap){
					concat = string.Empty;
				}
				
				int beforeHP = StorageData.GrowthCurveCalculationTotal("hp", sData.level, msm_base_param);
				// The same custom part bonus is added to before and after, so the shown ATK and
				// DEF gains come from level growth only.
				int beforeATK = StorageData.GrowthCurveCalculationTotal("atk", sData.level, msm_base_param) + CustomPartsCommon.getCustomPertsEffect_ATK(sData);
				int beforeDEF = StorageData.GrowthCurveCalculationTotal("def", sData.level, msm_base_param) + CustomPartsCommon.getCustomPertsEffect_DEF(sData);
				
				int afterHP = StorageData.GrowthCurveCalculationTotal("hp", sData.level + (dropLevel - 1), msm_base_param);	
				int afterATK = StorageData.GrowthCurveCalculationTotal("atk", sData.level + (dropLevel - 1), msm_base_param) + CustomPartsCommon.getCustomPertsEffect_ATK(sData);
				int afterDEF = StorageData.GrowthCurveCalculationTotal("def", sData.level + (dropLevel - 1), msm_base_param) + CustomPartsCommon.getCustomPertsEffect_DEF(sData);
				
				m_stuplabel[2].text = "+" + (afterHP - beforeHP) + concat;
				m_stupBG[2].width = 30 + m_stuplabel[2].text.Length * 15;
				m_stupBG_Add[2].width = m_stupBG[2].width + 15;
				
				// Stat labels stay hidden when the gain is not positive; the level label is always
				// shown once levels are gained.
				if ((afterHP - beforeHP) > 0) {
					m_stupObj[2].SetActive(true);
				} else {
					m_stupObj[2].SetActive(false);
				}
				
				m_stuplabel[3].text = "+" + (afterATK - beforeATK) + concat;
				m_stupBG[3].width = 30 + m_stuplabel[3].text.Length * 15;
				m_stupBG_Add[3].width = m_stupBG[3].width + 15;
				
				if ((afterATK - beforeATK) > 0) {
					m_stupObj[3].SetActive(true);
				} else {
					m_stupObj[3].SetActive(false);
				}
				
				m_stuplabel[4].text = "+" + (afterDEF - beforeDEF) + concat;
				m_stupBG[4].width = 30 + m_stuplabel[4].text.Length * 15;
				m_stupBG_Add[4].width = m_stupBG[4].width + 15;
				
				if ((afterDEF - beforeDEF) > 0) {
					m_stupObj[4].SetActive(true);
				} else {
					m_stupObj[4].SetActive(false);
				}
				
				m_stuplabel[0].text = "+" + (dropLevel - 1) + concat;
				m_stupBG[0].width = 30 + m_stuplabel[0].text.Length * 15;
				m_stupBG_Add[0].width = m_stupBG[0].width + 15;
				m_stupObj[0].SetActive(true);
			} else {
				m_stupObj[0].SetActive(false);
				m_stupObj[2].SetActive(false);
				m_stupObj[3].SetActive(false);
				m_stupObj[4].SetActive(false);
			}
		}
	}
	
	private void SetGainExp(int gain, int current, int max) {
		
		int worp = current + gain;
		
		m_gainExpGauge.fillAmount = (float)worp / (float)max;
	}
	
	public void SettingBoxCollider(Vector3 center, Vector3 size){
	}
	
	/// <summary>
	/// Fills the whole panel from a unit's save data. cp_ids, when given, replaces the save data's
	/// own parts for the part bonuses. online makes HP come from the data itself instead of
	/// storage.
	/// </summary>
	public void SetParameter(s_ms_save_data sData, bool online = false, int[] cp_ids = null){
		//機体定数取得
		s_ms_base_param msm_base_param = StorageData.m_msBaseParamDict[sData.ms_mst_id];
		
		m_sendData = sData;
		
		// Guest, friend and not-owned units get neither lock button (-1 hides both).
		if(sData.user_ms_id == "guest" || sData.user_ms_id == StorageData.FriendUnitID || sData.user_ms_id == c_NotUserMsId) {
			ChangeLockButton(-1);
		} else {
			ChangeLockButton(sData.lock_flag);
		}
		
		if(cp_ids != null) {
			m_customPerts.Setup(cp_ids,
				CustomPartsCommon.getUnitCustomPertsCost(sData),
				CustomPartsCommon.getUnitCustomPertsCostRemainder(sData)
			);
		} else {
			m_customPerts.Setup(sData);
		}
		
		// 装備カスタムパーツの効果
		int addATK = 0;
		if(cp_ids == null) {
			addATK = CustomPartsCommon.getCustomPertsEffect_ATK(sData);
		} else {
			addATK = CustomPartsCommon.getCustomPertsEffect_ATK(sData, cp_ids);
		}

		int addDEF = 0;
		if(cp_ids == null) {
			addDEF = CustomPartsCommon.getCustomPertsEffect_DEF(sData);
		} else {
			addDEF = CustomPartsCommon.getCustomPertsEffect_DEF(sData, cp_ids);
		}

		// Bonus labels appear only for a positive part bonus.
		if(addATK <= 0) {
			m_addAttack.gameObject.SetActive(false);
		} else {
			m_addAttack.gameObject.SetActive(true);
			m_addAttack.text = string.Format("(+{0})", addATK);
		}

		if(addDEF <= 0) {
			m_addDefence.gameObject.SetActive(false);
		} else {
			m_addDefence.gameObject.SetActive(true);
			m_addDefence.text = string.Format("(+{0})", addDEF);
		}

		if (msm_base_param != null) {
			int attackValue				= StorageData.GrowthCurveCalculationTotal("atk", (int)sData.level , msm_base_param);
			int defenseValue			= StorageData.GrowthCurveCalculationTotal("def", (int)sData.level , msm_base_param);
			
			m_unitName.text				= msm_base_param.name;
			m_weaponName.text			= msm_base_param.weapon_name;
			m_attackValue.text 			= (attackValue + addATK).ToString ();
			m_defenseValue.text 		= (defenseValue + addDEF).ToString ();
			
			// The cost format string is passed through LanguageManager before the cost is
			// inserted.
			m_unitCost.text 			= string.Format (LanguageManager.getText ("コスト：{0}"), msm_base_param.cost);

			m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[msm_base_param.rarity-1];
			m_rangeMark.spriteName = m_rangeTexNameTop + m_rangeTexNameBottom[(int)msm_base_param.battle_type-1];
		}
		
		foreach(var mark in m_limitValue) {
			mark.enabled = false;
		}
			
		int level_section = msm_base_param.level[1] - msm_base_param.level[0];
		int level_grow_limit = (int)( (float)level_section / m_limitValue.Length);
		
		// Mark i lights when cap ≥ level[0] + step × i + 1. For [40, 80], 4 marks and cap 60,
		// marks 0 and 1 light (41 and 51) but not mark 2 (61).
		for (int i = 0; i < m_limitValue.Length; i++) {
			if(sData.level_cap >= msm_base_param.level[0] + ((level_grow_limit * i) + 1)){
				m_limitValue[i].enabled = true;
			}
		}
		
		// Online data is given the not-owned marker so Update never overwrites its HP from
		// storage.
		if (online) {
			m_userId = c_NotUserMsId;
		} else {
			m_userId = sData.user_ms_id;
		}
		
		m_maxHp = sData.max_hp;
		m_currentHp = !(sData.user_ms_id == c_NotUserMsId) && !online ? StorageData.GetNowMsmHp(sData.user_ms_id) : sData.hp;
		m_hpBar.value = (float)m_currentHp/(float)m_maxHp;
		m_lv.text = "Lv." + sData.level + "/" + sData.level_cap;
		m_hpValue.text = m_currentHp.ToString() + "/" + m_maxHp;
		
		// Other landform values leave both labels as they were.
		switch((StorageData.LandformType)msm_base_param.landform_type){
			case StorageData.LandformType.NoWeak:
				m_groundProper.text = "○";
				m_spaceProper.text = "○";
				break;
			case StorageData.LandformType.SpaceWeak:
				m_groundProper.text = "○";
				m_spaceProper.text = "×";
				break;
			case StorageData.LandformType.GroundWeak:
				m_groundProper.text = "×";
				m_spaceProper.text = "○";
				break;
		}
		
		// Only the first skill id is looked up; an unknown id blanks the texts.
		if (StorageData.m_spSkillBaseParamDict.ContainsKey(msm_base_param.skill_id[0])){
			m_spTitle.text = StorageData.m_spSkillBaseParamDict[msm_base_param.skill_id[0]].name;
			m_spInfo.text = StorageData.m_spSkillBaseParamDict[msm_base_param.skill_id[0]].comment;
		} else {
			m_spTitle.text = string.Empty;
			m_spInfo.text = string.Empty;
		}
		
		//次のレベルまでの経験値取得
		int nowExpValue = StorageData.NeedExpCalculation(sData.level, msm_base_param.rarity, msm_base_param.exp_type);
		int needLevelUp = StorageData.NeedExpCalculation(sData.level + 1, msm_base_param.rarity, msm_base_param.exp_type);
		
		if(sData.level == sData.level_cap) {
			m_expValue.text = "MAXLv";
			m_expBar.value = 0;
		} else {
			// Shows progress within the current level: experience minus the level's threshold, out
			// of the gap to the next threshold.
			m_expValue.text = (sData.exp - nowExpValue) + "/" + (needLevelUp - nowExpValue);
			m_expBar.value = (float)(sData.exp - nowExpValue)/(float)(needLevelUp - nowExpValue);
		}
		
		AssetBundleTexture.StartLoadMsmPicture(msm_base_param.ms_mst_id, m_thumbnailObj);
		
		SetSpecialEffect(msm_base_param.ms_mst_id);
	}
	
	/// <summary>
	/// Shows master data at level 1 with base stats, and no lock buttons, custom parts or bonuses.
	/// </summary>
	public void SetParameter(s_ms_base_param sData, int develop){
		
		ChangeLockButton(-1);
		
		m_unitName.text 			= sData.name;
		m_weaponName.text			= sData.weapon_name;
		m_attackValue.text 			= sData.atk[0].ToString ();
		m_defenseValue.text 		= sData.def[0].ToString ();
		m_unitCost.text 			= string.Format (LanguageManager.getText ("コスト：{0}"), sData.cost);
		// The level cap shown is level[0].
		m_lv.text					= "Lv." + 1 + "/" + sData.level[0];
		
		m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[sData.rarity-1];
		m_rangeMark.spriteName = m_rangeTexNameTop + m_rangeTexNameBottom[(int)sData.battle_type-1];
		
		foreach(var mark in m_limitValue) {
			mark.enabled = false;
		}
		
		switch((StorageData.LandformType)sData.landform_type){
			case StorageData.LandformType.NoWeak:
				m_groundProper.text = "○";
				m_spaceProper.text = "○";
				break;
			case StorageData.LandformType.SpaceWeak:
				m_groundProper.text = "○";
				m_spaceProper.text = "×";
				break;
			case StorageData.LandformType.GroundWeak:
				m_groundProper.text = "×";
				m_spaceProper.text = "○";
				break;
		}
		
		m_maxHp									= sData.hp[0];
		m_currentHp								= sData.hp[0];
		m_hpValue.text							= sData.hp[0] + "/" + sData.hp[0];
		
		if (StorageData.m_spSkillBaseParamDict.ContainsKey(sData.skill_id[0])){
			m_spTitle.text = StorageData.m_spSkillBaseParamDict[sData.skill_id[0]].name;
			m_spInfo.text = StorageData.m_spSkillBaseParamDict[sData.skill_id[0]].comment;
		} else {
			m_spTitle.text = string.Empty;
			m_spInfo.text = string.Empty;
		}
		
		//次のレベルまでの経験値取得
		int needLevelUp = StorageData.NeedExpCalculation(2, sData.rarity, sData.exp_type);
		m_expValue.text = "0" + "/" + needLevelUp;
		m_expBar.value = 0;
		
		AssetBundleTexture.StartLoadMsmPicture(sData.ms_mst_id, m_thumbnailObj);

		SetSpecialEffect(sData.ms_mst_id);
		
		// develop == 0 darkens the thumbnail to dark grey.
		if(develop == 0){
			UITexture tex = m_thumbnailObj.GetComponent<UITexture>();
			Color col = new Color(0.157f, 0.157f, 0.157f, 1.0f);
			tex.color = col;
		}
		
		// Parts are reset to an empty list before the list and bonus labels are hidden, so nothing
		// from a previously shown unit remains.
		m_customPerts.Setup(new int[0], 0, 0);
		
		
		m_customPerts.gameObject.SetActive(false);
		m_addAttack .gameObject.SetActive(false);
		m_addDefence.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Starts the experience count: the display starts diff_level levels and diff_exp experience
	/// behind and catches up in Update. For diff_exp 1200 at 60 frames, the step is 20 per frame.
	/// With diff_exp 0, the first frame goes straight to the gain panel.
	/// </summary>
	public void SetBuildUpData(build_up_ms_R build_up){
		m_buildUpData = build_up;
		
		m_lvCorrection = build_up.diff_level;
		m_expCorrection = build_up.diff_exp;
		m_expCorrectionf = m_expCorrection;
		
		m_decreaseExpf = (float)m_expCorrection / m_countFrameRate;
		
		m_expGaugeAnimeStart = true;
	}
	
	
	
	/// <summary>
	/// Must follow SetParameter, which sets m_currentHp and m_maxHp. It shows the old HP and
	/// computes the per-frame step; the old max HP is kept for the gain labels.
	/// </summary>
	public void HPGaugeAnimeSetUp(int beforeHp, int beforeMaxHP){
		m_beforeMaxHP = beforeMaxHP;
		m_beforeHp = beforeHp;
		m_hpBar.value = (float)m_beforeHp/(float)m_maxHp;
		m_hpValue.text = m_beforeHp + "/" + m_maxHp;
		
		m_hpgaugeGain = (m_currentHp - m_beforeHp) / m_countFrameRate;
	}
	
	public void HPGaugeAnimeStart(){
		m_hpGaugeAnimeStart = true;
	}
	
	/// <summary>
	/// Runs the callback registered through OnClickCB, if any.
	/// </summary>
	void OnClick(){
		if(m_callBack != null) {
			m_callBack();
		}
	}
	
	/// <summary>
	/// Shows the gains after a build-up. It compares level, limit-breaks, max HP, ATK and DEF
	/// before and after, shows only the positive ones, and arranges for LevelUpPanelAnimeEnd to run
	/// when the relevant tween finishes.
	/// </summary>
	void LevelUpPanelAnimeStart() {
		s_ms_base_param msm_base_param = StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id];
		
		int level_section = msm_base_param.level[1] - msm_base_param.level[0];
		int level_grow_limit = (int)( (float)level_section / m_limitValue.Length);
		
		bool flag = false;
		
		if(m_buildUpData.diff_level <= 0) {
			flag = false;
		} else {
			flag = true;
			
			EventDelegate.Set(m_lvTwPos[0].onFinished, LevelUpPanelAnimeEnd);
		}
		
		m_stuplabel[0].text 		= "+" + m_buildUpData.diff_level;
		m_stupBG[0].width 			= 30 + m_stuplabel[0].text.Length * 15;
		m_stupBG_Add[0].width 		= m_stupBG[0].width + 15;
		m_stupObj[0].SetActive(flag);
		
		m_levelupObj.SetActive(flag);
		m_levelupObjBG.SetActive(flag);
		
		// Cap increase since before the build-up; a rise of 20 with a step of 10 shows +2.
		int before = m_buildUpData.ms_data[0].level_cap - EnhanceResults.m_beforeLevelCap;
		int limitOver = 0;
		if(before <= 0) {
			flag = false;
		}else{
			flag = true;
			// With no level gain, the limit-break tween supplies the end callback instead of the
			// level tween.
			if(m_buildUpData.diff_level <= 0) {
				EventDelegate.Set(m_lvTwPos[1].onFinished, LevelUpPanelAnimeEnd);
			}
			//+が出てくるタイミングを分かるようにするため
			limitOver = (int)((float)before/(float)level_grow_limit);
		}
		
		m_stuplabel[1].text			= "+" + limitOver;
		m_stupBG[1].width 			= 30 + m_stuplabel[1].text.Length * 15;
		m_stupBG_Add[1].width		= m_stupBG[1].width + 15;
		m_stupObj[1].SetActive(flag);
		
		// HPの増加量表示
		// 確定済みの HP を保持しておき、アニメ開始時に値を設定する
		var prevMaxHp = m_beforeMaxHP;
		
		// ATK and DEF before are taken at level - diff_level with the same parts, so the
		// difference reflects level growth.
		var prevAtk = StorageData.GrowthCurveCalculationTotal("atk", 
		                                      m_buildUpData.ms_data [0].level - m_buildUpData.diff_level,
		                                      StorageData.m_msBaseParamDict [m_buildUpData.ms_data [0].ms_mst_id]
		) + CustomPartsCommon.getCustomPertsEffect_ATK(m_buildUpData.ms_data[0]);

		var prevDef = StorageData.GrowthCurveCalculationTotal("def",
		                                      m_buildUpData.ms_data[0].level - m_buildUpData.diff_level,
		                                      StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id]
		) + CustomPartsCommon.getCustomPertsEffect_DEF(m_buildUpData.ms_data[0]);
		
		var currMaxHp = m_buildUpData.ms_data [0].max_hp;
		
		var currAtk = StorageData.GrowthCurveCalculationTotal("atk", 
		                                      m_buildUpData.ms_data[0].level, 
		                                      StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id]
		) + CustomPartsCommon.getCustomPertsEffect_ATK(m_buildUpData.ms_data[0]);
		
		var currDef = StorageData.GrowthCurveCalculationTotal("def", 
		                                      m_buildUpData.ms_data[0].level, 
		                                      StorageData.m_msBaseParamDict[m_buildUpData.ms_data[0].ms_mst_id]
		) + CustomPartsCommon.getCustomPertsEffect_DEF(m_buildUpData.ms_data[0]);
		
		if((currMaxHp - prevMaxHp) <= 0 ) {
			flag = false;
		} else {
			flag = true;
		}
		
		m_stuplabel[2].text				= "+" + (currMaxHp - prevMaxHp);
		m_stupBG[2].width 				= 30 + m_stuplabel[2].text.Length * 15;
		m_stupBG_Add[2].width 			= m_stupBG[2].width + 15;
		m_stupObj[2].SetActive(flag);
		
		if((currAtk - prevAtk) <= 0) {
			flag = false;
		} else {
			flag = true;
		}
		
		m_stuplabel[3].text				= "+" + (currAtk - prevAtk);
		m_stupBG[3].width 				= 30 + m_stuplabel[3].text.Length * 15;
		m_stupBG_Add[3].width 			= m_stupBG[3].width + 15;
		m_stupObj[3].SetActive(flag);
		
		if((currDef - prevDef) <= 0) {
			flag = false;
		} else {
			flag = true;
		}
		
		
		m_stuplabel[4].text				= "+" + (currDef - prevDef);
		m_stupBG[4].width 				= 30 + m_stuplabel[4].text.Length * 15;
		m_stupBG_Add[4].width 			= m_stupBG[4].width + 15;
		m_stupObj[4].SetActive(flag);
		
		// With neither a level gain nor a cap rise, no tween has the handler, so the end callback
		// is called right away.
		if (m_buildUpData.diff_level <= 0 && before <= 0) {
			LevelUpPanelAnimeEnd();
		}
	}
	
	public void LevelUpPanelAnimeEnd(){
		if (m_expAnimeEndCB != null) {
			m_expAnimeEndCB();
		}
	}
	
	public void PushLockButton(){
		LockSend();
	}
	
	/// <summary>
	/// Blocks all buttons while the request is out, and sends this one unit with the inverse of its
	/// current lock flag.
	/// </summary>
	private void LockSend(){
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(true);		
		var send = new save_ms_lock_flag_Q();
		
		send.num = 1;
		send.user_ms_ids = new string[send.num];
		send.user_ms_ids[0] = m_sendData.user_ms_id;
		
		send.flag_array = new byte[send.num];
		if(m_sendData.lock_flag == 1){
			send.flag_array[0] = 0;
		}else{
			send.flag_array[0] = 1;
		}
		
		GssSiteServer.ConnectWithTicket<save_ms_lock_flag_R> (send, LockSendResponse);
	}
	
	private void LockSendResponse(GssSiteSystem.GameConnect.GssProtocolBase cR){
		var el = cR._error;
		
		// Any nonzero error leaves the local flag and the buttons unchanged.
		if(el != (GssSiteSystem.GameConnectError)0){
			return;
		}
		
		// The flag is flipped locally only after the server accepts it, then written back to
		// storage so other screens see it.
		if(m_sendData.lock_flag == 1){
			m_sendData.lock_flag = 0;
		} else {
			m_sendData.lock_flag = 1;
		}
		
		StorageData.UpdataSaveDataMsm(m_sendData);
		
		ChangeLockButton(m_sendData.lock_flag);
		ScreenSwitchingDirecting.Ref.AllButtonSuspend(false);
		
		CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_WIPE");
	}
	
	/// <summary>
	/// 1 (locked) shows the unlock button, 0 shows the lock button, and any other value hides both.
	/// </summary>
	private void ChangeLockButton(int isLock) {
		switch(isLock) {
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
	
	public TickerUpdate TickerUpdate(){
		return m_tickerUpdate;
	}

	/// <summary>
	/// The special marker shows when any effect data exists. The type icons are cleared and then
	/// set per entry: ATK and DEF share icon 0, Point uses 1 and Drop uses 2, and other types show
	/// nothing.
	/// </summary>
	private void SetSpecialEffect(int mst_id) {
		// スペシャル単体
		m_specialEffect.SetActive(StorageData.IsExistEffectivenessData(mst_id, true));
		
		for(int i = 0; i < m_specialEffectType.Length; ++i) {
			m_specialEffectType[i].SetActive(false);
		}
		// スペシャルの効果
		s_effectiveness_value_data[] datas
			= StorageData.GetEffectivenessData(mst_id, true);
		if(datas != null && datas.Length > 0) {
			foreach(var it in datas) {
				switch((StorageData.EffectivenessType)it.effectiveness_type) {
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
}
