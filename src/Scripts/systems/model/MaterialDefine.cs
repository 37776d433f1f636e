/*
 * Material parameter keys _Emission and _Texcoord, with values zero and one.
 */
using UnityEngine;

namespace Sentai
{
	public enum MaterialParamHash
	{
		_Emission,
		_Texcoord,
	}
}
