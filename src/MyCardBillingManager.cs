/*
 * Runs a MyCard purchase as a chain of steps. GetAuthCode asks the game server for an auth code
 * for a shop item. On success it records the item's id, price and name, persists the id and name,
 * and calls StartPay. StartPay checks the auth code and SDK handle and keeps the callbacks.
 * PayCompleted parses the SDK's JSON result, checks the paid amount against the stored price,
 * persists the transaction, and then calls Buy. Buy redeems the code with the server, updates the
 * coin balance, clears the persisted transaction and shows dialogs, retrying certain server errors
 * a limited number of times.
 */
using UnityEngine;
using System;
using GssSiteSystem;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// マイカード課金管理
/// </summary>
public class MyCardBillingManager : MonoBehaviour
{
    /// <summary>
    /// 台湾マイカード課金状態
    /// </summary>
    private enum MyCardBillingPayState
    {
        /// <summary>
        /// Unknown means both "no error found" in GetBuyExCeption and "unrecognised code" in
        /// PayCompleted; the other values are cast to int and passed to OpenDialog as dialog
        /// numbers.
        /// </summary>
        MyCardBillingPayState_Unknown = -1,   // Unknown
        MyCardBillingPayState_MBP001 = 60,               // MBP001
        MyCardBillingPayState_MBP002 = 61,               // MBP002
        MyCardBillingPayState_MBP003 = 62,               // MBP003
        MyCardBillingPayState_MBP004 = 63,               // MBP004
        MyCardBillingPayState_MBP099 = 64,               // MBP099
        MyCardBillingPayState_ERR001 = 65,               // ERR001
        MyCardBillingPayState_GEN001 = 70,               // GEN001
    }


    /// <summary>リトライ回数</summary>
    public const int RETRY_CONNECT_MAX = 5;
    public Texture item1;
    public Texture item2;
    public Texture item3;
    public GUISkin mySkin;

    #region Params

    public bool m_openFlag = false;

    /// <summary>
    /// MyCardBillingManager instance
    /// </summary>
    private static MyCardBillingManager m_instance;

    //檢查呼叫非同步操作是否成功 callback:回傳執行非同步操作結果
    private AndroidJavaClass MyCardSDK;

    //記錄台灣ＳＤＫ回傳結果
    private GetAuthCodeResult authcodeOBJ;

    /// <summary>
    /// Overwritten by every PayCompleted call with the latest deserialized SDK result.
    /// </summary>
    private SDKResult sdkOBJ;

    //記錄選擇之測試或正式伺服器
    private int toolbarId;
    //紀錄按鈕文字
    private string[] toolbarInfo;
    /// <summary>
    /// Start clears this in non-debug builds, and OnGUI clears it on every GUI pass.
    /// </summary>
    public bool m_enable = true;
    public bool m_positionRight = true;
    public Vector2 m_ButtonSize = new Vector2(100, 40);

    public bool m_cameraViewScript = true;
    public Vector2 m_offset = new Vector2(0, 0);

    public int m_fontSize = 18;
    #endregion
    #region MyCardSDKAuthProcess
    /// <summary>
    /// Set by GetAuthCode or the CurrentAuthCode setter; StartPay refuses to continue while it is
    /// empty, Buy sends it, and PayCompleted persists it.
    /// </summary>
    private string AuthCode = string.Empty;
    //系統交易流水號
    private string FacTradeSeq = string.Empty;
    //遊戲代號
    private string FacServiceId = string.Empty;
    //會員認證碼
    private string CustomerId = string.Empty;
    //交易名稱
    private string ProductName = string.Empty;
    //交易金額
    private string Amount = string.Empty;
    //MyCard提供
    private string Key = string.Empty;
    //測試伺服器
    private string SandBoxMode = string.Empty;
    //授權交易幣別
    private string Currency = "TWD";
    //商品代碼
    private string ItemCode = string.Empty;
    //付費方式
    private string PaymentType = string.Empty;

    //回傳的訊息
    private string ErrorMsg = string.Empty;

    //回傳的付款結果
    private string payresult = string.Empty;

    //紀錄付款報表
    private string paymentConfirmResult = string.Empty;


