/// <summary>
/// Holds one tunable constant in three typed slots (int, float, string). Through the nested
/// ActionConstDataIndex enum, it names every constant by a fixed number from 0 to 328, with no
/// gaps. The entries cover lock-on, fire rates, damage formula terms, per-size body, shadow, camera
/// and effect measures, dash and step timings, condition text slots, drop items, respawn times,
/// multiplayer timeouts and more. Many groups repeat one setting across body sizes in the order SS,
/// S, M, L, LL at consecutive numbers. Two names are aliases that share a number with another
/// entry, and a second nested enum names two team status UI positions, 0 and 1.
/// </summary>
public class ActionConstData
{
	/// <summary>
	/// The three value fields are independent slots with no link between them. An instance built
	/// with new that is filled in through only one slot keeps 0, 0f or null in the other two.
	/// </summary>
	public int		m_valueI;
	public float	m_valueF;
	public string	m_valueS;

	/// <summary>
	/// Numbers are explicit and consecutive, so within a size group an entry can be reached by
	/// offset from its SS member, with SS, S, M, L, LL at offsets 0 to 4. For example,
	/// CharacterControllerHeightSizeSS is 51, so the L entry is 51 + 3 = 54. Renumbering any entry
	/// changes which constant each number names.
	/// </summary>
	public enum ActionConstDataIndex
	{
		//  S
		LockOnRangeS					= 0,	//  ロックオン可能視野距離
		//  M
		LockOnRangeM					= 1,	//  ロックオン可能視野距離
		//  LARGE
		LockOnRangeL					= 2,	//  ロックオン可能視野距離
		//  ターゲットJAMによる追加ロックオン可能視野距離
		LockOnAddRange					= 3,	//  ロックオン可能視野距離
		//  ロックオン維持角度
		LockOnKeepAngle					= 4,	//  ロックオン維持角度
		//  エイム解除時間
		AimOffTime						= 5,	//  エイム解除時間


		//  ロックオンできる高さ(SS用)
		LockOnHeightSS					= 6,	//  ロックオンできる高さ(SS用)
		//  ロックオンできる高さ(S用)
		LockOnHeightS					= 7,	//  ロックオンできる高さ(S用)
		//  ロックオンできる高さ(M用)
		LockOnHeightM					= 8,	//  ロックオンできる高さ(M用)
		//  ロックオンできる高さ(L用)
		LockOnHeightL					= 9,	//  ロックオンできる高さ(L用)
		//  ロックオンできる高さ(LL用)
		LockOnHeightLL					= 10,	//  ロックオンできる高さ(LL用)

		//  プレイヤーの連射速度(秒単位)
		PlayerRapidSpeedAuto			= 11,	//  プレイヤーの連射速度(秒単位)
		//  プレイヤーの長押し状態の時の連射速度(秒単位)
		PlayerRapidSpeedLongTap			= 12,	//  プレイヤーの長押し状態の時の連射速度(秒単位)
		//  プレイヤーの単発射撃の連射速度(秒単位)
		PlayerRapidSpeedOnceTap			= 13,	//  プレイヤーの単発射撃の連射速度(秒単位)
		//  プレイヤーの長押しをどれくらい続けたら連射にするか(秒単位)
		PlayerLongTapJudgeFire			= 14,	//  プレイヤーの長押しをどれくらい続けたら連射にするか(秒単位)

		/// <summary>
		/// Keeps the explicit value 15, between PlayerLongTapJudgeFire at 14 and
		/// PlayerMovePadMaxRadius at 16. The numbers, not the order of the lines, decide which
		/// constant an index names.
		/// </summary>
		PlayerOnceTapJudgeFire			= 15,	//  プレイヤーの長押しをどれくらい続けたら連射にするか(秒単位)
		//  プレイヤーのムーブパッドの大きさ(最大範囲)
		PlayerMovePadMaxRadius			= 16,	//  プレイヤーのムーブパッドの大きさ(最大範囲)
		//  プレイヤーのムーブパッドの大きさ(最少範囲)
		PlayerMovePadMinRadius			= 17,	//  プレイヤーのムーブパッドの大きさ(最少範囲)

		//  ダメージ計算の傾き
		CalcDmgSlope					= 18,	//  ダメージ計算の傾き
		//  ダメージ計算の曲線
		CalcDmgCurve					= 19,	//  ダメージ計算の曲線
		//  ダメージ値1の判定
		CalcDmgJudgeDef1				= 20,	//  ダメージ値1の判定
		//  ダメージ減衰1
		CalcDmgAtten1					= 21,	//  ダメージ減衰1
		//  ダメージ値2の判定
		CalcDmgJudgeDef2				= 22,	//  ダメージ値2の判定
		//  ダメージ減衰2
		CalcDmgAtten2					= 23,	//  ダメージ減衰2
		//  ダメージ計算最大値
		CalcDmgMax						= 24,	//  ダメージ計算最大値
		//  ダメージ超過値計算
		CalcDmgOver						= 25,	//  ダメージ超過値計算
		//  ダメージ値補正
		CalcDmgLastRate					= 26,	//  ダメージ値補正
		
