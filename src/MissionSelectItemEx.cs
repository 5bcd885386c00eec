/*
 * Shows a pop-up copy of a mission or story list entry. The copy follows that entry, copies its
 * background colour, scales up and slides down a sub-window with status, reward progress and, for
 * stories, an image loaded from an asset bundle. StartTrace opens it: the scale tween runs first,
 * and its finish handler reveals the sub status and starts the slide. EndTrace reverses this, and
 * its slide-finished handler clears the trace, calls m_finishCB and deactivates the object. Update
 * closes the pop-up by itself when the traced entry moves away from where it settled. Awake caches
 * colliders and widget colours that Init and RefreshColorWidgets restore later.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSelectItemEx : MissionSelectItem
{
	// アイテムを表示しない時にnullにしたいオブジェクトはここに追加
	public GameObject m_missionRoot;
	public GameObject m_storyRoot;

	/// <summary>
	/// DispSubStatus toggles both arrays together and resets the labels to white on every call.
	/// </summary>
	public UISprite [] m_subStatusSprite;
	public UILabel [] m_subStatusLabel;

	public UILabel m_missionLevelLabel;// ミッションのレベル
	public UILabel m_missionTimeLabel;// ミッションの制限時間
	public UILabel m_missionBonusLabel;// ミッションのボーナス数値

	public UILabel m_missionStageLabel;// ミッションのステージ
	/// <summary>
	/// The MissionStageText setter enables at most one of the two stage sprites, and story mode
	/// disables both.
	/// </summary>
	public UISprite m_missionGroundSprite;// ミッションのステージ
	public UISprite m_missionSpaceSprite;// ミッションのステージ

	public UILabel m_storyLabel;// ストーリーに表示するラベル

	public UISprite m_subBG;
	public UIButton m_subWindowButton;
	public BoxCollider m_subWindowCollider;

	public Transform m_traceItem;// 親として追従等のトレースを行うアイテム
	/// <summary>
	/// Fetched from the traced transform; StartTrace and every Update copy its background colour
	/// onto this item.
	/// </summary>
	public MissionSelectItem m_traceSelectItem;

	/// <summary>
	/// The scale tween runs 1.2 to 1.3 when opening and 1.3 to 1.2 when closing. The position tween
	/// moves the sub panel between y=150 and y=-80 at x=25.
	/// </summary>
	public TweenScale m_mainTweenScale;
	public TweenPosition m_subTweenPosition;

	public UIDragScrollView m_dragScrollView;

	public GameObject m_missionDetailsObject;
	public BoxCollider m_missionDetailsBoxCollider;

	public delegate void CallBack();
	/// <summary>
	/// Invoked once the closing slide finishes, just before the object is deactivated.
	/// </summary>
	public CallBack m_finishCB;// 終了時
	public CallBack m_buttonCB;// ボタン押下時

	private Vector3 m_startPos;
	/// <summary>
	/// Blocks a second EndTrace from starting while a close animation is already running.
	/// </summary>
	private bool m_isEndTracing;
		
	/// <summary>
	/// Counts time spent exactly on the traced position; below 0.1 m_startPos keeps following, and
	/// after that it is frozen.
	/// </summary>
	private float m_stayTime;

	// 非表示の場合、UIのAlphaが1になるので初期化時に非表示にさせたいGameObjectをここに登録
	public GameObject[] m_initActiveFalseObjects;

	/// <summary>
	/// Null until Awake runs, then holds a snapshot of every child widget's colour.
	/// </summary>
	private Dictionary<UIWidget, Color> m_widgetColorDict = null;

	public RewardIcon m_rewardIcon01;
	public RewardIcon m_rewardIcon02;
	public BoxCollider m_rewardIconCollider01;
	public BoxCollider m_rewardIconCollider02;
	public UILabel m_rewardProccessLabel;
		
	// コライダーをまとめて有効化/無効化できるように
	private BoxCollider[] m_colliderArray;
		
	/// <summary>
	/// The texture is cleared and reloaded only when the bundle name differs from
	/// m_storyAbFileName.
	/// </summary>
	public UITexture m_storyTexture;

	// ナレッジストーリー表示用のAB
	public AssetBundleTexture m_storyAB;
	// 今表示しているAB名
	private string m_storyAbFileName;

	/// <summary>
	/// GroundStage sets one label text and any other value sets the other; each sprite is enabled
	/// only for its own stage.
	/// </summary>
	public MissionSelectItem.Stage MissionStageText
	{
		set
		{
			m_missionStageLabel.text = (value == MissionSelectItem.Stage.GroundStage) ? "地上" : "宇宙";
			
			m_missionGroundSprite.enabled = (value == MissionSelectItem.Stage.GroundStage);
			m_missionSpaceSprite.enabled = (value == MissionSelectItem.Stage.SpaceStage);
		}
	}

	/// <summary>
	/// Passes the list's scroll view to the drag component, so dragging this overlay scrolls the
	/// list under it.
	/// </summary>
	public UIScrollView ScrollView
	{
		set
		{
			m_dragScrollView.scrollView = value;
		}
	}

	public void StartTrace(Transform trace)
	{
		m_traceItem = trace;
		m_traceSelectItem = trace.GetComponent<MissionSelectItem>();

		gameObject.SetActive(true);

		m_mainTweenScale.from = new Vector3(1.2f ,1.2f, 1.0f);
		m_mainTweenScale.to = new Vector3(1.3f ,1.3f, 1.0f);
		// ResetToBeginning comes before enabling, so the tween replays from 1.2 even after an
		// earlier close.
		m_mainTweenScale.ResetToBeginning();
		m_mainTweenScale.enabled = true;

		// EventDelegate.Set replaces any earlier finish handler on the scale tween. An unfinished
		// close handler set by EndTrace is cleared below. oneShot makes the panel slide in only once per open.
		EventDelegate.Set(m_mainTweenScale.onFinished ,() =>
		                  {
			DispSubStatus(true);
			m_subTweenPosition.enabled = true;
		}
		                  );
		m_mainTweenScale.onFinished[0].oneShot = true;

		m_subTweenPosition.onFinished.Clear();
		m_subTweenPosition.enabled = false;
		m_isEndTracing = false;
		// The panel is moved to its start point right away, so it doesn't show at its old place
		// until the slide begins.
		m_subTweenPosition.transform.localPosition = new Vector3(25 ,150, 0);
		m_subTweenPosition.from = new Vector3(25 ,150, 0);
		m_subTweenPosition.to = new Vector3(25 ,-80, 0);
		m_subTweenPosition.ResetToBeginning();

        // Snapping to the entry now means the first Update sees equal positions and starts
        // counting m_stayTime.
        transform.position = m_traceItem.position;
		m_backGroundSprite.color = m_traceSelectItem.m_backGroundSprite.color;

		// ミッションの詳細ボタン表示設定
		bool isMissionDetailsActive = (QuestSelection.GetSelectType == QuestSelection.SelectType.STORY)?false:true;
		m_missionDetailsObject.SetActive(isMissionDetailsActive);
		m_missionDetailsBoxCollider.enabled = isMissionDetailsActive;

		// Story layout: background 475x380 moved left by 24, collider 475x220 centred at y=80;
		// mission layout uses 398x200 and 398x120 at y=35.
		if (QuestSelection.GetSelectType == QuestSelection.SelectType.STORY)
		{
			// オフセット変更
			m_subBG.transform.localPosition = new Vector3(-24 ,0, 0);
			m_subBG.width = 475;
			m_subBG.height = 380;
			
			m_subWindowCollider.center = new Vector3(0 ,80 ,0);
			m_subWindowCollider.size = new Vector3(475 ,220 ,1);

			m_storyTexture.gameObject.SetActive(true);
		
			if (QuestSelection.Ref.CurrentStoryData != null)
			{
                // The ids are joined as text, so area_id 3 with story_id 12 gives "STORYSEL_312".
                var abFileName = "STORYSEL_" + QuestSelection.Ref.CurrentStoryData.area_id + QuestSelection.Ref.CurrentStoryData.story_id;
				if (m_storyAbFileName != abFileName)
				{
					// The old image is cleared first so it is not shown while the new bundle
					// loads.
					m_storyTexture.mainTexture = null;
					m_storyAbFileName = abFileName;
					m_storyAB.StartLoad(m_storyAbFileName);
				}
			}
		}
		else
		{
			m_subBG.transform.localPosition = new Vector3(0,0,0);
			m_subBG.width = 398;
			m_subBG.height = 200;

			m_subWindowCollider.center = new Vector3(0 ,35 ,0);
			m_subWindowCollider.size = new Vector3(398 ,120 ,1);

			m_storyTexture.gameObject.SetActive(false);
		}

		UpdateRewardIcon();
	}

	/// <summary>
	/// The scale tween is reset to shrink but stays off until the slide-up handler enables it, so
	/// the panel hides before the shrink starts.
	/// </summary>
	public void EndTrace()
	{
		// アニメーションしながら消す
		m_isEndTracing = true;
		m_subTweenPosition.from = new Vector3(25 ,-80, 0);
		m_subTweenPosition.to = new Vector3(25 ,150, 0);
		m_subTweenPosition.ResetToBeginning();
		m_subTweenPosition.enabled = true;
		EventDelegate.Set(m_subTweenPosition.onFinished ,() =>
		                  {
			m_mainTweenScale.enabled = true;
			m_traceItem = null;

			if (m_finishCB != null)
			{
				m_finishCB();
			}

			m_isEndTracing = false;

			DispSubStatus(false);
			gameObject.SetActive(false);
		}
		                  );
		m_subTweenPosition.onFinished[0].oneShot = true;

		m_mainTweenScale.from = new Vector3(1.3f ,1.3f, 1.0f);
		m_mainTweenScale.to = new Vector3(1.2f ,1.2f, 1.0f);
		m_mainTweenScale.ResetToBeginning();
	}

	public void SubWindowButtonCB()
	{
		if (m_buttonCB != null)
		{
			m_buttonCB();
		}
	}
	
	/// <summary>
	/// Resets the settle timer so the next trace records a fresh m_startPos, and re-enables every
	/// cached collider. Until Awake has run, the collider step is skipped.
	/// </summary>
	public void Init()
	{
		m_stayTime = 0.0f;
		m_startPos = Vector3.zero;

		if (m_colliderArray != null)
		{
			for (int colliderCount = 0; colliderCount < m_colliderArray.Length; colliderCount++)
			{
				m_colliderArray[colliderCount].enabled = true;
			}
		}
	}

	/// <summary>
	/// Colliders are cached once, and widget colours are recorded before any objects are hidden.
	/// </summary>
	void Awake()
	{
		m_colliderArray = GetComponentsInChildren<BoxCollider>();
        RegistWidgetColor();
	}
	
	#region MonoBehaviour functions

	void Start()
	{
		// 情報を0にさせておく
		DispSubStatus(false);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_traceItem != null)
		{
			// The stay time grows only on frames where the traced entry has not moved since the
			// last frame.
			if (transform.position == m_traceItem.position)
			{
				m_stayTime += Time.deltaTime;
			}

            transform.position = m_traceItem.position;
			m_backGroundSprite.color = m_traceSelectItem.m_backGroundSprite.color;
			m_subBG.color = m_backGroundSprite.color;

			// ミッションの目標が決まってからスケールアニメーション開始位置を決める(1Fかかってしまう)
			if (m_stayTime < 0.1f)
			{
				m_startPos = transform.position;

				// A click while settling pushes m_stayTime to 0.1, which locks m_startPos at this
				// frame's position.
				if (Input.GetMouseButtonDown(0))
				{
					m_stayTime = 0.1f;// なるべく0に近いものにする
				}
			}
			
			// 目標が違っていたら処理を止める
			if (Vector3.Distance(transform.position ,m_startPos) > 0.05f)
			{
				if (!m_isEndTracing)
				{
					EndTrace();
					m_stayTime = 0;
				}
			}

			// These colliders are re-enabled on every frame while tracing.
			m_subWindowCollider.enabled = true;
			m_rewardIconCollider01.enabled = true;
			m_rewardIconCollider02.enabled = true;
		}

		Vector3 localPos = transform.localPosition;
		// Beyond ±200 in local y, the sub status is hidden whether or not the item is tracing.
		if (localPos.y > 200 || transform.localPosition.y < -200)
		{
			DispSubStatus(false);
		}

		UpdateAssetBundleLoadedTexture();
	}

	// ストーリーかどうかで表示するサブステータスを変更する
	private void DispSubStatus(bool enable)
	{
		// In story mode the sub-status sprites and labels are always hidden, and enable only
		// affects the story label and background. In mission mode enable drives the sprites and
		// labels and leaves m_subBG.enabled unchanged.
		if (m_isStory)
		{
			m_missionRoot.SetActive(false);
			m_storyRoot.SetActive(true);

			for (int spriteCount = 0; spriteCount < m_subStatusSprite.Length; spriteCount++)
			{
				m_subStatusSprite[spriteCount].enabled = false;
			}

			for (int labelCount = 0; labelCount < m_subStatusLabel.Length; labelCount++)
			{
				m_subStatusLabel[labelCount].enabled = false;
				m_subStatusLabel[labelCount].color = Color.white;
			}

			m_numLabel.color = Color.white;

			// ミッションのステージ表示
			m_missionGroundSprite.enabled = false;
			m_missionSpaceSprite.enabled = false;

			// ストーリーのサブステータス表示
			m_storyLabel.enabled = enable;

			m_subBG.enabled = enable;
			m_subBG.color = m_backGroundSprite.color;
			// Setting the button's defaultColor makes hover and press tints return to the copied
			// background colour.
			m_subBG.GetComponent<UIButton>().defaultColor = m_backGroundSprite.color;
		}
		else
		{
			m_missionRoot.SetActive(true);
			m_storyRoot.SetActive(false);

			for (int spriteCount = 0; spriteCount < m_subStatusSprite.Length; spriteCount++)
			{
				m_subStatusSprite[spriteCount].enabled = enable;
			}

			for (int labelCount = 0; labelCount < m_subStatusLabel.Length; labelCount++)
			{
				m_subStatusLabel[labelCount].enabled = enable;
				m_subStatusLabel[labelCount].color = Color.white;
			}

			m_numLabel.color = Color.white;

			m_subBG.color = m_backGroundSprite.color;
			m_subBG.GetComponent<UIButton>().defaultColor = m_backGroundSprite.color;
		}

	}

	public void MissionDetailsButton()
	{
		if (QuestSelection.Ref != null)
		{
			QuestSelection.Ref.MissionDetailsButton();
		}
	}


    /// <summary>
    /// GetComponentsInChildren lists each widget once, so Add never meets a duplicate key.
    /// </summary>
    private void RegistWidgetColor()
    {
        var widgets    = gameObject.GetComponentsInChildren<UIWidget>();
        m_widgetColorDict = new Dictionary<UIWidget, Color>();
        foreach (UIWidget widget in widgets)
        {
            m_widgetColorDict.Add(widget, widget.color);
        }

        foreach (var o in m_initActiveFalseObjects)
        {
            o.SetActive(false);
        }
    }


    /// <summary>
    /// Does nothing before Awake; afterwards it writes the recorded colours back onto the widgets.
    /// </summary>
    public void RefreshColorWidgets()
    {
        if (m_widgetColorDict == null)
            return;

        foreach (var p in m_widgetColorDict)
        {
            p.Key.color    = p.Value;
        }
    }
	
	private void UpdateRewardIcon()
	{
		if (QuestSelection.GetSelectType == QuestSelection.SelectType.STORY)
		{
			GssSiteSystem.GameConnectProt.s_mission_base_param [] missionBaseDataArray = QuestSelection.Ref.CurrentChronicleMissionBaseDataArray;
			GssSiteSystem.GameConnectProt.s_mission_save_data [] missionSaveDataArray = QuestSelection.Ref.CurrentChronicleMissionSaveDataArray;
			if (QuestSelection.Ref.CurrentStoryData == null)
			{
				m_rewardProccessLabel.text = string.Empty;
				return;
			}
			int storyID = QuestSelection.Ref.CurrentStoryData.story_id;
			
			int rewardProccess = 0;
			int missionCount = 0;
			for (int missionCount1 = 0; missionCount1 < missionBaseDataArray.Length; missionCount1++)
			{
				// Integer arithmetic picks out the story: mission_id 20001203 % 20000000 = 1203,
				// and 1203 / 100 = 12.
				if (((missionBaseDataArray[missionCount1].mission_id % 20000000) / 100) == storyID)
				{
					GssSiteSystem.GameConnectProt.s_mission_base_param missionBase = missionBaseDataArray[missionCount1];
					// Save data is read at the same index as the base data, as parallel arrays.
					GssSiteSystem.GameConnectProt.s_mission_save_data missionProgress = missionSaveDataArray[missionCount1];
					
					//クリア報酬の総数(4段階目報酬(ドロップアイテム)も、見た目上表示されている報酬の総数になるようにしている)
					int rewardDataArrayLength = (missionBase.clear_reward_num + missionBase.lucky_reward_num + missionBase.sp_reward_num + missionBase.first_clear_reward_num);
					
					float countBuff = ((float)missionProgress.reward_id.Length / (float)rewardDataArrayLength) * 100;

					// Each mission's percent is truncated before averaging: 1/3 gives 33 and 2/3
					// gives 66, so the average is 99/2 = 49%.
					rewardProccess += (int)countBuff;
					missionCount++;
				}
			}

			if (missionCount > 0)
			{
				m_rewardProccessLabel.text = ((int)(rewardProccess / missionCount)).ToString() + "%";
			}
			else
			{
				m_rewardProccessLabel.text = "0%";
			}
		}
		else
		{
			GssSiteSystem.GameConnectProt.s_mission_base_param missionBase = QuestSelection.Ref.CurrentMissionBaseData;
			GssSiteSystem.GameConnectProt.s_mission_save_data missionProgress = QuestSelection.Ref.CurrentMissionSaveData;
			
			if (missionBase == null || missionProgress == null)
			{
				m_rewardProccessLabel.text = string.Empty;
				return;
			}
			
			// Only the first two clear rewards get icons; a missing one is shown with
			// SetIcon(null). Story mode leaves the icons unchanged.
			if (missionBase.clear_reward_data.Length > 0 && missionBase.clear_reward_data[0] != null)
			{
				m_rewardIcon01.SetIcon(0 ,missionBase.clear_reward_data[0] ,0);
			}
			else
			{
				m_rewardIcon01.SetIcon(0 ,null ,0);
			}
			
			if (missionBase.clear_reward_data.Length > 1)
			{
				m_rewardIcon02.SetIcon(1 ,missionBase.clear_reward_data[1] ,0);
			}
			else
			{
				m_rewardIcon02.SetIcon(1 ,null ,0);
			}
			
			//クリア報酬の総数(4段階目報酬(ドロップアイテム)も、見た目上表示されている報酬の総数になるようにしている)
			int rewardDataArrayLength = (missionBase.clear_reward_num + missionBase.lucky_reward_num + missionBase.sp_reward_num + missionBase.first_clear_reward_num);
			
			// For example, 3 received rewards out of 8 gives 37.5, which the int cast shows as
			// "37%".
			float countBuff = ((float)missionProgress.reward_id.Length / (float)rewardDataArrayLength) * 100;
			m_rewardProccessLabel.text = ((int)countBuff).ToString() + "%";
		}
	}

	/// <summary>
	/// Runs every frame, fitting the loaded texture into 427x180 while keeping its aspect ratio.
	/// For example, 854x400 becomes 427x200, and then 384x180.
	/// </summary>
	private void UpdateAssetBundleLoadedTexture()
	{
		if (m_storyTexture.width > 427)
		{
			float scale = 427.0f / m_storyTexture.width;
			m_storyTexture.width = 427;
			m_storyTexture.height = (int)(m_storyTexture.height * scale);
		}

		if (m_storyTexture.height > 180)
		{
			float scale = 180.0f / m_storyTexture.height;
			m_storyTexture.width = (int) (m_storyTexture.width * scale);
			m_storyTexture.height = 180;
		}
	}

	#endregion
}
