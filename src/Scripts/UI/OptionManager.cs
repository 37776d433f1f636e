/*
 * Stores option settings and applies them. Image quality and push notification choices are kept in
 * player prefs. The volume setters clamp the value, apply it to the sound manager right away, and
 * save it both to player prefs and to ConfigSettings.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// オプション設定(画質・プッシュ通知・音量)の保存と反映
	/// </summary>
	public static class OptionManager
	{
		/// <summary>
		/// 画質。カードの動画レベル(CardModel.MovieLevel)と同じ並び
		/// </summary>
		public enum ImageQuality
		{
			High = 0,
			Middle,
			Low,
		}

		private const string ImageQualityKey = "ImageQuality";
		private const string PushNotificationKey = "PushNotification";

		public static ImageQuality ImageQualityOption
		{
			// Defaults to Middle when nothing has been saved.
			get { return (ImageQuality)PlayerPrefsUtility.GetInt(ImageQualityKey, (int)ImageQuality.Middle); }
		}

		public static bool PushNotification
		{
			// Any stored non-zero value means on. With nothing saved, the default is on.
			get { return PlayerPrefsUtility.GetInt(PushNotificationKey, 1) != 0; }
		}

		/// <summary>
		/// 画質を保存し、高画質ならHDのアセットを使う
		/// </summary>
		public static void SetImageQuality(ImageQuality quality)
		{
			PlayerPrefsUtility.SetInt(ImageQualityKey, (int)quality);
			// Only High maps to the high graphic quality; Middle and Low both map to standard.
			ConfigSettings.SetGraphicQuality((int)(quality == ImageQuality.High ? GraphicQuality.high : GraphicQuality.standard));
			ConfigSettings.SaveConfig();
		}

		public static void SetPushNotification(bool enable)
		{
			PlayerPrefsUtility.SetInt(PushNotificationKey, enable ? 1 : 0);
			PlayerPrefsUtility.Save();
		}

		public static void SetBgmVolume(float volume)
		{
			// Clamped to the 0 to 1 range before use, so 1.4 is applied and stored as 1.
			volume = Mathf.Clamp01(volume);
			AtomSoundManager.SetBgmVolume(volume);
			PlayerPrefsUtility.SetFloat(AtomSoundManager.BgmVolumeKey, volume);
			ConfigSettings.SetBgmVolume(volume);
			ConfigSettings.SaveConfig();
		}

		public static void SetSeVolume(float volume)
		{
			volume = Mathf.Clamp01(volume);
			AtomSoundManager.SetSeVolume(volume);
			PlayerPrefsUtility.SetFloat(AtomSoundManager.SeVolumeKey, volume);
			ConfigSettings.SetSeVolume(volume);
			ConfigSettings.SaveConfig();
		}
	}
}
