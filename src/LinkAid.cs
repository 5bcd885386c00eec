/*
 * A per-pilot link-aid ring effect, reachable through Ref, which holds the most recently awakened
 * instance. initLinkAid downloads the effect asset and builds it in a callback. While the display
 * flag is set and the pilot's HP is 0, Update grows the ring's width over 2 seconds. It then
 * counts living players, other than this pilot's own PilotPlayer, inside the radius. From that
 * count it speeds up the wave animation and passes a time rate to this member's quick-repair
 * capsule button. Once HP rises above 0, the flag clears and both rates return to 1.
 */
using UnityEngine;

public class LinkAid : MonoBehaviour {

	/// <summary>
	/// Growth duration in scaled seconds.
	/// </summary>
	private const float m_LiknAidEffScaleUpTime = 2f;
	/// <summary>
	/// Serves both as the width growth factor and as the speed step added per player in range.
	/// </summary>
	private const float m_LiknAidEffAddSpeed = 0.5f;
	
	//自身
	private static LinkAid	m_instance = null;
	
	private float			m_LinkAidEffScaleUpCurrentTime = 0f;
	private float			m_LinkAidEffScaleMax = 1f;
	private float			m_LinkAidEffScaleMaxRadius = 5f;
	
	public float			m_LinkAidRaduis = 10f;
	
	private bool			m_isDispLinkAid = false;
	
	private	EffectObject	m_effLinkAid = null;
	private	GameObject		m_effLinkAidObj = null;
	private	Animator		m_effLinkAid_WaveAnim = null;
	private	bool			m_isPlayWaveAnim = false;
    
	private Vector3			m_LinkAidEffPos_ui;
	private Vector3			m_LinkAidEffPos_sc;
	private Camera			m_2dcamera = null;
	private Camera			m_3dCamera = null;
	
	private PhotonSet m_photonSet = null;
	private Pilot m_pilot = null;
	private PilotPlayer m_pilotPlayer = null;
	private PilotEnemy m_pilotEnemy = null;
	private ActionControllerScript m_ac;
	
	//自身を取得する
	public static LinkAid Ref
	{
		get { return m_instance; }
	}
	
	public bool IsDispLinkAid
	{
		get { return m_isDispLinkAid; }
		set { m_isDispLinkAid = value; }
	}
	
	#region Awake and Start
	void Awake()
	{
		m_instance = this;

		// m_photonSet may be null here; SetLinkAidTimeRate checks that before casting.
		m_photonSet = transform.parent.GetComponent<PhotonSet> ();
		m_pilot = gameObject.GetComponent<Pilot>();
		m_ac = gameObject.GetComponent<ActionControllerScript>(); 
		
		initLinkAid();
        // For enemies m_pilotPlayer stays null, so the self-skip in Update matches nobody.
        switch (m_pilot.PlayerMode)
        {
        case Pilot.PLAYER_MODE.PLAYER:
			case Pilot.PLAYER_MODE.PARTNER:

				m_pilotPlayer = GetComponent<PilotPlayer>();
				break;
        case Pilot.PLAYER_MODE.ENEMY:
				m_pilotEnemy = GetComponent<PilotEnemy>();
				break;
        }
	}
	
	void Start () {
		
		// Replaces the field defaults with table values; Update stops if any of the three is 0 or
		// less.
		m_LinkAidEffScaleMax = CsvbManager.ActionConstData[315].m_valueF;
		m_LinkAidEffScaleMaxRadius = CsvbManager.ActionConstData[316].m_valueF;
		m_LinkAidRaduis = CsvbManager.ActionConstData[313].m_valueF;
		
	}
	#endregion

