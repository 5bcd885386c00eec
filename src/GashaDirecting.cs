/*
 * Runs the capsule-machine draw sequence for either one result or a batch, choosing the model set
 * by StorageData.m_gashaResult.m_gashaDataNum. Start wires up the model, camera and UI and fades
 * in; the fade callback starts the animator and the GashaState machine in Update, which loads
 * result textures while the animation plays to a pause point. Once both the load and the pause are
 * done, the knob button is enabled. Pressing it resumes the animation, which drives camera cuts
 * and white flashes until it ends or is skipped, and both paths end in GashaGetStart showing
 * m_gashaGetPlay.
 */
using UnityEngine;

public class GashaDirecting : MonoBehaviour
{
	public enum GashaState
	{
		Unknown = -1,
		GashaTexLoad,
		GashaTexLoadWait,
		GashaTexLoadFinish,
		GashaExec,
		GashaExecWait,
		GashaExecFinish,
	}
	/// <summary>
	/// Unknown means idle: Update's switch ignores it, so nothing runs before GashaFadeInEnd sets
	/// GashaTexLoad, and returning here after GashaExecFinish makes that step run once.
	/// </summary>
	GashaState m_GashaState = GashaState.Unknown;


	/// <summary>
	/// Values are used as indices into m_capColors, so the colored prefabs must be ordered Green 0,
	/// Silver 1, Purple 2, Gold 3.
	/// </summary>
	public enum GashaCapsuleColor
	{
		Unknown = -1,
		CapsuleColor_Green,
		CapsuleColor_Silver,
		CapsuleColor_Purple,
		CapsuleColor_Gold,
	}
	
	public enum GashaRarity
	{
		Unknown = -1,
		
		GashaRarity_N = 1,
		GashaRarity_NPlus,
		
		GashaRarity_R = 3,
		GashaRarity_RPlus,
		GashaRarity_RPlusPlus,
		
		GashaRarity_SR = 6,
		GashaRarity_SRPlus,
		GashaRarity_SRPlusPlus,
		
		GashaRarity_UR = 9,
		GashaRarity_URPlus,
		GashaRarity_URPlusPlus,
		
		GashaRarity_LR = 12,
		GashaRarity_LRPlus,
		GashaRarity_LRPlusPlus,
	}
	
	public GameObject m_gashaRootObj;
	public GameObject m_gasha10RootObj;
	
	public Camera m_mainCamera;
	
	public Animator m_gashaAnimator;
	public Animator m_gasha10Animator;
	
	public Transform[] m_cameraPosList;
	public Transform[] m_cameraPos10List;
	
	public GameObject[] m_capsuleHalf;
	public GameObject[] m_capsuleHalf10;
	
	public GameObject[] m_capColors;
	
	public SKIPButton m_skipButton;
	public GameObject m_skipTouch;
	
	public GameObject m_touchText;
	public UIButton m_knobButton;

	public GameObject m_fadeMask;
	public TweenAlpha m_flashMask;
	public GashaGetPlay m_gashaGetPlay;

	/// <summary>
	/// Duration used by both the fade-out and the fade-in of the skip path.
	/// </summary>
	public float m_fadeOutSpeed = 0.3f;
	
	/// <summary>
	/// Point at either the single or the batch set chosen in Start; later methods read these rather
	/// than the per-set fields.
	/// </summary>
	private Animator m_checkAnimator;
	private Transform[] m_checkCameraPos;
	private GameObject[] m_checkCapsule;

	/// <summary>
	/// Set once the animation passes its end or skip is pressed; it stops the pause and flash
	/// checks in Update.
	/// </summary>
	private bool m_animeEnd = false;
	/// <summary>
	/// Set by the knob press so the pause at 0.1 does not fire again after the animation resumes.
	/// </summary>
	private bool m_turnTheKnob = false;
	/// <summary>
	/// Set when the animation reaches its pause point; GashaTexLoadFinish waits for it, so the knob
	/// is offered only after both load and pause.
	/// </summary>
	private bool m_isFadeAnimEnd = false;

	int m_modelLayerNo = 0;

