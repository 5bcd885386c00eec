/*
 * Moves one funnel of a FunnelManager's special skill through alternating move and attack tasks,
 * fires pooled networked bullets with muzzle effects, and flies back to the owning
 * ActionControllerScript when the manager ends. Init builds the bullet pool, the vernier effect
 * and the two tasks. Update then reads the manager's process state: in Start or Update it runs the
 * move task or the attack task, chosen by shared flags that the task end callbacks flip; in End it
 * returns the funnel or shuts it down. DataClear resets the per-run state before reuse.
 */
using UnityEngine;
using System.Collections.Generic;

//	ファンネルプレファブにアタッチする
//
public class Funnel : MonoBehaviour
{
	//	ファンネル管理者
	private FunnelManager m_manager;

	//	ファンネル親
	private ActionControllerScript m_ac;

	//	ターゲット
	private Transform m_target;

	//	弾
	private PhotonBullet m_myBullet;
	/// <summary>
	/// Pairs one pooled bullet with its muzzle effect so both can be torn down together;
	/// DestroyEffects activates the parent object of the effect transform before destroying it.
	/// </summary>
	public class BulletSet
	{
		public PhotonBullet m_bullet;
		public EffectObject m_effect;
		public BulletSet(PhotonBullet bullet,EffectObject effect)
		{
			m_bullet = bullet;
			m_effect = effect;
		}
		public void DestroyBullets()
		{
			if (m_bullet != null && m_bullet.gameObject != null)
			{
				UtilityScript.SafePhotonDestroy(m_bullet.gameObject);
			}
		}
		public void DestroyEffects()
		{
			if (m_effect != null && m_effect.ObjectTransform != null)
			{
				m_effect.ObjectTransform.parent.gameObject.SetActive(true);
				Destroy(m_effect.ObjectTransform.parent.gameObject);
			}
		}
	}
	/// <summary>
	/// Filled once by GenerateBullet and reused: CreateBullet fires the first entry whose bullet is
	/// disabled.
	/// </summary>
	private List<BulletSet> m_bulletList = new List<BulletSet>();

	//	弾の発射処理
	public delegate void FireCallBack(GameObject bulletObj);

	//	ファンネルのナンバー
	private int m_no;

	//	アタック位置と回転率
	private Vector3 m_attackingPos;
	private Quaternion m_attackingRota;

	//	移動速度と回転速度
	private float m_moveSpeed;
	private float m_rotaSpeed;

	//	移動完了から弾発射までの待機時間
	private float m_shotBeforeFreeze;

	//	弾の名前
	private string m_bulletName;

	//	移動時のタスク
	private FunnelTask m_moveTask;
	private FunnelTask m_attackTask;
	private bool m_isMoveTask;

	//	アタック回数
	private int m_attackCnt;

	//	アタックロック（アタックタスクだけ動かす）
	private bool m_isAttackLock;

	//	マネージャーに移動・アタック・復帰まで全部終わったことを伝える
	private bool m_isOnStage;
	public bool IsOnStage
	{
		get{ return m_isOnStage; }
	}

	//	子ノードにあるアニメーションを追跡する
	private Transform m_animNode;

	//	マズルエフェクトはエフェクトノードの子ノードに配置
	private Transform m_muzzleNode;

	//	発射口（通常はディスプレイルート）
	private Transform m_shootoutNode;
	public Transform ShootoutNode
	{
		get{ return m_shootoutNode; }
	}

	//	ファンネルツールエフェクト
	private EffectObject m_vernierEffect;
	/// <summary>
	/// Three-slot ring of sampled positions, written by IsMoving and refilled with the current
	/// position by DataClear.
	/// </summary>
	private Vector3[] m_samplePos = new Vector3[3];		//	現在のエフェクト位置・1フレーム前・2フレーム前
	private int m_sampleIndex;
	private float m_sampleInterval;

	//	すべての弾が消えた可能性があるとき、毎フレームすべての弾オブジェクトが消えているかを確認しないようにするためのフラグ。trueだったら確認しない。
	private bool m_isAllBulletEnabledOff = false;

