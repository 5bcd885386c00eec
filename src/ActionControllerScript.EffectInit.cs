/*
 * Builds the combat visual effects for one unit from its model's named child nodes and from the
 * unit and special-skill tables, or, in preload mode, only fetches them. With initResourcesLoad
 * true most branches call EffectManager.GetResource; with it false they create EffectObject
 * instances and store them in this partial class's fields and lists. One pass over the sorted
 * child transforms attaches thruster, cut-in, muzzle, melee and collision effects by node name,
 * and records which muzzle nodes the normal weapon used. Later steps reuse those nodes for skills,
 * derive shot counts and pool sizes, and size the hit-effect pools from them, so the steps must
 * stay in this order. Much of the per-node and pool work is skipped when MissionManager.Ref is
 * null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public partial class ActionControllerScript : MonoBehaviour
{
	#region EffectInit
	/// <summary>
	/// Called with true, it warms the resource cache and leaves most effect fields untouched;
	/// called with false, it builds the effect objects. Counters such as m_slashCount,
	/// m_bulletCount and m_bulletCountSp are recomputed in both modes, and m_spSkillNum itself can
	/// be set to zero.
	/// </summary>
	private void EffectInit(bool initResourcesLoad = false)
	{
		int i;
		// Per-skill flag: while it is true, a rapid-fire skill's bullet pool is multiplied by its
		// rapid time. It is cleared for skills whose m_muzzleOption2 is 1. The array is sized by
		// g_spSkillNum, while the loops below run to m_spSkillNum.
		bool[] spPoolMayMultiply = new bool[g_spSkillNum];
		for (i = 0; i < spPoolMayMultiply.Length; i++)
		{
			spPoolMayMultiply[i] = true;
		}
		// GetComponentsInChildren also returns this transform itself, and by default only active
		// descendants, so inactive nodes get no effects.
		Transform[] children = base.transform.GetComponentsInChildren<Transform>();
		List<Transform> sortedChildren = new List<Transform>();
		foreach (Transform child in children)
		{
			sortedChildren.Add(child);
		}
		// Sorting by name fixes the order in which effects are appended to the lists. The
		// comparison is textual, so Ef_muzzle_10 comes before Ef_muzzle_2.
		sortedChildren.Sort((Transform a, Transform b) => string.Compare(a.gameObject.name, b.gameObject.name));
		// Names of nodes that received a normal muzzle or saber effect. The second pass uses them
		// for skills that have no node range of their own.
		List<string> muzzleNodeNames = new List<string>();
		int muzzleEffectCount = 0;
		foreach (Transform node in sortedChildren)
		{
			// Thruster nodes get their effects here, and the continue statements stop them from
			// reaching the muzzle, collision or skill checks below.
			if (node.name.StartsWith("Ef_vernier_"))
			{
				// stageType is 0 on ground and 1 otherwise; both switch arms create the effect the
				// same way, at unit scale.
				int stageType = 1;
				if (PhotonStageManager.Ref.IsGround)
				{
					stageType = 0;
				}
				else if (PhotonStageManager.Ref.IsSpace)
				{
					stageType = 1;
				}
				Vector3 localScale = Vector3.one;
				// Fallback effect name used when the unit table gives none; the space and mission
				// variants fall back to the same name.
				string vernierName = "Eff224";
				if (!string.IsNullOrEmpty(UnitParameter.m_vernierName))
				{
					vernierName = UnitParameter.m_vernierName;
				}
				if (initResourcesLoad)
				{
					EffectManager.GetResource(vernierName);
				}
				else
				{
					switch (stageType)
					{
					case 0:
						localScale.Set(1f, 1f, 1f);
						m_effectVernier.Add(EffectObject.Create(base.gameObject, vernierName, node.name, 1f, localScale));
						break;
					case 1:
						localScale.Set(1f, 1f, 1f);
						m_effectVernier.Add(EffectObject.Create(base.gameObject, vernierName, node.name, 1f, localScale));
						break;
					}
				}
				// The space variant is built in space stages, and also whenever there is no
				// MissionManager, whatever the stage.
				if (PhotonStageManager.Ref.IsSpace || MissionManager.Ref == null)
				{
					vernierName = "Eff224";
					if (!string.IsNullOrEmpty(UnitParameter.m_vernierNameS))
					{
						vernierName = UnitParameter.m_vernierNameS;
					}
					if (initResourcesLoad)
					{
						EffectManager.GetResource(vernierName);
					}
					else
					{
						localScale.Set(1f, 1f, 1f);
						m_effectVernierS.Add(EffectObject.Create(base.gameObject, vernierName, node.name, 1f, localScale));
					}
				}
				// Without a MissionManager the mission variant is skipped.
				if (MissionManager.Ref == null)
				{
					continue;
				}
				vernierName = "Eff224";
				if (!string.IsNullOrEmpty(UnitParameter.m_vernierNameE))
				{
					vernierName = UnitParameter.m_vernierNameE;
				}
				if (initResourcesLoad)
				{
					EffectManager.GetResource(vernierName);
				}
				else
				{
					localScale.Set(1f, 1f, 1f);
					m_effectVernierE.Add(EffectObject.Create(base.gameObject, vernierName, node.name, 1f, localScale));
				}
				continue;
			}
			// Each skill whose cut-in node name equals this node, and which has a cut-in prefab,
			// gets its cut-in effect on the SPLayer layer. m_effectCutinEffect is a single field,
			// so when several skills match, the last one in skill order is kept.
			if (MissionManager.Ref != null)
			{
				for (int j = 0; j < m_spSkillNum; j++)
				{
					if (!(node.name != m_spSkillCSVB[j].m_cutinNodeName) && !string.IsNullOrEmpty(m_spSkillCSVB[j].m_cutinPrefabName))
					{
						if (initResourcesLoad)
						{
							EffectManager.GetResource(m_spSkillCSVB[j].m_cutinPrefabName);
						}
						else
						{
							m_effectCutinEffect = EffectObject.Create(base.gameObject, m_spSkillCSVB[j].m_cutinPrefabName, node.name, 1f, 1f, -1);
							m_effectCutinEffect.ChangeLayerObjectTransform("SPLayer");
						}
					}
				}
			}
			switch (m_armsType)
			{
			// Unlike the ranged arm below, the saber arms run without a MissionManager.
			case ActionAiming.ArmsType.Saber:
			case ActionAiming.ArmsType.SaberDouble:
			case ActionAiming.ArmsType.SaberLeft:
				// A missing or "0" prefab name ends this node's processing: the continue leaves
				// the switch and goes to the next node, so the collision and skill muzzle setup
				// below is never reached.
				if (string.IsNullOrEmpty(m_csvbUnitParameter.m_muzzleEffectPrefabName) || !(m_csvbUnitParameter.m_muzzleEffectPrefabName != "0"))
				{
					continue;
				}
				// In preload mode the prefab is fetched once for every node visited, not only for
				// the matching Ef_sfx_ nodes.
				if (initResourcesLoad)
				{
					EffectManager.GetResource(m_csvbUnitParameter.m_muzzleEffectPrefabName);
				}
				else if (node.name.StartsWith("Ef_sfx_"))
				{
					// The suffix is parsed without a guard, so an Ef_sfx_ node needs a numeric
					// suffix. A node is used when its number lies in [m_muzzleNodeNo,
					// m_muzzleNodeNo + m_muzzleNodeCount), and a negative count removes the upper
					// bound. Example: No 2 and Count 3 accept 2, 3 and 4.
					int sfxNo = int.Parse(node.name.Substring("Ef_sfx_".Length));
					if (sfxNo >= m_csvbUnitParameter.m_muzzleNodeNo && (m_csvbUnitParameter.m_muzzleNodeCount < 0 || sfxNo < m_csvbUnitParameter.m_muzzleNodeNo + m_csvbUnitParameter.m_muzzleNodeCount))
					{
						m_effectSaber.Add(EffectObject.Create(base.gameObject, m_csvbUnitParameter.m_muzzleEffectPrefabName, node.name, m_csvbUnitParameter.m_muzzleEffectSpeed));
						muzzleEffectCount++;
						muzzleNodeNames.Add(node.name);
					}
				}
				break;
			default:
				// Ranged muzzle effects need a MissionManager; the saber arms above do not.
				if (MissionManager.Ref == null)
				{
					continue;
				}
				if (string.IsNullOrEmpty(m_csvbUnitParameter.m_muzzleEffectPrefabName) || !(m_csvbUnitParameter.m_muzzleEffectPrefabName != "0"))
				{
					continue;
				}
				if (initResourcesLoad)
				{
					EffectManager.GetResource(m_csvbUnitParameter.m_muzzleEffectPrefabName);
				}
				else if (node.name.StartsWith("Ef_muzzle_"))
				{
					// A non-numeric suffix leaves -1, which fails the range test unless
					// m_muzzleNodeNo is negative.
					int muzzleNo = -1;
					try
					{
						muzzleNo = int.Parse(node.name.Substring("Ef_muzzle_".Length));
					}
					catch
					{
					}
					if (muzzleNo >= m_csvbUnitParameter.m_muzzleNodeNo && (m_csvbUnitParameter.m_muzzleNodeCount < 0 || muzzleNo < m_csvbUnitParameter.m_muzzleNodeNo + m_csvbUnitParameter.m_muzzleNodeCount))
					{
						m_effectMuzzle.Add(EffectObject.Create(base.gameObject, m_csvbUnitParameter.m_muzzleEffectPrefabName, node.name, m_csvbUnitParameter.m_muzzleEffectSpeed));
						muzzleEffectCount++;
						muzzleNodeNames.Add(node.name);
					}
				}
				break;
			}
			// Collision and skill muzzle setup need a MissionManager, whichever arms branch ran
			// above.
			if (MissionManager.Ref == null)
			{
				continue;
			}
			// Collision nodes are collected only when m_collisionNodeNo is not negative, using the
			// same half-open range rule as muzzles. m_colShotCount later raises the unit's bullet
			// pool size.
			if (node.name.StartsWith("Ef_col_"))
			{
				int colNo = int.Parse(node.name.Substring("Ef_col_".Length));
				if (m_csvbUnitParameter.m_collisionNodeNo >= 0 && colNo >= m_csvbUnitParameter.m_collisionNodeNo && (m_csvbUnitParameter.m_collisionNodeCount < 0 || colNo < m_csvbUnitParameter.m_collisionNodeNo + m_csvbUnitParameter.m_collisionNodeCount))
				{
					m_collisionNodeList.Add(node);
					m_colShotCount++;
				}
			}
			// An enemy whose AI has both charge times negative gets no special skills. Once any
			// node reaches this point, m_spSkillNum itself is set to 0, which also empties every
			// later skill loop in this method.
			bool hasSpCharge = true;
			if (IsEnemy && GetPilotEnemy.AiParam.m_SpChargeTime < 0f && GetPilotEnemy.AiParam.m_Sp2ChargeTime < 0f)
			{
				hasSpCharge = false;
			}
			if (!hasSpCharge)
			{
				m_spSkillNum = 0;
			}
			// For each skill, the bullet type decides how muzzle nodes are matched: ranged types
			// use Ef_muzzle_ nodes, the melee group uses Ef_sfx_ nodes, and Non creates nothing. A
			// skill with m_muzzleNodeName set uses only that exact node instead.
			for (int k = 0; k < m_spSkillNum; k++)
			{
				string spMuzzleEffectName = m_spSkillCSVB[k].m_muzzleEffectPrefabName;
				switch ((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType)
				{
				case UnitParameter.PhotonBulletType.Non:
					break;
				default:
					if (string.IsNullOrEmpty(spMuzzleEffectName) || !(spMuzzleEffectName != "0"))
					{
						break;
					}
					// Before they are loaded or created, skill effect names pass through
					// ReplaceSpEffectNameColor with the unit's replacement setting.
					spMuzzleEffectName = ReplaceSpEffectNameColor(spMuzzleEffectName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
					if (initResourcesLoad)
					{
						EffectManager.GetResource(spMuzzleEffectName);
						break;
					}
					if (!string.IsNullOrEmpty(m_spSkillCSVB[k].m_muzzleNodeName))
					{
						if (!(node.name == m_spSkillCSVB[k].m_muzzleNodeName))
						{
							break;
						}
						// When m_rapidNumEffectFlag is nonzero, m_rapidTime effects are added to
						// the same node with is_stay set. Example: an m_rapidTime of 3 puts three
						// effects on that node.
						if (m_spSkillCSVB[k].m_rapidNumEffectFlag == 0)
						{
							AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale);
						}
						else
						{
							for (int num6 = 0; num6 < m_spSkillCSVB[k].m_rapidTime; num6++)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale, is_stay: true);
							}
						}
						break;
					}
					if (node.name.StartsWith("Ef_muzzle_"))
					{
						int muzzleNo = -1;
						try
						{
							muzzleNo = int.Parse(node.name.Substring("Ef_muzzle_".Length));
						}
						catch
						{
						}
						// The same half-open range test as for the unit muzzle, but with the
						// skill's own node start and count.
						if (muzzleNo >= m_spSkillCSVB[k].m_muzzleNodeNo && (m_spSkillCSVB[k].m_muzzleNodeCount < 0 || muzzleNo < m_spSkillCSVB[k].m_muzzleNodeNo + m_spSkillCSVB[k].m_muzzleNodeCount))
						{
							if (m_spSkillCSVB[k].m_rapidNumEffectFlag == 0)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale);
							}
							else
							{
								for (int num8 = 0; num8 < m_spSkillCSVB[k].m_rapidTime; num8++)
								{
									AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale, is_stay: true);
								}
							}
						}
					}
					break;
				case UnitParameter.PhotonBulletType.BeamSaber:
				case UnitParameter.PhotonBulletType.Strike:
				// Throwing belongs to this group here and in the second pass, but it falls to the
				// default arm when pools and shot flags are sized below.
				case UnitParameter.PhotonBulletType.Throwing:
				case UnitParameter.PhotonBulletType.ShootArmAndReturn:
					if (string.IsNullOrEmpty(spMuzzleEffectName) || !(spMuzzleEffectName != "0"))
					{
						break;
					}
					spMuzzleEffectName = ReplaceSpEffectNameColor(spMuzzleEffectName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
					if (initResourcesLoad)
					{
						EffectManager.GetResource(spMuzzleEffectName);
						break;
					}
					if (!string.IsNullOrEmpty(m_spSkillCSVB[k].m_muzzleNodeName))
					{
						if (!(node.name == m_spSkillCSVB[k].m_muzzleNodeName))
						{
							break;
						}
						if (m_spSkillCSVB[k].m_rapidNumEffectFlag == 0)
						{
							AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale);
						}
						else
						{
							for (int num9 = 0; num9 < m_spSkillCSVB[k].m_rapidTime; num9++)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale, is_stay: true);
							}
						}
					}
					else
					{
						if (!node.name.StartsWith("Ef_sfx_"))
						{
							break;
						}
						// Parsed without a guard, like the unit's saber nodes.
						int sfxNo = int.Parse(node.name.Substring("Ef_sfx_".Length));
						if (sfxNo >= m_spSkillCSVB[k].m_muzzleNodeNo && (m_spSkillCSVB[k].m_muzzleNodeCount < 0 || sfxNo < m_spSkillCSVB[k].m_muzzleNodeNo + m_spSkillCSVB[k].m_muzzleNodeCount))
						{
							if (m_spSkillCSVB[k].m_rapidNumEffectFlag == 0)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale);
							}
							else
							{
								for (int num11 = 0; num11 < m_spSkillCSVB[k].m_rapidTime; num11++)
								{
									AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[k].m_bulletType, k, spMuzzleEffectName, m_spSkillCSVB[k].m_useFrameCommandName, node, node.name, m_spSkillCSVB[k].m_muzzleEffectSpeed, m_spSkillCSVB[k].m_muzzleEffectScale, is_stay: true);
								}
							}
						}
					}
					break;
				}
			}
		}
		// Without a MissionManager nothing after the node pass runs, so shot counts, pools and the
		// shared effects stay as they were.
		if (MissionManager.Ref == null)
		{
			return;
		}
		// Second pass: skills with a muzzle effect but no positive node count reuse the nodes the
		// normal weapon used, one effect per name in muzzleNodeNames. It only runs where the skill's list
		// already exists.
		for (int l = 0; l < m_spSkillNum; l++)
		{
			string spMuzzleEffectName = m_spSkillCSVB[l].m_muzzleEffectPrefabName;
			if (!string.IsNullOrEmpty(spMuzzleEffectName) && spMuzzleEffectName != "0" && m_spSkillCSVB[l].m_muzzleNodeCount <= 0)
			{
				foreach (string nodeName in muzzleNodeNames)
				{
					switch ((UnitParameter.PhotonBulletType)m_spSkillCSVB[l].m_bulletType)
					{
					default:
						spMuzzleEffectName = ReplaceSpEffectNameColor(spMuzzleEffectName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
						if (m_effectSpMuzzle[l] == null)
						{
							break;
						}
						if (initResourcesLoad)
						{
							EffectManager.GetResource(spMuzzleEffectName);
						}
						else if (m_spSkillCSVB[l].m_rapidNumEffectFlag == 0)
						{
							// The node transform is passed as null here; only the recorded name
							// identifies the node.
							AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[l].m_bulletType, l, spMuzzleEffectName, m_spSkillCSVB[l].m_useFrameCommandName, null, nodeName, m_spSkillCSVB[l].m_muzzleEffectSpeed, m_spSkillCSVB[l].m_muzzleEffectScale);
						}
						else
						{
							for (int num12 = 0; num12 < m_spSkillCSVB[l].m_rapidTime; num12++)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[l].m_bulletType, l, spMuzzleEffectName, m_spSkillCSVB[l].m_useFrameCommandName, null, nodeName, m_spSkillCSVB[l].m_muzzleEffectSpeed, m_spSkillCSVB[l].m_muzzleEffectScale, is_stay: true);
							}
						}
						break;
					case UnitParameter.PhotonBulletType.Non:
						break;
					case UnitParameter.PhotonBulletType.BeamSaber:
					case UnitParameter.PhotonBulletType.Strike:
					case UnitParameter.PhotonBulletType.Throwing:
					case UnitParameter.PhotonBulletType.ShootArmAndReturn:
						if (m_effectSpSaber[l] == null)
						{
							break;
						}
						if (initResourcesLoad)
						{
							EffectManager.GetResource(spMuzzleEffectName);
						}
						else if (m_spSkillCSVB[l].m_rapidNumEffectFlag == 0)
						{
							AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[l].m_bulletType, l, spMuzzleEffectName, m_spSkillCSVB[l].m_useFrameCommandName, null, nodeName, m_spSkillCSVB[l].m_muzzleEffectSpeed, m_spSkillCSVB[l].m_muzzleEffectScale);
						}
						else
						{
							for (int num13 = 0; num13 < m_spSkillCSVB[l].m_rapidTime; num13++)
							{
								AddEffectObjectSp((UnitParameter.PhotonBulletType)m_spSkillCSVB[l].m_bulletType, l, spMuzzleEffectName, m_spSkillCSVB[l].m_useFrameCommandName, null, nodeName, m_spSkillCSVB[l].m_muzzleEffectSpeed, m_spSkillCSVB[l].m_muzzleEffectScale, is_stay: true);
							}
						}
						break;
					}
				}
			}
			// Skills with m_frmdNodeDifferentFlag set to 1 get a frame-command effect object built
			// from m_useFrameCommandName. In preload mode the same call only loads resources and
			// its result is not stored.
			if (m_spSkillCSVB[l].m_frmdNodeDifferentFlag == 1)
			{
				if (initResourcesLoad)
				{
					EffectObject.CreateFmcd(base.gameObject, m_spSkillCSVB[l].m_useFrameCommandName, l, initResourcesLoad: true);
				}
				else
				{
					m_frmdNodeDifferentSpEffectObject[l] = EffectObject.CreateFmcd(base.gameObject, m_spSkillCSVB[l].m_useFrameCommandName, l);
				}
			}
		}
		if (!initResourcesLoad)
		{
			// A negative m_muzzleShotCount means unset, so it takes the number of normal muzzle or
			// saber effects created above. Example: Ef_muzzle_0 to Ef_muzzle_2 in range give 3.
			if (m_muzzleShotCount < 0)
			{
				m_muzzleShotCount = muzzleEffectCount;
			}
			// Skills with no positive shot count inherit the unit's count. This runs before the
			// m_muzzleOption2 override below, so they inherit the value from before that override.
			for (int n = 0; n < m_spSkillNum; n++)
			{
				if (m_spSkillCSVB[n].m_muzzleShotCount <= 0)
				{
					m_muzzleShotCountSp[n] = m_muzzleShotCount;
				}
				else
				{
					m_muzzleShotCountSp[n] = m_spSkillCSVB[n].m_muzzleShotCount;
				}
			}
			if (m_csvbUnitParameter.m_muzzleOption2 == 1)
			{
				m_muzzleShotCount = UnitParameter.m_muzzleShotCount;
			}
			for (int num14 = 0; num14 < m_spSkillNum; num14++)
			{
				// An m_muzzleOption2 of 1 makes the table count final for the skill, even if it is
				// zero or negative, and stops the rapid-fire multiplication later.
				if (m_spSkillCSVB[num14].m_muzzleOption2 == 1)
				{
					m_muzzleShotCountSp[num14] = m_spSkillCSVB[num14].m_muzzleShotCount;
					spPoolMayMultiply[num14] = false;
				}
			}
		}
		// These counters are reset and recomputed in both modes.
		m_slashCount = 0;
		m_slashHitCount = 0;
		m_slashCountMax = 0;
		m_slashCountMax = m_csvbUnitParameter.GetSaberMotionCountMax();
		// The unit's bullet pool holds at least 4, raised to the muzzle shot count and then to the
		// collision node count. Example: 2 muzzle shots and 6 collision nodes give 6.
		m_bulletCount = 4;
		m_bulletCount = Mathf.Max(m_muzzleShotCount, m_bulletCount);
		m_bulletCount = Mathf.Max(m_colShotCount, m_bulletCount);
		// Resources already held by m_addBulletResources are not fetched again.
		if (initResourcesLoad && (m_addBulletResources == null || !m_addBulletResources.IsExist(m_csvbUnitParameter.m_bulletEffectPrefabName)))
		{
			Debug.Log("TST<" + base.gameObject.name + ">: EffectManager.GetResource..." + m_csvbUnitParameter.m_bulletEffectPrefabName);
			EffectManager.GetResource(m_csvbUnitParameter.m_bulletEffectPrefabName);
		}
		for (int num15 = 0; num15 < m_spSkillNum; num15++)
		{
			// A skill's pool starts at its shot count. For rapid fire of 2 or more shots, when
			// allowed, it is multiplied: 3 shots with m_rapidTime 4 give 12. If the skill has a
			// muzzle prefab name and m_unuse_muzzleNodeNo is not -1, the pool is replaced by
			// m_unuse_muzzleNodeCount.
			m_bulletCountSp[num15] = m_muzzleShotCountSp[num15];
			if (m_spSkillCSVB[num15].m_rapidTime >= 2 && spPoolMayMultiply[num15])
			{
				m_bulletCountSp[num15] *= m_spSkillCSVB[num15].m_rapidTime;
			}
			if (!string.IsNullOrEmpty(m_spSkillCSVB[num15].m_muzzleEffectPrefabName) && m_spSkillCSVB[num15].m_unuse_muzzleNodeNo != -1)
			{
				m_bulletCountSp[num15] = m_spSkillCSVB[num15].m_unuse_muzzleNodeCount;
			}
			if (initResourcesLoad && (m_addBulletResources == null || !m_addBulletResources.IsExist(m_spSkillCSVB[num15].m_bulletEffectPrefabName)))
			{
				Debug.Log("TST<" + base.gameObject.name + ">: EffectManager.GetSPSKillResource..." + m_spSkillCSVB[num15].m_bulletEffectPrefabName);
				EffectManager.GetResource(m_spSkillCSVB[num15].m_bulletEffectPrefabName);
			}
			// A skill with no bullet prefab of its own that needs a larger pool grows the unit's
			// pool to its size, except for Non, BeamSaber, Strike and ShootArmAndReturn. Example:
			// a unit pool of 4 and a skill pool of 12 give m_bulletCount 12.
			if ((string.IsNullOrEmpty(m_spSkillCSVB[num15].m_bulletEffectPrefabName) || m_spSkillCSVB[num15].m_bulletEffectPrefabName == "0") && m_bulletCount < m_bulletCountSp[num15])
			{
				UnitParameter.PhotonBulletType photonBulletType = (UnitParameter.PhotonBulletType)m_spSkillCSVB[num15].m_bulletType;
				bool sharesBulletPool = false;
				switch (photonBulletType)
				{
				case UnitParameter.PhotonBulletType.Non:
				case UnitParameter.PhotonBulletType.BeamSaber:
				case UnitParameter.PhotonBulletType.Strike:
				case UnitParameter.PhotonBulletType.ShootArmAndReturn:
					break;
				default:
					sharesBulletPool = true;
					break;
				}
				if (sharesBulletPool)
				{
					m_bulletCount = m_bulletCountSp[num15];
				}
			}
		}
		// One enable flag for each normal effect object, taken from whichever list the arms type
		// filled.
		switch (m_armsType)
		{
		case ActionAiming.ArmsType.Saber:
		case ActionAiming.ArmsType.SaberDouble:
		case ActionAiming.ArmsType.SaberLeft:
			m_tmpShotEnabledFlag = new bool[m_effectSaber.Count];
			break;
		default:
			m_tmpShotEnabledFlag = new bool[m_effectMuzzle.Count];
			break;
		}
		for (int num16 = 0; num16 < m_spSkillNum; num16++)
		{
			// Per-skill flags are sized only when the skill's list exists. Throwing falls to the
			// default arm here, so it is sized from m_effectSpMuzzle.
			switch ((UnitParameter.PhotonBulletType)m_spSkillCSVB[num16].m_bulletType)
			{
			default:
				if (m_effectSpMuzzle[num16] == null)
				{
					continue;
				}
				m_tmpSpShotEnabledFlag[num16] = new bool[m_effectSpMuzzle[num16].Count];
				break;
			case UnitParameter.PhotonBulletType.BeamSaber:
			case UnitParameter.PhotonBulletType.Strike:
			case UnitParameter.PhotonBulletType.ShootArmAndReturn:
				if (m_effectSpSaber[num16] == null)
				{
					continue;
				}
				m_tmpSpShotEnabledFlag[num16] = new bool[m_effectSpSaber[num16].Count];
				break;
			}
		}
		// Scale derived from the unit's size, applied to the shared effects created below.
		float effectScale = EffectSize((UnitParameter.Size)UnitParameter.m_size);
		if (initResourcesLoad)
		{
			EffectManager.GetResource(m_csvbUnitParameter.m_hitEffectPrefabName);
		}
		else
		{
			// One hit effect per slot in the unit's bullet pool. With blast damage, each effect is
			// created with m_blastRange and its local scale is stored in
			// m_damageEffectDefaultScale, which every slot overwrites.
			for (int num18 = 0; num18 < m_bulletCount; num18++)
			{
				EffectObject effectObject = null;
				if (m_csvbUnitParameter.m_blastDamage > 0f)
				{
					effectObject = EffectObject.Create(base.gameObject, m_csvbUnitParameter.m_hitEffectPrefabName, string.Empty, 1f, m_csvbUnitParameter.m_blastRange);
					m_damageEffectDefaultScale = effectObject.ObjectTransform.localScale;
				}
				else
				{
					effectObject = EffectObject.Create(base.gameObject, m_csvbUnitParameter.m_hitEffectPrefabName);
				}
				m_effectDamage.Add(effectObject);
			}
		}
		for (int num19 = 0; num19 < m_spSkillNum; num19++)
		{
			// Each skill gets m_bulletCountSp hit effects, but only when m_effectDamageSP has a
			// list for it. A skill without its own hit prefab uses the generic effSPDamage.
			for (int num20 = 0; num20 < m_bulletCountSp[num19]; num20++)
			{
				if (string.IsNullOrEmpty(m_spSkillCSVB[num19].m_hitEffectPrefabName) || !(m_spSkillCSVB[num19].m_hitEffectPrefabName != "0"))
				{
					if (m_effectDamageSP[num19] == null)
					{
						continue;
					}
					if (initResourcesLoad)
					{
						EffectManager.GetResource("effSPDamage");
						continue;
					}
					m_effectDamageSP[num19].Add(EffectObject.Create(base.gameObject, "effSPDamage", num19));
				}
				else
				{
					if (m_effectDamageSP[num19] == null)
					{
						continue;
					}
					string spHitEffectName = ReplaceSpEffectNameColor(m_spSkillCSVB[num19].m_hitEffectPrefabName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
					if (initResourcesLoad)
					{
						EffectManager.GetResource(spHitEffectName);
					}
					else
					{
						EffectObject spDamageEffect = null;
						if (m_spSkillCSVB[num19].m_blastDamage > 0f)
						{
							spDamageEffect = EffectObject.Create(base.gameObject, spHitEffectName, string.Empty, 1f, m_spSkillCSVB[num19].m_blastRange, num19);
							m_spDamageEffectDefaultScale = spDamageEffect.ObjectTransform.localScale;
						}
						else
						{
							spDamageEffect = EffectObject.Create(base.gameObject, spHitEffectName, num19);
						}
						m_effectDamageSP[num19].Add(spDamageEffect);
					}
				}
			}
		}
		if (!initResourcesLoad)
		{
			// Shared single effects. The status effects hang on Root_01 at ten times the size
			// scale.
			m_effectZbang = EffectObject.Create(base.gameObject, PhotonStageManager.Ref.IsSpace ? "eff618_Space" : "eff618", string.Empty, 1f, Vector3.one * effectScale);
			m_effectBlastHit = EffectObject.Create(base.gameObject, "effBlastHit", string.Empty, 1f, Vector3.one * effectScale);
			m_actionWater = ActionWater.Create(this);
			m_effectSPFull = EffectObject.Create(base.gameObject, "effSPFull", string.Empty, 1f, Vector3.one * effectScale);
			m_effectSPFlash = EffectObject.Create(base.gameObject, "effSPFullChargeFlash", string.Empty, 1f, Vector3.one * effectScale);
			m_effectSPSpark = EffectObject.Create(base.gameObject, "effSPSpark", string.Empty, 1f, Vector3.one * effectScale);
			m_effectStunStar = EffectObject.Create(base.gameObject, "effStunStar", string.Empty, 1f, Vector3.one * effectScale);
			m_effectAttackStatusUp = EffectObject.Create(base.gameObject, "powup_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectSpeedStatusUp = EffectObject.Create(base.gameObject, "spdup_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectDefenseStatusUp = EffectObject.Create(base.gameObject, "defup_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectHpUp = EffectObject.Create(base.gameObject, "cure_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectAttackStatusDown = EffectObject.Create(base.gameObject, "powdown_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectSpeedStatusDown = EffectObject.Create(base.gameObject, "spddown_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			m_effectDefenseStatusDown = EffectObject.Create(base.gameObject, "defdown_eff", "Root_01", 1f, Vector3.one * 10f * effectScale);
			for (int num21 = 0; num21 < m_spSkillNum; num21++)
			{
				// Skill effect types that name one of the four status effects are skipped, because
				// shared objects with those names were created above. The others attach to their
				// joint node, or to Root_01 when none is given.
				string effectType = m_spSkillCSVB[num21].m_effectType;
				switch (effectType)
				{
				case "powup_eff":
				case "spdup_eff":
				case "defup_eff":
				case "cure_eff":
					continue;
				}
				string jointNode = m_spSkillCSVB[num21].m_effectTypeJointNode;
				if (string.IsNullOrEmpty(jointNode))
				{
					jointNode = "Root_01";
				}
				m_effectType[num21] = EffectObject.Create(base.gameObject, m_spSkillCSVB[num21].m_effectType, jointNode, 1f, 1f, num21);
			}
			for (int num22 = 0; num22 < m_spSkillNum; num22++)
			{
				string effectType2 = m_spSkillCSVB[num22].m_effectType2;
				switch (effectType2)
				{
				case "powup_eff":
				case "spdup_eff":
				case "defup_eff":
				case "cure_eff":
					continue;
				}
				string jointNode = m_spSkillCSVB[num22].m_effectType2JointNode;
				if (string.IsNullOrEmpty(jointNode))
				{
					jointNode = "Root_01";
				}
				m_effectType2[num22] = EffectObject.Create(base.gameObject, m_spSkillCSVB[num22].m_effectType2, jointNode, 1f, 1f, num22);
			}
			// The third effect type has no such skip list.
			for (int num23 = 0; num23 < m_spSkillNum; num23++)
			{
				string jointNode = m_spSkillCSVB[num23].m_effectType3JointNode;
				if (string.IsNullOrEmpty(jointNode))
				{
					jointNode = "Root_01";
				}
				m_effectType3[num23] = EffectObject.Create(base.gameObject, m_spSkillCSVB[num23].m_effectType3, jointNode, 1f, 1f, num23);
			}
			// Up to four saber effects from the unit table, placed using the sorted node list.
			CreateSaberEffect(m_csvbUnitParameter.m_saberEffect1Name, m_csvbUnitParameter.m_saberEffect1Node, ref sortedChildren);
			CreateSaberEffect(m_csvbUnitParameter.m_saberEffect2Name, m_csvbUnitParameter.m_saberEffect2Node, ref sortedChildren);
			CreateSaberEffect(m_csvbUnitParameter.m_saberEffect3Name, m_csvbUnitParameter.m_saberEffect3Node, ref sortedChildren);
			CreateSaberEffect(m_csvbUnitParameter.m_saberEffect4Name, m_csvbUnitParameter.m_saberEffect4Node, ref sortedChildren);
		}
		for (int num24 = 0; num24 < m_spSkillNum; num24++)
		{
			string spWaitEffectName = ReplaceSpEffectNameColor(m_spSkillCSVB[num24].m_spWaitEffectName, m_csvbUnitParameter.m_spSkillEffectNameReplace);
			if (!string.IsNullOrEmpty(spWaitEffectName) && spWaitEffectName != "0")
			{
				// In preload mode the wait effect resource is fetched once per skill and no
				// objects are created.
				if (initResourcesLoad)
				{
					EffectManager.GetResource(spWaitEffectName);
					continue;
				}
				for (int num25 = 0; num25 < m_bulletCountSp[num24]; num25++)
				{
					m_effectSpWait[num24] = EffectObject.Create(base.gameObject, spWaitEffectName, num24);
				}
			}
		}
		if (SPSkillCSVB != null)
		{
			// Whenever skill data exists, the wait effect offset is fixed at 3.8 above the unit.
			m_WaitSpEffectPos = Vector3.zero;
			m_WaitSpEffectPos = new Vector3(0f, 3.8f, 0f);
		}
		if (!initResourcesLoad)
		{
			// The stun star starts from a fixed offset and is shifted by one of three
			// constant-table entries chosen by size: SS and S, M, or L and LL. Any other size
			// keeps the base offset.
			m_stunStarUpPos = new Vector3(0f, -3.505f, 0f);
			switch ((UnitParameter.Size)UnitParameter.m_size)
			{
			case UnitParameter.Size.SS:
			case UnitParameter.Size.S:
				m_stunStarUpPos.y += CsvbManager.ActionConstData[80].m_valueF;
				break;
			case UnitParameter.Size.M:
				m_stunStarUpPos.y += CsvbManager.ActionConstData[81].m_valueF;
				break;
			case UnitParameter.Size.L:
			case UnitParameter.Size.LL:
				m_stunStarUpPos.y += CsvbManager.ActionConstData[82].m_valueF;
				break;
			}
		}
		if (initResourcesLoad)
		{
			// The escape effect is handled last, in both modes.
			EffectManager.GetResource("emargency_escape_eff_anim");
		}
		else
		{
			m_effectEscape = EffectObject.Create(base.gameObject, "emargency_escape_eff_anim", string.Empty, 1f, Vector3.one * effectScale);
		}
	}
	#endregion
}
