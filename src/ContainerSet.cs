/*
 * Builds and lays out a centred horizontal row of container icons with at most one icon per
 * bronze, silver or gold type. Each AddContainer call either creates that type's icon from the
 * prefab or adds to the count on the existing one. SetContainer places each new icon under the
 * root in the shared list and re-spaces the row. Clear destroys every created icon and empties all
 * slots, so a later add starts the row again. Disp only shows or hides the child sprites and
 * labels and keeps icons and counts in place.
 */
using UnityEngine;
using System.Collections.Generic;

public class ContainerSet : MonoBehaviour {

    /// <summary>
    /// 表示するコンテナの横並びのオフセット
    /// </summary>
    public float m_offset;

    /// <summary>
    /// アイコンのプレハブ
    /// </summary>
    public GameObject m_containerIconPrefab;

    /// <summary>
    /// アイコンが子になるルートオブジェクト
    /// </summary>
    public Transform m_containerRoot;

    /// <summary>
    /// ブロンズコンテナのアイコン
    /// </summary>
    private ContainerIcon m_bronzeContainer;

    /// <summary>
    /// シルバーコンテナのアイコン
    /// </summary>
    private ContainerIcon m_silverContainer;

    /// <summary>
    /// ゴールドコンテナのアイコン
    /// </summary>
    private ContainerIcon m_goldContainer;

    /// <summary>
    /// 表示するコンテナアイコンのリスト
    /// </summary>
    private List<ContainerIcon> m_containerList;

    /// <summary>
    /// コンポーネントバインド済みのゲームオブジェクトリスト
    /// </summary>
    private List<GameObject> m_containerObjectList;

    /// <summary>
    /// 表示
    /// </summary>
    public void Disp(bool enable)
    {
        /// Sprite
        UISprite[] sprites = GetComponentsInChildren<UISprite>();

        // GetComponentsInChildren without arguments also returns this object's own components and
        // skips inactive children. Turning off only the renderers hides the row but keeps every
        // icon, count and position.
        foreach(var o in sprites)
        {
            o.enabled = enable;
        }

        /// Label
        UILabel[] labels = GetComponentsInChildren<UILabel>();

        foreach(var o in labels)
        {
            o.enabled = enable;
        }
    }

    /// <summary>
    /// クリア
    /// </summary>
    public void Clear()
    {
        // The list holds every instantiated icon object, so destroying its entries removes the
        // whole row. Unity carries out Destroy at the end of the frame.
        if (m_containerObjectList != null)
        {
            foreach(var o in m_containerObjectList)
            {
                GameObject.Destroy(o);
            }

            m_containerObjectList.Clear();
            m_containerObjectList = null;
        }

        if (m_containerList != null)
        {
            m_containerList.Clear();
            m_containerList = null;
        }

        // Nulling the slots makes the next AddContainer instantiate fresh icons and makes
        // IsHaveContainer return false.
        m_bronzeContainer = null;
        m_silverContainer = null;
        m_goldContainer = null;
    }

    /// <summary>
    /// 指定タイプのアイコンを返す
    /// </summary>
    public ContainerIcon GetContainerIcon(StorageData.ContainerType type)
    {
        // Returns null for a type not added since the last Clear, and for any value other than the
        // three handled.
        switch (type)
        {
            case StorageData.ContainerType.Bronze:
                return m_bronzeContainer;

            case StorageData.ContainerType.Silver:
                return m_silverContainer;

            case StorageData.ContainerType.Gold:
                return m_goldContainer;

            default:
                return null;
        }
    }

    /// <summary>
    /// コンテナアイコンを追加
    /// </summary>
    public void AddContainer(StorageData.ContainerType type, int num)
    {
        // Same as the three-argument overload with no tween.
        AddContainer(type, num, false);
    }

