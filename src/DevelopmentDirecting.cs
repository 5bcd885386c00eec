/*
 * Plays the unit-development cutscene. Static loaders, called before the scene starts, fill static
 * fields with a model prefab and icon textures. Update waits for all of them before it spawns the
 * model and unpauses the animator. While the animator runs, the model's texture is revealed in
 * random blocks that flash to an emitting color and fade back, locators spawn glows, and the
 * camera hops between anchors. Chained text tweens then mark completion, and a delay, tap or skip
 * pushes the results scene. FadeOutEnd restores the shared tint and clears the static load state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DevelopmentDirecting : MonoBehaviour
{
	// 開発対象
	public static int m_ms_mstID  = 0;

	// 消費パーツ情報
	public static UseParts[] m_useParts = null;
	
	// パーツのテクスチャ
	public static List<Texture> m_iconTexture = null;
	/// <summary>
	/// Number of icon textures requested by the static loaders. Update treats loading as done once
	/// m_iconTexture holds at least this many, then resets it to zero.
	/// </summary>
	private static int m_iconTexMaxNum = 0;
	public static GameObject m_resMSObj = null;
	/// <summary>
	/// Holder for the AssetBundleMsmPrefab loader. LoadModel creates it only when it is null, and
	/// FadeOutEnd destroys it.
	/// </summary>
	public static GameObject m_loadmsObj = null;
	
	// カメラ
	public UnityEngine.Camera m_mainCamera;
	/// <summary>
	/// Start sets the UI root panel to the inverse of this scale, so 10 gives the panel 0.1.
	/// </summary>
	public float m_msScale = 10.0f;
	public Animator m_developAnimator;
	public Transform m_msPos;
	public GameObject m_unitPrefab;
	public Transform[] m_lightGrow;
	public MeshRenderer[] m_lightGrowMesh;
	public GameObject m_partEFFPrefab;
	public GameObject[] m_partslocator;
	public Color m_emittingColor;
	/// <summary>
	/// Blocks per texture side. TextureInit splits the texture into m_blockNum × m_blockNum blocks,
	/// so 32 gives 1024 blocks.
	/// </summary>
	public int m_blockNum = 32;
	private int m_blockX;
	private int m_blockY;
	private bool m_animeEnd = false;
	public TweenScale m_text1Tw;
	public TweenScale m_text2TwScale;
	public TweenAlpha m_text2TwAlpha;
	private Texture2D m_texture;
	private Texture2D m_trueTexture;
	/// <summary>
	/// Position in the shuffled block list of the next block to start emitting.
	/// </summary>
	private int m_cont = 0;
	public float m_lG_FadeOutTime = 0.5f;
	private float m_lG_FadeOutCurrent = 0.0f;
	public float m_emittingTime = 0.5f;
	public float m_emittingEndTime = 0.5f;
	public float m_textureChangeTime = 3.5f;
	public float m_textDuration = 0.5f;
	// 開発完了演出終了判定
	private bool m_developComp = false;
	public float m_developCompDelay = 1.0f;
	public UIPanel m_uirootPanel;
	private float m_currentDelay = 0.0f;
	public float m_fadeDuration = 0.3f;
	/// <summary>
	/// Set once the model and icons are applied. It keeps the setup in Update from repeating and
	/// gates taps in NextTouch.
	/// </summary>
	private bool m_loadComp = false;
	public Transform[] m_cameraPosList;
	public SKIPButton	m_skipButton;
	public GameObject[] m_developCompEff;
	public Animator m_developEffAnime;
	public GameObject m_skipTap;
	// Use this for initialization
	void Start ()
	{
		m_skipTap.SetActive(false);
		m_skipButton.ButtonCallBack = OnSkipButton;
		m_skipButton.gameObject.SetActive(false);

		GssSiteServer.ForceDispShortLoadingIcon (true);
		
		// アニメーション
		EventDelegate.Set(m_text1Tw.onFinished, Text2AnimeStart);
		// The tweens chain: when m_text1Tw finishes, Text2AnimeStart runs the scale and alpha
		// tweens, and when the alpha tween finishes, Text2AnimeEnd may flag completion.
		EventDelegate.Set(m_text2TwAlpha.onFinished, Text2AnimeEnd);
		
		LoadingManager.Ref.LoadingRootObj = m_uirootPanel.transform;
		GssSiteServer.ForceDispShortLoadingIcon (true);

		// ブロックチェック用bool配列
		m_isEFF_ADD = new bool[m_partslocator.Length];
		for (int i = 0; i < m_isEFF_ADD.Length; i++) 
		{
			m_isEFF_ADD[i] = false;
		}

		// パーツアイコン取得
		m_iconMesh = new MeshRenderer[m_partslocator.Length];
		for (int i = 0; i < m_iconMesh.Length; i++) 
		{
			m_iconMesh[i] = m_partslocator[i].GetComponentInChildren<MeshRenderer>();
		}

		// Keeps the animator paused until Update has built the model and sets the speed to 1, so
		// the time-based steps wait for the model.
		m_developAnimator.speed = 0.0f;

		// 光の成長オブジェクト
		GameObject lgObj = Resources.Load<GameObject>("Prefabs/Light_Dummy");
		// A zero-scale instance of Light_Dummy supplies one material for every mesh under the
		// light-grow mesh's parent. If any lookup fails, the existing materials stay.
		if (lgObj != null) 
		{
			GameObject dummy = (GameObject)GameObject.Instantiate(lgObj);
			if (dummy != null)
			{
				dummy.transform.localScale = Vector3.zero;
				MeshRenderer mesh = dummy.GetComponentInChildren<MeshRenderer>();
				if (mesh != null)
				{
					Transform parent = m_lightGrowMesh[0].transform.parent;
					if (parent != null)
					{
						MeshRenderer[] powerUps = parent.GetComponentsInChildren<MeshRenderer>();
						if (powerUps != null)
						{
							foreach (MeshRenderer power in powerUps)
							{
								if (power != null)
								{
									power.material = mesh.sharedMaterial;
								}
							}
						}
					}
				}
			}
		}

		// The tint is saved before its alpha is forced to 1. The material is shared, so FadeOutEnd
		// writes the saved color back.
		Color originalColor = m_lightGrowMesh[0].sharedMaterial.GetColor("_TintColor");
		m_originalColor = originalColor;
		originalColor.a = 1.0f;
		m_lightGrowMesh[0].sharedMaterial.SetColor ("_TintColor", originalColor);
		m_lG_FadeOutCurrent = 0.0f;
		m_cont = 0;

		// 3Dモデルのscale値をsetする
		transform.localScale = new Vector3 (m_msScale, m_msScale, m_msScale);
		// Inverse scale, e.g. 1 / 10 = 0.1 on each axis.
		m_uirootPanel.transform.localScale = new Vector3 (1.0f / m_msScale, 1.0f / m_msScale, 1.0f / m_msScale);
		
		ScreenEffectScript.FadeInBegin(m_fadeDuration, this.gameObject, string.Empty);
		
		m_mainCamera.fieldOfView = 44.0f;
		for(int i = 0;i < m_developCompEff.Length;i++)
		{
			m_developCompEff[i].SetActive(false);
		}
	}

	// 実行後描画前
	void Update () 
	{
		if (m_developComp) 
		{
			if(m_currentDelay > m_developCompDelay)
			{
				m_currentDelay = 0.0f;
				m_developComp = false;
				SceneManager.Push(SceneNo.DevelopmentResults);
				ScreenEffectScript.FadeOutBegin(m_fadeDuration, this.gameObject, "FadeOutEnd");
			}
			else
			{
				m_currentDelay += Time.deltaTime;
			}
		}
		
		// One-time setup. It runs only when every requested icon has arrived, the model prefab is
		// resolved and no screen effect is active.
		if (!m_loadComp && !ScreenEffectScript.IsActive && m_iconTexture != null && m_iconTexture.Count >= m_iconTexMaxNum && m_resMSObj != null) 
		{
			m_iconTexMaxNum = 0;
			Create3DModel ();
			TextureInit();

			// Icon i goes to locator i in the order textures arrived. Locators without an icon are
			// hidden, which also stops CheckLocator spawning effects for them.
			for (int i = 0; i < m_iconMesh.Length; i++) 
			{
				if(m_iconTexture.Count > i)
				{
					m_iconMesh[i].sharedMaterial.mainTexture = m_iconTexture[i];
				}
				else
				{
					m_iconMesh[i].gameObject.SetActive(false);
				}
			}
			m_loadComp = true;
			m_developAnimator.speed = 1.0f;
			GssSiteServer.ForceDispShortLoadingIcon (false);
			LoadingManager.Ref.LoadingDisable();
			// Arms Text2AnimeEnd, so the end of the text animation starts the automatic
			// transition.
			m_skipflag = true;
			m_skipTap.SetActive(true);
			for(int i = 0;i < m_developCompEff.Length;i++)
			{
				m_developCompEff[i].SetActive(true);
			}
			CriSoundManager.PlayCommonSe("SE_DEMO_KAIHATSU");
			CriSoundManager.PushPlayingCommonSe();
		}

		// アニメーションの再生状況を取得
		float nTime = UtilityScript.AnimatorGetNormalizeTime(m_developAnimator, 0);
		// After one full pass of layer 0, the effect animation and text tween start once. On later
		// frames the else branch runs, so the light fade continues every frame.
		if (nTime > 1.0f && !m_animeEnd) 
		{
			m_developEffAnime.enabled = true;
			// 開発完了文字アニメーション
			m_text1Tw.duration = m_textDuration;
			m_text1Tw.enabled = true;
			m_animeEnd = true;
		}
		else if (nTime > 0.7f)
		{
			// ブロック光成長FadeOut
			this.LightGrowFadeOut ();
		}

		// The block reveal begins once the first light-grow object starts scaling up. If
		// TextureInit found no texture, no blocks change and no locator effects spawn.
		if (m_lightGrow [0].localScale.y > 0.003f && m_texture != null) 
		{
			// 色変える
			bool flag = false;
			this.ChangeColor (flag);
			
			// ロケーターとの距離を測って、エフェクトを出す
			this.CheckLocator();
		}

		//カメラ位置変更
		CameraChange();

	}
	/// <summary>
	/// Fade-out end for a tap: stops the SE pushed in Update, then runs the normal teardown.
	/// </summary>
	void CancelFadeOut()
	{
		CriSoundManager.StopPushedCommonSe();
		//暗転処理を終了
		FadeOutEnd();
	}
	/// <summary>
	/// Teardown: restores the tint saved in Start, clears the static icon list and model prefab,
	/// destroys the loader object and then the scene.
	/// </summary>
	void FadeOutEnd()
	{
		//テクスチャの色を元に戻す
		m_lightGrowMesh[0].sharedMaterial.SetColor ("_TintColor", m_originalColor);

		// ローディングを終了
		GssSiteServer.ForceDispShortLoadingIcon (false);
		
		// メモリ解放
		m_iconTexture.Clear ();
		m_iconTexture = null;
		m_resMSObj = null;
		Destroy (m_loadmsObj);
		
		SceneManager.CurrentSceneDestroy();
	}

	// 3Dモデル生成
	private void Create3DModel()
	{
		GameObject obj = GameObject.Instantiate (m_resMSObj) as GameObject;
		obj.transform.parent = m_msPos;
		// The uniform scale comes from a constant-table entry offset by StorageData.GetMSSize for
		// the current unit.
		float scale = CsvbManager.ActionConstData [288 + StorageData.GetMSSize (m_ms_mstID)].m_valueF;
		obj.transform.localScale = new Vector3(scale,scale,scale);
		obj.transform.localRotation = Quaternion.Euler(0,0,0);
		obj.transform.localPosition = Vector3.zero;

		m_modelObj = obj;
		m_mainCamera.fieldOfView = 44.0f;
	}

	// 色を変える準備
	private void TextureInit()
	{
		// Only the first material with a main texture is prepared, on the first skinned mesh that
		// has one. The break and the m_texture check end the search, and GetPixels needs that
		// texture to be readable.
		SkinnedMeshRenderer[] smesh = m_modelObj.GetComponentsInChildren<SkinnedMeshRenderer> ();

		for (int i = 0; i < smesh.Length; i++) 
		{
			if (m_texture != null)
			{
				break;
			}
			Material[] materials = smesh[i].materials;

			for (int k = 0; k < materials.Length; k++) 
			{
				Texture2D tex2D = (Texture2D)materials[k].mainTexture;

				if(null == tex2D)
				{
					continue;
				}

				// テクスチャコピー
				m_texture = new Texture2D(tex2D.width, tex2D.height, TextureFormat.RGB24, false);	// カラー変更用
				m_trueTexture = new Texture2D(tex2D.width, tex2D.height, TextureFormat.RGB24, false);	// 元の色保持

				Color[] pixels = new Color[tex2D.width*tex2D.height];
				Color[] nomalPixels = tex2D.GetPixels(0, 0, tex2D.width, tex2D.height);
				m_trueTexture.SetPixels(0, 0, tex2D.width, tex2D.height, nomalPixels);
				m_trueTexture.Apply();
				
				// ブラックでテクスチャを上書き
				for (int j = 0; j < pixels.Length; j++) 
				{
					pixels[j] = Color.black;
				}
				
				// 分割数セット
				m_blockX = (int)((float)tex2D.width / (float)m_blockNum);
				m_blockY = (int)((float)tex2D.height / (float)m_blockNum);
				
				
				// ブロック分割
				m_blockPosList = new BlockPos[m_blockNum * m_blockNum];
				m_blockStateList = new BlockState[m_blockPosList.Length];
				m_blockStateTime = new float[m_blockStateList.Length];
				int x = 0;
				int y = 0;
				
				// Blocks are numbered row by row: with 32 per side, index 33 is (1,1).
				for (int j = 0; j < m_blockPosList.Length; j++) {
					m_blockPosList [j] = new BlockPos ();
					m_blockPosList [j].m_x = x;
					m_blockPosList [j].m_y = y;
					x++;
					if (x >= m_blockNum) {
						x = 0;
						y++;
					}
					m_blockStateList [j] = BlockState.None;
					m_blockStateList [j] = BlockState.None;
					m_blockStateTime [j] = 0.0f;
				}

				// リストシャッフル
				System.Random rng = new System.Random();
				int n = m_blockPosList.Length;
				while (n > 1) {
					n--;
					int r = rng.Next(n + 1);
					int valueX = m_blockPosList[r].m_x;
					int valueY = m_blockPosList[r].m_y;
					m_blockPosList[r].m_x = m_blockPosList[n].m_x;
					m_blockPosList[r].m_y = m_blockPosList[n].m_y;
					m_blockPosList[n].m_x = valueX;
					m_blockPosList[n].m_y = valueY;
				}

				materials[k].mainTexture = m_texture;

				m_texture.SetPixels(0, 0, tex2D.width, tex2D.height, pixels);
				m_texture.Apply();

				break;
			}
		}
		
		// 分割数分加算
		m_oneBlcokTime = m_textureChangeTime / (m_blockNum * m_blockNum);
	}
	
	

	float m_currentChangeTime;
	float m_oneBlcokTime;

	// 色を変えていく
	private void ChangeColor(bool flag)
	{

		m_currentChangeTime += Time.deltaTime;
		
		// Example: 0.0167 s gathered with a 0.0034 s interval starts 4 blocks. The reset below
		// discards the remaining 0.0031 s.
		int changeNum = (int)(m_currentChangeTime / m_oneBlcokTime);

		if ( changeNum > 0 ) {

			for (int j = 0; j < changeNum; j++) 
			{
				// After the last block, calls only keep animating blocks already in flight.
				if( m_cont < m_blockPosList.Length )
				{
					m_blockStateList[m_cont] = BlockState.Emitting;
					m_cont++;
				}
				else
				{
					break;
				}
			}
			m_currentChangeTime = 0;

		}

		this.TextureSetPixel ();
	}

	float m_colorCTime = 0.0f;
	/// <summary>
	/// Moves each block through None → Emitting → Nomal → None by frame time, then uploads the
	/// texture once with Apply.
	/// </summary>
	private void TextureSetPixel()
	{
		for (int i = 0; i < m_blockStateList.Length; i++) 
		{
			switch(m_blockStateList[i])
			{
			case BlockState.None:
				break;
			case BlockState.Emitting:
				{
					// Blends the pixels shown last frame toward m_emittingColor by elapsed /
					// m_emittingTime, so each frame closes a growing share of the remaining gap.
					Color[] colors = new Color[m_blockX * m_blockY];
					Color[] nomalColors = m_texture.GetPixels(m_blockPosList[i].m_x * m_blockX, m_blockPosList[i].m_y * m_blockY, m_blockX, m_blockY);
					
					for (int j = 0; j < colors.Length; j++) 
					{
						if( m_blockStateTime[i] > m_emittingTime )
						{
							colors[j] = m_emittingColor;
						}
						else
						{
							colors[j].r = Mathf.Lerp(nomalColors[j].r, m_emittingColor.r , m_blockStateTime[i] / m_emittingTime);
							colors[j].g = Mathf.Lerp(nomalColors[j].g, m_emittingColor.g , m_blockStateTime[i] / m_emittingTime);
							colors[j].b = Mathf.Lerp(nomalColors[j].b, m_emittingColor.b , m_blockStateTime[i] / m_emittingTime);
						}
					}
					m_texture.SetPixels(m_blockPosList[i].m_x * m_blockX, m_blockPosList[i].m_y * m_blockY, m_blockX, m_blockY, colors);
					
					if (m_blockStateTime[i] > m_emittingTime)
					{
						m_blockStateList[i] = BlockState.Nomal;
						m_blockStateTime[i] = 0.0f;
					}
					else
					{
						m_blockStateTime[i] += Time.deltaTime;
					}

					break;
				}
			case BlockState.Nomal:
				{
					// Blends the shown pixels back toward the saved original. Once elapsed reaches
					// m_emittingEndTime, the original pixels are written unchanged, and once it is
					// exceeded the block returns to None.
					Color[] trueColors = m_trueTexture.GetPixels(m_blockPosList[i].m_x * m_blockX, m_blockPosList[i].m_y * m_blockY, m_blockX, m_blockY);
					Color[] nomalColors = m_texture.GetPixels(m_blockPosList[i].m_x * m_blockX, m_blockPosList[i].m_y * m_blockY, m_blockX, m_blockY);
					
					for (int j = 0; j < trueColors.Length; j++) 
					{
						if (m_blockStateTime[i] < m_emittingEndTime)
						{
							trueColors[j].r = Mathf.Lerp(nomalColors[j].r, trueColors[j].r , m_blockStateTime[i] / m_emittingEndTime);
							trueColors[j].g = Mathf.Lerp(nomalColors[j].g, trueColors[j].g , m_blockStateTime[i] / m_emittingEndTime);
							trueColors[j].b = Mathf.Lerp(nomalColors[j].b, trueColors[j].b , m_blockStateTime[i] / m_emittingEndTime);
						}
					}
					m_texture.SetPixels(m_blockPosList[i].m_x * m_blockX, m_blockPosList[i].m_y * m_blockY, m_blockX, m_blockY, trueColors);

					if (m_blockStateTime[i] > m_emittingEndTime)
					{
						m_blockStateList[i] = BlockState.None;
						m_blockStateTime[i] = 0.0f;
					}
					else
					{
						m_blockStateTime[i] += Time.deltaTime;
					}
					
					break;
				}
			}
		}
		// Without this upload, the pixel writes would not appear on the model.
		m_texture.Apply ();
	}

	// 生成されたブロックがロケーターと一定距離になったらエフェクトを表示
	bool[] m_isEFF_ADD;
	/// <summary>
	/// Spawns one glow the first time a locator's local Y scale is 0.8 or less while its icon mesh
	/// is active. m_isEFF_ADD allows each locator only one spawn.
	/// </summary>
	private void CheckLocator()
	{
		for (int i = 0; i < m_partslocator.Length; i++) 
		{
			if (m_isEFF_ADD [i] == false) 
			{

				if (m_partslocator [i].transform.localScale.y <= 0.8f && m_iconMesh [i].gameObject.activeSelf) 
				{
					m_isEFF_ADD [i] = true;
					
					// 光り
					GameObject obj = GameObject.Instantiate (m_partEFFPrefab) as GameObject;
					// Placed as a sibling of the locator at its local position, so the locator's
					// own scale does not shrink it.
					obj.transform.parent = m_partslocator [i].transform.parent;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					obj.transform.localRotation = Quaternion.Euler(0,0,0);
					obj.transform.localPosition = m_partslocator [i].transform.localPosition;
					
					// 生成された光オブジェクトにロケーターのマテリアルをセット
					MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer> ();
					foreach (MeshRenderer mesh in renderers) 
					{
						mesh.material = m_iconMesh [i].sharedMaterial;
					}

				}

			}
		}
	}


	// 光の終了処理
	private void LightGrowFadeOut()
	{
		Color originalColor = m_lightGrowMesh[0].sharedMaterial.GetColor("_TintColor");
		// Alpha drops by 0.01 per frame rather than per second: from 1.0 it takes 100 frames,
		// about 1.7 s at 60 fps.
		originalColor.a -= 0.01f; // 0 < ------ < 1
		m_lightGrowMesh [0].sharedMaterial.SetColor ("_TintColor", originalColor);
	}

	// 開発パーツのテクスチャ
	private static List<string> m_fileNameList = null;
	/// <summary>
	/// Queues one part icon: raises the expected count, records the bundle name and starts the
	/// download. LoadUnitTexture does the same with the unit thumbnail name.
	/// </summary>
	public static void LoadPartsTexture(int mstID)
	{
		m_iconTexMaxNum++;

		if (m_fileNameList == null) 
		{
			m_fileNameList = new List<string>();
		}

		string fileName = StorageData.GetDevpsThumbnailName (mstID);
		m_fileNameList.Add (fileName);
		AssetBundleManagerScript.StartDownLoad(fileName, OnFinishedLoad, true);
	}
	
	public static void LoadUnitTexture(int mstID)
	{
		m_iconTexMaxNum++;

		if (m_fileNameList == null) 
		{
			m_fileNameList = new List<string>();
		}
		
		string fileName = StorageData.GetMsmThumbnailName (mstID);
		m_fileNameList.Add (fileName);
		AssetBundleManagerScript.StartDownLoad(fileName, OnFinishedLoad, true);
	}


	/// <summary>
	/// Each callback takes one texture: the first pending name found in the cache is added to
	/// m_iconTexture and removed. If no pending name is cached, the dialog names the last one.
	/// </summary>
	public static void OnFinishedLoad()
	{
		if (m_iconTexture == null) 
		{
			m_iconTexture = new List<Texture>();
		}

		for (int i = 0; i < m_fileNameList.Count; i++) 
		{
			Texture tex = AssetBundleManagerScript.GetAssetFromCache<Texture> (m_fileNameList [i]);
			if (tex != null) 
			{
				m_iconTexture.Add (tex);	
				// Removing inside the loop works only because the break follows at once.
				m_fileNameList.RemoveAt(i);
				break;
			}

			// ここに到達したらテクスチャの取得に失敗しているので、エラーを表示して中止
			if (i == m_fileNameList.Count - 1)
			{
				ErrorDialog(m_fileNameList[i]);
			}
		}
	}
	
	public static void LoadModel(int ms_mstid)
	{
		// The id stays static because OnFinishedLoadResource2 and Create3DModel read it again.
		m_ms_mstID = ms_mstid;

		int csvbNo = CsvbManager.GetUnitCsvbNo(m_ms_mstID);
		
		// リソース読み込みスタート
		if (m_loadmsObj == null) 
		{
			m_loadmsObj = new GameObject ("LoadMSObj");
			m_loadmsObj.AddComponent<AssetBundleMsmPrefab>();
		}
		
		UnitParameter csvb = CsvbManager.UnitParam[csvbNo];
		
		AssetBundleMsmPrefab.LoadStart (m_loadmsObj, csvb.GetModelName (), OnFinishedLoadResource2, true);

	}
	
	private static void OnFinishedLoadResource2()
	{
		int csvbNo = CsvbManager.GetUnitCsvbNo(m_ms_mstID);
		UnitParameter csvb = CsvbManager.UnitParam[csvbNo];

		m_resMSObj = AssetBundleMsmPrefab.GetResource (csvb.GetModelName ());
		
		// On failure m_resMSObj stays null, so Update never starts the cutscene.
		if (m_resMSObj == null) 
		{
			ErrorDialog (csvb.GetModelName ());
		}
	}
	
	private static void ErrorDialog(string acbName)
	{
		CommonMessageDialogScript.Ref.OpenSystemErrorDialog (5, string.Empty);
		Debug.LogError ("アセットバンドルの通信に失敗:" + acbName);
	}

	private void Text2AnimeStart()
	{
		// 開発完了文字の表示変更アニメーション
		m_text2TwScale.duration = m_textDuration;
		m_text2TwAlpha.duration = m_textDuration;
		m_text2TwScale.enabled = true;
		m_text2TwAlpha.enabled = true;
	}
	private void Text2AnimeEnd()
	{
		// m_skipflag is set when loading completes and cleared here, so the transition is armed
		// only once.
		if(m_skipflag)
		{m_developComp = true;}
		m_skipflag = false;
	}
	public void NextTouch()
	{
		// Before loading completes a tap does nothing. After that it pushes the results scene at
		// once and ends the fade in CancelFadeOut.
		if(m_loadComp)
		{
			m_currentDelay = 0.0f;
			m_developComp = false;
			SceneManager.Push(SceneNo.DevelopmentResults);
			ScreenEffectScript.FadeOutBegin(m_fadeDuration, this.gameObject, "CancelFadeOut");
		}
	}
	
	// スキップボタン
	void OnSkipButton()
	{
		// Unlike NextTouch, this does not check m_loadComp, and its fade-out ends in FadeOutEnd
		// without stopping the pushed SE.
		m_skipButton.gameObject.SetActive(false);
		m_currentDelay = 0.0f;
		m_developComp = false;
		SceneManager.Push(SceneNo.DevelopmentResults);
		ScreenEffectScript.FadeOutBegin(m_fadeDuration, this.gameObject, "FadeOutEnd");
	}
	void CameraChange()
	{
		float nTime = UtilityScript.AnimatorGetNormalizeTime(m_developAnimator, 0);
		// Before 0.35 the camera keeps its current parent. It uses anchor 1 between 0.35 and 0.62
		// and anchor 2 from 0.62 on.
		if(nTime > 0.35f && nTime < 0.62f)
		{
			m_mainCamera.transform.parent = m_cameraPosList[1];
		}
		else if(nTime >= 0.62f)
		{
			m_mainCamera.transform.parent = m_cameraPosList[2];
		}
		// Reset every frame, so the camera snaps to whichever anchor it is under.
		m_mainCamera.transform.localPosition = new Vector3(0f,0f,0.025f);
		m_mainCamera.transform.localRotation = Quaternion.Euler(0f,-90f,0f);
		m_mainCamera.transform.localScale = Vector3.one;
	}
	//全ての素材を使用して開発するパーツの情報
	public class UseParts
	{
		public int m_mstID;
		public int m_num;
	}
	public class BlockPos
	{
		public int m_x;
		public int m_y;
	};

	/// <summary>
	/// None means untouched or finished, Emitting means moving toward the emitting color, and Nomal
	/// means fading back to the original pixels.
	/// </summary>
	public enum BlockState
	{
		None		= 0,
		Emitting	= 1,
		Nomal		= 2,
	};
	
	private UICharaSet m_charaSet;
	private GameObject m_modelObj; 		// 3Dモデル
	
	/// <summary>
	/// Index i here matches index i in the time and state arrays.
	/// </summary>
	private BlockPos[] m_blockPosList;	// ブロックリスト
	private float[] m_blockStateTime;	// ブロック時間リスト
	private BlockState[] m_blockStateList;	// ブロック発光状態リスト
	
	private MeshRenderer[] m_iconMesh;

	bool m_skipflag = false;

	private static GssSiteSystem.GameConnectProt.s_ms_base_param m_developmsparam;

	private Color m_originalColor;
	
	private CriAtomExPlayback m_demoSePlayback;

}
