// Stand-in for the game's servers: starts GameServerHost on the port of the GAME_SERVER address (default 5080).
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = 5080;
			string address = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (args.Length > 0)
				address = args[0];
			if (string.IsNullOrEmpty(address) == false)
			{
				Uri uri;
				if (Uri.TryCreate(address, UriKind.Absolute, out uri) == false)
				{
					Console.Error.WriteLine("bad GAME_SERVER address: " + address);
					return 1;
				}
				port = uri.Port;
			}

			using (GameServerHost host = new GameServerHost(port))
			{
				host.Start();
				Console.WriteLine("game server stand-in listening on " + host.Address + " (Ctrl+C to stop)");
				ManualResetEvent quit = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
				quit.WaitOne();
			}
			return 0;
		}
	}
}
