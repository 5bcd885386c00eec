/*
 * A list entry that shows a thumbnail icon with state overlays and, when it has more than one info
 * text, cycles through those texts with fades. The caller wires it up with SetIcon and
 * LoadThumbnail, then SetInfo stores the texts and restarts the cycle. Update counts down,
 * advances the index and starts a fade-out; the tween's onFinished handler,
 * ChangeTextAnimeHideEnd, swaps the text, fades it back in and finally clears m_changeAnime so the
 * countdown resumes. Each state method pairs an overlay's visibility with a flag exposed through a
 * read-only property. Press callbacks receive the item's m_uniqID.
 */
using System;
using UnityEngine;
using GameDataEditor;


public class UnitIconListItem : UIListItemScript
{

	//表示させるアイコンの基底であるUITexture
	public UITexture m_iconObj = null;


	public GameObject m_developPossible = null;		//開発可能している目印のエフェクト

	//表示の条件
	public UISprite m_lock = null;						//所属条件
	public GameObject m_limit = null;					//制限ユニット
	public GameObject m_special = null;					//特殊ユニット

	//情報の表示に使うオブジェクト
	public UILabel m_infoLabel = null;					//表示テキスト
	public TweenAlpha m_infoLabelTw = null;				//テキストを変える
	/// <summary>
	/// Seconds each info text stays fully shown before its fade-out starts; Update counts this down
	/// only while no fade is running.
	/// </summary>
	public float m_changeTextTime = 1.0f;				//テキストを変える時間

	/// <summary>
	/// Used for both the fade-out and the fade-in, so one text change takes twice this long.
	/// </summary>
	public float m_infoTwDuration = 0.3f;				//テキストを変えるアニメーションの時間

	public UISprite m_bg = null;						//テキスト背景

	//-----------------------------
	//選択ダイアログで使用の変数
	//-----------------------------
	public GameObject m_noSelect = null;				//選択不可能したオブジェクト

	public GameObject m_costOver = null;				//コストオーバーしているオブジェクト
	public GameObject m_sizeOver = null;				//機体サイズオーバーしているオブジェクト

	public GameObject m_remove = null;                  //デッキから削除アイコン

	public GameObject m_levelLimit = null;				//選択可能レベルを下回っているオブジェクト

	/// <summary>
	/// SetIcon routes this component's press and release events to LongPress and LongRelease.
	/// </summary>
	public OnPressEvent m_onPressEvent = null;			//長押しイベント発行用

	public GameObject m_empty = null;                   //EMPTY

	public UILabel m_emptyLabel = null;                 //EMPTY


	public GameObject m_check = null;					//チェックオブジェクト

	public GameObject m_used = null;                    //使用中のオブジェクト

	public GameObject m_lockPanel = null;               //選択不可リストのオブジェクト

	public GameObject m_thumbnailObj = null;			//アイコン用画像の親オブジェクト

	/// <summary>
	/// Check loops over this array with foreach, so it must be assigned even if it is empty.
	/// </summary>
	public UISprite[] m_checkSpriteList = null;         //チェックスプライトアタッチオブジェクト

	public UILabel m_checkLabel = null;					//チェック番号表示ラベル

	public UIButtonControllerScript m_buttonController = null;   //ボタンが押せるかコントロールするスクリプト


	//特別効果付与用
	public GameObject m_specialEffect = null;			//特別効果アイコン

	//流用検査
	public GameObject m_limitIconObj = null;			//制限ユニットアイコン
	public UISprite[] m_limitIcon = null;				//制限ユニットスロットのレベルアイコン
	public UISprite m_customizeIcon = null;				//カスタマイズアイコン
	public TweenAlpha m_limitIconTween = null;			//制限ユニットアイコンの表示を切り替える


	//-----------------------------
	//機体選択ダイアログで使用の関数
	//-----------------------------
	//長押しされたときのコールバック設定
	protected Action<int> m_longPressCB = null;
	/// <summary>
	/// The setter only turns m_gaugeCreate on and never off, and it does so only if m_onPressEvent
	/// is already assigned when the callback is set. Setting null leaves the gauge as it was.
	/// </summary>
	public Action<int> LongPressCB
	{
		set 
		{ 
			m_longPressCB = value;

			//もし、長押しイベントが登録されているならば、長押し処理は必要
			if(m_onPressEvent != null && m_longPressCB != null)
			{
				m_onPressEvent.m_gaugeCreate = true;
			}
		}
	}
	
