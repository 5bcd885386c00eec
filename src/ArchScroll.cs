/*
 * Drives a mission-select list built from QuestSelection.MissionListData: CreateList spawns one
 * MissionSelectItem per entry, centres one through UICenterOnChild and then enables Update. Each
 * frame Update lays the items out again whenever the panel's clip offset moves, colours the
 * centred item, and refreshes the info board. Once the list has rested it copies the centred item
 * into one shared MissionSelectItemEx detail panel that traces it. It also toggles the edge arrows
 * on QuestSelection. Item clicks are forwarded to the delegate given through SelectCB, so SelectCB
 * has to be set before any item fires.
 */
using UnityEngine;

public class ArchScroll : MonoBehaviour
{
	public delegate void CallBack( int id );


	/// <summary>
	/// Template that CreateList clones once per list entry under m_listGrid.
	/// </summary>
	public GameObject m_areaListItem;
	public GameObject m_listGrid;
	public UIScrollView m_scrollView;
	public  MissionInfoBoard			m_MissionInfoBoard;					// ミッション情報ボード

	public  MissionSelectItemEx			m_missionSelectItemEx;
	public  GameObject					m_missionSelectItemExPrefab;		// プレハブ

	/// <summary>
	/// The inspector value is replaced by the entry count on every CreateList call.
	/// </summary>
	public int m_areaNum = 10;
	public float m_intervalX = 180;
	public float m_intervalY = 20;
	public float m_detailUiHeight = 80;

	private GameObject[] m_listItemObj;
	private MissionSelectItem[] m_missionSelectItem;
	private UIPanel m_listPanel;
	private UICenterOnChild m_centerOnChild;
	private bool m_updateStart;
	/// <summary>
	/// Last clip offset Y that Update laid out for; Update relays the items only when the offset
	/// differs from it.
	/// </summary>
	private float m_beforeClipY = 9999;
	private int m_centerNo;

	private QuestSelection.MissionListData[] m_missionListData;

	private GameObject m_centeredOnItem;
	/// <summary>
	/// Set only after the list has moved less than 0.1 per frame, with no mouse button held, for
	/// over 0.1 s; forced false while the scroll gate is closed.
	/// </summary>
	private bool m_isRelease;								//リスト操作中かどうか

	private Vector3 m_listPosition;
	/// <summary>
	/// Time after CreateList during which Update keeps m_isRelease false, so the detail panel
	/// cannot open straight away.
	/// </summary>
	public float m_listScrollInAfterTime = 0.5f;			//リストのスクロールを許可するまでの時間
	private float m_listStayTime;
	/// <summary>
	/// Last centred object the arrow logic acted on, so the arrows are updated only when the centre
	/// changes.
	/// </summary>
	private GameObject m_centerObject;

	private float m_listScrollInAfterTimeCount = 0;

	CallBack m_selectCB;

	public CallBack SelectCB
	{
		set
		{
			m_selectCB = value;
		}
	}

	void Awake()
	{
		// 外部リソース生成
		GameObject obj = Instantiate( m_missionSelectItemExPrefab ) as GameObject;
		Transform tr = obj.transform;
		tr.parent = this.transform;
		tr.localPosition = Vector3.zero;
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;

		m_missionSelectItemEx = (MissionSelectItemEx)obj.GetComponent<MissionSelectItemEx>();
	}


	public int GetCenterId
	{
		get { return m_centerNo; }
	}

	//リストを作成。引数リスト数、初めにセンターに持ってくるインデックス
	public void CreateList( QuestSelection.MissionListData[] listData, int centerIndex)
	{
		if(listData == null) return;
		if(listData.Length <= 0 || listData.Length <= centerIndex) return;

		m_missionListData = listData;

		// Any clip offset other than 9999 makes the next Update relay the new items.
		m_beforeClipY = 9999;

		if( m_listItemObj != null )
		{
			for(int i=0;i<m_listItemObj.Length;i++)
			{
				if( m_listItemObj[i] != null )
				{
					Destroy(m_listItemObj[i]);
				}
			}
		}

		m_areaNum = listData.Length;
		m_listItemObj = new GameObject[ m_areaNum ];
		m_missionSelectItem = new MissionSelectItem[ m_areaNum ];

		for( int i = 0; i < m_areaNum; ++i )
		{
			GameObject obj = Instantiate( m_areaListItem ) as GameObject;
			obj.transform.parent = m_listGrid.transform;
			obj.transform.localScale = Vector3.one;
			// Start positions step diagonally, e.g. item 2 at (360, -40) with the default 180/20
			// intervals; Update overwrites x and y once it runs.
			obj.transform.localPosition = new Vector3( i * m_intervalX, i * -m_intervalY, 0 );

			m_missionSelectItem[ i ] = obj.GetComponent<MissionSelectItem>();
			// Each item gets its index as id, so the id passed back through ListItemSelectCB
			// matches the index used by SetCenter.
			m_missionSelectItem[ i ].Setup( i, listData[i], ListItemSelectCB );

			m_listItemObj[ i ] = obj;
		}

		m_listPanel = m_scrollView.panel;

		if( m_centerOnChild == null )
		{
			m_centerOnChild = m_listGrid.GetComponent<UICenterOnChild>();
		}
		m_centerOnChild.CenterOn( m_listItemObj[ centerIndex ].transform );

		m_updateStart = true;

		// Shifts the view up by intervalY × grid scale × centerIndex, e.g. 20 × 1 × 3 = 60, so it
		// starts on the chosen item.
		m_scrollView.MoveRelative( new Vector3( 0.0f, m_intervalY * m_listGrid.transform.localScale.x * centerIndex, 0.0f ) );

		m_centeredOnItem = null;

		m_missionSelectItemEx.Init();
		// Clears the trace target and hides the panel, so Update can open it again for the new
		// list.
		m_missionSelectItemEx.m_traceItem = null;
		m_missionSelectItemEx.gameObject.SetActive( false );

		m_isRelease = false;
		m_listStayTime = 0;

		m_listScrollInAfterTimeCount = 0;

		//リストが１つだけだったら矢印を押せないようにしておく
		if( m_missionSelectItem.Length <= 1 )
		{
			QuestSelection.Ref.DispMissionArrow(true,false);
			QuestSelection.Ref.DispMissionArrow(false,false);
		}
	}

