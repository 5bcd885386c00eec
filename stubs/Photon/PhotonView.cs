// Stand-in for Photon PUN classic's PhotonView, Photon.MonoBehaviour, PunRPC, PhotonStream, PhotonMessageInfo and PhotonStatsGui: views by id, ownership, RPCs to the local [PunRPC] methods.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonStream
{
	List<object> m_data = new List<object>();
	int m_read;
	public bool isWriting { get; internal set; }
	public int Count { get { return m_data.Count; } }
	public void SendNext(object obj) { m_data.Add(obj); }
	public object ReceiveNext() { return m_data[m_read++]; }
}

public class PhotonView : Photon.MonoBehaviour
{
	[SerializeField] int viewIdField;
	public int ownerId;
	public int instantiationId;
	public ViewSynchronization synchronization;
	public List<Component> ObservedComponents = new List<Component>();
	bool didAwake;
	static Dictionary<string, List<MethodInfo>> s_rpcMethods = new Dictionary<string, List<MethodInfo>>();

	// A view awake in the scene is listed under its id when it first gets one, as PUN does.
	public int viewID
	{
		get { return viewIdField; }
		set {
			bool register = didAwake && viewIdField == 0;
			ownerId = value / 1000;
			viewIdField = value;
			if (register && value != 0) PhotonNetwork.Register(this);
		}
	}

	public PhotonPlayer owner { get { return PhotonNetwork.FindPlayer(ownerId); } }
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); } }

	void Awake()
	{
		if (viewID != 0) PhotonNetwork.Register(this);
		didAwake = true;
	}

	void OnDestroy() { PhotonNetwork.Unregister(this); }

	public static PhotonView Find(int viewID)
	{
		PhotonView view;
		return PhotonNetwork.Views.TryGetValue(viewID, out view) && view != null ? view : null;
	}

	public static PhotonView Get(GameObject gameObj) { return gameObj.GetComponent<PhotonView>(); }

	public void TransferOwnership(PhotonPlayer newOwner) { TransferOwnership(newOwner.ID); }
	/// <summary>
	/// Only the local owner id changes here, whereas PUN also sends the new owner to the other
	/// players in the room.
	/// </summary>
	public void TransferOwnership(int newOwnerId) { ownerId = newOwnerId; }

	// Only this one player exists: All and MasterClient (while master) run here, Others go nowhere.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected) { Debug.LogError("Could not execute RPC " + methodName + ". Possible cause: not connected and not in offline mode."); return; }
		if (target == PhotonTargets.All || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)) Execute(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (!PhotonNetwork.connected) { Debug.LogError("Could not execute RPC " + methodName + ". Possible cause: not connected and not in offline mode."); return; }
		if (targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
	}

	void Execute(string methodName, object[] args)
	{
		args = args ?? new object[0];
		int receivers = 0;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName)) {
				if (!Fits(m.GetParameters(), args)) continue;
				receivers++;
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		if (receivers == 0)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes " + args.Length + " argument(s).");
	}

	static List<MethodInfo> RpcMethods(Type type, string name)
	{
		string key = type.FullName + ":" + name;
		List<MethodInfo> list;
		if (!s_rpcMethods.TryGetValue(key, out list)) {
			list = new List<MethodInfo>();
			foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (m.Name == name && m.IsDefined(typeof(PunRPC), true)) list.Add(m);
			s_rpcMethods[key] = list;
		}
		return list;
	}

	static bool Fits(ParameterInfo[] ps, object[] args)
	{
		// The argument count must match exactly, so a [PunRPC] method whose last parameter is a
		// PhotonMessageInfo is never picked here, unlike PUN, which fills that parameter in.
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}
}

// The network statistics window; here it keeps its switches and draws nothing.
public class PhotonStatsGui : UnityEngine.MonoBehaviour
{
	public static PhotonStatsGui Ref;
	public bool statsWindowOn, statsOn;
	void Awake() { Ref = this; }
}
