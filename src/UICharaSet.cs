/*
 * Shows a unit model inside UI. ChangeCharacter either resets the pose of the model already
 * created or starts an asset-bundle load; the load callback fetches the prefab, and
 * OnFinishedLoadResource instantiates it under this object with the stored pose, attaches an
 * ActionControllerScript set up for UI and reads the unit size. Update moves a pending m_res2 into
 * use after one second, and it ends a touch animation's firing one second after AnimeTouch. The
 * animation methods do nothing until a model exists.
 */
using UnityEngine;

public class UICharaSet : MonoBehaviour {

	private GameObject				m_setCharaObject	= null;
	public Pilot.PLAYER_MODE		m_playerMode		= Pilot.PLAYER_MODE.PARTNER;
	public UnitParameter.Size		m_unitSize			= UnitParameter.Size.M;

	private	ActionControllerScript	m_actionController	= null;
	private	Vector3					m_reStartPosition;
			/// <summary>
			/// The pose applied when the model is created and on each ChangeCharacter call once it
			/// exists.
			/// </summary>
			Quaternion				m_reStartRotation;
	
	/// <summary>
	/// -1 means idle; AnimeTouch sets it to 0, and Update counts up and calls SetFireOff once it
	/// passes 1 second.
	/// </summary>
	private float					m_touchTimer		= -1.0f; 

	private GameObject				m_changeButton		= null;

	public int						m_charaNo;
	
	private static string			m_prefabResourcesRoot = "Prefabs/Action/MSM/";
	private GameObject				m_res;				// プレハブのソース.
	
	void Start () {
	}
	
	public GameObject GetCharaObject() {

		if (m_setCharaObject != null)
			return m_setCharaObject ;
		else
			return null;

	}

	/// <summary>
	/// A prefab waiting to be used once m_loadTime reaches one second.
	/// </summary>
	GameObject	m_res2 = null;
	float m_loadTime = 0.0f;
	void Update () {
		// While no prefab is in use, Update returns early, so the touch timer does not advance.
		if (m_res == null) {
			if (m_res2 != null) {
				m_loadTime += Time.deltaTime;
				if (m_loadTime >= 1.0f) {
					m_res = m_res2;
					m_res2 = null;
					OnFinishedLoadResource();
				}
			}
			return;
		}

		if (m_touchTimer >= 0.0f){
			m_touchTimer += Time.deltaTime;
			if (m_touchTimer > 1.0f){
				m_actionController.SetFireOff();
				m_touchTimer = -1.0f;
			}
		}

	}
		
	//--------------------------------------------------------------------------------------------------
	/**!
	 * @brief	走るアニメ開始・終了
 	 */
	//--------------------------------------------------------------------------------------------------
	public void AnimeDash(bool flag)
	{
		if (m_actionController == null) {
			return;
		}
		m_actionController.DashAnime(flag);
		
	}

	//--------------------------------------------------------------------------------------------------
	/**!
	 * @brief	タッチアクション
 	 */
	//--------------------------------------------------------------------------------------------------
	public void AnimeTouch()
	{
		if (m_actionController == null) {
			return;
		}
		m_actionController.TouchAnime();
		m_touchTimer = 0.0f;
	}

	//--------------------------------------------------------------------------------------------------
	/**!
	 * @brief	キャラ変更
 	 */
	//--------------------------------------------------------------------------------------------------
	public void ChangeCharacter(int charaNo)
	{
		m_charaNo = charaNo;

		// すでにMSMがある場合は位置と回転を戻して終了
		if (m_setCharaObject != null) {
			m_setCharaObject.transform.localPosition = m_reStartPosition;
			m_setCharaObject.transform.localRotation = m_reStartRotation;
			return;
		}
		// The model name comes from the unit parameter table for this number, and
		// OnFinishedLoadResource2 uses the same lookup when loading ends.
		UnitParameter unitParam = CsvbManager.UnitParam[ m_charaNo ];
		AssetBundleMsmPrefab.LoadStart(gameObject, unitParam.GetModelName(), OnFinishedLoadResource2, false );
	}
	void OnFinishedLoadResource2() {
		UnitParameter unitParam = CsvbManager.UnitParam[ m_charaNo ];
		m_res = AssetBundleMsmPrefab.GetResource(unitParam.GetModelName());
		OnFinishedLoadResource();
	}

	void OnFinishedLoadResource(){
		// MSM生成
		m_setCharaObject = Instantiate(m_res) as GameObject;
		m_setCharaObject.layer = gameObject.layer;
		m_setCharaObject.transform.parent = gameObject.transform;
		m_setCharaObject.transform.localPosition = m_reStartPosition;
		m_setCharaObject.transform.localRotation = m_reStartRotation;

		m_actionController = m_setCharaObject.GetAddComponent<ActionControllerScript>();
		m_actionController.InitializeForUI(m_charaNo);
		
		// The mode is set to PARTNER on every creation, and the size is taken from the new
		// controller's unit parameters.
		m_playerMode = Pilot.PLAYER_MODE.PARTNER ;
		m_unitSize = (UnitParameter.Size)m_actionController.UnitParameter.m_size;
	}

}
