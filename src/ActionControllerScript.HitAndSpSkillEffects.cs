/*
 * Handles what happens when this unit is hit or stunned, and applies timed status boosts from
 * special skills. A collider entering the unit's trigger goes through OnTriggerEnter, or through
 * ContinueHit for bullets that keep touching, into HitPhotonBullet. That method drops hits from
 * the unit's own player id, its own team and hits already counted. It plays hit effects through
 * the shooter's controller and may spawn a blast bullet. It then works out the damage with
 * CalcDamageResult and, only on the client that owns the shooter's PhotonView, broadcasts
 * CallDamage and the bullet's Hit by Photon RPC. The Sp*StatusUp methods store bonus values and
 * remaining times in per-slot arrays, which UpdateStatusUp counts down and restores at zero.
 */
using System;
using System.Linq;
using UnityEngine;
using static UnitSelect;

/// <summary>
///  ユニット同士の当たり判定、ユニットの行動（移動、発射）などの制御するクラス
/// </summary>
public partial class ActionControllerScript : MonoBehaviour
{
    /// <summary>
    /// Puts the unit into the WINCE_DOWN stun whatever it was doing. It ends an active SP skill,
    /// clears the down accumulation and picks a ground or air wince animation. It loads the
    /// animation length, the stun time and the invincibility time from the damage table, then stops
    /// dash, fire and jump so none of them carries on through the stun.
    /// </summary>
    public void ForceStun()
    {
        if (isSPSkillPlaying)
            SPSkillEndForce(true);

        // Clearing the down value and its rank-clear timer makes the stun start from zero
        // accumulated down damage.
        m_currentDownValue = 0;
        m_rankClearDownValueCurrentTime = 0;
        m_damageAction = DAMAGE_ACTION.WINCE_DOWN;

        if (IsGrounded)
        {
            m_currentDamageAnimation = DAMAGE_ANIMATION.WINCE;
        }
        else
        {
            m_currentDamageAnimation = DAMAGE_ANIMATION.AIR_WINCE;
        }
        // The animator reads DamageId as an int, so the enum's numeric value selects the animation
        // state.
        this.m_animator.SetInteger("DamageId", (int)m_currentDamageAnimation);

        // The animation length comes from the WINCE row of the table, while the down time and
        // invincibility below come from the WINCE_DOWN row. Each row is picked by the enum's int
        // value.
        m_damageAnimationTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE].m_damagaAnimationTime;
        m_currentDamageAnimationTime = 0;

        m_currentDownTime = 0;
        m_tmpMoveDirection = Vector3.zero;
        m_currentMatchlessTime = 0.0f;

        m_isStun = true;
        // The stun lasts the table down time plus m_addStunTime. For example, 2.0 in the table and
        // 0.5 added give 2.5, counted from m_currentDownTime, which was reset to 0 above.
        m_downTime = m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_downTime + m_addStunTime;

        // m_currentMatchlessTime was zeroed above, so the invincibility period from the WINCE_DOWN
        // row starts fresh.
        SetMatchless(m_csvbDamageActionParams[(int)DAMAGE_ACTION.WINCE_DOWN].m_matchlessTime);

        m_isDownTerm = false;

        // スタン状態に入る前に特定の動作を行っていた場合はダメージ動作状態へ移行させる
        if (PhotonNetwork.offlineMode == false)
        {
            // Only in online play are the strikers burst and SP sequence states forced to DAMAGE
            // without condition. Offline they go on to the numeric check below instead.
            switch (m_currentMoveState)
            {
                // strikersburst関連
                case MOVE_STATE.STRIKERS_BURST_BEFORE:
                case MOVE_STATE.STRIKERS_BURST_BEFORE_WAIT:
                case MOVE_STATE.STRIKERS_BURST_ZOOMUP_START:
                case MOVE_STATE.STRIKERS_BURST_ZOOMUP_WAIT:
                case MOVE_STATE.STRIKERS_BURST_START:
                case MOVE_STATE.STRIKERS_BURST_ACTION:
                case MOVE_STATE.STRIKERS_BURST_ACTION_AFTER:
                // SP関連
                case MOVE_STATE.SP_SKILL_CUTIN:
                case MOVE_STATE.SP_ACTION_BEFORE:
                case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
                case MOVE_STATE.SP_ACTION_START:
                case MOVE_STATE.SP_ACTION:
                case MOVE_STATE.SP_ACTION_AFTER:
                case MOVE_STATE.SP_TO_STRIKERS_BURST_BEFORE_WAIT:
                
                    m_currentMoveState = MOVE_STATE.DAMAGE;
                    break;
            }
        }

        // すでにダメージ動作中はステートを変えない
        if ((int)m_currentMoveState < (int)MOVE_STATE.DAMAGE)
        {
            // This depends on the enum's order: any state whose value is below DAMAGE is switched
            // to it, and every state at or above DAMAGE is left as it is.
            m_currentMoveState = MOVE_STATE.DAMAGE;
        }


        // ダッシュ等の継続するアクションを終了
        if (m_isDash || m_isStep)
        {
            // DashEnd runs only when a dash or step is actually active.
            DashEnd();
        }

        // Fire and jump are cleared last, so no held input resumes when the stun ends.
        SetFireOff();
        m_isJump = false;

