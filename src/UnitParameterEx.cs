using UnityEngine;

/// <summary>
/// Part-break and down row for each unit; the six break blocks share one layout.
/// </summary>
public class UnitParameterEx
{
    public enum BreakEffect
    {
        None = 0,           //エフェクトなし
        DisableMainWeapon,  //メイン武器使用不能
    }

    /// <summary>
    /// Character number; it is kept separate from UnitParameter.m_no in this class.
    /// </summary>
    public int m_no;		// キャラクター番号
    public string m_name;   // 名前
	public string m_prefabName;         // Resourse/Unitにあるプレハブの名前

    public float m_skipPossibleTime;    // スタン解除（スキップ）が可能になる時間


    //■ブレイク箇所１
    public string m_plock1Name;         // 名前
    public string m_plock1NodeName;     // 肥大表示させるノード名
	public int m_plock1TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock1BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock1HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock1SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock1SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    /// <summary>
    /// Read as BreakEffect.
    /// </summary>
    public int m_plock1BreakEffect;     //ブレイク時効果
    public float m_plock1BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock1BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock1BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock1BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock1DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock1DropItemLifeTime;// アイテムが存在する時間

    //■ブレイク箇所２
    public string m_plock2Name;         // 名前
    public string m_plock2NodeName;     // 肥大表示させるノード名
	public int m_plock2TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock2BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock2HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock2SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock2SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    public int m_plock2BreakEffect;     //ブレイク時効果
    public float m_plock2BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock2BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock2BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock2BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock2DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock2DropItemLifeTime;// アイテムが存在する時間

    //■ブレイク箇所３
    public string m_plock3Name;         // 名前
    public string m_plock3NodeName;     // 肥大表示させるノード名
	public int m_plock3TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock3BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock3HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock3SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock3SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    public int m_plock3BreakEffect;     //ブレイク時効果
    public float m_plock3BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock3BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock3BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock3BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock3DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock3DropItemLifeTime;// アイテムが存在する時間

    //■ブレイク箇所４
    public string m_plock4Name;         // 名前
    public string m_plock4NodeName;     // 肥大表示させるノード名
	public int m_plock4TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock4BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock4HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock4SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock4SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    public int m_plock4BreakEffect;     //ブレイク時効果
    public float m_plock4BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock4BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock4BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock4BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock4DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock4DropItemLifeTime;// アイテムが存在する時間

    //■ブレイク箇所５
    public string m_plock5Name;         // 名前
    public string m_plock5NodeName;     // 肥大表示させるノード名
	public int m_plock5TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock5BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock5HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock5SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock5SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    public int m_plock5BreakEffect;     //ブレイク時効果
    public float m_plock5BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock5BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock5BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock5BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock5DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock5DropItemLifeTime;// アイテムが存在する時間

    //■ブレイク箇所６
    public string m_plock6Name;         // 名前
    public string m_plock6NodeName;     // 肥大表示させるノード名
	public int m_plock6TexIndex;         // 肥大箇所のテクスチャインデックス番号
	public int m_plock6BreakTexNo;      // 破壊時に振り替えるテクスチャ
    public float m_plock6HpRate;        // 肥大箇所に振り分けるHPの割合
    public float m_plock6SpkHalfHpRate; // プラスターの中折れ度01に指定出来る値
    public float m_plock6SpkQuarterHpRate;// プラスターの大中折れ度２に指定出来る値

    public int m_plock6BreakEffect;     //ブレイク時効果
    public float m_plock6BreakAfterATK;     //ブレイク後のいずれかの攻撃力の倍率
    public float m_plock6BreakAfterDEF;     //ブレイク後のいずれかの防御力の倍率
    public float m_plock6BreakAfterSPD;     //ブレイク後のいずれかの移動速度の倍率
    public float m_plock6BreakAfterDamage;     //ブレイク後に受けるダメージの倍率

    // 部位破壊時にドロップするアイテム1つ目
	public int m_plock6DropItemEmergeID;	// アイテム発生設定ID
    public float m_plock6DropItemLifeTime;// アイテムが存在する時間

    /// <summary>
    /// Fixed boss HP; QuestData.m_gen5BossHpFixedValue also holds one, and how the two combine is
    /// decided elsewhere.
    /// </summary>
    public int m_bossHpFixedValue;      //ボスロボ固定HP
    public float m_decreaseDownValue;	// 微減少ダウン値
    public float m_sDownValue;		// S攻撃のダウン値
    public float m_mDownValue;		// M攻撃のダウン値
    public float m_lDownValue;		// L攻撃のダウン値
}
