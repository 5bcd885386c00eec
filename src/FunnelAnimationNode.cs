/*
 * Drives an animated node prefab whose direct children named "fun_" plus a number give each funnel
 * its path during a special skill. GenerateAnimNode instantiates the prefab, then Init must run to
 * cache the Animator, record the children's local poses and hook the end callback. AttachAnimNode
 * places the node at the player or the skill target. StartAnimation plays "Take 001" from the
 * start and starts homing, Update moves the node toward its target, and EndAnimation stops it and
 * restores the recorded poses.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sp中に発生するアニメーションの位置と方向を決める
/// スペシャルスキルスクリプト
/// </summary>
public class FunnelAnimationNode : MonoBehaviour
{

    /// <summary>
    /// Local pose snapshot of one child, written by Init and restored by ResetAnimNode.
    /// </summary>
    public class TransformInfo
    {
        public Vector3 pos;
        public Quaternion rota;
        public Vector3 scl;
    }

    // ターゲットへ移動するか
    private bool m_isHoming;
    private Transform m_transform;

    //	追跡対象（次々　別物になるので、設定ができるように）
    private Transform m_target;

    //	移動速度
    private float m_moveSpeed;

    //	アニメーションステート
    private bool m_isAnimPlay;      //	フラグも立てて生成
    private bool m_isAnimEnd;       //	フラグも確保

    //	アニメーション取得用
    private Animator m_animNodeAnimator;

    //	アニメーション終了時のコールバック
    private AnimationEnd m_animEnd;

    //	トランスフォーム情報
    private Dictionary<Transform, TransformInfo> m_transformInfoDict;

    //
    //	インスタンス生成
    //
	public static FunnelAnimationNode GenerateAnimNode(string node_name)
    {
		// Returns null for an empty name or a missing resource, and null too when the prefab has
		// no FunnelAnimationNode.
		if (string.IsNullOrEmpty (node_name)) return null;

        //	リソースからプレファブを取得
        GameObject prefab = EffectManager.GetResource(node_name);
        if (prefab == null) 
        {
            Debug.LogError("ファンネル用アニメーションノードの読み込みに失敗しています");
            return null;
        }

        //	生成
        GameObject obj =  Instantiate(prefab) as GameObject;

        return obj.GetComponent<FunnelAnimationNode>();
    }

    //
    //	アニメーションスタート
    //
    public void StartAnimation()
    {
        //	フラグを上げてアニメーションスタート
        m_isAnimPlay = true;

        //	アニメーションオブジェクトのオンオフ
        m_animNodeAnimator.gameObject.SetActive(true);

        //	アニメーションの有効化
        m_animNodeAnimator.enabled = true;

        //	わざわざ先頭アニメーションを再生
        m_animNodeAnimator.Play("Take 001", 0 , 0.0f);

        //	追跡
        StartHoming();
    }

    //
    //	終了ステート
    //
    public void EndAnimation()
    {
        //	ターゲット追跡を終了する
        EndHoming();

        //	アニメーションを停止する
        m_animNodeAnimator.enabled = false;

        //	位置初期化
        ResetAnimNode();
    }

    //	初期化
	public void Init()
    {
        //	トランスフォーム
		m_transform = transform;
        
        //	アニメーション
		m_animNodeAnimator = GetComponent<Animator>();
		// Kept disabled so the children stay in their recorded pose until StartAnimation.
		m_animNodeAnimator.enabled = false;

        //	元に戻すためのデータセットアップ
        m_transformInfoDict = new Dictionary<Transform, TransformInfo>();
        // Only direct children of the animator's object are recorded; deeper nodes are not
        // restored.
        foreach(Transform node in m_animNodeAnimator.transform)
        {
            TransformInfo info = new TransformInfo();
            info.pos = node.localPosition;
            info.rota = node.localRotation;
            info.scl = node.localScale;
            m_transformInfoDict.Add(node, info);
        }

        m_animEnd = GetComponent<AnimationEnd>();

        if (m_animEnd != null)
        {
            // When AnimationEnd fires, AnimEnd sets IsAnimEnd.
            m_animEnd.Callback = AnimEnd;
        }
    }

    //	アニメーションノードのアタッチ設定
    public void AttachAnimNode(FunnelManager.NodeAttach attach , ActionControllerScript ac , float move_speed)
    {
        switch (attach)
        {
        case FunnelManager.NodeAttach.Player:
            // The player case faces the player's forward and homes on the player.
            m_animNodeAnimator.transform.position = ac.transform.position;
            m_animNodeAnimator.transform.rotation = Quaternion.LookRotation(ac.transform.forward);
            m_target = ac.transform;
            break;

        case FunnelManager.NodeAttach.Target:
            if (ac.SPSkillTarget != null)
            {
                m_animNodeAnimator.transform.position = ac.SPSkillTarget.position;
                m_target = ac.SPSkillTarget;
            }
            else
            {
                // Without a skill target the node is placed 5 units ahead, and the null target
                // makes UpdateHoming do nothing.
                m_animNodeAnimator.transform.position = ac.transform.position + ac.transform.forward * 5.0f;
                m_target = null;
            }

            m_animNodeAnimator.transform.rotation = Quaternion.LookRotation(ac.transform.forward);
            break;
        }

        // Resets the play state so the same node can be attached again for another run.
        m_animNodeAnimator.enabled = false;
        m_moveSpeed = move_speed;
        m_isAnimPlay = false;
        m_isAnimEnd  = false;
    }

    //
    //	アニメーションノードはファンネルの数とノード名をつき合わせて管理するので先に探して回る。
    //
    public Transform GetAnimNode(int no)
    {
        //	アニメーションノードの子ノードにあるノードを探して回る
        foreach (Transform child in m_transform)
        {
            //	ノードの名前
            if (child.name.StartsWith("fun_"))
            {
                // The number after "fun_" is matched to the funnel number, so "fun_3" serves
                // funnel 3; the first matching direct child wins, and a miss logs an error and
                // returns null.
                int childNo = int.Parse(child.name.Substring("fun_".Length));
                
                //	ノード名が戦闘にいるファンネルの作成数と同じだったらそのノードを返して置く。
                if (no == childNo)
                {
                    return child;
                }
            }
        }

        //	見つからなかったですねぇ
        Debug.LogError("ファンネルが追跡できるノードがありません！   Node No : " + no);
        return null;
    }

    //	アニメーションステートプロパティ
    public bool IsAnimPlay
    {
        get { return m_isAnimPlay; }
    }

    public bool IsAnimEnd
    {
        get { return m_isAnimEnd; }
    }

    //	アニメーションスピードプロパティ
    public float AnimationSpeed
    {
        set { m_animNodeAnimator.speed = value; }
    }

    //	現在のアニメーション再生時間割合
    public float CurrentAnimationTime
    {
        // Layer 0 normalized time: the whole part counts loops, so 1.25 is one full loop plus a
        // quarter. The setter replays "Take 001" from the given point.
        get { return m_animNodeAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime; }
        set { m_animNodeAnimator.Play("Take 001" , 0 , value);}
    }

    void Update()
    {
        //	追跡処理
        UpdateHoming();
    }


    ///直線的にターゲットへ移動
	void StartHoming()
	{
        m_isHoming = true;
	}
	void EndHoming()
	{
        m_isHoming = false;
	}
	void UpdateHoming()
	{
		//	トラッキングが終了している。
		if (!m_isHoming) return;
		
		// Straight-line move capped per frame without overshoot, for example speed 5 × 0.02 × 1 =
		// 0.1 units.
		if (m_target == null) return;
        
		//	移動量
		float moveLength = m_moveSpeed * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale;
		
		//	ファンネル移動
		m_transform.position = Vector3.MoveTowards(m_transform.position, m_target.position, moveLength);

	}

    //	アニメーション終了コールバック
    private void AnimEnd()
    {
        //	アニメーションが終わったらファンネルの攻撃に入るために、知らせる。このデータはキャラクターが持ってる。
        m_isAnimEnd = true;
    }

    //	場所を戻す。
    private void ResetAnimNode()
    {
        // Restores every recorded child's local position, rotation and scale.
        foreach(KeyValuePair<Transform, TransformInfo> kv in m_transformInfoDict)
        {
            Transform node = kv.Key;
            TransformInfo info = kv.Value;
            node.localPosition = info.pos;
            node.localRotation = info.rota;
            node.localScale    = info.scl;
        }
    }
}
