/*
 * Provides a preload hook that finishes at once and an Initialize method that does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sentai
{
public class OpeningUi : CustomMonoBehaviour, IEventSystemHandler, IPreLoadAssetSettingEvent
{
	public IEnumerator OnPreLoadAssetSetting()
	{
		yield break;
	}

	public void Initialize()
	{
	}
}
}
