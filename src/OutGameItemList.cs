/*
 * Shows the player's owned items as a list under a title board with a back button. Start builds
 * the title board, loads master and save item data in InfoSetting, and makes one row per owned
 * item in CreateListItem. Update then waits m_waitTime before playing the shared screen-display
 * transition. A row callback either starts the repair flow and rebuilds the list when it closes,
 * or asks for confirmation and shows the before-and-after count panel. RefreshList reloads data,
 * destroys the old rows and builds new ones, in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using GssSiteSystem.GameConnectProt;

/// <summary>
/// アイテム一覧（マイページで共通使用）
/// </summary>
public class OutGameItemList : MonoBehaviour
{
	/// <summary>
	/// Assigned only in Start, so Ref is null before the first Start and afterwards points at the
	/// most recently started instance.
	/// </summary>
	private static OutGameItemList m_instance = null;
	public static OutGameItemList Ref
	{
		get { return m_instance; }
	}

	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

    public GameObject m_listItemPrefab;
    public GameObject m_listgrid;
    /// <summary>
    /// Scales the result panel in and out; OpenDialog and CloseDialog only swap its from and to
    /// values.
    /// </summary>
    public TweenScale m_tweenScale;

    // ダイアログ上表記用
    public UILabel m_dailogMessageLabel;            // アイテム名
    public UILabel m_dailogChangeNumLeftLabel;      // 使用前の所持数
    public UILabel m_dailogChangeNumRightLabel;     // 使用後の所持数
    public UILabel m_dailogRestNumLabel;            // 残数

    /// <summary>
    /// Static so callers can set the return scene before pushing ItemList; OnBackButton pushes it.
    /// </summary>
    public static SceneNo m_backSceneNo = SceneNo.MyPage;

    private TitleBoard m_titleBoardScript;

    /// <summary>
    /// Delay in seconds between building the list and playing the display transition.
    /// </summary>
    public float m_waitTime = 0.1f;                             // 画面演出移行タイマー
    private float m_currentWaitTime = 0.0f;
    private bool m_screenAnimePlay;

    private string m_selectItemTitle;

    private List<s_item_base_param> m_itemList;         // マスタに登録されているアイテム情報
    private List<s_item_save_data> m_myItemList;        // セーブデータに保存されているアイテム情報

	void Start()
    {
        m_instance = this;
        GameObject titleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
        titleBoard.transform.parent = m_topRoot;
        titleBoard.transform.localPosition = m_titleBoardPos;
        titleBoard.transform.localScale = Vector3.one;
        m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItem, string.Empty);
        m_titleBoardScript.SetTitle("アイテム一覧", OnBackButton);
        TitleBoard.Ref.ItemButtonSuspend(true);
        // ボタンが押せるようになったタイミングでタップが多いと暗転したままになり
        // 表示が崩れるので封じる。
        m_itemObjectList = new List<GameObject>();
        // InfoSetting fills both source lists, and CreateListItem then appends to
        // m_itemObjectList, which is why that list is created just above.
        InfoSetting();
        CreateListItem();
    }
    /// <summary>
    /// 画面演出再生
    /// </summary>
    void Update()
    {
        // 画面演出
        if (m_screenAnimePlay)
        {
            // The comparison is strict. With m_waitTime 0.1 and frames of 0.03 s, the timer reads
            // 0, 0.03, 0.06, 0.09 and 0.12, so the display fires on the fifth Update. The timer is
            // never reset, so rebuilds from RefreshList play the transition on the next frame.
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

    /// <summary>
    /// アイテム情報設定
    /// </summary>
    void InfoSetting()
    {
        // ゲット済みのアイテム一覧を作成
        m_itemList = new List<s_item_base_param>();
        m_myItemList = new List<s_item_save_data>();

        // マスタに登録されているアイテム情報を取得
        s_item_base_param[] itemMasterList = StorageData.saveData.m_masterDataItem;
        // Copies into freshly created lists on each call, so RefreshList works from current data.
        for (int i = 0; i < itemMasterList.Length; i++)
        {
            m_itemList.Add(itemMasterList[i]);
        }

        // セーブデータに保存されているアイテム情報を取得
        s_item_save_data[] mySaveItemList = StorageData.m_itemSaveDataList.ToArray();
        for (int i = 0; i < mySaveItemList.Length; i++)
        {
            m_myItemList.Add(mySaveItemList[i]);
        }
    }

    // リストアイテム
    private List<OutGameListItem> m_outGameItemList;    // リスト作成時のアイテムクラスoutGameListItemのリスト
    private List<GameObject> m_itemObjectList;          // 作成したアイテムのGameObjectリスト

    /// <summary>
    /// リストアイテム作成
    /// </summary>
    void CreateListItem()
    {
        // Negative spacing stacks the rows downward.
        float itemSizeY = -200.0f;

        // アイテムのリストを作成
        m_outGameItemList = new List<OutGameListItem>();

        int itemNum = 0;
        // Each master item is matched to the first save entry with the same item_mst_id by linear
        // search. Items with no entry, or with a count of 0 or less, get no row.
        for (int i = 0; i < m_itemList.Count; i++)
        {
            // アイテムベースパラメータを取得
            s_item_base_param itemBaseParam = m_itemList[i];

            // ゲット済みのアイテムかどうかを調べる
            s_item_save_data itemSaveData = null;
            for (int j = 0; j < m_myItemList.Count; j++)
            {
                if (m_myItemList[j].item_mst_id == m_itemList[i].item_mst_id)
                {
                    itemSaveData = m_myItemList[j];
                    break;
                }
            }

            // ゲット済みでなければ表示しない
            if (itemSaveData == null || itemSaveData.num <= 0)
            {
                continue;
            }

            GameObject obj = Instantiate(m_listItemPrefab) as GameObject;
            obj.transform.parent = m_listgrid.transform;
            // itemNum counts only rows actually created, so skipped items leave no gap. If the
            // second of three master items is not owned, the rows sit at y = 0 and -200.
            obj.transform.localPosition = new Vector3(0.0f, itemSizeY * itemNum, 0.0f);
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            
            m_itemObjectList.Add(obj);
            OutGameListItem itemScript = obj.GetComponent<OutGameListItem>();
            itemScript.m_thumbnail.StartLoadItemThumbnail(itemBaseParam.item_mst_id);
            itemScript.Title = itemBaseParam.name;
            itemScript.Num = itemSaveData.num.ToString();
            itemScript.Message = itemBaseParam.item_description;
            itemScript.UseCB = ListItemCB;
            itemScript.ItemBaseParam = itemBaseParam;
            itemScript.ItemSaveData = itemSaveData;
            itemScript.DispButton = false;
            itemScript.BGspriteSize = 165;

            // Only RepairHP and CapacityUp rows keep their button enabled; every other item type
            // is disabled through SetEnable(false).
            switch((StorageData.GiftType)itemBaseParam.common_type )
            {
                case StorageData.GiftType.RepairHP:
                case StorageData.GiftType.CapacityUp:
                    break;
                default:
                    itemScript.SetEnable( false );
                    break;
            }

            m_outGameItemList.Add(itemScript);

            itemNum++;
        }

        // 画面演出
        m_screenAnimePlay = true;
    }

    // ダイアログで使用する変数
    private int m_beforeNum;
    private int m_afterNum;

    /// <summary>
    /// リストアイテムのボタンコールバック
    /// </summary>
    /// <param name="item"></param>
    void ListItemCB(OutGameListItem item)
    {
        // Saved for the confirm dialog's yes callback, which reads it when the button is pressed.
        m_selectItemTitle = item.Title;

        // タイトルボードの「アイテム」ボタンをタップしたことにする
        switch ((StorageData.GiftType)item.ItemBaseParam.common_type)
        {
            case StorageData.GiftType.RepairHP:
                // RepairHP reuses the title board's item-button flow, and the list is rebuilt when
                // the repair screen closes so the shown counts are reloaded from save data.
                TitleBoard.Ref.OnItemButton();
                TeamRepair.Ref.HpLackMessage = false;
                TeamRepair.Ref.m_closeCB += () =>
                    {
                        RefreshList();
                    };
                break;
            
            case StorageData.GiftType.CapacityUp:
                // Example: a count of 3 gives 3 and 2, which the yes button shows as 3 / 999 and 2
                // / 999 with 2 remaining. The callback reads these fields when pressed, not when
                // the dialog opens.
                m_beforeNum = item.ItemSaveData.num;
                m_afterNum = item.ItemSaveData.num - 1;

                CommonMessageDialogScript.DialogSetting setting = new CommonMessageDialogScript.DialogSetting();

                string messageWindow = item.Title + " を使用しますか？";

                setting.SetMessage(messageWindow);

                string[] buttonString = new string[] { "はい", "いいえ" };
                CommonMessageDialogScript.DialogSetting.ButtonColor[] buttonColor = new CommonMessageDialogScript.DialogSetting.ButtonColor[]
                        {
                            CommonMessageDialogScript.DialogSetting.ButtonColor.Red,
                            CommonMessageDialogScript.DialogSetting.ButtonColor.Blue
                        };

                EventDelegate.Callback[] cb = new EventDelegate.Callback[]
                    {
                        () => 
                        { 
                            OpenDialog(m_selectItemTitle, m_beforeNum, m_afterNum, 999, m_afterNum);
                        },

						() => {}
                    };

                setting.SetButton(2, buttonString, buttonColor, cb);

                CommonMessageDialogScript.Ref.OpenDialog(setting);
                break;
        }
    }

    /// <summary>
    /// ダイアログを表示する
    /// </summary>
    /// <param name="title">アイテム名</param>
    /// <param name="left_num">減らす前の数</param>
    /// <param name="right_num">減らした後の数</param>
    /// <param name="max_num">最大数</param>
    /// <param name="rest_num">残り何個か</param>
    void OpenDialog(string title, int left_num, int right_num, int max_num, int rest_num)
    {
        // Fills the panel labels, then scales the panel in from zero on X and Y while Z stays 1.
        m_dailogMessageLabel.text = title + " を\n使用しました";
        m_dailogChangeNumLeftLabel.text = left_num.ToString() + " / " + max_num.ToString();
        m_dailogChangeNumRightLabel.text = right_num.ToString() + " / " + max_num.ToString();
        m_dailogRestNumLabel.text = rest_num.ToString();

        m_tweenScale.from = new Vector3(0.0f, 0.0f, 1.0f);
        m_tweenScale.to = new Vector3(1.0f, 1.0f, 1.0f);
        // Rewinding before enabling makes the tween replay from its new from value.
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
    }

    /// <summary>
    /// ダイアログを非表示
    /// </summary>
    public void CloseDialog()
    {
        m_tweenScale.from = new Vector3(1.0f, 1.0f, 1.0f);
        m_tweenScale.to = new Vector3(0.0f, 0.0f, 1.0f);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.enabled = true;
    }

    /// <summary>
    /// 戻るボタンをタップしたときのコールバック
    /// </summary>
    public void OnBackButton()
    {
        // The back scene is pushed first; the current scene is destroyed only after the transition
        // has finished hiding the screen.
        SceneManager.Push(m_backSceneNo);
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    /// <summary>
    /// アイテム画面のシーンを閉じる
    /// </summary>
    void NextScene()
    {        
        SceneManager.CurrentSceneDestroy();
    }

    /// <summary>
    /// 作成したリストアイテムを全て削除する
    /// </summary>
    void AllListDestroy()
    {
        for (int i = m_outGameItemList.Count - 1; i >= 0; i--)
        {
            Destroy(m_outGameItemList[i].gameObject);
        }
    }

	public void RefreshList()
	{
		// Order matters: data is reloaded before the rows are rebuilt, and DestroyList clears
		// m_itemObjectList so CreateListItem starts from an empty list.
		InfoSetting();
		DestroyList();
		CreateListItem();
	}

	private void DestroyList()
	{
		for(int ii =  m_itemObjectList.Count - 1; ii >= 0; ii--)
		{
			// Unity destroys these at the end of the frame, so old and new rows exist together
			// until then.
			Destroy(m_itemObjectList[ii]);
		}
		m_itemObjectList.Clear();
	}
}
