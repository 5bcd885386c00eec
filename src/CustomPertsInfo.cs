/*
 * Panel for one equipped part that lets the user remove it. Setup stores the dock number, slot and
 * save data that later calls use. Clicking the part row opens a confirm dialog, whose OK sends a
 * remove request for the stored slot. On success the unit data is updated and a message is shown;
 * closing that message resets the scene, lowers the mask and destroys the panel.
 */
using UnityEngine;
using GssSiteSystem;
using GssSiteSystem.GameConnectProt;

public class CustomPertsInfo : MonoBehaviour
{
    public CustomPartsListItem m_item = null;
    /// <summary>
    /// Dock number, sent as shop_number.
    /// </summary>
    private int m_index = 0;
    /// <summary>
    /// Slot number, sent as remove_number.
    /// </summary>
    private int m_pertsIndex = 0;

    public UIButton m_okButton = null;

    public s_ms_save_data msSave = null;

    public TweenColor m_tweenColor = null;


    public void Close()
    {
        gameObject.SetActive(false);
        DestroyImmediate(gameObject);
    }

    public void Remove()
    {
        CommonMessageDialogScript.DialogSetting msg = new CommonMessageDialogScript.DialogSetting();
        // Two buttons: the first runs the removal and the second does nothing.
        msg.SetMessage(LanguageManager.Format("このカスタムパーツを外します。よろしいですか？"+System.Environment.NewLine + "(使用した素材は戻ってきません。)",new object[0]));

        string[] textlist = { "OK", "CANCEL" };

        CommonMessageDialogScript.DialogSetting.ButtonColor[] colorlist = { CommonMessageDialogScript.DialogSetting.ButtonColor.Red, CommonMessageDialogScript.DialogSetting.ButtonColor.Blue };

        EventDelegate.Callback[] callback = new EventDelegate.Callback[2]
        {
            delegate()
            {
                RemoveCustomPerts(m_pertsIndex);
            },
            delegate ()
            {
                
            }
        };

        msg.SetButton(2, textlist, colorlist, callback);

        CommonMessageDialogScript.Ref.OpenDialog(msg);
    }

    public void Setup(s_custom_parts_base_param p,int shop_index,int perts_index,bool customize,s_ms_save_data ms,bool dev)
    {
        m_index = shop_index;
        m_pertsIndex = perts_index;
        msSave = ms;

        // The OK button is hidden while customizing or for a part in development.
        if (customize || dev)
        {
            m_okButton.gameObject.SetActive(false);
        }
        else
        {
            m_okButton.gameObject.SetActive(true);
        }
      
       // With a null part, only the button state changes and the panel is not activated.
       if (p == null)
        {
            return;
        }

        m_item.setup(p.custom_parts_mst_id, p.equip_size, p.name, p.comment, 
            delegate ()
            {
                Remove();
            }
            ,false);



        gameObject.SetActive(true);
    }

    public void RemoveCustomPerts(int index)
    {
        // Removes exactly one slot, and the mask stays up until the response arrives.
        customize_ms_remove_Q tempQ = new customize_ms_remove_Q();

        tempQ.shop_number = (byte)m_index;
        tempQ.user_id = StorageData.MyUserId;
        tempQ.remove_count = 1;
        tempQ.remove_number = new byte[1] { (byte)index };
        tempQ.user_ms_id = msSave.user_ms_id;
        CustomizeScene.Ref.maskActive(true);

        GssSiteServer.ConnectWithTicket<customize_ms_remove_Q>(tempQ, RmoveCustomPertsResponse);
    }

    public void RmoveCustomPertsResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        var error = cR._error;
        // On an error or a result other than 1 only the mask set by RemoveCustomPerts is cleared.
        if (error != GameConnectError.NONE)
        {
            CustomizeScene.Ref.maskActive(false);
            return;
        }

        var response = (customize_ms_remove_R)cR;
        // On success the mask stays up until the message's OK runs the close callback, which
        // resets the scene and destroys this panel.
        if (response.result == 1)
        {
            StorageData.UpdataSaveDataMsm(response.unit_data[0]);
            CriSoundManager.PlayCommonSe("SE_SYS_CHARASKILL");

            CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format("カスタムパーツを外しました", new object[0]), "OK", true, 
                delegate
                {
                    gameObject.SetActive(false);
                    CustomizeScene.Ref.Reset(true);
                    CustomizeScene.Ref.maskActive(false);
                    DestroyImmediate(gameObject);
                });
        }
        else
        {
            CustomizeScene.Ref.maskActive(false);
        }
    }


}
