/*
 * Shows the item picked for the next gasha draw, taken from m_nextType and m_nextId, as either a
 * unit or a pilot panel. Start indexes saved master data by id, fills one panel, hides the other
 * and the OK button, and turns the resident UI off. Animation and tween handlers drive the lights;
 * OK fades out, then NextSceneGashaResultTen turns the resident UI back on and picks the result
 * scene.
 */
using UnityEngine;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;
using System.Collections.Generic;

/// <summary>
/// ガシャ次回決定演出再生
/// </summary>
public class GashaNextDecisionPlay : MonoBehaviour
{
	public GameObject[]   m_lightObjects;
	public TweenPositionAdditional[]   m_tweenPosAdds;
	public UIButtonControllerScript m_okButton;
	public Animation  m_animation;

	public UITexture  m_texture;
	public int        m_unitTextureWidth = 512;
	public int        m_unitTextureHeight = 512;
	public int        m_pilotTextureWidth = 512;
	public int        m_pilotTextureHeight = 512;
	public AssetBundleTexture m_assetBundleTexture;
	public UILabel    m_unitNameLabel;
	public UILabel    m_weaponNameLabel;
	public UILabel    m_costLabel;
	public UILabel    m_pilotNameLabel;
	public UILabel    m_pilotCostLabel;
	public UILabel    m_groundProperLabel;
	public UILabel    m_spaceProperLabel;
	public GameObject[] m_unitInfoObjects;
	public GameObject[] m_pilotInfoObjects;
	public UISprite   m_unitRaritySprite;
	public UISprite   m_unitRangeSprite;
	public UISprite   m_pilotRaritySprite;
	public string     m_rarityTexNameTop;
	public string     m_rangeTexNameTop;
	public string[]   m_rarityTexNameBottom;
	public string[]   m_rangeTexNameBottom;

	private Dictionary<int, s_ms_base_param> m_msDic;
	private Dictionary<int, s_pilot_base_param> m_piDic;


	private void Start()
	{
		m_msDic = new Dictionary<int, s_ms_base_param>();
		foreach( var item in StorageData.saveData.m_masterDataMsm )
		{
			// Dictionary.Add throws if the master data holds a duplicate id.
			m_msDic.Add( item.ms_mst_id, item );
		}

		m_piDic = new Dictionary<int, s_pilot_base_param>();
		foreach( var item in StorageData.saveData.m_masterDataPilot )
		{
			m_piDic.Add( item.pilot_mst_id, item );
		}

		// A next type other than unit or pilot fills neither panel and hides neither.
		switch( StorageData.m_gashaResult.m_nextType )
		{
		case StorageData.ItemType.Msm:					// 機体
			// 画像
			var msResult = m_msDic[ StorageData.m_gashaResult.m_nextId ];
			m_assetBundleTexture.StartLoadMsmPicture( StorageData.m_gashaResult.m_nextId );
			m_unitNameLabel.text = msResult.name;
			m_weaponNameLabel.text = msResult.weapon_name;
			m_costLabel.text = "コスト：" + msResult.cost;
			// Rarity and battle_type are 1-based, so each must lie within its suffix array.
			m_unitRaritySprite.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[ msResult.rarity - 1 ];
			m_unitRangeSprite.spriteName = m_rangeTexNameTop + m_rangeTexNameBottom[ msResult.battle_type - 1 ];
			// Landform values other than these three leave both aptitude labels untouched.
			switch( (StorageData.LandformType)m_msDic[ StorageData.m_gashaResult.m_nextId ].landform_type )
			{
			case StorageData.LandformType.NoWeak:			// 弱点無し
				m_groundProperLabel.text = "○";
				m_spaceProperLabel.text  = "○";
				break;
			case StorageData.LandformType.SpaceWeak:		// 宇宙弱点
				m_groundProperLabel.text = "○";
				m_spaceProperLabel.text  = "×";
				break;
			case StorageData.LandformType.GroundWeak:		// 地上弱点
				m_groundProperLabel.text = "×";
				m_spaceProperLabel.text  = "○";
				break;
			}
			// 情報表示
			foreach( var item in m_pilotInfoObjects )
			{
				item.SetActive( false );
			}
			break;
			
		case StorageData.ItemType.Pilot:				// パイロット
			// 画像
			var piResult = m_piDic[ StorageData.m_gashaResult.m_nextId ];
			m_assetBundleTexture.StartLoadPilotPicture( StorageData.m_gashaResult.m_nextId );
			m_pilotNameLabel.text = piResult.name;
			m_pilotCostLabel.text = "コスト：" + piResult.cost;
			m_pilotRaritySprite.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[ piResult.rarity - 1 ];
			// 情報表示
			foreach( var item in m_unitInfoObjects )
			{
				item.SetActive( false );
			}
			break;
		}
		// The OK button stays hidden and inactive until OnPlayEnd.
		m_okButton.suspend = true;
		m_okButton.disp = false;
		
		// The resident UI stays off until NextSceneGashaResultTen or GotoMyPage turns it back on.
		ResidentUIManager.Ref.AllEnable( false );
		PlaySetting();
	}


