/*
 * Stores two serialized ints for a preset item point, a set type that defaults to 0 and a support
 * item priority that defaults to 1, behind unchecked get/set properties. Instance creates an empty
 * GameObject carrying this component and returns the GameObject.
 */
using UnityEngine;

/// <summary>
/// プリセットアイテム用ポイントオブジェクトクラス
/// </summary>
public class PointObjectForPresetItem : MonoBehaviour
{
    /// <summary>
    /// プリセットアイテム編成タイプ
    /// </summary>
    [SerializeField]
    private int m_presetSetType = 0;

    /// <summary>
    /// プリセットアイテム編成タイプ
    /// </summary>
	public int PresetSetType{ 
		get { return this.m_presetSetType; }
		set { this.m_presetSetType = value; }
	}

    /// <summary>
    /// サポートアイテム出現優先度
    /// </summary>
    [SerializeField]
    private int m_supportItemEmerge = 1;

    /// <summary>
    /// サポートアイテム出現優先度
    /// </summary>
    public int SupportItemEmerge
    {
        get { return this.m_supportItemEmerge; }
        set { this.m_supportItemEmerge = value; }
    }

    /// <summary>
    /// インスタンスを生成する
    /// </summary>
    /// <returns>インスタンス</returns>
    public static GameObject Instance()
    {
        GameObject obj = new GameObject();
        obj.AddComponent<PointObjectForPresetItem>();
        return obj;
    }
}
