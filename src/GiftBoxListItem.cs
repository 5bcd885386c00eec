/*
 * One row of the present list. GiftBox creates it, sets m_uniqID to the row index and assigns both
 * callbacks, then calls SetData with one present entry. The receive button and the thumbnail pass
 * m_uniqID back through their callbacks; nothing happens while a callback is unset.
 */
using UnityEngine;

public class GiftBoxListItem : MonoBehaviour 
{
	#region Unity設定
    [SerializeField]
    public UILabel m_listTitle;
    [SerializeField]
    public UILabel m_infolabel;
    [SerializeField]
    public UILabel m_fixedDate;
    [SerializeField]
    public UILabel m_itemNumLabel;
    [SerializeField]
    public GameObject m_thumbnailObj;
    public int m_uniqID = 0;

	#endregion

	protected System.Action<int> m_itemSelectCB;
    protected System.Action<int> m_thumbnailSelectCB;

    /// <summary>
    /// Collider on the thumbnail button; SetData destroys it for every type except 10 and 11.
    /// </summary>
    public BoxCollider m_ThumbnailButtonCollider;

    public enum GiftType
    {
        Free = 0,
        QuestDrop = 1,
        SpecialClear = 2,
        FirstClear = 3,

        InitialItem = 10,
        LoginBonus = 11,
        Invitation = 12,
        SerialCode = 13,
        Announcement = 14,
        RankUpReward = 15,
		ActualReward = 16,

        Shop = 20,
        Gasha = 21,
        ExchangeOffice = 22,

        Development = 30,
        Sale = 31,

        FriendsRelated = 40,

		EventReward = 50,

		FromOperations = 99,
    }

    private string[] infotext = { string.Empty, "ログインボーナスの報酬です。", "ショップの購入品です。", "クエストの報酬です。"
                                  , "イベントの報酬です。", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, "運営からの補填です。", string.Empty, string.Empty, string.Empty
                                  , string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty};

    /// <summary>
    /// Write-only setters; GiftBox assigns SelectListItem and OnThumbnailSelect through them.
    /// </summary>
    public System.Action<int> itemSelectCB { set { m_itemSelectCB = value; } }
    public System.Action<int> thumbnailSelectCB { set { m_thumbnailSelectCB = value; } }


    public void OnThumbnailClick()
    {
        if(m_thumbnailSelectCB != null)
        {
            m_thumbnailSelectCB(m_uniqID);
        }
    }
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	public void OnReceiveButton()
	{
		if(m_itemSelectCB != null)
		{
			m_itemSelectCB(m_uniqID);
		}
	}
	
	/// <summary>
	/// Fills the labels. limit_date must match yyyyMMddHHmmss exactly or ParseExact throws, and
	/// only the month, day, hour and minute are shown, each as two digits. Index 0 of the
	/// GetItemName result goes to the info label and index 1 to the count label.
	/// </summary>
	public void SetData(GssSiteSystem.GameConnectProt.s_present_data present_data)
	{
        string loadStr = "yyyyMMddHHmmss";
        System.DateTime date = System.DateTime.ParseExact(present_data.limit_date, loadStr, null);
        string[] itemString = StorageData.GetItemName(present_data.common_type, present_data.common_mst_id, present_data.num);

		m_listTitle.text = present_data.text;
        m_infolabel.text = itemString[0];
        m_itemNumLabel.text = itemString[1];
		m_fixedDate.text = string.Format(LanguageManager.getText("受取期限 {0}/{1} {2}：{3}")
		                                 , date.Month.ToString("D2"), date.Day.ToString("D2")
		                                 , date.Hour.ToString("D2"), date.Minute.ToString("D2"));

        StorageData.ItemLoadThumbnail(present_data.common_mst_id, present_data.common_type, m_thumbnailObj);

        // Only types 10 and 11, the ones GiftBox opens an info view for, keep the thumbnail
        // collider. The field is nulled so that a later SetData skips the destroy.
        switch (present_data.common_type)
        {
            case 10:
            case 11:
                break;

            default:
                if (m_ThumbnailButtonCollider != null)
                {
                    Destroy(m_ThumbnailButtonCollider);
                    m_ThumbnailButtonCollider = null;
                }
                break;
        }
	}
}
