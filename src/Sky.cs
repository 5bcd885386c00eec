/*
 * Keeps a sky object centred horizontally on a camera and slowly spins it about its Y axis.
 * Initialize runs from Start and from every Update until it finds a camera. It also sets the scale
 * to 1 on ground stages and to 2 otherwise.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
	/// <summary>
	/// カメラを検索するためのゲームオブジェクト名
	/// 空字列だったらMainCameraを見つけに行く
	/// </summary>
	public string m_cameraName = null;
	private Transform m_cameraTransform;
	private Transform m_myTransform;

	void Initialize()
	{
		// This retries every frame, so a named camera created later is still found. The scale is
		// set again on each retry.
		if (m_cameraTransform == null)
		{
			if (string.IsNullOrEmpty(m_cameraName))
			{
				m_cameraTransform = Camera.main.transform;
			}
			else
			{
				GameObject go = GameObject.Find(m_cameraName);
				if (go != null)
				{
					m_cameraTransform = go.transform;
				}
			}

			m_myTransform = transform;

			if (PhotonStageManager.Ref.IsGround)
			{
				m_myTransform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				m_myTransform.localScale = new Vector3(2f, 2f, 2f);
			}
		}
	}

	void Start()
	{
		Initialize();
	}

	void Update()
	{
		Initialize();

		if (m_cameraTransform != null)
		{
			m_myTransform.position = new Vector3(m_cameraTransform.position.x, 0f, m_cameraTransform.position.z);
			// The sky turns 0.1 degrees per second, times the game time scale; a time scale of 2
			// gives 0.2.
			m_myTransform.Rotate(new Vector3(0f, 1f, 0f), 0.1f * Time.deltaTime * GlobalGameTimeManager.Instance.TimeScale);
		}
	}
}
