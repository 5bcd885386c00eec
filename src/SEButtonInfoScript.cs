using UnityEngine;

/// <summary>
/// SE再生ボタン情報ScriptのBaseクラス.
/// </summary>
public class SEButtonInfoScript : MonoBehaviour
{
    /// <summary>
    /// SE Number.
    /// </summary>
    public int m_seNo = 0;
}
