/*
 * Connects this object to a uGuiDragAndDropItem on the player icon's image. Start adds or gets the
 * item and seeds its position from this transform. Each Update copies m_enable to the item. While
 * enabled, the transform follows the dragged position, clamped inside the canvas. While disabled,
 * the current transform position is pushed back into the item, so a later drag starts from where
 * the object is.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// uGui Drag And Drop ユーザー用クラス
/// </summary>
public class uGuiDragAndDrop : MonoBehaviour
{
    // Public
    public bool m_enable = false; //有効フラグ

    // Private
    private uGuiDragAndDropItem m_ddItem = null;

    private BoxCollider m_colider = null;

    /// <summary>
    /// 有効設定
    /// </summary>
    private void SetEnable()
    {
        if (m_ddItem != null)
        {
            m_ddItem.m_enable = m_enable;
        }
    }

    /// <summary>
    /// ポジション取得
    /// </summary>
    public Vector3 Position
    {
        get
        {
            if (m_ddItem != null)
            {
                return m_ddItem.m_ePos;
            }
            return transform.position;
        }
    }

    /// <summary>
    /// 起動時に実行
    /// </summary>
    void Awake()
    {
    }

    /// <summary>
    /// 開始時に実行
    /// </summary>
    void Start()
    {
        IngamePlayerIcon ipIcon = GetComponentInChildren<IngamePlayerIcon>();
        if(ipIcon == null)
        {
            return;
        }

        Image ipImg = ipIcon.GetComponentInChildren<Image>();
        if (ipImg != null)
        {
            // Reuses the component if present or adds it. The item stores only x and y of this
            // position.
            m_ddItem = UtilityScript.GetAddComponent<uGuiDragAndDropItem>(ipImg.gameObject);
            if (m_ddItem != null)
            {
                m_ddItem.m_ePos.Set(transform.position.x, transform.position.y);
                SetEnable();
            }

            m_colider = ipImg.gameObject.GetComponentInChildren<BoxCollider>();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Without an icon image found in Start, Update does nothing.
        if (m_ddItem == null)
        {
            return;
        }

        SetEnable();

        if (m_enable && m_colider != null)
        {
            //stage範囲制限を追加
            Vector3 pos = Position;
            Canvas parent = transform.GetComponentInParent<Canvas>();
            RectTransform parentRect = parent.GetComponent<RectTransform>();
            CanvasScaler parentScaler = parent.GetComponent<CanvasScaler>();
            Vector3 parentScale = UtilityScript.CalcWorldScale(m_colider.transform);

            // Scales into canvas units so the values can be compared with sizeDelta. For example,
            // a referenceResolution.y of 1080 turns pos.x 0.5 into 540.
            pos *= parentScaler.referenceResolution.y;
            parentScale *= parentScaler.referenceResolution.y * 0.5f;

            pos.x = Mathf.Clamp(pos.x, -parentRect.sizeDelta.x + m_colider.size.x * parentScale.x, parentRect.sizeDelta.x - m_colider.size.x * parentScale.x);
            // The top limit is lowered by PauseMenu's layout limit, so the icon stays below that
            // area.
            pos.y = Mathf.Clamp(pos.y, -parentRect.sizeDelta.y + m_colider.size.y * parentScale.y, parentRect.sizeDelta.y - m_colider.size.y * parentScale.y - PauseMenu.Ref.m_layoutTopLimit);

            // Converts the clamped value back to world units before it is applied.
            pos /= parentScaler.referenceResolution.y;

            transform.position = pos;
        }
        else
        {
            // Keeps the item in step with the transform while dragging is off.
            m_ddItem.m_ePos.Set(transform.position.x, transform.position.y);
        }
    }

}
