/*
 * Shows what the selected blueprint needs and sends the development request. Start builds the
 * title board and calls CreateDevelopmentInfo, which reads the static m_selectBlueprint, lays out
 * one icon per material with owned/required counts, and records counters and flags
 * (m_needPartsNum, m_needUnitNum, m_lockParts, m_levelLow). The develop button calls GotoDevelop,
 * which checks those flags, stores the unit to be spent in m_selectUnit (asking the player when
 * several qualify), and passes DevelopMS as the screen-hide callback to send the request.
 * DevelopMSResponse applies the result to StorageData, queues textures for the results screen and
 * switches to the development directing scene.
 */
using System.Collections.Generic;
using UnityEngine;
using GssSiteSystem.GameConnectProt;

public class UnitDevelopmentConf : MonoBehaviour
{
    #region 変数群

    //prefab格納変数
    public GameObject m_unitInfoPrefab;         //ユニット情報のプレハブ
    public GameObject m_needPartsListItemPrefab;//必要素材一覧のプレハブ
    public GameObject m_iconItemPrefab;         //アイコンのプレハブ
    public GameObject m_gotoDevelopPrefab;      //開発へ進むボタンのプレハブ

    public GameObject m_listgrid;               //必要素材生成オブジェクト用
    public Transform m_anchorBottom;
    /// <summary>
    /// The serialized default is overwritten with 0 in CreateDevelopmentInfo, and the field then
    /// counts Parts materials that have a save entry; DevelopMS sizes the request's part arrays
    /// from it.
    /// </summary>
    public int m_needPartsNum = 6;              //必要素材のアイコンの最大数
    /// <summary>
    /// Counts owned units whose id matches any MS material, whatever their level; DevelopMS clamps
    /// it to 1 because only one unit is sent.
    /// </summary>
    public int m_needUnitNum;                   //必要ユニット数
    public int m_needCharaNum;                  //必要キャラ数
    public float m_needPartScale = 0.95f;       //必要素材のアイコンの表示サイズ(0.0f〜1.0f)
    public UISprite m_listBGSprite;             //必要素材一覧のBGスプライト

    public GameObject m_titleBoardPrefab;
    private TitleBoard m_titleBoardScript;

    //位置調整変数群
    public Transform m_topRoot;
    public Transform m_centerRoot;
    public Vector3 m_titleBoardPos = new Vector3(0, -162f, 0);      //タイトルの位置
    /// <summary>
    /// Evaluates to -20, which is the title board's y of -162 moved up by 142.
    /// </summary>
    float m_unitInfoPosY = -162f + 142f;                            //ユニット情報の位置
    float m_needPartsSizeX = 288f;                                  //アイコン一個のサイズX
    float m_needPartsSizeY = 136f;                                  //アイコン一個のサイズY
    float m_needPartsOffSetY = -190f;                               //アイコン一個のオフセット値Y
    int m_bgSpriteHeight = 136;                                     //BGスプライトの高さ初期値
    float m_gotoDevelopPosY = 232f;                                 //開発へ進むボタンのオフセット値Y

    //開発フロー用変数群
    float m_currentWaitTime;
    /// <summary>
    /// Delay in seconds, accumulated from Time.deltaTime in Update, before the screen-display
    /// animation is triggered.
    /// </summary>
    public float m_waitTime = 0.1f;
    public float m_fadeDuration = 0.3f;
    bool m_screenAnimePlay;


    /// <summary>
    /// Both selections are static. m_selectBlueprint must be set before this scene starts because
    /// CreateDevelopmentInfo reads it immediately; GotoDevelop writes m_selectUnit, and DevelopMS
    /// and the response read it.
    /// </summary>
    public static s_blueprint_base_param m_selectBlueprint;   //選択されている開発アイテム
    public static s_ms_save_data m_selectUnit;


