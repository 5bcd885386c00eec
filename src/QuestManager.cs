/*
 * Loads quest records from a Csvb table and indexes them by quest number. The source is a packed
 * TextAsset or a direct resource path, chosen by the on-memory flag in save data. QuestDataLoad
 * must succeed before GetQuestData can find anything, and UpDateData rebuilds both the array and
 * the number-to-index map.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuestManager {

	public string m_dataPath = "GameParameters/QuestParameter";
    private QuestData[] m_questData = null;
    private Dictionary<int,int> m_questHash = new Dictionary<int, int>();
    public QuestData[] QuestData
    {
        set { m_questData = value; }
        get { return this.m_questData; }
    }

    private Csvb<QuestData> m_csvb = null;

    /// <summary>
    /// QuestIDで該当するQuestDataを返す
    /// </summary>
    public QuestData GetQuestData( int questId )
    {
        // An unknown quest id returns null instead of throwing.
        if( !m_questHash.ContainsKey(questId) )
        {
            return null;
        }
        int no = m_questHash[questId];
        return this.QuestData[no];
    }

    void Start () {
	}

	/// <summary>
	/// quest情報読み込み
	/// </summary>
	public bool QuestDataLoad() {
		bool _ret = false;
        m_csvb = new Csvb<QuestData>();
        if( !StorageData.saveData.m_appData.m_enableOnMemoryCsvb ) {
            // The pack key is the data path without its "GameParameters/" prefix.
            string keyName = m_dataPath.Replace( "GameParameters/",string.Empty );
            TextAsset asset = CsvbManager.m_pack.Get<TextAsset>( keyName );
            if( m_csvb.Bind( asset ) ) {
                _ret = UpDateData();
            }
        } else if( m_csvb.Bind(m_dataPath) ) {
            _ret = UpDateData();
        }
		return _ret;
    }

    /// <summary>
    /// バインドしたデータでクエスト情報を更新する
    /// </summary>
    private bool UpDateData()
    {
        if (!m_csvb.IsBinded())
        {
            return false;
        }

        // The map is cleared first so a reload keeps no stale ids.
        m_questHash.Clear();
        
        m_questData = new QuestData[(int)m_csvb.GetRecordMax()];
        for (int i = 0; i < m_questData.Length; i++)
        {
            m_questData[i] = m_csvb.GetParams(i);
            // A duplicate quest number is logged. Dictionary.Add then throws ArgumentException,
            // which ends the load with the array only partly filled.
            if (m_questHash.ContainsKey(m_questData[i].m_no))
            {
                Debug.LogError("クエストIDが重複しています！→" + m_questData[i].m_no);
            }
            m_questHash.Add(m_questData[i].m_no, i);
        }

        return true;
    }
}
