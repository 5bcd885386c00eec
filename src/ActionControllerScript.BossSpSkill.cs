/*
 * Runs the special (SP) skill gauges for the two skill slots and the part-break rules of boss
 * units, and loads a unit's base stats from CSVB tables. Each update call adds scaled time to a
 * slot's counter and raises the gauge one step per interval. setSpSkillUse writes that interval,
 * or -1 to stop the slot charging; isBossSpUse picks the case from which parts are broken. When a
 * part breaks, PartsBreakAfterSetStatus raises the owning enemy's stats, records the break and
 * re-runs the gauge rules for every slot. SetCSVBParameter must run before the size, range-type
 * and skill data are read, and it ends by setting up senses, parts and range type.
 */
using UnityEngine;
using System.Collections.Generic;
using SoldierParameter;
using System.Linq;

public partial class ActionControllerScript : MonoBehaviour
{
    private void SpSkillGaqugeIntervalUpdate(float in_rate, int in_SpSkillIndex = 1)
    {
        // A negative interval means setSpSkillUse has stopped this slot from charging (it stores
        // -1), so the method returns before touching any timer.
        float gaugeUpInterval = m_spSkillGaugeUpInterval[in_SpSkillIndex] * in_rate;
        if (gaugeUpInterval < 0.0f)
        {
            return;
        }
        //倍々計算でSPゲージ上昇量の変更
        switch ((MissionManager.TeamId)m_playerTeam)
        {
            case MissionManager.TeamId.Players1:
            case MissionManager.TeamId.Players2:
            case MissionManager.TeamId.Players3:
            case MissionManager.TeamId.Players4:
                switch ((StorageData.SortieItemIdType)StorageData.SortieItemId)
                {
                    case StorageData.SortieItemIdType.SpUp:
                    case StorageData.SortieItemIdType.SpUpMini:
                        in_rate = StorageData.GetItemEffectValue(StorageData.SortieItemId, in_rate);
                        break;
                }
                break;
        }
        // The interval is recomputed here because in_rate may have been replaced by the item
        // effect above.
        gaugeUpInterval = m_spSkillGaugeUpInterval[in_SpSkillIndex] * in_rate;
        //SPゲージ上昇タイムを超えているか調べ、続いてゲージが最大でないか調べ、
        //共に満たしていたらSPゲージを1増やす
        if (m_spSkillGaugeUpTimeCount[in_SpSkillIndex] >= gaugeUpInterval)
        {
            //SPゲージが溜まっていない）
            if (m_spSkillGauge[in_SpSkillIndex] < m_spSkillGaugeMax)
            {
                m_spSkillGauge[in_SpSkillIndex]++;
                m_spSkillGaugeUpTimeCount[in_SpSkillIndex] -= gaugeUpInterval;

                //SPゲージが満タンになった
                if (CheckSPSkillGaugeisFull(in_SpSkillIndex))
                {
                    // Resets the full-gauge timer that SpSkillUseDisUpdate counts up for enemies,
                    // so their decision delay starts from the moment the gauge fills.
                    m_spSkillInvocationTimeCount[in_SpSkillIndex] = 0;

                    //エフェクトを再生
                    //消えないのでとりあえずOneShotで再生
                    m_effectSPFlash.PlayOneShot(this.transform.position);
					CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_READY");
                    //アースリアクション（SP準備完了）
                    TriggeringCheck(GenerationTiming.SpMax, null);
                }
            }
        }
        else
        {
            // Charge time uses the global time scale, so slowing game time also slows the gauge.
            m_spSkillGaugeUpTimeCount[in_SpSkillIndex] += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        }
    }

    /// <summary>
    /// SPゲージ遷移順をデータベースから取得したメモリに格納する
    /// </summary>
    private void SpSkillSwitchByPriority()
    {
        // Both loops run exactly once (i = 0, j = 1), so this compares only slot 0 with slot 1.
        // The slot with the fuller gauge is chosen, and slot 0 wins a tie: gauges 5 and 5 give
        // index 0, and 3 and 4 give index 1.
        int currentSpSkillIndex = 0;

        //昇順に並び替え
        for (int i = 0; i < 1; i++)
        {
            for (int j = 1; j > i; j--)
            {
                if (m_spSkillGauge[j - 1] >= m_spSkillGauge[j])
                {
                    currentSpSkillIndex = j - 1;
                }
                else
                {
                    currentSpSkillIndex = j;
                }
            }
        }
        //次のインデックスへ
        m_currentSpSkillIndex = currentSpSkillIndex;

        //現在使用するSPスキルを変更
        ChangeSpSkill(m_currentSpSkillIndex);
    }

