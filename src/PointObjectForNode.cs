/*
 * Stores a serialized int index that is read and written through Index. Instance creates an empty
 * GameObject, attaches this component and returns the GameObject.
 */
using UnityEngine;

/// <summary>
/// ノードポイントオブジェクトクラス
/// </summary>
public class PointObjectForNode : MonoBehaviour
{
    /// <summary>
    ///　インデックス
    /// </summary>
    [SerializeField]
    private int m_index;

    /// <summary>
    /// インデックス
    /// </summary>
	public int Index{ 
		get { return this.m_index; }
		set { this.m_index = value; }
	}

    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <returns>インスタンス</returns>
    public static GameObject Instance()
    {
        GameObject obj = new GameObject();
        obj.AddComponent<PointObjectForNode>();
        return obj;
    }
}
