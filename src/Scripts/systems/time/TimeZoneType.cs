/*
 * Times of day; Morning is zero, Noon one and Night two.
 */
using UnityEngine;

namespace Sentai
{
	public enum TimeZoneType
	{
		Morning = 0,
		Noon,
		Night,
	}
}
