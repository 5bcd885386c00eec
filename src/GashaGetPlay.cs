/*
 * Plays a reveal for each item of the stored gasha result in turn, picking sprites, stars and
 * labels by a rarity band derived from master data. The static LoadTexture must run first: it
 * downloads each distinct picture once and fills a shared texture dictionary, calling its callback
 * when every started download is counted as finished. Start shows item 0 with both buttons hidden
 * until OnPlayEnd; OnPlayRestart advances to the next item, and OK or Result leads on to the
 * next-decision scene or a result scene.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ガシャ演出再生
/// </summary>
public class GashaGetPlay : MonoBehaviour
{
	/// <summary>
	/// Order matters: the value cast to int indexes m_rarityNameObj, so that array needs at least
	/// five entries.
	/// </summary>
	public enum Rare
	{
		N,
		N_Plus,
		R,
		R_Plus,
		SR,
	}

	public delegate void CallBack();

	/// <summary>
	/// Static, so it is shared by every instance and outlives the scene.
	/// </summary>
	public static Rare m_rare;

	public UISprite   m_getSprite;
	public UISprite   m_backGround;
	public UISprite   m_backLight;
	public UISprite[] m_backLightHorizontals;
	public GameObject m_circleObject;
	public GameObject m_backLightRotateObject;
	public GameObject[] m_starObjects;
	public GameObject[] m_rarityNameObj;
	public UIButtonControllerScript m_resultButton;
	public UIButtonControllerScript m_okButton;
	public Animation  m_animation;

	public string     m_rarityTexNameTop;
	public string[]   m_rarityTexNameBottom;

	public UILabel    m_nameLabel;
	public UISprite   m_rarityMark;
	public UITexture  m_mainTexture;

	/// <summary>
	/// These statics are shared between the loading calls and SetParam, and persist between scenes.
	/// </summary>
	private static Dictionary<string, Texture> m_textureDict;
	private static List<string> m_fileNameList;
	private static int m_loadingNum;
	private static int m_loadEndNum;
	private static CallBack m_FinishCB;

	private int m_currentIndex = 0;


	private void Start()
	{
		m_currentIndex = 0;
		// Buttons stay hidden and inactive until OnPlayEnd re-enables them.
		m_resultButton.suspend = true;
		m_resultButton.disp = false;
		m_okButton.suspend = true;
		m_okButton.disp = false;

		PlaySetting();
	}


	private void Update()
	{
		// 再生 - Update
		AnimationManager.GetInstance.Update( animation != null ? animation : null );
	}


	private void OnDestroy()
	{
	}


	private void PlaySetting()
	{
		// Reads the item at m_currentIndex with no bounds check, so callers must keep the index
		// below the item count.
		m_rare = (Rare)RarityCheck( StorageData.m_gashaResult.m_items[ m_currentIndex ] );
		SetParam( StorageData.m_gashaResult.m_items[ m_currentIndex ] );

		if( m_rarityNameObj != null )
		{
			for( int i = 0; i < m_rarityNameObj.Length; i++ )
			{
				m_rarityNameObj[ i ].SetActive( false );
			}
			m_rarityNameObj[ (int)m_rare ].SetActive( true );
		}

		switch( m_rare )
		{
		case Rare.N:
		case Rare.N_Plus:
			m_getSprite.spriteName = "ui_gsh_get_text01";
			m_backGround.spriteName = "ui_gsh_get_bg01";
			m_backLight.spriteName = "ui_gsh_get_sdw01";
			m_backLightHorizontals[ 0 ].spriteName = "ui_gsh_get_spd01";
			m_backLightHorizontals[ 1 ].spriteName = "ui_gsh_get_spd01";
			m_backLightHorizontals[ 0 ].alpha = (90f / 256f);
			m_backLightHorizontals[ 1 ].alpha = (90f / 256f);

			m_circleObject.SetActive( false );
			m_backLightRotateObject.SetActive( false );

			for( int i = 0; i < m_starObjects.Length; i++ )
			{
				m_starObjects[ i ].SetActive( false );
			}
			break;
		case Rare.R:
		case Rare.R_Plus:
			m_getSprite.spriteName = "ui_gsh_get_text02";
			m_backGround.spriteName = "ui_gsh_get_bg02";
			m_backLight.spriteName = "ui_gsh_get_sdw02";
			m_backLightHorizontals[ 0 ].spriteName = "ui_gsh_get_spd02";
			m_backLightHorizontals[ 1 ].spriteName = "ui_gsh_get_spd02";
			m_backLightHorizontals[ 0 ].alpha = (200f / 256f);
			m_backLightHorizontals[ 1 ].alpha = (200f / 256f);

			m_circleObject.SetActive( true );
			m_backLightRotateObject.SetActive( false );

			// Assumes ten stars paired as i and i+5; with ten, pairs (0,5) and (1,6) turn on and
			// (2,7), (3,8), (4,9) turn off.
			for( int i = 0; i < m_starObjects.Length/2; i++ )
			{
				if( i < 2 )
				{
					m_starObjects[ i ].SetActive( true );
					m_starObjects[ i + 5 ].SetActive( true );
				}
				else
				{
					m_starObjects[ i ].SetActive( false );
					m_starObjects[ i + 5 ].SetActive( false );
				}
			}
			break;
		case Rare.SR:
			m_getSprite.spriteName = "ui_gsh_get_text03";
			m_backGround.spriteName = "ui_gsh_get_bg03";
			m_backLight.spriteName = "ui_gsh_get_sdw03";
			m_backLightHorizontals[ 0 ].spriteName = "ui_gsh_get_spd03";
			m_backLightHorizontals[ 1 ].spriteName = "ui_gsh_get_spd03";
			m_backLightHorizontals[ 0 ].alpha = (90f / 256f);
			m_backLightHorizontals[ 1 ].alpha = (90f / 256f);

			m_circleObject.SetActive( true );
			m_backLightRotateObject.SetActive( true );

			for( int i = 0; i < m_starObjects.Length; i++ )
			{
				m_starObjects[ i ].SetActive( true );
			}
			break;
		}

		// 次を表示有無
		if( m_currentIndex >= StorageData.m_gashaResult.m_items.Length - 1 )
		{
			m_resultButton.gameObject.SetActive(false);
			Vector3 pos = m_okButton.transform.localPosition;
			m_okButton.transform.localPosition = new Vector3( 0f, pos.y, pos.z );
			m_okButton.gameObject.AddComponent<BackKey>();
		}
		
		// SE
		CriSoundManager.PlayCommonSe( "SE_SYS_GASYA_CARD_RARITY" );
	}


	// 再生終了
	public void OnPlayEnd()
	{
		m_resultButton.suspend = false;
		m_resultButton.disp = true;
		m_okButton.suspend = false;
		m_okButton.disp = true;
	}


	// 再生リスタート
	public void OnPlayRestart()
	{
		switch( m_rare )
		{
		case Rare.N:
			m_rare = Rare.R;
			break;
		case Rare.R:
			m_rare = Rare.SR;
			break;
		case Rare.SR:
			m_rare = Rare.N;
			break;
		}

		// The star objects are reset below before PlaySetting chooses which of them to show for
		// the new item.
		m_currentIndex++;

		for( int i = 0; i < m_starObjects.Length; i++ )
		{
			m_starObjects[ i ].SetActive( true );
			m_starObjects[ i ].GetComponent<UISprite>().enabled = false;
			m_starObjects[ i ].GetComponent<BrilliantEffect>().Reset();
			m_starObjects[ i ].GetComponent<BrilliantEffect>().enabled = false;
		}

		m_backLightHorizontals[ 0 ].GetComponent<TweenPosition>().ResetToBeginning();
		m_backLightHorizontals[ 1 ].GetComponent<TweenPosition>().ResetToBeginning();

		PlaySetting();
		m_animation.Play( "GashaPlayAnimation" );
	}


	public void ResultButton()
	{
		// Both buttons are hidden first so neither can be pressed again during the transition.
		m_resultButton.suspend = true;
		m_resultButton.disp = false;
		m_okButton.suspend = true;
		m_okButton.disp = false;

		// ネクストガシャ決定演出
		if( StorageData.m_gashaResult.m_nextFlag )
		{
			SceneManager.CurrentSceneDestroy();
			SceneManager.Push( SceneNo.GashaNextDecisionPlay );
		}
		else
		{
			// The method named here must match NextSceneGashaResultTen, which runs after the
			// one-second fade.
			ScreenEffectScript.FadeOutBegin( 1f, gameObject, "NextSceneGashaResultTen" );
		}
	}


	private void NextSceneGashaResultTen()
	{
		// A single-draw result goes to the info screen; otherwise the ten-result screen opens with
		// m_isSaveGashaResult cleared.
		if( StorageData.m_gashaResult.m_gashaDataNum == 1 )
		{
			SceneManager.Push( SceneNo.GashaResultInfo );
		}
		else
		{
			GashaResultTen.m_isSaveGashaResult = false;
			SceneManager.Push( SceneNo.GashaResultTen );
		}
		// The new scene is pushed before the current one is destroyed, then the screen fades back
		// in.
		SceneManager.CurrentSceneDestroy();
		ScreenEffectScript.FadeInBegin( 1f, gameObject, string.Empty );
	}


	public void OkButton()
	{
		// Plays the end animation while more items remain; on the last item it acts as the Result
		// button.
		if( m_currentIndex < StorageData.m_gashaResult.m_items.Length - 1 )
		{
			m_resultButton.suspend = true;
			m_resultButton.disp = false;
			m_okButton.suspend = true;
			m_okButton.disp = false;

			m_animation.Play( "GashaEndAnimation" );
		}
		else
		{
			ResultButton();
		}
	}


	private void NextSceneGashaResultInfo()
	{
		SceneManager.Push( SceneNo.GashaResultInfo );
		SceneManager.CurrentSceneDestroy();
		ScreenEffectScript.FadeInBegin( 1f, gameObject, string.Empty );
	}


	private int RarityCheck( StorageData.GashaResultItem item )
	{
		// An unrecognised item type leaves this at 0, which falls through to N.
		int rarityNumber = 0;
		switch( item.m_type )
		{
		case StorageData.ItemType.Msm:									// 機体
			rarityNumber = StorageData.m_msBaseParamDict[ item.m_id ].rarity;
			break;
		case StorageData.ItemType.Pilot:								// パイロット
			rarityNumber = StorageData.m_pilotBaseParamDict[ item.m_id ].rarity;
			break;
		case StorageData.ItemType.DevelopParts:							// パーツ
			rarityNumber = StorageData.m_partBaseParamDict[ item.m_id ].rarity;
			break;
		}

		// Bands: 6 and up give SR, 4 or 5 R_Plus, 3 R, 2 N_Plus, and 1 or less N; for example
		// rarity 5 returns R_Plus.
		if( rarityNumber >= 6 )
		{
			return (int)Rare.SR;
		}
		else if( rarityNumber >= 3 )
		{
			if( rarityNumber >= 4 )
			{
				return (int)Rare.R_Plus;
			}
			else if( rarityNumber == 3 )
			{
				return (int)Rare.R;
			}
		}
		else
		{
			if( rarityNumber >= 2 )
			{
				return (int)Rare.N_Plus;
			}
			else if( rarityNumber == 1 )
			{
				return (int)Rare.N;
			}
		}

		return (int)Rare.N;
	}


	private void SetParam( StorageData.GashaResultItem item )
	{
		int  rarity = 0;
		string name = string.Empty;
		switch( item.m_type )
		{
		case StorageData.ItemType.Msm:									// 機体
			rarity = StorageData.m_msBaseParamDict[ item.m_id ].rarity;
			name = StorageData.m_msBaseParamDict[ item.m_id ].name;
			break;
		case StorageData.ItemType.Pilot:								// パイロット
			rarity = StorageData.m_pilotBaseParamDict[ item.m_id ].rarity;
			name = StorageData.m_pilotBaseParamDict[ item.m_id ].name;
			break;
		case StorageData.ItemType.DevelopParts:							// パーツ
			rarity = StorageData.m_partBaseParamDict[ item.m_id ].rarity;
			name = StorageData.m_partBaseParamDict[ item.m_id ].name;
			break;
		}

		// Rarity 1 selects index 0, so rarity must be between 1 and the length of
		// m_rarityTexNameBottom.
		m_rarityMark.spriteName = m_rarityTexNameTop + m_rarityTexNameBottom[ rarity - 1 ];
		m_nameLabel.text = name;
		string fileName = string.Empty;
		switch( item.m_type )
		{
		case StorageData.ItemType.Msm:									// 機体
			fileName = StorageData.GetMsmPictureName( item.m_id );
			break;
		case StorageData.ItemType.Pilot:								// パイロット
			fileName = StorageData.GetPilotPictureName( item.m_id );
			break;
		case StorageData.ItemType.DevelopParts:							// パーツ
			fileName = StorageData.GetDevpsThumbnailName( item.m_id );
			break;
		}

		// m_textureDict is created only in OnFinishedLoad; if the name is absent, the previous
		// texture stays shown.
		if( m_textureDict.ContainsKey( fileName ) )
		{
			m_mainTexture.mainTexture = m_textureDict[ fileName ];
			m_mainTexture.MakePixelPerfect();
		}
	}


	public static void LoadTexture( StorageData.GashaResultItem[] items, CallBack cb )
	{
		// Counters and lists are reset first so a new batch never counts leftovers from the
		// previous one.
		m_loadingNum = 0;
		m_loadEndNum = 0;
		m_FinishCB = cb;

		if( m_textureDict != null )
		{
			m_textureDict.Clear();
		}
		if( m_fileNameList != null )
		{
			m_fileNameList.Clear();
		}

		// With an empty array no download starts and the callback is never called, though
		// FinishedLoadCheck reports true.
		for( int i = 0; i < items.Length; i++ )
		{
			LoadTexture( items[ i ].m_id, items[ i ].m_type );
		}
	}


	private static void LoadTexture( int mstId, StorageData.ItemType type )
	{
		string fileName = string.Empty;
		switch( type )
		{
		case StorageData.ItemType.Msm:									// 機体
			fileName = StorageData.GetMsmPictureName( mstId );
			break;
		case StorageData.ItemType.Pilot:								// パイロット
			fileName = StorageData.GetPilotPictureName( mstId );
			break;
		case StorageData.ItemType.DevelopParts:							// パーツ
			fileName = StorageData.GetDevpsThumbnailName( mstId );
			break;
		}

		if( m_fileNameList == null )
		{
			m_fileNameList = new List<string>();
		}
		// Duplicate names are loaded and counted once; ten items sharing three names start eight
		// downloads.
		if( !m_fileNameList.Contains( fileName ) )
		{
			m_loadingNum++;
			m_fileNameList.Add( fileName );
			AssetBundleManagerScript.StartDownLoad( fileName, OnFinishedLoad, true );
		}
	}


	private static void OnFinishedLoad()
	{
		if( m_textureDict == null )
		{
			m_textureDict = new Dictionary<string, Texture>();
		}

		// Each finished download consumes the first cached name in the list and stops; names
		// not cached yet are still pending, and an error dialog opens only when none is cached.
		bool found = false;
		for( int i = 0; i < m_fileNameList.Count; i++ )
		{
			Texture _tex = AssetBundleManagerScript.GetAssetFromCache<Texture>( m_fileNameList[ i ] );
			if( _tex != null )
			{
				if( !m_textureDict.ContainsKey( m_fileNameList[ i ] ) )
				{
					m_textureDict.Add( m_fileNameList[ i ], _tex );
				}
				// RemoveAt is followed by break, so the index shift from the removal never affects
				// the loop.
				m_fileNameList.RemoveAt( i );

				m_loadEndNum++;
				found = true;
				break;
			}
		}
		if( !found && m_fileNameList.Count > 0 )
		{
			ErrorDialog( m_fileNameList[ 0 ] );
		}

		// The callback fires on the completion that brings m_loadEndNum up to m_loadingNum, such
		// as the eighth of eight.
		if( m_FinishCB != null )
		{
			if( FinishedLoadCheck() )
			{
				m_FinishCB();
			}
		}
	}


	private static void ErrorDialog( string acbName )
	{
		CommonMessageDialogScript.Ref.OpenSystemErrorDialog( 5, string.Empty );
		Debug.LogError( "アセットバンドルの通信に失敗:" + acbName );
	}


	// ロード終了判定
	public static bool FinishedLoadCheck()
	{
		if( m_loadingNum == m_loadEndNum )
		{
			return true;
		}
		return false;
	}
}