	/// <summary>選択中のショップID</summary>
	private short	m_currentSelectShopId = -1;
	/// <summary>選択中のショップ価格</summary>
	private short	m_currentSelectShopPrice = 0;
	/// <summary>購入ショップ名</summary>
	private string	m_currentSelectItemName = string.Empty;
    #endregion
    #region MyCardSDKEvents

    /// <summary>
    /// Stored by StartPay and read by PayCompleted when it hands them to Buy, so StartPay must run
    /// before a payment result arrives.
    /// </summary>
    private EventDelegate.Callback	m_PaymentSuccess = null;
    private EventDelegate.Callback	m_PaymentFailed = null;

	/// <summary>選択中のショップID</summary>
	/// <param name="id">selected shop ID </param>
	public short CurrentSelectShopId
	{
		// These write-only setters let a caller fill the selection and auth code directly, without
		// GetAuthCode, before calling Buy, which reads only these fields.
		set
		{
			m_currentSelectShopId = value;
		}
	}

	/// <summary>選択中のショップ価格</summary>
	/// <param name="id">selected shop Price </param>
	public short CurrentSelectShopPrice
	{
		set
		{
			m_currentSelectShopPrice = value;
		}
	}

	/// <summary>選択中のショップ名</summary>
	/// <param name="id">selected shop name </param>
	public string CurrentSelectItemName
	{
		set
		{
			m_currentSelectItemName = value;
		}
	}

	/// <summary>課金時に使用するAuthCode</summary>
	/// <param name="authCode">Auth Code </param>
	public string CurrentAuthCode
	{
		set
		{
			AuthCode = value;
		}
	}

	/// <summary>Ref MyCardBillingManager</summary>
	public static MyCardBillingManager Ref{
		// Returns the instance registered in Awake; null until some instance has awoken.
		get {
			return m_instance;
		}
	}

	#endregion Params
	#region MonoBehaviour functions

	/// <summary>
	/// Initialize data when loaded
	/// </summary>
	void Awake()
	{
		// The first instance wins; any later one logs an error and destroys its own GameObject, so
		// Ref keeps the first.
		if (m_instance == null) {
			m_instance = this;
		} else {
			Debug.LogError("シングルトン多重生成");
			Destroy(base.gameObject);
		}
	}

    /// <summary>
    /// Initialize when start to run
    /// </summary>
    void Start()
    {
        #region parameters setup
        // Non-debug builds switch to "false", disable the button and return before toolbarInfo is
        // built, leaving it null.
        SandBoxMode = "true";
        //台湾マイカード用：デバックビルド以外の場合はボタン無しとする
        if (!Debug.isDebugBuild)
        {
            SandBoxMode = "false";
            m_enable = false;
            return;
        }
        #endregion

        #region prepare for debug popup
        toolbarInfo = new string[] { "Test Server", "Real Server" };
        #endregion

    }

    /// <summary>
    /// Occur per Frame
    /// </summary>
    void Update()
    {
    }

    /// <summary>
    /// Draw GUI
    /// </summary>
    void OnGUI()
    {
        // Because this runs every GUI pass, m_enable is false after the first OnGUI regardless of
        // what Start set.
        m_enable = false;
    }

    #endregion MonoBehaviour

    #region MyCardBillingManager functions

    #region MyCardSDKBilling

    //亂數產生器 交易序號
    private string Random_FacTradeSeq()
    {
        // The int overload of Random.Range excludes the maximum, giving 1 to 29,999,999; the 1 is
        // appended as text, so 42 yields "FacTradeSeq142".
        int FacIDRandom = UnityEngine.Random.Range(1, 30000000);
        string R_FacID = "FacTradeSeq" + 1 + FacIDRandom;
        return R_FacID;
    }

    private void initializeSaveAuthCode()
    {
        Debug.Log("[台湾MyCard] Initialize Save AuthCode");

        // Clears all five persisted transaction fields and saves; Buy calls this after success or
        // code 3531, and only when a persisted auth code exists.
        StorageData.saveData.m_appData.m_CurTransMyCardPayReturnCode = string.Empty;
        StorageData.saveData.m_appData.m_CurTransMyCardPayResultCode = string.Empty;
        StorageData.saveData.m_appData.m_CurTransMyCardShopID = -1;
        StorageData.saveData.m_appData.m_CurTransShopItemName = string.Empty;
        StorageData.saveData.m_appData.m_CurTransMyCardAuthCode = string.Empty;

        //処理結果の保存
        StorageData.SaveApp();
    }