		//  特殊攻撃バトル勝利時被ダメ倍率
		WinTypeArmorRate				= 27,	//  特殊攻撃バトル勝利時被ダメ倍率
		//  特殊攻撃バトル勝利時ダメ倍率
		WinTypeDamageRate				= 28,	//  特殊攻撃バトル勝利時ダメ倍率
		//  特殊攻撃バトル敗北時被ダメ倍率
		LoseTypeArmorRate				= 29,	//  特殊攻撃バトル敗北時被ダメ倍率
		//  特殊攻撃バトル敗北時炎上値倍率
		LoseTypeFireRate				= 30,	//  特殊攻撃バトル敗北時炎上値倍率
		//  SPスキル選択時被ダメ倍率
		SpSkillTypeArmorRate			= 31,	//  SPスキル選択時被ダメ倍率
		//  SPスキル選択時ダメ倍率
		SpSkillDamageRate				= 32,	//  SPスキル選択時ダメ倍率
		//  ダウン中近接射撃ダメ倍率
		DownNearRate					= 33,	//  ダウン中近接射撃ダメ倍率
		
		//  せん滅戦スタン値低下タップ増加回数
		StunTimeDecreaseTapSlideCount	= 34,	//  せん滅戦スタン値低下タップ増加回数
		//  せん滅戦スタン値低下攻撃増加時間
		StunTimeDecreaseTime			= 35,	//  せん滅戦スタン値低下攻撃増加時間
		
		//  影サイズSS
		ShadowSizeSS					= 36,	//  影サイズSS
		//  影サイズS
		ShadowSizeS						= 37,	//  影サイズS
		//  影サイズM
		ShadowSizeM						= 38,	//  影サイズM
		//  影サイズL
		ShadowSizeL						= 39,	//  影サイズL
		//  影サイズLL
		ShadowSizeLL					= 40,	//  影サイズLL
		//  キャラクターコントローラーの判定範囲の大きさ(SS)機体用
		CharacterControllerRadiusSizeSS	= 41,	//  キャラクターコントローラーの判定範囲の大きさ
		//  キャラクターコントローラーの判定範囲の大きさ(S)機体用
		CharacterControllerRadiusSizeS	= 42,	// キャラクターコントローラーの判定範囲の大きさ
		//  キャラクターコントローラーの判定範囲の大きさ(M)機体用
		CharacterControllerRadiusSizeM	= 43,	//  キャラクターコントローラーの判定範囲の大きさ
		//  キャラクターコントローラーの判定範囲の大きさ(L)機体用
		CharacterControllerRadiusSizeL	= 44,	//  キャラクターコントローラーの判定範囲の大きさ
		//  キャラクターコントローラーの判定範囲の大きさ(LL)機体用
		CharacterControllerRadiusSizeLL	= 45,	//  キャラクターコントローラーの判定範囲の大きさ

		//  キャラクターコントローラーの判定の段差の大きさ
		CharacterControllerGroundFloatSizeSS = 46,	//  キャラクターコントローラーの判定の段差の大きさ(SS)機体用
		//  キャラクターコントローラーの判定の段差の大きさ(S)機体用
		CharacterControllerGroundFloatSizeS	= 47,	//  キャラクターコントローラーの判定の段差の大きさ(S)機体用
		//  キャラクターコントローラーの判定の段差の大きさ(M)機体用
		CharacterControllerGroundFloatSizeM	= 48,	//  キャラクターコントローラーの判定の段差の大きさ(M)機体用
		//  キャラクターコントローラーの判定の段差の大きさ(L)機体用
		CharacterControllerGroundFloatSizeL	= 49,	//  キャラクターコントローラーの判定の段差の大きさ(L)機体用
		//  キャラクターコントローラーの判定の段差の大きさ(LL)機体用
		CharacterControllerGroundFloatSizeLL = 50,	//  キャラクターコントローラーの判定の段差の大きさ(LL)機体用

		//  キャラクターコントローラーの高さの大きさ
		CharacterControllerHeightSizeSS		= 51,	//  キャラクターコントローラーの高さの大きさ(SS)機体用
		//  キャラクターコントローラーの高さの大きさ(S)機体用
		CharacterControllerHeightSizeS		= 52,	//  キャラクターコントローラーの高さの大きさ(S)機体用
		//  キャラクターコントローラーの高さの大きさ(M)機体用
		CharacterControllerHeightSizeM		= 53,	//  キャラクターコントローラーの高さの大きさ(M)機体用
		//  キャラクターコントローラーの高さの大きさ(L)機体用
		CharacterControllerHeightSizeL		= 54,	//  キャラクターコントローラーの高さの大きさ(L)機体用
		//  キャラクターコントローラーの高さの大きさ(LL)機体用
		CharacterControllerHeightSizeLL		= 55,	//  キャラクターコントローラーの高さの大きさ(LL)機体用

