/*
 * Plain data for one asset bundle: its name and the assets it includes. The include list starts
 * empty rather than null.
 */
using System.Collections.Generic;

namespace Sentai
{
	//--------------------------------------------------------------------------------------
	/*!
		@brief	アセットバンドル一つ分のデータ(アセットリストの一行)
	*/
	//--------------------------------------------------------------------------------------
	public class AssetBundleData
	{
		public string assetBundleName;
		public List<IncludeAssetData> includeAssets = new List<IncludeAssetData>();
	}
}
