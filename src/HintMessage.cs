/*
 * Shows in-game hints drawn from the master hint table. Each hint opens as a speaker window, with
 * an optional full picture over a dimmed background, and taps page through it or close it.
 * HintStart or ActionSceneHintStart pick the first matching row, and createHintWindow builds the
 * objects, reserving the row until Update has built the panel and counted down a short wait.
 * Closing fades the background, and that fade's finish runs BGFadeInEnd, which advances tutorial
 * flags, can scroll the camera and then limits input to raycast-picked buttons, optionally with a
 * pointing arrow. Pictures load from asset bundles into static caches shared by every instance
 * until UnloadPictures empties them.
 */
using UnityEngine;
using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// ゲーム内ヒント管理ClassScript
/// </summary>
public class HintMessage : MonoBehaviour {
	/// <summary>
	/// Set only by Awake and returned as-is by Ref, so Ref is null until the first instance wakes.
	/// </summary>
	private static HintMessage m_instance;
	/// <summary>シングルトン取得プロパティ</summary>
	public static HintMessage Ref
	{
		get{return m_instance;}
	}

#region Public変数

	/// <summary>パイロットとその発言内容表示用プレハブ</summary>
	public GameObject m_pilotWordPrefab;

	/// <summary>ヒント用パネル</summary>
	public GameObject m_hintPanelPrefab;

	/// <summary>説明用1枚絵表示用プレハブ</summary>
	public GameObject m_onePicturePrefab;

	/// <summary>ヒント用パネル</summary>
	[System.NonSerialized]
	public UIPanel m_panel;
	
	/// <summary>右下の位置を決めるアンカー</summary>
	[System.NonSerialized]
	public UIAnchor m_bottomRightAnchor;
	
	/// <summary>中央に位置を決めるアンカー</summary>
	[System.NonSerialized]
	public UIAnchor m_centerAnchor;

	/// <summary>背景用二重タップTween</summary>
	[System.NonSerialized]
	public TweenAlpha m_bgTween;

	/// <summary>パイロットの発言するまでの矢印</summary>
	[System.NonSerialized]
	public GameObject m_arrowObj;

	/// <summary>タップ誘導の矢印</summary>
	public GameObject m_hintArrowPrefab;

#endregion

	/// <summary>タップ誘導の矢印</summary>
	GameObject m_hintArrowObj;

	/// <summary>パイロットとその発言内容表示用オブジェクト</summary>
	private GameObject m_pilotWordObj;

	/// <summary>説明用1枚絵表示用オブジェクト</summary>
	private GameObject m_onePictureObj;
	
	/// <summary>パイロット発言内容用スクリプト</summary>
	private PilotAndWords m_pilotAndWords;
	
	/// <summary>説明用1枚絵用スクリプト</summary>
	private OnePicture m_onePicture;
	
	/// <summary>開いているヒント番号</summary>
	private int m_currentIndex;
	
	/// <summary>マスタより抽出したヒントの内容</summary>
	private HintParameter m_hintParam;
	
	/// <summary>ヒント表示中フラグ</summary>
	private bool m_isHint;
	
	/// <summary>ヒント表示まで少し予約するフラグ</summary>
	private bool m_reservation;

	/// <summary>次ヒント表示獲得予約</summary>
	private int m_reservationIndex = -1;

	/// <summary>1枚絵描画終了フラグ</summary>
	private bool m_pictureDrawEnd;

	/// <summary>1枚絵描画終了待機時間デフォルト値</summary>
	public float m_twDuration = 0.5f;

	/// <summary>BG表示フェードインアウト時間デフォルト値</summary>
	public float m_bgtwDuration = 0.3f;

	/// <summary>発言者名デフォルト表示文字</summary>
	public string m_defaultName = "HINT";

	/// <summary>UIカメラの取得用変数</summary>
	private Camera m_UiCamera;

	/// <summary>UIカメラの座標移動Tween</summary>
	private TweenPosition m_twnPosObj;

	/// <summary>選択されたゲームオブジェクト</summary>
	private List<GameObject> m_SelectedGameObject = new List<GameObject>();

	/// <summary>自動スクロール中フラグ</summary>
	private bool m_isTapTransObj;

	/// <summary>1枚絵テクスチャ格納Dictionary</summary>
	private static Dictionary<string,Texture>  m_onePictureDict;

	/// <summary>アセットバンドルロード用リスト</summary>
	private static List<string> m_onePictureNameList;

