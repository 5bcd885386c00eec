using System;
using UnityEngine;
using System.Collections.Generic;

public class NPCInstancePool : MonoBehaviour
{
	static private List<GameObject> m_npcSetList = new List<GameObject>();
	static private List<string> m_msmCache = new List<string>();

	//========================================================================
	/// <summary>
	/// 敵キャラクタ生成ジェネレータ情報から生成位置と種類を割り出し、
	/// 生成できる敵キャラクタの最大数を確保しておく
	/// </summary>
	static public void Allocate()
	{
		List<string> list = new List<string>();
		List<bool> flag = new List<bool>();
		m_npcSetList.Clear();

		int bossHpFixedTarget = -1;
		int bossHpFixedValue = 0;

		for (int roomNo = 0; roomNo < PhotonStageManager.Ref.roomCount; roomNo++)
		{
			List<PhotonEnemyGenerator> genList = PhotonStageManager.Ref.GeneratorList(roomNo);
			if (genList == null)
			{
				continue;
			}

			foreach (PhotonEnemyGenerator gen in genList)
			{
				#region 通常時
				if (string.IsNullOrEmpty(gen.m_enemyNo1) == false)
				{
					for (int i = 0; i < gen.m_localCreateMax; ++i)
					{
						bool bExsit = false;
						for (int j = 0; j < list.Count; ++j)
						{
							if (list[j] == gen.m_enemyNo1 && !flag[j])
							{
								flag[j] = true;
								bExsit = true;
								break;
							}
						}
						if (!bExsit)
						{
							list.Add(gen.m_enemyNo1);
							flag.Add(true);

							if (gen.m_bossHpFixedValue > 0)
							{
								bossHpFixedTarget = list.Count - 1;
								bossHpFixedValue = gen.m_bossHpFixedValue;
							}
						}
					}
				}
				#endregion

				#region レア敵のとき
				if (string.IsNullOrEmpty(gen.m_enemyNo2) == false && gen.m_rareRate > 0f && gen.m_rareMax != 0)
				{
					for (int i = 0; i < gen.m_localCreateMax; ++i)
					{
						bool bExsit = false;
						for (int j = 0; j < list.Count; ++j)
						{
							if (list[j] == gen.m_enemyNo2 && !flag[j])
							{
								flag[j] = true;
								bExsit = true;
								break;
							}
						}
						if (!bExsit)
						{
							list.Add(gen.m_enemyNo2);
							flag.Add(true);

							if (gen.m_bossHpFixedValue > 0)
							{
								bossHpFixedTarget = list.Count - 1;
								bossHpFixedValue = gen.m_bossHpFixedValue;
							}
						}
					}
				}
				#endregion
			}
			for (int i = 0; i < flag.Count; ++i)
			{
				flag[i] = false;
			}
		}

		#region フィールドに出るエネミー
		if (PhotonStageManager.Ref.OutRoomGenerator != null)
		{
			for (int i = 0; i < PhotonStageManager.Ref.OutRoomGenerator.m_localCreateMax; ++i)
			{
				if (string.IsNullOrEmpty(PhotonStageManager.Ref.OutRoomGenerator.m_enemyNo1) == false)
				{
					list.Add(PhotonStageManager.Ref.OutRoomGenerator.m_enemyNo1);
					flag.Add(true);
				}
				if (string.IsNullOrEmpty(PhotonStageManager.Ref.OutRoomGenerator.m_enemyNo2) == false)
				{
					list.Add(PhotonStageManager.Ref.OutRoomGenerator.m_enemyNo2);
					flag.Add(true);
				}
			}
		}
		#endregion

		#region ルートに出るエネミー
		if (PhotonStageManager.Ref.OutRouteGeneratorList != null)
		{
			foreach (PhotonEnemyGenerator gen in PhotonStageManager.Ref.OutRouteGeneratorList)
			{
				#region 通常時
				if (string.IsNullOrEmpty(gen.m_enemyNo1) == false)
				{
					for (int i = 0; i < gen.m_localCreateMax; ++i)
					{
						bool bExsit = false;
						for (int j = 0; j < list.Count; ++j)
						{
							if (list[j] == gen.m_enemyNo1 && !flag[j])
							{
								flag[j] = true;
								bExsit = true;
								break;
							}
						}
						if (!bExsit)
						{
							list.Add(gen.m_enemyNo1);
							flag.Add(true);
						}
					}
				}
				#endregion

				#region レア敵のとき
				if (string.IsNullOrEmpty(gen.m_enemyNo2) == false && gen.m_rareRate > 0f && gen.m_rareMax != 0)
				{
					for (int i = 0; i < gen.m_localCreateMax; ++i)
					{
						bool bExsit = false;
						for (int j = 0; j < list.Count; ++j)
						{
							if (list[j] == gen.m_enemyNo2 && !flag[j])
							{
								flag[j] = true;
								bExsit = true;
								break;
							}
						}
						if (!bExsit)
						{
							list.Add(gen.m_enemyNo2);
							flag.Add(true);
						}
					}
				}
				#endregion
			}
			for (int i = 0; i < flag.Count; ++i)
			{
				flag[i] = false;
			}
		}
		#endregion

		List<string> nowCacheList = m_msmCache;
		m_msmCache = new List<string>();

		Debug.Log("Allocate enemys ------------------↓");

		#region Instantiate Enemys
		if (PhotonNetwork.isMasterClient)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				Debug.Log("[" + i + "] " + list[i]);

				var npc = CreateNpcSet(list[i]);
				var pv = npc.GetComponent<PhotonView>();
				// フィールド上にいるとき当たり判定がありダメージを与えるのでゴースト状態にしておく
				// IsVisible = false だとなぜか敵が全滅できなくなるバグが発生するので当たり判定なしのゴースト状態にして非表示に近い状態にしておく
				// 出現時にゴースト状態を解除する処理はPhotonEnemySet.ActiveMsに書かれている
				pv.RPC("SetGhostMode", PhotonTargets.All);

				if (i == bossHpFixedTarget)
				{
					npc.HpFixedValue = bossHpFixedValue;
				}
			}
		}
		#endregion

		Debug.Log("Allocate enemys ------------------↑");

		#region Delete Unused Enemy AssetBundleCache
		foreach (string msm in m_msmCache)
		{
			if (nowCacheList.Contains(msm))
			{
				nowCacheList.Remove(msm);
			}
		}

		for (int i = 0; i < 3; ++i)
		{
			StorageData.MemberInfo member = StorageData.BattleMember(i);
			if (member == null)
			{
				continue;
			}
			if (!member.m_enable)
			{
				continue;
			}
			int unitNo = CsvbManager.GetUnitCsvbNo(member.m_msmId);
			string msmName = CsvbManager.UnitParam[unitNo].m_name;
			if (nowCacheList.Contains(msmName))
			{
				nowCacheList.Remove(msmName);
			}
		}
		#endregion

		// 今回使わないMSMPrefabをアンロード
		Debug.Log("---- 今回使わないMSMPrefabのアセットバンドル・キャッシュ削除中 ----");
		Debug.Log(UtilityScript.GetStringUsingTotalMemory());

		foreach (string msm in nowCacheList)
		{
			AssetBundleManagerScript.UnLoad(msm, false);
		}

		Resources.UnloadUnusedAssets();

		Debug.Log(UtilityScript.GetStringUsingTotalMemory());
		Debug.Log("---- 今回使わないMSMPrefabのアセットバンドル・キャッシュ削除完了 ----");
	}

	//========================================================================
	static public GameObject GetNpcSet(string ms_name, string AIName, int viewID)
	{
		GameObject npcSet_obj = null;

		foreach (var npc in m_npcSetList)
		{
			PhotonEnemySet npcSet = npc.GetComponent<PhotonEnemySet>();

			if (npcSet.MSName == ms_name && npcSet.IsDead)
			{
				npcSet_obj = npc;
				PhotonEnemySet ems = npcSet_obj.GetComponent<PhotonEnemySet>();
				ems.SetCreateMsAI(AIName);
				ems.SetCreateMsRotation(UnityEngine.Random.Range(0, 8) * 45f);
				break;
			}
		}

		if (npcSet_obj == null)
		{
			PhotonEnemySet npcSet = CreateNpcSet(ms_name, viewID);
			npcSet.SetCreateMsAI(AIName);
			npcSet_obj = npcSet.gameObject;
		}

		return npcSet_obj;
	}

	//========================================================================
	static private PhotonEnemySet CreateNpcSet(string msm_name, int viewID = -1)
	{
		GameObject gameObj = null;

		if (viewID == -1)
		{
			gameObj = PhotonNetwork.InstantiateSceneObject("Prefabs/Action/PhotonEnemySet", Vector3.zero, new Quaternion(0, 0, 0, 0), 0, null);
		}
		else
		{
			// 引数にviewIDが渡されている場合は、既に生成されているのでそのまま参照する
			gameObj = PhotonView.Find(viewID).gameObject;
		}

		PhotonEnemySet gameSet = gameObj.GetComponent<PhotonEnemySet>();

#if UNITY_EDITOR
		int csvbID = CsvbManager.GetUnitCsvbNo(msm_name);
		Debug.Log(gameObj.name + " Create m_createMsId:" + csvbID + "[" + DateTime.Now.Minute + ":" + (DateTime.Now.Second) + "." + (DateTime.Now.Millisecond) + "]");
#endif

		gameSet.SetCreateMsId(CsvbManager.GetUnitCsvbNo(msm_name));
		gameSet.SetCreateMsRotation(UnityEngine.Random.Range(0, 8) * 45f);

		m_npcSetList.Add(gameObj);

		int unitNo = CsvbManager.GetUnitCsvbNo(msm_name);
		ActionControllerScript.UnitEffectResourcesLoad(unitNo);

		if (CsvbManager.UnitParam[unitNo].m_onMemory == 0)
		{
			AssetBundleMsmPrefab.LoadStart(gameObj, msm_name, () =>
			{
				if (!m_msmCache.Contains(msm_name))
				{
					m_msmCache.Add(msm_name);
				}
			}, true);
		}

		return gameSet;
	}

	//========================================================================
	static public void AddNpcSetList(GameObject obj)
	{
		if (m_npcSetList.Contains(obj) == false)
		{
			m_npcSetList.Add(obj);
		}
	}

    //========================================================================
    // Use this for initialization
    void Start()
    {

    }
}
