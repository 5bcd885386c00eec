/*
 * Row for one quest: it shows the quest number and title on two lines and, when the stage is
 * picked, hands the quest to its list's close.
 */
using UnityEngine;

using UnityEngine.UI;

public class DebugQuestObject : MonoBehaviour
{
	public QuestData quest;

	public DebugQuestList list;

	public Text t;

	public void setup(QuestData q, DebugQuestList l)
	{
		this.quest = q;
		this.t.text = q.m_no + "\n" + q.m_title;
		this.list = l;
	}

	public void EnemySelect()
	{
	}

	public void StageSelect()
	{
		this.list.close(this.quest);
	}
}
