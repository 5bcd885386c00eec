/*
 * Queues delayed explosion shots on behalf of an actor, reusing pools of networked bullets and
 * effect objects. Init finds the locally owned player and builds the pools, with bullets created
 * only on the master client. SetSupportAttack plays a marker effect and stores the request in a
 * free slot. Update counts down scaled time, then takes an idle bullet, moves it there, plays the
 * explosion effect and sound, and sends the PhotonBulletSet RPC to all clients. Init must run
 * before SetSupportAttack, since the slot and effect arrays are built there.
 */
using System.Collections.Generic;
using UnityEngine;

public class SupportAttack : MonoBehaviour
{
	private static SupportAttack m_instance;

	public  static SupportAttack Ref { get { return m_instance; } }
	
	private List<GameObject> m_ResBulletList = null;
	
	private EffectObject[] m_effectSupportAttack;
	private EffectObject[] m_effectZbang;

	public class SupportAttackInfo{
		public ActionControllerScript m_ac = null;
		public Vector3 m_pos = Vector3.zero;
		public float m_timeRestCount = 0;
	}

	SupportAttackInfo[] m_supportAttack = null;
	
	private void Awake(){
		// Only the first instance to wake is stored; later ones leave Ref unchanged.
		if (m_instance == null){
			m_instance = this;
		}
	}

	private void Update(){
		if(m_supportAttack == null)return;

		for(int i=0; i<m_supportAttack.Length; ++i){
			if(m_supportAttack[i] == null)continue;
			if(m_supportAttack[i].m_ac == null)continue;

			// A slot fires once its countdown reaches zero or below, then is freed by clearing
			// m_ac. For example, 0.2 s at time scale 1 and 60 fps fires after roughly 12 frames.
			if(m_supportAttack[i].m_timeRestCount <= 0f){
				CreatePhotonExpBullet(m_supportAttack[i].m_pos, m_supportAttack[i].m_ac);
				m_supportAttack[i].m_ac = null;
				continue;
			}
			// The subtraction comes after the check, so a newly filled slot always waits at least
			// one frame.
			m_supportAttack[i].m_timeRestCount -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}		
	}
	
	private void OnDestroy(){
		if(m_ResBulletList != null){
			foreach(GameObject bullet in m_ResBulletList){
				if (bullet != null){
					Destroy(bullet);
				}
			}
			m_ResBulletList.Clear();
		}
	}

	public void Init(){
		ActionControllerScript mineActorController = null;
		// MyPhotonView is assigned on each actor visited until the owned one is found, so actors
		// after it are left unset.
		foreach(ActionControllerScript actor in MissionManager.Ref.PlayersList){
			actor.MyPhotonView = actor.transform.parent.GetComponent<PhotonView>();
			if (actor.MyPhotonView.isMine){
				mineActorController = actor;
				break;
			}
		}
		
		if(mineActorController != null){
			// The same count sizes the bullet pool, both effect pools and the slot array.
			int count = (int) CsvbManager.DropItemParameter[11].m_addValue;
			GeneratePhotonExpBullet(count, mineActorController);
		}
	}

	private void GeneratePhotonExpBullet(int num, ActionControllerScript ac = null){
		// On a repeat call the old bullets are destroyed and rebuilt, but the effect and slot
		// arrays keep their first size because they are only built while null.
		if(m_ResBulletList == null){
			m_ResBulletList = new List<GameObject>();
		}
		else{
			foreach (GameObject bullet in m_ResBulletList){
				if(bullet != null){
					Destroy(bullet);
				}	
			}
			m_ResBulletList.Clear();
		}

		// Other clients keep an empty bullet list, so GetUnusePhotonExpBullet returns null there
		// and CreatePhotonExpBullet returns without firing or playing the explosion.
		if(PhotonNetwork.isMasterClient){
			for (int i = 0; i < num; ++i){
				PhotonBullet photonBullet = null;
				photonBullet = PhotonBullet.Create("BulletExplosion", ac);
				if (photonBullet != null){
					m_ResBulletList.Add(photonBullet.gameObject);
				}
			}
		}

		if(m_effectSupportAttack == null){
			m_effectSupportAttack = new EffectObject[num];
			for (int i = 0; i < m_effectSupportAttack.Length; ++i)
			{
				m_effectSupportAttack[i] = EffectObject.Create(this.gameObject, "boom_eff", string.Empty, 1f, Vector3.one*1.5f);
			}
		}
		
		if(m_effectZbang == null){
			m_effectZbang = new EffectObject[num];
			for (int i = 0; i < m_effectZbang.Length; ++i)
			{
				m_effectZbang[i] = EffectObject.Create(this.gameObject, "eff618" + (PhotonStageManager.Ref.IsSpace ? "_Space" : ""), string.Empty, 1f, Vector3.one*0.8f);
			}
		}

		if(m_supportAttack == null){
			m_supportAttack = new SupportAttackInfo[num];
			for(int i=0; i<m_supportAttack.Length; ++i){
				m_supportAttack[i] = new SupportAttackInfo();
			}
		}


		InitSeSource("SEAction");
	}
	
