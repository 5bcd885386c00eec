/*
 * Keeps a single AgingMode object alive across scene loads. IsEnable reports whether that object
 * exists, and ReleaseObject destroys it.
 */
using UnityEngine;

public class AgingMode : MonoBehaviour {
	static private AgingMode m_instance = null;
	static public bool IsEnable { get{return m_instance!=null;} }
	static public void ReleaseObject() {
		if(AgingMode.IsEnable) {
			GameObject.Destroy(m_instance.gameObject);
			m_instance = null;
		}
	}

	void Awake () {
		//インスタンス
		if ( m_instance != null ){
			// A second instance destroys itself, so m_instance keeps pointing at the first one.
			Debug.LogError("多重シングルトン生成");
			GameObject.Destroy(gameObject);
			return;
		}

		m_instance = this;
	}

	// Use this for initialization
	void Start () {
		GameObject.DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {

	}
}
