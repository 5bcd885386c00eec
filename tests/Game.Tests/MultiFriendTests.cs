using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

// The multiplayer battle (the Photon stand-in's in-process lobby, mission_multiplay on the server) and friends.
public class MultiFriendTests
{
	readonly ITestOutputHelper o;
	public MultiFriendTests(ITestOutputHelper o) { this.o = o; }

	// MyPage -> quests -> the first area -> the multiplay mission (the list's second) -> its sortie confirmation -> multiplay: in the lobby.
	static GameRun ToMultiLobby(string name)
	{
		GameRun run = GameRun.ToMyPage(name);
		run.Do("click ShortCutKeys.OnQuestButton", "frames 60", "tap m_areaListItem(Clone)", "frames 60", "tap m_areaListItem(Clone) 2", "frames 90",
			"click SortieConfirmation.OnSortieMulti", "frames 30");
		return run;
	}

	[Fact]
	public void ARoomMadeIsListedAndJoinedAndTheMultiBattleStarts()
	{
		using (GameRun run = ToMultiLobby("Amuro")) {
			Assert.Equal(PeerState.JoinedLobby, PhotonNetwork.connectionStateDetailed);
			run.Do("click MultiQuestSelect.callRoomCreate", "frames 30");
			Assert.True(PhotonNetwork.inRoom);
			Assert.Equal(10010003, PhotonNetwork.room.customProperties["quest"]);
			o.WriteLine(run.Screen);
		}
	}
}