    /// <summary>
    /// Non-enemy units may always use the skill. An enemy needs its gauge held full for the slot's
    /// delay, then a percentage roll against its AI data. An enemy with no m_pilotEnemy always gets
    /// false.
    /// </summary>
    private bool SpSkillUseTimeControll(int in_SpSkillIndex)
    {
        bool isSpSkillUse = false;

        if (IsEnemy == false)
        {
            isSpSkillUse = true;

            return isSpSkillUse;
        }

        //エネミーの場合のみ実行
        if (m_pilotEnemy != null)
        {
            //エネミーのスキルゲージが満タンの時間をカウントして、
            //スキル発動時間を越えたらスキルを判定する
            bool isActiveCounter = SpSkillUseDisUpdate(in_SpSkillIndex);

            //スキル判定を行わない
            if (isActiveCounter == false)
            {
                // The timer is reset only after a check has actually been made, so a failed roll
                // waits one full delay before the next roll.
                return isSpSkillUse;
            }

            //スキル判定を行ったのでカウンターを0にする
            m_spSkillInvocationTimeCount[in_SpSkillIndex] = 0;

            //エネミーの発動確率から発動判定
            float dice = UnityEngine.Random.value * 100;
            // Random.value lies in [0,1], so dice lies in [0,100] and is compared to a percentage.
            // A rate of 30 succeeds on about 30% of checks, and a rate of 100 always succeeds.
            float rate = 0.0f;
            switch (in_SpSkillIndex)
            {
                case (int)SpSkillSlotNo.SpSkillSlot_1:
                    rate = m_pilotEnemy.AiParam.m_spStartProb;
                    break;
                case (int)SpSkillSlotNo.SpSkillSlot_2:
                    rate = m_pilotEnemy.AiParam.m_sp2StartProb;
                    break;
            }
            if (dice <= rate)
            {
                isSpSkillUse = true;
            }
        }

        return isSpSkillUse;
    }

    /// <summary>
    /// Counts how long the gauge has stayed full and reports when that time reaches the slot's
    /// delay. It reads m_pilotEnemy without a null check, and SpSkillUseTimeControll calls it only
    /// after checking that field.
    /// </summary>
    private bool SpSkillUseDisUpdate(int in_SpSkillIndex)
    {
        bool isOverSpSkillCheckTime = false;

        //ゲージ満タンの時間を計測
        if (CheckSPSkillGaugeisFull(in_SpSkillIndex) && IsEnemy)
        {
            // Unlike the gauge charge, this counter uses unscaled Time.deltaTime.
            m_spSkillInvocationTimeCount[in_SpSkillIndex] += Time.deltaTime;
        }
        else
        {
            //SPゲージが溜まっていないときは時間をリセット
            m_spSkillInvocationTimeCount[in_SpSkillIndex] = 0;
        }

        //スキル判定を始める時間を取得し、その時間を越えた場合はスキルの判定を行う
        float in_spStartDisTime = 0.0f;
        switch (in_SpSkillIndex)
        {
            case (int)SpSkillSlotNo.SpSkillSlot_1:
                in_spStartDisTime = m_pilotEnemy.AiParam.m_spStartDisTime;
                break;
            case (int)SpSkillSlotNo.SpSkillSlot_2:
                in_spStartDisTime = m_pilotEnemy.AiParam.m_sp2StartDisTime;
                break;
        }
        if (m_spSkillInvocationTimeCount[in_SpSkillIndex] >= in_spStartDisTime)
        {
            // The counter is clamped to the delay so it stays at the limit until the caller resets
            // it. With a 3-second delay, the method returns true on every call from 3 seconds
            // onward until the reset.
            m_spSkillInvocationTimeCount[in_SpSkillIndex] = in_spStartDisTime;

            isOverSpSkillCheckTime = true;
        }

        return isOverSpSkillCheckTime;
    }

