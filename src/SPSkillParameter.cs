using UnityEngine;

/// <summary>
/// SP skill master row; the int ID fields hold the values of the enums declared next to them.
/// </summary>
public partial class SPSkillParameter
{
	public int m_no;                            //No
    public string m_name;                       //名前
	
	//■発動条件（現在発動条件）	
    public enum CaseID
	{
		NONE = 0,           //条件なし
		SPGaugeFull,        //SPゲージ満タンであることが条件
	}
	/// <summary>
	/// Read as CaseID.
	/// </summary>
	public int m_caseID;            //発動条件
	public int m_caseValue;         //発動条件値
	
	//■対象
	public enum TargetID
	{
		NONE = 0,
		MySelf,             //自身
		AllFriends,         //味方全員
		PlayerUnit,         //プレイヤーユニットのみ
		AllEnemys,          //敵全員
		LockonTaregt,       //スキル使用時にロックされていた敵1体
		NearEnemy,          //スキル使用時に最も近い敵1体
		PlayerCharacter,    //自分＋プレイヤー僚機
        RandomEnemy,        //ランダムな敵対象
	}
	/// <summary>
	/// Read as TargetID.
	/// </summary>
	public int m_targetID;          //対象

	//■スキルの種類
    public enum SkillTypeID
	{
		NONE = 0,           //未定義
		Add,                //ステータスを（値）加算
		Del,                //ステータスを（値）減算
		Mul,                //ステータスを（値）乗算
		LevelAdd,           //レベル数分だけステータスを（値）加算
		FloorNumMul,        //現在の行程Noで倍乗算
        UnitParamRatio,     //行動対象のユニットパラメータで乗算
        CharaParamRatio,    //行動対象のキャラパラメータで乗算
        /// <summary>
        /// Per the original note, this is subtraction by stage number, set up to grow instead so
        /// that a later multiply comes out right.
        /// </summary>
        FloorNum_AffectParam,//現在の行程Noでステータスを（値）減算
                                //（後に入る乗算を考慮して仕様とは逆に増えるように）
    }
	/// <summary>
	/// Read as SkillTypeID; it decides whether m_hp through m_motionSpeed are amounts added or
	/// ratios.
	/// </summary>
	public int m_skillTypeID;       //スキルの種類
	
	//■効果時間（秒）
	public float m_affectTime;      //0未満無限

	//■以下、機体パラメータの補正値
	public int m_hp;                //HPの補正値 ※m_skillTypeIDの値によって補正値 or 補正比（↓attack以下も全て同様）
	public float m_attack;          //攻撃力の補正値
	public float m_defence;         //防御の補正値
	public float m_speed;           //速度の補正値
	public float m_motionSpeed;     //モーション速度の補正値
    public string m_spTextureName;
	
	public int m_rate;              //発動確率
    public string m_effectType;     //使用するエフェクト名
    public string m_effectTypeJointNode; //エフェクトタイン１のジョイントノード名
    public string m_effectType2;    //使用するエフェクト名
    public string m_effectType2JointNode; //エフェクトタイン２のジョイントノード名
    public string m_effectType3;    //使用するエフェクト名
    public string m_effectType3JointNode; //エフェクトタイン３のジョイントノード名
	
	public int m_bulletType;                //射撃弾の種類
    public int m_bulletType2;               //SP発動時の射撃弾の種類
	public float m_bulletScale;             //射撃弾のビジュアルスケール
    public float m_bulletCollisionScale;    //射撃弾の当たり判定スケール
	public float m_bulletSpeed;             //射撃弾の速度
	public float m_bulletRange;             //射撃弾の射程
	/// <summary>
	/// Shot count; it also sets how many shots m_muzzleNodeNo cycles through before going back to
	/// the start.
	/// </summary>
	public int m_rapidTime;                 //射撃時の発射数 
	public float m_rapidInterval;           //射撃時の間隔時間
	public float m_firstShotRatency;        //最初の射撃を遅らせる時間
	public float m_shotAnglePlus;           //射撃角度を垂直上方に向ける値

	public int m_toTargetAngleAxisX;        //射撃処理の上下角をターゲット方向に向けるかのフラグ                     0:ターゲット方向にしない　1:ターゲット方向にする
	public float m_adjustAngleAxisX;        //射撃の上下角補正値
	public float m_angleAxisXRandomUpper;   //射撃の上下角ランダムの上方(角度値）
	public float m_angleAxisXRandomDowner;  //射撃の上下角ランダムの下方(角度値）
	public int m_angleAxisXLimit;           //射撃角度の上下角リミッタースイッチ　0:無効　1:有効
	public float m_angleAxisXLimitUpper;    //射撃角度の上下角リミッター上方(角度値）
	public float m_angleAxisXLimitDowner;   //射撃角度の上下角リミッター下方(角度値）
	