        m_tmpJumpDirection = Vector3.zero;
    }
    
    /// <summary>
    /// ガンナーじゃない、かつガンナー以外を退く
    /// </summary>
    /// <param name="gunnerAc"></param>
    private void MoveUnitForLastScene(ActionControllerScript gunnerAc)
    {
        // bOther stays true unless a gunner is given whose bullet type is a melee kind. Only when
        // it is false is the gunner skipped in the loops below, so a melee attacker stays put
        // while a ranged shooter is pushed like any other unit. When gunnerAc is null, bOther
        // stays true and the skip checks never dereference it.
        bool bOther = true;
        if (gunnerAc != null)
        {
            var bulletType = 0;
            
            // ガンナーか判別
            if (gunnerAc.CurrentMoveState == MOVE_STATE.SP_ACTION)
            {
                // While the gunner is in SP_ACTION, the bullet type comes from the SP skill table:
                // m_bulletType for skill index 0 and m_bulletType2 for any other index. Outside SP
                // it comes from the unit parameters.
                if (gunnerAc.CurrentSpSkillIndex == 0) bulletType = gunnerAc.SPSkillCSVB.m_bulletType;
                else                                   bulletType = gunnerAc.SPSkillCSVB.m_bulletType2;
            }
            else
            {
                bulletType = gunnerAc.m_csvbUnitParameter.m_bulletType;
            }
            switch (bulletType)
            {
                case (int)UnitParameter.PhotonBulletType.BeamSaber: // ガン扱いしない
                case (int)UnitParameter.PhotonBulletType.Strike:
                case (int)UnitParameter.PhotonBulletType.ShootArmAndReturn:
                    bOther = false;
                    break;
            }
        }


        // The position is read once, so every distance in both loops is measured from the same
        // point.
        var toNowPos = this.transform.position;
        // A negative room number turns off the room-bounds clamp below.
        var nRoomNo = MissionManager.Ref.NowStageProgressRoomNo;
        var players = MissionManager.Ref.PlayersList;
        foreach (var player in players)
        {   // 自分は除く
            // GameObject instance IDs are compared, so this unit is never pushed by itself.
            if (this.gameObject.GetInstanceID() == player.gameObject.GetInstanceID())
                continue;
            if (!bOther && gunnerAc.gameObject.GetInstanceID() == player.gameObject.GetInstanceID()) // ガンナーじゃない場合は移動させない
                continue;

            // 自分より近い場合は追い出す
            var d = (player.transform.position - toNowPos);
            // Units within 5 are moved 10 further along the line from this unit. For example, a
            // player 3 away on +x ends up 13 away. If the offset is zero, its normalized value is
            // zero and the unit does not move.
            if (d.magnitude <= 5.0f)
            {
                var newPos = player.transform.position + d.normalized * 10.0f;
                if (0 <= nRoomNo)
                {   // 部屋の範囲
                    // The clamp runs after the push, so a unit near a wall can end up closer than
                    // the full 10.
                    newPos = PhotonStageManager.Ref.RoomInForce(0, newPos,player.CharacterColliderRadius);//当たり判定を考慮した範囲補正
                }
                player.transform.position = newPos;
            }
        }

        // Enemies get the same self and gunner exclusions and the same 5 and 10 distances as
        // players.
        var enemys = MissionManager.Ref.EnemysList;
        foreach (var enemy in enemys)
        {   // 自分は除く
            if (this.gameObject.GetInstanceID() == enemy.gameObject.GetInstanceID())
                continue;
            if (!bOther && gunnerAc.gameObject.GetInstanceID() == enemy.gameObject.GetInstanceID()) // ガンナーじゃない場合は移動させない
                continue;

            // 自分より近い場合は追い出す
            var d = (enemy.transform.position - toNowPos);
            if (d.magnitude <= 5.0f)
            {
                var newPos = enemy.transform.position + d.normalized * 10.0f;
                if (0 <= nRoomNo)
                {   // 部屋の範囲
                    newPos = PhotonStageManager.Ref.RoomInForce(0, newPos, enemy.CharacterColliderRadius);//当たり判定を考慮した範囲補正
                }
                enemy.transform.position = newPos;
            }
        }
    }

    /// <summary>
    /// 絶対倒さないといけないモブユニットを倒した際のカメラ演出を開始する処理
    /// </summary>
    private void StartCameraForDestroyUndeadEnemy()
    {
        // The spark loops and is parented to m_body at local zero, so it follows the body through
        // the camera direction.
        CreateTargetCrashSpark();
        if (m_effectTargetCrashSpark != null)
        {
            m_effectTargetCrashSpark.PlayLoop();

            this.m_effectTargetCrashSpark.ObjectTransform.parent = this.m_body;
            this.m_effectTargetCrashSpark.ObjectTransform.localPosition = Vector3.zero;
        }

        // Requests a game speed of 0.01 with a timer argument of 2.0, together with a camera quake
        // and the heavy crash sound.
        GlobalGameTimeManager.Instance.ChagneGameSpeedWithTimer(0.01f, 2.0f);
        PlayerCamera.GetComponent().QuakeRef.Request(1.0f, new Vector3(0.5f, 0.2f, 0.6f), new Vector2(0.03f, 0.6f));
        PlaySE(SeTrackId.Damage, "SE_HIT_CRASH_L");

        // カメラを撃墜するプレイヤーにする
        PlayerCamera.PushPlayer();
        // PushPlayer is called before SetPlayer replaces the camera target with this unit.
        PlayerCamera.SetPlayer(this.gameObject);
        // Rare enemies get no direction mode. Other units pick a preset by space or ground stage
        // and by unit size, with SS and S sharing the S preset. A size not listed in the switch
        // gets no preset.
        if (!isRareEnemy)
        {
            if (PhotonStageManager.Ref.IsSpace)
            {
                switch (this.UnitSize)
                {
                    case UnitParameter.Size.SS:
                    case UnitParameter.Size.S:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInSpaceS", this.gameObject);
                        break;
                    case UnitParameter.Size.M:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInSpaceM", this.gameObject);
                        break;
                    case UnitParameter.Size.L:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInSpaceL", this.gameObject);
                        break;
                    case UnitParameter.Size.LL:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInSpaceLL", this.gameObject);
                        break;
                }
            }
            else
            {
                switch (this.UnitSize)
                {
                    case UnitParameter.Size.SS:
                    case UnitParameter.Size.S:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInGroundS", this.gameObject);
                        break;
                    case UnitParameter.Size.M:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInGroundM", this.gameObject);
                        break;
                    case UnitParameter.Size.L:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInGroundL", this.gameObject);
                        break;
                    case UnitParameter.Size.LL:
                        PlayerCamera.GetComponent().DirectionModeOn("TargetCrashInGroundLL", this.gameObject);
                        break;
                }
            }
        }
    }

    //==================================================
    // コリジョン
    //==================================================

    /// <summary>
    /// 当たり判定
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        // Water triggers are only logged and never reach the bullet hit check.
        if (col.gameObject.tag == "Water")
        {
            Debug.Log("OnTriggerEnter !!   " + col.gameObject.tag);
            return;
        }

        //ExplosionCheckが無効時はダメージチェックを行わない
        if ((null != m_disableDamageCheck) && (m_disableDamageCheck.m_disable))
        {
            // When an attached m_disableDamageCheck reports disabled, no hit is processed at all.
            return;
        }

        HitPhotonBullet(col);


    }

    private void HitPhotonBullet(Collider col)
    {
        // A time scale of zero or less, meaning stopped time, ignores hits. This also covers
        // ContinueHit, which calls here.
        if (0.0f >= GlobalGameTimeManager.Instance.TimeScale)
        {
            return;
        }

        // Only colliders tagged Bullet count, and only on units that have a PhotonView, since the
        // results are sent by RPC.
        if ((col.tag == "Bullet") && (this.m_photonView != null))
        {
            // The bullet component is searched on the collider and its parents, so child colliders
            // of a bullet also work.
            PhotonBullet bullet = col.transform.GetComponentInParent<PhotonBullet>();

            if (!bullet.GetEnabled())
                return;

            if (bullet.m_bulletPlayerID == m_playerID)
            {//バレット持ち主が自分と同じタイプならば処理しない
                return;
            }

            if (bullet.m_bulletTeam == m_playerTeam)
            {
                //味方には当たらない
                return;
            }

            // A normal bullet remembers its last hit target in m_hitViewId and skips a repeat hit
            // on that target. A continuous bullet may hit the same unit again until its hit-count
            // limit is reached.
            if (!bullet.m_enableContinueHit)
            {//通常弾は同じ対象に複数回当たらない 持続弾は除く
                if (bullet.m_hitViewId == m_playerID)
                {
                    return;
                }
            }
            else
            {
                //このバレットが既に当たった回数が上限の場合はダメージを与えない
                if (bullet.IsHitCountLimitOver)
                {
                    return;
                }
            }


            // A packed value of -1 becomes 0 for getSpFlag and CalcDamageResult, while the
            // CallDamage RPC below still sends the bullet's original field.
            int gunnerNoAndSpFlag = bullet.m_gunnerUnitParameterNoAndSpFlag;
            if (gunnerNoAndSpFlag == -1) gunnerNoAndSpFlag = 0;
            // The bullet's player id is used as a PhotonView id to find the shooter's controller.
            // All hit effects below are played through that controller, so they use the shooter's
            // effect settings.
            var bulletParam = PhotonView.Find(bullet.m_bulletPlayerID).GetComponentInChildren<ActionControllerScript>();

            Vector3 targetPosition = col.transform.position;
            Vector3 effectPosition = transform.position + m_controller.center;
            Vector3 dirToEffectPos = targetPosition - effectPosition;
            // The direction runs from the unit's centre (position plus CharacterController center)
            // toward the bullet. The effect point sits one collider radius along it; with radius
            // 1.5, it is 1.5 from the centre toward the bullet, and each effect is turned to face
            // back toward the centre.
            dirToEffectPos.Normalize();

            // 攻撃エフェクトの表示
            Vector3 normalizedEffectPosition = (dirToEffectPos * CharacterColliderRadius) + effectPosition;

            // SP攻撃エフェクト表示
            if (getSpFlag(gunnerNoAndSpFlag))
            {
                // An SP hit plays the shooter's SP damage effect at that point. The bullet-type
                // effect below may play as well.
                bulletParam.DamageEffectSP(normalizedEffectPosition,
                    Quaternion.LookRotation(effectPosition - normalizedEffectPosition));

                var missionState = MissionManager.Ref.missionState;
                // During the SPSkill mission state, when zoom-up is not enabled, the camera moves
                // to the unit that was hit and a hit-stop runs. Melee types get speed 0.03 for
                // 0.15 with a short quake, Non gets nothing, and any other type gets 0.01 for 0.5
                // with a longer quake. The switch reads only the table's m_bulletType.
                if (missionState == MissionManager.MissionState.SPSkill &&
                    !PlayerCamera.GetComponent().m_enableZoomUp)
                {

                    // SPスキルカットイン演出がミッションの中にある場合は以下の処理を行使しない
                    PlayerCamera.SetPlayer(gameObject);
                    bulletParam.m_lookatSPBullet = null;
                    switch ((UnitParameter.PhotonBulletType)bulletParam.SPSkillCSVB.m_bulletType)
                    {
                        case UnitParameter.PhotonBulletType.BeamSaber:
                        case UnitParameter.PhotonBulletType.Strike:
                        case UnitParameter.PhotonBulletType.ShootArmAndReturn:
                            GlobalGameTimeManager.Instance.ChagneGameSpeedWithTimer(
                                0.03f, 0.15f);

                            PlayerCamera.GetComponent().QuakeRef.Request(0.15f, new Vector3(0.5f, 0.2f, 0.3f), new Vector2(0.01f, 0.3f));
                            break;
                        case UnitParameter.PhotonBulletType.Non:
                            break;
                        default:
                            GlobalGameTimeManager.Instance.ChagneGameSpeedWithTimer(
                                0.01f, 0.5f);
                            PlayerCamera.GetComponent().QuakeRef.Request(0.8f, new Vector3(0.5f, 0.2f, 0.3f), new Vector2(0.01f, 0.3f));
                            break;
                    }
                }
            }

            // 白い光を当たった相手に対してのみ表示するか判別
            if (bulletParam.UnitParameter.m_putHitEffectToEnemy == 0)
            {
                // When the shooter's m_putHitEffectToEnemy is 0, the effect depends on the bullet
                // type. Any other value attaches a damage effect to m_spine instead.
                switch (bullet.BulletType)
                {
                    case UnitParameter.PhotonBulletType.Explosion:
                        // m_expDamageBullet holds the last blast bullet spawned from a hit on this
                        // unit, and a disabled one is forgotten. A hit from that same blast bullet
                        // returns here, which skips the damage processing below as well as the
                        // effect.
                        if (m_expDamageBullet != null)
                        {
                            if (m_expDamageBullet.GetEnabled() == false)
                            {
                                m_expDamageBullet = null;
                            }
                            if (m_expDamageBullet == bullet)
                            {
                                // 同フレームでの複数ヒット判定の場合は演出を複数回しない
                                return;
                            }
                        }
                        // The blast effect plays at the unit's position, not at the contact point.
                        PlayBlastHitEffect(transform.position);
                        break;
                    default:
                        // ダメージエフェクト表示
                        if (bulletParam.CurrentMoveState == MOVE_STATE.SP_ACTION)
                        {
                            // A non-zero default scale is passed on to the effect. A zero vector
                            // calls the overload without a scale.
                            if (bulletParam.SpDamageEffectDefaultScale.magnitude > 0)
                            {
                                bulletParam.DamageEffectSP(normalizedEffectPosition, Quaternion.LookRotation(effectPosition - normalizedEffectPosition), bulletParam.SpDamageEffectDefaultScale);
                            }
                            else
                            {
                                bulletParam.DamageEffectSP(normalizedEffectPosition, Quaternion.LookRotation(effectPosition - normalizedEffectPosition));
                            }
                        }
                        else
                        {
                            if (bulletParam.DamageEffectDefaultScale.magnitude > 0)
                            {
                                // The bullet's m_saberMotion goes to DamageEffect with or without
                                // the scale.
                                bulletParam.DamageEffect(normalizedEffectPosition, Quaternion.LookRotation(effectPosition - normalizedEffectPosition), bulletParam.DamageEffectDefaultScale, bullet.m_saberMotion);
                            }
                            else
                            {
                                bulletParam.DamageEffect(normalizedEffectPosition, Quaternion.LookRotation(effectPosition - normalizedEffectPosition), bullet.m_saberMotion);
                            }
                        }
                        break;
                }
                

            }
            else
            {
                // 弾道上にダメージエフェクト表示
                if (m_spine != null)
                {
                    // The effect is re-parented to the spine and its local scale reset to one, so
                    // it follows the body at normal size.
                    var effectObj = bulletParam.DamageEffect(m_spine);
                    if (effectObj != null)
                    {
                        effectObj.ChangeParentAndReserveReturn(m_spine);
                        effectObj.ObjectTransform.localScale = Vector3.one;
                    }
                }
            }
            // The shooter's controller is remembered as the unit that last damaged this one.
            m_damagedOtherPlayer = bulletParam;

            if (bulletParam.CurrentMoveState == MOVE_STATE.SP_ACTION)
            {
                // Colliders named with the BulletExplosion prefix never spawn another blast, so a
                // blast cannot chain into further blasts.
                if (!col.name.StartsWith("BulletExplosion"))  // Exp起因のダメージ判定から発生するExp判定は生成しない
                {
                    // An SP blast damage of -1 falls back to the unit parameter's value. For
                    // example, SP -1 with unit 30 spawns a blast, SP 0 spawns none and SP 15
                    // spawns one.
                    if (bulletParam.SPSkillCSVB.m_blastDamage > 0.0f ||
                        (bulletParam.SPSkillCSVB.m_blastDamage == -1.0f && bulletParam.m_csvbUnitParameter.m_blastDamage > 0.0f))
                    {   // 判定作成
                        var blastBullet = bulletParam.CreatePhotonExpBullet(col.transform.position);
                        if (blastBullet != null)
                        {
                            m_expDamageBullet = blastBullet.GetComponent<PhotonBullet>();
                        }
                    }
                }
                // The last attack of an SP sequence sets m_isHitSpLastAttack on the unit that was
                // hit.
                if (bullet.IsLastAttack)
                {   // 最後のSP攻撃判定
                    m_isHitSpLastAttack = true;
                }
            }
            else
            {
                if (!col.name.StartsWith("BulletExplosion"))  // Exp起因のダメージ判定から発生するExp判定は生成しない
                {
                    if (bulletParam.m_csvbUnitParameter.m_blastDamage > 0.0f)
                    {
                        var blastBullet = bulletParam.CreatePhotonExpBullet(col.transform.position);
                        if (blastBullet != null)
                        {
                            m_expDamageBullet = blastBullet.GetComponent<PhotonBullet>();
                        }
                    }
                }
            }
            
            // オリジナルのHit設定
            var type = MissionManager.MSRangeTypeJudge.Draw;
            var martchAngle = 1.0f;
            var originalHitAngle = 0.0f;
            var originalHitRange = 0.0f;
            var bAbsoluteHitAngle = false;
            // CalcDamageResult takes the bullet by ref and the cleaned flag. It returns the damage
            // and fills the range judgement, martchAngle, the original hit angle and range, and
            // the absolute-angle flag used in both RPCs.
            int damage = CalcDamageResult(ref bullet, gunnerNoAndSpFlag, out type, out martchAngle, out originalHitAngle, out originalHitRange, out bAbsoluteHitAngle);
            
            // Every client may see the trigger, but only the one owning the shooter's view sends
            // the RPCs, so a hit is not broadcast from several clients.
            if (bulletParam.MyPhotonView.isMine)
            {
                // The knockback direction is the bullet's start velocity. If that is zero, melee
                // and explosion types use the flat vector from the bullet to this unit, or a
                // random flat direction if that is zero too. Only these fallbacks are normalized;
                // a non-zero start velocity is sent as it is.
                var controller = bullet.m_startVelocity;
                if (controller == Vector3.zero)
                {
                    switch (bullet.BulletType)
                    {
                        case UnitParameter.PhotonBulletType.BeamSaber:
                        case UnitParameter.PhotonBulletType.Strike:
                        case UnitParameter.PhotonBulletType.Explosion:
                        case UnitParameter.PhotonBulletType.ShootArmAndReturn:
                            controller = new Vector3(this.transform.position.x, 0.0f, this.transform.position.z) - new Vector3(bullet.transform.position.x, 0.0f, bullet.transform.position.z);
                            break;
                    }
                    if (controller == Vector3.zero)
                    {
                        controller = new Vector3(UtilityScript.Random(-1.0f,1.0f), 0.0f, UtilityScript.Random(-1.0f, 1.0f));
                    }

                    controller = controller.normalized;
                }
                int chainMove = -1;
                // CallDamage carries this unit's current m_isStun and m_currentDownValue as they
                // stand before the damage is applied, and is sent to all clients.
                m_photonView.RPC("CallDamage",
                PhotonTargets.All,
                bullet.m_bulletPlayerID,
                controller,
                damage,
                bullet.m_gunnerUnitParameterNoAndSpFlag,
                (int)type,
                martchAngle,
                originalHitAngle,
                m_isStun,
                originalHitRange,
                m_currentDownValue,
                chainMove,
                false,
                bAbsoluteHitAngle);

                // When martchAngle is below 1, the bullet's Hit receives 0 damage, though
                // CallDamage was already sent the computed value.
                if (martchAngle < 1.0f)
                {
                    damage = 0;
                }
                // Hit tells every client which player id this bullet struck, with the damage from
                // the check above.
                bullet.PhotonBulletPhotonView.RPC("Hit", PhotonTargets.All, m_playerID, damage);
            }
        }
    }

    /// <summary>
    /// スタン中の相手に接触した時にダメージ動作をリセットする
    /// </summary>
    /// <param name="col"></param>
    private void UnitCollisionEnterCB(Collider col)
    {
        // Reacts only to colliders tagged Target. The PilotPlayer is looked up on the collider's
        // parent.
        if (col.gameObject.tag != "Target")
            return;


        // Only the owner of this unit acts. If the unit touched is stunned and this unit is a
        // player, that unit's damage action is reset.
        if (m_photonView && m_photonView.isMine)
        {
            PilotPlayer pilot_player = col.transform.parent.GetComponent<PilotPlayer>();

            // ぶつかった相手がスタンしてる時、自分が敵でない場合
            if (pilot_player != null && pilot_player.m_actionController.IsStun && IsPlayer)
            {
                pilot_player.m_actionController.DamageActionReset(true);
            }
        }
    }


    /// <summary>
    /// 接触し続けている弾からのダメージ判定
    /// </summary>
    private void ContinueHit(Collider col)
    {
        // A time scale of zero or less means stopped time, so no continuous damage is applied.
        if (0.0f >= GlobalGameTimeManager.Instance.TimeScale)
        {   // 時間停止
            return;
        }

        if ((col.tag == "Bullet") && (this.m_photonView != null))
        {
            // Unlike OnTriggerEnter, this path requires this unit's own view to be mine before it
            // reaches HitPhotonBullet.
            if (!this.m_photonView.isMine)
            {   // オーナー以外はダメージ無効
                return;
            }

            // 持続弾で無ければ終了
            PhotonBullet bullet = col.transform.GetComponentInParent<PhotonBullet>();
            // Only continuous bullets go on, and HitPhotonBullet then applies their hit-count
            // limit.
            if (!bullet.m_enableContinueHit)
                return;
            HitPhotonBullet(col);
        }
    }

    /// <summary>
    /// Sets OutGameUpdate as the out-of-game task and forces the space and hover animator flags on.
    /// </summary>
    public void InitOutGameUpdate()
    {
        m_outGameTask = OutGameUpdate;
        m_spaceMotionAlways = true;
        m_hoverMotion = true;
        m_animator.SetBool("Space", m_spaceMotionAlways);
        m_animator.SetBool("Hover", m_hoverMotion);
    }

    /// <summary>
    /// Refreshes effects and sets Space and Hover back to the stored flags whenever the animator
    /// reports them false.
    /// </summary>
    private void OutGameUpdate()
    {
        this.UpdateEffect();
        if (m_animator.GetBool("Space") == false)
        {
            m_animator.SetBool("Space", m_spaceMotionAlways);
        }
        if (m_animator.GetBool("Hover") == false)
        {
            m_animator.SetBool("Hover", m_hoverMotion);
        }
    }

    /// <summary>
    /// ダッシュ中のアニメーションフラグ設定
    /// </summary>
    public void DashAnime(bool flag)
    {
        if(flag)
        {
            m_animator.SetBool("Dash", true);
            // The dash blend floats are damped over m_transitionTime times 0.01 using this frame's
            // deltaTime.
            m_animator.SetFloat("zDash", 1.0f, this.m_transitionTime * 0.01f, Time.deltaTime);
            m_animator.SetFloat("xDash", 0.0f, this.m_transitionTime * 0.01f, Time.deltaTime);
            m_animator.SetFloat("Speed", 0.0f);
            m_currentDashTime = 0.0f;
            // The dash time is the time needed to travel 5 units. For example, DashSpeed 20 gives
            // 0.25, and a speed of zero or less gives 0 instead of dividing by zero. The reduce
            // time works the same way.
            m_dashTime = (DashSpeed <= 0.0f) ? 0.0f : 5.0f / DashSpeed;     // ダッシュ時間を計算（5mの移動に掛かる時間）
            m_reduceDashTime = (m_reduceDashSpeed <= 0.0f) ? 0.0f : 5.0f / m_reduceDashSpeed;     // ダッシュ解除時間を計算（5mの移動に掛かる時間）
            m_isDash = true;
            CurrentMoveState = MOVE_STATE.DASH;
        }
        else
        {
            // Turning the flag off goes through StopMove, not through DashEnd.
            StopMove();
        }
    }

    /// <summary>
    /// 敵に触れられたときの発砲処理
    /// </summary>
    public void TouchAnime()
    {

        // Fires using this object's local position as the argument.
        Fire(base.gameObject.transform.localPosition);

    }

    /// <summary>
    /// ダメージアニメフラグ
    /// </summary>
    public void DamageAnime()
    {
        // Fire is stopped and the animator layers are turned off before the WINCE4YES damage id is
        // set.
        SetFireOff();
        SetEnableAnimatorLayer(false);
        m_animator.SetInteger("DamageId", (int)ActionControllerScript.DAMAGE_ANIMATION.WINCE4YES);
    }


    /// <summary>
    /// SP中の発射チェック終了
    /// </summary>
    public void SetFireFalseForSP()
    {
        m_isFire = false;
    }

    /// <summary>
    /// ステータス上昇のランクアップ処理・・・
    /// </summary>
    private void UpdateStatusUp()
    {
        // All status timers freeze during the listed mission states (appearances, successes, SP
        // and burst, RPC sync, failure and continue) and count down in every other state.
        switch (MissionManager.Ref.missionState)
        {
            case MissionManager.MissionState.ExBossAppear:
            case MissionManager.MissionState.TargetAppear:
            case MissionManager.MissionState.TargetAppearChronicle:
            case MissionManager.MissionState.ExBossCrash:
            case MissionManager.MissionState.ClearChronicle:
            case MissionManager.MissionState.Success:
            case MissionManager.MissionState.SPSkill:
            case MissionManager.MissionState.StrikersBurst:
            case MissionManager.MissionState.PhotonRpcSyncStart:
            case MissionManager.MissionState.PhotonRpcSyncWait:
            case MissionManager.MissionState.PhotonRpcSyncEnd:
            case MissionManager.MissionState.SuccessBefore:
            case MissionManager.MissionState.SuccessInfo:
            case MissionManager.MissionState.FailureBefore:
            case MissionManager.MissionState.FailureInfo:
            case MissionManager.MissionState.Continue:
                break;
            default:
                //-------------------------------------------------------------
                // 0代から2代はメガブースト 3代は火/水で効力を変えることが決定したので水に切り替わったら影響を受けないように
                for (var i = 0; i < 4; ++i)
                {
                    // While the unit is soaked, slot 3's icons are refreshed with the remaining
                    // time but nothing is counted down, so its boosts pause in water.
                    if (3 == i && null != m_actionWater && m_actionWater.IsSoak)
                    {
                        DispAttackStatusUpIcon(m_attackUpRestTime[i]);
                        DispSpeedStatusUpIcon(m_speedUpRestTime[i]);
                        DispDefenseStatusUpIcon(m_defenceUpRestTime[i]);
                        continue;
                    }

                    if (m_attackUpRestTime[i] > 0)
                    {

                        // Each timer falls by deltaTime times the global time scale. For example,
                        // 4.0 with deltaTime 0.02 and scale 0.5 becomes 3.99.
                        m_attackUpRestTime[i] -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                        if (m_attackUpRestTime[i] <= 0)
                        {
                            // Restore runs once, on the frame the timer crosses zero. After that
                            // the greater-than-zero check stops further countdown.
                            RestoreAttackStatus(i);
                        }

                    }
                    if (m_speedUpRestTime[i] > 0)
                    {

                        m_speedUpRestTime[i] -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                        if (m_speedUpRestTime[i] <= 0)
                        {
                            RestoreSpeedStatus(i);
                        }
                    }
                    if (m_motionSpeedUpRestTime[i] > 0)
                    {
                        m_motionSpeedUpRestTime[i] -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                        if (m_motionSpeedUpRestTime[i] <= 0)
                        {
                            RestoreMotionSpeedStatus(i);
                        }
                    }
                    if (m_defenceUpRestTime[i] > 0)
                    {

                        m_defenceUpRestTime[i] -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

                        if (m_defenceUpRestTime[i] <= 0)
                        {
                            RestoreDefenceStatus(i);
                        }
                    }
                }
                //-------------------------------------------------------------
                if (0 < m_bulletStatusUprestTime)
                {
                    m_bulletStatusUprestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                    // When the bullet boost ends, its scale, collider size, speed, rapid interval
                    // and range are all restored together.
                    if (0 >= m_bulletStatusUprestTime)
                    {
                        // 弾強化終了
                        RestoreBulletScaleFrom();
                        RestoreBulletScaleTo();
                        RestoreBulletScaleVarTime();

                        RestoreBulletColliderSize();
                        RestoreBulletSpeed();
                        RestoreBulletRapidInterval();
                        RestoreBulletRange();
                    }
                }

                if (0 < m_bulletExpStatusUprestTime)
                {
                    m_bulletExpStatusUprestTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                    if (0 >= m_bulletExpStatusUprestTime)
                    {
                        // The blast boost has its own timer, separate from the other bullet
                        // boosts.
                        RestoreBulletExp();
                    }
                }

                if (0 < m_spTextureChangeTime)
                {//テクスチャー変更してからの時間を計測
                    m_spTextureChangeTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                    if (0 >= m_spTextureChangeTime)
                    {
                        // When the SP texture timer runs out, the texture goes back to normal, the
                        // effectType2 status effect is stopped and the loop effect flag is
                        // cleared.
                        ChangeSPTexture(false);
                        PlayEffectStatusUp(SPSkillCSVB.m_effectType2, false);
                        m_isPlaySpSkillLoopEffect = false;
                    }
                }
                //---------------------
                UpdateSupportAttack();
                //---------------------
                break;
        }
    }

    /// <summary>
    /// SP回復処理
    /// </summary>
    /// <param name="hp"></param>
    public void SPSkillHitPointRecover(int hp)
    {
        // Clamps at the maximum. For example, max 1000, current 950 and hp 100 give 1000. Unlike
        // HitPointRecover, no effect plays and no sync is sent.
        if (m_maxHitPoint < (m_currentHitPoint + hp))
        {
            m_currentHitPoint = m_maxHitPoint;
        }
        else
        {
            m_currentHitPoint += hp;
        }
    }

    /// <summary>
    /// HP回復処理
    /// </summary>
    /// <param name="hp"></param>
    public void HitPointRecover(int hp)
    {
        if (m_maxHitPoint < (m_currentHitPoint + hp))
        {
            m_currentHitPoint = m_maxHitPoint;
        }
        else
        {
            m_currentHitPoint += hp;
        }
        // The recovery effect plays and, for the owner with sync enabled, the new HP is handed to
        // the synchronizer.
        m_effectHpUp.PlayOneShot();

        if (m_photonView != null &&
            m_photonView.isMine &&
            m_isSendSyncroData)
        {
            m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
        }
    }

    /// <summary>
    /// HP回復処理
    /// </summary>
    /// <param name="rate"></param>
    public void HitPointRecover(float rate)
    {
        // The rate is a fraction of the maximum, truncated to an int, and the result is clamped to
        // the range 0 to max. For example, max 1000 and rate 0.25 give 250, so a current 900
        // becomes 1000.
        var hp = (int)(m_maxHitPoint * rate);
        m_currentHitPoint = Mathf.Clamp(m_currentHitPoint + hp, 0, m_maxHitPoint);
        m_effectHpUp.PlayOneShot();

        if (m_photonView != null &&
            m_photonView.isMine &&
            m_isSendSyncroData
        )
        {
            m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
        }
    }

    /// <summary>
    /// HP回復処理
    /// </summary>
    /// <param name="is_play_se"></param>
    public void HitPointMax(bool is_play_se = true)
    {
        // The effect is optional here, but the sync to the owner's synchronizer always runs under
        // the same condition as the other recovery methods.
        m_currentHitPoint = m_maxHitPoint;
        if (is_play_se)
        {
            m_effectHpUp.PlayOneShot();
        }

        if (m_photonView != null &&
            m_photonView.isMine &&
            m_isSendSyncroData
        )
        {
            m_syncronizer.SetReceiveHitPoint = m_currentHitPoint;
        }
    }

    #region スペシャルスキル効果

    /// <summary>
    /// A.P.S-V ビームライフル　効果
    /// 効果は、パラメータ数値にそのまま足し算、引き算する。
    /// 例えば、m_skillTypeIDで加算するタイプに指定した場合については
    /// ダメージが　100ダメージ時　m_skillTypeIDで加算するタイプ＋currentDamagePowerで足し算したものが
    /// ダメージとして計算される。
    /// </summary>
    public float SpAttackDamageUp(float damage, SPSkillParameter SpSkillParam)
    {
        // Without SP parameters, the damage is returned unchanged.
        float Ret = damage;

        //SPスキルのパラメータが存在しない場合は、そのままダメージを返す
        if (SpSkillParam == null)
        {
            return Ret;
        }


        // Only PLUS, MINUS and MULTI change the damage. For example, 100 with m_attack 20 gives
        // 120 or 80, and MULTI with m_attack 1.2 gives 120. Every other type returns the input.
        switch (SpSkillParam.m_skillTypeID)
        {
            case (int)SPSkillParameter.E_statusType.PLUS:
                damage = damage + SpSkillParam.m_attack;
                break;
            case (int)SPSkillParameter.E_statusType.MINUS:
                damage = damage - SpSkillParam.m_attack;
                break;
            case (int)SPSkillParameter.E_statusType.MULTI:
                damage = damage * SpSkillParam.m_attack;
                break;
            case (int)SPSkillParameter.E_statusType.CEIL:   // 切り上げ・・
                break;
            case (int)SPSkillParameter.E_statusType.CUT:    // 切り捨て・・
                break;
            case (int)SPSkillParameter.E_statusType.ROUND:  // 四捨五入・・
                break;
            case (int)SPSkillParameter.E_statusType.ONLY:   // EXエフェクトの演出だけ
                break;
            case (int)SPSkillParameter.E_statusType.OTHER:  // 回復全改だがパラメータが独特・・
                break;

            default:
                break;
        }

        return damage;
    }

    /// <summary>
    /// A.P.S-V ビームライフルを当てた後の効果。
    /// 10秒間与えるダメージ量が1.1倍になるスキル
    /// </summary>
    public void SpAttackStatusUp(float rate, float time)
    {
        // The skill type comes from the current SP table, or 0 when there is none. The same
        // pattern is used by the other single-overload status methods below.
        int skillTypeID = 0;
        if (null != SPSkillCSVB)
        {
            skillTypeID = SPSkillCSVB.m_skillTypeID;
        }
        SpAttackStatusUp(rate, time, skillTypeID);
    }
    public void SpAttackStatusUp(float rate, float time, int skillType)
    {
        // PLUS and MINUS add to m_bulletDamageAddSP with the rate truncated to an int, so repeated
        // calls stack. MULTI and default replace it with the truncated m_bulletDamage times (rate
        // - 1); for example, 200 and 1.1 give 20.
        switch (skillType) 
        {
            case (int)SPSkillParameter.E_statusType.PLUS:
                m_bulletDamageAddSP += (int)rate;        // 弾値加算分を設定                
                break;
            case (int)SPSkillParameter.E_statusType.MINUS:
                m_bulletDamageAddSP -= (int)rate;        // 弾値加算分を設定                
                break;
            case (int)SPSkillParameter.E_statusType.MULTI:
                m_bulletDamageAddSP = (int)(m_bulletDamage* (rate - 1));        // 弾値加算分を設定                
                break;
            case (int)SPSkillParameter.E_statusType.CEIL:   // 切り上げ・・
                break;
            case (int)SPSkillParameter.E_statusType.CUT:    // 切り捨て・・
                break;
            case (int)SPSkillParameter.E_statusType.ROUND:  // 四捨五入・・
                break;
            case (int)SPSkillParameter.E_statusType.ONLY:   // EXエフェクトの演出だけ
                break;
            case (int)SPSkillParameter.E_statusType.OTHER:  // 回復全改だがパラメータが独特・・
                break;
            default:
                m_bulletDamageAddSP = (int)(m_bulletDamage * (rate - 1));        // 弾値加算分を設定
                break;
        }

        // The remaining time is always set, even when the bonus is zero. Only the icon is skipped.
        m_attackUpRestTime[(int)STATUS_UP_TYPE.SP] = time; // 残り効果時間を設定

        // 加算分が無い場合はステータス上昇アイコンを出さないので、ここでリターンする
        if (0 == m_bulletDamageAddSP)
        {
            return;
        }

        DispAttackStatusUpIcon(m_attackUpRestTime[(int)STATUS_UP_TYPE.SP]);
    }

    /// <summary>
    /// A.P.S-V ビームライフルを当てた後の効果。
    /// 10秒間防御力が1.1倍になるスキル
    /// </summary>
    public void SpDefenseStatusUp(float rate, float time)
    {
        int skillTypeID = 0;
        if (null != SPSkillCSVB)
        {
            skillTypeID = SPSkillCSVB.m_skillTypeID;
        }
        SpDefenseStatusUp(rate, time, skillTypeID);
    }
    public void SpDefenseStatusUp(float rate, float time, int skillType)
    {
        // Works like the attack version on m_armorAddSP. For example, m_armor 300 with MULTI rate
        // 1.1 gives an addition of 30.
        switch (skillType)
        {
            case (int)SPSkillParameter.E_statusType.PLUS:
                m_armorAddSP += (int)rate;             // 装甲値加算分を設定
                break;
            case (int)SPSkillParameter.E_statusType.MINUS:
                m_armorAddSP -= (int)rate;             // 装甲値加算分を設定
                break;
            case (int)SPSkillParameter.E_statusType.MULTI:
                m_armorAddSP = (int)(m_armor * (rate - 1));             // 装甲値加算分を設定
                break;
            case (int)SPSkillParameter.E_statusType.CEIL:   // 切り上げ・・
                break;
            case (int)SPSkillParameter.E_statusType.CUT:    // 切り捨て・・
                break;
            case (int)SPSkillParameter.E_statusType.ROUND:  // 四捨五入・・
                break;
            case (int)SPSkillParameter.E_statusType.ONLY:   // EXエフェクトの演出だけ
                break;
            case (int)SPSkillParameter.E_statusType.OTHER:  // 回復全改だがパラメータが独特・・
                break;
            default:
                m_armorAddSP = (int)(m_armor * (rate - 1));             // 装甲値加算分を設定
                break;
        }

        // The remaining time is set before the zero check, so a zero bonus still runs a timer
        // without an icon.
        m_defenceUpRestTime[(int)STATUS_UP_TYPE.SP] = time; // 残り効果時間を設定

        // 加算分が無い場合はステータス上昇アイコンを出さないので、ここでリターンする
        if (0 == m_armorAddSP)
        {
            return;
        }


        DispDefenseStatusUpIcon(m_defenceUpRestTime[(int)STATUS_UP_TYPE.SP]);
    }

    /// <summary>
    /// A.P.S-V ビームライフルを当てた後の効果。
    /// 10秒間全身が青色に光るスキル。
    /// 移動速度は持っていない気がする。
    /// </summary>
    public void SpSpeedStatusUp(float rate, float time)
    {
        int skillTypeID = 0;
        if (null != SPSkillCSVB)
        {
            skillTypeID = SPSkillCSVB.m_skillTypeID;
        }
        SpSpeedStatusUp(rate, time, skillTypeID);
    }
    public void SpSpeedStatusUp(float rate, float time, int skillType)
    {
        // A fixed add or subtract is rejected with an error log, and the rate field is left as it
        // was. MULTI and default store rate - 1, so 1.2 gives about 0.2.
        switch (skillType)
        {
            case (int)SPSkillParameter.E_statusType.PLUS:
                Debug.LogError("SPスキル・パラメータ・機動力の固定値加算は使用禁止です！");
                break;
            case (int)SPSkillParameter.E_statusType.MINUS:
                Debug.LogError("SPスキル・パラメータ・機動力の固定値減算は使用禁止です！");
                break;
            case (int)SPSkillParameter.E_statusType.MULTI:
                m_moveAddRateSP = (rate - 1); // 機動力上昇率を設定          
                break;
            case (int)SPSkillParameter.E_statusType.CEIL:   // 切り上げ・・
                break;
            case (int)SPSkillParameter.E_statusType.CUT:    // 切り捨て・・
                break;
            case (int)SPSkillParameter.E_statusType.ROUND:  // 四捨五入・・
                break;
            case (int)SPSkillParameter.E_statusType.ONLY:   // エフェクトのみ使用の演出
                break;
            case (int)SPSkillParameter.E_statusType.OTHER:  // そのほか
                break;
            default:
                m_moveAddRateSP = (rate - 1); // 機動力上昇率を設定          
                break;
        }

        // This checks the field, not the new value, so a type that leaves it unchanged depends on
        // whatever it held before. The remaining time is set only after this check.
        if (0.0f == m_moveAddRateSP)
        {
            return;
        }

        m_speedUpRestTime[(int)STATUS_UP_TYPE.SP] = time;       // 残り効果時間を設定

        DispSpeedStatusUpIcon(m_speedUpRestTime[(int)STATUS_UP_TYPE.SP]);
    }

    /// <summary>
    /// モーションスピードアップ
    /// </summary>
    /// <param name="rate"></param>
    /// <param name="time"></param>
    public void SpMotionSpeedStatusUp(float rate, float time)
    {
        int skillTypeID = 0;
        if (null != SPSkillCSVB)
        {
            skillTypeID = SPSkillCSVB.m_skillTypeID;
        }
        SpMotionSpeedStatusUp(rate, time, skillTypeID);
    }
    public void SpMotionSpeedStatusUp(float rate, float time, int skillType)
    {
        // PLUS and MINUS are ignored without a log. Only MULTI and default set the motion rate to
        // rate - 1.
        switch (skillType)
        {
            case (int)SPSkillParameter.E_statusType.PLUS:
                break;
            case (int)SPSkillParameter.E_statusType.MINUS:
                break;
            case (int)SPSkillParameter.E_statusType.MULTI:
                m_MotionSpeedAddRateSP = (rate - 1); // 機動力上昇率を設定          
                break;
            case (int)SPSkillParameter.E_statusType.CEIL:   // 切り上げ・・
                break;
            case (int)SPSkillParameter.E_statusType.CUT:    // 切り捨て・・
                break;
            case (int)SPSkillParameter.E_statusType.ROUND:  // 四捨五入・・
                break;
            case (int)SPSkillParameter.E_statusType.ONLY:   // エフェクトのみ使用の演出
                break;
            case (int)SPSkillParameter.E_statusType.OTHER:  // そのほか
                break;
            default:
                m_MotionSpeedAddRateSP = (rate - 1); // 機動力上昇率を設定          
                break;
        }

        if (0.0f == m_MotionSpeedAddRateSP)
        {
            return;
        }

        m_motionSpeedUpRestTime[(int)STATUS_UP_TYPE.SP] = time;       // 残り効果時間を設定

        // The extra argument 1 tells the speed icon method to show this as motion speed rather
        // than move speed.
        DispSpeedStatusUpIcon(m_motionSpeedUpRestTime[(int)STATUS_UP_TYPE.SP], 1);
    }

    #endregion
}
