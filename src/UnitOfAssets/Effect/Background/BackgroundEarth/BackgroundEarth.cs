/*
 * A background object with two jobs. Its editor-only Init binds front materials to meshes under
 * configured child paths and adds back-face copies of those meshes, and when enabled it stops its
 * Animator at low image quality.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public class BackgroundEarth : CustomMonoBehaviour 
	{
		[SerializeField]
		private List<BindMaterial> bindMaterials = new List<BindMaterial>();

		[System.Serializable]
		public struct BindMaterial
		{
			public Material frontMaterial;
			public Material backMaterial;
			public string findPath;
		}

		#region for Editor
		[ContextMenu("Init")]
		private void Init()
		{
			int max = bindMaterials.Count;
			for (int i = 0; i < max; i++) 
			{
				// A binding whose path finds no child is skipped without notice.
				var tmp = this.transform.FindChild(bindMaterials[i].findPath);

				if(tmp != null)
				{
					MeshRenderer[] mrs = tmp.GetComponentsInChildren<MeshRenderer>();
					for (int j = 0, count = mrs.Length; j < count; j++) 
					{
						MeshFilter mf0 = mrs[j].GetComponent<MeshFilter>();

						mrs[j].sharedMaterial = bindMaterials[i].frontMaterial;

						// A renderer that already has children gets no back copy, so running Init
						// again after a first run does not stack duplicates.
						if(mrs[j].transform.childCount == 0)
						{
							var go = new GameObject();
							go.name = mrs[j].name + "_back";
							MeshFilter mf = go.AddComponent<MeshFilter>();
							MeshRenderer mr = go.AddComponent<MeshRenderer>();

							mf.sharedMesh = mf0.sharedMesh;
							mr.material = bindMaterials[i].backMaterial;

							// With worldPositionStays false, the copy sits at the parent's own
							// position and overlaps the front mesh.
							go.transform.SetParent(mrs[j].transform, false);
						}
					}


				}
			}
		}
		#endregion

	    private void OnEnable()
	    {
	        // The option is checked only when the object is enabled; changing it later has no
	        // effect until the object is enabled again.
	        if(OptionManager.ImageQualityOption == OptionManager.ImageQuality.Low)
	        {
	            Animator animator = GetComponent<Animator>();
	            animator.Stop();
	        }
	    }
	}
}