	//
	//	Ｚスケールを利用した攻撃系。アニメーションノードのＺスケールを監視して攻撃停止。
	//
	private bool m_isZscaleLock;		//	Zスケールを監視して見えなくなったらロック
	private bool m_isZscaleAttacked;	//	Zスケールのせいで攻撃ができなかったのでだめでした
	private bool m_isMoveStay;			//	Zスケールのせいで移動できなかったので停止中

	//
	//	セットアップ
	//
	public void Init(FunnelManager manager,ActionControllerScript ac,SPSkillParameter param, int no, Transform shootout_node, int spSkillIndex)
	{
		m_manager = manager;
		m_ac = ac;
		m_no = no;
		m_shootoutNode = shootout_node;

		m_moveSpeed = param.m_funnelMoveSpeed;
		m_rotaSpeed = param.m_funnelRotaSpeed;
		m_bulletName = param.m_bulletEffectPrefabName;

		// Order matters: GenerateBullet needs m_bulletName from the line above, and CreateTask
		// hands the current m_animNode to the Anim move task, so SetAnimNode has to run before
		// Init for that layout.
		GenerateBullet(spSkillIndex);
		CreateEffect(spSkillIndex);
		CreateTask();
	}
	public ActionControllerScript ActionController
	{
		get{ return m_ac; }
	}
	public Transform Target
	{
		get{ return m_target; }
		set
		{
			// The target is pushed into both tasks, so a new target takes effect whichever task is
			// running.
			m_target = value;
			if (m_moveTask	 != null)	m_moveTask.Target	= value;
			if (m_attackTask != null)	m_attackTask.Target	= value;
		}
	}
	public int AttackCount
	{
		get{ return m_attackCnt; }
	}
	public bool IsAttackLock
	{
		set{ m_isAttackLock = value; }
	}

	//	ターゲットアニメーションの実装
	public void SetAnimNode(Transform node)
	{
		m_animNode = node;
	}

	//
	//	ひとつのファンネルが複数の弾を持つとき
	//
	private void GenerateBullet(int spSkillIndex)
	{
		if (string.IsNullOrEmpty(m_bulletName)) return;

		//	ジグザグの場合、弾は攻撃数分生成する必要がある
		int genNum = m_manager.AttackNum;

		//	ジグザグ攻撃か。
		if (m_manager.IsZscaleAttack || m_manager.Timing == FunnelManager.AttackTiming.Order)
		{
			// Ceiling division so the bullets cover every attack: AttackNum 7 over FunnelNum 3
			// gives 2, plus 1 for the remainder, so 3 bullets. Other patterns give each funnel
			// AttackNum bullets.
			genNum  = m_manager.AttackNum / m_manager.FunnelNum;
			if (m_manager.AttackNum % m_manager.FunnelNum > 0)
			{
				genNum += 1;
			}
		}

		for (int i = 0; i < genNum; i++)
		{
			PhotonBullet bullet = null;

			bullet = PhotonBullet.Create(m_bulletName, m_ac, -1 , null , spSkillIndex);

			//	弾道ごとに設定するマズルエフェクト。
			GameObject egbj = new GameObject("FunnelEffectObject");
			string skinSuffix = "";
			if (m_ac.UnitParameter != null) {
				skinSuffix = m_ac.UnitParameter.m_spSkillEffectNameReplace;
			}
			string effectName = "";
			if (m_ac.GetSPSkillCSVB(spSkillIndex) != null) {
				effectName = m_ac.GetSPSkillCSVB(spSkillIndex).m_muzzleEffectPrefabName;
			}
			// The muzzle effect name comes from the skill data for this index and is recoloured
			// with the unit's skin suffix; both stay empty when that data is missing.
			string replaceName = ActionControllerScript.ReplaceSpEffectNameColor(effectName, skinSuffix);
			EffectObject eo = EffectObject.Create(egbj, replaceName, gameObject.name, m_ac.SPSkillCSVB.m_muzzleEffectSpeed, 1.0f, spSkillIndex);
			BulletSet bs = new BulletSet(bullet, eo);
			m_bulletList.Add(bs);
		}
		// Reached only when a bullet name exists; otherwise m_muzzleNode stays null and
		// CreateBullet fires from the funnel's own position.
		m_muzzleNode = UtilityScript.FindChildDeep(this.transform, "Ef_muzzle_00");
	}