	//長押しされて、戻ったときのコールバック設定
	protected Action<int> m_longReleaseCB = null;
	public Action<int> LongReleaseCB
	{
		set { m_longReleaseCB = value; }
	}

	//押されたときのコールバック
	protected Action<int> m_pressCB = null;
	public Action<int> PressCB
	{
		set { m_pressCB = value; }
	}

	//押しが戻ったときのコールバック
	protected Action<int> m_releaseCB = null;
	public Action<int> ReleaseCB
	{
		set { m_releaseCB = value; }
	}

	//-------------------------------
	//機体内容の参照方法を変更したので、
	//フラグをつかって管理する
	//-------------------------------
	//機体選択不可かどうか
	private bool m_isNoSelect = false;
	/// <summary>
	/// Each of these flags is written by the same method that shows its overlay. NoSelect() and
	/// Lock() only set their flag, and nothing shown here clears m_isLock.
	/// </summary>
	public bool IsNoSelect		{ get { return m_isNoSelect; } }

	//機体受注選択時にコストが超えているか
	private bool m_isCostOver = false;
	public bool IsCostOver		{ get { return m_isCostOver; } }

	//機体受注選択時にサイズが超えているか
	private bool m_isSizeOver = false;
	public bool IsSizeOver		{ get { return m_isSizeOver; } }

	//機体選択数が超えているか
	private bool m_isCheck = false;
	public bool IsCheck			{ get { return m_isCheck; } }

	//機体所属が違うか
	private bool m_isLock = false;
	public bool IsLock			{ get { return m_isLock; } }

	//機体レベル制限にかかっているか
	private bool m_isLevelLow = false;
	public bool IsLevelLow		{ get { return m_isLevelLow; } }

	//機体の使用状態
	private bool m_isUsed = false;
	public bool IsUsed			{ get { return m_isUsed; } }


	//-------------------------------
	//機体選択リストをカスタマイズする関数
	//-------------------------------
	public void SetLock(bool flag)
	{
		// Toggles only the lock sprite; IsLock is driven by Lock() and m_lockPanel instead.
		m_lock.enabled = flag;
	}

	//-------------------------------
	//-------------------------------

	//-------------------------------
	//機体受注のための情報表示を切り替える更新処理
	//-------------------------------
	string[] m_infoTextList = null;					//表示情報の項目を列挙したリスト
	int m_infoTextIndex = 0;						//表示情報の項目を切り替えるカウント
	float m_changeTextCurrent = 0.0f;				//表示情報を切り替える時間のカウント
	/// <summary>
	/// With the defaults of 1.0 and 0.3, each text shows for about 1.0s, fades out for 0.3s and
	/// fades in for 0.3s. With three texts the index runs 0, 1, 2, 0 and so on.
	/// </summary>
	void Update()
	{
		//	表示情報が1種類ならば、処理を飛ばす
		if(m_infoTextList == null || 1 >= m_infoTextList.Length)
		{
			// A null list or a single text needs no cycling, so the label keeps whatever SetInfo
			// put there.
			return;
		}

		//	表示変更中でない
		if(!m_changeAnime)
		{
			//	表示を変更するボーダーを超えているならば、変更アニメーションを開始する
			if(0 >= m_changeTextCurrent)
			{
				// The countdown is reset before the fade starts, and it stays paused while
				// m_changeAnime is true. The next text therefore gets its full display time after
				// the fade-in.
				m_changeTextCurrent = m_changeTextTime;
				m_infoTextIndex++;
				if(m_infoTextIndex >= m_infoTextList.Length)
				{
					//カウントを最初に戻す
					m_infoTextIndex = 0;
				}

				m_changeAnime = true;

				//	情報表示のアニメーション設定を変更する
				m_infoLabelTw.from = 1.0f;
				m_infoLabelTw.to = 0.0f;
				m_infoLabelTw.duration = m_infoTwDuration;
				m_infoLabelTw.enabled = true;
				// ResetToBeginning restarts the tween from its new from value even if it had
				// already finished.
				m_infoLabelTw.ResetToBeginning();

				//	情報項目をループして表示する場合、制限ユニットを表示している時だけ、制限ユニットの情報アニメーションを表示する
				if((0 == m_infoTextIndex) && (m_limit.GetActive()))
				{
					m_limitIconTween.from = 1.0f;
					m_limitIconTween.to = 0.0f;
					m_limitIconTween.duration = m_infoTwDuration;
					m_limitIconTween.enabled = true;
					m_limitIconTween.ResetToBeginning();
				}

				//	情報アニメーション終了時の関数を設定する
				if(0 == m_infoLabelTw.onFinished.Count)
				{
					EventDelegate.Set(m_infoLabelTw.onFinished, ChangeTextAnimeHideEnd);
				}
			}
			else
			{
				//	表示を変更する時間をカウントする
				m_changeTextCurrent -= Time.deltaTime;
			}
		}
	}
	//-------------------------------
	//-------------------------------


