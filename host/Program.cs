using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace Sentai.Host
{
	// Opens the boot scene and runs the player loop in real time; each line of standard input is a control's line
	// (press, type, slide, choose, flick, screen: see Controls) or a tap (`Class.Method`, the handler a scene's button
	// is wired to); a line that fails says why and the host goes on; `quit` or the end of input stops.
	public static class Program
	{
		public static int Main(string[] args)
		{
			var taps = new ConcurrentQueue<string>();
			bool inputEnded = false;
			var reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null)
				{
					line = line.Trim();
					if (line.Length > 0) taps.Enqueue(line);
				}
				inputEnded = true;
			}) { IsBackground = true };

			EnginePlayer.Reset(null);
			SceneBuilder.RegisterAll();
			EnginePlayer.RealTime = true;
			if (args.Length > 0 && args[0] == "capture") return CardCaptureStart.Run(args);
			SceneStart.Open(args.Length > 0 ? args[0] : null);
			reader.Start();

			while (!EnginePlayer.QuitRequested)
			{
				EnginePlayer.Frame();
				bool ended = inputEnded;
				// One line a frame, as a player's actions come between the engine's frames.
				if (taps.TryDequeue(out var tap))
				{
					if (tap == "quit") return 0;
					try
					{
						if (!Controls.Line(tap)) Taps.Tap(tap);
					}
					catch (Exception e) { Debug.LogException(e); }
				}
				if (ended && taps.IsEmpty) break;
			}
			return 0;
		}
	}
}