		//  オブジェクトUIのオフセット高さ(SS)
		HpOffsetSS							= 56,	//  オブジェクトUIのオフセット高さ(SS)
		//  オブジェクトUIのオフセット高さ(S)
		HpOffsetS							= 57,	//  オブジェクトUIのオフセット高さ(S)
		//  オブジェクトUIのオフセット高さ(M)
		HpOffsetM							= 58,	//  オブジェクトUIのオフセット高さ(M)
		//  オブジェクトUIのオフセット高さ(L)
		HpOffsetL							= 59,	//  オブジェクトUIのオフセット高さ(L)
		//  オブジェクトUIのオフセット高さ(LL)
		HpOffsetLL							= 60,	//  オブジェクトUIのオフセット高さ(LL)
		//  サブ隕石等のオブジェクトUIのオフセット高さ
		SubHpOffset							= 61,	//  サブ隕石等のオブジェクトUIのオフセット高さ

		//  ロックオンマーカーオフセット(SS)
		LockonMarkerSS						= 62,	//  ロックオンマーカーオフセット(SS)
		//  ロックオンマーカーオフセット(S)
		LockonMarkerS						= 63,	//  ロックオンマーカーオフセット(S)
		//  ロックオンマーカーオフセット(M)
		LockonMarkerM						= 64,	//  ロックオンマーカーオフセット(M)
		//  ロックオンマーカーオフセット(L)
		LockonMarkerL						= 65,	//  ロックオンマーカーオフセット(L)
		//  ロックオンマーカーオフセット(LL)
		LockonMarkerLL						= 66,	//  ロックオンマーカーオフセット(LL)

		//  戦場投入エフェクトはメイン機体の幅の大きさをもとに変更をかける(SS)
		AppearEffectWSizeSS					= 67,	//  戦場投入エフェクトの幅の大きさ(SS)
		//  戦場投入エフェクトはメイン機体の幅の大きさをもとに変更をかける(S)
		AppearEffectWSizeS					= 68,	//  戦場投入エフェクトの幅の大きさ(S)
		//  戦場投入エフェクトはメイン機体の幅の大きさをもとに変更をかける(M)
		AppearEffectWSizeM					= 69,	//  戦場投入エフェクトの幅の大きさ(M)
		//  戦場投入エフェクトはメイン機体の幅の大きさをもとに変更をかける(L)
		AppearEffectWSizeL					= 70,	//  戦場投入エフェクトの幅の大きさ(L)	
		//  戦場投入エフェクトはメイン機体の幅の大きさをもとに変更をかける(LL)
		AppearEffectWSizeLL					= 71,	//  戦場投入エフェクトの幅の大きさ(LL)
		//  戦場投入エフェクトはメイン機体の高さの大きさをもとに変更をかける(SS)
		AppearEffectHSizeSS					= 72,	//  戦場投入エフェクトの高さの大きさ(SS)
		//  戦場投入エフェクトはメイン機体の高さの大きさをもとに変更をかける(S)
		AppearEffectHSizeS					= 73,	//  戦場投入エフェクトの高さの大きさ(S)
		//  戦場投入エフェクトはメイン機体の高さの大きさをもとに変更をかける(M)
		AppearEffectHSizeM					= 74,	//  戦場投入エフェクトの高さの大きさ(M)
		//  戦場投入エフェクトはメイン機体の高さの大きさをもとに変更をかける(L)
		AppearEffectHSizeL					= 75,	//  戦場投入エフェクトの高さの大きさ(L)
		//  戦場投入エフェクトはメイン機体の高さの大きさをもとに変更をかける(LL)
		AppearEffectHSizeLL					= 76,	//  戦場投入エフェクトの高さの大きさ(LL)

		//  攻撃エフェクトの大きさ(S)
		EffectSizeS							= 77,	//  攻撃エフェクトの大きさ(S)
		//  攻撃エフェクトの大きさ(M)
		EffectSizeM							= 78,	//  攻撃エフェクトの大きさ(M)
		//  攻撃エフェクトの大きさ(L)
		EffectSizeL							= 79,	//  攻撃エフェクトの大きさ(L)
		