	//回転射撃
    public enum RotateOption
	{
		None = 0,               //回転射撃無し
		CurrentRotate,          //現在の向きから回転射撃
		ToTargetRotate,         //ターゲットの向きからに回転射撃
	}
	/// <summary>
	/// Read as RotateOption.
	/// </summary>
	public int m_rotateOption;              //回転射撃種別
	public float m_rotateAngle;             //回転射撃の回転角度
	public float m_rotateTime;              //回転射撃の回転時間
	public float m_adjustStartRotateAngle;  //回転射撃の回転開始位置補正:値が+方向なら、クロックアップ同じ方向が乱数補正有り:無し
	public float m_rotateRatency;           //回転射撃の１発目の射撃を遅らせる時間
	
	public int m_animationRestartFlag;      //射撃モーション開始フラグ                0:additiveLayerポーズ射撃開始からｱﾆﾒｰｼｮﾝ開始　1:射撃開始とｱﾆﾒｰｼｮﾝ開始
	public int m_firstShotAnimationRestartFlag; //射撃最初の１発目のモーション開始フラグ　０:射撃時ダメージモーションによる行動キャンセルを無効　１:有効
	public int m_continueHit;               //射撃処理の貫通判定                            0:貫通せず　1:貫通
	/// <summary>
	/// Damage factor applied while piercing; it only counts when m_continueHit is 1.
	/// </summary>
	public float m_pierceRate;              //貫通時のダメージ補正値
	public int m_bulletNoHitGround;         //貫通判定最終の地面の当たり判定                0:当たらない　1:当たる
	
	public float m_bulletHomingAddSpeed;    //ミサイルなどのホーミング弾速レートの加算
	public float m_bulletHomingMaxSpeed;    //ミサイルなどのホーミング弾速の最大値
	
	public float m_bulletHomingStartTime;   //ミサイルなどのホーミング機動開始時間
	public float m_bulletHomingEndTime;     //ミサイルなどのホーミング機動終了時間
	public float m_blastRange;              //爆発弾の爆発半径
	public float m_blastDamage;             //爆発弾の爆発ダメージ(なし)
	public float m_firstBlastDelay;			//爆発弾の起爆遅延(なし)
	public float m_nextBlastDelay;			//爆発弾の爆発遅延(なし)
	public int m_blastHitTime;				//爆発弾の爆発回数(なし)
	public int m_lostBlastEnable;			//爆発弾のターゲットロスト時の自爆(なし)
	
	public float m_maxHeight;               //射撃中の垂直方向の最大迎角
	
	public float m_dashSpeed;               //格闘でのダッシュ移動速度
	public float m_closeCombatStartDistance;//格闘でのダッシュ移動を開始する距離
	public float m_closeDistanceAdjust;     //格闘でのダッシュ移動終了する前距離
	public float m_afterDashDistance;       //ダッシュ攻撃終了までに進む距離
	public float m_closeHorizontalAdjust;   //格闘の左右回り込み角度
	public int m_closeDashTargetingFlag;    //格闘時の左右回り込みと終端移動距離調整を行うか　0:調整無し　1:調整有り

	public float m_attackMoveDistance;      //射撃中にスライド移動する距離
	public float m_attackMoveTime;          //射撃中にスライド移動する時間	
	/// <summary>
	/// -1 means no move to idle after firing.
	/// </summary>
	public float m_transitionTimeToIdle;    //射撃後、待機状態になる遷移時間	                             -1:何もしない
	/// <summary>
	/// Firing again inside this window skips idle and fires straight away.
	/// </summary>
	public float m_transitionTimeToIdleLatency;//射撃後の待機状態へ遷移する時間。この時間中に射撃開始すると、待機状態にならず射撃開始する。
	public float m_uncontrollableTime;      //制御不能時間
	
	//射撃弾スケールもーフ
	public int m_isUseBulletSizeMorph;      //射撃弾のモーフィング機能を使うかどうか
	public float m_bulletMorphFromSize;     //射撃弾のはじめ
	public float m_bulletMorphToSize;       //射撃弾の終わり
	public float m_bulletMorphTime;         //射撃弾のスケールが変化する時間
	
