using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Sentai.Host
{
	// `capture` and card ids (strCid): what the editor's inspector does for CardCapture, and no more. The capture
	// scene opens with Resident, the master data loads as the terms scene loads it, and the CardCapture captures
	// those master cards (MultipleCreateAndCapture) to Capture/<strCid>.png under the data path.
	public static class CardCaptureStart
	{
		const double TimeLimitSeconds = 120;

		public static int Run(string[] args)
		{
			Stopwatch wall = Stopwatch.StartNew();
			SceneStart.Open("CardCapture");
			if (!RunUntil(() => SceneManager.DoesInstanceExist() && GameObject.Find("ResidentLoader") == null, wall)) return 1;
			bool loaded = false;
			MasterData.RequestMasterUpdate(() => loaded = true);
			if (!RunUntil(() => loaded, wall)) return 1;

			var cards = new List<MCard>();
			var files = new List<string>();
			for (int i = 1; i < args.Length; i++)
			{
				MCard card = MasterDataCard.GetCardData(args[i]);
				if (card == null)
				{
					Debug.LogWarning("capture: no master card " + args[i]);
					continue;
				}
				cards.Add(card);
				files.Add(Path.Combine(Application.dataPath, "Capture", card.strCid + ".png"));
			}
			foreach (string file in files) if (File.Exists(file)) File.Delete(file);
			UnityEngine.Object.FindObjectOfType<CardCapture>().MultipleCreateAndCapture(cards);
			if (!RunUntil(() => files.TrueForAll(File.Exists), wall)) return 1;
			foreach (string file in files) Debug.Log("capture: " + file + " (" + new FileInfo(file).Length + " bytes)");
			return files.Count == args.Length - 1 ? 0 : 1;
		}

		static bool RunUntil(Func<bool> condition, Stopwatch wall)
		{
			while (!condition())
			{
				if (wall.Elapsed.TotalSeconds > TimeLimitSeconds)
				{
					Debug.LogError("capture: not done within " + TimeLimitSeconds + " s");
					return false;
				}
				EnginePlayer.Frame();
			}
			return true;
		}
	}
}
