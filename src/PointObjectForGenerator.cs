/*
 * Stores serialized generator point data: a linked PointObjectForNode, a field size that defaults
 * to 1, and a list of GenIDs. CSVBGenIdList has no setter and hands out the live list, so callers
 * change the IDs in place. Instance creates an empty GameObject carrying this component and
 * returns that GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ジェネレーター用ポイントオブジェクトクラス
/// </summary>
public class PointObjectForGenerator : MonoBehaviour
{
    /// <summary>
    /// ノードポイントオブジェクト
    /// </summary>
    [SerializeField]
    PointObjectForNode m_node = null;

    /// <summary>
    /// ノードポイントオブジェクト
    /// </summary>
    public PointObjectForNode Node { get { return m_node; } set { this.m_node = value; } }

    /// <summary>
    /// フィールドのサイズ
    /// </summary>
    [SerializeField]
    private float m_fieldSize = 1.0f;

    /// <summary>
    /// フィールドのサイズ
    /// </summary>
	public float FieldSize { get { return this.m_fieldSize; } set { this.m_fieldSize = value; } }

    /// <summary>
    /// 対象CSVBのGenID
    /// </summary>
    [SerializeField]
    private List<int> m_csvbGenIdList = new List<int>();

    /// <summary>
    /// 対象CSVBのGenID
    /// </summary>
    public List<int> CSVBGenIdList { get { return this.m_csvbGenIdList; } }

    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <returns></returns>
    public static GameObject Instance()
    {
        GameObject obj = new GameObject();
        obj.AddComponent<PointObjectForGenerator>();
        return obj;
    }
}
