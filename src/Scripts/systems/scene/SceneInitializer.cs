/*
 * Scene setup contract made of two coroutine steps, Initialize and OnStart, each returning an
 * IEnumerator.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public interface SceneInitializer
	{
		IEnumerator Initialize();
		IEnumerator OnStart();
	}
}
