/*
 * Runs the unit rental screen, where the player picks another user's ace unit and pilot to borrow
 * into one slot of a team. Start builds master-data lookups, takes the costs of the team's other
 * slots off the party cost cap, and asks the server for the rental list; the response fills
 * parallel arrays that CreateListItem turns into list rows. A row's rental button goes through
 * ListItemCB to OpenDialog, which shows the slot's current unit beside the chosen one. OkButtonCB
 * stores a guest unit and pilot in StorageData.m_rentalUnitInfo and leaves through OnBackButton
 * once the dialog has shrunk. The static fields must be set by the calling scene before Start
 * reads them.
 */
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;
using UnityEngine;

public class FriendUnitRental : MonoBehaviour
{
    /// <summary>
    /// Used for the first title and again by ReturnUnitRentalScreen when a detail panel closes.
    /// </summary>
    public static string TitleName
    {
        get
        {
            return "ユニットレンタル";
        }
    }

    public GameObject m_titleBoardPrefab;
    public Transform m_topRoot;
    public GameObject m_listItemPrefab;
    public GameObject m_listgrid;
    public UIScrollView m_scrollView;
    /// <summary>
    /// Local position of the instantiated title board under m_topRoot; the y value works out to
    /// -162.
    /// </summary>
    public Vector3 m_titleBoardPos = new Vector3(0f, -185+23f, 0f);
    /// <summary>
    /// 入場時のAnimationのWaitTime
    /// </summary>
    public float m_waitTime = 0.1f;

    /// <summary>
    /// One tween is shared by OpenDialog (scale 0 to 1), OkButtonCB and CancelButtonCB (both 1 to
    /// 0).
    /// </summary>
    public TweenScale m_tweenScale;
    /// <summary>
    /// The Before widgets show the unit now in the slot (m_unitStatus / m_pilotStatus), and the
    /// After widgets show the friend's unit picked from the list.
    /// </summary>
    public UITexture m_dialogBeforeLeftTexture;
    public UITexture m_dialogBeforeRightTexture;
    public UILabel m_dailogBeforeNameLabel;
    public UILabel m_dailogBeforeHpLabel;
    public UILabel m_dailogBeforeAtkLabel;
    public UILabel m_dailogBeforeDefLabel;
    public UILabel m_dailogBeforeCostLabel;
    public UISprite m_dailogBeforeHpGaugeSprite;
    public GameObject m_dailogBeforeUnitSpecialEffect;
    public GameObject m_dailogBeforeCharaSpecialEffect;
    public UITexture m_dialogAfterLeftTexture;
    public UITexture m_dialogAfterRightTexture;
    public UILabel m_dailogAfterNameLabel;
    public UILabel m_dailogAfterHpLabel;
    public UILabel m_dailogAfterAtkLabel;
    public UILabel m_dailogAfterDefLabel;
    public UILabel m_dailogAfterCostLabel;
    public GameObject m_dailogAfterUnitSpecialEffect;
    public GameObject m_dailogAfterCharaSpecialEffect;
    public BackKey m_dailogCancelButtonBackKey;

    public GameObject m_menuRoot;
    public GameObject m_infoRoot;
    public GameObject m_unitInfoPrefab;
    public GameObject m_pilotInfoPrefab;

    /// <summary>
    /// Created on each long press of a row thumbnail and destroyed by HideUnitInfo / HidePilotInfo.
    /// </summary>
    private GameObject m_unitInfoObject;
    private GameObject m_pilotInfoObject;

    public GameObject m_minimapMaskObject;

    public UISprite m_myUnitCustomizeIcon;
    public UISprite m_friendUnitCustomizeIcon;

    /// <summary>
    /// Retitled while a detail panel is open so that its back action closes the panel instead of
    /// leaving the scene.
    /// </summary>
    TitleBoard m_titleBoardScript = null;

    /// <summary>
    /// m_currentWaitTime counts up in Update once m_screenAnimePlay is set; it is never reset, so
    /// the reveal runs once per scene.
    /// </summary>
    private float m_currentWaitTime = 0F;
    private bool m_screenAnimePlay = false;
    private string m_selectItemTitle;

