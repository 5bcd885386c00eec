using UnityEngine;

/// <summary>
/// Passive perk (sense) row: m_type, m_timing and m_target hold the values of the enums below.
/// </summary>
public class SenseParameter
{
	public int m_id;
	public string m_name;

	public enum Type
	{
		None = 0,           // 未指定
		SpRate,             // SP使用低下率
		SpAddRate,          // SPゲージ増加率
		ItemAddTime,        // アイテム使用時間加算
		BulletSpeedRate,    // 射撃速度乗算
		DownAdd,            // ダウン値加算
		AtRate,             // 攻撃力乗算
		DfRate,             // 防御力乗算
		MvRate,             // 移動速度乗算
		WeekAtRate,         // 苦手機体に対しての攻撃力乗算
		WeekDfRate,         // 苦手機体に対しての防御力乗算
		GoodAtRate,         // 良得意機体に対しての攻撃力乗算
		GoodDfRate,         // 良得意機体に対しての防御力乗算
		PartsAtRate,        // パーツ攻撃力乗算
		Guard,              // ガード
		Stealth,            // ステルス
		NoDamage,           // ダメージ受付
		GetControll,        // 機体操作権剥奪
		SpaceMvRate,        // 宇宙移動速度乗算
		GroundMvRate,       // 地上移動速度乗算
		RangeRate,          // 移動距離乘算
		MissleHomingRate,   // ミサイル誘導率乘算
		FightCountRate,     // 格闘回数率
		PredicationShoot,   // 射撃命中率
		HitRate,            // 命中率
		SpHitRate,          // SP攻撃命中率
		AtDfRate,           // 攻撃力および防御力乘算
		EscapeNoDamageAddTime,// エスケープ完了成功まで攻撃ヒット回避時間追加
		MotionRate,         // モーション速度乗算
	}

	public enum Timing
	{
		None = 0,           // なし
		Always,             // 常時
		StartOnce,          // 開始時一回
		GetItem,            // アイテム取得時
		Hit,                // 敵機に弾をヒットさせていれば
		HitOutAngle,        // 通常外角射撃ヒット時
		HitHigh,            // 通常俯角上方射撃ヒット時
		Damage,             // 敵機の弾が持ち主にヒットすれば
		Dying,              // DYING（ダメージによるスタン）になったら
		Step,               // ステップ実行時
		Crash,              // 衝突中
		SpMax,              // SPゲージ満タン時
        HitWithEnemyType,   // 敵機に弾をヒットさせていれば（敵機タイプ別判定）
        DamageWithEnemyType,// 敵機の弾が持ち主にヒットすれば（敵機タイプ別判定）
        /// <summary>
        /// With this timing, m_param is a remaining HP ratio from 0.0 to 1.0.
        /// </summary>
        DamageWithMyHpRate, // 敵機の弾が持ち主にヒットすれば（自HP残量判定：パラメータ値：0.0～1.0で指定）
	}

	public enum Target
	{
		SenseUnit = 0,      // SENSE所持ユニット
		DamageUnitFromSenseUnit, // SENSE所持ユニットから見たダメージユニット
		AttackUnitToSenseUnit, // SENSE所持ユニットから見たアタックユニット
		SenseUnitAllFriend, // SENSE所持ユニットから見た味方
		SenseUnitAllEnemy, // SENSE所持ユニットから見た敵
	}

	/// <summary>
	/// Read as Type; m_param holds its amount, m_time its duration and m_probablity its chance to
	/// trigger.
	/// </summary>
	public int m_type;
	public int m_timing;
	public int m_timingOption;
	public int m_target;
	public float m_param;
	public float m_time;
	public float m_probablity;
}
