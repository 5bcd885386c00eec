/*
 * Plays a visual effect as a one-shot or loop, either as one model from EffectManager, or as a
 * frame-command container that expands each command from CsvbManager into child EffectObjects, a
 * bullet spawner among them. Create methods add the component and run Setup, SetUpFcmd or
 * SetUpBullet; every set-up instance joins the static m_instances registry, which StopAll and
 * OnDestroy use. Play methods activate m_object, start the animators and the sound. Play methods
 * on a container recurse into children, and a start latency can defer them. _SummarizeUpdate then
 * runs the latency countdown and the loop keep-alive handshake. It also runs the one-shot motion
 * countdown, animator speed scaling and the stay-in-world-space detaching.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>エフェクトオブジェクトクラス</summary>
public class EffectObject : SummarizeUpdateObject
{
	/// <summary>
	/// Holds the play method deferred by a start latency, so _SummarizeUpdate can call it back once
	/// the delay has passed.
	/// </summary>
	private delegate void PlayTask();

	/// <summary>エフェクトのオブジェクト GameObject</summary>
	private GameObject m_object;
	/// <summary>エフェクトのオブジェクト Transform</summary>
	private Transform m_objectTransform;
	/// <summary>エフェクトノード</summary>
	public Transform m_jointNode;
	/// <summary>モーション長さ</summary>
	public  float m_motionLength = -1.0f;
	/// <summary>モーション再生速度</summary>
	public float m_motionSpeed;

	/// <summary>ゲーム速度</summary>
	private float m_currentGameSpeed;
	/// <summary>アニメーター</summary>
	private Animator m_animator;
	/// <summary>モーション名</summary>
	public string m_motionName;
	/// <summary>リピート再生しているか</summary>
	public bool m_loopFlag;
	/// <summary>次のフレームでDisPlayをOFFにするフラグ</summary>
	private bool m_requestDispOff = false;
	/// <summary>Activeの位置を固定か？</summary>
	private bool m_isStayActivePosition = false;
	/// <summary>前フレームでActiveされていたか？</summary>
	private bool m_isBeforeActive = false;
	/// <summary>アニメ終了時に親を戻すフラグ</summary>
	private bool m_returnParentOnEndAnime = false;
	/// <summary>エフェクト再生遅延時間</summary>
	private float m_startLatencyTime = 0.0f;
	/// <summary>経過時間</summary>
	private float m_startLatencyTimeCount = 0.0f;
	/// <summary>フレームコマンド再生か？</summary>
	public bool m_isFmcd = false;
	/// <summary>タスク（デリゲート）</summary>
	private PlayTask m_playTask = null;
	/// <summary>弾の参照</summary>
	private PhotonBullet m_photonBullet;
	/// <summary>弾の結合ノード</summary>
	private Transform m_bulletNode;
	/// <summary>弾の結合オフセット座標</summary>
	private Vector3 m_bulletOffsetPos;
	/// <summary>弾の結合オフセット回転</summary>
	private Quaternion m_bulletOffsetRota;
	/// <summary>弾の結合オフセットスケール</summary>
	private Vector3 m_bulletOffsetScale;
	/// <summary>弾の親</summary>
	private ActionControllerScript m_gunnerAc;
	/// <summary>CriSound</summary>
	private CriAtomSource m_atomSource;
	/// <summary>別のアニメーター</summary>
	private List<Animator> m_otherAnimators = new List<Animator>();
	/// <summary>子EffectObject</summary>
	private List<EffectObject> m_effectObjectList = new List<EffectObject>();
	/// <summary>SE名</summary>
	private string m_seName = string.Empty;

	/// <summary>コンストラクタ</summary>
	private EffectObject()
	{

	}

	/// <summary>自身のインスタンス</summary>
	private static List<EffectObject> m_instances = new List<EffectObject>();

	/// <summary>エフェクト再生遅延時間をセットします</summary>
	public float StartLatency
	{
		// Only frame-command objects use it: the play methods and _SummarizeUpdate check it only
		// when m_isFmcd is set, and SetUpFcmd sets it from each command's start time.
		set { m_startLatencyTime = value; }
	}

	/// <summary>生成</summary>
	public static EffectObject Create(GameObject obj, string effectName, int spSkillIndex = -1, ActionControllerScript ac = null)
	{
		EffectObject obj_script = obj.AddComponent<EffectObject>();
		// Names starting with "fmcd" are frame-command lists read from CsvbManager and expand into
		// child EffectObjects; any other name is a single model from EffectManager.
		if (!effectName.StartsWith("fmcd"))
		{
			obj_script.Setup(effectName, null, 1.0f, 1.0f, -1, ac);
		}
		else
		{
			List<FrameCommand> cmd_list = CsvbManager.GetFrameCommandList(effectName);
			obj_script.SetUpFcmd(obj, cmd_list, -1);
		}
		return obj_script;
	}

	/// <summary>生成</summary>
	public static EffectObject Create(GameObject obj, string effectName, string jointNodeName, float motionSpeed, float scale_rate = 1.0f, int spSkillIndex = -1, ActionControllerScript ac = null)
	{
		EffectObject obj_script = obj.AddComponent<EffectObject>();
		if (!effectName.StartsWith("fmcd"))
		{
			obj_script.Setup(effectName, jointNodeName, motionSpeed, scale_rate, spSkillIndex, ac);
		}
		else
		{
			List<FrameCommand> cmd_list = CsvbManager.GetFrameCommandList(effectName);
			obj_script.SetUpFcmd(obj, cmd_list, spSkillIndex, jointNodeName);
		}
		return obj_script;
	}

	/// <summary>生成</summary>
	public static EffectObject Create(GameObject obj, string effectName, string jointNodeName, float motionSpeed, Vector3 scale, ActionControllerScript ac = null)
	{
		EffectObject obj_script = obj.AddComponent<EffectObject>();
		if (!effectName.StartsWith("fmcd"))
		{
			// The Vector3 scale replaces the model's local scale after parenting instead of
			// multiplying it.
			obj_script.Setup(effectName, jointNodeName, motionSpeed, scale, -1, ac);
		}
		else
		{
			List<FrameCommand> cmd_list = CsvbManager.GetFrameCommandList(effectName);
			obj_script.SetUpFcmd(obj, cmd_list, -1, jointNodeName);
		}
		return obj_script;
	}

	/// <summary>生成</summary>
	public static EffectObject Create(GameObject obj, string effectName, string jointNodeName, float motionSpeed, float scale_rate, bool isStay, int spSkillIndex)
	{
		EffectObject obj_script = obj.AddComponent<EffectObject>();
		if (!effectName.StartsWith("fmcd"))
		{
			// isStay makes the effect detach into world space while active and return to its joint
			// when hidden, see _SummarizeUpdate.
			obj_script.Setup(effectName, jointNodeName, motionSpeed, scale_rate, isStay, spSkillIndex);
		}
		else
		{
			List<FrameCommand> cmd_list = CsvbManager.GetFrameCommandList(effectName);
			obj_script.SetUpFcmd(obj, cmd_list, spSkillIndex, jointNodeName);
		}
		return obj_script;
	}

	/// <summary>生成</summary>
	public static EffectObject CreateFmcd(GameObject obj, string fmcd_name, int spSkillIndex, bool initResourcesLoad = false)
	{
		EffectObject obj_script = null;
		// With initResourcesLoad true no component is added and null is returned; only the
		// resources named by the commands are loaded.
		if (!initResourcesLoad)
		{
			obj_script = obj.AddComponent<EffectObject>();
		}
		List<FrameCommand> cmd_list = CsvbManager.GetFrameCommandList(fmcd_name);
		// When initResourcesLoad is true there is no instance, so the resources are loaded here.
		if (initResourcesLoad)
		{
			foreach (FrameCommand fmcd in cmd_list)
			{
				EffectManager.GetResource(fmcd.m_effectName);
			}
		}
		else
		{
			obj_script.SetUpFcmd(obj, cmd_list, spSkillIndex, null, initResourcesLoad);
		}
		return obj_script;
	}

	/// <summary>アクティブ状態取得</summary>
	public bool isActive
	{
		// Reads m_object, which is the FmcdEffectObject_ holder for frame-command containers and
		// the bullet object for bullet spawners.
		get{ return m_object.activeSelf;}
	}

	/// <summary>アニメスピード設定</summary>
	public void setAnimSpeed(float speed)
	{
		//アニメーター以外のエフェクトはマニュアルで再生しているので飛ばす
		if (m_animator == null)
		{
			return;
		}

		// Only the main animator is changed; sub animators keep their speed, and a TimeScale
		// change in _SummarizeUpdate resets all of them to m_motionSpeed times the game speed.
		m_animator.speed = speed;
	}

	/// <summary>繰り返し再生を開始する</summary>
	public void PlayLoop()
	{
		if (m_object == null)
		{
			return;
		}

		// A loop stays visible only while PlayLoop is called again between updates: it clears
		// m_requestDispOff, which _SummarizeUpdate sets on one update and acts on at the next.
		if (m_isFmcd)
		{
			//フレームコマンドは遅延を有する
			if (m_startLatencyTime > 0.0f && m_playTask == null)
			{
				// First call with a latency: the method stores itself as the task and returns;
				// _SummarizeUpdate counts the delay and calls it back.
				m_startLatencyTimeCount = 0.0f;
				m_playTask = PlayLoop;
				return;
			}
			else if (m_playTask != null)
			{
				// A delay count above zero means the delayed play is still waiting.
				if (m_startLatencyTimeCount > 0.0f)
				{
					return;
				}
				// The count is zero when the deferred call comes from _SummarizeUpdate, so the
				// task is cleared and playing goes on.
				m_playTask = null;
			}

			//弾があれば弾を再生しそれ以外は無視する
			if (m_photonBullet != null)
			{
				// A bullet spawner fires its bullet instead of showing a model; its m_object is
				// the bullet itself.
				ShotBullet();
				return;
			}
			//エフェクトオブジェクトのフレームコマンドでもモーション名を指定している場合は再帰再生しない
			else if (string.IsNullOrEmpty(m_motionName))
			{
				// SetUpFcmd never calls Setup on the container, so its motion name is empty and
				// each child command is played in turn, each with its own latency.
				foreach (EffectObject obj in m_effectObjectList)
				{
					obj.PlayLoop();
				}
			}
		}

		// Activation, animation start and sound run only on the inactive-to-active step, so
		// repeated calls while looping just renew the display request below.
		if (!m_object.activeSelf)
		{
			//サブアニメーターも再生させる
			if (!string.IsNullOrEmpty(m_motionName) && m_animator != null && m_animator.animation != null)
			{
				m_animator.Play(m_motionName);
				foreach (Animator anim in m_otherAnimators)
				{
					anim.Play(m_motionName);
				}
			}

			m_object.SetActive(true);
			m_loopFlag = true;
			if ( m_atomSource != null && string.IsNullOrEmpty(m_seName) == false )
			{
				m_atomSource.Play(m_seName);
			}

			if (enabled == false)
			{
				enabled = true;
			}
		}
		m_requestDispOff = false;
	}
	/// <summary>繰り返し再生を開始する</summary>
	public void PlayLoop(Vector3 position)
	{
		// For containers ObjectTransform is the FmcdDummy and for bullets the bullet transform, so
		// these overloads move that transform before playing.
		ObjectTransform.position = position;
		PlayLoop();
	}
	public void PlayLoop(Quaternion rotation)
	{
		ObjectTransform.rotation = rotation;
		PlayLoop();
	}
	public void PlayLoop(Vector3 position, Quaternion rotation)
	{
		ObjectTransform.position = position;
		ObjectTransform.rotation = rotation;
		PlayLoop();
	}

	/// <summary>1回だけ再生</summary>
	public void PlayOneShot()
	{
		if (m_object == null)
		{
			return;
		}

		enabled = true;

		if (m_isFmcd)
		{
			// A one-shot asked for while a delayed one is still counting is dropped with a warning
			// rather than queued.
			if (m_startLatencyTimeCount > 0.0f)
			{
				Debug.LogWarning(m_object.name + " フレームコマンド再生遅延 " + m_startLatencyTimeCount);
				return;
			}
			//フレームコマンドは遅延を有する
			if (m_startLatencyTime > 0.0f && m_playTask == null)
			{
				// Same deferral as in PlayLoop: the method stores itself and _SummarizeUpdate
				// calls it back after the latency.
				m_startLatencyTimeCount = 0.0f;
				m_playTask = PlayOneShot;
				return;
			}
			else if (m_playTask != null)
			{
				m_playTask = null;
			}

			//弾があれば弾を再生しそれ以外は無視する
			if (m_photonBullet != null)
			{
				ShotBullet();
				return;
			}
			//エフェクトオブジェクトのフレームコマンドでもモーション名を指定している場合は再帰再生しない
			else if (string.IsNullOrEmpty(m_motionName))
			{
				foreach (EffectObject obj in m_effectObjectList)
				{
					obj.PlayOneShot();
				}
			}
		}

		//モーションが設定されていればオブジェクトをアタッチして再生する
		if (!string.IsNullOrEmpty(m_motionName) && m_animator != null)
		{
			//サブアニメーターも再生させる
			m_animator.Play(m_motionName, 0, 0.0f);
			//モーション長を更新するフラグ(時間が一定ではない物があるので)
			m_motionLength = -1f;
			foreach (Animator anim in m_otherAnimators)
			{
				anim.Play(m_motionName, 0, 0.0f);
			}
		}

		m_object.SetActive(true);
		// Clearing m_loopFlag hands the lifetime to the motion-length countdown in
		// _SummarizeUpdate; without an animator the object stays active until Stop.
		m_loopFlag = false;
		m_requestDispOff = false;
		if (m_atomSource != null && string.IsNullOrEmpty(m_seName) == false)
		{
			m_atomSource.Play(m_seName);
		}
	}
	/// <summary>１回だけ再生を開始する</summary>
	public void PlayOneShot(Vector3 position)
	{
		ObjectTransform.position = position;
		PlayOneShot();
	}
	public void PlayOneShot(Quaternion rotation)
	{
		ObjectTransform.rotation = rotation;
		PlayOneShot();
	}
	public void PlayOneShot(Vector3 position, Quaternion rotation)
	{
		ObjectTransform.position = position;
		ObjectTransform.rotation = rotation;
		PlayOneShot();
	}

	/// <summary>リピート再生</summary>
	public static void PlayAllLoop(List<EffectObject> effects)
	{
		foreach(EffectObject effect in effects)
			effect.PlayLoop();
	}
	/// <summary>1回だけ再生</summary>
	public static void PlayAllOneShot(List<EffectObject> effects)
	{
		foreach(EffectObject effect in effects)
			effect.PlayOneShot();
	}
	/// <summary>1回だけ再生(使われていないものを再生)</summary>
	public static EffectObject PlayOneShot( List<EffectObject> effects )
	{
		// Plays and returns the first inactive effect, or returns null when every effect in the
		// list is active.
		foreach(EffectObject effect in effects)
			if(effect.m_object.activeSelf == false)
			{
				effect.PlayOneShot();
				return effect;
			}

		return null;
	}
	/// <summary>1回だけ再生(使われていないものを再生)</summary>
	public static EffectObject PlayForceOneShot(List<EffectObject> effects)
	{
		// The list must not be empty, as effects[0] throws otherwise. When every effect is active,
		// the one with the largest m_motionLength is restarted and ties keep the earlier one; e.g.
		// remaining lengths 0.3, 0.8, 0.8 pick the second.
		EffectObject ret = effects[0];

		foreach(EffectObject effect in effects)
		{
			if(effect.m_object.activeSelf == false)
			{
				effect.PlayOneShot();
				return effect;
			}
			else
			{
				if( ret.m_motionLength < effect.m_motionLength)
					ret = effect;
			}
		}

		ret.PlayOneShot();
		return ret;
	}

	/// <summary>停止</summary>
	public static void StopAll(List<EffectObject> effects)
	{
		foreach(EffectObject effect in effects)
			effect.Stop();
	}

	/// <summary>SEをセットする</summary>
	public void SetSE( string cueSheetName, string seName )
	{
		if( m_object == null )
			return;

		// The sound source sits on m_object; the cue plays on PlayLoop activation and on each
		// PlayOneShot, and _SummarizeUpdate stops it when a loop is hidden.
		m_atomSource = CriSoundManager.AddComponentActionSeSource(m_object, cueSheetName);
		m_seName = seName;
	}

	/// <summary>アニメーターにパラメーターがあれば値を設定する</summary>
	public void SetAnimatorIntParameter(string pname, int data)
	{
		if (m_object == null)
		{
			return;
		}

		// The overloads set an int, bool or float parameter on the main animator and on every sub
		// animator; m_animator must be set, as only m_object is checked.
		m_animator.SetInteger(pname, data);
		foreach (Animator anim in m_otherAnimators)
		{
			anim.SetInteger(pname, data);
		}
	}
	public void SetAnimatorIntParameter(string pname, bool data)
	{
		if (m_object == null)
		{
			return;
		}

		m_animator.SetBool(pname, data);
		foreach (Animator anim in m_otherAnimators)
		{
			anim.SetBool(pname, data);
		}
	}
	public void SetAnimatorIntParameter(string pname, float data)
	{
		if (m_object == null)
		{
			return;
		}

		m_animator.SetFloat(pname, data);
		foreach (Animator anim in m_otherAnimators)
		{
			anim.SetFloat(pname, data);
		}
	}

	/// <summary>親を変更しますがアニメ終了時に戻します</summary>
	public void ChangeParentAndReserveReturn(Transform nextParent)
	{
		// The flag is used up when the one-shot motion countdown reaches zero, which puts
		// ObjectTransform back under m_jointNode.
		m_returnParentOnEndAnime = true;
		ObjectTransform.parent = nextParent;
	}

	/// <summary>停止</summary>
	public void Stop()
	{
		if( m_object == null )
			return;

		m_object.SetActive( false );
		m_loopFlag = false;
		m_requestDispOff = false;
	}

	/// <summary>エフェクトのオブジェクト Transform</summary>
	public Transform ObjectTransform
	{
		get { return m_objectTransform; }
	}

	/// <summary>全てのエフェクトを停止する</summary>
	public void StopAll()
	{
		// Iterates the static registry, so it stops every registered effect, not just this one and
		// its children.
		foreach (EffectObject effect in m_instances)
		{
			effect.Stop();
		}
	}

	/// <summary>再帰的なlayerの変更</summary>
	public void ChangeLayerObjectTransform(string layer_name)
	{
		if (m_objectTransform == null)
		{
			return;
		}

		// Changes ObjectTransform's hierarchy and then each child's ObjectTransform; for
		// containers the first is the FmcdDummy.
		UtilityScript.ChangeLayersRecursively(m_objectTransform, layer_name);
		if (m_effectObjectList == null || m_effectObjectList.Count == 0)
		{
			return;
		}
		foreach (EffectObject obj in m_effectObjectList)
		{
			UtilityScript.ChangeLayersRecursively(obj.ObjectTransform, layer_name);
		}
	}

	/// <summary>設定</summary>
	private void Setup(string effectName, string jointNodeName, float motionSpeed, float scale_rate, bool isStay, int spSkillIndex, ActionControllerScript ac = null)
	{
		Setup(effectName, jointNodeName, motionSpeed, scale_rate, spSkillIndex, ac);
		m_isStayActivePosition = isStay;
	}

	/// <summary>設定</summary>
	private void Setup(string effectName, string jointNodeName, float motionSpeed, Vector3 localScale, int spSkillIndex, ActionControllerScript ac = null)
	{
		Setup(effectName, jointNodeName, motionSpeed, 1.0f, spSkillIndex, ac );
		// Applied after Setup has parented the model, so the scale is absolute in the joint node's
		// space.
		m_object.transform.localScale = localScale;
	}

	/// <summary>設定</summary>
	private void Setup(string effectName, string jointNodeName, float motionSpeed, float scale_rate, int spSkillIndex, ActionControllerScript ac = null)
	{
		// Registration comes before the model check, so placeholder effects are registered as well
		// and Stop and StopAll reach them.
		m_instances.Add(this);

		m_object = EffectManager.CreateModel(effectName, spSkillIndex, ac);

		if (m_object == null)
		{
			// EffectManager returned no model: an empty, hidden "effNone" object under the joint
			// node keeps m_object and ObjectTransform usable, with no animator.
			m_jointNode = FindJointNode(jointNodeName);
			m_object = new GameObject("effNone");
			m_object.transform.parent = m_jointNode;
			m_object.transform.localPosition = Vector3.zero;
			m_object.transform.localRotation = Quaternion.identity;
			m_object.transform.localScale = Vector3.one;
			m_objectTransform = m_object.transform;

			m_object.SetActive(false);
			return;
		}

		m_objectTransform = m_object.transform;

		m_motionSpeed = motionSpeed;
		// Stored so _SummarizeUpdate can detect a TimeScale change and rescale the animator
		// speeds.
		m_currentGameSpeed = GlobalGameTimeManager.Instance.TimeScale;
		m_returnParentOnEndAnime = false;
		if (string.IsNullOrEmpty(jointNodeName))
		{
			m_jointNode = null;
			m_object.transform.localScale *= scale_rate;
		}
		else
		{
			m_jointNode = FindJointNode(jointNodeName);
			// The model's own scale is kept through reparenting and multiplied: a prefab scale of
			// (2,2,2) with scale_rate 0.5 ends as (1,1,1) local to the joint. With no joint name
			// the model is not reparented.
			Vector3 scale = m_object.transform.localScale;
			m_object.transform.parent = m_jointNode;
			m_object.transform.localPosition = Vector3.zero;
			m_object.transform.localRotation = Quaternion.identity;
			m_object.transform.localScale = scale * scale_rate;
		}

		m_animator = m_object.GetComponentInChildren<Animator>();

		//アニメーターがあれば再生
		if (m_animator != null)
		{
			// m_otherAnimators is still empty at this point, so the sub animators get their speed
			// when they are collected below.
			m_animator.speed = m_motionSpeed * GlobalGameTimeManager.Instance.TimeScale;
			//サブアニメーターもスピード変更
			foreach (Animator anim in m_otherAnimators)
			{
				anim.speed = m_motionSpeed * GlobalGameTimeManager.Instance.TimeScale;
			}

			AnimationInfo[] cs = m_animator.GetCurrentAnimationClipState(0);
			foreach (AnimationInfo c in cs)
			{
				AnimationClip clip = c.clip;
				if (clip != null)
					{
						m_motionName = clip.name;
						Debug.Log("EffectClip: " + this.gameObject.name + ": " + m_motionName);
					}
			}

			//本当はこの辺りの処理は途中で設定したくないんだけど・・・
			m_motionName = "Take 001";

			//親が同じで順番が前のアニメーター以外を設定する（再生してスピードを持っているのは前の方）
			Animator[] anims = m_object.GetComponentsInChildren<Animator>();
			// Every other Animator under the model becomes a sub animator driven in step with the
			// main one: same speed, motion name and parameters.
			m_otherAnimators.Clear();
			if (anims != null && anims.Length > 0)
			{
				foreach (Animator anim in anims)
				{
					if (anim == m_animator)
					{
						continue;
					}
					anim.speed = m_motionSpeed * GlobalGameTimeManager.Instance.TimeScale;
					m_otherAnimators.Add(anim);
				}
			}
		}
		// Setup leaves the model hidden; it appears only through PlayLoop or PlayOneShot.
		m_object.SetActive(false);
	}

	/// <summary>ジョイントノード取得</summary>
	private Transform FindJointNode(string joint_name)
	{
		Transform joint_node = null;
		//親が元々いる場合は親の下を設定する
		if (!m_isFmcd)
		{
			// Search order: under this transform, or for frame-command children, whose component
			// sits on the holder, under the holder's parent. Then under the ancestor named after
			// the shooter's object or "Root_01", and last this transform itself, so null is never
			// returned.
			joint_node = FindUtilityScript.GetComponentDeep<Transform>(transform, joint_name);
		}
		else
		{
			joint_node = FindUtilityScript.GetComponentDeep<Transform>(transform.parent, joint_name);
		}
		if (joint_node == null)
		{
			//一人称視点の為無理矢理指定
			string root = (m_gunnerAc != null) ? m_gunnerAc.gameObject.name : "Root_01";
			Transform root_node = UtilityScript.FindParent(transform, root);
			if (root_node != null)
			{
				joint_node = UtilityScript.FindChildDeep(root_node, joint_name);
			}
		}

		//親が無ければ自分の下
		if (joint_node == null)
		{
			joint_node = transform;
		}
		return joint_node;
	}

	/// <summary>フレームコマンドエフェクトのセットアップ</summary>
	private void SetUpFcmd(GameObject joint_object, List<FrameCommand> fmcd_list, int spSkillIndex, string object_trans_name = null, bool initResourcesLoad = false)
	{
		if (!initResourcesLoad)
		{
			m_instances.Add(this);
			//ダミーのJointを作る
			GameObject attach_object = null;
			Transform object_trans = null;
			Transform root_trans = UtilityScript.FindChildDeep(joint_object.transform, "Root_01");
			// The holder goes under a "Root_01" descendant when one exists, otherwise under
			// joint_object; the dummy goes under the named node inside Root_01, or under
			// joint_object when either is missing.
			attach_object = (root_trans != null) ? root_trans.gameObject : joint_object;

			if (!string.IsNullOrEmpty(object_trans_name))
			{
				if (root_trans != null)
				{
					object_trans = UtilityScript.FindChildDeep(root_trans, object_trans_name);
					if (object_trans == null)
					{
						object_trans = joint_object.transform;
					}
				}
				else
				{
					object_trans = joint_object.transform;
				}
			}
			else
			{
				object_trans = joint_object.transform;
			}

			GameObject dummy = new GameObject("FmcdDummy");
			dummy.transform.parent = object_trans;
			dummy.transform.localPosition = Vector3.zero;
			dummy.transform.localRotation = Quaternion.identity;
			dummy.transform.localScale = Vector3.one;
			// The container's ObjectTransform is this dummy, apart from m_object, so moving it
			// does not move the children, which follow their own joint nodes.
			m_objectTransform = dummy.transform;

			if (fmcd_list != null)
			{
				// The holder is named after the first command, so a non-null list needs at least
				// one entry.
				m_object = new GameObject("FmcdEffectObject_" + fmcd_list[0].m_name);
			}
			else
			{
				m_object = new GameObject("effNone");
			}
			m_object.transform.parent = attach_object.transform;
			m_object.transform.localPosition = Vector3.zero;
			m_object.transform.localRotation = Quaternion.identity;
			m_object.transform.localScale = Vector3.one;
			m_jointNode = attach_object.transform;
			if (fmcd_list == null)
			{
				// With no command list the container keeps an empty placeholder and m_isFmcd stays
				// false.
				return;
			}
		}
		foreach (FrameCommand fmcd in fmcd_list)
		{
			if (initResourcesLoad)
			{
				EffectManager.GetResource(fmcd.m_effectName);
			}
			else
			{
				//設定に無ければ自分のidにする
				string joint_node_name = fmcd.m_nodeName;
				if (string.IsNullOrEmpty(joint_node_name))
				{
					joint_node_name = m_object.name;
				}

				// Each command gets its own EffectObject on the holder; m_isFmcd is set before
				// setup so FindJointNode searches from the holder's parent.
				EffectObject temp_script = m_object.AddComponent<EffectObject>();
				//フレームコマンド再生を設定
				temp_script.m_isFmcd = true;
				//弾はスロットを結ぶ
				if (fmcd.m_effectName.StartsWith("Bullet"))
				{
					// Effect names starting with "Bullet" become bullet spawners: the latency is
					// set and the offsets are stored for ShotBullet instead of being applied now.
					int unit_param_no = fmcd.m_unitParamNo;
					int[] sp_param_no = new int[] { fmcd.m_sp1ParamNo, fmcd.m_sp2ParamNo };
					temp_script.StartLatency = fmcd.m_startTime;
					temp_script.SetUpBullet(
						transform,
						fmcd.m_effectName,
						joint_node_name,
						new Vector3(fmcd.m_offsetPosX, fmcd.m_offsetPosY, fmcd.m_offsetPosZ),
						Quaternion.Euler(new Vector3(fmcd.m_offsetRotaX, fmcd.m_offsetRotaY, fmcd.m_offsetRotaZ)),
						new Vector3(fmcd.m_offsetScaleX, fmcd.m_offsetScaleY, fmcd.m_offsetScaleZ),
						spSkillIndex,
						unit_param_no,
						sp_param_no
					);
					m_effectObjectList.Add(temp_script);
				}
				else
				{
					// Other commands become ordinary effects with their own speed ratio and stay
					// flag, and the offsets are added on top of the joint-relative pose from
					// Setup. Position and Euler angles are summed and the scale offset is added,
					// so a zero scale offset keeps the model's scale.
					temp_script.Setup(fmcd.m_effectName, joint_node_name, fmcd.m_animSpeedRatio, 1.0f,  fmcd.m_isStay == 1, spSkillIndex, null);
					temp_script.StartLatency = fmcd.m_startTime;

					temp_script.ObjectTransform.localPosition += new Vector3(fmcd.m_offsetPosX, fmcd.m_offsetPosY, fmcd.m_offsetPosZ);
					Vector3 rota = temp_script.ObjectTransform.localRotation.eulerAngles;
					temp_script.ObjectTransform.localRotation = Quaternion.Euler(new Vector3(fmcd.m_offsetRotaX + rota.x, fmcd.m_offsetRotaY + rota.y, fmcd.m_offsetRotaZ + rota.z));
					temp_script.ObjectTransform.localScale += new Vector3(fmcd.m_offsetScaleX, fmcd.m_offsetScaleY, fmcd.m_offsetScaleZ);
					m_effectObjectList.Add(temp_script);
				}
			}
		}
		//フレームコマンド再生を設定
		m_isFmcd = true;
	}

	/// <summary>弾の設定</summary>
	private void SetUpBullet(Transform attach_object, string bullet_name, string joint_node_name, Vector3 offset_pos, Quaternion offset_rota, Vector3 offset_scale, int spSkillIndex, int fmcd_unit_param_no = -1, int[] fmcd_sp_param_no = null)
	{
		//実際にスクリプトを設定しているオブジェクトからスクリプトの参照を取得し、
		//その中にあるplayerTeamとplayerIDを使用することで
		m_instances.Add(this);
		//スクリプトから設定しているので、coトランスフォーム直下に入っている事を想定した入れ方に変更しました
		m_gunnerAc = attach_object.GetComponentInParent<ActionControllerScript>();
		// m_gunnerAc must be found first, because FindJointNode falls back to the ancestor named
		// after it.
		m_bulletNode = FindJointNode(joint_node_name);
		m_photonBullet = PhotonBullet.Create(bullet_name, m_gunnerAc, fmcd_unit_param_no, fmcd_sp_param_no, spSkillIndex);
		// The bullet object becomes m_object, so activity, layers and ObjectTransform all refer to
		// the bullet.
		m_object = m_photonBullet.gameObject;
		m_objectTransform = m_object.transform;
		m_bulletOffsetPos = offset_pos;
		m_bulletOffsetRota = offset_rota;
		m_bulletOffsetScale = offset_scale;
	}

	/// <summary>弾の射出</summary>
	private void ShotBullet()
	{
		if (m_photonBullet == null)
		{
			return;
		}

		switch (m_photonBullet.BulletType)
		{
			//剣の弾は追従するため双方に結びつける
			case UnitParameter.PhotonBulletType.BeamSaber:
			case UnitParameter.PhotonBulletType.Strike:
			case UnitParameter.PhotonBulletType.ShootArmAndReturn:
				// These bullet types are parented to the node so they follow it; the other types
				// stay where they are placed.
				m_objectTransform.parent = m_bulletNode;
				break;
		}
		//3次元力学敵な物はワールド座標等作る
		m_objectTransform.position = m_bulletNode.position + m_bulletOffsetPos;
		m_objectTransform.rotation = m_bulletNode.rotation * m_bulletOffsetRota;
		m_objectTransform.localScale = Vector3.one + m_bulletOffsetScale;

		// The placement is then sent to all clients through a Photon RPC with the shooter's team,
		// ID and special-skill flag.
		m_photonBullet.GetComponent<PhotonView>().RPC(
			"PhotonBulletSet",
			PhotonTargets.All,
			m_photonBullet.m_actionController.m_playerTeam,
			m_photonBullet.m_actionController.m_playerID,
			m_photonBullet.m_actionController.isSPSkillPlaying,
			0,
			m_photonBullet.transform.position,
			m_photonBullet.transform.rotation,
			null,
			0
		);
	}

	/// <summary>開始</summary>

	public override void Start()
	{
		base.Start();
	}

	/// <summary>終了時</summary>
	public override void OnDestroy()
	{
		base.OnDestroy();

		//オブジェクトの破棄を行う
		UtilityScript.SafeDestroy(ref m_object);

		// Removal matches by Unity instance ID and breaks at once, so the list is not iterated
		// after it changes.
		foreach (EffectObject i in m_instances)
		{
			//指定されたインスタンスであったら、管理リストから削除
			if (i.GetInstanceID() == GetInstanceID())
			{
				m_instances.Remove(i);
				break;
			}
		}
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void _SummarizeUpdate() {
		//nullチェック
		if ( m_object == null )
			return;
		//フレームコマンドは遅延を有する
		if (m_isFmcd && m_playTask != null)
		{
			// Latency countdown at time scale 1: with a 0.5 s latency and 0.2 s frames the count
			// runs 0.2, 0.4, 0.6, and the stored play runs on the fourth update. A higher
			// TimeScale shortens the wait.
			if (m_startLatencyTimeCount >= m_startLatencyTime)
			{
				m_startLatencyTimeCount = 0.0f;
				m_playTask();
			}
			else
			{
				m_startLatencyTimeCount += Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
				return;
			}
		}

		//弾はこの処理では処理が出きないため降ってこない様にする
		if (m_photonBullet != null)
		{
			// Bullets need nothing past the delayed shot; they have no animator or loop handling
			// here.
			return;
		}

		//非アクティブだったら処理しない
		if (!m_object.activeSelf)
		{
			//位置固定設定を行っていたら親に戻す
			if (m_isStayActivePosition)
			{
				// Reset so the next activation detaches again; the object goes back to the joint's
				// origin with its local scale value kept.
				m_isBeforeActive = false;
				//位置固定設定だったら親に戻す
				if (m_objectTransform.parent != m_jointNode)
				{
				//ローカルにするとその分動いてしまうのをワールドに戻して回避している
					Vector3 scale = m_objectTransform.localScale;
					m_objectTransform.parent = m_jointNode;
					m_objectTransform.localScale = scale;
					m_objectTransform.localPosition = Vector3.zero;
					m_objectTransform.localRotation = Quaternion.identity;
				}
			}
			return;
		}

		//ゲームスピード設定
		if (m_currentGameSpeed != GlobalGameTimeManager.Instance.TimeScale)
		{
			// Animator speeds follow m_motionSpeed times the game speed and are rewritten only
			// when TimeScale changes.
			m_currentGameSpeed = GlobalGameTimeManager.Instance.TimeScale;
			//アニメーターなら
			if (m_animator != null)
			{
				m_animator.speed = m_motionSpeed * m_currentGameSpeed;
				//サブアニメーターもスピード変更
				foreach (Animator anim in m_otherAnimators)
				{
					anim.speed = m_motionSpeed * m_currentGameSpeed;
				}
			}
		}

		//リピート再生設定なら
		if (m_loopFlag)
		{
			//次の処理でDispをOFFにしていなければする
			if (!m_requestDispOff)
			{
				// Loop handshake: this update arms the request, and if PlayLoop has not cleared it
				// by the next update the loop is hidden and its sound stopped.
				m_requestDispOff = true;
			}
			else
			{
				m_object.SetActive(false);

				if( m_atomSource != null && m_atomSource.status == CriAtomSource.Status.Playing )
					m_atomSource.Stop();
			}
		}
		else
		{
			//アニメーターのモーション再生
			if (m_animator != null)
			{
				//モーション長さを初回起動時に取得
				if (m_motionLength < 0)
				{
					// Measured on the first active update after PlayOneShot reset it to -1, as the
					// longest of the main and sub animators; counting down starts on the following
					// update.
					m_motionLength = UtilityScript.AnimatorGetLength(m_animator);
					foreach (Animator anim in m_otherAnimators)
					{
						m_motionLength = Mathf.Max(m_motionLength, UtilityScript.AnimatorGetLength(anim));
					}
				}
				else
				{
					// With length 1.0, motion speed 2, time scale 1 and 0.1 s frames it runs 0.8,
					// 0.6 and so on, reaching zero five updates after the measurement, which hides
					// the object.
					m_motionLength -= Time.deltaTime * m_currentGameSpeed * m_motionSpeed;
					if (m_motionLength <= 0.0f)
					{
						m_object.SetActive(false);
						//アニメ終了時に親を戻す
						if (m_returnParentOnEndAnime)
						{
							m_returnParentOnEndAnime = false;	//消す前に無くす
							ObjectTransform.parent = m_jointNode;
						}
					}
				}
			}
		}

		//活性化している位置固定の場合はactivePositionにして処理する
		if (m_isStayActivePosition && !m_isBeforeActive)
		{
			// Stay effects detach to the scene root once per activation. Unity keeps the world
			// pose on reparenting and the old local scale value is restored, so the effect stays
			// where it started while the joint moves.
			m_isBeforeActive = true;
			Vector3 scale = m_objectTransform.localScale;
			m_objectTransform.parent = null;
			m_objectTransform.localScale = scale;
		}
	}
}
