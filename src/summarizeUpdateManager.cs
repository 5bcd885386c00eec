/*
 * Runs many objects' per-frame work from one Update. Each SummarizeUpdateObject registers in Start
 * and unregisters in OnDestroy. The manager, created on first registration as a parentless
 * GameObject, calls _SummarizeUpdate on every registered object that is active and enabled.
 * Subclasses that override Start or OnDestroy must call the base method to keep this.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummarizeUpdateObject : MonoBehaviour
{
	public virtual void Start()
	{
		SummarizeUpdateManager.AddObject(this);
	}

	public virtual void OnDestroy()
	{
		SummarizeUpdateManager.RemoveObject(this);
	}

	public virtual void _SummarizeUpdate()
	{
	}
}

public class SummarizeUpdateManager : MonoBehaviour
{

	private static SummarizeUpdateManager s_instance = null;
	private static List<SummarizeUpdateObject> s_list = new List<SummarizeUpdateObject>();

	public static void Init()
	{
		if (s_instance != null)
		{
			return;
		}

		GameObject obj = new GameObject("_SummarizeUpdateManager", typeof(SummarizeUpdateManager));
		obj.transform.parent = null;	//親なし

		s_instance = obj.GetComponent<SummarizeUpdateManager>();
	}

	public static void AddObject(SummarizeUpdateObject o)
	{
		Init();	//初期化

		s_list.Add(o);
	}

	public static void RemoveObject(SummarizeUpdateObject o)
	{
		// Nothing is removed when no manager has been created.
		if(s_instance == null)
			return;

		//リストから検索して消す
		int index = s_list.FindIndex( f => f == o);	//存在するか確認
		if(index >= 0)
		{
			s_list.Remove(o);
		}
	}

	void Update()
	{
		foreach (var value in s_list)
		{
			// Unity's null check also skips destroyed objects that are still in the list.
			if(value == null)
				continue;
			if(value.gameObject == null)
				continue;
			if(!value.gameObject.GetActive())
				continue;
			if(!value.enabled)
				continue;
			
			value._SummarizeUpdate();
		}
	}
	void OnDestory()
	{
		//参照を切る
		s_instance = null;
	}
}
