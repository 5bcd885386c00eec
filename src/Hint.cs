/*
 * Shows a hint label for a set time. Open expands $-delimited tokens into the message and stores
 * the duration. Update then runs a state machine that shows the child node, counts down the time
 * and hides it again. Close shortens an open hint so that it closes at the next countdown step.
 */
using UnityEngine;

public class Hint : MonoBehaviour {

	private enum CalcTask {

		Wait		= 0,

		Open		= 1,

		OpenIdle	= 2,

		CloseCheck	= 3,

		Close		= 4,
	}

	private enum Task {

		Find,

		Get,
	}

	private const char CheckWord = '$';

	public UILabel		m_UILabel;

	public bool			m_debugDisp = false;

	private string		m_message;

	private float		m_second;

	private bool		m_onOff;

	private Transform	m_childNode;

	private CalcTask	m_task;

	/// <summary>
	/// Text between a pair of '$' signs is a token. "$user$" becomes the stored user name, any
	/// other token is inserted without its '$' signs, and text after an unmatched '$' is dropped.
	/// For example, "Hi $user$!" becomes "Hi " plus the name plus "!".
	/// </summary>
	public void Open (string message, float second) {

		m_message = string.Empty;

		string	word = string.Empty;

		Task	task = Task.Find;		

		foreach (char letter in message) {

			switch (task) {
				
			case Task.Find:

				if (letter == CheckWord) {
					
					if (m_debugDisp == true) {

						Debug.Log ("Find!");
					}

					task = Task.Get;

					word = string.Empty;

					continue;
				}
				else {

					// 普通の文章

				}
				
				break;
				
			case Task.Get:

				if (letter == CheckWord) {
					
					if (m_debugDisp == true) {

						Debug.Log ("End!");
					}

					task = Task.Find;

					switch (word) {

					case "user":

						word = StorageData.MyUserName;

						break;
					}

					m_message += word;

					if (m_debugDisp == true) {

						Debug.Log (m_message);
					}
				}
				else {

					// 言葉取得

					word += letter;

					Debug.Log (letter);
				}

				continue;
			}

			m_message += letter;
			
			if (m_debugDisp == true) {

				Debug.Log (m_message);
			}
		}

		// A non-positive duration is stored as -1. From Wait, the hint is then not shown. If the
		// hint is already open, the countdown stops and it stays until Close.
		if (second <= 0) {

			m_second = -1;
		}
		else {

			m_second = second;
		}

	}

	public void Close () {

		switch (m_task) {

		case CalcTask.Open:
		case CalcTask.OpenIdle:
		case CalcTask.CloseCheck:
			// A tiny remaining time makes the next OpenIdle step drop below zero and start
			// closing.
			m_second = 0.001f;
			break;

		default:
			break;
		}

	}

	public bool IsDisp () {

		return m_onOff;
	}

	// Use this for initialization
	void Awake () {

		m_childNode = transform.GetChild (0);
	}
	
	// Use this for initialization
	void Start () {

		m_onOff = false;

		m_second = 0;
	}
	
	// Update is called once per frame
	void Update () {

		if (m_childNode == null) {

			return;
		}

		if (m_UILabel == null) {

			return;
		}

		switch (m_task) {

		case CalcTask.Wait:

			if (m_second > 0) {

				m_onOff = true;
				m_UILabel.text = m_message;
				m_childNode.gameObject.SetActive (m_onOff);

				m_task = CalcTask.Open;
			}

			break;

		case CalcTask.Open:

			m_task = CalcTask.OpenIdle;

			break;

		case CalcTask.OpenIdle:

			if (m_second > 0) {

				m_UILabel.text = m_message;

				m_second -= Time.deltaTime;

				if (m_second <= 0) {

					m_onOff = false;

					m_second = 0;

					m_task = CalcTask.CloseCheck;
				}
			}

			break;

		case CalcTask.CloseCheck:

			// If Open supplied a new duration after the countdown ended, the hint goes back to
			// OpenIdle without being hidden.
			if (m_second > 0) {

				// 消えるの無しにして

				m_onOff = true;
				m_UILabel.text = m_message;

				m_task = CalcTask.OpenIdle;
			}
			else {

				m_task = CalcTask.Close;
			}

			break;

		case CalcTask.Close:

			m_childNode.gameObject.SetActive (m_onOff);

			m_task = CalcTask.Wait;

			break;
		}
	}
}
