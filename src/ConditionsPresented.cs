/*
 * Shows the mission-clear-condition window, then the leader's words, then destroys itself. Start
 * sets the tween durations and enters ConditionsStart. Each time the window's move tween reports
 * back through ConditionsMoveEnd, the progress moves on: first it starts a viewing timer, then,
 * after the window hides, it hands the words to a PilotAndWords instance. The window hides when
 * the timer passes the viewing time or when a tap arrives. A local tap is also sent to other
 * players, and NextProgress simulates one. SetPilotWordAnchor and SetPilotInfo supply the words
 * object and the text, which Update and the words stage rely on.
 */
using UnityEngine;

public class ConditionsPresented : MonoBehaviour {
	/// <summary>
	/// A value of -1 turns off the automatic timeout, so only a tap can hide the window.
	/// </summary>
	public float					m_watchingTime_cond = 2.0f;
	public float					m_watchingTime_word = 2.0f;
	/// <summary>
	/// Extra viewing seconds, applied only after TargetWindowMode is called.
	/// </summary>
	public float					m_addTime = 0.5f;
	public float					m_targetTexScale = 0.4f;
	public GameObject				m_condition;
	public GameObject				m_pilotWordPrefab;
	public Progress					m_progress;
	
	public float					m_conditionDuration;
	public float					m_condAlphaDuration;
	
	public GameObject				m_failed;				// クエストによってロストまたはリトライと表示する
	
	public GameObject				m_targetIcon;			// 撃破目標オブジェクト対象のアイコン
	public UITexture				m_targetTex;			// 撃破目標画像
	public GameObject				m_thumbnailObj;			// サムネイル

	/// <summary>
	/// When true, local clicks are ignored. NextProgress still works.
	/// </summary>
	public bool						m_tapSeal;
	public UISprite		m_clearWindow;
	public UILabel		m_clearText;
	public UILabel		m_failedText;
	public GameObject	m_clearTitle;
	public GameObject	m_failedTitle;
	
	GameObject				m_pilotWordObj;
	PilotAndWords			m_pilotAndWords;
	float					m_currentTime;
	bool						m_timerStart;		// タイマーが開始したかどうか
	float					m_currentAddTime;	// 撃破ターゲットがある場合、待ち時間を追加で足す
	TweenAlpha[]				m_alphaArray;
	TweenTransform[]			m_conditionTweenTrans;

	string					m_pilotTexture;
	string					m_pilotName;
	string					m_pilotWords;
	int						m_mstID;

	// 進行を切り分ける
	bool m_progressSkipFl = false;

	public enum Progress {
		None,
		ConditionsStart,
		ConditionsEnd,
		LeaderWordsStart,
		LeaderWordsEnd,
		End,
	}

	void Start(){
		// TweenAlphaの設定値を変更
		m_conditionTweenTrans = m_condition.GetComponents<TweenTransform>();
		foreach(TweenTransform trans in m_conditionTweenTrans){
			trans.duration = m_conditionDuration;
		}
		m_alphaArray = m_condition.transform.GetComponentsInChildren<TweenAlpha>();
		foreach(TweenAlpha alpha in m_alphaArray){
			alpha.duration = m_condAlphaDuration;
		}

		CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
		m_progress = Progress.ConditionsStart;
	}

	// Update is called once per frame
	void Update () {

		// クリックによる進行切り分け
		if( m_tapSeal == false && m_progressSkipFl == false && Input.GetMouseButtonDown(0) ){
			m_progressSkipFl = true;
			// Relayed to the other players only when online and a stage manager exists.
			if( ( PhotonNetwork.offlineMode == false ) && ( PhotonStageManager.Ref != null ) ){		//ネッワーク経由用
				PhotonStageManager.Ref.photonView.RPC( "StartProcessSkipSend", PhotonTargets.Others ); 
			}
		}


		if(m_progressSkipFl == true ){
			m_progressSkipFl = false;

			// A skip does something only in ConditionsEnd or after the words have finished.
			// Otherwise it is dropped.
			if(m_progress == Progress.ConditionsEnd){
				ConditionsHideStart();		// 撃破目標終了状態なのでここから先に進める
			}else if(m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsEnd){
				// リーダー発言終了状態
				m_pilotAndWords.LeaderWordsHideStart();
				m_progress = Progress.LeaderWordsEnd;		// 2重になるので先に入れ替える
			}
		}


		if(m_timerStart && m_watchingTime_cond != -1){
			// With the defaults and a target shown, the window hides after about 2.0 + 0.5 = 2.5
			// seconds.
			if((m_watchingTime_cond + m_currentAddTime) < m_currentTime){
				// 撃破目標終了
				if(m_progress == Progress.ConditionsEnd){
					ConditionsHideStart();		// 撃破目標終了状態なのでここから先に進める
				}
			}else{
				m_currentTime += Time.deltaTime;
			}
		}

		// Once the words have hidden, both the words object and this window are destroyed.
		if(m_pilotWordObj != null && 
			m_pilotAndWords.ProgressState == PilotAndWords.Progress.LeaderWordsHideEnd){
			// クリア条件終了=オブジェクト削除
			Destroy(m_pilotWordObj);
			Destroy(gameObject);
		}

		if(m_thumbnailObj != null){
			// The thumbnail scale is reapplied every frame, so any other scaling of it is
			// overridden.
			m_thumbnailObj.transform.localScale = new Vector3(m_targetTexScale, m_targetTexScale, 1);
		}
	}

