/*
 * Debug list entry that shows one NPC AI parameter set's number, name, level and HP, attack and
 * armor adjustments. StageSelect hands that set back to the owning list through close.
 */
using UnityEngine;

public class DebugAiObject : MonoBehaviour 
{
    public NPCAIParameter npcAI;
    public DebugNpcAIList list;
    public UnityEngine.UI.Text t;

    public void setup( NPCAIParameter q, DebugNpcAIList l )
    {
        npcAI = q;
        t.text = "NO." + q.m_no + " - " + q.m_name + " - Lv." + q.m_level
            + "\nAddHp " + q.AdjustHp + " - AddAttack " + q.AdjustAttack + " - AddArmor " + q.AdjustArmor;
        list = l;
    }

    public void EnemySelect()
    {
    }

    public void StageSelect()
    {
        list.close( npcAI );
    }
}
