using UnityEngine;
using GameDataEnum;

/// <summary>
/// A single blueprint icon in the development list; sets the texture and shows or hides the
/// development-possible label.
/// </summary>
public class DevelopIconListItem : UIListItemScript
{
    public UITexture m_iconObj;
    public UILabel m_possiblelabel;

    public void SetIcon(Texture tex, bool possible, bool developed)
    {
        // アイコンを設定する
        m_iconObj.mainTexture = tex;
        m_possiblelabel.enabled = possible;
        if(developed == false)
        {
            // Undeveloped blueprints render as a black silhouette; developed ones render in
            // their normal colors.
            m_iconObj.color = Color.black;
        }
        else
        {
            m_iconObj.color = Color.white;
        }
    }
}