	private void ConditionsHideStart(){
		m_currentTime = 0;
		m_timerStart = false;
		foreach(TweenTransform trans in m_conditionTweenTrans){
			// Only the first tween in group 1 is played, and the alphas fade from 1 to 0. If there
			// is no group-1 tween, the progress stays ConditionsEnd with the timer stopped.
			if(trans.tweenGroup == 1){
				// 終了段階
				trans.enabled = true;
				foreach(TweenAlpha alpha in m_alphaArray){
					alpha.from = 1.0f;
					alpha.to = 0.0f;
					alpha.ResetToBeginning();
					alpha.Play();
				}

				// None marks the window as hiding, so the next ConditionsMoveEnd starts the words
				// stage.
				m_progress = Progress.None;
				break;
			}
		}
	}

	public void SetPilotWordAnchor(Transform trans, Vector3 pos){
		// Creates the words object under the given anchor and passes it the words viewing time.
		m_pilotWordObj = Instantiate(m_pilotWordPrefab) as GameObject;
		m_pilotAndWords = m_pilotWordObj.GetComponent<PilotAndWords>();
		m_pilotAndWords.m_watchingTime = m_watchingTime_word;
		m_pilotWordObj.transform.parent = trans;
		m_pilotWordObj.transform.localPosition = pos;
		m_pilotWordObj.transform.localScale = Vector3.one;

		//クリア条件をメッセージに反映させる
		string key = CsvbManager.ActionConstData[174 + (int)StorageData.GetMissionClearCondition() - 1].m_valueS;
		string text = LanguageManager.getText( key );
		int[]  intTable = new int[]{StorageData.GetMissionClearConditionParam()};
		text = UtilityScript.CustomMessageSetInt( text, intTable );
		m_clearText.text = text;


	}

	// パイロットステータス移動Callback
	public void ConditionsMoveEnd(){
		// Called twice: after the show tween, it starts the viewing timer; after the hide tween,
		// it starts the words.
		if(m_progress == Progress.ConditionsStart){
			m_progress = Progress.ConditionsEnd;
			m_timerStart = true;
		}else if(m_progress == Progress.None){
			m_progress = Progress.LeaderWordsStart;
			m_pilotAndWords.LeaderWordsMoveStart(string.Empty, m_pilotName, m_pilotWords, m_mstID, "ST");
		}
	}
	// パイロット情報設定
	public void SetPilotInfo(string texName, string pilotName, string words, int mstID){
		m_pilotTexture = texName;
		m_pilotName = pilotName;
		m_pilotWords = words;
		m_mstID = mstID;
	}

	///////////////////////////////////////////////////////////////////////////
	///
	///	撃破ターゲット用処理
	///
	///////////////////////////////////////////////////////////////////////////

	public void TargetWindowMode(int mstID){
		// Enlarges the window to 256 pixels, moves the text and title up and the failed label
		// down, and loads the target's picture into the thumbnail.
		m_currentAddTime = m_addTime;
		// クリア条件ウィンドを高さ256ピクセルに変更する
		m_clearWindow.height = 256;
		
		// クリア条件Title位置変更
		Vector3 pos = m_clearText.transform.localPosition;
		pos.y = 65f;
		m_clearText.transform.localPosition = pos;
		pos = m_clearTitle.transform.localPosition;
		pos.y = 115f;
		m_clearTitle.transform.localPosition = pos;	
		
		
		Vector3 pos2 = m_failed.transform.localPosition;
		pos2.y = -154;
		m_failed.transform.localPosition = pos2;
		
		// ロスト対象表示サムネイル表示
		m_targetIcon.SetActive(true);
		m_thumbnailObj.SetActive(true);
		AssetBundleTexture.StartLoadMsmPicture(mstID, m_thumbnailObj);
	}

	public void NextProgress(){
		// Acts like a tap on the next Update, but without the tap-seal check and without the
		// network relay.
		m_progressSkipFl = true;
	}
}
