/*
 * Plays the SP skill cut-in: SPSetting spawns the pilot portrait with its line, sets up the cut-in
 * camera backgrounds and looks up the skill name, and Update then starts the cut-in camera
 * animation once its controller is set. After the camera animation ends and SpNameMoveEnd has
 * reported that the name tween finished, it waits m_waitTime seconds and destroys itself and the
 * cut-in camera object. Resize lays out the camera viewports and the name position again whenever
 * the panel size changes, with separate landscape and portrait layouts.
 */
using UnityEngine;

public class SPEffect : MonoBehaviour
{
	private UILabel[] m_labels;

	public UIPanel m_panelObj;
	public GameObject m_pilotPrefab;
	public GameObject m_spNameObj;
	public TweenPosition m_spNameTwPos;
	public Camera m_cutinCamera;
	public Camera m_spFrameCamera;
	public Transform m_anchorBottomRight;
	public float m_spNameWidthPos = -70f;
	public float m_spNameHeightPos = -250f;
	public Vector2 m_referenceSize;
	
	private string m_spSkillName = string.Empty;	// SPスキル名
	/// <summary>
	/// Used only to scale the name labels in Start; the labels show the name and length only if
	/// SPSetting ran before Start.
	/// </summary>
	private int m_spSkillNameLength = 1;			// SPスキル長さ情報
	private GameObject m_pilotObject;
	private PilotAndWords m_pilotAndWords;
	private float m_currentWaitTime;
	public float m_waitTime = 1f;
	
	private Vector2 m_beforeSize;
	private CutinCamera m_cutinScript;
	private bool m_isPlayAnime;
	private bool m_spstart;
	private bool m_spNameMoveEnd;
	void Start()
	{
		m_waitTime = CsvbManager.ActionConstData[245].m_valueF;	//SPスキル発動中には時間が止まっているので手動で時間を止める

		if( m_spNameObj != null )
		{
			m_labels = m_spNameObj.GetComponentsInChildren<UILabel>();
			if( m_labels != null )
			{
				foreach( UILabel label in m_labels )
				{
					label.trueTypeFont = CsvbManager.m_spSkillNameFont;
					label.text = m_spSkillName;
				}
			}
		}

		// UI スケール比率
		float scaleRate = 0.71f;

		// 8文字で均衡状態としていたので、スケール率をいじる
		if( m_spSkillNameLength > 8 )
		{
			// Each character beyond 8 narrows the name by 0.064; e.g. a length of 10 gives 0.71 -
			// 0.128 = 0.582.
			scaleRate = ( m_spSkillNameLength - 8 ) * -0.064f + scaleRate;
		}
		m_spNameObj.transform.localScale = new Vector3( scaleRate, 1f, 1f );
	}

	void Update()
	{
		if( PhotonRoomManager.roomState == PhotonRoomManager.RoomState.Last )
		{
			// The cut-in is removed as soon as the room reaches the Last state, whether or not it
			// has started.
			EndAnime();
		}
		if( !m_spstart )
		{
			return;
		}
		if(m_beforeSize.x != m_panelObj.width || m_beforeSize.y != m_panelObj.height)
		{
			Resize();
		}
		
		//アニメ中
		if( m_isPlayAnime )
		{
			//待機が終わっているとき
			if( !m_cutinScript.isSPAnime() && m_spNameMoveEnd)
			{
				// The wait counts only after the camera animation has finished and the name tween
				// has reported its end; with m_waitTime 1 the object is destroyed on the first
				// frame the count exceeds 1 second.
				if(m_waitTime < m_currentWaitTime)
				{
					EndAnime();
				}
				else
				{
					m_currentWaitTime += Time.deltaTime;
				}
			}
		}
		else
		{
			// Retried every frame until CutinCamera has an ActionController.
			if( m_cutinScript && m_cutinScript.ActionController )
			{
				m_cutinScript.SPAnimeStart();
				m_isPlayAnime = true;
			}
		}
	}