	/// <summary>
	/// AuthCode取得
	/// </summary>
	/// <param name="shopdata">shop data</param>
	/// <param name="success">success callback</param>
	/// <param name="failure">failure callback</param>
	public void GetAuthCode(GssSiteSystem.GameConnectProt.s_shop_data shopdata, EventDelegate.Callback success, EventDelegate.Callback failure)
	{
		//--------------
		//Action処理
		//--------------
		//ReqMsgから要求パラメータ設定
		var req = new get_mycard_auth_code_Q();
		// The request carries only the shop id.
		req.shop_id	= shopdata.shop_id;

		Debug.Log("[台湾MyCard] AuthCode取得中… ");
		// 配信処理をRequest
		GssSiteServer.Connect<get_mycard_auth_code_Q>(req, (GssSiteSystem.GameConnect.GssProtocolBase cR) => {
			//エラー判定
			GameConnectError	eRet	= cR._error;
			if (eRet == GameConnectError.NONE)
			{//レスポンス結果

				//レスポンスデータCast
				get_mycard_auth_code_R	response	= (get_mycard_auth_code_R)cR;

				// With no connection error but a result other than 1, neither callback is invoked.
				if(response.result == 1)	// 認証成功
				{
					Debug.Log("[台湾MyCard] AuthCode取得成功!");

					AuthCode = response.auth_code;
					// The price stored here is what GetBuyExCeption later compares with the amount
					// the SDK reports.
					m_currentSelectShopId = shopdata.shop_id;
					m_currentSelectShopPrice = shopdata.show_price;
					m_currentSelectItemName = shopdata.item_name;

					// マイカード関連の値を端末に保存する
					StorageData.saveData.m_appData.m_CurTransMyCardShopID = m_currentSelectShopId;
					// Only the shop id and name are persisted at this point; PayCompleted persists
					// the auth code and result codes later.
					StorageData.saveData.m_appData.m_CurTransShopItemName = m_currentSelectItemName;

					//処理結果の保存
					StorageData.SaveApp();

					// The same callbacks pass on to StartPay, which keeps them for PayCompleted.
					StartPay(success, failure);
				}
			}
			else						// 通信失敗
			{
				Debug.Log("[台湾MyCard] AuthCode取得失敗!");
				if(failure != null)
				{
					failure();
				}
			}
		});
	}

    /// <summary>
    /// payment
    /// </summary>
    /// <param name="success">success callback</param>
    /// <param name="failure">failure callback</param>
    public void StartPay(EventDelegate.Callback success, EventDelegate.Callback failure)
    {
        bool isStopException = false;
        #region exception

        // If the auth code is empty or the SDK handle is null, the screen is redisplayed and the
        // method returns without storing or calling either callback.
        if(string.IsNullOrEmpty(AuthCode))
        {
            isStopException = true;
        }

        if(MyCardSDK == null)
        {
            isStopException = true;
        }

        if(isStopException)
        {
            #region 2022/05/18 ショップ購入処理の改修
            ScreenSwitchingDirecting.Ref.ScreenDisplay();
            #endregion
            return;
        }
        #endregion

        // Kept in fields because PayCompleted, not this method, triggers Buy.
        m_PaymentSuccess = success;
        m_PaymentFailed = failure;

        string sceneNameManager = string.Empty;
        if (!Debug.isDebugBuild)
        {
            sceneNameManager = "SceneManager";
        }
        else
        {
            sceneNameManager = "SceneManagerDummy";
        }

        #region 2022/05/18 ショップ購入処理の改修
        // The normal path also ends by redisplaying the screen.
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
		#endregion
	}

