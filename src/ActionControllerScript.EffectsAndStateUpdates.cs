using System;
using System.Collections.Generic;
using UnityEngine;


public partial class ActionControllerScript : MonoBehaviour
{
	/// <summary>
	/// Creates the effect at joinNode on this unit, then looks in nodeList for a transform whose
	/// GameObject is named like effectName (not joinNode) and, if one is found, reparents the
	/// effect under it. Nothing is created when either name is null or empty. The effect is not
	/// stored here, so the parent link is its only tie afterwards.
	/// </summary>
	private void CreateSaberEffect(string effectName, string joinNode, ref List<Transform> nodeList)
	{
		if (!string.IsNullOrEmpty(effectName) &&
		    !string.IsNullOrEmpty(joinNode))
		{
			EffectObject effect = EffectObject.Create(
				this.gameObject, effectName, joinNode, 1.0f, 1.0f, -1, null);
			if (effect != null)
			{
				// Find returns the first match in list order, so with duplicate names the earliest
				// entry wins; no match gives null and the effect keeps its original parent.
				Transform parentNode = nodeList.Find((trans) =>
				                                {
					if (trans.gameObject.name == effectName)
					{
						return true;
					}
					else
					{
						return false;
					}
				});
				
				if (parentNode != null)
				{
					effect.transform.parent = parentNode;
				}
			}
		}
	}
	
	//-------------------------------------------------------------------------
	//エフェクト再生系関数
	
	//ユニットに使われるエフェクトを先読みしておく
	public static void UnitEffectResourcesLoad(int unitCsvbIndex)
	{
		// Preloads every effect a unit can use so it is fetched before play: the basic shot and
		// vernier effects, then the effects of each SP skill whose id is above zero, then the four
		// saber effects. For example, an m_spSkill_1 of 0 skips that skill entirely.
		UnitParameter unitParam = CsvbManager.UnitParam[unitCsvbIndex];
		
		LoadEffectResources(unitParam.m_bulletEffectPrefabName);
		LoadEffectResources(unitParam.m_hitEffectPrefabName);
		LoadEffectResources(unitParam.m_muzzleEffectPrefabName);
		
		LoadEffectResources(unitParam.m_vernierName);
		LoadEffectResources(unitParam.m_vernierNameE);
		LoadEffectResources(unitParam.m_vernierNameS);
		
		
		if (unitParam.m_spSkill_1 > 0)
		{
			SPSkillParameter spSkill1 = CsvbManager.GetSpSkillParameter(unitParam.m_spSkill_1);
			LoadSpEffectResources(spSkill1, unitParam);
		}

		if (unitParam.m_spSkill_2 > 0)
		{
			SPSkillParameter spSkill2 = CsvbManager.GetSpSkillParameter(unitParam.m_spSkill_2);
			LoadSpEffectResources(spSkill2, unitParam);
		}
		LoadEffectResources(unitParam.m_saberEffect1Name);
		LoadEffectResources(unitParam.m_saberEffect2Name);
		LoadEffectResources(unitParam.m_saberEffect3Name);
		LoadEffectResources(unitParam.m_saberEffect4Name);
	}
	
	private static void LoadEffectResources(string effectName)
	{
		// A name of "0" counts as no effect, the same as null or empty. The returned resource is
		// discarded; the call is made only to fetch it ahead of use.
		if (!string.IsNullOrEmpty(effectName) && effectName != "0")
		{
			EffectManager.GetResource(effectName);
		}
		
	}
	
