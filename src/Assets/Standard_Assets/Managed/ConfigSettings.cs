/*
 * Keeps the player's language, volume and graphics-quality settings in one singleton ConfigData
 * and persists it as JSON through PlayerPrefsUtility under ConfigSaveKey. InitConfig loads the
 * stored JSON or, when none exists, writes defaults. The Set methods change only the in-memory
 * copy until SaveConfig writes it out. Loading and saving both push the language and quality
 * labels to AssetBundleManager.ActiveVariants, so later bundle loads pick matching variants.
 */
using System.Collections.Generic;

namespace Sentai
{
	using Newtonsoft.Json;
	using System.Linq;
	using UnityEngine;
	using AssetBundles;
	/// <summary>Configuration settings.</summary>
	public class ConfigSettings
	{
		public static readonly string ConfigSaveKey = "ConfigSettings";

		public static ConfigSettings Instance{ get{ return Singleton<ConfigSettings>.Instance; } }

		private ConfigData config = new ConfigData();

		private ConfigSettings( ) {}

		public static int Language { get { return Instance.config.language; } }
		public static float MasterVolume { get { return Instance.config.masterVolume; } }
		public static float BgmVolume { get { return Instance.config.bgmVolume; } }
		public static float SeVolume { get { return Instance.config.seVolume; } }
		public static float VoiceVolume { get { return Instance.config.voiceVolume; } }

		public static void ResetDefaultConfig()
		{
			// The defaults are saved at once, which also refreshes the asset bundle variants.
			Instance.AutosetSystemLanguage();
			Instance.config.masterVolume = 1f;
			Instance.config.bgmVolume = 1f;
			Instance.config.seVolume = 1f;
			Instance.config.voiceVolume = 1f;
			Instance.config.graphicQuality = 0;
			SaveConfig();
		}

		public static void InitConfig()
		{
			string configData = PlayerPrefsUtility.GetString( ConfigSaveKey, string.Empty );
			// A missing or empty entry counts as a first run and falls back to defaults.
			if( !string.IsNullOrEmpty( configData ) )
			{
				Instance.config = JsonConvert.DeserializeObject<ConfigData>( configData );
			}
			else
			{
				ConfigSettings.ResetDefaultConfig();
			}

			// On the default path the variants are set twice, once inside SaveConfig and again
			// here, with the same result.
			Instance.SetResourceVarivants();
		}

		/// <summary>
		/// The setters change memory only; call SaveConfig to persist the value and refresh the
		/// bundle variants.
		/// </summary>
		public static void SetLanguage( int lang )
		{
			Instance.config.language = lang;
		}

		public static void SetMasterVolume( float volume )
		{
			Instance.config.masterVolume = volume;
		}

		public static void SetBgmVolume( float volume )
		{
			Instance.config.bgmVolume = volume;
		}

		public static void SetSeVolume( float volume )
		{
			Instance.config.seVolume = volume;
		}

		public static void SetVoiceVolume( float volume )
		{
			Instance.config.voiceVolume = volume;
		}

		public static void SetGraphicQuality( int quality )
		{
			Instance.config.graphicQuality = quality;
		}

		public static void SaveConfig()
		{
			string configData = JsonConvert.SerializeObject( Instance.config );
			PlayerPrefsUtility.SetString( ConfigSettings.ConfigSaveKey, configData );
			PlayerPrefsUtility.Save();

			Instance.SetResourceVarivants();
		}

		private void AutosetSystemLanguage()
		{
			SystemLanguage l = Application.systemLanguage;
			// Simplified Chinese, traditional Chinese and Korean get their own IDs, and system
			// languages without a case fall back to English.
			switch( l )
			{
				case SystemLanguage.Japanese:
				case SystemLanguage.English:
					config.language = (int)LanguageID.Japanese;
					break;
				case SystemLanguage.ChineseSimplified:
					config.language = (int)LanguageID.Chinese;
					break;
				case SystemLanguage.ChineseTraditional:
					config.language = (int)LanguageID.ChineseTW;
					break;
				case SystemLanguage.Korean:
					config.language = (int)LanguageID.Korean;
					break;

				// 上記以外は英語。
				default:
					config.language = (int)LanguageID.English;
					break;
			}
		}

		private void SetResourceVarivants()
		{
			List<string> list = new List<string>();

			string lang = LabelAttribute.GetLabel( (LanguageID)config.language );
			list.Add( lang );

			string quality = LabelAttribute.GetLabel( (GraphicQuality)config.graphicQuality );
			list.Add( quality );

			// 後から登録したバリアントを優先する。
			string varivant = lang + "-" + quality;
			// Example: language label L and quality label Q give [L, Q, "L-Q"], with the combined
			// variant last.
			list.Add( varivant );

			if( list.Any() )
			{
				AssetBundleManager.ActiveVariants = list.ToArray();
			}
		}
	}
}
