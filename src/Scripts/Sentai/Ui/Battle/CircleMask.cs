using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 円形の画像で子を切り抜くマスク
	/// </summary>
	public class CircleMask : Mask
	{
	}
}