	public void SPSetting( string pilotTex, string pilotName, string pilotword, string spName, string spBG0, string spBG1, int mstID )
	{
		// The panel is taken from the parent hierarchy, replacing any Inspector value, and Resize
		// below needs it.
		m_panelObj = GetComponentInParent<UIPanel>();
		m_cutinScript = m_cutinCamera.GetComponent<CutinCamera>();
		Resize();
		m_isPlayAnime = false;
		m_spNameMoveEnd = false;
		m_currentWaitTime = 0f;

		//パーツ
		m_pilotObject = (GameObject)Instantiate(m_pilotPrefab);
		m_pilotObject.transform.parent = m_anchorBottomRight;	//アンカー指定
		m_pilotObject.transform.localPosition = new Vector3(-250f,270f,0);
		m_pilotObject.transform.localScale = Vector3.one;

		m_pilotAndWords = m_pilotObject.GetComponent<PilotAndWords>();
		m_pilotAndWords.m_watchingTime = -1f;	//コメント表示時間を反映させるのに必要
		m_pilotAndWords.LeaderWordsMoveStart( string.Empty, pilotName, pilotword, mstID, "SP" );

		m_cutinScript.CameraSetUP(spBG0,spBG1);

		m_spSkillName = string.Empty;
		if( MissionManager.Ref != null )
		{
			// Without a MissionManager the name stays empty and the length keeps its previous
			// value, 1 at first.
			m_spSkillNameLength = MissionManager.Ref.GetSpLvIdx( spName );// SPターボタイプ
			m_spSkillName = MissionManager.Ref.GetProcessingSpName( spName );// SPスキル名
		}

		m_spstart = true;
	}
	
	private void Resize()
	{
		// The recorded size lets Update call Resize only when the panel size changes.
		m_beforeSize.x = m_panelObj.width;
		m_beforeSize.y = m_panelObj.height;
		
		//スケール比率
		Vector2 uiScale = new Vector2(m_panelObj.width/m_referenceSize.x,m_panelObj.height/m_referenceSize.y);//スケール比率
		
		//自身の位置を下部にもってくる(カメラはセンターにあるため)
		this.gameObject.transform.localPosition = new Vector3( 0, - ( m_panelObj.height * 0.5f ), 0 );
 
 		//スキルカットインカメラのサイズをスマホのサイズにスケール
		float cutinCameraScaleWidth = 500/m_panelObj.width;
		float cutinCameraScaleHeight = 500/m_panelObj.height;
		
		//横と縦で変える
		if( m_panelObj.width > m_panelObj.height ) //スマホが横向きのとき
		{
			// Landscape: the cut-in camera uses the middle 80% of the screen height and the frame
			// camera the full screen, and the name sits at m_spNameWidthPos for both its position
			// and its tween ends.
			m_cutinCamera.rect = new Rect( 0, 0.1f, 1, 0.8f );
			m_spFrameCamera.rect = new Rect( 0, 0, 1, 1 );
			
			//スキル名のy座標をオーバーライドポジション分下げる
			m_spNameObj.transform.localPosition = new Vector3( m_spNameObj.transform.localPosition.x, m_spNameWidthPos, m_spNameObj.transform.localPosition.z );
			
			//スキル名のトゥイーンを下げる	
			m_spNameTwPos.from = new Vector3( m_spNameTwPos.from.x, m_spNameWidthPos, m_spNameTwPos.from.z );
			m_spNameTwPos.to = new Vector3( m_spNameTwPos.to.x, m_spNameWidthPos, m_spNameTwPos.to.z );
		}
		else //スマホが縦向きのとき
		{
			// Portrait: the cut-in camera uses the middle half of the height and the frame camera
			// the middle 60%, with the name at m_spNameHeightPos.
			m_cutinCamera.rect = new Rect( 0, 0.25f, 1, 0.5f );
			m_spFrameCamera.rect = new Rect( 0, 0.2f, 1, 0.6f );
	
			m_spNameObj.transform.localPosition = new Vector3( m_spNameObj.transform.localPosition.x, m_spNameHeightPos, m_spNameObj.transform.localPosition.z );
			m_spNameTwPos.from = new Vector3( m_spNameTwPos.from.x, m_spNameHeightPos, m_spNameTwPos.from.z );
			m_spNameTwPos.to = new Vector3( m_spNameTwPos.to.x, m_spNameHeightPos, m_spNameTwPos.to.z );
		}
	}
	
	private void EndAnime()
	{
		Destroy(gameObject);
		if(m_cutinScript)
			Destroy(m_cutinScript.gameObject);
	}
	
	public void SpNameMoveEnd()
	{
		m_spNameMoveEnd = true;
	}
}
