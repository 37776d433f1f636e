// Stands in for the Adjust SDK (attribution): keeps the configuration and events it is given and logs them; nothing is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
	public class Adjust : MonoBehaviour
	{
		private static readonly AdjustRecorder instance = new AdjustRecorder();

		public string appToken = "";
		public AdjustEnvironment environment = AdjustEnvironment.Sandbox;
		public AdjustLogLevel logLevel = AdjustLogLevel.Info;
		public bool startManually = false;

		/// <summary>What the SDK has been told, in order.</summary>
		public static AdjustRecorder Recorder
		{
			get { return instance; }
		}

		public static void start(AdjustConfig adjustConfig) { instance.start(adjustConfig); }
		public static void trackEvent(AdjustEvent adjustEvent) { instance.trackEvent(adjustEvent); }
		public static void setEnabled(bool enabled) { instance.setEnabled(enabled); }
		public static bool isEnabled() { return instance.isEnabled(); }
		public static void setOfflineMode(bool enabled) { instance.setOfflineMode(enabled); }
		public static void setDeviceToken(string deviceToken) { instance.setDeviceToken(deviceToken); }
		public static string getIdfa() { return instance.getIdfa(); }
		public static void getGoogleAdId(Action<string> onDeviceIdsRead) { instance.getGoogleAdId(onDeviceIdsRead); }

		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
			if (startManually) return;
			AdjustConfig config = new AdjustConfig(appToken, environment);
			config.setLogLevel(logLevel);
			start(config);
		}

		private void OnApplicationPause(bool paused)
		{
			// Here pause and resume only set a flag on the recorder, whereas the real SDK pauses
			// and resumes its session tracking.
			if (paused) instance.onPause();
			else instance.onResume();
		}
	}

	/// <summary>The device side of the SDK here: keeps state and logs.</summary>
	public class AdjustRecorder : IAdjust
	{
		private bool enabled = true;

		public AdjustConfig config { get; private set; }
		public bool offline { get; private set; }
		public bool paused { get; private set; }
		public string deviceToken { get; private set; }
		public string referrer { get; private set; }
		public readonly List<AdjustEvent> events = new List<AdjustEvent>();

		public bool isEnabled() { return enabled; }
		public void onPause() { paused = true; }
		public void onResume() { paused = false; }

		public void setEnabled(bool enabled)
		{
			this.enabled = enabled;
			Debug.Log("[Adjust] enabled: " + enabled);
		}

		public void setOfflineMode(bool enabled)
		{
			offline = enabled;
		}

		public void start(AdjustConfig adjustConfig)
		{
			config = adjustConfig;
			Debug.Log("[Adjust] start " + adjustConfig.appToken + " (" + adjustConfig.environment + ")");
		}

		public void trackEvent(AdjustEvent adjustEvent)
		{
			if (!enabled || config == null)
			{
				Debug.LogWarning("[Adjust] event not tracked (SDK not started or disabled): " + adjustEvent.eventToken);
				return;
			}
			events.Add(adjustEvent);
			Debug.Log("[Adjust] event " + adjustEvent.eventToken + (adjustEvent.currency != null ? " revenue " + adjustEvent.revenue + " " + adjustEvent.currency : ""));
		}

		public void setDeviceToken(string deviceToken)
		{
			this.deviceToken = deviceToken;
		}

		/// <summary>There is no advertising identifier on this device.</summary>
		public string getIdfa()
		{
			return null;
		}

		public void setReferrer(string referrer)
		{
			this.referrer = referrer;
		}

		/// <summary>There are no Google Play services here: the callback gets no id.</summary>
		public void getGoogleAdId(Action<string> onDeviceIdsRead)
		{
			if (onDeviceIdsRead != null) onDeviceIdsRead(null);
		}
	}

	public class AdjustConfig
	{
		public string appToken { get; private set; }
		public AdjustEnvironment environment { get; private set; }
		public AdjustLogLevel logLevel { get; private set; }

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
			logLevel = AdjustLogLevel.Info;
		}

		public void setLogLevel(AdjustLogLevel logLevel)
		{
			this.logLevel = logLevel;
		}
	}

	public class AdjustEvent
	{
		public string eventToken { get; private set; }
		public double revenue { get; private set; }
		public string currency { get; private set; }
		public string transactionId { get; private set; }
		public readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}

		public void setTransactionId(string transactionId)
		{
			this.transactionId = transactionId;
		}

		public void addCallbackParameter(string key, string value)
		{
			callbackParameters[key] = value;
		}
	}
}