    //部位破壊したらステータス上昇
    private void PartsBreakAfterSetStatus(ActionControllerScript.PartsInfo in_pInfo)
    {
		// ATK and DEF gains are fractions of the enemy's current values, so they compound over
		// repeated breaks: damage 200 with a rate of 0.1 gains 20, and the next break works from
		// 220. The int casts round toward zero. Speed gains are instead based on this unit's
		// UnitParameter values.
		if(m_pilotEnemy != null && in_pInfo != null && m_pilotEnemy.m_actionController != null)
		{
			//攻撃力上昇
			int upperATK  = (int)(m_pilotEnemy.m_actionController.m_bulletDamage * in_pInfo.m_breakAfterUpperATK);
			m_pilotEnemy.m_actionController.m_bulletDamage += upperATK;

			//防御力上昇
			int upperDEF = (int)(m_pilotEnemy.m_actionController.m_armor * in_pInfo.m_breakAfterUpperDEF);
			m_pilotEnemy.m_actionController.m_armor += upperDEF;

			//昇順度上昇
			float upperSPD  = this.UnitParameter.m_moveSpeed * in_pInfo.m_breakAfterUpperSPD;
			m_pilotEnemy.m_actionController.m_moveSpeed += upperSPD;

			float upperTurnSPD  = this.UnitParameter.m_moveTurnSpeed * in_pInfo.m_breakAfterUpperSPD;
			m_pilotEnemy.m_actionController.m_rotaSpeed += upperTurnSPD;

			//即時ダメージを与える
			int damage = (int)(m_pilotEnemy.m_actionController.m_maxHitPoint * in_pInfo.m_breakAfterDamage);
			// Instant damage is a fraction of max HP taken straight off current HP. A max HP of
			// 5000 with a rate of 0.05 removes 250.
			m_pilotEnemy.m_actionController.m_currentHitPoint -= damage;

			//0=存在無し.1～6=存在している部位の数値
			StorageData.m_specialMissionData.partDestoryIds[(int)in_pInfo.m_partsNum - 1] = (int)in_pInfo.m_partsNum;
			
			//SPゲージ量変更
			PartsBreakAfterSpSkillGaugeUpdate(m_pilotEnemy, in_pInfo);
		}
    }

    /// <summary>
    /// 部位破壊条件によるSP技の発動可否を判定する
    /// </summary>
    private void PartsBreakAfterSpSkillGaugeUpdate(PilotEnemy in_enemy, PartsInfo in_pInfo)
    {
		// Indexed directly by m_partsNum, so the array has room for index 6.
		bool[] partsBreak = new bool[7];
		// Marks the broken part in the enemy's part table, then builds a lookup from part number
		// to broken flag that isBossSpUse reads.
		for(int i = 0;i < 6;i++)
		{
			partsBreak[i] = false;
		}

		foreach(PartsInfo p in in_enemy.m_actionController.m_partsInfo.Values)
		{
			if(in_pInfo.m_partsNum == p.m_partsNum)
			{
				p.m_isBreak = true;
			}
			partsBreak[(int)(p.m_partsNum)] = p.m_isBreak;
		}

		// Re-evaluates every slot after the break. An allowed slot is reset to its initial gauge
		// and charge rate. Any other result calls UseSPSkillGauge and stops the slot charging.
		for(int i = 0;i < (int)(SpSkillSlotNo.SpSkillSlot_Max);i++)
		{
			IS_PARTS_BREAK_SPSKILL_USE charge = isBossSpUse(in_enemy.AiParam, partsBreak, i);
			switch (charge)
			{
			case IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE:
				setSpSkillUse(in_enemy,true, i);
				break;
			case IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE:
				UseSPSkillGauge(i);
				setSpSkillUse(in_enemy, false, i);
				break;
			default:
				UseSPSkillGauge(i);
				setSpSkillUse(in_enemy, false, i);
				break;
			}
		}
    }

    /// <summary>
    /// 部位破壊条件によるSP技の発動可否を判定する（引数指定無し　攻略も含む　フィールド変数使用）
    /// </summary>
    private void PartsBreakAfterSpSkillGaugeUpdate(PilotEnemy in_enemy)
    {
        // Applies the same per-slot rules with no part counted as broken, and unlike the overload
        // above it never calls UseSPSkillGauge.
        if (in_enemy == null)
        {
            return;
        }

        // Every flag stays false, so a PARTS_BREAK condition passes only when both reference parts
        // are None, and a PARTS_NOT_BREAK condition always passes.
        bool[] partsBreak = new bool[7];
        for (int i = 0; i < 6; i++)
        {
            partsBreak[i] = false;
        }


		for(int i = 0;i < (int)(SpSkillSlotNo.SpSkillSlot_Max);i++)
		{
			IS_PARTS_BREAK_SPSKILL_USE charge = isBossSpUse(in_enemy.AiParam, partsBreak, i);
			switch (charge)
			{
			case IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE:
				setSpSkillUse(in_enemy,true, i);
				break;
			case IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE:
				setSpSkillUse(in_enemy, false, i);
				break;
			default:
				setSpSkillUse(in_enemy, false, i);
				break;
			}
		}
    }