	//	エフェクトのセットアップ
	private void CreateEffect(int spSkillIndex)
	{
		string searchRoot = gameObject.name;
        // The vernier effect is attached to the first child of the funnel, or to the funnel itself
        // when it has no children, and is searched under Ef_vernier_00 when that node exists.
        Transform mynode = UtilityScript.FindChildDeep(this.transform, "Ef_vernier_00");
		if (mynode != null)
		{
			searchRoot = mynode.name;
		}
		Transform child = this.transform;
		foreach (Transform node in this.transform)
		{
			child = node;
			break;
		}
        string effectName = "";
        if (m_ac.GetSPSkillCSVB(spSkillIndex) != null) {
            effectName = m_ac.GetSPSkillCSVB(spSkillIndex).m_funnelVernierEffectName;
        }
        m_vernierEffect = EffectObject.Create(child.gameObject, effectName, searchRoot, 1.0f, Vector3.one * 0.1f);
	}

	//	ここで弾の生成
	public void CreateBullet()
	{
		// Fires at most one bullet per call: the loop breaks after the first disabled bullet. When
		// every pooled bullet is still enabled, nothing fires and no sound plays.
		for (int i = 0; i < m_bulletList.Count; ++i)
		{
			//	有効でなければ作成可能である
			if (false == m_bulletList[i].m_bullet.GetEnabled())
			{
				//	基本はファンネル位置
				Vector3 pos = (m_muzzleNode != null) ? m_muzzleNode.position : transform.position;
				
				//	弾道を合わせる
				m_bulletList[i].m_bullet.transform.rotation = Quaternion.LookRotation(transform.forward);

				//	マイナス指定される弾道は管理しやすいように自機の子ノードにして管理する
				if (0.0f > m_ac.SPSkillCSVB.m_bulletSpeed)
				{
					// Assigning a parent keeps the world scale by changing localScale, so the old
					// local scale is put back after the reparent.
					Vector3 temp_scale = m_bulletList[i].m_bullet.transform.localScale;
					m_bulletList[i].m_bullet.transform.parent	 = transform;
					m_bulletList[i].m_bullet.transform.localScale = temp_scale;
				}

				//	弾の生成
				FireCallBack cb = delegate(GameObject bulletObj)
				{
					bulletObj.transform.position = pos;
					// The position is set locally first, then the RPC sends the owner's team and
					// ID, the position and the funnel's rotation to every client.
					bulletObj.GetComponent<PhotonView>().RPC("PhotonBulletSet", PhotonTargets.All, 
					                                         m_ac.m_playerTeam, m_ac.m_playerID,
					                                         true, 0, pos, transform.rotation, null,
					                                         0);
				};
				cb(m_bulletList[i].m_bullet.gameObject);

				//	生成したら再生
				if (null != m_bulletList[i].m_effect)
				{
					m_bulletList[i].m_effect.PlayOneShot(pos, transform.rotation);
				}

				//	サウンド再生
				m_ac.bulletLaunchPlaySE();

				//	弾を取れたらリターンする、（Update防止）
				break;
			}
		}
	}

