/*
 * A single purchasable list row that shows an item name, a coin amount as given text and a yen
 * price. Clicking the row reports this row's id through the selection callback it inherits from
 * UIListItemScript.
 */
using UnityEngine;

/// <summary>
/// ハロコイン一列用クラス
/// </summary>
public class HaroCoinListItem : UIListItemScript
{
    public UILabel m_haroCoin;
    public UILabel m_yen;
    public UILabel m_itemName;

    void Start()
    {
        // 選択時のイベント登録
        UIButton btn    = this.gameObject.GetComponent<UIButton>();
        // Set replaces any existing click handlers on the row's button with OnSelect.
        EventDelegate.Set(btn.onClick, this.OnSelect);
    }


    void Update()
    {
        
    }


    /// <summary>
    /// 値段を設定
    /// </summary>
    /// <param name="haroCoin">string型の購入額(○000など取得されるため）.</param>
    /// <param name="yen">int型の円額.</param>
    /// <param name="name">商品名.</param>
    public void SetPrice(string haroCoin, int yen, string name )
    {
        this.m_itemName.text = name;
        this.m_haroCoin.text = haroCoin;
        // The price gets a yen sign in front, so 120 becomes "￥120".
        this.m_yen.text      = "￥" + yen;
    }
    /// <summary>
    /// Same output as the int overload, for callers holding the price as a short.
    /// </summary>
    public void SetPrice(string haroCoin, short yen, string name)
    {
        this.m_itemName.text = name;
        this.m_haroCoin.text = haroCoin;
        this.m_yen.text = "￥" + yen;
    }

    /// <summary>
    /// 選択時の処理
    /// </summary>
    private void OnSelect()
    {
        // アイテム選択通知コールバック
        if ( m_itemSelectCB != null )
        {
            // If no callback has been assigned, a click does nothing.
            m_itemSelectCB( this.m_uniqID );
        }
    }
}
