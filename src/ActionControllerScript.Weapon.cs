/*
 * Drives a character's SP skill frame by frame and resets the character's state. SPActionShot is
 * the per-frame driver: it runs the close-range dash, waits out the first-shot delay, fires in fan
 * mode or interval mode, moves the body during the attack, and rotates it. playSpStatusUp and
 * playSpStatusUpEff apply timed buffs to this character and, depending on the target setting, to
 * the other players or enemies. The frame counters m_spSkillRapidTimeCount and
 * m_spSkillRapidIntervalCount are shared between these methods, and every timer advances by
 * Time.deltaTime multiplied by the global TimeScale. Awake and ResetParameters set up the SP
 * gauge, HP, item effects and movement state.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class ActionControllerScript : MonoBehaviour
{
    /// <summary>
    /// Each call advances the SP shot by one frame. Until the close dash has finished and the
    /// close-combat distance is reached, the early return skips firing, the attack move and the
    /// rotation altogether.
    /// </summary>
    void SPActionShot()
    {
        //近接発動モーション中か
        if( !m_isClosedSPTarget ) {

            // SPActionCloseDash returns true once the dash is not needed, has arrived or has
            // stalled. After that the flag stays true, so later calls skip the dash. The distance
            // check below still runs on the same call that the dash ends.
            m_isClosedSPTarget = SPActionCloseDash();

            //モーションが開始していない場合は、発射処理実行しない
            if( !IsCloseCombatStart() ){ return; }
        }

        // 初回発射遅延が終了しているか
        if( IsFirstShotLatencyOver() ){

        // Sets the last-attack flag when the counter is at the final shot. For example, with
        // rapidTime 5 it is set when the count reaches 4, which is just before the fifth shot is
        // attempted.
        if( m_spSkillRapidTimeCount >= SPSkillCSVB.m_rapidTime - 1 ){
            m_isLastSpAttack = true;
        }

        // 射撃処理開始
        if( SPSkillCSVB.m_muzzleOption1 == 4 ) { // Z方向射撃（扇状射撃）


            #region ●---------- Z方向射撃（扇状射撃）の発射処理 ----------

            MissionManager.Ref.DebugLogWarningSpSkill( "Zスケールタイミングによる発射処理チェック..." );

            // 射撃方向にプレイヤーの方向ベクトルを入れたゲームオブジェクトを取得

            if( CreatePhotonBullet() != null )
            // ●射撃処理実行（残弾が無い場合はfalseを返す)
            {
                MissionManager.Ref.DebugLogWarningSpSkill( "Zスケールタイミングによる発射処理チェック... " +
                    (m_spSkillRapidTimeCount + 1) + " / " + SPSkillCSVB.m_rapidTime + 
                    " 発目を発射します");

                // 射撃毎に方向転換
                if ( SPSkillCSVB.m_shotAnglePlus > 0 ) {
                    if ( m_spSkillRapidTimeCount == 0 ) {
                        // Builds a symmetric fan. The first shot turns left by half the total
                        // spread, and each later shot turns right by one step. For example, with
                        // shotAnglePlus 10 and rapidTime 5, the first turn is -(10/2*4) = -20,
                        // then +10 each time, so the shots leave at -20, -10, 0, 10 and 20 degrees
                        // from the starting facing.
                        transform.Rotate( Vector3.up, -( SPSkillCSVB.m_shotAnglePlus / 2 * ( SPSkillCSVB.m_rapidTime - 1 ) ) );
                    } else {
                        transform.Rotate( Vector3.up, SPSkillCSVB.m_shotAnglePlus );
                    }
                    
                }

                // 初回発射処理のアニメーションを再生を行う指定がある場合、または必中発射の直後に「とまれない攻撃」の発射処理が走った場合
                if ( SPSkillCSVB.m_animationRestartFlag == 1 || m_isFirstShotRestartAnim ) {
                    // Clearing the flag here means a restart requested by m_isFirstShotRestartAnim
                    // replays the SP animation only once. A skill whose m_animationRestartFlag is
                    // 1 still replays it on every shot.
                    playSpShotAction();
                    m_isFirstShotRestartAnim = false;
                }

                // Fan mode has no interval wait, so a shot is counted on every call where
                // CreatePhotonBullet returns a bullet. m_nonActionTime is zeroed to restart the
                // failure timer.
                m_spSkillRapidTimeCount++;
                m_nonActionTime = 0;
            }

            else { // 残弾が無い場合は射撃処理を行わない
                // When bullet creation keeps failing, the counter still advances once more than
                // one scaled second of failures has built up. This keeps the sequence from waiting
                // forever on a shot that cannot be made.
                if ( m_nonActionTime > 1f ) {
                    m_spSkillRapidTimeCount++;
                    m_nonActionTime = 0;
                    MissionManager.Ref.DebugLogErrorSpSkill( "謎のコード000が利用されている...." +
                        "必ず山田に報告して！" );
                }
                m_nonActionTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            }
            #endregion

        }
        else{ // 通常射撃


            MissionManager.Ref.DebugLogWarningSpSkill( "通常発射処理チェック... " );

            // With rapidTime 0 or less, normal mode fires nothing. Only the attack move and the
            // rotation below still run.
            if( SPSkillCSVB.m_rapidTime > 0 ) {

                // Fires only when shots remain and the interval countdown has run out. The
                // first-shot check zeroes the countdown, so the first shot fires right away. For
                // example, rapidTime 3 with rapidInterval 0.2 gives shots at about 0, 0.2 and 0.4
                // scaled seconds after the delay.
                if( m_spSkillRapidTimeCount < SPSkillCSVB.m_rapidTime && m_spSkillRapidIntervalCount <= 0.0f ) {

                    // 通常武器射撃処理を実行
                    MissionManager.Ref.DebugLogWarningSpSkill( "通常発射処理チェック... " +
                     ( m_spSkillRapidTimeCount + 1 ) + " / " + SPSkillCSVB.m_rapidTime +
                     " 発目を発射します" );

                    // 射撃毎に方向転換
                    if ( SPSkillCSVB.m_shotAnglePlus > 0 ) {
                        
                        if ( m_spSkillRapidTimeCount == 0 ) {
                            transform.Rotate( Vector3.up, -( SPSkillCSVB.m_shotAnglePlus / 2 * ( SPSkillCSVB.m_rapidTime - 1 ) ) );
                        } else {
                            transform.Rotate( Vector3.up, SPSkillCSVB.m_shotAnglePlus );
                        }
                        
                    }

                    // 初回発射処理のアニメーションを再生を行う指定がある場合、または必中発射の直後に「とまれない攻撃」の発射処理が走った場合
                    if ( SPSkillCSVB.m_animationRestartFlag == 1 || m_isFirstShotRestartAnim ) {
                        playSpShotAction();
                        m_isFirstShotRestartAnim = false;

                    }

                    // Only the most recent bullet is kept in m_lookatSPBullet, so each new shot
                    // replaces the previous one.
                    m_lookatSPBullet = CreatePhotonBullet();

                    // マルチミッション時はSPの視点発動を行わない。
                    // 理由：撃つ→別キャラのmissinPanelCamerawのlookatTargetがSPのものに変わって着弾まで他プレイヤービューに映ってしまう。
                    // 着弾時にlookアットターゲットが通常弾に変わるが、着弾して数秒間他画面ビューに映り続けてしまう。
                    if( StorageData.isMultiMission() ) {
                        m_lookatSPBullet = null;
                    }

                    m_spSkillRapidTimeCount++;
                    // Re-arms the countdown that the else branch decreases each frame. A
                    // rapidInterval of 0 lets the next shot fire on the very next call.
                    m_spSkillRapidIntervalCount = SPSkillCSVB.m_rapidInterval;

                } else {
                     MissionManager.Ref.DebugLogWarningSpSkill( "通常発射処理チェック... 発射インターバル " + m_spSkillRapidIntervalCount );
                    // This branch also runs after all shots are fired, because the counter is then
                    // equal to rapidTime. The countdown just keeps going further negative, which
                    // changes nothing.
                    m_spSkillRapidIntervalCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                }
            }
        }
        }


        //発射アタック移動（ダッシュ、バック、可能であれば数値は負数を入れる事で逆操作処理））
        if( 0.0f < SPSkillCSVB.m_attackMoveTime && m_spSkillAttackMoveTimeCount < SPSkillCSVB.m_attackMoveTime ) {

            //アタック１モーションでの移動距離
            var spSkillAttackScalar = ( SPSkillCSVB.m_attackMoveDistance / SPSkillCSVB.m_attackMoveTime ) * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            //仮の移動行動
            m_controller.Move( transform.forward * spSkillAttackScalar );
            
            // The speed is distance divided by time. For example, m_attackMoveDistance 6 over
            // m_attackMoveTime 0.5 moves 12 units per scaled second for about 0.5 seconds, and the
            // last frame can overshoot slightly. A negative distance moves the character backward,
            // and a time of 0 or less disables the move.
            m_spSkillAttackMoveTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        }


        //回転操作
        if ( !m_isSpRotateInit ) {
            // The flag makes InitSPActionRotate run only on the first call that gets this far, so
            // the starting facing is set once, before the timed rotation begins.
            InitSPActionRotate();
            m_isSpRotateInit = true;
        }

        if ( IsSpRotateLatencyOver() ) {

            // The rotation starts only after m_rotateRatency has passed. Until then,
            // IsSpRotateLatencyOver only advances its own timer.
            SPActionRotate();
        }

    }


    /// <summary>
    /// Watches the funnel manager for the current SP skill index. When it reports End, the
    /// rapid-fire counter is set to rapidTime, so the shot sequence reads as finished. None and
    /// every other state leave the counter unchanged.
    /// </summary>
    void SPActionFunnel()
    {
        switch( m_funnelManager[CurrentSpSkillIndex].ManagerProccess ) {
            case FunnelManager.Proccess.None:
                break;
            case FunnelManager.Proccess.End:
                //発射処理を終了
                m_spSkillRapidTimeCount = SPSkillCSVB.m_rapidTime;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Switches to the SP texture and sets its timer to the effect duration. A duration of 0 is
    /// replaced by 0.01, so the timer is never zero. A positive duration plays a lasting status-up
    /// effect. Otherwise a one-shot effect plays, and only when an effect type name is set.
    /// </summary>
    void playSpStatusUpEff()
    {
        ChangeSPTexture( true );

        m_spTextureChangeTime = SPSkillCSVB.m_affectTime;
        if( m_spTextureChangeTime == 0.0f ) {
            m_spTextureChangeTime = 0.01f;
        }

        // 効果時間を持っている場合は、自分にずっと残る効果を付与する
        if( 0.0f < SPSkillCSVB.m_affectTime ) {

            PlayEffectStatusUp( SPSkillCSVB.m_effectType, true );
            // From now on, the per-frame skill task only counts rapid ticks in SPActionOther,
            // because a buff skill fires no bullets.
            m_spSkillActionTask = SPActionOther;

        } else {
            if( !string.IsNullOrEmpty( SPSkillCSVB.m_effectType ) ) {
                m_effectType[CurrentSpSkillIndex].PlayOneShot();

            }

        }
    }

    /// <summary>
    /// Does nothing unless m_affectTime is positive. Each stat field that is nonzero is applied to
    /// this character for m_affectTime, and a zero field leaves that stat untouched. Next come the
    /// area buffs: a Player with targetID 2 buffs every other living pilot, and an Enemy with
    /// targetID 4 or 2 buffs every other living enemy.
    /// </summary>
    void playSpStatusUp()
    {
        if( 0.0f < SPSkillCSVB.m_affectTime ) {
            
            string seName = SPSkillCSVB.m_attackSeName;
            PlaySE( SeTrackId.Attack, seName );

            if( SPSkillCSVB.m_attack != 0 ) {
                SpAttackStatusUp( SPSkillCSVB.m_attack, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_defence != 0 ) {
                SpDefenseStatusUp( SPSkillCSVB.m_defence, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
            }

            if( SPSkillCSVB.m_speed != 0 ) {
                SpSpeedStatusUp( SPSkillCSVB.m_speed, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_motionSpeed != 0 ) {
                SpMotionSpeedStatusUp( SPSkillCSVB.m_motionSpeed, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_hp != 0 ) {
                // Heals this character. The recovery status display is added only when this
                // controller belongs to a Player, so enemies heal without any on-screen entry.
                SPSkillHitPointRecover( SPSkillCSVB.m_hp );

                // プレイヤーだけはゲージを表示
                SimpleInformation.StatusInfo statusInfo = new SimpleInformation.StatusInfo();
                statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryS;
                statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                statusInfo.m_timeEffect = 1.0f;
                statusInfo.m_currentTime = 0.0f;
                if ( m_photonSetType == PhotonSetType.Player ) {
                    PilotPlayer.PlayerController.m_simpleInfomation.AddStatus( statusInfo );
                }
                
            }

            // The three morph settings are checked one by one. The flag must be 1 and the value
            // nonzero, so a skill can change only the start size, only the end size or only the
            // morph time.
            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphFromSize != 0.0f) { // 弾変形変更フラグ有効 かつ 始点モーフ値が0.0f以外（1セット確認)
                bulletScaleFromUp( SPSkillCSVB.m_bulletMorphFromSize, SPSkillCSVB.m_affectTime );
            }

            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphToSize != 0.0f) { // 弾変形変更フラグ有効 かつ 終点モーフ値が0.0f以外（1セット確認)
                bulletScaleToUp( SPSkillCSVB.m_bulletMorphToSize, SPSkillCSVB.m_affectTime );
            }

            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphTime != 0.0f) { // 弾変形変更フラグ有効 かつ 変形時間が0.0f以外（1セット確認)
                bulletScaleVarTime( SPSkillCSVB.m_bulletMorphTime, SPSkillCSVB.m_affectTime );
            }

            if ( SPSkillCSVB.m_bulletCollisionScale != 0
                ) {
                bulletColliderSizeUp( SPSkillCSVB.m_bulletCollisionScale, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_bulletSpeed != 0 ) {
                bulletSpeedUp( SPSkillCSVB.m_bulletSpeed, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_rapidInterval != 0 ) {
                bulletRapidIntervalUp( SPSkillCSVB.m_rapidInterval, SPSkillCSVB.m_affectTime );
            }

            if( SPSkillCSVB.m_bulletRange != 0 ) {
                bulletRangeUp( SPSkillCSVB.m_bulletRange, SPSkillCSVB.m_affectTime );
            }


            // These fields use >= 0, so a value of exactly 0 still counts as set. The explosion
            // upgrade is skipped only when every blast field is negative and m_lostBlastEnable is
            // 0.
            if( SPSkillCSVB.m_blastRange >= 0 || SPSkillCSVB.m_blastDamage >= 0 || SPSkillCSVB.m_firstBlastDelay >= 0 || SPSkillCSVB.m_nextBlastDelay >= 0 || SPSkillCSVB.m_blastHitTime >= 0 || SPSkillCSVB.m_lostBlastEnable != 0) {
                bulletExpUp( SPSkillCSVB.m_affectTime );
            }


            //ドーン発動なのか用を
            if( m_photonSetType == PhotonSetType.Player ) {

                //プレイヤーキャラクター（ユーザー操作キャラ+AIキャラ）への、強化効果付与
                if( SPSkillCSVB.m_targetID == 2 ) {

                    //プレイヤー達に、爆発による効果付与

                    List<PilotPlayer> pilots = GlobalReferenceManager.GetPilotPlayerList;
                    // Skips this character's own pilot, which already received the buff above, and
                    // skips ghost pilots, so only other living players are buffed.
                    foreach( PilotPlayer p in pilots ) {

                        if( p == GetPilotPlayer ) {
                            // 自分には重複掛けしない
                            continue;

                        }

                        if( p.m_actionController.IsGhost ) {
                            //死んでいる場合は、効果付与せず
                            continue;
                        }

                        // ステータスアップ表示
                        SimpleInformation.StatusInfo statusInfo = new SimpleInformation.StatusInfo();
                        // Each ally gets the lasting status-up effect, whichever stats the skill
                        // changes.
                        p.m_actionController.PlayEffectStatusUp( SPSkillCSVB.m_effectType, true );


                        if( SPSkillCSVB.m_attack != 0 ) {
                            statusInfo = new SimpleInformation.StatusInfo();
                            statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.Atk;
                            statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                            statusInfo.m_timeEffect = SPSkillCSVB.m_affectTime; // 効果時間
                            statusInfo.m_currentTime = 0.0f;

                            // Allies receive the skill type ID together with the amount and the
                            // duration.
                            p.m_actionController.SpAttackStatusUp( SPSkillCSVB.m_attack, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                            
                        }

                        if( SPSkillCSVB.m_defence != 0 ) {
                            statusInfo = new SimpleInformation.StatusInfo();
                            statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.Dff;
                            statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                            statusInfo.m_timeEffect = SPSkillCSVB.m_affectTime; // 効果時間
                            statusInfo.m_currentTime = 0.0f;

                            p.m_actionController.SpDefenseStatusUp( SPSkillCSVB.m_defence, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                            
                        }

                        if( SPSkillCSVB.m_speed != 0 ) {
                            statusInfo = new SimpleInformation.StatusInfo();
                            statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.Spd;
                            statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                            statusInfo.m_timeEffect = SPSkillCSVB.m_affectTime; // 効果時間
                            statusInfo.m_currentTime = 0.0f;

                            p.m_actionController.SpSpeedStatusUp( SPSkillCSVB.m_speed, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                            
                        }

                        if( SPSkillCSVB.m_motionSpeed != 0 ) {
                            statusInfo = new SimpleInformation.StatusInfo();
                            statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.Spd;
                            statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                            statusInfo.m_timeEffect = SPSkillCSVB.m_affectTime; // 効果時間
                            statusInfo.m_currentTime = 0.0f;

                            p.m_actionController.SpMotionSpeedStatusUp( SPSkillCSVB.m_motionSpeed, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );

                        }

                        if( SPSkillCSVB.m_hp != 0 ) {
                            statusInfo = new SimpleInformation.StatusInfo();
                            statusInfo.m_changeState = SimpleInformation.StatusInfo.ChangeState.RecoveryS;
                            statusInfo.m_direction = SimpleInformation.StatusInfo.Direction.Up;
                            statusInfo.m_timeEffect = 1.0f; // 効果時間
                            statusInfo.m_currentTime = 0.0f;
                            // Unlike this character's own heal, an ally's recovery entry is always
                            // added to that pilot's own information display.
                            p.m_actionController.SPSkillHitPointRecover( SPSkillCSVB.m_hp );

                            // 回復情報を表示
                            p.m_simpleInfomation.AddStatus( statusInfo );

                        }

                        if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphFromSize != 0.0f) { // 弾変形変更フラグ有効 かつ 始点モーフ値が0.0f以外（1セット確認)
                            p.m_actionController.bulletScaleFromUp( SPSkillCSVB.m_bulletMorphFromSize, SPSkillCSVB.m_affectTime );
                        }

                        if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphToSize != 0.0f) { // 弾変形変更フラグ有効 かつ 終点モーフ値が0.0f以外（1セット確認)
                            p.m_actionController.bulletScaleToUp( SPSkillCSVB.m_bulletMorphToSize, SPSkillCSVB.m_affectTime );
                        }

                        if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphTime != 0.0f) { // 弾変形変更フラグ有効 かつ 変形時間が0.0f以外（1セット確認)
                            p.m_actionController.bulletScaleVarTime( SPSkillCSVB.m_bulletMorphTime, SPSkillCSVB.m_affectTime );
                        }

                        if ( SPSkillCSVB.m_bulletCollisionScale != 0 ) {
                            p.m_actionController.bulletColliderSizeUp( SPSkillCSVB.m_bulletCollisionScale, SPSkillCSVB.m_affectTime );
                        }

                        if( SPSkillCSVB.m_bulletSpeed != 0 ) {
                            p.m_actionController.bulletSpeedUp( SPSkillCSVB.m_bulletSpeed, SPSkillCSVB.m_affectTime );
                        }

                        if( SPSkillCSVB.m_rapidInterval != 0 ) {
                            p.m_actionController.bulletRapidIntervalUp( SPSkillCSVB.m_rapidInterval, SPSkillCSVB.m_affectTime );
                        }

                        if( SPSkillCSVB.m_bulletRange != 0 ) {
                            p.m_actionController.bulletRangeUp( SPSkillCSVB.m_bulletRange, SPSkillCSVB.m_affectTime );
                        }
                    }

                }
            } else if( m_photonSetType == PhotonSetType.Enemy ) {

                // Enemy casters accept target ID 4 as well as 2. The loop covers the whole enemy
                // list from MissionManager.
                if( SPSkillCSVB.m_targetID == 4 || SPSkillCSVB.m_targetID == 2  ) {

                    //敵キャラへの、弾効果状態の付与

                    List<ActionControllerScript> enemys = MissionManager.Ref.EnemysList;
                    foreach( ActionControllerScript enemy in enemys ) {

                        // Enemies that have no PilotEnemy in their children are skipped. Comparing
                        // with m_pilotEnemy keeps the caster from buffing itself a second time.
                        PilotEnemy pilotEnemy = enemy.GetComponentInChildren<PilotEnemy>( );

                        if( pilotEnemy != null ) {

                            if( pilotEnemy == m_pilotEnemy ) {
                                // 自分には重複掛けしない
                                continue;

                            }



                            //ゴーストは抑止
                            if( pilotEnemy.m_actionController.IsGhost ) {
                                //死んでいる場合は、効果付与せず
                                continue;
                            }

                            //ステータスアップ表示
                            SimpleInformation.StatusInfo statusInfo = new SimpleInformation.StatusInfo();
                            
                            pilotEnemy.m_actionController.PlayEffectStatusUp( SPSkillCSVB.m_effectType, true );


                            if( SPSkillCSVB.m_attack != 0 ) {

                                pilotEnemy.m_actionController.SpAttackStatusUp( SPSkillCSVB.m_attack, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                                
                            }

                            if( SPSkillCSVB.m_defence != 0 ) {

                                pilotEnemy.m_actionController.SpDefenseStatusUp( SPSkillCSVB.m_defence, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                                
                            }

                            if( SPSkillCSVB.m_speed != 0 ) {

                                pilotEnemy.m_actionController.SpSpeedStatusUp( SPSkillCSVB.m_speed, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );
                                
                            } 

                            if( SPSkillCSVB.m_motionSpeed != 0 ) {

                                pilotEnemy.m_actionController.SpMotionSpeedStatusUp( SPSkillCSVB.m_motionSpeed, SPSkillCSVB.m_affectTime, SPSkillCSVB.m_skillTypeID );

                            }

                            if( SPSkillCSVB.m_hp != 0 ) {
                                pilotEnemy.m_actionController.SPSkillHitPointRecover( SPSkillCSVB.m_hp );
                                
                            }

                            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphFromSize != 0.0f) { // 弾変形変更フラグ有効 かつ 始点モーフ値が0.0f以外（1セット確認)
                                pilotEnemy.m_actionController.bulletScaleFromUp( SPSkillCSVB.m_bulletMorphFromSize, SPSkillCSVB.m_affectTime );
                            }

                            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphToSize != 0.0f) { // 弾変形変更フラグ有効 かつ 終点モーフ値が0.0f以外（1セット確認)
                                pilotEnemy.m_actionController.bulletScaleToUp( SPSkillCSVB.m_bulletMorphToSize, SPSkillCSVB.m_affectTime );
                            }

                            if ( SPSkillCSVB.m_isUseBulletSizeMorph == 1 && SPSkillCSVB.m_bulletMorphTime != 0.0f) { // 弾変形変更フラグ有効 かつ 変形時間が0.0f以外（1セット確認)
                                pilotEnemy.m_actionController.bulletScaleVarTime( SPSkillCSVB.m_bulletMorphTime, SPSkillCSVB.m_affectTime );
                            }

                            if ( SPSkillCSVB.m_bulletCollisionScale != 0 ) {
                                pilotEnemy.m_actionController.bulletColliderSizeUp( SPSkillCSVB.m_bulletCollisionScale, SPSkillCSVB.m_affectTime );
                            }

                            if( SPSkillCSVB.m_bulletSpeed != 0 ) {
                                pilotEnemy.m_actionController.bulletSpeedUp( SPSkillCSVB.m_bulletSpeed, SPSkillCSVB.m_affectTime );
                            }

                            if( SPSkillCSVB.m_rapidInterval != 0 ) {
                                pilotEnemy.m_actionController.bulletRapidIntervalUp( SPSkillCSVB.m_rapidInterval, SPSkillCSVB.m_affectTime );
                            }

                            if( SPSkillCSVB.m_bulletRange != 0 ) {
                                pilotEnemy.m_actionController.bulletRangeUp( SPSkillCSVB.m_bulletRange, SPSkillCSVB.m_affectTime );
                            }

                        }//if logicがあるか

                    }//for

                }//ドーンヘッドに標的があるか

            }//ドーンヘッドが敵ベースか

            //ドーン発動終了
            
        }

    }


    /// <summary>
    /// SP専用スキルアクションのアニメ実行
    /// </summary>
    void playSpShotAction()
    {
        // For multiple-skill characters, index 0 plays SPAction1 and index 1 plays SPAction2. Any
        // other index, and every single-skill character, plays SPAction, or the state on "Base
        // Layer 1" when the animator bool "Space" is set. Each call restarts the chosen state on
        // layer 0 at normalized time 0.
        if( isSpSkillMultiple() ) {
            switch( m_currentSpSkillIndex ) {
                case 0:
                    m_animator.Play( "SPAction1", 0, 0.0f );
                    break;
                case 1:
                    m_animator.Play( "SPAction2", 0, 0.0f );
                    break;
                default:
                    if( !m_animator.GetBool( "Space" ) ) {
                        m_animator.Play( "SPAction", 0, 0.0f );
                    } else {
                        m_animator.Play( "Base Layer 1.SPAction", 0, 0.0f );
                    }
                    break;
            }
        } else {
            if( !m_animator.GetBool( "Space" )) {
                m_animator.Play( "SPAction", 0, 0.0f );
            }else{
                m_animator.Play( "Base Layer 1.SPAction", 0, 0.0f );
            }
        }
    }


    /// <summary>
    /// SP専用スキルアクションの連射カウント更新
    /// </summary>
    void SPActionOther()
    {
        // Runs the same interval countdown as normal firing but creates no bullet. Buff skills use
        // it so that m_spSkillRapidTimeCount still reaches rapidTime.
        if( SPSkillCSVB.m_rapidTime > 0 ) {

            if( m_spSkillRapidTimeCount < SPSkillCSVB.m_rapidTime && m_spSkillRapidIntervalCount <= 0.0f ) {
                
                m_spSkillRapidTimeCount++;
                m_spSkillRapidIntervalCount = SPSkillCSVB.m_rapidInterval;
                
            }else{
                
                m_spSkillRapidIntervalCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            }
        }

    }


    void SPActionRotate()
    {
        // Both options turn at a steady rate of angle divided by time until the total turned
        // reaches the target angle. For example, m_spRotateAngle 90 over m_spRotateTime 0.5 turns
        // 180 degrees per scaled second and stops once the total reaches 90, possibly overshooting
        // by one frame's step. Comparing absolute values lets negative angles turn the other way.
        // The check for a time of 0 prevents a division by zero.
        switch( m_spRotateOption ) {
            case SPSkillParameter.RotateOption.CurrentRotate:

                if ( m_spRotateTime == 0 ) { break; } // 回転時間0のとき、break

                if ( Mathf.Abs(m_spRotateTotalAngle) >= Mathf.Abs(m_spRotateAngle) ) { break; } // 回転総数 ＞ 回転アングルのとき、break

                //一定速度を算出する
                var tmpAngle = m_spRotateAngle / m_spRotateTime; // 指定した回転角度 ÷ 指定した回転時間
                var rotateScalar = tmpAngle * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale; // 指定した回転角度 × 合算した時刻

                //回転
                transform.Rotate( Vector3.up, rotateScalar ); 

                //総回転角度を加算
                m_spRotateTotalAngle += rotateScalar;

                //回転終了
                break;
            // This rotation is the same as CurrentRotate. The only difference between the two
            // options is the starting facing that InitSPActionRotate sets.
            case SPSkillParameter.RotateOption.ToTargetRotate:

                //回転時間0のとき、break
                if ( m_spRotateTime == 0 ) { break; }

                // 回転総数 ＞ 回転アングルのとき、break
                if ( Mathf.Abs(m_spRotateTotalAngle) >= Mathf.Abs(m_spRotateAngle) ) { break; }

                //一定速度を算出する
                var tmpAngle1 = m_spRotateAngle / m_spRotateTime;
                var rotateScalar1 = tmpAngle1 * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                //回転
                transform.Rotate( Vector3.up, rotateScalar1 ); 
                

                //総回転角度を加算
                m_spRotateTotalAngle += rotateScalar1;


                //回転終了
                break;
        }
    }


    /// <summary>
    /// SP専用スキルアクションの回転初期値更新
    /// </summary>
    void InitSPActionRotate()
    {
        // For ToTargetRotate, the character first faces the target, turned by
        // m_spAdjustStartRotateAngle degrees around Y. With no target, or with CurrentRotate, the
        // current facing is kept.
        switch( m_spRotateOption ) {
            case SPSkillParameter.RotateOption.ToTargetRotate:
                if( SPSkillTarget != null ) {
                    var toTarget = (SPSkillTarget.position - transform.position).normalized;
                    var toTargetUp = Quaternion.AngleAxis( m_spAdjustStartRotateAngle, Vector3.up) * toTarget;
                    this.transform.rotation = Quaternion.LookRotation(toTargetUp);
                }
                break;
        }
    }

    /// <summary>
    /// SP専用スキルアクションの近距離ダッシュ移動
    /// </summary>
    bool SPActionCloseDash()
    {
        //ダッシュ移動なし、又は近接未指定の場合のスルーを入れ念のため
        if( SPSkillCSVB.m_dashSpeed <= 0.0f || SPSkillCSVB.m_closeCombatStartDistance <= 0.0f ) { return true; }

        

        // Returns true when the dash is done: no dash is configured, the goal is within
        // m_spTargetCloseDistance, or the character has been stuck. Returns false while still
        // dashing, and the caller then skips firing for that frame.
        Vector3 tempAdjust = Vector3.zero;

        //後方距離補正
        if( SPSkillCSVB.m_afterDashDistance > 0.0f )
        {
            // Both offsets are taken from this character's own current facing and rebuilt on every
            // call, so the goal point moves as the character turns.
            tempAdjust += this.transform.forward * SPSkillCSVB.m_afterDashDistance;
        }

        //水平距離補正
        if( SPSkillCSVB.m_closeHorizontalAdjust != 0.0f )
        {
            tempAdjust += this.transform.right * (SPSkillCSVB.m_closeHorizontalAdjust);
        }

        //ターゲットが居る場合は、ターゲット位置を更新
        if( SPSkillTarget != null ){
            // When the target is gone, the last stored position is kept, and the dash carries on
            // toward where the target was.
            m_TmpSpSkillLockonTargetPos = SPSkillTarget.position;
        }

        float positionDistance = 0.0f;

        //距離が見えないバグ対策
        positionDistance = Vector3.Distance( m_TmpSpSkillLockonTargetPos + tempAdjust, this.transform.position);

        // The goal is the target position plus the offsets. The dash continues while the distance
        // to that goal is greater than m_spTargetCloseDistance.
        if( positionDistance > m_spTargetCloseDistance ){

            float dis = Vector3.Distance( m_TmpSpSkillLockonTargetPos, this.transform.position);
            // The distance here is measured to the target itself, without the offsets. While it is
            // farther than the close-combat start distance, the SP animation is restarted at time
            // 0 on each such frame.
            if( dis > SPSkillCSVB.m_closeCombatStartDistance ){
                playSpShotAction();
            }else{
                //近距離の場合、ここでアクションモーション開始
                Debug.LogWarning("SPスキル\u3000モーション開始（固定解除）");
            }

            //ダッシュ移動中か
            m_isSpSkillDash = true;


            //移動中にターゲットが不可王するバグ対策
            Vector2 before = new Vector2( m_spBeforePosition.x, m_spBeforePosition.z );
            Vector2 current = new Vector2( this.transform.position.x, this.transform.position.z );
            // Stall check on the horizontal plane. If the character stays within 0.5 units of its
            // stored reference position for more than 0.3 scaled seconds, the dash is cancelled
            // and reported as done. Moving 0.5 units or more resets the reference position and the
            // timer.
            if( Vector2.Distance( before, current ) < 0.5f ){
                //近い場所の場合は、次の処理を一定時間し速度移動中に、スピー度移動処理を強制停止を行う＝
                m_spSamePositionTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                if( m_spSamePositionTime > 0.30f ){
                    //ダッシュ移動中止
                    m_isSpSkillDash = false;
                    return true;
                }
            }else{
                m_spBeforePosition = transform.position;
                m_spSamePositionTime = 0.0f;
            }


            //移動方向を求める。
            Vector3 spSkillMoveDirection = ( m_TmpSpSkillLockonTargetPos + tempAdjust - this.transform.position ).normalized;

            //移動実行
            this.m_controller.Move( spSkillMoveDirection * SPSkillCSVB.m_dashSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale );

            // 顔の向きを設定
            // tips : 遠距離で初期設定が向かない事を対策
            if( SPSkillTarget != null ) {
                // The character faces the target during the dash only when
                // m_closeDashTargetingFlag is 1 and the target has an ActionControllerScript with
                // HP above 0.
                if ( SPSkillCSVB.m_closeDashTargetingFlag == 1 ) {
                    var actionController = SPSkillTarget.GetComponent<ActionControllerScript>();
                    if( actionController != null && actionController.CurrentHitPoint > 0 ) {
                        var toTarget = (m_TmpSpSkillLockonTargetPos - this.transform.position).normalized;
                        var targeted = Quaternion.LookRotation(toTarget);

                        //標的とした方向に顔を向ける
                        this.transform.rotation = targeted;
                    }
                }
            }

            //タイマーのリセット
            m_spActionTime = 0.0f;


            // m_spActionTime is zeroed on every dash frame, so the action timer counts only from
            // the moment the dash ends.
            return false;
        }

        //ダッシュ移動終了
        m_isSpSkillDash = false;
        return true;
    }



    /// <summary>
    /// 近接開始位置を求める。
    /// </summary>
    Vector3 GetStartPositionCloseCombat()
    {

        // With a target, rays are cast from the target at height 0.6 toward this character, turned
        // by 0, ±45, ±90, ±135 and 180 degrees in that order. The first ray that hits nothing
        // gives the start point and makes this character face the target. For example, self at
        // (10,0,0), target at the origin and a start distance of 3 give a ray length of 10, and a
        // clear first ray returns (10,0.6,0).
        if( SPSkillTarget != null ){

            Vector3 rayStart = SPSkillTarget.position;
            rayStart = new Vector3(rayStart.x, 0.6f, SPSkillTarget.position.z);

            float mag = Vector3.Distance( base.transform.position, SPSkillTarget.position);


            // The ray length is at least the close-combat start distance, so a character already
            // close is moved back out to that distance.
            if( mag < SPSkillCSVB.m_closeCombatStartDistance )
            {
                mag = SPSkillCSVB.m_closeCombatStartDistance;
            }

            //ちょいナナメ方向にも、逸らしのレイを放ち、衝撃しているか判定して、場所に決起つけさせて。
            float[] rotateFactors = { 0, 45, -45, 90, -90, 135, -135, 180 };

            for( int i=0; i<rotateFactors.Length; i++ )
            {

                Vector3 rayDirection = base.transform.position - SPSkillTarget.position;
                rayDirection = new Vector3( rayDirection.x, 0, rayDirection.z );
                rayDirection = rayDirection.normalized;

                var q = Quaternion.AngleAxis( rotateFactors[i], Vector3.up );//Y軸回りに回転させるクォータニオンを作る
                rayDirection = q * rayDirection; // ベクトルにクォータニオンを乗算すると、回転出来る


                // Only these four layers block a ray, so other colliders do not affect the chosen
                // position.
                int layerMask = LayerMask.GetMask( new string[] {"Map", "Obstacle", "Hill Obstacle", "Effect"} );

                RaycastHit hit;
                if(!Physics.Raycast(rayStart, rayDirection, out hit, mag, layerMask ) )
                {
                    //障害物がない場合は、そのレイキャスト方向の位置がベストポジよね。

                    this.transform.rotation = Quaternion.LookRotation(-rayDirection);

                    // The point returned always has Y 0.6, because every ray starts at that height
                    // and stays horizontal.
                    return rayStart + ( rayDirection * mag );
                }

            }

            //全方向で障害物に当たった場合は、自分の位置を返す
            return base.transform.position;

        }//ターゲットロックオン済みの場合は、ターゲットに対して近接する


        else{//ターゲットが居ない場合は、自分の後方で近接開始位置を探す

            // With no target, a single ray is cast backward from this character. If it is clear,
            // the point that far behind is used. If it is blocked, the code falls through and
            // returns the character's own position.
            Vector3 rayStart = base.transform.position;
            Vector3 rayDirection = -base.transform.forward;

            int layerMask = LayerMask.GetMask( new string[] {"Map", "Obstacle", "Hill Obstacle", "Effect"} );

            RaycastHit hit;
            if(!Physics.Raycast(rayStart, rayDirection, out hit, SPSkillCSVB.m_closeCombatStartDistance, layerMask ) )
            {
                //※ターゲットが定まっていないので、本インスタンスの後方の開けた位置を算出している。
                return rayStart + ( rayDirection * SPSkillCSVB.m_closeCombatStartDistance );
            }

        }

        return base.transform.position;

    }



    /// <summary>
    /// SP専用スキルアクションの近距離開始のスキップ判定
    /// true : 開始OK
    /// false : 開始NG
    /// </summary>
    bool IsCloseCombatStart()
    {
        //近距離モーション開始位置の指定なし
        if( SPSkillCSVB.m_closeCombatStartDistance == 0.0f )
        {
            // A start distance of 0 means there is no distance requirement, so the motion may
            // start at once.
            return true;
        }


        //指定した位置に到達していない場合はスキップさせる
        float targetDistance = SPSkillCSVB.m_closeCombatStartDistance + 1.0f;

        if( SPSkillTarget != null ){
            // With a target, the motion may start only within the start distance. Without a
            // target, it starts as soon as the dash has ended.
            targetDistance = Vector3.Distance( SPSkillTarget.position, base.transform.position);
        }else{
            //ターゲットが居ない場合は、ダッシュ終了で、アニメーション開始する
            return true;
        }

        if( targetDistance > SPSkillCSVB.m_closeCombatStartDistance ){
            return false;
        }

        return true;
    }



    /// <summary>
    /// SP専用スキルアクションの初回発射遅延の経過判定
    /// true : 経過済み
    /// false : 遅延中
    /// </summary>
    bool IsFirstShotLatencyOver()
    {
        // 既に待ち時間が経過している
        if( m_isFirstShotLatencyOver ){
            // Once the delay has passed, the flag short-circuits later calls. The flag must be
            // cleared elsewhere before the next skill for the delay to apply again.
            return true;
        }

        // 待ち時間を超過している
        if( m_spSkillRapidIntervalCount >= SPSkillCSVB.m_firstShotRatency ) {

            // フラグを経過済みに変更
            m_isFirstShotLatencyOver = true;
            // Zeroes the shared counter, so the interval check in normal firing sees a value of 0
            // or less and fires the first shot on the same call. The same counter is used for the
            // delay and for the interval.
            m_spSkillRapidIntervalCount = 0f;

            return true;
        }

        // 未経過
        m_spSkillRapidIntervalCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
        return false;
    }


    /// <summary>
    /// SP専用スキルアクションの初回回転実行の判定
    /// true : 初回回転実行中の場合はOK
    /// false : 初回回転 遅延中
    /// </summary>
    bool IsSpRotateLatencyOver()
    {
        // 既に待ち時間が経過している
        if( m_isSpRotateLatencyOver ) {
            // Works like the first-shot delay but has its own counter, which is not reset here
            // when the delay ends.
            return true;
        }

        // 待ち時間を超過している
        if( m_spRotateLatencyTimeCount >= SPSkillCSVB.m_rotateRatency ) {

            // フラグを経過済みに変更
            m_isSpRotateLatencyOver = true;

            return true;
        }

        // 未経過
        m_spRotateLatencyTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;   
        return false;
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    void Awake()
    {
        //名前を一致させる処理
        UtilityScript.RemoveCloneName( this.gameObject );

        // Removes any NavMeshObstacle from this object. A player in the alpha version then starts
        // with the SP gauge at 80 of 100, and every other character starts at 0.
        UtilityScript.SafeRemoveComponent<NavMeshObstacle>( this.gameObject );


        // アルファ版ではプレイヤーのSPゲージを一部溜めた状態で開始する
        if( AppMainScript.isAlphaVersion && m_photonSetType == PhotonSetType.Player ) {
            SetSPSkillGauge( 80, 100 );
        } else {
            SetSPSkillGauge( 0, 100 );
        }
    }


    /// <summary>
    /// Reset parameters.
    /// </summary>
    void ResetParameters()
    {
        // HP, the SP gauge, sense parameters and sortie-item effects are reset only on the client
        // that owns this photon view. The movement, collider and aiming resets after this block
        // run on every client.
        if ( m_photonView.isMine ) {

            /// ● ----------<HPリセット>----------

            // 現在HPを初期化
            m_currentHitPoint = m_maxHitPoint;

            // ● ----------<SPリセット>----------

            // メインスキルを起動するためのゲージ
            if( AppMainScript.isAlphaVersion && m_photonSetType == PhotonSetType.Player ) {
                SetSPSkillGauge( 80, 100 );
            } else {
                SetSPSkillGauge( 0, 100 );
            }

            SenseResetAddParameter();


            #region ● ----------<アイテム装備中の場合の補正値を付与>----------

            // コスト変化（所有者がプレイヤーである場合のみ処理を行う）
            switch( (MissionManager.TeamId)m_playerTeam ) {
            // Sortie items apply only to the four player teams, so enemy controllers never receive
            // item bonuses here.
            case MissionManager.TeamId.Players1:
            case MissionManager.TeamId.Players2:
            case MissionManager.TeamId.Players3:
            case MissionManager.TeamId.Players4:

                switch( (StorageData.SortieItemIdType)StorageData.SortieItemId ) {
                    case StorageData.SortieItemIdType.SpMax:
                        // SpMax fills the gauge completely, and HpMax calls HitPointMax. The other
                        // item types listed here do nothing in this method.
                        SPGaugeFullCharge();
                        break;
                    case StorageData.SortieItemIdType.SpHalf:
                        if ( SPSkillGaugeMax >= 2) {
                        	// SpHalf runs only when the gauge maximum is at least 2. The item's
                        	// effect value for that maximum is cut to an int and becomes the new
                        	// gauge value.
                        	float baseValue = StorageData.GetItemEffectValue( StorageData.SortieItemId, SPSkillGaugeMax );
                        	SetSPSkillGauge( ( int )baseValue, SPSkillGaugeMax );
                        }
                        break;
                    case StorageData.SortieItemIdType.SpUp:
                    case StorageData.SortieItemIdType.SpUpMini:
                        // 効果はShopItem.csに記載
                        break;
                    case StorageData.SortieItemIdType.AutoFullRepair: // AP自動回復（AP アイテム）
                    case StorageData.SortieItemIdType.AutoRepair:
                        //効果はActionControllerScript.csに記載
                        break;
                    case StorageData.SortieItemIdType.ExpBoost: // 経験値取得ブースト（AP アイテム）
                    case StorageData.SortieItemIdType.ExpBoostMini:
                    case StorageData.SortieItemIdType.CoinBoost: // コイン取得ブースト（AP アイテム）
                    case StorageData.SortieItemIdType.CoinBoostMini:
                        // 効果は他シーンで発動しているため、未処理
                        break;
                    case StorageData.SortieItemIdType.TimeAdd: // ミッション時間増加（AP アイテム）
                    case StorageData.SortieItemIdType.TimeAddMini:
                        // 効果は他シーンで発動しているため、未処理
                        break;
                    case StorageData.SortieItemIdType.AtUp:
                    case StorageData.SortieItemIdType.AtUpMini:
                        break;
                    case StorageData.SortieItemIdType.DfUp:
                    case StorageData.SortieItemIdType.DfUpMini:
                        break;
                    case StorageData.SortieItemIdType.HpMax:
                        HitPointMax( true );
                        break;
                    default:
                        break;
                }

                break;
            default:
                break;
            }

            #endregion






            //ネット通信を行っている場合は、受信HPも同期をとる
            if ( m_syncronizer != null && m_photonView.isMine ) {
                // Copies the reset HP into the synchronizer's received value, so later synced
                // updates start from the full reset HP.
                m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
            }
        }

        //移動方向情報初期化
        m_tmpMoveDirection = Vector3.zero;
        m_tmpJumpDirection = Vector3.zero;
        // Clears the stored move and jump directions and the step-toward-target flag, so no
        // earlier movement carries over into the respawn.
        m_isStepIntoTarget = false;

        // 接地判定リセット
        JumpCheckReset();

        // 移動エラーリセット
        MoveErrorReset();

        // Turns firing off and clears the boss flag as part of the reset.
        SetFireOff();

        isBoss = false;

        // 水中状態初期化
        if( m_actionWater != null ) {
            // Water state is reset only for characters that have an m_actionWater component.
            m_actionWater.Init();
        }

        // ダメージ関連初期化
        DamageActionReset( true );

        // キャラクターコリージョン全て有効
        AllColliderEnabled( true );

        //エイミングの状態をリセット
        m_actionAiming.ResetParameters();

        //移動ステート初期化
        m_currentMoveState = MOVE_STATE.STAY;

        //停止させた状態での、リスポンスを行う時の初期値を入れる
        RespawnMode();
    }

}