	//	ファンネルタスク
	private void CreateTask()
	{
		//	最初の移動タスクは移動タスクである
		m_isMoveTask = true;

		//	移動するタスク設定
		FunnelManager.FunnelLayout layout = m_manager.Layout;
		// The attack task is assigned in layers: the layout sets it first, Z-scale attack replaces
		// it with one that ends in AttackEndZscaleCB, and Rush replaces either with homing.
		// EnemyAround creates no move task.
		switch (layout)
		{
		//	プレイヤーから直線的
		case FunnelManager.FunnelLayout.PlayerFlat:
			m_moveTask   = new FunnelTaskFlatPosition (this, m_moveSpeed, m_rotaSpeed, m_no , 2.0f,MoveEndCB);
			m_attackTask = new FunnelTaskNormalFire (this, 0.0f, 0.0f, m_moveTask, AttackEndCB);
			break;
		case FunnelManager.FunnelLayout.EnemyAround:
			break;
		//	アニメーションを使うとき
		case FunnelManager.FunnelLayout.Anim:
			m_moveTask   = new FunnelTaskAnimPosition (this, m_moveSpeed,m_rotaSpeed, m_animNode, (m_manager.GetAttackRota == FunnelManager.AttackRota.Target), MoveEndCB);
			m_attackTask = new FunnelTaskNormalFire (this, 0.0f, 0.0f, m_moveTask, AttackEndCB);
			break;
		}

		//	Ｚスケールを監視して攻撃
		if (m_manager.IsZscaleAttack)
		{
			m_attackTask = new FunnelTaskNormalFire (this, 0.0f, 0.0f, m_moveTask, AttackEndZscaleCB);
		}


		//	アタックするタスクの設定
		FunnelManager.AttackPattern attackPattern = m_manager.GetAttackPattern;

		switch (attackPattern)
		{
		case FunnelManager.AttackPattern.Rush:
			m_attackTask = new FunnelTaskHoming (this, m_moveSpeed, m_rotaSpeed, (m_manager.GetAttackRota == FunnelManager.AttackRota.Target), AttackEndCB);
			break;
		}
	}

	//	移動エンドコールバック
	void MoveEndCB()
	{
		//	次からアタックタスク
		m_isMoveTask = false;

		//	ステージにいる判定
		m_isOnStage = true;

		//	初期化コール
		if (m_attackTask != null) m_attackTask.Init();
	}

	//	アタックコールバック
	void AttackEndCB()
	{
		//	次からは移動タスク
		m_isMoveTask = true;

		//	移動はロックして置く
		m_isAttackLock = true;

		//	完了回数に通知する
		++m_attackCnt;

		//	初期化コール
		if (m_moveTask != null) m_moveTask.Init();
	}

	/// <summary>
	/// Unlike AttackEndCB, this leaves m_isMoveTask and m_isAttackLock alone and does not re-init
	/// the move task; the flag alone sends FunnelTask back to the move task until ZscaleNode clears
	/// it.
	/// </summary>
	void AttackEndZscaleCB()
	{
		//	通常通り動いても良いというフラグを立てる（アタックタスクが動くので「アタックタスク完了」）
		m_isZscaleAttacked = true;

		//	完了回数に通知する
		++m_attackCnt;
	}

	//	データ削除
	public void DataClear()
	{
		// Samples are refilled with the current position so IsMoving sees zero travel right after
		// a reset. m_isAttackLock is not reset here.
		m_target				= null;
		m_attackCnt				= 0;
		m_isOnStage				= false;
		m_isMoveTask			= true;
		m_isAllBulletEnabledOff = false;

		m_isZscaleLock = false;
		m_isZscaleAttacked = false;
		m_isMoveStay = false;

		if (m_moveTask		!= null) m_moveTask.Init();
		if (m_attackTask	!= null) m_attackTask.Init();

		for (int i = 0; i < m_samplePos.Length; ++i)
		{
			m_samplePos[i] = transform.position;
		}
	}
	void Start()
	{
		// The funnel's own bullet component, disabled by EndTask.
		m_myBullet = GetComponent<PhotonBullet>();
	}

	void Update () 
	{
		// In End the tasks stop updating and only the return or shutdown runs; the vernier effect
		// is updated in every state.
		switch(m_manager.ManagerProccess)
		{
		case FunnelManager.Proccess.Start:
		case FunnelManager.Proccess.Update:
			FunnelTask();
			break;
		case FunnelManager.Proccess.End:
			ComeBackFunnel();
			break;
		}

		//	エフェクト更新
		UpdateEffect();
	}