    //シーン間で欲しいもの
    public static int m_changeTeamIndex;
    /// <summary>
    /// Slot index inside team m_changeTeamIndex; Start skips this slot, one of 0 to 2, when it adds
    /// up the other slots' costs.
    /// </summary>
    public static int m_changeIndex;
    public static UnitSelect.UnitStatus m_unitStatus;
    public static UnitSelect.PilotStatus m_pilotStatus;
    public static CallBack m_onRental = null;

    public delegate void CallBack(GssSiteSystem.GameConnectProt.s_user_public user_info, UnitSelect.UnitStatus unit_status, UnitSelect.PilotStatus pilot_status);
    /// <summary>
    /// Keyed by master id and filled in Start; row building, PilotAtk and OkButtonCB all read them
    /// with the indexer, so a missing id throws KeyNotFoundException.
    /// </summary>
    Dictionary<int, GssSiteSystem.GameConnectProt.s_ms_base_param> m_msDic;
    Dictionary<int, GssSiteSystem.GameConnectProt.s_pilot_base_param> m_piDic;

    /// <summary>
    /// Cost budget left for the rented unit and pilot after the other two slots are paid for.
    /// </summary>
    private short m_rentalCost;
    /// <summary>
    /// Number of entries CreateListItem walks; m_s_user_public_array and m_friendStatusArray are
    /// read at the same index, so both must be at least this long.
    /// </summary>
    private short m_getListNum;
    private GssSiteSystem.GameConnectProt.s_user_public[] m_s_user_public_array;
    private byte[] m_friendStatusArray;
    private bool m_isFriend;
    /// <summary>
    /// Set by ListItemCB and read by OkButtonCB, so a row must have been chosen before OK is
    /// pressed.
    /// </summary>
    private GssSiteSystem.GameConnectProt.s_user_public m_selectUserInfo;


    void Start()
    {

        GameObject titleBoardObject = Instantiate(m_titleBoardPrefab) as GameObject;
        titleBoardObject.transform.parent = m_topRoot;
        titleBoardObject.transform.localPosition = m_titleBoardPos;
        titleBoardObject.transform.localScale = Vector3.one;
        m_titleBoardScript = titleBoardObject.GetComponent<TitleBoard>();

        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
        m_titleBoardScript.SetTitle(TitleName, OnBackButton);

        // The minimap mask is shown only while the mission selection UI exists; OnDestroy tears
        // that UI down unless the next scene is sortie confirmation.
        if (MissionSelection.IsExistUi == true)
        {
            m_minimapMaskObject.SetActive(true);
        }

        m_msDic = new Dictionary<int, GssSiteSystem.GameConnectProt.s_ms_base_param>();
        // Dictionary.Add throws ArgumentException if the master data holds the same id twice.
        foreach (GssSiteSystem.GameConnectProt.s_ms_base_param ms_base_param in StorageData.saveData.m_masterDataMsm)
        {
            m_msDic.Add(ms_base_param.ms_mst_id, ms_base_param);
        }

        m_piDic = new Dictionary<int, GssSiteSystem.GameConnectProt.s_pilot_base_param>();
        foreach (GssSiteSystem.GameConnectProt.s_pilot_base_param pilot_base_param in StorageData.saveData.m_masterDataPilot)
        {
            m_piDic.Add(pilot_base_param.pilot_mst_id, pilot_base_param);
        }

        // Budget example: a cap of 100, changing slot 1, with slot 0 holding a unit of cost 30 and
        // a pilot of cost 10, and slot 2 a unit of cost 25 and no pilot, gives 100 - 30 - 10 - 25
        // = 35.
        m_rentalCost = StorageData.m_userData.player_data[0].party_cost_max;
        for (int i = 0; i < 3; i++)
        {
            if (i != m_changeIndex)
            {
                // The id "0" marks an empty unit slot; pilot ids are also checked for null before
                // the same test.
                if (StorageData.m_userData.team_data[m_changeTeamIndex].user_ms_ids[i] != "0")
                {
                    m_rentalCost -= StorageData.GetMasterDataMsm(StorageData.m_userData.team_data[m_changeTeamIndex].user_ms_ids[i]).cost;
                }
                if (StorageData.m_userData.team_data[m_changeTeamIndex].user_pilot_ids[i] != null && StorageData.m_userData.team_data[m_changeTeamIndex].user_pilot_ids[i] != "0")
                {
                    m_rentalCost -= StorageData.GetMasterDataPilot(StorageData.m_userData.team_data[m_changeTeamIndex].user_pilot_ids[i]).cost;
                }
            }
        }


        // Called last because the response handler builds rows from m_msDic, m_piDic and
        // m_rentalCost.
        GetFriendListInfo();
    }

