/*
 * Shows one post-mission result icon for either a unit or a pilot: it loads a thumbnail, fills the
 * level and stat labels, and animates an experience gauge from the old total to the new one. A
 * caller first calls SetUnitStatus or SetCharaStatus. Either one stores the params, works out the
 * final level, cap and exp thresholds, and then calls InitExpCount to set the blue (current) bar,
 * the orange (target) bar and a per-frame step. StartExpCount then lets Update move the blue bar
 * each frame, calling LevelUp each time it reaches 1.0 and stopping once it catches the orange bar
 * with all level-ups played. ForceFinesh jumps straight to that end state.
 */
using UnityEngine;

public class MissionResultUnitCharaIcon : MonoBehaviour
{
	public AssetBundleTexture m_assetBundleTexture;
	public GameObject m_messageUnitObject;
	public GameObject m_messageCharaObject;
	public GameObject m_levelObject;
	public UILabel m_levelLabel;
	public UILabel m_unitLvNumLabel;
	public UILabel m_unitExpNumLabel;
	public UILabel m_hpNumLabel;
	public UILabel m_atkNumLabel;
	public UILabel m_defNumLabel;
	public UILabel m_charaLvNumLabel;
	public UILabel m_charaExpNumLabel;
	public UILabel m_sNumLabel;
	public UILabel m_mNumLabel;
	public UILabel m_lNumLabel;
	public UILabel m_xNumLabel;
	public UISprite[] m_levelupSprite;
	public TweenPosition[] m_tweenPos;
	public TweenAlpha[] m_tweenAlpha;
	public TweenScale[] m_tweenScale;
	public UIProgressBar m_blueProgressBar;
	public UIProgressBar m_orangeProgressBar;
	public GameObject m_gaugeObject;
	public UIDragScrollView m_dragScrollView;
	/// <summary>
	/// These stored params let ForceFinesh, UpdateProgressBar and LevelUp recompute thresholds
	/// later; m_isUnit decides which pair they read.
	/// </summary>
	private GssSiteSystem.GameConnectProt.s_ms_base_param m_msBaseParam;
	private GssSiteSystem.GameConnectProt.s_ms_save_data m_msSaveParam;
	private GssSiteSystem.GameConnectProt.s_pilot_base_param m_pilotBaseParam;
	private GssSiteSystem.GameConnectProt.s_pilot_save_data m_pilotSaveParam;
	private bool m_isUnit;
	/// <summary>
	/// Set only by InitExpCount when the icon is below its cap; without it, Update and ForceFinesh
	/// never animate.
	/// </summary>
	private bool m_isExpCount;
	private bool m_isMaxLevel;
	private bool m_isFinalMaxLevel;
	private bool m_isLevelup;
	/// <summary>
	/// m_exp keeps the original gain for end-state math, while m_expNum starts equal to it and is
	/// reduced by LevelUp as each level consumes exp.
	/// </summary>
	private int m_exp;
	private int m_expNum;
	private int m_levelupNum;
	private int m_breakNum;
	private int m_finalExp;
	private int m_finalNextLevelExp;
	private int m_finalLevel;
	private int m_finalLevelCap;
	/// <summary>
	/// The bar values below are measured inside one level's span: the exp above that level's
	/// threshold divided by the span to the next threshold.
	/// </summary>
	private float m_currentExp;
	private float m_currentLevelBeginExp;
	private float m_nextLevelNeedExp;
	private float m_currentBarExp;
	private float m_nextLevelNeedBarExp;
	/// <summary>
	/// This is the fraction of one bar the blue gauge moves per Update call.
	/// </summary>
	private float m_frameAddBarExp;
	private bool m_isStartCount;
	/// <summary>
	/// Counts the level-ups already played; the animation cannot end until it reaches m_levelupNum.
	/// </summary>
	private int m_currentAddLevel;
	private bool m_isReachedLevelMax;
	
	public Color m_levelupColor = Color.red;
	/// <summary>
	/// The whole gauge travel is divided by this, so with 60 the animation lasts about 60 Update
	/// calls, whatever the gain.
	/// </summary>
	public float m_countFrameRate = 60.0f;		//カウントフレームレート
	
