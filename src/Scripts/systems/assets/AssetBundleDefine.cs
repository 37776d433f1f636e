/*
 * A struct's defaults are a null name and forRelease false, so an unset entry is not marked for
 * release.
 */
using UnityEngine;

namespace Sentai
{
	//--------------------------------------------------------------------------------------
	/*!
		@brief	パッケージングに入れても良いアセットを指定するデータ
	*/
	//--------------------------------------------------------------------------------------
	public struct IncludeAssetData
	{
		public string assetName;
		public bool forRelease;
	}
}