	void OnDestroy()
	{
		DestroyObj();
	}
	/// <summary>
	/// Runs from OnDestroy; destroys each pooled bullet over the network and each effect's parent
	/// object, then empties the pool.
	/// </summary>
	public void DestroyObj()
	{
		if(m_bulletList != null)
		{
			foreach(BulletSet bs in m_bulletList)
			{
				if(bs == null) continue;
				bs.DestroyBullets();
				bs.DestroyEffects();
			}
			m_bulletList.Clear();
		}
	}

	void OnDisable()
	{
		StopEffect();
	}
	//	タスクに沿ってファンネルを動かし、必要な場合に撃つ
	void FunnelTask()
	{
		// A frozen funnel runs no task. Otherwise ZscaleNode first refreshes its flags for Z-scale
		// attacks: a Z scale below 1 on the anim node sets m_isZscaleLock and clears
		// m_isZscaleAttacked, and m_isMoveStay is true only when the manager asks to stay and the
		// node is not hidden.
		if (m_manager.IsFreezeFunnel) return;

		//	コールバック殺し。
		ZscaleNode();

		// The move task runs while in the move phase, after any attack has set the lock, while the
		// Z scale hides the node, or after a Z-scale attack; only otherwise does the attack task
		// run. m_isMoveStay skips the move update without handing control to the attack task.
		if (m_isMoveTask || m_isAttackLock || m_isZscaleLock || m_isZscaleAttacked)
		{
			if (m_moveTask != null && !m_isMoveStay)
			{
				m_moveTask.Update();
				if (m_ac.SPSkillTarget != null && m_moveTask.Target == null)
				{	//	移動タスク中に並列でSPスキル中に敵を補足した場合用
					m_moveTask.Target = m_ac.SPSkillTarget;
				}
			}
		}
		else
		{
			if (m_attackTask != null)
			{
				m_attackTask.Update();
				if (m_ac.SPSkillTarget != null && m_attackTask.Target == null)
				{	//	移動タスク中に並列でSPスキル中に敵を補足した場合用
					m_attackTask.Target = m_ac.SPSkillTarget;
				}
			}
		}
	}

	//
	//	ジグザグ攻撃用
	//
	private void ZscaleNode()
	{
		//	ジグザグ攻撃だったら？
		if (!m_manager.IsZscaleAttack) return;

		//	アタック中だったらいけませんね
		if (m_isAttackLock) return;

		//	ノードたちが取れていなかったらいけませんね
		if (m_animNode == null) return;

		//	Ｚスケールたちに監視される
		if(m_isZscaleLock = (m_animNode.localScale.z < 1.0f)) m_isZscaleAttacked = false;

		//	しかも続行中の移動処理が止まれます
		m_isMoveStay = (m_manager.IsZscaleAttackStay && !m_isZscaleLock);
	}
	/// <summary>
	/// With IsReturn, MoveReturn and RotaReturn run every frame until MoveReturn sees the funnel
	/// within range; without it EndTask runs at once.
	/// </summary>
	void ComeBackFunnel()
	{
		//	戻り処理をする。
		if (m_manager.IsReturn)
		{
			MoveReturn();
			RotaReturn();
		}
		else
		{
			EndTask();
		}
	}
	/// <summary>
	/// Caches a true result so the bullet list is not rescanned every frame until DataClear clears
	/// the flag; an empty pool also counts as all off.
	/// </summary>
	public bool IsAllBulletEnabledOff()
	{
		if (m_isAllBulletEnabledOff)
		{
			return true;
		}
		for (int i = 0; i < m_bulletList.Count; ++i)
		{
			if (m_bulletList[i].m_bullet.GetEnabled())
			{
				return false;
			}
		}

		m_isAllBulletEnabledOff = true;
		return true;
	}
	/// <summary>
	/// Arrival is judged against the character root, within 1 unit. The goal is ComebackPos pushed
	/// m_moveSpeed units further along the line toward the character's mid-height. Each frame
	/// covers speed times scaled delta time, for example 10 × 0.016 × 1 = 0.16 units.
	/// </summary>
	void MoveReturn()
	{
		//	切り上げ行うと小さくなって絶対にキャラの位置まで戻れないので切り捨て
		if (Vector3.Distance (m_ac.transform.position , transform.position) <= 1.0f)
		{
			//	帰還したら戻る。
			EndTask();
			return;
		}

		//	キャラクターの位置に戻す場合信管処理がなくなる。
		Vector3 tragetPosition = ComebackPos ();

		//	トランスフォームの高さを根本にしない。
		Vector3 tragetMovePosition = m_ac.transform.position + Vector3.up * m_ac.CharacterColliderHeight * 0.5f;
		//	手元のファンネルを戻す方向を取って
		Vector3 back = (tragetMovePosition - transform.position).normalized;

		//	キャラクターの占有コライダーの高さを足す
		tragetPosition += back * m_moveSpeed;
		
		//	移動量
		float moveLength = m_moveSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		
		//	移動
		transform.position = Vector3.MoveTowards(transform.position, tragetPosition, moveLength);
	}
	/// <summary>
	/// Turns forward toward the character's mid-height by at most rotaLength radians per frame,
	/// since RotateTowards caps the angle by that value.
	/// </summary>
	void RotaReturn()
	{
		//	効果量
		float rotaLength = m_rotaSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;

		//	キャラクターの中心に回転させたい日は　根本を使わない
		Vector3 targetPosition = m_ac.transform.position + Vector3.up * m_ac.CharacterColliderHeight * 0.5f;
		Vector3 targetDir = targetPosition - transform.position;
		Vector3 retTargetOrward = Vector3.RotateTowards(transform.forward, targetDir, rotaLength, 0.0f);	

		transform.rotation = Quaternion.LookRotation(retTargetOrward);
	}