    /// <summary>
    /// Set when any Parts material is locked in the save data; GotoDevelop refuses to proceed while
    /// it is true.
    /// </summary>
    bool m_lockParts;
    /// <summary>
    /// Reset to true on each build. An MS material clears it when any owned matching unit meets the
    /// level, and a Pilot material sets it again when a matching pilot is below the level, so the
    /// last material processed can flip it. GotoDevelop reads it only when m_needUnitNum is above
    /// zero.
    /// </summary>
    bool m_levelLow;

    /// <summary>
    /// Master entry of the unit that the blueprint produces; it is handed to the results screen,
    /// and its ms_mst_id picks the model to load.
    /// </summary>
    s_ms_base_param m_developmsparam;

    public FreeScaleFukidashi m_fukidashiObj;
    #endregion

    // Use this for initialization
    void Start() {
        // The speech bubble stays hidden until a material icon is pressed.
        m_fukidashiObj.gameObject.SetActive(false);

        //共通ボードのセットアップ
        GameObject tmp = GameObject.Instantiate(m_titleBoardPrefab) as GameObject;
        tmp.transform.parent = m_topRoot;
        tmp.transform.localPosition = m_titleBoardPos;
        tmp.transform.localScale = Vector3.one;
        m_titleBoardScript = tmp.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
        m_titleBoardScript.SetTitle("開発リスト", OnBackButton);

        // While the tutorial flag is below 99, the title board's item button is suspended.
        if (StorageData.tutorialFlag < 99)
        {
            TitleBoard.Ref.ItemButtonSuspend(true);
        }

        //開発情報の作成開始
        CreateDevelopmentInfo();
    }

    // Update is called once per frame
    void Update()
    {
        //表示完了アニメーション関係のフロー
        if (!m_screenAnimePlay)
        {
            // Waits until the accumulated time exceeds m_waitTime, then calls ScreenDisplay
            // exactly once; m_screenAnimePlay stops further calls.
            if (m_currentWaitTime > m_waitTime)
            {
                ScreenSwitchingDirecting.Ref.ScreenDisplay();
                m_screenAnimePlay = true;
            }
            else
            {
                m_currentWaitTime += Time.deltaTime;
            }
        }
    }