    void Update()
    {
        // Delays ScreenDisplay until m_waitTime seconds have passed after CreateListItem finishes,
        // then stops checking.
        if (m_screenAnimePlay)
        {
            if (m_currentWaitTime > m_waitTime)
            {
                ScreenSwitchingDirecting.Ref.ScreenDisplay();
                m_screenAnimePlay = false;
            }
            else
            {
                m_currentWaitTime += Time.deltaTime;
            }
        }
    }

    void OnDestroy()
    {
        SceneNo nextSceneNo = SceneManager.nextSceneNo;

        // When moving on to sortie confirmation, the mission selection objects are kept; for any
        // other next scene they are destroyed if they exist.
        if (nextSceneNo == SceneNo.SortieConfirmation)
        {

        }
        else
        {
            if (MissionSelection.IsExistUi)
            {
                MissionSelection.DestroyObjects();
            }
        }
    }

    private void GetFriendListInfo()
    {
        get_rental_list_Q sendData = new get_rental_list_Q();
        sendData.cost = 999;
        // GetFriendListInfoResponse is passed as the callback, and the list is built only when it
        // runs.
        GssSiteServer.ConnectWithTicket<get_rental_list_R>(sendData, GetFriendListInfoResponse);
    }

    /// <summary>
    /// On an error the fields keep their defaults, so m_getListNum stays 0 and CreateListItem shows
    /// the limit dialog with no rows.
    /// </summary>
    private void GetFriendListInfoResponse(GssSiteSystem.GameConnect.GssProtocolBase cR)
    {
        // エラーチェック
        if (cR._error == GssSiteSystem.GameConnectError.NONE)
        {
            get_rental_list_R response = (get_rental_list_R)cR;

            m_getListNum = response.num;
            m_s_user_public_array = response.user_public_array;
            m_friendStatusArray = response.friend_status;
        }

        CreateListItem();
    }

