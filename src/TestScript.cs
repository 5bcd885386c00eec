/*
 * Draws three stacked 200×100 buttons in OnGUI. They call StoreKitManager to fetch purchases, to
 * fetch product details for m_products, and to buy one product, and each logs success or failure
 * through the callbacks it passes in.
 */
using UnityEngine;

public class TestScript : MonoBehaviour {

	/// <summary>
	/// Product IDs set in the Inspector; Buy reads element 4, so the array needs at least five
	/// entries.
	/// </summary>
	public string[] m_products;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI(){
		if (GUI.Button(new Rect(0, 0, 200, 100), "Check Purchase")) {
						// The success callback reads PurchaseList and SignatureList and logs each
						// one only when it is not null.
						StoreKitManager.OnGetPurchase (delegate() {
								Debug.Log ("Success.");
								var temp = StoreKitManager.PurchaseList;
			
								if(temp != null){
									Debug.Log("PurchaseList Length:" + temp.Length);
									foreach(var p in temp){
										Debug.Log("Purchase Item:" + p);
									}
								}
			
								var temp2 = StoreKitManager.SignatureList;
			
								if(temp2 != null){
									Debug.Log("SignatureList Length:" + temp2.Length);
									foreach(var s in temp2){
										Debug.Log("Signature:" + s);
									}
								}
			
								if(temp != null && temp2 != null && temp.Length > 0 && temp2.Length >0){
								}
							}, delegate() {
								Debug.Log ("Failed.");
							});
				}

		if (GUI.Button(new Rect(0, 100, 200, 100), "OnGetSkuDetails")) {
			StoreKitManager.OnGetSkuDetails(m_products, 
			                                delegate {
								Debug.Log ("Success."); 
				
			                                }, delegate {	Debug.Log ("Failed.");
			});
			
				}

		if (GUI.Button(new Rect(0, 200, 200, 100), "Buy Product"))
		{
			StoreKitManager.Buy(m_products[4], "id12345678", 
			                                delegate {
				Debug.Log("Buy Success.");
			}, delegate {	Debug.Log("Buy Failed.");
			});
			
		}

	}
}
