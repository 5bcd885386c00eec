/*
 * Runs the chance reward screen. It shows one slot per reward type sent by the server, lets the
 * player open the slots by spending a key or haro coins, and reveals the results the server
 * returns. setup reads the key count from saved items, lays out the slots and disables any open
 * button the player cannot afford. startUp hides the calling screen and activates the intro
 * animation when the window tween finishes; firstAnimeEnd then slides the base sheet in. keyOpen
 * and hcOpen confirm by dialog, lock the buttons and call RequestChanceRewardResult, whose reply
 * fills each ChanceRewardIcon and schedules its reveal. touchListButton and returnButton swap this
 * window with a ChanceRewardList created on first use, and endAnime returns to the previous
 * screen.
 */
using UnityEngine;
using GssSiteSystem.GameConnect;
using GssSiteSystem.GameConnectProt;
using System.Collections.Generic;

public class ChanceRewardWindow : MonoBehaviour
{
    private const float BASE_POS_X = -216f;
    private const float BASE_POS_Y = 40f;
    private const float OFFSET_X = 108f;
    private const float OFFSET_Y = 100f;

    /// <summary>
    /// Item master id whose saved num is taken as the player's key stock.
    /// </summary>
    private const int KEY_ID = 28;

    public GameObject ChanceRewardInstance;
    public GameObject ChanceRewardListInstance;
    private int index = 0;

    public Transform iconParent;

    /// <summary>
    /// Slots in creation order. Slot i matches position i in the server's type array, in
    /// reward_info and in the values of chance_reward_idx.
    /// </summary>
    public List<ChanceRewardIcon> incons = new List<ChanceRewardIcon>();

    public TweenPosition tw;
    public GameObject manager;

    public UIButtonControllerScript keyCtl;
    public UIButtonControllerScript coinCtl;
    public UIButtonControllerScript canselCtl;
    public UILabel keyLabel;
    public UISprite cancelButton;

    public GameObject animetion;
    public GameObject baseSheet;

    private get_mission_chance_reward_R data;
    private ChanceRewardList m_list;
    /// <summary>
    /// The opening price in coins; setup replaces it with the server's hc_price.
    /// </summary>
    private int HC_OPEN_COIN = 10;

    private int keyNum = 0;
    private int m_missionID = 0;
    /// <summary>
    /// Set once a reply has filled the slots. After that, endAnime leaves without asking for
    /// confirmation.
    /// </summary>
    private bool isOpen = false;

    public BoxCollider coinBoxCdr;
    public BoxCollider cancelBoxCdr;
    public BoxCollider keyBoxCdr;