		//  スタンスターの距離(アタッカー)
		EffectStunStarHeightS				= 80,	//  スタンスターの距離(アタッカー)
		//  スタンスターの距離(サポーター)
		EffectStunStarHeightM				= 81,	//  スタンスターの距離(サポーター)
		//  スタンスターの距離(インターセプター)
		EffectStunStarHeightL				= 82,	//  スタンスターの距離(インターセプター)
		//  ウィングマン被ダメ固定値
		WingDamageFixValue					= 83,	//  ウィングマン被ダメ固定値
		//  ウィングマン攻撃倍率
		WingAttackRate						= 84,	//  ウィングマン攻撃倍率
		//  ウィングマンエイム誤差角度倍率
		WingErrorAimAngle					= 85,	//  ウィングマンエイム誤差角度倍率
		//  ウィングマンエイム誤差角度幅
		WingErrorAImAngleWidth				= 86,	//  ウィングマンエイム誤差角度幅
		//  SPゲージ自動増加時間(プレイヤー)
		SPGaugeChargeTimePlayers			= 87,	//  SPゲージ自動増加時間(プレイヤー)
		//  SPゲージ自動増加時間(ウィングマン)
		SPGaugeChargeTimeWings				= 88,	//  SPゲージ自動増加時間(ウィングマン)
		
		//  フリック/スライドゲームのフリック有効時間(プレイヤー)
		FlickDashWaitTime					= 89,	//  フリック/スライドゲームのフリック有効時間(プレイヤー)
		//  フリック/スライドゲームのフリック回数
		FlickDashNum						= 90,	//  フリック/スライドゲームのフリック回数
		//  フリック/スライドゲームのスライドゲーム判定半径
		SlideDashRadius						= 91,	//  フリック/スライドゲームのスライドゲーム判定半径
		//  フリック/スライドゲームのスライドゲーム判定位置(上下)
		SlideDashPadHeightDistance			= 92,	//  フリック/スライドゲームのスライドゲーム判定位置(上下)
		//  フリック/スライドゲームのスライドゲーム判定位置(左右)
		SlideDashPadWidthDistance			= 93,	//  フリック/スライドゲームのスライドゲーム判定位置(左右)
		//  フリック/スライドゲームのフリック時/ロック時に移動する距離(バックステップ)
		FlickDashDistance					= 94,	//  フリック/スライドゲームのフリック時/ロック時に移動する距離(バックステップ)
		//  フリック/スライドゲームのフリック最大時間差(フリック2回目)
		FlickDashTimeInterval				= 95,	//  フリック/スライドゲームのフリック最大時間差(フリック2回目)
		//  フリックダッシュ後の姿勢制御停止時間(BS)
		FlickDashShotFriezeTime				= 96,	//  フリックダッシュ後の姿勢制御停止時間(BS)
		//  ダッシュ終了時の射撃不能時間
		UnmoveTimeAfterDash					= 97,	//  ダッシュ終了時の射撃不能時間

		//  ステップ無敵時間
		StepNoDamageTime					= 98,	//  ステップ無敵時間
		//  ステップ無敵時間ショート設定
		ShortRangeStepNoDamageTime			= 99,	//  ステップ無敵時間ショート設定
		//  ステップ無敵時間ミドル設定
		MiddleRangeStepNoDamageTime			= 100,	//  ステップ無敵時間ミドル設定
		//  ステップ無敵時間ロング設定
		LongRangeStepNoDamageTime			= 101,	//  ステップ無敵時間ロング設定
		//  ステップ硬直時間
		StepRigidityTime					= 102,	//  ステップ硬直時間
		//  ステップ硬直時間ショート設定
		ShortRangeStepRigidityTime			= 103,	//  ステップ硬直時間ショート設定
		//  ステップ硬直時間ミドル設定
		MiddleRangeStepRigidityTime			= 104,	//  ステップ硬直時間ミドル設定
		//  ステップ硬直時間ロング設定
		LongRangeStepRigidityTime			= 105,	//  ステップ硬直時間ロング設定

		//  ロックオン時射撃モーション時間(1射目)
		Saber1MotionTimeDefault				= 106,	//  ロックオン時射撃モーション時間(1射目)
		//  ロックオン時射撃モーションキャンセル時間(1射目)
		Saber1InputCancelTimeDefault		= 107,	//  ロックオン時射撃モーションキャンセル時間(1射目)
		//  ロックオン時射撃モーション時間(2射目)
		Saber2MotionTimeDefault				= 108,	//  ロックオン時射撃モーション時間(2射目)
		//  ロックオン時射撃モーションキャンセル時間(2射目)
		Saber2InputCancelTimeDefault		= 109,	//  ロックオン時射撃モーションキャンセル時間(2射目)
		//  ロックオン時射撃モーション時間(3射目)
		Saber3MotionTimeDefault				= 110,	//  ロックオン時射撃モーション時間(3射目)
		//  ロックオン時射撃モーションキャンセル時間(3射目)
		Saber3InputCancelTimeDefault		= 111,	//  ロックオン時射撃モーションキャンセル時間(3射目)
		//  射撃モーション時移動距離
		SaberMoveLength						= 112,	//  射撃モーション時移動距離
		//  射撃モーション時移動時間
		SaberMoveTime						= 113,	//  射撃モーション時移動時間
		
