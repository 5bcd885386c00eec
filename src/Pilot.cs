/*
 * Abstract base for every controlled character, holding the action controller it drives, its dead
 * flag, player mode, AI slots, current target and stealth timer. Assigning PlayerMode triggers the
 * subclass's PlayerModeChangeInit, and the target setter respects the forced lock-on flag. Stealth
 * is a countdown that callers extend with SetStealthTime and advance each frame with
 * UpdateStealth.
 */
using UnityEngine;


/// <summary>
/// プレイヤー、NPC、相手PLの3項目に共通するフィールド・メソッド
/// </summary>
public abstract class Pilot : MonoBehaviour
{
    /// <summary>操縦するActionController</summary>
    public ActionControllerScript m_actionController;
    /// <summary>生き死に</summary>
    public bool m_isDead = false;

    /// <summary>プレイヤー.</summary>
    protected PLAYER_MODE m_currentPlayerMode = PLAYER_MODE.NONE;

    /// <summary>NPCの巡回AI</summary>
    protected NPCAIScript m_npcPatrolAI;
    /// <summary>NPCの攻撃行動</summary>
    protected NPCAIScript m_npcAttackAI;

    /// <summary>
    /// Parameterless callback type used for the reward drop hook set through DropItemCB.
    /// </summary>
    public delegate void CallBack();
    /// <summary>相手PL、NPCがダウンした時の報酬ドロップコールバック</summary>
    protected CallBack m_dropItemCB = null;
    /// <summary>現在のターゲットのTransform</summary>
    private Transform m_currentTarget = null;
    /// <summary>強制ロックオンフラグ</summary>
    protected bool m_isForceLockon = false;

    /// <summary>ステルス残り時間</summary>
    protected float m_stealthTime;

    #region NPCのロックオン基本AIパターン
    /// <summary>
    /// Values from 0 upward are ordinary patterns, while RANDOM and Nop sit below zero.
    /// </summary>
    public enum NPC_ATTACK_AI_PATTERN
    {
        RANDOM          = -2,   //ランダムで動く

        Nop             = -1,   //何もしない.

        END_STAY        =  0,   //停止.     気力消費後のデフォルトAI.

        RANDOM_WALK     =  1,   //歩く.     パターンテスト用.
        RANDOM_DASH     =  2,   //ダッシュ.  パターンテスト用.
        GUARD           =  3,   //ガードする.  一定時間で解ける.

        KEEP_DISTANCE   =  4,   //距離をあける

        TARGETING       =  5,   //敵に向かってくる
        TARGETING_DASH  =  6,   //敵に向かってダッシュする
        TARGETING_RANDOM = 7,   //ターゲットに対してランダムに移動する

        ESCAPE          =  8,   //敵から離れる
        ESCAPE_DASH     =  9,   //敵から離れてダッシュする

        FREEZE          = 10,   //行動凍結. 機体が止まって見えるようになる.

        PARTNER_TARGETING = 11, //パートナーに対して追従
    }
    #endregion

    #region プレイヤータイプの定義
    /// <summary>
    /// PLAYER, NORMAL and PILOT are aliases for the same value 0, so comparisons treat them as one
    /// mode.
    /// </summary>
    public enum PLAYER_MODE
    {
        //0:プレイヤー.
        PLAYER = 0, NORMAL = PLAYER, PILOT = PLAYER,

        //1:プレイヤーの相棒.
        PARTNER = 1,

        //2:敵.
        ENEMY = 2,

        //3:敵が相棒を持っているときの友軍.
        NPC = 3,

        //無NONE (初期化用).
        NONE = -1
    };
    #endregion 


    #region プロバティ
    /// <summary>プレイヤータイプのプロパティ（初期化も含める）.</summary>
    public PLAYER_MODE PlayerMode
    {
        get { return m_currentPlayerMode; }
        set
        {
            // The field is updated before PlayerModeChangeInit runs, so the subclass sees the new
            // mode. The init runs on every assignment, even when the mode is unchanged.
            m_currentPlayerMode = value;
            PlayerModeChangeInit();
        }
    }
    /// <summary>相手PL、NPCがダウンした時の報酬ドロップコールバックのプロパティ</summary>
    public CallBack DropItemCB { set { m_dropItemCB = value; } }
    /// <summary>このキャラのロックオン対象</summary>
    public Transform LockonTarget { get { return CurrentTarget; } }
    /// <summary>現在のターゲット（強制ロックオン中は変更しない）</summary>
    protected Transform CurrentTarget
    {
        get { return m_currentTarget; }
        set
        {
            // While m_isForceLockon is true, assignments are silently ignored, so the forced
            // target stays until the flag is cleared.
            if (! m_isForceLockon){ m_currentTarget = value; }
        }
    }
    #endregion


    public void StealthOff(){ m_stealthTime = 0; }
    /// <summary>
    /// The time adds to what remains: 2 seconds left plus 3 gives 5.
    /// </summary>
    public void SetStealthTime(float time){ m_stealthTime += time; }
    /// <summary>
    /// Counts down by frame time scaled by the global time scale, and only while the value is
    /// positive. The last step can take it slightly below zero, which IsStealth reads as not
    /// stealthed.
    /// </summary>
    public void UpdateStealth(){ if (m_stealthTime > 0)m_stealthTime -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale; }
    /// <summary>ステルス状態か</summary>
    public bool IsStealth { get { return (!(m_stealthTime <= 0)); } }


    /// <summary>
    /// newする場合のコンストラクタ.
    /// </summary>
    protected Pilot()
    {
    }


    /// <summary>プレイヤータイプに応じた初期化.</summary>
    public abstract void PlayerModeChangeInit();


    /// <summary>被弾側の命中通知を受け取って、必要なら命中数カウントを調整する .</summary>
    /// <param name="hit">trueなら命中</param>
    public abstract void MissShotCount(bool hit);


    public abstract void Init();


    abstract public void SetAI( int csvAINo );

}
