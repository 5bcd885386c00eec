/*
 * Handles the damage, down and shoot-down flow of an action-controlled unit, plus jump landing.
 * DamageActionUpdate runs each frame while a unit is being hit. It advances the damage animation
 * timer until the reaction finishes, then enters a down term, and counts down time until the unit
 * either recovers or, at zero hit points, is shot down. Shot-down units go through GhostMode,
 * which hides the unit and disables its components, colliders and buffs. RespawnMode turns most of
 * that back on. DamageActionReset clears the shared damage fields that all of these paths read.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// プレイヤー用のアクション制御スクリプト
/// </summary>
public partial class ActionControllerScript : MonoBehaviour
{
	/// <summary>
	/// ジャンプ中の更新
	/// </summary>
	void JumpUpdate(){

		// Landing clears the animator's Jump flag. It then picks STAY or RUN depending on whether
		// any horizontal input is still held in m_tmpMoveDirection.
		if( IsGrounded )
		{
			if( !m_animatorNone )m_animator.SetBool("Jump", false);
			m_isJump = false;
			
			// ジャンプ終了とともに停止状態へ
			if( m_tmpMoveDirection == Vector3.zero )
			{
				CurrentMoveState = MOVE_STATE.STAY;
			}
			else
			{
				CurrentMoveState = MOVE_STATE.RUN;	// ジャンプ終了後は移動状態へ
			}
		}
		else
		{
			// In the air only x and z are copied from the input vector. The vertical component of
			// m_moveDirection is left untouched.
			m_moveDirection.x = m_tmpMoveDirection.x;
			m_moveDirection.z = m_tmpMoveDirection.z;
		}
	}	// JumpUpdate

	/// <summary>
	/// 被弾状態の更新
	/// </summary>
	public void DamageActionReset( bool isClearDownAccumulation = true )
	{
		// 変数初期化
		m_isDownTerm					= false;
		m_isFalling					= false;
		m_currentDamageAnimationTime	= 0.0f;
		m_damageAction = DAMAGE_ACTION.NO_REACTION;
		m_currentDamageAnimation = DAMAGE_ANIMATION.NONE;
		m_downTime					= 0.0f;

		// Passing false keeps the accumulated down value and its clear timer. Only the current
		// reaction, animation and down duration are cleared. GhostMode calls this with the
		// default, so a shot-down unit also loses its accumulation.
		if (isClearDownAccumulation)
		{
			m_currentDownValue				= 0.0f;
			m_rankClearDownValueCurrentTime	= 0.0f;
		}

		m_tmpMoveDirection = Vector3.zero;
		// Pushes DamageId back to NONE so the animator leaves any damage state. This is guarded by
		// a null check because GhostMode may reset after the animator is switched off.
		if( m_animator != null )   m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);

		if(RootBody!=null)RootBody.localRotation = Quaternion.identity;

		m_isStun = false;
	}
	
	/// <summary>
	/// 現在のダウン経過時間を短縮します。
	/// </summary>
	/// <param name="decrease_time">Decrease_time.</param>
	public void DecreaseCurrentDownDime( float decrease_time )
	{
		// Adds scaled time to the elapsed down time, which brings it closer to m_downTime.
		// DamageActionUpdate ends the down term once m_currentDownTime reaches m_downTime, so a
		// larger decrease_time means an earlier recovery.
		m_currentDownTime += decrease_time * GlobalGameTimeManager.Instance.TimeScale;
	}

	/// <summary>
	/// スペース勤務時は移動を行う。
	/// </summary>
	private void MoveBySpaceScroll()
	{
		if ( PhotonStageManager.Ref.IsSpace )
		{
			// 動作命令の終了処理との兼ね合いで、プレイヤーには命令を出さない。
			if (IsPlayer)
			{
				return;
			}

			// Non-player units in space drift with the stage. Each call adds 3% of the scroll
			// forward vector to the pending move.
			m_tmpMoveDirection += PhotonStageManager.Ref.m_spaceScrollForward * 0.03f;
		}
	}

    /// <summary>
    /// 被弾中の更新
    /// </summary>
    void DamageActionUpdate(){

		// In multiplayer, an EX boss at zero hit points is given a final stun. This applies during
		// SuccessInfo while a direction camera plays without its animation. The stun lets the
		// grounded branch run even when the boss is airborne.
		bool isExbossFinalStan = false;
		if( StorageData.isMultiMission() )
		{
			// マルチにてEXボスのクリア撃墜中かどうか
			if( CurrentHitPoint <= 0 && isExBoss && MissionManager.Ref.missionState == MissionManager.MissionState.SuccessInfo )
			{
				if( PlayerCamera.IsPlayingDirectionCamera() && ! PlayerCamera.IsPlayAnime() ){
					isExbossFinalStan = true;
				}
			}
		}

		// 地上にいる場合
		if ( IsGrounded || PhotonStageManager.Ref.IsSpace || isExbossFinalStan ){
			// ダウン中でなければ
            if( !m_isDownTerm ){
				// 被弾アニメーションの変移アニメーションをすべて再生したら
				if( m_currentDamageAnimationTime >= m_damageAnimationTime ){
                    // ダウン中での待機状態へ
                    m_isDownTerm = true;

					// マルチの特別オーダー用
					if( m_currentHitPoint <= 0 )
					{
						// Only the four player teams, and only the locally controlled player, may
						// spend a sortie repair item at the moment the down term starts with zero
						// hit points.
						switch( (MissionManager.TeamId)m_playerTeam )
						{
						case MissionManager.TeamId.Players1:	// 自機
						case MissionManager.TeamId.Players2:	// ウィング1
						case MissionManager.TeamId.Players3:	// ウィング2
						case MissionManager.TeamId.Players4:	// ウィング3
							if( IsPlayer )
							{
								// 体力回復アイテムチェック
								switch( (StorageData.SortieItemIdType)StorageData.SortieItemId )
								{
								case StorageData.SortieItemIdType.AutoFullRepair:
									this.HitPointMax();										// 自動ヒットポイント最大化
									// Negates the stored item id once the item is used, so the
									// value the switch reads changes afterwards. Invincibility
									// time comes from the third damage action parameter entry.
									StorageData.SortieItemId *= -1;
									SetMatchless( m_csvbDamageActionParams[ 2 ].m_matchlessTime );
									PauseMenu.Ref.UseSortieItem();
									break;
								case StorageData.SortieItemIdType.AutoRepair:
								{
									float value = (float)StorageData.GetItemEffectValue( StorageData.SortieItemId, m_maxHitPoint );
									this.HitPointRecover( (int)value );										// 自動ヒットポイント回復
									StorageData.SortieItemId *= -1;
									SetMatchless( m_csvbDamageActionParams[ 2 ].m_matchlessTime );
									PauseMenu.Ref.UseSortieItem();
								}
									break;
								}
							}
							break;
						}
					}
				
					// ヒットポイントが0以下の場合
					if( m_currentHitPoint <= 0 ){
						// メッセージバッファに格納
						this.SendCallDamegeUpdate();
						// Default down duration for a shot-down unit. The EX boss and boss
						// branches below overwrite it when their crash effect exists.
						m_downTime = 1f;
						// The pending move is zeroed first, so in space a shot-down non-player
						// unit keeps only the scroll drift. Colliders are disabled immediately,
						// before the down animation plays out.
						m_tmpMoveDirection = Vector3.zero;
						MoveBySpaceScroll();
						AllColliderEnabled( false );

						if( isExBoss )
						{
							if( m_effectTargetCrashZbang != null )
							{
								m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
								m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);

								m_effectTargetCrashZbang.PlayOneShot( m_body.position );
								PlayerCamera.GetComponent().QuakeRef.Request(4.0f, new Vector3(0.5f,0.2f,0.5f), new Vector2(0.05f,0.2f));
								// Slows global time while the EX boss crash plays. It is restored
								// to 1.0 when the down term ends or when the boss is clicked off.
								GlobalGameTimeManager.Instance.m_timeScale = 0.8f;
	
								// ダウン時間を短く
								m_downTime = 3f;
								PlaySE( SeTrackId.Damage, "SE_EXP_LL" );
							}
						} else if( isBoss ) {

							if(!ChronicleManager.Ref.targetUnitUndeadForClear){
								if( m_effectTargetCrashZbang != null )
								{
									m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
									m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);

									m_effectTargetCrashZbang.PlayOneShot( m_body.position );
                                    m_effectTargetCrashZbang.ObjectTransform.localScale = new Vector3(0.5f,0.5f,0.5f);
									PlayerCamera.GetComponent().QuakeRef.Request(1.0f, new Vector3(0.5f,0.2f,0.6f), new Vector2(0.03f,0.6f));

									PlaySE( SeTrackId.Damage, "SE_EXP_LL" );
									m_downTime = 0.5f;
								}
							}
							// Boss defeat always slows time to 0.3, even when the boss is undead
							// and shows no crash effect.
							GlobalGameTimeManager.Instance.m_timeScale = 0.3f;

						}
						// 小型ディフォルメ撃墜モーション
						else if( m_photonSetType == PhotonSetType.Enemy )
						{
							// 最後の敵の場合
							if ( MissionManager.Ref.CheckClearLastEnemy() == true)
							{
								if( ChronicleManager.Ref.targetUnitUndeadForClear ){
								}else{
									m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
									m_animator.SetInteger( "DamageId", ( int )m_currentDamageAnimation );
								}
							}
							// 中間ボスの場合
							else if( ChronicleManager.Ref.rareTargetUnitUndead && isRareEnemy ){
							}
							else{
                                m_isFalling = true;
								m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
								m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);
							}
						}
                        else
                        {
                            m_isFalling = true;
                            m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
                            m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);
                        }

						// A downed player team unit adds to the special mission team down count
						// and plays its FL voice line.
						if (IsPlayerTeam)
						{
							// 特別ミッション用
							StorageData.m_specialMissionData.totalTeamDown++;

							// 声再生
							PhotonSet instance = GetPhotonSet;
							if( instance != null )instance.PlayVoice( "FL" );
						}
					}
					// ヒットポイントが残存している場合
                    else{
						// A surviving unit stops moving when any reaction applies. It enters the
						// DOWN animation only if m_downTime was already set above zero.
						if (m_damageAction != DAMAGE_ACTION.NO_REACTION){
							m_tmpMoveDirection = Vector3.zero;
							if( m_downTime > 0f )
							{
                                m_isFalling = true;
								m_currentDamageAnimation = DAMAGE_ANIMATION.DOWN;
								m_animator.SetInteger("DamageId",(int)m_currentDamageAnimation);
							}
						}
                    }
                        // This statement still sits inside the block that starts the down term.
                        // The body rotation is therefore reset once, on entry.
                        if(RootBody!=null)RootBody.localRotation = Quaternion.identity;
                    }

				// Before the wince time the move vector set elsewhere keeps pushing the unit.
				// After it, the unit stands still for the rest of the reaction.
				float animationTime = m_currentDamageAnimationTime;
            
				// ばたつきが終了したら
				if( animationTime >= m_winceAnimationTime ){
					m_tmpMoveDirection = Vector3.zero;
				}
				// フレーム取りこぼしで終了していなかった場合、残った分進む。
				else if( animationTime +(Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale) > m_winceAnimationTime ){
					// Scales the knockback vector by the remaining wince time over this frame's scaled
					// delta so the movement that a dropped frame would lose is still applied.
					// Example: wince 0.5, elapsed 0.45, scaled delta 0.1 gives half of m_damegeMoveVec.
					m_tmpMoveDirection = m_damegeMoveVec *( (m_winceAnimationTime - animationTime) / (Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale));
				}
			}
            // ダウン中である場合
            else
            {
                // 移動の向きは0
                m_tmpMoveDirection              = Vector3.zero;

                // 待機状態である場合
                if ( m_currentDownTime >= m_downTime )
                {
                    // The down term ends once elapsed down time reaches m_downTime. Elapsed time
                    // grows in the final else branch of this method or through
                    // DecreaseCurrentDownDime.
                    m_isDownTerm                = false;    // 待機状態をやめる
                    m_isFalling                 = false;	// 復帰開始する


					// ヒットポイントが残存している場合
					if( CurrentHitPoint > 0 ){
						// A surviving unit returns to STAY with no damage animation and loses its
						// stun.
						m_tmpMoveDirection          = Vector3.zero;
						m_currentMoveState          = MOVE_STATE.STAY;
						m_currentDamageAnimation    = DAMAGE_ANIMATION.NONE;

						m_animator.SetInteger( "DamageId", (int)m_currentDamageAnimation );

						if( RootBody!=null ) RootBody.localRotation = Quaternion.identity;
	
						m_isStun = false;
						
					} else if( isBoss || isExBoss ) {
						// 撃墜通知用呼び出し
						if(!ChronicleManager.Ref.targetUnitUndeadForClear){
							// Notifies the death callback before GhostMode, then fires the Crash
							// generation trigger.
							m_deadCB();
							GhostMode();

							TriggeringCheck( GenerationTiming.Crash, null );
						}else{
							// アンデッドのためダウンしたまま
							m_isDownTerm = true;
							m_currentMoveState = MOVE_STATE.NONE;

							// ダウンモーション停止
							m_animator.speed = 0f;
						}
						// Bosses restore normal time whether or not they died, then start the
						// clear wait.
						GlobalGameTimeManager.Instance.m_timeScale = 1.0f ;
					
						// クリア処理へ
						ClearProcess.Ref.WaitStart();


					} else if( m_photonSetType == PhotonSetType.Enemy ) {
						// 最後の敵の場合
						if ( MissionManager.Ref.CheckClearLastEnemy() == true)
						{
							GlobalGameTimeManager.Instance.m_timeScale =  1.0f ;
							
							// アンデッドの場合はダウンしたまま
							if( ChronicleManager.Ref.targetUnitUndeadForClear ){
								// Keeping m_isDownTerm true means this branch is re-entered every
								// frame while the enemy stays undead.
								m_isDownTerm = true;
							}else{
								// 撃墜通知用呼び出し
								m_deadCB();
								
								// 爆発エフェクト
								m_effectZbang.PlayOneShot(this.transform.position);
								PlayerCamera.GetComponent().QuakeRef.Request(1.0f, new Vector3(0.5f,0.2f,0.6f), new Vector2(0.03f,0.6f));

								PlaySE( SeTrackId.Damage, "SE_EXP_L" );
								GhostMode();
							}
						}
						// 中間ボスの場合
						else if ( this.isRareEnemy == true ){
							// アンデッドかどうか見る。
							if ( ChronicleManager.Ref.rareTargetUnitUndead ){
								m_isDownTerm = true;
							}else{
								// 撃墜通知用呼び出し
								m_deadCB();
								
								// 爆発エフェクト
								m_effectZbang.PlayOneShot(this.transform.position);
								PlayerCamera.GetComponent().QuakeRef.Request(1.0f, new Vector3(0.5f,0.2f,0.6f), new Vector2(0.03f,0.6f));

								PlaySE( SeTrackId.Damage, "SE_EXP_L" );
								GhostMode();
							}
						}else{
							// 撃墜通知用呼び出し
							m_deadCB();
							
							// 爆発エフェクト
							m_effectZbang.PlayOneShot(this.transform.position);
							
							PlaySE( SeTrackId.Damage, "SE_EXP_L" );
							GhostMode();
						}

						// Every enemy path reaches the Crash trigger, including the undead ones
						// that did not go ghost.
						TriggeringCheck( GenerationTiming.Crash, null );

					} else {
                        // 撃墜通知用呼び出し
                        m_deadCB();

                        // 爆発エフェクト
                        m_effectZbang.PlayOneShot(this.transform.position);

                        PlaySE( SeTrackId.Damage, "SE_EXP_L" );

                        // 自機の場合
                        if( IsPlayer )
                        {
                            // Only the local view shakes its camera. The null check lets
                            // single-player units without a view through.
                            if( m_photonView == null || m_photonView.isMine )
                            {
							    PlayerCamera.GetComponent().QuakeRef.Request(1.5f, new Vector3(0.4f,0.5f,0.3f), new Vector2(0.02f,0.6f));
                            }

						    if( StorageData.CheckMultiPlay() )
						    {
							    // In multiplayer this reads m_photonView.owner and shows the
							    // owner's name in the shot-down message.
							    string message = string.Format( LanguageManager.getText( "{0}さんが撃墜されました！" ), m_photonView.owner.name );
							    GenericMessage.Ref.MessageAnimeStart( message );
						    }
                        }
						
						
						// 編隊撃墜キャラクターメッセージ
						if( MissionManager.Ref.PlayersList is List<ActionControllerScript> && 0 < MissionManager.Ref.PlayersList.Count && IsWing )
						{
							// Stays 99 when no list entry has the same player ID and zero hit
							// points. The first matching index is passed as the member index to
							// the MembersDied chronicle effect.
							int playerId = 99;
							for( int i = 0; i < MissionManager.Ref.PlayersList.Count; ++i )
							{
								if( MissionManager.Ref.PlayersList[ i ].m_playerID == m_playerID && MissionManager.Ref.PlayersList[ i ].m_currentHitPoint <= 0 )
								{
									playerId = i;
									break;
								}
							}
							
							GenericMessage.Ref.MessageAnimeStart( "味方ユニットが撃墜されました！" );
							
							ChronicleManager.Ref.ChronicleEffectStart( PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.MembersDied, playerId );
						}
                        TriggeringCheck( GenerationTiming.Crash, null );

						// キャラクター操作不能
						GhostMode();

					}
		        }

            }

            // On the ground the whole vector, including y, is replaced by the pending move.
            m_moveDirection = m_tmpMoveDirection;
        }
        // 非地上にいる場合
        else{
			m_moveDirection.x = m_tmpMoveDirection.x;
			m_moveDirection.z = m_tmpMoveDirection.z;
		}


		// These mission states, and a playing Clear chronicle, count as a pause. The damage
		// animation branch then keeps running even after its timer has finished.
		bool isTimeScalePause = false;

		// ミッションステートの状態による、タイムスケールのリセットタイミングの切り替え
		switch( MissionManager.Ref.missionState )
		{
			case MissionManager.MissionState.RareTargetDestroy:
			case MissionManager.MissionState.RareTargetDestroyChronicle:
			case MissionManager.MissionState.ClearChronicle:
			case MissionManager.MissionState.Success:
				isTimeScalePause = true;
				break;
			default:
				break;
		}

		if( ChronicleManager.Ref.IsPlaying( ChronicleManager.Timing.Clear ) ){
			isTimeScalePause = true;
		}


		// ダメージアニメーション中か
        if (m_currentDamageAnimationTime < m_damageAnimationTime || isTimeScalePause == true )
        {
			// During a pause only an EX boss keeps advancing its animation time. That keeps the
			// timer used by the click-to-destroy check below moving.
			if( !isTimeScalePause || isExBoss ){
				m_currentDamageAnimationTime += Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale;

				// EXボスのクリア撃墜処理
				if( isExBoss ){
					
					// After 2 seconds of scaled animation time in SuccessInfo, a left click
					// destroys an EX boss that is still down and not yet ghosted. It restores
					// normal time and starts the clear wait after 0.5.
					switch( MissionManager.Ref.missionState ){
					case MissionManager.MissionState.SuccessInfo:	

						// HPが0のとき
						if( CurrentHitPoint <= 0 ){

							// モーションを止めるための経過時間
							if( m_currentDamageAnimationTime >= 2.0f ){

								// ダウン値が残っているとき かつ 撃墜されていないとき
								if( m_currentDownTime < m_downTime && !IsGhost ){

									// クリックされたタイミングで、撃墜処理
									if( Input.GetMouseButtonDown( 0 ) ){
										m_deadCB();
										GhostMode();

										TriggeringCheck( GenerationTiming.Crash, null );

										GlobalGameTimeManager.Instance.m_timeScale = 1.0f;
										ClearProcess.Ref.WaitStart( 0.5f );
									}
								}
							}
						}

						break;
					}
				}
			}

            switch( m_damageAction ){
                case DAMAGE_ACTION.BLOW_OFF:
					if( RootBody != null && RootHip != null )
					{
						// Lays the body on its back relative to the hip, then spins it at 2000
						// degrees per second of animation time around its forward axis. Example:
						// at 0.18 s the spin reaches 360 degrees, one full turn.
						RootBody.localRotation	= RootHip.localRotation * Quaternion.AngleAxis( 90 , Vector3.right) * Quaternion.AngleAxis(2000 * m_currentDamageAnimationTime,Vector3.forward);
					}
                    break ;
                case DAMAGE_ACTION.TARGET_CRASH:
					// Because && binds tighter than ||, this reads as targetUnitUndeadForClear ||
					// (rareTargetUnitUndead && isRareEnemy).
					if(ChronicleManager.Ref.targetUnitUndeadForClear ||  ChronicleManager.Ref.rareTargetUnitUndead && isRareEnemy){
						if(!isTimeScalePause){
							// 待避コマンドを出す
							switch( MissionManager.Ref.missionState )
							{
							case MissionManager.MissionState.SPSkill:
							case MissionManager.MissionState.StrikersBurst:
								break;
							// Just before success this unit retreats and orders every other
							// living, non-ghost enemy to retreat too. Instance IDs are compared to
							// skip this unit itself.
							case MissionManager.MissionState.SuccessBefore:
								SetRetreat();

								// 敵に対して合流命令
								List<ActionControllerScript> enemyContainer = MissionManager.Ref.EnemysList;
								if( enemyContainer != null )
								{
									foreach( ActionControllerScript enemyController in enemyContainer )
									{
										if( enemyController.IsGhost ){
											continue;
										}
										if( enemyController.CurrentHitPoint <= 0 ){
											continue;
										}
										if( enemyController.gameObject.GetInstanceID() == this.gameObject.GetInstanceID() ){
											continue;
										}
										enemyController.SetRetreat();
									}
								}
								break;
							default:
								SetRetreat();
								break;
							}
						}else{
							
							// 演出中はダメージアニメーション時間を進めない
							m_currentDamageAnimationTime = 0f;	
							
								// Holding the animation time at 0 keeps the crash reaction from
								// ending during the direction. Meanwhile another damaged player
								// within 5 units is pushed away at 1.6 units per scaled second.
								if(PlayerCamera.IsPlayingDirectionCamera() && ChronicleManager.Ref.IsPlaying() && DamagedOtherPlayer != null)
								{
									Vector3 div = DamagedOtherPlayer.transform.position-this.transform.position;
									if(div.magnitude <= 5f)
									{
										div = DamagedOtherPlayer.transform.position+div.normalized*(1.6f*(Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale));
										DamagedOtherPlayer.transform.position =div;
									}
								}
						}
					}
                        // The spark loop is re-parented to the body and re-centred on every frame
                        // of the TARGET_CRASH reaction.
                        if( m_effectTargetCrashSpark != null )
                        {
                            m_effectTargetCrashSpark.PlayLoop();
                            m_effectTargetCrashSpark.ObjectTransform.parent = m_body;
                            m_effectTargetCrashSpark.ObjectTransform.localPosition = Vector3.zero;
                        }

						if (isExBoss) {
							// Time is truncated to hundredths, so a burst fires on frames where
							// that value is a multiple of 40. Example: 0.403 s gives 40 and fires,
							// while 0.41 s gives 41 and does not. Short frames can fire twice in
							// one window, and long frames can skip one.
							int iAnimeDelta = (int) (m_currentDamageAnimationTime*100);
							// 一定周期で爆発
							if( iAnimeDelta % 40 == 0 )
							{
								Transform[] partsList = this.transform.GetComponentsInChildren<Transform>();

								// The burst spawns at a random child transform, which includes the
								// root itself.
								int idIndex = UnityEngine.Random.Range( 0, partsList.Length );

								EffectObject effect = EffectObject.PlayOneShot( m_effectTargetCrashBomb );

								if( effect != null )
								{
									effect.ObjectTransform.position = partsList[idIndex].position;
                                    effect.ObjectTransform.localScale = new Vector3(0.6f,0.6f,0.6f);
                                    
                                    //カメラ振動
                                    PlayerCamera.GetComponent().QuakeRef.Request(0.6f, new Vector3(0.5f,0.2f,0.5f), new Vector2(0.02f,0.1f));
                                    
                                    PlaySE( SeTrackId.Damage, "SE_EXP_S" );
								}

								// When the camera is not animating, all players and enemies have
								// their SP state reset, the game is paused and the TargetCrash
								// direction camera is aimed at this unit.
								if( !PlayerCamera.IsPlayAnime() )
								{
									MissionManager.Ref.SPResetAllPlayersAndEnemys( false );
									SpecialPause.Ref.Pause( true );
									PlayerCamera.GetComponent().DirectionModeOn( "TargetCrash", this.gameObject );
								}
							}
						}
                    break;
            }
        }
        // ダメージアニメーション中でない場合
        else{
            // ダウン経過時間
            if( m_currentDownTime  < m_downTime ){
				// Down time stops counting during StrikersBurst. For a surviving unit it also
				// stops during SPSkill and while the pilot player's controller is in any SP move
				// state or playing an SP skill.
				bool  isDownTimePass = true;

				// 走り中のボス戦挙動変更
				switch( MissionManager.Ref.missionState ){
				case MissionManager.MissionState.StrikersBurst:
					isDownTimePass = false;
					break;
				}

				if( CurrentHitPoint > 0 ){

					switch( MissionManager.Ref.missionState ){
					case MissionManager.MissionState.SPSkill:
						isDownTimePass = false;
						break;
					}

					var player = PilotPlayer.PlayerController.m_actionController;
					switch( player.CurrentMoveState ){
					case MOVE_STATE.SP_SKILL_CUTIN:
					case MOVE_STATE.SP_ACTION_BEFORE:
					case MOVE_STATE.SP_ACTION_BEFORE_WAIT:
					case MOVE_STATE.SP_ACTION_START:
					case MOVE_STATE.SP_ACTION:
					case MOVE_STATE.SP_ACTION_AFTER:
						isDownTimePass = false;
						break;
					}

					if( player.isSPSkillPlaying ){
						isDownTimePass = false;
					}
				}

				if( isDownTimePass ){
					m_currentDownTime += Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale;
				}
			}
        }
    }


	/// <summary>
	/// オブジェクトをゴーストモードにする（撃墜した時。）
	/// </summary>
	private void GhostMode()
	{
		// Besides hiding the unit, this disables the component itself, so its Update and
		// LateUpdate stop running. The damage reset inside also clears the down accumulation.
		m_isGhost = true;

		// アニメーターをOFF
		GetComponent<Animator>().enabled = false;

		// 照準をOFF
		GetComponent<ActionAiming>().enabled = false ;

		// シャドウをOFF
		GetComponent<FastShadow>().enabled = false ;

		// メッシュをOFF
		if( RootMesh != null )RootMesh.enabled = false;

		// LateUpdateのMouseコンボ処理の軌跡を書かないように
		enabled = false;

		// Clears the one-time SP cut-in flag so a later respawn can show the cut-in again.
		m_isSpCutinOneTimeDone = false;

		// カメラクラスからConroller登録を解除
		
		// 自機以外
        if( PlayerCamera.GetComponent() != null )
        {
		    // Team value 1 is never removed from or added to the camera's character list.
		    if( m_playerTeam != 1 )PlayerCamera.GetComponent().RemoveCharacter( m_controller );
        }

		// コライダー処理無効化
		AllColliderEnabled( false );

		// 被弾状態をリセット
		DamageActionReset();

		// SPスキルのゲージリセット（死亡時のゲージ持ち越し防止）
		for( int iIndex = 0 ; iIndex < 2 ; ++iIndex ){
			// Only the first two SP gauge slots are zeroed, so the array must hold at least two
			// entries.
			m_spSkillGauge[iIndex] = 0;
		}
		
		// 大きさ0
		if( m_rootNode != null )
		{
			// プロパティ座標設定用に、大きさ０のスケールで親を持っているのでこれではOFFにならない
			m_rootNode.localScale = Vector3.zero;
		}

		// ゲートとかに誤検知しないようにしてみる
		m_damagedOtherPlayer = null;

		// アニメーションのカリングON
		m_animator.cullingMode = AnimatorCullingMode.BasedOnRenderers;

		// レンダリング無効化
		m_mesh.enabled = false;

		// なんか変化してるかもしれないので、情報パネルのステータスを直す。
		ClearSimpleInformationStatus();

	}

	/// <summary>
	/// ゴースト状態を戻す（Respawnの時。）
	/// </summary>
	private void RespawnMode()
	{
		// Re-enables the animator, aiming, shadow, mesh, colliders, camera registration and this
		// component. RootMesh is used here without a null check.
		m_isGhost = false;

		// アニメーターをON
		GetComponent<Animator>().enabled = true;

		// 照準をON
		GetComponent<ActionAiming>().enabled = true ;

		// シャドウをON
		GetComponent<FastShadow>().enabled = true ;

		// LateUpdateのMouseコンボ処理の軌跡を書かないように
		enabled = true;

		// メッシュをON
		RootMesh.enabled = true;

		// カメラクラスからConroller登録をON
		if( PlayerCamera.GetComponent() != null )
        {
		    if( m_playerTeam != 1 )
            {
			        PlayerCamera.GetComponent().RegistCharacter( m_controller );
            }
	    }

		// コライダー処理有効化
		AllColliderEnabled( true );

		// アニメーションのカリングOFF
		m_animator.cullingMode = AnimatorCullingMode.AlwaysAnimate;

		// レンダリング有効化
		m_mesh.enabled = true;
	}


	/// <summary>
	/// 自身の全てのコライダーを有効・無効化します。
	/// </summary>
	/// <param name="enabled"></param>
	private void AllColliderEnabled( bool enabled )
	{
		// GetComponentsInChildren skips inactive children by default, so colliders under inactive
		// objects keep their state.
		Collider[] colliders = GetComponentsInChildren<Collider>();
		foreach( Collider collider in colliders )
		{
			collider.enabled = enabled;
		}
	}
	
	
	/// <summary>
	/// 情報パネルの表示をクリアさせます。
	/// </summary>
	private void ClearSimpleInformationStatus()
	{
		switch( m_photonSetType )
		{
		case PhotonSetType.Player:
			// Returning here for a player or enemy without a pilot or info panel also skips the
			// buff restoration loop below.
			if( m_pilotPlayer == null || m_pilotPlayer.m_simpleInfomation == null ){
				return;
			}
			m_pilotPlayer.m_simpleInfomation.ClearStatus();
			break;
		case PhotonSetType.Enemy:
			if( m_pilotEnemy == null || m_pilotEnemy.m_simpleInfomation == null ){
				return;
			}
			m_pilotEnemy.m_simpleInfomation.ClearStatus();
			break;
		}

		// Four buff slots are checked for each status kind. Only slots with time remaining are
		// restored through their own Restore method.
		for( int iIndex = 0; iIndex < 4 ; ++iIndex ){
			// 攻撃力
			if( m_attackUpRestTime[ iIndex ] > 0 ){
				RestoreAttackStatus( iIndex );
			}
			// スピード
			if( m_speedUpRestTime[ iIndex ] > 0 ){
				RestoreSpeedStatus( iIndex );
			}
			// モーションスピード
			if( m_motionSpeedUpRestTime[ iIndex ] > 0 ){
				RestoreMotionSpeedStatus( iIndex );
			}
			// 防御力
			if( m_defenceUpRestTime[ iIndex ] > 0 ){
				RestoreDefenceStatus( iIndex );
			}
		}

		// 弾ステータス
		if( m_bulletStatusUprestTime > 0 ){
			// The bullet timer is zeroed before all bullet stats are restored.
			m_bulletStatusUprestTime = 0;
			RestoreBulletScaleFrom();
			RestoreBulletScaleTo();
			RestoreBulletScaleVarTime();
			RestoreBulletColliderSize();
			RestoreBulletSpeed();
			RestoreBulletRapidInterval();
			RestoreBulletRange();
		}

		// 弾ステータス
		if( m_bulletExpStatusUprestTime > 0 ){
			RestoreBulletExp();
		}

		// テクスチャ変更
		if( m_spTextureChangeTime > 0 ){
			// The SP texture timer is cleared and the texture is switched back off.
			m_spTextureChangeTime = 0;
			
			ChangeSPTexture( false );
		}
	}
}
