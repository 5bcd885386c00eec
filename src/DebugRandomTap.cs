/*
 * Automated tapper for debug runs: each frame it either rests or presses one button, chosen by the
 * current scene. After any press, Tap raises m_triger, and the next Update only clears it, so
 * presses are at least one frame apart. Presses bypass NGUI input by raycasting from the UI camera
 * and running the hit button's onClick delegates directly.
 */
using UnityEngine;

/// <summary>
/// デバック用 自動でランダムにタップしてくれるスクリプト
/// </summary>
public class DebugRandomTap : MonoBehaviour
{

	private bool m_triger;
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if ( TapReleaseTask() )
		{
			return;
		}

		// SceneNo.Invalid is handled by pressing EntryButton on the DebugGameStartScene object,
		// the title scene is advanced by TouchScreen, and every other scene gets a random button.
		switch(SceneManager.currentSceneNo) {
			case ( SceneNo.Invalid ):
			{
				ExecuteUIButtonOnClick( "DebugGameStartScene", "EntryButton" );
				break;
			}
			case ( SceneNo.Title ):
			{
				var title = FindObjectOfType<Title>();
				if( title == null ) {			// SceneTitleじゃない
					return;
				}
				title.TouchScreen();
				Tap( );
				break;
			}
			default:
			{
				RandomTapButton();
				break;
			}
		}
	}

	/// <summary>
	/// 任意の時間（updateを考え）ボタン処理を１回出す
	/// </summary>
	private void Tap()
	{
		m_triger = true;
	}
	/// <summary>
	/// 任意の時間（updateを考え）ボタン処理を１回出す
	/// </summary>
	private bool TapReleaseTask()
	{
		if ( m_triger ){
			m_triger = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 全てのボタンから、ランダムにタップする
	/// </summary>
	void RandomTapButton()
	{
		var list = FindObjectsOfType<UIButton>();
		if (list != null)
		{
			var item = Random.Range(0,list.Length);
			var btn = list[item];
			// A disabled or inactive pick is skipped for this frame without choosing another
			// button.
			if( btn.enabled && btn.gameObject.activeSelf ) {
				ExecuteUIButtonOnClick( btn );
			}
		}
	}

	/// <summary>
	/// シーンとボタンのオブジェクト名から、UIボタンを特定し処理を実行する
	/// </summary>
	void ExecuteUIButtonOnClick( string topObjectName, string buttonObjectName )
	{
		var topObject = GameObject.Find( topObjectName );
		if( topObject == null ) {
			Debug.LogError( topObjectName +"が見つかりませんでした" );
			return;
		}
		var btn = topObject.transform.GetComponentDeep<UIButton>( buttonObjectName );
		if( btn == null ) {
			Debug.LogError( topObjectName +"階層下には、UIButtonのGameObject "+ buttonObjectName +" は見つかりませんでした" );
			return;
		}
		ExecuteUIButtonOnClick( btn );
	}

	/// <summary>
	/// 押されているかの判定をすっ飛ばして、UIボタンを実行する
	/// </summary>
	void ExecuteUIButtonOnClick( UIButton uiButton )
	{
		var pos = uiButton.transform.position;
		var world = GameObject.FindGameObjectWithTag( "UICamera" );
		if( world == null ) {
			return;
		}
		var rcb = world.GetComponent<UICamera>();
		if( rcb == null ) {
			return;
		}
		var p = rcb.camera.WorldToScreenPoint( pos );
		Ray ray = rcb.camera.ScreenPointToRay( p );
		// The ray origin is pulled back 1000 units along z and cast 2000 units, so the button is
		// reached from in front; whatever UIButton is hit first is run, which need not be the one
		// picked.
		ray.origin = new Vector3( ray.origin.x, ray.origin.y, ray.origin.z - 1000 );
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, 2000f )) {
			var hitObject = hit.collider.transform.GetComponent<UIButton>();
			if( hitObject != null && hitObject.enabled && hitObject.gameObject.activeSelf ) {
				foreach( var ed in hitObject.onClick ) {
					ed.Execute();
					// Tap is called once per delegate, but it only sets a flag, so several
					// delegates still give a single rest frame.
					Tap( );
				}
			}
		}
	}
}
