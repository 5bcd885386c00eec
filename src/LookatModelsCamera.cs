/*
 * Turns a Moba_Camera into a model viewer that frames the active children of m_objectsRoot one at
 * a time. Start records each model with a radius taken from its mesh bounds. The Next and Prev
 * buttons cycle through the models and load that model's saved slider values back into the UI.
 * Each Update writes the sliders into the current model's entry, sets pitch and yaw, places a
 * target object above the model, and eases the zoom toward a value derived from the radius and the
 * zoom slider.
 */
using UnityEngine;
using System.Collections.Generic;

public class LookatModelsCamera : MonoBehaviour {

	const float		ZoomSliderRate = 100.0f;
	const float		YoffsetSliderRate = 80.0f;

	public string[]		m_lookatComponentName;

	public float		m_zoomMin = 20.0f;
	public float		m_zoomMax = 10000.0f;
	public float		m_zoomSpeed = 10.0f;
	public UISlider		m_zoomSlider;
	public UISlider		m_yoffsetSlider;

	public UISlider		m_pitchSlider;
	public UISlider		m_yawSlider;

	public GameObject	m_objectsRoot;
	public GameObject	m_player;
	List<GameObject>	m_models = new List<GameObject>();
	/// <summary>
	/// Per model: x is the bounds radius, y the height-offset slider and z the zoom slider, with
	/// both sliders starting at 0.5. Indexes match m_models.
	/// </summary>
	List<Vector3>		m_radiuses = new List<Vector3>();

	private Moba_Camera	m_mobaCamera;
	private GameObject	m_lookatDummy;

	private int			m_lookatIndex;
	public GameObject	m_groundModel;

	public static void	SetPlayer( GameObject player )
	{
		// Looks for the viewer on the main camera or its parents; if none is found, the call does
		// nothing.
		LookatModelsCamera camera = Camera.main.transform.GetComponentInParent<LookatModelsCamera>();
		if( camera != null ){
			camera.m_player = player;
		}
	}

	public void OnPushNextButton()
	{
		// Index wraps at both ends, so Next from the last model returns to the first.
		if( ++m_lookatIndex >= m_models.Count ){
			m_lookatIndex = 0;
		}

		SetLookat();
	}

	public void OnPushPrevButton()
	{
		if( --m_lookatIndex < 0 ){
			m_lookatIndex = m_models.Count-1;
		}
		
		SetLookat();
	}

	public void OnPushGroundButton()
	{
		if( m_groundModel != null ){
			if( m_groundModel.activeSelf ){
				m_groundModel.SetActive( false );
			}else{
				m_groundModel.SetActive( true );
			}
		}
	}

	public void OnPushPlayButton()
	{
		if( m_player != null ){
			Animator anim			= m_player.GetComponentInChildren<Animator>();
			UtilityScript.AnimatorReplay( anim );
		}
	}

	void SetLookat()
	{
		// Loading the sliders here restores each model's own framing, because Update reads them
		// back into that model's entry.
		if( m_models.Count > m_lookatIndex ){
			LookatModelsCamera.SetPlayer( m_models[m_lookatIndex] );

			m_zoomSlider.value = m_radiuses[m_lookatIndex].z;
			m_yoffsetSlider.value = m_radiuses[m_lookatIndex].y;
		}
	}
	
	void Awake(){
		m_mobaCamera = GetComponent<Moba_Camera>();
		m_mobaCamera.settings.rotation.defualtRotation.x = -22.0f;
		m_mobaCamera.settings.rotation.defualtRotation.y = 135.0f;
		m_mobaCamera.settings.zoom.minZoom = m_zoomMin;
		m_mobaCamera.settings.zoom.maxZoom = m_zoomMax;
		m_mobaCamera.settings.zoom.zoomRate = 5.5f;

		// The camera locks onto this child object rather than onto the model, so the target point
		// can be raised.
		m_lookatDummy = new GameObject( "lookat" );
		m_lookatDummy.transform.parent = this.transform;
		
		Camera.main.fieldOfView = 14.0f;
	}
	
