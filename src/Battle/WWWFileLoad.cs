/// <summary>
/// File loads done off the main thread; SceneManager calls UpdateManager once a frame to finish them on the main thread.
/// Nothing in the code hands this class any work, so there is nothing to finish.
/// </summary>
public static class WWWFileLoad
{
	public static void UpdateManager()
	{
	}
}
