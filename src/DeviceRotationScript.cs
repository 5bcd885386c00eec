/*
 * Shows exactly one of two UI panels according to the screen orientation. Start applies the
 * orientation once at launch. Update then polls Screen.orientation every frame and calls
 * SwicthPanel only when it differs from the cached value.
 */
using UnityEngine;

public class DeviceRotationScript : MonoBehaviour {

    /// <summary>
    /// Last orientation applied. Comparing against it stops SetActive from running on every frame.
    /// </summary>
    ScreenOrientation currentOrientation;

    public UIPanel m_portraitPanelObject;
    public UIPanel m_landscapePanelObject;

    void Start () {
        currentOrientation = Screen.orientation;
        SwicthPanel(currentOrientation);
    }

    void Update () {
        if (currentOrientation != Screen.orientation)
        {
            currentOrientation = Screen.orientation;
            SwicthPanel(currentOrientation);
        }
    }

    void SwicthPanel(ScreenOrientation ori) {
        // Any landscape value shows the landscape panel. Every other orientation, portrait or not,
        // shows the portrait panel.
        if (ori == ScreenOrientation.Landscape
                || ori == ScreenOrientation.LandscapeLeft
                || ori == ScreenOrientation.LandscapeRight)
        {
            m_portraitPanelObject.gameObject.SetActive(false);
            m_landscapePanelObject.gameObject.SetActive(true);
        }
        else
        {
            m_portraitPanelObject.gameObject.SetActive(true);
            m_landscapePanelObject.gameObject.SetActive(false);
        }
    }

}
