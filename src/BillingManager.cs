/*
 * Runs in-app purchases through StoreKitManager and the game server. Buy asks the server for an
 * age-restriction check, and _Buy then starts the store purchase. On success, ProductShipping
 * fetches the pending purchase and signature lists. RequestConsumeTask hands those lists to the
 * Update state machine, which sends each receipt to the server, stores the returned coin balance,
 * consumes the purchase in the store and calls the saved success callback once every entry is
 * handled. purchases, signatures, m_consumeTask and m_consumeTaskCount are shared between the
 * callbacks and Update, so a second ProductShipping during a pass replaces the lists and resets
 * the index.
 */
using UnityEngine;

[RequireComponent(typeof(StoreKitManager))]
public class BillingManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Ref stays null until the first instance has woken.
	/// </summary>
	static private BillingManager m_instance = null;
	static public BillingManager Ref {
		get {
			return m_instance;
		}
	}

	// 商品処理タスク
	public enum ConsumeTask
	{
		/// <summary>
		/// Update idles in Standby until m_consumeTaskCount becomes 0 or more.
		/// </summary>
		Standby = 0,
		ProductCheck,
		/// <summary>
		/// A server request for the current receipt is in flight; Update does nothing until a
		/// callback sets FinishConsume.
		/// </summary>
		WaitResponse,
		/// <summary>
		/// The current receipt is finished, whether it succeeded or failed; Update then moves to
		/// the next index.
		/// </summary>
		FinishConsume,
	}

	private bool m_nowCheckOrBuy = false;
	private string[] m_skuList = null;
	private string[] purchases;
	private string[] signatures;
	/// <summary>
	/// Kept in fields for the delayed retry, because Invoke cannot pass arguments.
	/// </summary>
	private EventDelegate.Callback m_retrySuccess = null;
	private EventDelegate.Callback m_retryFailure = null;
	/// <summary>
	/// Success callback for the whole consume pass; Update invokes it once and then clears it.
	/// </summary>
	private EventDelegate.Callback m_consumeSuccessAll = null;
	private ConsumeTask m_consumeTask = ConsumeTask.Standby;
	/// <summary>
	/// Overwritten with the user id followed by the auth key before each store purchase or consume
	/// call.
	/// </summary>
	private string m_token = "YOUR_DEVELOPER_PAYLOAD";
	/// <summary>
	/// Index into purchases and signatures for the Update loop; -1 means no pass is active, and 0
	/// starts one.
	/// </summary>
	private int m_consumeTaskCount = -1;

	// Googleのサンプルではプレハブで生成されたシングルトンを利用しているが、Prefabから生成するようなもの
	// 登場しないのでアセットから除去したために、代わりとして使うOBJが必要
	static private GameObject m_instanceStoreKitManager = null;


	/// <summary>
	/// 商品確認
	/// </summary>
	public void CheckProducts (
		GssSiteSystem.GameConnectProt.s_shop_data[] shopdata,
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {
		// 処理できないので判断
		if(AppMainScript.isEditor) {
			// The editor has no store, so the check reports success and the caller can continue.
			Debug.LogWarning("[ストア] UnityEditorからは商品確認ができません");
			if(success != null) {
				success();
			}
			return;
		}


		// 処理不可能な時
		if(!CheckStoreKitManager() && failure != null) {
			failure();
			return;
		}


		// 引数が無効な場合
		if(shopdata == null && failure != null) {
			failure();
			return;
		}


		// 配列0以下で商品確認処理が回らないようにする
		if(shopdata.Length <= 0 && failure != null) {
			failure();
			return;
		}		
		

		// 商品確認要求
		string[] productIds = new string[shopdata.Length];
		// Only the item_id of each shop entry is sent, in the same order as shopdata.
		for (int i = 0;i < shopdata.Length;i++)
		{
			productIds[i] = shopdata[i].item_id;
		}

		Debug.Log ("[ストア] 商品確認中..." + productIds.ToString());
		// The first delegate runs when the store has returned details; each id's detail can then
		// be read through GetSkuDetail, which this path only logs.
		StoreKitManager.OnGetSkuDetails (productIds,
			delegate () {
				Debug.Log ("[ストア] 商品確認成功");

				// 購入可能な商品一覧の格納
				for (int i = 0;i < productIds.Length;i++) {
					string skuDetail = StoreKitManager.GetSkuDetail (productIds[i]);	// 商品確認
					Debug.Log ("... " + skuDetail);
				}

				if(success != null) {
					success();
				}
			},
			delegate () {
				Debug.Log ("[ストア] 商品確認失敗");
				
				if(failure != null) {
					failure();
				}
			}
		);
	}

	/// <summary>
	/// 年齢制限込み購入処理
	/// </summary>
	public void Buy(
		GssSiteSystem.GameConnectProt.s_shop_data shopdata,
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {
		// 年齢購入制限チェック
		GssSiteSystem.GameConnectProt.age_restriction_check_Q req = new GssSiteSystem.GameConnectProt.age_restriction_check_Q();
		// 認証不要
		req.shop_id = shopdata.shop_id;

		Debug.Log("[ストア] 年齢購入制限チェック中… ");
		// The server answers asynchronously. Only error NONE with result 1 proceeds to _Buy.
		GssSiteServer.Connect<GssSiteSystem.GameConnectProt.age_restriction_check_R>(req, (GssSiteSystem.GameConnect.GssProtocolBase cR) => {
			GssSiteSystem.GameConnectError err = cR._error;
			switch(err) {
			case GssSiteSystem.GameConnectError.NONE:
				GssSiteSystem.GameConnectProt.age_restriction_check_R res = (GssSiteSystem.GameConnectProt.age_restriction_check_R)cR;

				// 年齢制限チェック成功
				// 結果を返す。
				if(res.result == 1) {
					Debug.Log("[ストア] 年齢購入制限チェックを通過しました ");

					_Buy(
						shopdata,
						success,
						failure
					);
				}
				break;

			// Any error code other than NONE reports failure to the caller.
			default:
				// 年齢購入制限コードNG
				Debug.Log("[ストア] 年齢購入制限に該当するため、購入でできません");

				// 呼び出し側へFailを返す。
				if(failure != null) {
					failure();
				}
				break;
			}
		});
	}


	/// <summary>
	/// 購入処理
	/// </summary>
	public void _Buy(
		GssSiteSystem.GameConnectProt.s_shop_data shopdata,
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {
		// 処理できないので判断
		if(AppMainScript.isEditor) {
			// In the editor, purchases always report failure without touching the store.
			Debug.LogWarning("[ストア] UnityEditorからは購入できません");

			if(failure != null) {
				failure();
			}
			return;
		}

		m_nowCheckOrBuy = true;

		// 処理不可能な時
		if(!CheckStoreKitManager() && failure != null) {
			failure();
			return;
		}
			
		Debug.Log ("[ストア] 購入手続き中...");

		// The same concatenated value is recomputed before each consume in _OnGetPurchase.
		m_token = StorageData.MyUserId + StorageData.MyUserAuthKey;
		StoreKitManager.Buy(shopdata.item_id, m_token,

			delegate () {
				Debug.Log ("[ストア] 購入手続き成功");

				// The store's detail JSON supplies the buyer's currency code, with
				// AppMainScript.CurrencyCode used when it is missing. The payment report is sent
				// only when a detail string exists, and shipping follows either way.
				string skuDetail = StoreKitManager.GetSkuDetail(shopdata.item_id);
				if(!string.IsNullOrEmpty(skuDetail)) {
					UtilityScript.JsonClass skuDetailJson = new UtilityScript.JsonClass(skuDetail);
					string currencyCode = skuDetailJson.GetStringData("price_currency_code");	// 購入者の国通貨コード
					if(string.IsNullOrEmpty(currencyCode)) {
						currencyCode = AppMainScript.CurrencyCode;
					}

					Debug.Log("PartyTrackへ購入情報を送信<" + shopdata.item_id + ":" + currencyCode + ":" + shopdata.show_price);
					AppMainScript.sendPartyTrackPayment(shopdata.item_id, 1 , currencyCode, shopdata.show_price);
				}

				// 購入結果送付
				ProductShipping(shopdata, success, failure);
			},
			delegate () {
				// On store failure the shipping step is skipped entirely.
				m_nowCheckOrBuy = false;
				Debug.Log ("[ストア] 購入手続き失敗");

				if(failure != null) {
					failure();
				}
			}
		);
	}


	/// <summary>
	/// 商品配送処理
	/// </summary>
	/// <param name="shopdata"></param>
	/// <param name="success"></param>
	/// <param name="failure"></param>
	public void ProductShipping (
		GssSiteSystem.GameConnectProt.s_shop_data shopdata,
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {
		// 処理できないので判断
		if(AppMainScript.isEditor) {
			Debug.LogWarning("[ストア] UnityEditorからは商品発送手続きができません");
			if(failure != null) {
				failure();
			}
			return;
		}

		m_nowCheckOrBuy = true;
		Debug.Log ("[ストア] 商品発送待ち確認中...");

		// Asks the store for purchases that have not been consumed yet. CheckProductShipping uses
		// the same path to pick up purchases left from an interrupted run.
		StoreKitManager.OnGetPurchase(

			delegate () {
				Debug.Log ("[ストア] 商品発送待ち確認完了.");

				purchases = StoreKitManager.PurchaseList;
				// A null or empty list means there is nothing to ship, and that counts as success.
				if(purchases == null || purchases.Length <= 0) {	// No Content!!
					if(success != null) {
						success();
					}
					m_nowCheckOrBuy = false;
					return;
				}	

				// Checked separately because Update pairs purchases[n] with signatures[n] by
				// index.
				signatures = StoreKitManager.SignatureList;
				if(signatures == null || signatures.Length <= 0) {	// No Content!!
					if(success != null) {
						success();
					}
					m_nowCheckOrBuy = false;
					return;
				}

				Debug.Log("PurchaseList Length:" + purchases.Length);
				foreach(var p in purchases) {
					Debug.Log("Purchase Item:" + p);
				}

				Debug.Log("SignatureList Length:" + signatures.Length);
				foreach(var s in signatures) {
					Debug.Log("Signature:" + s);
				}

				// This only arms the Update loop; success fires later, after every entry has been
				// processed.
				RequestConsumeTask(success);
			},
			delegate () {
				Debug.Log ("[ストア] 商品発送待ち確認失敗.");

				if(failure != null) {
					failure();
				}
				m_nowCheckOrBuy = false;
			}
		);
	}    

	/// <summary>
	/// Update処理の全消費処理要求
	/// </summary>
	private void RequestConsumeTask(EventDelegate.Callback success) {
		m_consumeSuccessAll = success;
		// Setting the index to 0 is what makes Update leave Standby on its next frame.
		m_consumeTaskCount = 0;
	}	


	/// <summary>
	/// 中断された購入手続きの商品発送処理を確認する
	/// </summary>
	public void CheckProductShipping(
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {

		// 処理できないので判断
		if(AppMainScript.isEditor) {
			Debug.LogWarning("[ストア] UnityEditorからは商品処理ができません");
			if(failure != null) {
				failure();
			}
			return;
		}

		// Callbackの保存
		m_retrySuccess = success;
		m_retryFailure = failure;

		// SDKの停止様子を見る
		m_nowCheckOrBuy = true;

		Debug.Log ("[ストア] 中断された購入処理手続きを確認中…");
		// No shop entry is needed, because ProductShipping works only from the store's pending
		// list.
		ProductShipping(null, success, failure);
	}

	/// <summary>
	/// 次フレームにて再度商品発送処理
	/// </summary>
	private void RetryCheckProductShipping(
		EventDelegate.Callback success,
		EventDelegate.Callback failure
	) {
		// Invokeのメソッドの実行順がわからないので保存方式に
		m_retrySuccess = success;
		m_retryFailure = failure;
		// The method is named by a string, so renaming _RetryCheckProductShipping breaks this call
		// without a compile error. The call runs one second later on this component.
		Invoke ("_RetryCheckProductShipping", 1.0f);
	}
	private void _RetryCheckProductShipping() {
		CheckProductShipping(m_retrySuccess, m_retryFailure);
	}


	/// <summary>
	/// 初期化済み？
	/// </summary>
	/// <returns></returns>
	public bool CheckStoreKitManager()
	{
		// SDKに登録されているか
		if (!StoreKitManager.enableSccessStore)
		{
			Debug.LogWarning("【 ご注意 】 この端末はGoogleアカウント登録、及びストアアクセスが完了しておりません。ハロコイン購入処理ができませんのでご注意ください。");
			// Every purchase path checks this before touching the store; false leads to the
			// failure callback.
			return false;
		}
		return true;
	}
		

	void Awake () {
		//インスタンス
		if ( m_instance == null ){
			m_instance = this;

			// 初期化
			m_instanceStoreKitManager = null;
			m_nowCheckOrBuy = false;
		}else{
			Debug.LogError("シングルトン多重生成");
			// Destroys the duplicate's whole GameObject, not just this component.
			GameObject.Destroy(gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// 商品消費処理
	/// </summary>
	/// <param name="n"></param>
	bool _OnGetPurchase(int n) {
		// Returns true once n reaches the length of signatures, which ends the pass. Otherwise it
		// starts one server request and returns false. Example: with 2 signatures, n = 0 and n = 1
		// send requests, and n = 2 returns true.
		if(n < signatures.Length) {

			string purchase = purchases[n];
			string signature = signatures[n];
			UtilityScript.JsonClass purchaseJson = new UtilityScript.JsonClass (purchase);
			string productId = purchaseJson.GetStringData ("productId");
			Debug.Log("productId in purchases= " + productId);
			// A receipt without a productId is skipped by moving straight to FinishConsume.
			if(string.IsNullOrEmpty(productId)) {	// そうそう無い
				Debug.Log("[ストア] 無効なProductId");
				m_consumeTask = ConsumeTask.FinishConsume;
				return false;
			}

			string skuDetail = StoreKitManager.GetSkuDetail(productId);
			Debug.Log("[ストア] 商品発送中...<" + n + "> " + purchase + " / " + signature + " /");
			Debug.Log("               " + productId + ":" + skuDetail);
			UtilityScript.JsonClass skuDetailJson = new UtilityScript.JsonClass (skuDetail);

			m_token = StorageData.MyUserId + StorageData.MyUserAuthKey;

			// 購入結果を通知して、ハロコインを付与してもらう(レシートの一時確認を行う
			GssSiteSystem.GameConnectProt.payment_haro_coin_receipt_only_Q req = new GssSiteSystem.GameConnectProt.payment_haro_coin_receipt_only_Q();
			// The raw purchase JSON and its signature go to the server as receipt and key; price
			// and currency come from the store's detail for this product.
			req.receipt = purchase;
			req.key = signature;
			req.price = skuDetailJson.GetStringData("price");
			req.bank_currency_code = skuDetailJson.GetStringData("price_currency_code");
			// Every branch below ends by setting FinishConsume, either directly or from the
			// consume callbacks, so Update can advance.
			GssSiteServer.ConnectWithTicket<GssSiteSystem.GameConnectProt.payment_haro_coin_receipt_only_R>(req, (GssSiteSystem.GameConnect.GssProtocolBase cR) => {
				GssSiteSystem.GameConnectError err = cR._error;
				switch(err) {
				case GssSiteSystem.GameConnectError.NONE:
				{
					GssSiteSystem.GameConnectProt.payment_haro_coin_receipt_only_R res = (GssSiteSystem.GameConnectProt.payment_haro_coin_receipt_only_R)cR;
					// 成功した時だけ消費処理を行う
					if(res.result == 1) {
						// 購入結果送付
						Debug.Log("[ストア] 商品発送完了 " + n);
						Debug.Log("       ・ハロコイン " + StorageData.playerSaveData.haro_coin + " → " + res.haro_coin);
						// The local coin balance is replaced with the server's value, not
						// incremented.
						StorageData.playerSaveData.haro_coin = res.haro_coin;

						// 消費処理
						Debug.Log("[ストア] 消費処理中...." + n);
						// The store purchase is consumed only after the server accepted it; a
						// failed consume still advances to the next receipt.
						StoreKitManager.Consume(
							purchase,
							signature,
							m_token,
							delegate () {
								Debug.Log ("[ストア] 消費処理完了");
								m_consumeTask = ConsumeTask.FinishConsume;
							},
							delegate () {
								Debug.Log ("[ストア] 消費処理失敗");
								m_consumeTask = ConsumeTask.FinishConsume;
							}
						);
					} else {
						// Any server result other than 1 leaves the purchase unconsumed.
						m_consumeTask = ConsumeTask.FinishConsume;
					}
					break;
				}

				case GssSiteSystem.GameConnectError.api:
				{
					Debug.Log ("[ストア] 商品発送に失敗しました " + n);

					GssSiteSystem.GameConnect.GssProtocolError err_info = (GssSiteSystem.GameConnect.GssProtocolError)cR;
					if(err_info != null) {
						int errNum = err_info._error_num;

						switch(errNum) {
						// For these server error numbers the receipt is consumed even though
						// shipping failed.
						case 3404:
						case 3407:
						case 3408:
						case 3409:
						case 3490:
						case 3493:
							
							// レシートを無効化させる
							Debug.Log ("[ストア] レシートを無効化するエラーを認識しました(" + errNum + ")" + n);

							// 消費処理
							Debug.Log("[ストア] 消費処理中...." + n);
							StoreKitManager.Consume(
								purchases[n],
								signatures[n],
								m_token,
								delegate () {
									Debug.Log ("[ストア] 消費処理完了");
									m_consumeTask = ConsumeTask.FinishConsume;
								},
								delegate () {
									Debug.Log ("[ストア] 消費処理失敗");
									m_consumeTask = ConsumeTask.FinishConsume;
								}
							);
						
							break;

						// Other API error numbers leave the purchase unconsumed.
						default:
							m_consumeTask = ConsumeTask.FinishConsume;
							break;
						}
					}
					break;
				}

				default:
					Debug.Log ("[ストア] 商品発送に失敗しました " + n);
					m_consumeTask = ConsumeTask.FinishConsume;
					break;
				}
			});

			// Set after the request has been issued; the callbacks later change it to
			// FinishConsume.
			m_consumeTask = ConsumeTask.WaitResponse;

		} else {
			m_nowCheckOrBuy = false;
			Debug.Log ("[ストア] すべての商品発送確認・手続きを完了");
			return true;
		}
		return false;
	}



	/// <summary>
	/// 商品消費フレーム処理
	/// </summary>
	void Update () {
		// Advances the consume pass one step per frame: Standby, ProductCheck, WaitResponse,
		// FinishConsume, then ProductCheck with the next index, until _OnGetPurchase reports the
		// end.
		switch (m_consumeTask) {
		case ConsumeTask.Standby:			// スタンバイ
			if(m_consumeTaskCount < 0) {
				break;
			}
			m_consumeTask = ConsumeTask.ProductCheck;
			break;

		case ConsumeTask.ProductCheck:	// 商品チェック
			if(_OnGetPurchase(m_consumeTaskCount)) {
				if(m_consumeSuccessAll != null) {
					// Cleared after the call so that a later pass does not repeat it.
					m_consumeSuccessAll();
					m_consumeSuccessAll = null;
				}
				m_consumeTaskCount = -1;
				m_consumeTask = ConsumeTask.Standby;
			}
			break;

		case ConsumeTask.WaitResponse:	// レスポンス処理待ち
			break;

		case ConsumeTask.FinishConsume:	// 消費完了
			// The index does not advance while a common message dialog is open.
			if(CommonMessageDialogScript.Ref.isOpened) {
				break;
			}
			m_consumeTaskCount += 1;
			m_consumeTask = ConsumeTask.ProductCheck;
			break;
		}
	}
}