	/// <summary>
	/// Scans every transform under gasha_01, moving each to the model layer, storing camera anchors
	/// by a two-digit index and collecting capsule halves. For j = 1 the format yields "01", so a
	/// child whose name contains camera_01 fills slot 1; anchor meshes are hidden because only
	/// their transforms are used.
	/// </summary>
	void GashaPrefabSetUp()
	{
		m_gashaRootObj = transform.FindChild("gasha_01").gameObject;
		
		if(m_gashaRootObj != null)
		{
			m_gashaAnimator = m_gashaRootObj.GetComponent<Animator>();
			Transform[] allChildrenTrans = m_gashaRootObj.GetComponentsInChildren<Transform>();
			
			// m_capsuleHalf must already hold at least as many slots as there are capsule_col
			// nodes, since each match writes the next slot.
			int capCount = 0;
			for(int i=0; i<allChildrenTrans.Length; ++i)
			{
				allChildrenTrans[i].gameObject.layer = m_modelLayerNo;
				if(allChildrenTrans[i].name.Contains("camera_"))
				{
					for(int j=0; j<m_cameraPosList.Length; ++j)
					{
						string tgName = string.Format("{0, 0:00}", j);
						if(allChildrenTrans[i].name.Contains("camera_"+tgName) == true)
						{
							m_cameraPosList[j] = allChildrenTrans[i];
							
							MeshRenderer[] trs = m_cameraPosList[j].GetComponentsInChildren<MeshRenderer>();
							if(trs != null)
							{
								for(int k=0; k<trs.Length; ++k)
								{
									trs[k].enabled = false;
								}
							}
						}
					}
				}
				else
				if(allChildrenTrans[i].name.Contains("capsule_col"))
				{
					// The first child of each capsule_col node is the half that SetCapsuleColor
					// later hides and replaces.
					m_capsuleHalf[capCount] = allChildrenTrans[i].GetChild(0).gameObject;
					capCount++;
				}
			}
		}
	}

