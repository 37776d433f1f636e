/*
 * An empty Unity PropertyAttribute with no data, serving only as a field marker.
 */
using UnityEngine;

namespace Sentai
{
	public class ToggleButtonAttribute : PropertyAttribute
	{
		public ToggleButtonAttribute()
		{
		}
	}
}
