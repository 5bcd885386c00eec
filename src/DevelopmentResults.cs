/*
 * Shows the result screen for a developed unit, using statics set before the scene loads. Start
 * builds a title board and a unit info panel from m_developmsparam, then fades in, and when the
 * fade ends it reveals the screen and starts hints. The OK handler first opens the new-mission
 * dialog. The dialog's callback pushes MyPage in the tutorial or m_returnSceneNo otherwise, then
 * hides the screen and destroys this scene.
 */
using UnityEngine;

public class DevelopmentResults : MonoBehaviour {

	public Vector3 m_titleBoardPos = new Vector3 (0.0f, -162.0f, 0.0f);
	public static bool m_tutorial = false;		// チュートリアルかどうか

	public GameObject m_unitInfoPrefab;
	public Transform m_anchorCenter;
	public GameObject m_titleBoardPrefab;
	public Transform m_topRoot;
	public static GssSiteSystem.GameConnectProt.s_ms_base_param m_developmsparam;	// 開発したユニットデータ

	private TitleBoard m_titleBoardScript;
	private float m_currentWaitTime = 0.0f;
	public float m_waitTime = 0.1f;
	public float m_fadeDuration = 0.3f;
	private bool m_screenAnimePlay = false;
	private float m_unitInfoPosY = -20.0f;	// 情報パネルのｙ座標

	public static int[] m_openMissionIds = null;	// 新規開放されたミッションのid
	/// <summary>
	/// Scene that the OK button pushes outside the tutorial.
	/// </summary>
	public static SceneNo m_returnSceneNo = SceneNo.DevelopSelect;	// 開発選択画面に戻った時のシーン番号 
	// Use this for initialization
	void Start () 
	{
		GameObject obj = (GameObject)GameObject.Instantiate (m_titleBoardPrefab);
		obj.transform.parent = m_topRoot;
		obj.transform.localPosition = m_titleBoardPos;
		obj.transform.localScale = Vector3.one;
		m_titleBoardScript = obj.GetComponent<TitleBoard>();
		m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.NoItemAndNoBack, string.Empty);
		m_titleBoardScript.SetTitle("ユニット情報", null);
		// In the tutorial the item button is suspended. DevelopmentContinue re-enables shortcut
		// keys on the way to MyPage.
		if (m_tutorial) 
		{
			TitleBoard.Ref.ItemButtonSuspend(true);
		}
		CreateDevelopmentInfo ();
		ScreenEffectScript.FadeInBegin(m_fadeDuration, this.gameObject, "FadeInEnd");
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	// フェードを終えたら
	void FadeInEnd()
	{
		ScreenSwitchingDirecting.Ref.ScreenDisplay();
		HintMessage.Ref.HintStart();
	}
	
	// 開発結果ユニット情報生成
	public void CreateDevelopmentInfo()
	{
		GameObject obj = (GameObject)GameObject.Instantiate (m_unitInfoPrefab);
		obj.transform.parent = m_anchorCenter;
		obj.transform.localScale = Vector3.one;
		obj.transform.localRotation = Quaternion.Euler (new Vector3 (0.0f, 0.0f, 0.0f));
		obj.transform.localPosition = new Vector3 (0.0f,m_unitInfoPosY,0.0f);

		// 必殺技表示
		UnitInfo info = obj.GetComponent<UnitInfo>();
		// Shows the special skill section 150 units below the panel, then fills the panel from the
		// static unit data.
		info.EnableSpSkill(true,new Vector3 (0.0f, -150.0f, 0.0f));
		info.SetParameter (m_developmsparam, 1);
	}

	// OKボタン
	public void DevelopmentContinue()
	{
		EventDelegate.Callback callback = delegate() {
			if (m_tutorial) 
			{
				ResidentUIManager.Ref.ShortcutkeySuspend(false);
				SceneManager.Push(SceneNo.MyPage);
				ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
			}
			else
			{
				SceneManager.Push(m_returnSceneNo);
				ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
			}
		};

		// The scene change runs only from this dialog's callback.
		StorageData.OpenNewMissionDialog (null, callback);
	}

	private void NextScene()
	{
		SceneManager.CurrentSceneDestroy();
	}
}
