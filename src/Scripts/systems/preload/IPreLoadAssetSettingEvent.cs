using System.Collections;
using UnityEngine.EventSystems;

namespace Sentai
{
	/// <summary>
	/// アセットを事前ロードするイベントのインターフェース
	/// </summary>
	public interface IPreLoadAssetSettingEvent : IEventSystemHandler
	{
		/////////////////////////////////////////////////////////////////////////////////////
		//
		/*! @brief	アセットの事前ロードの前に実行される機能
		 *
		 *  @param  なし
		 *
		 *  @retval なし
		 */
		/////////////////////////////////////////////////////////////////////////////////////
		IEnumerator OnPreLoadAssetSetting();
	}
}
