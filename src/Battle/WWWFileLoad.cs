using System;
using System.Collections.Generic;

/// <summary>
/// File loads done off the main thread. UpdateManager runs, on the main thread, what the finished jobs
/// left to do (SceneManager calls it once a frame).
/// </summary>
public static class WWWFileLoad
{
	private static readonly Queue<Action> s_finished = new Queue<Action>();

	public static void UpdateManager()
	{
		while (true) {
			Action action;
			lock (s_finished) {
				if (s_finished.Count == 0) {
					return;
				}
				action = s_finished.Dequeue();
			}
			action();
		}
	}
}
