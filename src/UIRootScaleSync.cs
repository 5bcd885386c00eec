/*
 * Keeps this object's local scale equal to a UI root's scale. Update looks up UIRootMenu under
 * SceneManager.Ref and copies its scale while that root is active. When it is inactive and the
 * current scene is OfflineAction, Update copies the scale of that scene's own UIRoot instead.
 * ios8DialogRotate handles iOS 8 dialogs: in portrait it saves the current scale once and takes
 * UIRootMenu's scale, and in landscape it restores the saved scale.
 */
using UnityEngine;

public class UIRootScaleSync : MonoBehaviour
{

    Transform m_uiRootMenu;

    Transform m_actionUIRoot;

    //IOS8ダイアログ回転用
    bool m_isFirstDisp;
    Vector3 m_tmpVector;
    // Use this for initialization
    void Start()
    {
        //IOS8ダイアログ回転用
        m_isFirstDisp = false;
        m_tmpVector = new Vector3(1.0f, 1.0f, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {

        // The lookup is retried every frame until it succeeds, so syncing starts no earlier than
        // the frame after UIRootMenu is found.
        if (m_uiRootMenu == null)
        {
            m_uiRootMenu = SceneManager.Ref.transform.FindChild("UIRootMenu");
        }
        else if (m_uiRootMenu.gameObject.activeSelf)
        {
            if (m_uiRootMenu.localScale != transform.localScale)
            {
                transform.localScale = m_uiRootMenu.localScale;
            }
        }
        else if (SceneManager.currentSceneNo == SceneNo.OfflineAction)
        {
            if (m_actionUIRoot == null)
            {
                // This path lookup is retried each frame until the instantiated scene's UIRoot
                // exists, and the transform is then cached.
                GameObject a = GameObject.Find("OfflineActionScene(Clone)/UIRoot");
                if (a != null)
                {
                    m_actionUIRoot = a.transform;
                }
            }

            if (m_actionUIRoot != null)
            {
                if (m_actionUIRoot.localScale != transform.localScale)
                {
                    transform.localScale = m_actionUIRoot.localScale;
                }
            }
        }
    }

    void ios8DialogRotate()
    {
        if (AppMainScript.isIOS8MajorVersion())
        {
            switch (Screen.orientation)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    GameObject tmp = AppMainScript.FindDeep(SceneManager.Ref.transform, "UIRootMenu", true);
                    if (tmp != null)
                    {
                        // The flag makes sure the pre-portrait scale is captured only once, so
                        // later portrait calls do not overwrite it with a scale that was already
                        // copied.
                        if (!m_isFirstDisp)
                        {
                            m_tmpVector = transform.localScale;
                            m_isFirstDisp = true;
                        }
                        transform.localScale = tmp.transform.localScale;

                    }
                    break;
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    // The saved scale is restored only after a portrait pass has stored it; before
                    // that, landscape leaves the scale untouched.
                    if (m_isFirstDisp)
                    {
                        transform.localScale = m_tmpVector;
                    }
                    break;
                default:
                    break;
            }
        }

    }
}