    public void SetUnitStatus(GssSiteSystem.GameConnectProt.s_ms_base_param base_param ,
							  GssSiteSystem.GameConnectProt.s_ms_save_data save_data ,
							  int exp_num ,
							  int levelup_num ,
							  int break_num,
							  UIScrollView scroll_view , 
							  float adjust_message_horizontal ,
							  bool isOtherUser = false )
	{
		m_msBaseParam = base_param;
		m_msSaveParam = save_data;
		m_isUnit = true;
		
		#region - - -情報設定(ユニット)

		// Without a base param the icon gets no collider and no level display, and it returns
		// before InitExpCount, so StartExpCount later shows nothing.
		if( base_param == null )
		{
			Destroy( m_assetBundleTexture.GetComponent<BoxCollider>() );
			m_levelObject.SetActive( false );	//レベル非表示
			return;
		}
		m_assetBundleTexture.StartLoadMsmThumbnail( base_param.ms_mst_id );
		
		//現有のユーザーの持っているユニットの場合、ゲージ表示
		if( save_data != null && save_data.user_ms_id != "0" && !isOtherUser )
		{
			// Only a saved unit owned by the viewing user (id not "0", not another user's) gets
			// the animated gauge; its saved exp is where the blue bar starts.
			m_currentExp = save_data.exp;
			m_gaugeObject.SetActive( true );
		}
		else
		{
			// Other cases show only the saved level and return before any exp field or
			// m_isExpCount is set.
			Destroy( m_assetBundleTexture.GetComponent<BoxCollider>() );
			if( save_data != null )
			{
				m_levelLabel.text = "Lv:" + save_data.level;
			}
			return;
		}
		
		m_exp = exp_num;
		m_expNum = exp_num;
		m_levelupNum = levelup_num;
		m_breakNum = break_num;
		
		m_levelLabel.text = "Lv:" + save_data.level;
		// Example: level 10, cap 20, levelup_num 2, break_num 1 gives final level 12 and final cap
		// 21.
		m_finalLevel = save_data.level + m_levelupNum;
		m_finalLevelCap = save_data.level_cap + m_breakNum;
		// NeedExpCalculation is used as a cumulative threshold per level; the difference between
		// level n+1 and level n is that level's span.
		m_finalExp = StorageData.NeedExpCalculation( m_finalLevel ,
													 base_param.rarity ,
													 base_param.exp_type );
		m_finalNextLevelExp = StorageData.NeedExpCalculation( m_finalLevel + 1 ,
															  base_param.rarity ,
															  base_param.exp_type );
															
		m_isMaxLevel = save_data.level >= save_data.level_cap;
		m_isFinalMaxLevel = m_finalLevel >= m_finalLevelCap;
		m_isLevelup = m_levelupNum > 0;
		
		//現在の経験値
		if( m_isMaxLevel || m_finalLevel >= m_finalLevelCap )
		{
			m_unitExpNumLabel.text = "MAXLv";
		}
		else
		{
			// The label shows progress inside the final level, e.g. saved 1000 plus gain 500
			// against thresholds 1300 and 1600 gives "200/300".
			m_unitExpNumLabel.text = ( save_data.exp + exp_num - m_finalExp ).ToString() + "/" + 
									 ( m_finalNextLevelExp - m_finalExp ).ToString();
		}
		
		//各パラ設定
		int total_hp_num = StorageData.GrowthCurveCalculationTotal( "hp"  , 
																	m_finalLevel , 
																	base_param );
		// The custom-part bonus is added to both the final and the saved atk/def, so it cancels
		// out in the "+" difference shown below.
		int total_atk_num  = StorageData.GrowthCurveCalculationTotal( "atk" , 
																		    m_finalLevel ,
																		    base_param ) 
							  + CustomPartsCommon.getCustomPertsEffect_ATK( save_data );
		int total_def_num  = StorageData.GrowthCurveCalculationTotal( "def" , 
																		    m_finalLevel , 
																		    base_param ) 
							  + CustomPartsCommon.getCustomPertsEffect_DEF( save_data );

		int save_data_hp_num = StorageData.GrowthCurveCalculationTotal( "hp"  , 
                                (int)save_data.level , 
		                        base_param );
		int save_data_atk_num  = StorageData.GrowthCurveCalculationTotal( "atk" , 
			                                    (int)save_data.level , 
										        base_param ) 
		                                        + CustomPartsCommon.getCustomPertsEffect_ATK( save_data );
		int save_data_def_num  = StorageData.GrowthCurveCalculationTotal( "def" , 
			                                    (int)save_data.level , 
										        base_param ) 
		                                        + CustomPartsCommon.getCustomPertsEffect_DEF( save_data );
		
		//レベルアップ後のパラメータ
		if( m_isLevelup )
		{
			// Each delta is the stat at the final level minus the stat at the saved level, shown
			// after the total in the label's yellow color markup.
			int hp_num = total_hp_num - save_data_hp_num;
			int atk_num = total_atk_num - save_data_atk_num;
			int def_num = total_def_num - save_data_def_num;
			m_unitLvNumLabel.text = m_finalLevel.ToString() + "[ffff00] (+" + m_levelupNum.ToString() + ")";
			m_hpNumLabel.text = total_hp_num.ToString() + "[ffff00] (+" + hp_num.ToString() + ")";
			m_atkNumLabel.text = total_atk_num.ToString() + "[ffff00] (+" + atk_num.ToString() + ")";
			m_defNumLabel.text = total_def_num.ToString() + "[ffff00] (+" + def_num.ToString() + ")";
		}
		//レベルアップしない時
		else
		{
			m_unitLvNumLabel.text = save_data.level.ToString();
			m_hpNumLabel.text = save_data_hp_num.ToString();
			m_atkNumLabel.text = save_data_atk_num.ToString();
			m_defNumLabel.text = save_data_def_num.ToString();
		}

		// The offset is added to the current position, so each call shifts the panel again.
		m_messageUnitObject.transform.localPosition += new Vector3( adjust_message_horizontal , 0 , 0 );
		
		// Routes drags on the icon to the caller's scroll view so the list can still scroll.
		m_dragScrollView.scrollView = scroll_view;
		
		//現在のレベルが開始経験値
		if( m_isMaxLevel )	//レベルMAX
		{
			// These zeros are never divided, because InitExpCount returns early on m_isMaxLevel.
			m_currentLevelBeginExp = 0.0f;
			m_nextLevelNeedExp = 0.0f;	//次のレベルの必用経験値
		}
		else
		{
			m_currentLevelBeginExp = StorageData.NeedExpCalculation( save_data.level , 
																	 base_param.rarity , 
																	 base_param.exp_type );
			
			m_nextLevelNeedExp = StorageData.NeedExpCalculation( save_data.level + 1 , 
																 base_param.rarity , 
																 base_param.exp_type );
		}
		
		InitExpCount();
		#endregion
	}
	
