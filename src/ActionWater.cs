/*
 * Tracks whether a character stands in water and drives the visual and stat effects that follow
 * from it. Create attaches the component only on stages with water and builds a pool of splash
 * effects. Start then calls Init, and Update runs only once the controller reference is set and
 * the character is not a ghost. Each frame, WaterCheck raycasts for the water surface, records its
 * height, passes the result to the shadow and applies field-effect status ups on entry. Update
 * then uses the move state and a timer to decide when to place a pooled splash at the surface
 * under the character.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 水中状態を管理
/// </summary>
public class ActionWater : MonoBehaviour
{
    /// <summary>
    /// Number of splash effects created into the pool that PlayForceOneShot picks from.
    /// </summary>
    private const int m_splashWaterCount = 4;               //水しぶきの生成エフェクト数.
    private const float m_splashWaterMoveWait = 0.5f;       //移動中の水しぶき生成の間隔(秒).
    /// <summary>
    /// Counts down to the next splash. Zero or below means a splash fires on the next Update that
    /// gets past the state checks.
    /// </summary>
    private float m_splashWaterTimer = 0f;                  //移動中の水しぶき生成タイマー.

    private ActionControllerScript m_ac = null;             //アクションコントローラ.
    /// <summary>
    /// Move state seen on the previous Update, compared with the current one to detect a state
    /// change.
    /// </summary>
    private ActionControllerScript.MOVE_STATE m_acMoveState;//キャラのアクションステータス.

    private FastShadow m_shadow = null;                     //影.
    private List<EffectObject> m_effectSplashWater = new List<EffectObject>();  //水しぶきエフェクト.

    public bool m_waterFlag=false;  //水面に触れているか.
    /// <summary>
    /// Keeps the last hit height after the character leaves the water, so an exit splash lands on
    /// the surface it just left.
    /// </summary>
    public float m_waterY=0f;       //水面の高さ.

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="ac"></param>
    public static ActionWater Create(ActionControllerScript ac)
    {
        // Returns null when the stage has no water or ac is null, so callers must handle a missing
        // component.
        ActionWater script = null;

        if (PhotonStageManager.Ref.WithWater && ac != null)
        {
            script = UtilityScript.GetAddComponent<ActionWater>(ac.gameObject);
            if (script != null)
            {
                script.m_ac = ac;
                script.m_shadow = ac.GetComponent<FastShadow>();

                //水しぶき.
                string waterEffectName = PhotonStageManager.Ref.WaterEffectName;
                // With no effect name the pool stays empty and no splash effects are created.
                if (!string.IsNullOrEmpty(waterEffectName))
                {
                    for (int i = 0; i < m_splashWaterCount; i++)
                    {
                        script.m_effectSplashWater.Add(EffectObject.Create(ac.gameObject, waterEffectName, -1, ac));
                    }
                }
            }
        }
        return script;
    }
    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init()
    {
        m_splashWaterTimer = 0f;

        if (m_ac != null)
        {
            // Seeding the previous state here stops the first Update from treating the current
            // state as a change.
            m_acMoveState = m_ac.CurrentMoveState;
        }
        WaterInit();
    }

    /// <summary>
    /// 浸かっているかどうか.
    /// </summary>
    public bool IsSoak
    {
        get { return m_waterFlag; }
    }

    /// <summary>
    /// 水しぶき待ちタイマーリセット
    /// </summary>
    public void ResetSplashWaitTimer()
    {
        // Sets the full wait and spawns a splash at once, so the next timed splash comes one wait
        // interval later.
        m_splashWaterTimer = m_splashWaterMoveWait;
        EffectObject eff = EffectObject.PlayForceOneShot(m_effectSplashWater);
        if (eff != null)
        {
            eff.ObjectTransform.position = new Vector3(
                    m_ac.transform.position.x,
                    m_waterY,
                    m_ac.transform.position.z
                );
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    private void WaterInit()
    {
        //状態管理.
        m_waterFlag = false;
        m_waterY = 0f;
    }
    /// <summary>
    /// 水中状態チェック
    /// </summary>
    private void WaterCheck()
    {
        if (m_ac == null)
        {
            return;
        }

        // The flag is cleared before the raycast, so it is true only on frames where water is
        // actually hit.
        bool befWater = m_waterFlag;
        m_waterFlag = false;

        RaycastHit hitInfo;
        int mask = LayerMask.GetMask("Water");
        // The ray starts 10 units above the character and is 10 units long, so it only finds a
        // surface between the feet and that height. For a character at y 2, a surface at y 5 is
        // hit and sets m_waterY to 5; a surface at y 1 is never reached.
        if (Physics.Raycast(m_ac.transform.position + new Vector3(0, 10f, 0), Vector3.down, out hitInfo, 10, mask))
        {
            m_waterFlag = true;
            m_waterY = hitInfo.point.y;

            // Status ups apply only on the frame the character goes from dry to wet, not on every
            // frame it stays in water.
            if (befWater == false)
            {
                //特殊効果.
                if (CheckFieldEffectByWater())
                {
                    // Characters whose field effect is Water use their own unit rates here, and a
                    // rate of 0 skips that stat.
                    float atkRate = m_ac.UnitParameter.m_fieldEffectAttackRate;
                    if (atkRate != 0f)
                    {
                        m_ac.AttackStatusUp(atkRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                    float defRate = m_ac.UnitParameter.m_fieldEffectDefendRate;
                    if (defRate != 0f)
                    {
                        m_ac.DefenseStatusUp(defRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                    float speedRate = m_ac.UnitParameter.m_fieldEffectSpeedRate;
                    if (speedRate != 0f)
                    {
                        m_ac.SpeedStatusUp(speedRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                }
                else
                {
                    // All other characters take the shared rates from the action constant table
                    // instead.
                    float atkRate = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.FieldEffectAttackRate).m_valueF;
                    if (atkRate != 0f)
                    {
                        m_ac.AttackStatusUp(atkRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                    float defRate = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.FieldEffectDefendRate).m_valueF;
                    if (defRate != 0f)
                    {
                        m_ac.DefenseStatusUp(defRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                    float speedRate = CsvbManager.GetActionConstData(ActionConstData.ActionConstDataIndex.FieldEffectSpeedRate).m_valueF;
                    if (speedRate != 0f)
                    {
                        m_ac.SpeedStatusUp(speedRate, 0.3f, (int)ActionControllerScript.StatusUpType.TYPE_FIELDEFFECT);
                    }
                }
            }
        }

        //影設定.
        if (m_shadow != null)
        {
            // Called on every checked frame, including dry ones, so the shadow can switch back
            // once the character leaves the water.
            m_shadow.SetWaterInfo(m_waterFlag, m_waterY);
        }
    }

    /// <summary>
    /// キャラが水で特殊効果かどうか.
    /// </summary>
    /// <returns></returns>
    private bool CheckFieldEffectByWater()
    {
        if (m_ac == null)
        {
            return false;
        }
        // Only the Water field effect qualifies, and only while m_waterFlag is set. When
        // WaterCheck calls this, the flag is already true.
        UnitParameter.FieldEffect fieldEff = (UnitParameter.FieldEffect)m_ac.UnitParameter.m_fieldEffect;
        switch (fieldEff)
        {
            case UnitParameter.FieldEffect.Water:
                return m_waterFlag;
            default:
                break;
        }
        return false;
    }

    #region MonoBehavior

    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        Init();
    }
    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        if (m_ac == null)
        {
            return;
        }
        // Ghosts get no water detection, shadow update or splashes.
        if (m_ac.IsGhost)
        {
            return;
        }

        // Captured before WaterCheck so that entering or leaving water can be detected below.
        bool befWater = m_waterFlag;
        WaterCheck();

        ActionControllerScript.MOVE_STATE befMoveState = m_acMoveState;
        m_acMoveState = m_ac.CurrentMoveState;

        //アクションが変わったのでリセット.
        if (m_acMoveState != befMoveState)
        {
            // A new state restarts the timer at 0, so a moving state splashes on its first
            // eligible frame.
            m_splashWaterTimer = 0f;
        }

        switch (m_acMoveState)
        {
            default:
                // Non-moving states splash only on the frame the character enters or leaves water;
                // otherwise Update stops here.
                if (befWater != m_waterFlag)
                {
                    m_splashWaterTimer = 0f;
                }
                else
                {
                    return;
                }
                break;
            case ActionControllerScript.MOVE_STATE.RUN:
            case ActionControllerScript.MOVE_STATE.DASH:
            case ActionControllerScript.MOVE_STATE.STEP:
            case ActionControllerScript.MOVE_STATE.DAMAGE:
            case ActionControllerScript.MOVE_STATE.SP_ACTION:
                // Moving states splash on a transition and then keep splashing on the timer while
                // in water. They stop only when dry with no change.
                if (befWater != m_waterFlag)
                {
                    m_splashWaterTimer = 0f;
                }
                else if (m_waterFlag == false)
                {
                    return;
                }
                break;
        }

        //生成する水しぶき間隔の自由度用係数.
        float splashWait = 1f;

        switch (m_acMoveState)
        {
            //ダメージ時は生成頻度を下げる.
            case ActionControllerScript.MOVE_STATE.DAMAGE:
                // Halving the decrement doubles the interval: at time scale 1, the 0.5 second wait
                // lasts about 1 second while damaged.
                splashWait = 0.5f;
                break;
        }

        // On the frame the timer fires it is reloaded rather than decremented. Splashes therefore
        // come about every 0.5 seconds of scaled time, plus one frame.
        if (m_splashWaterTimer <= 0f)
        {
            m_splashWaterTimer = m_splashWaterMoveWait;
            EffectObject eff = EffectObject.PlayForceOneShot(m_effectSplashWater);
            if (eff != null)
            {
                eff.ObjectTransform.position = new Vector3(
                        m_ac.transform.position.x,
                        m_waterY,
                        m_ac.transform.position.z
                    );
            }
        }
        else
        {
            // Scaled by the global time scale, so slowed game time slows splashes and a scale of 0
            // stops them.
            m_splashWaterTimer -= Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale * splashWait;
        }
    }

    #endregion //MonoBehavior
}	//end of class
