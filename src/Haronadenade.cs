/*
 * Spawns a short-lived touch effect wherever the left mouse button goes down and forwards clicks
 * on this object to an optional callback. The effect is parented under m_rootObj at the click
 * point converted into that root's local space.
 */
using UnityEngine;

/// <summary>
/// ハロなでなで
/// </summary>
public class Haronadenade : MonoBehaviour
{
    public float m_trunValue = 50.0f;
    public Transform m_rootObj;
    public GameObject m_touchEffect;

    private Vector2 m_total;
    private CallBack m_getPointCB;
    private Camera m_camera;

    void Start()
    {
        if (m_camera == null)
        {
            m_camera = Camera.main;
        }
        // This replaces the Camera.main fallback, so the camera that renders this object's layer
        // is the one used for click conversion.
        m_camera = NGUITools.FindCameraForLayer(this.gameObject.layer);
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 clickPos        = Input.mousePosition;
            Vector3 worldClickPos   = m_camera.ScreenToWorldPoint(clickPos);

            // エフェクトを生成
            Vector3 worldPos        = m_rootObj.InverseTransformPoint(worldClickPos);
            GameObject tapEFClones  = GameObject.Instantiate(m_touchEffect) as GameObject;
            tapEFClones.transform.parent        = m_rootObj;
            tapEFClones.transform.localPosition = worldPos;
            tapEFClones.transform.localScale    = Vector3.one;
            // Each spawned effect is destroyed one second after it is created.
            GameObject.Destroy(tapEFClones, 1.0f);            
        }


    }

    #region Public Interface
    public void SetCallBack(CallBack cb)
    {
        m_getPointCB        = cb;
    }
    #endregion

    #region Privare Methods
    /// <summary>
    /// Nothing shown calls this private method directly; it runs when an OnClick message is sent to
    /// this object by name.
    /// </summary>
    private void OnClick()
    {
        PointGet();
    }

    private void PointGet()
    {
        // Clicks that arrive before SetCallBack has been called are ignored.
        if( m_getPointCB != null )
        {
            m_getPointCB();
        }
    }
    #endregion

    #region call back delegate
    public delegate void CallBack();
    #endregion
}
