/*
 * Describes a cut scene as character data, background names and an ordered list of parts.
 * LoadAssetPath gathers the asset bundle paths that still need loading, and Init prepares every
 * part. StartEventLoop then runs the parts one after another in a coroutine. Before each part it
 * disables characters that the part does not display, and it waits for that part's isEnd before
 * moving on. The event's own isEnd turns true after the last part.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class CutSceneEvent : CustomMonoBehaviour 
	{
		[System.Serializable]
		public class CharacterData
		{
			public string name = string.Empty;
			public string modelName = string.Empty;
			public string motionName = string.Empty;
			public float motionSpeed = 1.0f;
			public string weapon1Name = string.Empty;
			public string weapon2Name = string.Empty;
		}
			
		public List<CharacterData> characterDatas = new List<CharacterData>();
		public List<string> bgDatas = new List<string>();
		public List<CutSceneEventPart> eventParts = new List<CutSceneEventPart>();
		public bool isEnd{ get; protected set; }

		/// <summary>
		/// Adds a bundle path for each non-empty model, motion, weapon and background name,
		/// skipping paths already in pathList or already held by ResourceManager. Each part then
		/// adds its own paths and BGM ids. Both lists are shared with the caller and grow in place.
		/// </summary>
		public void LoadAssetPath(ref List<string> pathList, ref List<BgmID> bgmList)
		{
			int count = characterDatas.Count;
			for(int i=0; i<count; ++i)
			{
				string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.unit, characterDatas[i].modelName);
				if(!string.IsNullOrEmpty(characterDatas[i].modelName) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}

				path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.animationclip, characterDatas[i].motionName); 
				if(!string.IsNullOrEmpty(characterDatas[i].motionName) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}

				path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, characterDatas[i].weapon1Name);
				if(!string.IsNullOrEmpty(characterDatas[i].weapon1Name) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}

				path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.weapon, characterDatas[i].weapon2Name);
				if(!string.IsNullOrEmpty(characterDatas[i].weapon2Name) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}
			}

			count = bgDatas.Count;
			for(int i=0; i<count; ++i)
			{
				string path = AssetBundleUtility.GetAssetBundlePath(AssetBundleType.background, bgDatas[i]);
				if(!string.IsNullOrEmpty(bgDatas[i]) && !pathList.Contains(path) && !ResourceManager.Contains(path))
				{
					pathList.Add(path);
				}
			}

			count = eventParts.Count;
			for(int i=0; i<count; ++i)
			{
				eventParts[i].LoadAssetPath(ref pathList, ref bgmList);
			}
		}

		public void Init()
		{
			int count = eventParts.Count;
			for(int i=0; i<count; ++i)
			{
				eventParts[i].Init();
			}
		}

		public void StartEventLoop()
		{
			// Cleared before the coroutine starts, so a caller polling isEnd doesn't see a finish
			// from an earlier run.
			this.isEnd = false;
			StartCoroutine(EventLoop());
		}

		IEnumerator EventLoop()
		{
			CutSceneEventPart oldPart = null;

			var max = eventParts.Count;
			for(int i=0; i<max; ++i)
			{
				// Matching is by name. With characters A, B and C, and a display list holding only
				// B, the code disables A and C before this part runs.
				var characterList = characterDatas.FindAll(x => !eventParts[i].characterDisplayList.Exists(y => y.name == x.name));
				var characterMax = characterList.Count;
				for(int j=0; j<characterMax; ++j)
				{
					CutSceneEventManager.DisableCharacter(characterList[j].name);
				}

				eventParts[i].ExecuteAction();

				// Checks once per frame until the part reports that it has finished.
				while(!eventParts[i].isEnd)
				{
					yield return 0;
				}

				oldPart = eventParts[i];
			}

			this.isEnd = true;
		}

		/// <summary>
		/// Returns the first entry with this name, or null if none matches.
		/// </summary>
		public CharacterData GetCharacterData(string name)
		{
			return characterDatas.Find(x => x.name == name);
		}
	}
}