    private void OnDestroy()
    {
        Debug.LogWarning("テスト");
    }
    /// <summary>
    /// 開発情報を生成
    /// </summary>
    public void CreateDevelopmentInfo()
    {
        //ユニット詳細表示の生成、
        GameObject unitInfo = GameObject.Instantiate(m_unitInfoPrefab) as GameObject;
        unitInfo.transform.parent = m_centerRoot;
        unitInfo.transform.localScale = Vector3.one;
        unitInfo.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        unitInfo.transform.localPosition = new Vector3(0, m_unitInfoPosY, 0);
        unitInfo.AddComponent<UIDragScrollView>();

        //開発情報にユニット情報を書き込む
        UnitInfo unitInfoScript = unitInfo.GetComponent<UnitInfo>();
        unitInfo.GetComponent<TickerUpdate>().enabled = false;
        // Linear search of the master data; the first entry with the blueprint's ms_mst_id wins.
        // If none matches, nothing is shown and m_developmsparam keeps its earlier value.
        for (int i = 0; i < StorageData.saveData.m_masterDataMsm.Length; i++)
        {
            if (StorageData.saveData.m_masterDataMsm[i].ms_mst_id
                == m_selectBlueprint.ms_mst_id)
            {
                m_developmsparam = StorageData.saveData.m_masterDataMsm[i];
                unitInfoScript.SetParameter(
                    StorageData.saveData.m_masterDataMsm[i],
                    0
                    );
                break;
            }
        }

        //開発情報レベルアップウィンドウを非表示
        unitInfoScript.m_expWindow.SetActive(false);


        //開発に必要なデータの計算
        int columnNum = 0;
        int rowNum = 0;
        m_needUnitNum = 0;
        m_needPartsNum = 0;
        m_needCharaNum = 0;
        m_lockParts = false;
        m_levelLow = true;

        for (int i = 0; i < m_selectBlueprint.material_num; i++)
        {
            // Entries of type None are skipped and take no grid slot, so columnNum counts only
            // shown materials.
            if (m_selectBlueprint.common_type[i]
                != (int)StorageData.GiftType.None)
            {
                //必要アイテムアイコンの生成
                if (columnNum >= 5)
                {
                    columnNum = 0;
                    rowNum++;
                }

                GameObject reqItem = GameObject.Instantiate(m_iconItemPrefab) as GameObject;
                reqItem.transform.parent = m_listgrid.transform;
                reqItem.transform.localScale = Vector3.one;
                reqItem.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
                reqItem.transform.localPosition = new Vector3(
                    (columnNum * 105 + -211)
                    , (rowNum * -96 + -73)
                    , 0
                    );
                UnitIconListItem reqItemUIScript = reqItem.GetComponent<UnitIconListItem>();
                reqItemUIScript.SetIcon(null, false, true, false, false);
                // uniqID is the material index i, not the grid slot; IconPress uses it both to
                // look up the item name and to place the bubble.
                reqItemUIScript.uniqID = i;
                reqItemUIScript.PressCB = IconPress;
                reqItemUIScript.ReleaseCB = IconRelease;

                //UIコンポーネントにタイプと数量を渡す
                string[] labelTextList = new string[1];
                // sv_num becomes the "owned" half of the label; its meaning depends on the
                // material type below.
                int sv_num = 0;
                bool lock_flag = false;
                string level = string.Empty;
                //アイテムタイプによって処理を変える
                switch ((StorageData.GiftType)m_selectBlueprint.common_type[i])
                {
                    case StorageData.GiftType.MS:
                        //アイコンの画像処理
                        reqItemUIScript.LoadThumbnail(
                            m_selectBlueprint.common_mst_id[i],
                            UnitIconListItem.IconType.Unit);

                        //レベル縛りのテキスト
                        if (m_selectBlueprint.material_level[i] > 0)
                        {
                            // level starts empty for each material, so this yields text such as
                            // "Lv.3" only when a level requirement exists.
                            level += "Lv." + m_selectBlueprint.material_level[i];
                        }

                        //個数処理
                        for (int j = 0; j < StorageData.m_msSaveDataList.Count; j++)
                        {
                            if (StorageData.m_msSaveDataList[j].ms_mst_id
                                == m_selectBlueprint.common_mst_id[i])
                            {
                                m_needUnitNum++;
                                if (m_selectBlueprint.material_level[i]
                                    <= StorageData.m_msSaveDataList[j].level)
                                {
                                    sv_num++;
                                    m_levelLow = false;
                                }
                            }
                        }
                        break;
                    case StorageData.GiftType.Pilot:
                        //アイコンの画像処理
                        reqItemUIScript.LoadThumbnail(m_selectBlueprint.common_mst_id[i],
                            UnitIconListItem.IconType.Pilot);

                        //個数処理
                        for (int j = 0; j < StorageData.m_pilotSaveDataList.Count; j++)
                        {
                            if (StorageData.m_pilotSaveDataList[j].pilot_mst_id
                                == m_selectBlueprint.common_mst_id[i]
                                )
                            {
                                //レベル縛りのテキスト
                                if (m_selectBlueprint.material_level[i] > 0)
                                {
                                    level = "Lv." + m_selectBlueprint.material_level[i];
                                }

                                if (m_selectBlueprint.material_level[i]
                                > StorageData.m_pilotSaveDataList[j].level)
                                {
                                    m_levelLow = true;
                                }
                                else
                                {
                                    sv_num++;
                                    m_needCharaNum++;
                                }
                            }
                        }
                        break;
                    case StorageData.GiftType.Parts:
                        s_part_save_data part = StorageData.GetSaveDataDevps(
                            m_selectBlueprint.common_mst_id[i]
                            );
                        // Without a save entry, the part shows 0 owned, is not locked and is not
                        // counted in m_needPartsNum.
                        if (part != null)
                        {
                            sv_num = part.num;
                            if (part.lock_flag == 1)
                            {
                                lock_flag = true;
                            }
                            m_needPartsNum++;
                        }
                        //アイコンの画像処理
                        reqItemUIScript.LoadThumbnail(
                            m_selectBlueprint.common_mst_id[i],
                            UnitIconListItem.IconType.Part);
                        break;
                    case StorageData.GiftType.BluePrint:
                        //アイコンの画像処理
                        reqItemUIScript.LoadThumbnail(
                            m_selectBlueprint.common_mst_id[i],
                            UnitIconListItem.IconType.BluePrint);

                        s_blueprint_save_data saveBluePrint = StorageData.GetSaveDataBluept(
                            m_selectBlueprint.common_mst_id[i]
                            );
                        // For blueprint materials, the owned count is the saved blueprint
                        // quantity.
                        sv_num = saveBluePrint.num;
                        break;
                }
                // The label reads "owned/required", for example "1/3", and is coloured red when
                // the owned count is below the required volume.
                labelTextList[0] = sv_num + "/" + m_selectBlueprint.material_volume[i];
                if (m_selectBlueprint.material_volume[i] > sv_num)
                {
                    reqItemUIScript.InfoLabelColor(Color.red);
                }
                reqItemUIScript.SetInfo(labelTextList);
                reqItemUIScript.SetLock(lock_flag);
                reqItemUIScript.LevelLimit(level);
                if (lock_flag)
                {
                    m_lockParts = true;
                }
                columnNum++;
            }
        }

        //下にある開発ボタンの生成、
        GameObject gotoDevelop = GameObject.Instantiate(m_gotoDevelopPrefab) as GameObject;
        gotoDevelop.transform.parent = m_anchorBottom;
        gotoDevelop.transform.localScale = Vector3.one;
        gotoDevelop.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        gotoDevelop.transform.localPosition = new Vector3(0, m_gotoDevelopPosY, 0);
        GotoDevelop gotoDevelopUI = gotoDevelop.GetComponent<GotoDevelop>();
        gotoDevelopUI.SetDevelopButtonCB(GotoDevelop);
        gotoDevelopUI.SetNeedMoney(m_selectBlueprint.price);
        // The price is drawn in red when it exceeds the player's gold.
        if (m_selectBlueprint.price > StorageData.m_userData.player_data[0].gold)
        {
            gotoDevelopUI.SetNeedMoneyColor(Color.red);
        }
        // The button is suspended if gold is short or StorageData.DevelopPossibleCheck rejects the
        // blueprint; otherwise it is explicitly re-enabled.
        if ((m_selectBlueprint.price > StorageData.m_userData.player_data[0].gold)
            || (!StorageData.DevelopPossibleCheck(m_selectBlueprint.blueprint_mst_id)))
        {
            gotoDevelopUI.SuspendDevelopButton(true);
        }
        else
        {
            gotoDevelopUI.SuspendDevelopButton(false);
        }
    }

