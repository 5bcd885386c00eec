/*
 * Switches between auto and manual control when the button is pressed, and shows whichever of two
 * button objects matches the current mode. After each switch, a cooldown scaled by game time
 * blocks further presses. The starting mode comes from the saved semi-auto option.
 */
using UnityEngine;

public class ControlSwitch : MonoBehaviour {
	
	public GameObject		m_autoButton;
	
	public GameObject		m_manualButton;
	
	private static	ControlSwitch	m_instance;


	public static ControlSwitch Ref
	{
		get
		{
			if(m_instance == null)
				m_instance = GameObject.FindObjectOfType(typeof(ControlSwitch)) as ControlSwitch;
			return m_instance;
		}
	}

	private bool	m_isCoolTime;
	private float	m_currentCoolTime;
	/// <summary>
	/// Cooldown in seconds of game time. Update adds deltaTime times the global time scale, so at a
	/// scale of 0.5 the cooldown lasts 1.6 real seconds.
	/// </summary>
	private float	m_changeCoolTime = 0.8f;
	
	private bool	m_isAuto = true;
	public bool IsAuto
	{
		get
		{
			return m_isAuto;
		}
	}

	public bool m_disp = true;


	void Start () {
		m_isCoolTime = false;
		m_currentCoolTime = 0.0f;
		m_instance = this;
		m_isAuto = StorageData.saveData.m_appData.m_optionDefaultSemiAuto;

		ChangeButton ();
	}
	
	void Update () {
		// While hidden, the switch is scaled to zero and its cooldown does not advance.
		if (m_disp) { 
			gameObject.transform.localScale = Vector3.one;
		} else {
			gameObject.transform.localScale = Vector3.zero;
			return;
		}

		if(m_isCoolTime){
			if(m_currentCoolTime>m_changeCoolTime){
				m_isCoolTime = false;
				m_currentCoolTime = 0.0f;
			}else{
				m_currentCoolTime += Time.deltaTime*GlobalGameTimeManager.Instance.TimeScale;
			}
		}
	}
	
	public void ButtonPress(){
		// Presses that arrive during the cooldown are dropped, so the mode cannot flip again until
		// Update clears m_isCoolTime.
		if(m_isCoolTime){
			return;
		}
		
		m_isCoolTime = true;
		
		m_isAuto = !m_isAuto;
		ChangeButton ();
		
	}
	
	private void ChangeButton(){
		m_autoButton.SetActive(m_isAuto);
		m_manualButton.SetActive(!m_isAuto);
	}
}
