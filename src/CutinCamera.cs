/*
 * Runs the special-skill cut-in camera. CameraSetUP loads the two background textures and arms the
 * component. On the first armed frame in which the player camera has a player, Update reparents
 * this camera under the player's SP_cam rig, takes its clip planes from marker children, creates
 * the background and frame objects, and moves the player's hierarchy onto the SP layer. After
 * that, Update only keeps the viewport rects in step. OnDestroy restores the recorded layers and
 * hands control back to the action controller.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutinCamera : MonoBehaviour {
	
	public float m_distance;
	public GameObject m_spFrameCamera;
	public GameObject m_lightObj;
	public Vector3 m_lightRot;
	public Camera m_msCamera;
	
	private GameObject m_spAnimePrefab;
	private GameObject m_spAnimeObj;
	private GameObject m_spFramePrefab;
	private GameObject m_spFrameObj;
	private GameObject m_spBackGroundPrefab;
	private GameObject m_spBackGroundObj;

	private GameObject m_player;
	private PlayerCamera m_playerCamera;
	private SPBG_SCALE m_spbg_Scale;
	private PhotonPlayerSet	m_photonPlayerSet;
	private ActionControllerScript m_actionControllerScript;
    public ActionControllerScript ActionController
    {
        get
        {
            return m_actionControllerScript;
        }
    }
	private Transform m_spCam;
	private Light[] m_lights;
	private Quaternion m_light_defRot;
	private int[] m_defLayer;
	private Transform[] m_playersTrans;
	private Animator m_2dAnimator;
	private Texture m_spBG0;
	private Texture m_spBG1;

	private bool m_onCamera = false;

	private string m_spbgfilePath = "Prefabs/Action/SPBG/";
	private string m_spAnimeObjFilePath = "Prefabs/Action/SPAnime/";
	private float m_lightPos = 180;

	private static Dictionary<int, Texture[][]> m_spTextTexture;
	private string[] m_nowSkillFile;
	private string m_spTextFilePath = "SPText/";
	private static List<string>[] _skillFileNameSave;
	private static List<string>[] _skillFileNameGrowSave;
	public float m_backGroundSizeY = 13.8f;
	private Vector2 m_cameraSize = new Vector2();

	// Use this for initialization
	void Start () {
		m_playerCamera = PlayerCamera.GetComponent();


	}
	
	// Update is called once per frame
	void Update () {

		// Nothing happens until CameraSetUP has armed the camera.
		if (!m_onCamera) {
			return;

		}

		// Setup runs only once, because m_player is set here. Every later frame takes the else
		// branch.
		if (m_player == null) {
			if (m_playerCamera && m_playerCamera.m_player) {
				
				m_player = m_playerCamera.m_player;

				m_photonPlayerSet = m_player.transform.parent.GetComponent<PhotonPlayerSet>();
				
				// Without a PhotonPlayerSet on the player's parent, the cut-in cannot proceed. SP
				// is forcibly ended for all players and enemies, and the camera disarms itself.
				if(m_photonPlayerSet == null){
					Debug.LogError("よろしくないタイミングでSPスキルが発動したかも！おそらく敵がカットイン演出を実行しようとしています！");
					MissionManager.Ref.SPEndForceAllPlayersAndEnemys();
					MissionManager.Ref.EndSpSkill();
					m_onCamera = false;
					return;
				}

				m_actionControllerScript = m_player.GetComponent<ActionControllerScript>();
				
				m_spAnimePrefab = Resources.Load(m_spAnimeObjFilePath+"BG_SCALE") as GameObject;
				m_spFramePrefab = Resources.Load(m_spAnimeObjFilePath+"SPFrame") as GameObject;

				UnitParameter up = CsvbManager.UnitParam [m_photonPlayerSet.GetMsId ()];
				
				m_spCam = m_player.transform.FindChild("SP_cam");
				if(m_spCam){
					m_spCam.gameObject.SetActive(true);

					Transform camFar = m_spCam.FindChild("Far");
					Transform camNear = m_spCam.FindChild("Near");
					// Clip distances come from the absolute z of the Far and Near marker children.
					// For example, a Far marker at local z -300 gives a far plane of 300.
					if(camFar!=null){
						m_msCamera.farClipPlane = System.Math.Abs(camFar.localPosition.z);
					}
					if(camNear!=null){
						m_msCamera.nearClipPlane = System.Math.Abs(camNear.localPosition.z);
					}

					Animator m_spCamAnimator = m_spCam.GetComponentInChildren<Animator>();

					// Parenting to SP_cam makes this camera follow the animated rig. Its local
					// transform is reset further down.
					base.gameObject.transform.parent = m_spCam;
						
					if(m_spAnimePrefab!=null){

						m_spAnimeObj= Instantiate(m_spAnimePrefab) as GameObject;	
						m_spAnimeObj.transform.parent = base.gameObject.transform;
						m_spAnimeObj.transform.localPosition = new Vector3(0,0,0);
						m_spAnimeObj.transform.localScale = new Vector3(1,1,1);
						m_spAnimeObj.transform.localRotation = Quaternion.Euler(Vector3.zero);
						
						m_2dAnimator = m_spAnimeObj.GetComponent<Animator>();
						if(m_spbg_Scale == null){
							m_spbg_Scale = m_spAnimeObj.GetComponentInChildren<SPBG_SCALE>();
						}

						// The background and line cameras take this camera's viewport rect so that
						// the three layers line up on screen.
						m_spbg_Scale.m_spBGCamera.rect = base.gameObject.camera.rect;
						m_spbg_Scale.m_lineCamera.rect = base.gameObject.camera.rect;

						m_spbg_Scale.SetBGTexture(m_spBG0,m_spBG1);

					}

					base.gameObject.transform.localScale = new Vector3(1,1,1);
					base.gameObject.transform.localPosition = new Vector3(0,0,0);
					base.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,270,0));

					m_spFrameObj = Instantiate(m_spFramePrefab) as GameObject;	
					m_spFrameObj.transform.parent = m_spFrameCamera.transform;
					// The frame sits 0.01 in front of the frame camera and is turned 180 degrees
					// to face it.
					m_spFrameObj.transform.localPosition = new Vector3(0,0,0.01f);
					m_spFrameObj.transform.localScale = new Vector3(1,1,1);
					m_spFrameObj.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
				}

				m_playersTrans = m_player.GetComponentsInChildren<Transform>();
				// Each original layer is stored by index so OnDestroy can put it back. Objects
				// already on SPBGLayer or SPLine keep their layer, and everything else moves to
				// SPLayer.
				m_defLayer = new int[m_playersTrans.Length];

				for(int i =0;i<m_playersTrans.Length;i++){
					m_defLayer[i] = m_playersTrans[i].gameObject.layer;
					if(m_playersTrans[i].gameObject.layer != LayerMask.NameToLayer("SPBGLayer")
					   && m_playersTrans[i].gameObject.layer != LayerMask.NameToLayer("SPLine")){
						m_playersTrans[i].gameObject.layer = LayerMask.NameToLayer("SPLayer");
					}
				}

				Transform[] t_frameTarn = m_spFrameCamera.GetComponentsInChildren<Transform>();
				foreach(Transform t in t_frameTarn){
					t.gameObject.layer = LayerMask.NameToLayer("SPFrameLayer");
				}
			}		
		}else {
			// If this camera's rect changes after setup, the background and line cameras are
			// updated to match it.
			if (m_spbg_Scale != null) {
				if (m_spbg_Scale.m_spBGCamera.rect != base.gameObject.camera.rect) {
					m_spbg_Scale.m_spBGCamera.rect = base.gameObject.camera.rect;
					m_spbg_Scale.m_lineCamera.rect = base.gameObject.camera.rect;
				}
			}
		}
	
	}

	public static void AssetBundleBeforeLoad(){
	}
	
	public static void AssetBundleLoad(int csvbIndex){
	}
	
	/// <summary>
	/// An index of 1 selects the second SP skill. Any other index falls back to the first.
	/// </summary>
	private static int GetSpSkillId (UnitParameter param, int index) {
		
		int		condition = index;
		
		switch (condition) {
			
		case 1:
			
			return param.m_spSkill_2;
		}
		
		return param.m_spSkill_1;
	}
	
	public static void AssetBundleAfterLoad(){
	}
	
	public void SPAnimeStart(){
		if(m_actionControllerScript){

			CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_EFFECT");

			m_actionControllerScript.SPAnime();
		}
	}
	
	/// <summary>
	/// Returns true while the SP animation is unfinished, and also while no action controller has
	/// been found.
	/// </summary>
	public bool isSPAnime(){
		if(m_actionControllerScript){
			if(m_actionControllerScript.SPisFinished()){
				return false;
			}
			return true;
		}
		return true;
	}
	
	/// <summary>
	/// Restores every layer recorded during setup, stops the SP animation and resumes normal
	/// actions.
	/// </summary>
	void OnDestroy(){

		if (m_playersTrans != null) {
			
			for(int i=0;i<m_playersTrans.Length;i++){
				m_playersTrans[i].gameObject.layer = m_defLayer[i];
			}
		}

		if (m_actionControllerScript) {
			m_actionControllerScript.SPAnimeStop(true);
			m_actionControllerScript.SPActionStart();

			// If the controller has a PilotEnemy component, the cut-in is also ended and every
			// player in the mission's list refreshes its state after the SP action.
			if(m_actionControllerScript.GetComponent<PilotEnemy>()!=null){
				m_actionControllerScript.SPSkillCutinEnd();
				List<ActionControllerScript> alist = MissionManager.Ref.PlayersList;
				for(int i=0;i<alist.Count;++i){
					alist[i].RefreshFromSPAction();
				}
			}
		}




	}

	/// <summary>
	/// Both textures are loaded from the SPBG resource folder. They are applied later, when setup
	/// creates the background object.
	/// </summary>
	public void CameraSetUP(string spbg0, string spbg1){

		m_lightObj.transform.localRotation = Quaternion.Euler(m_lightRot);
		m_spBG0 = Resources.Load(m_spbgfilePath+spbg0) as Texture;
		m_spBG1 = Resources.Load(m_spbgfilePath+spbg1) as Texture;

		m_onCamera = true;

	}
}
