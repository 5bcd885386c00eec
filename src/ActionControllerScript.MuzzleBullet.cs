/*
 * Fires a unit's muzzle bullets and keeps its bullet pools filled. CreateMuzzleBulletInRapid picks
 * a rapid-fire spacing from the second muzzle option. It then either runs CreateMuzzleBullet at
 * once or defers it through a coroutine that the shared isFireCancel flag can stop.
 * CreateMuzzleBullet walks the enabled muzzles and takes a pooled bullet or a throwaway dummy. It
 * works out a fire position and rotation from the bullet type, SP skill data, target and spread
 * option, then configures the bullet locally or by a Photon RPC. playMuzzleEffect later replays
 * the muzzle effects listed in the index array recorded at fire time, and the remaining methods
 * register bullets into the normal, per-SP-skill or Res lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using System.Linq;

public partial class ActionControllerScript : MonoBehaviour {

	/// <summary>
	/// Returns the bullet only when it is created immediately. When creation is deferred, the
	/// coroutine first yields a WaitForSeconds, so retGameObj is still null at the return.
	/// </summary>
	private GameObject CreateMuzzleBulletInRapid(int bulletNo, int bulletMaxNo, UnitParameter.MuzzleOption1 muzzle_option1, UnitParameter.MuzzleOption2 muzzle_option2, UnitParameter.PhotonBulletType bulletType, EffectObject[] effects, Transform[] cols, bool[] shotEnableFlag, int bulletSameCount, int centerCount, float muzzleRange, bool isSPBulletDirForward, bool is_create_bullet)
	{
		// 弾のスパンを決めてもらう。
		bool isSpan = false;
		float rapidFireDis = 0.0f;
		// 連射か否か
		switch (muzzle_option2)
		{
			// The three rapid-fire options set the spacing between consecutive bullets in seconds:
			// 0.15, 0.2 or 0.3. Every other option fires with no delay.
			case UnitParameter.MuzzleOption2.RapidFireFast: 
				isSpan = true;
				rapidFireDis = 0.15f;
				break;
			case UnitParameter.MuzzleOption2.RapidFireUsually:
				isSpan = true;
				rapidFireDis = 0.2f;
				break;
			case UnitParameter.MuzzleOption2.RapidFireSlow:
				isSpan = true;
				rapidFireDis = 0.3f;
				break;
			default: break;
		}

		GameObject retGameObj = null;

		// The lambda captures all the arguments and writes its result into retGameObj, so the same
		// creation code serves both the immediate and the delayed path.
		EventDelegate.Callback		createBullet	= () =>
		{
			retGameObj = CreateMuzzleBullet
			(
				bulletNo, bulletMaxNo, muzzle_option1, muzzle_option2, bulletType,
				effects, cols, shotEnableFlag,
				bulletSameCount, centerCount, muzzleRange, isSPBulletDirForward, is_create_bullet
			);
		};

		// Bullet 0 and non-rapid options fire now. With RapidFireUsually, bullet 3 waits 0.2 × 3 =
		// 0.6 s.
		if (isSpan && bulletNo > 0)
		{
			DelayCreateBullet(rapidFireDis, bulletNo, createBullet);
		}
		else
		{
			createBullet();
		}

		return retGameObj;
	}

	/// <summary>
	/// Loops over every muzzle whose shotEnableFlag is set and prepares one bullet per muzzle. It
	/// returns the last bullet handled, or null when a pool runs dry. shotEnableFlag must be at
	/// least as long as effects, or as cols when effects is null.
	/// </summary>
	private GameObject CreateMuzzleBullet(int bulletNo, int bulletMaxNo, UnitParameter.MuzzleOption1 muzzle_option1, UnitParameter.MuzzleOption2 muzzle_option2, UnitParameter.PhotonBulletType bulletType, EffectObject[] effects, Transform[] cols, bool[] shotEnableFlag, int bulletSameCount, int centerCount, float muzzleRange, bool isSPBulletDirForward, bool is_create_bullet)
	{
		GameObject retGameObj = null;

		List<EffectObject>	CenterEffects	= new List<EffectObject>();

		Vector3	firePosition	= Vector3.zero;

		// Captured once so that the direction logic and the network setup below agree on SP mode.
		bool	isUseSp			= CurrentMoveState == MOVE_STATE.SP_ACTION;

		int		effctsMax		= effects == null ? cols.Length : effects.Length;

		int[] effctsIdx = null;
		int effctsCnt = 0;

		// Every slot starts at -1, which marks the end of the used entries. playMuzzleEffect stops
		// reading at the first negative index.
		if (effctsMax > 0) {
			effctsIdx = new int[effctsMax];
			for (int tEctsInt = 0; tEctsInt < effctsMax; tEctsInt++) {
				effctsIdx [tEctsInt] = -1;
			}
		}

		for (int i = 0; i < effctsMax; i++) {

			if (false == shotEnableFlag [i]) {
				continue;
			}

			EffectObject		tEffect = null;
			Transform			tColltransform = null;

			// With effects supplied, the muzzle is the effect's parent transform. Otherwise cols
			// supplies it directly.
			if (effects != null) {
				tEffect			= effects [i];
				tColltransform	= tEffect.ObjectTransform.parent;
			} else {
				tColltransform	= cols [i];
			}

			if (is_create_bullet) {
				// 弾の取り出し
				if (CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && m_spBulletList[m_currentSpSkillIndex].Count > 0) {
					retGameObj = GetUnusePhotonSPBullet ();
				} else {
					retGameObj = GetUnusePhotonBullet ();
				}
			} else {
				retGameObj = new GameObject ("DummyBullet");
			}

			// No free bullet: the finish-shot callback is notified and the loop stops, so no later
			// muzzle fires in this call.
			if (retGameObj == null) {
				if (null != m_finishShotCB) {
					m_finishShotCB.Invoke ();
				}
				break;
			}

			bool animationFlg = false;

			if (bulletType != UnitParameter.PhotonBulletType.ShootArmAndReturn
				&& bulletType != UnitParameter.PhotonBulletType.Non
				&& bulletType != UnitParameter.PhotonBulletType.BeamSaber
				&& bulletType != UnitParameter.PhotonBulletType.Strike
				) {
				// A negative bullet speed, read from the SP or normal parameters depending on
				// state, parents the bullet to the muzzle. It also sets animationFlg, which later
				// pushes the fire position forward by the bullet range.
				if (CurrentMoveState != ActionControllerScript.MOVE_STATE.SP_ACTION && 0 > m_csvbUnitParameter.m_bulletSpeed
					|| CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && 0 > SPSkillCSVB.m_bulletSpeed
				) {
					// 弾速がマイナスの場合はスケールを保ったまま銃口の子にする
					var scale = retGameObj.transform.localScale;
					// Assigning a parent rewrites localScale to keep the world scale, so the saved
					// local scale is restored afterwards.
					retGameObj.transform.parent = tColltransform;
					retGameObj.transform.localScale = scale;

					animationFlg = true;
				}
			}

			if (StorageData.CheckMissionZero () && CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && IsEnemy) {
				retGameObj.GetComponent<CapsuleCollider> ().radius = 1.0f;
			}

			// These three types stay attached to the muzzle with zero offset, identity rotation
			// and unit scale. They fire from the muzzle's current world position.
			if (	bulletType == UnitParameter.PhotonBulletType.ShootArmAndReturn
				||	bulletType == UnitParameter.PhotonBulletType.BeamSaber
				||	bulletType == UnitParameter.PhotonBulletType.Strike
				)
			{
				retGameObj.transform.parent = tColltransform;
				retGameObj.transform.localPosition = Vector3.zero;
				retGameObj.transform.localRotation = Quaternion.identity;
                retGameObj.transform.localScale = Vector3.one;

				firePosition = retGameObj.transform.position;

				bool isSkipEffect = false;
				// With the SP first-time flag set, effects play only on the first such shot. Once
				// m_isFirstTimeEffect is true this method never clears it, so later shots skip the
				// effect.
				if (
					CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && SPSkillCSVB.m_firstTimeEffectFlag == 1
				) {
					if (m_isFirstTimeEffect) {
						isSkipEffect = true;
					} else {
						m_isFirstTimeEffect = true;
					}
				}

				// The Zscale muzzle option suppresses both the SP frame effect and the muzzle
				// effect.
				if (!isSkipEffect && muzzle_option1 != UnitParameter.MuzzleOption1.Zscale) {
					if (
						CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && m_frmdNodeDifferentSpEffectObject [ m_currentSpSkillIndex ] != null
					)
					{
						m_frmdNodeDifferentSpEffectObject [ m_currentSpSkillIndex ].PlayOneShot ();
					}
					if (tEffect != null) {
						tEffect.PlayOneShot (retGameObj.transform.rotation);
					}
				}

			} else if (bulletType != UnitParameter.PhotonBulletType.Non && effctsIdx != null) {

				// A non-negative centerCount merges several muzzles into one shot fired from their
				// average position. Each muzzle that has an effect decrements the count, and the
				// loop continues until it reaches zero. With centerCount 2, the first muzzle
				// leaves 1 and continues; the second reaches 0 and uses (p1 + p2) /
				// bulletSameCount.
				if (0 <= centerCount)
				{
					if ( tEffect != null ) {

						CenterEffects.Add (tEffect);

						effctsIdx[effctsCnt] = i;
						effctsCnt++;

						centerCount--;
						if (0 >= centerCount) {
							
							Vector3	tCenterPosition = default(Vector3);
							foreach (var CenterEffect in CenterEffects)
							{
								tCenterPosition	+= CenterEffect.ObjectTransform.parent.TransformPoint (Vector3.zero);
							}

							// The sum is divided by bulletSameCount, not by the number of effects
							// gathered. The result is their mean only when the two counts are
							// equal.
							tCenterPosition		/= bulletSameCount;
							
							firePosition		= tCenterPosition;

						} else {
							continue;
						}
					}
				} else {
					
					// A negative centerCount fires each bullet from its own muzzle's world origin.
					effctsIdx[effctsCnt] = i;
					effctsCnt++;

					firePosition = tColltransform.TransformPoint (Vector3.zero);
				}

				// Starts from the muzzle's rotation with roll removed. The SP or target
				// corrections below are applied on top of it.
				retGameObj.transform.rotation = tColltransform.rotation;
				retGameObj.transform.eulerAngles = new Vector3 (retGameObj.transform.eulerAngles.x, retGameObj.transform.eulerAngles.y, 0);

				// SPスキルの場合弾の方向を制御するフラグ
				if (isUseSp) {

					// Forward-direction SP bullets ignore the muzzle. They take only the unit's
					// own yaw.
					if (isSPBulletDirForward) {
						retGameObj.transform.rotation = Quaternion.identity;
						retGameObj.transform.Rotate (Vector3.up, transform.rotation.eulerAngles.y);
					} else if (SPSkillCSVB.m_pitchTargetingFlag == 1) {
						var	targetAngle	= 0.0f;
						if (SPSkillTarget != null) {
							targetAngle	= UtilityScript.PositionsToPitch (firePosition, SPSkillTarget.position);
						} else {
							targetAngle	= 30.0f;
						}
						retGameObj.transform.rotation	*= Quaternion.AngleAxis(targetAngle, new Vector3(1f, 0f, 0f));
					}
					// Works in the horizontal plane. The player-to-muzzle distance is subtracted
					// from the player-to-target distance, and a point that far along the muzzle
					// forward is aimed at. A target 10 units away with the muzzle 1 unit out gives
					// a point 9 units ahead. When a target exists, the height is raised to
					// mid-collider height.
					if (SPSkillCSVB.m_toTargetAngleAxisX == 1) {
						// 水平面上でのプレイヤーからターゲットまでの距離から、銃口までの距離を引く
						var toTargetPos		= m_toTargetPos;
						var playerPos		= gameObject.transform.position;
						var muzzlePos		= tColltransform.position;
						toTargetPos.y		= 0f;
						playerPos.y			= 0f;
						muzzlePos.y			= 0f;
						var distance		= Vector3.Distance (toTargetPos, playerPos);
						distance			-= Vector3.Distance (muzzlePos, playerPos);
						// 銃口からの位置でプレイヤーからターゲットまでの平行移動後の位置を求める
						var parallelPos		= tColltransform.position + tColltransform.forward * distance;

						if (SPSkillTarget != null) {
							var targetScript		= SPSkillTarget.GetComponent<ActionControllerScript> ();

							var targetPos			= targetScript.transform.position;

							var targetHeight	= targetScript.CharacterColliderHeight / 2.0f;

							parallelPos.y	= targetPos.y + targetHeight;
						}

						retGameObj.transform.rotation = Quaternion.LookRotation (parallelPos - tColltransform.position);

						// プレイヤーの横方向へ飛ばす
						var angle = retGameObj.transform.localRotation.eulerAngles;
						// The local yaw is clamped to ±speedLowestVal. If clamping changed the
						// value, for example a yaw of 40 with a limit of 30, the bullet is instead
						// pointed straight down with zero yaw.
						angle.y = Mathf.Clamp (angle.y, -speedLowestVal, speedLowestVal);

						var roteAfA = retGameObj.transform.localRotation.eulerAngles;
						if (roteAfA.y != angle.y) {
							// X軸で90度回せば弾を水平から真下を向くするので
							angle.x	= 90f;
							angle.y	= 0f;
							retGameObj.transform.localRotation	= Quaternion.Euler (angle);
						}
					}

					// The angle is negated because a positive rotation about Unity's right axis
					// pitches the nose down. A positive m_adjustAngleAxisX therefore raises the
					// shot.
					if (SPSkillCSVB.m_adjustAngleAxisX != 0) {
						retGameObj.transform.rotation	*= Quaternion.AngleAxis(-SPSkillCSVB.m_adjustAngleAxisX, Vector3.right);
					}
					if (SPSkillCSVB.m_angleAxisXRandomUpper != 0
						|| SPSkillCSVB.m_angleAxisXRandomDowner != 0
						) {
						

						// Both bounds are negated for the same reason. With upper 10 and downer 5,
						// the random pitch lies between -10 and -5, which tilts the shot 5 to 10
						// degrees upward.
						var upAngle		= -SPSkillCSVB.m_angleAxisXRandomDowner;
						var downAngle	= -SPSkillCSVB.m_angleAxisXRandomUpper;
						var angleValue	= Random.Range (downAngle, upAngle);
						retGameObj.transform.rotation	*= Quaternion.AngleAxis(angleValue, Vector3.right);
						
					}
					if (SPSkillCSVB.m_angleAxisXLimit == 1) {

						// The pitch is converted to the signed range -180 to 180, so 350 becomes
						// -10. It is then rotated back inside [-upper, -downer]. With upper 20 and
						// downer 10, a pitch of 5 exceeds -10 by 15 and is turned by -15, ending
						// at -10.
						var vectorQuaternion = retGameObj.transform.rotation;
						var vectorEuler = vectorQuaternion.eulerAngles;

						var vectorX = vectorEuler.x;
						if (180 < vectorX)
						{
							vectorX -= 360;
						}
						var setUpAngle		= -SPSkillCSVB.m_angleAxisXLimitDowner;
						var setDownAngle	= -SPSkillCSVB.m_angleAxisXLimitUpper;

						if (vectorX > setUpAngle) {
							var vectorAngle	= vectorX - setUpAngle;
							retGameObj.transform.rotation	*= Quaternion.AngleAxis(-vectorAngle, Vector3.right);

						}
						if (vectorX < setDownAngle) {
							var vectorAngle	= setDownAngle - vectorX;
							retGameObj.transform.rotation	*= Quaternion.AngleAxis(vectorAngle, Vector3.right);
						}
					}
				}
				else {
					// 銃口 → ターゲットへのベクトル
					if (ShotTarget != null) {
	                    // Non-SP shots compare their yaw to the horizontal direction toward
	                    // ShotTarget. They snap to it only when the gap is within the threshold
	                    // stored in ActionConstData entry 123.
	                    Vector3 v = ShotTarget.position - firePosition;
	                    v.y = 0;

	                    Quaternion q = Quaternion.LookRotation(v);

	                    // 銃からターゲットへの回転に向かって回転する
	                    float tmp_rot = retGameObj.transform.rotation.eulerAngles.y;
	                    float rot_value = Mathf.DeltaAngle(tmp_rot, q.eulerAngles.y);
						// 規定角度以内ならターゲット方向へ補正
						if(Mathf.Abs(rot_value) <= CsvbManager.ActionConstData[ 123].m_valueF )
			                retGameObj.transform.rotation = retGameObj.transform.rotation * Quaternion.AngleAxis(rot_value, new Vector3(0f, 1f, 0f));

						// Aim error picks an offset centred on m_errorAimAngle within the width.
						// It then applies that tilt about an axis rolled by a random angle between
						// -140 and 140. With error 5 and width 4, the offset falls between 3 and
						// at most 8 degrees, and it is applied only when positive.
						if (m_errorAimAngle > 0) {
							rot_value = Random.Range(-m_errorAimAngleWidth/2, m_errorAimAngleWidth/2 + 1) + m_errorAimAngle;
							Quaternion rotOfs =
								Quaternion.AngleAxis(Random.Range(-140, 140), new Vector3(0f, 0f, 1f))
								* Quaternion.AngleAxis(rot_value, new Vector3(-1f, 0f, 0f));
							if (rot_value > 0)
								retGameObj.transform.rotation = retGameObj.transform.rotation * rotOfs;
	                    }
					}
				}

				retGameObj.transform.eulerAngles = new Vector3 (retGameObj.transform.eulerAngles.x, retGameObj.transform.eulerAngles.y, 0);

				// The direction is final by this point, so the fire position of a muzzle-parented
				// bullet moves forward along its own forward axis by the SP or normal bullet
				// range.
				if (animationFlg) {
					if (CurrentMoveState != ActionControllerScript.MOVE_STATE.SP_ACTION) {
						firePosition += retGameObj.transform.forward * m_csvbUnitParameter.m_bulletRange;
					}
					else {
						firePosition += retGameObj.transform.forward * SPSkillCSVB.m_bulletRange;
					}
				}

				// 弾を複数発射する場合方向を調整
				switch (muzzle_option2)
				{
					// Diffusion leaves bullet 0 straight and places the others on a ring. With
					// bulletMaxNo 5 the step is 360 / 4 = 90. Bullet 1 gets 2 × 90 = 180 degrees,
					// which gives a pitch of muzzleRange × sin180 ≈ 0 and a yaw of muzzleRange ×
					// cos180 = -muzzleRange.
					case UnitParameter.MuzzleOption2.Diffusion:
					{
						float shiftAngle = muzzleRange;	// Cos,Sin関数で使用するパラメータ

						float ringIndex = (float)bulletNo + 1.0f;
						float offsetX = 0.0f;
						float offsetY = 0.0f;

						if (1 == ringIndex)
						{
							offsetX = 0.0f;
							offsetY = 0.0f;
						}
						else if (1 < ringIndex)
						{
							float maxNo = (float)bulletMaxNo;
							float angle = 360.0f / (maxNo - 1);
							angle = ringIndex * angle;
							offsetX = shiftAngle * Mathf.Sin(angle * Mathf.Deg2Rad);
							offsetY = shiftAngle * Mathf.Cos(angle * Mathf.Deg2Rad);
						}

						retGameObj.transform.Rotate(new Vector3(offsetX, offsetY, 0.0f));
						break;
					}
					case UnitParameter.MuzzleOption2.DiffusionRandam:
					{
						// Random spread: the pitch lies within ±muzzleRange / 2, and the yaw lies
						// within muzzleRange / 2 ± 10. With muzzleRange 20 this gives a pitch in
						// [-10, 10] and a yaw in [0, 20].
						float range1 = muzzleRange * 0.5f;
						float range2 = -range1;
						float range3 = range1;
						float range4 = range1 - 10.0f;
						float range5 = range1 + 10.0f;

						float posX = Random.Range(range2, range3);
						float posY = Random.Range(range4, range5);

						retGameObj.transform.Rotate(new Vector3(posX, posY, 0.0f));
						break;
					}
					case UnitParameter.MuzzleOption2.Fan:
					{
						float offset = muzzleRange;	// オフセットからの値
						// Centres the fan on zero. With offset 10 and bulletSameCount 3, bullets
						// 0, 1 and 2 get yaws of -10, 0 and 10.
						float offsetY = offset * (bulletNo + 1) - (offset * (bulletSameCount + 1) / 2);
						retGameObj.transform.Rotate(new Vector3(0.0f, offsetY, 0.0f));
						break;
					}
				};

				// The spread rotations can introduce roll, so roll is zeroed again.
				retGameObj.transform.eulerAngles = new Vector3 (retGameObj.transform.eulerAngles.x, retGameObj.transform.eulerAngles.y, 0);
			}

			// Overrides every earlier direction to point from the unit straight at the SP target
			// in this mission-zero enemy case.
			if (StorageData.CheckMissionZero () && CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && IsEnemy) {
				retGameObj.transform.rotation = Quaternion.LookRotation (SPSkillTarget.transform.position - transform.position);
			}

			retGameObj.transform.eulerAngles = new Vector3 (retGameObj.transform.eulerAngles.x, retGameObj.transform.eulerAngles.y, 0);
			int id1 = gunnerParameterIdAddSpFlag (m_csvbUnitParameter.m_no, isUseSp);

			if (is_create_bullet) {
				// SP bullets and the three attached types are configured locally through
				// SetParameter. Other bullets are configured on all clients by the PhotonBulletSet
				// RPC. Both paths pass the effect index array and the muzzle index i.
				var CreatePhotonBullet = new FireCallBack ((GameObject bulletObj) => {
					bulletObj.transform.position = firePosition;
					var isBeam = false;
					switch (bulletType)
					{
					case UnitParameter.PhotonBulletType.BeamSaber:
                    case UnitParameter.PhotonBulletType.Strike:
                        case UnitParameter.PhotonBulletType.ShootArmAndReturn:
						isBeam = true;
						break;
					}
				
					if(isUseSp || isBeam){
						var bullet = bulletObj.GetComponent<PhotonBullet>();
						bullet.SetParameter (m_playerTeam, m_playerID, isUseSp, m_slashCount, firePosition, bulletObj.transform.rotation, effctsIdx, i);
					}
					else {
						var pView = bulletObj.GetComponent<PhotonView>();
						pView.RPC("PhotonBulletSet", PhotonTargets.All, new object[] { m_playerTeam, m_playerID, isUseSp, m_slashCount, firePosition, bulletObj.transform.rotation, effctsIdx, i});
					}
		
				});
				CreatePhotonBullet.Invoke (retGameObj);
			}
			else {
				// The dummy bullet exists only to run the placement logic above and is then handed
				// to Destroy.
				GameObject.Destroy (retGameObj);
			}
		}

		return retGameObj;
	}

	/// <summary>
	/// Replays the muzzle effects for a shot. Attached bullet types and Non are ignored. The
	/// first-time flag returns early after the first such shot, the same way it does in
	/// CreateMuzzleBullet.
	/// </summary>
	public void playMuzzleEffect(int[] effIdx, Quaternion bulletRot, bool isSpSkill)
	{
		List<EffectObject> effects = null;
		List<Transform> cols = null;
		GetBulletEffect( ref effects, ref cols );

		// The bullet type comes from the SP parameters when isSpSkill is set. The first-time check
		// below still depends on CurrentMoveState.
		int bulletType = m_csvbUnitParameter.m_bulletType;
		if (isSpSkill)
		{
			bulletType = SPSkillCSVB.m_bulletType;
		}

		if (bulletType != (int)UnitParameter.PhotonBulletType.ShootArmAndReturn
			&& bulletType != (int)UnitParameter.PhotonBulletType.Non
			&& bulletType != (int)UnitParameter.PhotonBulletType.BeamSaber
			&& bulletType != (int)UnitParameter.PhotonBulletType.Strike
		)
		{
			if (
				CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && SPSkillCSVB.m_firstTimeEffectFlag == 1
			) {
				if (m_isFirstTimeEffect) {
					return;
				}
				m_isFirstTimeEffect = true;
			}

			if ( CurrentMoveState == ActionControllerScript.MOVE_STATE.SP_ACTION && m_frmdNodeDifferentSpEffectObject [ m_currentSpSkillIndex ] != null )
			{
				m_frmdNodeDifferentSpEffectObject [ m_currentSpSkillIndex ].PlayOneShot() ;
				MissionManager.Ref.DebugLogWarningSpSkill("フレームコマンドエフェクト<" + m_frmdNodeDifferentSpEffectObject [ m_currentSpSkillIndex ].ObjectTransform.gameObject.name + ">を再生します");
			}

			EffectObject effect = null;
			if (effects != null)
			{
				int effCount = 0;
				for (int i = 0 ; i < effIdx.Length ; i++)
				{
					// Stops at the first -1 sentinel written by CreateMuzzleBullet. Indices
					// outside the effect list are skipped.
					if (effIdx[i] < 0)
						break;
					
					if (effIdx[i] < effects.ToArray().Length)
					{
						effect = effects.ToArray()[ effIdx[i] ];
						if (effect != null)
						{
							effect.PlayOneShot( bulletRot );
							MissionManager.Ref.DebugLogWarningSpSkill("通常エフェクト<" + effect.ObjectTransform.gameObject.name + ">を再生します");
							effCount++;
						}
					}
				}
				// If no listed effect played, the effect at effIdx[0] is tried once more.
				if (effCount == 0 && effIdx[0] < effects.ToArray().Length && effIdx[0] >= 0 )
				{
					effect = effects.ToArray()[ effIdx[0] ];
					if ( effect != null)
					{
						effect.PlayOneShot( bulletRot );
						MissionManager.Ref.DebugLogWarningSpSkill("通常エフェクト<" + effect.ObjectTransform.gameObject.name + ">を再生します");
					}
				}
			}
		}
	}

	private void DelayCreateBullet(float rapidFireDis, int bulletNo, EventDelegate.Callback createBullet)
	{
		// Bullet n waits n × spacing seconds. Bullet 2 at 0.15 s spacing waits 0.3 s.
		float waitTime = rapidFireDis * bulletNo;
		StartCoroutine(DelayCreateBullet(waitTime, rapidFireDis, createBullet));
	}

	/// <summary>
	/// The bullet whose wait equals one spacing (bulletNo 1) clears isFireCancel and always fires.
	/// Later bullets fire only if nothing has set isFireCancel since then. At 0.2 s spacing, bullet
	/// 1 at 0.2 s resets the flag and bullet 2 at 0.4 s checks it.
	/// </summary>
	private IEnumerator DelayCreateBullet(float waitTime, float rapidFireDis, EventDelegate.Callback createBullet)
	{
		yield return new WaitForSeconds(waitTime);
		if (waitTime <= rapidFireDis)
		{
			isFireCancel = false;
			createBullet();
		}
		else
		{
			if (isFireCancel) {
				yield break;
			}
			createBullet();
		}
	}

	private void UpdateDelayFireEnable()
	{
		// Firing is considered active while shooting in STAY or RUN, or during any SP action.
		// Otherwise pending delayed bullets are cancelled. The flag is cleared only by the
		// coroutine.
		var	isSettingFireCancle	= (m_isFire && (CurrentMoveState == MOVE_STATE.STAY || CurrentMoveState == MOVE_STATE.RUN)) || CurrentMoveState == MOVE_STATE.SP_ACTION;
		if(!isSettingFireCancle && !isFireCancel)
		{
			isFireCancel = true;
		}
	}

	/// <summary>
	/// Needs m_photonView and a free explosion bullet; otherwise it returns null. The bullet is
	/// placed at pos with identity rotation and set up on all clients, with a null effect index
	/// array and muzzle index 0.
	/// </summary>
	public GameObject CreatePhotonExpBullet(Vector3 pos)
	{
		Vector3 tFirePosition = pos;
		Quaternion tRotation = Quaternion.identity;

		GameObject tBalletVector = null;

		if (null != m_photonView)
		{
			tBalletVector = GetUnusePhotonExpBullet();
			if ( null == tBalletVector ) {
				return null;
			}

			tBalletVector.transform.position = tFirePosition;
			tBalletVector.transform.rotation = tRotation;

			int tId = gunnerParameterIdAddSpFlag( m_csvbUnitParameter.m_no, CurrentMoveState == MOVE_STATE.SP_ACTION );

			tBalletVector.GetComponent<PhotonView>().RPC( "PhotonBulletSet", PhotonTargets.All	,
                                 new object[] { m_playerTeam, m_playerID, CurrentMoveState == MOVE_STATE.SP_ACTION,m_slashCount, tFirePosition, tRotation,null,0 } );

			

			return tBalletVector;
		}

		return null;
	}

	/// <summary>
	/// Looks up the FilePack only while the cached reference is still null.
	/// </summary>
	public void GetComponentAddBulletResourceScript() {
		if (null == m_addBulletResources) {
			m_addBulletResources = GetComponent<FilePack> ();
			if (null != m_addBulletResources) {
				Debug.Log ("TST<" + gameObject.name + ">: FilePack Find..." + m_addBulletResources.name);
			}
		}
	}

	/// <summary>
	/// Lists are created lazily. The prefab name falls back to "Bullet" when the parameter is
	/// empty. The FilePack path is used only when the pack holds that resource. Failed creations
	/// are skipped, so the pool can grow by fewer than num.
	/// </summary>
	private void GeneratePhotonBullet(int num)
	{
		if (null == m_bulletList) {
			m_bulletList = new List<PhotonBullet> ();
		}
		if (null == m_bulletObjectList) {
			m_bulletObjectList = new List<GameObject> ();
		}

		var bulletEffectPrefabName = m_csvbUnitParameter.m_bulletEffectPrefabName;
		if (string.IsNullOrEmpty (bulletEffectPrefabName)) {
			bulletEffectPrefabName = "Bullet";
		}

		for(int i=0; i < num; i++) {
			PhotonBullet newBullet = null;
			if (null != m_addBulletResources && m_addBulletResources.IsExist (bulletEffectPrefabName)) {

				// 追加のパック内に該当するResourceが見つかった場合はそちらでViewIDを求めながら生成する。
				Debug.Log ("TST<" + gameObject.name + ">: CreateWithPhotonViewID... " + bulletEffectPrefabName);
				newBullet = PhotonBullet.CreateWithPhotonViewID (bulletEffectPrefabName, this, -1, null);
				if (null != newBullet) {
					Debug.Log ("TST<" + gameObject.name + ">: CreateWithPhotonViewID... =" + bulletEffectPrefabName + " SUCCESS!");
				}
			} else {
				newBullet = PhotonBullet.Create(bulletEffectPrefabName, this, -1, null);
			}

			if (newBullet != null) {

				m_bulletList.Add (newBullet);
				m_bulletObjectList.Add (newBullet.gameObject);
			}
		}
	}

	// 弾丸を生成し、配列に格納する
	public void AddBullet(string bulletName, int id1, int fmcd_unit_param_no, int[] fmcd_sp_param_no)  {

		// 念のため、弾丸の読み込み時のリソーススクリプトのガード処理を掛ける
		if (null == m_addBulletResources) {
			m_addBulletResources = GetComponent<FilePack> ();
			if (null != m_addBulletResources) {
				Debug.Log ("TST<" + gameObject.name + ">: FilePack Find..." + m_addBulletResources.name);
			}
		}

		Debug.Log ("TST<" + gameObject.name + ">: AddBullet..." + bulletName + ", " + id1);

		// Relies on m_addBulletResources being found above. The resource is read from the pack,
		// not from Resources.
		GameObject bulletResource = m_addBulletResources.Get<GameObject> (bulletName);
		if (null != bulletResource) { 
			Debug.Log ("TST<" + gameObject.name + ">: bulletResource Create SUCCESS!");
		}

		GameObject newBullet = Instantiate (bulletResource) as GameObject;
		if (null != newBullet) {
			Debug.Log ("TST<" + gameObject.name + ">: newBullet Instantiate SUCCESS!");
		}

		// このResourceに含まれているPhotonBullet.csを取得するには、AddComponentの処理が必要になります。
		UtilityScript.GetAddComponent<PhotonBullet> (newBullet);



		PhotonView nViews = newBullet.GetComponentInChildren<PhotonView> ();
		nViews.viewID = id1;
		if (null != nViews) {
			Debug.Log ("TST<" + gameObject.name + ">: nViews.viewID set " + id1+ " SUCCESS!");
		}

		var bullet = UtilityScript.GetAddComponent<PhotonBullet> (newBullet);
		bullet.m_actionController = this;

		// Bullets whose view this client does not own are tracked in the local lists. The Contains
		// checks keep repeated calls from adding duplicates.
		if (nViews.isMine == false) {
			// PhotonViewがニセモノの場合（自分が生成したものではないため）自分で持っている参照配列に格納しておく

			if (null == m_bulletList) {
				m_bulletList = new List<PhotonBullet> ();
			}
			if (null == m_bulletObjectList) {
				m_bulletObjectList = new List<GameObject> ();
			}

			if (m_bulletList.Contains (bullet) == false) {
				m_bulletList.Add (bullet);
			}
			if (m_bulletObjectList.Contains (newBullet) == false) {
				m_bulletObjectList.Add (newBullet);
			}
		}

		bullet.SetmanualyViewId (id1);

		// SetGunnerNo is called after the view ID and parameters are set.
		bullet.SetFmcdParam (fmcd_unit_param_no, fmcd_sp_param_no);

		// 自身を開放する命令にSend元の情報が必要な場合がある為。
		bullet.SetGunnerNo (ref bullet, this);
	}

	/// <summary>
	/// Builds a preloaded model for the skill index, assigns the given view ID and sends
	/// SetFmcdParam to all clients. A non-negative spSkillIndex files the bullet under that skill's
	/// SP lists, and a negative one files it under the normal lists. A missing model is logged and
	/// the method stops.
	/// </summary>
	public void CreateBulletWithViewID(string bulletPrefabName, int id1, int fmcd_unit_param_no, int[] fmcd_sp_param_no, int spSkillIndex) {
		GameObject newBullet = EffectManager.CreateModel(bulletPrefabName, spSkillIndex);
		if (null == newBullet) {
			Debug.LogError ("弾丸リソースの事前ロードが上手くいっていないようです..." + bulletPrefabName);
			return;
		}

		PhotonBullet bullet = newBullet.GetComponent<PhotonBullet>();
		bullet.m_actionController = this;

		PhotonView nViews = newBullet.GetComponentInChildren<PhotonView>();
		nViews.viewID = id1;

		bullet.GetComponent<PhotonView>().RPC("SetFmcdParam", PhotonTargets.All, new object[] {fmcd_unit_param_no, fmcd_sp_param_no});
		bullet.SetGunnerNo (ref bullet, this);

		if (0 <= spSkillIndex) {
			if (m_spBulletList [spSkillIndex] == null) {
				m_spBulletList [spSkillIndex] = new List<PhotonBullet>();
			}
			if (m_spBulletObjectList [spSkillIndex] == null) {
				m_spBulletObjectList [spSkillIndex] = new List<GameObject>();
			}

			if (false == m_spBulletList [spSkillIndex].Contains (bullet)) {
				m_spBulletList [spSkillIndex].Add (bullet);
			}
			if (false == m_spBulletObjectList [spSkillIndex].Contains (newBullet)) {
				m_spBulletObjectList [spSkillIndex].Add (newBullet);
			}
		} else {

			if (m_bulletList == null) {
				m_bulletList = new List<PhotonBullet>();
			}
			if (m_bulletObjectList == null) {
				m_bulletObjectList = new List<GameObject>();
			}

			if (false == m_bulletList.Contains (bullet)) {
				m_bulletList.Add (bullet);
			}
			if (false == m_bulletObjectList.Contains (newBullet)) {
				m_bulletObjectList.Add (newBullet);
			}
		}
	}

	/// <summary>
	/// Looks up an existing object by view ID instead of instantiating one. A negative spSkillIndex
	/// files it in the Res lists rather than the normal pool.
	/// </summary>
	public void CreateResBulletWithViewID(string bulletPrefabName, int viewId, int fmcd_unit_param_no, int[] fmcd_sp_param_no, int spSkillIndex) {
		GameObject newBullet = PhotonView.Find(viewId).gameObject;

		PhotonBullet bullet = newBullet.GetComponent<PhotonBullet>();

		if (0 <= spSkillIndex) {
			if (m_spBulletList [spSkillIndex] == null) {
				m_spBulletList [spSkillIndex] = new List<PhotonBullet>();
			}
			if (m_spBulletObjectList [spSkillIndex] == null) {
				m_spBulletObjectList [spSkillIndex] = new List<GameObject>();
			}
		} else {
			if (m_ResBulletList == null) {
				m_ResBulletList = new List<PhotonBullet>();
			}
			if (m_ResBulletObjectList == null) {
				m_ResBulletObjectList = new List<GameObject>();
			}
		}

		// Lists were created above regardless, so a missing PhotonBullet component only skips the
		// setup and the bullet registration.
		if (null != bullet) {
			bullet.m_actionController = this;

			bullet.GetComponent<PhotonView>().RPC("SetFmcdParam", PhotonTargets.All, new object[] {fmcd_unit_param_no, fmcd_sp_param_no});
			bullet.SetGunnerNo (ref bullet, this);

			if (0 <= spSkillIndex) {
				if (false == m_spBulletList [spSkillIndex].Contains (bullet)) {
					m_spBulletList [spSkillIndex].Add (bullet);
				}
			} else {
				if (false == m_ResBulletList.Contains (bullet)) {
					m_ResBulletList.Add (bullet);
				}
			}
		}

		// The GameObject is registered separately from the component, so the object list can gain
		// an entry even when the bullet list does not.
		if (null != newBullet) {
			if (0 <= spSkillIndex) {
				if (false == m_spBulletObjectList[spSkillIndex].Contains (newBullet)) {
					m_spBulletObjectList[spSkillIndex].Add (newBullet);
				}
			} else {
				if (false == m_ResBulletObjectList.Contains (newBullet)) {
					m_ResBulletObjectList.Add (newBullet);
				}
			}
		}
	}
}
