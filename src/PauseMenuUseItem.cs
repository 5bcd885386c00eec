/*
 * Shows the item set for a battle in the pause menu. SetUseItem looks the id up in the item
 * dictionary, loads the item's thumbnail and name, and greys the icon for one-battle effects.
 * UseItem greys the icon and shows the used label.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class PauseMenuUseItem : MonoBehaviour
{
    public AssetBundleTexture m_thumbnail;              // アイテムアイコン用テクスチャー
    public UITexture m_itemIconTexture;
    public UILabel m_itemNameLabel;
    public UISprite m_noneSprite;
    public UILabel m_usedLabel;

    public void SetUseItem(int item_mst_id)
    {
        // 使えるアイテム（＝自分が所持しているアイテム）から該当のアイテムを調べる
        if (item_mst_id <= 0 || StorageData.m_itemBaseParamDict == null || StorageData.m_itemBaseParamDict.ContainsKey(item_mst_id) == false)
        {
            // An id of zero or less, a missing dictionary or an unknown id shows only this label
            // and leaves the none sprite as it was.
            m_itemNameLabel.text = "未設定";
            return;
        }

        s_item_base_param itemBaseParam = StorageData.m_itemBaseParamDict[item_mst_id];
        m_thumbnail.StartLoadItemThumbnail(item_mst_id);
        m_itemNameLabel.text = itemBaseParam.name;

        bool itemUsed = false;
        // Any one of the listed effect types is enough to grey the icon; other types leave its
        // color unchanged.
        foreach (short itemEffectType in itemBaseParam.item_effect_type)
        {
            switch ((StorageData.ItemEffectType)itemEffectType)
            {
                // 以下のアイテムは戦闘中1戦限りのアイテムのためグレーアウト表示する
                case StorageData.ItemEffectType.SpGaugeValueRate:
				case StorageData.ItemEffectType.SpRepairUpRate:
				case StorageData.ItemEffectType.TimeLimitPlusAdd:
				case StorageData.ItemEffectType.TimeLimitPlusRate:
				case StorageData.ItemEffectType.AttackUpRate:
				case StorageData.ItemEffectType.DefenseUpRate:
                    itemUsed = true;
                    break;
            }
        }
        if (itemUsed)
        {
            m_itemIconTexture.color = Color.grey;
        }

        // 何のアイテムが設定されているか画像で表示するようになったので
        // アイテムがありません
        // の文言を黙らせる
        m_noneSprite.enabled = false;
    }

    /// <summary>
    /// 使用済みか否か
    /// </summary>
    public void UseItem()
    {
        // アイテム画像をグレーアウト
        m_itemIconTexture.color = Color.grey;
        
        // 「使用済」文言を表示
        m_usedLabel.enabled = true;
    }
}
