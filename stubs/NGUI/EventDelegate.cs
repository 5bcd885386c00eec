// Stand-in for NGUI's EventDelegate: a callback made from a delegate or from a target and a method name, and list helpers.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	public bool oneShot;

	public EventDelegate() {}
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target
	{
		get { return mTarget != null ? mTarget : (mCallback != null ? mCallback.Target as MonoBehaviour : null); }
		set { mTarget = value; mCallback = null; }
	}

	public string methodName
	{
		get { return mMethodName != null ? mMethodName : (mCallback != null ? mCallback.Method.Name : null); }
		set { mMethodName = value; mCallback = null; }
	}

	public void Set(Callback call) { mCallback = call; mTarget = null; mMethodName = null; }
	public void Set(MonoBehaviour target, string methodName) { mCallback = null; mTarget = target; mMethodName = methodName; }

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (System.Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
			if (m != null) { m.Invoke(mTarget, null); return true; }
		}
		Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name);
		return false;
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (ReferenceEquals(this, d)) return true;
		// a callback on a script's method is that script and the method's name, as a delegate made from the two
		if (target != null || d.target != null) return ReferenceEquals(target, d.target) && methodName == d.methodName;
		if (mCallback != null || d.mCallback != null) return mCallback != null && mCallback.Equals(d.mCallback);
		return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode() { return methodName != null ? methodName.GetHashCode() : 0; }

	// Runs every delegate in the list; ones removed by an earlier callback are skipped, oneShot ones are removed after running.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null || !list.Contains(d)) continue;
			if (d.oneShot) list.Remove(d);
			d.Execute();
		}
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback call)
	{
		EventDelegate d = new EventDelegate(call);
		list.Clear();
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}
}
