/*
 * Holds a serialized reference to a PointObjectForBarricadeSetting component. Instance creates an
 * empty GameObject, attaches this component and returns the GameObject rather than the component,
 * so callers use GetComponent to reach it.
 */
using UnityEngine;

/// <summary>
/// バリケード用ポイントオブジェクトクラス
/// </summary>
public class PointObjectForBarricade : MonoBehaviour
{
    /// <summary>
    /// バリケード設定
    /// </summary>
    [SerializeField]
    PointObjectForBarricadeSetting m_barricadeSetting = null;
	
    /// <summary>
    /// バリケード設定
    /// </summary>
	public PointObjectForBarricadeSetting BarricadeSetting{ 
		get { return this.m_barricadeSetting; }
		set { this.m_barricadeSetting = value; }
	}

    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <returns>インスタンス</returns>
    public static GameObject Instance()
    {
        GameObject obj = new GameObject();
        obj.AddComponent<PointObjectForBarricade>();
        return obj;
    }
}
