/*
 * Holds a model list filled in the inspector and reached through the lazily found Ref singleton.
 * Start sorts the list by the number in each name, and GetModel looks entries up by exact name.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 読み込んだユニットのリストを保持する.
/// </summary>
public class ModelListManager : MonoBehaviour
{
    //static 生成系Object.
    private static ModelListManager m_instance;
    public static ModelListManager Ref
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<ModelListManager>();
            }
            return m_instance;
        }
    }

    //Model保持 List.
    public List<GameObject> m_modelList;

    /// <summary>
    /// モデル名からGameObjectを返却する.
    /// </summary>
    /// <param name="prefab_name">Prefab_name.</param>
    public GameObject GetModel(string prefab_name)
    {
        for (int i = 0; i < m_modelList.Count; i++)
        {
            if (m_modelList[i] == null)
            {
                continue;
            }

            // The first match wins, so among duplicate names the earliest in sorted order is
            // returned. Null entries are skipped, and the result is null when nothing matches.
            if (m_modelList[i].name == prefab_name)
            {
                return m_modelList[i];
            }
        }
        return null;
    }

    /// <summary>
    ///   ソート順ＭＳＭ形式の数字でソートする.
    /// </summary>
    private void Start()
    {
        if (m_modelList != null) {
            m_modelList.Sort(
                delegate (GameObject a, GameObject b) {
                    // Each name must be MSM followed by an integer. MSM12 gives 12, so MSM3 sorts
                    // before MSM12, and any other name makes int.Parse throw.
                    return (int.Parse(a.name.Replace("MSM","")) - int.Parse(b.name.Replace("MSM",""))); });
        }
    }
}
