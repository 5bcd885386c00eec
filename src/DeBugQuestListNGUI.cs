/*
 * Builds a debug list of quests inside an NGUI scroll panel and hands the chosen QuestData to a
 * caller-supplied callback. ListOpen stores the callback and finds the grid under the panel. It
 * then creates one item per m_questData entry, stacks them downward, and wires each item's select
 * callback to ListItemSelectCB. ListItemSelectCB maps the clicked index, or a forced map id from
 * save data, back to m_questData.
 */
using UnityEngine;

public class DeBugQuestList : MonoBehaviour {

    public delegate void CallBack( QuestData data );

    public GameObject m_customListItemPrefab;
    public GameObject m_listPanelObject;
    public UIGrid m_listGrid;
    public QuestData[] m_questData;
    
    private CallBack m_callBack = null;

    /// <summary>
    /// Searches the scene on every access instead of caching, so it returns null when no instance
    /// exists.
    /// </summary>
    public static DeBugQuestList Ref {
        get {
            return FindObjectOfType<DeBugQuestList>();
        }
    }

    void Start() {
    }

    void Update () {
    }

    public void ListOpen( CallBack callback ) {
        m_callBack = callback;
		// The callback is stored before these checks, so it stays set even when the method returns
		// early.
		if( m_listPanelObject == null ) {
			return;
		}

		var _floorCustomList = m_listPanelObject.transform.GetComponentInChildren<UIGrid>();
		if( _floorCustomList == null ) {
			return;
		}
        m_listGrid = _floorCustomList;

		var _listScroll = m_listPanelObject.GetComponent<UIScrollView>();
		float _scale = 0.5f;
		for(int i = 0; i < m_questData.Length; i++) {
			var _tmp = (GameObject)Instantiate(m_customListItemPrefab);
			_tmp.layer = m_listGrid.gameObject.layer;
			_tmp.transform.parent = m_listGrid.transform;
			// At scale 0.5 the items step down 60 units apart: item 0 sits at y 250, item 1 at 190
			// and item 2 at 130.
			_tmp.transform.localPosition = new Vector3( 0, 250-120*_scale * i, 1 );
			_tmp.transform.localRotation = Quaternion.identity;
			_tmp.transform.localScale = Vector3.one * _scale;
			var _instance = _tmp.GetComponent<UIDragScrollView>().scrollView = _listScroll;
			// Index 0 is always shown as the cancel entry in place of its title. Every other title
			// is a format string that receives the item index as argument {0}.
			if( i > 0 ) {
				_tmp.GetComponent<UICustomListItemScript>().LabelText = string.Format( m_questData[i].m_title, i );
			} else {
				_tmp.GetComponent<UICustomListItemScript>().LabelText = "▲キャンセル";
			}
			_tmp.GetComponent<UICustomListItemScript>().uniqID = i;
			_tmp.GetComponent<UICustomListItemScript>().itemSelectCB = ListItemSelectCB;
		}
		_listScroll.ResetPosition();
	}

	private void ListItemSelectCB( int uniqId ) {
        // A non-negative forced map id overrides the clicked item, including the cancel entry at
        // index 0.
        if( StorageData.saveData.m_appData.m_forceMapId >= 0 ) {
            uniqId = StorageData.saveData.m_appData.m_forceMapId;
        }
        m_callBack( m_questData[uniqId] );
	}
}
