/*
 * Panel that shortens the build time of a custom-parts shop slot, paid either with haro_coin or
 * with one ticket item (TiketID). Setup fills the labels and enables each pay button only when the
 * player can afford that option. Each button opens the shared CustomizeShorteningDialog, whose OK
 * callback rechecks the slot and then calls Shortening. Shortening records the payment kind in
 * m_useType and sends the request. ShorteningResponse reads that flag to update the matching local
 * balance, then closes the dialog and destroys this panel.
 */
using UnityEngine;
using System;
using GssSiteSystem.GameConnectProt;
using GssSiteSystem.GameConnect;

public class CustomizeShortening : MonoBehaviour
{
    /// <summary>
    /// Seconds removed by one ticket; Setup overwrites this in both of its branches before any
    /// button can use it.
    /// </summary>
    private float TIKET_TIME_SECONDS = 1800.0f;	// チケットによる短縮時間
    private const int TiketID = 29;

    // UI
    public UILabel m_tiketLabel;
    public UILabel m_coinLabel;
    public CustomPartsListItem m_item;
    public UILabel m_timeLabel;
    public UIButton m_coinButton;
    public UIButton m_tiketButton;

    /// <summary>
    /// Ticket count read in Setup and passed to the dialog as the count before use.
    /// </summary>
    private int m_tiketNum;
    /// <summary>
    /// Shop slot index used for remaining-time lookups, the master shop data checks and the
    /// request's shop_number.
    /// </summary>
    private int m_index;

    public CustomizeShorteningDialog m_dialog;
    public UILabel m_hcButtonLabel;

    // パーツの保存
    private s_custom_parts_base_param m_perts;

    public TweenScale m_scale;
    private bool m_useType;		// trueコイン falseチケット

    public void Setup( s_custom_parts_base_param p, float time, int index )
    {
        // チケットのマスターデータを探す
        s_item_base_param itemdata = StorageData.m_itemBaseParamDict[TiketID];
        // ない場合
        if( itemdata == null )
        {
            TIKET_TIME_SECONDS = CsvbManager.ActionConstData[328].m_valueF;//※別SVNで管理されてるSheet00.csv「328 短縮整備兵手配書の短縮時間」*/
        }
        else
        {
            // ある場合
            TIKET_TIME_SECONDS = 0;
            // Sums the volume of every effect entry of type 50, so the reduction is 0 if there is
            // none. The 0.05 is added before flooring so that a volume stored just under a whole
            // number still rounds to it: 1799.97 becomes 1800.02 and floors to 1800, and 1800.0
            // stays 1800.
            for( int i = 0; i < itemdata.item_effect_type.Length; i++ )
            {
                if( itemdata.item_effect_type[i] == 50 )
                {
                    //ここ、いじると時間一致しないので
                    float baiasu = itemdata.item_effect_volume[i] + 0.05f;
                    TIKET_TIME_SECONDS += Mathf.Floor(baiasu);
                }
            }
        }
        gameObject.SetActive(true);

        m_perts = p;
        m_index = index;

        // A missing save entry means the player holds no tickets, so the count stays 0 and the
        // ticket button is disabled below.
        s_item_save_data getData = StorageData.GetSaveDataItem( TiketID );
        int tiket = 0;
        if( getData == null )
        {
            m_tiketLabel.text = LanguageManager.Format("{0}枚","0");
        }
        else
        {
            m_tiketLabel.text = LanguageManager.Format("{0}枚",getData.num.ToString());
            tiket = getData.num;
        }
        m_tiketNum = tiket;
        m_coinLabel.text = LanguageManager.Format("{0}HC",StorageData.playerSaveData.haro_coin.ToString());
        m_item.setup( p.custom_parts_mst_id, p.equip_size, p.name, p.comment, (AbilityItem)null, false );
        // This is only the initial text; Update rewrites the label every frame from the live
        // remaining time.
        m_timeLabel.text = TimeSpan.FromSeconds( time ).ToString();

        m_hcButtonLabel.text = LanguageManager.Format("{0}HCで短縮", CustomPartsCommon.getCustomPertsRank( m_perts ).use_hc.ToString() );

        // HCで支払えるか
        if( CustomPartsCommon.getCustomPertsRank( m_perts ).use_hc > StorageData.playerSaveData.haro_coin )
        {
            // Disabled only when the rank's coin cost is greater than the balance, so an exactly
            // equal balance may still pay.
            m_coinButton.isEnabled = false;
        }
        else
        {
            m_coinButton.isEnabled = true;
        }
        if( tiket <= 0 )
        {
            m_tiketButton.isEnabled = false;
        }
        else
        {
            m_tiketButton.isEnabled = true;
        }

        // Restarts the scale tween from its first frame so the panel animates in each time Setup
        // runs.
        m_scale.enabled = true;
        m_scale.ResetToBeginning();
    }

