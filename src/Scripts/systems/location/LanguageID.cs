/*
 * Language and graphic-quality enums with each member tagged by a Label string; Max is 5, the
 * number of languages before it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public enum LanguageID
	{
		[Label("jp")] Japanese,
		[Label("en")] English,
		[Label("chkan")] Chinese,
		[Label("chhan")] ChineseTW,
		[Label("kr")] Korean,

		[Label("MAX")] Max,
	}

	public enum GraphicQuality
	{
		[Label("sd")] standard,
		[Label("hd")] high,
	};
}
