/*
 * Replays a UISpriteAnimation at fixed pauses. While the animation is on, Update turns it off once
 * the sprite reaches the last frame name. While it is off, Update counts m_interval seconds, then
 * resets and restarts it. Start finds that last frame by sorting the atlas sprite names that match
 * the animation's namePrefix.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteAnimationExpand : MonoBehaviour
{
    public float m_interval;

    // 展開
    private UISprite m_sprite;
    private UISpriteAnimation m_spriteAnimation;
    private float m_intervalCount;
    private List<string> m_spriteNameList;
    private string m_lastSpriteName;

    private void Start()
    {
        m_sprite = GetComponent<UISprite>();
        m_spriteAnimation = GetComponent<UISpriteAnimation>();
        this.RebuildSpriteList();
    }

    private void Update()
    {
        if (m_spriteAnimation.enabled)
        {
            // The last frame is detected by name, so a loop ends as soon as that sprite is shown.
            if (m_sprite.spriteName == m_lastSpriteName)
            {
                m_spriteAnimation.enabled = false;
            }
        }
        else
        {
            // The wait counts only while the animation is off. Example: m_interval 2 restarts it
            // on the first frame after more than 2 seconds have accumulated.
            if (m_intervalCount > m_interval)
            {
                m_spriteAnimation.Reset();
                m_spriteAnimation.enabled = true;
                m_intervalCount = 0;
            }
            else
            {
                m_intervalCount += Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// アトラス内の画像名を再構築
    /// </summary>
    private void RebuildSpriteList()
    {
        m_spriteNameList = new List<string>();

        if (m_sprite != null && m_sprite.atlas != null)
        {
            List<UISpriteData> spriteList = m_sprite.atlas.spriteList;

            for (int i = 0, imax = spriteList.Count; i < imax; ++i)
            {
                UISpriteData sprite = spriteList[i];
                // An empty prefix takes every sprite in the atlas.
                if (string.IsNullOrEmpty(m_spriteAnimation.namePrefix) || (sprite.name.StartsWith(m_spriteAnimation.namePrefix)))
                {
                    m_spriteNameList.Add(sprite.name);
                }
            }

            // The sort is by string, not by number: "run10" comes before "run2", so with unpadded
            // names the last entry is "run2".
            m_spriteNameList.Sort();
        }

        if (m_spriteNameList.Count > 0)
        {
            m_lastSpriteName = m_spriteNameList[m_spriteNameList.Count - 1];
        }
    }
}
