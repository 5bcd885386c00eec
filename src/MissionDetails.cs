/*
 * Builds the mission detail screen from the current mission's base parameters and save data in
 * StorageData. Start shows the title and the ground or space background, counts the reward
 * sections and fills their titles in display order. CreateList then makes one list item per
 * section, fills its icons, marks rewards already held and stacks the items vertically. Icon
 * callbacks open and close a speech-bubble tooltip, and while it is open Update hides it once the
 * scroll view moves. The static GetSpecialCompletion turns one special clear condition into
 * localized text and is also used from CreateList.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem;

public class MissionDetails : MonoBehaviour {

    /// <summary>
    /// 特殊報酬達成条件テキスト取得
    /// </summary>
    public static string GetSpecialCompletion(int _missionIndex_, GameConnectProt.s_mission_base_param _missionParam_)
    {
		string serif = string.Empty;

		// volume falls back to 0 when the volume array is null, but the type array is indexed
		// directly, so _missionIndex_ must be a valid index into sp_condition_type.
		int	volume = (_missionParam_.sp_condition_volume != null) ? _missionParam_.sp_condition_volume[_missionIndex_] : 0;

		// A type outside 1 to 20 matches no case and returns the empty string.
		switch( _missionParam_.sp_condition_type[ _missionIndex_ ] )
		{
		case  1: serif = LanguageManager.Format("残り時間{0}秒以上", volume ); break;
		case  2: serif = LanguageManager.getText("以下のユニット１体以上を出撃チームに入れてクリア"); break;
		// The "以下" suffix is dropped only when volume is 1: volume 1 gives "1機で出撃してクリア", volume 3
		// gives "3機以下で出撃してクリア".
		case  3: serif = LanguageManager.Format("{0}機"+( (volume==1) ? string.Empty : "以下" )+"で出撃してクリア", volume ); break;
		case  4: serif = LanguageManager.Format("被ダメージ{0}％以下", volume ); break;
		case  5: serif = LanguageManager.Format("総コスト{0}以下でクリア", volume ); break;
		case  6: serif = LanguageManager.Format("コスト{0}以下のユニットとキャラでクリア", volume ); break;
		// Index 0 is empty, so volume 1 to 14 maps to N through LR++ (volume 6 gives "SR"). volume
		// must stay within 0 to 14 or the array index throws.
		case  7: string[] rarityText = new string[]{ string.Empty, "N", "N+", "R", "R+", "R++", "SR", "SR+", "SR++", "UR", "UR+", "UR++", "LR", "LR+", "LR++" };
				serif = LanguageManager.Format("レアリティ{0}以下でクリア", rarityText[volume] ); break;
		case  8:
			{
				// For type 8, volume is read as a DestroyParts value, and the part name comes from
				// the EX boss info for this mission id.
				UnitParameterEx exInfo = StorageData.GetQuestInExBossInfo( _missionParam_.mission_id );
				string partsName = string.Empty;
				if( exInfo != null )
				{
					switch( (StorageData.DestroyParts)volume )
					{
					case StorageData.DestroyParts.Parts01: partsName = exInfo.m_plock1Name; break;
					case StorageData.DestroyParts.Parts02: partsName = exInfo.m_plock2Name; break;
					case StorageData.DestroyParts.Parts03: partsName = exInfo.m_plock3Name; break;
					case StorageData.DestroyParts.Parts04: partsName = exInfo.m_plock4Name; break;
					case StorageData.DestroyParts.Parts05: partsName = exInfo.m_plock5Name; break;
					case StorageData.DestroyParts.Parts06: partsName = exInfo.m_plock6Name; break;
					default: break;
					}
				}
				// Falls back to the generic text when the boss info is null, volume is not Parts01
				// to Parts06, or the name is empty.
				if( ! string.IsNullOrEmpty( partsName ) )
				{
					// The part name is localized on its own before it is inserted into the format.
					serif = LanguageManager.Format("部位「{0}」を破壊", LanguageManager.getText( partsName ) );
				}
				else
				{
					serif = LanguageManager.getText("部位を破壊");
				}
			}
			break;
		case  9: serif = LanguageManager.Format("{0}体以上敵を撃破してクリア", volume ); break;
		case 10: serif = LanguageManager.Format("{0}体以上敵を撃破せずにクリア", volume ); break;
		case 11: serif = LanguageManager.getText("ノーダメージでクリア"); break;
		case 12: serif = LanguageManager.getText("全機HPが最大でクリア"); break;
		case 13: serif = LanguageManager.getText("ユニットを撃墜されずにクリア"); break;
		case 14: serif = LanguageManager.getText("ターゲットをSPスキルで撃破してクリア"); break;
		case 15: serif = LanguageManager.getText("SPスキルを使わずにクリア"); break;
		case 16: serif = LanguageManager.Format("コスト{0}以下のユニット1体でクリア(キャラ搭乗可)", volume ); break;
		case 17: serif = LanguageManager.Format("コスト{0}以下のユニット1体でクリア(キャラ搭乗不可)", volume ); break;
		case 18: serif = LanguageManager.getText("リーダー機がノーダメージでクリア"); break;
		case 19: serif = LanguageManager.getText("全ての部位を破壊"); break;
		case 20: serif = LanguageManager.getText("以下の敵ユニットを撃破"); break;
		}

		return serif;
	}

    public UILabel m_missionTitleLabel;
    public UISprite m_groundSprite;
    public UISprite m_spaceSprite;
    public GameObject m_rewardListItem;
    public GameObject m_listgrid;
    public UIScrollView m_scrollView;

    public GameObject m_hukidashiObject;
    public UILabel m_hukidashiLabel;
    public UILabel m_rewardValueLabel;

    private GameObject[] m_listObject;
    private string[] m_titleText;
    
    /// <summary>
    /// The inspector default is overwritten in Start by the real section count.
    /// </summary>
    public int m_listCount = 4;

    /// <summary>
    /// Local y of the first list item. Later items are placed relative to the one before them.
    /// </summary>
    public float m_rewardListStartHeight = -125.0f;
    public string m_iconfilePath = "UnitIconTexture/";
    /// <summary>
    /// Background height of the previously placed item, carried between loop iterations in
    /// CreateList.
    /// </summary>
    private float m_beforHei;

    private GameConnectProt.s_mission_base_param m_missionBase;
    private GameConnectProt.s_mission_save_data m_missionSave;

    private bool m_isDragging = false;
    /// <summary>
    /// Scroll view position when the tooltip opened, compared against in ScrollViewDragUpdate.
    /// </summary>
    private Vector3 m_dragStartPos;

	void Start ()
    {
        m_missionBase = StorageData.m_missionBase;
        m_missionSave = StorageData.m_missionSave;

        m_missionTitleLabel.text = m_missionBase.name;

        // A map value of 1 shows the ground sprite. Any other value shows the space sprite.
        if (m_missionBase.map == 1)
        {
            m_groundSprite.enabled = true;
            m_spaceSprite.enabled = false;
        }
        else
        {
            m_groundSprite.enabled = false;
            m_spaceSprite.enabled = true;
        }

        m_listCount = 0;
        if (m_missionBase.clear_reward_data.Length > 0) { m_listCount++; }
        if (m_missionBase.lucky_reward_data.Length > 0) { m_listCount++; }
        if (m_missionBase.first_clear_reward_data.Length > 0) { m_listCount++; }
        if (m_missionBase.complete_reward_data.Length > 0) { m_listCount++; }
        // Every special condition gets its own section, even if no reward data matches it.
        m_listCount += m_missionBase.sp_condition_num;  // 特殊クリア報酬情報の数は直接参照する

        // The order here sets the on-screen order, and these strings must equal the case labels in
        // CreateList, which dispatches on them.
        int titleIndex = 0;
        m_titleText = new string[m_listCount];
        if (m_missionBase.clear_reward_data.Length > 0) { m_titleText[titleIndex++] = "クリア報酬"; }
        if (m_missionBase.lucky_reward_data.Length > 0) { m_titleText[titleIndex++] = "追加報酬"; }
        for (int i=0; i<m_missionBase.sp_condition_num; i++) { m_titleText[titleIndex++] = "特殊クリア報酬"; }
        if (m_missionBase.complete_reward_data.Length > 0) { m_titleText[titleIndex++] = "コンプリート報酬"; }
        if (m_missionBase.first_clear_reward_data.Length > 0) { m_titleText[titleIndex++] = "初回クリア報酬"; }

        CreateList();

    }

    void Update()
    {
        if (m_isDragging == true)
        {
            ScrollViewDragUpdate();
        }
    }

    private void CreateList()
    {
        // Shows four values, one per line, in the order gold, exp, ms exp, pilot exp.
        m_rewardValueLabel.text = m_missionBase.clear_get_gold + "\n" + m_missionBase.clear_get_exp + "\n" + m_missionBase.clear_ms_exp + "\n" + m_missionBase.clear_pilot_exp ;

        m_listObject = new GameObject[m_listCount];
        
        int saveRewardnum = m_missionSave.reward_num;
        string[] saveRewardId = m_missionSave.reward_id;

        // Condition id of the special section currently being built. It starts at the first id, or
        // 0 when there are none, and advances at the end of each special section.
        byte specialClearCondition = m_missionBase.sp_condition_id.Length > 0 ? m_missionBase.sp_condition_id[0] : (byte)0;

        int specialClearIndex = 0;
        int leftMessage = 0;
        int rightMessage = 0;

        // Running number of special sections, starting at 1, used for the circled numeral in their
        // titles.
        int specialClearVolume = 1;

        for (int i = 0; i < m_listCount; i++)
        {
            m_listObject[i] = Instantiate(m_rewardListItem) as GameObject;
            m_listObject[i].transform.parent = m_listgrid.transform;
            m_listObject[i].transform.localScale = Vector3.one;
            m_listObject[i].transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

            RewardListItem item = m_listObject[i].GetComponent<RewardListItem>();
            item.m_title.text = m_titleText[i];
            int iconNum = 0;
            byte[] ev = null;
            GameConnectProt.s_result_data[] resultData = null;
            // The title still holds the raw string from m_titleText here. The special case
            // replaces it with localized text after matching.
            switch(item.m_title.text)
            {
                case "クリア報酬":
                    iconNum = m_missionBase.clear_reward_num;
                    ev = m_missionBase.clear_reward_ev;
                    resultData = m_missionBase.clear_reward_data;
                    item.m_content.text = string.Empty;
                    item.m_content2.text = "クエストクリアで獲得";
                    // m_content is empty, so m_content2 is moved up into its place.
                    item.m_content2.transform.localPosition = item.m_content.transform.localPosition;
                    leftMessage = 0;
                    rightMessage = 25;
                    break;
                    
                case "追加報酬":
                    iconNum = m_missionBase.lucky_reward_num;
                    ev = m_missionBase.lucky_reward_ev;
                    resultData = m_missionBase.lucky_reward_data;
                    item.m_content.text = string.Empty;
                    item.m_content2.text = "一定確率で、以下の報酬を獲得";
                    item.m_content2.transform.localPosition = item.m_content.transform.localPosition;
                    leftMessage = 0;
                    rightMessage = 25;
                    break;
                    
                case "特殊クリア報酬":
                    // The second special section, for example, gets "②". A tenth or later gets no
                    // numeral.
                    item.m_title.text = LanguageManager.getText(item.m_title.text) + GetCircleNo(specialClearVolume++);
                    ev = m_missionBase.sp_reward_ev;
                    List<GameConnectProt.s_result_data> sp_clear_datas = new List<GameConnectProt.s_result_data>();
                    // Collects every reward whose condition id equals the current condition, so
                    // one condition can list several rewards.
                    for (int sp_idx = 0; sp_idx < m_missionBase.sp_reward_condition_id.Length; ++sp_idx)
                    {
                        if (m_missionBase.sp_reward_condition_id[ sp_idx ] == specialClearCondition)
                        {
                            sp_clear_datas.Add(m_missionBase.sp_reward_data[ sp_idx ]);
                        }
                    }
                    resultData = sp_clear_datas.ToArray();

                    iconNum = resultData.Length;
                    leftMessage = -20;
                    rightMessage = 40;
                    string result = "未達成";
                    for(int j = 0; j < m_missionSave.sp_condition_id.Length; j++)
                    {
                        if(m_missionBase.sp_condition_id[specialClearIndex] == m_missionSave.sp_condition_id[j])
                        {
                            result = "達成済み";
                            break;
                        }
                    }
					// specialClearIndex indexes the sp_condition arrays and counts special
					// sections only, unlike i, which counts all sections.
					item.m_content.text = GetSpecialCompletion( specialClearIndex, m_missionBase );
                    item.m_content2.text = "複数ある場合は、ランダムで１つ獲得";
                    // Types 2 and 20 show a unit looked up by the condition volume, passing 130
                    // instead of 50 and the tooltip callbacks. They also shift m_content2 down 105
                    // and widen the message offsets. The other known types share the plain layout,
                    // and unknown types also clear both texts.
                    switch(m_missionBase.sp_condition_type[specialClearIndex])
                    {
                        case 1: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 2:
                            {
                                // The volume must be a key of m_msBaseParamDict, because the
                                // indexer throws on a missing key.
                                GameConnectProt.s_ms_base_param ms_param = StorageData.m_msBaseParamDict[ m_missionBase.sp_condition_volume[ specialClearIndex ] ];
                                item.SpecialClearLayout(true, 130, ms_param.ms_mst_id, m_scrollView, new RewardIcon.CallBack(OpenMessage), new RewardIcon.CallBack(CloseMessage));
                                item.m_content2.transform.localPosition = item.m_content2.transform.localPosition + new Vector3(0, -105, 0);
                                leftMessage = -55;
                                rightMessage = 60;
                            }
                            break;
                        case 3: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 4: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 5: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 6: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 7: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 8: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 9:  item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 10: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 11: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 12: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 13: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 14: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 15: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 16: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 17: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 18: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 19: item.SpecialClearLayout(true,50,-1,null,null,null); break;
                        case 20:
                            {
                                GameConnectProt.s_ms_base_param ms_param = StorageData.m_msBaseParamDict[ m_missionBase.sp_condition_volume[ specialClearIndex ] ];
                                item.SpecialClearLayout(true, 130, ms_param.ms_mst_id, m_scrollView, new RewardIcon.CallBack(OpenMessage), new RewardIcon.CallBack(CloseMessage));
                                item.m_content2.transform.localPosition = item.m_content2.transform.localPosition + new Vector3(0, -105, 0);
                                leftMessage = -55;
                                rightMessage = 60;
                            }
                            break;
                        default:
                            item.m_content.text = string.Empty;
                            item.m_content2.text = string.Empty;
                            item.SpecialClearLayout(true,50,-1,null,null,null);
                            break;
                    }
                    break;
                    
                case "コンプリート報酬":
                    iconNum = m_missionBase.complete_reward_num;
                    ev = m_missionBase.complete_reward_ev;
                    resultData = m_missionBase.complete_reward_data;
                    item.m_content.text = string.Empty;
                    item.m_content2.text = "特殊クリア報酬コンプリートで獲得";
                    item.m_content2.transform.localPosition = item.m_content.transform.localPosition;
                    leftMessage = 0;
                    rightMessage = 25;
                    break;
                    
                case "初回クリア報酬":
                    iconNum = m_missionBase.first_clear_reward_num;
                    ev = m_missionBase.first_clear_reward_ev;
                    resultData = m_missionBase.first_clear_reward_data;
                    item.m_content.text = string.Empty;
                    item.m_content2.text = string.Empty;
                    leftMessage = 50;
                    rightMessage = -25;
                    break;
            }
            // iconNum comes from the *_reward_num fields for fixed sections and from the filtered
            // array length for special ones. resultData and ev must each hold at least iconNum
            // entries.
            for(int j = 0; j < iconNum; j++)
            {
                bool isGet = false;
                // A reward counts as obtained when its reward_id equals any of the first
                // reward_num ids in the save data.
                for(int l = 0; l < saveRewardnum; l++)
                {
                    if(resultData[j].reward_id == saveRewardId[l])
                    {
                        isGet = true;
                        break;
                    }
                }
                // leftMessage and rightMessage are set by every section case above, so values
                // never leak from the previous item.
                item.SetIcon(j, resultData[j], ev[j], isGet, false, m_scrollView, leftMessage, rightMessage, new RewardIcon.CallBack(OpenMessage), new RewardIcon.CallBack(CloseMessage));
            }

            // For i equal to 0 the first term is zero, so the first item sits exactly at
            // m_rewardListStartHeight.
            if(i == 0)
                m_listObject[i].transform.localPosition = new Vector3(0f ,i * (-item.GetBGHeight() - 10) + m_rewardListStartHeight, 0f);
            else
            {
                // Each later item goes 20 below the bottom of the previous one. Previous y -125
                // with height 200 gives -345.
                float y = m_listObject[i - 1].transform.localPosition.y;
                m_listObject[i].transform.localPosition = new Vector3(0, y - m_beforHei - 20, 0f);
            }

            // Read after the icons and layout calls, so the next item is spaced from this item's
            // filled height.
            m_beforHei = item.GetBGHeight();

            // m_titleText keeps the unlocalized title, so this test still matches after the label
            // text was replaced. The bounds check stops the condition id from being read past the
            // last condition.
            if(m_titleText[i].StartsWith("特殊クリア報酬"))
            {
                specialClearIndex++;
                if(specialClearIndex < m_missionBase.sp_condition_id.Length)
                    specialClearCondition = m_missionBase.sp_condition_id[specialClearIndex];
            }


        }
    }

    /// <summary>
    /// Called when the tooltip opens. It records the scroll position, and Update starts polling it.
    /// </summary>
    private void ScrollViewDragStart()
    {
        m_isDragging = true;
        m_dragStartPos = m_scrollView.transform.localPosition;
    }

    private void ScrollViewDragEnd()
    {
        m_isDragging = false;
    }

    private void ScrollViewDragUpdate()
    {
        // Hides the bubble once the scroll view has moved more than one unit. m_isDragging stays
        // true until CloseMessage.
        if (Vector3.Distance(m_dragStartPos, m_scrollView.transform.localPosition) > 1.0f)
        {
            m_hukidashiObject.SetActive(false);
        }
    }

    private void OpenMessage(GameObject icon_object)
    {
        RewardIcon item = icon_object.GetComponent<RewardIcon>();

        m_hukidashiObject.SetActive(true);
        // The icon's world position is converted into the bubble parent's local space and raised
        // 100 units. The left (-20) and right (+35) nudges can both apply.
        m_hukidashiObject.transform.localPosition = m_hukidashiObject.transform.parent.InverseTransformPoint(icon_object.transform.position) + Vector3.up * 100.0f;
        if (item.IsAdjustMessageLeft == true)
        {
            m_hukidashiObject.transform.localPosition += new Vector3(-20, 0);
        }

        if (item.IsAdjustMessageRight == true)
        {
            m_hukidashiObject.transform.localPosition += new Vector3(35, 0);
        }
        m_hukidashiLabel.text = item.m_messageLabel.text;
        ScrollViewDragStart();
    }

    private void CloseMessage(GameObject icon_object)
    {
        m_hukidashiObject.SetActive(false);
        ScrollViewDragEnd();
    }

    /// <summary>
    /// Returns circled numerals for 1 to 9 only, and the empty string for any other number.
    /// </summary>
    private string GetCircleNo(int no)
    {
        switch (no)
        {
            case 1:return "①";
            case 2:return "②";
            case 3:return "③";
            case 4:return "④";
            case 5:return "⑤";
            case 6:return "⑥";
            case 7:return "⑦";
            case 8:return "⑧";
            case 9:return "⑨";
        }
        return string.Empty;
    }	
}