	/// <summary>
	/// OnCallPay Fishish
	/// </summary>
	/// <param name="result">result string</param>
	private void PayCompleted(string result)
    {
        Debug.Log("Return MyCard SDK paid results:" + result);

        // Holds the raw SDK string; PayCancel replaces it with "PayCancel".
        payresult = result;

        //解析傳回字串
        sdkOBJ = JsonFx.Json.JsonReader.Deserialize<SDKResult>(payresult);

        //物件空值離開
        if (sdkOBJ == null)
        {
            // An unparsable result returns with no dialog and no callback.
            Debug.Log("sdkOBJ is Null!");
            return;
        }

        //傳回資訊
        Debug.Log("Return Code:" + sdkOBJ.returnCode);
        Debug.Log("Return result:" + sdkOBJ.payResult);

        //判斷傳回碼是否為空，若是直接離開
        if (string.IsNullOrEmpty(sdkOBJ.returnCode) || string.IsNullOrEmpty(sdkOBJ.payResult))
        {
            // Missing codes likewise return silently.
            Debug.Log("sdkOBJ.ReturnCode Or sdkOBJ.PayResult is Null!");
            return;
        }

        //判斷回傳值是否有錯誤
        if (sdkOBJ.returnCode.Equals("1") && sdkOBJ.payResult.Equals("3"))
        {
            // Only returnCode "1" together with payResult "3" proceeds toward Buy; every other
            // pair goes to the prefix mapping below.
            MyCardBillingPayState aPayState = this.GetBuyExCeption(sdkOBJ);

            //料金チェック
            if (aPayState == MyCardBillingPayState.MyCardBillingPayState_ERR001)
            {
                // A price mismatch shows the ERR001 dialog and stops before anything is saved or
                // bought.
                CommonMessageDialogScript.Ref.OpenDialog((int)aPayState, null);
                return;
            }

            //毎回初期化があるが、次回以降もエラーが起きた場合のためにスリープ中の消失を防ぐ
            StorageData.saveData.m_appData.m_CurTransMyCardPayReturnCode = sdkOBJ.returnCode;
            // Persisting the auth code here is what lets Buy clear the saved transaction once the
            // server confirms it.
            StorageData.saveData.m_appData.m_CurTransMyCardPayResultCode = sdkOBJ.payResult;
            StorageData.saveData.m_appData.m_CurTransMyCardShopID = m_currentSelectShopId;
            StorageData.saveData.m_appData.m_CurTransShopItemName = m_currentSelectItemName;
            StorageData.saveData.m_appData.m_CurTransMyCardAuthCode = AuthCode;

            //処理結果の保存
            StorageData.SaveApp();

            Debug.Log("[台湾MyCard] Buy Start");
            #region 2022/05/18 ショップ購入処理の改修

            // Buy runs only once the hide transition's callback fires, using the callbacks
            // StartPay stored, with both dialog flags on and the full retry budget.
            ScreenSwitchingDirecting.Ref.ScreenHide(() =>
			{
                Buy(m_PaymentSuccess, m_PaymentFailed, true, true, RETRY_CONNECT_MAX);

			});

			#endregion
        }
        else
        {
            //2016/09/09 [Fix] Check Error Code.
            MyCardBillingPayState aPayState = MyCardBillingPayState.MyCardBillingPayState_Unknown;

            //ReturnCodeと決済結果判定
            if (sdkOBJ.returnCode.StartsWith("MBP001"))
            {
                // Matching uses prefixes tested in order, so a code such as "MBP001xx" maps to
                // MBP001.
                aPayState = MyCardBillingPayState.MyCardBillingPayState_MBP001;
            }
            else if (sdkOBJ.returnCode.StartsWith("MBP002"))
            {
                aPayState = MyCardBillingPayState.MyCardBillingPayState_MBP002;
            }
            else if (sdkOBJ.returnCode.StartsWith("MBP003"))
            {
                aPayState = MyCardBillingPayState.MyCardBillingPayState_MBP003;
            }
            else if (sdkOBJ.returnCode.StartsWith("MBP004"))
            {
                aPayState = MyCardBillingPayState.MyCardBillingPayState_MBP004;
            }
            else if (sdkOBJ.returnCode.StartsWith("MBP099"))
            {
                aPayState = MyCardBillingPayState.MyCardBillingPayState_MBP099;
            }

            //エラー分岐
            if(aPayState == MyCardBillingPayState.MyCardBillingPayState_Unknown)
            {
                // An unrecognised code returns with no dialog and no callback.
                return;
            }
            else
            {
                #region 2022/05/18 ショップ購入処理の改修
                // The enum value is the dialog number, e.g. MBP003 opens dialog 62; the stored
                // failure callback is not invoked in this branch.
                CommonMessageDialogScript.Ref.OpenDialog((int)aPayState, null);
                #endregion
            }
        }
    }