	//ゲーム中のリンクエイドの処理
	void Update () {
		
		if(MissionManager.Ref == null)
		{
			return;
		}

		if(m_effLinkAid == null)
		{
			return;
		}

		if (m_ac == null)
		{
			return;
		}

		if (!m_isDispLinkAid)
		{
			// Resetting here makes the next display restart growth from width 0.
			m_LinkAidEffScaleUpCurrentTime = 0f;
			return;
		}

		// The ring is shown only while this pilot's HP is 0; a revived pilot clears the flag and
		// restores the normal rates.
		if (m_ac.CurrentHitPoint > 0) {
			m_isDispLinkAid = false;	//自分のＨＰが０じゃなかったらreturn;
			SetLinkAidTimeRate(1f);	//範囲内にいる味方に本来の速さで回復されるためリンクエイドの効果時間を元に戻しておく
			SetLinkAidSpeed(1f);//範囲内にいる味方の再生スピードを元に戻しておく
			PlayLinkAidInWave(false);
			return;
		}
		if(m_LinkAidEffScaleMax <= 0f){
			return;
		}
		if (m_LinkAidEffScaleMaxRadius <= 0f) {
			return;
		}
		if (m_LinkAidRaduis <= 0f) {
			return;
		}
		// With the defaults of radius 10, scale max 1 and max radius 5, size is 2.
		float size = m_LinkAidRaduis * m_LinkAidEffScaleMax / m_LinkAidEffScaleMaxRadius;

		//リンクエイド発生時のエフェクトどんどん大きくなる
		if(m_LinkAidEffScaleUpCurrentTime < m_LiknAidEffScaleUpTime)
		{
			m_LinkAidEffScaleUpCurrentTime += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
			// Clamped so the final width is exactly 2 × 0.5 × size, which equals size.
			if(m_LinkAidEffScaleUpCurrentTime > m_LiknAidEffScaleUpTime)
			{
				m_LinkAidEffScaleUpCurrentTime = m_LiknAidEffScaleUpTime;
			}
			
			float checkEffScaleW = m_LinkAidEffScaleUpCurrentTime * m_LiknAidEffAddSpeed * size;
			
			// Height stays fixed at 10 during growth.
			float checkEffScaleH = 10f;
			
			SetLinkAidSize(checkEffScaleW, checkEffScaleH);
			
		}else if(m_LinkAidEffScaleUpCurrentTime >= m_LiknAidEffScaleUpTime)
		{	//リンクエイドが発生し、エフェクトが大きくなるモードが終了したときの処理
			if(m_3dCamera == null){
				m_3dCamera = Camera.main;
			}
			if(m_2dcamera == null){
				m_2dcamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();
				
			}
			
			if(GlobalReferenceManager.GetPilotPlayerList != null)
			{
			
				if(m_3dCamera != null && m_2dcamera != null){
					
					
					//3D空間の座標を2Dに変換
					m_LinkAidEffPos_sc	= m_3dCamera.WorldToScreenPoint(m_effLinkAid.gameObject.transform.position);
					m_LinkAidEffPos_ui	= m_2dcamera.ScreenToWorldPoint(m_LinkAidEffPos_sc);
					
					// Starts at 1, and each player in range adds plusEffScaleW − 1. With 1.5 and
					// two players, it becomes 1 + 0.5 + 0.5 = 2.
					float playerCnt = 1;
					int inEnemyCnt = 0;
					float plusEffScaleW = CsvbManager.ActionConstData[314].m_valueF;
					
                    foreach( PilotPlayer p  in GlobalReferenceManager.GetPilotPlayerList)
					{
						
						if(p == null) continue;
						
						if(p == m_pilotPlayer) continue; 	//自分は数えない

						if (p.m_actionController.CurrentHitPoint <= 0) continue;  //ＨＰが０だったら無視

						Vector3 playerPos = p.transform.position;
						// y is zeroed on both points, so the distance is measured in the XZ plane.
						playerPos.y = 0;
						
						float raidus = 0f;
						switch((UnitParameter.Size) p.m_actionController.UnitParameter.m_size){
						case UnitParameter.Size.SS:
							raidus = CsvbManager.ActionConstData[317].m_valueF;
							break;
						case UnitParameter.Size.S:
							raidus = CsvbManager.ActionConstData[318].m_valueF;
							break;
						case UnitParameter.Size.M:
							raidus = CsvbManager.ActionConstData[319].m_valueF;
							break;
						case UnitParameter.Size.L:
							raidus = CsvbManager.ActionConstData[320].m_valueF;
							break;
						case UnitParameter.Size.LL:
							raidus = CsvbManager.ActionConstData[321].m_valueF;
							break;
						}
						
						Vector3 length = playerPos - new Vector3(m_effLinkAid.gameObject.transform.position.x, 0 ,m_effLinkAid.gameObject.transform.position.z);
						//距離を測る
						float Leng = length.magnitude - raidus;
						
						if (m_LinkAidRaduis >= Leng) {
							inEnemyCnt += 1;
						}
					}
					
				if (inEnemyCnt > 0)
					{
						
						//回復用にリンクエイドの効果表示比率をＵＩ表示用にも使いまわす
						if(!m_isPlayWaveAnim)
						{
							PlayLinkAidInWave(true);
						}
						
						//範囲内の味方の再生速度を変化させる
						float speedRate = 1f + (m_LiknAidEffAddSpeed * inEnemyCnt);
						SetLinkAidSpeed(speedRate);
						
						for(int i = 0; i < inEnemyCnt; i++)
						{
							playerCnt += plusEffScaleW - 1f;
						
						}
						Debug.Log("リンクエイド範囲内:" + playerCnt);
					}else
					{
						if(m_isPlayWaveAnim)
						{
							PlayLinkAidInWave(false);
						}
						//範囲内の味方の再生速度を元に戻す
						SetLinkAidSpeed(1f);
					}
					//この値はリンクエイド回復側でもつかう
					SetLinkAidTimeRate(playerCnt);
				}
			}
		}
	}

	void OnDestroy()
	{
		m_effLinkAid = null;
	}
	
	public static void ResourceLoad()
	{
		// Starts the same download as initLinkAid, without a completion callback.
		AssetBundleManagerScript.StartDownLoad("effLinkAid", null, true);
	}
	