    public void setup(get_mission_chance_reward_R r, int mission_id)
    {
        s_item_save_data key = null;

        //鍵の個数を持ってくる
        for (int j = 0; j < StorageData.m_itemSaveDataList.Count; j++)
        {
            // Takes the first non-null entry with the key id. If there is none, keyNum stays at
            // its previous value, which is 0 for a fresh window, and the key button is disabled
            // below.
            if (StorageData.m_itemSaveDataList[j] == null)
            {
                continue; ;
            }
            if (StorageData.m_itemSaveDataList[j].item_mst_id == KEY_ID)
            {
                key = StorageData.m_itemSaveDataList[j];
                break;
            }

        }
        if (key != null)
        {
            keyNum = key.num;
        }

        data = r;
        HC_OPEN_COIN = r.hc_price;
        m_missionID = mission_id;

        if (data.chance_reward_type_array != null)
        {
            int cnt = 0;
            float posX = BASE_POS_X;
            float posY = BASE_POS_Y;
            for (int i = 0; i < data.chance_reward_type_array.Length; i++)
            {
                // Slots run five to a row starting at (-216, 40). Because OFFSET_Y is positive,
                // each new row moves up, so the sixth slot sits at (-216, 140).
                if (cnt >= 5)
                {
                    cnt = 0;
                    posY += OFFSET_Y;
                    posX = BASE_POS_X;
                }
                GameObject ic = (GameObject)Instantiate(ChanceRewardInstance);
                ChanceRewardIcon tic = ic.GetComponent<ChanceRewardIcon>();
                ic.transform.parent = iconParent;
                ic.transform.localPosition = new Vector3(posX, posY, 0f);
                ic.transform.localRotation = new Quaternion();
                ic.transform.localScale = new Vector3(1f, 1f, 1f);
                tic.manager = this;
                // The raw type value becomes the slot's container rarity; setContainerType
                // subtracts one from it to index its sprite arrays.
                tic.setContainerType((StorageData.ContainerType)data.chance_reward_type_array[i]);
                incons.Add(tic);
                posX += OFFSET_X;
                cnt++;
            }
        }
        // For an option the player cannot use, both the controller flags and the box collider are
        // turned off.
        if (keyNum == 0)
        {
            keyCtl.m_isEnabled = false;
            keyCtl.suspend = true;
            keyBoxCdr.enabled = false;
        }
        // This compares the price with the first player_data entry, the same balance that hcOpen
        // checks and that a successful coin open reduces.
        if (HC_OPEN_COIN > StorageData.m_userData.player_data[0].haro_coin)
        {
            coinCtl.m_isEnabled = false;
            coinCtl.suspend = true;
            coinBoxCdr.enabled = false;
        }

        keyLabel.text = ":" + keyNum.ToString();
    }

    public void startUp(GameObject m)
    {
        manager = m;
        manager.gameObject.SetActive(false);
        gameObject.SetActive(true);

        ScreenSwitchingDirecting.Ref.ScreenDisplay(delegate() { });

        // Clearing first stops handlers from earlier calls piling up and playing the sound or
        // activating the animation more than once.
        tw.onFinished.Clear();
        tw.onFinished.Add(new EventDelegate(delegate()
            {
                CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
                animetion.SetActive(true);
            }));
        CriSoundManager.PlayCommonSe("SE_SYSTEM17");
    }

