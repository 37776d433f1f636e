/*
 * Draws a MeshFilter's mesh with the MeshRenderer's materials through a CanvasRenderer, so a 3D
 * mesh renders inside a UI canvas. Awake's Init fills any missing references. SetMesh pushes the
 * mesh and materials on enable, on validate and every Update, and LateUpdate pushes the alpha
 * field. RecalculateMasking counts the enabled Mask components on ancestors and writes matching
 * stencil settings into the materials, and it reruns on enable and whenever the parent changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
 
[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode]
public class UIMeshRenderer : MonoBehaviour, IMaskable {
    public MeshFilter meshFilter;
    public MeshRenderer meshRenderer;
    private CanvasRenderer canvasRenderer;
 
    public float alpha = 1.0f;

    static readonly int alphaHash = Animator.StringToHash("_Alpha");
    public void Awake() {
        Init();
    }
    public void Init(){
        if( canvasRenderer == null) {
            canvasRenderer = GetComponent<CanvasRenderer>();
        }
        if(meshFilter == null) {
            meshFilter = GetComponent<MeshFilter>();
        }
        if(meshRenderer == null) {
            meshRenderer = GetComponent<MeshRenderer>();
        }
    }
    public void OnEnable(){
        RecalculateMasking();
        SetMesh();
    }
    public void OnDisable() {
        canvasRenderer.Clear();
    }

    public void OnValidate() {  SetMesh() ;   }
    public void Update() {
        SetMesh();
    }
    //  重要 透明度を反映に必要最低限の関数
    public void LateUpdate(){
        // The alpha is reapplied every frame, so changes to the field, including animated ones,
        // reach the CanvasRenderer.
        canvasRenderer.SetAlpha(alpha);
    }

    public void OnTransformParentChanged() {
        RecalculateMasking();
    }
    public void SetMesh()
    {
        // SetMesh quietly does nothing until all references and a mesh exist.
        if (canvasRenderer == null || meshFilter == null || meshRenderer == null || meshFilter.sharedMesh == null)
        {
            return;
        }
 
        int index = 0;
        // The canvas gets one material slot per submesh, and the materials are assigned to the
        // slots in order by index.
        canvasRenderer.materialCount = meshFilter.sharedMesh.subMeshCount;
        canvasRenderer.popMaterialCount = meshFilter.sharedMesh.subMeshCount;
        canvasRenderer.SetMesh(meshFilter.sharedMesh);
 
        // In play mode, Renderer.materials returns per-renderer instances, so stencil edits stay
        // off the shared assets. In edit mode, sharedMaterials avoids creating those instances.
        if (Application.isPlaying)
        {
            foreach(var mat in meshRenderer.materials)
            { 
                canvasRenderer.SetMaterial(mat, index);
                canvasRenderer.SetPopMaterial(mat, index++);
            }
        }
        else
        {
            foreach (var mat in meshRenderer.sharedMaterials)
            {
                canvasRenderer.SetMaterial(mat, index);
                canvasRenderer.SetPopMaterial(mat, index++);
            }
        }
    }
    /// <summary>
    /// A static buffer is shared by all instances and refilled by each GetComponents call, which
    /// avoids allocating a list per ancestor.
    /// </summary>
    static List<Component> components = new List< Component>();
    int GetStencilForGraphic()
    {
        int stencilDepth = 0;
        var  carentTrans = transform.parent;
        // Each ancestor that has at least one active and enabled Mask adds one level, and the
        // total is capped at 8.
        for (; carentTrans != null; carentTrans = carentTrans.parent)
        {
             carentTrans.GetComponents(typeof(Mask),  components);
            for (var i = 0; i < components.Count; ++i)
            {
                var mask = components[i] as Mask;
                if (mask == null || !mask.isActiveAndEnabled)
                    continue;

                stencilDepth++;
                stencilDepth=Mathf.Clamp(stencilDepth,0 , 8);

                break;
            }
        }
        return stencilDepth;
    }

    public void RecalculateMasking()
    {
        if(Application.isPlaying)
        {
            int stencilDepth= GetStencilForGraphic();
            foreach(var mat in meshRenderer.materials )
            { 
                if(stencilDepth>0 )
                {
                    //マスクがかかる状態
                    mat.SetInt("_StencilComp",(int)UnityEngine.Rendering.CompareFunction.Equal);
                    // The reference value has one bit set per nesting level. Depth 1 gives 1,
                    // depth 2 gives (1 << 2) - 1 = 3, and depth 3 gives 7, and pixels draw only
                    // where the stencil equals that value.
                    mat.SetInt("_Stencil",(1 << stencilDepth) - 1);
                }
                else
                {
                    // With no masking ancestor, the stencil test always passes.
                    mat.SetInt("_StencilComp",(int)UnityEngine.Rendering.CompareFunction.Always);
                }
            }
        }
    }
}
