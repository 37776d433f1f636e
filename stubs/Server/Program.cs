// Stands in for the game's server: the console start. Port from the first argument, else SENTAI_SERVER_PORT, else 18080;
// `--past-tutorial` after it registers new players as past the tutorial; `--test-deck` gives them the test deck too.
using System;
using System.Threading;

namespace Sentai.Server
{
	public static class Program
	{
		public const int DefaultPort = 18080;

		public static int Main(string[] args)
		{
			int port = DefaultPort;
			string setting = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SENTAI_SERVER_PORT");
			if (!string.IsNullOrEmpty(setting) && !int.TryParse(setting, out port))
			{
				Console.Error.WriteLine("port must be a number: " + setting);
				return 2;
			}

			GameServer server = new GameServer();
			server.Users.NewPlayersPastTutorial = Array.IndexOf(args, "--past-tutorial") >= 0;
			server.Users.NewPlayersTestDeck = Array.IndexOf(args, "--test-deck") >= 0;
			server.Start(port);
			Console.WriteLine("Sentai server listening on " + server.BaseUrl);

			ManualResetEvent quit = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
