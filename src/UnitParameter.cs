using UnityEngine;

/// <summary>
/// Unit master row; it also resolves the model name and the melee combo steps.
/// </summary>
public class UnitParameter
{
	public enum BulletCollisionType
	{
		None,
		Box,
		Sphere,
		Capsule,
	}
	
	public enum PhotonBulletType
	{
		Gun = 0,
		Beam,			// ビーム
		BeamSaber,		// 光波兵器
		Strike,			// 実体弾
		Laser,			// レーザー
		Throwing,		// 投下ストライク
		Homing,			// ホーミングミサイル
		Explosion,		// 爆発属性
		ShootArmAndReturn,// マッハアームのような射出して返却するタイプのキャノン
		Funnel,//ファンネル
		Non,//非指定
	}
	
    // フィールドエフェクトの状態
    public enum FieldEffect
	{
		None = 0,          // 標準
		Water,              // 水
		Snow,               // 雪
	}
	
    // 初期モーション（というか行動優先パターン）
	public enum MotionOption
	{
		Normal = 0, // 基本型
		SpaceAlways, // 宇宙に半永久的にいる
		Hover, // 浮遊
	}
	
	public enum MuzzleOption1
	{
		Node    =   0,      //ノードの順番
		Random  =   1,      //ランダム（重複有り）
		InTurn  =   2,      //射撃数による回転射撃（回転射出無し）
		Center  =   3,      //中央射撃
		Zscale  =   4,      //奥行きを調整
		Near    =   5,      //相手に根元的に遠い部位
		/// <summary>
		/// Picks nodes centred on m_muzzleNodeNo and spread by half of m_muzzleNodeCount on each
		/// side, ignoring node order and shot count.
		/// </summary>
		EqualizeMuzzleNo = 6,//m_muzzleNodeNoに指定したノード番号から
                            //m_muzzleNodeCountの「数÷２」づつm_muzzleNodeNoから前後にずれて取得。
                            //２個の場合22だと20,30を射出点にする。
                            //上と同じ数値で3だと、21,22,23を射出点にする。
                            //ノードの順番や射撃数の設定は無視になる。
                            //EqualizeMuzzle:均等化q
		InTurnHalf = 7,     // 2016/07/21 追加
    }

    public enum MuzzleOption2
    {
        Node = 0,           //ノードの順番
        Diffusion = 1,      //散弾（散弾あり）
        DiffusionRandam = 2,//拡散した散弾（散弾あり）
        Fan = 3,            //扇形
        RapidFireFast = 4,  //マジンカイザ砲：2016/07/22 追加
        RapidFireUsually = 5,//マジンカイザ砲：2016/07/22 追加
        RapidFireSlow = 6,  //マジンカイザ砲：2016/07/22 追加
    }

	//近接武器アニメーションパターン
	public enum SaberMotionPattern
	{
		None = 0,
		V	= 1,		// バーチカル
		H	= 2,		// ホリゾンタル
		F	= 3,		// 刺突
		V_SENSE	= 4,	// バーチカルフィニッシュ
		H_SENSE	= 5,	// ホリゾンタルフィニッシュ
		F_SENSE	= 6,	// インザブレイドフィニッシュ
	}
	
	// 近接武器では、モーテーションブレンドのパターンを変更する。
	public enum SaberMotion
	{
		None	= 0,
		V		= 1,	// バーチカル
		H		= 2,	// ホリゾンタル
		F		= 3,	// 刺突
		OffsetRightOfDouble = 4,	// 二刀流の右のオフセット値
		/// <summary>
		/// Value 7 is not in sequence; treat these as offsets, not as ordinary enum steps.
		/// </summary>
		OffsetLeftOfDouble = 7,	// 二刀流の左のオフセット値
	}

    /// <summary>
    /// A unit's m_size holds one of these values, counted from SS = 0.
    /// </summary>
    public enum Size
    {
        SS,
        S,
        M,
        L,
        LL,
    }
	
    public int m_no;
    public string m_name;
	/// <summary>
	/// See GetModelName; m_unitPrefab2 takes priority over this name when it is set.
	/// </summary>
	public string m_prefabName;         // Resource/Unitにあるプレハブの名前※MotionOptionによって、なぜか近接と遠隔で2つのモデルを持っているので、実際にはないファイルを探しに行く可能性アリ
	public int m_motionOption;          // モーションプレイヤーが取るパターンの変更
    /// <summary>
    /// Any value other than 0 marks the unit as resident.
    /// </summary>
    public int m_onMemory;              // 常駐型かどうか 0以外なら常駐型
	public float m_charColliderRadius;  // キャラクターコライダーの半径
	public float m_charColliderHeight;  // キャラクターコライダーの高さ
	public float m_charColliderGroundFloat;// キャラクターコライダーの垂直方向表示誤差補正値
	public int m_maxHp;                 // 機体のHP
	public int m_armor;                 // 機体の装甲値
	public int m_damage;                // 機体の駆動値
	public int m_size; // 機体の大きさ
	public int m_type; // 機体の種別 機体の拡張性によってintからフラグに変えた方がよいかも
	
