/*
 * Runs a long loading screen that pairs an eased progress bar with a tips window that cycles
 * through tips. Callers push progress through SetDownLoadValue or SetProgress, and each Update
 * moves the bar toward that target, snaps it to 1.0 near the end, and reports completion through
 * DownLoadComplte one frame later. Tips change on a timer or a touch, but only between animations:
 * hiding plays the group-1 tweens, HideEnd swaps the text and replays the group-0 show tweens, and
 * DisplayEnd lets the timer run again. The tip index is written to app save data on each change
 * and saved in OnDestroy.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class Loading_Long : MonoBehaviour {

	//************************************
	//	Public or SerializeField
	//************************************
	public float m_tipsChangeTime = 5;
	
	public GameObject	m_progressRoot;
	public GameObject	m_downLoadRoot;

	//プログレスバー
	public UIProgressBar m_progressBar;
	//プログレスバーのパーセント
	public UILabel m_progresslabel;

	// ローディング中に表示するTIPS
	public GameObject m_tipsWindow;
	public UILabel m_tipsText;

	/// ----- Private Field -----

	// テキスト
	public UILabel m_text;

	//現在時間
	private float m_currentChangeTime;

	private int m_beforeIndex = -1;
	private bool m_downLoadComplte;

	//TipsWindowアニメ中か？
	private bool m_isWindowAnime = false;
	//表示中のTipsのID
	private int m_tipsIndex;

	/// <summary>
	/// Target fraction from 0 to 1 that the bar eases toward; SetProgress writes it.
	/// </summary>
	private float m_percentBerGauge = 0.0f;
	/// <summary>
	/// Lerp factor per second used by Update; it is recomputed from how fast the estimated download
	/// count advances.
	/// </summary>
	private float m_progressSpeed = 0.3f;

	private TipsParameter[]	m_tipsParameter;


	//接続成功失敗で変化する
	private float m_progressCountTime;
	/// <summary>
	/// Download count estimated from the bar's current value, refreshed every frame.
	/// </summary>
	private int m_progressNow;
	/// <summary>
	/// Latest count reported by SetDownLoadValue; when it runs more than one ahead of
	/// m_progressNow, the bar switches to catch-up easing.
	/// </summary>
	private int m_progressTarget;
	private int m_progressMax;

	//************************************
	//	Public Get Set
	//************************************

	public void SetTextSaveData() {
		m_text.text = "ユーザーセーブデータを読込中...\n電源を切ったり、アプリを終了しないでください";
	}

	public void SetTextResourceData() {
		m_text.text = "最新のデータをダウンロードしています...\n電源を切ったり、アプリを終了しないでください";
	}

	public void SetTextActionResourceData() {
		m_text.text = "クエストロード中...";
	}

	// ダウンロードが完了したら trueを返す。
	public bool DownLoadComplte {
		get {
			return m_downLoadComplte;
		}
	}
	
	public TipsParameter[] SetTipsList {
		set { 
			m_tipsParameter = value;

			// On null only the field is stored; the index and window are left as they were.
			if (m_tipsParameter == null) {
				Debug.Log ("m_tipsParameterの中身がnullです");
				return;
			}
			// Resumes from the tip index kept in app save data, so the sequence continues across
			// loading screens.
			m_tipsIndex = StorageData.saveData.m_appData.m_tipsIndex;

			if(m_tipsParameter.Length >= 1){
				// Indexが配列外なら補正する
				if ((m_tipsParameter.Length - 1) < m_tipsIndex) {
					Debug.Log ("TipsParameterのIndexが配列外なので補正します");
					m_tipsIndex = m_tipsParameter.Length - 1;
				}
				// 最初のTipsを表示
				SetTipsText(m_tipsParameter[m_tipsIndex].m_word);
			}else{
				// With an empty list there is nothing to show, so the window is hidden.
				m_tipsWindow.SetActive(false);
			}
		}
	}


	//************************************
	//	Unity Function
	//************************************

	//最初に呼ばれる、プログレズバー進行値の初期化 etc

	void Start () {
		m_progresslabel.text = "0.0%";
		m_progressBar.value = 0.0F;
		m_percentBerGauge = 0.0f;
		m_downLoadComplte = false;

		m_currentChangeTime = 0.0f;

		// Starts the show animation; m_isWindowAnime then holds off tip changes until DisplayEnd
		// runs.
		WindowAnime (true);

		m_progressCountTime = 0.0F;
		m_progressSpeed = 0.3F;

		m_progressNow = 0;
		m_progressTarget = 0;
		m_progressMax = 0;

		////////////////////////////////////////////////
		//	スリープを無効に
		////////////////////////////////////////////////
		AppMainScript.SetTerminalSleepConf(true);
	}

	//****************************************
	//	プログレス進行 処理
	//****************************************

	void Update () {
		//*****************************************
		//ここからはTipsの処理
		//*****************************************

		// ウインドウ演出が終わっている。
		if(m_isWindowAnime == false){
			//指定時間経過かタッチでTipsの内容を切り替える
			if((m_tipsChangeTime < m_currentChangeTime) || Input.GetMouseButton(0)){
				// Resets the timer measured against m_tipsChangeTime (5 seconds by default); a
				// touch while the window is idle also changes the tip.
				m_currentChangeTime = 0.0f;

				// 配列数が2つ以上あればIndexを変える。
				if (m_tipsParameter.Length > 1) {
					// Wraps around: with three tips, index 2 goes back to 0.
					if(m_tipsParameter.Length > m_tipsIndex + 1) {
						++m_tipsIndex;
					} else {
						m_tipsIndex = 0;
					}
				}

				// Stores the new index so the next loading screen starts from it;
				// StorageData.SaveApp in OnDestroy writes it out.
				StorageData.saveData.m_appData.m_tipsIndex = m_tipsIndex;
				// The text is not swapped here; HideEnd does it once the hide animation finishes,
				// so the old tip leaves before the new one appears.
				WindowAnime (false);
			}else{
				m_currentChangeTime += Time.deltaTime;
			}
		}

		//*****************************************
		//ここからはインジケーターの処理
		//*****************************************

		//100％を超えたらローディングを終わる
		if(m_progressBar.value >= 1.0f){
			// Completion is only flagged on the frame after the snap below, so callers polling
			// DownLoadComplte see the bar at 100% first.
			m_downLoadComplte = true;

		}else{
			// Lerp approaches its target without reaching it, so the bar is snapped to exactly 1.0
			// once it is this close.
			if(m_progressBar.value >= 0.999999f){
				m_progressBar.value = 1.0f;

				////////////////////////////////////////////////
				//	スリープをできるように
				////////////////////////////////////////////////
				AppMainScript.SetTerminalSleepConf(false);
			}else{
				// Sleep is allowed while a common message dialog is open and blocked otherwise,
				// rechecked every frame until the bar completes.
				if(CommonMessageDialogScript.Ref.isOpened){
					////////////////////////////////////////////////
					//	スリープをできるように
					////////////////////////////////////////////////
					AppMainScript.SetTerminalSleepConf(false);
				}else{
					////////////////////////////////////////////////
					//	スリープを無効に
					////////////////////////////////////////////////
					AppMainScript.SetTerminalSleepConf(true);
				}

				// Normal easing: with speed 0.3 and a 0.016 s frame, i is 0.0048, so a bar at 0.5
				// aiming at 0.8 moves to about 0.50144.
				float i=(m_progressSpeed)*Time.deltaTime;
				if( (m_progressNow+1 < m_progressTarget) ||
				    (m_percentBerGauge >= 1.0f) ){
					// Catch-up easing when the reported count is more than one step ahead or the
					// target is full: from 0.5 toward 0.8 the bar reaches 0.56 in one frame.
					i=0.2f;
				}
				m_progressBar.value = Mathf.Lerp( m_progressBar.value, m_percentBerGauge, i);
			}
			m_progresslabel.text = (m_progressBar.value * 100.0f).ToString("0.0")+"%";

			// Count implied by the bar, truncated: with m_progressMax 10 and the bar at 0.35 this
			// is 3.
			int progressEstimate = (int)(m_progressMax*m_progressBar.value/1.0f);
			if(m_progressNow < progressEstimate){
				// Sets the speed to one step per time the last step took: a step after 0.5 s gives
				// speed 2.
				m_progressSpeed = 1.0f/m_progressCountTime;

				m_progressCountTime = 0;
			}else{
				m_progressCountTime += Time.deltaTime;
			}
			m_progressNow = progressEstimate;
		}
	}

	public void SetDownLoadValue( int current, int max ) {
		m_progressTarget = current;
		m_progressMax = max;
		// Converts to a percentage for SetProgress, which divides it back: current 3 of max 10
		// gives 30, then a target of 0.3.
		SetProgress((float)current/(float)max*100.0f);
	}

	//%を小数点で入力
	public void SetProgress(float progress)
	{
		float per = progress / 100.0f;

		m_percentBerGauge = per;
	}

	//*************************************
	//	Tipsウインドウ制御
	//*************************************

	// Tipsウインドウを消す。
	public void WindowHide() {
		m_tipsWindow.SetActive(false);
	}

	// Tipsのテキスト変更
	public void SetTipsText(string text) {
		m_tipsText.text = text;
		m_tipsWindow.SetActive(true);
	}

	//*************************************
	//	ダウンロード専用
	//*************************************

	public void DownLoadRootEnable (){
		m_downLoadRoot.SetActive(true);
	}

	public void SetProgressRootParent() {
		// Moves the progress UI under the download root and places it at that root's origin.
		m_progressRoot.transform.parent = m_downLoadRoot.transform;
		m_progressRoot.transform.localPosition = Vector3.zero;
	}

	//*************************************
	//	演出切替
	//*************************************

	//Tipsウインドウの演出を切り替え
	private void WindowAnime(bool flag){
		
		// Showing uses the tweens in group 0 and hiding uses group 1; each matching tween is
		// restarted from its beginning.
		TweenPosition[]	tws = m_tipsWindow.GetComponents<TweenPosition>();
		foreach (TweenPosition tw in tws) {
			// 表示時
			if (flag) {
				if (tw.tweenGroup == 0) {
					tw.enabled = true;
					tw.ResetToBeginning();
					
					// コールバック
					if (tw.onFinished == null || tw.onFinished.Count == 0) {
						// The callback is attached only when none is set, so the first one
						// registered stays.
						EventDelegate.Set(tw.onFinished, DisplayEnd);
					}
					m_isWindowAnime			= true;
					
					CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
				}
			// 非表示時
			} else {
				if (tw.tweenGroup == 1) {
					tw.enabled = true;
					tw.ResetToBeginning();
					
					// コールバック
					if (tw.onFinished == null || tw.onFinished.Count == 0) {
						EventDelegate.Set(tw.onFinished, HideEnd);
					}
					m_isWindowAnime			= true;
				}
			}
		}
	}
	
	//------------------
	//	ウインドウ表示時のアニメ終了時


	private void DisplayEnd () {
		// 工程を抜ける
		m_isWindowAnime			= false; //　ウインドウ出現完了
	}

	//------------------
	//	ウインドウ非表示時のアニメ終了時
	private void HideEnd () {

		//////////////////////////////////////
		//　Tips描画

		SetTipsText(m_tipsParameter[m_tipsIndex].m_word);
		// 次へ
		WindowAnime (true);
	}

	//------------------
	//	破棄時に保存する
	void OnDestroy () {
		// Writes out app save data, including the tip index stored by Update.
		StorageData.SaveApp ();
	}
}
