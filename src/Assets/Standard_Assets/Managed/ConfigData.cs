/*
 * Serializable settings kept on the device; the four volumes start at 1.
 */
namespace Sentai
{
	/// <summary>端末に保存する設定値</summary>
	[System.Serializable]
	public class ConfigData
	{
		public int language;
		public float masterVolume = 1f;
		public float bgmVolume = 1f;
		public float seVolume = 1f;
		public float voiceVolume = 1f;
		public int graphicQuality;
	}
}
