// Stands in for CriWare Sofdec (movies): a movie player whose movies play for a fixed time; nothing is decoded.
using UnityEngine;

namespace CriMana
{
	public class Player
	{
		public enum Status
		{
			Stop,
			Dechead,
			WaitPrep,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error,
			StopProcessing
		}

		/// <summary>Length of a movie, in seconds of simulated time.</summary>
		public const float MovieLength = 1f;

		private bool started = false;
		private bool loop = false;
		private bool paused = false;
		private int startFrame;
		private float playedTime;
		private float lastTime;

		public string moviePath { get; private set; }
		public CriFsBinder binder { get; private set; }

		public Status status
		{
			get
			{
				if (!started) return Status.Stop;
				if (Time.frameCount == startFrame) return Status.Prep;
				Advance();
				// Only Stop, Prep, Playing and PlayEnd are ever reported, judged by frame count
				// and elapsed time alone. A CriWare player also passes through Dechead, WaitPrep
				// and Ready while the movie loads.
				return !loop && playedTime >= MovieLength ? Status.PlayEnd : Status.Playing;
			}
		}

		public bool SetFile(CriFsBinder binder, string moviePath)
		{
			if (string.IsNullOrEmpty(moviePath)) return false;
			this.binder = binder;
			this.moviePath = moviePath;
			return true;
		}

		public void Loop(bool sw)
		{
			loop = sw;
		}

		public void Start()
		{
			if (moviePath == null) return;
			started = true;
			paused = false;
			startFrame = Time.frameCount;
			playedTime = 0f;
			lastTime = Time.unscaledTime;
		}

		public void Stop()
		{
			started = false;
			paused = false;
		}

		public void Pause(bool sw)
		{
			Advance();
			paused = sw;
		}

		public bool IsPaused()
		{
			return paused;
		}

		private void Advance()
		{
			if (!paused) playedTime += Time.unscaledTime - lastTime;
			lastTime = Time.unscaledTime;
		}
	}
}

/// <summary>
/// Plays a movie into a material; the material is available while the movie plays.
/// </summary>
public class CriManaMovieMaterial : MonoBehaviour
{
	public CriMana.Player player { get; private set; }
	public Material material { get; set; }
	public bool isMaterialAvailable { get; private set; }

	protected virtual void Awake()
	{
		player = new CriMana.Player();
	}

	protected virtual void Start()
	{
	}

	protected virtual void OnDestroy()
	{
		if (player != null) player.Stop();
		player = null;
	}

	protected virtual void OnMaterialAvailableChanged()
	{
	}

	protected virtual void Update()
	{
		bool available = player != null && material != null && player.status == CriMana.Player.Status.Playing;
		if (available != isMaterialAvailable)
		{
			isMaterialAvailable = available;
			OnMaterialAvailableChanged();
		}
	}
}