		//  ダッシュ攻撃／移動距離(入力時)
		DashAttackDistance					= 114,	//  ダッシュ攻撃／移動距離(入力時)
		//  ダッシュ攻撃／移動距離(制限時)
		DashAttackLongDistance				= 115,	//  ダッシュ攻撃／移動距離(制限時)
		//  ダッシュ攻撃／移動速度(入力時)
		DashAttackSpeed						= 116,	//  ダッシュ攻撃／移動速度(入力時)
		//  ダッシュ攻撃／移動戦闘距離(入力時)
		DashAttackCombatDistance			= 117,	//  ダッシュ攻撃／移動戦闘距離(入力時)
		//  ダッシュ攻撃／移動戦闘距離(SP戦闘)
		DashAttackSPSkillCombatDistance		= 118,	//  ダッシュ攻撃／移動戦闘距離(SP戦闘)
		//  ロックオンダッシュ時ブースター反転速度
		LockonDashTurnSpeed					= 119,	//  ロックオンダッシュ時ブースター反転速度
		//  ロックオンダッシュ/ラン時ブースター最大反転速度
		LockonDashBackSpeedRate				= 120,	//  ロックオンダッシュ/ラン時ブースター最大反転速度
		//  ロックオンダッシュ派生時判定角度
		LockonDashBackCalcStartAngle		= 121,	//  ロックオンダッシュ派生時判定角度
		//  ロックオンラン派生時ブースター演出速度
		LockonRunBackSpeedRate				= 122,	//  ロックオンラン派生時ブースター演出速度
		//  ロックオンネスト12.7mm/レーザー最大エイム誤差角度
		LockonShotAimingAngle				= 123,	//  ロックオン可能角度
		//  ロックオン完了時間(ロックオン外から最初にロックオンする場合)
		LockonTargetingTimeFirst			= 124,	//  ロックオン完了時間
		//  ロックオン完了時間
		LockonTargetingTime					= 125,	//  ロックオン完了時間
		//  ロックオン解除時の加算時間
		LockoffTargetingTime				= 126,	//  ロックオン解除時の加算時間

		//  コマンドスキルズームスピード
		CameraSpSkillZoomSpeed				= 127,	//  コマンドスキルズームスピード
		//  コマンドスキル時カメラがターゲットを見る時間
		CameraSpSkillTimeForLookatTarget	= 128,	//  コマンドスキル時カメラがターゲットを見る時間
		//  カメラズームアウト最小値(Verticalサブ)
		CameraZoomMinVSS					= 129,	//  カメラズームアウト最小値(Verticalサブ)
		//  カメラズームアウト最小値(Verticalスモール)
		CameraZoomMinVS						= 130,	//  カメラズームアウト最小値(Verticalスモール)
		//  カメラズームアウト最小値(Verticalミディアム)
		CameraZoomMinVM						= 131,	//  カメラズームアウト最小値(Verticalミディアム)
		//  カメラズームアウト最小値(Verticalラージ)
		CameraZoomMinVL						= 132,	//  カメラズームアウト最小値(Verticalラージ)
		//  カメラズームアウト最小値(Verticalラージビッグ)
		CameraZoomMinVLL					= 133,	//  カメラズームアウト最小値(Verticalラージビッグ)
		//  カメラズームアウト最小値(Horizontalサブ)
		CameraZoomMinHSS					= 134,	//  カメラズームアウト最小値(Horizontalサブ)
		//  カメラズームアウト最小値(Horizontalスモール)
		CameraZoomMinHS						= 135,	//  カメラズームアウト最小値(Horizontalスモール)
		//  カメラズームアウト最小値(Horizontalミディアム)
		CameraZoomMinHM						= 136,	//  カメラズームアウト最小値(Horizontalミディアム)
		//  カメラズームアウト最小値(Horizontalラージ)
		CameraZoomMinHL						= 137,	//  カメラズームアウト最小値(Horizontalラージ)
		//  カメラズームアウト最小値(Horizontalラージビッグ)
		CameraZoomMinHLL					= 138,	//  カメラズームアウト最小値(Horizontalラージビッグ)
		//  カメラズームアウト最大値
		CameraZoomMax						= 139,	//  カメラズームアウト最大値
		//  カメラズーム処理速度
		CameraSpped							= 140,	//  カメラズーム処理速度
		//  画面端ズームアウト率(Vertical)
		CameraZoomRateV						= 141,	//  画面端ズームアウト率(Vertical)
		//  画面端ズームアウト率ロック時(Vertical)
		CameraZoomRateVLock					= 142,	//  画面端ズームアウト率ロック時(Vertical)
		//  画面端ズームアウト率(Horizontal)
		CameraZoomRateH						= 143,	//  画面端ズームアウト率(Horizontal)
		//  画面端ズームアウト率ロック時(Horizontal)
		CameraZoomRateHLock					= 144,	//  画面端ズームアウト率ロック時(Horizontal)
		