    private void CreateListItem()
    {
        // With no entries the dialog's OK leads to OnBackButton; the loop below then runs zero
        // times and the reveal timer still starts.
        if (m_getListNum <= 0)
        {
            CommonMessageDialogScript.Ref.OpenDialog("一日のレンタル回数制限を超えたため\nレンタルできません", "OK", false, OnBackButton);
        }

        float y = -220;

        for (int i = 0; i < m_getListNum; i++)
        {
            // Entries with no ace unit are skipped, but i still advances, so the later rows keep
            // their slot positions and leave a gap.
            if (m_s_user_public_array[i].ace_ms_mst_id == 0)
            {
                continue;
            }

            GameObject itemObject = Instantiate(m_listItemPrefab) as GameObject;
            itemObject.transform.parent = m_listgrid.transform;
            // Rows are placed by index at y = 232 - 220 * i: for example i = 0 gives 232, i = 1
            // gives 12 and i = 2 gives -208.
            itemObject.transform.localPosition = new Vector3(-30, 232f + y * i, 0f);
            itemObject.transform.localRotation = Quaternion.identity;
            itemObject.transform.localScale = Vector3.one;

            FriendUnitListItem itemScript = itemObject.GetComponent<FriendUnitListItem>();

            itemScript.m_thumbnailLeft.StartLoadMsmThumbnail(m_s_user_public_array[i].ace_ms_mst_id);
            itemScript.LongPressUnitCB = OnFriendUnitIconPress;
            if (m_s_user_public_array[i].ace_pilot_mst_id < 1)
            {
                itemScript.m_thumbnailRight.StartLoadPilotThumbnail(100000, null);
            }
            else
            {
                itemScript.m_thumbnailRight.StartLoadPilotThumbnail(m_s_user_public_array[i].ace_pilot_mst_id, null);
            }
            itemScript.LongPressPilotCB = OnFriendPilotIconPress;
            itemScript.UserInfo = m_s_user_public_array[i];
            // These ContainsKey checks only guard the two params; the stat and cost lines below
            // still index m_msDic directly.
            if (m_msDic.ContainsKey(m_s_user_public_array[i].ace_ms_mst_id))
            {
                itemScript.MsBaseParam = m_msDic[m_s_user_public_array[i].ace_ms_mst_id];
            }
            if (m_piDic.ContainsKey(m_s_user_public_array[i].ace_pilot_mst_id))
            {
                itemScript.PilotBaseParam = m_piDic[m_s_user_public_array[i].ace_pilot_mst_id];
            }

            itemScript.Title = m_s_user_public_array[i].nickname;
            itemScript.Num = m_s_user_public_array[i].user_level.ToString();
            itemScript.Hp = m_s_user_public_array[i].ace_ms_max_hp.ToString();
            // Attack shown is the unit's growth-curve attack at its level, plus the custom parts
            // bonus, plus the pilot's attack for the unit's battle type (0 when there is no
            // pilot).
            itemScript.Atk = (StorageData.GrowthCurveCalculationTotal("atk", (int)m_s_user_public_array[i].ace_ms_level, m_msDic[m_s_user_public_array[i].ace_ms_mst_id]) 
				+ CustomPartsCommon.getCustomPertsEffect_ATK(m_s_user_public_array[i]) 
                + PilotAtk(m_msDic[m_s_user_public_array[i].ace_ms_mst_id].battle_type, m_s_user_public_array[i].ace_pilot_level, m_s_user_public_array[i].ace_pilot_mst_id)).ToString();
            itemScript.Def = (StorageData.GrowthCurveCalculationTotal("def", (int)m_s_user_public_array[i].ace_ms_level, m_msDic[m_s_user_public_array[i].ace_ms_mst_id])
                + CustomPartsCommon.getCustomPertsEffect_DEF(m_s_user_public_array[i])).ToString();

            int friend_point = 20;

            // Friend status 0 gives 5 points and any other value gives 20.
            if (m_friendStatusArray[i] == 0)
            {
                friend_point = 5;
            }

            itemScript.FriendPoint = string.Format(LanguageManager.getText("フレンドポイント{0}pt"), friend_point.ToString());
            itemScript.RentalCB = ListItemCB;

            int userType;
            // Status 1 shows the Normal user type and every other value shows Friend.
            if (m_friendStatusArray[i] == 1)
            {
                userType = (int)FriendUnitListItem.UserType.Normal;
            }
            else
            {
                userType = (int)FriendUnitListItem.UserType.Friend;
            }

            FriendUnitListItem.UserType calFriendType = (FriendUnitListItem.UserType)userType;
            itemScript.SetUserType(calFriendType);

            //レンタル候補に出てくるユーザーは、現段階ではランキングから取得したものを利用するため、常に購入可能にしている＋サーバー側のcost計算がバグるので//
            bool buttonEnable = true;

            // Shown cost is the unit cost plus the pilot cost when a pilot id above 0 is set; for
            // example 30 + 12 = 42.
            int calCost = m_msDic[m_s_user_public_array[i].ace_ms_mst_id].cost;

            if (m_s_user_public_array[i].ace_pilot_mst_id > 0)
            {
                calCost += m_piDic[m_s_user_public_array[i].ace_pilot_mst_id].cost;
            }

            itemScript.Cost = calCost.ToString();

            // The second argument tells IsExistEffectivenessData whether the id is a unit (true)
            // or a pilot (false).
            itemScript.m_specialEffectUnit.SetActive(StorageData.IsExistEffectivenessData(m_s_user_public_array[i].ace_ms_mst_id, true));
            itemScript.m_specialEffectChara.SetActive(StorageData.IsExistEffectivenessData(m_s_user_public_array[i].ace_pilot_mst_id, false));

            itemScript.setCustomizeIcon(CustomPartsCommon.isCustomPertsEquipment(m_s_user_public_array[i].ace_ms_equip_cp));
			// The second argument is how far the row's cost passes the budget; for example 42 - 35
			// = 7, and a negative value means the row fits.
			itemScript.SetButtonEnable(buttonEnable, calCost - m_rentalCost);
            itemScript.DragScrollView = m_scrollView;
        }

        // Starts the Update timer that reveals the screen.
        m_screenAnimePlay = true;
    }