    /// <summary>
    /// 戻る
    /// </summary>
    public void endAnime()
    {
        // Before anything is opened: if the player has neither a key nor enough coins, a notice is
        // shown and OK leaves. Otherwise the player is asked to confirm leaving.
        if (isOpen == false)
        {
            //鍵に十分な数が足りない、ハロコインも足りないためメッセージを表示し終了の確認文をしない
            if (HC_OPEN_COIN > StorageData.m_userData.player_data[0].haro_coin && keyNum == 0)
            {
                CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format("ハロコインと鍵がないため\n開けることができません"), "OK", true, () =>
                    {

                        manager.gameObject.SetActive(true);
                        gameObject.SetActive(false);

                        // The screen transition is hidden, and shown again once hiding completes.
                        // All three exits use the same sequence.
                        ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
                        {
                            ScreenSwitchingDirecting.Ref.ScreenDisplay(delegate() { });
                        });
                        return;
                    });
            }
            else
            {
                //確認画面ノーマル
                string[] BtnString =
                {
                    "OK","CANCEL"
                };
                CommonMessageDialogScript.DialogSetting.ButtonColor[] color =
                {
                    CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
                };
                EventDelegate.Callback[] cbs =
                {
                    () =>
                    {
                        manager.gameObject.SetActive(true);
                        gameObject.SetActive(false);
                        // This exit destroys the window, while the other two exits only deactivate
                        // it.
                        DestroyImmediate(gameObject);
                        ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
                        {
                            ScreenSwitchingDirecting.Ref.ScreenDisplay(delegate() { });
                        });
                    },
                    () =>
                    {
                        // CANCEL only closes the dialog and leaves the window as it is.
                        return;
                    },
                };
                CommonMessageDialogScript.DialogSetting ds = new CommonMessageDialogScript.DialogSetting();
                ds.SetMessage(LanguageManager.Format("チャンス報酬を開けずに戻りますがよろしいですか？"));
                ds.SetButton(2, BtnString, color, cbs);
                CommonMessageDialogScript.Ref.OpenDialog(ds);

            }
        }
        else
        {
            // After an open, leaving skips every dialog.
            manager.gameObject.SetActive(true);
            gameObject.SetActive(false);

            ScreenSwitchingDirecting.Ref.ScreenHide(delegate()
            {
                ScreenSwitchingDirecting.Ref.ScreenDisplay(delegate() { });
            });
        }
    }


    /// <summary>
    /// Slides this window out to x 1000. When that finishes, the list is created once under the
    /// same parent at x 1000, and its startUp slides it in. Later taps reuse the same list.
    /// </summary>
    public void touchListButton()
    {
        tw.from.Set(0f, 0f, 0f);
        tw.to.Set(1000f, 0f, 0f);
        tw.duration = 0.25f;
        tw.enabled = true;
        tw.ResetToBeginning();
        tw.onFinished.Clear();
        tw.onFinished.Add(new EventDelegate(delegate()
            {
                if (m_list == null)
                {
                    GameObject go = (GameObject)Instantiate(ChanceRewardListInstance);
                    m_list = go.GetComponent<ChanceRewardList>();
                    go.transform.parent = gameObject.transform.parent;
                    go.transform.localPosition = new Vector3(1000f, 0f, 0f);
                    go.transform.localRotation = new Quaternion();
                    go.transform.localScale = new Vector3(1f, 1f, 1f);
                    m_list.window = this;
                    m_list.setup(data);
                }
                gameObject.SetActive(false);
                m_list.gameObject.SetActive(true);
                m_list.startUp();
                CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
                return;
            }));
        CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
    }

    /// <summary>
    /// Called by the list after it has slid out. m_list must already exist, which holds once
    /// touchListButton has run. The window slides back from x 1000 and the list is deactivated when
    /// the slide ends.
    /// </summary>
    public void returnButton()
    {
        tw.from.Set(1000f, 0f, 0f);
        tw.to.Set(0f, 0f, 0f);
        tw.duration = 0.25f;
        tw.enabled = true;
        tw.ResetToBeginning();
        tw.onFinished.Clear();
        tw.onFinished.Add(new EventDelegate(delegate()
            {
                gameObject.SetActive(true);
                m_list.gameObject.SetActive(false);
                CriSoundManager.PlayCommonSe("SE_SYS_WINDOW");
                return;
            }));
        CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
    }

    /// <summary>
    /// ハロコインで開ける
    /// </summary>
    public void hcOpen()
    {
        // With too few coins nothing happens here; setup normally has disabled the button in that
        // case already.
        if (StorageData.m_userData.player_data[0].haro_coin >= HC_OPEN_COIN)
        {
            CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
            CommonMessageDialogScript.DialogSetting ds = new CommonMessageDialogScript.DialogSetting();
            ds.SetMessage(LanguageManager.Format("{0}HCを消費して、開けてよろしいですか？", HC_OPEN_COIN));
            string[] BtnString =
            {
                "OK","CANCEL"
            };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] color =
            {
                CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
            };
            EventDelegate.Callback[] cbs =
            {
                ()=>
                {
                    // All three buttons stay locked until the server replies. The reply then
                    // re-enables cancel on success, or restores the buttons on an error.
                    coinCtl.m_isEnabled = false;
                    coinCtl.suspend = true;
                    keyCtl.m_isEnabled = false;
                    keyCtl.suspend = true;
                    canselCtl.isEnabled = false;
                    canselCtl.suspend = true;
                    coinBoxCdr.enabled = false;
                    cancelBoxCdr.enabled = false;
                    keyBoxCdr.enabled = false;
                    // Answer 2 selects the coin path, whose successful reply lowers the local coin
                    // balance by HC_OPEN_COIN. Answer 1 selects the key path.
                    RequestChanceRewardResult(2);
                },
                ()=>
                {
                    return;
                },
            };
            ds.SetButton(2, BtnString, color, cbs);
            CommonMessageDialogScript.Ref.OpenDialog(ds);
        }
    }

    /// <summary>
    /// 鍵で開ける
    /// </summary>
    public void keyOpen()
    {
        if (keyNum > 0)
        {
            CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
            CommonMessageDialogScript.DialogSetting ds = new CommonMessageDialogScript.DialogSetting();
            ds.SetMessage(LanguageManager.Format("鍵を消費して、開けてよろしいですか？"));
            string[] BtnString =
            {
                "OK","CANCEL"
            };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] color =
            {
                CommonMessageDialogScript.DialogSetting.ButtonColor.Red,CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
            };
            EventDelegate.Callback[] cbs =
            {
                ()=>
                {
                    // In this path the open buttons keep m_isEnabled true, but they are suspended
                    // and their colliders are off while the request runs.
                    coinCtl.m_isEnabled = true;
                    coinCtl.suspend = true;
                    coinBoxCdr.enabled = false;
                    keyCtl.m_isEnabled = true;
                    keyCtl.suspend = true;
                    keyBoxCdr.enabled = false;
                    canselCtl.m_isEnabled = false;
                    canselCtl.suspend = true;
                    cancelBoxCdr.enabled = false;
                    RequestChanceRewardResult(1);
                },
                ()=>
                {
                    return;
                },
            };
            ds.SetButton(2, BtnString, color, cbs);
            CommonMessageDialogScript.Ref.OpenDialog(ds);
        }
        else
        {
            // The key-less case shows a notice whose OK only closes it.
            CommonMessageDialogScript.Ref.OpenDialog(LanguageManager.Format("鍵がないため、開けることができません"), "OK", true, () =>
                {
                    return;
                });
        }
    }

    /// <summary>
    /// Called by AnimetionEndCheck when the intro animation ends. The animation is swapped for the
    /// base sheet, and the window slides in from x 1000; the finish list is cleared so no earlier
    /// handler runs.
    /// </summary>
    public void firstAnimeEnd()
    {
        animetion.SetActive(false);
        baseSheet.SetActive(true);
        tw.from.Set(1000f, 0f, 0f);
        tw.to.Set(0f, 0f, 0f);
        tw.duration = 0.25f;
        tw.enabled = true;
        tw.ResetToBeginning();
        tw.onFinished.Clear();
    }

    void RequestChanceRewardResult(byte type)
    {
        //鍵もしくはハロコインによるチャンス報酬結果の取得
        mission_chance_reward_result_Q send = new mission_chance_reward_result_Q();
        send.user_id = StorageData.MyUserId;
        send.mission_id = m_missionID;
        send.answer = type;

        byte rt = type;
        GssSiteServer.ConnectWithTicket<mission_chance_reward_result_R>(send, (rec) =>
        {
            mission_chance_reward_result_R tst = (mission_chance_reward_result_R)rec;
            // An _error of 0 is success. Any other value skips the reveal and restores the
            // buttons, so the player can try again.
            if (tst._error == 0)
            {
                if (type == 1)
                {
                    keyLabel.text = ":" + keyNum.ToString();
                }
                else if (type == 2)
                {
                    // The coin balance is lowered locally instead of being read again, and the
                    // header display is refreshed if it exists.
                    StorageData.m_userData.player_data[0].haro_coin -= HC_OPEN_COIN;
                    if(FastUserInformation.Ref != null)
                    FastUserInformation.Ref.updateHaroCoin();
                }

                // After a successful open, both open buttons disappear and cancel, with its new
                // sprite, is left as the way out.
                coinCtl.gameObject.SetActive(false);
                keyCtl.gameObject.SetActive(false);
                canselCtl.m_isEnabled = true;
                canselCtl.suspend = false;
                cancelBoxCdr.enabled = true;

                cancelButton.spriteName = "ui_multi_btn01";

                // waitDiv scales the reveal delay of won slots: a coin open gives every won slot a
                // wait of 0, while a key open spaces them 10 frames apart.
                float waitDiv = 1f;
                if(type == 2)
                    waitDiv = 0f;

                // The reply comes in two shapes. reward_info holds a reward for every slot, and
                // chance_reward_idx marks the ones that were won. Otherwise chance_reward holds
                // only the won rewards, each placed at the slot given by the matching
                // chance_reward_idx entry.
                if (tst.reward_info != null)
                {
                    CriSoundManager.PlayCommonSe("SE_SYS_GASYA_CARD_RARITY");

                    int rn = 0;//報酬受取済みの表示カウント
                    int n = 0;//新しい表示のカウント
                    for (int i = 0; i < tst.reward_info.Length; i++)
                    {
                        if (incons.Count <= i)
                        {
                            Debug.LogError("チャンス報酬が表示個数とあっていない！");
                            break;
                        }
                        bool isNewReward = false;
                        // A slot counts as won when its index appears anywhere in
                        // chance_reward_idx.
                        for (int j = 0; j < tst.chance_reward_idx.Length; j++)
                        {
                            if (i == tst.chance_reward_idx[j])
                            {
                                isNewReward = true;
                                break;
                            }
                        }
                        // Slots that were not won go into no-get mode, so ChanceRewardIcon skips
                        // their upward tween and applies no-get mode again when their animation
                        // ends.
                        incons[i].setData(i, tst.reward_info[i], 0, true, false, !isNewReward, null, null, null);

                        if (isNewReward == true)
                        {
                            // With a key, won slots wait 0, 10, 20 frames in turn. Slots not won
                            // wait 60, 70, 80 frames. For example, the third slot not won waits
                            // 2*10+60 = 80 frames.
                            incons[i].openAnim(n*10* waitDiv, null);
                            n++;
                        }
                        else
                        {
                            incons[i].openAnim(rn * 10 + 60, null);
                            rn++;
                        }

                        // Slot 0 shifts its message right, and slots 4, 8 and so on shift it left.
                        if(i == 0)
                        {
                            incons[i].setCenter(1);
                        }
                        else if(i%4 == 0)
                        {
                            incons[i].setCenter(2);
                        }
                    }
                    isOpen = true;
                }
                else if (tst.chance_reward != null)
                {
                    for (int i = 0; i < tst.chance_reward.Length; i++)
                    {
                        // id is taken straight from the reply and indexes incons, so it must be
                        // below the slot count; this branch has no guard like the one in the
                        // reward_info branch.
                        int id = tst.chance_reward_idx[i];
                        
                        if (id == 0)
                        {
                            incons[id].setCenter(1);
                        }
                        else if (id % 4 == 0)
                        {
                            incons[id].setCenter(2);
                        }

                        incons[id].setData(i, tst.chance_reward[i], 0, true, false, false, null, null, null);
                        // Here the delay follows the position in chance_reward, so with a key the
                        // i-th won reward waits i*10 frames.
                        incons[id].openAnim(i*10* waitDiv, null);
                    }
                    isOpen = true;
                }
            }
            else
            {
                // On an error the coin button is restored whatever the balance is, and the key
                // button is restored only while keyNum is positive.
                coinCtl.m_isEnabled = true;
                coinCtl.suspend = false;
                coinBoxCdr.enabled = true;
                if (keyNum > 0)
                {
                    keyCtl.m_isEnabled = true;
                    keyCtl.suspend = false;
                    keyBoxCdr.enabled = true;
                }
                canselCtl.m_isEnabled = true;
                canselCtl.suspend = false;
                cancelBoxCdr.enabled = true;
            }
        });
    }
}
