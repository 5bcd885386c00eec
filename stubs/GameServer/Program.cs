// The game-server stand-in: `dotnet run --project stubs/GameServer -- --port N [--state PATH] [--master PATH]`.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 8080;
			string state = null, master = null;
			for (int i = 0; i + 1 < args.Length; i += 2) {
				switch (args[i]) {
				case "--port": port = int.Parse(args[i + 1]); break;
				case "--state": state = args[i + 1]; break;
				case "--master": master = args[i + 1]; break;
				default: Console.Error.WriteLine("usage: GameServer --port N [--state PATH] [--master PATH]"); return 2;
				}
			}
			using (Server server = Server.Start(port, state, master)) {
				Console.WriteLine("game-server stand-in listening on " + server.Url + (state == null ? "" : " (players in " + state + ")"));
				ManualResetEvent stop = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
				stop.WaitOne();
			}
			return 0;
		}
	}
}