	private void Update()
	{
		// Size is reassigned every frame, so any width or height set elsewhere is overwritten on
		// the next frame.
		switch( StorageData.m_gashaResult.m_nextType )
		{
		case StorageData.ItemType.Msm:					// 機体
			// サイズ指定
			m_texture.width = m_unitTextureWidth;
			m_texture.height = m_unitTextureHeight;
			break;
			
		case StorageData.ItemType.Pilot:				// パイロット
			// サイズ指定
			m_texture.width = m_pilotTextureWidth;
			m_texture.height = m_pilotTextureHeight;
			break;
		}
	}


	private void OnDestroy()
	{
	}


	private void PlaySetting()
	{
	}
	
	
	// ライトループ終了共通メソッド
	public void AllLightLoopEnd()
	{
		for( int i = 0; i < m_lightObjects.Length; i++ )
		{
			TweenPosition tweenPos = m_lightObjects[ i ].GetComponent<TweenPosition>();
			// Set replaces each light tween's finish handlers with LightLoopEnd, which does
			// nothing.
			EventDelegate.Set( tweenPos.onFinished, LightLoopEnd );
		}
	}


	// 次回決定ユニット再生
	public void NextAnimation()
	{
		// Finish is called on every additional tween before the unit animation starts.
		for( int i = 0; i < m_tweenPosAdds.Length; i++ )
		{
			m_tweenPosAdds[ i ].Finish();
		}
		// SE
		CriSoundManager.PlayCommonSe( "SE_SYS_GASYA_CARD_NEWTYPE" );

		m_animation.Play( "GashaNextUnitAnimation" );
	}
	
	
	// 再生終了
	public void OnPlayEnd()
	{
		m_okButton.suspend = false;
		m_okButton.disp = true;
	}
	
	
	// ライトループ
	public void LightLoop()
	{
		// ライト拡大ループ再生
		UITweener tweener = UITweener.current;
		tweener.delay = 0f;
		tweener.ResetToBeginning();
		tweener.enabled = true;

		// ライト透明度ループ再生
		TweenAlpha tweenAlpha = tweener.GetComponent<TweenAlpha>();
		tweenAlpha.delay = 0f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.enabled = true;

		// ライト拡大（ループ用再生）
		TweenScale tweenScale = tweener.GetComponent<TweenScale>();
		tweenScale.delay = 0f;
		tweenScale.ResetToBeginning();
		tweenScale.enabled = true;
	}
	
	
	// ライトループ終了
	public void LightLoopEnd()
	{
	}
	
	
	// OKボタン
	public void OkButton()
	{
		// Only suspend is set; the button stays shown during the fade.
		m_okButton.suspend = true;
		ScreenEffectScript.FadeOutBegin( 1f, gameObject, "NextSceneGashaResultTen" );
	}


	// ガシャ結果10連ガシャ画面へ飛ばす
	private void NextSceneGashaResultTen()
	{
		// The resident UI switched off in Start is turned back on before leaving.
		ResidentUIManager.Ref.AllEnable( true );

		if( StorageData.m_gashaResult.m_gashaDataNum == 1 )
		{
			SceneManager.Push( SceneNo.GashaResultInfo );
		}
		else
		{
			GashaResultTen.m_isSaveGashaResult = false;
			SceneManager.Push( SceneNo.GashaResultTen );
		}
		SceneManager.CurrentSceneDestroy();
		ScreenEffectScript.FadeInBegin( 1f, gameObject, string.Empty );
	}
	
	
	// WEBVIEW表示
	private void CBwv_GashaTop()
	{
		GameConnectUrlmake gcUrl = new GameConnectUrlmake();
		// The URI combines the stored result URL with the user id and auth key.
		string lvupUrl = gcUrl.makeURI( StorageData.m_gashaResult.m_url,
		                                StorageData.MyUserId, 	StorageData.MyUserAuthKey );
		WebviewDispOn( lvupUrl );
		gcUrl = null;
	}
	
	
	// 任意のURLからWebViewを起動する
	private void WebviewDispOn( string url )
	{
		// URLセット
		if (url != null && url.Length > 0)
		{
			DispLog.D( "Webview URL open", true );
			// WebView閉じてから表示
			if( !UIWebViewScript.IsDisp )
			{
				UIWebViewScript.OpenWebView( url, true );
			}
		}
	}
	
	
	// WebView閉じる
	private void WebviewDispOff()
	{
		if( UIWebViewScript.IsDisp )
		{
			UIWebViewScript.CloseWebView();
		}
	}
	
	
	// マイページ画面へ飛ばす
	private void GotoMyPage()
	{
		// The resident UI is turned back on before the scene change, as in
		// NextSceneGashaResultTen.
		ResidentUIManager.Ref.AllEnable( true );

		SceneManager.Push( SceneNo.MyPage );
		SceneManager.CurrentSceneDestroy();
		ScreenEffectScript.FadeInBegin( 1f, gameObject, string.Empty );
	}
}
