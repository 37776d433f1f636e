/*
 * Request methods; Get is zero, so it is the default.
 */
using UnityEngine;

namespace Sentai
{
	public enum RequestMethod
	{
		Get,
		Post,
	}
}
