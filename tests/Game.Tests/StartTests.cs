/*
 * Checks that a debug start registers a new player and lands on MyPage showing its name.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void DebugStartRegistersANewPlayerAndReachesMyPage()
	{
		using (GameRun run = GameRun.ToMyPage("Amuro")) {
			Assert.Equal(SceneNo.MyPage, SceneManager.currentSceneNo);
			Assert.Contains("m_userName: Amuro", run.Screen);
		}
	}
}