    public void HCButton()
    {
        // For coins, the after-time is shown as 0, and the count labels show the coin balance and
        // that balance minus the cost.
        m_dialog.Setup(
            CustomPartsCommon.getDevelopmentTime( m_index ),
            0,
            StorageData.playerSaveData.haro_coin,
            CustomPartsCommon.getCustomPertsRank( m_perts ).use_hc,
            LanguageManager.getText( "ハロコインを使用して短縮しますか？" ),
            LanguageManager.getText( "ハロコイン" ),
            delegate() {
            // The check is repeated at OK time because the build may finish while the dialog is
            // open. Status 2, or status 1 with under one second left, only shows the
            // cannot-shorten message.
            if(   CustomPartsCommon.m_masterDataCustomShop[ m_index ].status == 2 || 
                (    CustomPartsCommon.m_masterDataCustomShop[ m_index ].status == 1 && 
                     CustomPartsCommon.getDevelopmentTime( m_index ) < 1
                ) )
            {

                CommonMessageDialogScript.Ref.OpenDialog(
                    LanguageManager.Format("カスタマイズが完了しているため、短縮できませんでした"),
                    "OK",
                      true,new EventDelegate.Callback(
                        delegate()
                        {
                        m_dialog.gameObject.SetActive( false );
                        gameObject.SetActive( false );
                        }
                    )
                );
            }
            else
            {
                // Type 1 makes Shortening send a coin payment.
                Shortening(delegate() { }, 1);
			}
            },
            delegate() {

            gameObject.SetActive( false );
            DestroyImmediate(gameObject);
            }
        );
        // Hides the panel while the confirmation dialog is shown; the component stays alive
        // because the callbacks use it.
        gameObject.SetActive(false);
    }
    public void TiketButton()
    {
        // チケットを使用する
        gameObject.SetActive( false );

        // The after-time is the remaining time minus one ticket's seconds, clamped at zero. With
        // 1800 s per ticket, 2500 s left shows 700 s, and 1000 s left shows 0.
        m_dialog.Setup(
            CustomPartsCommon.getDevelopmentTime( m_index ),
            Mathf.Max( 0, CustomPartsCommon.getDevelopmentTime( m_index ) - (float)TimeSpan.FromSeconds( TIKET_TIME_SECONDS ).TotalSeconds ),
            m_tiketNum,
            1,
            LanguageManager.getText( "整備兵手配書を使用して短縮しますか？" ),
            LanguageManager.getText( "整備兵手配書" ),
            delegate() {
            if(     CustomPartsCommon.m_masterDataCustomShop[ m_index ].status == 2 || 
                    ( CustomPartsCommon.m_masterDataCustomShop[ m_index ].status == 1 &&
                      CustomPartsCommon.getDevelopmentTime( m_index ) < 1 )
            )
			{

                CommonMessageDialogScript.Ref.OpenDialog(
                    LanguageManager.Format("カスタマイズが完了しているため、短縮できませんでした"),
                    "OK",
                    true,new EventDelegate.Callback(
                    delegate()
                    {
                    m_dialog.gameObject.SetActive( false );
                    gameObject.SetActive( false );
                    DestroyImmediate(gameObject);
                }
                )
                        );
            }
            else
            {
                // Type 2 makes Shortening send a ticket payment.
                Shortening(delegate() { }, 2);
            }
            },
            delegate() {
            gameObject.SetActive( false );
            DestroyImmediate(gameObject);
            }
        );
    }
    public void CancelButton()
    {
        gameObject.SetActive( false );
        DestroyImmediate(gameObject);
    }

    /// <summary>
    /// Keeps the countdown label current while the panel is active.
    /// </summary>
    public void Update()
    {
        m_timeLabel.text = CustomPartsCommon.getTimeStringFromFloat_Second( CustomPartsCommon.getDevelopmentTime( m_index ) );
    }