	/// <summary>一時的にヒント表示を組み合わせるための待機時間</summary>
	private int m_waitCount;

#region 初期設定
	/// <summary>
	/// 起動時に行う処理
	/// </summary>
	void Awake()
	{
		// A second instance logs an error and destroys its whole GameObject, leaving the first one
		// registered.
		if(m_instance != null)
		{
			Debug.LogError("シングルトンを多重に生成しました!");
			Destroy(this.gameObject);
			return;
		}
		m_instance = this;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	void Start()
	{
		// Hides the dimming background only if the tween is already known; CreatePanelPrefab hides
		// it again when it assigns it.
		if( m_bgTween != null )
		{
			m_bgTween.gameObject.SetActive(false);
		}
	}

	//フレームアップデート
	void Update()
	{
		///////////////////
		// Hintパネル生成 
		///////////////////
		if(m_panel == null)
		{
			// The panel is built on the first frame it is missing; createHintWindow needs it and
			// otherwise reserves the hint.
			CreatePanelPrefab();
		}
		
		///////////////////
		// ヒント予約処理
		///////////////////
		if(m_waitCount == 0)
		{
			// A reserved hint is shown only once m_waitCount reaches zero. CreatePanelPrefab sets
			// 5 and the same Update drops it to 4; it hits 0 four frames later, and the
			// reservation is flushed on the fifth frame after creation.
			if( m_panel != null && m_reservation )
			{
				m_reservation = false;
				createHintWindow(m_reservationIndex);
			}
		}
		else
		{
			m_waitCount--;
		}
		// Keeps the panel a sibling of the loading root whenever that root's parent differs,
		// resetting position and scale and pointing both anchors at the camera found above the new
		// parent.
		if( LoadingManager.Ref.LoadingRootObj != null && m_panel != null && m_panel.transform.parent != LoadingManager.Ref.LoadingRootObj.parent )
		{
			m_panel.transform.parent = LoadingManager.Ref.LoadingRootObj.parent;
			m_panel.transform.localPosition = Vector3.zero;
			m_panel.transform.localScale = Vector3.one;
			
			m_bottomRightAnchor.uiCamera = m_panel.GetComponentInParent<Camera>();
			m_centerAnchor.uiCamera =  m_bottomRightAnchor.uiCamera;
		}
		
		///////////////////
		// 矢印表示処理
		///////////////////
		if( m_pilotWordObj != null )
		{
			// The continue arrow appears only after the speaker text has finished and the window
			// is visible; a hidden window (empty name and message, see SetMessage) keeps it off.
			if (m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsEnd)
			{
				if (m_pilotAndWords.m_windowTexture.enabled)
				{
					m_arrowObj.SetActive(true);
				}
				else
				{
					m_arrowObj.SetActive(false);
				}
			}
			else
			{
				m_arrowObj.SetActive(false);
			}
		}
		
		///////////////////
		// 1枚絵のテクスチャをセット
		///////////////////
		if( m_onePicture != null && m_onePicture.m_mainTexture.mainTexture == null && m_onePictureDict != null )
		{
			// Pictures that finish loading after the window opened are picked up here on a later
			// frame, looked up by the localized name that createHintWindow passed to
			// LoadOnePicture.
			if( m_onePictureDict.ContainsKey(m_hintParam.OnePictureNameLocalize) )
			{
				m_onePicture.m_mainTexture.mainTexture = m_onePictureDict[m_hintParam.OnePictureNameLocalize];
			}
		}
		
		// While the camera auto-scroll tween runs, all tap and dismissal handling below is
		// skipped.
		if( m_twnPosObj != null )
		{
			if( m_twnPosObj.enabled == true )
			{
				return;
			}
		}

		///////////////////
		// ヒントパネル破棄処理
		///////////////////
		if( m_hintArrowObj != null || m_SelectedGameObject.Count >= 1 )
		{
			// With no tap targets, any tap removes the pointing arrow and ends the guidance.
			if( Input.GetMouseButtonDown(0) && m_SelectedGameObject.Count <= 0 )
			{
				if( m_hintArrowObj !=  null )
				{
					Destroy( m_hintArrowObj );
				}
				
				return;
			}
			// Guidance is dropped when a scene change is pending, a screen-switch effect is
			// active, or a dialog is open; Sortie Confirmation reports its dialog through its own
			// flag instead of the common dialog.
			bool loadingFlg = SceneManager.currentSceneNo != SceneManager.nextSceneNo;
			bool directingFlg = ScreenSwitchingDirecting.Ref.IsActive;
			bool dialogFlg = false;
			switch(SceneManager.currentSceneNo)
			{
			case SceneNo.SortieConfirmation:
				dialogFlg = SortieConfirmation.IsOpenDialog;
				break;
			default:
				dialogFlg = CommonMessageDialogScript.Ref.isOpened;
				break;
			}

			if(loadingFlg || dialogFlg || directingFlg)
			{
				m_isTapTransObj = false;
				if( m_hintArrowObj !=  null )
				{
					Destroy( m_hintArrowObj );
				}

				if( m_SelectedGameObject.Count >= 1 )
				{
					m_SelectedGameObject.Clear();
				}
			}
		}
	}

	/// <summary>
	/// ヒント表示開始
	/// </summary>
	public void HintStart()
	{
		// Without Bulletins.Ref no screen number is available, so nothing is shown.
		if ( (Bulletins.Ref == null) )
		{
			return;
		}

		// Nothing starts while a hint is showing or reserved; m_isHint is cleared only by
		// BGFadeInEnd after the close fade.
		if( !m_isHint )
		{
			int screenNum = Bulletins.Ref.CurrentScreenNumber();

			// Screen 0 yields no hint here; rows with scene number 0 are handled by
			// ActionSceneHintStart.
			if( screenNum == 0 )
			{
				return;
			}

			bool achievementFlag = true;
			// Rows are scanned in table order and the first one passing every filter is shown, so
			// row order sets priority.
			for( int i = 0;i < CsvbManager.HintParameter.Length; i++ )
			{
				if( CsvbManager.HintParameter[i].m_sceneNo == screenNum && CsvbManager.HintParameter[i].m_userLevel <= StorageData.m_userData.player_data[0].user_level )
				{
					int endTutorialFlag = CsvbManager.HintParameter[i].m_endTutorialFlg;
					int tutorialEnable = CsvbManager.HintParameter[i].m_tutorialEnable;
					// tutorialState is 1 while a positive end flag is still ahead of the stored
					// tutorial flag, 0 once the stored flag reaches the end flag, and -1 when the
					// row has tutorials off or neither case holds. Example: end 10 with stored
					// flag 5 gives 1; stored flag 12 gives 0.
					int tutorialState = -1;
					if( tutorialEnable == 1 ) 
					{
						if( StorageData.tutorialFlag < endTutorialFlag && endTutorialFlag > 0 )
						{
							tutorialState = 1;
						}
						else if( StorageData.tutorialFlag >= endTutorialFlag )
						{
							tutorialState = 0;
						}
					}

					bool bl = StorageData.HintReadCheck( CsvbManager.HintParameter[i].m_no );

					// Together with the next check: an unread row is skipped only in state 0, and
					// a read row is shown only in state 1, so during its tutorial a row repeats
					// even after being read.
					if( bl == false && tutorialState == 0 )
					{
						continue;
					}

					if( bl == true && tutorialState != 1 )
					{
						continue;
					}

					// An empty quest id matches any mission; otherwise it must equal the current
					// mission id as text.
					if( CsvbManager.HintParameter[i].m_questId == string.Empty || CsvbManager.HintParameter[i].m_questId == StorageData.m_missionBase.mission_id.ToString() )
					{
						////////////////////////////
						// 戦況報告が特殊な出し方
						////////////////////////////
						if( CsvbManager.HintParameter[i].m_sceneNo == (int)SceneNo.SortieConfirmation )
						{
							// On the sortie screen, route 1 rows need a stored mission result with
							// a nonzero clear value, and route -1 rows are skipped once the stored
							// result has clear equal to 1; other route values are not filtered.
							if( CsvbManager.HintParameter[i].m_routeNo == 1 )
							{
								if( (StorageData.m_missionResultInfo == null || StorageData.m_missionResultInfo.clear == 0 ) )
								{
									continue;
								}
							}
							else if( CsvbManager.HintParameter[i].m_routeNo == -1 )
							{
								if( StorageData.m_missionResultInfo != null && StorageData.m_missionResultInfo.clear == 1  )
								{
									continue;
								}
							}
						}
						
						////////////////////////////
						// 機能解放チュートリアル時の処理
						////////////////////////////
						if( tutorialState == 1 )
						{
							// During a feature-unlock tutorial, banners are hidden and back and
							// shortcut keys stay suspended while the hint is open.
							setBannerActive(false);
							tutorialButtonSuspend();
						}
						
						////////////////////////////
						// 機能解放後の成長への大切モード時の処理
						////////////////////////////
						StorageData.m_achievementTipsEnable = false;
						
						// A regular hint wins over achievement tips: tips mode is switched off
						// above, and the fallback below is skipped.
						achievementFlag = false;
						createHintWindow(i);
						CriSoundManager.PlayCommonSe("SE_SYS_POINT");
						break;
					}
				}
			}

			// Fallback: when no regular hint matched and achievement tips are on, the first unread
			// row for screen 1 within the user level is shown; tutorial and quest filters are not
			// applied, and no sound plays.
			if( achievementFlag == true && StorageData.m_achievementTipsEnable == true )
			{
				screenNum = 1;
				for( int i = 0;i < CsvbManager.HintParameter.Length; i++ )
				{
					if( CsvbManager.HintParameter[i].m_sceneNo == screenNum && CsvbManager.HintParameter[i].m_userLevel <= StorageData.m_userData.player_data[0].user_level )
					{
						bool bl = StorageData.HintReadCheck( CsvbManager.HintParameter[i].m_no );
						
						if( bl == true )
						{
							continue;
						}

						achievementFlag = false;
						createHintWindow(i);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// 主にミッション中特殊ケースのためのヒント表示
	/// </summary>
	public void ActionSceneHintStart(int route_no)
	{
		// Only runs during a stage, where the quest number comes from PhotonStageManager.
		if( PhotonStageManager.Ref == null )
		{
			return;
		}
		
		if( !m_isHint )
		{
			string questID = PhotonStageManager.Ref.m_questData.m_no.ToString();
			for( int i = 0;i < CsvbManager.HintParameter.Length; i++ )
			{
				// Matches rows with scene number 0, the current quest number as text and the given
				// route; the first unread one is shown.
				if( CsvbManager.HintParameter[i].m_userLevel <= StorageData.m_userData.player_data[0].user_level && CsvbManager.HintParameter[i].m_sceneNo == 0 
					&& CsvbManager.HintParameter[i].m_questId == questID && CsvbManager.HintParameter[i].m_routeNo == route_no )
				{
					bool bl = StorageData.HintReadCheck( CsvbManager.HintParameter[i].m_no );

					if( bl == false )
					{
						createHintWindow(i);
						CriSoundManager.PlayCommonSe("SE_SYS_POINT");
						break;
					}
				}
			}
		}
	}

#endregion

#region wordsウィンドウ制御用関数

	/// <summary>
	/// ヒント作成処理
	/// </summary>
	/// <param name="index">運営が設定したヒント管理No</param>
	private void createHintWindow(int index)
	{
		int endTutorialFlag = CsvbManager.HintParameter[index].m_endTutorialFlg;
		int tutorialEnable = CsvbManager.HintParameter[index].m_tutorialEnable;
		///////////////////////////////////////////////////////////////
		//特定のチュートリアルが終わると、説明が出ないようにするための処理
		//-1は無視する。このとき指定したチュートリアルの終わりのみ起点にする
		//0が基本
		///////////////////////////////////////////////////////////////
		if( tutorialEnable == 1 && StorageData.tutorialFlag >= endTutorialFlag && endTutorialFlag > 0 )
		{
			// Rows whose tutorial has already finished are dropped before m_isHint is set, so
			// m_isHint stays false and HintStart can run again.
			return;
		}

		// Set before the panel check, so a reserved hint also blocks new HintStart calls until it
		// is shown and closed.
		m_isHint = true;

		if( m_panel != null )
		{
			// Dims the background and, in a running mission, pauses game time before the window
			// appears.
			BGHideSwich(true);
			
			// パイロットとその発言を管理をするオブジェクトを作成して Pilot and words　の処理を行う
			m_pilotWordObj = Instantiate (m_pilotWordPrefab) as GameObject;
			m_pilotWordObj.transform.parent =  m_bottomRightAnchor.transform;
			// Offset from the bottom-right anchor so the speaker window sits up and to the left of
			// the corner.
			m_pilotWordObj.transform.localPosition = new Vector3(-260, 280, 0);
			m_pilotWordObj.transform.localScale = Vector3.one;
			
			m_pilotAndWords = m_pilotWordObj.GetComponent<PilotAndWords>();
			
			m_pilotAndWords.m_duration = m_twDuration;
			m_pilotAndWords.m_watchingTime = -1.0f;
			
			// Kept so that page code 1 in NextHint can step to the next table row.
			m_currentIndex = index;
			
			m_hintParam = CsvbManager.HintParameter[index];

			// 発言に達成度チップスの条件をセット
			AchievementTipsTextChange();

			// The window frame is hidden when both name and word are empty, leaving only the
			// picture.
			SetMessage(m_hintParam.m_textureName,m_hintParam.m_name, m_hintParam.m_word);
			
			// 1枚絵オブジェクトがある場合は1枚絵を生成と発言を準備と矢印の生成
			if( m_hintParam.m_onePictureName != string.Empty )
			{
				// NextHint refuses to advance until the picture fade-in calls
				// OnePiecePictureDrawEnd.
				m_pictureDrawEnd = false;
				
				m_onePictureObj = Instantiate (m_onePicturePrefab) as GameObject;
				
				m_onePictureObj.transform.parent =  m_centerAnchor.transform;
				m_onePictureObj.transform.localPosition = new Vector3(0, 0, 0);
				m_onePictureObj.transform.localScale = Vector3.one;
				
				m_onePicture = m_onePictureObj.GetComponent<OnePicture>();

				// Uses a cached texture when one exists; otherwise a load starts, and Update
				// assigns the texture once OnFinishedOnePictureLoad stores it.
				if( m_onePictureDict != null && m_onePictureDict.ContainsKey(m_hintParam.OnePictureNameLocalize) )
				{
					m_onePicture.m_mainTexture.mainTexture = m_onePictureDict[m_hintParam.OnePictureNameLocalize];
				}
				else
				{
					LoadOnePicture(m_hintParam.OnePictureNameLocalize);
				}

				m_onePicture.FadeIn(m_twDuration, OnePiecePictureDrawEnd );
			}
			else
			{
				// No picture means nothing to wait for, so paging is allowed at once.
				m_pictureDrawEnd = true;
			}
		}
		else
		{
			// Without a panel, the index is stored and Update calls this method again once the
			// panel exists and the wait has run out; a second reservation before then overwrites
			// the first.
			m_reservation = true;
			m_reservationIndex = index;
		}
	}

	/// <summary>
	/// 1枚絵生成用コールバック
	/// </summary>
	private void OnePiecePictureDrawEnd()
	{
		// Fade-in callback that unblocks NextHint.
		m_pictureDrawEnd = true;
	}
	
#endregion

#region 1枚絵プリロード処理

	/// <summary>
	/// ロード開始
	/// </summary>
	public void PreReadStart(int questId)
	{
		/////////////////////////
		// 今回のクエストのすべてのヒント取得
		/////////////////////////
		List<HintParameter> hintList = new List<HintParameter>();
		// Collects every unread hint whose quest id equals this quest as text, then queues each
		// one's picture by its picture name; LoadOnePicture skips names already pending.
		for( int hintNum = 0; hintNum < CsvbManager.HintParameter.Length; hintNum++ )
		{
			if( CsvbManager.HintParameter[hintNum].m_questId == questId.ToString() )
			{
				bool bl = StorageData.HintReadCheck( CsvbManager.HintParameter[hintNum].m_no );
				if( bl == false )
				{
					hintList.Add(CsvbManager.HintParameter[hintNum]);
				}
			}
		}
		/////////////////////////
		// 画像をロード
		/////////////////////////
		if( hintList.Count > 0 )
		{
			for( int hintNum = 0; hintNum < hintList.Count; hintNum++ )
			{
				if( hintList[hintNum].m_onePictureName != string.Empty )
				{
					LoadOnePicture(hintList[hintNum].m_onePictureName);
				}
			}
		}
	}
	
	/// <summary>
	/// 1枚絵をロードする処理
	/// </summary>
	/// <param name="fileName">ファイル名</param>
	private void LoadOnePicture( string fileName )
	{
		// The pending list is static and created lazily, so it lives across scenes until
		// UnloadPictures clears it.
		if (m_onePictureNameList == null)
		{
			m_onePictureNameList = new List<string>();
		}
		// A pending name is not downloaded twice. A name leaves the list once its texture is
		// cached, so requesting it again here starts a new download.
		if (!m_onePictureNameList.Contains(fileName))
		{
			m_onePictureNameList.Add(fileName);
			AssetBundleManagerScript.StartDownLoad(fileName,new EventDelegate.Callback(OnFinishedOnePictureLoad));
		}
	}
	
	/// <summary>
	/// 1枚絵のアセットバンドルロード終了時のコールバック処理
	/// </summary>
	private void OnFinishedOnePictureLoad( )
	{
		if (m_onePictureDict == null)
		{
			m_onePictureDict = new Dictionary<string, Texture>();
		}

		// Each callback moves at most one name: the first pending name whose texture is in the
		// asset bundle cache is added to the dictionary if absent and removed from the list, then
		// the loop stops. Example: pending [a, b] with only b cached moves b and leaves a for a
		// later callback.
		for (int i = 0; i < m_onePictureNameList.Count; i++)
		{
			Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture>(m_onePictureNameList[i]);
			if (tex != null)
			{
				if (!m_onePictureDict.ContainsKey(m_onePictureNameList[i]))
				{
					m_onePictureDict.Add(m_onePictureNameList[i], tex);
				}
				m_onePictureNameList.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// 格納しているすべての1枚絵を破棄
	/// </summary>
	public void UnloadPictures()
	{
		Debug.Log ("ヒント画像をすべて破棄します-----------------");
		// Memory use is logged before and after, to show what the unload freed.
		Debug.Log( UtilityScript.GetStringUsingTotalMemory() );
		
		// Both caches are static, so this clears pictures for every instance; asset bundles whose
		// names start with "ht" are then unloaded.
		if( m_onePictureDict != null )
		{
			m_onePictureDict.Clear();
		}
		if( m_onePictureNameList != null )
		{
			m_onePictureNameList.Clear();
		}
		AssetBundleManagerScript.UnLoadStartWith("ht", true);

		Debug.Log( UtilityScript.GetStringUsingTotalMemory() );
		Debug.Log ("ヒント画像をすべて破棄しました-----------------");
	}

#endregion

#region マスタテキストに動的テキスト代入

	/// <summary>
	/// 発言テキスト内のキーワードから動的テキストに入れ替え
	/// </summary>
	private void AchievementTipsTextChange()
	{
		// Only in achievement tips mode are the literal keywords achievement_text and
		// one_reward_name in the word replaced, with the stored tip text and the first reward
		// name; one_reward_name must hold at least one entry.
		if( StorageData.m_achievementTipsEnable == true )
		{
			m_hintParam.m_word = m_hintParam.m_word.Replace("achievement_text",StorageData.m_achievementTipsData.achievement_text);
			m_hintParam.m_word = m_hintParam.m_word.Replace("one_reward_name",StorageData.m_achievementTipsData.one_reward_name[0]);
		}
	}

#endregion

#region BGタップ制御用関数

	/// <summary>
	/// 背景の暗いやつと、ゲームポーズ/再開するタイミングを制御
	/// </summary>
	/// <param name="flag">表示か消失か判定用フラグ</param>
	private void BGHideSwich(bool flag )
	{
		// Pausing applies only while the mission is in Action or Success state, no chronicle is
		// playing and the global time manager exists. The same test runs when hiding, so pause and
		// resume pair up only if the state holds at both calls.
		if( MissionManager.Ref != null )
		{
			switch( MissionManager.Ref.missionState )
			{
			case MissionManager.MissionState.Action:
			case MissionManager.MissionState.Success:
				{
					if( ChronicleManager.Ref.IsPlaying() == false && GlobalGameTimeManager.Instance != null )
					{
						if( flag == true )
						{
							SpecialPause.Ref.Pause(true);
							GlobalGameTimeManager.Instance.Pause();
						}
						else
						{
							SpecialPause.Ref.Pause(false);
							GlobalGameTimeManager.Instance.Restart();
						}
					}
				}
				break;
			}
		}
		
		if( flag == true )
		{
			// Showing fades alpha from 0 to 0.5; hiding fades from 0.5 to 0 and calls BGFadeInEnd
			// when done, which is where the hint actually closes.
			m_bgTween.gameObject.SetActive(true);
			m_bgTween.from = 0.0f;
			m_bgTween.to = 0.5f;
		}
		else
		{
			m_bgTween.from = 0.5f;
			m_bgTween.to = 0.0f;
			EventDelegate.Set(m_bgTween.onFinished,BGFadeInEnd);
		}
		
		m_bgTween.duration = m_bgtwDuration;
		m_bgTween.enabled = true;
		// ResetToBeginning restarts the tween from its new start value, even if it was mid-run.
		m_bgTween.ResetToBeginning();
	}

#endregion

#region 他クラスから呼ばれる処理

	/// <summary>
	/// 外部から発言を変更する場合
	/// </summary>
	public void SetMessage(string textureName,string name, string mes)
	{
		// Starts the speaker animation, then hides the window frame when both name and message are
		// empty.
		m_pilotAndWords.LeaderWordsMoveStart(textureName,name, mes);

		if( name == string.Empty && mes == string.Empty )
		{
			m_pilotAndWords.m_windowTexture.enabled = false;
		}
		else
		{
			m_pilotAndWords.m_windowTexture.enabled = true;
		}
	}

	public void SetMessage(string name,string mes)
	{
		// The shorter overloads pass no texture and leave window visibility as it is.
		m_pilotAndWords.LeaderWordsMoveStart(null,name,mes);
	}

	public void SetMessage(string mes)
	{
		// Speaker name falls back to m_defaultName.
		m_pilotAndWords.LeaderWordsMoveStart(null,m_defaultName,mes);
	}

	/// <summary>
	/// 外部から発言を単純に変更する場合
	/// </summary>
	public void UpdateMessage(string textureName,string name, string mes)
	{
		// Like SetMessage, but WordsUpdate replaces the text of the open window; NextHint uses it
		// for page changes.
		m_pilotAndWords.WordsUpdate(textureName,name,mes);

		if( name == string.Empty && mes == string.Empty )
		{
			m_pilotAndWords.m_windowTexture.enabled = false;
		}
		else
		{
			m_pilotAndWords.m_windowTexture.enabled = true;
		}
	}

	public void UpdateMessage(string name, string mes)
	{
		// No texture; window visibility is left unchanged.
		m_pilotAndWords.WordsUpdate(null,name,mes);
	}

	public void UpdateMessage(string mes)
	{
		// Speaker name falls back to m_defaultName.
		m_pilotAndWords.WordsUpdate(null,m_defaultName,mes);
	}

	public bool IsHintMessage
	{
		// True from createHintWindow, including a reserved hint, until BGFadeInEnd.
		get{ return m_isHint; }
	}

#endregion
	
	/// <summary>
	/// 次のヒントへ進む
	/// </summary>
	public void NextHint()
	{
		// Taps are ignored until the speaker text has finished and any picture fade-in has ended.
		if (m_pilotAndWords.ProgressState != PilotAndWords.Progress.LeaderWordsEnd || m_pictureDrawEnd == false)
		{
			return;
		}

		// 最後にみたヒントを登録
		if( StorageData.m_achievementTipsEnable == false )
		{
			// The read flag is stored for every page shown, except in achievement tips mode, so
			// those tips can appear again.
			StorageData.EnableHintReadFlag(m_hintParam.m_no);
		}
		
		// Page code 0 closes the hint; 1 moves to the next table row as another page; other codes
		// do nothing.
		switch( m_hintParam.m_PageCode )
		{
		case 0:
			if( StorageData.m_achievementTipsEnable == true )
			{
				StorageData.m_achievementTipsEnable = false;
			}
			
			// Closing order: the speaker hides, the picture fades out, the background fades (its
			// finish runs BGFadeInEnd), and an optional scene change starts straight away.
			m_pilotAndWords.LeaderWordsHideStart();
			
			if( m_onePicture != null )
			{
				m_onePicture.FadeOut(m_twDuration);
			}
			
			BGHideSwich(false);
			CriSoundManager.PlayCommonSe("SE_SYSTEM04");
			
			// メッセージ終了後遷移

			SceneNo changeScene = (SceneNo)m_hintParam.m_MessageEndTransScene;

			// A target scene above Null starts a transition; the area, mission type and mission
			// fields use -1 for unset, and which of them are set chooses the variant.
			if( changeScene > SceneNo.Null )
			{
				int areaFlag = m_hintParam.m_MessageEndTransAreaType;
				int missionType = m_hintParam.m_MessageEndTransMissionType;
				int missionID = m_hintParam.m_MessageEndTransMission;
				
				switch( changeScene )
				{
				case SceneNo.QuestSelection:
					
					// パラメータ無し遷移
					if(areaFlag <= -1 && missionType <= -1 && missionID <= -1)
					{
						ScreenSwitch.GotoScene((SceneNo)m_hintParam.m_MessageEndTransScene);
					}
					// 対象エリア遷移
					else if(areaFlag > -1 && missionType <= -1 && missionID > -1)
					{
						bool chronicle;
						// Chronicle missions open Mission Selection instead of Quest Selection.
						chronicle = StorageData.IsChronicleQuestMode(missionID);
						if(chronicle)
						{
							MissionSelection.SetStart(missionID);
							changeScene = SceneNo.MissionSelection;
						}
						else
						{
							QuestSelection.SetStart((QuestSelection.SelectType)areaFlag,missionID);
						}
						ScreenSwitch.GotoScene(changeScene);
					}
					// 対象ミッション遷移
					else if(areaFlag > -1 && missionType > -1 && missionID > -1)
					{
						// areaId stays -1 when an AREA mission id is missing from the mission base
						// dictionary.
						int areaId = -1;
						switch((QuestSelection.SelectType)areaFlag)
						{
						case QuestSelection.SelectType.AREA:
							if(!StorageData.m_missionBaseParamDict.ContainsKey(missionID)) break;
							areaId = StorageData.m_missionBaseParamDict[missionID].area_id;
							break;
						case QuestSelection.SelectType.STORY:
							if(StorageData.IsChronicleQuestMode(missionID))
							{
								MissionSelection.SetStart(missionID);
								changeScene = SceneNo.MissionSelection;
							}
							else
							{
								// Example: missionID 20012345 gives 20012345 % 20000000 = 12345,
								// then 12345 / 100 = 123 by integer division.
								areaId = (missionID % 20000000) / 100;
							}
							break;
						case QuestSelection.SelectType.MISSION:
							areaId = missionID;
							if(StorageData.IsChronicleQuestMode(areaId))
							{
								MissionSelection.SetStart(missionID);
								changeScene = SceneNo.MissionSelection;
							}
							break;
						}
						// Quest Selection start data is set only when the target was not
						// redirected to Mission Selection.
						if(changeScene != SceneNo.MissionSelection)
						{
							QuestSelection.SetStart((QuestSelection.SelectType)areaFlag,(QuestSelection.MissionType)missionType,areaId);
						}
						ScreenSwitch.GotoScene(changeScene);
					}
					// Other combinations of set and unset fields cause no transition.
					break;
				case SceneNo.SortieConfirmation:

					// A sortie target needs only a mission id: chronicle and area missions go to
					// Mission Selection (the area case with its release source id), and any other
					// mode goes to Sortie Confirmation.
					if(areaFlag <= -1 && missionType <= -1 && missionID > -1)
					{
						switch( StorageData.GetQuestMode(missionID) )
						{
						case StorageData.QuestMode.Chronicle:
							{
								MissionSelection.SetStart(missionID,0,true);
								changeScene = SceneNo.MissionSelection;
								break;
							}
						case StorageData.QuestMode.Area:
							{
								int releaseSrcID = StorageData.GetReleaseSrcID(missionID);
								MissionSelection.SetStart(missionID,releaseSrcID,true);
								changeScene = SceneNo.MissionSelection;
								break;
							}
						default:
							{
								SortieConfirmation.SetStart(missionID);
								break;
							}
						}
						ScreenSwitch.GotoScene(changeScene);
					}
					break;
				default:
					// Any other scene is entered without start parameters.
					ScreenSwitch.GotoScene(changeScene);
					break;
				}
			}
			break;
		case 1:
			// The old localized name is kept to decide whether the picture must change.
			string oldPictureName = m_hintParam.OnePictureNameLocalize;
			m_currentIndex++;
			// The next page is simply the next table row, so a row with page code 1 must be
			// followed by its continuation.
			m_hintParam = CsvbManager.HintParameter[m_currentIndex];

			// 発言に達成度チップスの条件をセット
			AchievementTipsTextChange();


			// 1枚絵があるか判定、あるならFadeInOut処理なにもないならしない
			if( m_onePicture != null && oldPictureName != m_hintParam.OnePictureNameLocalize  )
			{
				// A new picture object is made only when a picture is already shown and the
				// localized name differs; the old object is faded out and its reference is
				// replaced below.
				m_onePicture.FadeOut(m_twDuration);
				
				// 1枚絵オブジェクトがある場合は1枚絵を生成と発言を準備
				if( m_hintParam.OnePictureNameLocalize != string.Empty )
				{
					m_pictureDrawEnd = false;
					
					m_onePictureObj = Instantiate (m_onePicturePrefab) as GameObject;
					
					m_onePictureObj.transform.parent =  m_centerAnchor.transform;
					m_onePictureObj.transform.localPosition = new Vector3(0, 0, 0);
					m_onePictureObj.transform.localScale = Vector3.one;
					
					m_onePicture = m_onePictureObj.GetComponent<OnePicture>();

					if( m_onePictureDict != null && m_onePictureDict.ContainsKey(m_hintParam.OnePictureNameLocalize) )
					{
						m_onePicture.m_mainTexture.mainTexture = m_onePictureDict[m_hintParam.OnePictureNameLocalize];
					}
					else
					{
						LoadOnePicture(m_hintParam.OnePictureNameLocalize);
					}

					m_onePicture.FadeIn(m_twDuration, OnePiecePictureDrawEnd );
				}
				else
				{
					// The next page has no picture, so paging is not blocked.
					m_pictureDrawEnd = true;
				}
			}
			// The text is replaced in place without reopening the window.
			UpdateMessage(m_hintParam.m_textureName,m_hintParam.m_name,m_hintParam.m_word);
			break;
		}
	}
	
#region WidgetTapTrigger処理
	
	/// <summary>
	/// ヒント表示後、背景タップで処理
	/// </summary>
	private void BGFadeInEnd()
	{
		// Runs when the close fade ends; the hint counts as closed from here, so HintStart can
		// show another.
		m_isHint = false;
		
		// Removes this callback so that the next show fade, which sets no callback, does not close
		// the hint again.
		EventDelegate evObj = new EventDelegate();
		evObj.Set(this,"BGFadeInEnd");
		m_bgTween.RemoveOnFinished(evObj);
		m_bgTween.gameObject.SetActive(false);
		
		// Destroys the speaker window object.
		Destroy(m_pilotWordObj);

		// 次へ行くことで、次のイベントに処理を受け渡してはいけないものに関してのみ
		if( m_hintParam.m_tutorialEnable == 1 )
		{
			// 次のステップへ処理を受け渡す
			if( StorageData.tutorialFlag < m_hintParam.m_tutorialFlg && m_hintParam.m_tutorialFlg > 0 )
			{
				// The stored tutorial flag only moves forward, to the row's positive tutorial
				// flag; the completion callback is empty.
				int setFlag = m_hintParam.m_tutorialFlg;
				StorageData.sendTutorialFlg(setFlag, () => {});
			}
			// Back and shortcut keys stay suspended until setPushButtonActive finds no targets.
			tutorialButtonSuspend();
		}

		if( m_hintParam.m_TapEnableNum >= 1 )
		{
			// With tap targets, the camera is found and every box collider is disabled first;
			// createHintObj later re-enables only the picked ones.
			getCameraComponent();
			AllButtonSuspend(true);
		}

		// 画面自動スクロールを使う場合
		if( m_hintParam.m_autoScrollEnable == 1 )
		{
			// The scroll runs only if a position tween was found, which getCameraComponent does on
			// My Page when tap targets are set; without it no arrow or targets are created.
			if( m_twnPosObj != null )
			{
				m_twnPosObj.from = new Vector3( m_UiCamera.transform.localPosition.x,m_UiCamera.transform.localPosition.y,0.0f);
				m_twnPosObj.to = new Vector3(m_hintParam.m_autoScrollPosX,m_hintParam.m_autoScrollPosY,0.0f);
				// The scroll moves the UI camera from its current x and y to the row's scroll
				// position in 0.8 seconds; Update ignores taps meanwhile.
				m_twnPosObj.duration = 0.8f;
				m_twnPosObj.enabled = true;
				m_twnPosObj.ResetToBeginning();
				EventDelegate.Set(m_twnPosObj.onFinished,()=>{
					
					// タップして破棄する矢印を生成
					createHintObj();
				});
			}
		}
		else
		{
			// タップして破棄する矢印を生成
			createHintObj();
		}
	}

#endregion

#region クラス内で使う処理

	/// <summary>
	/// ゲーム内処理から自動追加する生成
	/// </summary>
	private void CreatePanelPrefab()
	{
		// チュートリアルパネルをつくる
		GameObject obj = Instantiate (m_hintPanelPrefab) as GameObject;
		// Parents the panel under the loading root's parent when one exists, as Update enforces
		// later; otherwise under this object.
		if (LoadingManager.Ref.LoadingRootObj != null)
		{
			obj.transform.parent = LoadingManager.Ref.LoadingRootObj.parent;
		}
		else
		{
			obj.transform.parent = this.gameObject.transform;
		}
		obj.transform.localPosition = new Vector3(0,0,0);
		obj.transform.localScale = Vector3.one;
		HintPanel panelClass = obj.GetComponent<HintPanel>();
		
		// Copies references from the HintPanel component; the background tween starts hidden until
		// a hint shows.
		m_panel = panelClass.m_panel;
		m_bottomRightAnchor = panelClass.m_bottomRightAnchor;
		m_centerAnchor = panelClass.m_centerAnchor;
		m_bgTween = panelClass.m_bgTween;
		m_bgTween.gameObject.SetActive(false);
		m_arrowObj = panelClass.m_arrowObj;

		// Tapping the panel calls NextHint, which ignores taps until the text and picture are
		// ready.
		EventDelegate.Set(panelClass.m_eventTrigger.onClick,NextHint);
		
		// 数フレーム待たないと、ヒントパネルがみられないようにする
		m_waitCount = 5;
	}

	/// <summary>
	/// 選択された再注目させたいオブジェクトの生成
	/// </summary>
	private void HintArrowCreate()
	{
		m_hintArrowObj = Instantiate (m_hintArrowPrefab) as GameObject;
		if (LoadingManager.Ref.LoadingRootObj != null)
		{
			m_hintArrowObj.transform.parent = LoadingManager.Ref.LoadingRootObj.parent;
		}
		else
		{
			m_hintArrowObj.transform.parent = this.gameObject.transform;
		}

		// The position comes straight from the row's arrow coordinates, in the parent's local
		// space.
		m_hintArrowObj.transform.localPosition = new Vector3(m_hintParam.m_arrowX,m_hintParam.m_arrowY,0);
		m_hintArrowObj.transform.localScale = Vector3.one;

		// 表示位置左右逆にしたい場合
		if( m_hintParam.m_arrowReversal == 1 )
		{
			// A 180° turn around Y mirrors the arrow horizontally.
			m_hintArrowObj.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
		}
	}

	/// <summary>
	/// カメラのコンポーネント取得、シーンによって持っている場所が異なる
	/// </summary>
	private void getCameraComponent()
	{
		// Reset first; My Page keeps its UI camera under the UICamera3D tag and is the only scene
		// where a position tween for auto-scroll is fetched.
		m_UiCamera = null;
		switch(SceneManager.currentSceneNo)
		{
		case SceneNo.MyPage:
			m_UiCamera = GameObject.FindGameObjectWithTag("UICamera3D").camera;
			if( m_UiCamera != null )
			{
				m_twnPosObj = m_UiCamera.GetComponent<TweenPosition>();
			}
			break;
		default:
			// Other scenes use the UICamera tag.
			m_UiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;
			break;
		}
	}

	/// <summary>
	/// ヒント後に生成するオブジェクトを監視する処理
	/// </summary>
	private void createHintObj()
	{
		if( m_hintParam.m_TapEnableNum >= 1 )
		{
			// Targets are picked before they are enabled; if none are found, setPushButtonActive
			// restores all input.
			getPushButtonObj();
			setPushButtonActive(true);
		}
		
		// 矢印フラグを見て矢印を生成するかを決定する
		if( m_hintParam.m_arrowEnable == 1 )
		{
			HintArrowCreate();
		}
	}

	/// <summary>
	/// 格納しているタップ可能動的生成ボタンのオブジェクトを探して取得する
	/// </summary>
	public void getPushButtonObj()
	{
		// Without a camera, nothing is raycast.
		if(m_UiCamera == null)
		{
			return;
		}

		// アクティブなボタンをすべて止める
		AllButtonSuspend(false);
		
		// IgnoreColliderを付加したオブジェクトはタップ判定から除外する
		GameObject[] targetObj = GameObject.FindGameObjectsWithTag("IgnoreCollider");
		// All box colliders were just re-enabled so the rays can hit them; objects tagged
		// IgnoreCollider are then switched off so the rays pass through them.
		if( targetObj != null )
		{
			foreach(GameObject obj in targetObj)
			{
				obj.GetComponent<Collider>().enabled = false;
			}
		}

		m_SelectedGameObject.Clear();
		// Each row has at most five tap points, so m_TapEnableNum must not exceed 5.
		float[] tapEnableX_ArrayObj = {m_hintParam.m_tapEnableX1,m_hintParam.m_tapEnableX2,m_hintParam.m_tapEnableX3,m_hintParam.m_tapEnableX4,m_hintParam.m_tapEnableX5};
		float[] tapEnableY_ArrayObj = {m_hintParam.m_tapEnableY1,m_hintParam.m_tapEnableY2,m_hintParam.m_tapEnableY3,m_hintParam.m_tapEnableY4,m_hintParam.m_tapEnableY5};
		for(int i = 0;i < m_hintParam.m_TapEnableNum; i++)
		{
			if(m_UiCamera == null)
			{
				break;
			}
			
			Vector3 screenPos = new Vector3(tapEnableX_ArrayObj[i],tapEnableY_ArrayObj[i],0);
			// The points are viewport coordinates: (0,0) is the bottom-left and (1,1) the
			// top-right of the camera view, so (0.5, 0.5) casts through the centre.
			Ray uiCameraRay = m_UiCamera.ViewportPointToRay(screenPos);
			
			// Every collider within 200 units along the ray becomes a target, not only the
			// nearest.
			RaycastHit[] detectedArray = UnityEngine.Physics.RaycastAll(uiCameraRay, 200);
			if( detectedArray == null )
			{
				return;
			}
			
			foreach(RaycastHit hit in detectedArray)
			{
				m_SelectedGameObject.Add( hit.collider.gameObject );
			}
		}
		
		// All box colliders are then disabled again; considerCollider-tagged objects stay usable
		// during the hint, and setPushButtonActive re-enables the targets.
		AllButtonSuspend(true);

		// considerColliderを付加したオブジェクトのみヒント中でも有効にする
		GameObject[] iObj = GameObject.FindGameObjectsWithTag("considerCollider");
		if( iObj != null )
		{
			foreach(GameObject obj in iObj)
			{
				obj.GetComponent<Collider>().enabled = true;
			}
		}
	}

	/// <summary>
	/// 選択されたオブジェクトをアクティブ処理
	/// </summary>
	/// <param name="isEnable">有効か</param>
	public void setPushButtonActive( bool isEnable = true )
	{
		// With no targets, input is fully restored, including the back and shortcut keys suspended
		// by tutorialButtonSuspend.
		if( m_SelectedGameObject.Count <= 0 )
		{
			AllButtonSuspend(false);
			
			ResidentUIManager.Ref.BackKeySuspend(false);
			ResidentUIManager.Ref.ShortcutkeySuspend( false );

			return;
		}

		foreach(GameObject obj in m_SelectedGameObject)
		{
			UIButtonControllerScript bl = obj.GetComponent<UIButtonControllerScript>();
			if( bl != null )
			{
				// The order depends on direction: enabling turns the script on before clearing
				// suspend, and disabling sets suspend before turning the script off.
				if( isEnable )
				{
					bl.enabled = isEnable;
					bl.suspend = !isEnable;
				}
				else
				{
					bl.suspend = !isEnable;
					bl.enabled = isEnable;
				}
			}
			// The collider is toggled for every target, whether or not it has a button script.
			obj.GetComponent<Collider>().enabled = isEnable;
		}
	}

	/// <summary>
	/// 押せるボタンをすべて停止/再開
	/// </summary>
	/// <param name="isEnable">停止するか</param>
	private void AllButtonSuspend( bool isEnable )
	{
		// 押して発生するオブジェクトのそれぞれの処理がいらない場合、ON、OFF処理だけ行う
		BoxCollider[] objAry = FindObjectsOfType<BoxCollider>();
		// The flag means suspend: true disables every active BoxCollider and any UIDragScrollView
		// on the same object, and false re-enables them all, including ones that were off before.
		foreach(BoxCollider bc in objAry)
		{
			bc.enabled = !isEnable;
			UIDragScrollView udo = bc.gameObject.GetComponent<UIDragScrollView>();
			if( udo != null )
			{
				udo.enabled = !isEnable;
			}
		}
	}

	/// <summary>
	/// ヒント表示中バナー無効
	/// </summary>
	/// <param name="isEnable">有効か</param>
	private void setBannerActive( bool isEnable = false )
	{
		// My Page hides Banner-tagged objects; Quest Selection also hides Label-tagged ones; other
		// scenes are left alone.
		switch( SceneManager.currentSceneNo )
		{
		case SceneNo.MyPage:
			GameObject[] objArray = GameObject.FindGameObjectsWithTag("Banner");
			foreach(GameObject obj in objArray)
			{
				obj.SetActive(isEnable);
			}
			break;
		case SceneNo.QuestSelection:
			GameObject[] objArrayTwo = GameObject.FindGameObjectsWithTag("Banner");
			foreach(GameObject obj in objArrayTwo)
			{
				obj.SetActive(isEnable);
			}
			GameObject[] objArrayObj = GameObject.FindGameObjectsWithTag("Label");
			foreach(GameObject obj in objArrayObj)
			{
				obj.SetActive(isEnable);
			}
			break;
		}
	}

	/// <summary>
	/// ヒント表示中機能解放ボタンを一部無効
	/// </summary>
	private void tutorialButtonSuspend()
	{
		switch( SceneManager.currentSceneNo )
		{
		case SceneNo.MyPage:
		case SceneNo.QuestSelection:
		case SceneNo.SortieConfirmation:
		case SceneNo.MissionSelection:
			// In these four scenes the back and shortcut keys are suspended and the resident UI's
			// m_autoCheck is cleared; other scenes are unaffected.
			ResidentUIManager.Ref.BackKeySuspend( true );
			ResidentUIManager.Ref.ShortcutkeySuspend( true );
			ResidentUIManager.Ref.m_autoCheck = false;
			break;
		}
	}

#endregion
}