    /// <summary>
    /// 条件ごとにBossのSP技の発動可否を判定する
    /// </summary>
    private IS_PARTS_BREAK_SPSKILL_USE isBossSpUse(NPCAIParameter aiParam, bool[] isPartsBreak, int in_SpSkillIndex = 1)
    {

        // Reads the charge condition and the two reference parts for the slot. For a slot other
        // than 1 or 2, the condition stays UNKNOWN, which falls to the default NOT_USE, unless a
        // reference-part check returns earlier.
        IS_PARTS_BREAK_SPSKILL_USE returnCode = IS_PARTS_BREAK_SPSKILL_USE.UNKNOWN;
        BOSS_SPSKILL_CHARGE_CONDITIONS in_SpConditionItem = BOSS_SPSKILL_CHARGE_CONDITIONS.UNKNOWN;
        PartsInfo.PartsNum in_SpRefPart1 = PartsInfo.PartsNum.All;
        PartsInfo.PartsNum in_SpRefPart2 = PartsInfo.PartsNum.All;
        switch (in_SpSkillIndex)
        {
            case (int)SpSkillSlotNo.SpSkillSlot_1:
                in_SpConditionItem = (BOSS_SPSKILL_CHARGE_CONDITIONS)aiParam.m_spConditionItem;
                in_SpRefPart1 = (PartsInfo.PartsNum)aiParam.m_SpRefPart1;
                in_SpRefPart2 = (PartsInfo.PartsNum)aiParam.m_SpRefPart2;
                break;
            case (int)SpSkillSlotNo.SpSkillSlot_2:
                in_SpConditionItem = (BOSS_SPSKILL_CHARGE_CONDITIONS)aiParam.m_sp2ConditionItem;
                in_SpRefPart1 = (PartsInfo.PartsNum)aiParam.m_Sp2RefPart1;
                in_SpRefPart2 = (PartsInfo.PartsNum)aiParam.m_Sp2RefPart2;
                break;
        }
        
        //0部位の場合、At_sp条件に関係があるのでSP技を別途処理に入れるためにTrueで返さなければならない
        if ((int)in_SpRefPart1 == 0 || (int)in_SpRefPart2 == 0)
        {
            // This check runs before the condition switch, so a slot with either reference part at
            // 0 is allowed whatever its condition.
            returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE;
            return returnCode;
        }

        switch (in_SpConditionItem)
        {
            //画面端継続変動キャラ
            //0画面端常にゲージ増加
            case BOSS_SPSKILL_CHARGE_CONDITIONS.BOSS_SP_ALWAYS_RISE:
                returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE;
                return returnCode;

            case BOSS_SPSKILL_CHARGE_CONDITIONS.BOSS_SP_NOT_RISE:
                returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE;
                return returnCode;

            //1部位が破壊された場合
            case BOSS_SPSKILL_CHARGE_CONDITIONS.PARTS_BREAK:
                bool tmpPartsBreak1 = false;
                bool tmpPartsBreak2 = false;

                // For PARTS_BREAK, a reference of None counts as already broken, so one real part
                // alone can decide. With references 2 and None, breaking part 2 returns USE.
                if (in_SpRefPart1 == PartsInfo.PartsNum.None)
                {
                    tmpPartsBreak1 = true;
                }
                else
                {
                    tmpPartsBreak1 = isPartsBreak[(int)in_SpRefPart1];
                }

                if (in_SpRefPart2 == PartsInfo.PartsNum.None)
                {
                    tmpPartsBreak2 = true;
                }
                else
                {
                    tmpPartsBreak2 = isPartsBreak[(int)in_SpRefPart2];
                }

                if (tmpPartsBreak1 == true && tmpPartsBreak2 == true)
                {
                    returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE;//true
                    return returnCode;
                }
                returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE;//false
                return returnCode;

            //複数の部位が破壊しない場合変動キャラ
            case BOSS_SPSKILL_CHARGE_CONDITIONS.PARTS_NOT_BREAK:
                bool tmpPartsBreak_1 = false;
                bool tmpPartsBreak_2 = false;

                // For PARTS_NOT_BREAK, None counts as intact. Both references must be intact, so
                // breaking either listed part turns the slot off.
                if (in_SpRefPart1 == PartsInfo.PartsNum.None)
                {
                    tmpPartsBreak_1 = false;
                }
                else
                {
                    tmpPartsBreak_1 = isPartsBreak[(int)in_SpRefPart1];
                }

                if (in_SpRefPart2 == PartsInfo.PartsNum.None)
                {
                    tmpPartsBreak_2 = false;
                }
                else
                {
                    tmpPartsBreak_2 = isPartsBreak[(int)in_SpRefPart2];
                }

                if (tmpPartsBreak_1 == false && tmpPartsBreak_2 == false)
                {
                    returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_USE;//true
                    return returnCode;
                }
                returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE;//false

                return returnCode;

            default:
                returnCode = IS_PARTS_BREAK_SPSKILL_USE.PARTS_BREAK_SPSKILL_NOT_USE;

                return returnCode;
        }
    }