    public void Shortening( EventDelegate.Callback callback, byte type )
    {
        // Masks the scene, when one exists, until the response handler or its dialog callback
        // unmasks it.
        if( CustomizeScene.Ref != null )CustomizeScene.Ref.maskActive( true );
        // 短縮
        var req = new customize_ms_shortening_Q();
        req.user_id = StorageData.MyUserId;
        req.shop_number = (byte)m_index;
        // Type 1 sends shortening_type 2 with the rank's coin cost. Any other value sends
        // shortening_type 1 with one ticket item.
        if( type == 1 )
        {
            req.shortening_type = 2;
            req.haro_coin = CustomPartsCommon.getCustomPertsRank(m_perts).use_hc;
            // ShorteningResponse reads this flag to decide which local balance to change.
            m_useType = true;
        }
        else
        {
            req.shortening_type = 1;
            req.item_mst_id = TiketID;
            req.item_num = 1;
            m_useType = false;
        }
		GssSiteServer.ConnectWithTicket<customize_ms_shortening_R>(req, ShorteningResponse);
    }
    public void ShorteningResponse( GssProtocolBase cR )
    {

        var error = cR._error;
        // For error 4424, the already-complete message is shown and the panel is destroyed only
        // from that message's OK. Other errors close the dialog and unmask the scene. If the cast
        // or any call throws, the exception is logged. In every case except 4424, the panel is
        // then destroyed.
        if( error != GssSiteSystem.GameConnectError.NONE ) {
            try
            {

            GssProtocolError d = (GssProtocolError)cR;
            if( d._error_num == 4424 )
            {
            CommonMessageDialogScript.Ref.OpenDialog(
                            LanguageManager.Format("カスタマイズが完了しているため、短縮できませんでした"),
                            "OK",
                                  true,new EventDelegate.Callback(
                                delegate()
                                {
                                m_dialog.gameObject.SetActive( false );
                                gameObject.SetActive( false );
                                gameObject.SetActive( false );
                                DestroyImmediate(gameObject);

                            }
                            )
                    );
              CustomizeScene.Ref.maskActive( false );
              return;

            }
            else
			{
				m_dialog.gameObject.SetActive( false );
                CustomizeScene.Ref.maskActive( false );
            }

            }catch(Exception e)
            {
                Debug.LogError(e);
            }

            gameObject.SetActive( false );
            DestroyImmediate(gameObject);
            return;
        }

        customize_ms_shortening_R res = (customize_ms_shortening_R)cR;
        // Result 1 applies the returned shop slot and unit data; any other result just closes the
        // dialog, unmasks and destroys the panel.
        if( res.result == 1 )
        {
            CustomPartsCommon.setMasterDataCustomShop( res.shop_data[0] );
            StorageData.UpdataSaveDataMsm( res.unit_data[0] );

            // ハロコインかチケットをへらす
            if( m_useType )
            {
                // Coins take the server's returned balance, while tickets are decremented locally
                // by one, matching the item_num sent.
                StorageData.playerSaveData.haro_coin = res.balance;
            }
            else
            {
               StorageData.GetSaveDataItem( TiketID ).num--;
            }

            // もう作ることできる
            if( res.shop_data[0].status == 0 )
            {
                // Status 0 in the returned slot sends the scene straight to its end mode.
                // Otherwise a message confirms the shortening, and its OK resets the scene and
                // unmasks it.
                m_dialog.gameObject.SetActive( false );
                gameObject.SetActive( false );
                DestroyImmediate(gameObject);
                CustomizeScene.Ref.setEndMode();
            }
            else
            {
                CommonMessageDialogScript.Ref.OpenDialog(
                    LanguageManager.Format("カスタマイズ時間を短縮しました"),
                    "OK",
                    true,new EventDelegate.Callback(
                    delegate()
                    {
                   
                        CustomizeScene.Ref.Reset(true );
                        CustomizeScene.Ref.maskActive( false );
                        m_dialog.gameObject.SetActive( false );
                        DestroyImmediate(gameObject);
                        
                    }
                    )
                );
            }
        }
        else
        {
            m_dialog.gameObject.SetActive( false );
            CustomizeScene.Ref.maskActive( false );
            gameObject.SetActive( false );
            DestroyImmediate(gameObject);
        }
    }

}
