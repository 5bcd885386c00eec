// Stand-in for Photon PUN classic's players and rooms (PhotonPlayer, Room, RoomInfo, RoomOptions, TypedLobby) and ExitGames.Client.Photon's Hashtable, ConnectionProtocol, TrafficStats.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}

		// PUN's property update: merge, a null value removes the key.
		internal void Merge(Hashtable changes)
		{
			if (changes == null) return;
			foreach (KeyValuePair<object, object> p in changes) { if (p.Value == null) Remove(p.Key); else base[p.Key] = p.Value; }
		}
	}

	public enum ConnectionProtocol { Udp, Tcp }

	public class TrafficStats
	{
		/// <summary>
		/// Nothing here adds to these totals, so they stay as set, while Photon counts the commands
		/// and packets it actually sends.
		/// </summary>
		public int TotalCommandCount, TotalPacketCount;
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; }
	public string name = "";
	public Hashtable customProperties { get; private set; }

	public PhotonPlayer(int id) { ID = id; customProperties = new Hashtable(); }

	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		customProperties.Merge(propertiesToSet);
		PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", this, propertiesToSet);
	}

	public override string ToString() { return "#" + ID + " '" + name + "'"; }
}

public class RoomInfo
{
	protected byte maxPlayersField;
	public string name { get; protected set; }
	public int playerCount { get; internal set; }
	public byte maxPlayers { get { return maxPlayersField; } }
	public Hashtable customProperties { get; protected set; }

	internal RoomInfo(string roomName, int count, byte max, Hashtable props) { name = roomName; playerCount = count; maxPlayersField = max; customProperties = props; }
}

public class Room : RoomInfo
{
	/// <summary>
	/// Setting these changes only this local copy, whereas PUN also sends the new value to the
	/// server.
	/// </summary>
	public bool open, visible;
	internal string lobbyName;
	internal string[] lobbyProperties;
	internal int lastActor;

	internal Room(string roomName, RoomOptions options, string lobby) : base(roomName, 0, options.maxPlayers, new Hashtable())
	{
		lobbyName = lobby ?? "";
		open = options.isOpen;
		visible = options.isVisible;
		lobbyProperties = options.customRoomPropertiesForLobby ?? new string[0];
		customProperties.Merge(options.customRoomProperties);
	}

	public new int maxPlayers { get { return maxPlayersField; } set { maxPlayersField = (byte)value; } }

	/// <summary>
	/// The change is merged locally only and no OnPhotonCustomRoomPropertiesChanged message goes
	/// out, unlike PUN, which sends that callback once the change applies.
	/// </summary>
	public void SetCustomProperties(Hashtable propertiesToSet) { customProperties.Merge(propertiesToSet); }

	// What the lobby shows of this room: only the properties listed for the lobby.
	internal RoomInfo Listing()
	{
		Hashtable shown = new Hashtable();
		foreach (string key in lobbyProperties) if (customProperties.ContainsKey(key)) shown[key] = customProperties[key];
		return new RoomInfo(name, playerCount, maxPlayersField, shown);
	}
}

public class RoomOptions
{
	public byte maxPlayers;
	public bool isOpen = true, isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
	public string name = "";
	public LobbyType type;
	public TypedLobby() { }
	public TypedLobby(string name, LobbyType type) { this.name = name; this.type = type; }
}