	//アイコンのビジュアルの設定
	public void SetIcon(Texture tex, bool possible, bool developed = false, bool isLock = false, bool isCustomize = false)
	{
		//押されたらコールされる項目を設定
		EventDelegate.Set(m_onPressEvent.onPress, LongPress);
		// EventDelegate.Set replaces what is in each list, so calling SetIcon again does not stack
		// handlers.
		EventDelegate.Set(m_onPressEvent.onRelease, LongRelease);

        m_remove.SetActive(false);
		//------------------

		//開発可か返却
		m_developPossible.SetActive(possible);

		//解放済みか
		m_lock.enabled = isLock;

        // カスタマイズ機体か
        m_customizeIcon.gameObject.SetActive(isCustomize);
	}
	
	//サムネイル作成
	public void LoadThumbnail(int id, IconType type = IconType.Unit, GssSiteSystem.GameConnectProt.s_pilot_save_data save_data=null)
	{
		// Unit and Pilot also set the special-effect marker, passing true or false to StorageData
		// respectively. Part and BluePrint leave that marker as it was. save_data is used only for
		// pilots.
		switch(type)
		{
		case IconType.Unit:

			AssetBundleTexture.StartLoadMsmThumbnail(id, m_thumbnailObj);
			//特別効果の有無を確認する
		    m_specialEffect.SetActive(StorageData.IsExistEffectivenessData(id, true));
			break;

		case IconType.Pilot:
			
			//アイコン画像の取得
            AssetBundleTexture.StartLoadPilotThumbnail(id, m_thumbnailObj, save_data);
			//特別効果の有無を確認する
			m_specialEffect.SetActive(StorageData.IsExistEffectivenessData(id, false));
			break;
		case IconType.Part:
			
			//アイコン画像の取得
			AssetBundleTexture.StartLoadDevpsThumbnail(id, m_thumbnailObj);
			break;

		case IconType.BluePrint:
			
			//アイコン画像の取得
			AssetBundleTexture.StartLoadBlueptThumbnail(id, m_thumbnailObj);
			break;
		}
	}

	//情報を設定する
	public void SetInfo(string[] text, bool limit = false, bool special = false)
	{
		//テキスト切り替えは目新
		m_changeAnime = false;

		// Resets the cycle so the new list starts at its first text with a full display time.
		m_changeTextCurrent = m_changeTextTime;
		m_infoTextIndex = 0;

		//情報項目を表示して、格納する
		m_infoTextList = text;
		m_bg.enabled = true;
		m_infoLabel.enabled =true;
		// text must hold at least one entry; an empty array throws here and a null one fails here.
		m_infoLabel.text = text[0];
		
		//アイコンを表示する
		m_limit.SetActive(limit);
		m_special.SetActive(special);
	}

	//情報ラベルの色を設定する
	public void InfoLabelColor(Color setColor)
	{
		m_infoLabel.color = setColor;
	}

