/*
 * Holds AI tuning values as public fields and offers Clone for a shallow copy that can be edited
 * apart from the original. The HP, armor and attack adjustments are kept as text that may start
 * with '='. For each of them, an int property strips every '=' and parses the rest, giving 0 when
 * parsing fails, and a bool property reports whether the text starts with '='. Writing the int
 * property turns the number back into text and re-adds the '=' when the old text had one, so the
 * prefix survives edits.
 */
using UnityEngine;

public class NPCAIParameter
{
    public int m_no;                            //	No.
    public string m_name;                       //	Name
    public float m_lockonAngle;                 //	ロックオン角度（±X）
    public float m_lockonInterval;              //	ロックオン角度更新間隔	
    public int m_nolockonPatternNo;             //	ロックオフ移動パターン
    public float m_nolockonStayTime;            //	ロックオフ移動待機時間	
    public float m_nolockonMoveTime;            //	ロックオフ移動時間	
    public float m_nolockonAdjustRange;         //	ロックオフ射程修正値	
    public float m_nolockonAdjustAngle;         //  ロックオフ角度修正値	
    public float m_nolockonAdjustInterval;      //	ロックオフ角度修正間隔	
    public int m_lockonPatternNo;               //	ロックオン移動パターン
    public float m_lockonStayTime;              //	ロックオン移動待機時間	
    public float m_lockonMoveTime;              //	ロックオン移動時間	
    public float m_lockonAdjustRange;           //	ロックオン射程修正値	
    public float m_lockonAdjustAngle;           //	ロックオン角度修正値	
    public float m_lockonAdjustInterval;        //	ロックオン角度修正間隔	
    public int m_lockonType;                    //	ロックオンターゲット
    public float m_lockonChangeRate;            //	ロックオン対象変更確率
    public int m_level;                         //	推奨レベル
    /// <summary>
    /// Stored as text rather than int so a leading '=' can be kept beside the number. Read and
    /// write it through AdjustHp and IsAddAdjustHp, and keep it non-null, because both call string
    /// methods on it.
    /// </summary>
    public string m_adjustHp;                   //	HP補正値	
    public int m_SpInit;                        //	初期補正SP値
    public float m_SpChargeTime;                //	ゲージ時間単位で加算する
    public float m_spStartDisTime;              //	移動開始する最短間隔	
    public float m_spStartProb;                 //	移動開始時にスキルを使用する確率
    public int m_Sp2Init;                       //	初期補正SP2値	
    public float m_Sp2ChargeTime;               //	ゲージ時間単位で加算する
    public float m_sp2StartDisTime;             //	移動開始する最短間隔
    public float m_sp2StartProb;                //	移動開始時にスキルを使用する確率
    /// <summary>
    /// Same text format as m_adjustHp, handled by AdjustArmor and IsAddAdjustArmor.
    /// </summary>
    public string m_adjustArmor;                //	装甲補正値	
    public float m_spWeekRate;                  //	SPジャマーの効果倍率
    public float m_targetSearchInterval;        //	ターゲット索敵間隔	
    public float m_targetAwarenessRatio;        //	ターゲット判定倍率	
    /// <summary>
    /// Same text format as m_adjustHp, handled by AdjustAttack and IsAddAdjustAttack.
    /// </summary>
    public string m_adjustAttack;               //	敵の攻撃力補正値	
    public float m_attackTime;                  //	撃ち続ける時間
    public float m_adjustRapid;                 //	敵射撃銃撃間隔補正値	
    public int m_errorAimAngle;                 //	狙いずれ角度
    public int m_errorAimAngleWidth;            //	狙いずれ角度想定誤差
    public float m_addStunTime;                 //	AI追加スタン時間
    public int m_isUseDashAttack;               //　格闘が機体短縮モーション使用するか？
    public float m_dashAttackDistance;          //  格闘はこの距離以下ならダッシュ＜←　を適用
    public float m_dashAttackLongDistance;      //  格闘はこの距離以上ならダッシュ＜←　を適用
    public float m_dashAttackSpeed;             //  格闘ダッシュ移動速度
    public float m_dashAttackCombatDistance;      //  格闘ダッシュ移動で離れる距離
    public int m_sense1;                        //	例）ランク2SENSE11 搭載パーツカード１
    public int m_sense2;                        //	例）ランク2SENSE11 搭載パーツカード２
    public int m_sense3;                        //	例）ランク2SENSE11 搭載パーツカード３
    public int m_sense4;                        //	例）ランク2SENSE11 搭載パーツカード４
    public int m_SpRefPart1;            //	SPパーツ判定参照部位１
    public int m_SpRefPart2;            //	SPパーツ判定参照部位２
    public int m_spConditionItem;               //	SPアイテムゲージ消費量
    public int m_Sp2RefPart1;           //	SP2パーツ判定参照部位１
    public int m_Sp2RefPart2;           //	SP2パーツ判定参照部位２
    public int m_sp2ConditionItem;              //	SP2アイテムゲージ消費量
    public int m_levMaxAiNo;                    //	Lev MaxAI

