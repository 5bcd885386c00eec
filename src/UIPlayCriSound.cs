/// <summary>
/// NGUIよりUIPlayCriSoundを参考に実装
/// Unity 3.5系を参考にしているため、Select の対応が不明
/// </summary>
using UnityEngine;
using System;

/// <summary>
/// NGUI sends OnHover, OnPress, OnClick and OnSelect to this component. Each handler plays m_se
/// only when trigger matches that event and the component is enabled. Play() works for any trigger,
/// with or without enabled.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Play CRI Sound")]
public class UIPlayCriSound : MonoBehaviour 
{
	/// <summary>
	/// CRIサウンドキュー名
	/// </summary>
	//  CRIファイルとのキューIDに整合性を持たせた為、コードの整理も合わせて行う
	public enum SE
	{
		/// <summary>
		/// PlaySe builds the cue from the member's name, not its value: SYS_Decide_1 plays
		/// "SE_SYS_DECIDE_1". Renaming a member changes its cue, and Off plays nothing.
		/// </summary>
		Off = 0,								//!< なし
		SYS_Decide_1,							//!< 決定:一般
		SYS_Decide_2,							//!< 決定:限定ガシャ
		SYS_Error,								//!< エラー:アイテム足りない
		SYS_Cancel,								//!< キャンセル
		SYS_Window,								//!< ウィンドウ表示
		SYS_Stage_Wipe,							//!< ステージワイプ
		SYS_Recover_En,							//!< 回復中:エナジー
		SYS_Recover_Hp,							//!< 回復中:宇宙騎士HP
		SYS_Popup_Enemy,						//!< 敵出現ポップアップ
		SYS_Popup_Item,							//!< 宝発見ポップアップ
		SYS_Boss_Warning,						//!< ボスWARNING
		SYS_Boss_SubTitle,						//!< ボスサブタイトル
		SYS_Swipe,								//!< スワイプ
		SYS_Special_Ready,						//!< 効果:クリティカル準備
		SYS_Special_Start,						//!< 効果:クリティカルスタート
		SYS_Special_Wipe,						//!< 効果:クリティカルワイプアウト
		SYS_Special_Effect,						//!< 効果:星屑系
		SYS_Gasya_Card_Rarity,					//!< ガシャカード:レアリティ判明時
		SYS_Gasya_Card_NewType,					//!< ガシャカード:新種発見
		SYS_Count_Time,							//!< カウントダウン
		SYS_Count_Time_Out,						//!< カウントダウン:タイムオーバー
		SYS_Mission_Start,						//!< ミッションスタート:号令
		SYS_Result_Count,						//!< リザルトカウント
		SYS_Result_Wipe,						//!< リザルトワイプイン
		SYS_Result_Gain,						//!< リザルトゲインイン
		SYS_Sell,								//!< 売却
		SYS_Level_Up_Player,					//!< プレイヤー:レベルアップ
		SYS_Level_Up_Card,						//!< カード:レベルアップ
		SYS_Point,								//!< トレーニングルーム:ポイント停止
		DEMO_KAIHATSU,							//!< デモ:GENOの開発
		DEMO_KYOKA_A,							//!< デモ:GENOの教国A
		DEMO_KYOKA_B,							//!< デモ:GENOの教国B
		DEMO_KYOKA_C,							//!< デモ:GENOの教国C
		DEMO_GASYA_A_1,							//!< デモ:ガシャA-1限定カード
		DEMO_GASYA_A_2,							//!< デモ:ガシャA-2限定カード
		DEMO_GASYA_B_1,							//!< デモ:ガシャB-1限定カード
		DEMO_GASYA_B_2,							//!< デモ:ガシャB-2限定カード
		SYSTEM01,
		SYSTEM02,
		SYSTEM03,
		SYSTEM04,
		SYSTEM05,
		SYSTEM06,
		SYSTEM07,
		SYSTEM08,
		SYSTEM09,
		SYSTEM10,
		SYSTEM11,
		SYSTEM12,
		SYSTEM13,
		SYSTEM14,
		SYSTEM15,
		SYSTEM16,
		SYSTEM17,
		SYSTEM18,
	};

	public enum Trigger
	{
		OnClick,		//!< プレス→解除の間で音設定

		OnMouseOver,	//!< @sa OnHover()
		OnMouseOut,		//!< @sa OnHover()
		OnPress,		//!< @sa OnPress()
		OnRelease,		//!< @sa OnPress()

		Custom,			//!< オブジェクト指定のカスタム。独自にスクリプトで制御して使用
	};

	public Trigger		trigger;
	public SE			m_se = SE.SYS_Decide_1;
	[Range( 0f, 1f )]
	public float		volume = 1f;
	[Range( 0f, 2f )]
	public float		pitch = 1f;

	//--------------------------
	// 重複処理防止フラグ
	//--------------------------
	bool				mIsOver = false;

	//--------------------------------------------------------------------------------
	// マウスが入った沁みでたり、離れた時に鳴らす
	//--------------------------------------------------------------------------------
	void OnHover( bool isOver )
	{ 
		// Only OnMouseOver drops an event that repeats the last state; OnMouseOut plays on every
		// hover-exit.
		if ( this.trigger == Trigger.OnMouseOver ) {
			if ( mIsOver == isOver ) return;
			mIsOver = isOver;
		}
		
		if ( enabled ) {
			if( ( isOver && trigger == Trigger.OnMouseOver ) || ( !isOver && trigger == Trigger.OnMouseOut ) ) {
				PlaySe( m_se, volume, pitch );
			}
		}
	}

	//--------------------------------------------------------------------------------
	// プレス時に音を鳴らすように登録
	//--------------------------------------------------------------------------------
	void OnPress( bool isPressed )
	{
		if ( trigger == Trigger.OnPress ) {
			// Press mode reuses the same flag, so a second press message without a release in
			// between plays nothing.
			if ( mIsOver == isPressed ) return;
			mIsOver = isPressed;
		}
		
		if ( enabled ) {
			if ( ( isPressed && trigger == Trigger.OnPress ) || ( !isPressed && trigger == Trigger.OnRelease ) ) {
				PlaySe( m_se, volume, pitch );
			}
		}
	}

	//--------------------------------------------------------------------------------
	// クリック時に音を鳴らすように登録
	//--------------------------------------------------------------------------------
	void OnClick()
	{
		if( enabled && trigger == Trigger.OnClick ) {
			PlaySe( m_se, volume, pitch );
		}
	}

	//--------------------------------------------------------------------------------
	// 選択状態になると音を鳴らすように登録
	//--------------------------------------------------------------------------------
	void OnSelect( bool isSelected )
	{
		if( enabled ) {
			// Deselection always goes through as hover-out. Selection counts as hover-in only
			// under the controller scheme, so the OnMouseOver and OnMouseOut triggers then also
			// answer selection.
			if( !isSelected || UICamera.currentScheme == UICamera.ControlScheme.Controller ) {
				OnHover( isSelected );
			}
		}
	}

	//--------------------------------------------------------------------------------
	// スクリプト経由で再生
	//--------------------------------------------------------------------------------
	public void Play()
	{
		PlaySe( m_se, volume, pitch );
	}

	//--------------------------------------------------------------------------------
	// 再生
	//--------------------------------------------------------------------------------
	void PlaySe( SE se, float volume, float pitch )
	{
		if ( se == SE.Off ) {
			return;
		}
		// The enum name is upper-cased and prefixed, for example SYS_Cancel gives "SE_SYS_CANCEL".
		string	cueName	= "SE_"+se.ToString().ToUpper();
		CriSoundManager.PlayCommonSe( cueName );
	}
}
