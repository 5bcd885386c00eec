using UnityEngine;

/// <summary>
/// Base of the screens that talk to Photon. PhotonNetwork sends its callbacks to every behaviour by
/// name; this class receives them as virtual methods, so a screen overrides only what it handles and
/// calls base for the log.
/// </summary>
public class BBstPhotonMonoBehaviourReceiver : MonoBehaviour
{
	public bool debugMode = false;

	private void Log(string msg)
	{
		if (debugMode) {
			Debug.Log("[Photon] " + msg);
		}
	}

	public virtual void OnConnectedToPhoton() { Log("OnConnectedToPhoton"); }
	public virtual void OnDisconnectedFromPhoton() { Log("OnDisconnectedFromPhoton"); }
	public virtual void OnFailedToConnectToPhoton(DisconnectCause cause) { Log("OnFailedToConnectToPhoton " + cause); }
	public virtual void OnConnectionFail(DisconnectCause cause) { Log("OnConnectionFail " + cause); }
	public virtual void OnJoinedLobby() { Log("OnJoinedLobby"); }
	public virtual void OnLeftLobby() { Log("OnLeftLobby"); }
	public virtual void OnReceivedRoomListUpdate() { Log("OnReceivedRoomListUpdate"); }
	public virtual void OnCreatedRoom() { Log("OnCreatedRoom"); }
	public virtual void OnPhotonCreateRoomFailed() { Log("OnPhotonCreateRoomFailed"); }
	public virtual void OnJoinedRoom() { Log("OnJoinedRoom"); }
	public virtual void OnPhotonJoinRoomFailed() { Log("OnPhotonJoinRoomFailed"); }
	public virtual void OnPhotonRandomJoinFailed() { Log("OnPhotonRandomJoinFailed"); }
	public virtual void OnLeftRoom() { Log("OnLeftRoom"); }
	public virtual void OnPhotonPlayerConnected(PhotonPlayer player) { Log("OnPhotonPlayerConnected " + player.ID); }
	public virtual void OnPhotonPlayerDisconnected(PhotonPlayer player) { Log("OnPhotonPlayerDisconnected " + player.ID); }
	public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { Log("OnMasterClientSwitched " + newMasterClient.ID); }
}