    /// <summary>
    /// SP技の発動可否の状態から、SP技の発動可能な時間を決める
    /// </summary>
    private void setSpSkillUse(PilotEnemy in_enemy,bool isUse = true, int in_SpSkillIndex = 1)
    {
        // When a slot is enabled, its gauge is set to the initial value clamped to [0,
        // m_spSkillGaugeMax]. The charge time is split evenly over the gauge steps, so a full
        // charge from empty takes the charge time: 30 seconds over a max of 10 gives 3 seconds per
        // step.
        if (isUse)
        {
            int in_SpInit = 0;
            float in_SpChargeTime = 0f;
            switch (in_SpSkillIndex)
            {
                case (int)SpSkillSlotNo.SpSkillSlot_1:
                    in_SpInit = in_enemy.AiParam.m_SpInit;
                    in_SpChargeTime = in_enemy.AiParam.m_SpChargeTime;
                    break;
                case (int)SpSkillSlotNo.SpSkillSlot_2:
                    in_SpInit = in_enemy.AiParam.m_Sp2Init;
                    in_SpChargeTime = in_enemy.AiParam.m_Sp2ChargeTime;
                    break;
            }

            m_spSkillGauge[in_SpSkillIndex] = Mathf.Clamp(in_SpInit, 0, m_spSkillGaugeMax);
            if (in_SpChargeTime >= 0.0f)
            {
                m_spSkillGaugeUpInterval[in_SpSkillIndex] = in_SpChargeTime / m_spSkillGaugeMax;
            }
            else
            {
                // A negative charge time stores -1, which SpSkillGaqugeIntervalUpdate treats as
                // "do not charge".
                m_spSkillGaugeUpInterval[in_SpSkillIndex] = -1.0f;
            }
        }
        else
        {
            // Disabling leaves the current gauge value as it is and only stops further charging.
            m_spSkillGaugeUpInterval[in_SpSkillIndex] = -1.0f;//使用不可能値を算出
        }
    }

    //every frame
    private void PartsEffectTask()
    {
        // Only ex-bosses that are still alive show part damage effects.
        if(isExBoss == false)
        {
            return;
        }

        if(m_currentHitPoint <= 0)
        {
            return;
        }

        foreach(PartsInfo p in m_partsInfo.Values)
        {
			if(p.m_hpNow <= 0)
            {
                // A part with no HP left plays its own loop effect instead of the HP-threshold
                // effects.
                p.m_effect.PlayLoop() ;
            }
			else
			{
				int hpHalfRate    = p.m_SpkHalfPlayhpRate;
				int hpQuarterRate = p.m_SpkQuarterPlayhpRate;
				int psw = 0;

				//大小が逆転しているかもしれないので計算方式で入れ替える
				if(hpHalfRate < hpQuarterRate)
				{
					psw = hpHalfRate;
					hpHalfRate = hpQuarterRate;
					hpQuarterRate = psw;
				}

				if(p.m_hpNow <= hpHalfRate)
				{
					p.m_HalfEffect.PlayLoop();
				}
				if(p.m_hpNow <= hpQuarterRate)
				{
					p.m_QuarterEffect.PlayLoop() ;
				}
			}
        }
    }