	/// <summary>
	/// get buy exception
	/// </summary>
	/// <param name="sdkObj">billing result</param>
	/// <returns>MyCardBillingPayState</returns>
	private MyCardBillingPayState GetBuyExCeption(SDKResult sdkObj)
	{
		// The do/while(false) lets break jump straight to the single return.
		MyCardBillingPayState aPayState = MyCardBillingPayState.MyCardBillingPayState_Unknown;

		do
		{
			if (sdkObj == null)
			{
				break;
			}

			int aShopPrice = m_currentSelectShopPrice;
			// The amount string is parsed and then truncated by the int cast: "150.9" becomes 150.
			float aPriceF = float.Parse(sdkObj.amount);
			int aNowPriceI = (int)aPriceF;

			// With a stored price of 150, an amount of "150.00" matches and returns Unknown,
			// meaning no error; "120" returns ERR001.
			if (aShopPrice != aNowPriceI)
			{
				//料金不一致
				aPayState = MyCardBillingPayState.MyCardBillingPayState_ERR001;
			}
		}
		while (false);

		return aPayState;
	}

	/// <summary>
	/// 購入
	/// </summary>
	/// <param name="success"></param>
	/// <param name="failure"></param>
	public void Buy(EventDelegate.Callback success, EventDelegate.Callback failure, bool isOpenDialog = true, bool isOpenDialogFaild = true, int retryCount = RETRY_CONNECT_MAX, bool isReSettlement = false)
	{
		//--------------
		//Action処理
		//--------------
		//ReqMsgから要求パラメータ設定
		var req = new payment_haro_coin_by_mycard_Q();
		// All values come from fields, so GetAuthCode or the setters must have filled them first.
		req.shop_id		= m_currentSelectShopId;
		req.auth_code	= AuthCode;
		req.bank_currency_code = null;
		req.price = "0";
		Debug.Log("[台湾MyCard] Buy shop_id:" + req.shop_id);
		Debug.Log("[台湾MyCard] Buy auth_code:" + req.auth_code);

		// AuthCodeを使うためにもう一つConnectを呼ぶ
		GssSiteServer.ConnectWithTicket<payment_haro_coin_by_mycard_Q>(req, (cR)=>
		{
			switch(cR._error)
			{
				case GameConnectError.NONE:					// エラーなし
				{
					//レスポンスデータCast
					payment_haro_coin_by_mycard_R response = (payment_haro_coin_by_mycard_R)cR;
					if(response.result == 1)			// 認証成功
					{
						Debug.Log("[台湾MyCard] Buy Success!");
						// ハロコインを更新
						StorageData.playerSaveData.haro_coin = response.haro_coin;

						// Clears the persisted transaction only when one was saved.
						if (!String.IsNullOrEmpty(StorageData.saveData.m_appData.m_CurTransMyCardAuthCode))
                        {
							initializeSaveAuthCode();
                        }
						// With dialogs off, success is called immediately and the switch exits.
						if (!isOpenDialog)
						{
							if (success != null)
							{
								success();
							}

							break;
						}

						string str = string.Empty;
						string ReSettlementstr_01 = string.Empty;
						// isReSettlement only chooses the message text; an empty item name falls
						// back to a fixed string that is not passed through LanguageManager.
						if (isReSettlement)
						{
							if (String.IsNullOrEmpty(m_currentSelectItemName))
							{
								str = "未決済の商品の購入が完了しました。";
							}
							else
							{
								ReSettlementstr_01 = "未決済の商品\n「{0}」の購入が完了しました。";
								// The localised template's {0} receives the item name.
								str = String.Format(LanguageManager.getText(ReSettlementstr_01), m_currentSelectItemName);
							}
						}
						else
						{
							if (String.IsNullOrEmpty(m_currentSelectItemName))
							{
								str = "未決済の商品の購入が完了しました。";
							}
							else
							{
								ReSettlementstr_01 = "「{0}」を購入しました。";
								str = String.Format(LanguageManager.getText(ReSettlementstr_01), m_currentSelectItemName);
							}
						}

						//商品名を入れてダイアログを出す
						CommonMessageDialogScript.Ref.OpenDialog(str, "OK", false, () =>
						{
							if (success != null)
							{
								success();
							}
						});
					}
				}
				break;

				case GameConnectError.GameProtocolError:	// ゲーム用エラー
				{
					Debug.Log("【MyCard】購入処理失敗(理由が参照できる)");
					GssProtocolError	cErr	= (GssProtocolError)cR;
					if(cErr != null)
					{
						int	num	= cErr._error_num;

						switch(num)
						{
							case 3552:
							{
								if(isOpenDialogFaild)
								{
									int					openNum = num;
									EventDelegate.Callback	failCalbak = null;

									// Each retry decrements retryCount before the lambda captures
									// it. Starting from 5, five failures can each offer a retry; a
									// sixth failure, at count 0, opens dialog 70 and passes
									// failure as the dialog callback instead.
									if(retryCount > 0) 
                                    {
										--retryCount;
										failCalbak = () =>
										{
											this.Buy(success, failure, isOpenDialog, isOpenDialogFaild, retryCount, isReSettlement);
										};
									}
									else //EXITは終了
									{
										openNum = (int)MyCardBillingPayState.MyCardBillingPayState_GEN001; //70
										failCalbak = failure;
									}

									CommonMessageDialogScript.Ref.OpenDialog(openNum, failCalbak);
								}
								else
								{
									if (failure != null)
									{
										failure();
									}
								}
							}
							break;

							//決済結果異常：決済結果3以外が返された。
							case 3553:
							{
								if(isOpenDialogFaild)
								{
									int openNum = num;
									EventDelegate.Callback	failCalbak = null;

									if(retryCount > 0) 
                                    {
										--retryCount;
										failCalbak = () =>
										{
											this.Buy(success, failure, isOpenDialog, isOpenDialogFaild, retryCount, isReSettlement);
										};
									}
									else //EXITは終了
									{
										// Same retry scheme as 3552, but once retries are
										// exhausted the final dialog is ERR001 (65).
										openNum = (int)MyCardBillingPayState.MyCardBillingPayState_ERR001;//65
										failCalbak = failure;
									}

									CommonMessageDialogScript.Ref.OpenDialog(openNum, failCalbak);
								}
								else
								{
									if (failure != null)
									{
										failure();
									}
								}
							}
							break;

							case 3531:
							{
								Debug.Log("【MyCard】すでに決済が完了している");
								// The server reports the payment as already settled, so the saved
								// transaction is cleared, yet the flow still ends in failure.
								if (!String.IsNullOrEmpty(StorageData.saveData.m_appData.m_CurTransMyCardAuthCode))
                                {
									initializeSaveAuthCode();
                                }
								if(isOpenDialogFaild)
								{
										CommonMessageDialogScript.Ref.OpenDialog(num, () =>
										{
											if (failure != null)
											{
												failure();
											}
										});
								}
								else
								{
									if (failure != null)
									{
										failure();
									}
								}
							}
							break;
							
							default:
							{
								// Any other server error number is shown directly as the dialog
								// number.
								if (isOpenDialogFaild)
								{
									CommonMessageDialogScript.Ref.OpenDialog(num, () =>
									{
										if (failure != null)
										{
											failure();
										}
									});
								}
								else
								{
									if (failure != null)
									{
										failure();
									}
								}
							}
							break;
						}
					}
				}
				break;

				default:									// 通信失敗
				{
					// Connection errors call failure without any dialog, whatever the dialog flags
					// are.
					Debug.Log("【MyCard】購入処理失敗");
					if(failure != null)
					{
						failure();
					}
				}
				break;
			}
		});
	}

	/// <summary>
	/// OnCallPay Cancel
	/// </summary>
	/// <param name="result">result string</param>
	private void PayCancel(string result)
    {
        // Cancelling only logs and marks payresult; no callback or screen change happens.
        Debug.Log("Return MyCard SDK paid results");
        Debug.Log("Return result:" + result);
        payresult = "PayCancel";

    }
    #endregion

    #endregion MyCardBillingManager

}