    /// <summary>
    /// パイロットの攻撃力
    /// </summary>
    private int PilotAtk(int battle_type, int level, int mst_id)
    {
        // An id below 1 means no pilot, so the bonus is 0; OpenDialog passes 0 on purpose to get
        // this.
        if (mst_id < 1)
        {
            return 0;
        }

        // Battle types 1 to 4 choose the atk_s, atk_m, atk_l or atk_x growth curve of the pilot;
        // any other type adds nothing.
        switch (battle_type)
        {
            case 1:
                return StorageData.GrowthCurveCalculationTotal("atk_s", level, m_piDic[mst_id]);

            case 2:
                return StorageData.GrowthCurveCalculationTotal("atk_m", level, m_piDic[mst_id]);

            case 3:
                return StorageData.GrowthCurveCalculationTotal("atk_l", level, m_piDic[mst_id]);

            case 4:
                return StorageData.GrowthCurveCalculationTotal("atk_x", level, m_piDic[mst_id]);

            default:
                return 0;
        }
    }


    /// <summary>
    /// Long-press handler for a row's unit thumbnail; the panel is built while the screen is
    /// hidden, then shown.
    /// </summary>
    private void OnFriendUnitIconPress(GssSiteSystem.GameConnectProt.s_user_public _friend_)
    {
        ScreenSwitchingDirecting.Ref.ScreenHide(() =>
        {
            m_unitInfoObject = Instantiate(m_unitInfoPrefab) as GameObject;
            if (m_unitInfoObject != null)
            {
                // Parented beside m_menuRoot rather than under it, so hiding the menu leaves the
                // panel visible.
                m_unitInfoObject.transform.parent = m_menuRoot.transform.parent;
                m_unitInfoObject.transform.localScale = Vector3.one;
                m_unitInfoObject.transform.localPosition = new Vector3(0f, -20f, 0f);

                UnitInfo unitInfo = m_unitInfoObject.GetComponent<UnitInfo>();
                unitInfo.Setup(_friend_, HideUnitInfo);

                m_titleBoardScript.SetTitle(UnitInfo.TitleName, HideUnitInfo);

                m_menuRoot.SetActive(false);
            }
            // Runs even when instantiation fails, so the screen never stays hidden.
            ScreenSwitchingDirecting.Ref.ScreenDisplay();
        });
    }

    private void HideUnitInfo()
    {
        ScreenSwitchingDirecting.Ref.ScreenHide(() =>
        {
            // Destroyed while the screen is hidden, then ReturnUnitRentalScreen restores the list
            // and shows the screen again.
            Destroy(m_unitInfoObject);
            ReturnUnitRentalScreen();
        });
    }

    private void OnFriendPilotIconPress(GssSiteSystem.GameConnectProt.s_user_public _friend_)
    {
        ScreenSwitchingDirecting.Ref.ScreenHide(() =>
        {
            m_pilotInfoObject = Instantiate(m_pilotInfoPrefab) as GameObject;
            if (m_pilotInfoObject != null)
            {
                m_pilotInfoObject.transform.parent = m_menuRoot.transform.parent;
                m_pilotInfoObject.transform.localScale = Vector3.one;
                m_pilotInfoObject.transform.localPosition = new Vector3(0f, -20f, 0f);

                // PilotInfo takes save data, so one is built from the friend's public info.
                s_pilot_save_data pilotSaveData = StorageData.CreateFriendPilotSaveData(_friend_);

                PilotInfo pilotInfo = m_pilotInfoObject.GetComponent<PilotInfo>();
                pilotInfo.Setup(pilotSaveData, HidePilotInfo);

                m_titleBoardScript.SetTitle(PilotInfo.TitleName, HidePilotInfo);

                m_menuRoot.SetActive(false);
            }
            ScreenSwitchingDirecting.Ref.ScreenDisplay();
        });
    }

    private void HidePilotInfo()
    {
        ScreenSwitchingDirecting.Ref.ScreenHide(() =>
        {
            Destroy(m_pilotInfoObject);
            ReturnUnitRentalScreen();
        });
    }

    /// <summary>
    /// Shared by both detail panels: restores the menu, sets the title back with OnBackButton as
    /// its back action, and redisplays the screen that the Hide method hid.
    /// </summary>
    private void ReturnUnitRentalScreen()
    {
        m_infoRoot.SetActive(false);
        m_menuRoot.SetActive(true);
        m_titleBoardScript.SetTitle(TitleName, OnBackButton);
        ScreenSwitchingDirecting.Ref.ScreenDisplay();
    }