    //戻るボタン
    public void OnBackButton()
    {
        // Goes back to the list the player came from; Push runs before ScreenHide so that
        // NextScene can destroy this scene once the hide finishes.
        if (StorageData.m_beforeSceneNo == SceneNo.HaveList)
        {
            SceneManager.Push(SceneNo.HaveList);
        }
        else
        {
            SceneManager.Push(SceneNo.DevelopSelect);
        }

        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    //　開発スタートボタン
    public void GotoDevelop()
    {

        // The checks run in order: a locked part material blocks first, then a too-low unit level
        // (only when a matching unit is owned). Each shows a one-button OK dialog whose callback
        // does nothing.
        if (m_lockParts)
        {
            CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
            dialogSetting.SetMessage(LanguageManager.getText("必要アイテムがロックされています\n開発に使用するにはロックをはずしてください"));
            string[] messageList = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] buttomColors =
                { CommonMessageDialogScript.DialogSetting.ButtonColor.Red };
            EventDelegate.Callback[] eventList =
            {
            delegate
            {
                return;
            }
            };
            dialogSetting.SetButton(1, messageList, buttomColors, eventList);
            CommonMessageDialogScript.Ref.OpenDialog(dialogSetting);
        }
        else if ((m_needUnitNum > 0) && (m_levelLow))
        {
            CommonMessageDialogScript.DialogSetting dialogSetting = new CommonMessageDialogScript.DialogSetting();
            dialogSetting.SetMessage(LanguageManager.getText("開発に必要なユニットのレベルが不足しています"));
            string[] messageList = { "OK" };
            CommonMessageDialogScript.DialogSetting.ButtonColor[] buttomColors =
                { CommonMessageDialogScript.DialogSetting.ButtonColor.Red };
            EventDelegate.Callback[] eventList =
            {
                delegate
                {
                    return;
                }
            };
            dialogSetting.SetButton(1, messageList, buttomColors, eventList);
            CommonMessageDialogScript.Ref.OpenDialog(dialogSetting);
        }
        else
        {
            // Raises tutorial progress to step 40 when it is below that. The callback is empty,
            // and the code below continues at once.
            int tutorialStep = 40;
            if (StorageData.tutorialFlag < tutorialStep)
            {
                StorageData.sendTutorialFlg(
                    tutorialStep,
                    delegate { return; }
                );
            }

            // The results screen returns to the same list that OnBackButton would go to.
            if (StorageData.m_beforeSceneNo == SceneNo.HaveList)
            {
                DevelopmentResults.m_returnSceneNo = SceneNo.HaveList;
            }
            else
            {
                DevelopmentResults.m_returnSceneNo = SceneNo.DevelopSelect;
            }

            // Cleared so that an earlier selection is not reused; below it is set only from units
            // that meet the level requirement.
            m_selectUnit = null;

            //開発に使用するのはひとつのユニットに限定
            for (int i = 0; i < m_selectBlueprint.material_num; i++)
            {
                if ((StorageData.GiftType)m_selectBlueprint.common_type[i]
                    != StorageData.GiftType.MS)
                {
                    continue;
                }

                int reqUnitId = m_selectBlueprint.common_mst_id[i];
                List<s_ms_save_data> reqUnitSaveData = new List<s_ms_save_data>();
                List<s_ms_save_data> msDatas = StorageData.GetSaveDataListMsm(reqUnitId);

                if (msDatas != null)
                {
                    for (int j = 0; j < msDatas.Count; j++)
                    {
                        //要求レベルを満たしていないならcontinue
                        if ((m_selectBlueprint.material_level[i] > 0) && (msDatas[j].level <
                        m_selectBlueprint.material_level[i]))
                        {
                            continue;
                        }

                        // The first qualifying unit becomes the default choice, and the
                        // single-candidate branch depends on it.
                        if (m_selectUnit == null)
                        {
                            m_selectUnit = msDatas[j];
                        }
                        reqUnitSaveData.Add(msDatas[j]);
                    }

                    //素材となるユニットが選択対象が複数ならユニット選択処理へ
                    if (reqUnitSaveData.Count > 1)
                    {
                        SelectListTypeB.SetUpStatusList();
                        // Iterates backwards so that RemoveAt does not shift entries that have not
                        // been visited yet.
                        for (int j = SelectListTypeB.unitStatusList.Count - 1; j >= 0; j--)
                        {
                            bool sameFlg = false;
                            foreach (var k in reqUnitSaveData)
                            {
                                if (k.user_ms_id == SelectListTypeB.unitStatusList[j].m_saveData.user_ms_id)
                                {
                                    sameFlg = true;
                                    break;
                                }
                            }
                            if (sameFlg == false)
                            {
                                SelectListTypeB.unitStatusList.RemoveAt(j);
                            }
                        }
                        CommonItemSelector.Open(
                            SelectListTypeB.SelectType.Unit,
                            SceneNo.UnitDevelopmentConf,
                            "ユニット選択",
                            true,
                            delegate
                            {
                                // On selection, a locked unit only shows a dialog and keeps the
                                // selector state. Otherwise the choice replaces the default and
                                // the screen hides into DevelopMS.
                                var sv = SelectListTypeB.GetSelectUnitInfo();
                                if (sv.m_saveData.lock_flag == 1)
                                {
                                    CommonMessageDialogScript.Ref.OpenDialog(
                                        LanguageManager.getText("ユニットがロックされています"), "OK", true); ;
                                }
                                else
                                {
                                    m_selectUnit = sv.m_saveData;
                                    ScreenSwitchingDirecting.Ref.ScreenHide(DevelopMS);
                                }
                            },
                            delegate
                            {
                                // Cancelling reloads this scene, which rebuilds the material info
                                // from scratch.
                                ScreenSwitch.GotoScene(SceneNo.UnitDevelopmentConf, string.Empty);
                            }
                            , 0,
                            "ID順",
                            "必要ユニットの候補が複数あります\nいずれか１体を選択してください"
                        );
                    }
                    else if (reqUnitSaveData.Count == 1)
                    {
                        // With exactly one candidate, the default chosen above is used: a locked
                        // unit is refused, and otherwise the player confirms with the unit's icon
                        // shown.
                        if (m_selectUnit.lock_flag == 1)
                        {
                            CommonMessageDialogScript.Ref.OpenDialog(
                                LanguageManager.getText("必要ユニットがロックされています"), "OK", true);
                        }
                        else
                        {
                            CommonMessageDialogScript.Ref.OpenDialogWithUnitIcon(
                                LanguageManager.getText("必要アイテムにユニットが含まれています\n開発してよろしいですか？"),
                                m_selectUnit.user_ms_id,
                                delegate
                                {
                                    ScreenSwitchingDirecting.Ref.ScreenHide(DevelopMS);
                                },
                                delegate
                                {
                                    return;
                                }
                                , "OK", "CANCEL"
                            );
                        }
                    }
                    // When no owned unit meets the level, neither branch runs and the method ends
                    // without a dialog.
                    return;
                }
            }
            // Reached when the blueprint has no MS material or every one of them returned a null
            // list, so development proceeds directly.
            ScreenSwitchingDirecting.Ref.ScreenHide(DevelopMS);
        }
    }
    /// <summary>
    /// 開発リクエスト送信
    /// </summary>
    private void DevelopMS()
    {
        develop_ms_Q param = new develop_ms_Q();

        //アイテムなどを情報から変数に格納
        param.blueprint_mst_id = m_selectBlueprint.blueprint_mst_id;
        // part_num is the count of Parts materials with save entries from CreateDevelopmentInfo;
        // the part arrays below are sized from it.
        param.part_num = (byte)m_needPartsNum;
        // Only one unit is ever spent, so any positive count becomes 1 and that id comes from
        // m_selectUnit. This overwrites the field itself.
        if (m_needUnitNum > 0)
        {
            m_needUnitNum = 1;
        }
        param.ms_num = (byte)m_needUnitNum;
        param.material_user_ms_id = new string[m_needUnitNum];
        if (m_needUnitNum > 0)
        {
            param.material_user_ms_id[0] = m_selectUnit.user_ms_id;
        }
        param.material_part_mst_id = new int[m_needPartsNum];
        for (int i = 0; i < param.material_part_mst_id.Length; i++)
        {
            param.material_part_mst_id[i] = 0;
        }
        param.material_part_volume = new short[(int)param.part_num];
        for (int i = 0; i < param.material_part_volume.Length; i++)
        {
            param.material_part_volume[i] = 0;
        }
        int UnitCount = 0;
        int partCount = 0;
        // Walks the materials in order and fills part slot partCount with each Parts material's id
        // and volume. MS entries are only counted, and other types add nothing.
        for (int i = 0; i < m_selectBlueprint.material_num; i++)
        {
            switch ((StorageData.GiftType)m_selectBlueprint.common_type[i])
            {
                case StorageData.GiftType.None:
                    //通らない
                    break;
                case StorageData.GiftType.MS:
                    UnitCount++;
                    break;
                case StorageData.GiftType.Parts:
                    param.material_part_mst_id[partCount] =
                        m_selectBlueprint.common_mst_id[i];
                    param.material_part_volume[partCount] =
                        (short)m_selectBlueprint.material_volume[i];
                    partCount++;
                    break;
            }
        }
        param.gold = m_selectBlueprint.price;

        ////コールバック渡して接続。
        GssSiteServer.ConnectWithTicket<develop_ms_R>(param, DevelopMSResponse);
    }