		//  カメラ方向ズームアウト最小値(Verticalスモール)
		CameraDirectionZoomMinV_S			= 145,	//  カメラ方向ズームアウト最小値(Verticalスモール)
		//  カメラ方向ズームアウト最小値(Verticalラージ)
		CameraDirectionZoomMinV_L			= 146,	//  カメラ方向ズームアウト最小値(Verticalラージ)
		//  カメラ方向ズームアウト最小値(Horizontalスモール)
		CameraDirectionZoomMinH_S			= 147,	//  カメラ方向ズームアウト最小値(Horizontalスモール)
		//  カメラ方向ズームアウト最小値(Horizontalラージ)
		CameraDirectionZoomMinH_L			= 148,	//  カメラ方向ズームアウト最小値(Horizontalラージ)
		//  カメラ縦角度
		CameraVAngle						= 149,	//  カメラ縦角度

		/// <summary>
		/// Three pairs in the order At, Df, Sp, each a Rate entry followed by its MiniRate entry. A
		/// MiniRate is therefore always its Rate plus one, for example StItemDfUpRate 152 and
		/// StItemDfUpMiniRate 153.
		/// </summary>
		StItemAtUpRate						= 150,
		StItemAtUpMiniRate					= 151,
		StItemDfUpRate						= 152,
		StItemDfUpMiniRate					= 153,
		StItemSpUpRate						= 154,
		StItemSpUpMiniRate					= 155,

		/// <summary>
		/// Eighteen numbered UI entries run from 156 to 173, so ClearConditionTextUI_n is 155 + n:
		/// n = 1 gives 156 and n = 18 gives 173.
		/// </summary>
		ClearConditionTextUI_1				= 156,
		ClearConditionTextUI_2				= 157,
		ClearConditionTextUI_3				= 158,
		ClearConditionTextUI_4				= 159,
		ClearConditionTextUI_5				= 160,
		ClearConditionTextUI_6				= 161,
		ClearConditionTextUI_7				= 162,
		ClearConditionTextUI_8				= 163,
		ClearConditionTextUI_9				= 164,
		ClearConditionTextUI_10				= 165,
		ClearConditionTextUI_11				= 166,
		ClearConditionTextUI_12				= 167,
		ClearConditionTextUI_13				= 168,
		ClearConditionTextUI_14				= 169,
		ClearConditionTextUI_15				= 170,
		ClearConditionTextUI_16				= 171,
		ClearConditionTextUI_17				= 172,
		ClearConditionTextUI_18				= 173,
		/// <summary>
		/// The ST block follows directly at 174 to 191, so ClearConditionTextST_n is 173 + n; for
		/// example, ST_5 is 178.
		/// </summary>
		ClearConditionTextST_1				= 174,
		ClearConditionTextST_2				= 175,
		ClearConditionTextST_3				= 176,
		ClearConditionTextST_4				= 177,
		ClearConditionTextST_5				= 178,
		ClearConditionTextST_6				= 179,
		ClearConditionTextST_7				= 180,
		ClearConditionTextST_8				= 181,
		ClearConditionTextST_9				= 182,
		ClearConditionTextST_10				= 183,
		ClearConditionTextST_11				= 184,
		ClearConditionTextST_12				= 185,
		ClearConditionTextST_13				= 186,
		ClearConditionTextST_14				= 187,
		ClearConditionTextST_15				= 188,
		ClearConditionTextST_16				= 189,
		ClearConditionTextST_17				= 190,
		ClearConditionTextST_18				= 191,
		/// <summary>
		/// The PM block runs from 192 to 209, so ClearConditionTextPM_n is 191 + n. The three clear
		/// blocks sit 18 apart, so the same n in UI, ST and PM differs by 18 from one block to the
		/// next.
		/// </summary>
		ClearConditionTextPM_1				= 192,
		ClearConditionTextPM_2				= 193,
		ClearConditionTextPM_3				= 194,
		ClearConditionTextPM_4				= 195,
		ClearConditionTextPM_5				= 196,
		ClearConditionTextPM_6				= 197,
		ClearConditionTextPM_7				= 198,
		ClearConditionTextPM_8				= 199,
		ClearConditionTextPM_9				= 200,
		ClearConditionTextPM_10				= 201,
		ClearConditionTextPM_11				= 202,
		ClearConditionTextPM_12				= 203,
		ClearConditionTextPM_13				= 204,
		ClearConditionTextPM_14				= 205,
		ClearConditionTextPM_15				= 206,
		ClearConditionTextPM_16				= 207,
		ClearConditionTextPM_17				= 208,
		ClearConditionTextPM_18				= 209,
		/// <summary>
		/// FailConditoinTextPM_n runs from 210 to 227, that is 209 + n, exactly 18 above
		/// ClearConditionTextPM_n. For example, n = 3 gives 195 for the clear entry and 213 here.
		/// </summary>
		FailConditoinTextPM_1				= 210,
		FailConditoinTextPM_2				= 211,
		FailConditoinTextPM_3				= 212,
		FailConditoinTextPM_4				= 213,
		FailConditoinTextPM_5				= 214,
		FailConditoinTextPM_6				= 215,
		FailConditoinTextPM_7				= 216,
		FailConditoinTextPM_8				= 217,
		FailConditoinTextPM_9				= 218,
		FailConditoinTextPM_10				= 219,
		FailConditoinTextPM_11				= 220,
		FailConditoinTextPM_12				= 221,
		FailConditoinTextPM_13				= 222,
		FailConditoinTextPM_14				= 223,
		FailConditoinTextPM_15				= 224,
		FailConditoinTextPM_16				= 225,
		FailConditoinTextPM_17				= 226,
		FailConditoinTextPM_18				= 227,

