/*
 * Runs a two-step demo of UIMessageScript. Start plays the first message at speed 15 and registers
 * NextMessageCB by name, which sets m_nextflag. MessageClickCB then plays a second, colour-tagged
 * message at speed 10 if the flag is set, and otherwise shows all of the current text at once.
 */
using UnityEngine;

public class UIMessageTestScript : MonoBehaviour {

	public GameObject m_messageObject;

	bool m_nextflag = false;

	string m_msgText = "メッセージを台詞のように再生します\n" +
		"再生スピードはお好みで変えられます\n" +
		"クリック処理は別で用意する必要があります\n" +
		"クリックで次へ";

	void Start () {
		m_messageObject.GetComponent<UIMessageScript>().m_messageSpeed = 15;
		m_messageObject.GetComponent<UIMessageScript>().PlayMessage(m_msgText, gameObject, "NextMessageCB");
    }


	void Update () {
	
	}

	void MessageClickCB () {
		if (m_nextflag) {
			m_nextflag = false;
			m_messageObject.GetComponent<UIMessageScript>().m_messageSpeed = 10;
			m_msgText = "[ffff00]文字の色も再生メッセージの中に組み込めば\n" +
				"変えられます、[00ff00]一気に表示させるメソッドも\n" +
				"有ります";
			m_messageObject.GetComponent<UIMessageScript>().PlayMessage(m_msgText, gameObject, "NextMessageCB");
		} else {
			m_messageObject.GetComponent<UIMessageScript>().ShowAllText();
		}
	}

    void NextMessageCB()
    {
        m_nextflag = true;
    }
}
