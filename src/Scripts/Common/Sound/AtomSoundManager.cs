/*
 * Wraps CRI Atom playback on one persistent object that owns two CriAtomSource components, one for
 * BGM and one for SE. Several BGM cue sheets can be loaded at once, and a map from cue name to
 * sheet lets PlayBgm point the BGM source at the right sheet. Regular SE uses one sheet at a time,
 * while dynamic SE sheets are loaded from a scene folder and kept in a list so they can be removed
 * together. Looping effects are remembered by label so they can be stopped one by one or all at
 * once. Saved BGM and SE volumes are applied at startup.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Sentai {
	public class AtomSoundManager : SingletonMonoBehaviour<AtomSoundManager>
	{
		public static readonly string BgmVolumeKey = "BgmVolume";
		public static readonly string SeVolumeKey = "SeVolume";
		public static readonly string VoiceVolumeKey = "VoiceVolume";

		public static readonly string SeBusName = "SE";
		public static readonly string VoiceBusName = "ShortVoice";

		/// <summary>
		/// Holds the names of loaded BGM sheets, used to skip reloading a sheet and to remove all
		/// of them.
		/// </summary>
		private static List<string> bgmCueSheetNames = new List<string>();
		/// <summary>
		/// Maps each BGM cue name to the sheet that contains it; AddBgm fills it.
		/// </summary>
		private static Dictionary<string, string> bgmCueSheetMap = new Dictionary<string, string>();
		/// <summary>
		/// Holds the single regular SE sheet. It stays null until LoadSe succeeds, and PlaySe plays
		/// nothing while it is null.
		/// </summary>
		private static string seCueSheetName = null;

		private bool isMuteBgm = false;
		private bool isMuteSe = false;
		private bool isMuteVoice = false;
		public static bool IsMuteBgm	{ get{ return Instance.isMuteBgm; } }
		public static bool IsMuteSe		{ get{ return Instance.isMuteSe; } }
		public static bool IsMuteVoice	{ get{ return Instance.isMuteVoice; } }

		private float bgmVolume = 1f;
		private float seVolume = 1f;
		private float voiceVolume = 1f;
		public static float BgmVolume	{ get{ return Instance.bgmVolume; } }
		public static float SeVolume	{ get{ return Instance.seVolume; } }
		public static float VoiceVolume	{ get{ return Instance.voiceVolume; } }
		
		
		/// <summary>
		/// Holds playbacks of looping effects, keyed by their resolved label, so the same loop is
		/// not started twice.
		/// </summary>
		private Dictionary<string, CriAtomExPlayback> loopSeValiations = new Dictionary<string, CriAtomExPlayback>();
		
		/// <summary>
		/// These are static so the static API can reach them. They remain null until the instance
		/// is set up, which is why most methods check them.
		/// </summary>
		private static CriAtomSource atomSourceBgm;
		private static CriAtomSource atomSourceSe;
		private static List<string> dynamicSeCueSheetNames = new List<string>();

		//--------------------------------------
		private void AwakeSingleton()
		{
			// Keeps the object and its two sources alive across scene loads.
			DontDestroyOnLoad(gameObject);

			atomSourceBgm = gameObject.AddComponent<CriAtomSource>();
			atomSourceSe = gameObject.AddComponent<CriAtomSource>();

			// Saved volumes default to full (1.0) when nothing is stored.
			bgmVolume = PlayerPrefsUtility.GetFloat(BgmVolumeKey, 1.0f);
			seVolume = PlayerPrefsUtility.GetFloat(SeVolumeKey, 1.0f);

			atomSourceBgm.volume = bgmVolume;
			atomSourceSe.volume = seVolume;
		}

		/// <summary>
		/// BGM、効果音を停止する、あまり使うこと無いかも
		/// SceneTatleの終了時にロビーからタイトルに戻る処理などで利用
		/// </summary>
		public static void StopEverything()
		{
			if(atomSourceBgm != null)
			{
				atomSourceBgm.Stop();
			}
			if(atomSourceSe != null)
			{
				atomSourceSe.Stop();
			}
		}

		public static void LoadSe(string cueSheetName, bool useBinder)
		{
			// Does nothing until the singleton exists.
			if(!SingletonMonoBehaviour<AtomSoundManager>.DoesInstanceExist())
			{
				return;
			}
			// A different sheet is removed before the new one is added, so only one regular SE
			// sheet is registered at a time. Requesting the sheet that is already loaded returns
			// at once.
			if (atomSourceSe!=null && seCueSheetName!=null)
			{
				// Check whether or not the same cue sheet
				if (seCueSheetName.Equals(cueSheetName))
				{
					return;
				}
				
				// Remove cue sheet
				CriAtom.RemoveCueSheet(seCueSheetName);
			}
			
			CriFsBinder binder=null;
			if (useBinder)
			{
				binder = CriFsManager.GetBinder(CriFsManager.TYPE.SE);
			}
			
			// Regular SE sheets use only an .acb file and no .awb.
			CriAtomCueSheet atomSheet = CriAtom.AddCueSheet(cueSheetName, cueSheetName + ".acb", null, binder);
			
			// The name is recorded only if the .acb actually loaded.
			if (atomSheet.acb != null)
			{
				seCueSheetName = cueSheetName;
			}
		}

		public static void LoadSe(SeCueSheet cueSheet, bool useBinder)
		{
			string labelStr = LabelAttribute.GetLabel(cueSheet);
			LoadSe(labelStr, useBinder);
		}
		
		public static CriAtomExPlayback PlaySe(string name)
		{
			// Returns an empty playback when the name is empty, the source is missing, or no SE
			// sheet has been loaded.
			if (name != null && name.Length > 0 && atomSourceSe != null && seCueSheetName != null)
			{
				atomSourceSe.cueName = seCueSheetName;
				return atomSourceSe.Play(name);
			}
			return new CriAtomExPlayback();
		}
		
		public static CriAtomExPlayback PlaySe(SeCue seCue)
		{
			// The enum's label is the default cue name. An external text entry keyed by the enum's
			// name can replace it.
			var seText = LabelAttribute.GetLabel(seCue);
			seText = TextManager.GetExternalConstText(seCue.ToString(),seText); // 外部定義で上書き
			return PlaySe(seText);
		}
		
		// ループ再生・ストップ

		public static CriAtomExPlayback PlayLoopSe(SeCue seCue)
		{
			var seText = LabelAttribute.GetLabel(seCue);
			seText = TextManager.GetExternalConstText(seCue.ToString(),seText); // 外部定義で上書き
			// A label already in the table returns its stored playback instead of starting a
			// second loop. Two enum values that resolve to the same label therefore share one
			// entry.
			if(!Instance.loopSeValiations.ContainsKey(seText))
			{
				CriAtomExPlayback playback = PlaySe(seText);
				Instance.loopSeValiations.Add(seText, playback);
				return playback;
			}
			else
			{
				return Instance.loopSeValiations[seText];
			}
		}
		
		public static void StopLoopSe(SeCue seCue)
		{
			var seText = LabelAttribute.GetLabel(seCue);
			seText = TextManager.GetExternalConstText(seCue.ToString(),seText); // 外部定義で上書き
			// Stopping a cue that is not in the table does nothing.
			if(Instance.loopSeValiations.ContainsKey(seText))
			{
				Instance.loopSeValiations[seText].Stop();
				Instance.loopSeValiations.Remove(seText);
			}
		}
		
		public static void AllStopLoopSe()
		{
			// The keys are copied first, because removing entries while enumerating the
			// dictionary's own key collection would throw.
			List<string> keys = new List<string>(Instance.loopSeValiations.Keys);
			for (int i = 0; i < keys.Count;i++)
			{
				string key = keys[i];
				Instance.loopSeValiations[key].Stop();
				Instance.loopSeValiations.Remove(key);
			}
		}

		/// <summary>
		/// ダイナミックSEを読み込みます
		/// </summary>
		public static void LoadDynamicSe(string cueSheetName, bool useBinder)
		{
			if(!SingletonMonoBehaviour<AtomSoundManager>.DoesInstanceExist())
			{
				return;
			}
			
			CriFsBinder binder = null;
			if (useBinder)
			{
				binder = CriFsManager.GetBinder(CriFsManager.TYPE.SE);
			}
			
			// Dynamic sheets come from the scene/ subfolder and go into their own list, so they
			// never replace the regular SE sheet.
			CriAtomCueSheet atomSheet = CriAtom.AddCueSheet(cueSheetName, @"scene/" + cueSheetName + ".acb", null, binder);
			if (atomSheet.acb != null)
			{
				dynamicSeCueSheetNames.Add(cueSheetName);
			}
		}

		/// <summary>
		/// ダイナミックSEを全て解除します
		/// </summary>
		public static void RemoveDynamicSeAll()
		{
			// Unregisters every dynamic sheet, then empties the list.
			for (int i = 0; i < dynamicSeCueSheetNames.Count; i++)
			{
				string dynamicSeName = dynamicSeCueSheetNames[i];
				CriAtom.RemoveCueSheet(dynamicSeName);
			}
			dynamicSeCueSheetNames.Clear();
		}

		/// <summary>
		/// ダイナミックSEを再生します
		/// </summary>
		public static CriAtomExPlayback PlayDynamicSe(string cueSheetName,string cueName)
		{
			// Unlike PlaySe, this has no loaded-sheet check; the caller supplies the sheet name.
			if (cueName != null && cueName.Length > 0 && atomSourceSe != null)
			{
				atomSourceSe.cueName = cueSheetName;
				return atomSourceSe.Play(cueName);
			}
			return new CriAtomExPlayback();
		}

		public static void SetSeVolume(float volume)
		{
			if (atomSourceSe!=null)
			{
				atomSourceSe.volume = volume;
			}
			// The stored value is clamped to the range 0 to 1, so 1.3 is kept as 1 and -0.2 as 0.
			Instance.seVolume = Mathf.Clamp01(volume);
		}

		public static void RemoveBgmAll()
		{
			if(!SingletonMonoBehaviour<AtomSoundManager>.DoesInstanceExist())
			{
				return;
			}
			// Removes every BGM sheet and clears the cue map, so later AddBgm calls will load
			// sheets again.
			for (int i = 0; i < bgmCueSheetNames.Count; i++)
			{
				string bgmCueSheetName = bgmCueSheetNames[i];
				CriAtom.RemoveCueSheet(bgmCueSheetName);
			}
			bgmCueSheetNames.Clear();
			bgmCueSheetMap.Clear();
		}
		
		public static void AddBgm(string cueSheetName, bool useBinder)
		{
			if(!SingletonMonoBehaviour<AtomSoundManager>.DoesInstanceExist())
			{
				return;
			}
			
			// Never add same BGM sheet
			if (bgmCueSheetNames.Contains(cueSheetName))
			{
				// A sheet already in the list is not loaded twice.
				return;
			}
			
			// Add
			CriFsBinder binder = null;
			if (useBinder)
			{
				binder = CriFsManager.GetBinder(CriFsManager.TYPE.BGM);
			}
			
			// BGM sheets use both an .acb and an .awb file, read through the BGM binder when
			// requested.
			CriAtomCueSheet atomSheet = CriAtom.AddCueSheet(cueSheetName, cueSheetName + ".acb", cueSheetName + ".awb", binder);
			if (atomSheet.acb != null)
			{
				// Every cue in the sheet is mapped to that sheet. Cue names must be unique across
				// loaded BGM sheets, because Dictionary.Add throws on a repeated key.
				var cues = atomSheet.acb.GetCueInfoList();
				foreach (CriAtomEx.CueInfo cueInfo in cues)
				{
					bgmCueSheetMap.Add(cueInfo.name, cueSheetName);
				}
				bgmCueSheetNames.Add(cueSheetName);
			}
		}
		
		public static void AddBgm(BgmCueSheet cueSheet, bool useBinder = true)
		{
			string cueSheetName = LabelAttribute.GetLabel(cueSheet);
			AddBgm(cueSheetName,useBinder);
		}

		public static CriAtomExPlayback PlayBgm(string name)
		{
			// The label of BgmCue.None is treated as a stop request rather than a cue name.
			if(name == LabelAttribute.GetLabel(BgmCue.None))
			{
				StopBgm();
				return new CriAtomExPlayback();
			}
			else 
			{
				if (atomSourceBgm != null && !string.IsNullOrEmpty(name))
				{
					string cueSheetName;
					// A cue that is not in the map plays on whichever sheet the source was last
					// set to.
					if (bgmCueSheetMap.TryGetValue(name, out cueSheetName))
					{
						atomSourceBgm.cueSheet = cueSheetName;
					}
					return atomSourceBgm.Play(name);
				}
			}
			
			return new CriAtomExPlayback();
		}

		public static CriAtomExPlayback PlayBgm(BgmID bgmId)
		{
			string name = LabelAttribute.GetLabel(bgmId);
			return PlayBgm(name);
		}

		public static CriAtomExPlayback PlayBgm(BgmCue bgmCue)
		{
			string name = LabelAttribute.GetLabel(bgmCue);
			return PlayBgm(name);
		}
		
		public static void PauseBgm(bool sw)
		{
			if (atomSourceBgm != null)
			{
				// sw is passed to the source's Pause: true pauses and false resumes.
				atomSourceBgm.Pause(sw);
			}
		}
		
		public static void StopBgm()
		{
			if (atomSourceBgm != null)
			{
				atomSourceBgm.Stop();
			}
		}
		
		public static void SetBgmVolume(float volume)
		{
			if (atomSourceBgm != null)
			{
				atomSourceBgm.volume = volume;
			}
			// The stored value is clamped the same way as in SetSeVolume.
			Instance.bgmVolume = Mathf.Clamp01(volume);
		}
	}
}
