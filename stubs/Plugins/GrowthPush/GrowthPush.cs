// Stands in for the Growthbeat / GrowthPush SDK (push notices): keeps what it is told and logs it; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class Growthbeat
{
	private static readonly Growthbeat instance = new Growthbeat();

	public string applicationId { get; private set; }
	public string credentialId { get; private set; }
	public bool started { get; private set; }

	public static Growthbeat GetInstance()
	{
		return instance;
	}

	public void Initialize(string applicationId, string credentialId)
	{
		this.applicationId = applicationId;
		this.credentialId = credentialId;
		Debug.Log("[Growthbeat] initialize " + applicationId);
	}

	public void Start()
	{
		started = true;
	}

	public void Stop()
	{
		started = false;
	}
}

public class GrowthPush
{
	public enum Environment
	{
		Unknown,
		DEVELOPMENT,
		PRODUCTION
	}

	private static readonly GrowthPush instance = new GrowthPush();

	public string senderId { get; private set; }
	public Environment environment { get; private set; }
	public int badge { get; private set; }
	public readonly Dictionary<string, string> tags = new Dictionary<string, string>();
	public readonly List<string> events = new List<string>();

	public static GrowthPush GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// This stub only stores the sender ID and environment, whereas the real SDK asks the
	/// platform's push service for a device token.
	/// </summary>
	public void RequestDeviceToken(string senderId, Environment environment)
	{
		this.senderId = senderId;
		this.environment = environment;
		Debug.Log("[GrowthPush] device token requested (" + environment + ")");
	}

	public void ClearBadge()
	{
		badge = 0;
	}

	public void TrackEvent(string name)
	{
		events.Add(name);
		Debug.Log("[GrowthPush] event " + name);
	}

	public void SetTag(string name, string value)
	{
		tags[name] = value;
		Debug.Log("[GrowthPush] tag " + name + " = " + value);
	}

	/// <summary>Tags the device with what it is: platform, OS, language and time zone.</summary>
	public void SetDeviceTags()
	{
		SetTag("Device", Application.platform.ToString());
		SetTag("OS", System.Environment.OSVersion.ToString());
		SetTag("Language", Application.systemLanguage.ToString());
		SetTag("Time Zone", System.TimeZoneInfo.Local.Id);
	}
}
