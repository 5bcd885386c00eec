/*
 * Handles uGUI drag events for its object. Begin marks dragging and records this RectTransform in
 * the shared m_obj. Each drag, while m_enable is set, converts the pointer position to world space
 * with the press camera and stores x and y in m_ePos, which uGuiDragAndDrop reads. End clears the
 * flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// uGui Drag And Drop アイテム用クラス
/// </summary>
public class uGuiDragAndDropItem : MonoBehaviour
    , IBeginDragHandler
    , IDragHandler
    , IEndDragHandler
{
    //public*****************************************
    /// <summary>
    /// 有効フラグ
    /// </summary>
    public bool m_enable = false;

    /// <summary>
    /// 現在位置
    /// </summary>
    public Vector2 m_ePos = new Vector2();

    //Static**************************************
    /// <summary>
    /// 現在押下しているオブジェクト
    /// </summary>
    public static RectTransform m_obj = null;


    //private***************************************
    private bool m_pressFlag = false;

    /// <summary>
    /// ドラッグ中
    /// </summary>
    public bool IsDragging { get { return m_pressFlag; } }
    //イベント
    public void OnBeginDrag(PointerEventData e)
    {
        // m_obj is static, so it holds the most recently started drag and is never cleared here.
        m_obj = GetComponent<RectTransform>();

        m_pressFlag = true;
    }

    public void OnDrag(PointerEventData e)
    {
        if (m_enable && m_pressFlag)
        {
            //drag処理
            Vector3 worldPos = e.pressEventCamera.ScreenToWorldPoint(new Vector3(e.position.x, e.position.y, 0));
            m_ePos.Set(worldPos.x, worldPos.y);
        }
    }

    public void OnEndDrag(PointerEventData e)
    {
        m_pressFlag = false;
    }
}
