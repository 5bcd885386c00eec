/*
 * Builds a vertical list of item prefabs inside the UIGrid found under this object in Start, and
 * wires each item to this object's UIScrollView and a selection callback. Release disables the
 * items at once and destroys them after a short delay. An optional BoxCollider is moved onto the
 * list while items exist and moved away again otherwise. The scroll helpers pass the scroll view
 * and grid on to UtilityScript.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScrollMenu : MonoBehaviour
{

	public GameObject	m_customListItemPrefab;	// アイテムプレハブ
	public float		m_scale = 0.5f;			// 表示スケール
	public BoxCollider	m_mask;

	public static UICustomListItemScript	m_cbOptionItem;
	public static object					m_cbOptionParamStruct;

	List<UICustomListItemScript>	m_items = new List<UICustomListItemScript>();	// アイテムの実体
	/// <summary>
	/// Found in Start; Create and Release do nothing before that.
	/// </summary>
	UIGrid				m_listGrid;						// このツリー内でのリストグリッド

	//--------------------------------------------------------------------------------
	//	指定された配置情報から、アイテムを生成する
	//--------------------------------------------------------------------------------
	public List<UICustomListItemScript> Create<T>( T[] paramStruct, Action<int> onSelectItem )
	{
		// Only the array's length is used; returns null if Start has not run.
		if ( m_listGrid == null ) {
			return null;
		}
		
		// Only the list is emptied, so item objects from an earlier Create stay under the grid
		// unless Release was called.
		m_items.Clear();
		for( int i = 0; i < paramStruct.Length; i++ ) {
			GameObject item = ( GameObject )GameObject.Instantiate( m_customListItemPrefab );
			// Items take the grid's layer so they are drawn by the same camera as the grid.
			item.layer = m_listGrid.gameObject.layer;
			item.transform.parent = m_listGrid.transform;
			// Items step down by 120 times the scale; with scale 0.5, item 2 sits at y = 250 − 120
			// = 130.
			item.transform.localPosition = new Vector3( 0f, 250f - 120f*m_scale*i, 1f );
			item.transform.localRotation = Quaternion.identity;
			item.transform.localScale = Vector3.one * m_scale;
			//Drag設定は消してはいけない
			item.GetComponent<UIDragScrollView>().scrollView = transform.GetComponent<UIScrollView>();
			UICustomListItemScript comp	= item.GetComponent<UICustomListItemScript>();
			// Each item gets its index as uniqID and the shared callback, so the callback can tell
			// items apart by that id.
			comp.uniqID = i;
			comp.itemSelectCB = onSelectItem;
			m_items.Add( comp );
		}

		if ( m_mask != null ) {
			// The collider is brought to the origin while the list has items.
			m_mask.center = new Vector3( 0f, 0f, 0f );
		}
		return m_items;
	}

    // アイテムのコンポーネント配列
	public List<UICustomListItemScript>	ItemComponent
	{
		get { return m_items; }
	}

	//--------------------------------------------------------------------------------
	// リストのアイテムを破棄する
	//--------------------------------------------------------------------------------
	public void Release()
	{
		if ( m_listGrid == null ) {
			return;
		}

		m_items.Clear();
		// Destroy is delayed, so childCount does not shrink during the loop and indexing stays
		// valid. Every child must have a BoxCollider, which is disabled at once so the items can
		// no longer be hit.
		for ( int i = 0; i < m_listGrid.transform.childCount; i++ ) {
			Transform child = m_listGrid.transform.GetChild( i );
			BoxCollider col = child.GetComponent<BoxCollider>();
			col.enabled = false;
			Destroy( child.gameObject, 0.5f );
		}

		if ( m_mask != null ) {
			// The collider is moved back to x = 1000, where Start put it.
			m_mask.center = new Vector3( 1000f, 0f, 0f );
		}
	}

	//--------------------------------------------------------------------------------
	// 現状スクロール位置で中心にあるオブジェクトを近似的に取得する
	//--------------------------------------------------------------------------------
	public GameObject GetCenterObject()
	{
		UIScrollView scrollView = transform.GetComponentInChildren<UIScrollView>();
		if ( scrollView != null ) {
			return UtilityScript.UIScrollViewGetCenterObject( scrollView );
		}
		return null;
	}
	
	//--------------------------------------------------------------------------------
	// 現状リストを指定件数downCountだけ下にスクロールさせる
	//--------------------------------------------------------------------------------
	public void Scroll( int downCount )
	{
		UIScrollView scrollView = transform.GetComponentInChildren<UIScrollView>();
		if ( scrollView != null ) {
			UtilityScript.UIScrollViewScroll( scrollView, m_listGrid, downCount );
		}
	}
	
	//--------------------------------------------------------------------------------
	// UIScrollViewをリストの上端にスクロールさせる
	//--------------------------------------------------------------------------------
	public void ScrollTop()
	{
		UIScrollView scrollView = transform.GetComponentInChildren<UIScrollView>();
		if ( scrollView != null ) {
			UtilityScript.UIScrollViewScrollTop( scrollView, m_listGrid );
		}
	}
	
	//--------------------------------------------------------------------------------
	// UIScrollViewをリストの下端にスクロールさせる
	//--------------------------------------------------------------------------------
	public void ScrollBottom()
	{
		UIScrollView scrollView = transform.GetComponentInChildren<UIScrollView>();
		if ( scrollView != null ) {
			UtilityScript.UIScrollViewScrollBottom( scrollView, m_listGrid );
		}
	}

	//--------------------------------------------------------------------------------
	// Use this for initialization
	//--------------------------------------------------------------------------------
	void Start()
	{
		m_listGrid = transform.GetComponentInChildren<UIGrid>();

		if ( m_mask != null ) {
			// The collider is given a fixed 1000×1000 size here and is only moved afterwards.
			m_mask.size = new Vector3( 1000f, 1000f, 1f );
			m_mask.center = new Vector3( 1000f, 0f, 0f );
		}
	}

	//--------------------------------------------------------------------------------
	// Update is called once per frame
	//--------------------------------------------------------------------------------
	void Update()
	{
	}
}
