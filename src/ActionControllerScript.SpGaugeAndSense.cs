/*
 * Answers hit-point and team queries for a unit, and runs its two special-skill gauge slots and
 * its timed sense modifiers. Gauge values are kept per slot in m_spSkillGauge against one shared
 * maximum, and m_currentSpSkillIndex picks the slot that most getters and setters touch;
 * ChangeSpSkill moves that index. A networked copy that is not owned locally takes its gauges from
 * the synchronizer and does not compute them. SetupSense and SenseResetParameter raise a start
 * trigger, the next SenseAlways call runs the Always and StartOnce sense checks once, and later
 * calls count down each effect timer and put its multiplier back to neutral. TriggeringCheck
 * routes game events to the sense handlers, and for hits and damage it first adds the attacker's
 * custom-part damage bonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GssSiteSystem.GameConnectProt;

public partial class ActionControllerScript : MonoBehaviour
{
	/// 味方チームか
	public bool IsPlayerTeam
	{
		get
		{
			// Only the Npc and Enemy team ids count as not the player's side; every other value,
			// including unknown ones, returns true.
			switch (m_playerTeam)
			{
				case (int)MissionManager.TeamId.Npc:		return false;	// NPCチーム
				case (int)MissionManager.TeamId.Enemy:		return false;	// 敵チーム
			}
			return true;
		}
	}

	/// 体力無効BOSSか？
	public bool IsBossHpFixed
	{
		get
		{
			// ＢＯＳＳがいるとき
			if (IsEnemy == true &&
				MissionManager.Ref.TargetAC == this &&
				m_csvbUnitParameterEx != null &&
				m_csvbUnitParameterEx.m_bossHpFixedValue > 0)
			{
				return true;
			}
			return false;
		}
	}

	/// 現在のHP (ミッション外ではHP無限として10000を返す)
	public int CurrentHitPoint
	{
		get
		{
			if (MissionManager.Ref != null)
			{
				return m_currentHitPoint; 
			}
			return 10000;
		}
	}

	/// 体力を1にセットする（デバッグビルドのみ）
	public void SetDyingHitPoint()
	{
		// Only a unit that is still alive is lowered to 1, so a dead unit is not revived.
		if (Debug.isDebugBuild &&
			MissionManager.Ref != null &&
			m_currentHitPoint > 0)
		{
			m_currentHitPoint = 1;
		}
	}

	/// 被ダメージ側のプレイヤー
	public ActionControllerScript DamagedOtherPlayer
	{
		get { return m_damagedOtherPlayer; }
		set { m_damagedOtherPlayer = value; }
	}

#region SPスキル関係

	#region SPゲージ取得まわり
	/// 現在のスペシャルゲージ
	public int GetSPSkillGauge()
	{
		// An index outside 0..1 falls back to slot 0. The checks below write to the gauges, so
		// reading a gauge also zeroes any slot whose skill parameter is zero or less.
		if ((0 <= m_currentSpSkillIndex) && (m_currentSpSkillIndex < 2))
		{
			//カスタムパーツ判断
			if ((m_csvbUnitParameter.m_spSkill_1 <= 0))
			{
				m_spSkillGauge[0] = 0;
			}

			if ((m_csvbUnitParameter.m_spSkill_2 <= 0))
			{
				m_spSkillGauge[1] = 0;
			}
			return m_spSkillGauge[m_currentSpSkillIndex];
		}
		return m_spSkillGauge[0];
	}

	/// 現在のスペシャルゲージ(Index選別)
	public int GetSPSkillGauge(int in_SpSkillIndex)
	{
		// Same as the parameterless overload, but for the given slot. A bad index still reads slot
		// 0, and empty slots are zeroed as a side effect.
		if ((0 <= in_SpSkillIndex) && (in_SpSkillIndex < 2))
		{
			//カスタムパーツ判断
			if ((m_csvbUnitParameter.m_spSkill_1 <= 0))
			{
				m_spSkillGauge[0] = 0;
			}

			if ((m_csvbUnitParameter.m_spSkill_2 <= 0))
			{
				m_spSkillGauge[1] = 0;
			}
			return m_spSkillGauge[in_SpSkillIndex];
		}
		return m_spSkillGauge[0];
	}

	/// スペシャルゲージ最大量
	public int SPSkillGaugeMax
	{
		get { return m_spSkillGaugeMax; }
		set { m_spSkillGaugeMax = value; }
	}

	/// スペシャルゲージは満タンか
	public bool CheckSPSkillGaugeisFull()
	{
		// Compares the current slot against the shared maximum; for example, gauge 100 with max
		// 100 is full, and 99 is not.
		return (GetSPSkillGauge() >= SPSkillGaugeMax) ? (true) : (false);
	}
	public bool CheckSPSkillGaugeisFull(int in_SpSkillIndex)
	{
		return (GetSPSkillGauge(in_SpSkillIndex) >= SPSkillGaugeMax) ? (true) : (false);
	}
	#endregion

	#region SPスキルロックオンター決定
	/// SPスキルをロックオンする標的の設定
	public Transform SPSkillTarget
	{
		get
		{
			// The getter repeats the setter's rule on whatever the field holds: a transform
			// without an ActionControllerScript is replaced by its nearest parent's, or by null if
			// there is none.
			if (m_spSkillLockonTarget != null && m_spSkillLockonTarget.GetComponent<ActionControllerScript>() == null)
			{
				ActionControllerScript newTarget;
				newTarget = m_spSkillLockonTarget.GetComponentInParent<ActionControllerScript>();
				if (newTarget != null)
				{
					m_spSkillLockonTarget = newTarget.transform;
				}
				else
				{
					m_spSkillLockonTarget = null;
				}
			}
			return m_spSkillLockonTarget;
		}
		set
		{
			m_spSkillLockonTarget = value;
			// Stores the transform of the owning ActionControllerScript rather than a child part,
			// so callers always get a unit root or null.
			if (m_spSkillLockonTarget != null && m_spSkillLockonTarget.GetComponent<ActionControllerScript>() == null)
			{
				ActionControllerScript newTarget;
				newTarget = m_spSkillLockonTarget.GetComponentInParent<ActionControllerScript>();
				if (newTarget != null)
				{
					m_spSkillLockonTarget = newTarget.transform;
				}
				else
				{
					m_spSkillLockonTarget = null;
				}
			}
		}
	}
	#endregion

	#region SPゲージ増加計算
	public void UpdateSPSkillGaugeUpInterval(float gaugeUpInterval)
	{
		// Both slots get the same interval, and their elapsed-time counters restart from zero.
		for (int spIndex = 0; spIndex < 2; ++spIndex)
		{
			m_spSkillGaugeUpTimeCount[spIndex] = 0.0f;
			m_spSkillGaugeUpInterval[spIndex] = gaugeUpInterval;		// 間隔の更新
		}
	}

	private void UpdateSPSkillGaugeUpTimeCount()
	{
		// In an online session, a view owned by another client only mirrors the received gauge
		// array and skips all local gauge growth.
		if (!PhotonNetwork.offlineMode 
			&& MyPhotonView != null 
			&& !MyPhotonView.isMine)
		{
            if (m_syncronizer.GetReceiveSPGauge != null)
                m_spSkillGauge = m_syncronizer.GetReceiveSPGauge;
			return;
		}

		//SPスキル常時満タンデバック
		if (m_isDebugAlwaysSpSkillFull)
		{
			//SPスキルのゲージ量を最大量にする
			for(int spCount=0; spCount < 2; spCount++)
			{
				m_spSkillGauge[spCount] = m_spSkillGaugeMax;
			}
		}

		//カスタムパーツ判断
		switch(m_currentSpSkillIndex)
		{
		case 0:
			if ((m_csvbUnitParameter.m_spSkill_1 <= 0))
			{
				m_spSkillGauge[0] = 0;
				return;
			}
			break;
		case 1:
			if ((m_csvbUnitParameter.m_spSkill_2 <= 0))
			{
				m_spSkillGauge[1] = 0;
				return;
			}
			break;
		}
		// The fill rate of the current slot is reported to the chronicle system, but only for
		// bosses, extended bosses and regular enemies.
		int gaugeRate = UtilityScript.CalcGaugeRate(GetSPSkillGauge(), SPSkillGaugeMax);
		if (isBoss == true || isExBoss == true)
			// ボスのSPゲージビット計算処理
			ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.BossSP, gaugeRate);
		else if (m_photonSetType == PhotonSetType.Enemy)
			// 雑魚敵のSPゲージビット計算処理
			ChronicleManager.Ref.ChronicleEffectStart(PhotonStageManager.Ref.m_questData.m_no, ChronicleManager.Timing.EnemySP, gaugeRate);

		// The sense multiplier is 1.0 unless a sense effect has raised it; SenseAlways puts it
		// back to 1.0 when its timer runs out.
		float spSkillRateBySense = m_spRateBySense;
		for (int spIndex = 0; spIndex < 2; ++spIndex)
		{
			SpSkillGaqugeIntervalUpdate(spSkillRateBySense, spIndex);
		}
	}
	#endregion
	#region SPゲージ減少計算
	public void UseSPSkillGauge()
	{
		// Empties only the selected slot and marks a special skill as playing. The indexed
		// overload empties the given slot without setting that flag.
		m_spSkillGauge[m_currentSpSkillIndex] = 0;
		// SPスキル発動判定
		m_spSkillPlaying = true;
	}

	public void UseSPSkillGauge(int in_SpSkillIndex)
	{
		m_spSkillGauge[in_SpSkillIndex] = 0;
	}
	#endregion

	#region SPゲージパラメーター調整
	public void SetSPSkillGauge(int current, int max)
	{
		// The value is clamped with the new max before the max is stored; for example, current 150
		// with max 100 stores 100. The max is shared, so it also changes the limit of the other
		// slot.
		m_spSkillGauge[m_currentSpSkillIndex] = Mathf.Clamp(current, 0, max);
		m_spSkillGaugeMax = max;
	}
	public void AddSPSkillGauge(int add)
	{
		// A negative add lowers the gauge but stops at 0, and the result never passes the shared
		// max. The recovery effect plays even when nothing changes.
		m_spSkillGauge[m_currentSpSkillIndex] = Mathf.Clamp(m_spSkillGauge[m_currentSpSkillIndex] + add, 0, m_spSkillGaugeMax);
		m_effectHpUp.PlayOneShot();
	}
	// SPゲージを％で引数にして回復させる
	public void AddSPSkillGauge(float rate)
	{
		// 小数点切捨て
		int add = (int)(m_spSkillGaugeMax * rate);
		// Rate is a fraction of the max, truncated: max 1000 and rate 0.25 adds 250, and rate
		// 0.1234 adds 123.
		m_spSkillGauge[m_currentSpSkillIndex] = Mathf.Clamp(m_spSkillGauge[m_currentSpSkillIndex] + add, 0, m_spSkillGaugeMax);
		m_effectHpUp.PlayOneShot();
	}
	#endregion

	#region SPゲージ操作
	/// SPゲージを最大値まで回復させる
	public void SPGaugeFullCharge()
	{
		// Fills both slots, not just the selected one.
		for(int spCount = 0; spCount < 2; spCount++)
			m_spSkillGauge[spCount] = m_spSkillGaugeMax;		// 完全回復
	}

	/// デバック用：ゲージを常に最大量にし続けるかどうか
	public void AlwaysSPGaugeFullCharge(bool enable)
		{ m_isDebugAlwaysSpSkillFull = enable; }
	#endregion

	#region CSVB情報取得
	/// 現在のスペシャルスキルCSVB
	public SPSkillParameter SPSkillCSVB
	{
		// Indexes by the selected slot with no bounds check; GetSPSkillCSVB is the checked form.
		get{ return m_spSkillCSVB[m_currentSpSkillIndex]; }
	}

	public SPSkillParameter GetSPSkillCSVB(int spSkillIndex)
	{
		// Returns null when the array is missing or the index is at or past its length.
		if (m_spSkillCSVB == null || m_spSkillCSVB.Length <= spSkillIndex)
		{
			return null;
		}
		return m_spSkillCSVB[spSkillIndex];
	}
	#endregion

	#region スペシャルスキル使用スキル変更
	public void ChangeSpSkill(int index)
	{
		// Ignores an index at or beyond the unit's skill count, and a slot whose parameter number
		// is 0. Otherwise the switch redirects every gauge accessor that uses the current slot.
		if (m_spSkillNum <= index)
		{
			return;
		}
	
		if (m_spSkillCSVB[index].m_no == 0)
		{
			return;
		}
		m_currentSpSkillIndex = index;
	}

	/// 選ばれているスペシャルスキル
	public int CurrentSpSkillIndex
	{
		get { return m_currentSpSkillIndex; }
	}
	#endregion

	#region スペシャルスキル機雷初期化
	private void InitSpSkill()
	{

		// Each slot whose bullet type is Funnel gets its own FunnelManager component, initialised
		// with that slot's index. Other slots leave their array entry untouched.
		for (int nowPlayerSPskillCount = 0; nowPlayerSPskillCount < g_spSkillNum; ++nowPlayerSPskillCount)
		{
			UnitParameter.PhotonBulletType bulletType = (UnitParameter.PhotonBulletType)m_spSkillCSVB[nowPlayerSPskillCount].m_bulletType;
			if (bulletType == UnitParameter.PhotonBulletType.Funnel)
			{
				m_funnelManager[nowPlayerSPskillCount] = gameObject.AddComponent<FunnelManager>();
				m_funnelManager[nowPlayerSPskillCount].Init(this, m_spSkillCSVB[nowPlayerSPskillCount], nowPlayerSPskillCount);
			}
		}
	}
	#endregion
#endregion

#region センス関係
	/// センスリストアクセス用
	public List<SenseParameter> senseParam { get { return m_senseParam; } }

	/// 1人用の開始時の初期化
	private void SetupSense(List<UnitSelect.PilotStatus.SenseParam> senseParam)
	{
		// Resetting raises the start trigger, so the next SenseAlways call applies the Always and
		// StartOnce senses for the new list.
		SenseResetParameter();
		m_senseIcon = null;
		// 各種パラメータを取り寄せ
		if (MissionManager.Ref == null)
		{
			return;
		}
		if (senseParam != null)
		{
			// The list is cleared only when a new one is supplied; a null argument keeps the
			// previous entries.
			m_senseParam.Clear();
			foreach (UnitSelect.PilotStatus.SenseParam sense in senseParam)
			{
				// Entries with an id of zero or less, or flagged invalid, are skipped, so the list
				// holds only usable senses.
				if (sense.m_id <= 0)
				{
					continue;
				}
				if (!sense.m_valid)
				{
					continue;
				}

				// センスリストに登録
				m_senseParam.Add(CsvbManager.GetSenseParameter(sense.m_id));
			}
		}
		if (m_senseIcon == null)
		{
			m_senseIcon = SenseIcon.Create(this);
		}
	}

	/// 1人用の終了時の開放
	private void ReleaseSense()
	{
		if (m_senseIcon != null)
		{
			// Destroys the icon's whole GameObject, not just the component, and then drops the
			// reference.
			Destroy(m_senseIcon.gameObject);
		}
		m_senseIcon = null;
	}

	/// センス効果を強制キャンセルして通常状態にする(開始時と敗戦で使用)
	private void SenseResetParameter()
	{
		m_senseStartTriger = true;
		// The start trigger makes the next SenseAlways call apply the initial senses again, after
		// the additive values below are cleared.
		SenseResetAddParameter();
	}

	/// センス効果の中で加算系を強制キャンセルして通常時の状態にする
	private void SenseResetAddParameter()
	{
		// SPゲージの増える割合
		m_spRateBySense = 1.0f;
		// SPゲージの増える割合 時間
		m_spRateTimeBySense = 0.0f;
		// ダイ時判定
		m_senseDyingTriger = true;
		// 弾発射スピード倍速
		m_bulletSpeedRateBySense = 1.0f;
		// 攻撃力ダメージ回復 良
		m_bulletDamageRateBySenseGood = 1.0f;
		// 攻撃力ダメージ回復 時間
		m_bulletDamageRateTimeBySenseGood = 0.0f;
		// 攻撃力ダメージ回復 悪
		m_bulletDamageRateBySenseWeek = 1.0f;
		// 攻撃力ダメージ回復 時間
		m_bulletDamageRateTimeBySenseWeek = 0.0f;
		// カスタムパーツ効果発動
		m_bulletDamageRateBySenseParts = 1.0f;
		// カスタムパーツ効果時間
		m_bulletDamageRateTimeBySenseParts = 0.0f;
		// 対敵のガード効果 良
		m_armorRateBySenseGood = 1.0f;
		// 対敵のガード効果 時間
		m_armorRateTimeBySenseGood = 0.0f;
		// 対敵のガード効果 悪
		m_armorRateBySenseWeek = 1.0f;
		// 対敵のガード効果 時間
		m_armorRateTimeBySenseWeek = 0.0f;
		
		// 予想射撃有効時間
		m_predictionShootTimeBySense = 0.0f;
		// ダメージ無効時間
		m_noDamageBySense = 0.0f;
		// 対敵のガード持続時間
		m_guardTimeForSense = 0.0f;
		// アイテム追加時間 センス
		m_itemAddTimeBySenseTimer = 0.0f;
		// サーベル発動リテイク時間
		m_senseSaberLastFireRateTimer = 0.0f;
		// サーベル発動リテイク有効時間
		m_senseSaberLastFireRate = 0.0f;
		// 緊急離脱ダメージ無効時間時間
		m_senseEscapeNoDamageAddTimeTimer = 0.0f;
		// 緊急離脱ダメージ無効時間
		m_senseEscapeNoDamageAddTime = 0.0f;
	}

	/// センスパラメータ適用処理
	public void SenseAlways()
	{
		// Without a photon view, or while either pause is active, neither the first-call setup nor
		// the timer countdown runs.
		if (m_photonView == null)
		{
			return;
		}

		// 一時停止処理
		if (SpecialPause.Ref.IsPause == true || GlobalGameTimeManager.Instance.IsPause == true)
		{
			return;
		}

		if (!m_senseStartTriger)
		{
			//ここからセンス更新処理
			if (m_predictionShootTimeBySense > 0.0f)
			{
				// Each timer drops by scaled frame time; for example, deltaTime 0.016 at time
				// scale 2 takes 0.032 off per call. When it reaches zero, its paired value is
				// reset.
				m_predictionShootTimeBySense -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_predictionShootTimeBySense <= 0.0f)
				{
					m_predictionShootTimeBySense = 0.0f;
					// Besides the timer, the aiming component's prediction rate is cleared, which
					// ends predictive shooting.
					m_actionAiming.m_predictionShootRate = 0.0f;
				}
			}
			if (m_spRateTimeBySense > 0.0f)
			{
				m_spRateTimeBySense -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_spRateTimeBySense <= 0.0f)
				{
					m_spRateTimeBySense = 0.0f;
					m_spRateBySense = 1.0f;
				}
			}
			if (m_armorRateTimeBySenseGood > 0.0f)
			{
				m_armorRateTimeBySenseGood -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_armorRateTimeBySenseGood <= 0.0f)
				{
					m_armorRateTimeBySenseGood = 0.0f;
					m_armorRateBySenseGood = 1.0f;
				}
			}
			if (m_armorRateTimeBySenseWeek > 0.0f)
			{
				m_armorRateTimeBySenseWeek -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_armorRateTimeBySenseWeek <= 0.0f)
				{
					m_armorRateTimeBySenseWeek = 0.0f;
					m_armorRateBySenseWeek = 1.0f;
				}
			}
			if (m_bulletDamageRateTimeBySenseGood > 0.0f)
			{
				m_bulletDamageRateTimeBySenseGood -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_bulletDamageRateTimeBySenseGood <= 0.0f)
				{
					m_bulletDamageRateTimeBySenseGood = 0.0f;
					m_bulletDamageRateBySenseGood = 1.0f;
				}
			}
			if (m_bulletDamageRateTimeBySenseWeek > 0.0f)
			{
				m_bulletDamageRateTimeBySenseWeek -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_bulletDamageRateTimeBySenseWeek <= 0.0f)
				{
					m_bulletDamageRateTimeBySenseWeek = 0.0f;
					m_bulletDamageRateBySenseWeek = 1.0f;
				}
			}
			if (m_bulletDamageRateTimeBySenseParts > 0.0f)
			{
				m_bulletDamageRateTimeBySenseParts -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_bulletDamageRateTimeBySenseParts <= 0.0f)
				{
					m_bulletDamageRateTimeBySenseParts = 0.0f;
					m_bulletDamageRateBySenseParts = 1.0f;
				}
			}
			if (m_noDamageBySense > 0.0f)
			{
				// This timer and the guard timer below have no paired multiplier; they are only
				// clamped at zero.
				m_noDamageBySense -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_noDamageBySense <= 0.0f)
					m_noDamageBySense = 0.0f;
			}
			if (m_guardTimeForSense > 0.0f)
			{
				m_guardTimeForSense -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_guardTimeForSense <= 0.0f)
					m_guardTimeForSense = 0.0f;
			}
			if (m_itemAddTimeBySenseTimer > 0.0f)
			{
				m_itemAddTimeBySenseTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_itemAddTimeBySenseTimer <= 0.0f)
				{
					m_itemAddTimeBySenseTimer = 0.0f;
					m_itemAddTimeBySense = 0.0f;
				}
			}
			if (m_senseSaberLastFireRateTimer > 0.0f)
			{
				m_senseSaberLastFireRateTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_senseSaberLastFireRateTimer <= 0.0f)
				{
					m_senseSaberLastFireRateTimer = 0.0f;
					m_senseSaberLastFireRate = 0.0f;
				}
			}
			if (m_senseEscapeNoDamageAddTimeTimer > 0.0f)
			{
				m_senseEscapeNoDamageAddTimeTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.m_timeScale;
				if (m_senseEscapeNoDamageAddTimeTimer <= 0.0f)
				{
					m_senseEscapeNoDamageAddTimeTimer = 0.0f;
					m_senseEscapeNoDamageAddTime = 0.0f;
				}
			}
		}
		else
		{
			// センスの初期化
			SenseResetParameter();
			// センスの判定を行うときはセンス判定開始処理(一度だけ行う特殊処理)
			SenseCheck(this, SenseParameter.Timing.Always, false, m_senseStartTriger);
			SenseCheck(this, SenseParameter.Timing.StartOnce, false, m_senseStartTriger);
			// 再度センス判定が開始しないように処理
			m_senseStartTriger = false;
			
			// Returning here means timers do not tick on the setup call.
			return;
		}
		//ここまでセンス更新処理
		switch (MissionManager.Ref.missionState)
		{
			// アクション中
		case MissionManager.MissionState.Action:
			break;
		default:
			return;
		}

		// 再度センス開始処理が開始しないように処理
		m_senseStartTriger = false;
	}

	public void CustomPartsReflectionParam()
	{
		// 実行するためのキーが立ってない場合はなにもしない
		if (m_equipCpParam == null)
		{
			return;
		}

		// Visits keys 0 through Count-1 and skips keys that are missing or hold null.
		for (int i = 0; i < m_equipCpParam.Count; ++i)
		{
			// 特定の値が入っていなければ処理を実行しない
			if (!m_equipCpParam.ContainsKey(i))
			{
				continue;
			}
			// 入っていてもnullならば
			if (m_equipCpParam[i] == null)
			{
				continue;
			}
			EquipCustomPartsParam equipCpParam = m_equipCpParam[i];

			if (equipCpParam.m_equipEffTypeNum <= 0)
			{
				continue;
			}

			if (equipCpParam.m_equipEffType == null)
			{
				continue;
			}

			bool moveAttribute = false;

			// With no stage manager or quest data, the stage is treated as not space, so only
			// ground speed parts apply.
			if (PhotonStageManager.Ref != null && PhotonStageManager.Ref.m_questData != null)
				moveAttribute = PhotonStageManager.Ref.m_questData.MoveAttributeIsSpace();

			// 実際のカスタムパーツの効果取得
			for (int effCount = 0; effCount < equipCpParam.m_equipEffTypeNum; effCount++)
			{
				CustomPartsCommon.PartsEffect partsEffectType = (CustomPartsCommon.PartsEffect)equipCpParam.m_equipEffType[effCount];
				if (partsEffectType <= 0)
				{
					continue;
				}
				GssSiteSystem.GameConnectProt.s_cp_effect_param effectParam = equipCpParam.m_equipEffectParam[effCount];
				if (effectParam == null)
				{
					continue;
				}
			
				if (effectParam.effect_value_array == null)
				{
					continue;
				}
				// The raw value is scaled by one hundredth and truncated; for example, 1500 gives
				// 15, and 199 gives 1.
				int effectAddParamInt = (int)((effectParam.effect_value_array[0] + 0.05f) * 0.01f);

				switch(partsEffectType)
				{
				case CustomPartsCommon.PartsEffect.Attack:
				case CustomPartsCommon.PartsEffect.Deffence:
				case CustomPartsCommon.PartsEffect.Hp:
				default:
					break;
				// Ground and space speed parts are exclusive by stage type. The bonus is added to
				// whatever the five movement fields already hold.
				case CustomPartsCommon.PartsEffect.GroundMoveSpeed:
					if(!moveAttribute)
					{
						m_moveAddCustomParts	+= effectAddParamInt;	// 移動
						m_rotaAddCustomParts	+= effectAddParamInt;	// 回転
						m_dashAddCustomParts	+= effectAddParamInt;	// ダッシュ
						m_stepAddCustomParts	+= effectAddParamInt;	// ステップ後退
						m_stepIntoAddCustomParts += effectAddParamInt;  // ステップ前進
					}
					break;
				case CustomPartsCommon.PartsEffect.SpaceMoveSpeed:
					if(moveAttribute)
					{
						m_moveAddCustomParts	 += effectAddParamInt;	// 移動
						m_rotaAddCustomParts	 += effectAddParamInt;	// 回転
						m_dashAddCustomParts	 += effectAddParamInt;	// ダッシュ
						m_stepAddCustomParts	 += effectAddParamInt;	// ステップ後退
						m_stepIntoAddCustomParts += effectAddParamInt;  // ステップ前進
					}
					break;
				}
			}
		}
	}	

	// パーツブレイク時（トドメ以外）のダメージ
	public void CustomPartsCheckDamage(ActionControllerScript gunnerAc, int equipCpEffIdx, ref int damageResult)
	{
		// ここでnullが出るようじゃまずい。。。
		if(gunnerAc == null)
		{
			return;
		}

		// Bonuses are summed separately and added once at the end, so every percentage is based on
		// the original damage, not on damage already increased.
		int argMax = 0;	// ここに増加分の値に格納してく

		//　gunnerAc(攻撃してくる側)の装備中のカスタムパーツの数ループ回して、
		// 指定された効果種のものだけ加算する
		for (int i = 0; i < gunnerAc.GetEquipCpParamCount; ++i)
		{
			// 装備しているカスタムパーツを引っ張り出す
			EquipCustomPartsParam equipCustomPartsParam = gunnerAc.GetEquipCpParam(i);
			if (equipCustomPartsParam == null)
				continue;
			if (equipCustomPartsParam.m_equipEffTypeNum <= 0)
				continue;
			if (equipCustomPartsParam.m_equipEffType == null)
				continue;

			bool moveAttribute = false;
			if (PhotonStageManager.Ref != null && PhotonStageManager.Ref.m_questData != null)
				moveAttribute = PhotonStageManager.Ref.m_questData.MoveAttributeIsSpace();

			//　カスタムパーツの効果の数ループ回す
			for (int e = 0; e < equipCustomPartsParam.m_equipEffTypeNum; e++)
			{
				CustomPartsCommon.PartsEffect partsEffectType = (CustomPartsCommon.PartsEffect)equipCustomPartsParam.m_equipEffType[e];
				// 指定された効果種以外は対象外
				if ((int)partsEffectType != equipCpEffIdx)
				{
					continue;
				}
				if (partsEffectType <= 0)
				{
					continue;
				}
				GssSiteSystem.GameConnectProt.s_cp_effect_param effectParam = equipCustomPartsParam.m_equipEffectParam[e];
				if (effectParam == null)
				{
					continue;
				}
				if (effectParam.effect_value_array == null)
				{
					continue;
				}
				int effectAddParamInt = (int)((effectParam.effect_value_array[0] + 0.05f) * 0.01f);

				switch (partsEffectType)
				{
				case CustomPartsCommon.PartsEffect.ExBossPartsBreakDamage:
					// ダメージに対する割合を加算
					// 値のパーセントになおすため0.01fを掛ける
					float exBossBreakAdd = (effectAddParamInt * 0.01f);
					// 値を加算
					argMax += (int)((damageResult * exBossBreakAdd) + 0.05f);
					break;

				case CustomPartsCommon.PartsEffect.StrikersBurstDamage:
					// 装備中のみ固定値を加算
					// 値を加算
					argMax += effectAddParamInt;
					break;
				}
			}
		}

		// バトルのダメージに入れる
		damageResult += argMax;
	}

	// センス判定
	public void TriggeringCheck(GenerationTiming timing, ActionControllerScript gunnerAc = null)
	{
		switch (timing)
		{
		case GenerationTiming.Always:
			// Icon display is enabled and addMode is false for the Always check.
			SenseCheck(this, SenseParameter.Timing.Always, false, true);
			break;
		case GenerationTiming.StartOnce:
			// StartOnce goes through SenseAlways, so it runs the start checks only if the start
			// trigger is set; otherwise it just advances the timers.
			SenseAlways();
			break;
		case GenerationTiming.GetItem:
			SenseGetItem();
			break;
		case GenerationTiming.Dying:
			SenseDying();
			break;
		case GenerationTiming.Step:
			// Step passes the attacker as gunner, and this unit both as the sense source and as
			// the damaged side.
			SenseCheck(this, gunnerAc, this, SenseParameter.Timing.Step, true, true);
			break;
		case GenerationTiming.Crash:
			SenseCrash();
			break;
		case GenerationTiming.SpMax:
			SenseSpMax();
			break;
		}
	}
	
	// センス判定
	public void TriggeringCheck(GenerationTiming timing, ActionControllerScript gunnerAc, bool isPartsDamage, ref int damageResult, ref float downValue)
	{
		switch (timing)
		{
		case GenerationTiming.Hit:
		case GenerationTiming.Damage:
			// The part bonus is added before SenseDamage and SenseHit, so both see the increased
			// damage. Timings other than Hit and Damage do nothing.
			if (isPartsDamage)
			{
				CustomPartsCheckDamage(gunnerAc, 7, ref damageResult);
			}
			SenseDamage(gunnerAc, ref damageResult);
			SenseHit(gunnerAc, ref damageResult, ref downValue);
			break;
		}
	}

	/// <summary>センスパラメータ発動</summary>
	/// <param name="checkAc">センス発生者、つまりこのコードを組み込んでいる側</param>
	static private bool SenseCheck(ActionControllerScript checkAc/*how*/, SenseParameter.Timing timing/*when*/, bool addMode, bool iconEnable)
	{
		// Uses the same unit for the sense source, attacker and damaged roles.
		return SenseCheck(checkAc, checkAc, checkAc, timing, addMode, iconEnable);
	}

	/// <summary>センスパラメータ発動</summary>
	/// <param name="checkAc">センスを発生させたAC</param>
	/// <param name="gunnerAc">攻撃した側のAC</param>
	/// <param name="damagerAc">ダメージを受けた側のAC</param>
	static private bool SenseCheck(ActionControllerScript checkAc/*how*/, ActionControllerScript gunnerAc, ActionControllerScript damagerAc, SenseParameter.Timing timing/*when*/, bool addMode, bool iconEnable)
	{
		// Throwaway values fill the ref parameters, so any damage or down adjustment made by the
		// full overload is discarded here.
		int dummyValue = 0;
		float dummyf = 0.0f;
		return SenseCheck(checkAc, gunnerAc, damagerAc, timing, addMode, iconEnable, ref dummyValue, ref dummyf);
	}
#endregion
}
