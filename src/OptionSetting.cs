/*
 * Runs the options screen: Start builds the title board, hooks a confirmation sound to the end of
 * each slider drag, and loads saved values into the BGM, SE, quest cache, push notice and
 * semi-auto controls. Each change writes straight into StorageData's app data and sets m_needSave,
 * and OnDestroy saves the options once if anything changed. The back button returns to the scene
 * held in the static BackSceneNo, which is reset to my page whenever the screen is destroyed.
 * Returning to the title and clearing the cache both go through a two-button dialog whose OK path
 * reboots the application.
 */
using UnityEngine;

public class OptionSetting : MonoBehaviour {

	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	public Transform m_centerRoot;

	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);
	
	private TitleBoard	m_titleBoardScript;
	
	private float m_currentWaitTime = 0.0f;
	public float m_waitTime = 0.1f;
	/// <summary>
	/// GetOptionInfo sets this once the values are loaded; Update then calls ScreenDisplay after
	/// m_waitTime and clears it.
	/// </summary>
	private bool m_screenAnimePlay = false;

	public UILabel m_bgmNumLabel;
	public UILabel m_seNumLabel;
	public UISlider m_bgmSlider;
	public UISlider m_seSlider;

	public UILabel m_pushButtonLabel;
	public UISprite m_pushCheckSprite;
	public UIButtonControllerScript m_pushOnButton;
	public UIButtonControllerScript m_pushOffButton;

	public UILabel m_questCacheNumLabel;
	public UISlider m_questCacheSlider;

	public UILabel m_autoDefaultBtLabel;
	public UISprite m_autoDefaultCheck;

	/// <summary>
	/// Any changed option sets this flag; OnDestroy saves once and clears it, so a visit with no
	/// changes writes nothing.
	/// </summary>
	private bool m_needSave = false;

	// Use this for initialization
	void Start () {
		//タイトルボード
		//================================================
		GameObject titleBoardObj = Instantiate (m_titleBoardPrefab) as GameObject;
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType (TitleBoard.ButtonType.NoItem, string.Empty);
		m_titleBoardScript.SetTitle ("オプション", OnBackButton);
		// The item button on the title board is suspended while this screen is open.
		TitleBoard.Ref.ItemButtonSuspend (true);

		m_needSave = false;

		// The decide sound plays when a drag ends, not on every value change.
		m_bgmSlider.onDragFinished = () => {
			CriSoundManager.PlayCommonSe ("SE_SYS_DECIDE_1");
		};
		m_seSlider.onDragFinished = () => {
			CriSoundManager.PlayCommonSe ("SE_SYS_DECIDE_1");
		};
		m_questCacheSlider.onDragFinished = () => {
			CriSoundManager.PlayCommonSe ("SE_SYS_DECIDE_1");
		};
		GetOptionInfo ();
	}

	void Update () {
		if (m_screenAnimePlay) {
			if (m_currentWaitTime > m_waitTime) {
				ScreenSwitchingDirecting.Ref.ScreenDisplay ();
				m_screenAnimePlay = false;
			} else {
				m_currentWaitTime += Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Static so that another screen can choose the return scene before this one opens; OnDestroy
	/// resets it to MyPage.
	/// </summary>
	private static SceneNo m_backSceneNo = SceneNo.MyPage;

	public static SceneNo BackSceneNo
	{
		set{ m_backSceneNo = value;}
	}

	void OnDestroy()
	{
		if (m_needSave) {
			// Saving happens on teardown, so values changed here live only in memory until this
			// object is destroyed.
			StorageData.saveData.m_appData.SaveOption(null);
			m_needSave = false;
		}
		// Because of this reset, a later opening returns to MyPage unless BackSceneNo is set
		// again.
		m_backSceneNo = SceneNo.MyPage;
	}

	private void GetOptionInfo()
	{
		SetBgmVolume (StorageData.saveData.m_appData.m_optionBgmVolume);
		SetSeVolume (StorageData.saveData.m_appData.m_optionSeVolume);

		if (StorageData.saveData.m_appData.m_optionEnablePushNotice) {
			m_pushButtonLabel.text = "ON";
			m_pushCheckSprite.enabled = true;
		} else {
			m_pushButtonLabel.text = "OFF";
			m_pushCheckSprite.enabled = false;
		}

		// The stored level is an integer step; dividing by the step count minus one turns it into
		// a slider fraction, so level 2 on a 5-step slider gives 0.5, and SetQuestCacheLevel maps
		// 0.5 back to 2.
		float per = StorageData.saveData.m_appData.m_optionQuestCacheLevel / (float)(m_questCacheSlider.numberOfSteps - 1);
		SetQuestCacheLevel (per);

		if (StorageData.saveData.m_appData.m_optionDefaultSemiAuto) {
			m_autoDefaultBtLabel.text = "ON";
			m_autoDefaultCheck.enabled = true;
		} else {
			m_autoDefaultBtLabel.text = "OFF";
			m_autoDefaultCheck.enabled = false;
		}

		m_screenAnimePlay = true;
	}

	public void ChangeBgmVolume()
	{
		// UIProgressBar.current is the slider whose change notification is running, so these
		// handlers only work when invoked from a slider event.
		UISlider volWork = (UIProgressBar.current as UISlider);
		SetBgmVolume (volWork.value);
	}

	public void ChangeSeVolume()
	{
		UISlider volWork = (UIProgressBar.current as UISlider);
		SetSeVolume (volWork.value);
	}

	private void SetBgmVolume(float value)
	{
		if(StorageData.saveData.m_appData.m_optionBgmVolume != value){
			m_needSave = true;
		}
		// The stored volume keeps two decimals; the sound settings are then reapplied, and the
		// label and slider refresh from the stored value.
		StorageData.saveData.m_appData.m_optionBgmVolume = GetFloorValue(value);
		StorageData.SoundSetting ();
		UpdateBgmUI ();
	}

	private void SetSeVolume(float value)
	{
		if(StorageData.saveData.m_appData.m_optionSeVolume != value){
			m_needSave = true;
		}
		StorageData.saveData.m_appData.m_optionSeVolume = GetFloorValue(value);
		StorageData.SoundSetting ();
		UpdateSeUI ();
	}

	/// <summary>
	/// 小数点第３位を切り捨てて返す
	/// </summary>
	private float GetFloorValue(float value)
	{
		// Truncates rather than rounds: 0.756 becomes 75.6, then 75, then 0.75.
		float w1 = 100.0f * value;
		int w2 = (int)w1;
		float w3 = w2 / 100.0f;
		return w3;
	}

	private void UpdateBgmUI()
	{
		float wk = 100.0f * StorageData.saveData.m_appData.m_optionBgmVolume;
		// The label shows the volume as a whole percentage, so 0.75 appears as 75.
		m_bgmNumLabel.text = ((int)wk).ToString ();
		m_bgmSlider.value = StorageData.saveData.m_appData.m_optionBgmVolume;
	}

	private void UpdateSeUI()
	{
		float wk = 100.0f * StorageData.saveData.m_appData.m_optionSeVolume;
		m_seNumLabel.text = ((int)wk).ToString ();
		m_seSlider.value = StorageData.saveData.m_appData.m_optionSeVolume;
	}

	public void ChangeQuestCacheLevel()
	{
		UISlider volWork = (UIProgressBar.current as UISlider);
		SetQuestCacheLevel(volWork.value);
	}

	private void SetQuestCacheLevel(float value)
	{
		// The fraction is scaled by the step count minus one and truncated to the level index.
		int iVal = (int)(value * (m_questCacheSlider.numberOfSteps - 1));
		if(StorageData.saveData.m_appData.m_optionQuestCacheLevel != iVal){
			m_needSave = true;
		}
		StorageData.saveData.m_appData.m_optionQuestCacheLevel = iVal;
		m_questCacheNumLabel.text = StorageData.saveData.m_appData.m_optionQuestCacheLevel.ToString ();
		// The slider keeps the fraction exactly as passed in, while the stored value is the
		// integer level.
		m_questCacheSlider.value = value;

	}

	public void PushCB()
	{
		// Flips the stored setting first; the dialog, label and check mark then follow the new
		// value.
		StorageData.saveData.m_appData.m_optionEnablePushNotice = !StorageData.saveData.m_appData.m_optionEnablePushNotice;

		if (StorageData.saveData.m_appData.m_optionEnablePushNotice) {
			CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
			string bodyMsg = "Push通知機能をオンにしました";
			cmDialogS.SetMessage (bodyMsg);
			cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
			CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);

			m_pushButtonLabel.text = "ON";
			m_pushCheckSprite.enabled = true;
			m_needSave = true;
		} else {
			CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
			string bodyMsg = "Push通知機能をオフにしました";
			cmDialogS.SetMessage (bodyMsg);
			cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
			CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);

			m_pushButtonLabel.text = "OFF";
			m_pushCheckSprite.enabled = false;
			m_needSave = true;
		}

		// The new push state is also sent as a tag through AppMainScript.
		AppMainScript.sendReceptionGrowthPushTag (StorageData.saveData.m_appData.m_optionEnablePushNotice);
	}

	/// <summary>
	/// Unlike PushCB, this sets the state directly and refreshes the on/off button pair instead of
	/// the label.
	/// </summary>
	public void PushOnCB()
	{
		StorageData.saveData.m_appData.m_optionEnablePushNotice = true;
		
		CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
		string bodyMsg = "Push通知機能をオンにしました";
		cmDialogS.SetMessage (bodyMsg);
		cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
		CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);
		
		UpdatePushButton ();
		m_needSave = true;
	}

	public void PushOffCB()
	{
		StorageData.saveData.m_appData.m_optionEnablePushNotice = false;
		
		CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
		string bodyMsg = "Push通知機能をオフにしました";
		cmDialogS.SetMessage (bodyMsg);
		cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
		CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);
		
		UpdatePushButton ();
		m_needSave = true;
	}

	private void UpdatePushButton()
	{
		// The button matching the current state is disabled and suspended, leaving only the
		// opposite one usable.
		if (StorageData.saveData.m_appData.m_optionEnablePushNotice) {
			m_pushOnButton.suspend = true;
			m_pushOnButton.isEnabled = false;
			m_pushOffButton.isEnabled = true;
			m_pushOffButton.suspend = false;
		} else {
			m_pushOnButton.isEnabled = true;
			m_pushOnButton.suspend = false;
			m_pushOffButton.suspend = true;
			m_pushOffButton.isEnabled = false;
		}
	}

	public void TitleBackButtonCB()
	{
		CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
		string bodyMsg = "タイトルに戻ります\nよろしいですか？";
		cmDialogS.SetMessage (bodyMsg);
		string[] cmDialogButtonStr	= new string[]{ "OK", "CANCEL"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] cmDialogButtonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue};
		EventDelegate.Callback[] cmDialogCB = new EventDelegate.Callback[2];
		// OK reboots at once with false, and CANCEL only closes the dialog.
		cmDialogCB [0] = () => {
			SceneManager.Ref.RebootApplication(false);
		};
		cmDialogCB [1] = () => {};
		cmDialogS.SetButton (2, cmDialogButtonStr, cmDialogButtonColor, cmDialogCB);
		CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);
	}

	private void FadeOutTitle()
	{
		ScreenEffectScript.FadeOutBegin (1.0f, this.gameObject, "NextScene");
	}

	public void CacheClearButtonCB()
	{
		CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
		string bodyMsg = "キャッシュをクリアしてタイトルに戻ります\nよろしいですか？";
		cmDialogS.SetMessage (bodyMsg);
		string[] cmDialogButtonStr	= new string[]{ "OK", "CANCEL"};
		CommonMessageDialogScript.DialogSetting.ButtonColor[] cmDialogButtonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]{ CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue};
		EventDelegate.Callback[] cmDialogCB = new EventDelegate.Callback[2];
		// OK clears the cache and hides the screen; only after the hide does a one-second fade
		// start, passing this object and the name Reboot.
		cmDialogCB [0] = () => {
			AppMainScript.ClearCache();
			ScreenSwitchingDirecting.Ref.ScreenHide(FadeOutCacheClear);
		};
		cmDialogCB [1] = () => {};
		cmDialogS.SetButton (2, cmDialogButtonStr, cmDialogButtonColor, cmDialogCB);
		CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);

		// Called after the dialog is opened, to change its button sound.
		CommonMessageDialogScript.Ref.SetButtonSE(UIPlayCriSound.SE.SYS_Sell,"SE_SYSTEM18");
	}

	private void FadeOutCacheClear()
	{
		ScreenEffectScript.FadeOutBegin (1.0f, this.gameObject, "Reboot");
	}

	/// <summary>
	/// As the other options, this toggle sets m_needSave, so it is written when the screen closes.
	/// </summary>
	public void AutoDefaultPushCB()
	{
		StorageData.saveData.m_appData.m_optionDefaultSemiAuto = !StorageData.saveData.m_appData.m_optionDefaultSemiAuto;
		
		if (StorageData.saveData.m_appData.m_optionDefaultSemiAuto) {
			CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
			string bodyMsg = "オート デフォルト設定をオンにしました";
			cmDialogS.SetMessage (bodyMsg);
			cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
			CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);
			
			m_autoDefaultBtLabel.text = "ON";
			m_autoDefaultCheck.enabled = true;
		} else {
			CommonMessageDialogScript.DialogSetting cmDialogS = new CommonMessageDialogScript.DialogSetting ();
			string bodyMsg = "オート デフォルト設定をオフにしました";
			cmDialogS.SetMessage (bodyMsg);
			cmDialogS.SetButton ("OK", CommonMessageDialogScript.DialogSetting.ButtonColor.Blue, () => {});
			CommonMessageDialogScript.Ref.OpenDialog (cmDialogS);
			
			m_autoDefaultBtLabel.text = "OFF";
			m_autoDefaultCheck.enabled = false;
		}

		m_needSave = true;
	}

	public void OnBackButton()
	{
		// Leaves for the scene that BackSceneNo held, MyPage by default; NextScene destroys this
		// scene after the hide.
		SceneManager.Push (m_backSceneNo);
		ScreenSwitchingDirecting.Ref.ScreenHide (NextScene);
	}
	
	private void NextScene()
	{
		SceneManager.CurrentSceneDestroy ();
	}

	private void Reboot()
	{
		// Passes false, the same argument the title-return dialog uses for its reboot.
		SceneManager.Ref.RebootApplication (false);
	}
}