		/// <summary>
		/// Five drop item settings at 228 to 232 come before the per-size pick-up entries.
		/// </summary>
		DropItemLifeTime					= 228,
		DropItemMinDis						= 229,
		DropItemMaxDis						= 230,
		DropItemAroundDis					= 231,
		DropItemContainerAppearTime			= 232,
		/// <summary>
		/// Each body size has a YOffSet entry followed by an ItemGetRange entry, with sizes in the
		/// order SS, S, M, L, LL. With size position k from 0 to 4, the offset is 233 + 2k and the
		/// range is 234 + 2k, so M (k = 2) uses 237 and 238.
		/// </summary>
		SSsizePlayerYOffSet					= 233,
		SSsizeItemGetRange					= 234,
		SsizePlayerYOffSet					= 235,
		SsizeItemGetRange					= 236,
		MsizePlayerYOffSet					= 237,
		MsizeItemGetRange					= 238,
		LsizePlayerYOffSet					= 239,
		LsizeItemGetRange					= 240,
		LLsizePlayerYOffSet					= 241,
		LLsizeItemGetRange					= 242,

		/// <summary>
		/// Entries 243 to 252. The M and L distance ratios come as a close pair at 248 and 249,
		/// then an escape pair at 250 and 251.
		/// </summary>
		TimeLimitInfinite					= 243,
		RemoveEnemyLength					= 244,
		SPCutInWaitTime						= 245,
		SPActionBeforeWaitTime				= 246,
		StypeCloseDistance					= 247,
		MtypeCloseDistanceRatio				= 248,
		LtypeCloseDistanceRatio				= 249,
		MtypeEscapeDistanceRatio			= 250,
		LtypeEscapeDistanceRatio			= 251,
		MissShotCounterLimit				= 252,

		/// <summary>
		/// Four motions (walk, dash, flick dash and dash attack) each have a ground entry followed
		/// by a space entry. Every Space value is therefore its Ground value plus one, for example
		/// 259 and 260 for dash attack.
		/// </summary>
		WeakOnGroundWalkSpeedRate			= 253,
		WeakOnSpaceWalkSpeedRate			= 254,
		WeakOnGroundDashSpeedRate			= 255,
		WeakOnSpaceDashSpeedRate			= 256,
		WeakOnGroundFlickDashSpeedRate		= 257,
		WeakOnSpaceFlickDashSpeedRate		= 258,
		WeakOnGroundDashAttackSpeedRate		= 259,
		WeakOnSpaceDashAttackSpeedRate		= 260,

		/// <summary>
		/// Three coin limit entries, 261 to 263.
		/// </summary>
		BuyHaroCoinLimitUnder_16			= 261,
		BuyHaroCoinLimitUnder_19			= 262,
		BuyHaroCoinLimitOver_20				= 263,

		/// <summary>
		/// DamagePopOffsetY is a second name for 264, so both names compare equal and a switch may
		/// list only one of them. Turning the number 264 back into text, as ToString does, can give
		/// either name.
		/// </summary>
		DamagePopAddHeight_SS				= 264, DamagePopOffsetY = DamagePopAddHeight_SS,
		DamagePopAddHeight_S				= 265,
		DamagePopAddHeight_M				= 266,
		DamagePopAddHeight_L				= 267,
		DamagePopAddHeight_LL				= 268,
		DamagePopHorizontal					= 269,
		DamagePopVertical					= 270,
		DamagePopResetTime					= 271,
		/// <summary>
		/// DamagePopMaxCount likewise shares 272 with DamagePopResetCount, so the nine pop entries
		/// from 264 to 272 carry eleven names.
		/// </summary>
		DamagePopResetCount					= 272, DamagePopMaxCount = DamagePopResetCount,

