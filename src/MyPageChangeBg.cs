/*
 * Builds the home-background selection screen: Start places a title board with a back button and
 * lays out five list items, and Update shows the screen once after a short delay. The back button
 * queues the my-page scene, then destroys the current scene once the screen hide finishes.
 */
using UnityEngine;

public class MyPageChangeBg : MonoBehaviour {
	
	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	
	public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

	private TitleBoard	m_titleBoardScript;

	public GameObject m_homeBgListItemPrefab;
	public GameObject m_listgrid;
	private float m_currentWaitTime = 0.0f;
	public float m_waitTime = 0.1f;
	/// <summary>
	/// Stays false until Update has called ScreenDisplay once, then stays true so the display call
	/// does not repeat.
	/// </summary>
	private bool m_screenAnimePlay = false;

	// Use this for initialization
	void Start () {
		//タイトルボード
		//================================================
		GameObject titleBoardObj = Instantiate (m_titleBoardPrefab) as GameObject;
		titleBoardObj.transform.parent = m_topRoot;
		titleBoardObj.transform.localPosition = m_titleBoardPos;
		titleBoardObj.transform.localScale = Vector3.one;
		m_titleBoardScript = titleBoardObj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType (TitleBoard.ButtonType.Back, string.Empty);
		m_titleBoardScript.SetTitle ("マイページ変更", OnBackButton);

		CreateHomeBgListItem ();
	}
	
	// Update is called once per frame
	void Update () {
		if (m_screenAnimePlay == false) {
			if (m_currentWaitTime > m_waitTime) {
				ScreenSwitchingDirecting.Ref.ScreenDisplay();
				m_screenAnimePlay = true;
			}else{
				m_currentWaitTime += Time.deltaTime;
			}
		}
	}

	private void CreateHomeBgListItem()
	{
		// Items step down by 220 units from y 210, giving 210, -10, -230, -450 and -670.
		float offsetY = -220.0f;

		for (int i = 0; i < 5; ++i) {
			GameObject itemObj = Instantiate (m_homeBgListItemPrefab) as GameObject;
			itemObj.transform.parent = m_listgrid.transform;
			itemObj.transform.localPosition = new Vector3 (0, 210.0f + offsetY * i, 0);
			itemObj.transform.localRotation = Quaternion.identity;
			itemObj.transform.localScale = Vector3.one;
			HomeBgListItem item = itemObj.GetComponent<HomeBgListItem>();
			// D6 pads the index to six digits, so item 3 is titled 背景000003.
			item.Title = string.Format("背景{0:D6}", i);
			item.DecideCB = HomeBgListItemCB;
		}
	}

	private void HomeBgListItemCB(HomeBgListItem item)
	{

	}

	public void OnBackButton()
	{
		// The next scene is queued before the hide starts, and NextScene destroys this scene when
		// the hide completes.
		SceneManager.Push (SceneNo.MyPage);
		ScreenSwitchingDirecting.Ref.ScreenHide (NextScene);
	}

	private void NextScene()	{
		SceneManager.CurrentSceneDestroy ();
	}
}