	//情報を隠す
	public void HideInfo()
	{
		//情報を隠す
		m_limit.SetActive(false);	
		m_special.SetActive(false);	
		m_infoLabel.enabled = false;
		m_bg.enabled = false;
	}

	//選択不可
	public void NoSelect()
	{
		m_noSelect.SetActive(true);
		m_isNoSelect = true;
	}

	//選択不可
	public void NoSelect(bool flag)
	{
		//設定してもらったフラグを通す
		m_noSelect.SetActive(flag);
		m_isNoSelect = flag;
	}

	//コストオーバー
	public void CostOver(bool flag)
	{
		m_costOver.SetActive(flag);
		m_isCostOver = flag;
	}

	//サイズオーバー
	public void SizeOver(bool flag)
	{
		m_sizeOver.SetActive(flag);
		m_isSizeOver = flag;
	}

	//レベル制限フラグ
	public void LevelLimit(string minLevel)
	{
		// A null or empty value hides the marker; for example, "5" shows it and sets its label to
		// "Lv.5".
		if(string.IsNullOrEmpty(minLevel))
		{
			//情報がないとき
			m_levelLimit.SetActive(false);
			m_isLevelLow = false;
		}
		else
		{
			//情報があるとき
			m_levelLimit.SetActive(true);
			m_isLevelLow = true;

			//ラベルの変更
			UILabel minLevelLabel = m_levelLimit.GetComponentInChildren<UILabel>();
			// The label is optional, and if it is absent only the marker and flag change.
			if(minLevelLabel != null)
			{
				minLevelLabel.text = "Lv." + minLevel;
			}
		}
	}

	//チェックマーク
	public void Check(bool flag)
	{
		foreach(UISprite sprite in m_checkSpriteList)
		{
			sprite.enabled = flag;
		}
		m_checkLabel.enabled = flag;
		m_isCheck = flag;
	}

	//チェックマーク
	public void Check(bool flag, int checkNo)
	{
		Check(flag);
		// Check(flag) runs first, so the label's visibility follows flag while its text is always
		// updated; for example, 2 gives "CHECK" and "2" on two lines.
		m_checkLabel.text = "CHECK\n" + checkNo;
	}

	//所属違い
	public void Lock()
	{
		m_lockPanel.SetActive(true);
		m_isLock = true;
	}

	//使用中か
	public void Used(bool flag)
	{
		m_used.SetActive(flag);
		m_isUsed = flag;
	}

    //デッキから削除
    public void ChangeRemoveIcon()
    {
        // Hides the regular icon and its info and state visuals so that only the remove marker
        // remains.
        m_remove.SetActive(true);

        m_iconObj.gameObject.SetActive(false);
        m_limit.SetActive(false);
        m_special.SetActive(false);
        m_infoLabel.enabled = false;
        m_bg.enabled = false;

        m_developPossible.SetActive(false);
        m_lock.enabled = false;
    }

	//EMPTY用のスロットアイコン
	public void ChangeEMPTYIcon(int empNo){
		m_empty.SetActive(true);
		// For example, empNo 3 shows "EMPTY" over "3".
		m_emptyLabel.text = "EMPTY" + "\n" + empNo;

		m_developPossible.SetActive(false);
		m_lock.enabled = false;

		m_remove.SetActive(false);
		m_iconObj.gameObject.SetActive(false);
		m_limit.SetActive(false);
		m_special.SetActive(false);
		m_infoLabel.enabled = false;
		m_bg.enabled = false;
	}




	//--------------------------
	//関数定義
	//--------------------------

	public void LongPress()
	{
		if(m_longPressCB != null)
		{
			// The item's m_uniqID is passed so one handler can serve every item in the list.
			m_longPressCB(m_uniqID);
		}
	} 

	public void LongRelease()
	{
		if(m_longReleaseCB != null)
		{
			m_longReleaseCB(m_uniqID);
		}
	}

	

	//--------------------------
	//情報を切り替えるためのアニメーション処理
	//--------------------------
	//表示情報が切り替わっている最中か
	bool m_changeAnime = false;