	public void SetCharaStatus( GssSiteSystem.GameConnectProt.s_pilot_base_param base_param ,
								GssSiteSystem.GameConnectProt.s_pilot_save_data save_data ,
								int exp_num ,
								int levelup_num ,
								int break_num,
								UIScrollView scroll_view , 
								float adjust_message_horizontal ,
								bool isOtherUser = false )
	{
		m_pilotBaseParam = base_param;
		m_pilotSaveParam = save_data;
		m_isUnit = false;
		
		#region - - -情報設定(パイロット)
		
		// Unlike the unit path, a thumbnail always loads here; a null base param falls back to the
		// fixed id below and hides the level.
		if( base_param != null )
		{
			m_assetBundleTexture.StartLoadPilotThumbnail( base_param.pilot_mst_id , null );
			m_gaugeObject.SetActive( true ); //ゲージ表示
		}
		else
		{
			m_assetBundleTexture.StartLoadPilotThumbnail( 100000 , null );
			m_levelObject.SetActive( false );	//レベル非表示
		}
		
		//現有のユーザーの持っているパイロットの場合、ゲージ表示
		if( save_data != null && save_data.user_pilot_id != "0" && !isOtherUser )
		{
			// Same ownership rule as for units: only the viewing user's own saved pilot animates.
			m_currentExp = save_data.exp;
			m_gaugeObject.SetActive( true );
		}
		else
		{
			// Here the gauge is also switched off, which undoes the activation above when
			// base_param was set.
			Destroy( m_assetBundleTexture.GetComponent<BoxCollider>() );
			m_gaugeObject.SetActive( false );
			if( save_data != null )
			{
				m_levelLabel.text = "Lv:" + save_data.level;
			}
			return;
		}
		
		m_exp = exp_num;
		m_expNum = exp_num;
		m_levelupNum = levelup_num;
		m_breakNum = break_num;
		
		// This check comes after the exp fields are stored but still before InitExpCount, so a
		// null base param leaves the icon static.
		if( base_param == null )
		{
			Destroy( m_assetBundleTexture.GetComponent<BoxCollider>() );
			m_levelObject.SetActive( false );	//レベル非表示
			m_gaugeObject.SetActive( false );
			return;
		}
		
		m_levelLabel.text = "Lv:" + save_data.level;
		m_finalLevel = save_data.level + m_levelupNum;
		m_finalLevelCap = save_data.level_cap + m_breakNum;
		m_finalExp = StorageData.NeedExpCalculation( m_finalLevel ,
													 base_param.rarity ,
													 base_param.exp_type );
		m_finalNextLevelExp = StorageData.NeedExpCalculation( m_finalLevel + 1 ,
															  base_param.rarity ,
															  base_param.exp_type );
		
		m_isMaxLevel = save_data.level >= save_data.level_cap ;
		m_isFinalMaxLevel = m_finalLevel >= m_finalLevelCap;
		m_isLevelup = m_levelupNum > 0;
		
		//現在の経験値
		if( m_isMaxLevel || m_finalLevel >= m_finalLevelCap )
		{
			m_charaExpNumLabel.text = "MAXLv";
		}
		else
		{
			m_charaExpNumLabel.text = ( save_data.exp + exp_num - m_finalExp ).ToString() + "/" + 
									  ( m_finalNextLevelExp - m_finalExp ).ToString();
		}
		
		//各パラ設定
		int total_atk_s_num  = StorageData.GrowthCurveCalculationTotal( "atk_s" , 
																		m_finalLevel , 
																		base_param );
		int total_atk_m_num  = StorageData.GrowthCurveCalculationTotal( "atk_m" , 
																		m_finalLevel , 
																		base_param );
		int total_atk_l_num  = StorageData.GrowthCurveCalculationTotal( "atk_l" , 
																		m_finalLevel , 
																		base_param );
		int total_atk_x_num  = StorageData.GrowthCurveCalculationTotal( "atk_x" , 
																		m_finalLevel , 
																		base_param );
	
		int save_data_atk_s_num = StorageData.GrowthCurveCalculationTotal( "atk_s" , 
                                                                            (int)save_data.level ,
		                               									    base_param );
		int save_data_atk_m_num = StorageData.GrowthCurveCalculationTotal( "atk_m" , 
                                                                           (int)save_data.level ,
		                               									   base_param );
		int save_data_atk_l_num = StorageData.GrowthCurveCalculationTotal( "atk_l" , 
                                                                           (int)save_data.level ,
		                               									   base_param );
		int save_data_atk_x_num = StorageData.GrowthCurveCalculationTotal( "atk_x" , 
                                                                           (int)save_data.level ,
		                               									   base_param );
		
		if( m_isLevelup )
		{
			int atk_s_num = total_atk_s_num - save_data_atk_s_num;
			int atk_m_num = total_atk_m_num - save_data_atk_m_num;
			int atk_l_num = total_atk_l_num - save_data_atk_l_num;
			int atk_x_num = total_atk_x_num - save_data_atk_x_num;
			// Same yellow "(+n)" format as the unit labels, with the level gain shown after the
			// final level.
			m_charaLvNumLabel.text = m_finalLevel.ToString() + "[ffff00] (+" + m_levelupNum.ToString() + ")";
			m_sNumLabel.text = total_atk_s_num.ToString() + "[ffff00] (+" + atk_s_num.ToString() + ")";
			m_mNumLabel.text = total_atk_m_num.ToString() + "[ffff00] (+" + atk_m_num.ToString() + ")";
			m_lNumLabel.text = total_atk_l_num.ToString() + "[ffff00] (+" + atk_l_num.ToString() + ")";
			m_xNumLabel.text = total_atk_x_num.ToString() + "[ffff00] (+" + atk_x_num.ToString() + ")";
		}
		else
		{
			m_charaLvNumLabel.text = save_data.level.ToString();
			m_sNumLabel.text = save_data_atk_s_num.ToString();
			m_mNumLabel.text = save_data_atk_m_num.ToString();
			m_lNumLabel.text = save_data_atk_l_num.ToString();
			m_xNumLabel.text = save_data_atk_x_num.ToString();
		}
		
		m_messageCharaObject.transform.localPosition += new Vector3( adjust_message_horizontal , 0 , 0 );
		
		m_dragScrollView.scrollView = scroll_view;
		
		//現在のレベルが開始経験値
		if( m_isMaxLevel )	//レベルMAX
		{
			m_currentLevelBeginExp = 0.0f;
			m_nextLevelNeedExp = 0.0f;	//次のレベルの必用経験値
		}
		else
		{
			// The current and next thresholds bound the saved level's span, which InitExpCount
			// turns into bar fractions.
			m_currentLevelBeginExp = StorageData.NeedExpCalculation( save_data.level , 
																	 base_param.rarity , 
																	 base_param.exp_type );
			
			m_nextLevelNeedExp = StorageData.NeedExpCalculation( save_data.level + 1 , 
																 base_param.rarity , 
																 base_param.exp_type );
		}

		InitExpCount();

		#endregion
	}
	
