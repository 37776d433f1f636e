/*
 * Exposes a single static build-stamp string that any code can read.
 */
using UnityEngine;

namespace Sentai
{
	public class BuildInfo
	{
		public static string BuildDate = "20160907_2116";
	}
}
