/*
 * Sets up and plays a card's animated illustration. InitPrefab, run on the prefab, stores the
 * Animator and clip, moves Standard-shader materials to the project's UI shaders and deletes the
 * "materials" child. Awake then builds the UI meshes and starts playback.
 */
namespace Sentai
{
	using UnityEngine;

	/// <summary>
	/// カード用のアニメーションプレハブに付随しているスクリプト.
	/// </summary>
	public class CardAnimation : UiModelBase
	{
		[SerializeField] private Animator anim;
		[SerializeField] private AnimationClip animationClip;
		public long id { get; private set; }

		public void InitPrefab(Animator anim, AnimationClip animationClip)
		{
			this.anim = anim;
			this.animationClip = animationClip;

			var matT = transform.Find("materials");
			var mats = GetComponentsInChildren<MeshRenderer>();
			for (int i = 0, size = mats.Length; i < size; ++i)
			{
				// sharedMaterial is edited here, so the shader swap reaches every renderer that
				// uses the same material asset.
				var mat = mats[i].sharedMaterial;
				if (mat.shader.name == "Standard")
				{
					string renderType = mat.GetTag("RenderType", false);

					//加算系はaddのプレフィックスを付けて輝度を上げてある
					if (mats[i].name.ToLower().StartsWith("add_"))
					{
						mat.shader = Shader.Find("Sentai/UIModelAdd");
					}
					else
					{
						mat.shader = Shader.Find("Sentai/UIModel");
					}
				}
			}


			DestroyImmediate(matT.gameObject);

			base.InitPrefab();
		}

		public void Awake()
		{
			for (int i = 0, size = uiMeshRenderers.Count; i < size; ++i)
			{
				uiMeshRenderers[i].SetMesh();
			}
			Play();
		}

		public void Play()
		{
			// Wraps the current controller so that its "Card" clip slot plays animationClip.
			// Rebind resets the Animator before the "Card" state starts from time 0 on layer 0.
			var overrideCtrl = new AnimatorOverrideController();
			overrideCtrl.runtimeAnimatorController = anim.runtimeAnimatorController;
			overrideCtrl["Card"] = animationClip;
			anim.runtimeAnimatorController = overrideCtrl;
			anim.Rebind();
			anim.Play("Card", 0, 0f);
		}

		public void SetId(long id)
		{
			this.id = id;
		}

	}
}
