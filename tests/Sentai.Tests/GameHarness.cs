using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Sentai.Host;
using Sentai.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sentai.Tests
{
	// One run of the game as the host runs it, in simulated time, against the server stand-in on a free port.
	// new GameHarness() starts the server and a fresh engine (data folder, scenes, the game's static state);
	// Boot() opens AppBoot; Tap("Class.Method") taps as the host does; RunUntil/RunFor run frames;
	// BootToHome(name) brings a player set up on the server as past the tutorial to Home.
	public sealed class GameHarness : IDisposable
	{
		public GameServer Server { get; private set; }
		public string DataFolder { get; private set; }

		public GameHarness()
		{
			Server = new GameServer();
			// A fixed seed makes the server's rolls, such as gasha draws, repeat from run to run.
			Server.Users.Random = new System.Random(1);
			// Port 0 lets the OS pick a free port, and BaseUrl carries it.
			Server.Start(0);
			// The variable is process-wide. That is why test parallelization is disabled for the
			// whole assembly.
			Environment.SetEnvironmentVariable("SENTAI_SERVER_URL", Server.BaseUrl);
			// A fresh folder per harness keeps one test's saved player and PlayerPrefs out of the
			// next test.
			DataFolder = Path.Combine(Path.GetTempPath(), "sentai-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			EnginePlayer.RealTime = false;
			EnginePlayer.Reset(DataFolder);
			// The engine's random is seeded after the reset, and with the same value as in
			// Restart.
			UnityEngine.Random.InitState(2);
			// Statics are cleared after the engine reset and before the scenes are registered
			// again.
			ResetGameStatics();
			SceneBuilder.RegisterAll();
		}

		// The game stops and starts again on the same data folder (its saved player and PlayerPrefs) and server.
		public void Restart()
		{
			EnginePlayer.Reset(DataFolder);
			UnityEngine.Random.InitState(2);
			ResetGameStatics();
			SceneBuilder.RegisterAll();
		}

		public void Boot()
		{
			EnginePlayer.LoadScene(LabelAttribute.GetLabel(SceneID.AppBoot));
		}

		// Frames run until the condition holds, for up to maxSimulatedSeconds of game time; and, since the master
		// data's downloads (WebClient) run on real time that the engine does not wait for, for at least 30 s of it.
		public bool RunUntil(Func<bool> condition, float maxSimulatedSeconds = 120f)
		{
			var wall = System.Diagnostics.Stopwatch.StartNew();
			float end = Time.time + maxSimulatedSeconds;
			while (!condition())
			{
				// Both limits must pass before giving up. With maxSimulatedSeconds 10 and fast
				// frames, the loop still runs for up to 30 real seconds.
				if (Time.time >= end && wall.Elapsed.TotalSeconds >= 30) return false;
				EnginePlayer.Frame();
			}
			return true;
		}

		public void RunFor(float seconds)
		{
			EnginePlayer.RunFor(seconds);
		}

		public bool Tap(string tap)
		{
			return Taps.Tap(tap);
		}

		// Runs until the object (a button, by its name in the scene builder) is shown, then taps the handler wired to it.
		public void TapWhenShown(string objectName, string tap, float maxSimulatedSeconds = 120f)
		{
			Assert.True(RunUntil(() => GameObject.Find(objectName) != null, maxSimulatedSeconds), objectName + " not shown");
			Assert.True(Tap(tap), tap);
		}

		// The scene is current and its change (fade, load, initializer) is over.
		public bool SceneIsUp(SceneID id)
		{
			return SceneManager.CurrentSceneId == id && !SceneManager.ChangingScene && !SceneManager.IsLoading
				&& SceneChangeManager.DoesInstanceExist() && ProgressManager.DoesInstanceExist() && !ProgressManager.IsLoading;
		}

		public void WaitForScene(SceneID id, float maxSimulatedSeconds = 120f)
		{
			Assert.True(RunUntil(() => SceneIsUp(id), maxSimulatedSeconds), "scene " + id + " not up; current " + SceneManager.CurrentSceneId
				+ (SceneManager.ChangingScene ? ", changing" : "") + (SceneManager.IsLoading ? ", loading" : "") + (ProgressManager.IsLoading ? ", progress shown" : ""));
		}

		// Saves a player's uid/uuid as the title saves them after registering.
		public void SavePlayer(ServerUser user)
		{
			Data.Save<int>(Data.Key.UID, user.header.uid);
			Data.Save<string>(Data.Key.UUID, user.uuid);
		}

		// A new player from the start: agrees to the terms, closes the caution and taps the title.
		public void NewPlayerThroughTheTitle()
		{
			Boot();
			WaitForScene(SceneID.TermsOfService);
			TapWhenShown("UseStartButton", "TermsOfService.OnClickedUseStart");
			TapWhenShown("ScreenCoverPCCButton", "TermsOfService.OnClickedPCC");
			WaitForScene(SceneID.Title);
			Assert.True(Tap("TitleManager.OnClickScreen"));
		}

		// A player past the tutorial, from the start to Home: the caution dialog, the title, Home.
		// setUp changes the player's state on the server before the game starts.
		public ServerUser BootToHome(string name = "Player", Action<ServerUser> setUp = null)
		{
			ServerUser user = Server.Users.Create(name, true);
			if (setUp != null) setUp(user);
			SavePlayer(user);
			BootSavedPlayer();
			WaitForScene(SceneID.Home);
			return user;
		}

		// The saved player from the start: the caution dialog, then a tap on the title.
		public void BootSavedPlayer()
		{
			Boot();
			WaitForScene(SceneID.TermsOfService);
			TapWhenShown("ScreenCoverPCCButton", "TermsOfService.OnClickedPCC");
			WaitForScene(SceneID.Title);
			Assert.True(Tap("TitleManager.OnClickScreen"));
		}

		public void Dispose()
		{
			Server.Stop();
			// An IOException, such as a file still held, leaves the folder behind instead of
			// failing Dispose.
			try { Directory.Delete(DataFolder, true); } catch (IOException) { }
		}

		// The game's static state as a new process starts it: each class's static fields cleared and its static
		// initializer run again (called directly: the runtime runs it only once); generic singletons' instances cleared.
		static unsafe void ResetGameStatics()
		{
			// DeclaredOnly limits this to each type's own fields. Inherited singleton instances
			// are reached through the closed generic bases below.
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			Assembly game = typeof(SceneManager).Assembly;
			Type singleton = game.GetType("Singleton`1");
			foreach (Type type in game.GetTypes())
			{
				// Static fields of an open generic type cannot be set.
				if (type.ContainsGenericParameters) continue;
				foreach (FieldInfo f in type.GetFields(flags))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				if (type.TypeInitializer != null)
				{
					// RunClassConstructor runs the initializer only on its first use in the
					// process. The direct call through the function pointer runs it again on every
					// reset.
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
				}
				var closed = new List<Type>();
				for (Type b = type.BaseType; b != null; b = b.BaseType)
					if (b.IsGenericType && b.Assembly == game) closed.Add(b);
				// A class with a non-public parameterless constructor is taken as a Singleton`1
				// user, so Singleton`1 is closed over it.
				if (type.IsClass && !type.IsAbstract && type.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					closed.Add(singleton.MakeGenericType(type));
				foreach (Type c in closed)
					foreach (FieldInfo f in c.GetFields(flags))
						if (Array.IndexOf(c.GetGenericArguments(), f.FieldType) >= 0) f.SetValue(null, null);
			}
		}
	}
}
