using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public enum LanguageID
	{
		[Label("jp")] Japanese,
		[Label("en")] English,
		[Label("chkan")] ChineseKantai,
		[Label("chhan")] ChineseHantai,
		[Label("kr")] Korean,

		[Label("MAX")] Max,
	}

	public enum GraphicQuality
	{
		[Label("sd")] standard,
		[Label("hd")] high,
	};
}