	public int m_spSkill_1;             // スペシャルスキル１ユニークな１つ
	public int m_spSkill_2;             // スペシャルスキル２ユニークな１つ
	public string m_spSkillEffectNameReplace;   // SPスキル系エフェクトと置き換えるリソース名

	//フィールドエフェクトデータ
	public int m_fieldEffect;           // フィールドエフェクトの状態
	public float m_fieldEffectAttackRate; // フィールドエフェクトの攻撃力の割合補正値
	public float m_fieldEffectDefendRate; // フィールドエフェクトの防御力の割合補正値
	public float m_fieldEffectSpeedRate; // フィールドエフェクトの移動時の速さの割合補正値
	
	public float m_lockonRange;         // ロックオン射程
	public int m_bulletType;            // 射撃弾の種類
	public float m_bulletRange;         // 射撃弾の射程
	public float m_bulletSpeed;         // 射撃弾の速度
	public int m_turnShotFlag;          // 回転射撃判定　0:優先砲撃回転をする　1:回転をしない砲撃にする
	public float m_rapidSpeed;          // 連射銃撃速度設定
	
	public int m_bulletHitContinue;     // 射撃で貫通するかどうか 0:しない 1:する
	public float m_pierceRate;          // 貫通の減衰比率 ダメージ計算可
	public int m_bulletNoHitGround;     // 射撃の地面貫通 0:地面でとまる 1:

	public float m_bulletHomingAddSpeed;// ミサイルのホーミング時弾速度の加算アップ
	public float m_bulletHomingMaxSpeed;// ミサイルのホーミング時弾速度のアップ上限
	
	public float m_bulletHomingStartTime; // ミサイルのホーミング開始時間( 未指定は0(※現在は全ホーミング)指定時はエフェクト及びSEを指定の事（IceかWindも指定必要）
	public float m_bulletHomingEndTime; // ミサイルのホーミング終了時間( 未指定はブロック限界時間)
	
	public float m_blastRange;           // 爆発の半径
	public float m_blastDamage;          // 爆発のダメージ
	public float m_firstBlastDelay;		// 爆発の起爆遅延(なし)
	public float m_nextBlastDelay;		// 爆発の爆発遅延(なし)
	public int m_blastHitTime;			// 爆発の爆発回数(なし)
	public int m_lostBlastEnable;		// 爆発のターゲットロスト時の自爆(なし)
	
	public float m_maxHeight;           // 弾の最大高度
	public float m_downValue;           // ダウンに加算する値
	
	public int m_isUseBulletSizeMorph;  // 射撃弾のモーφを使うかどうか
	public float m_bulletMorphFromSize;       // 射撃弾のはじめ
	public float m_bulletMorphToSize;       // 射撃弾の終わり
	public float m_bulletMorphTime;     // 射撃弾のスケールが変化する時間
    public int m_isUseBulletColInfoSize;//射撃弾の当たり判定サイズの指定	ユニット毎設定機能を追加するのでスルーするかも？
    public int m_isUseBulletColInfoPos;//射撃弾の当たり判定位置の指定		ユニット毎設定機能を追加するのでスルーするかも？
    public int m_isUseBulletColInfoRota;//射撃弾の当たり判定回転の指定		ユニット毎設定機能を追加するのでスルーするかも？
    public int m_bulletColType;//射撃弾の当たり判定の形状指定
    public int m_bulletColCapsuleDirection;//射撃弾の当たり判定のカプセルの指定