	//情報表示項目が、表示→非表示したときのアニメーションの終了関数
	public void ChangeTextAnimeHideEnd()
	{
		//	非表示アニメーション時のみ命令を行う
		if(0 == m_infoLabelTw.to)
		{
			//	表示情報を切り替える
			m_infoLabel.text = m_infoTextList[m_infoTextIndex];

			//	情報表示のアニメーション設定を変更する
			m_infoLabelTw.from = 0.0f;
			// Setting to back to 1 makes the next onFinished call of this method take the else
			// branch, which clears m_changeAnime and lets Update resume counting.
			m_infoLabelTw.to = 1.0f;
			m_infoLabelTw.duration = m_infoTwDuration;
			m_infoLabelTw.enabled = true;
			m_infoLabelTw.ResetToBeginning();

			//	情報項目をループして表示する場合、制限ユニットを表示している時だけ、制限ユニットの情報アニメーションを表示する
			if((m_infoTextIndex == (m_infoTextList.Length - 1)) && (m_limit.GetActive()))
			{
				// Fades the limit icon back in only when the last text is reached, which pairs
				// with the fade-out on wrap in Update.
				m_limitIconTween.from = 0.0f;
				m_limitIconTween.to = 1.0f;
				m_limitIconTween.duration = m_infoTwDuration;
				m_limitIconTween.enabled = true;
				m_limitIconTween.ResetToBeginning();
			}
		}
		else
		{
			//	情報表示項目が全て表示されているならば、情報変更アニメーション終了の合図を出す
			m_changeAnime = false;
		}
	}

	//	情報項目が表示、非表示を繰り返し終了時の関数
	void ChangeTextAnimeScreenEnd()
	{
		m_changeAnime	= false;
	}
	//--------------------------
	//--------------------------



	//--------------------------
	//--------------------------
	//押されたかどうかみて、押されたか押され終わったかでそれぞれのデリゲートを呼ぶ
	void OnPress(bool pressed)
	{
		//押された場合
		if(pressed)
		{
			// Called with true on press and false on release. These callbacks run separately from
			// the long-press ones wired to m_onPressEvent.
			if(m_pressCB != null)
			{
				m_pressCB(m_uniqID);
			}
		}
		//押されなかった場合
		else
		{
			if(m_releaseCB != null)
			{
				m_releaseCB(m_uniqID);
			}
		}
	}
	//--------------------------
	//--------------------------


	//ボタンが押せるかのフラグを設定する
	public void ButtonSuspend(bool flag, bool setEnabled)
	{
		// With no controller this does nothing. With setEnabled false only suspend changes.
		if(m_buttonController != null)
		{
			if(flag)
			{
				// When suspending, suspend is set before the button is disabled. When resuming,
				// the button is re-enabled before suspend is cleared, so the two steps run in
				// mirrored order.
				m_buttonController.suspend = flag;

				//ボタンの有効無効のフラグを操作することを前提にしているので
				//falseの時実施する
				if(setEnabled)
				{
					m_buttonController.isEnabled = !flag;
				}
			}
			else
			{
				//ボタンの有効無効のフラグを操作することを前提にしているので
				//falseの時実施する
				if(setEnabled)
				{
					m_buttonController.isEnabled = !flag;
				}

				m_buttonController.suspend = flag;
			}
		}
	}

	//流用検査
	public enum IconType
	{
		/// <summary>
		/// LoadThumbnail picks its loader and special-effect check from this value.
		/// </summary>
		Unit,
		Pilot,
		Part,
		BluePrint,
	}



    //機体の換装状況を示すアイコンの切り替え
    public void SetLimitBreakNum(int num)
    {
        // 0 hides the icon group. A value n from 1 to m_limitIcon.Length shows only sprite n-1;
        // for example, 2 enables m_limitIcon[1]. Any other value throws at the index.
        if (num == 0)
        {
            m_limitIconObj.SetActive(false);
        }
        else
        {
            m_limitIconObj.SetActive(true);
            for (int i = 0; i < m_limitIcon.Length; i++)
            {
                m_limitIcon[i].enabled = false;
            }
            m_limitIcon[num - 1].enabled = true;

        }
    }
}
