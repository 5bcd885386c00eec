/*
 * A single dock or material icon with a thumbnail, a tinted sprite, an optional message popup, an
 * end overlay, a dock label and a selection sprite.
 */
using UnityEngine;

public class CustomizeIconBase : MonoBehaviour
{
    public GameObject m_thumbnailObj = null;        //親
    public UISprite m_sprite = null;

    public GameObject m_messageObject = null;

    public UILabel m_messageLabel = null;

    public GameObject m_overrideTexture = null;


    //機体の番号用
    public UILabel m_dockLabel = null;
    public UISprite m_selectSprite = null;

    public void LoadThumbnailParts(int id,int common_type)
    {
        StorageData.ItemLoadThumbnail(id, common_type, m_thumbnailObj);
    }

    public void setColor(bool f)
    {
        if (f)
        {
            m_sprite.color = Color.yellow;
        }
        else
        {
            // Dividing by 255 gives about (0.8, 0.79, 1, 1), a pale lavender.
            m_sprite.color = new Color(204, 202, 255, 255) /255.0f;
        }
    }

    public void setColor(Color color)
    {
        m_sprite.color = color;
    }

    public void setText(string text)
    {
        if (m_messageLabel != null)
        {
            m_messageLabel.text = text;
        }
    }

    public void OpenMessage()
    {
        // Shows the popup only when the label has text and the popup is hidden; missing fields
        // skip it.
        if (m_messageLabel != null && m_messageObject != null && !string.IsNullOrEmpty(m_messageLabel.text) && !(m_messageObject.GetActive()))
        {
            m_messageObject.SetActive(true);
        }
    }

    public void CloseMessage()
    {
        if (m_messageLabel != null && m_messageObject != null && m_messageObject.GetActive())
        {
            m_messageObject.SetActive(false);
        }
    }

    public void setDockNumber(int index)
    {
        m_dockLabel.text = "Dock" + System.Environment.NewLine + (index);
    }

    public void setSelectSpriteActive(bool t)
    {
        // Copies the tint at call time, so a later setColor does not change the selection sprite.
        m_selectSprite.color = m_sprite.color;
        m_selectSprite.gameObject.SetActive(t);
    }
}
