/*
 * Keeps a static, lazily created list of PilotPlayer objects that other code adds to, removes from
 * and iterates. The list is null until the first AddPilotPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalReferenceManager : MonoBehaviour
{
	static private	GlobalReferenceManager	m_globalReferenceManager = null;
	static private List<PilotPlayer> m_pilotPlayerList = null;
	

	// Use this for initialization
	void Start ()
	{
		if(m_globalReferenceManager == null)
		{
			m_globalReferenceManager = this;
		}
	}

	public static List<PilotPlayer> GetPilotPlayerList
	{
		get { return m_pilotPlayerList; }
	}

	//プレイヤー情報をセットする
	public static void AddPilotPlayer(PilotPlayer addPlayer)
	{
		if(m_pilotPlayerList == null)
		{
			m_pilotPlayerList = new List<PilotPlayer>();
		}
		// Duplicates are not checked; a removal takes out only the first matching entry.
		m_pilotPlayerList.Add(addPlayer);
	}

	//プレイヤー情報を消す
	public static bool RemovePilotPlayer(PilotPlayer removePlayer)
	{
		if(m_pilotPlayerList == null)
		{
			return false;
		}

		for(int i= 0;i<m_pilotPlayerList.Count;i++)
		{
			if(m_pilotPlayerList[i] == removePlayer)
			{
				m_pilotPlayerList.Remove(removePlayer);
				return true;
			}
		}
		return false;
	}
}