    //レスポンス
    private void DevelopMSResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        GssSiteSystem.GameConnectError error = cR._error;
        // Only a NONE error is handled; any other error leaves everything as it was and does
        // nothing here.
        switch (error)
        {
            case GssSiteSystem.GameConnectError.NONE:
                develop_ms_R receive = (develop_ms_R)cR;

                //投入したアイテム・お金をデータに反映
                StorageData.m_msSaveDataList.AddRange(receive.ms_data);
                StorageData.m_userData.player_data[0].gold = receive.balance;
                StorageData.SetNewMissionInfo(receive.release_mission_num, ref receive.release_mission_ids);

                //設計図を削除
                s_blueprint_save_data tmpBluept = StorageData.GetSaveDataBluept(m_selectBlueprint.blueprint_mst_id);
                // One copy of the blueprint is used up, and the blueprint is flagged as developed
                // before it is stored back.
                tmpBluept.num--;
                tmpBluept.develop_flag = 1;
                StorageData.UpdataSaveDataDevps(tmpBluept);

                //パーツを削除
                for (int i = 0; i < m_selectBlueprint.material_num; i++)
                {
                    if ((StorageData.GiftType)m_selectBlueprint.common_type[i] !=
                        StorageData.GiftType.Parts)
                    {
                        continue;
                    }
                    StorageData.DeleteSaveDataPart(
                        m_selectBlueprint.common_mst_id[i],
                        m_selectBlueprint.material_volume[i]
                        );
                }

                //ユニットを削除
                if (m_selectUnit != null)
                {
                    StorageData.DeleteSaveDataMsm(m_selectUnit.user_ms_id);
                }

                //生成結果画面のパラメータセット
                DevelopmentResults.m_developmsparam = m_developmsparam;
                DevelopmentResults.m_openMissionIds = receive.release_mission_ids;

                //開発素材格納配列
                int[] currentAmounts = new int[m_selectBlueprint.common_mst_id.Length];
                int loadAmountIndex = 0;

                //リザルト画面で表示するユニットのテクスチャを読み込む
                bool[] isAmountNull = new bool[m_selectBlueprint.common_mst_id.Length];  //素材毎の必要分ロード完了テーブル
                for (int i = 0; i < isAmountNull.Length; i++)
                {
                    isAmountNull[i] = false;
                }
                int loadCount = 0;
                // Queues up to 20 texture loads round-robin over the materials, one load per
                // visit, marking a material done once its volume is reached or its type is neither
                // Parts nor MS. The loop ends when every entry is done. For example, Parts with
                // volume 3 and MS with volume 1 load part, unit, part, then mark the unit done,
                // load part, mark the part done, and exit after 4 loads.
                while (loadCount < 20)
                {
                    int nullCount_ = 0;
                    for (int i = 0; i < isAmountNull.Length; i++)
                    {
                        if (isAmountNull[i])
                        {
                            nullCount_++;
                        }
                    }
                    if (nullCount_ >= m_selectBlueprint.common_mst_id.Length)
                    {
                        //全テクスチャ読み込み完了
                        break;
                    }
                    else
                    {
                        //必要ロード素材の追加
                        if (currentAmounts[loadAmountIndex] >= m_selectBlueprint.material_volume[loadAmountIndex])
                        {
                            isAmountNull[loadAmountIndex] = true;   //ロード数上限に達している場合はロード処理をスキップ
                            loadAmountIndex++;
                            if (loadAmountIndex >= m_selectBlueprint.common_mst_id.Length)
                            {
                                loadAmountIndex = 0;
                            }
                        }
                        else
                        {
                            switch ((StorageData.GiftType)m_selectBlueprint.common_type[loadAmountIndex])
                            {
                                case StorageData.GiftType.Parts:
                                    //リソースとテクスチャ読み込み開始
                                    DevelopmentDirecting.LoadPartsTexture(m_selectBlueprint.common_mst_id[loadAmountIndex]);
                                    break;
                                case StorageData.GiftType.MS:
                                    //リソースとテクスチャ読み込み開始
                                    DevelopmentDirecting.LoadUnitTexture(m_selectBlueprint.common_mst_id[loadAmountIndex]);
                                    break;
                                default:
                                    isAmountNull[loadAmountIndex] = true;
                                    loadAmountIndex++;
                                    if (loadAmountIndex >= m_selectBlueprint.common_mst_id.Length)
                                    {
                                        loadAmountIndex = 0;
                                    }
                                    // This continue applies to the while loop, so an entry of
                                    // another type only advances the index.
                                    continue;
                            }
                            currentAmounts[loadAmountIndex]++;  //ロード数の記録
                            loadCount++;                        //総ロード数の記録
                            loadAmountIndex++;
                            if (loadAmountIndex >= m_selectBlueprint.common_mst_id.Length)
                            {
                                loadAmountIndex = 0;
                            }
                        }
                    }
                }

                //生成物のテクスチャ読み込み
                DevelopmentDirecting.LoadModel(m_developmsparam.ms_mst_id);

                // The next tutorial step is 45, or 99 once m_missionZeroClear is set.
                int nextTutorialStep = 45;
                if (StorageData.m_missionZeroClear)
                {
                    nextTutorialStep = 99;
                }
                //開発チュートリアルか更新
                if (StorageData.tutorialFlag < nextTutorialStep)
                {
                    DevelopmentResults.m_tutorial = true;
                    StorageData.tutorialFlag = nextTutorialStep;
                    StorageData.SaveApp();
                    StorageData.CheckTeam(
                        delegate
                        {
                            StorageData.ConnectTutorialUpdate(
                                delegate
                                {
                                    ScreenSwitch.GotoSceneSwitchAndFadeout(SceneNo.DevelopmentDirecting, false);
                                }
                            );
                        }
                    );
                }
                else
                {
                    DevelopmentResults.m_tutorial = false;
                    // Outside the tutorial, the team is checked with automatic wing setup before
                    // switching to the directing scene.
                    StorageData.CheckTeamAutoWingSet(
                        delegate
                        {
                            ScreenSwitch.GotoSceneSwitchAndFadeout(SceneNo.DevelopmentDirecting, false);
                        }
                    );
                }
                break;
            default:
                break;
        }
    }

    //必要素材に対するコールバック
    private void IconPress(int uniqID)
    {
        // Mirrors the grid formula using the material index: uniqID 7 gives id 2 and y 1, which
        // places the bubble at (-1, -169).
        int id = uniqID;
        int y = 0;
        if (uniqID >= 5)
        {
            id = id - 5;
            y++;
        }
        string[] fukidashiText = StorageData.GetItemName(
            (int)m_selectBlueprint.common_type[uniqID],
            m_selectBlueprint.common_mst_id[uniqID],
            1
            );
        m_fukidashiObj.gameObject.SetActive(true);
        m_fukidashiObj.transform.localPosition = new Vector3(
            (id * 105) - 211,
            (y * -96) - 73,
            0
            );
        // GetItemName is called with count 1, and only its first string is shown in the bubble.
        m_fukidashiObj.SetText(fukidashiText[0]);
    }
    private void IconRelease(int uniqID)
    {
        m_fukidashiObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Used as the ScreenHide callback so that the current scene is destroyed only after the hide
    /// effect.
    /// </summary>
    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }
}