    public float m_bulletColPosFromOffsetX;//射撃弾の当たり判定の位置　From		・・とりあえず未実装
    public float m_bulletColPosFromOffsetY;
    public float m_bulletColPosFromOffsetZ;
    public float m_bulletColRotaFromOffsetX;//射撃弾の当たり判定の回転　From		・・とりあえず未実装
    public float m_bulletColRotaFromOffsetY;
    public float m_bulletColRotaFromOffsetZ;
    public float m_bulletColPosToOffsetX;//射撃弾の当たり判定の位置　to		・・とりあえず未実装
    public float m_bulletColPosToOffsetY;
    public float m_bulletColPosToOffsetZ;
    public float m_bulletColRotaToOffsetX;//射撃弾の当たり判定の回転　to		・・とりあえず未実装
    public float m_bulletColRotaToOffsetY;
    public float m_bulletColRotaToOffsetZ;
    public float m_bulletColBoxFromSizeX;//射撃弾の当たり判定のサイズの指定	Box:From・・とりあえず未実装
    public float m_bulletColBoxFromSizeY;
    public float m_bulletColBoxFromSizeZ;
    public float m_bulletColSphereFromRadius;//射撃弾の当たり判定のサイズの指定	Sphere:From・・とりあえず未実装
    public float m_bulletColCapsuleFromRadius;//射撃弾の当たり判定のサイズの指定	Capsule:From・・とりあえず未実装
    public float m_bulletColCapsuleFromHeight;
    public float m_bulletColBoxToSizeX;//射撃弾の当たり判定のサイズの指定	Box:to		・・とりあえず未実装
    public float m_bulletColBoxToSizeY;
    public float m_bulletColBoxToSizeZ;
    public float m_bulletColSphereToRadius;//射撃弾の当たり判定のサイズの指定	Sphere:to	・・とりあえず未実装
    public float m_bulletColCapsuleToRadius;//射撃弾の当たり判定のサイズの指定Capsule:to		・・とりあえず未実装
    public float m_bulletColCapsuleToHeight;
    public float m_bulletColSizeMorphingTime;//射撃弾の当たり判定のサイズも−フさせるかの指定	ボックス、スフィア、カプセルすべて同じ		・・とりあえず未実装

    //射撃の受けた側のリアクション
	public int m_dmgAction;
	public float m_winceMoveTime;
	public float m_winceMoveSpeed;
	public float m_winceTime;
	public float m_winceDownTime;
	
	public string m_muzzleEffectPrefabName; // 射撃でのマズルエフェクト名指定
	public float m_muzzleEffectSpeed; // 射撃でのマズルエフェクトスピード指定
	public int m_muzzleNodeNo; //射撃での射撃点の制御
	public int m_muzzleNodeCount; //射撃での射撃点無効数の指定
	public int m_muzzleShotCount;
	public float m_muzzleRange;// 射撃で自機が対象物へ射撃する時にダミー射撃点から対象物への距離
	public int m_muzzleOption1; //射撃でのマズルポイントの選択方法
	public int m_muzzleOption2; //射撃でのマズルポイントの選択方法2
	public int m_putHitEffectToEnemy; //射撃が命中したときに表示するエフェクトの対象を変える（敵、対象ユニットに紐付く）
	public string m_bulletEffectPrefabName; // 射撃時に弾に表示するエフェクトの名前
	public int m_collisionNodeNo; // 射撃用エフェクトが表示されるアタッチメントポイントNo
	public int m_collisionNodeCount; // 射撃用エフェクトが表示されるアタッチメントポイント無効数
	public string m_hitEffectPrefabName; // 射撃物が命中した箇所に表示するエフェクトの名前
	public float m_bulletAnimSpeed; // 射撃用エフェクトのアニメーションスピード
	
    public string m_attackSeName; // 射撃ﾟ何度も再生され続けるSEのファイル名

    // 射撃が命中したときに再生するSE
    public string m_seDamage;
	
	// 近接武器のモーションパターン  カンマ区切りで、int で表す
	public string m_saberMotionPattern;
	
	// 近接武器の攻撃１段目で発生させるエフェクト
	public string m_saberEffect1Name;
	public string m_saberEffect1Node;	// エフェクトを表示させるノード名
	// 近接武器の攻撃２段目で発生させるエフェクト
	public string m_saberEffect2Name;
	public string m_saberEffect2Node;	// エフェクトを表示させるノード名
	// 近接武器の攻撃３段目で発生させるエフェクト
	public string m_saberEffect3Name;
	public string m_saberEffect3Node;	// エフェクトを表示させるノード名
	// 近接武器の攻撃４段目で発生させるエフェクト
	public string m_saberEffect4Name;
	public string m_saberEffect4Node;	// エフェクトを表示させるノード名
	
	// 近接武器が最終段で切る時間を伸ばして切れやすくするかどうか
	public float m_saberLastFireRate;
	
	//近接中された側のリアクション
	public int m_lastDmgAction;
	
	public float m_saber1Time;			// 格闘一段目にかかる時間
	public float m_saber1InputCancelTime; // 格闘一段目の入力キャンセル開始位置
	public float m_saber2Time;			// 格闘二段目にかかる時間
	public float m_saber2InputCancelTime; // 格闘２段目の入力キャンセル開始位置
	public float m_saber3Time;			// 格闘三段目にかかる時間
	public float m_saber3InputCancelTime; // 格闘３段目の入力キャンセル開始位置
	public float m_saberMvLen;			// 格闘移動距離
	public float m_saberMvTime;			// 格闘移動時間
	