	//射撃弾の当たり判定サイズの指定	ユニット毎設定機能を追加するのでスルーするかも？
	public int m_isUseBulletColInfoSize;
	
	//射撃弾の当たり判定位置の指定	ユニット毎設定機能を追加するのでスルーするかも？
	public int m_isUseBulletColInfoPos;
	
	//射撃弾の当たり判定回転の指定	ユニット毎設定機能を追加するのでスルーするかも？
	public int m_isUseBulletColInfoRota;

	//射撃弾の当たり判定の形状指定
	public int m_bulletColType;
	
	//射撃弾の当たり判定のカプセルの指定
	public int m_bulletColCapsuleDirection;
	
	//射撃弾の当たり判定の位置　From		・・とりあえず未実装
	public float m_bulletColPosFromOffsetX;
	public float m_bulletColPosFromOffsetY;
	public float m_bulletColPosFromOffsetZ;
	
	//射撃弾の当たり判定の回転　From		・・とりあえず未実装
	public float m_bulletColRotaFromOffsetX;
	public float m_bulletColRotaFromOffsetY;
	public float m_bulletColRotaFromOffsetZ;
	
	//射撃弾の当たり判定の位置　To		・・とりあえず未実装
	public float m_bulletColPosToOffsetX;
	public float m_bulletColPosToOffsetY;
	public float m_bulletColPosToOffsetZ;
	
	//射撃弾の当たり判定の回転　To		・・とりあえず未実装
	public float m_bulletColRotaToOffsetX;
	public float m_bulletColRotaToOffsetY;
	public float m_bulletColRotaToOffsetZ;
	
	//射撃弾の当たり判定のサイズの指定	From	
	public float m_bulletColBoxFromSizeX;	//ボックス 
	public float m_bulletColBoxFromSizeY;
	public float m_bulletColBoxFromSizeZ;
	public float m_bulletColSphereFromRadius;	//スフィア
	public float m_bulletColCapsuleFromRadius;	//カプセル
	public float m_bulletColCapsuleFromHeight;

	//射撃弾の当たり判定のサイズの指定	to	・・とりあえず未実装
	public float m_bulletColBoxToSizeX;		// ボックス
	public float m_bulletColBoxToSizeY;
	public float m_bulletColBoxToSizeZ;
	public float m_bulletColSphereToRadius;	// スフィア
	public float m_bulletColCapsuleToRadius;	// カプセル
	public float m_bulletColCapsuleToHeight;

	//射撃弾の当たり判定のサイズも－フさせる時間
	public float m_bulletColSizeMorphingTime;
	
	//射撃でのマズルエフェクト名指定
	public string m_muzzleEffectPrefabName;
	public float m_muzzleEffectScale;        //マズルエフェクトのスケール
	public float m_muzzleEffectSpeed;        //マズルエフェクトの再生スピードの倍率
	public float m_muzzleEffectTime;        //マズルエフェクトを再生する時間

	//射撃での機体フレームコマンド名指定
	public string m_useFrameCommandName;

	//射撃での機体モデルフレームディファレント判定
	public int m_frmdNodeDifferentFlag;
	
	//射撃での機体の胴体後方エフェクト追従ノード名称
	public string m_muzzleNodeName;
	//射撃での射撃点の制御  m_rapidTimeによる個数単位で指定するので指定数を超えるとm_firstShootPositionに組んでいる順番に戻る
	public int m_muzzleNodeNo; 
	//射撃での射撃点無効数の指定
	public int m_muzzleNodeCount;
	// 敵射撃点無効制御　ムービーでの演出時などに使用する有効マズルの制御
	public int m_unuse_muzzleNodeNo;     //矢印などの始点NO
	public int m_unuse_muzzleNodeCount;  //終端からの矢印が終わる無効点の数
	
	public int m_muzzleShotCount;
	
	//連射による撃ち出し個数に応じて射撃エフェクトの個数を増やすフラグ 1:個数を増やす
	public int m_rapidNumEffectFlag;
	
	//射撃初回発射時だけマズルエフェクトを表示するフラグ　1:射撃初回だけマズルエフェクトを表示する
	public int m_firstTimeEffectFlag;

	//射撃の方向制御のフラグ　マズルポイントから撃つのか？胴体の後ろから撃つのか
	public int m_dirForwardFlag;
	
	//射撃のターゲットへのピッチ角に対する方向制御　0:だめみてｗ　1:ターゲットへ傾き角を向ける
	public int m_pitchTargetingFlag;
	