	//	帰還位置。
	private Vector3 ComebackPos()
	{
		// Return point priority: the shootout node, then the manager's display root, then the
		// character's collider mid-height.
		if (m_shootoutNode != null)
		{	//	指定のディスプレイがあればそこへ
			return m_shootoutNode.position;
		}

		if (m_manager.DispRoot != null) 
		{
			//	キャラクターの高さ補正をマネージャに持たせているが絶対に補正につかわない
			return m_manager.DispRoot.position;
		}

		return m_ac.transform.position + Vector3.up * m_ac.CharacterColliderHeight * 0.5f;
	}

	//	毎フレームの、エフェクト移動の位置によるエフェクト更新
	private void UpdateEffect()
	{
		// Because of the short-circuit, IsMoving and its sampling run only while a vernier effect
		// exists; PlayLoop is called on every frame the funnel counts as moving.
		if(m_vernierEffect != null && IsMoving()) m_vernierEffect.PlayLoop();
	}

	//	エフェクトを止める
	private void StopEffect()
	{
		if (m_vernierEffect != null) m_vernierEffect.Stop();
	}

	//	ファンネルの加速エフェクト再生用
	private bool IsMoving()
	{
		// Sums the gaps between neighbouring slots in slot order and reports moving above 0.5.
		// Samples (0,0,0), (0.3,0,0), (0.6,0,0) give 0.6, so true. The timer records at most one
		// sample per frame, once more than 0.02 scaled seconds have built up.
		float sampleLen = 0.0f;
		for (int i = 1; i < m_samplePos.Length; ++i)
		{
			sampleLen += Vector3.Distance (m_samplePos[i - 1], m_samplePos[i]);
		}
		if (m_sampleInterval > 0.02f)
		{
			m_sampleInterval -= 0.02f;
			m_samplePos[m_sampleIndex++] = transform.position;
		}
		else
		{	
			m_sampleInterval += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		}
		if (m_sampleIndex >= 3) m_sampleIndex = 0;
		return ((sampleLen > 0.5f) ? true : false);
	}

	//	初期化処理（弾あたったすぐなどに呼ぶこと）
	public void EndTask()
	{
		// The funnel object is deactivated only for the Effect model type; the vernier is stopped
		// either way.
		if (m_myBullet != null) m_myBullet.SetEnabled(false);
		if(m_manager.GetModelType == FunnelManager.ModelType.Effect) gameObject.SetActive(false);
		StopEffect();
	}
}