	//-------------------------------------------------
	// やっておくべき処理、リストを丸くしてサイドに下げる処理、
	// センターで止まった時のイベントなど。
	//-------------------------------------------------
	void Update()
	{
		float x;
		int index;
		Vector3 position;
		float distance;
		float range;
		float y;

		const bool IS_SELECTED = true;

		// Does nothing until CreateList has built the items.
		if( m_updateStart == false )
		{
			return;
		}

		//リストのスクロールを許可する時間まではリストの操作を許可しない
		if( ScreenSwitchingDirecting.Ref.IsActive == true ||		//シーン切り替え演出中
			m_listScrollInAfterTimeCount < m_listScrollInAfterTime )
		{
			m_isRelease = false;
		}

		if( m_listScrollInAfterTimeCount < m_listScrollInAfterTime )
		{
			m_listScrollInAfterTimeCount += Time.deltaTime;
		}

		// The relayout runs only on frames where the clip offset has changed, which keeps a
		// resting list cheap.
		if( m_listPanel.clipOffset.y != m_beforeClipY )
		{
			x = m_listGrid.transform.localScale.x;
			m_beforeClipY = m_listPanel.clipOffset.y;

			for( index = 0; index < m_listItemObj.Length; ++index )
			{
				position = m_listItemObj[ index ].transform.localPosition;
				// Only the Y coordinates differ, so this is |panelY − index × intervalY × scale|.
				distance = Vector3.Distance( m_listPanel.transform.localPosition, new Vector3( m_listPanel.transform.localPosition.x, index * m_intervalY * x, m_listPanel.transform.localPosition.z ) );
				range = distance / m_intervalY;
				// The item sits at x = 0 when level with the panel and moves out by intervalX per
				// interval of distance. E.g. panelY 40, intervalY 20, scale 1: index 0 is 40 away,
				// so range 2 and x = 360.
				position.x = m_intervalX * range;
				position.y = - ( index * m_intervalY );

				// detail ui 
				y = m_listPanel.transform.localPosition.y - ( index * m_intervalY * x );
				// Items below the panel drop by the gap, capped at m_detailUiHeight. With panelY
				// 40 and height 80: index 3 gives y −20 and ends at −80; index 7 gives y −100 and
				// ends at −140 − 80 = −220.
				if( y < 0 && y >= -m_detailUiHeight )
				{
					position.y += y;
				}
				else if( y < -m_detailUiHeight )
				{
					position.y -= m_detailUiHeight;
				}

				m_listItemObj[ index ].transform.localPosition = position;
				// The centred item gets the red lamp and the selected text colour, and sets
				// m_centerNo; every other item is reset to blue.
				if( m_listItemObj[ index ] == m_centerOnChild.centeredObject )
				{
					m_centerNo = index;

					m_missionSelectItem[ index ].LampSelect( MissionSelectItem.LampType.Red );
					m_missionSelectItem[ index ].SetTextColor( IS_SELECTED );

					//ミッション情報ボードを更新
					if( m_MissionInfoBoard != null )
					{
						m_MissionInfoBoard.SetMainText( m_missionListData[index] );
					}
				}
				else
				{
					m_missionSelectItem[ index ].LampSelect( MissionSelectItem.LampType.Blue );
					m_missionSelectItem[ index ].SetTextColor( !IS_SELECTED );
				}
			}
		}

		// Opens the detail panel once per newly centred item, only while it is hidden and the list
		// is released. m_isRelease is tested before this frame's release check below, so it uses
		// last frame's result.
		if( m_centerOnChild.centeredObject != m_centeredOnItem &&
			m_missionSelectItemEx.gameObject.activeSelf == false &&
			m_isRelease == true )
		{
			MissionSelectItem item = m_centerOnChild.centeredObject.GetComponent<MissionSelectItem>();
			m_missionSelectItemEx.LabelText = item.m_label.text;
			m_missionSelectItemEx.m_label.color = item.m_label.color;
			m_missionSelectItemEx.NumLabelText = item.m_numLabel.text;
			m_missionSelectItemEx.m_missionLevelLabel.text = item.Level;
			m_missionSelectItemEx.m_missionTimeLabel.text = item.TimeLimit;
			m_missionSelectItemEx.MissionStageText = item.MissionStage;
			m_missionSelectItemEx.m_missionBonusLabel.text = item.EventMessage;
			m_missionSelectItemEx.m_storyLabel.text = item.Story;
			m_missionSelectItemEx.m_backGroundSprite.color = item.BackgroundColor;
			// Pressing the detail panel's button runs the centred item's own callback.
			m_missionSelectItemEx.m_buttonCB = item.ButtonCB;
			m_missionSelectItemEx.isNew( item.m_newIcon.activeSelf );
			m_missionSelectItemEx.isCleared( item.m_clearedIcon.activeSelf );
			m_missionSelectItemEx.isComplete( item.m_completeIcon.activeSelf );

			for( int i = 0; i < m_areaNum; ++i )
			{
				m_missionSelectItem[ i ].ResetPlayNewTween();
				m_missionSelectItem[ i ].ResetPlayClearedTween();
				m_missionSelectItem[ i ].ResetPlayCompleteTween();
			}

			MissionSelectItem.PanelType type;
			type = ( item.IsStory ) ? MissionSelectItem.PanelType.Story : MissionSelectItem.PanelType.Normal;
			m_missionSelectItemEx.PanelSelect( type );

			m_centeredOnItem = m_centerOnChild.centeredObject;
			m_missionSelectItemEx.StartTrace( m_centeredOnItem.transform );
			// When the trace finishes, the remembered item is cleared so the same item can open
			// the panel again.
			m_missionSelectItemEx.m_finishCB = ()=>{ m_centeredOnItem = null; };

			// マルチ用スタミナ消費表示
			if(m_missionSelectItemEx.m_MultiPlayEnergyConsumption != null)
			{
				// The energy display is shown only if the item has one that is active in the
				// hierarchy; the mission type object is shown in its place otherwise.
				bool IsMultiActive = item.m_MultiPlayEnergyConsumption != null && 
					                 item.m_MultiPlayEnergyConsumption.gameObject.activeInHierarchy == true; 
				m_missionSelectItemEx.m_MultiPlayEnergyConsumption.gameObject.SetActive(IsMultiActive);

				if(m_missionSelectItemEx.m_MissionType != null)
				{
					m_missionSelectItemEx.m_MissionType.SetActive(!IsMultiActive);
				}

				if(item.m_MultiPlayEnergyConsumption != null)
				{
					m_missionSelectItemEx.m_MultiPlayEnergyConsumption.Num = item.m_MultiPlayEnergyConsumption.Num;
				}
			}

			// Centres again on the item the panel is now tracing.
			m_centerOnChild.CenterOn( m_centeredOnItem.transform );
		}

		//リストが完全に停止してから0.1秒経つまではm_isReleaseをtrueにしない
		if( Vector3.Distance( m_listPosition, m_listPanel.transform.localPosition ) < 0.1f &&
			Input.GetMouseButton( 0 ) == false )
		{
			m_listStayTime += Time.deltaTime;
			if( m_listStayTime > 0.1f )
			{
				m_isRelease = true;
			}
		}
		else
		{
			m_isRelease = false;
			m_listStayTime = 0.0f;
		}
		m_listPosition = m_listPanel.transform.localPosition;

		// 端の矢印表示切り替え
		if( m_centerObject != m_centerOnChild.centeredObject )
		{
			m_centerObject = m_centerOnChild.centeredObject;
			if( m_listItemObj.Length > 1 )
			{
				// 一番左
				if( m_centerObject == m_listItemObj[ 0 ] )
				{
					QuestSelection.Ref.DispMissionArrow( false, true );
					QuestSelection.Ref.DispMissionArrow( true, false );
				}
				// 一番右
				else if( m_centerObject == m_listItemObj[ m_listItemObj.Length - 1 ] )
				{
					QuestSelection.Ref.DispMissionArrow( true, true );
					QuestSelection.Ref.DispMissionArrow( false, false );
				}
				// 一番左右以外
				else
				{
					QuestSelection.Ref.DispMissionArrow( true, true );
					QuestSelection.Ref.DispMissionArrow( false, true );
				}
			}
		}
	}

	//--------------------------------------
	// 専用のコールバック関数を作成する
	//--------------------------------------
	private void ListItemSelectCB( int uniqId )
	{
		m_selectCB( uniqId );
	}

	/// <summary>
	/// センターに持ってくるリストアイテムIDの設定
	/// </summary>
	/// <param name="id"></param>
	public void SetCenter( int id )
	{
		if( m_listItemObj != null && m_centerOnChild != null )
		{
			m_centerOnChild.CenterOn( m_listItemObj[ id ].transform );
		}
	}
}
