/*
 * Holds the NewLayout half of MyPage. It creates labelled 3D icon buttons, registers them in
 * m_button3DIconList by label, and sends a clicked label either to a scene push or to an in-page
 * action. It also opens the item dialog, first reloading save data when GiftBox asks for it. It
 * runs the slide-in unit detail panel and provides the URL-scheme and drag-scroll hooks. Scene
 * changes started here end in CurrentDestroy after the hide transition, which leaves teardown to a
 * live TeamOrganization or GiftBox when one exists. The label strings are the shared key between
 * Set3DIconLabel, Select3DButton, the badge code and banner type 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using UnityEngine;
using CriWare;
using GssSiteSystem.GameConnectProt;
using SmartBeat;
using GssSiteSystem.GameConnect;

public partial class MyPage : MonoBehaviour
{

    #region Button3DIcon生成関連関数
    /// <summary>
    ///ボタンの３Ｄオブジェクトを生成する
    /// </summary>
    /// <param name="target"></param>
    /// <param name="text">ボタンのテキスト</param>
    /// <param name="textpos">ボタンのテキスト位置の調整</param>
    private void Set3DIconLabel(GameObject target, string text, Vector3 textpos)
    {
        // The parent is set before the local reset, because reparenting keeps the world transform.
        GameObject obj = GameObject.Instantiate(m_button3DIconPrefab) as GameObject;
        obj.transform.parent = m_anchorCenter.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;
        bool isBadge = false;
        int badgeNum = -1;
        bool isRight = true;
        Vector3 pos = textpos;
        // Present icons get a badge with the current gift count, クエスト puts its label on the left,
        // and every other label starts without a badge.
        switch (text)
        {
            //右に表示
            case "プレゼント":
            case "プレゼントBOX":
                isBadge = true;
                badgeNum = m_giftBoxNum;
                break;
                    //右に表示
            case "アイテム":
            case "ショップ":
            case "チーム編成":
            case "ガシャ":
                isBadge = false;
                 badgeNum = -1;
                break;
            //左に表示
            case "クエスト":
                isRight = false;
                break;

            default:
                isBadge = false;
                badgeNum = -1;
                break;
        }
        // Created by the first icon.
        if (m_button3DIconList == null)
        {
            m_button3DIconList = new Dictionary<string, Button3DIcon>();
        }
        Button3DIcon icon = obj.GetComponent<Button3DIcon>();
        icon.SetText(text, target /*実体*/, m_3dCamera  /*対象のカメラタッチ&UIWidget管理用カメラ*/, isBadge, badgeNum, pos, isRight);
       
        // Dictionary.Add throws on a label that is already present, so each label can be created
        // only once.
        m_button3DIconList.Add(text, icon);
    }
    #endregion

    #region 3Dボタンの判定処理
    /// <summary>
    /// 拡大縮小終了後、画面遷移以外の場合に戻るための処理を登録から呼び出される処理
    /// </summary>
    /// <param name="text"></param>
    private void Select3DButton(string text)
    {
        // Labels that push a scene leave sceneSwitching true and hide the screen into
        // CurrentDestroy; in-page actions clear it. A label with no case also leaves it true and
        // hides the screen without pushing a scene.
        bool sceneSwitching = true;
        switch (text)
        {
            //team編集
            case "チーム編成":
                SceneManager.Push(SceneNo.TeamOrganization);
                break;
            //カスタマイズ
            case "カスタマイズ":
                // Customize is told to come back to the current scene.
                CustomizeScene.m_backSceneNo = SceneManager.currentSceneNo;
                SceneManager.Push(SceneNo.Customize);
                break;

            //ユニット開発
            case "開発":
                SceneManager.Push(SceneNo.DevelopSelect);
                break;
            //ユニット強化
            case "強化":
                EnhanceBaseList.m_backSceneNo = SceneNo.MyPage;
                SceneManager.Push(SceneNo.EnhanceBaseList);
                break;
            //ユニット売却
            case "売却":
                SceneManager.Push(SceneNo.SellList);
                break;
            //所持リスト
            case "リスト":
                SceneManager.Push(SceneNo.HaveList);
                break;
            //クエスト
            case "クエスト":
                // Quest selection is set to open at its top.
                QuestSelection.SetStartToTop();
                SceneManager.Push(SceneNo.QuestSelection);
                break;
            //今は、[WebView内にガシャページも実装]してるので、ガシャとは分けました、Web側でガシャの状態確認が入ればまとめる
            case "プレゼント":
            case "プレゼントBOX":
                SceneManager.Push(SceneNo.GiftBox);
                break;
            //アイテム
            case "アイテム":
                OnItemButton();
                sceneSwitching = false;
                break;
            //ショップ
            case "ショップ":
                ResidentUIManager.Ref.CallShopMenu();
                sceneSwitching = false;
                break;
            //お知らせ
            case "お知らせ":
                OnNoticeButton();
                sceneSwitching = false;
                break;
            //実績
            case "実績確認":
                OnAchievements();
                sceneSwitching = false;
                break;
            //ハロコイン購入
            case "ハロコイン購入":
                SceneManager.Push(SceneNo.BuyHaroCoin);
                break;
            //ガシャ
            case "ガシャ":
                GashaOpen();
                sceneSwitching = false;
                break;
            //アイテム購入
            case "アイテム購入":
                BuyItemOpen();
                sceneSwitching = false;
                break;
            //フレンド
            case "フレンド":
                SceneManager.Push(SceneNo.FriendList);
                break;
            //資源衛星
            case "資源衛星":
                 // Recognised, but no action is taken.
                 sceneSwitching = false;
                break;
        }
        if (sceneSwitching)
            ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
    }
    #endregion

    #region ガシャを開く
    /// <summary>
    /// 　ガシャを開く
    /// </summary>
    private void GashaOpen()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        // Same URL building as the other web pages, pointed at the gasha page.
        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/gasha/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }
    /// <summary>
    /// 　ショップを開く
    /// </summary>
    private void BuyItemOpen()
    {
        GssSiteSystem.GameConnectUrlmake mPelderixConnectURL = new GssSiteSystem.GameConnectUrlmake();

        string openURL = mPelderixConnectURL.makeURI(GssSiteServer.WebviewUrlHead("/wv/shop/index.php/"), StorageData.MyUserId, StorageData.MyUserAuthKey);

        WebviewDispOn(openURL);

        mPelderixConnectURL = null;
    }
    #endregion


    #region obsolete old
    #region アイテムダイアログを開くための公開関数
    /// <summary>
    /// アイテムダイアログを開く
    /// GiftBoxもあるため、GiftBoxとのDBを同期したのちに開く
    /// </summary>
    public void OnItemButton()
    {
        // When a GiftBox exists and reports SaveDataUpdate, the save data is reloaded first and
        // the dialog opens in LoadSaveDataResponse; otherwise it opens at once.
        if (GiftBox.Ref != null)
        {
            if (GiftBox.Ref.SaveDataUpdate == true)
            {
                //リクエスト作成
                load_save_data_Q reqData = new load_save_data_Q();

                //サーバーにリクエスト送信
                GssSiteServer.Connect<load_save_data_R>(reqData, LoadSaveDataResponse);
            }
            else
            {
                OpenItemDiaLog();
            }
        }
        else
        {
            OpenItemDiaLog();
        }
    }

    /// <summary>
    /// アイテムダイアログを開く
    /// </summary>
    private void OpenItemDiaLog()
    {
        m_teamRepairDialog = GameObject.Instantiate(m_teamRepairDialogPrefab) as GameObject;
        // Parented to the current scene object; its close callback destroys the dialog.
        m_teamRepairDialog.transform.parent = SceneManager.currentSceneObject.transform;
        m_teamRepairDialog.transform.localPosition = Vector3.zero;
        m_teamRepairDialog.transform.localScale = Vector3.one;
        TeamRepair.Ref.m_closeCB = delegate()
        {
            GameObject.Destroy(m_teamRepairDialog);
        };
    }
    /// <summary>
    /// セーブデータ更新のレスポンス処理
    /// </summary>
    /// <param name="cR"></param>
    void LoadSaveDataResponse(GssProtocolBase cR)
    {
        //エラーチェック
        GssSiteSystem.GameConnectError error = cR._error;
        // On an error the dialog is not opened.
        if (error != GssSiteSystem.GameConnectError.NONE)
        {
            return;
        }

        //プロトコル再定義
        load_save_data_R ret = (load_save_data_R)cR;
        //更新後の判定取得のため
        if (ret.result == 1)
        {
            // Only a result of 1 applies the first save record. A successful call opens the dialog
            // either way.
            StorageData.SetDownloadUserData(ret.save_data[0]);
        }
 
        //ステージ情報更新、関連データ更新
        OpenItemDiaLog();
    }
    #endregion
    #endregion


    #region シーン進行と終了のための公開関数
    /// <summary>
    /// SE、シーンストック、シーン遷移外場合の戻り処理分岐
    /// </summary>
    private void CurrentDestroy()
    {
        // Clears the bulletin screen number, then lets a live TeamOrganization save or a GiftBox
        // reload take over instead of destroying here. Only when neither exists is the current
        // scene destroyed directly.
        if (Bulletins.Ref != null)
        {
            Bulletins.Ref.ScreenNumberClear();
        }
        if (TeamOrganization.Ref != null)
        {
            TeamOrganization.Ref.SaveTeam();
        }
        else if (GiftBox.Ref != null)
        {
            GiftBox.Ref.LoadSaveData();
        }

        else
        {
            SceneManager.CurrentSceneDestroy();
        }
    }
    #endregion

    #region UnitInfo3d関連の処理(6/17以前の旧ニューマイページの機能はここに)
    /// <summary>
    /// ユニットを長押しした際にユニット情報画面を開く
    /// </summary>
    /// <param name="uniqID"></param>
    private void OnUnitIconButton(int uniqID)
    {
        // An empty member (msm id 0) ignores the long press. m_isInfo blocks 3D icon taps in
        // Update while the panel is up.
        if (m_memberInfo[uniqID].m_msmId != 0)
        {
            m_isInfo = true;
            m_newRayoutUnitInfoRoot.gameObject.SetActive(true);
            //選択したユニットspを取得するための変数
            m_celectUnitIndex = uniqID;
            ScreenSwitchingDirecting.Ref.ScreenHide(Create3DUnitInfo);
        }
    }
    /// <summary>
    /// ユニットを短押しした際に、チーム編集画面に移行
    /// </summary>
    /// <param name="uniqID"></param>
    private void OnUnitIconButton_Click(int uniqID)
    {
        //go to the organize screen
        SceneManager.Push(SceneNo.TeamOrganization);
        ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
    }

    /// <summary>
    /// チーム情報が選択された場合に、画面遷移させる処理
    /// </summary>
    public void OnTeamPanelButton()
    {
        //go to the organize screen
        SceneManager.Push(SceneNo.TeamOrganization);
        ScreenSwitchingDirecting.Ref.ScreenHide(CurrentDestroy);
    }

    /// <summary>
    ///ユニット情報画面の作成
    /// </summary>
    private void Create3DUnitInfo()
    {
        foreach (GameObject obj in m_myPageRootObj)
            obj.SetActive(false);

        string target = string.Empty;

        // An L-size unit is read from team entry 0; otherwise the pressed index stored in
        // m_celectUnitIndex is used.
        if (StorageData.GetMSSize(m_memberInfo[0].m_msmId) >= 3)
        {
            target = StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[0];
        }
        else
        {
            target = StorageData.m_userData.team_data[StorageData.m_battleTeamId].user_ms_ids[m_celectUnitIndex];
        }
        


        GameObject unitInfoObj = GameObject.Instantiate(m_unitInfoPrefab) as GameObject;
        unitInfoObj.transform.parent = m_newRayoutUnitInfoRoot;
        unitInfoObj.transform.localPosition = new Vector3(1000, -20f, 0);//パネルの位置がキャラクター詳細を表示する場所の設計なので、キャラクター詳細を動かす時はm_unitInfoTwPosとm_infoBackTwPosの移動位置も修正する
        unitInfoObj.transform.localScale = Vector3.one;
        m_unitInfo = unitInfoObj.GetComponent<UnitInfo>();
        // Once the previous panel is destroyed, Unity's null check on its tween is true, so each
        // new panel gets a fresh tween.
        if(m_unitInfoTwPos == null)
        {
            m_unitInfoTwPos = unitInfoObj.AddComponent<TweenPosition>();
        }

        // The panel slides from x 1000 to 0 in 0.3 s; Unit3DInfoHide reverses these positions.
        m_unitInfoTwPos.from = new Vector3(1000, -20f, 0);
        m_unitInfoTwPos.to = new Vector3(0, -20f, 0);
        m_unitInfoTwPos.duration = 0.3f;
        m_unitInfoTwPos.animationCurve = m_twAnimeCurve;
        m_unitInfoTwPos.enabled = true;
        m_unitInfoTwPos.ResetToBeginning();


        m_unitInfo.OnClickCB = Unit3DInfoHide;
        m_unitInfo.EnableSpSkill(true);
        m_unitInfo.EnableRecGauge(false);
        m_unitInfo.SettingBoxCollider(new Vector3(0, 67, 0), new Vector3(680, 600, 1));

        GssSiteSystem.GameConnectProt.s_ms_save_data setData = null;

        foreach (GssSiteSystem.GameConnectProt.s_ms_save_data saveData in StorageData.m_msSaveDataList)
        {
            // Matched on user_ms_id here, whereas CenterBottomHideFinish matches on the master id.
            if (target == saveData.user_ms_id)
            {
                setData = saveData;
                break;
            }
        }

        // The background fades to half alpha behind the panel.
        m_newUnitInfoBGTwAlpha.from = 0.0f;
        m_newUnitInfoBGTwAlpha.to = 0.5f;
        m_newUnitInfoBGTwAlpha.enabled = true;
        m_newUnitInfoBGTwAlpha.ResetToBeginning();


        // The header is created once, then shown and hidden around each panel.
        if(m_infoBackScript == null)
        {
            GameObject infoBackObj = GameObject.Instantiate(m_titleBoardPrefab) as GameObject;
            infoBackObj.transform.parent = m_newRayoutUnitInfoRoot;
            infoBackObj.transform.localPosition = new Vector3(-1000, 405, 0);//パネルの位置がキャラクター詳細を表示する場所の設計なので、キャラクター詳細を動かす時はm_unitInfoTwPosとm_infoBackTwPosの移動位置も修正する
            infoBackObj.transform.localScale = Vector3.one;
            m_infoBackScript = infoBackObj.GetComponent<TitleBoard>();
            m_infoBackTwPos = infoBackObj.AddComponent<TweenPosition>();
        }
        
        // Reshown each time because the close path deactivates it.
        m_infoBackScript.gameObject.SetActive(true);
        m_infoBackScript.SetButtonType(TitleBoard.ButtonType.NoItem);
        m_infoBackScript.SetTitle("ユニット詳細", this.Unit3DInfoHide);

        m_infoBackTwPos.from = new Vector3(-1000, 405, 0);
        m_infoBackTwPos.to = new Vector3(0, 405, 0);
        m_infoBackTwPos.duration = 0.3f;
        m_infoBackTwPos.animationCurve = m_twAnimeCurve;
        m_infoBackTwPos.enabled = true;
        m_infoBackTwPos.ResetToBeginning();


        if (setData != null)
            m_unitInfo.SetParameter(setData);

        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// プレハブのユニット情報のヘッダー側ボタンタッチ時処理
    /// </summary>
    private void Unit3DInfoHide()
    {
        // All three tweens reverse, and the panel is destroyed only after the hide transition
        // finishes.
        m_newUnitInfoBGTwAlpha.from = 0.5f;
        m_newUnitInfoBGTwAlpha.to = 0f;
        m_newUnitInfoBGTwAlpha.enabled = true;
        m_newUnitInfoBGTwAlpha.ResetToBeginning();

        m_infoBackTwPos.from = new Vector3(0, 405, 0);
        m_infoBackTwPos.to = new Vector3(-1000, 405, 0);
        m_infoBackTwPos.enabled = true;
        m_infoBackTwPos.ResetToBeginning();
        
        m_unitInfoTwPos.from = new Vector3(0, -20f, 0);
        m_unitInfoTwPos.to = new Vector3(1000, -20f, 0);
        m_unitInfoTwPos.enabled = true;
        m_unitInfoTwPos.ResetToBeginning();

        //ウィンドウアニメーションに合わせて削除する
        ScreenSwitchingDirecting.Ref.ScreenHide(UnitInfo3DAnimeHideFinish);
    }

    /// <summary>
    /// プレハブのユニット情報選択終了時処理
    /// </summary>
    private void UnitInfo3DAnimeHideFinish()
    {
        m_isInfo = false;
        m_newRayoutUnitInfoRoot.gameObject.SetActive(false);
        m_infoBackScript.gameObject.SetActive(false);
        //表示を戻す
        foreach (GameObject obj in m_myPageRootObj)
        {
            // CenterRoot stays hidden when the panel closes; the other roots come back.
            if (obj.name == "CenterRoot")
            {
                continue;
            }
            obj.SetActive(true);
        }
        GameObject.Destroy(m_unitInfo.gameObject);
       
        // Fetches server information again; its response runs the next queued progress step.
        GetServerInformation();
    }
    #endregion

    #region アプリページ遷移監視の関数
    /// <summary>
    /// アプリが閉じたことを検出する
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            UnityEngine.Debug.Log("ホーム画面：　applicationWillResignActive or onPause");
            // The flag pairs a pause with the next resume, so a resume with no pause before it
            // does nothing.
            if (m_applicationPauseFlag == false)
            {
                m_applicationPauseFlag = true;
            }
        }
        else
        {
            UnityEngine.Debug.Log("ホーム画面：　applicationDidBecomeActive or onResume");
            if (m_applicationPauseFlag == true)
            {
                m_applicationPauseFlag = false;
                //アプリリクエストを確認
                
                if (StorageData.tutorialFlag >= 99)
                {
                    // The URL scheme is checked on resume only once tutorialFlag is at least 99.
                    CheckUrlScheme();
                }
            }

        }
    }
    /// <summary>
    /// アプリリクエストを確認し、存在したら処理させる
    /// </summary>
    /// <returns></returns>
    private bool CheckUrlScheme()
    {
        string friend_id = string.Empty;

        // A userPage request carrying friend_id sets JumpUserInfo, so Update stops advancing
        // steps, and opens a dialog that leads to the user page. Returning true makes
        // GetServerInformationResponse skip progressCheckAndDo.
        if (UrlScheme.Check(true, "userPage", "friend_id", ref friend_id))
        {
            //あたり判定溜まりそうだからかきます

            m_progress = Progress.JumpUserInfo;
            //案内
            CommonMessageDialogScript.Ref.OpenDialog("フレンド募集を受けました\nユーザー情報画面へ移動します", "OK", true, () => 
            {
                // The user page is told to return to MyPage, then the scene is pushed and the
                // current one destroyed.
                UserInfo.SettingFriendId(friend_id, SceneNo.MyPage);
                SceneManager.Push(SceneNo.UserInfo);
                SceneManager.CurrentSceneDestroy();
            });

            
            return true;
        }
        return false;
    }
    #endregion


    #region 3D画面スクロール関連関数
    /// <summary>
    /// ドラッグスクロールエリアボタン(不可侵領域以外全て)が押された時
    /// </summary>
    public void Press3DDragScroll()
    {
        // Camera dragging is on only while the scroll area is held; the release handler turns it
        // off.
        m_touchMoveCamera.CameraMoveEnable = true;
    }
    /// <summary>
    /// ドラッグスクロールエリアボタン(不可侵領域以外全て)が離された時
    /// </summary>
    public void Release3DDragScroll()
    {
        m_touchMoveCamera.CameraMoveEnable = false;
    }
    #endregion
}
