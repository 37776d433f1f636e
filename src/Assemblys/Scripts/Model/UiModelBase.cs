/*
 * Switches a model between drawing with its MeshRenderers in 3D and drawing through UIMeshRenderer
 * components. InitPrefab, run from the Inspector context menu, gathers every child MeshRenderer
 * and pairs each one with a UIMeshRenderer. SetDrawMode then turns one set on and the other off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
public class UiModelBase : CustomMonoBehaviour
{
	public enum DrawMode
	{
		Draw_UI = 0,
		Draw_3D = 1,
	}

	[HideInInspector]
	[SerializeField]
	protected DrawMode drawMode = DrawMode.Draw_UI;
	[SerializeField]
	protected List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
	[SerializeField]
	protected List<UIMeshRenderer> uiMeshRenderers = new List<UIMeshRenderer>();

	[ContextMenu("InitPrefab")]
	public virtual void InitPrefab()
	{
		// Clearing the lists first lets InitPrefab be rerun without duplicate entries. The true
		// argument below also collects renderers on inactive children.
		this.meshRenderers.Clear();
		uiMeshRenderers.Clear();

		MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>(true);
		int len = meshRenderers.Length;
		for (int i = 0; i < len; ++i)
		{
			this.meshRenderers.Add(meshRenderers[i]);

			UIMeshRenderer uiMeshRenderer = meshRenderers[i].gameObject.GetComponent<UIMeshRenderer>();
			if (uiMeshRenderer == null)
			{
				uiMeshRenderer = meshRenderers[i].gameObject.AddComponent<UIMeshRenderer>();
			}
			uiMeshRenderer.Init();

			uiMeshRenderers.Add(uiMeshRenderer);
			uiMeshRenderer.enabled = false;
		}
	}

	[ContextMenu("EnableUIMode")]
	public void EnableUIMode()
	{
		SetDrawMode(DrawMode.Draw_UI);
	}

	[ContextMenu("DisableUIMode")]
	public void DisableUIMode()
	{
		SetDrawMode(DrawMode.Draw_3D);
	}

	public void SetDrawMode(DrawMode drawMode)
	{
		this.drawMode = drawMode;

		int len = meshRenderers.Count;
		for (int i = 0; i < len; ++i)
		{
			meshRenderers[i].enabled = drawMode == DrawMode.Draw_3D;
			// Layer 0 is Unity's Default layer and layer 5 its built-in UI layer, so the model
			// moves onto the UI layer whenever its mesh renderers are off.
			meshRenderers[i].gameObject.layer = meshRenderers[i].enabled ? 0 : 5;
		}

		len = uiMeshRenderers.Count;
		for (int i = 0; i < len; ++i)
		{
			uiMeshRenderers[i].enabled = drawMode == DrawMode.Draw_UI;
		}
	}
}
}