	void Start () {

		// rootの直下のオブジェクトすべてをモデルリストとして認識する
		for (int i = 0; i < m_objectsRoot.transform.childCount; i++)
		{
			// Inactive children are skipped. Update indexes m_radiuses with m_lookatIndex, so at
			// least one child must be active.
			GameObject go = m_objectsRoot.transform.GetChild( i ).gameObject;
			if(go.activeSelf == false)
				continue;

			m_models.Add( go );

			float	radius;

			// 半径の設定. (かなり適当)
			radius = 0.0f;

			// The radius is the largest half-extent of the mesh bounds: extents (1, 3, 2) give 3.
			Bounds bounds = UtilityScript.CalcMeshBounds( go.transform );
			radius = bounds.extents.x;
			radius = Mathf.Max(	radius, bounds.extents.y );
			radius = Mathf.Max(	radius, bounds.extents.z );
			Debug.Log( go.name + ": radius= " + radius );

			m_radiuses.Add( new Vector3( radius, 0.5f, 0.5f ) );
			
			// 発射口を非表示にしておく
			PhotonBullet pb = go.GetComponentInChildren<PhotonBullet>();
			if( pb != null ){
				pb.enabled = false;
			}
		}

		// 初期状態をセット
		m_lookatIndex = 0;
		SetLookat();

		// 未選択の地面モデルを非表示にする
		m_groundModel.SetActive( false );
	}

	void Update () {
		// 半径の反映
		m_radiuses[m_lookatIndex] = new Vector3( m_radiuses[m_lookatIndex].x, m_yoffsetSlider.value, m_zoomSlider.value );

		if( m_mobaCamera != null ){
			m_mobaCamera.settings.zoom.minZoom = m_zoomMin;
			m_mobaCamera.settings.zoom.maxZoom = m_zoomMax;

			//カメラの回転角
			float	pitch = ( m_pitchSlider.value - 0.5f ) * 85.0f * 2.0f;
			// Sliders run from 0 to 1, mapping pitch to -85..85 degrees and yaw to 0..360. The
			// midpoint 0.5 gives pitch 0 and yaw 180.
			float	yaw = ( m_yawSlider.value - 0.5f ) * 180.0f * 2.0f + 180.0f;
			m_mobaCamera.SetCameraRotation(pitch, yaw);

			// 仮オブジェクトを作って、Lookat対象とカメラの回転角を設定するパターン・・・
			float	radius = m_radiuses[m_lookatIndex].x;
			// The height offset spans -40..40 around the slider midpoint. The target sits half a
			// radius above the model's pivot, plus that offset.
			float	yoffset = ( m_radiuses[m_lookatIndex].y - 0.5f ) * YoffsetSliderRate;

			m_lookatDummy.transform.position = new Vector3( 
			                                               	m_player.transform.position.x,
			                                               	m_player.transform.position.y + radius * 0.5f + yoffset,
			                                               	m_player.transform.position.z );
			
			m_mobaCamera.settings.lockTargetTransform = m_lookatDummy.transform;
			m_mobaCamera.settings.cameraLocked = true;

			//カメラのズーム設定
			float	zoomLength = ( m_radiuses[m_lookatIndex].z - 0.2f ) * ZoomSliderRate;
			// With radius 2, zoom slider 0.5, zoomRate 5.5 and minZoom 20, zoomLength is 30 and
			// the target is (2 + 30) * 5.5 + 20 = 196.
			float	targetZoomAmount = ( radius + zoomLength ) * m_mobaCamera.settings.zoom.zoomRate + m_mobaCamera.settings.zoom.minZoom;
			
			float	nowZoom = m_mobaCamera.currentZoomAmount;
			
			// Zoom moves toward the target by m_zoomSpeed per second and is clamped so it never
			// passes the target.
			if( targetZoomAmount < nowZoom ){
				nowZoom -= Time.deltaTime * m_zoomSpeed;
				if( targetZoomAmount > nowZoom ){
					nowZoom = targetZoomAmount;
				}
			}else{
				nowZoom += Time.deltaTime * m_zoomSpeed;
				if( targetZoomAmount < nowZoom ){
					nowZoom = targetZoomAmount;
				}
			}
			m_mobaCamera.SetCameraZoom( nowZoom );
		}
	}
}
