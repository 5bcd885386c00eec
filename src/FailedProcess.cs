/*
 * Runs the mission-failure flow, from the moment of failure to the choice to continue or give up.
 * FailedProcessStart pauses the game and raises a flag. While that flag is set, Update waits until
 * the failure is final, then calls FailedProcessStart2 every frame. The first of those calls
 * builds the failure panel and a hidden dialog and darkens the screen. Later calls only watch for
 * a click once the panel animation has ended. CallMissionRetryWindow then chains dialogs that use
 * a kit, buy one over the server or give up, and the result is exposed through the
 * ContinueProcedure, GiveUpProcedure and IsContinued flags.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

public class FailedProcess : MonoBehaviour {

    //==============================
    // Singleton interface.
    //==============================
    private static FailedProcess m_instance;
    /// <summary>
    /// Holds the first instance created in Awake, and is null until then.
    /// </summary>
    public static FailedProcess Ref { get { return m_instance; } }
    //==============================
    // Members.
    //==============================
    public float m_fadeOutDura = 5f;	//ブラック画面へのフェードアウト時間
    public float m_fadeinDura = 0.5f;	//ブラック画面からのフェードイン時間
    public float m_openWinDura = 1.0f;	//ミッション失敗ウィンドウ登場時間
    /// <summary>
    /// Shown here but not read by any method in this class.
    /// </summary>
    public Transform m_anchorTop;       //参照用の、今のUIの高さ基準位置
	public GameObject m_missionFailedPanel;	//ミッション失敗ウィンドウオブジェクト

	public GameObject		m_diaLogPrefab;		//（＊）確認画面プレハブオブジェクト
	/// <summary>
	/// Stays at the origin, so the dialog is placed at its parent's local zero.
	/// </summary>
	private Vector3			m_diaLogPos = new Vector3(0,0,0);	//（＊）確認画面位置
	public UIPanel			m_panel;
	/// <summary>
	/// Added to the panel's quarter-height anchor when the failure panel's y position is set.
	/// </summary>
	public float			m_offset;
	private		LerpGrayscaleEffect	m_lerpGrayscaleEffect;
	/// <summary>
	/// Cached in FailedProcessStart2 and used to suspend dialog input while server requests run, so
	/// the continue and purchase requests depend on that method having run first.
	/// </summary>
	private		UIDialogScript		m_dialogScript;

	/// <summary>
	/// Last computed quarter of the panel height, kept so Update moves the failure panel only when
	/// the height changes.
	/// </summary>
	private     float				m_failedPanelPos;
    private		GameObject			m_missionFailedObject;	//ミッション失敗ウィンドウオブジェクト
	private		GameObject			m_diaLogObject;			//（＊）確認画面オブジェクト
	/// <summary>
	/// Set true only after a successful continue response, and reset by FailedProcessStart.
	/// </summary>
	private		bool				m_continueProcedure = false;
	private		bool				m_giveUpProcedure = false;
	/// <summary>
	/// While true, Update polls each frame for the point at which to show the failure panel; it is
	/// cleared by a give up or a continue.
	/// </summary>
	private		bool				m_cameraEffectsStart = false;
	private		bool				m_isContinued = false;	// コンティニューしたかどうか
	/// <summary>
	/// Refreshed from the save data before the retry dialog shows it, and decremented after a
	/// successful continue.
	/// </summary>
	private		int					m_retryCount = 1;		// 再出撃キット所持個数
	private		bool				m_continueItemSoldOut;	// 再出撃キット売り切れフラグ
	/// <summary>
	/// A value of -1 means the price has not been fetched yet; once a response or the debug
	/// shortcut has set it, it is 0 or more.
	/// </summary>
	private		int					m_continueItemPrice = -1;	// 再出撃キット価格
	/// <summary>
	/// Set true in CallMissionRetryWindow, which stops a click on the finished panel from reopening
	/// the dialog.
	/// </summary>
	private		bool				m_skipFlag;				// ミッション失敗画面をスキップしているか
    //==============================
    // Properties.
    //==============================
	public bool ContinueProcedure{
		get{ return m_continueProcedure; }
		set{ m_continueProcedure = value;}
	}
	public bool GiveUpProcedure{
		get{ return m_giveUpProcedure; }
		set{ m_giveUpProcedure = value;}
	}
	public bool IsContinued{
		get{ return m_isContinued; }
	}
    //==============================
    // Unity events.
    //==============================
    //----------------------
    // Use this for initialization
    //----------------------
    void Awake()
    {
        // The first instance wins; any later one logs an error and destroys its whole GameObject.
        if ( m_instance != null ){
            Debug.LogError("シングルトンを多重に生成しました!");
            Destroy(gameObject);
            return;
        }
        m_instance = this;
    }

    //----------------------
    // Use this for initialization
    //----------------------
	void Start () {
		m_skipFlag = false;
		m_lerpGrayscaleEffect = Camera.main.GetComponent<LerpGrayscaleEffect>();
	}

    //----------------------
    // Update is called once per frame
    //----------------------
    void Update() {
        if (m_missionFailedObject != null) {
            // Tracks resolution changes: for a panel height of 720 the panel sits at y = 180 +
            // m_offset.
            if (m_failedPanelPos != m_panel.height * 0.25f) {
                m_failedPanelPos = m_panel.height * 0.25f;
                m_missionFailedObject.transform.localPosition = new Vector3(0, m_failedPanelPos + m_offset, 0);
            }
        }

        if (m_cameraEffectsStart) {
			bool isDead = true;
			
			// isDead starts true, so any result other than TimeOver or Failure shows the failure
			// panel straight away.
			switch(StorageData.m_missionResult) {
			case StorageData.MissionResult.TimeOver:	// タイムオーバー失敗
				// A time-over failure waits until the TimeOverProcess panel has closed.
				if(TimeOverProcess.Ref.isPanelOpen) {
					isDead = false;
				}
				break;
			case StorageData.MissionResult.Failure:		// 敗北・死亡
				foreach(ActionControllerScript character in MissionManager.Ref.PlayersList){	//a.全プレイヤー分判定
					// Any player who is not a ghost holds the failure panel back.
					if(character.IsGhost == false){	// 1人でも生存していたら
						//生存中のキャラクターがいる場合は、下記の演出に入らない（ミッション開始時やキャラクター復活時）
						isDead = false;
						break;
					}
				}
				break;
			}
			
			if(isDead == true) {
                // Called every frame once the failure is final; its guard makes only the first
                // call build objects.
                FailedProcessStart2();
			}
        }
    }

	// ミッション失敗画面へ遷移する直前の処理
    public void FailedProcessStart() {
		// Clears the outcome flags of an earlier failure in this scene.
		m_continueProcedure = false;
		m_giveUpProcedure = false;
        m_cameraEffectsStart = true;
        SpecialPause.Ref.Pause(true);

		// For a time-over, this starts the time-over panel, which Update then waits on.
		if(StorageData.m_missionResult == StorageData.MissionResult.TimeOver) {
			TimeOverProcess.Ref.TimeOverProcessStart();
		}
    }

	// ミッション失敗画面オブジェクト生成
    public void FailedProcessStart2() {
        //生成済みなら処理しない
        if (m_missionFailedObject != null) {
			// The panel's animation counts as finished when the tween value equals its target.
			TweenScale ts = m_missionFailedObject.GetComponentInChildren<TweenScale>();
			if(ts != null && ts.value == ts.to && !m_skipFlag) {	// アニメーション終了
				if(Input.GetMouseButtonUp(0)) {	//クリック
					CallMissionRetryWindow();
				}
			}
			return;
		}

        // Parented beside this object so it shares the same UI root.
        m_missionFailedObject = Instantiate(m_missionFailedPanel) as GameObject;
        m_missionFailedObject.transform.parent = transform.parent;
        m_failedPanelPos = m_panel.height * 0.25f;
        m_missionFailedObject.transform.localPosition = new Vector3(0, m_failedPanelPos + m_offset, 0);

        m_missionFailedObject.transform.localScale = Vector3.one;

        //ミッション失敗ウィンドウアニメーションをデータで変更(演出会議後、短めのモーションにしてもらったので調整)
        m_missionFailedObject.GetComponentInChildren<TweenScale>().duration = m_openWinDura;

		//コンティニューダイアログ
		m_diaLogObject = Instantiate(m_diaLogPrefab) as GameObject;
		m_diaLogObject.transform.parent = transform.parent;
		m_diaLogObject.transform.localPosition = m_diaLogPos;
		m_diaLogObject.transform.localRotation = Quaternion.identity;
		// Starts at scale zero so the dialog stays hidden until the tween below grows it.
		m_diaLogObject.transform.localScale = Vector3.zero;

		//パネルが出てくる演出
		TweenScale m_scale = m_diaLogObject.AddComponent<TweenScale>();
		// The dialog grows from zero to full size over 0.5 s after a 2 s delay; z is held at 1
		// throughout.
		m_scale.delay = 2f;
		m_scale.duration = 0.5f;
		m_scale.from = new Vector3(0,0,1);
		m_scale.to = new Vector3(1,1,1);

        ScreenEffectScript.CameraDepth(9f);
        // Fades to black at alpha 160 over m_fadeOutDura and passes the name of FadeOutFinish,
        // which has an empty body.
        ScreenEffectScript.ToColorBegin(new Color32(0, 0, 0, 160), m_fadeOutDura, this.gameObject, "FadeOutFinish");

		m_dialogScript=m_diaLogObject.GetComponent<UIDialogScript>();

		// Passes a callback that also opens the retry window, so this window can be reached from
		// this callback or from a click.
		CriSoundManager.PlayMainBgm("BGM_FAILURE", delegate {
			CallMissionRetryWindow();
		});
    }

	//コンティニュー確認画面表示
	void MissionRetryYesCB(){
		// Re-uses the same dialog object, hiding it before reopening it as the kit-use
		// confirmation.
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		UIDialogScript.UIDialogCB[] cbArray=new UIDialogScript.UIDialogCB[]{
				new UIDialogScript.UIDialogCB(RetryItemUseYesCB),
				new UIDialogScript.UIDialogCB(RetryItemUseNoCB),
			};
		m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(1);	// NOを選択させる
		m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.RetryItemUseConfirmation,cbArray);
	}

	void MissionRetryNoCB(){
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		UIDialogScript.UIDialogCB[] cbArray=new UIDialogScript.UIDialogCB[]{
				new UIDialogScript.UIDialogCB(GiveUpYesCB),
				new UIDialogScript.UIDialogCB(GiveUpNoCB),
			};
		// The give-up confirmation warns that the items won in this mission will be lost.
		string[] m_message=new string[]{"獲得した以下のアイテムは失われます"};
		m_diaLogObject.GetComponent<UIDialogScript>().SetParams(m_message);
		m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(1);	// NOを選択させる
		m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.GiveUpConfirmation,cbArray);
	}
	/// <summary>
	/// Re-reads the first Continue item's count from save data, then reopens the retry window.
	/// </summary>
	void BuyRetryItemCB(){
		// コンティニューキットの個数を取得
		// 自動購入の場合、再購入後の個数
		List<s_item_save_data> list = StorageData.FindSaveDataItemByType(StorageData.GiftType.Continue);
		m_retryCount = list[0].num;

		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		//コンティニュー確認ウィンドウへ戻る
		CallMissionRetryWindow();
	}
	void RetryItemUseYesCB(){
		// A kit is used only after the server confirms it in ResponseContinue.
		RequestContinue();
	}
	void RetryItemUseNoCB(){
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		//コンティニュー確認ウィンドウへ戻る
		CallMissionRetryWindow();
	}

	void GiveUpYesCB() {
		if(m_diaLogObject != null){
			m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();
		}
		// Both objects are destroyed through a ref, which lets the helper clear the fields.
		UtilityScript.SafeDestroy(ref m_diaLogObject);
		UtilityScript.SafeDestroy(ref m_missionFailedObject);

		// Clearing m_cameraEffectsStart stops Update from rebuilding the failure panel.
		m_giveUpProcedure = true;
		m_cameraEffectsStart = false;	//失敗エフェクトフラグ戻す
	}
	void GiveUpNoCB() {
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		//コンティニュー確認ウィンドウへ戻る
		CallMissionRetryWindow();
	}

	void BuyContinueItemYesCB() {
		RequestPurchaseContinueItem();
	}
	void BuyContinueItemNoCB() {
		//再購入しない場合は
		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();

		UIDialogScript.UIDialogCB[] cbArray=new UIDialogScript.UIDialogCB[]{
			new UIDialogScript.UIDialogCB(GiveUpYesCB),
			new UIDialogScript.UIDialogCB(GiveUpNoCB),
		};
		string[] m_message=new string[]{"獲得した以下のアイテムは失われます"};
		m_diaLogObject.GetComponent<UIDialogScript>().SetParams(m_message);
		m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(1);	// NOを選択させる
		m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.GiveUpConfirmation,cbArray);
	}

	//コンティニュー確認ウィンドウ表示
	void CallMissionRetryWindow() {
		List<s_item_save_data> list = StorageData.FindSaveDataItemByType(StorageData.GiftType.Continue);
		// When the price is unknown and no kit is held (the list is null, empty or its first count
		// is 0), the price is fetched first; ResponseContinueItemPrice re-enters here once it is
		// set.
		if(m_continueItemPrice < 0) {
			if (list==null || list.Count==0 || list[0].num==0) {
				RequestContinueItemPrice();
				return;
			}
		}

		// Any later click on the finished failure panel is ignored from here on.
		m_skipFlag = true;	// ミッション失敗画面をスキップしている
		
		CriSoundManager.PlayMainBgm("BGM_CONTINUE");

		// With no stage manager or quest data, continuing is allowed by default.
		QuestData.MissionContinueKitAvailability availability = QuestData.MissionContinueKitAvailability.Continue_Available_TimerReset;
		if (PhotonStageManager.Ref != null && PhotonStageManager.Ref.m_questData != null) {
			availability = (QuestData.MissionContinueKitAvailability)PhotonStageManager.Ref.m_questData.m_continueKitAvailability;
		}

		//mission_continue_kit_availability が0:継続利用不可
        if (availability == QuestData.MissionContinueKitAvailability.Continue_Unavailable) {
            // The false argument blanks the kit-count line, since kits cannot be used in this
            // quest.
            createMissionGiveUpDialog(false);
        } else
		//mission_continue_kit_availability が1:継続利用可
        if(list!=null && list.Count > 0 && list[0].num>0) {
			// 自動購入の場合、再購入後の個数
			m_retryCount = list[0].num;

			// Three callbacks: use a kit, decline (leading to give up), and a third that refreshes
			// the kit count.
			UIDialogScript.UIDialogCB[] cbArray=new UIDialogScript.UIDialogCB[]{
				new UIDialogScript.UIDialogCB(MissionRetryYesCB),
				new UIDialogScript.UIDialogCB(MissionRetryNoCB),
				new UIDialogScript.UIDialogCB(BuyRetryItemCB),
			};
			string[] m_message=new string[]{
				"現在 {0}個所持",
				"コンティニューキットを１個使用して\n現在のクエストを続けますか？",
				"CANCELを押すと、\n獲得した以下のアイテムは失われます"
			};
			// Each dialog is opened only while the dialog object exists; after a give up or a
			// continue it has been destroyed, so nothing opens.
			if(m_diaLogObject != null){
				m_message[0] = LanguageManager.Format(m_message[0], m_retryCount);
				m_message[1] = LanguageManager.getText(m_message[1]);
				m_message[2] = LanguageManager.getText(m_message[2]);
				m_diaLogObject.GetComponent<UIDialogScript>().SetParams(m_message);
				m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(1);	// NOを選択させる
				m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.MissionRetryConfirmation,cbArray);
			}
		}
		//mission_continue_kit_availability が1:継続利用可、かつ再出撃キットを所持していない
		else
        if (!m_continueItemSoldOut && StorageData.m_userData.player_data[0].haro_coin >= m_continueItemPrice) {
            UIDialogScript.UIDialogCB[] cbArray = new UIDialogScript.UIDialogCB[]{
				new UIDialogScript.UIDialogCB(BuyContinueItemYesCB),
				new UIDialogScript.UIDialogCB(BuyContinueItemNoCB),
				new UIDialogScript.UIDialogCB(BuyRetryItemCB),
			};
			string[] m_message=new string[]{
				"現在 {0}個所持",
				"コンティニューキットを所持していません\n{0}HCで購入しますか？\n（現在 {1}HC所持）",
				"獲得した以下のアイテムは失われます"
			};
			if(m_diaLogObject != null){

				m_message[0] = LanguageManager.Format(m_message[0], 0);
				// Fills in the price and the current coin balance.
				m_message[1] = LanguageManager.Format(m_message[1], m_continueItemPrice, StorageData.m_userData.player_data[0].haro_coin);
				m_message[2] = LanguageManager.getText(m_message[2]);
				m_diaLogObject.GetComponent<UIDialogScript>().SetParams(m_message);

				m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(1);	// NOを選択させる
				m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.MissionRetryConfirmation,cbArray);
			}
		}
		//mission_continue_kit_availability が1:継続利用可、再出撃キットを所持しておらず、ショップでの購入が出来ない場合
        else {
			// Reached when no kit is held and one cannot be bought; the dialog shows a count of 0.
			createMissionGiveUpDialog();
		}
	}
	
	void createMissionGiveUpDialog(bool isDispHaveItem = true){
		// Give up is the only choice: the second and third callbacks are null.
		UIDialogScript.UIDialogCB[] cbArray=new UIDialogScript.UIDialogCB[]{
			new UIDialogScript.UIDialogCB(GiveUpYesCB),
			null,
			null,
		};
		string[] m_message=new string[]{
			"現在 {0}個所持",
			"クエスト選択画面に戻ります",
			"獲得した以下のアイテムは失われます"
		};
		if(m_diaLogObject != null){

			//「現在の個数表示」の非表示
			if(isDispHaveItem == false){
				m_message[0] = string.Empty;
			}else{
				m_message[0] = LanguageManager.Format(m_message[0], 0);
			}

			m_message[1] = LanguageManager.getText(m_message[1]);
			m_message[2] = LanguageManager.getText(m_message[2]);
			m_diaLogObject.GetComponent<UIDialogScript>().SetParams(m_message);
			// Back key slot 0 maps to GiveUpYesCB, the only callback set.
			m_diaLogObject.GetComponent<UIDialogScript>().SetBackKey(0);
			m_diaLogObject.GetComponent<UIDialogScript>().OpenWindow(MessageInfoType.MissionRetryConfirmation,cbArray);
		}
	}

	// 画面を明るくしていく
	void Fadein() {
		// Passes the name of FadeInFinish, which sets the camera depth to 80 in place of the 9 set
		// when the screen darkened.
		ScreenEffectScript.FadeInBegin(m_fadeinDura, this.gameObject, "FadeInFinish");
	}

	void FadeInFinish() {
		ScreenEffectScript.CameraDepth(80f);
	}

    void FadeOutFinish() {
    }

    #region Continue
    void RequestContinue()
    {
        // Dialog input stays suspended until the response arrives.
        m_dialogScript.suspend = true;

        continue_Q sendData = new continue_Q();
        sendData.type = (int)eContinue.ItemUse;
        sendData.mission_id = StorageData.m_missionBase.mission_id;

		GssSiteServer.ConnectWithTicket<continue_R>(sendData, ResponseContinue);
    }

    void ResponseContinue(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        if (cR._error != GssSiteSystem.GameConnectError.NONE)
        {
            // On an error, input is restored and the dialog stays open with nothing changed.
            m_dialogScript.suspend = false;
            return;
        }

        continue_R resData = cR as continue_R;	// キャスト（型変換メソッド）

        //コンティニューキット減らす
        m_retryCount--;
        var itemData = StorageData.FindSaveDataItemByType(StorageData.GiftType.Continue);
        // Removes one unit of the first Continue item from local save data, matching the kit the
        // server consumed.
        StorageData.DeleteSaveDataItem(itemData[0].item_mst_id, 1);

        DropItemManager.Ref.OnContinue();

		m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();
		Destroy(m_diaLogObject);
		Destroy(m_missionFailedObject);
		m_diaLogObject = null;
		m_missionFailedObject = null;
		m_continueProcedure = true;
		// Clears the polling flag so Update stops showing the failure panel after the revive.
		m_cameraEffectsStart = false;	//失敗エフェクトフラグ戻す
		m_isContinued = true;
		Fadein();

        m_dialogScript.suspend = false;
    }

    void RequestContinueItemPrice()
    {
		// The debug UI skips the server and uses a fixed price of 300 at once.
		if(MissionManager.Ref.m_debugUI){
			m_continueItemPrice = 300;
			CallMissionRetryWindow();
			return;
		}

        get_continue_item_price_Q sendData = new get_continue_item_price_Q();

		GssSiteServer.ConnectWithTicket<get_continue_item_price_R>(sendData, ResponseContinueItemPrice);
    }

    void ResponseContinueItemPrice(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        if (cR._error != GssSiteSystem.GameConnectError.NONE)
        {
            // On an error the kit is marked sold out at price 0 and the method returns without
            // reopening the window.
            m_continueItemPrice = 0;
            m_continueItemSoldOut = true;

            return;
        }

        get_continue_item_price_R resData = cR as get_continue_item_price_R;	// キャスト（型変換メソッド）
        m_continueItemPrice = resData.price;

        // A negative price from the server means the kit cannot be bought; for example, -1 becomes
        // price 0 with sold-out set, so the re-entry shows the give-up dialog.
        if (m_continueItemPrice < 0)
        {
            m_continueItemPrice = 0;
            m_continueItemSoldOut = true;
        }
        else
        {
            m_continueItemSoldOut = false;

        }

        CallMissionRetryWindow();
    }

    void RequestPurchaseContinueItem()
    {
		// Returns with no request when there is no mission data or the debug UI is on, so the
		// purchase dialog stays as it was.
		if(StorageData.m_missionBase==null){	//null対策（時間切れ失敗で発生）
			return;
		}
		if(MissionManager.Ref.m_debugUI){
			return;
		}

        m_dialogScript.suspend = true;

        purchase_continue_item_Q sendData = new purchase_continue_item_Q();
        sendData.mission_id = StorageData.m_missionBase.mission_id;

		GssSiteServer.ConnectWithTicket<purchase_continue_item_R>(sendData, ResponsePurchaseContinueItem);
    }

    void ResponsePurchaseContinueItem(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        if (cR._error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }

        purchase_continue_item_R resData = cR as purchase_continue_item_R;	// キャスト（型変換メソッド）
        // Stores the coin balance returned by the server.
        StorageData.m_userData.player_data[0].haro_coin = resData.haro_coin;

        //アイテムリスト再取得
        load_all_item_list_Q sendData = new load_all_item_list_Q();

		// Reloads all items so the kit just bought is visible to CallMissionRetryWindow.
		GssSiteServer.Connect<load_all_item_list_R>(sendData, ResponseLoadItemList);
    }

    void ResponseLoadItemList(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        if (cR._error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }

        load_all_item_list_R resData = cR as load_all_item_list_R;	// キャスト（型変換メソッド）

        // The local item list is replaced only on success; otherwise the old list is kept.
        if (resData.result == (int)eLoadAllItemList.Success)
        {
            StorageData.m_itemSaveDataList = new System.Collections.Generic.List<s_item_save_data>(resData.item_array);
        }

        //確認画面閉じる
        m_dialogScript.suspend = false;
        // Returning to the retry window now finds the kit and offers the kit-use dialog.
        m_diaLogObject.GetComponent<UIDialogScript>().DeactiveObject();
        //コンティニュー確認ウィンドウ
        CallMissionRetryWindow();

    }
    #endregion
}
