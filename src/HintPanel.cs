/*
 * Holds inspector-set references to a hint panel's widgets, anchors, background fade tween, arrow
 * object and event trigger, with no behaviour of its own.
 */
using UnityEngine;

public class HintPanel : MonoBehaviour {

    public UIPanel m_panel;
    public UIAnchor m_bottomRightAnchor;
    public UIAnchor m_centerAnchor;
    public TweenAlpha m_bgTween;
    public GameObject m_arrowObj;
    public UIEventTrigger m_eventTrigger;
}
