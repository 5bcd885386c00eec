/*
 * Works out and applies one hit on this unit. CalcDamageResult yields the damage, type result,
 * tolerance, damage difference, down value and parts flag, which are the inputs CharacterDamage
 * takes. CharacterDamage drops hits the unit can't take, shows the number popup and hit sound, and
 * subtracts hit points. It then records mission statistics and passes HP through the Photon
 * synchroniser. Next it picks a reaction level from the gunner's m_dmgAction, changed by
 * disadvantage, unit size, stagger buildup, special-skill data and defeat. Last, it sets the
 * animation and down timers, the knockback through SetDamageMoveDirection and invulnerability
 * through SetMatchless, and it shares m_currentHitPoint, m_currentDownValue, m_isStun and
 * m_damageAction with the rest of the class.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
//using MissionResult;

public partial class ActionControllerScript : MonoBehaviour
{
    /// <summary>
    /// ダメージ処理
    /// ダメージ受信側
    /// </summary>
    /// <param name="playerID">撃った攻撃本体</param>
    /// <param name="velocity">吹っ飛ぶ方向と速度で</param>
    /// <param name="damageResult">与えるダメージ数値</param>
    /// <param name="gunnerParameterNo">武装番号</param>
    /// <param name="typeWinLose">相性勝利かどうか</param>
    /// <param name="tolaranceRate">耐久力度</param>
    /// <param name="damageDiff">ダメージ補正優劣</param>
    /// <param name="addIsStun">デュアルと野良のスタン予約用</param>
    /// <param name="downValue">ダウン値</param>
    /// <param name="currentDownValue">スタンした時の現在のダウン値</param>
    /// <param name="isStrikersBurst">ストライカーズバースト中かどうか</param>
    public void CharacterDamage(int playerID, Vector3 velocity, int damageResult, int gunnerParameterNo, MissionManager.MSRangeTypeJudge typeWinLose, float tolaranceRate, float damageDiff, bool addIsStun, float downValue, float currentDownValue = -1, int forceDamage = -1, bool isStrikersBurst = false, bool isPartsDamage = false)
    {
        // A non-negative currentDownValue carries the sender's down value and stun reservation;
        // the default of -1 leaves the local stagger state untouched.
        if(0 <= currentDownValue) {
            m_currentDownValue = currentDownValue;
            // m_isStun is overwritten even with false, so a sender that reserves no stun clears a
            // stun flag set here earlier.
            m_isStun = addIsStun;
        }
        //キルモビがボスにダメージを与えた
        if(isBoss || isExBoss) {
            // Once the destroy-target flag is set, further hits on a boss are dropped so it cannot
            // be defeated twice.
            if(MissionManager.Ref.IsDestroyTargetFlg) {
                //既に倒されてるボスから追加でキルモビがダメージを与えられないよう
                return;
            }

            // A boss skips the hit-point test made for other units, so once defeated only
            // IsDestroyTargetFlg or invulnerability keeps further hits out.
            if(m_isMatchless) {
                return;
            }
        } else {
            //無敵状態は無視
            if(m_isMatchless) {
                return;
            }

            //すでに撃墜された相手には攻撃判定を与えない
            if(m_currentHitPoint <= 0) {
                return;
            }
        }


        //スペシャルスキル中に攻撃を食らった場合は終了する
        if(IsPlayerTeam && isSPSkillPlaying) {
            // Only player-team units are protected here. A non-player unit using a special skill
            // still loses HP, and the isSPSkillPlaying test after defeat handling then ends the
            // hit before any reaction starts.
            return;
        }

        // Units entering or leaving the stage cannot be hit.
        switch(CurrentMoveState) {
            case MOVE_STATE.APPEAR:
            case MOVE_STATE.RETREAT:
                return;
        }

        // This stays 0 for every gunner number other than -1, so only that case changes the
        // reaction level later.
        int killMobileAction = 0;
        // A gunner number of -1 marks a hit from a player in Compete mode. It is remembered in
        // killMobileAction and replaced with 0 so the unit parameter lookup below gets a valid
        // index.
        switch(gunnerParameterNo) {
            case -1:
                //負の値ならキルモビ
                killMobileAction = gunnerParameterNo;
                gunnerParameterNo = 0;
                break;
        }

        // This reads this unit's gunner entry, and its m_dmgAction, m_size and wince values drive
        // the reaction below.
        UnitParameter gunner = CsvbManager.UnitParam[getGunnerParameterId(gunnerParameterNo)];

        // When the attacker's view can't be found, orgActionController stays null and the sound,
        // special-skill and kill-credit steps that test it are skipped.
        PhotonView orgShotPlayerView = PhotonView.Find(playerID);
        ActionControllerScript orgActionController = null;
        if (orgShotPlayerView != null) {
            orgActionController = orgShotPlayerView.GetComponentInChildren<ActionControllerScript>();
        }

        //敵に与えたダメージ加算など
        if (IsEnemy) {
            // This counts every hit on an enemy that passed the filters above, including hits that
            // deal 0 damage.
            DropItemManager.Ref.AttackHitCount();
        }

        //ダメージチャット判定
        bool isDamage = false;
        // isDamage only decides whether a number popup appears. Hit points are reduced whatever
        // its value.
        if (IsPlayer) {
            //被ダメージは自分のみなので自分が攻撃を食らった場合は必ず処理する
            isDamage = true;
            // This counts hits, not amounts, so a 0-damage hit on the player still adds one.
            StorageData.m_specialMissionData.playerDamageNum++;
        }

        //キルモビフラグ
        bool isKillMobile = false;
        if (orgShotPlayerView != null) {
            PilotPlayer player = orgShotPlayerView.GetComponentInChildren<PilotPlayer>();
            // isKillMobile is used only to keep the lock-on rule just below from also applying to
            // a Compete-mode attacker.
            if (player != null && player.PlayerMode == PilotPlayer.MODE.Compete) {
                //プレイヤーが敵モードへ移行して味方を攻撃した場合。
                isDamage = true;
                isKillMobile = true;
            }
            // The popup is also shown when the local player's lock-on target is this object. This
            // holds only while the WingAttackRate constant is exactly 1 and the attacker isn't in
            // Compete mode.
            if ((PilotPlayer.PlayerController != null) && (PilotPlayer.PlayerController.LockonTarget != null) && (PilotPlayer.PlayerController.LockonTarget.gameObject.GetInstanceID() == base.gameObject.GetInstanceID()) && CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.WingAttackRate).m_valueF == 1f && !isKillMobile)
            {
                isDamage = true;
            }
        }

        //ストライカーズバースト中は与える被ダメもチャットになるので、ここで判定
        if (MissionManager.Ref.missionState == MissionManager.MissionState.StrikersBurst)
        {
            // This reads the mission state, not the isStrikersBurst argument, so the two can
            // differ.
            isDamage = true;
        }

        // Type advantage changes the popup: Win gives a scale of 1.3 with a quake tween, Lose
        // gives yellow at 0.7 scale falling, and Draw stays red at 1.1.
        DamageInscription.ColorName colorName = DamageInscription.ColorName.Red;
        float scaleRate = 1.1f;
        DamageInscription.TweenType tweenType = DamageInscription.TweenType.Up;
        if (typeWinLose == MissionManager.MSRangeTypeJudge.Win)
        {
            scaleRate = 1.3f;
            tweenType = DamageInscription.TweenType.UpToQuake;
        }
        else if (typeWinLose == MissionManager.MSRangeTypeJudge.Lose)
        {
            colorName = DamageInscription.ColorName.Yellow;
            scaleRate = 0.7f;
            tweenType = DamageInscription.TweenType.Fall;
        }

        if (isDamage)
        {
            // The popup uses this unit's own player mode and size, not the attacker's, together
            // with the colour, scale and tween chosen above.
            DamageInscription.Ref.SetNumber(damageResult, transform.position, colorName,
                                            m_pilot.PlayerMode, (UnitParameter.Size)m_csvbUnitParameter.m_size, new Vector3(scaleRate, scaleRate, 1.0f), tweenType);
        }

        // This is the base reaction level. The steps below raise or lower it as an int, and only
        // afterwards is it cast to DAMAGE_ACTION.
        int dmgAction = gunner.m_dmgAction;

        // Hits marked as Compete-mode start at reaction level 2 whatever the gunner's own
        // m_dmgAction is.
        switch (killMobileAction)
        {
            case -1:
                dmgAction = 2;
                break;
        }

        //ダメージ音を鳴らす。
        string seName = string.Empty;
        // The hit sound comes from the attacker. A special skill's own hit SE takes priority only
        // while the attacker is in SP_ACTION and the weapon is flagged as special.
        if (orgActionController != null)
        {
            if(orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
                //スペシャルスキルに配置したshotResultAudioのSEを優先的に再生する
                if (!string.IsNullOrEmpty(orgActionController.SPSkillCSVB.m_hitSeName))
                {
                    seName = orgActionController.SPSkillCSVB.m_hitSeName;
                }else {
                    //スペシャルスキルに設定したshotResultAudioが空なら今まで通りUnitParamのdamageSEを参照する
                    seName = orgActionController.m_csvbUnitParameter.m_seDamage;
                }
            }
            else {
                // Outside a special skill, the attacker's unit damage SE is always the one used.
                seName = orgActionController.m_csvbUnitParameter.m_seDamage;
            }
            // PlaySE sits inside the null check, so no hit sound plays when the attacker's
            // controller can't be found.
            PlaySE(SeTrackId.Damage, seName);
        }

        // Every team branch subtracts the same amount. Hit points may go below zero, and later
        // checks test for <= 0, not == 0.
        MissionManager.TeamId team = (MissionManager.TeamId)m_playerTeam;
        switch (team)
        {
            case MissionManager.TeamId.Npc:
            case MissionManager.TeamId.Players1:
                m_currentHitPoint -= damageResult;
                break;
            case MissionManager.TeamId.Enemy:
                m_currentHitPoint -= damageResult;
                break;
            case MissionManager.TeamId.Players2:
            case MissionManager.TeamId.Players4:
            default:
                m_currentHitPoint -= damageResult;
                break;
        }

        //マルチかつ自分以外で受け取った
        if(StorageData.isMultiMission() && m_photonView != null
            && m_photonView.isMine == false && m_syncronizer != null) {
            // A non-owner in multiplayer stores its locally computed HP on the synchroniser, while
            // only the owner pushes HP out further below.
            m_syncronizer.GetReceiveHitPoint = m_currentHitPoint;
        }

        //味方に与られた場合
        if (m_playerTeam == 1)
        {
            // Team statistics are recorded only while m_enablePlayersNoDamage is negative. A value
            // of zero or more skips every total in this branch.
            if (StorageData.m_enablePlayersNoDamage < 0)
            {
                StorageData.m_specialMissionData.totalTeamDamage += damageResult;	// 味方が受けたダメージ
                m_total_damage_value += damageResult;
                // Totals add damageResult even when it is 0, but the hit counters only count
                // damage above 0. For example, three hits of 50, 0 and 20 add 70 and count 2.
                if (damageResult > 0)
                {
                    StorageData.m_specialMissionData.totalTeamDamageNum++;
                    m_total_damage_num++;
                }
            }
        }
        //敵にあたられた場合
        else
        {
            // Every m_playerTeam value other than 1 lands here, and recording again depends on
            // m_enableEnemysNoDamage being negative.
            if (StorageData.m_enableEnemysNoDamage < 0)
            {
                StorageData.m_specialMissionData.totalEnemyDamage += damageResult;	// 敵に与えたダメージ
                m_total_damage_value += damageResult;
                if (damageResult > 0)
                {
                    StorageData.m_specialMissionData.totalEnemyDamageNum++;
                    m_total_damage_num++;
                }

                //ボスキルモビモードの場合はターゲットに対する攻撃を記録
                if (isBoss || isExBoss)
                {
                    // offset stays -1, so no per-member boss damage is recorded, when
                    // m_nouseDBTeam is set, tutorialFlag is below 99, or the attacker has no
                    // PhotonPlayerSet.
                    int offset = -1;
                    //デュアル時は1P,2P区別する
                    if(StorageData.m_nouseDBTeam == false && StorageData.tutorialFlag >= 99 && orgActionController != null) {
                        //攻撃したのが味方の誰かを取得
                        PhotonPlayerSet photonSet = orgActionController.m_photonSet as PhotonPlayerSet;
                        if (photonSet != null) {
                            offset = photonSet.m_memberOffset;
                        }
                    }
                    //オフセットから誰が与えたのか判定
                    if(offset >= 0 && offset < StorageData.m_specialMissionData.destoryEnemy.Length) {
                        // The bound check uses destoryEnemy's length, so targetDamege must be at
                        // least that long for every offset that passes it.
                        StorageData.m_specialMissionData.targetDamege[offset] += damageResult;
                    }
                }
            }
        }

        // Only the owner pushes HP and max HP out, and only while m_isSendSyncroData is set.
        if (m_photonView != null && m_photonView.isMine)
        {
            if(m_isSendSyncroData)
            {
                m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
                m_syncronizer.SetReceiveMaxHitPoint = m_maxHitPoint;
            }
        }

        //自分に不利な場合
        if (damageDiff < 0)
        {
            // A disadvantaged hit with tolerance below 1 lowers the reaction by one step, never
            // below 0. It also clears stagger buildup unless the boss HP is fixed. For example,
            // reaction 1 with damageDiff -5 and tolerance 0.8 becomes 0.
            if (tolaranceRate < 1.0f)
            {
                //ボスダウンしないので強制固定
                if(IsBossHpFixed == false) {
                    m_currentDownValue = 0;
                }
                if (dmgAction > 0)
                {
                    //仰け反り値を下げる
                    dmgAction--;
                }
            }
        }

        // If the attacker's unit is smaller, the reaction drops by the size gap, with a floor of
        // 0. For example, a reaction of 2 with a gap of -3 gives 0. Stagger buildup is cleared as
        // well.
        int sizeDiff = (gunner.m_size - m_csvbUnitParameter.m_size);
        if (sizeDiff < 0)
        {
            //ユニットサイズによる処理
            //リアクションストレスは大きくダウン Diff_価値差異値  A_攻撃側 L > M > S > SS > V
            //・L→SS・S・V、M→S・SS・V、S→SS・V、SS→Vの場合、仰け反り値あり 仰け反り値-1
            dmgAction += sizeDiff;
            if (dmgAction < 0)
            {
                dmgAction = 0;
            }
            if (IsBossHpFixed == false)
            {
                m_currentDownValue = 0;
            }
        }

        bool isForceDownMoveUp = false;
        bool isForceDownRoling = false;
        // A down value with a fractional part, such as 2.5, is what allows a later WINCE_DOWN to
        // become a forced down.
        int currentDownValueInt = (int)m_currentDownValue;
        if (currentDownValueInt != m_currentDownValue)
        {
            isForceDownRoling = true;
        }
        //撃墜処理。
        TriggeringCheck(GenerationTiming.Dying, null);

        // The Dying trigger check just above runs on every hit that gets this far, not only lethal
        // ones, and the down state is read after it.
        bool isDownState = GetIsDownState();

        //スペシャルスキルの最終攻撃のヒット状態
        bool isSPLastAttackDown = false;
        bool isSPLastAttackHit = false;
        // Stagger only builds while the unit is not already down or stunned, and only when the hit
        // has a positive down value.
        if (!isDownState && downValue > 0 && !m_isStun)
        {
            // Ordinary units, and any hit flagged isStrikersBurst, add the full downValue on every
            // hit.
            if (IsBossHpFixed == false || isStrikersBurst) {
                m_currentDownValue += downValue;
            }else {
                //ボスとの攻撃が固定の場合は一定時間ごとの追加とする
                bool isAdd = false;
                //該当プレイヤーからの攻撃でかつ、最初のヒットじゃない場合は待ち時間が過ぎるまで加算が起こらない
                if (m_bulletShotPlayerID == playerID) {
                    // Repeat hits from the same attacker add only once the wait timer is at 0 or
                    // below, and they restart it from the action constant at index 305.
                    if (m_HitDamageAddStunValCurrentWaitTime <= 0) {
                        m_HitDamageAddStunValCurrentWaitTime = CsvbManager.ActionConstData[305].m_valueF;
                        isAdd = true;
                    }
                }else {
                    //違ったもしくは最初のヒットは加算させて、タイマーはリセットしておく。
                    m_HitDamageAddStunValCurrentWaitTime = 0;
                    // A change of attacker sets the timer to 0, so the next hit from that same new
                    // attacker also adds before the wait applies.
                    isAdd = true;
                }
                // The attacker ID is stored whether or not this hit added to the buildup.
                m_bulletShotPlayerID = playerID;
                if(isAdd) {
                    m_currentDownValue += downValue;
                }
            }

            // When the threshold is reached, the reaction goes up one level, capped below
            // BLOW_OFF, and the buildup resets. A fixed-HP boss always jumps to a forced
            // WINCE_DOWN.
            if (m_currentDownValue >= m_rankUpDownValue)
            {
                // For example, with m_rankUpDownValue at 10, a buildup of 8 plus a hit worth 3
                // reaches 11, so the reaction goes up one step and the buildup returns to 0. A
                // reaction already at BLOW_OFF or above keeps its buildup.
                if (dmgAction < (int)DAMAGE_ACTION.BLOW_OFF)
                {
                    dmgAction++;
                    m_currentDownValue = 0;
                    if (dmgAction == (int)DAMAGE_ACTION.WINCE_DOWN)
                    {
                        // isForceDownMoveUp is set here only when the new level is exactly
                        // WINCE_DOWN and the down value had a fraction before this hit was added.
                        isForceDownMoveUp = isForceDownRoling;
                    }
                    if (IsBossHpFixed == true)
                    {
                        //ボスなら強制ダウン処理
                        isForceDownMoveUp = true;
                        dmgAction = (int)DAMAGE_ACTION.WINCE_DOWN;
                    }
                }
            }
        }

        //分離型パーツ被弾時の破損処理
        if(isPartsDamage && orgShotPlayerView != null && orgShotPlayerView.isMine) {
            
            // Only the client that owns the attacker's view sends PartsBreak to all clients,
            // naming the part from the local player's m_partsLockName.
            string part_name = PilotPlayer.PlayerController.m_partsLockName;
            m_photonView.RPC("PartsBreak", PhotonTargets.All, damageResult, part_name);
        }

        //スペシャルスキルで攻撃された場合
        if(orgActionController != null && orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
            // A skill reaction of 0 or less keeps the level worked out so far.
            if (orgActionController.SPSkillCSVB.m_dmgAction > 0) {
                //スペシャルスキルの仰け反り値にする
                dmgAction = orgActionController.SPSkillCSVB.m_dmgAction;
                switch ((DAMAGE_ACTION)dmgAction) {
                    // The reaction switch further down has no NO_REACTION_SP case, so the value is
                    // turned into 0 here.
                    case DAMAGE_ACTION.NO_REACTION_SP:
                        //当然巻き戻す
                        dmgAction = 0;
                        break;
                }
            }

            // The first hit of a special skill's last attack is forced down to a plain wince. Only
            // a later hit keeps the skill's own reaction and its wince values.
            if (orgActionController.SPSkillCSVB.m_lastSpAttack == 1 && dmgAction >= 1) {
                if (m_isHitSpLastAttack == false) {
                    //最初のヒットなら仰け反りにしておく
                    dmgAction = 1;
                }
                else {
                    //2ヒット目以降はスペシャルスキルの仰け反り値でいい
                    isSPLastAttackHit = true;
                    // Clearing the flag means the following last-attack hit is handled as a first
                    // hit again.
                    m_isHitSpLastAttack = false;
                }

                // This is set on every last-attack hit. In the WINCE case it makes the skill's own
                // values give way to the gunner's unless isSPLastAttackHit is also set.
                isSPLastAttackDown = true;
            }
        }

        //フォースダウンを撃っているのにスタンまで行ってしまうときの対応.
        if (!m_isStun) {
            // A forced down replaces whatever level was chosen, including a special skill's, with
            // WINCE_DOWN, unless the unit is already stunned.
            if (isForceDownMoveUp) {
                dmgAction = (int)DAMAGE_ACTION.WINCE_DOWN;
            }
        }

        //HP割合による演出
        int hpRate = UtilityScript.CalcGaugeRate(CurrentHitPoint, m_maxHitPoint);
        // hpRate goes to ChronicleManager with a timing chosen by who was hit. Player member
        // offset 1 gives NPCHP and any other player gives LeaderHP, then bosses and plain enemies
        // have their own timings.
        if (m_photonSetType == PhotonSetType.Player) {
            PhotonPlayerSet playerSet = m_photonSet as PhotonPlayerSet;
            ChronicleManager.Timing timing = ChronicleManager.Timing.LeaderHP;
            if (playerSet != null && playerSet.m_memberOffset == 1) {
                timing = ChronicleManager.Timing.NPCHP;
            } else if (playerSet != null && playerSet.m_memberOffset == 0) {
                timing = ChronicleManager.Timing.LeaderHP;
            }
            ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, timing, hpRate, null);
        } else if (isBoss || isExBoss) {
            ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.BossHP, hpRate, null);
        } else if (m_photonSetType == PhotonSetType.Enemy) {
            ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.EnemyHP, hpRate, null);
        }

        //撃墜した時の処理
        if (m_currentHitPoint <= 0) {
            if(isSPSkillPlaying) {
                // A unit defeated while running its own special skill has the skill ended before
                // the defeat reaction is chosen.
                SPSkillEndForce(true);
            }

            // Defeat always shows at least WINCE_DOWN. Clearing isForceDownMoveUp keeps the stun
            // step inside WINCE_DOWN from running on a defeated unit.
            if (dmgAction < (int)DAMAGE_ACTION.WINCE_DOWN)
            {
                dmgAction = (int)DAMAGE_ACTION.WINCE_DOWN;
            }

            isForceDownMoveUp = false;

            if (isBoss || isExBoss) {
                //ターゲット撃破のメッセージを発信
                MissionManager.Ref.MessageDestroyTarget();
                // TARGET_CRASH replaces any reaction chosen for a boss, so the defeat case of the
                // switch always runs.
                dmgAction = (int)DAMAGE_ACTION.TARGET_CRASH;
                //スペシャルスキルで撃破した場合はフラグを立てておく
                if (orgActionController != null && orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
                    // This flag is set only when the boss falls to a special-skill weapon while
                    // its attacker is in SP_ACTION.
                    StorageData.m_specialMissionData.isTargetDestroyUseSp = true;
                }
                if (isBoss) {
                    MissionManager.Ref.SPEndForceAllPlayersAndEnemys();
                    GenericMessage.Ref.MessageAnimeStart("ターゲットを撃破！");

                    CreateTargetCrashSpark();
                    PlaySE(SeTrackId.Damage, "SE_HIT_CRASH_L");
                    // With targetUnitUndeadForClear set, the spark loops and is attached to
                    // m_body. Otherwise a one-off explosion effect is made, with a _Space suffix
                    // on space stages.
                    if (ChronicleManager.Ref.targetUnitUndeadForClear) {
                        if (m_effectTargetCrashSpark != null) {
                            m_effectTargetCrashSpark.PlayLoop();

                            m_effectTargetCrashSpark.ObjectTransform.parent = m_body;
                            m_effectTargetCrashSpark.ObjectTransform.localPosition = Vector3.zero;
                        }
                    } else {
                        m_effectTargetCrashZbang = EffectObject.Create(gameObject, "eff618" + (!PhotonStageManager.Ref.IsSpace ? "" : "_Space"));
                    }

                    // The attacker's controller is passed in, and it may be null when the
                    // attacker's view wasn't found.
                    MoveUnitForLastScene(orgActionController);

                    // The game slows to 0.01 speed for 2 seconds during the boss defeat scene.
                    GlobalGameTimeManager.Instance.ChagneGameSpeedWithTimer(0.01f, 2.0f);

                    PlayerCamera.GetComponent().QuakeRef.Request(1f, new Vector3(0.5f, 0.2f, 0.6f), new Vector2(0.03f, 0.6f));
                    PlayerCamera.SetPlayer(gameObject);
                    string mode = "TargetCrash";
                    // The camera mode name comes from the stage type and unit size. For example,
                    // an L unit in space gives TargetCrashInSpaceL, and SS shares the S mode.
                    if (PhotonStageManager.Ref.IsSpace) mode += "InSpace";
                    else mode += "InGround";
                    switch (UnitSize) {
                        case UnitParameter.Size.SS:
                        case UnitParameter.Size.S:
                            mode += "S";
                            break;
                        case UnitParameter.Size.M:
                            mode += "M";
                            break;
                        case UnitParameter.Size.L:
                            mode += "L";
                            break;
                        case UnitParameter.Size.LL:
                            mode += "LL";
                            break;
                    }
                    PlayerCamera.GetComponent().DirectionModeOn(mode, gameObject);
                } else if (isExBoss) {
                    MissionManager.Ref.StartDemoCrashExBoss();
                    GenericMessage.Ref.MessageAnimeStart("ボスを撃破！");

                    CreateTargetCrashSpark();
                    PlaySE(SeTrackId.Damage, "SE_HIT_CRASH_L");

                    m_effectTargetCrashZbang = EffectObject.Create(gameObject, "effBoss_Boom");

                    // An ex boss gets three explosion effects added to m_effectTargetCrashBomb, on
                    // top of the boss explosion and spark.
                    for (int i = 0; i < 3; i++) {
                        m_effectTargetCrashBomb.Add(EffectObject.Create(gameObject, "eff618" + (!PhotonStageManager.Ref.IsSpace ? "" : "_Space")));
                    }

                    PlayerCamera.SetPlayer(gameObject);
                    PlayerCamera.SetEnableLookatOnly(true, false);
                }

            } else if (m_photonSetType == PhotonSetType.Enemy) {
                // The clear message depends on the clear condition, and other conditions show no
                // message.
                if (MissionManager.Ref.CheckClearLastEnemy()) {
                    switch (StorageData.GetMissionClearCondition()) {
                        case QuestData.MissionClearCondition.DestroyAll:
                        case QuestData.MissionClearCondition.DestroyAllBattleField:
                            GenericMessage.Ref.MessageAnimeStart("敵を殲滅！");
                            break;
                        case QuestData.MissionClearCondition.DestroyAllCount:
                            GenericMessage.Ref.MessageAnimeStart(LanguageManager.Format("敵を{0}機撃破！", StorageData.GetMissionClearConditionParam()));
                            break;
                    }

                    // Only with targetUnitUndeadForClear does the last enemy get the defeat
                    // camera, the final-scene move and the TARGET_CRASH reaction. Otherwise it
                    // keeps the reaction chosen above.
                    if (ChronicleManager.Ref.targetUnitUndeadForClear) {
                        //ステージの最後の敵であれば撃破演出を開始する
                        StartCameraForDestroyUndeadEnemy();

                        MoveUnitForLastScene(orgActionController);

                        dmgAction = (int)DAMAGE_ACTION.TARGET_CRASH;
                    }
                } else if (isRareEnemy) {
                    //レアエネミー
                    MissionManager.Ref.MessageDestroyTarget();
                    // A rare enemy sends the same destroy-target message as a boss and always gets
                    // TARGET_CRASH.
                    GenericMessage.Ref.MessageAnimeStart("特殊クリア報酬ターゲットを撃破！");

                    StartCameraForDestroyUndeadEnemy();
                    dmgAction = (int)DAMAGE_ACTION.TARGET_CRASH;
                }
            }
            // Kill credit needs a player attacker with a PhotonPlayerSet. During Strikers Burst,
            // every member gets credit for the kill.
            if ((orgActionController != null) && (orgActionController.m_photonSetType == PhotonSetType.Player)) {
                // This counts any unit defeated by a player-type attacker, whatever team the
                // defeated unit is on.
                StorageData.m_specialMissionData.totalEnemyDown++;
                if (isStrikersBurst == false) {
                    int offset = -1;
                    PhotonPlayerSet photonSet = orgActionController.m_photonSet as PhotonPlayerSet;
                    offset = photonSet.m_memberOffset;
                    if (offset >= 0 && offset < StorageData.m_specialMissionData.destoryEnemy.Length) {
                        StorageData.m_specialMissionData.destoryEnemy[offset]++;
                    }
                } else {
                    for (int i = 0; i < StorageData.m_specialMissionData.destoryEnemy.Length; i++) {
                        StorageData.m_specialMissionData.destoryEnemy[i]++;
                    }
                }

                // The defeat time comes from QuestGuide's current time and is overwritten by each
                // later player kill.
                StorageData.m_specialMissionData.enemyDownLastTime = QuestGuide.Ref.CurrentTime;
                if (orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
                    // A special-skill kill counts here and is never also counted as a
                    // type-advantage kill.
                    StorageData.m_specialMissionData.spDestroyEnemyCount++;
                }

                else {
                    if (typeWinLose == MissionManager.MSRangeTypeJudge.Win) {
                        StorageData.m_specialMissionData.totalTeamTypeDestroyEnemyCount++;
                    }
                }
            }

            if (m_photonSetType == PhotonSetType.Enemy) {
                //レア敵の撃破数
                if (isRareEnemy) {
                    // The list is created on first use and gets one m_msMasterId per rare kill,
                    // duplicates included.
                    if (StorageData.m_specialMissionData.destroyRareEnemyList == null) {
                        StorageData.m_specialMissionData.destroyRareEnemyList = new List<int>();
                    }
                    StorageData.m_specialMissionData.destroyRareEnemyList.Add(m_msMasterId);
                }
            }
        }
        else if (m_isGuard)
        {
            //ガード中はダメージリアクションを受けない
            return;
        }

        // Any hit that gets this far restarts the timer for clearing down value.
        m_rankClearDownValueCurrentTime = 0f;

        //少しでも生きていた場合
        if (m_currentHitPoint > 0)
        {
            //スペシャルスキル中にダメージを受けたモビの処理
            if(isSPSkillPlaying) {
                // While this unit plays its special skill it takes the damage but starts no
                // reaction. A fixed-HP boss that reached a forced down is stunned through
                // ForceStun instead.
                if (IsBossHpFixed == true && m_isStun == false) {
                    if(isForceDownMoveUp) {
                        ForceStun();
                    }
                }
                // This return comes before the reaction switch, so movement, firing and the damage
                // state stay as they were.
                return;
            }

            //仰け反り中にダメージを受けた場合
            if (CurrentMoveState == MOVE_STATE.DAMAGE && m_damageAction >= (DAMAGE_ACTION)dmgAction)
            {
                //強さが弱いものを弾く
                return;
            }
        }

        //今回受けるダメージを入れた仰け反りにして処理をする。
        m_damageAction = (DAMAGE_ACTION)dmgAction;

        //ダメージアニメーションは受け取り側で判別
        switch (m_damageAction)
        {
            // No reaction clears the damage animation and stops here, so movement and fire state
            // are kept.
            case DAMAGE_ACTION.NO_REACTION:
                m_currentDamageAnimation = DAMAGE_ANIMATION.NONE;
                m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);
                return;
            case DAMAGE_ACTION.WINCE:
                {
                    // The defaults come from the WINCE row of m_csvbDamageActionParams, and the
                    // gunner's values replace them only when positive.
                    float damagaAnimationTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE].m_damagaAnimationTime;
                    float moveSpeed = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE].m_moveSpeed;
                    // downTime starts at 0, so with no positive wince time from the gunner or
                    // skill it falls back to the animation time below.
                    float downTime = 0f;

                    if(gunner.m_winceMoveTime > 0) {
                        damagaAnimationTime = gunner.m_winceMoveTime;
                    }
                    if (gunner.m_winceMoveSpeed > 0) {
                        moveSpeed = gunner.m_winceMoveSpeed;
                    }
                    if (gunner.m_winceTime > 0) {
                        downTime = gunner.m_winceTime;
                    }

                    // For special-skill hits, skill values are used unless this is a last attack
                    // on its first hit. In that case the gunner values are used, even if they are
                    // zero.
                    if(orgActionController != null && orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
                        if(orgActionController.SPSkillCSVB.m_winceMoveTime > 0 && isSPLastAttackDown == false) {
                            damagaAnimationTime = orgActionController.SPSkillCSVB.m_winceMoveTime;
                        }else if(isSPLastAttackHit) {
                            damagaAnimationTime = orgActionController.SPSkillCSVB.m_winceMoveTime;
                        }else {
                            damagaAnimationTime = gunner.m_winceMoveTime;
                        }

                        if (orgActionController.SPSkillCSVB.m_winceMoveSpeed > 0 && isSPLastAttackDown == false) {
                            moveSpeed = orgActionController.SPSkillCSVB.m_winceMoveSpeed;
                        }else if (isSPLastAttackHit) {
                            moveSpeed = orgActionController.SPSkillCSVB.m_winceMoveSpeed;
                        }else {
                            moveSpeed = gunner.m_winceMoveSpeed;
                        }

                        if (orgActionController.SPSkillCSVB.m_winceTime > 0 && isSPLastAttackDown == false) {
                            downTime = orgActionController.SPSkillCSVB.m_winceTime;
                        }else if (isSPLastAttackHit) {
                            downTime = orgActionController.SPSkillCSVB.m_winceTime;
                        }else {
                            downTime = gunner.m_winceTime;
                        }
                    }

                    //ダメージアニメーション時間よりダウンタイムが小さくならないようにする。
                    if (downTime < damagaAnimationTime) {
                        // For example, an animation time of 0.5 with a wince time of 0.3 gives a
                        // downTime of 0.5.
                        downTime = damagaAnimationTime;
                    }

                    //撃墜時はダメージアニメーション時間にする
                    if (CurrentHitPoint <= 0) {
                        downTime = damagaAnimationTime;
                    }

                    if (IsGrounded)
                    {
                        m_currentDamageAnimation = DAMAGE_ANIMATION.WINCE;
                    }
                    else
                    {
                        m_currentDamageAnimation = DAMAGE_ANIMATION.AIR_WINCE;
                    }
                    m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);
                    // In WINCE the whole hold time sits in m_damageAnimationTime and m_downTime is
                    // 0, so there is no separate down phase.
                    m_damageAnimationTime = downTime;
                    m_currentDamageAnimationTime = 0;
                    m_winceAnimationTime = damagaAnimationTime;
                    m_downTime = 0;
                    m_currentDownTime = m_downTime;
                    SetDamageMoveDirection(velocity, moveSpeed);
                    // The invulnerability always comes from the WINCE row. Gunner and skill values
                    // don't change it.
                    SetMatchless(m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE].m_matchlessTime);
                }
                break;

            case DAMAGE_ACTION.WINCE_DOWN:
                {
                    // WINCE_DOWN keeps two durations: the wince goes into m_damageAnimationTime
                    // and the down time into m_downTime.
                    float damagaAnimationTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_damagaAnimationTime;
                    float moveSpeed = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_moveSpeed;
                    float downTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_downTime;

                    float winceTime = 0f;

                    if (gunner.m_winceMoveTime > 0) {
                        damagaAnimationTime = gunner.m_winceMoveTime;
                    }
                    if (gunner.m_winceMoveSpeed > 0) {
                        moveSpeed = gunner.m_winceMoveSpeed;
                    }
                    if (gunner.m_winceDownTime > 0) {
                        downTime = gunner.m_winceDownTime;
                    }
                    if (gunner.m_winceTime > 0) {
                        winceTime = gunner.m_winceTime;
                    }

                    // Unlike WINCE, a special skill's values here replace the gunner's whenever
                    // they are positive, with no last-attack rule.
                    if (orgActionController != null && orgActionController.CurrentMoveState == MOVE_STATE.SP_ACTION && getSpFlag(gunnerParameterNo)) {
                        if (orgActionController.SPSkillCSVB.m_winceMoveTime > 0) {
                            damagaAnimationTime = orgActionController.SPSkillCSVB.m_winceMoveTime;
                        }
                        if (orgActionController.SPSkillCSVB.m_winceMoveSpeed > 0) {
                            moveSpeed = orgActionController.SPSkillCSVB.m_winceMoveSpeed;
                        }
                        if (orgActionController.SPSkillCSVB.m_winceDownTime > 0) {
                            downTime = orgActionController.SPSkillCSVB.m_winceDownTime;
                        }
                        if(orgActionController.SPSkillCSVB.m_winceTime > 0) {
                            winceTime = orgActionController.SPSkillCSVB.m_winceTime;
                        }
                    }

                    //ダメージアニメーション時間よりダウンタイムが小さくならないようにする。
                    if (winceTime < damagaAnimationTime) {
                        // For example, an animation time of 0.6 with a wince time of 0 gives a
                        // wince of 0.6.
                        winceTime = damagaAnimationTime;
                    }

                    //撃墜時はダメージアニメーション時間にする
                    if (CurrentHitPoint <= 0) {
                        // On defeat the wince shrinks to the animation time, but the down time is
                        // kept.
                        winceTime = damagaAnimationTime;
                    }

                    if (IsGrounded)
                    {
                        m_currentDamageAnimation = DAMAGE_ANIMATION.WINCE;
                    }
                    else
                    {
                        m_currentDamageAnimation = DAMAGE_ANIMATION.AIR_WINCE;
                    }
                    m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);
                    m_damageAnimationTime = winceTime;
                    m_currentDamageAnimationTime = 0;
                    m_winceAnimationTime = damagaAnimationTime;
                    m_downTime = downTime;
                    // The down timer restarts at 0 here, while the WINCE case sets it equal to an
                    // m_downTime of 0.
                    m_currentDownTime = 0;
                    SetDamageMoveDirection(velocity, moveSpeed);
                    SetMatchless(m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_matchlessTime);

                    //スタン発生するときの追加処理
                    if (m_isStun == false)
                    {
                        // With a forced down and no stun yet, the unit becomes stunned. The row at
                        // index 4 then replaces the animation time, knockback speed and
                        // invulnerability, and m_addStunTime is added to its down time.
                        if (isForceDownMoveUp)
                        {
                            //スタンしちゃう時の処理。
                            m_isStun = true;
                            m_damageAnimationTime = m_csvbDamageActionParams[4].m_damagaAnimationTime;
                            SetDamageMoveDirection(velocity, m_csvbDamageActionParams[4].m_moveSpeed);
                            m_downTime = m_csvbDamageActionParams[4].m_downTime + m_addStunTime;
                            SetMatchless(m_csvbDamageActionParams[4].m_matchlessTime);

                            // Only IsWing units post the down message to the chat.
                            if (IsWing)
                            {
                                //チャットで表示
                                GenericMessage.Ref.MessageAnimeStart("味方ユニットがダウン！");
                            }
                        }
                    }

                }
                break;

            case DAMAGE_ACTION.BLOW_OFF:
                // BLOW_OFF ignores gunner and skill wince values and uses only its own parameter
                // row.
                if (IsGrounded)
                {
                    m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
                }
                else
                {
                    m_currentDamageAnimation = DAMAGE_ANIMATION.FALL_DOWN;
                }
                m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);
                m_damageAnimationTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.BLOW_OFF].m_damagaAnimationTime;
                m_currentDamageAnimationTime = 0;
                m_downTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.BLOW_OFF].m_downTime;
                m_currentDownTime = 0;
                // With zero velocity, the knockback direction is away from the attacker. This
                // expects the attacker's controller to be present.
                if (velocity.sqrMagnitude > 0)
                {
                    SetDamageMoveDirection(velocity, m_csvbDamageActionParams[(int)DAMAGE_ACTION.BLOW_OFF].m_moveSpeed);
                }
                else
                {
                    Vector3 direction = this.transform.position - orgActionController.transform.position;
                    SetDamageMoveDirection(direction, m_csvbDamageActionParams[(int)DAMAGE_ACTION.BLOW_OFF].m_moveSpeed);
                }
                SetMatchless(m_csvbDamageActionParams[(int)DAMAGE_ACTION.BLOW_OFF].m_matchlessTime);

                //攻撃の来た方向を向く
                if (velocity.sqrMagnitude > 0)
                {
                    // The unit turns to face against the velocity, toward the source of the hit. A
                    // zero velocity keeps its current facing.
                    this.transform.rotation = Quaternion.LookRotation(-velocity);
                }
                break;

            case DAMAGE_ACTION.TARGET_CRASH:
                if (IsGrounded)
                {
                    m_currentDamageAnimation = DAMAGE_ANIMATION.WINCE;
                }
                else
                {
                    m_currentDamageAnimation = DAMAGE_ANIMATION.AIR_WINCE;
                }
                m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);
                if (isExBoss) {
                    // Defeat holds the unit in place with 1000 seconds of invulnerability. An ex
                    // boss keeps its defeat animation for 10 seconds and others for 2.
                    m_damageAnimationTime = 10.0f;
                } else {
                    m_damageAnimationTime = 2.0f;
                }
                m_currentDamageAnimationTime = 0;
                // Both defeat cases hold a 10 second down time. Only the animation time differs
                // between an ex boss and other units.
                m_downTime = 10.0f;
                m_currentDownTime = 0;
                // Both move vectors are zeroed so the defeated unit does not slide.
                m_tmpMoveDirection = Vector3.zero;
                m_damegeMoveVec = m_tmpMoveDirection;
                SetMatchless(1000f);
                break;
        }

        // m_isDownTerm is cleared on every hit that reaches a reaction, whatever its level.
        m_isDownTerm = false;
        //スーパースペシャルスキル始動中じゃない場合はダメージ受けてタイマー開始
        if ((int)m_currentMoveState < 11) {
            // A move state numbered 11 or above is kept, so the unit isn't switched to DAMAGE, but
            // the timers and animation set above still apply.
            m_currentMoveState = ActionControllerScript.MOVE_STATE.DAMAGE;
        }

        if (m_isDash || m_isStep)
        {
            // Dash or step is ended, firing is stopped and any pending jump is cleared, so every
            // reaction interrupts movement.
            DashEnd();
        }
        SetFireOff();
        m_isJump = false;
        m_tmpJumpDirection = Vector3.zero;

        if (IsPlayer)
        {
            //ダメージ発生時カメラ振動
            if (m_photonView == null || m_photonView.isMine)
            {
                // The shake plays only on the owning client, or offline when there is no view.
                PlayerCamera.GetComponent().QuakeRef.Request(0.8f, new Vector3(0.5f, 0.2f, 0.3f), new Vector2(0.01f, 0.3f));
            }
        }
    }

    /// <summary>
    /// ダメージ計算（確率ベースの当たったかどうかの計算ではない）
    /// ダメージ発信側
    /// </summary>
    /// <param name="bullet"></param>
    /// <param name="gunnerParameterNo"></param>
    /// <param name="retTypeWinLose"></param>
    /// <param name="retTolaranceRate"></param>
    /// <param name="retDamageDiff"></param>
    /// <param name="retDownValue"></param>
    /// <returns></returns>
    private int CalcDamageResult(ref PhotonBullet bullet, int gunnerParameterNo, out MissionManager.MSRangeTypeJudge retTypeWinLose, out float retTolaranceRate, out float retDamageDiff, out float retDownValue, out bool isPartsDamage)
    {
        // This uses the same getGunnerParameterId lookup as CharacterDamage, and the entry's
        // m_downValue is the base down value returned.
        UnitParameter gunner = CsvbManager.UnitParam[getGunnerParameterId(gunnerParameterNo)];

        PhotonView orgShotPlayerView = PhotonView.Find(bullet.m_bulletPlayerID);
        ActionControllerScript orgActionController = null;
        if (orgShotPlayerView != null)
        {
            orgActionController = orgShotPlayerView.GetComponentInChildren<ActionControllerScript>();
        }

        MissionManager.MSRangeTypeJudge typeWinLose = MissionManager.MSRangeTypeJudge.Draw;
        // These defaults are overwritten by CalcDamage's out parameters before they are used.
        int damageDiff = 0;
        float tolaranceRate = 1.0f;

        // CalcDamage returns an int damageDiff, which is passed on as a float.
        int damageResult = CalcDamage(bullet.m_bulletDamage, orgActionController,
                                      gunnerParameterNo, out typeWinLose, out tolaranceRate, out damageDiff);

        // The parts flag starts false and is set only for wingmen or Compete-mode attackers that
        // have a parts lock-on entry.
        isPartsDamage = false;
        // Part-lock reduction only applies to hits from wingmen or Compete-mode players.
        // Multiplayer looks up the lock by the attacker's pilot, while single player uses an empty
        // key.
        if ((orgActionController != null && orgActionController.IsWing)
            || ((orgActionController != null)
                && (orgActionController.m_pilot != null) && (orgActionController.m_pilot.PlayerMode == PilotPlayer.MODE.Compete))) {
            if (StorageData.isMultiMission()) {
                if (this.GetPartsLockonInfo(orgActionController.m_pilotPlayer) != null) {
                    isPartsDamage = true;
                }
            } else {
                if (this.GetPartsLockonInfo(string.Empty) != null) {
                    isPartsDamage = true;
                }
            }
        }



        //分離型パーツ被弾時はダメージを減らす。
        if (isPartsDamage) {
            // For example, 200 damage at a rate of 0.5 gives 100. The int cast truncates, so 101
            // at 0.75 gives 75.
            float rate = orgActionController.m_bulletDamageRateBySenseParts;
            damageResult = (int)(damageResult * rate);
        }

        // The down value is kept apart from the damage. Sensor, guard and wingman factors below
        // change only the damage.
        float downValue = gunner.m_downValue;

        //ボス戦は距離によるダウン値を加算する
        if (IsBossHpFixed == true) {
            // Only a fixed-HP boss adds the attacker's range bonus, which is 0 when the attacker
            // is missing.
            downValue += GetRangeDownValue(orgActionController);
        }

        // Triggered effects may change both damage and down value before sensor, guard and wingman
        // factors are applied.
        TriggeringCheck(GenerationTiming.Damage, orgActionController, isPartsDamage, ref damageResult, ref downValue);

        //センサー系でダメージ無効化
        if (m_noDamageBySense != 0.0f) {
            // Any non-zero m_noDamageBySense, positive or negative, sets the damage to 0.
            damageResult = 0;
        }

        //ガードによるダメージ軽減
        if (damageResult > 0) {
            // Guard is skipped when the damage is already 0, and a rate of exactly 1 leaves it
            // unchanged.
            float guard_rate = SenseGurad();
            if (guard_rate != 1.0f) {
                // For example, 150 damage with a guard rate of 0.6 gives 90.
                damageResult = (int)(damageResult * guard_rate);
            }
        }
        // Single-player wingmen have the damage scaled by the action constant at index 83 after
        // the guard rate, and the result is truncated again.
        if (IsWing && !StorageData.isMultiMission())
        {
            //シングル時の僚機のダメージ補正
            damageResult = (int)(damageResult *  CsvbManager.ActionConstData[83].m_valueF);
        }

        // The out values are set only at the end. The returned down value includes the range bonus
        // and trigger changes, but none of the later damage factors.
        retTypeWinLose = typeWinLose;
        retTolaranceRate = tolaranceRate;
        retDamageDiff = damageDiff;
        retDownValue = downValue;

        return damageResult;
    }

    /// <summary>
    /// 攻撃側の距離タイプに応じてダウン値に加算する値を取得する
    /// </summary>
    /// <param name="ac">攻撃側</param>
    /// <returns></returns>
    float GetRangeDownValue(ActionControllerScript ac) {
        // MSRangeType.None covers a missing attacker and any range not listed below, and in those
        // cases the result stays 0.
        MissionManager.MSRangeType msRangeTyep = MissionManager.MSRangeType.None;//距離
        float result = 0;
        float rapidSpeed = 0;
        if (ac != null) {
            msRangeTyep = ac.m_msRangeType;
            rapidSpeed = ac.UnitParameter.m_rapidSpeed;
        }
        switch (msRangeTyep) {
            case MissionManager.MSRangeType.Short:
                // The bonus table belongs to this unit's m_csvbUnitParameterEx, so each target
                // sets how much each attacker range adds.
                result = m_csvbUnitParameterEx.m_sDownValue;
                break;
            case MissionManager.MSRangeType.Middle:
                result = m_csvbUnitParameterEx.m_mDownValue;
                break;
            case MissionManager.MSRangeType.Long:
            // Special ranges share the Long bonus.
            case MissionManager.MSRangeType.Special:
                result = m_csvbUnitParameterEx.m_lDownValue;
                break;
        }
        // The range bonus is multiplied by the attacker's rapid speed, and with no attacker it is
        // 0. For example, a Short bonus of 2 × 1.5 gives 3.
        return result * rapidSpeed;
    }

    /// <summary>
    /// 受けた攻撃の方向にダメージモーションで飛ばされる
    /// </summary>
    /// <param name="velocity">方向ベクトル</param>
    /// <param name="speed">飛ばされるスピード</param>
    private void SetDamageMoveDirection(Vector3 velocity, float speed) {

        // Normalizing first means only the direction of velocity counts, and speed alone sets the
        // length.
        m_tmpMoveDirection = velocity.normalized;
        //y軸回転値算出。
        Quaternion rotQ = Quaternion.LookRotation(m_tmpMoveDirection);
        Vector3 euler = rotQ.eulerAngles;
        //x軸回転値を消して再算出.
        rotQ = Quaternion.Euler(0f, euler.y, euler.z);
        //指定したスピード分のベクトルへ変換
        m_tmpMoveDirection = rotQ * new Vector3(0f, 0f, speed);

        // Both m_tmpMoveDirection and m_damegeMoveVec end up holding the same vector.
        m_damegeMoveVec = m_tmpMoveDirection;
    }

    private void CreateTargetCrashSpark() {
        // Small and medium units get the quarter spark loop, while L and LL get the big spark
        // loop.
        switch (UnitSize) {
            case UnitParameter.Size.SS:
            case UnitParameter.Size.S:
            case UnitParameter.Size.M:
                m_effectTargetCrashSpark = EffectObject.Create(gameObject, "effDamageQuarterSparkLoop");
                break;
            case UnitParameter.Size.L:
            case UnitParameter.Size.LL:
                m_effectTargetCrashSpark = EffectObject.Create(gameObject, "effBigDamageSparkLoop");
                break;
        }
        // Sizes outside the listed cases leave the previous spark effect in place.
        m_effectTargetCrashSpark.SetSE("SEAction", "SE_SPARK");
    }

    /// <summary>
    /// 無敵時間の設定をします。
    /// </summary>
    /// <param name="time"></param>
    public void SetMatchless(float time)
    {
        // Passing false leaves later calls free to change the invulnerability.
        SetMatchless(time, false);
    }

    /// <summary>
    /// 無敵時間の設定をします。
    /// </summary>
    /// <param name="time">時間</param>
    /// <param name="is_invalid">以降の無敵設定を無効にするかどうか</param>
    public void SetMatchless(float time, bool is_invalid)
    {
        //無敵設定不可なら処理しない。
        if (m_isSetMatchlessInvalid)
        {
            // Once the flag is set, every later call, including the one-argument form, is ignored,
            // and nothing in this method clears it.
            return;
        }
        
        m_matchlessTime = time;
        // The elapsed counter restarts at 0, and a time of 0 or less turns invulnerability off.
        // For example, SetMatchless(1000f) keeps a defeated unit invulnerable, while
        // SetMatchless(0) ends it.
        m_currentMatchlessTime = 0;
        m_isMatchless = (m_matchlessTime > 0);
        
        if (is_invalid)
        {
            // The flag is set after the time is stored, so the call that locks the setting still
            // applies its own time.
            m_isSetMatchlessInvalid = true;
        }
    }
}