	public float m_dashAttackDistance;      //  格闘はこの距離以下ならダッシュ＜←　を適用
    public float m_dashAttackLongDistance;  //  格闘はこの距離以上ならダッシュ＜←　を適用
    public float m_dashAttackSpeed;         //  格闘ダッシュ移動速度
    public float m_dashAttackCombatDistance;//  格闘ダッシュ移動で離れる距離

    public float m_damageRateGun;                   //Gun属性のダメージ補正率
    public float m_damageRateBeam;                  //Beam属性のダメージ補正率
    public float m_damageRateBlast;                 //Blast属性のダメージ補正率

    public float m_downValueMax;						// ユニットのダウン値上限
    public float m_downValueClearTime;       // ダウン値をクリアする時間
    public float m_moveSpeed;						// 移動速度(通常移動)
    public float m_moveTurnSpeed;                   // 旋回速度
    public float m_jumpSpeed;                       // ジャンプの最高到達度
    public float m_graviSpeed;                      // ジャンプの降下速度  重力
    public float m_dashSpeed;						// ダッシュ時の移動速度
    public float m_dashTurnSpeed;					// ダッシュ時の旋回速度
    public float m_dashDistance;					// ダッシュ時の移動距離
    public float m_dashReduceSpeed;					// ダッシュ終了時の減衰速度の指定ゲーム処理で指定可能
    public float m_dashReduceDistance;				// ダッシュ終了時の減衰距離の指定ゲーム処理で指定可能
    public float m_stepSpeed;						// ステップ時の移動速度ゲーム処理で指定可能
    public float m_stepDistance;					// ステップ時の移動距離ゲーム処理で指定可能
    public float m_stepReduceSpeed;					// ステップ終了時の減衰速度の指定ゲーム処理で指定可能
    public float m_stepReduceDistance;				// ステップ終了時の減衰距離の指定ゲーム処理で指定可能

	public string m_seMoveGround;					// 陸上移動で再生するＳＥ
	public string m_seMoveSpace;					// 宇宙移動で再生するＳＥ
	public string m_seBoost;						// ブースト中に再生するＳＥ	
	
	public string m_vernierName;				// バーニア系エフェクト追加のPrefab
	public string m_vernierNameS;				// ステップ時
	public string m_vernierNameE;				// ダッシュ時
	public string m_eyeEffectName;				// 目の光エフェクト追加のPrefab
	
	public string m_sortieBgm;			// 選択画面で流すBGMのファイル名
	public string m_sortieBgmQuestIds;	// 上のBGMを流すクエストの番号
	
	//★横須賀Lv60差分データ対応
	public string m_unitPrefab2;     	// 「横須賀Lv60対応データキーに対し、m_prefabNameの代わりに使うユニットのプレハブ設定」
	
	/// <summary>
	/// Returns m_unitPrefab2 when it is not empty, otherwise m_prefabName.
	/// </summary>
	public string GetModelName() {
		string result = m_prefabName;
		if(!string.IsNullOrEmpty(m_unitPrefab2)) {
			result = m_unitPrefab2;
		}
		return result;
	}

	// 近接用モーションパターンを取得する処理
	public SaberMotionPattern	GetSaberMotionPattern( int attackCount)
	{
		// A null pattern throws here, before the empty check below can run.
		string tmp = m_saberMotionPattern.Trim();
		int maxCount = GetSaberMotionCountMax();
		// 格闘モーション不備で格納されている文字列が空だったとき対策
		if ( string.IsNullOrEmpty(tmp)) {
			Debug.LogWarning("UnitParameter: 格闘のモーションパターンが設定されていません: " + m_prefabName );
			tmp = "1";
			// maxCount is not used after this point.
			maxCount = 1;
		}
		
		// Counts past the last step reuse the final step; with "12", count 5 clamps to index 1.
		attackCount = Mathf.Clamp( attackCount, 0, tmp.Length-1 );

		SaberMotionPattern result = SaberMotionPattern.None;
		try {
			// A character that is not a digit makes Parse throw; the catch shows a message and
			// returns None. A digit outside the enum still casts and is not caught.
			result = (SaberMotionPattern)int.Parse(string.Empty + tmp[attackCount]);
		}
		catch {
			GenericMessage.Ref.MessageAnimeStart(m_name + ": 格闘 " + attackCount + " 段目の設定にミスあり！");
			Debug.LogError( m_name + ": 格闘 " + attackCount + " 段目の設定にミスがあります！");
		}
		
		return result;
	}
	
	// 近接最大段数を取得する処理
	public int GetSaberMotionCountMax()
	{
		string tmp = m_saberMotionPattern.Trim();
		int maxCount = tmp.Length;
		
		return maxCount;
	}
}