    /// <summary>
    /// コンテナアイコンを追加
    /// </summary>
    public void AddContainer(StorageData.ContainerType type, int num, bool is_start_tween)
    {
        CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");

        // Created lazily here and again after Clear has set it to null.
        if(m_containerObjectList == null)
        {
            m_containerObjectList = new List<GameObject>();
        }

        switch (type)
        {
            /// ブロンズ
            case StorageData.ContainerType.Bronze:
                // Only the first add of a type since Clear creates an icon; later adds accumulate,
                // so adding 2 and then 3 bronze gives one bronze icon with count 5.
                if (m_bronzeContainer == null)
                {
                    var obj = Instantiate(m_containerIconPrefab) as GameObject;
                    // Recorded so Clear can destroy it later.
                    m_containerObjectList.Add(obj);
                    
                    m_bronzeContainer = obj.GetComponent<ContainerIcon>();
                    m_bronzeContainer.ContainerType = StorageData.ContainerType.Bronze;
                    m_bronzeContainer.ContainerNum = num;

                    // 配列に追加
                    SetContainer(ref m_bronzeContainer);
                }
                else
                {
                    m_bronzeContainer.ContainerNum += num;
                }

                if (m_bronzeContainer != null)
                {
                    /// トゥイーン再生
                    if (is_start_tween)
                    {
                        m_bronzeContainer.StartTween();
                    }
                }
                break;
                
            /// シルバー
            case StorageData.ContainerType.Silver:
                // Silver follows the same create-or-accumulate pattern as bronze.
                if (m_silverContainer == null)
                {
                    var obj = Instantiate(m_containerIconPrefab) as GameObject;
                    m_containerObjectList.Add(obj);

                    m_silverContainer = obj.GetComponent<ContainerIcon>();
                    m_silverContainer.ContainerType = StorageData.ContainerType.Silver;
                    m_silverContainer.ContainerNum = num;

                    // 配列に追加
                    SetContainer(ref m_silverContainer);
                }
                else
                {
                    m_silverContainer.ContainerNum += num;
                }

                if (m_silverContainer != null)
                {
                    /// トゥイーン再生
                    if (is_start_tween)
                    {
                        m_silverContainer.StartTween();
                    }
                }
                break;
                
            /// ゴールド
            case StorageData.ContainerType.Gold:
                // Gold follows the same create-or-accumulate pattern as bronze.
                if (m_goldContainer == null)
                {
                    var obj = Instantiate(m_containerIconPrefab) as GameObject;
                    m_containerObjectList.Add(obj);

                    m_goldContainer = obj.GetComponent<ContainerIcon>();
                    m_goldContainer.ContainerType = StorageData.ContainerType.Gold;
                    m_goldContainer.ContainerNum = num;

                    // 配列に追加
                    SetContainer(ref m_goldContainer);
                }
                else
                {
                    m_goldContainer.ContainerNum += num;
                }

                if (m_goldContainer != null)
                {
                    /// トゥイーン再生
                    if (is_start_tween)
                    {
                        m_goldContainer.StartTween();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// アイコンの配置設定登録
    /// </summary>
    /// <param name="icon">配置するアイコン</param>
    private void SetContainer(ref ContainerIcon icon)
    {
        CriSoundManager.PlayCommonSe("SE_SYS_RESULT_GAIN");
        
		// Reparenting under the root and resetting the transform means the icon's position comes
		// only from the layout below.
		icon.transform.parent = m_containerRoot;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localRotation = Quaternion.identity;
        icon.transform.localScale = Vector3.one;
        
        Debug.Log("Container : " + icon.ContainerType + " " + icon.ContainerNum);

        // 表示コンテナ数計算
        if (m_containerList == null)
        {
            // The first icon starts the list and returns early, so it stays at the local zero set
            // above.
            m_containerList = new List<ContainerIcon>();
            m_containerList.Add(icon);
            return;
        }
        else
        {
            // Keeps the list in descending order of the ContainerType enum value. If the entries
            // have values 2 and 0 and the new icon has 1, i=0 does not match, i=1 finds 0 < 1 and
            // inserts there, giving 2, 1, 0.
            for (int i = 0; i < m_containerList.Count; i++)
            {
                if (m_containerList[i].ContainerType < icon.ContainerType)
                {
                    m_containerList.Insert(i, icon);
                    break;
                }
                
                // If no entry is smaller than the new icon's type, the check on the last index
                // appends it instead.
                if (i == m_containerList.Count - 1)
                {
                    m_containerList.Add(icon);
                    break;
                }
            }
        }

        // Lays the icons out left to right. With m_offset 100 and three icons, they sit at x = 0,
        // 100 and 200 within the root.
        for (int i = 0; i < m_containerList.Count; i++)
        {
            m_containerList[i].transform.localPosition = new Vector3(m_offset * i, 0.0f, 0.0f);
        }
        
        // Shifts the root left by half the row's width to centre it. In the example above, the
        // root moves to -100 and the icons land at -100, 0 and 100.
        m_containerRoot.localPosition = new Vector3(-m_offset / 2 * (m_containerList.Count - 1), 0.0f, 0.0f);
    }

    /// <summary>
    /// コンテナアイコンを持っているかどうかを返す
    /// </summary>
    public bool IsHaveContainer
    {
        get
        {
            // True once any type has been added since the last Clear.
            if (m_bronzeContainer != null
                 || m_silverContainer != null
                 || m_goldContainer != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
