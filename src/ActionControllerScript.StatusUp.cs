/*
 * Applies and clears timed stat bonuses for a unit. Attack, movement speed, motion speed and
 * defense bonuses are stored one field per source (drop item, sense, SP skill, field effect), and
 * each stat has an array of remaining times indexed by the source number. Each StatusUp call
 * stores the bonus, fills that source's time slot, plays an up or down effect from the bonus sign
 * and pushes an icon entry to the owner's SimpleInformation. Each Restore call zeroes the bonus
 * and the slot and re-runs the same icon step. InitRestTime must run before any of these because
 * it allocates the arrays they index. The rest of the class drives timed support strikes ticked by
 * UpdateSupportAttack, SE tracks, the SP texture swap, target selection and SP panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GssSiteSystem;
using FieldMangerProperty;

/// <summary>
/// アクションコントローラスクリプト
/// </summary>

public partial class ActionControllerScript : MonoBehaviour
{
	#region パラメータ強化関連

	/// <summary>
	/// 攻撃力強化（オーバーロード）
	/// </summary>
	/// <param name="rate">強化率</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
    public void AttackStatusUp( float rate, float time, int statusUpType )
	{
		// Each time array has ST_STATUS_MAX slots, so a value at or above it would index past the
		// end; it is dropped before any field changes.
		if ( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		// Stays false when statusUpType matches no case below, and false makes
		// PlayAttackStatusEffect play the down effect.
		bool enableAttack = false;
		switch ( (StatusUpType)statusUpType )
		{
		// The bonus is a fraction of base bullet damage, truncated toward zero. With
		// m_bulletDamage 150, rate 0.1 gives 15 and rate -0.1 gives -15, which is a debuff.
		case StatusUpType.TYPE_DROPITEM:
			// ドロップアイテムの攻撃力上昇値を上昇率から決める
			m_bulletDamageAddItem = (int)( m_bulletDamage * rate );

			// A bonus that truncates to 0 returns before the timer, effect and icon; for example
			// damage 5 with rate 0.1 gives 0.5, which becomes 0. The field has already been
			// overwritten with that 0.
			if ( 0 == m_bulletDamageAddItem )
			{
				return;
			}

			// With time 10 and m_itemAddTimeBySense 3, the slot holds 13. Sense and field-effect
			// sources get no extension.
			m_attackUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			// Zero cannot reach this line, so the sign alone picks the effect: positive plays the
			// up effect and negative plays the down effect.
			enableAttack = ( 0 < m_bulletDamageAddItem );
			break;

		case StatusUpType.TYPE_SENSE:
			// センス攻撃力上昇値を上昇率から決める
			m_bulletDamageAddSense = (int)( m_bulletDamage * rate );

			if ( 0 == m_bulletDamageAddSense )
			{
				return;
			}

			m_attackUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_bulletDamageAddSense );
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			// 区域効果攻撃力上昇値を上昇率から決める
			m_bulletDamageAddFieldEffect = (int)( m_bulletDamage * rate );

			if ( 0 == m_bulletDamageAddFieldEffect )
			{
				return;
			}

			m_attackUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_bulletDamageAddFieldEffect );
			break;
		}

		// The effect always plays once the switch finishes, even when no case matched.
		PlayAttackStatusEffect( enableAttack );
		// The icon is given the time slot just written, so its display length follows this
		// source's remaining time.
		DispAttackStatusUpIcon( m_attackUpRestTime[ statusUpType ] );
	}


	/// <summary>
	/// 攻撃力強化（オーバーロード）
	/// </summary>
	/// <param name="add">強化量</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
	public void AttackStatusUp( int add, float time, int statusUpType )
	{
		// Same bound as the rate overload; a value at or above ST_STATUS_MAX would overrun the
		// time array.
		if ( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		bool enableAttack = false;
		switch ( (StatusUpType)statusUpType )
		{
		// Takes the bonus as an absolute amount instead of a fraction of m_bulletDamage. Otherwise
		// it follows the rate overload step by step, including the early return on 0 and the
		// drop-item time extension.
		case StatusUpType.TYPE_DROPITEM:
			// ドロップアイテムの攻撃力上昇値
			m_bulletDamageAddItem = add;	// 直値で代入

			if ( 0 == m_bulletDamageAddItem )
			{
				return;
			}

			m_attackUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			enableAttack = ( 0 < m_bulletDamageAddItem );
			break;

		case StatusUpType.TYPE_SENSE:
			// センス攻撃力上昇値
			m_bulletDamageAddSense = add;	// 直値で代入

			if ( 0 == m_bulletDamageAddSense )
			{
				return;
			}

			m_attackUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_bulletDamageAddSense );
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			// 区域効果攻撃力上昇値
			m_bulletDamageAddFieldEffect = add;	// 直値で代入

			if ( 0 == m_bulletDamageAddFieldEffect )
			{
				return;
			}

			m_attackUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_bulletDamageAddFieldEffect );
			break;
		}

		// Sign of the stored amount decides the effect: add 20 plays the up effect, add -20 plays
		// the down effect.
		PlayAttackStatusEffect( enableAttack );
		DispAttackStatusUpIcon( m_attackUpRestTime[ statusUpType ] );
	}


	/// <summary>
	/// 攻撃力強化アイコン表示
	/// </summary>
	/// <param name="time">時間</param>
	private void DispAttackStatusUpIcon( float time )
	{
		// Default direction; it is always overwritten below, or the method returns.
		bool isUp		= true;

		// The direction comes from AllAttackCorrctVal rather than from the bonus just applied.
		// When it is 0, no icon entry is added at all.
		int val = AllAttackCorrctVal;
		if ( 0 < val )
		{
			isUp = true;
		}
		else if ( 0 > val )
		{
			isUp = false;
		}
		else
		{
			return;
		}

		// 反映されているか確認
		PilotPlayer	player		= gameObject.GetComponent<PilotPlayer>();
		// Only a PilotPlayer or PilotEnemy on the same object carries the SimpleInformation that
		// shows the icon; a unit with neither gets no icon.
		PilotEnemy	enemy		= gameObject.GetComponent<PilotEnemy>();
		if ( null == player && null == enemy )
		{
			return;
		}

		SimpleInformation statusInfo = null;
		// If both components exist, the player's information is used.
		if ( null != player )
		{
			statusInfo = player.m_simpleInfomation;
		}
		else if ( null != enemy )
		{
			statusInfo = enemy.m_simpleInfomation;
		}

		if ( null == statusInfo )
		{
			return;
		}

		// The direction comes only from the sign of val, not from how large it is.
		SimpleInformation.StatusInfo.Direction direction = isUp ? SimpleInformation.StatusInfo.Direction.Up : SimpleInformation.StatusInfo.Direction.Down;
		SimpleInformation.StatusInfo status = new SimpleInformation.StatusInfo();
		status.m_changeState	= SimpleInformation.StatusInfo.ChangeState.Atk;
		status.m_direction		= direction;
		// SimpleInformation works out the shown duration from the change kind and the time passed
		// in. After a restore that time is 0.
		float timeEffect		= statusInfo.GetStatusUpDispTime( status.m_changeState, time );
		status.m_timeEffect		= timeEffect;
		// Each call queues a new entry that starts from zero elapsed time; earlier entries are not
		// removed here.
		status.m_currentTime	= 0.0f;

		statusInfo.AddStatus( status );
	}


	/// <summary>
	/// 攻撃力強化復旧
	/// </summary>
	/// <param name="statusUpType">強化タイプ</param>
	private void RestoreAttackStatus( int statusUpType )
	{
		if ( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		// Unlike the StatusUp overloads, this also has a TYPE_SPSKILL case, which clears
		// m_bulletDamageAddSP. No method in this file sets that field.
		switch ( (StatusUpType)statusUpType )
		{
		case StatusUpType.TYPE_DROPITEM:
			m_bulletDamageAddItem = 0;
			break;

		case StatusUpType.TYPE_SENSE:
			m_bulletDamageAddSense = 0;
			break;

		case StatusUpType.TYPE_SPSKILL:
			m_bulletDamageAddSP = 0;
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			m_bulletDamageAddFieldEffect = 0;
			break;
		}

		// ステータスクリア
		m_attackUpRestTime[ statusUpType ]	= 0.0f;

		// Passes the cleared time of 0. If AllAttackCorrctVal is still nonzero from other sources,
		// a fresh entry with that direction is added; otherwise nothing is shown.
		DispAttackStatusUpIcon( m_attackUpRestTime[ statusUpType ] );
	}


    /// <summary>
    /// 攻撃力強化エフェクト再生
    /// </summary>
    /// <param name="is_up"></param>
	private void PlayAttackStatusEffect( bool is_up )
	{
		// Any false value plays the down effect, including the case where no source matched.
		if( true == is_up )
		{
			m_effectAttackStatusUp.PlayOneShot();
		}
		else
		{
			m_effectAttackStatusDown.PlayOneShot();
		}
	}


	/// <summary>
	/// 移動速度強化（オーバーロード）
	/// </summary>
	/// <param name="rate">強化率</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
    public void SpeedStatusUp( float rate, float time, int statusUpType )
	{
        // Guards the m_speedUpRestTime index the same way the attack methods guard theirs.
        if( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
        {
            return;
        }

		bool enableAttack = false;
		switch ( (StatusUpType)statusUpType )
		{
		case StatusUpType.TYPE_DROPITEM:
			// Unlike attack and defense, the rate is stored as given, not multiplied by a base
			// value: rate 0.2 stores 0.2 and rate -0.3 stores -0.3.
			m_moveAddRateItem = rate;

			if ( 0 == m_moveAddRateItem )
			{
				return;
			}

			// Drop-item speed gets the same m_itemAddTimeBySense extension as the attack and
			// defense drop items.
			m_speedUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			enableAttack = ( 0 < m_moveAddRateItem );
			break;

		case StatusUpType.TYPE_SENSE:
			m_moveAddRateSense = rate;

			if ( 0 == m_moveAddRateSense )
			{
				return;
			}

			m_speedUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_moveAddRateSense );
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			m_moveAddRateFieldEffect = rate;

			if ( 0 == m_moveAddRateFieldEffect )
			{
				return;
			}

			m_speedUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_moveAddRateFieldEffect );
			break;
		}

		// Negative rates play the speed-down effect.
		PlaySpeedStatusEffect( enableAttack );
		// Type 0 makes the icon read the movement-speed correction rather than the motion-speed
		// one.
		DispSpeedStatusUpIcon( m_speedUpRestTime[ statusUpType ], 0 );
	}


	/// <summary>
	/// 速度強化アイコン表示
	/// </summary>
	/// <param name="time">時間</param>
	private void DispSpeedStatusUpIcon( float time, int speedUpType = 0 )
	{
		bool isUp	= true;
		float val	= 0.0f;
		// speedUpType picks the value that drives the icon: 0 for movement and 1 for motion. Any
		// other value leaves val at 0, so the method returns without an icon.
		switch ( speedUpType )
		{
		case 0:
			val = AllMoveSpeedAddRateCorrctVal;
			break;
		case 1:
			val = AllMotionSpeedAddRateCorrctVal;
			break;
		}

		if ( 0 < val )
		{
			isUp = true;
		}
		else if ( 0 > val )
		{
			isUp = false;
		}
		else
		{
			return;
		}

		// 反映されているか確認
		PilotPlayer	player		= gameObject.GetComponent<PilotPlayer>();
		PilotEnemy	enemy		= gameObject.GetComponent<PilotEnemy>();
		if ( null == player && null == enemy )
		{
			return;
		}

		SimpleInformation statusInfo = null;
		if ( null != player )
		{
			statusInfo = player.m_simpleInfomation;
		}
		else if ( null != enemy )
		{
			statusInfo = enemy.m_simpleInfomation;
		}

		if ( null == statusInfo )
		{
			return;
		}

		// Both speed kinds share the Spd icon kind below; only the value checked differs.
		SimpleInformation.StatusInfo.Direction direction = isUp ? SimpleInformation.StatusInfo.Direction.Up : SimpleInformation.StatusInfo.Direction.Down;
		SimpleInformation.StatusInfo status = new SimpleInformation.StatusInfo();
		// Movement and motion speed both report as Spd, so the player cannot tell them apart by
		// icon kind.
		status.m_changeState	= SimpleInformation.StatusInfo.ChangeState.Spd;
		status.m_direction		= direction;
		float timeEffect		= statusInfo.GetStatusUpDispTime( status.m_changeState, time );
		status.m_timeEffect		= timeEffect;
		status.m_currentTime	= 0.0f;

		statusInfo.AddStatus( status );
	}


	/// <summary>
	/// 移動速度強化復旧
	/// </summary>
	/// <param name="statusUpType">強化タイプ</param>
    private void RestoreSpeedStatus( int statusUpType )
    {
        if ((int)StatusUpType.ST_STATUS_MAX <= statusUpType)
        {
            return;
        }

		// ステータスクリア
		m_speedUpRestTime[ statusUpType ]	= 0.0f;

        // The slot is zeroed before the bonus here, the opposite order from RestoreAttackStatus.
        // Nothing in between reads the slot, so the end state is the same.
        switch ((StatusUpType)statusUpType)
        {
        case StatusUpType.TYPE_DROPITEM:
            m_moveAddRateItem = 0.0f;
            break;

        case StatusUpType.TYPE_SENSE:
            m_moveAddRateSense = 0.0f;
            break;

        // Clears the SP-skill speed rate, which no StatusUp method in this file writes.
        case StatusUpType.TYPE_SPSKILL:
            m_moveAddRateSP = 0.0f;
            break;

        case StatusUpType.TYPE_FIELDEFFECT:
            m_moveAddRateFieldEffect = 0.0f;
            break;
        }

		// Type 0 again, so the refreshed icon reflects the remaining movement-speed correction.
		DispSpeedStatusUpIcon( m_speedUpRestTime[ statusUpType ], 0 );
    }


	/// <summary>
	/// モーション速度強化
	/// </summary>
	/// <param name="rate">強化率</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
	public void MotionSpeedStatusUp( float rate, float time, int statusUpType )
	{
		bool enableAttack = false;
		// Only the drop-item and sense sources are handled; any other type stores nothing.
		switch ( (StatusUpType)statusUpType )
		{
		case StatusUpType.TYPE_DROPITEM:
			// The rate is stored directly, like movement speed, not scaled by a base value.
			m_MotionSpeedAddRateItem = rate;

			if ( 0 == m_MotionSpeedAddRateItem )
			{
				return;
			}

			// For example, time 8 with an extension of 2 leaves 10 on the motion-speed slot.
			m_motionSpeedUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			enableAttack = ( 0 < m_MotionSpeedAddRateItem );
			break;

		case StatusUpType.TYPE_SENSE:
			m_MotionSpeedAddRateSense = rate;

			if ( 0 == m_MotionSpeedAddRateSense )
			{
				return;
			}

			m_motionSpeedUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_MotionSpeedAddRateSense );
			break;
		}

		// Motion speed has no effects of its own; it reuses the movement-speed up and down
		// effects.
		PlaySpeedStatusEffect( enableAttack );
		// Type 1 makes the icon read AllMotionSpeedAddRateCorrctVal.
		DispSpeedStatusUpIcon( m_motionSpeedUpRestTime[ statusUpType ], 1 );
	}


	/// <summary>
	/// モーション速度強化復旧
	/// </summary>
	/// <param name="statusUpType">強化タイプ</param>
	private void RestoreMotionSpeedStatus( int statusUpType )
	{
		if ( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		m_motionSpeedUpRestTime[ statusUpType ] = 0.0f;

		// Besides the two sources MotionSpeedStatusUp sets, this also clears the SP-skill motion
		// rate.
		switch ( (StatusUpType)statusUpType )
		{
		case StatusUpType.TYPE_DROPITEM:
			m_MotionSpeedAddRateItem = 0.0f;
			break;

		case StatusUpType.TYPE_SENSE:
			m_MotionSpeedAddRateSense = 0.0f;
			break;

		case StatusUpType.TYPE_SPSKILL:
			m_MotionSpeedAddRateSP = 0.0f;
			break;
		}

		// Type 1 makes the icon refresh against the motion-speed correction.
		DispSpeedStatusUpIcon( m_motionSpeedUpRestTime[ statusUpType ], 1 );
	}


    /// <summary>
    /// 移動速度強化エフェクト再生
    /// </summary>
    /// <param name="is_up"></param>
	private void PlaySpeedStatusEffect( bool is_up )
	{
		// Shared by movement and motion speed, so both show the same effects.
		if( true == is_up )
		{
			m_effectSpeedStatusUp.PlayOneShot();
		}
		else
		{
			m_effectSpeedStatusDown.PlayOneShot();
		}
	}


	/// <summary>
	/// 防御力強化（オーバーロード）
	/// </summary>
	/// <param name="rate">強化率</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
    public void DefenseStatusUp( float rate, float time, int statusUpType )
    {
        if( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
        {
            return;
        }

		bool enableAttack = false;
		switch ( (StatusUpType)statusUpType )
		{
		// The armor bonus is a truncated fraction of m_armor: armor 80 with rate 0.25 gives 20,
		// and armor 3 with rate 0.1 gives 0, which returns early.
		case StatusUpType.TYPE_DROPITEM:
			// ドロップアイテムの防御力上昇値
			m_armorAddItem = (int)( m_armor * rate );

			if ( 0 == m_armorAddItem )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			enableAttack = ( 0 < m_armorAddItem );
			break;

		case StatusUpType.TYPE_SENSE:
			// センス防御力上昇値
			m_armorAddSense = (int)( m_armor * rate );

			if ( 0 == m_armorAddSense )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_armorAddSense );
			break;

		// Field-effect armor follows the sense rules and is kept separately, so every source can
		// be restored on its own.
		case StatusUpType.TYPE_FIELDEFFECT:
			// 区域効果防御力上昇値
			m_armorAddFieldEffect = (int)( m_armor * rate );

			if ( 0 == m_armorAddFieldEffect )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_armorAddFieldEffect );
			break;
		}

		// The up or down choice follows the sign of the armor bonus just stored.
		PlayDefenseStatusEffect( enableAttack );
		DispDefenseStatusUpIcon( m_defenceUpRestTime[ statusUpType ] );
	}


	/// <summary>
	/// 防御力強化（オーバーロード）
	/// </summary>
	/// <param name="add">強化量</param>
	/// <param name="time">強化時間</param>
	/// <param name="statusUpType">強化タイプ</param>
	public void DefenseStatusUp( int add, float time, int statusUpType )
	{
		if( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		bool enableAttack = false;

		switch ( (StatusUpType)statusUpType )
		{
		// The integer overload stores add as the armor bonus directly, with no reference to
		// m_armor.
		case StatusUpType.TYPE_DROPITEM:
			// ドロップアイテムの防御力上昇値
			m_armorAddItem = add;

			if ( 0 == m_armorAddItem )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time + m_itemAddTimeBySense;	// ドロップアイテムなので時間延長がある

			enableAttack = ( 0 < m_armorAddItem );
			break;

		case StatusUpType.TYPE_SENSE:
			// センス防御力上昇値
			m_armorAddSense = add;

			if ( 0 == m_armorAddSense )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_armorAddSense );
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			// 区域効果防御力上昇値
			m_armorAddFieldEffect = add;

			if ( 0 == m_armorAddFieldEffect )
			{
				return;
			}

			m_defenceUpRestTime[ statusUpType ] = time;

			enableAttack = ( 0 < m_armorAddFieldEffect );
			break;
		}

		PlayDefenseStatusEffect( enableAttack );
		DispDefenseStatusUpIcon( m_defenceUpRestTime[ statusUpType ] );
	}


	/// <summary>
	/// 防御力強化アイコン表示
	/// </summary>
	/// <param name="time">時間</param>
	private void DispDefenseStatusUpIcon( float time )
	{
		bool isUp		= true;

		// Direction comes from AllArmorCorrctVal; when it is 0, no defense icon is added.
		int val = AllArmorCorrctVal;
		if ( 0 < val )
		{
			isUp = true;
		}
		else if ( 0 > val )
		{
			isUp = false;
		}
		else
		{
			return;
		}

		// 反映されているか確認
		PilotPlayer	player		= gameObject.GetComponent<PilotPlayer>();
		PilotEnemy	enemy		= gameObject.GetComponent<PilotEnemy>();
		if ( null == player && null == enemy )
		{
			return;
		}

		SimpleInformation statusInfo = null;
		if ( null != player )
		{
			statusInfo = player.m_simpleInfomation;
		}
		else if ( null != enemy )
		{
			statusInfo = enemy.m_simpleInfomation;
		}

		if ( null == statusInfo )
		{
			return;
		}

		SimpleInformation.StatusInfo.Direction direction = isUp ? SimpleInformation.StatusInfo.Direction.Up : SimpleInformation.StatusInfo.Direction.Down;
		SimpleInformation.StatusInfo status = new SimpleInformation.StatusInfo();
		// Dff is the icon kind for defense; attack and speed use Atk and Spd.
		status.m_changeState	= SimpleInformation.StatusInfo.ChangeState.Dff;
		status.m_direction		= direction;
		float timeEffect		= statusInfo.GetStatusUpDispTime( status.m_changeState, time );
		status.m_timeEffect		= timeEffect;
		status.m_currentTime	= 0.0f;

		statusInfo.AddStatus( status );
	}


	/// <summary>
	/// 防御力復旧
	/// </summary>
	/// <param name="statusUpType">強化タイプ</param>
	private void RestoreDefenceStatus( int statusUpType )
	{
		if ( (int)StatusUpType.ST_STATUS_MAX <= statusUpType )
		{
			return;
		}

		// ステータスクリア
		m_defenceUpRestTime[ statusUpType ]		= 0.0f;

		// TYPE_SPSKILL clears m_armorAddSP, a field the StatusUp overloads never write.
		switch ( (StatusUpType)statusUpType )
		{
		case StatusUpType.TYPE_DROPITEM:
			m_armorAddItem = 0;
			break;

		case StatusUpType.TYPE_SENSE:
			m_armorAddSense = 0;
			break;

		case StatusUpType.TYPE_SPSKILL:
			m_armorAddSP = 0;
			break;

		case StatusUpType.TYPE_FIELDEFFECT:
			m_armorAddFieldEffect = 0;
			break;
		}

		// Re-shows the icon only if AllArmorCorrctVal is still nonzero after this source is
		// cleared.
		DispDefenseStatusUpIcon( m_defenceUpRestTime[ statusUpType ] );
	}


    /// <summary>
    /// 防御力強化エフェクト再生
    /// </summary>
    /// <param name="is_up"></param>
	private void PlayDefenseStatusEffect( bool is_up )
	{
		// Same up/down split as the attack and speed effect helpers.
		if( true == is_up )
		{
			m_effectDefenseStatusUp.PlayOneShot();
		}
		else
		{
			m_effectDefenseStatusDown.PlayOneShot();
		}
	}


	/// <summary>
	/// バレットの大きさの拡大（From移動）
	/// </summary>
	/// <param name="scale">大きさ変更量</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletScaleFromUp( float scale, float restTime )
	{
		// Applies the start-size multiplier to every bullet currently in m_bulletList and turns on
		// size morphing. All bullet modifiers share m_bulletStatusUprestTime, so any later call
		// resets that one timer for all of them.
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].IsSpUseBulletSizeMorph = true;
			m_bulletList[ i ].SpScaleUpAddFromSize = scale;
		}
		// The timer is set even when m_bulletList is empty.
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレットの大きさを元に戻す（From移動）
	/// </summary>
	private void RestoreBulletScaleFrom()
	{
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			// All three size modifiers share the IsSpUseBulletSizeMorph flag, so setting it false
			// here also affects the To-size and time settings.
			m_bulletList[ i ].IsSpUseBulletSizeMorph = false;
			// 1.0 is the neutral multiplier.
			m_bulletList[ i ].SpScaleUpAddFromSize = 1.0f;
		}
		m_bulletStatusUprestTime = 0.0f;
	}


	/// <summary>
	/// バレットの大きさの拡大（To移動）
	/// </summary>
	/// <param name="scale">大きさ変更量</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletScaleToUp( float scale, float restTime )
	{
		// Mirrors bulletScaleFromUp but sets the end-size multiplier.
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].IsSpUseBulletSizeMorph = true;
			m_bulletList[ i ].SpScaleUpAddToSize = scale;
		}
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレットの大きさを元に戻す（To移動）
	/// </summary>
	private void RestoreBulletScaleTo()
	{
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].IsSpUseBulletSizeMorph = false;
			m_bulletList[ i ].SpScaleUpAddToSize = 1.0f;
		}
		m_bulletStatusUprestTime = 0.0f;
	}


	/// <summary>
	/// バレットの移動にかかる時間を変更する
	/// </summary>
	/// <param name="time">移動にかかる時間</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletScaleVarTime( float time, float restTime )
	{
		// Sets the morph duration multiplier on each bullet and turns on morphing, which the From
		// and To sizes then use.
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].IsSpUseBulletSizeMorph = true;
			m_bulletList[ i ].SpScaleUpAddTime = time;
		}
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレットの移動にかかる時間を元に戻す
	/// </summary>
	private void RestoreBulletScaleVarTime()
	{
		// Restores the neutral time multiplier 1.0, turns morphing off and clears the shared
		// bullet timer.
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].IsSpUseBulletSizeMorph = false;
			m_bulletList[ i ].SpScaleUpAddTime = 1.0f;
		}
		m_bulletStatusUprestTime = 0.0f;
	}


	/// <summary>
	/// バレットのコライダサイズ変更
	/// </summary>
	/// <param name="scale">コライダサイズ変更量</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletColliderSizeUp( float scale, float restTime )
	{
		// Each bullet's ReverseToCollider is called right after its SpColliderSizeUp is set, both
		// here and in the restore.
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			m_bulletList[ i ].SpColliderSizeUp = scale;
			m_bulletList[ i ].ReverseToCollider();
		}
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレットのコライダサイズ変更を元に戻す
	/// </summary>
	private void RestoreBulletColliderSize()
	{
		for( int i = 0; i < m_bulletList.Count; i++ )
		{
			// Setting the collider scale back to 1.0 and calling ReverseToCollider again returns
			// each collider to its unscaled size.
			m_bulletList[ i ].SpColliderSizeUp = 1.0f;
			m_bulletList[ i ].ReverseToCollider();
		}
		m_bulletStatusUprestTime = 0.0f;
	}

	/// <summary>
	/// バレット速度強化
	/// </summary>
	/// <param name="speed">射撃速度変更量</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletSpeedUp( float speed, float restTime )
	{
		// Only the rate is stored; bullets are not touched here, so the effect applies wherever
		// m_bulletSpeedRateBySense is read.
		m_bulletSpeedRateBySense = speed;
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレット速度を元に戻す
	/// </summary>
	private void RestoreBulletSpeed()
	{
		m_bulletSpeedRateBySense = 1.0f;
		m_bulletStatusUprestTime = 0.0f;
	}

	/// <summary>
	/// バレット間隔強化
	/// </summary>
	/// <param name="interval">射撃間隔</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletRapidIntervalUp( float interval, float restTime )
	{
		// Stored as a rate in m_bulletRapidRateBySense, with 1.0 as neutral, as the restore shows.
		m_bulletRapidRateBySense = interval;
		m_bulletStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレット間隔を元に戻す
	/// </summary>
	private void RestoreBulletRapidInterval()
	{
		m_bulletRapidRateBySense = 1.0f;
		m_bulletStatusUprestTime = 0.0f;
	}

	/// <summary>
	/// バレット距離強化
	/// </summary>
	/// <param name="range">飛距離補正</param>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletRangeUp( float range, float restTime )
	{
		// The range rate follows the same pattern: 1.0 is neutral, and the shared bullet timer is
		// set.
		m_bulletRangeRateBySense = range;
		m_bulletStatusUprestTime = restTime;
	}


	/// <summary>
	/// バレット距離を元に戻す
	/// </summary>
	private void RestoreBulletRange()
	{
		m_bulletRangeRateBySense = 1.0f;
		m_bulletStatusUprestTime = 0.0f;
	}

	/// <summary>
	/// バレット変更爆発エフェクト強化
	/// </summary>
	/// <param name="restTime">倍率持続時間</param>
	private void bulletExpUp( float restTime )
	{
		// Without a m_ResBulletList the blast timer is not set either, so IsSpSkillStatusUpState
		// does not see this buff.
		if ( null == m_ResBulletList )
		{
			return;
		}

		// One BlastExpAddInfo, built from the current SP skill row, is shared by every listed
		// bullet.
		PhotonBullet.BlastExpAddInfo blastExpAddInfo = new PhotonBullet.BlastExpAddInfo();
		blastExpAddInfo.m_AddblastRange = SPSkillCSVB.m_blastRange;
		blastExpAddInfo.m_AddblastDamage = SPSkillCSVB.m_blastDamage;
		blastExpAddInfo.m_AddfirstBlastDelay = SPSkillCSVB.m_firstBlastDelay;
		blastExpAddInfo.m_AddnextBlastDelay = SPSkillCSVB.m_nextBlastDelay;
		blastExpAddInfo.m_AddblastHitTime = SPSkillCSVB.m_blastHitTime;
		blastExpAddInfo.m_AddlostBlastEnable = SPSkillCSVB.m_lostBlastEnable;

		for ( int i = 0; i < m_ResBulletList.Count; i++ )
		{
			m_ResBulletList[ i ].SetAddParameterInfo( blastExpAddInfo );
			// Each bullet is hidden right after it receives the added parameters.
			m_ResBulletList[ i ].SetEnabled( false );	// 非表示にしておく
		}

		m_bulletExpStatusUprestTime = restTime;
	}

	/// <summary>
	/// バレット変更爆発エフェクトを元に戻す
	/// </summary>
	private void RestoreBulletExp()
	{
		if ( null == m_ResBulletList )
		{
			return;
		}

		for ( int i = 0; i < m_ResBulletList.Count; i++ )
		{
			// Calls the parameterless SetAddParameterInfo on each bullet. Unlike bulletExpUp, it
			// makes no SetEnabled call.
			m_ResBulletList[ i ].SetAddParameterInfo();
		}
		m_bulletExpStatusUprestTime = 0.0f;
	}
	#endregion


	/// <summary>
	/// Sp強化状態
	/// </summary>
	/// <returns>true:強化状態、false:通常状態</returns>
	public bool IsSpSkillStatusUpState()
	{
		// True if any SP timer is still positive: the TYPE_SPSKILL slot for attack, speed or
		// defense, the shared bullet timer, the blast timer or the texture timer. The else-if
		// chain stops at the first positive one.
		bool result = false;

		// 攻撃力
		if ( 0.0f < m_attackUpRestTime[ (int)StatusUpType.TYPE_SPSKILL ] )
		{
			result = true;
		}
		// 移動速度
		else if( 0.0f < m_speedUpRestTime[ (int)StatusUpType.TYPE_SPSKILL ] )
		{
			result = true;
		}
		// 防御力
		else if( 0.0f < m_defenceUpRestTime[ (int)StatusUpType.TYPE_SPSKILL ] )
		{
			result = true;
		}
		// バレット強化
		else if( 0.0f < m_bulletStatusUprestTime )
		{
			result = true;
		}
		// バレット爆発エフェクト強化
		else if( 0.0f < m_bulletExpStatusUprestTime )
		{
			result = true;
		}
		// テクスチャ変更
		else if( 0.0f < m_spTextureChangeTime )
		{
			result = true;
		}

		return result;
	}


	/// <summary>
	/// 支援攻撃情報セット
	/// </summary>
	/// <param name="interval_time">支援間隔時間</param>
	/// <param name="num">支援攻撃個数</param>
	public void SetSupportAttack(float interval_time , int num)
	{
		// The strike center defaults to the unit's own position.
		m_supportAttackPos     = transform.position;

		if( ShotTarget != null )
		{
			// With a shot target, the center is the midpoint: self at (0,0,0) and target at
			// (10,0,4) give (5,0,2).
			m_supportAttackPos = ( ShotTarget.position + transform.position ) / 2;
		}
		else
		{
			// A player-side unit picks from the enemies, and any other side picks from the
			// players.
			List<ActionControllerScript>  enemyList  = ( ( PhotonSetType.Player == m_photonSetType ) ? MissionManager.Ref.EnemysList : MissionManager.Ref.PlayersList );
			
			// -1 means no candidate yet, for both distance and index.
			float                         distance   = -1f;
			int                           id         = -1;
			
			for( int i = 0; i < enemyList.Count; i++ )
			{
				// Ghosts and units with 0 or fewer hit points are skipped.
				if( false == enemyList[i].IsGhost && 0 < enemyList[i].CurrentHitPoint )
				{
					float length = Vector3.Distance( enemyList[i].transform.position , transform.position );
					
					// Strict greater-than keeps the earlier unit when two are at exactly the same
					// distance.
					if( -1 == distance || distance > length )
					{
						distance = length;
						id       = i;
					}
				}
			}

			// If no living opponent exists, the center stays on the unit itself.
			if( -1 != id )
			{
				m_supportAttackPos = ( enemyList[id].transform.position + transform.position ) / 2;
			}
		}

		m_supportAttackIntervalTime      = interval_time;
		m_supportAttackNum               = num;

		// The countdown starts at a full interval, so the first strike comes after interval_time,
		// not at once. A new call restarts any sequence already running.
		m_supportAttackIntervalTimeCount = m_supportAttackIntervalTime;
		m_supportAttackNumCount          = m_supportAttackNum;
	}



	/// <summary>
	/// 支援攻撃アップデート
	/// </summary>
	private void UpdateSupportAttack()
	{
		// A num of 0 or less stops here, which also keeps the division below from seeing 0.
		if( m_supportAttackNumCount <= 0 )
		{
			return;
		}

		if( 0 >= m_supportAttackIntervalTimeCount )
		{
			// Strikes are spread evenly around a circle: with num 4, counts 4, 3, 2, 1 give angles
			// 0, 90, 180 and 270 degrees.
			float angle_y   = ( 360f / m_supportAttackNum ) * ( m_supportAttackNum - m_supportAttackNumCount );

			// Rotating forward about the Y axis gives a flat unit direction for this angle.
			Vector3 rot_vec = Quaternion.AngleAxis( angle_y , Vector3.up ) * Vector3.forward;

			// Each strike gets its own random distance between 5 and 10 from the center.
			float radius    = UnityEngine.Random.Range( 5f , 10f );

			Vector3 target  = m_supportAttackPos + ( rot_vec * radius );

			// The height is flattened to 0, so strikes are placed on the ground plane whatever the
			// center's height.
			SupportAttack.Ref.SetSupportAttack( new Vector3( target.x , 0f , target.z ) , this );

			m_supportAttackIntervalTimeCount = m_supportAttackIntervalTime;
			m_supportAttackNumCount--;
		}
		else
		{
			// The countdown uses scaled time, so it follows the game time scale; a scale of 0
			// halts it. Only one strike can fire per frame.
			m_supportAttackIntervalTimeCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
	}



	/// <summary>
	/// SE再生に必要なCriManagerSeSourceコンポーネントを初期化する。
	/// </summary>
	/// <param name="cueSheetName">再生するキューシート名</param>
	private void InitSeSource( string cueSheetName )
	{
		// Three tracks are created once. Existing tracks are kept, so a later call with another
		// cue sheet name leaves them unchanged.
		for ( int i = 0; i < 3; ++i )
		{
			if ( m_seTracks[ i ] == null )
			{
				m_seTracks[ i ] = gameObject.AddComponent<CriSeComponent>();
				m_seTracks[ i ].SetCueSheet( cueSheetName );
			}
		}
	}

	/// <summary>
	/// SEを再生する。
	/// </summary>
	/// <param name="seTrackId">再生に使用するトラック番号。</param>
	/// <param name="cueName">再生するキュー名。</param>
	public void PlaySE( SeTrackId seTrackId, string cueName )
	{
		// システム系は共通ＳＥに変更する
		if( cueName.StartsWith( "SE_SYS" ) )
		{
			// Cue names starting with SE_SYS go to the common SE player instead of this unit's
			// tracks.
			CriSoundManager.PlayCommonSe( cueName );
		}
		else
		{
			// seTrackId indexes the three tracks made by InitSeSource, which must have run first.
			m_seTracks[ (int)seTrackId ].Play( cueName );
		}
	}


	/// <summary>
	/// ステータス強化系エフェクト再生
	/// </summary>
	/// <param name="effectType">エフェクトタイプ</param>
	/// <param name="is_type_1">SP強化中のエフェクト変更（true:サーバから帰ってきたタイプ。false:敵専用エフェクト</param>
	public void PlayEffectStatusUp( string effectType, bool is_type_1 )
	{
		// The four known names play a fixed effect. Any other name picks the current SP skill's
		// effect from one of two arrays according to is_type_1.
		switch( effectType )
		{
		// EE補正スキルの攻撃力強化時
		case "powup_eff":
			m_effectAttackStatusUp.PlayOneShot();
			return;

		// EE補正スキルの防御力強化時
		case "defup_eff":
			m_effectDefenseStatusUp.PlayOneShot();
			return;

		// EE補正スキルの移動速度強化時
		case "spdup_eff":
			m_effectSpeedStatusUp.PlayOneShot();
			return;

		// EE補正スキルの回復時
		case "cure_eff":
			m_effectHpUp.PlayOneShot();
			return;

		default:
			{
				if( true == is_type_1)
				{
					// CurrentSpSkillIndex must be a valid index into both effect arrays.
					m_effectType[ CurrentSpSkillIndex ].PlayOneShot();
				}
				else
				{
					m_effectType2[ CurrentSpSkillIndex ].PlayOneShot();
				}
			}
			break;
		}
	}

	/// <summary>
	/// SP強化テクスチャ初期化処理
	/// </summary>
	private void SPTextureInit()
	{
		// 追加バレットリソース管理クラス該当ロードリソースなし
		if ( m_addBulletResources == null )
		{
			return;
		}

		// ユニットのテクスチャ取得
		SkinnedMeshRenderer[] renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
		foreach ( SkinnedMeshRenderer renderer in renderers )
		{
			foreach ( Material m in renderer.materials )
			{
				// A material with no main texture is skipped.
				Texture2D tex = (Texture2D)m.mainTexture;

				if ( tex == null )
				{
					continue;
				}

				m_beforeTexture = new Texture2D( tex.width, tex.height );

				// 一端変更前のテクスチャをとっておく
				Color[] filter = tex.GetPixels( 0, 0, tex.width, tex.height );

				// The pixels are copied into a new texture, so the original look is kept after the
				// material's main texture is replaced.
				m_beforeTexture.SetPixels( 0, 0, tex.width, tex.height, filter);
				m_beforeTexture.Apply();

				m_mainMaterial = m;

				// The break only leaves the material loop. The outer loop keeps going, so the
				// saved copy and m_mainMaterial end up from the last renderer that has a textured
				// material.
				break;
			}
		}

		// リストクリア
		m_changeTextures.Clear();
		// The lists are cleared first, so calling init again does not stack older swap textures.
		m_changeTexturesPixels.Clear();

		// 追加バレットリソース管理クラス該当ロードリソースあり
		if ( m_addBulletResources != null )
		{
			// テクスチャパスを作成
			string texName	= m_csvbUnitParameter.m_prefabName + SPSkillCSVB.m_spTextureName;
			// リソース管理クラスに該当テクスチャが含まれているか
			if ( m_addBulletResources.IsExist( texName ) )
			{
				// テクスチャの取得
				m_changeTextures.Add( m_addBulletResources.Get<Texture2D>( texName ) );

				// テクスチャのピクセル色取得
				m_changeTexturesPixels.Add( m_changeTextures[ 0 ].GetPixels() );
			}
		}
	}


	/// <summary>
	/// SP強化テクスチャ変更処理
	/// </summary>
	private void ChangeSPTexture( bool flag )
	{
		// 既に同じ状態の場合は何もしない
		if( m_currentChangeFlag == flag )
		{
			// m_currentChangeFlag holds the applied state, so repeated calls with the same flag do
			// nothing.
			return;
		}

		// 変更用テクスチャあり
		if( 0 < m_changeTextures.Count )
		{
			// The flag only changes when a swap texture exists; without one, every call leaves the
			// state as it is.
			m_currentChangeFlag = flag;

			// テクスチャ変更
			if( flag )
			{
				//メッシュレンダーのマテリアルのテクスチャを変更する
				m_mainMaterial.mainTexture = m_changeTextures[ 0 ];
			}
			else
			{
				//メッシュレンダーのマテリアルのテクスチャを元に戻す
				m_mainMaterial.mainTexture = m_beforeTexture;
			}
		}
	}

	/// <summary>
	/// バレットヒット時のエネミーダメージ更新処理
	/// </summary>
	private void SendCallDamegeUpdate()
	{
		// Only the owning client of an enemy-side unit sends the RPC, and it goes to every other
		// client, so each update is sent from one place.
		if ( m_photonView != null    &&
		     m_photonView.isMine     && 
		     m_photonSetType == PhotonSetType.Enemy )
		{
			m_photonView.RPC( "CallDamegeUpdate" , PhotonTargets.Others );
		}
	}

	/// <summary>
	/// 強化の残り時間を0にする
	/// </summary>
	private void InitRestTime()
	{
		// インスタンス化してなければ、インスタンス化する
		if ( null == m_attackUpRestTime )
		{
			// Arrays sized ST_STATUS_MAX give one slot per source type. They are allocated only
			// once and reused on later calls.
			m_attackUpRestTime = new float[ (int)StatusUpType.ST_STATUS_MAX ];
		}
		// インスタンス化してなければ、インスタンス化する
		if ( null == m_speedUpRestTime )
		{
			m_speedUpRestTime = new float[ (int)StatusUpType.ST_STATUS_MAX ];
		}
		// インスタンス化してなければ、インスタンス化する
		if ( null == m_motionSpeedUpRestTime )
		{
			m_motionSpeedUpRestTime = new float[ (int)StatusUpType.ST_STATUS_MAX ];
		}
		// インスタンス化してなければ、インスタンス化する
		if ( null == m_defenceUpRestTime )
		{
			m_defenceUpRestTime = new float[ (int)StatusUpType.ST_STATUS_MAX ];
		}

		// Every slot is zeroed, so a reused array starts with no active bonus.
		for ( int i = 0; i < (int)StatusUpType.ST_STATUS_MAX; ++i )
		{
			m_attackUpRestTime[ i ] = 0.0f;
			m_speedUpRestTime[ i ] = 0.0f;
			m_motionSpeedUpRestTime[ i ] = 0.0f;
			m_defenceUpRestTime[ i ] = 0.0f;
		}

		m_bulletStatusUprestTime		= 0.0f;
		m_bulletExpStatusUprestTime		= 0.0f;
		// Clearing these three timers, together with the SP slots above, makes
		// IsSpSkillStatusUpState return false.
		m_spTextureChangeTime				= 0.0f;
	}

	/// <summary>
	/// 自分の攻撃対象(ボス、ロックオン中の敵、または最初に見つかった生存中の敵)を取得する
	/// </summary>
	/// <returns>攻撃対象の敵のPhotonViewID</returns>
	public int getStrikersBurstTargetViewID()
	{
		int nearEnemyViewID = -1;
		ActionControllerScript nearEnemy = null;

		// Living enemies are scanned in list order. A boss, an ex-boss or the player's lock-on
		// target ends the scan at once, so whichever of them comes first wins. Otherwise the first
		// living enemy is kept.
		foreach ( ActionControllerScript enemy in MissionManager.Ref.EnemysList )
		{
			if ( false == enemy.IsGhost && enemy.CurrentHitPoint > 0 )//生きている敵は候補に入れる
			{
				if( enemy.isBoss || enemy.isExBoss )
				{
					nearEnemy = enemy;
					break;
				}

				//もし、自分が狙いを定めている敵がいたら、その敵が次の狙い。
				if ( null != PilotPlayer.PlayerController.LockonTarget && enemy.gameObject.GetInstanceID() == PilotPlayer.PlayerController.LockonTarget.gameObject.GetInstanceID() )
				{
					nearEnemy = enemy;
					break;
				}

				// This fallback keeps the earliest living enemy in case no boss or lock-on target
				// turns up.
				if( nearEnemy == null )
				{
					nearEnemy = enemy;				
				}
			}

		}

		if ( nearEnemy != null )
		{
			// -1 stays as the result when no living enemy exists.
			nearEnemyViewID = nearEnemy.MyPhotonView.viewID;
		}

		return nearEnemyViewID;
	}

	/// <summary>
	/// ダウン状態かどうかを返す
	/// </summary>
	/// <returns></returns>
	public bool GetIsDownState()
	{
		bool isDown = false;

		// Only FALL_DOWN and DOWN count as down; the wince states and any unlisted value return
		// false.
		switch ( m_currentDamageAnimation )
		{
		case DAMAGE_ANIMATION.NONE:
			break;
		case DAMAGE_ANIMATION.WINCE:
		case DAMAGE_ANIMATION.AIR_WINCE:
			break;
		case DAMAGE_ANIMATION.FALL_DOWN:
		case DAMAGE_ANIMATION.DOWN:
			isDown = true;
			break;
		}

		return isDown;
	}


	/// <summary>
	/// 全員のＳＰ発動時パネルアニメーションを行う
	/// </summary>
	public void allDispSpAttackPanel()
	{
		if ( MissionManager.Ref == null )
		{
			return;
		}

		// プレイヤーリストがなければ通らず
		if ( null == MissionManager.Ref.PlayersList )
		{
			return;
		}

		// One SP panel is created for each player in the list, local or remote.
		foreach ( ActionControllerScript playerScript in MissionManager.Ref.PlayersList )
		{
			int     member_id = -1;

			//----------------------------------------------------
			// 自由出撃有り
			//----------------------------------------------------
			if( StorageData.EnableFreeBurst && MissionManager.Ref.m_debugUI )
			{
				// In free-burst mode with the debug UI, member_id is the player's m_memberOffset.
				// It stays -1 if that player's photon set is not a PhotonPlayerSet.
				PhotonPlayerSet photonSet = playerScript.GetPhotonSet as PhotonPlayerSet;

				if( null != photonSet )
				{
					member_id = photonSet.m_memberOffset;
				}
			}
			else
			{
				//----------------------------------------------------
				// 自分
				//----------------------------------------------------
				if ( playerScript.MyPhotonView.isMine )
				{
					// For the local player the stored user id is used, but the owner's "id" custom
					// property checked next overrides it when present.
					member_id = StorageData.MyUserId;
				}

				//----------------------------------------------------
				// 自分以外
				//----------------------------------------------------
				if ( playerScript.MyPhotonView.owner.customProperties.ContainsKey ( "id" ) )
				{
					member_id = ( int )playerScript.MyPhotonView.owner.customProperties[ "id" ];
				}
			}

			// member_id may still be -1 when no source supplied an id.
			SPAttackInfoManager.Ref.CreateSPAttackInfoPanel(playerScript.gameObject, playerScript.MsMstId, playerScript.PilotMasterId , playerScript.SPSkillCSVB.m_no, playerScript.MyPhotonView.isMine, member_id );
		}
	}

	/// <summary>
	/// 装備カスタムパーツ効果用のパラメータ
	/// </summary>
	public class EquipCustomPartsParam
	{
		public int m_equipEffTypeNum;
		public int[] m_equipEffType;
		public GameConnectProt.s_cp_effect_param[] m_equipEffectParam;
	}

	#region 簡易ログ出力用
#region 足踏みステップ
/// <summary>
/// 足踏みステップ管理クラスシングルトン
/// </summary>
private partial class FlickStepTimeInfo
{
    #region メンバ変数

    /// <summary>
    /// シングルトンインスタンス
    /// </summary>
    private static FlickStepTimeInfo m_Instance = null;

    /// <summary>
    /// 足踏みステップ情報管理用リスト
    /// </summary>
    private int m_iStepTimeInfo;

    /// <summary>
    ///　 足踏みステップ情報管理用リスト
    /// </summary>
    private float m_fStepTimeInfo;

    /// <summary>
    /// 足踏みステップ情報管理用リスト
    /// </summary>
    private string m_pStepTimeInfo;

    #endregion

    #region コンストラクタ
    /// <summary>
    /// コンストラクタ
    /// </summary>
    private FlickStepTimeInfo()
    {
        // Building an instance sets the shared static m_Instance back to null and puts the three
        // fields at their zero or empty values.
        m_Instance = null;
        m_iStepTimeInfo = 0;
        m_fStepTimeInfo = 0.0f;
        m_pStepTimeInfo = string.Empty;
    }
    #endregion
}
#endregion

#endregion
}
