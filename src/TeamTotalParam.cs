/*
 * Team summary panel that shows total HP, attack and defence as base plus correction, cost against
 * maximum, and separate base and signed correction columns. The sort and team-switch button
 * handlers forward uniqId to callbacks set by the owner. Press and release toggle a popup object.
 */
using UnityEngine;

public class TeamTotalParam : MonoBehaviour {
	public  UILabel                 m_teamName;
	public  UILabel                 m_totalHp;
	public  UILabel                 m_totalAtk;
	public  UILabel                 m_totalDef;
	public  UILabel                 m_totalCost;
	public  UILabel					m_sortName;
	public	UIScrollBar				m_scrollBar;
	public  GameObject				m_hukidashiObj;
	public  UILabel					m_basiclabel;
	public  UILabel					m_correctionlabel;
	public  UILabel					m_teamSwitchingLabel;
	public  GameObject				m_teamSwitchingButton;

	private UIPanel m_teamPanel;
	/// <summary>
	/// Passed to both callbacks. It stays 0 until UniqID is set.
	/// </summary>
	private int                     uniqId;
	protected System.Action<int>    m_itemSelectCB = null;//行が押されたときに呼ばれるコールバック
	protected System.Action<int>    m_teamSwitchingCB = null;//チーム切替が押されたときに呼ばれるコールバック

	public int UniqID
	{
		set{uniqId = value;}
	}

	//行が押されたときに呼ばれるコールバックメソッド
	public System.Action<int> itemSelectCB
	{
		set{m_itemSelectCB = value;}
	}

	//チーム切替が押されたときに呼ばれるコールバックメソッド
	public System.Action<int> teamSwitchingCB
	{
		set{m_teamSwitchingCB = value;}
	}

	public string SetSwitchingLabel 
	{
		set{m_teamSwitchingLabel.text = value;}
	}

	public Transform SetSwitchingButtonParent 
	{
		set{m_teamSwitchingButton.transform.parent = value;}
	}

	public string CurrentSortName
	{
		set{m_sortName.text = value;}
		get{return m_sortName.text;}
	}

	public string SetTeamName
	{
		set{m_teamName.text = value;}
		get{return m_teamName.text;}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetParam(int b_hp, int b_atk, int b_def, int c_hp, int c_atk, int c_def, int cost, int maxcost)
	{
		m_totalHp.text = (b_hp+c_hp).ToString();		//変数名の略はローカル限定のみ!
		m_totalAtk.text = (b_atk+c_atk).ToString();
		m_totalDef.text = (b_def+c_def).ToString();
		// Cost is shown as a ratio; for example, cost 30 and maxcost 50 give "30/50".
		m_totalCost.text  = cost + "/" + maxcost;
		m_basiclabel.text = b_hp + "\n" + b_atk + "\n" + b_def;

		// Negative corrections already print their own minus sign, so only zero and positive ones
		// get "+". With b_hp 100 and c_hp -5, the total reads 95 and the correction reads (-5);
		// c_hp 0 gives (+0).
		string[] corasings = new string[3];
		if (c_hp >= 0) { corasings[0] = "+";}
		else { corasings[0] = string.Empty;}
		
		if (c_atk >= 0) { corasings[1] = "+";}
		else { corasings[1] = string.Empty;}
		
		if (c_def >= 0) { corasings[2] = "+";}
		else { corasings[2] = string.Empty;}

		m_correctionlabel.text = "(" + corasings[0] + c_hp + ")" + "\n" + "(" + corasings[1] + c_atk + ")" + "\n" + "(" + corasings[2] + c_def + ")";
	}

	public void OnSortButton()
	{
		// Does nothing when no callback has been assigned.
		if( m_itemSelectCB != null ) m_itemSelectCB(uniqId);
	}

	public void OnTeamSwitchingCB()
	{
		if( m_teamSwitchingCB != null ) m_teamSwitchingCB(uniqId);

	}


	public void ParamWindowPress()
	{
		// Shown while held and hidden again by ParamWindowRelease.
		m_hukidashiObj.SetActive(true);
	}

	public void ParamWindowRelease()
	{
		m_hukidashiObj.SetActive(false);
	}


}
