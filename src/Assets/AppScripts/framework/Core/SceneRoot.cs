/*
 * Each SceneRoot records itself in static state when it awakes, so code that loads a scene can
 * afterwards collect the roots that came with it through GetNewInstances or GetNewSceneRoot. The
 * instance exposes its serialized UI roots, cameras, preload lists and audio names through
 * read-only properties. Setting AwakeInactive before a root awakes makes that root deactivate
 * itself at once. When a root is destroyed it also destroys its assigned root objects and drops
 * out of the pending list.
 */
using System.Collections.Generic;
using UnityEngine;
using uTools;
using System.Linq;

namespace Sentai
{
	public class SceneRoot : CustomMonoBehaviour
	{
		[SerializeField]
		private Transform gameRoot;

		[SerializeField]
		private RectTransform ssOverlayUiRoot;

		[SerializeField]
		private RectTransform ssCameraUiRoot;

		[SerializeField]
		private RectTransform ssCameraUiForegroundRoot;

		[SerializeField]
		private Camera defaultSSCamera;

		[SerializeField]
		private Camera modelCamera;

		[SerializeField]
		private bool isAdditionalLayerSSCameraCanvas;

		[SerializeField]
		private string[] preLoadAssets;

		[SerializeField]
		private GameObject[] preLoadAssetSettingEventObjects;

		[SerializeField]
		private GameObject SceneInitalizer;

		[SerializeField]
		private string initBgmPlayListName;

		[SerializeField]
		private string initVoicePlayListName;

		[SerializeField]
		private string masterAudioCustomEvent;

		/// <summary>
		/// Holds the roots that have awoken since the last GetNewInstances call; OnDestroy also
		/// removes entries from it.
		/// </summary>
		private static List<SceneRoot> newInstances = new List<SceneRoot>();
		/// <summary>
		/// Holds the most recently awoken root; OnDestroy does not reset it.
		/// </summary>
		private static SceneRoot newSceneRoot = null;
		/// <summary>
		/// The flag is static, so it affects every SceneRoot that awakes while it is true, until a
		/// caller sets it back.
		/// </summary>
		private static bool awakeInactive = false;

		#region property

		public Transform GameRoot
		{
			get
			{
				return this.gameRoot;
			}
		}

		public RectTransform SsOverlayUiRoot
		{
			get
			{
				return this.ssOverlayUiRoot;
			}
		}

		public RectTransform SsCameraUiRoot
		{
			get
			{
				return this.ssCameraUiRoot;
			}
		}

		public RectTransform SsCameraUiForegroundRoot
		{
			get
			{
				return this.ssCameraUiForegroundRoot;
			}
		}

		public Camera DefaultSSCamera
		{
			get
			{
				return this.defaultSSCamera;
			}
		}

		public Camera ModelCamera
		{
			get
			{
				return this.modelCamera;
			}
		}

		public bool IsAdditionalLayerSSCameraCanvas
		{
			get
			{
				return this.isAdditionalLayerSSCameraCanvas;
			}
		}

		public string[] PreLoadAssets
		{
			get
			{
				return this.preLoadAssets;
			}
		}

		public GameObject[] PreLoadAssetSettingEventObjects
		{
			get
			{
				return this.preLoadAssetSettingEventObjects;
			}
		}

		public GameObject SceneInitalizerObject
		{
			get
			{
				return this.SceneInitalizer;
			}
		}

		public string InitBgmPlayListName
		{
			get
			{
				return this.initBgmPlayListName;
			}
		}

		public string InitVoicePlayListName
		{
			get
			{
				return this.initVoicePlayListName;
			}
		}

		public string MasterAudioCustomEvent
		{
			get
			{
				return this.masterAudioCustomEvent;
			}
		}

		#endregion
		#region static property

		public static bool AwakeInactive
		{
			get { return awakeInactive; }
			set { awakeInactive = value;}
		}

		#endregion

		#region static method

		/// <summary>
		/// Drains the pending list, so a second call with no new Awake in between returns an empty
		/// array.
		/// </summary>
		public static SceneRoot[] GetNewInstances()
		{
			var result = newInstances.ToArray();
			newInstances.Clear();

			return result;
		}

		public static SceneRoot GetNewSceneRoot()
		{
			return newSceneRoot;
		}

		#endregion

		private void Awake ()
		{
			newInstances.Add (this);
			newSceneRoot = this;
			Debug.Log(" ---- SceneRoot Awake():"+this.gameObject.name, this.gameObject);

			// Awake still runs and registers the root before it deactivates, so the root stays
			// collectable.
			if(awakeInactive){
				this.gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			// Each root is null-checked because any serialized reference may be left unassigned.
			if( this.gameRoot != null )
			{
				Destroy( gameRoot.gameObject );
			}
			if( this.ssOverlayUiRoot != null )
			{
				Destroy( this.ssOverlayUiRoot.gameObject );
			}
			if( this.ssCameraUiRoot != null )
			{
				Destroy( this.ssCameraUiRoot.gameObject );
			}
			if( this.ssCameraUiForegroundRoot != null )
			{
				Destroy( this.ssCameraUiForegroundRoot.gameObject );
			}
			newInstances.Remove (this);
		}
	}
}