	//リンクエイドの初期化
	public void initLinkAid()
	{
		EventDelegate.Callback onLoaded = () =>
		{
			// Until this callback runs, m_effLinkAid is null and Update, PlayLinkAid and
			// SetLinkAidSpeed do nothing.
			m_effLinkAid = EffectObject.Create(gameObject, "effLinkAid", -1, null);
			m_effLinkAidObj = m_effLinkAid.ObjectTransform.FindChild("LinkAid").gameObject;
			// Starts at zero scale, so the ring is invisible until Update grows it.
			SetLinkAidSize(0f, 0f);
			
			Transform effLinkAid_WaveAnimObjTran = m_effLinkAidObj.transform.FindChild("LinkAid_eff");
			if(effLinkAid_WaveAnimObjTran != null){
				m_effLinkAid_WaveAnim = effLinkAid_WaveAnimObjTran.gameObject.GetComponent<Animator>();
			}
		};
		AssetBundleManagerScript.StartDownLoad("effLinkAid", onLoaded, false);
	}
	//自分のリンクエイドに波が外へ出ていくわかりやすくするための波のエフェクト
	public void PlayLinkAid(bool isLoop)
	{
		if(m_effLinkAid == null) { return; }

		// The effect is reparented to the pilot, then played at the pilot's current position.
		m_effLinkAid.ObjectTransform.parent = m_pilot.transform;
		Vector3 pos = new Vector3(m_pilot.transform.position.x, m_pilot.transform.position.y,m_pilot.transform.position.z);
		if(isLoop)
		{
			m_effLinkAid.PlayLoop(pos);
		}else
		{
			m_effLinkAid.PlayOneShot(pos);
		}

	}
	
	public void SetLinkAidSize(float effScaleW, float effScaleH)
	{
		float w = effScaleW;
		float h = effScaleH;
		
		if(m_effLinkAidObj != null)
		{
			// Width drives both x and z; height drives y.
			m_effLinkAidObj.transform.localScale = new Vector3(w, h, w);
		}
	}

	//リンクエイドのエフェクトを表示するかどうか
	public void SetLinkAidDispFlg(bool isDisp)
	{

		if (MissionManager.Ref == null) {
			return;
		}

		// Ignored outside the Action state, so the flag cannot change between missions.
		MissionManager.MissionState state = MissionManager.Ref.missionState;
		if(state != MissionManager.MissionState.Action){
			return;
		}


		// ＳＥの処理
		if(isDisp){
			CriSoundManager.PlayCommonSe("SE_SYS_POPUP_ENEMY");
		}
		m_isDispLinkAid = isDisp;
	}
	
	//リンクエイドの波エフェクトの再生時間を制御
	public void SetLinkAidSpeed(float speedRate){

		if(MissionManager.Ref == null)
		{
			return;
		}


		if(m_effLinkAid == null) { return; }

		m_effLinkAid.setAnimSpeed(speedRate);
		
	}
	
	//リンクエイドのウェーブエフェクトをオンオフするメソッド
	public void PlayLinkAidInWave(bool isPlay)
	{
		// Stays null when the LinkAid_eff child was missing when the asset loaded.
		if(m_effLinkAid_WaveAnim == null) { return; }

		if(isPlay)
		{
			m_isPlayWaveAnim = true;
			m_effLinkAid_WaveAnim.gameObject.SetActive(true);
			m_effLinkAid_WaveAnim.Play("LinkAid_eff");
		}else{
			m_effLinkAid_WaveAnim.gameObject.SetActive(false);
			m_isPlayWaveAnim = false;
		}
		
	}
	
	//リンクエイド影響下のユニットにつけるエフェクトを自身のリンクエイドに反映
	public void SetLinkAidTimeRate(float linkAidTimeRate)
	{

		if (m_photonSet == null) {
			return;
		}

		if(QuickRepairCapsule.Ref == null || QuickRepairCapsule.Ref.m_capsuleButton == null)
		{
			return;
		}

		// Only player sets carry the member offset that selects the capsule button.
		PhotonPlayerSet photonPlayer = m_photonSet as PhotonPlayerSet;

		if(photonPlayer == null)
		{
			return;
		}

		// Returns silently when the offset falls outside the button array.
		if(QuickRepairCapsule.Ref.m_capsuleButton.Length <= photonPlayer.m_memberOffset)
		{
			return;
		}

		if(QuickRepairCapsule.Ref.m_capsuleButton[photonPlayer.m_memberOffset] == null)
		{
			return;
		}

		QuickRepairCapsuleButton qButton = QuickRepairCapsule.Ref.m_capsuleButton[photonPlayer.m_memberOffset].GetComponentInChildren<QuickRepairCapsuleButton>();
		if(qButton == null)
		{
			return;

		}
		// The rate is handed to this member's button, which uses it on the repair side.
		qButton.SetLinkAidTimeRate = linkAidTimeRate;
		
	}
}
