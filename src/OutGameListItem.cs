/*
 * Drives one item row. The text properties read and write the row's labels directly, so Title
 * returns the name currently shown. Start binds the use button's click to UseButtonCB, which
 * passes this row to the callback set through UseCB and does nothing when none is set. SetEnable
 * switches the button's controller between suspended and enabled.
 */
using UnityEngine;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// リストアイテム用スクリプト（マイページで共通使用）
/// </summary>
public class OutGameListItem : MonoBehaviour
{
    public delegate void CallBack(OutGameListItem item);

    // アイテムテクスチャ
    public AssetBundleTexture m_thumbnail;
    public UITexture m_itemTexture;

    // タップボタン
    public UIButton m_useButton;

    // アイテム名
    public UILabel m_titleLabel;

    // 所持数
    public UILabel m_numLabel;

    // アイテム説明文
    public UILabel m_messageLabel;
    
    // 使用ボタンのラベル
    public UILabel m_buttonLabel;

    // 背景サイズ指定用
    public UISprite m_bgSprite;

    // アイテム使用したときのコールバック
    private CallBack m_cb;

    /// <summary>
    /// Write-only; the list screen sets it to its row handler.
    /// </summary>
    public CallBack UseCB
    {
        set { m_cb = value; }
    }

    public string Title
    {
        get { return m_titleLabel.text;}
        set { m_titleLabel.text = value; }
    }

    public string Num
    {
        get { return m_numLabel.text;}
        set { m_numLabel.text = value; }
    }

    public string Message
    {
        get { return m_messageLabel.text; }
        set { m_messageLabel.text = value; }
    }

    // アイテム情報(アイテムマスタ)
    public s_item_base_param m_itemBaseParam;
    public s_item_base_param ItemBaseParam
    {
        get { return m_itemBaseParam; }
        set { m_itemBaseParam = value; }
    }

    // アイテム情報(所有アイテム)
    private s_item_save_data m_itemSaveData;
    public s_item_save_data ItemSaveData
    {
        get { return m_itemSaveData; }
        set { m_itemSaveData = value; }
    }

    public int BGspriteSize
    {
        set {
            m_bgSprite.height = value;
        }
    }

    public bool DispButton
    {
        set {
            m_useButton.gameObject.SetActive(value);
        }
    }


    void Start()
    {
        EventDelegate.Set(m_useButton.onClick, UseButtonCB);
    }

    /// <summary>
    /// アイテム使用ボタンをタップしたときのコールバック
    /// </summary>
    public void UseButtonCB()
    {
        if (m_cb != null)
        {
            m_cb(this);
        }
    }

    /// <summary>
    /// アイテム削除ボタンを有効・無効にする
    /// </summary>
    /// <param name="enable">有効にする場合はtrue</param>
    public void SetEnable(bool enable)
    {
        // suspend is always the inverse of enable, so a disabled button is both suspended and not
        // enabled.
        m_useButton.GetComponent<UIButtonControllerScript>().suspend = !enable;
        m_useButton.GetComponent<UIButtonControllerScript>().isEnabled = enable;
    }
}
