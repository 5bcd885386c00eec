/*
 * Applies "sense" effects, which are triggered buffs, debuffs and damage changes, to combat units,
 * and mirrors them over Photon. The event handlers each call SenseCheck with one
 * SenseParameter.Timing and a role for each unit: the unit whose parameters are read, the attacker
 * and the unit being damaged. For each matching parameter, SenseCheck filters by enemy range type
 * or HP, rolls the probability and picks the affected units. It then applies the effect on the
 * client that owns that unit and broadcasts the resulting values to the other clients through
 * photonSenseAddParam. SenseDying and the DamageWithMyHpRate check share m_senseDyingTriger, so
 * only the first of them to fire uses that trigger. The rest of the file holds accessors for body
 * transforms, unit parameters and the move state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// アクション操作スクリプト
/// </summary>
public partial class ActionControllerScript : MonoBehaviour
{
    #region 感応

    #region 感応判定

    /// <summary>
    /// 感応判定
    /// </summary>
    private static bool SenseCheck(ActionControllerScript checkAc, ActionControllerScript gunnerAc, ActionControllerScript damagerAc, SenseParameter.Timing timing, bool addMode, bool iconEnable,
        ref int damageResult, ref float downValue)
    {
        // Becomes true once any effect shows its icon, and is returned so a caller can tell
        // whether something actually fired; SenseDamage uses it to decide whether to clear
        // m_senseDyingTriger.
        bool result = false;

        // One list is reused for every matching parameter and cleared just before its targets are
        // gathered, so units from an earlier parameter never leak into the next one.
        List<ActionControllerScript> senseAcList = new List<ActionControllerScript>();

        //感応パラメーターのチェック
        foreach (SenseParameter senseParam in checkAc.m_senseParam)
        {
            //条件一致
            if (senseParam.m_timing == (int)timing)
            {
                //強制通過
                bool compulsionPass = false;

                //感応のイベントが有る場合、強制通過
                bool sensingEvent = false;

                // sensingEvent marks timings tied to an actual hit or damage event. It later gates
                // the Week and Good rate effects: when it stays false, as for timings such as
                // SpMax or GetItem, those effects apply without the range-type matchup test.
                switch ((SenseParameter.Timing)senseParam.m_timing)
                {
                case SenseParameter.Timing.Hit:
                case SenseParameter.Timing.HitOutAngle:
                case SenseParameter.Timing.HitHigh:
                case SenseParameter.Timing.Damage:
                case SenseParameter.Timing.Dying:
                case SenseParameter.Timing.Crash:
                    // For these plain event timings, the timing match alone is enough, so the
                    // filter passes with no further condition.
                    sensingEvent = true;
                    break;
                //被弾原因の敵のタイプ。区分は短距離、中距離、長距離
                case SenseParameter.Timing.HitWithEnemyType:
                    {
                        //タイミング効果
                        bool shortEnemy = (senseParam.m_timingOption / 1000 == 0 ? false : true);
                        // m_timingOption packs four on/off decimal digits, from thousands to ones:
                        // short, middle, long and non-range. For example, 1010 gives 1010/1000=1
                        // (short on), 1010%1000/100=0 (middle off), 1010%100/10=1 (long on) and
                        // 1010%10=0 (non-range off).
                        bool middleEnemy = (senseParam.m_timingOption % 1000 / 100 == 0 ? false : true);
                        bool longEnemy = (senseParam.m_timingOption % 100 / 10 == 0 ? false : true);
                        bool nonRangeEnemy = (senseParam.m_timingOption % 10 == 0 ? false : true);

                        //発動相手順に判定
                        bool targetEnemyOk = false;
                        // Under HitWithEnemyType, checkAc is the attacker, so the filter looks at
                        // the range type of damagerAc, the unit that was hit. Any range type other
                        // than Short, Middle or Long falls into the non-range digit.
                        switch (damagerAc.m_msRangeType)
                        {
                        case MissionManager.MSRangeType.Short:
                            if (shortEnemy)
                                targetEnemyOk = true;
                            break;
                        case MissionManager.MSRangeType.Middle:
                            if (middleEnemy)
                                targetEnemyOk = true;
                            break;
                        case MissionManager.MSRangeType.Long:
                            if (longEnemy)
                                targetEnemyOk = true;
                            break;
                        default:
                            if (nonRangeEnemy)
                                targetEnemyOk = true;
                            break;
                        }
                        // This continue applies to the outer foreach and moves on to the next
                        // SenseParameter, so a filtered-out parameter never reaches the
                        // probability roll or any effect.
                        if (!targetEnemyOk)
                            continue;

                            sensingEvent = true;
                            break;
                        }
                //被弾した値の敵のタイプ。区分は短距離、中距離、長距離
                case SenseParameter.Timing.DamageWithEnemyType:
                    {
                            //タイミング効果
                            bool shortEnemy = (senseParam.m_timingOption / 1000 == 0 ? false : true);
                            bool middleEnemy = (senseParam.m_timingOption % 1000 / 100 == 0 ? false : true);
                            bool longEnemy = (senseParam.m_timingOption % 100 / 10 == 0 ? false : true);
                            bool nonRangeEnemy = (senseParam.m_timingOption % 10 == 0 ? false : true);

                            //発動相手順に判定
                            bool targetEnemyOk = false;
                        // The same digit filter as HitWithEnemyType, but here the victim's own
                        // parameters are checked, so the range type tested is the attacker's
                        // (gunnerAc).
                        switch (gunnerAc.m_msRangeType)
                        {
                        case MissionManager.MSRangeType.Short:
                            if (shortEnemy)
                                targetEnemyOk = true;
                            break;
                        case MissionManager.MSRangeType.Middle:
                            if (middleEnemy)
                                targetEnemyOk = true;
                            break;
                        case MissionManager.MSRangeType.Long:
                            if (longEnemy)
                                targetEnemyOk = true;
                            break;
                        default:
                            if (nonRangeEnemy)
                                targetEnemyOk = true;
                            break;
                        }
                        if (!targetEnemyOk)
                            continue;

                            sensingEvent = true;
                            break;
                        }
                case SenseParameter.Timing.DamageWithMyHpRate:      // 感応時の自身のHPが基準値以下の時に被弾した
                    {
                        // This fires only when current HP is at or below the given percentage of
                        // max HP. For example, max 5000 with option 30 gives a threshold of 1500,
                        // so a current HP of 1600 skips the parameter and 1500 passes.
                        float myHpCurrent = damagerAc.CurrentHitPoint;
                        float onDyingHp = (float)damagerAc.m_maxHitPoint * (float)senseParam.m_timingOption / 100.0f;

                        if (myHpCurrent > onDyingHp)
                            continue;

                        sensingEvent = true;
                        break;
                    }
                }

                //確率判定
                if (senseParam.m_probablity >= UnityEngine.Random.Range(0, (int)100 + 1) || compulsionPass)
                {
                    //判定
                    senseAcList.Clear();
                    // Reached only when the roll passed. Random.Range(0, 101) on ints gives 0 to
                    // 100 inclusive, so m_probablity 100 always passes, and 0 passes only on a
                    // roll of 0, which is 1 in 101. The target enum decides which units receive
                    // the effect.
                    switch ((SenseParameter.Target)senseParam.m_target)
                    {
                    case SenseParameter.Target.SenseUnit:
                        senseAcList.Add(checkAc);
                        break;
                    // The target roles follow the caller's mapping: gunnerAc is the attacker and
                    // damagerAc is the unit being hit; in SenseHit that is the other unit, in
                    // SenseDamage it is checkAc itself.
                    case SenseParameter.Target.AttackUnitToSenseUnit:
                        senseAcList.Add(gunnerAc);
                        break;
                    case SenseParameter.Target.DamageUnitFromSenseUnit:
                        senseAcList.Add(damagerAc);
                        break;
                    // Friends are taken from the list of checkAc's own side, and checkAc is left
                    // out by comparing GameObject instance IDs.
                    case SenseParameter.Target.SenseUnitAllFriend:
                        if (checkAc.IsPlayerTeam)
                        {
                            foreach (ActionControllerScript ac in MissionManager.Ref.PlayersList)
                            {
                                if (ac.gameObject.GetInstanceID() == checkAc.gameObject.GetInstanceID())
                                    continue;

                                senseAcList.Add(ac);
                            }
                        }
                        else
                        {
                            foreach (ActionControllerScript ac in MissionManager.Ref.EnemysList)
                            {
                                if (ac.gameObject.GetInstanceID() == checkAc.gameObject.GetInstanceID())
                                    continue;

                                senseAcList.Add(ac);
                            }
                        }
                        break;
                    // If checkAc is an enemy, the player list is used, otherwise the enemy list.
                    // The same instance-ID test removes checkAc should it appear in that list.
                    case SenseParameter.Target.SenseUnitAllEnemy:
                        if (checkAc.IsEnemy)
                        {
                            foreach (ActionControllerScript ac in MissionManager.Ref.PlayersList)
                            {
                                if (ac.gameObject.GetInstanceID() == checkAc.gameObject.GetInstanceID())
                                    continue;

                                senseAcList.Add(ac);
                            }
                        }
                        else
                        {
                            foreach (ActionControllerScript ac in MissionManager.Ref.EnemysList)
                            {
                                if (ac.gameObject.GetInstanceID() == checkAc.gameObject.GetInstanceID())
                                    continue;

                                senseAcList.Add(ac);
                            }
                        }
                        break;
                    }

                    // Null entries and units without a pilot are skipped before anything is read
                    // from them.
                    foreach (ActionControllerScript ac in senseAcList)
                    {
                        if (ac == null)
                            continue;

                        if (ac.m_pilot == null)
                            continue;

                        // Only one client applies each effect. Player and partner units are
                        // changed on the client that owns their PhotonView, and any other pilot
                        // mode is handled by the client that owns the attacker's view. Other
                        // clients receive the result through the RPC below.
                        switch (ac.m_pilot.PlayerMode)
                        {
                        case Pilot.PLAYER_MODE.PLAYER:
                            if (ac.MyPhotonView == null || ac.MyPhotonView.isMine == false)
                                continue;
                            break;
                        case Pilot.PLAYER_MODE.PARTNER:
                            if (ac.MyPhotonView == null || ac.MyPhotonView.isMine == false)
                                continue;
                            break;
                        default:
                            if (gunnerAc.MyPhotonView == null || gunnerAc.MyPhotonView.isMine == false)
						        continue;
					        break;
                        }

                        // Set by each effect only when it actually took hold, using the caller's
                        // iconEnable. It controls both the icon and the RPC broadcast, so effects
                        // that leave it false are neither shown nor sent.
                        bool iconEnableTemp = false;

                        // These are sent in the RPC as they stand. Effects that keep these raw
                        // values have the receiver redo the same calculation, while effects that
                        // overwrite them send the final stored value, which the receiver simply
                        // assigns.
                        float tRate = senseParam.m_param;
                        float tTime = senseParam.m_time;

                        switch ((SenseParameter.Type)senseParam.m_type)
                        {
                        case SenseParameter.Type.SpRate:
                            {
                                //取得経験値変化
                                if (addMode)
                                {
                                    // In add mode, a positive rate multiplies into the existing
                                    // sense rate, while a time above zero extends the running
                                    // timer. A zero or negative value instead writes -1.
                                    if (senseParam.m_param > 0)
                                        ac.m_spRateBySense *= (senseParam.m_param / 100);
                                    else
                                        ac.m_spRateBySense = -1;

                                    if (senseParam.m_time > 0)
                                        ac.m_spRateTimeBySense += senseParam.m_time;
                                    else
                                        ac.m_spRateTimeBySense = -1;
                                }
                                else
                                {
                                    // Outside add mode, the rate and time overwrite the previous
                                    // ones rather than stacking.
                                    if (senseParam.m_param > 0)
                                        ac.m_spRateBySense = (senseParam.m_param / 100);
                                    else
                                        ac.m_spRateBySense = -1;

                                    ac.m_spRateTimeBySense = senseParam.m_time;
                                }

                                tRate = ac.m_spRateBySense;
                                tTime = ac.m_spRateTimeBySense;

                                iconEnableTemp = iconEnable;
                                break;
                            }
                        case SenseParameter.Type.SpAddRate:
                            //必殺ゲージ変化
                            if (!ac.CheckSPSkillGaugeisFull())
                            {
                                // The gauge is raised by a percentage of its maximum, truncated to
                                // int. For example, max 1000 with param 25 adds 250. Nothing
                                // happens, and no icon is shown, when the gauge is already full.
                                ac.SetSPSkillGauge((int)(ac.GetSPSkillGauge() + (ac.SPSkillGaugeMax * (senseParam.m_param / 100.0f))), ac.SPSkillGaugeMax);
                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.ItemAddTime:
                            //ハマり時間伸長
                            {
                                if (addMode)
                                {
                                    // Here a time of exactly 0 still counts as an extension (>=
                                    // 0), and only a negative time writes -1. The item-time value
                                    // itself is always overwritten, even in add mode.
                                    if (senseParam.m_time >= 0)
                                        ac.m_itemAddTimeBySenseTimer += senseParam.m_time;
                                    else
                                        ac.m_itemAddTimeBySenseTimer = -1.0f;

                                    ac.m_itemAddTimeBySense = senseParam.m_param;
                                }
                                else
                                {
                                    ac.m_itemAddTimeBySenseTimer = senseParam.m_time;
                                    ac.m_itemAddTimeBySense = senseParam.m_param;
                                }

                                tRate = ac.m_itemAddTimeBySense;
                                tTime = ac.m_itemAddTimeBySenseTimer;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.BulletSpeedRate:
                            //弾速変化
                            {
                                if (addMode)
                                {
                                    // Add mode compounds on the current speed, while the other
                                    // mode recomputes from the unit's table base. For example,
                                    // base 100 with param 120 gives 120, and a second add-mode hit
                                    // of 120 gives 144.
                                    ac.m_bulletSpeed *= senseParam.m_param / 100.0f;
                                }
                                else
                                {
                                    ac.m_bulletSpeed = ac.m_csvbUnitParameter.m_bulletSpeed * (senseParam.m_param / 100.0f);
                                }

                                tRate = ac.m_bulletSpeed;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.DownAdd:
                            //怯み値の増減
                            {
                                // This changes only the caller's downValue through the ref
                                // parameter, not the unit's fields. The unit's current down value
                                // is sent for display and synchronisation.
                                downValue += senseParam.m_param;

                                tRate = ac.m_currentDownValue;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.AtRate:
                            // The parameter is turned from a percentage into a factor before
                            // AttackStatusUp is called. The raw m_param is sent, and the receiver
                            // divides by 100 again, so both sides make the same call.
                            ac.AttackStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            iconEnableTemp = iconEnable;
                            break;
                        case SenseParameter.Type.DfRate:
                            ac.DefenseStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            iconEnableTemp = iconEnable;
                            break;
                        case SenseParameter.Type.AtDfRate:
                            ac.AttackStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            ac.DefenseStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            iconEnableTemp = iconEnable;
                            break;
                        case SenseParameter.Type.MvRate:
                            ac.SpeedStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            iconEnableTemp = iconEnable;
                            break;
                        case SenseParameter.Type.MotionRate:
                            ac.MotionSpeedStatusUp(senseParam.m_param / 100.0f, senseParam.m_time, 1);
                            iconEnableTemp = iconEnable;
                            {
                                // Besides the motion-speed change, an "up" speed status entry with
                                // the effect's duration is added to the on-screen info. This
                                // happens only when the unit carries a PilotPlayer component.
                                SimpleInformation.StatusInfo statusInfo = new SimpleInformation.StatusInfo();
                                statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.Spd;
                                statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                                statusInfo.m_timeEffect = senseParam.m_time;
                                statusInfo.m_currentTime = 0f;
                                PilotPlayer playerPilot = ac.gameObject.GetComponent<PilotPlayer>();
                                if (playerPilot != null)
                                {
                                    playerPilot.m_simpleInfomation.AddStatus(statusInfo);
                                }
                            }
                            break;
                        case SenseParameter.Type.WeekAtRate:
                            //特効攻撃
                            {
                                // This applies when the timing is not a hit or damage event, or
                                // when the attacker's unit parameters lose the range matchup
                                // against the damaged unit's. The rate compounds in add mode,
                                // where a time of 0 or less becomes -1, and is overwritten
                                // otherwise.
                                if (!sensingEvent || MissionManager.JudgeMsRangeType(gunnerAc.UnitParameter, damagerAc.UnitParameter) == MissionManager.MSRangeTypeJudge.Lose)
                                {
                                    if (addMode)
                                    {
                                        ac.m_bulletDamageRateBySenseWeek *= senseParam.m_param / 100.0f;

                                        if (senseParam.m_time > 0)
                                        {
                                            ac.m_bulletDamageRateTimeBySenseWeek += senseParam.m_time;
                                        }
                                        else
                                        {
                                            ac.m_bulletDamageRateTimeBySenseWeek = -1;
                                        }
                                    }
                                    else
                                    {
                                        ac.m_bulletDamageRateBySenseWeek = senseParam.m_param / 100.0f;
                                        ac.m_bulletDamageRateTimeBySenseWeek = senseParam.m_time;
                                    }

                                    tRate = ac.m_bulletDamageRateBySenseWeek;
                                    tTime = ac.m_bulletDamageRateTimeBySenseWeek;

                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.WeekDfRate:
                            //特効防御 
                            {
                                // Same pattern as WeekAtRate, but the matchup is judged from the
                                // damaged unit's side against the attacker, and the armor rate and
                                // timer change instead.
                                if (!sensingEvent || MissionManager.JudgeMsRangeType(damagerAc.UnitParameter, gunnerAc.UnitParameter) == MissionManager.MSRangeTypeJudge.Lose)
                                {
                                    if (addMode)
                                    {
                                        ac.m_armorRateBySenseWeek *= senseParam.m_param / 100.0f;

                                        if (senseParam.m_time > 0)
                                        {
                                            ac.m_armorRateTimeBySenseWeek += senseParam.m_time;
                                        }
                                        else
                                        {
                                            ac.m_armorRateTimeBySenseWeek = -1;
                                        }
                                    }
                                    else
                                    {
                                        ac.m_armorRateBySenseWeek = senseParam.m_param / 100.0f;
                                        ac.m_armorRateTimeBySenseWeek = senseParam.m_time;
                                    }

                                    tRate = ac.m_armorRateBySenseWeek;
                                    tTime = ac.m_armorRateTimeBySenseWeek;

                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.GoodAtRate:
                            //得意攻撃
                            {
                                // Mirror of WeekAtRate: it applies on a winning matchup, attacker
                                // against damaged unit, or when there is no hit or damage event.
                                if (!sensingEvent || MissionManager.JudgeMsRangeType(gunnerAc.UnitParameter, damagerAc.UnitParameter) == MissionManager.MSRangeTypeJudge.Win)
                                {
                                    if (addMode)
                                    {
                                        ac.m_bulletDamageRateBySenseGood *= senseParam.m_param / 100.0f;

                                        if (senseParam.m_time > 0)
                                        {
                                            ac.m_bulletDamageRateTimeBySenseGood += senseParam.m_time;
                                        }
                                        else
                                        {
                                            ac.m_bulletDamageRateTimeBySenseGood = -1;
                                        }
                                    }
                                    else
                                    {
                                        ac.m_bulletDamageRateBySenseGood = senseParam.m_param / 100.0f;
                                        ac.m_bulletDamageRateTimeBySenseGood = senseParam.m_time;
                                    }

                                    tRate = ac.m_bulletDamageRateBySenseGood;
                                    tTime = ac.m_bulletDamageRateTimeBySenseGood;
                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.GoodDfRate:
                            //得意防御
                            {
                                // Mirror of WeekDfRate: it applies when the damaged unit wins the
                                // matchup against the attacker, or when there is no hit or damage
                                // event.
                                if (!sensingEvent || MissionManager.JudgeMsRangeType(damagerAc.UnitParameter, gunnerAc.UnitParameter) == MissionManager.MSRangeTypeJudge.Win)
                                {
                                    if (addMode)
                                    {
                                        ac.m_armorRateBySenseGood *= senseParam.m_param / 100.0f;

                                        if (senseParam.m_time > 0)
                                        {
                                            ac.m_armorRateTimeBySenseGood += senseParam.m_time;
                                        }
                                        else
                                        {
                                            ac.m_armorRateTimeBySenseGood = -1;
                                        }
                                    }
                                    else
                                    {
                                        ac.m_armorRateBySenseGood = senseParam.m_param / 100.0f;
                                        ac.m_armorRateTimeBySenseGood = senseParam.m_time;
                                    }

                                    tRate = ac.m_armorRateBySenseGood;
                                    tTime = ac.m_armorRateTimeBySenseGood;
                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.PartsAtRate:
                            //パーツ弾_攻撃
                            {
                                if (addMode)
                                {
                                    // There is no matchup or event condition here. The parts
                                    // damage rate compounds in add mode, and a time of 0 or less
                                    // sets the timer to -1.
                                    ac.m_bulletDamageRateBySenseParts *= senseParam.m_param / 100.0f;

                                    if (senseParam.m_time > 0)
                                    {
                                        ac.m_bulletDamageRateTimeBySenseParts += senseParam.m_time;
                                    }
                                    else
                                    {
                                        ac.m_bulletDamageRateTimeBySenseParts = -1;
                                    }
                                }
                                else
                                {
                                    ac.m_bulletDamageRateBySenseParts = senseParam.m_param / 100.0f;
                                    ac.m_bulletDamageRateTimeBySenseParts = senseParam.m_time;
                                }

                                tRate = ac.m_bulletDamageRateBySenseParts;
                                tTime = ac.m_bulletDamageRateTimeBySenseParts;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.Guard:
                            //防御行動
                            {
                                if (addMode)
                                {
                                    // Only a duration is stored. SenseGurad reads it, and any
                                    // value other than exactly 0, including -1, lets the guard
                                    // request go ahead.
                                    if (senseParam.m_time >= 0)
                                        ac.m_guardTimeForSense += senseParam.m_time;
                                    else
                                        ac.m_guardTimeForSense = -1.0f;
                                }
                                else
                                {
                                    ac.m_guardTimeForSense = senseParam.m_time;
                                }

                                tTime = ac.m_guardTimeForSense;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        // Stealth and MissleHomingRate change nothing and leave iconEnableTemp
                        // false, so they show no icon and send no RPC.
                        case SenseParameter.Type.Stealth:
                            //ステルス
                            break;
                        case SenseParameter.Type.NoDamage:
                            //ダメージ無効
                            {
                                if (addMode)
                                {
                                    // Holds a duration in the same way as Guard: add mode extends
                                    // it, or writes -1 for a negative time, and the other mode
                                    // overwrites it.
                                    if (senseParam.m_time >= 0)
                                        ac.m_noDamageBySense += senseParam.m_time;
                                    else
                                        ac.m_noDamageBySense = -1.0f;
                                }
                                else
                                {
                                    ac.m_noDamageBySense = senseParam.m_time;
                                }

                                tTime = ac.m_noDamageBySense;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.GetControll:
                            //コントロール奪取
                            {
                                // Applies only to units for which IsWing is true; the pilot is
                                // passed on as a PilotPlayer to the mode switch.
                                if (ac.IsWing)
                                {
                                    MSChangeScript.SelectPlayerModeMS(ac.m_pilot as PilotPlayer);
                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.SpaceMvRate:
                            //空間移動
                            if (PhotonStageManager.Ref.IsSpace)
                            {
                                // Both the space and the ground variant scale the same
                                // m_moveRateGround field, always multiplicatively. Each applies
                                // only when the current stage reports the matching flag.
                                ac.m_moveRateGround *= (senseParam.m_param / 100.0f);
                                tRate = ac.m_moveRateGround;
                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.GroundMvRate:
                            //地中移動
                            if (PhotonStageManager.Ref.IsGround)
                            {
                                ac.m_moveRateGround *= (senseParam.m_param / 100.0f);
                                tRate = ac.m_moveRateGround;
                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.RangeRate:
                            //弾の射程時間
                            {
                                if (addMode)
                                {
                                    // Uses the same two modes as the bullet speed: it compounds on
                                    // the current range in add mode, or recomputes it from the
                                    // table base.
                                    ac.m_bulletRange *= senseParam.m_param / 100.0f;
                                }
                                else
                                {
                                    ac.m_bulletRange = ac.m_csvbUnitParameter.m_bulletRange * (senseParam.m_param / 100.0f);
                                }

                                tRate = ac.m_bulletRange;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.MissleHomingRate:
                            //ミサイル誘導率
                            break;
                        case SenseParameter.Type.FightCountRate:
                            //撃墜戦力ポイント
                            {
                                if (addMode)
                                {
                                    // The timer extends in add mode, or becomes -1 for a negative
                                    // time, while the rate is always overwritten with param/100
                                    // whatever the mode.
                                    if (senseParam.m_time >= 0)
                                        ac.m_senseSaberLastFireRateTimer += senseParam.m_time;
                                    else
                                        ac.m_senseSaberLastFireRateTimer = -1;
                                }
                                else
                                {
                                    ac.m_senseSaberLastFireRateTimer = senseParam.m_time;
                                }

                                ac.m_senseSaberLastFireRate = senseParam.m_param / 100.0f;

                                tRate = ac.m_senseSaberLastFireRate;
                                tTime = ac.m_senseSaberLastFireRateTimer;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        case SenseParameter.Type.PredicationShoot:
                            //偏差射撃
                            {
                                // Both values are overwritten whatever addMode is, and the aiming
                                // rate takes the raw param with no division by 100.
                                ac.m_predictionShootTimeBySense = senseParam.m_time;

                                ac.m_actionAiming.m_predictionShootRate = senseParam.m_param;

                                tRate = ac.m_actionAiming.m_predictionShootRate;

                                tTime = ac.m_predictionShootTimeBySense;

                                iconEnableTemp = iconEnable;
                            }
                            break;
						case SenseParameter.Type.HitRate:
                            //被弾ダメージを％で低減させる
                            {
                                // This scales the ref damage by a percentage and truncates it to
                                // int. For example, 1000 damage with param 70 gives 700. It
                                // applies only when the attacker is not in an SP skill, and
                                // SpHitRate covers the opposite case.
                                if (!gunnerAc.isSPSkillPlaying)
                                {
                                    // The change exists only in the caller's damageResult. The
                                    // receiving RPC case does nothing beyond showing the icon.
                                    float reValue = (float)damageResult * (float)senseParam.m_param / 100.0f;
                                    damageResult = (int)reValue;
                                    iconEnableTemp = iconEnable;
                                }
                            }
							break;
                        case SenseParameter.Type.SpHitRate:
                            //SP技中の被弾ダメージを％で低減させる
                            {
                                if (gunnerAc.isSPSkillPlaying)
                                {
                                    float reValue = (float)damageResult * (float)senseParam.m_param / 100.0f;
                                    damageResult = (int)reValue;
                                    iconEnableTemp = iconEnable;
                                }
                            }
                            break;
                        case SenseParameter.Type.EscapeNoDamageAddTime:
                            //「敵の被弾でないダメージを受けた時の無敵延長」を設定する
                            {
                                if (addMode)
                                {
                                    if (senseParam.m_time >= 0)
                                        ac.m_senseEscapeNoDamageAddTimeTimer += senseParam.m_time;
                                    else
                                        ac.m_senseEscapeNoDamageAddTimeTimer = -1;
                                }
                                else
                                {
                                    ac.m_senseEscapeNoDamageAddTimeTimer = senseParam.m_time;
                                }

                                // The rate is stored as a factor, param/100, while the timer
                                // follows the usual pattern of add-mode extension or -1 for a
                                // negative time.
                                ac.m_senseEscapeNoDamageAddTime = (float)senseParam.m_param / 100.0f;

                                tRate = ac.m_senseEscapeNoDamageAddTime;
                                tTime = ac.m_senseEscapeNoDamageAddTimeTimer;

                                iconEnableTemp = iconEnable;
                            }
                            break;
                        }

                        if (iconEnableTemp)
                        {
                            // The icon is shown on the affected unit and the call is counted as
                            // fired. In online play the type, rate and time are then sent to every
                            // other client, keyed by the affected unit's view ID.
                            ac.m_senseIcon.SetDisp(true);
                            result = true;

                            if (!PhotonNetwork.offlineMode)
                            {
                                ac.MyPhotonView.RPC("photonSenseAddParam", PhotonTargets.Others, new object[]{
                                    senseParam.m_type,
                                    tRate,
                                    tTime,
                                    ac.MyPhotonView.viewID
                                });
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

	/// <summary>
	/// Receives the values broadcast by SenseCheck and writes them straight onto the unit found
	/// through the sent view ID. It returns silently when that view or its ActionControllerScript
	/// cannot be found. For most types, addParam is already the final value, except for the
	/// percentage-based types (SpAddRate, AtRate, DfRate, AtDfRate, MvRate), which are recomputed
	/// here.
	/// </summary>
	[PunRPC]
	public void photonSenseAddParam(int senseType, float addParam, float addTime, int bulletViewId)
	{
		PhotonView photonView = PhotonView.Find(bulletViewId);
		if (photonView == null)
		{
            return;
		}
        ActionControllerScript ac = photonView.GetComponentInChildren<ActionControllerScript>();
        if (ac == null)
        {
            return;
        }

        switch ((SenseParameter.Type)senseType)
        {
        case SenseParameter.Type.SpRate:
            //取得経験値変化
            {
                // The sender's already multiplied rate and timer are written as they are, so the
                // remote copy matches even in add mode.
                ac.m_spRateBySense = addParam;
                ac.m_spRateTimeBySense = addTime;
            }
            break;
        case SenseParameter.Type.SpAddRate:
            //必殺ゲージ変化
            if (!ac.CheckSPSkillGaugeisFull())
            {
                // This recomputes the gauge gain from the raw percentage against this client's own
                // gauge, using the same full-gauge test as the sender.
                ac.SetSPSkillGauge((int)(ac.GetSPSkillGauge() + (ac.SPSkillGaugeMax * (addParam / 100.0f))), ac.SPSkillGaugeMax);
            }
            break;
        case SenseParameter.Type.ItemAddTime:
            //ハマり時間伸長
            {
                ac.m_itemAddTimeBySense = addParam;
                ac.m_itemAddTimeBySenseTimer = addTime;
            }
            break;
        case SenseParameter.Type.BulletSpeedRate:
            //弾速変化
            {
                // This is the sender's final computed speed, so it is assigned rather than
                // multiplied.
                ac.m_bulletSpeed = addParam;
            }
            break;
        case SenseParameter.Type.DownAdd:
            //怯み値の増減
            {
                // The sender sent its unit's current down value, which replaces this copy's value.
                ac.m_currentDownValue = addParam;
            }
            break;
        case SenseParameter.Type.AtRate:
            // addParam is the raw percentage here, so it is divided by 100 exactly as the sender
            // did.
            ac.AttackStatusUp(addParam / 100.0f, addTime, 1);
            break;
        case SenseParameter.Type.DfRate:
            ac.DefenseStatusUp(addParam / 100.0f, addTime, 1);
            break;
        case SenseParameter.Type.AtDfRate:
            ac.AttackStatusUp(addParam / 100.0f, addTime, 1);
            ac.DefenseStatusUp(addParam / 100.0f, addTime, 1);
            break;
        case SenseParameter.Type.MvRate:
            ac.SpeedStatusUp(addParam / 100.0f, addTime, 1);
            break;
        case SenseParameter.Type.WeekAtRate:
            //特効攻撃
            {
                ac.m_bulletDamageRateBySenseWeek = addParam;
                ac.m_bulletDamageRateTimeBySenseWeek = addTime;
            }
            break;
        case SenseParameter.Type.WeekDfRate:
            //特効防御
            {
                ac.m_armorRateBySenseWeek = addParam;
                ac.m_armorRateTimeBySenseWeek = addTime;
            }
            break;
        case SenseParameter.Type.GoodAtRate:
            //得意攻撃
            {
                ac.m_bulletDamageRateBySenseGood = addParam;
                ac.m_bulletDamageRateTimeBySenseGood = addTime;
            }
            break;
        case SenseParameter.Type.GoodDfRate:
            //得意防御
            {
                ac.m_armorRateBySenseGood = addParam;
                ac.m_armorRateTimeBySenseGood = addTime;
            }
            break;
        case SenseParameter.Type.PartsAtRate:
            //パーツ弾_攻撃
            {
                ac.m_bulletDamageRateBySenseParts = addParam;
                ac.m_bulletDamageRateTimeBySenseParts = addTime;
            }
            break;
        case SenseParameter.Type.Guard:
            //防御行動
            {
                ac.m_guardTimeForSense = addTime;
            }
            break;
        case SenseParameter.Type.Stealth:
            //ステルス
            break;
        case SenseParameter.Type.NoDamage:
            //ダメージ無効
            {
                ac.m_noDamageBySense = addTime;
            }
            break;
        case SenseParameter.Type.GetControll:
            //コントロール奪取
            {
                // This case calls the mode switch without the IsWing test that the sender applied.
                MSChangeScript.SelectPlayerModeMS(ac.m_pilot as PilotPlayer);
            }
            break;
        case SenseParameter.Type.SpaceMvRate:
            //空間移動
            {
                ac.m_moveRateGround = addParam;
            }
            break;
        case SenseParameter.Type.GroundMvRate:
            //地中移動
            {
                ac.m_moveRateGround = addParam;
            }
            break;
        case SenseParameter.Type.RangeRate:
            //弾の射程時間
            {
                ac.m_bulletRange = addParam;
            }
            break;
        case SenseParameter.Type.MissleHomingRate:
            //ミサイル誘導率
            {
            }
            break;
        case SenseParameter.Type.FightCountRate:
            //撃墜戦力ポイント
            {
                ac.m_senseSaberLastFireRate = addParam;
                ac.m_senseSaberLastFireRateTimer = addTime;
            }
            break;
        case SenseParameter.Type.PredicationShoot:
            //偏差射撃
            {
                ac.m_predictionShootTimeBySense = addTime;
                ac.m_actionAiming.m_predictionShootRate = addParam;
            }
            break;
		// The damage reduction has already been applied to the sender's damage value, so these
		// cases have nothing to store and only the icon below takes effect.
		case SenseParameter.Type.HitRate:
            //被弾ダメージを％で低減させる
            {
            }
			break;
        case SenseParameter.Type.SpHitRate:
            //SP技中の被ダメージを％で低減させる
            {
            }
            break;
        case SenseParameter.Type.EscapeNoDamageAddTime:
            //「敵の被弾でないダメージを受けた時の無敵延長」を設定する
            {
                ac.m_senseEscapeNoDamageAddTime = addParam;
                ac.m_senseEscapeNoDamageAddTimeTimer = addTime;
            }
            break;
        }
        // The icon is shown for every received type, including those whose case body is empty.
        ac.m_senseIcon.SetDisp(true);
    }

    #endregion

    #region 感応発生タイミングのイベントハンドリング

    /// <summary>
    /// Fires the Dying timing once, when HP falls to 20% of max or below while the unit is still
    /// alive. For example, max 5000 gives a limit of 1000 after int truncation, so 1000 triggers
    /// and 1001 does not.
    /// </summary>
    private void SenseDying()
    {
        //感応を許可しない
        if (!m_senseDyingTriger)
            return;

		if (m_currentHitPoint <= 0)
		{
			return;
		}

        //瀕死
        if ((int)m_currentHitPoint > (int)(m_maxHitPoint * 0.2f))
            return;

        // The trigger is cleared before the check runs, so this can fire only once. SenseDamage
        // also clears the same flag when DamageWithMyHpRate fires.
        m_senseDyingTriger = false;

        SenseCheck(this, SenseParameter.Timing.Dying, true, true);
    }

    private void SenseCrash()
    {
        // SenseResetAddParameter is called first, and then the Crash-timing check runs with the
        // unit as its own source.
        SenseResetAddParameter();

        SenseCheck(this, SenseParameter.Timing.Crash, true, true);
    }

    /// <summary>
    /// 弾に踏まれた感応
    /// </summary>
    public void SenseStep(PhotonBullet bullet)
    {
        //弾の有効確認
        if (bullet.GetEnabled() == false)
        {
            return;
        }

        //敵サイド以外
        if (bullet.m_bulletTeam == this.m_playerTeam)
        {
            return;
        }

        //自傷確認
        if (bullet.m_bulletPlayerID == this.m_playerID)
        {
            return;
        }

		if (bullet.m_hitViewId == m_playerID)
		{
			return;
		}

        //触れた
        ActionControllerScript damagedAc = PhotonView.Find(bullet.m_bulletPlayerID).GetComponentInChildren<ActionControllerScript>();

        TriggeringCheck(GenerationTiming.Step, damagedAc);
    }

    private void SenseSpMax()
    {
        SenseCheck(this, SenseParameter.Timing.SpMax, true, true);
    }

    /// <summary>
    /// Runs on the unit that was hit and reads the attacker's parameters, so checkAc is gunnerAc
    /// and damagerAc is this unit. The damage and down values are passed through so that effects
    /// can change them before the hit is resolved.
    /// </summary>
    private void SenseHit(ActionControllerScript gunnerAc, ref int damageResult, ref float downValue)
    {
        if (gunnerAc == null)
            return;

        SenseCheck(gunnerAc, gunnerAc, this, SenseParameter.Timing.Hit, true, true,
            ref damageResult, ref downValue);

        // HitOutAngle also fires when this unit has no shot target, or is aiming at someone other
        // than the attacker.
        if (ShotTarget == null || ShotTarget.gameObject.GetInstanceID() != gunnerAc.gameObject.GetInstanceID())
        {
            SenseCheck(gunnerAc, gunnerAc, this, SenseParameter.Timing.HitOutAngle, true, true,
                ref damageResult, ref downValue);
        }

        //敵タイプによって
        SenseCheck(gunnerAc, gunnerAc, this, SenseParameter.Timing.HitWithEnemyType, true, true,
            ref damageResult, ref downValue);
    }

    /// <summary>
    /// Runs the damaged unit's own parameters, with this unit as both checkAc and damagerAc. Its
    /// downValue is local, so DownAdd effects at these timings are discarded.
    /// </summary>
    private void SenseDamage(ActionControllerScript gunnerAc, ref int damageResult)
    {
        SenseCheck(this, gunnerAc, this, SenseParameter.Timing.Damage, true, true);
        //敵タイプによって
        float downValue = 0.0f;
        SenseCheck(this, gunnerAc, this, SenseParameter.Timing.DamageWithEnemyType, true, true,
            ref damageResult, ref downValue);

        //自身の状態に関するチェック
        if ( m_senseDyingTriger )
        {
            // The HP-rate check runs only while the dying trigger is still armed, and it disarms
            // the trigger only when some effect actually fired, so a failed roll leaves it armed
            // for the next hit.
            if (SenseCheck(this, gunnerAc, this, SenseParameter.Timing.DamageWithMyHpRate, true, true,
            ref damageResult, ref downValue))
            {
                m_senseDyingTriger = false;
            }
        }
    }

    /// <summary>
    /// 取得アイテムに感応
    /// </summary>
    public void SenseGetItem()
    {
        SenseCheck(this, SenseParameter.Timing.GetItem, true, true);
    }

    /// <summary>
    /// 防御時の被弾判定倍率
    /// </summary>
    private float SenseGurad()
    {
        // Returns the multiplier for a hit while guarding: 1 when no guard-sense time is set or
        // the unit has no sense icon. Otherwise it requests a guard and returns 0 if the unit is
        // guarding, which removes the hit, and 1 if it is not.
        if (m_guardTimeForSense == 0.0f)
            return 1.0f;

        if (m_senseIcon == null)
            return 1.0f;

        float result = 0.0f;

		RequestGurad();
		if (IsGuard)
		{
            return 0.0f;
		}

        return 1.0f;
    }

    #endregion

    #endregion

	private FlatHeightColliderScript m_lockedCollider = null;
    public FlatHeightColliderScript LockedCollider
    {
    	get{
    		return m_lockedCollider;
    	}
    }

    /// <summary>
    /// Defaults to 1, and only a read-only getter is exposed here.
    /// </summary>
    int m_pilotMasterId = 1;
    public int PilotMasterId{
        get{
            return m_pilotMasterId;
        }
    }

    /// <summary>
    /// ユニットパラメータの取得
    /// </summary>
    public UnitParameter UnitParameter { get { return m_csvbUnitParameter; } }
    /// <summary>
    /// 拡張ユニットパラメータの取得
    /// </summary>
    public UnitParameterEx UnitParameterEx { get { return m_csvbUnitParameterEx; } }

    /// <summary>
    /// 移動状態プロパティ
    /// </summary>
    public MOVE_STATE CurrentMoveState
    {
        get
        {
            return m_currentMoveState;
        }
		// Switching away from UNMOVED or DAMAGE to a different state logs an error but still
		// assigns the new state; setting the same state again never logs.
		set
        {
            //遷移不正がないかチェック
			if (m_currentMoveState != value)
			{
                if (m_currentMoveState == MOVE_STATE.UNMOVED ||
                    m_currentMoveState == MOVE_STATE.DAMAGE)
				{

					Debug.LogError("不用意な状態変更");
				}
			}

			m_currentMoveState = value;
		}
    }
    
    /// <summary>
	/// 現在のロックオン対象に対する移動状態制御
	/// ※ロックオン対象に対して画面外へ出た場合はfalse
	/// </summary>
    public bool IsLockonCurrentTargetMoveState()
    {
        // A unit that is appearing or retreating should not keep the current lock-on, so only
        // those two states return false.
        switch(CurrentMoveState)
        {
        case MOVE_STATE.APPEAR:
        case MOVE_STATE.RETREAT:
            return false;
        }

        return true;
    }

    #region 体の各部（ModelChangeScriptにより変更）

    /// <summary>
	/// 腰（センサー起点）
	/// </summary>
    public Transform RootBody
    {
        set 
        {
            m_body = value;
        }
        get
        {
            return m_body;
        }
    }

    /// <summary>
	/// 腰（エフェクト生成位置-足）
	/// </summary>
    public Transform RootHip
    {
        set 
        {
            m_hip = value;
        }
        get
        {
            return m_hip;
        }
    }

    /// <summary>
	/// 体部（エフェクト生成位置-胴）
	/// </summary>
    public Transform RootSpine
    {
        set 
        {
            m_spine = value;
        }
        get
        {
            return m_spine;
        }
    }
    
    /// <summary>
	/// 銃口
	/// </summary>
    public Transform RootRifle
    {
        set 
        {
            m_rifle = value;
        }
        get
        {
            // Falls back to the unit's own transform when no muzzle is set, so callers always get
            // a usable position. On a Unity object the != null test also treats destroyed objects
            // as null.
            if (m_rifle != null)
            {
                return m_rifle;
            }

            return transform;
        }
    }

    /// <summary>
	/// 肩（エフェクト生成位置-肩）
	/// </summary>
    public Transform RootSholder
    {
        // Write-only, with no getter exposed here.
        set 
        {
            m_sholder = value;
        }
    }

    /// <summary>
	/// レンダリングされているメッシュ
	/// </summary>
    public SkinnedMeshRenderer RootMesh
    {
        set 
        {
            m_mesh = value;
        }
        get
        {
            return m_mesh;
        }
    }

    /// <summary>
    /// 索敵用オブジェクト
    /// </summary>
    public GameObject TargetSearch
    {
        set
        {
            m_targetSearchObject = value;
        }
        get
        {
            return m_targetSearchObject;
        }
    }

    #endregion
}