		GOMarkRadialDistance				= 273,
		ArrowMarkRadialDistance				= 274,
		/// <summary>
		/// Outside this enum's own declarations, the bare name IngameTeamStatusUiPosType means the
		/// nested enum type declared below. This member, number 275, therefore has to be written as
		/// ActionConstDataIndex.IngameTeamStatusUiPosType.
		/// </summary>
		IngameTeamStatusUiPosType			= 275,

		/// <summary>
		/// Eight mission selection scroll and unit motion entries at 276 to 283.
		/// </summary>
		MissionSelectionAutoScrollHigh		= 276,
		MissionSelectionAutoScrollLow		= 277,
		MissionSelectionBackGroundScrollRate = 278,
		MissionSelectionAutoScrollSpeed		= 279,
		MissionSelectionUnitFloatWidth		= 280,
		MissionSelectonUnitFloatSpeed		= 281,
		MissionSelectionUnitPitch			= 282,
		MissionSelectionUnitMoveSpeed		= 283,

		/// <summary>
		/// Four quick repair entries at 284 to 287: a permit count, a maximum in seconds, a retry
		/// time and a retry count.
		/// </summary>
		QuickRepairPermitNum				= 284,
		QuickRepairMaxSeconds				= 285,
		QuickRepairRetryTime				= 286,
		QuickRepairRetryMaxCount			= 287,

		/// <summary>
		/// Unit scale per body size, from DevelopUnitScaleSS at 288 through LL at 292, so size
		/// position k (SS = 0) gives 288 + k.
		/// </summary>
		DevelopUnitScaleSS					= 288,
		DevelopUnitScaleS					= 289,
		DevelopUnitScaleM					= 290,
		DevelopUnitScaleL					= 291,
		DevelopUnitScaleLL					= 292,

		/// <summary>
		/// Respawn adjustments for S, M, L and SP come twice in the same order: First at 293 to 296
		/// and Second at 297 to 300. A Second entry is its First entry plus 4, for example 294 and
		/// 298 for M.
		/// </summary>
		FirstRebornTimeAdj_S				= 293,
		FirstRebornTimeAdj_M				= 294,
		FirstRebornTimeAdj_L				= 295,
		FirstRebornTimeAdj_SP				= 296,
		SecondRebornTimeAdj_S				= 297,
		SecondRebornTimeAdj_M				= 298,
		SecondRebornTimeAdj_L				= 299,
		SecondRebornTimeAdj_SP				= 300,
		/// <summary>
		/// Three shared respawn settings follow the per-size adjustments, at 301 to 303.
		/// </summary>
		RebornTimeBase						= 301,
		RebornTimeLimit						= 302,
		RebornShorteningTime				= 303,

		/// <summary>
		/// Entries 304 to 309 mix multiplayer waits and timeouts with a stun wait time and a
		/// beginner level limit.
		/// </summary>
		MultiLoadingWaitTime				= 304,
		HitDamageAddStunValWaitTime			= 305,
		MultiSortieAutoTime					= 306,
		MultiUserWaitTimeOut				= 307,
		MultiServerTimeOut					= 308,
		BeginnerButtonLvLimit				= 309,

		/// <summary>
		/// Three field effect rates: attack at 310, defend at 311 and speed at 312.
		/// </summary>
		FieldEffectAttackRate				= 310,
		FieldEffectDefendRate				= 311,
		FieldEffectSpeedRate				= 312,

		/// <summary>
		/// Link aid hit radius, respawn time rate and effect scale settings at 313 to 316 come
		/// before the per-size ranges.
		/// </summary>
		LinkAidHitRadius					= 313,
		LinkAidRespawnTimeRate				= 314,
		LinkAidEffectMaxScale				= 315,
		LinkAidEffectMaxScaleRadius			= 316,
		/// <summary>
		/// Link aid range per body size, from SS at 317 through LL at 321.
		/// </summary>
		LinkAidRange_UnitSizseSS			= 317,
		LinkAidRange_UnitSizseS				= 318,
		LinkAidRange_UnitSizseM				= 319,
		LinkAidRange_UnitSizseL				= 320,
		LinkAidRange_UnitSizseLL			= 321,

		/// <summary>
		/// Entries 322 to 328 close the enum. Because 328 is the highest number, an entry added
		/// after it takes 329 to keep the sequence free of gaps.
		/// </summary>
		SPAttack_Tex_ChangeUnit				= 322,
		STBurst_Damage						= 323,
		STBurst_Name_Upper					= 324,
		STBurst_Name_Bottom					= 325,
		STBurst_Enable_Use_Num				= 326,
		STBurst_Down_Percent				= 327,
		Customize_Bounties_Shortening_Time	= 328,
	}

	/// <summary>
	/// Two positions for the team status UI, numbered 0 and 1. Casting any other int to this type
	/// still compiles and yields an unnamed value.
	/// </summary>
	public enum IngameTeamStatusUiPosType
	{
		UnitUpper = 0,
		ScreenBottom = 1,
	}
}