    public void CreatePartsMarker()
    {
        // Registers a blue UI marker on each part node only when EnabledSubTargetMarker reports
        // false for it.
        foreach (PartsInfo p in m_partsInfo.Values)
        {
            bool enable = TargetMarkerManager.GetTargetMarkerManager().EnabledSubTargetMarker(p.m_node, true, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
            if (!enable)
            {
                TargetMarkerManager.GetTargetMarkerManager().RegistSubTargetMarker(p.m_node, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.UI, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
            }
        }
    }

    public void CreateTargetMarker()
    {
        // Same check-then-register step as CreatePartsMarker, but with a MODEL marker on this
        // unit's own transform.
        bool enable = TargetMarkerManager.GetTargetMarkerManager().EnabledSubTargetMarker(this.transform, true, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
        if (!enable)
        {
            TargetMarkerManager.GetTargetMarkerManager().RegistSubTargetMarker(this.transform, TargetMarkerManager.TargetMarker.TARGET_MARKER_TYPE.MODEL, TargetMarkerManager.TargetMarker.MARKER_COLOR.BLUE);
        }
    }

	public void AllPartsNodeInfoToPlayer()
	{
		// Does nothing when there is no part table or it is empty.
		if ( null == m_partsInfo || 0 == m_partsInfo.Count )
		{
			return;
		}

		List<Transform> partsList = new List<Transform>();
		foreach( PartsInfo p in m_partsInfo.Values )
		{
			partsList.Add(p.m_node);
		}

		if( null != GlobalReferenceManager.GetPilotPlayerList )
		{
			foreach( PilotPlayer p in GlobalReferenceManager.GetPilotPlayerList )
			{
				// ToArray builds a new array for each player, so no two players share one array.
				p.SetBossAllPartsNode( partsList.ToArray() );
			}
		}
	}

    public void TargetInfoToPlayer()
    {
        if (GlobalReferenceManager.GetPilotPlayerList != null)
        {
            foreach (PilotPlayer p in GlobalReferenceManager.GetPilotPlayerList)
            {
                p.SetTarget(this.transform);
            }
        }
    }

    /// <summary>
    /// Holds the value that SetCSVBParameter writes from CsvbManager.GetMsmId.
    /// </summary>
    public int MsMstId
    {
        get
        {
            return m_msMasterId;
        }
    }

    public void SetCSVBParameter(int msId)
    {
        // Uses pilot id 0 and no sense parameters.
        SetCSVBParameter(msId, 0, null);
    }

    /// <summary>
    /// Loads movement, attack, collider and SP skill settings from the CSVB tables for msId. It
    /// also uses the stored base parameters under the derived master id, when they exist, for the
    /// terrain fix.
    /// </summary>
    public void SetCSVBParameter(int msId, int pilotMasterId, List<UnitSelect.PilotStatus.SenseParam> senseParam)
    {
        GssSiteSystem.GameConnectProt.s_ms_base_param msBaseParam = null;
        m_msMasterId = CsvbManager.GetMsmId(msId);
        if (StorageData.m_msBaseParamDict != null && StorageData.m_msBaseParamDict.ContainsKey(m_msMasterId))
        {
            msBaseParam = StorageData.m_msBaseParamDict[m_msMasterId];
        }
        m_pilotMasterId = pilotMasterId;
        m_csvbUnitParameter = CsvbManager.UnitParam[msId];
        ActionConstData[] constData = CsvbManager.ActionConstData;

        //DBを使わない場合、またはプレイヤー・僚機以外はCSVBの値を使う
        if (StorageData.m_nouseDBTeam || (!IsPlayer && !IsWing))
        {
            m_maxHitPoint = m_csvbUnitParameter.m_maxHp;
            m_bulletDamage = m_csvbUnitParameter.m_damage;
            m_armor = m_csvbUnitParameter.m_armor;
        }
        m_moveSpeed = m_csvbUnitParameter.m_moveSpeed;
        // The ground rate starts at 1. Only landform_type 1 in space, or 2 outside space, replaces
        // it and the dash and step rates with constant-table values. In every other case the dash,
        // step and step-into rates are not written here.
        m_moveRateGround = 1.0f;

        //地形適性による移動補正
        if (msBaseParam != null && PhotonStageManager.Ref.m_questData != null)
        {
            bool isSpace = PhotonStageManager.Ref.m_questData.MoveAttributeIsSpace();
            switch (msBaseParam.landform_type)
            {
                case 1:
                    if (isSpace)
                    {
                        m_moveRateGround = constData[254].m_valueF;
                        m_dashRateGround = constData[256].m_valueF;
                        m_stepRateGround = constData[258].m_valueF;
                        m_stepIntoRateGround = constData[260].m_valueF;
                    }
                    break;
                case 2:
                    if (!isSpace)
                    {
                        m_moveRateGround = constData[253].m_valueF;
                        m_dashRateGround = constData[255].m_valueF;
                        m_stepRateGround = constData[257].m_valueF;
                        m_stepIntoRateGround = constData[259].m_valueF;
                    }
                    break;
            }
        }

        m_backMoveSpeed = constData[122].m_valueF;
        m_rotaSpeed = m_csvbUnitParameter.m_moveTurnSpeed;
        m_jumpSpeed = m_csvbUnitParameter.m_jumpSpeed;
        m_gravity = m_csvbUnitParameter.m_graviSpeed;
        m_dashSpeed = m_csvbUnitParameter.m_dashSpeed;
        m_dashDistance = m_csvbUnitParameter.m_dashDistance;
        m_reduceDashSpeed = m_csvbUnitParameter.m_dashReduceSpeed;
        m_reduceDashDistance = m_csvbUnitParameter.m_dashReduceDistance;
        m_unmovedTime = 0.0f;
        m_stepSpeed = m_csvbUnitParameter.m_stepSpeed;
        m_stepDistance = m_csvbUnitParameter.m_stepDistance;
        m_reduceStepSpeed = m_csvbUnitParameter.m_stepReduceSpeed;
        m_reduceStepDistance = m_csvbUnitParameter.m_stepReduceDistance;
        m_bulletRange = m_csvbUnitParameter.m_bulletRange;
        SetLockonRange();
        m_bulletSpeed = m_csvbUnitParameter.m_bulletSpeed;
        m_rapidSpeed = m_csvbUnitParameter.m_rapidSpeed;
        m_bulletDownValue = m_csvbUnitParameter.m_downValue;
        m_bulletDamageAction = (DAMAGE_ACTION)m_csvbUnitParameter.m_dmgAction;
        m_muzzleShotCount = m_csvbUnitParameter.m_muzzleShotCount;
        m_muzzleShotOffset = 0;
        m_muzzleShotOffsetSp = 0;
        m_rankUpDownValue = m_csvbUnitParameter.m_downValueMax;
        m_rankClearDownValueTime = m_csvbUnitParameter.m_downValueClearTime;

        // Damage action entries are copied one-based: element i comes from DamageActionParam[i +
        // 1].
        m_csvbDamageActionParams = new DamageActionParameter[GetEnumLength<DAMAGE_ACTION>()];
        for (int i = 0; i < m_csvbDamageActionParams.Length; i++)
        {
            m_csvbDamageActionParams[i] = CsvbManager.DamageActionParam[i + 1];
        }

        //サイズごとの影・コライダー設定
        FastShadow fastShadow = GetComponent<FastShadow>();
        CharacterController charController = GetComponent<CharacterController>();
        float colliderRadius = 0.0f;
        float colliderGroundFloat = 0.0f;
        float colliderHeight = 0.0f;

        // Each collider and shadow value has a block of five constants, one for each size from SS
        // to LL. Size M gives an offset of 2, which reads indices 38, 43, 48 and 53. An unknown
        // size keeps -1 and leaves the collider values at 0 unless the overrides below apply.
        int sizeOffset = -1;
        switch ((UnitParameter.Size)m_csvbUnitParameter.m_size)
        {
            case global::UnitParameter.Size.SS:
                sizeOffset = 0;
                break;
            case global::UnitParameter.Size.S:
                sizeOffset = 1;
                break;
            case global::UnitParameter.Size.M:
                sizeOffset = 2;
                break;
            case global::UnitParameter.Size.L:
                sizeOffset = 3;
                break;
            case global::UnitParameter.Size.LL:
                sizeOffset = 4;
                break;
        }
        if (sizeOffset >= 0)
        {
            if (fastShadow != null)
            {
                fastShadow.m_scaleRate = constData[36 + sizeOffset].m_valueF;
            }
            colliderRadius = constData[41 + sizeOffset].m_valueF;
            colliderGroundFloat = constData[46 + sizeOffset].m_valueF;
            colliderHeight = constData[51 + sizeOffset].m_valueF;
        }

        //個別設定があれば上書き
        if (m_csvbUnitParameter.m_charColliderRadius > 0.0f)
        {
            colliderRadius = m_csvbUnitParameter.m_charColliderRadius;
        }
        if (m_csvbUnitParameter.m_charColliderGroundFloat != 0.0f)
        {
            colliderGroundFloat = m_csvbUnitParameter.m_charColliderGroundFloat;
        }
        if (m_csvbUnitParameter.m_charColliderHeight != 0.0f)
        {
            colliderHeight = m_csvbUnitParameter.m_charColliderHeight;
        }

        if (charController != null)
        {
            charController.radius = colliderRadius;
            charController.height = colliderHeight;
            // The center is raised by the ground float plus the radius. A ground float of 0.2 with
            // a radius of 1.5 puts the center at y = 1.7.
            charController.center = new Vector3(0.0f, colliderGroundFloat + charController.radius, 0.0f);
        }

        //SPスキル設定
        for (int i = 0; i < m_spSkillNum; i++)
        {
            // Slot 1 reads m_spSkill_2 and every other slot reads m_spSkill_1. A missing id is
            // logged and replaced by id 0.
            int spSkillId = (i == 1) ? m_csvbUnitParameter.m_spSkill_2 : m_csvbUnitParameter.m_spSkill_1;
            if (CsvbManager.GetSpSkillParameter(spSkillId) == null)
            {
                Debug.LogError(gameObject.name + "のSPスキル" + spSkillId + "番がSPSkillParameter.xlsmに定義されていません！");
                spSkillId = 0;
            }
            m_spSkillCSVB[i] = CsvbManager.GetSpSkillParameter(spSkillId);
            // Each slot's effect and bullet lists are replaced with new empty lists on every call.
            m_effectSpMuzzle[i] = new List<EffectObject>();
            m_effectSpSaber[i] = new List<EffectObject>();
            m_effectDamageSP[i] = new List<EffectObject>();
            m_spBulletList[i] = new List<PhotonBullet>();
            m_spBulletObjectList[i] = new List<GameObject>();
        }

        SetupSense(senseParam);
        SetupPartsInfo();
        // SetMSRangeType reads m_csvbUnitParameter, so it has to run after that field is assigned
        // above.
        SetMSRangeType();
    }

    public UnitParameter.Size UnitSize
    {
        get
        {
            return (UnitParameter.Size)m_csvbUnitParameter.m_size;
        }
    }

    public MissionManager.MSRangeType UnitType
    {
        get
        {
            return m_msRangeType;
        }
    }

    /// <summary>
    /// Uses the stored battle_type for the id derived from the prefab name, when one exists.
    /// Otherwise it uses the CSVB type.
    /// </summary>
    private void SetMSRangeType()
    {
        if (StorageData.m_msBaseParamDict != null)
        {
            int msmId = CsvbManager.GetMsmId(m_csvbUnitParameter.m_prefabName);
            if (StorageData.m_msBaseParamDict.ContainsKey(msmId))
            {
                m_msRangeType = (MissionManager.MSRangeType)StorageData.m_msBaseParamDict[msmId].battle_type;
                return;
            }
        }
        m_msRangeType = (MissionManager.MSRangeType)m_csvbUnitParameter.m_type;
    }

    public void ManualMove(float accel, float axisH, float axisV, bool isRun, Transform target = null)
    {
        // Jump state uses jump movement, the listed states ignore input, and every other state
        // uses run movement.
        switch (m_currentMoveState)
        {
            case MOVE_STATE.JUMP:
                ManualMoveForJump(accel, axisH, axisV);
                break;
            //手動移動を受け付けない状態
            case MOVE_STATE.APPEAR:
            case MOVE_STATE.RETREAT:
            case MOVE_STATE.DASH:
            case MOVE_STATE.STEP:
            case MOVE_STATE.UNMOVED:
            case MOVE_STATE.ATTACK_TURN:
            case MOVE_STATE.DAMAGE:
            case MOVE_STATE.SP_SKILL_CUTIN:
            case MOVE_STATE.SP_ACTION_BEFORE:
            case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
            case MOVE_STATE.SP_ACTION_START:
            case MOVE_STATE.SP_ACTION:
            case MOVE_STATE.SP_ACTION_AFTER:
            case MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
            case MOVE_STATE.STRIKERS_BURST_BEFORE:
            case MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
            case MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
            case MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
            case MOVE_STATE.STRIKERS_BURST_START:
            case MOVE_STATE.STRIKERS_BURST_ACTION:
            case MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
                return;
            default:
                ManualMoveForRun(accel, axisH, axisV, isRun, target);
                break;
        }
    }

    public void ManualMove(float accel, float axisH, float axisV, bool isRun, Transform target, float backWalkAngle)
    {
        if (target != null)
        {
            //入力方向とターゲット方向の角度が大きければ後退する
            Vector2 inputDir = new Vector2(axisH, axisV);
            // The angle is measured on the horizontal plane, using x and z. With backWalkAngle 90,
            // input pointing straight away from the target while firing gives an angle of 180, so
            // accel and both axes are sign-flipped before being passed on.
            Vector2 toTarget = new Vector2(target.position.x, target.position.z) - new Vector2(this.transform.position.x, this.transform.position.z);
            float angle = Vector2.Angle(inputDir, toTarget);
            if (IsFire && angle > backWalkAngle)
            {
                accel *= -1.0f;
                axisH *= -1.0f;
                axisV *= -1.0f;
            }
        }
        ManualMove(accel, axisH, axisV, isRun, target);
    }

    private void ManualMoveForJump(float accel, float axisH, float axisV)
    {
        switch (m_currentMoveState)
        {
            case MOVE_STATE.APPEAR:
            case MOVE_STATE.RETREAT:
            case MOVE_STATE.UNMOVED:
            case MOVE_STATE.DAMAGE:
                return;
        }

        // The input only decides whether the unit moves. The unit always moves along its current
        // forward direction at the jump move speed scaled by accel.
        Vector3 input = new Vector3(axisH, 0.0f, axisV);
        if (input.magnitude > speedLowestVal)
        {
            float speed = m_jumpMoveSpeed;
            m_tmpMoveDirection = this.transform.forward * speed * accel;
        }
        else
        {
            m_tmpMoveDirection = Vector3.zero;
        }
    }
}
