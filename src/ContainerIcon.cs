/*
 * Shows one container count as an icon. Setting ContainerType picks the sprite from the DropItem
 * texture-name list, setting ContainerNum writes the count label, and StartTween replays the
 * attached scale and alpha animations. Both properties update the display as soon as they are
 * assigned.
 */
using UnityEngine;

public class ContainerIcon : MonoBehaviour
{
    public UISprite m_containerSprite;
    public UILabel m_numLabel;

    public DropItem m_dropitemScript;

    public TweenScale[] m_tweenScale;
    public TweenAlpha[] m_tweenAlpha;

    StorageData.ContainerType m_currentContainerType;
    int m_currentContainerNum;

    /// <summary>
    /// コンテナの種類
    /// </summary>
    public StorageData.ContainerType ContainerType {
        get
        {
            return m_currentContainerType;
        }

        set
        {
            m_currentContainerType = value;

            // Bronze, Silver and Gold map to fixed entries of m_dropitemScript.m_texturesName; any
            // other type changes the stored type but keeps the current sprite.
            switch (m_currentContainerType)
            {
                case StorageData.ContainerType.Bronze:
                    m_containerSprite.spriteName = m_dropitemScript.m_texturesName[15];
                    break;
                case StorageData.ContainerType.Silver:
                    m_containerSprite.spriteName = m_dropitemScript.m_texturesName[16];
                    break;
                case StorageData.ContainerType.Gold:
                    m_containerSprite.spriteName = m_dropitemScript.m_texturesName[17];
                    break;

            }
        }
    }

    /// <summary>
    /// コンテナの枚数
    /// </summary>
    public int ContainerNum
    {
        get
        {
            return m_currentContainerNum;
        }

        set
        {
            m_currentContainerNum = value;
            // The label shows the plain integer, so 12 is written as "12".
            m_numLabel.text = m_currentContainerNum.ToString();
        }
    }

    /// <summary>
    /// Restarts every non-null tween from its start; null entries are skipped, but both arrays must
    /// be set.
    /// </summary>
    public void StartTween()
    {
        foreach (var _script in m_tweenScale)
        {
            if (_script == null) continue;
            _script.ResetToBeginning();
            _script.enabled = true;
        }

        foreach (var _script in m_tweenAlpha)
        {
            if (_script == null) continue;
            _script.ResetToBeginning();
            _script.enabled = true;
        }
    }

}
