/*
 * Places an icon over a unit on the UI layer and flashes it when shown. Create loads the prefab
 * once into a static cache, instantiates it and binds the unit's transform. Each frame Update
 * projects the unit through the main camera to screen space, then back through the UI camera, with
 * z forced to 0. SetDisp replays the child tweens and a sound only when turning on from hidden,
 * and OnTweenFinished hides the icon again.
 */
using UnityEngine;

public class SenseIcon : MonoBehaviour {

	static GameObject m_resource;		//プレハブキャッシュ用
	UISprite m_sprite;
	Transform m_transform;
	Camera m_screenCamera;
	

	//検証用
	public bool m_testPlay = false;

	static SenseIcon()
	{
	}

	//生成
	public static SenseIcon Create(ActionControllerScript unitScript)
	{
		if(m_resource == null)
		{
			m_resource = Resources.Load<GameObject>("Prefabs/Action/SenseIcon");
		}

		GameObject go = GameObject.Instantiate(m_resource) as GameObject;
		SenseIcon icon = go.GetComponent<SenseIcon>();

		//即座に設定
		icon.m_transform = unitScript.transform;

		return icon;
	}
	
	public void SetDisp( bool onOff )
	{
	    if( !StorageData.CheckMissionZero() )
	    {
	    	// Replays the tweens only on a hidden-to-shown change; the sound call sits inside the
	    	// loop, so it runs once per tween.
	    	if(onOff == true && m_sprite.enabled == false){
				UITweener[] tweens = m_sprite.gameObject.GetComponentsInChildren<UITweener>();
				foreach(UITweener tween in tweens)
				{
					tween.ResetToBeginning();
					tween.Play();
                    CriSoundManager.PlayCommonSe("SE_SYS_SENSE");
				}
			}
	    }
		m_sprite.enabled = onOff;
	}
	
	public void OnTweenFinished()
	{
		SetDisp(false);
	}

	// Use this for initialization
	void Start ()
	{
		// SetDisp uses m_sprite, so it is set here before the first hide.
		m_screenCamera = GameObject.FindWithTag("UICamera").camera;
		m_sprite = GetComponentInChildren<UISprite>();

		SetDisp(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_transform != null)
		{
			//検証用
			if(m_testPlay == true)
			{
				// A one-shot test trigger that clears itself after showing the icon once.
				m_testPlay = false;
				SetDisp(true);
			}
			
			Vector3 screenPos = Camera.main.WorldToScreenPoint(m_transform.position);
			Vector3 worldPos = m_screenCamera.ScreenToWorldPoint(screenPos);
			worldPos.z = 0f;

			this.transform.position = worldPos;
		}
	}
}
