/*
 * Builds the unit information screen. Start places a title board whose back button calls
 * BackScene, then instantiates the unit info prefab and fills it from the static m_msparam, which
 * must be set before this scene starts. Update waits until m_waitTime seconds have passed, then
 * asks ScreenSwitchingDirecting to show the screen once. BackScene pushes m_backSceneNo, and when
 * the hide transition ends NextScene destroys the current scene.
 */
using UnityEngine;

/// <summary>
/// ユニット情報表示シーン.
/// </summary>
public class UnitInfomation : MonoBehaviour
{
    /// <summary>
    /// ユニット情報prefab.
    /// </summary>
    [SerializeField]
    public GameObject m_unitInfoPrefab;

    /// <summary>
    /// ユニット情報アンカー.
    /// </summary>
    [SerializeField]
    public Transform m_anchorCenter;

    /// <summary>
    /// タイトルボードPrefab.
    /// </summary>
    [SerializeField]
    public GameObject m_titleBoardPrefab;

    /// <summary>
    /// タイトルボードルート.
    /// </summary>
    [SerializeField]
    public Transform m_topRoot;

    /// <summary>
    /// タイトルボードの表示座標.
    /// </summary>
    [SerializeField]
    public Vector3 m_titleBoardPos = new Vector3(0.0f, -162.0f, 0.0f);

    /// <summary>
    /// MSページの各種情報 ⇒ UnitInfo.csで
    /// </summary>
    public static GssSiteSystem.GameConnectProt.s_ms_save_data m_msparam;

    /// <summary>
    /// どのシーンから遷移したか（デフォルト:MyPage)
    /// </summary>
    public static SceneNo m_backSceneNo = SceneNo.MyPage;
    
    /// <summary>
    /// タイトルボード.
    /// </summary>
    private TitleBoard m_titleBoardScript;

    /// <summary>
    /// 現在の待機時間.
    /// </summary>
    private float m_currentWaitTime = 0;
    
    /// <summary>
    /// 待機時間.
    /// </summary>
    [SerializeField]
    public float m_waitTime = 0.1f;
    
    /// <summary>
    /// Vertical offset of the unit info object under m_anchorCenter.
    /// </summary>
    private float m_unitInfoPosY = -20.0f;
    /// <summary>
    /// Set once the screen has been shown, so ScreenDisplay runs only one time.
    /// </summary>
    private bool m_screenAnimePlay = false;

    void Start()
    {
        // タイトルボードの生成.
        GameObject titleBoardObject = Instantiate(m_titleBoardPrefab) as GameObject;
        // The parent is assigned before local position and scale so those values are taken
        // relative to m_topRoot.
        titleBoardObject.transform.parent = m_topRoot;
        titleBoardObject.transform.localPosition = this.m_titleBoardPos;
        titleBoardObject.transform.localScale = UnityEngine.Vector3.one;

        // インスタンスを取得
        m_titleBoardScript = titleBoardObject.GetComponent<TitleBoard>();

        m_titleBoardScript.SetButtonType(TitleBoard.ButtonType.Back);
        m_titleBoardScript.SetTitle("ユニット情報", cb:BackScene);

       CreateDevelopmentInfo();
    }


    void Update()
    {
        // 表示に時間を有する場合のディレイ.
        if (!m_screenAnimePlay)
        {
            // The check comes before the time is added. With the default 0.1 and a steady 0.04 s
            // frame, the sum reaches 0.12 after three frames, so the display fires on the fourth.
            if (m_currentWaitTime > m_waitTime)
            {
                ScreenSwitchingDirecting.Ref.ScreenDisplay();
                m_screenAnimePlay = true;  
            }
            else
                m_currentWaitTime += Time.deltaTime;

        }
    }

    public void CreateDevelopmentInfo()
    {
        // インスタンス生成
        GameObject CreateObject
            = Instantiate(m_unitInfoPrefab) as GameObject;

        CreateObject.transform.parent = m_anchorCenter;
        CreateObject.transform.localScale = Vector3.one;
        CreateObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        CreateObject.transform.localPosition = new Vector3(0, m_unitInfoPosY, 0);

        //wake up
        var UnitIscript = CreateObject.GetComponent<UnitInfo>();
        UnitIscript.EnableSpSkill(true, new Vector3(0.0f,-150.0f,0.0f));
        UnitIscript.SetParameter(m_msparam);

    }

    /// <summary>
    /// 戻る  
    /// </summary>
    public void BackScene()
    {
        // The destination is pushed before the hide starts. NextScene then destroys this scene
        // when the transition calls back.
        SceneManager.Push(m_backSceneNo);
        ScreenSwitchingDirecting.Ref.ScreenHide(NextScene);
    }

    /// <summary>
    /// 次シーンへ
    /// </summary>
    private void NextScene()
    {
        SceneManager.CurrentSceneDestroy();
    }
}
