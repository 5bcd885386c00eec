/*
 * Sets up the home screen once, when Unity starts the MyPage component. It builds the title board,
 * picks the three sortie members, creates the raid buttons hidden and makes two arrow buttons,
 * then branches on m_myPageMode. The new-layout branch turns on the 3D map, moves its objects onto
 * the Map layer and labels the 3D buttons. It also builds packed team icons with HP gauges read
 * from StorageData. The normal branch only swaps which tabs, arrows and camera are shown. Shared
 * state comes from StorageData, CsvbManager and SceneManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CriWare;
using GssSiteSystem.GameConnectProt;
using SmartBeat;
using GssSiteSystem.GameConnect;

public partial class MyPage : MonoBehaviour
{
    /// <summary>
    /// 定数：3Dボタンがタッチされた際に、拡大縮小する倍率
    /// </summary>
    private float m_buttunTwScaleRate = 0.9f;
    /// <summary>
    /// 定数：3Dボタンが拡大縮小するのにかかる時間
    /// </summary>
    private float m_buttunTwDuration = 0.1f;
    /// <summary>
    /// 3D表示時のスケール
    /// </summary>
    private float m_scale = 360.0f;
    /// <summary>
    /// 選択した3Dボタン
    /// </summary>
    private int m_select3DModelIndex = -1;

    /// <summary>
    /// Runs once, before the component's first Update. progressDict is replaced with an empty
    /// dictionary, so entries added earlier are dropped. m_memberInfo must hold three entries
    /// before the new-layout loop reads slots 0 to 2.
    /// </summary>
    void Start()
    {
        // Passes false to the terminal sleep setting while this screen is open.
        AppMainScript.SetTerminalSleepConf(false);
        //プログレス状態の初期化
        progressDict = new Dictionary<MyPage.Progress, MyPage.Callback>();
        //固有カメラ横方向移動の閲覧が不可を維持
        m_touchMoveCamera.CameraMoveEnable = false;
        // A counter of 0 means no post-tutorial home visit has been counted yet, so the default
        // camera position is kept.
        if (StorageData.m_myPageCounter != 0)
        {
            //マイページへ遷移するたびに、左右移動の座標を記憶してあげる
            m_3dScrollCamera.transform.localPosition = new Vector3(m_3dScrollPos, m_3dScrollCamera.transform.localPosition.y, m_3dScrollCamera.transform.localPosition.z);
        }
        //クイックバー情報の更新
        FastUserInformation.Ref.InfoUpdating(StorageData.m_userData.player_data[0]);

        // キャラフリック用
        m_flickCheck.FlickCB = OnFlick;

        // The flick area may lack an OnPressEvent, and the gauge flag is set only when one is
        // found.
        OnPressEvent press = m_flickCheck.GetComponent<OnPressEvent>();
        if (press != null)
        {
            press.m_gaugeCreate = true;
        }

        // Both lists start empty, and nothing in Start adds to them.
        m_modelObj = new List<GameObject>();
        m_uiCharaSet = new List<UICharaSet>();

        GameObject titleBoard = GameObject.Instantiate(m_titleBoardPrefab) as GameObject;
        // Assigning transform.parent keeps the world transform, so the local position and scale
        // are set afterwards to place the board in the root's own space.
        titleBoard.transform.parent = m_titleBoardRoot.transform;
        titleBoard.transform.localPosition = m_titleBoardPos;
        titleBoard.transform.localScale = Vector3.one;
        m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Home);
        m_titleBoardScript.SetTitle("ホーム", null);


        SceneNo startSceneNo = SceneManager.Ref.m_startSceneNo;

        // Invalid means the app started directly in this scene, so the CSV data is loaded here.
        // Update waits for CsvbManager.UnitParam before building models.
        if(startSceneNo == SceneNo.Invalid)
        {
            //編集画面遷移などからの起動の場合
            CsvbManager.SetupOnMemory();
        }
        // テストデータでメンバー取得
        if (AppMainScript.isAlphaVersion)
        {
            //テストで30の大男3機
            m_memberInfo = new StorageData.MemberInfo[3];
            // Only m_msmId and m_enable are overridden. Everything else, including m_user_ms_Id,
            // comes from BattleMember for that slot, so the custom-parts check and the HP gauge
            // still read real save data.
            m_memberInfo[0] = StorageData.BattleMember(0);
            m_memberInfo[0].m_msmId = 4;
            m_memberInfo[0].m_enable = true;
            m_memberInfo[1] = StorageData.BattleMember(1);
            m_memberInfo[1].m_msmId = 47;
            m_memberInfo[1].m_enable = true;
            m_memberInfo[2] = StorageData.BattleMember(2);
            m_memberInfo[2].m_msmId = 254;
            m_memberInfo[2].m_enable = true;
        }
        else
        {
            // The returned array is used as it is, and the new-layout loop reads entries 0 to 2
            // from it.
            m_memberInfo = StorageData.BattleMember();
        }

        // The old-layout raid button is created hidden. SetBadge decides whether it is shown.
        m_raidBossObj = GameObject.Instantiate(m_raidBossButton) as GameObject;
        // Uses the same order as the title board: parent first, then local position and scale.
        m_raidBossObj.transform.parent = m_topRoot;
        m_raidBossObj.transform.localPosition = m_bossButtonPos;
        m_raidBossObj.transform.localScale = Vector3.one;
        m_raidBossObj.SetActive(false);

        // The new-layout raid button also starts hidden here.
        m_raidBossMyPageButton.SetActive(false);

        // Starts the first arrow animation about one second after the screen opens.
        m_arrowAnimeCountStart = true;

        //バナー用矢印の初期化（プレハブが無駄に多い？あったほうがよいのか、、、）
        {
            GameObject obj = GameObject.Instantiate(m_arrowButtonPrefab) as GameObject;
            obj.transform.parent = m_arrowRoot.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            m_bannerArrowButton = obj.GetComponent<ArrowButton>();

            Vector3[] vecs = new Vector3[2];
            Vector2[] sizes = new Vector2[2];
            ArrowButton.CallBack[] dels = new ArrowButton.CallBack[2];

            // Positions are copied from the two existing banner arrows, so m_bannerArrow needs at
            // least two entries.
            vecs[0] = m_bannerArrow[0].transform.localPosition;
            vecs[1] = m_bannerArrow[1].transform.localPosition;
            // Tap areas are 57×76 for the banner arrows and 73×62 for the model arrows. Slot 0 is
            // previous and slot 1 is next.
            sizes[0] = new Vector2(57, 76);
            sizes[1] = new Vector2(57, 76);
            dels[0] = BannerArrowPrevious;
            // The banner arrow button is given the scroll view, and the model arrow button is not.
            dels[1] = BannerArrowNext;
            m_bannerArrowButton.ButtonSetting(m_bannerArrow, vecs, sizes, dels, m_scrollView);
        }
        //交換所アイコン取得
        AssetBundleTexture.StartLoadOutGameHomeIcon(StorageData.OutGameHomeIconType.exchange, m_exchangePlaceIcon);

        ////モデル用矢印の初期化（プレハブが無駄に多い？あったほうがよいのか、、、）
        {
            GameObject obj = GameObject.Instantiate(m_arrowButtonPrefab) as GameObject;
            // Parenting to the arrow tweens' parent puts the button in the same local space as the
            // positions copied below.
            obj.transform.parent = m_arrowTween[0].transform.parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            m_modelArrowButton = obj.GetComponent<ArrowButton>();

            Vector3[] vecs = new Vector3[2];
            Vector2[] sizes = new Vector2[2];
            ArrowButton.CallBack[] dels = new ArrowButton.CallBack[2];
            GameObject[] gameObjects = new GameObject[2];
            vecs[0] = m_arrowTween[0].transform.localPosition;
            vecs[1] = m_arrowTween[1].transform.localPosition;
            sizes[0] = new Vector2(73, 62);
            sizes[1] = new Vector2(73, 62);
            dels[0] = ModelArrowPrevious;
            dels[1] = ModelArrowNext;
            // The tween objects themselves are passed in as the arrows the button drives.
            gameObjects[0] = m_arrowTween[0].gameObject;
            gameObjects[1] = m_arrowTween[1].gameObject;
            m_modelArrowButton.ButtonSetting(gameObjects, vecs, sizes, dels);
        }
        //ニューレイアウト3DマイページのGUI設定
        if (m_myPageMode == MyPageMode.NewLayout)
        {
            //３Dボタン表示
            m_3dDragScrollObj.SetActive(true);
            //上タブタイトル表示
            foreach (GameObject obj in m_3DMyPageTopButton)
                obj.SetActive(true);
            //カメラ移動矢印表示
            m_3dMapArrowRoot[0].SetActive(true);
            m_3dMapArrowRoot[1].SetActive(true);


            //通常マイページのＧＵＩを非表示(ニューレイアウト用へBGM再生を引き継いだ設定)
            m_msObjectRoot.SetActive(false);
            // Only root 1 is hidden here, and root 0 is left as it was.
            m_myPageRootObj[1].SetActive(false);
            m_titleBoardScript.gameObject.SetActive(false);


            //BG画像非表示
            ResidentUIManager.Ref.BackgroundActiveSwitch(false);
            // The 3D camera root is activated before its children are gathered.
            // GetComponentsInChildren without includeInactive skips inactive objects, so only the
            // active ones, the root included, move to the Map layer.
            m_3dCameraObj.SetActive(true);


            //ニューレイアウト3Dマイページのためのレイヤー設定をcsv参照式で前へ表示の仕様がなくなったので再レイヤー化変更に変わりました
            m_3dObjTransList = m_3dCameraObj.GetComponentsInChildren<Transform>();
            foreach (Transform obj in m_3dObjTransList)
            {
                obj.gameObject.layer = LayerMask.NameToLayer("Map");
            }
            //ニューレイアウト3Dマイページの3Dボタン配置
            m_twScale3DButton = new TweenScale[m_button3DIconObj.Length];
            // Both arrays match m_button3DIconObj in length. m_buttonText and m_buttonTextPos are
            // read at the same index, so they must be at least as long.
            m_default3DModelScale = new Vector3[m_button3DIconObj.Length];
            for (int i = 0; i < m_button3DIconObj.Length; i++)
            {
                m_twScale3DButton[i] = m_button3DIconObj[i].GetComponent<TweenScale>();
                // Each button's scale is recorded as it stands at Start, before any touch scaling.
                m_default3DModelScale[i] = m_button3DIconObj[i].transform.localScale;
                // Each label becomes a key in m_button3DIconList, so a duplicate label throws on
                // Add.
                Set3DIconLabel(m_button3DIconObj[i], m_buttonText[i], m_buttonTextPos[i]);
            }

            // Hides the normal-layout top tabs, which the else branch shows.
            for (int i = 0; i < m_topButtonList.Length; i++)
            {
                m_topButtonList[i].SetActive(false);
            }
            //ニューレイアウト3DマイページのチームIcon表示
            m_teamNamePanel.transform.localPosition = new Vector3(75, -115, 0);
            m_teamNamePanel.SetActive(true);


            // Slots with no unit keep a null gauge.
            m_teamIconGauge = new UIProgressBar[3];
            int targetIndex = 0;
            // Icons are packed left to right with no gaps: x = 40, 150, 260 for the occupied
            // slots, while m_teamIconGauge keeps the original slot index.
            for(int i = 0; i< 3; i++)
            {
                // A member whose m_msmId is 0 gets no icon and does not advance targetIndex. With
                // units in slots 0 and 2, the icons land at x 40 and 150, and m_teamIconGauge[1]
                // stays null.
                if(m_memberInfo[i].m_msmId != 0)
                {
                    GameObject obj = GameObject.Instantiate(m_teamIconPrefab) as GameObject;
                    obj.transform.parent = m_teamIconRoot;
                    obj.transform.localPosition = new Vector3(targetIndex * 110 + 40,0,0);
                    obj.transform.localScale = Vector3.one;

                    //ユニットアイコン見ために関しての設定
                    UnitIconListItem unitIcon = obj.GetComponent<UnitIconListItem>();
                    // Whether the customize mark shows depends on whether the unit's save entry
                    // has custom parts equipped.
                    unitIcon.SetIcon(null, false, true, false, CustomPartsCommon.isCustomPertsEquipment(StorageData.GetSaveDataMsm(m_memberInfo[i].m_user_ms_Id)));
                    unitIcon.HideInfo();
                    unitIcon.LoadThumbnail(m_memberInfo[i].m_msmId);
                    // uniqID is the slot index i, not the packed position, so the click and
                    // long-press handlers receive the slot.
                    unitIcon.uniqID = i;
                    unitIcon.itemSelectCB = OnUnitIconButton_Click;
                    unitIcon.LongPressCB = OnUnitIconButton;
                    unitIcon.ButtonSuspend(true,false);
                    Transform specialEffect = unitIcon.transform.FindChild("SpecialEffect");
                    specialEffect.localPosition = new Vector3(-48, -35, 0);//乱調対策、[ユニットアイコン中央化]が入ったら消す


                    //HPゲージの設定
                    GssSiteSystem.GameConnectProt.s_ms_save_data saveData = StorageData.GetSaveDataMsm(StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[i]);

                    // The gauge is a child of the icon, so it follows the icon's packed position.
                    GameObject hpObj = GameObject.Instantiate(m_hpGaugePrefab) as GameObject;
                    hpObj.transform.parent = obj.transform;
                    hpObj.transform.localPosition = new Vector3(0,-40f,0);
                    hpObj.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                    m_teamIconGauge[i] = hpObj.GetComponent<UIProgressBar>();
                    //HPを記憶しているように見えたので、[HPゲージの見栄え変更]が入ったら、接続する
                    int nowHp = StorageData.GetNowMsmHp(saveData.user_ms_id);
                    // Both operands are cast to float because integer division would give 0 for
                    // any HP below the maximum; 1800 over 2400 gives 0.75.
                    m_teamIconGauge[i].value = (float)nowHp / (float)saveData.max_hp;

                    //ユニットアイコン修正のため。,[ユニットアイコン見ため』が入ったら、消す
                    unitIcon.m_customizeIcon.transform.localPosition = new Vector3(-35, -2, 0);
                     
                    // Advances only for filled slots, which keeps the icons contiguous.
                    targetIndex+=1;
                }
            }

            // バナーボタンを有効にする
            m_bannerRootObj.SetActive(true);

            //レベルが低い時はボタンを表示し、高くなったら非表示にする
            if (StorageData.m_userData.player_data[0].user_level > CsvbManager.ActionConstData[309].m_valueI)
            {
                // The threshold is row 309 of ActionConstData. If that row holds 10, level 10
                // still shows the button and level 11 hides it.
                m_beginnerButton.SetActive(false);
            }
            else
            {
                m_beginnerButton.SetActive(true);
            }
        }
        //ここは通常レイアウト
        else
        {
            //3Dボタン無効化
            m_3dDragScrollObj.SetActive(false);
            //上タブタイトル非表示
            foreach (GameObject obj in m_3DMyPageTopButton)
                obj.SetActive(false);
            //上タブ表示
            foreach (GameObject obj in m_topButtonList)
                obj.SetActive(true);

            // This branch leaves the banner root and the beginner button as they are; only the
            // new-layout branch sets them.
            m_3dMapArrowRoot[0].SetActive(false);
            m_3dMapArrowRoot[1].SetActive(false);
            m_3dCameraObj.SetActive(false);
        }

        //情報ウィンドウを非アクティブ
        m_newRayoutUnitInfoRoot.gameObject.SetActive(false);
    }
    
    

}
