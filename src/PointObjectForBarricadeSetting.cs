/*
 * Stores serialized barricade values (ID, type and endurance) behind plain get/set properties that
 * accept any int without checks. The defaults are 0, 1 and -1. Instance builds a new empty
 * GameObject, attaches this component and returns the GameObject, so callers must fetch the
 * component with GetComponent before filling in the values.
 */
using UnityEngine;

/// <summary>
/// バリケード用ポイントオブジェクト設定クラス
/// </summary>
public class PointObjectForBarricadeSetting : MonoBehaviour
{
    /// <summary>
    /// バリケードID
    /// </summary>
    [SerializeField]
    private int m_barricadeId = 0;

    /// <summary>
    /// バリケードID
    /// </summary>
	public int BarricadeId{ 
		get { return this.m_barricadeId; }
		set { this.m_barricadeId = value; }
	}

    /// <summary>
    /// バリケードタイプ
    /// </summary>
    [SerializeField]
    private int m_barricadeType = 1;

    /// <summary>
    /// バリケードタイプ
    /// </summary>
    public int BarricadeType
    {
        get { return this.m_barricadeType; }
        set { this.m_barricadeType = value; }
    }

    /// <summary>
    /// 耐久値
    /// </summary>
    [SerializeField]
    private int m_endurance = -1;

    /// <summary>
    /// 耐久値
    /// </summary>
    public int Endurance
    {
        get { return this.m_endurance; }
        set { this.m_endurance = value; }
    }

    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <returns>インスタンス</returns>
    public static GameObject Instance()
    {
        GameObject obj = new GameObject();
        obj.AddComponent<PointObjectForBarricadeSetting>();
        return obj;
    }
}
