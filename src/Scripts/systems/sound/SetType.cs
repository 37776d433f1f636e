using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// Main is value 0, and Sub1 to Sub3 are 1 to 3.
	/// </summary>
	public enum SetType
	{
		/// <summary> 本機 </summary>
		Main,

		/// <summary> 子機１ </summary>
		Sub1,

		/// <summary> 子機２ </summary>
		Sub2,

		/// <summary> 子機３ </summary>
		Sub3,
	}
}