	/// <summary>
	/// Returns the first pooled bullet whose PhotonBullet is not enabled, or null when all are busy
	/// or the list is empty.
	/// </summary>
	private GameObject GetUnusePhotonExpBullet(){
		for (int i = 0; i < m_ResBulletList.Count; ++i){
			if(m_ResBulletList[i].GetComponent<PhotonBullet>().GetEnabled() == false){
				return m_ResBulletList[i];
			}
		}
		return null;
	}

	public void SetSupportAttack(Vector3 pos, ActionControllerScript ac){
		PlaySupportAttackEffect(pos);

		// When every slot is taken the request is dropped, although the marker effect has already
		// played.
		for(int i=0; i<m_supportAttack.Length; ++i){
			if(m_supportAttack[i].m_ac == null){
				m_supportAttack[i].m_ac = ac;
				m_supportAttack[i].m_pos = pos;
				m_supportAttack[i].m_timeRestCount = 0.2f;
				break;
			}
		}
	}
	
	private void CreatePhotonExpBullet(Vector3 pos, ActionControllerScript ac){
		
		Vector3 basePos = pos;
		Quaternion rot = Quaternion.identity;
		
		GameObject bullet = null;
		{
			// Returning here still loses the shot, because Update has already freed the slot.
			if (ac.MyPhotonView == null){
				return;
			}
			
			bullet = GetUnusePhotonExpBullet();
			if (bullet == null){
				return;
			}
		}
		bullet.transform.position = basePos;
		bullet.transform.rotation = rot;
		
		PhotonBullet photonBullet = bullet.GetComponent<PhotonBullet>();
		photonBullet.m_actionController = ac;
		
		PlayExplosionEffect(pos);

		// PhotonTargets.All sends the RPC to every client, this one included, with the actor's
		// team and player id.
		bullet.GetComponent<PhotonView>().RPC("PhotonBulletSet", PhotonTargets.All, 
		                                      ac.m_playerTeam, ac.m_playerID, 
		                                      false, (int)0, basePos, rot, null, (int)0);
	}
	
	private void PlaySupportAttackEffect(Vector3 pos)
	{
		foreach (EffectObject effect in m_effectSupportAttack)
		{
			// An effect counts as free while its object is inactive; if none is free, nothing
			// plays.
			if ( effect.ObjectTransform.gameObject.activeSelf == true ) continue;
			
			effect.PlayOneShot(pos);
			break;
		}
	}


	private void PlayExplosionEffect(Vector3 pos)
	{
		foreach (EffectObject effect in m_effectZbang)
		{
			if ( effect.ObjectTransform.gameObject.activeSelf == true ) continue;
			
			effect.PlayOneShot(pos);

			// The sound plays only when a free explosion effect was found.
			PlaySE("SE_EXP_M");
			break;
		}
	}

	
	private CriAtomSource	m_seSource		= null;

	/// <summary>
	/// SE再生用音源の初期化.
	/// </summary>
	/// <param name="cueSheetName">キューシート名.</param>
	private void InitSeSource( string cueSheetName )
	{
		if( m_seSource == null ) {
			m_seSource = CriSoundManager.AddComponentActionSeSource( this.gameObject, cueSheetName );
		}
	}

	/// <summary>
	/// SE再生.
	/// </summary>
	/// <param name="cueName">キュー名.</param>
	public void PlaySE( string cueName )
	{
		if( m_seSource == null )
			return;

		// Stopping first means each new cue cuts off whatever this source was playing.
		m_seSource.Stop();
		m_seSource.Play( cueName );
	}
}