	/// <summary>
	/// Sets both bars and the per-frame step; it must run after the thresholds and m_currentExp are
	/// set.
	/// </summary>
	private void InitExpCount()
	{
		// At the cap both bars show full and m_isExpCount stays false, so no animation runs.
		if( m_isMaxLevel )
		{
			m_blueProgressBar.value = 1.0f;
			m_orangeProgressBar.value = 1.0f;
			return;
		}
		
		m_isExpCount = true;
		// Example: thresholds 1000 and 1400 with 1100 exp and a gain of 200 give blue 100/400 =
		// 0.25 and orange 300/400 = 0.75.
		m_currentBarExp = m_currentExp - m_currentLevelBeginExp;
		
		//レベルアップ時の必要経験値 - 現在経験値
		m_nextLevelNeedBarExp = m_nextLevelNeedExp - m_currentLevelBeginExp;
		
		//バーの初期値
		m_blueProgressBar.value = m_currentBarExp / m_nextLevelNeedBarExp;
		//一回でレベル超える場合はレベルアップ時の変化は見えないので注意
		m_orangeProgressBar.value = ( m_currentBarExp + m_expNum ) / m_nextLevelNeedBarExp;
		
		//現在のレベルで増えるゲージの割合
		float final_gauge_num = m_orangeProgressBar.value - m_blueProgressBar.value;

		//レベルが2以上上がるとバーの変化が見えないので最終的にかかるバーの長さだけ足す
		if( m_levelupNum >= 2 )
		{
			// Each level passed in between adds one full bar, e.g. 3 levels up adds 2.
			final_gauge_num += m_levelupNum - 1;
		}
		
		//レベルは最終レベルの経験値で経験値は最終レベルに必用な量を足して計算
		if( m_levelupNum >= 1 )	//レベルアップ
		{
			// After a level-up, the fraction reached inside the final level is added, e.g. (1100 +
			// 500 − 1400) / (1900 − 1400) = 0.4.
			final_gauge_num += ( m_currentExp + m_expNum - m_finalExp ) / 
							   ( (float)m_finalNextLevelExp - (float)m_finalExp );
		}
		
		// Example: travel 0.5 over 60 frames gives a step of about 0.0083 per frame, so blue
		// reaches 0.75 from 0.25 in about 60 frames.
		m_frameAddBarExp = final_gauge_num / m_countFrameRate;
	}
	