	private static void LoadSpEffectResources(SPSkillParameter spSkillParam, UnitParameter unitParam)
	{
		// Each SP skill name goes through the unit's replacement word before loading, so one skill
		// row can resolve to a different prefab per unit; e.g. "eff_*_hit" with the word "A" loads
		// "eff_A_hit".
		string tmpName = ReplaceSpEffectNameColor(spSkillParam.m_bulletEffectPrefabName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//特殊技のスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_hitEffectPrefabName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//特殊技のスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_muzzleEffectPrefabName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//特殊技のスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_spWaitEffectName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//特殊技のスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_cutinPrefabName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//特殊技のスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_effectType, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//エフェクトスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_effectType2, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//エフェクトスーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_effectType3, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//エフェクト3スーツ名置き換え
		tmpName = ReplaceSpEffectNameColor(spSkillParam.m_funnelPrefabName, unitParam.m_spSkillEffectNameReplace);
		LoadEffectResources(tmpName);	//ファンネルモデルスーツ名置き換え

		//フレームコマンドで使うエフェクトのロード
		if (!string.IsNullOrEmpty(spSkillParam.m_useFrameCommandName))
		{
			// Effect names taken from frame commands are loaded as written, without the '*'
			// replacement. A missing command list is logged, and loading continues with the funnel
			// names below.
			List<FrameCommand> cmdList = CsvbManager.GetFrameCommandList(spSkillParam.m_useFrameCommandName);
			if (cmdList != null)
			{
				foreach (FrameCommand cmd in cmdList)
				{
					if (!string.IsNullOrEmpty(cmd.m_effectName))
					{
						LoadEffectResources(cmd.m_effectName);
					}
				}
			}
			else
			{
				Debug.LogError(spSkillParam.m_useFrameCommandName + " この指定されたフレームコマンドは存在しません");
			}
		}

		// The funnel node and vernier names are also loaded without replacement.
		LoadEffectResources(spSkillParam.m_funnelAnimNodeName);					//ファンネルノード
		LoadEffectResources(spSkillParam.m_funnelVernierEffectName);			//ファンネルバーニア
	}
	
	public static string ReplaceSpEffectNameColor(string effectPrefabName, string replaceWord)
	{
		// Every '*' is replaced, not just the first; a null or empty replaceWord deletes them,
		// e.g. "a*b*" becomes "aXbX" with "X" and "ab" with null. effectPrefabName must be
		// non-null, since IndexOf is called on it. Names without '*' come back unchanged.
		int index = effectPrefabName.IndexOf("*");
		if (index >= 0)
		{
			if (string.IsNullOrEmpty(replaceWord))
			{
				replaceWord = string.Empty;
			}
			string replaceName = effectPrefabName.Replace('*'.ToString(), replaceWord);
			return replaceName;
		}
		return effectPrefabName;
	}

	
	/// <summary>
	/// Builds SP-skill effects for slot sp_skill_no. Melee bullet types go into m_effectSpSaber and
	/// every other type except Non goes into m_effectSpMuzzle; Non adds nothing. Within each group
	/// there are three routes. "effNone" attaches an empty effect to a resolved node. A frame
	/// command is used when fmcd_name is set and the skill's m_frmdNodeDifferentFlag is 0, or when
	/// the name starts with "fmcd". Otherwise the named effect is created on this unit at
	/// node_name. effect_name must be non-null for StartsWith.
	/// </summary>
	private void AddEffectObjectSp(
		UnitParameter.PhotonBulletType type, int sp_skill_no, string effect_name,
		string fmcd_name, Transform node, string node_name, float speed, float scale, bool is_stay = false)
	{
		// Case order in a C# switch does not affect matching, so the melee cases below are still
		// chosen before default.
		switch (type)
		{
		case UnitParameter.PhotonBulletType.Non:
			break;

		default:
			if (effect_name == "effNone")
			{
				// The node comes from the passed Transform, or else from a deep search by
				// node_name. If neither resolves, the method returns without adding anything, so
				// the list stays shorter for that slot.
				Transform nodeBullet = node;
				if (nodeBullet == null)
				{
					nodeBullet = FindUtilityScript.GetComponentDeep<Transform>(this.transform, node_name);
				}
				if (nodeBullet == null)
				{
					return;
				}
				
				if (string.IsNullOrEmpty(fmcd_name))
				{
					// The list at m_effectSpMuzzle[sp_skill_no] must already exist, because Add is
					// called on it directly.
					m_effectSpMuzzle[sp_skill_no].Add(EffectObject.Create(
						nodeBullet.gameObject, string.Empty, nodeBullet.name, speed, scale, is_stay, sp_skill_no));
				}
				else 
				{
					m_effectSpMuzzle[sp_skill_no].Add(EffectObject.CreateFmcd(
						nodeBullet.gameObject, string.Empty, sp_skill_no));
				}
			}
			// フレームコマンドの指定があるか、エフェクト名がfmcdで始まる場合は、フレームコマンドから再生する
			else if ((!string.IsNullOrEmpty(fmcd_name)
			     	  &&  m_spSkillCSVB[sp_skill_no].m_frmdNodeDifferentFlag == 0) 
			    	|| effect_name.StartsWith("fmcd"))
			{
				Transform nodeBullet = node;
				if (nodeBullet == null)
				{
					nodeBullet = FindUtilityScript.GetComponentDeep<Transform>(this.transform, node_name);
				}
				if (nodeBullet == null)
				{
					return;
				}
				
				m_effectSpMuzzle[sp_skill_no].Add(EffectObject.CreateFmcd(
					nodeBullet.gameObject, fmcd_name, sp_skill_no));
			}
			else
			{
				// This route also covers fmcd_name set with m_frmdNodeDifferentFlag 1. In that
				// case the effect is found by node name, and UpdateEffect plays the separate
				// one-shot object.
				m_effectSpMuzzle[sp_skill_no].Add(EffectObject.Create(
					this.gameObject, effect_name, node_name, speed, scale, is_stay, sp_skill_no));
			}
			break;
			
		// Beam sabers, strikes, throws and arms that fire and return use the same three routes,
		// but they store into m_effectSpSaber, which UpdateEffect loops during close-combat SP
		// actions.
		case UnitParameter.PhotonBulletType.BeamSaber:
		case UnitParameter.PhotonBulletType.Strike:
		case UnitParameter.PhotonBulletType.Throwing:	//スタッガン等
		case UnitParameter.PhotonBulletType.ShootArmAndReturn:
			if (effect_name == "effNone")
			{
				Transform nodeBullet = node;
				if (nodeBullet == null)
				{
					nodeBullet = FindUtilityScript.GetComponentDeep<Transform>(this.transform, node_name);
				}
				if (nodeBullet == null)
				{
					return;
				}
				
				if (string.IsNullOrEmpty(fmcd_name))
				{
					m_effectSpSaber[sp_skill_no].Add(
						EffectObject.Create(
							nodeBullet.gameObject, string.Empty, nodeBullet.name, speed, scale, is_stay, sp_skill_no));
				}
				else 
				{
					m_effectSpSaber[sp_skill_no].Add(
						EffectObject.CreateFmcd(nodeBullet.gameObject, string.Empty, sp_skill_no));
				}
			}
			// フレームコマンドの指定があるか、エフェクト名がfmcdで始まる場合は、フレームコマンドから再生する
			else if ((!string.IsNullOrEmpty(fmcd_name)
			     	 &&  m_spSkillCSVB[sp_skill_no].m_frmdNodeDifferentFlag == 0)
			    || effect_name.StartsWith("fmcd"))
			{
				Transform nodeBullet = node;
				if (nodeBullet == null)
				{
					nodeBullet = FindUtilityScript.GetComponentDeep<Transform>(this.transform, node_name);
				}
				if (nodeBullet == null)
				{
					return;
				}
				
				m_effectSpSaber[sp_skill_no].Add(EffectObject.CreateFmcd(
					nodeBullet.gameObject, fmcd_name, sp_skill_no));
			}
			else
			{
				m_effectSpSaber[sp_skill_no].Add(EffectObject.Create(
					this.gameObject, effect_name, node_name, speed, scale, is_stay, sp_skill_no));
			}
			break;
		}
	}
	
	void UpdateEffect()
	{
		// The SP-full and stun-star loops only play in the Game room state and only during the
		// Action, SPSkill and StrikersBurst mission states.
		if (PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Game)
		{
			switch (MissionManager.Ref.missionState)
			{
			case MissionManager.MissionState.Action:
			case MissionManager.MissionState.SPSkill:
			case MissionManager.MissionState.StrikersBurst:
				//sp Full
				if (CheckSPSkillGaugeisFull())
				{
					m_effectSPFull.PlayLoop(this.transform.position);
				}
				//スタン星
				if (m_isStun)
				{
					m_effectStunStar.PlayLoop(this.transform.position + m_stunStarUpPos);
				}
				break;
			}
		}

		// Verniers play only while the unit is alive, is in no damage animation or only a wince,
		// and is not stepping.
		if (CurrentHitPoint > 0)
		{
			switch (m_currentDamageAnimation)
			{
			case DAMAGE_ANIMATION.NONE:
			case DAMAGE_ANIMATION.WINCE:
			case DAMAGE_ANIMATION.AIR_WINCE:
				if (m_currentMoveState != MOVE_STATE.STEP)
				{
					// Without a MissionManager, the space vernier plays when not dashing and the
					// normal one while dashing.
					if (MissionManager.Ref == null)
					{
						if (!m_isDash)
						{
							EffectObject.PlayAllLoop(m_effectVernierS);
						}
						else
						{
							EffectObject.PlayAllLoop(m_effectVernier);
						}
						
					}
					else 
					{
						// In a mission, verniers play only in space or while dashing, rising or
						// SP-dashing. The space variant is used only in space without a dash. For
						// example, rising on the ground or dashing in space both use
						// m_effectVernier.
						if (PhotonStageManager.Ref.IsSpace || m_isDash || IsRising || m_isSpSkillDash)
						{
							if (PhotonStageManager.Ref.IsSpace && !m_isDash)
							{
								EffectObject.PlayAllLoop(m_effectVernierS);
							}
							else
							{
								EffectObject.PlayAllLoop(m_effectVernier);
							}
						}
						
						m_effectEscape.Stop();
					}
				}
				break;
			}
		}
		// The saber effect loops for as long as a saber arms type is held.
		switch (m_armsType)
		{
		case ActionAiming.ArmsType.Saber:
		case ActionAiming.ArmsType.SaberDouble:
		case ActionAiming.ArmsType.SaberLeft:
			EffectObject.PlayAllLoop(m_effectSaber);
			break;
		}
		
		if (CurrentMoveState == MOVE_STATE.SP_ACTION)
		{
			//近接開始で右腕ビーム剣エフェクト
			if ((m_effectSpSaber[m_currentSpSkillIndex] != null) &&
			    (m_effectSpSaber[m_currentSpSkillIndex].Count > 0) &&
				SPSkillCSVB.m_muzzleOption1 == 4 &&
			    IsCloseCombatStart())
			{
				for (int n = 0; n < m_effectSpSaber[m_currentSpSkillIndex].Count; n++)
				{
					if (!string.IsNullOrEmpty(SPSkillCSVB.m_muzzleEffectPrefabName))
					{
						// When a muzzle prefab is set, m_unuse_muzzleNodeNo is 1-based and -1
						// disables skipping. With No 2 and Count 3, indices 1 to 3 are skipped;
						// with Count 0 the upper bound is below the lower one, so nothing is
						// skipped.
						if(SPSkillCSVB.m_unuse_muzzleNodeNo != -1)
						{
							//使用しないノードの範囲は再生しない
							if(n >= SPSkillCSVB.m_unuse_muzzleNodeNo -1 && n <= SPSkillCSVB.m_unuse_muzzleNodeNo -1 + SPSkillCSVB.m_unuse_muzzleNodeCount -1)
							{
								continue;
							}
						}
						
						//再生時間を過ぎたら再生しない
						if(m_spActionTime > SPSkillCSVB.m_muzzleEffectTime)
						{
							continue;
						}
					}

					//拡大処理中は再生しない
					if(m_effectSpSaber[m_currentSpSkillIndex][n].m_jointNode.localScale.z < 1.0f)
					{
						continue;
					}

					m_effectSpSaber[m_currentSpSkillIndex][n].PlayLoop();
				}
				
				//斬撃スーツの別ノード再生処理
				if (SPSkillCSVB.m_frmdNodeDifferentFlag == 1 &&
					m_isFirstTimeEffect == false)
				{
					if (m_frmdNodeDifferentSpEffectObject[m_currentSpSkillIndex] != null)
					{
						m_frmdNodeDifferentSpEffectObject[m_currentSpSkillIndex].PlayOneShot();
					}
					
					m_isFirstTimeEffect = true;
				}

			}
		}
		
		PartsEffectTask();
		
		// Drops the reference once that bullet reports itself disabled, so the field holds only an
		// active bullet.
		if (m_expDamageBullet != null)
		{
			if (!m_expDamageBullet.GetEnabled())
			{
				m_expDamageBullet = null;
			}
		}
		
		// The SP loop effect of the current slot is refreshed each call while
		// m_isPlaySpSkillLoopEffect is set.
		if (m_isPlaySpSkillLoopEffect && m_effectType3[m_currentSpSkillIndex] != null)
		{
			m_effectType3[m_currentSpSkillIndex].PlayLoop();
		}
	}
	//ダメージエフェクトを再生
	public EffectObject DamageEffect(Transform trans)
	{
		// Uses SaberMotion.None, so the Animator's SlashType is left as it is.
		return this.DamageEffect(trans.position, trans.rotation, UnitParameter.SaberMotion.None);
	}
	
	public EffectObject DamageEffect(Vector3 position, Quaternion rotation, UnitParameter.SaberMotion saberMotion)
	{
		// PlayForceOneShot may return null. In that case nothing is placed, and null is passed
		// back to the caller.
		EffectObject effect = EffectObject.PlayForceOneShot(m_effectDamage);
		if (effect != null)
		{
			effect.ObjectTransform.position = new Vector3(position.x, position.y, position.z);
			effect.ObjectTransform.rotation = new Quaternion(rotation.x, rotation.y, rotation.z, rotation.w);
			// SlashType is set to the enum's integer value only for V, H and F; any other motion
			// leaves it unset.
			switch (saberMotion)
			{
			case UnitParameter.SaberMotion.V:
				effect.SetAnimatorIntParameter("SlashType", (int)saberMotion);
				break;
			case UnitParameter.SaberMotion.H:
				effect.SetAnimatorIntParameter("SlashType", (int)saberMotion);
				break;
			case UnitParameter.SaberMotion.F:
				effect.SetAnimatorIntParameter("SlashType", (int)saberMotion);
				break;
			}
		}
		return effect;
	}
	
	public EffectObject DamageEffect(Vector3 position, Quaternion rotation, Vector3 scale, UnitParameter.SaberMotion saberMotion)
	{
		// The scale is applied after position, rotation and SlashType have been set by the
		// three-argument overload.
		EffectObject effect = this.DamageEffect(position, rotation, saberMotion);
		effect.ObjectTransform.localScale = scale;
		return effect;
	}
	//特殊ダメージエフェクトを再生
	public EffectObject DamageEffectSP(Transform trans)
	{
		return this.DamageEffectSP(trans.position, trans.rotation);
	}
	
	public EffectObject DamageEffectSP(Vector3 position, Quaternion rotation)
	{
		// The damage effect is chosen by the current SP skill slot, so m_currentSpSkillIndex must
		// index m_effectDamageSP.
		EffectObject effect = EffectObject.PlayForceOneShot(m_effectDamageSP[m_currentSpSkillIndex]);
		if (effect != null)
		{
			effect.ObjectTransform.position = new Vector3(position.x, position.y, position.z);
			effect.ObjectTransform.rotation = new Quaternion(rotation.x, rotation.y, rotation.z, rotation.w);
		}
		
		return effect;
	}
	
	public EffectObject DamageEffectSP(Vector3 position, Quaternion rotation, Vector3 scale)
	{
		// This matches the two-argument overload, except that the scale is also set inside the
		// null check.
		EffectObject effect = EffectObject.PlayForceOneShot(m_effectDamageSP[m_currentSpSkillIndex]);
		if (effect != null)
		{
			effect.ObjectTransform.position = new Vector3(position.x, position.y, position.z);
			effect.ObjectTransform.rotation = new Quaternion(rotation.x, rotation.y, rotation.z, rotation.w);
			effect.ObjectTransform.localScale = scale;
		}

		return effect;
	}

	//EXP-S爆発エフェクトを再生
	public void PlayBlastHitEffect(Vector3 pos)
	{
		// The blast effect plays at the given point, and SE_EXP_S plays on the Damage track.
		m_effectBlastHit.PlayOneShot(pos);
		this.PlaySE(SeTrackId.Damage, "SE_EXP_S");
	}

	//機体サイズによって、エフェクトサイズに違いをだす
	private float EffectSize(UnitParameter.Size size)
	{
		float val = 1.0f;
		// SS and S share ActionConstData[77], M uses [78], and L and LL share [79]. Any other size
		// keeps the default of 1.0.
		switch (size)
		{
		case UnitParameter.Size.SS:
			val = CsvbManager.ActionConstData[77].m_valueF;
			break;
		case UnitParameter.Size.S:
			val = CsvbManager.ActionConstData[77].m_valueF;
			break;
		case UnitParameter.Size.M:
			val = CsvbManager.ActionConstData[78].m_valueF;
			break;
		case UnitParameter.Size.L:
			val = CsvbManager.ActionConstData[79].m_valueF;
			break;
		case UnitParameter.Size.LL:
			val = CsvbManager.ActionConstData[79].m_valueF;
			break;
		}

		return val;
	}

	
	
	
	private void HoldUpdate()
	{
	    // A target whose controller is disabled or is a ghost is dropped, so the firing rules
	    // below treat the unit as having no target.
	    if (m_shotTarget != null && m_shotTarget.GetComponent<ActionControllerScript>() != null)
	    {
	        if (!m_shotTarget.GetComponent<ActionControllerScript>().enabled ||
	            m_shotTarget.GetComponent<ActionControllerScript>().IsGhost)
	        {
	            m_shotTarget = null;
	        }
	    }
        
        // The fire timer runs on game time scaled by TimeScale, and only while firing is active
        // and not reserved.
        if (m_isFire && !m_isReserveFire)
        {
            m_fireTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;


            if (m_shotTarget == null)
            {
                // With no target, firing stays on in APPEAR, RETREAT, RUN and UNMOVED. In STAY it
                // stops once the timer reaches the ActionConstData[5] limit. Any other state stops
                // it at once.
                switch (CurrentMoveState)
                {
                    case MOVE_STATE.APPEAR:
                    case MOVE_STATE.RETREAT:
                    case MOVE_STATE.RUN:
                    case MOVE_STATE.UNMOVED:
                        break;
                    case MOVE_STATE.STAY:
                        if (m_fireTime >= CsvbManager.ActionConstData[5].m_valueF)
                        {
                            SetFireOff();
                        }
                        break;
                    default:
                        SetFireOff();
                        break;
                }
            }
            else
            { 
                // With a target, states not listed here, such as JUMP, keep firing. APPEAR,
                // RETREAT, STAY and UNMOVED also keep it.
                switch (CurrentMoveState)
                {
                    case MOVE_STATE.APPEAR:
                    case MOVE_STATE.RETREAT:
                    case MOVE_STATE.STAY:
                    case MOVE_STATE.UNMOVED:
                        break;
                    case MOVE_STATE.DASH:
                        // While dashing, keep-aiming stops fire at once; otherwise it stops at the
                        // time limit.
                        if (StorageData.m_keepAiming)
                        {
                            SetFireOff();
                        }
                        else if (m_fireTime >= CsvbManager.ActionConstData[5].m_valueF)
                        {
                            SetFireOff();
                        }
                        break;
                    case MOVE_STATE.RUN:
                    case MOVE_STATE.STEP:
                        // While running or stepping, keep-aiming holds the fire; without it, fire
                        // stops at the time limit.
                        if (!StorageData.m_keepAiming && m_fireTime >= CsvbManager.ActionConstData[5].m_valueF)
                        {
                            SetFireOff();
                        }
                        break;
                }
            }
        }
	}
	
	private void DownValueUpdate()
	{
		bool isDownState;
		
		// During StrikersBurst the method returns early, so neither the down value nor the
		// invincibility timer advances.
		switch(MissionManager.Ref.missionState)
		{
		case MissionManager.MissionState.StrikersBurst:
			return;
		}
		 
		isDownState = GetIsDownState();
	 
		// Down value recovers only while the unit is not downed, is not stunned and has some down
		// value.
		if (!isDownState && m_currentDownValue > 0.0f && !m_isStun)
		{
		    if(this.IsBossHpFixed == false)
			{
				//期間経過で無条件にダウン値を下げる
				if (this.m_rankClearDownValueCurrentTime >= this.m_rankClearDownValueTime)
				{
					this.m_currentDownValue = 0.0f;
					this.m_rankClearDownValueCurrentTime = 0.0f;
				}
				else 
				{
					this.m_rankClearDownValueCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				}
			}
			else
			{
				// For units with fixed boss HP, nothing recovers unless m_decreaseDownValue is
				// positive. After the wait, the value falls by one unit per m_decreaseDownValue
				// seconds: 2.0 gives 0.5 per second, clamped at zero. This timer is not reset, so
				// the decay continues every call until zero.
				if(m_csvbUnitParameterEx.m_decreaseDownValue > 0.0f)
				{
					if (this.m_rankClearDownValueCurrentTime >= this.m_rankClearDownValueTime)
					{
						m_currentDownValue -= Time.deltaTime  * GlobalGameTimeManager.Instance.TimeScale/m_csvbUnitParameterEx.m_decreaseDownValue;
						if(m_currentDownValue < 0.0f)
							m_currentDownValue = 0.0f;
					}
					else 
					{
						this.m_rankClearDownValueCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
					}
				}
			}
		}
		 
		// A negative m_currentMatchlessTime pauses the countdown. Reaching m_matchlessTime clears
		// invincibility and its invalid flag together.
		if (this.m_isMatchless && this.m_currentMatchlessTime >= 0)
		{
		    //無敵時間を過ぎたら解除
			if (this.m_currentMatchlessTime >= this.m_matchlessTime)
			{
				this.m_isMatchless = false;
				this.m_currentMatchlessTime = 0.0f;
				this.m_isSetMatchlessInvalid = false;
			}
			else 
			{
				this.m_currentMatchlessTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			}
		}
	}
	
	private void UIUpdate()
	{
		// The gauge count and HP bar are frozen while a SpecialPause exists and is paused.
		if (SpecialPause.Ref == null || SpecialPause.Ref.IsPause == false)
		{
			UpdateSPSkillGaugeUpTimeCount();
			
			
			// Unity's bool conversion also treats a destroyed Image as false. The fill is the HP
			// ratio, e.g. 300 of 1200 gives 0.25.
			if (m_hitpointGauge != null && m_hitpointGauge)
			{
				m_hitpointGauge.fillAmount = (float)m_currentHitPoint / (float)m_maxHitPoint;
			}
		}
	}

	
	private void AppearUpdate()
	{
		// While the timer runs, SetMatchless(10.0f) is renewed every call, so the unit stays
		// invincible throughout its appearance.
		if (m_unmovedTimer > 0.0f)
		{
			m_unmovedTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			SetMatchless(10.0f);
		}
		
		// This also runs on the same call in which the timer crosses zero. It restores the model
		// scale, ends invincibility with SetMatchless(-1.0f) and hands over to STAY.
		if (m_unmovedTimer <= 0.0f) 
		{
			//モデルサイズを戻す
			if (m_rootNode != null)
			{
				m_rootNode.localScale = Vector3.one;
			}
			
			SetMatchless(-1.0f);
			m_currentMoveState = MOVE_STATE.STAY;
			StopMove();
		}
	}

	void RetreatUpdate()
	{
		// Invincibility is renewed on every call, even after the timer has expired.
		SetMatchless(100.0f);
		
		if (m_unmovedTimer > 0.0f)
		{
			m_unmovedTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
		
		if (this.m_unmovedTimer <= 0.0f)
		{
			//モデルサイズを0にする
			if (m_rootNode != null)
			{
				m_rootNode.localScale = Vector3.zero;
			}
			
			// Once the timer ends, the model is shrunk to zero and made a ghost. The clear
			// sequence starts only when this was the last enemy and the unit is a boss or an
			// enemy-side unit.
			ForceGhost();
			
			if (MissionManager.Ref.CheckClearLastEnemy())
			{
				if (isBoss || m_photonSetType == PhotonSetType.Enemy)
				{
					ClearProcess.Ref.WaitStart();
				}
			}
		}
	}

	void UnmovedUpdate()
	{
		if (m_unmovedTimer > 0.0f)
		{
			m_unmovedTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
		
		// At expiry, guarding ends and movement stops. m_unmovedTime is also zeroed.
		if (this.m_unmovedTimer <= 0.0f)
		{
			m_unmovedTime = 0.0f;
			m_isGuard = false;
			StopMove();
		}
	}
	
	private void StayUpdate()
	{
		// Standing still counts neither as touching a jump obstacle nor as being stuck, so both
		// timers restart.
		JumpCheckReset();
		MoveErrorReset();
		
		if (IsGrounded)
		{
			m_moveDirection = Vector3.zero;
			
			// The jump flag is cleared only when no jump velocity is pending, so a jump just
			// requested is not cancelled on its first grounded frame.
			if (m_tmpJumpDirection == Vector3.zero)
			{
				m_isJump = false;
				
				if (!m_animatorNone)
				{
					m_animator.SetBool("Jump", false);
				}
			}
			
			if (!m_animatorNone)
			{
		    	m_currentAnimSpeed = 0.0f;
		    	float animSpeed = m_currentAnimSpeed;
	            
				// In space, a position with no room info drives the Speed parameter to 2.0 instead
				// of 0. The value is damped over m_transitionTime.
				if(PhotonStageManager.Ref.IsSpace) {
			        if(PhotonStageManager.Ref.GetRoomInfo(transform.position) == null)
			        {
			            animSpeed = 2.0f;
			        }
			    }
			    m_animator.SetFloat("Speed", animSpeed, m_transitionTime, Time.deltaTime);
			}
			
			m_isRun = false;
		}
		else if (m_moveDirection.y < -m_gravity * Time.deltaTime * 10.0f * GlobalGameTimeManager.Instance.TimeScale)
		{
			if (!m_animatorNone)
			{
				m_animator.SetBool("Jump", true);
			}
			
			m_isJump = true;
			m_tmpJumpDirection = Vector3.zero;
		}
	}
	
	private void PlaySeMoveing()
	{
		//SE制御
		string seName = m_csvbUnitParameter.m_seMoveGround;
		
		if (PhotonStageManager.Ref.IsSpace)
		{
			seName = m_csvbUnitParameter.m_seMoveSpace;
		}
		
		bool isReady = false;
		
		// A negative length from move track 1 for this SE is taken as ready, and in that case the
		// SE is played on this call.
		if (m_seTracks[1].GetLength(seName) < 0)
		{
			isReady = true;
		}
		
		float currentTime = UtilityScript.AnimatorGetNormalizeLoopTime(m_animator, 0);
		
		//Move,Hoverアニメーション中のみ
		if (UtilityScript.AnimatorCheckStateName(m_animator, "Move", 0) ||
		    UtilityScript.AnimatorCheckStateName(m_animator, "Hover", 0))
		{
			if (isReady)
			{
				PlaySE(SeTrackId.Move, seName);
			}
			else if (currentTime >= 0.078f && currentTime < 0.578f && !m_isSecondFootSound)
			{
				PlaySE(SeTrackId.Move, seName);
				m_isSecondFootSound = true;
			}
			else if (currentTime >= 0.578f && m_isSecondFootSound)
			{
				PlaySE(SeTrackId.Move, seName);
				m_isSecondFootSound = false;
			}
		}
	}

	private void MoveErrorReset()
	{
		m_movePositionSave = Vector3.zero;
		m_moveErrorTime = 0.0f;
	}
    
    /// <summary>
    /// Returns true only when the unit has stood on one spot for m_jumpStartTime and a same-team
    /// unit is close enough to jump over. Unity's Vector3 == compares approximately, so tiny drift
    /// still counts as standing still. Any real movement saves the new spot and restarts the timer.
    /// </summary>
    private bool MoveErrorCheck()
	{
        if(m_movePositionSave == this.transform.position)
        {
            m_moveErrorTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
            
            if(m_moveErrorTime >= m_jumpStartTime)
            {
                List<ActionControllerScript> checkList;

                if (this.IsPlayerTeam)
                {
                    checkList = MissionManager.Ref.PlayersList;
                }
                else 
                {
                    checkList = MissionManager.Ref.EnemysList;
                }

                // After the wait has passed with no neighbour close by, the timer keeps growing
                // and this scan repeats on every call.
                foreach(ActionControllerScript checkScript in checkList)
				{
					if(checkScript.IsGhost == true) continue;
					if(checkScript.gameObject.GetInstanceID() == this.gameObject.GetInstanceID())continue;
                    
					Vector3 distance = this.transform.position - checkScript.transform.position;
					float dist = distance.magnitude;
                    
                    // The gap is measured between collider surfaces, not centres: 3.0 apart with
                    // radii 1.0 and 1.2 gives 0.8, which is then compared with speedLowestVal.
                    dist -= this.CharacterColliderRadius + checkScript.CharacterColliderRadius;
					
					if(dist <= speedLowestVal)
					{
						JumpRequest(checkScript.collider);
						
                        //動けてないチェック
                        m_movePositionSave = this.transform.position;
                        m_moveErrorTime = 0.0f;
                        return true;
					}
                }
            }
        }
        else 
		{
			//動けてないチェック
			m_movePositionSave = this.transform.position;
			m_moveErrorTime = 0.0f;
		}
        
        return false;
	}
	
	private void MoveUpdate()
	{
		//動けてないチェック
		if(MoveErrorCheck())
		{
			MoveErrorReset();
			return;
		}

		if(!IsGrounded == true)
		{
			// Unlike StayUpdate, this threshold does not use deltaTime. Passing it flags a jump
			// and returns before any horizontal input is added.
			if (m_moveDirection.y < -m_gravity * 0.2f * GlobalGameTimeManager.Instance.TimeScale)
			{
				if (!m_animatorNone)
				{
					m_animator.SetBool("Jump", true);
				}
				
				m_isJump = true;
				m_tmpJumpDirection = Vector3.zero;
				return;
			}
			else if (!m_isGravity && !m_isJump)
			{
				RaycastHit hit;
				// Gravity is switched on only when the ground below, on the Map, Obstacle or Hill
				// Obstacle layers within 1000 units, is at least 2 units down. Smaller drops are
				// left to the grounded check.
				int mask = LayerMask.GetMask(new string[] { "Map", "Obstacle", "Hill Obstacle" });
				if (Physics.Raycast(this.transform.position, Vector3.down, out hit, 1000.0f, mask) &&
					hit.distance >= 2.0f)
				{
					m_isGravity = true;
				}
			}
		}
		
		//落下中は水平移動を止める
		if (m_isGravity && !IsGrounded)
		{
			m_moveDirection.x = m_moveDirection.z = 0.0f;
		}
		else 
		{
			m_moveDirection = Vector3.zero;
		}
		
		if (m_tmpJumpDirection == Vector3.zero)
		{
			m_isJump = false;
		
			if (!m_animatorNone)
			{
				m_animator.SetBool("Jump", false);
			}
		}
		
		PlaySeMoveing();
		// JumpCheck may call JumpRequest, which zeroes m_tmpMoveDirection. On a jump frame the
		// addition below then adds nothing horizontal.
		JumpCheck();
		
		m_moveDirection += m_tmpMoveDirection;
	}
	
	private void JumpCheckReset()
	{
		m_jumpTouchObjTime = 0.0f;
	}
	
	//ジャンプ物体をチェック
	private void JumpCheck()
	{
		// The save data setting turns automatic obstacle jumping off completely.
		if(!StorageData.saveData.m_appData.m_enableJump)
		{
			return;
		}

		int mask = 1 << LayerMask.NameToLayer("Hill Obstacle");
		RaycastHit hit;
		// Casts 1 unit forward from 0.2 above the unit's position, hitting only the Hill Obstacle
		// layer. The hit collider's parent must carry a PhotonStageObject marked m_jumpOver.
		if (Physics.Raycast(this.transform.position + new Vector3(0.0f, 0.2f, 0.0f), this.transform.forward, out hit, 1.0f, mask))
		{
			Transform trans = hit.collider.transform.parent;

            if (trans != null)
            {
                PhotonStageObject stageObject = trans.GetComponent<PhotonStageObject>();

                if (stageObject != null && stageObject.m_jumpOver)
                {
                    // Contact has to last m_jumpStartTime before a jump. The early return keeps
                    // the timer, while any call without a qualifying hit falls through to the
                    // reset below.
                    if (m_jumpTouchObjTime < m_jumpStartTime)
                    {
                        m_jumpTouchObjTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
                        return;
                    }

                    JumpRequest(hit.collider);
                }
            }			
		}
		
		JumpCheckReset();
	}
	
	private void JumpRequest(Collider collider)
	{
		// The jump target is the world-space top of the collider's bounds, not its height above
		// the unit. With no collider found, the target height is 0.
		CurrentMoveState = MOVE_STATE.JUMP;
		Vector3 height = Vector3.zero;
		
		//ジャンプ物体の高さを調べる
		Collider col = collider.GetComponent<Collider>();
		if (col != null)
		{
			height = col.bounds.max;
		}
		if (!m_animatorNone)
		{
			m_animator.SetBool("Jump", true);
		}
		
		m_isJump = true;
		m_tmpJumpDirection = Vector3.zero;
		// This is the launch speed that rises by the target height plus 0.6 in one second under
		// m_gravity, using d/t + g·t/2 with t = 1. A top at 3.4 with gravity 20 gives 4 + 10 = 14.
		m_tmpJumpDirection.y = (height.y + 0.6f) / 1.0f + 0.5f * m_gravity * 1.0f;
		m_moveDirection += m_tmpJumpDirection;
		// Clearing the pending horizontal input stops MoveUpdate from adding it on the jump frame.
		m_tmpMoveDirection = Vector3.zero;
	}

	private void DashUpdate()
	{
		//動けてないチェック
		if(MoveErrorCheck())
		{
			MoveErrorReset();
			return;
		}

		// On the ground, leftover motion and the jump flag are cleared; in the air, any pending
		// jump velocity is dropped. DashControl then sets the dash movement.
		if (IsGrounded)
		{
			m_moveDirection = Vector3.zero;
			m_isJump = false;
		}
		else 
		{
			m_tmpJumpDirection = Vector3.zero;
		}
		
		DashControl();
	}

	void StepUpdate()
	{
		// A step counts neither as being stuck nor as obstacle contact, so both timers restart
		// before StepControl runs.
		JumpCheckReset();
		MoveErrorReset();
		
		if (IsGrounded)
		{
			m_moveDirection = Vector3.zero;
			m_isJump = false;
		}
		else 
		{
			m_tmpJumpDirection = Vector3.zero;
		}
		
		StepControl();
	}
}