    /// <summary>
    /// Rental button handler of a row; keeps the friend flag and user info for OkButtonCB before
    /// opening the dialog.
    /// </summary>
    private void ListItemCB(FriendUnitListItem item )
    {
        m_isFriend = item.isFriend;
        m_selectUserInfo = item.UserInfo;

        OpenDialog(item.Title, item.m_unitTextureLeft, item.m_unitTextureRight, item.Hp, item.Hp, item.Atk, item.Def, item.Cost, item.MsBaseParam, item.PilotBaseParam, item.UserInfo);
    }


    /// <summary>
    /// Fills the Before side from the static slot status and the After side from the chosen row,
    /// then enables the back key and scales the dialog up from zero.
    /// </summary>
    private void OpenDialog(string after_name, UITexture after_left_texture, UITexture after_right_texture, string after_hp, string after_hp_max, string after_atk, string after_def, string after_cost, GssSiteSystem.GameConnectProt.s_ms_base_param after_ms_param, GssSiteSystem.GameConnectProt.s_pilot_base_param after_pilot_param, GssSiteSystem.GameConnectProt.s_user_public friend)
    {
        m_dailogBeforeNameLabel.text = StorageData.MyUserName;
        if (m_unitStatus != null)
        {
            m_dialogBeforeLeftTexture.GetComponent<AssetBundleTexture>().StartLoadMsmThumbnail(m_unitStatus.m_baseParam.ms_mst_id);
            // With no pilot, attack is the unit's own attack and cost is the unit cost only; with
            // a pilot, both add the pilot's values.
            if (m_pilotStatus == null || m_pilotStatus.m_baseParam.pilot_mst_id < 1)
            {
                m_dialogBeforeRightTexture.GetComponent<AssetBundleTexture>().StartLoadPilotThumbnail(100000, null);
                m_dailogBeforeAtkLabel.text = (m_unitStatus.m_atk + PilotAtk(m_unitStatus.m_baseParam.battle_type, m_unitStatus.m_saveData.level, 0)).ToString();
                m_dailogBeforeCostLabel.text = m_unitStatus.m_baseParam.cost.ToString();
            }
            else
            {
                m_dialogBeforeRightTexture.GetComponent<AssetBundleTexture>().StartLoadPilotThumbnail(m_pilotStatus.m_baseParam.pilot_mst_id, null);
                m_dailogBeforeAtkLabel.text = (m_unitStatus.m_atk + PilotAtk(m_unitStatus.m_baseParam.battle_type, m_pilotStatus.m_saveData.level, m_pilotStatus.m_baseParam.pilot_mst_id)).ToString();
                m_dailogBeforeCostLabel.text = (m_unitStatus.m_baseParam.cost + m_pilotStatus.m_baseParam.cost).ToString();
            }

            // Current HP is looked up from the player's saved unit by its id, while m_hp gives the
            // maximum.
            int nowHp = StorageData.GetNowMsmHp(m_unitStatus.m_saveData.user_ms_id.ToString());
            m_dailogBeforeHpLabel.text = nowHp.ToString() + "/" + m_unitStatus.m_hp.ToString();
            m_dailogBeforeDefLabel.text = m_unitStatus.m_def.ToString();
            // The gauge is 168 wide at full HP; for example 300 / 600 HP gives 168 * 0.5 = 84.
            m_dailogBeforeHpGaugeSprite.width = (int)(168f * ((float)nowHp / (float)m_unitStatus.m_hp));
            if (m_unitStatus == null)
            {
                m_dailogBeforeUnitSpecialEffect.SetActive(false);
                m_myUnitCustomizeIcon.gameObject.SetActive(false);
            }
            else {
                m_dailogBeforeUnitSpecialEffect.SetActive(StorageData.IsExistEffectivenessData(m_unitStatus.m_baseParam.ms_mst_id, true));
                m_myUnitCustomizeIcon.gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(m_unitStatus.m_saveData));
            }
     
            if (m_pilotStatus == null)
            {
                m_dailogBeforeCharaSpecialEffect.SetActive(false);
            }
            else
            {
                m_dailogBeforeCharaSpecialEffect.SetActive(StorageData.IsExistEffectivenessData(m_pilotStatus.m_baseParam.pilot_mst_id, false));
            }
        }
        else
        {
            // An empty slot shows zeros and hides every Before icon.
            m_dailogBeforeHpLabel.text = "0/0";
            m_dailogBeforeAtkLabel.text = "0";
            m_dailogBeforeDefLabel.text = "0";
            m_dailogBeforeCostLabel.text = "0";
            m_dailogBeforeHpGaugeSprite.width = 0;
            m_dailogBeforeUnitSpecialEffect.SetActive(false);
            m_dailogBeforeCharaSpecialEffect.SetActive(false);
            m_myUnitCustomizeIcon.gameObject.SetActive(false);
        }