    //ロックオンターゲットタイプ
    public enum LockonType
    {
        All     = 0,    //全員を対象にする
        PlayerOnly      = 1,    //プレイヤー機のみ対象
        ExceptPlayer    = 2,    //プレイヤー機を除く
        ExceptPlayerOnly = 3,   //プレイヤー機のみを除く
        Player = 4,             //プレイヤーにいるユニットのみを対象にする
    }
    	
	/// <summary>
	/// MemberwiseClone copies every field. The fields are numbers and strings, and strings are
	/// immutable, so assigning a field on the copy leaves the original unchanged.
	/// </summary>
	public NPCAIParameter Clone() { return MemberwiseClone() as NPCAIParameter;}

    //HP補正値	※"=10000"なら「固定値」、"=100"なら「倍率計算」、"100"なら「加算」(2013/08/21)
    public int AdjustHp
    {
        get {
            string str = m_adjustHp;
            // Removes every '=', not just a leading one, so '=150' and '150' both give 150 and the
            // prefix can only be seen through IsAddAdjustHp. A null field throws here.
            str = str.Replace("=", string.Empty);
            int value = 0;
            // Empty or non-numeric text such as 'abc', or a number outside the int range, gives 0.
            if (!int.TryParse(str, out value)) {
                value = 0;
            }
            return value;
        }
        set {
            string result = value.ToString();
            // Carries the prefix forward: a stored '=100' set to 150 becomes '=150', while a
            // stored '100' set to 150 becomes '150'.
            bool orgFirst = m_adjustHp.StartsWith("=");
            bool newFirst = value.ToString().StartsWith("=");
            if (orgFirst && !newFirst) {
                result = "=" + value.ToString();
            }
            m_adjustHp = result;
        }
    }

    /// <summary>
    /// True when the text starts with '='. The setter uses the same check to decide whether to keep
    /// the prefix.
    /// </summary>
    public bool IsAddAdjustHp
    {
        get {
            bool result = m_adjustHp.StartsWith("=");
            return result;
        }
    }

    //装甲補正値	※"=10000"なら「固定値」、"=100"なら「倍率計算」、"100"なら「加算」(2013/08/21)
    public int AdjustArmor
    {
        // Parses like AdjustHp: every '=' is removed, and a failed parse gives 0.
        get {
            string str = m_adjustArmor;
            str = str.Replace("=", string.Empty);
            int value = 0;
            if (!int.TryParse(str, out value)) {
                value = 0;
            }
            return value;
        }
        set {
            string result = value.ToString();
            // Keeps an existing '=' prefix, as AdjustHp does.
            bool orgFirst = m_adjustArmor.StartsWith("=");
            bool newFirst = value.ToString().StartsWith("=");
            if (orgFirst && !newFirst) {
                result = "=" + value.ToString();
            }
            m_adjustArmor = result;
        }
    }

    public bool IsAddAdjustArmor
    {
        get {
            bool result = m_adjustArmor.StartsWith("=");
            return result;
        }
    }

    //敵の攻撃力補正値	※"=10000"なら「固定値」、"=100"なら「倍率計算」、"100"なら「加算」(2013/08/21)
    public int AdjustAttack
    {
        // Same parsing as AdjustHp, so '=-20' gives -20.
        get {
            string str = m_adjustAttack;
            str = str.Replace("=", string.Empty);
            int value = 0;
            if (!int.TryParse(str, out value)) {
                value = 0;
            }
            return value;
        }
        set {
            string result = value.ToString();
            // Same prefix rule as AdjustHp.
            bool orgFirst = m_adjustAttack.StartsWith("=");
            bool newFirst = value.ToString().StartsWith("=");
            if (orgFirst && !newFirst) {
                result = "=" + value.ToString();
            }
            m_adjustAttack = result;
        }
    }

    public bool IsAddAdjustAttack
    {
        get {
            bool result = m_adjustAttack.StartsWith("=");
            return result;
        }
    }
}