	/// <summary>
	/// Same scan for gasha_10, but anchor names use the plain index, e.g. camera_3 for slot 3, and
	/// a capsule node also supplies the colored prefabs.
	/// </summary>
	void Gasha10PrefabSetUp()
	{
		m_gasha10RootObj = transform.FindChild("gasha_10").gameObject;
		
		if(m_gasha10RootObj != null)
		{
			m_gasha10Animator = m_gasha10RootObj.GetComponent<Animator>();
			Transform[] allChildrenTrans = m_gasha10RootObj.GetComponentsInChildren<Transform>();

			int capCount = 0;
			for(int i=0; i<allChildrenTrans.Length; ++i)
			{
				allChildrenTrans[i].gameObject.layer = m_modelLayerNo;
				if(allChildrenTrans[i].name.Contains("camera_"))
				{
					for(int j=0; j<m_cameraPos10List.Length; ++j)
					{
						if(allChildrenTrans[i].name.Contains("camera_"+j) == true)
						{
							m_cameraPos10List[j] = allChildrenTrans[i];
							
							MeshRenderer[] trs = m_cameraPos10List[j].GetComponentsInChildren<MeshRenderer>();
							if(trs != null)
							{
								for(int k=0; k<trs.Length; ++k)
								{
									trs[k].enabled = false;
								}
							}
						}
					}
				}
				else
				if(allChildrenTrans[i].name.Contains("capsule_col"))
				{
					m_capsuleHalf10[capCount] = allChildrenTrans[i].GetChild(0).gameObject;
					capCount++;
				}
				else
				if(allChildrenTrans[i].name.Contains("capsule"))
				{
					// Reached only after the capsule_col test, since that name also contains
					// capsule; any other matching node rebuilds m_capColors from its children in
					// order, which must follow GashaCapsuleColor.
					m_capColors = new GameObject[allChildrenTrans[i].childCount];
					for(int j=0; j<m_capColors.Length; ++j)
					{
						m_capColors[j] = allChildrenTrans[i].GetChild(j).gameObject;
					}
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		// Must be resolved before the setup scans, which assign this layer to every model
		// transform.
		m_modelLayerNo = LayerMask.NameToLayer("Model");

		// The scans run only for roots not already assigned.
		if(m_gasha10RootObj == null)
		{
			Gasha10PrefabSetUp();
		}
		if(m_gashaRootObj == null)
		{
			GashaPrefabSetUp();
		}

		// A count of 1 selects the single model; any other count selects the batch model.
		if(StorageData.m_gashaResult.m_gashaDataNum == 1)
		{
			m_gashaRootObj.SetActive(true);
			m_gasha10RootObj.SetActive(false);

			m_checkAnimator = m_gashaAnimator;
			m_checkCameraPos = m_cameraPosList;
			m_checkCapsule = m_capsuleHalf;
		}
		else
		{
			m_gashaRootObj.SetActive(false);
			m_gasha10RootObj.SetActive(true);
			
			m_checkAnimator = m_gasha10Animator;
			m_checkCameraPos = m_cameraPos10List;
			m_checkCapsule = m_capsuleHalf10;
		}


		// Held still until the fade-in ends; GashaFadeInEnd sets the speed back to 1.
		m_checkAnimator.speed = 0.0f;

		// Start at anchor 0; CameraChange moves to anchors 1 and 2 as the animation advances.
		m_mainCamera.transform.parent = m_checkCameraPos[0];
		m_mainCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_mainCamera.transform.localRotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		m_mainCamera.transform.localScale = Vector3.one;

		m_fadeMask.SetActive(false);
		m_flashMask.gameObject.SetActive(true);

		m_gashaGetPlay.gameObject.SetActive(false);

		m_skipButton.ButtonCallBack = OnSkipButton;
		m_skipButton.gameObject.SetActive(false);

		m_skipTouch.SetActive(false);

		m_touchText.SetActive(false);

		EventDelegate.Set(m_knobButton.onClick, OnKnobButton);
		m_knobButton.enabled = false;

		// Needs m_checkCapsule, so it must follow the set selection above.
		SetCapsuleColor();
		
		m_isFadeAnimEnd  = false;

		ScreenEffectScript.FadeInBegin(0.3f, gameObject, "GashaFadeInEnd");
	}

	/// <summary>
	/// Callback named in FadeInBegin; it starts the animation and hands the texture load to Update
	/// by setting GashaTexLoad.
	/// </summary>
	void GashaFadeInEnd()
	{

		m_checkAnimator.speed = 1.0f;
		if(StorageData.m_gashaResult.m_gashaDataNum == 1)
		{
			CriSoundManager.PlayCommonSe("SE_DEMO_GASYA_A_1");
		}
		else
		{
			CriSoundManager.PlayCommonSe("SE_DEMO_GASYA_B_1");
		}
		m_GashaState = GashaState.GashaTexLoad;
	}

	// Update is called once per frame
	void Update ()
	{
		if( m_animeEnd == false)
		{
			// Normalized time above 1.0 means the pass has finished; FlashProcess below still runs
			// in this same frame, so its past-the-end branch fires once on this path.
			if( UtilityScript.AnimatorGetNormalizeTime(m_checkAnimator, 0)>1.0f &&
				m_animeEnd == false)
			{
				m_skipTouch.SetActive(false);

				m_animeEnd = true;
			}

			// The first time the animation passes 0.1 before the knob is pressed, it is paused
			// there; the speed check keeps this from firing again while paused.
			if(m_turnTheKnob == false && 
			   UtilityScript.AnimatorGetNormalizeTime(m_checkAnimator, 0)>0.1f && 
			   m_checkAnimator.speed > 0.0f)
			{
				m_checkAnimator.speed = 0.0f;
				m_isFadeAnimEnd  = true;

				if( m_GashaState != GashaState.GashaTexLoadWait )	//テクスチャロードが終了してフェイドが終了した場合は、次の処理を実行する
				{
					m_GashaState = GashaState.GashaExecWait;
				}
				else	//テクスチャロードが終了していない場合は、ロード中のアイコンを表示しておく
				{
					GssSiteServer.ForceDispShortLoadingIcon(true);
				}
			}

			FlashProcess();
		}

		CameraChange();


		// Per-frame steps: start the load once, wait for GashaGetTexLoadEnd, wait for the pause,
		// spend one frame in GashaExecWait, then enable the knob in GashaExecFinish.
		switch( m_GashaState )
		{
		case GashaState.GashaTexLoad:
			GashaGetTexLoadBegin();

			m_GashaState = GashaState.GashaTexLoadWait;
			break;
		case GashaState.GashaTexLoadWait:
			break;
		case GashaState.GashaTexLoadFinish:
			if( m_isFadeAnimEnd == true )
			{
				m_GashaState = GashaState.GashaExecWait;
			}
			break;
		case GashaState.GashaExecWait:

			m_GashaState = GashaState.GashaExecFinish;
			break;
		case GashaState.GashaExecFinish:
			GssSiteServer.ForceDispShortLoadingIcon(false);
			LoadingManager.Ref.LoadingDisable();
			m_touchText.SetActive(true);
			m_knobButton.enabled = true;
			m_GashaState = GashaState.Unknown;
			break;
		}
	}

	void FadeOutEnd()
	{
	}

	//　スク天用カメラ切り替え
	void CameraChange()
	{
		// For one result, normalized time 0.27 to 0.54 uses anchor 1 and 0.54 onward anchor 2; the
		// batch branch cuts at 0.37 and 0.60. Before the first cut, the parent stays at anchor 0
		// from Start.
		if(StorageData.m_gashaResult.m_gashaDataNum == 1)
		{
			float aniTime = UtilityScript.AnimatorGetNormalizeTime(m_checkAnimator, 0);
			
			if(aniTime > 0.27f && aniTime < 0.54f)
			{
				m_mainCamera.transform.parent = m_checkCameraPos[1];
			}
			else
			{
				AnimatorStateInfo stateInfo = m_checkAnimator.GetCurrentAnimatorStateInfo(0);
				if(stateInfo.normalizedTime >= 0.54f)
				{
					m_mainCamera.transform.parent = m_checkCameraPos[2];
				}
			}
		}
		else
		{
			AnimatorStateInfo stateInfo = m_checkAnimator.GetCurrentAnimatorStateInfo(0);
			if(stateInfo.normalizedTime > 0.37f && stateInfo.normalizedTime < 0.60f)
			{
				m_mainCamera.transform.parent = m_checkCameraPos[1];
			}
			else
			if(m_checkAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.60f)
			{
				m_mainCamera.transform.parent = m_checkCameraPos[2];
			}
		}

		
		// Changing the parent keeps the world pose, so the local pose is reset every frame to snap
		// the camera onto the current anchor, turned 270 degrees about Y.
		m_mainCamera.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_mainCamera.transform.localRotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
		m_mainCamera.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// For one result, normalized time 0.85 to 0.91 targets flash alpha 0.6 and 0.91 to 1.0 targets
	/// 0.3; the batch uses 0.89 and 0.95. Each frame in a window restarts the tween from its
	/// current value, so the alpha eases toward the target. Past 1.0 it starts a transparent black
	/// color change whose callback is GashaGetStart.
	/// </summary>
	void FlashProcess()
	{
		Color flashColor = Color.white;
		bool isFlash = false;

		float aniTime = UtilityScript.AnimatorGetNormalizeTime(m_checkAnimator, 0);
		
		if(StorageData.m_gashaResult.m_gashaDataNum == 1)
		{
			if(aniTime>1.0f)
			{
				flashColor = Color.black;
				flashColor.a = 0.0f;
				ScreenEffectScript.ToColorBegin(flashColor, 0.01f, gameObject, "GashaGetStart");
			}
			else
			if(aniTime>0.91f)
			{
				flashColor.a = 0.3f;
				isFlash = true;
				m_flashMask.to = 0.3f;
				m_flashMask.from = m_flashMask.value;
			}
			else
			if(aniTime>0.85f)
			{
				flashColor.a = 0.6f;
				isFlash = true;
				m_flashMask.to = 0.6f;
				m_flashMask.from = m_flashMask.value;
			}
		}
		else
		{
			if(aniTime>1.0f)
			{
				flashColor = Color.black;
				flashColor.a = 0.0f;
				ScreenEffectScript.ToColorBegin(flashColor, 0.01f, gameObject, "GashaGetStart");
			}
			else
			if(aniTime>0.95f)
			{
				flashColor.a = 0.3f;
				isFlash = true;
				m_flashMask.to = 0.3f;
				m_flashMask.from = m_flashMask.value;
			}
			else
			if(aniTime>0.89f)
			{
				flashColor.a = 0.6f;
				isFlash = true;
				m_flashMask.to = 0.6f;
				m_flashMask.from = m_flashMask.value;
			}
		}

		if(isFlash == true)
		{
			m_flashMask.enabled = true;
			m_flashMask.ResetToBeginning();
		}
	}

	/// <summary>
	/// For each capsule half, clones the colored prefab picked by the matching result's rarity,
	/// places it at the half's local pose under the same parent, then hides the half. m_items needs
	/// at least as many entries as m_checkCapsule.
	/// </summary>
	void SetCapsuleColor()
	{
		for(int i=0; i<m_checkCapsule.Length; ++i)
		{
			GameObject colObj = Instantiate(m_capColors[RarityCheck(StorageData.m_gashaResult.m_items[i])]) as GameObject;
			colObj.transform.parent = m_checkCapsule[i].transform.parent;
			colObj.transform.localPosition = m_checkCapsule[i].transform.localPosition;
			colObj.transform.localScale = Vector3.one;
			colObj.transform.localRotation = m_checkCapsule[i].transform.localRotation;

			m_checkCapsule[i].SetActive(false);
		}
	}

	/// <summary>
	/// Reads the item's base rarity from its type's table and maps it to a GashaCapsuleColor index:
	/// 6 and up Gold, 4 or 5 Purple, 3 Silver, lower Green. For example, rarity 4 returns 2. A type
	/// outside the three cases keeps rarity 0 and gets Green.
	/// </summary>
	int RarityCheck(StorageData.GashaResultItem item)
	{
		int rarity = 0;

		switch(item.m_type)
		{
		case StorageData.ItemType.Msm:
			rarity =StorageData.m_msBaseParamDict[item.m_id].rarity ;
			break;
		case StorageData.ItemType.Pilot:
			rarity =StorageData.m_pilotBaseParamDict[item.m_id].rarity;
			break;
		case StorageData.ItemType.DevelopParts:
			rarity =StorageData.m_partBaseParamDict[item.m_id].rarity;
			break;
		}



		if(rarity >= 6) return (int)GashaCapsuleColor.CapsuleColor_Gold;
		if(rarity >= 4) return (int)GashaCapsuleColor.CapsuleColor_Purple;
		if(rarity >= 3) return (int)GashaCapsuleColor.CapsuleColor_Silver;
		
		return (int)GashaCapsuleColor.CapsuleColor_Green;
	}

	/// <summary>
	/// Resumes the paused animation; m_turnTheKnob stops Update from pausing it again, and the
	/// button is disabled and hidden so it acts once. The skip touch area is shown from here on.
	/// </summary>
	void OnKnobButton()
	{
		m_turnTheKnob = true;
		
		m_skipTouch.SetActive(true);

		m_touchText.SetActive(false);
		
		m_knobButton.enabled = false;
		
		m_checkAnimator.speed = 1.0f;

		m_knobButton.gameObject.SetActive(false);

		if(StorageData.m_gashaResult.m_gashaDataNum == 1)
		{
			CriSoundManager.PlayCommonSe("SE_DEMO_GASYA_A_2");
		}
		else
		{
			CriSoundManager.PlayCommonSe("SE_DEMO_GASYA_B_2");
		}
					//	スキップ処理中は再生、一時停止を行わないように
		CriSoundManager.PushPlayingCommonSe();

	}

	/// <summary>
	/// Setting m_animeEnd stops the pause and flash checks before the fade-out with a black color,
	/// which continues in SkipFadeOutEnd.
	/// </summary>
	public void OnSkipButton()
	{
		m_skipTouch.SetActive(false);
		m_animeEnd = true;

		Color fadeColor = Color.black;
		fadeColor.a = 0.0f;
		
		ScreenEffectScript.FadeSetColor(fadeColor);
		
		ScreenEffectScript.FadeOutBegin(m_fadeOutSpeed, gameObject, "SkipFadeOutEnd");
	}

	/// <summary>
	/// Jumps the animation to normalized time 1.0 while the screen is covered, so CameraChange
	/// settles on anchor 2, then fades back in.
	/// </summary>
	void SkipFadeOutEnd()
	{
		m_checkAnimator.Play("Take 001", 0, 1.0f);
		ScreenEffectScript.FadeInBegin(m_fadeOutSpeed, gameObject, "SkipFadeInEnd");

						//	スキップ処理中は再生、一時停止を行わないように
		CriSoundManager.StopPushedCommonSe();

	}

	void SkipFadeInEnd()
	{
		GashaGetStart();
	}

	/// <summary>
	/// Reached from both the natural end, through the color change in FlashProcess, and the skip
	/// path; it swaps the flash mask for the fade mask and activates the result display.
	/// </summary>
	void GashaGetStart()
	{
		//フェードが終わらないと音を止めないように。
		CriSoundManager.StopCommonSe();


		m_flashMask.gameObject.SetActive(false);
		m_fadeMask.SetActive(true);
		m_gashaGetPlay.gameObject.SetActive(true);
	}

	/// <summary>
	/// Loads textures for all result items while the animation plays; the callback only advances
	/// the state, and Update acts on it.
	/// </summary>
	private void GashaGetTexLoadBegin()
	{
		GashaGetPlay.LoadTexture(
			StorageData.m_gashaResult.m_items,
			GashaGetTexLoadEnd
			);
	}
	private void GashaGetTexLoadEnd()
	{
		m_GashaState = GashaState.GashaTexLoadFinish;
	}
}