        m_dailogAfterNameLabel.text = after_name;

        // Reuses the textures the list row has already loaded instead of loading them again.
        m_dialogAfterLeftTexture.mainTexture = after_left_texture.mainTexture;
        m_dialogAfterRightTexture.mainTexture = after_right_texture.mainTexture;
        m_dialogAfterLeftTexture.MakePixelPerfect();
        m_dialogAfterRightTexture.MakePixelPerfect();

        m_dailogAfterHpLabel.text = after_hp + "/" + after_hp_max;
        m_dailogAfterAtkLabel.text = after_atk;
        m_dailogAfterDefLabel.text = after_def;
        m_dailogAfterCostLabel.text = after_cost;
        // The row's params are null when the friend's ids were missing from master data, and then
        // the After icons are hidden.
        if (after_ms_param == null)
        {
            m_dailogAfterUnitSpecialEffect.SetActive(false);
            m_friendUnitCustomizeIcon.gameObject.SetActive(false);
        }
        else {
            m_dailogAfterUnitSpecialEffect.SetActive(StorageData.IsExistEffectivenessData(after_ms_param.ms_mst_id, true));
            m_friendUnitCustomizeIcon.gameObject.SetActive(CustomPartsCommon.isCustomPertsEquipment(friend.ace_ms_equip_cp));
        }
        
        if (after_pilot_param == null)
        {
            m_dailogAfterCharaSpecialEffect.SetActive(false);
        }
        else {
            m_dailogAfterCharaSpecialEffect.SetActive(StorageData.IsExistEffectivenessData(after_pilot_param.pilot_mst_id, false));
        }


        // Enabled for the open dialog; CancelButtonCB disables it again.
        m_dailogCancelButtonBackKey.enabled = true;
        m_tweenScale.from = new Vector3(0f, 0f, 1f);
        m_tweenScale.to = new Vector3(1f, 1f, 1f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
    }