	/// <summary>
	/// Only raises the flag; Update does nothing unless InitExpCount also set m_isExpCount.
	/// </summary>
	public void StartExpCount()
	{
		m_isStartCount = true;
	}
	
	/// <summary>
	/// The panel is chosen by the kind set last by SetUnitStatus or SetCharaStatus.
	/// </summary>
	public void DispStatus()
	{
		if( m_isUnit )
		{
			m_messageUnitObject.SetActive( true );
		}
		else
		{
			m_messageCharaObject.SetActive( true );
		}
	}
	
	public void DispOffStatus()
	{
		m_messageUnitObject.SetActive( false );
		m_messageCharaObject.SetActive( false );
	}
	
	public void IconDisp( bool enable )
	{
		m_assetBundleTexture.gameObject.SetActive( enable );
	}
	
	//強制終了用
	public void ForceFinesh()
	{
		// Does nothing if counting never started or already ended; clearing the flag stops
		// UpdateProgressBar from moving the bars afterwards.
		if( ! m_isStartCount )
		{
			return;
		}
		m_isStartCount = false;
		if( ! m_isExpCount )
		{
			return;
		}
		
		//レベルアップ完遂時の計算
		float level_need_exp = 0.0f;
		float level_up_exp_need = 0.0f;	
		if( m_isUnit )
		{
			m_levelLabel.text = "Lv:" + ( m_msSaveParam.level + m_levelupNum );
			level_need_exp = StorageData.NeedExpCalculation( m_msSaveParam.level + m_levelupNum ,
															 m_msBaseParam.rarity ,
															 m_msBaseParam.exp_type );
											
			m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_msSaveParam.level + m_levelupNum + 1 ,
											                        m_msBaseParam.rarity ,
											                        m_msBaseParam.exp_type ) - 
											                        level_need_exp;

			// This is the fraction inside the final level, e.g. (500 + 1100 − 1400) / 500 = 0.4.
			level_up_exp_need = ( ( (float)m_exp + (float)m_msSaveParam.exp ) - level_need_exp ) / m_nextLevelNeedBarExp;
		}
		else
		{
			m_levelLabel.text = "Lv:" + ( m_pilotSaveParam.level + m_levelupNum );
			level_need_exp = StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_levelupNum ,
															 m_pilotBaseParam.rarity ,
															 m_pilotBaseParam.exp_type );
															
