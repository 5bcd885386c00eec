/*
 * Shows up to ten rooms as instantiated MultiRoomListItem rows and reports the chosen one back to
 * MultiQuestSelect. Tapping a row or closing runs a slide-out tween whose finish callback reads
 * endMode. A value of 1 destroys the window and calls backCommand, and 2 calls listCallBack with
 * the stored index and then destroys the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マルチのルーム一覧掲載用。
/// </summary>
public class MultiRoomList : MonoBehaviour {

	/// <summary>
	/// Rows stack downward by this step, so the row with i=3 sits at y=-540.
	/// </summary>
	private const float m_itemHeight = 180.0f;

	/// <summary>
	/// 出現タイミングなどの演出用
	/// </summary>
	public TweenPosition inoutAnime;

	/// <summary>
	/// 一覧に使う項目
	/// </summary>
	public GameObject m_listItem;

	/// <summary>
	/// 終了モード…
	/// 移動後のメソッドでコールされるところ。
	/// </summary>
	public int endMode;

	/// <summary>
	/// 連動するマルチクエストセレクト
	/// </summary>
	public MultiQuestSelect select;

	/// <summary>
	/// バーの中に出すアイテムリスト
	/// </summary>
	public GameObject m_addList;

	/// <summary>
	/// Set by TouchCallback and read by finish when endMode is 2.
	/// </summary>
	private int m_index = -1;

	/// <summary>
	/// 一覧を決められたセッティングで追加する。
	/// </summary>
	/// <param name="l"></param>
	public void setup( List<QuestMultiManager.GameRoomInfo> l ){

		// Counts the rows created: with 15 rooms, only rows 0 to 9 are built.
		int index = 0;

		for (int i = 0; i < l.Count; ++i) {
			GameObject item = (GameObject)Instantiate (m_listItem);
			item.transform.parent = m_addList.transform;
			item.transform.localScale = new Vector3(1f, 1f, 1f);
			item.transform.localPosition = new Vector3 (0f, i * -m_itemHeight, 0.0f);
			item.transform.localRotation = new Quaternion (0f, 0f, 0f,0f);

			//ここからinstantiateしたあとの処理
			item.GetComponent<MultiRoomListItem> ().setup (
				l [i].unitID,
				l [i].unitLv,
				l [i].pilotID,
				l [i].pilotLv,
				l [i].skill,
                l[i].userName,
                l[i].user_lv,
				l [i].maxNum,
				l [i].userNum,
				i,
				TouchCallback,
                l[i].cp
			);
			index++;
			if (index >= 10) {
				break;
			}
		}
	}

    public void updateList()
    {
        select.updateList();
    }

    /// <summary>
    /// すべての項目を削除する。
    /// </summary>
    public void removeList() {
		if (m_addList == null) {
			return;
		}
		Debug.LogError(m_addList.transform.childCount);
		//全オブジェクト探索
		List < Transform > children = new List< Transform >();

		for( int i = 0; i < m_addList.transform.childCount; ++i ){
			children.Add(m_addList.transform.GetChild(i));
		}

		// Children are collected first and then detached and destroyed, so the destroy loop never
		// walks a child list that changes under it.
		for (int i = 0; i < children.Count; ++i) {
			children[i].transform.parent = null;
			Destroy (children [i].gameObject);
		}

        children.Clear();

        // なんか知らんが再起動すると崩れるので一応
        rePositionList();
    }

	public void rePositionList()
	{
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start(){
		endMode = 0;
		startAnime ();
	}

	//開始アニメーション
	public void startAnime(){
		// Slides in from x=1000 to 0 over half a second. Start calls this with endMode reset to 0.
		inoutAnime.from.Set (1000f, 0f, 0f);
		inoutAnime.to.Set (0f, 0f, 0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled = true;
		inoutAnime.ResetToBeginning ();
	}

	//終了アニメーション
	public void endAnime(){
		inoutAnime.from.Set (0f, 0f, 0f);
		inoutAnime.to.Set (1000f, 0f, 0f);
		inoutAnime.duration = 0.5f;
		inoutAnime.enabled = true;
		inoutAnime.ResetToBeginning ();
		// Cleared first so that only one finish callback is registered, even when endAnime runs
		// more than once.
		inoutAnime.onFinished.Clear ();
		inoutAnime.onFinished.Add (new EventDelegate(finish));
	}

	/// <summary>
	/// 戻る
	/// </summary>
	public void close(){
		endMode = 1;
		endAnime ();

	}

	/// <summary>
	/// 項目つかみ/入室
	/// </summary>
	public void finish(){
		// With endMode 0, finish does nothing.
		if (endMode == 1) {
			DestroyImmediate (this.gameObject);
			select.backCommand (); 
		} else if (endMode == 2) {
			select.listCallBack(m_index);
			DestroyImmediate (this.gameObject);
		}
	}

	/// <summary>
	/// 入室のタッチコールバック
	/// </summary>
	/// <param name="i">部屋のインデックス</param>
	public void TouchCallback(int i){
		// The index passed by the row is its position i from setup, which listCallBack checks
		// against its own lists.
		m_index = i;
		endMode = 2;
		endAnime ();
	}
}