    /// <summary>
    /// Builds a guest unit, and a pilot if there is one, from the chosen user's public data so that
    /// the scene that reads StorageData.m_rentalUnitInfo can treat them like owned ones.
    /// </summary>
    public void OkButtonCB()
    {

        UnitSelect.UnitStatus unitStatus = new UnitSelect.UnitStatus();
        unitStatus.m_baseParam = m_msDic[m_selectUserInfo.ace_ms_mst_id];

        unitStatus.m_saveData = new s_ms_save_data();
        // "guest" stands in for a user unit id, since the unit is not owned by the player.
        unitStatus.m_saveData.user_ms_id = "guest";

        unitStatus.m_saveData.ms_mst_id = m_selectUserInfo.ace_ms_mst_id;
        unitStatus.m_saveData.level = m_selectUserInfo.ace_ms_level;

        // Level cap grows in quarters of the level range per break; for example level[0] = 50 and
        // level[1] = 90 give 40 / 4 = 10, so 2 breaks give a cap of 70. The int cast drops the
        // fraction, so a range of 42 also gives steps of 10.
        int maxLevelDistance = unitStatus.m_baseParam.level[1] - unitStatus.m_baseParam.level[0];
        int levelDistance = (int)(maxLevelDistance / 4.0f);
        unitStatus.m_saveData.level_cap = (short)(unitStatus.m_baseParam.level[0] + levelDistance * m_selectUserInfo.ace_ms_level_break_cnt);

        // Exp is set to the amount the helper returns for level + 1.
        unitStatus.m_saveData.exp = StorageData.NeedExpCalculation(unitStatus.m_saveData.level + 1, unitStatus.m_baseParam.rarity, unitStatus.m_baseParam.exp_type);

        // Attack and defense use the same formulas as the list row, but without the pilot bonus,
        // which stays in the pilot's four attack values.
        unitStatus.m_hp = m_selectUserInfo.ace_ms_max_hp;
        unitStatus.m_atk = StorageData.GrowthCurveCalculationTotal("atk", (int)m_selectUserInfo.ace_ms_level, m_msDic[m_selectUserInfo.ace_ms_mst_id]) + CustomPartsCommon.getCustomPertsEffect_ATK(m_selectUserInfo);
        unitStatus.m_def = StorageData.GrowthCurveCalculationTotal("def", (int)m_selectUserInfo.ace_ms_level, m_msDic[m_selectUserInfo.ace_ms_mst_id]) + CustomPartsCommon.getCustomPertsEffect_DEF(m_selectUserInfo);

        // HP is set full, to the friend's maximum.
        unitStatus.m_saveData.hp = unitStatus.m_hp;
        unitStatus.m_saveData.max_hp = unitStatus.m_hp;

        unitStatus.m_saveData.equip_cp_ids = m_selectUserInfo.ace_ms_equip_cp;

        UnitSelect.PilotStatus pilotStatus = new UnitSelect.PilotStatus();
        // A pilot id below 1 leaves no pilot, so m_pilotStatus is stored as null.
        if (m_selectUserInfo.ace_pilot_mst_id < 1)
        {
            pilotStatus = null;
        }
        else
        {
            pilotStatus.m_baseParam = m_piDic[m_selectUserInfo.ace_pilot_mst_id];
            pilotStatus.m_saveData = StorageData.CreateFriendPilotSaveData(m_selectUserInfo);
            // The id is renamed only when the helper returned save data.
            if (pilotStatus.m_saveData != null)
            {
                pilotStatus.m_saveData.user_pilot_id = "guest";
            }
            pilotStatus.m_atkS = StorageData.GrowthCurveCalculationTotal("atk_s", (int)m_selectUserInfo.ace_pilot_level, m_piDic[m_selectUserInfo.ace_pilot_mst_id]);
            pilotStatus.m_atkM = StorageData.GrowthCurveCalculationTotal("atk_m", (int)m_selectUserInfo.ace_pilot_level, m_piDic[m_selectUserInfo.ace_pilot_mst_id]);
            pilotStatus.m_atkL = StorageData.GrowthCurveCalculationTotal("atk_l", (int)m_selectUserInfo.ace_pilot_level, m_piDic[m_selectUserInfo.ace_pilot_mst_id]);
            pilotStatus.m_atkX = StorageData.GrowthCurveCalculationTotal("atk_x", (int)m_selectUserInfo.ace_pilot_level, m_piDic[m_selectUserInfo.ace_pilot_mst_id]);

        }

        // Replaces any earlier rental record with the team, slot, friend flag and the built
        // statuses.
        StorageData.m_rentalUnitInfo = new StorageData.RentalUnitInfo();
        StorageData.m_rentalUnitInfo.m_teamNo = m_changeTeamIndex;
        StorageData.m_rentalUnitInfo.m_index = m_changeIndex;
        StorageData.m_rentalUnitInfo.m_isFriend = m_isFriend;
        StorageData.m_rentalUnitInfo.m_rentalUserInfo = m_selectUserInfo;
        StorageData.m_rentalUnitInfo.m_unitStatus = unitStatus;
        StorageData.m_rentalUnitInfo.m_pilotStatus = pilotStatus;

        // EventDelegate.Set replaces the tween's earlier finish handlers, so the scene is left
        // only after the close animation ends.
        EventDelegate.Set(m_tweenScale.onFinished, OnBackButton);

        m_tweenScale.from = new Vector3(1f, 1f, 1f);
        m_tweenScale.to = new Vector3(0f, 0f, 1f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
    }

    /// <summary>
    /// Closes the dialog with the same tween but sets no finish handler, so the list stays open.
    /// </summary>
    public void CancelButtonCB()
    {
        m_dailogCancelButtonBackKey.enabled = false;

        m_tweenScale.from = new Vector3(1f, 1f, 1f);
        m_tweenScale.to = new Vector3(0f, 0f, 1f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
    }

    /// <summary>
    /// Used by the title board, the limit dialog and the end of OkButtonCB; it pushes sortie
    /// confirmation and destroys this scene once the screen is hidden.
    /// </summary>
    public void OnBackButton()
    {
        //← 特殊処理 ↓
        SceneManager.Push(SceneNo.SortieConfirmation);

        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    /// <summary>
    /// Passed to ScreenHide so the scene is destroyed only after the screen is covered.
    /// </summary>
    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }
}
