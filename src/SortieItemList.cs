/*
 * Shows the sortie item picker. Start builds the title bar with a back button, then InfoSetting
 * gathers master and owned items with common_type 1. CreateListItem adds one row for each owned
 * item with a count above zero and arms a delayed display transition, which Update plays. Tapping
 * a row toggles the static selection, writes it to StorageData.SortieItemId and leaves through
 * OnBackButton. OnBackButton pushes m_backSceneNo and destroys this scene once the hide transition
 * ends.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 出撃アイテム変更選択リスト
/// </summary>
public class SortieItemList : MonoBehaviour
{
    public GameObject m_titleBoardPrefab;			// タイトルバープレハブ
    public Transform m_topRoot;						// プレハブのトップ回転 
    public GameObject m_listItemPrefab;				// リスト項目のプレハブ
    public GameObject m_listgrid;					// 表示リストのグリッド
    public GameObject m_minimapMaskObject;			// ミニマップマスクオブジェクト

    /// <summary>
    /// -175+13 puts the title bar at y = -162 under m_topRoot.
    /// </summary>
    public Vector3 m_titleBoardPos = new Vector3(0f, -175+13f, 0f);		// タイトルバープレハブ位置

    public float m_waitTime = 0.1f;
    /// <summary>
    /// These statics outlive each screen instance. InfoSetting reloads only the id from
    /// StorageData; m_selectItem keeps its previous value until a row is tapped.
    /// </summary>
    public static int m_selectItemMstId = 0;
    public static GssSiteSystem.GameConnectProt.s_item_base_param m_selectItem = null;


    // 展開
    private TitleBoard m_titleBoardScript;
    private float m_currentWaitTime = 0;
    private bool m_screenAnimePlay = false;
    private List<GssSiteSystem.GameConnectProt.s_item_base_param> m_itemList = null;
    private List<GssSiteSystem.GameConnectProt.s_item_save_data> m_myItemList = null;

    /// <summary>
    /// The scene that OnBackButton pushes; it defaults to SortieConfirmation.
    /// </summary>
    public static SceneNo m_backSceneNo = SceneNo.SortieConfirmation;		// 前画面
    
    // Use this for initialization
    void Start()
    {
        // タイトルバー 
        GameObject titleBoard = Instantiate(m_titleBoardPrefab) as GameObject;
        titleBoard.transform.parent = m_topRoot;
        titleBoard.transform.localPosition = m_titleBoardPos;
        titleBoard.transform.localScale = Vector3.one;
        m_titleBoardScript = titleBoard.GetComponent<TitleBoard>();
        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back,string.Empty);
        m_titleBoardScript.SetTitle("出撃アイテム選択",() => { this.OnBackButton(); });

        // The minimap mask is shown only while the mission UI exists.
        if (MissionSelection.IsExistUi)
        {
            m_minimapMaskObject.SetActive(true);
        }

        // 表示するアイテムリストの作成
        InfoSetting();

        // 表示リストに作成
        CreateListItem();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_screenAnimePlay == true)
        {
            // Waits until the accumulated frame time exceeds m_waitTime, 0.1 s by default, then
            // plays the display transition once.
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
        // The mission UI is kept only when returning to SortieConfirmation; any other next scene
        // destroys it.
        if (SceneManager.nextSceneNo != SceneNo.SortieConfirmation)
        {
            // ミッションUIが装着されているなら破棄
            if (MissionSelection.IsExistUi)
            {
                MissionSelection.DestroyObjects();
            }
        }
    }

    // 表示するアイテムリストの作成
    private void InfoSetting()
    {
        // アイテムマスター情報作成
        m_itemList = new List<GssSiteSystem.GameConnectProt.s_item_base_param>();
        // マイアイテム情報作成
        m_myItemList = new List<GssSiteSystem.GameConnectProt.s_item_save_data>();

        {
            var items = StorageData.saveData.m_masterDataItem;
            for (int i = 0; i < items.Length; i++)
            {
                // Only master entries with common_type 1 are offered. Owned entries are filtered
                // the same way below.
                if (items[i].common_type == 1)
                {
                    m_itemList.Add(items[i]);
                }
            }
        }

        {
            // The owned-item list is copied to an array before filtering.
            var items = StorageData.m_itemSaveDataList.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].common_type == 1)
                {
                    m_myItemList.Add(items[i]);
                }
            }
        }

        // Restores the stored selection so the matching row shows as selected.
        m_selectItemMstId = StorageData.SortieItemId;
    }

    // 作成処理
    private void CreateListItem()
    {
        float deviationY = -280f;
        int count = 0;
        for (int i = 0; i < m_itemList.Count; i++)
        {
            GssSiteSystem.GameConnectProt.s_item_base_param itemBaseParam = m_itemList[i];

            // 入手したアイテム情報を探す
            GssSiteSystem.GameConnectProt.s_item_save_data itemSaveData = null;
            // A linear search for each master item; the first owned entry with the same
            // item_mst_id is used.
            for (int j = 0; j < m_myItemList.Count; j++)
            {
                if (m_myItemList[j].item_mst_id == m_itemList[i].item_mst_id)
                {
                    itemSaveData = m_myItemList[j];
                    break;
                }
            }

            // 所持していないアイテムはリストに追加しない
            if (itemSaveData == null || itemSaveData.num <= 0)
            {
                continue;
            }

            GameObject itemObject = Instantiate(m_listItemPrefab) as GameObject;
            itemObject.transform.parent = m_listgrid.transform;
            // Rows stack downward 280 units apart: y = 280 - 280 * count gives 280, 0, -280 for
            // the first three shown rows.
            itemObject.transform.localPosition = new Vector3(0f, 280 + deviationY * count, 0f);		// 場所設定
            itemObject.transform.localRotation = Quaternion.identity;	// 角度設定
            itemObject.transform.localScale = Vector3.one;				// 倍率

            OutGameListItem outGameListitem = itemObject.GetComponent<OutGameListItem>();
            outGameListitem.m_thumbnail.StartLoadItemThumbnail(itemBaseParam.item_mst_id);			// サムネール
            outGameListitem.m_useButton.GetComponent<UIDragScrollView>().scrollView = m_listgrid.transform.parent.GetComponent<UIScrollView>();

            outGameListitem.Title = itemBaseParam.name;
            outGameListitem.Num = itemSaveData.num.ToString();
            outGameListitem.Message = itemBaseParam.item_description;

            outGameListitem.ItemBaseParam = itemBaseParam;
            outGameListitem.ItemSaveData = itemSaveData;


			if(itemSaveData.num > 0){
				outGameListitem.UseCB = new OutGameListItem.CallBack(ListItemCB);   // 使用するコールバック
			}else{
				outGameListitem.SetEnable(false);
				if( itemBaseParam.item_mst_id == m_selectItemMstId ) {
					m_selectItemMstId = 0;
					m_selectItem = null;
				}
			}

            // The selected row offers removal, with a different sprite and a tint set on the
            // button's second UIButton component. All other rows offer setting.
            if (itemBaseParam.item_mst_id == m_selectItemMstId)
            {
                outGameListitem.m_buttonLabel.text = "はずす";
                outGameListitem.m_useButton.GetComponent<UISprite>().spriteName = "ui_multi_btn11";
                outGameListitem.m_useButton.GetComponents<UIButton>()[1].defaultColor = new Color(235f/255f, 170f/255f, 210f/255f, 1f);
            }
            else
            {
                outGameListitem.m_buttonLabel.text = "セットする";
                outGameListitem.m_useButton.GetComponent<UISprite>().spriteName = "ui_multi_btn10";
            }

            count++;
        }

        // Arms the delayed display transition that Update plays after m_waitTime.
        m_screenAnimePlay = true;
    }

    // アイテム使用処理
    private void ListItemCB(OutGameListItem item)
    {
		// m_itemListからitemを検索
		for(int i=0;i<m_itemList.Count;i++){
			// Rows are matched to m_itemList by item_mst_id. Tapping the row that is already
			// selected clears the selection; tapping any other row selects it.
			if (m_itemList [i].item_mst_id == item.m_itemBaseParam.item_mst_id) {
                //SE
			    if ( m_itemList [i].item_mst_id == m_selectItemMstId ) {
					m_selectItemMstId = 0;
					m_selectItem = null;
                    CriSoundManager.PlayCommonSe("SE_SYS_CANCEL");
                } else {
					m_selectItemMstId = m_itemList [i].item_mst_id;
					m_selectItem = m_itemList [i];
                    CriSoundManager.PlayCommonSe("SE_SYS_DECIDE_1");
                    CriSoundManager.PlayCommonSe("SE_SYS_SPECIAL_WIPE");
                }
				break;
			}
		}

        // Removes the tapped row's UIPlayCriSound component before the screen closes.
        Destroy( item.GetComponentInChildren<UIPlayCriSound>() );
		// The result is stored even when the selection was cleared (id 0), and then the screen
		// closes.
		StorageData.SortieItemId = m_selectItemMstId;
		OnBackButton ();
    }

	/// <summary>
	/// 戻るボタンを選択
	/// </summary>
	public void OnBackButton()
	{
		SceneManager.Push(m_backSceneNo);

		// The current scene is destroyed only after the hide transition finishes.
		ScreenSwitchingDirecting.Ref.ScreenHide( 
          () =>
          {
            NextScene();
          }
        );
	}

    /// <summary>
    /// 各画面の遷移を行う
    /// </summary>
    private void NextScene()
    {
      SceneManager.CurrentSceneDestroy();
    }
}
