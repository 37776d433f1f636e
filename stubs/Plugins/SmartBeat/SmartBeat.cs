// Stands in for the SmartBeat SDK (crash reports): keeps whether reporting is on and logs it; nothing is sent.
using UnityEngine;

namespace SmartBeat
{
	public class SmartBeat
	{
		public static bool isEnabled { get; private set; }

		public static void enable()
		{
			isEnabled = true;
			Debug.Log("[SmartBeat] crash reporting enabled");
		}

		public static void disable()
		{
			isEnabled = false;
			Debug.Log("[SmartBeat] crash reporting disabled");
		}
	}
}