			m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_levelupNum + 1 ,
											                        m_pilotBaseParam.rarity ,
											                        m_pilotBaseParam.exp_type ) - 
											                        level_need_exp;
			
			level_up_exp_need = ( ( (float)m_exp + (float)m_pilotSaveParam.exp ) - level_need_exp ) / m_nextLevelNeedBarExp ;
		}
		
		//ゲージが100%を超えている
		if( level_up_exp_need > 1.0f )
		{
			// Whole bars are removed and only the fraction remains, e.g. 2.3 becomes 0.3; a value
			// of exactly 1.0 is left as it is.
			int level_num = (int)level_up_exp_need;
			level_up_exp_need -= level_num;
		}
		
		//キャップでゲージは最大
		if( m_isFinalMaxLevel )
		{
			// A final level at its cap always shows a full gauge, whatever the fraction above.
			level_up_exp_need = 1.0f;
		}
		
		//レベルアップスプライトOn
		if( m_isLevelup )
		{
			// LevelUp is skipped when finishing early, so the level-up sprites, the color and the
			// blinking label are turned on here directly.
			foreach( UISprite sprite in m_levelupSprite )
			{
				sprite.enabled = true;
			}
			
			m_levelLabel.color = m_levelupColor;
			m_levelLabel.GetComponent<TweenAlpha>().enabled = true;
		}
		
		m_blueProgressBar.value = level_up_exp_need;
		m_orangeProgressBar.value = level_up_exp_need;
	}
	
	void Update()
	{
		UpdateProgressBar();
	}
	
	/// <summary>
	/// Runs every frame, but moves the bar only between StartExpCount and the end of the animation.
	/// </summary>
	private void UpdateProgressBar()
	{
		if( ! m_isStartCount || ! m_isExpCount )
		{
			return;
		}
		
		m_blueProgressBar.value += m_frameAddBarExp;
		
		//レベルアップ
		if( m_blueProgressBar.value >= 1.0f )
		{
			// LevelUp resets blue to 0 and sets a new orange target, so at most one level is
			// played per frame.
			LevelUp();
		}
		
		//アニメーション終了
		if( m_blueProgressBar.value >= m_orangeProgressBar.value 
			&& m_currentAddLevel >= m_levelupNum )
		{
			//レベルアップ完遂時の計算
			float level_need_exp;
			float level_up_exp_need;	
			// If LevelUp already filled the bars at the cap, they stay full; otherwise both bars
			// snap to the exact fraction, using the same formula as ForceFinesh.
			if( ! m_isReachedLevelMax )
			{
				if( m_isUnit )
				{
					m_levelLabel.text = "Lv:" + ( m_msSaveParam.level + m_levelupNum );
					level_need_exp = StorageData.NeedExpCalculation( m_msSaveParam.level + m_levelupNum ,
																	 m_msBaseParam.rarity ,
																	 m_msBaseParam.exp_type );
					
					m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_msSaveParam.level + m_levelupNum + 1 ,
													                        m_msBaseParam.rarity ,
													                        m_msBaseParam.exp_type ) - 
													                        level_need_exp;

					level_up_exp_need = ( ( (float)m_exp + (float)m_msSaveParam.exp ) - level_need_exp ) / m_nextLevelNeedBarExp ;
				}
				else
				{
					m_levelLabel.text = "Lv:" + ( m_pilotSaveParam.level + m_levelupNum );
					level_need_exp = StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_levelupNum ,
																	 m_pilotBaseParam.rarity ,
																	 m_pilotBaseParam.exp_type );
																	
					m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_levelupNum + 1 ,
													                        m_pilotBaseParam.rarity ,
													                        m_pilotBaseParam.exp_type ) - 
													                        level_need_exp;
													
					level_up_exp_need = ( ( (float)m_exp + (float)m_pilotSaveParam.exp ) - level_need_exp ) / m_nextLevelNeedBarExp ;
				}
				m_blueProgressBar.value = level_up_exp_need;
				m_orangeProgressBar.value = level_up_exp_need;
			}
			
			if( m_isLevelup )
			{
				// Starts the level label's blink; the label must carry a TweenAlpha whenever a
				// level-up happens.
				m_levelLabel.GetComponent<TweenAlpha>().enabled = true;
			}
			
			m_isStartCount = false;
		}
	}
	
	/// <summary>
	/// Plays the level-up sound, shows the sprites, restarts each non-null tween from its beginning
	/// and moves the gauge on to the next level.
	/// </summary>
	private void LevelUp()
	{
		//SE再生
		CriSoundManager.PlayCommonSe( "SE_SYS_LEVEL_UP_PLAYER" );
		
		foreach( UISprite sprite in m_levelupSprite )
		{
			sprite.enabled = true;
		}
		foreach( TweenPosition tween in m_tweenPos )
		{
			if( tween == null )
			{
				continue;
			}
			tween.ResetToBeginning();
			tween.enabled = true;
		}
		foreach( TweenAlpha tween in m_tweenAlpha )
		{
			if( tween == null )
			{
				continue;
			}
			tween.ResetToBeginning();
			tween.enabled = true;
		}
		foreach( TweenScale tween in m_tweenScale )
		{
			if( tween == null )
			{
				continue;
			}
			tween.ResetToBeginning();
			tween.enabled = true;
		}
		
		m_levelLabel.color = m_levelupColor;
		
		//このレベルで消費した経験値分を引く
		m_expNum -= (int)m_nextLevelNeedBarExp - (int)m_currentBarExp;
		m_currentAddLevel ++;
		// The new level starts with an empty bar; m_currentAddLevel already counts it.
		m_currentBarExp = 0.0f;

		int current_level = 0;
		//レベルアップ時の必要経験値
		if( m_isUnit )
		{
			current_level = m_msSaveParam.level + m_currentAddLevel;
			m_levelLabel.text = "Lv:" + current_level;
			// The new span is threshold(level + 1) minus threshold(level) for the level just
			// reached.
			m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_msSaveParam.level + m_currentAddLevel + 1 , 
																	m_msBaseParam.rarity , 
																	m_msBaseParam.exp_type ) - 
									StorageData.NeedExpCalculation( m_msSaveParam.level + m_currentAddLevel ,
																	m_msBaseParam.rarity ,
																	m_msBaseParam.exp_type );
		}
		else
		{
			current_level = m_pilotSaveParam.level + m_currentAddLevel;
			m_levelLabel.text = "Lv:" + current_level;
			m_nextLevelNeedBarExp = StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_currentAddLevel + 1 , 
																	m_pilotBaseParam.rarity , 
																	m_pilotBaseParam.exp_type ) - 
									StorageData.NeedExpCalculation( m_pilotSaveParam.level + m_currentAddLevel ,
																	m_pilotBaseParam.rarity ,
																	m_pilotBaseParam.exp_type );
		}
		
		//バーの初期値
		m_blueProgressBar.value = 0.0f;
		// The orange target becomes the leftover gain over the new span, e.g. 200 / 500 = 0.4,
		// while blue keeps the same per-frame step.
		m_orangeProgressBar.value = (float)m_expNum / m_nextLevelNeedBarExp;
		
		//キャップで全部終了
		if( m_isFinalMaxLevel && current_level >= m_finalLevel )
		{
			m_blueProgressBar.value = 1.0f;
			m_orangeProgressBar.value = 1.0f;
			m_isReachedLevelMax = true;			
		}
	}
	
	//レベルアップできる回数を計算
	private int GetLevelUpCount( int current_exp , int add_exp , int current_lv , int rarity , int type )
	{
		int return_value = 0;
		int now_exp = current_exp + add_exp;
		int need_exp = 0;
		
		do {
			return_value ++ ;
			need_exp = StorageData.NeedExpCalculation( current_lv + return_value , 
													   rarity , 
													   type );
		}while( now_exp >= need_exp );
		
		return return_value - 1;
	}
}