	//自機が対象物へ射撃する時の射出点から対象物の距離の制御 0:だめみてｗ　1:距離による制御
	public float m_muzzleRange;
	
	//射撃でのマズルポイントの選択方法1
	public int m_muzzleOption1;

	// 射撃でのマズルポイント選択方法2
	public int m_muzzleOption2;
	
	// 射撃時に弾に表示するエフェクトの名前
	public string m_bulletEffectPrefabName;

	// 射撃用エフェクトのアニメーションスピード
	public float m_bulletAnimSpeed;

	// 射撃物が命中した箇所に表示するエフェクトの名前
	public string m_hitEffectPrefabName;
	
	// SPスキル発動中の射撃物に発生させるエフェクトの名前
	public string m_spBulletAddEffectPrefabName;
	
	//射撃中された側のリアクション
	public int m_dmgAction;
	public float m_winceMoveTime;
	public float m_winceMoveSpeed;
	public float m_winceTime;
	public float m_winceDownTime;
	public int m_lastSpAttack;
    public string m_attackSeName;

	// 射撃が命中したときに再生するSE
	public string m_hitSeName;

	// 射撃開始と同時にレイヤーウェイト度を変更するか　射撃を基本動作＋Sp射撃モーションでブレンド再生度
	public enum LayerWeightTiming
	{
		None = -1,		//何もしない
		BeforeToIdle,	//チャージ前
		AfterToIdle,	//射撃後
	}
	/// <summary>
	/// -1 means no change; 0 or more is read as a LayerWeightTiming value.
	/// </summary>
	public int m_startLayerWeightFlag;       	//開始フラグ「−１」だと何も処理しない。「０」以上の数値で判定
	
	public float m_spBeforeWaitTime;			// 射撃直前に発生させるウェイトの時間
	public float m_spBeforeWaitSpeed;        	// 上記ウェイト時のアニメーションスピード

	// 上記ウェイト時にエフェクトを表示させるなら、名前も指定する
	public string m_spWaitEffectName;			// エフェクトのプレハブ名
	public string m_spWaitEffectPosName;		// エフェクトの表示位置
	public float m_spWaitEffectPosCnt;			// エフェクトの表示位置A
	public float m_spBeforeEffectStartTime;		// エフェクトの発生までの時間
	public float m_spBeforeEffectWaitTime;		// エフェクトの発生中の再生速度

	// カットイン用の設定
	public string m_cutinPrefabName;			// カットインとして表示するエフェクト名
	public string m_cutinNodeName;				// カットインを表示するタイミング

	//ファンネルの射撃の設定。
	public string m_funnelPrefabName;			//ファンネルのプレハブ名
	public float m_funnelMoveSpeed;				//ファンネルの移動速度
	public float m_funnelRotaSpeed;				//ファンネルの回転速度
	public int m_funnelLayout;					//ファンネルの配置方法
	public string m_funnelAnimNodeName;			//待機アニメーションを再生するノードの名前　無指定はnull
	public int m_funnelAnimNodeAttach;			//アタッチする名前＜０：アタッチしない＞＜１：アタッチする＞
	public float m_funnelHomingSpeed;			//ホーミングスピード
	public int m_isFunnelZscaleAttack;			//Z軸優先射撃
	public int m_isFunnelZscaleAttackStay;		//Z軸優先射撃中は撃ち出し位置に停止する
	public int m_funnelNum;						//ファンネルの射出数（次弾に移動先で待機する数ではなく、次弾等に置ける数）
	public float m_shootOutInterval;			//ファンネルの射出間隔（着弾までのリロード時間とは関係なく次弾の射撃開始までの間隔）
	public int m_attackTiming;					//ファンネル射撃時の攻撃タイミング
	public int m_attackPattern;					//ファンネルの射出する位置、角度の計算方法
	public string m_funnelVernierEffectName;	//ファンネルのバーニアエフェクト名
	public string m_funnelShootoutNodeName;		//射出の基準ノード名
	public int m_funnelAttackRota;				//射撃時にファンネルをする　に設定で、ファンネルアニメーションを回転させるか<０：回転させない<１：回転させる>>
	public int m_hitPattern;					//ファンネルの射撃の着弾地点のパターン
	public string m_dispRootName;				//描画ルートのノード名
	public int m_isDispRoot;					//描画開始の判定 < -1:機体の描画番号 >
	public int m_isReturn;						//射撃キャンセル時にファンネルNG<０：アニメーション処理を実行中かどうかのフラグを見る><０以外：アニメーション再生のセットだけで、見ない>
}
