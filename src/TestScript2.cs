using UnityEngine;

public class TestScript2 : MonoBehaviour {
	public StoreKitManager m_StoreKitManager;

	// Use this for initialization
	void Start () 
	{
		// Asks for the purchase list once at start and only logs the outcome.
		StoreKitManager.OnGetPurchase (delegate() {
						Debug.Log ("SUCCEEDED!!!!");},
						delegate(){
							Debug.Log ("FAILED!!!!");});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
