/*
 * Plays a CRIWARE movie onto a renderer by swapping its material, and puts the renderer's own
 * material back afterwards. Start picks the renderer, falling back to the one on the same object,
 * and saves its material. OnMaterialAvailableChanged switches between the movie material and the
 * saved one, and OnDestroy restores the saved one. In Draw_3D mode without useOriginalMaterial,
 * the renderer is shown only while the movie material is applied.
 */
using UnityEngine;


namespace Sentai {
/// <summary>
/// CRIの動画プレイヤーのコントローラです。
/// </summary>
public class CriManaMovieControllerForSentai : CriManaMovieMaterial {

    public Renderer target = null;
    public bool useOriginalMaterial = false;

    public Material originalMaterial = null;

    private UiModelBase.DrawMode drawMode;

    protected override void Awake() 
    {
        base.Awake();
    }
    
    protected override void Start() 
    {
        base.Start();

        if (target == null)
        {
	        target = this.gameObject.GetComponent<Renderer>();

        }
        
        if (target == null)
        {
            Debug.LogError( "[CRIWARE] error" );
            // With no renderer there is nothing to draw on, so the component removes itself; the
            // null check in OnDestroy covers this path.
            Destroy(this);
	        return;
        }
        
        originalMaterial = target.material;

        //動画再生中はフォロー対象非表示
        if( !useOriginalMaterial && drawMode == UiModelBase.DrawMode.Draw_3D ) {
            target.enabled = false;
        }
    }
    
    protected override void OnDestroy()
    {
        if( target != null ) {
            target.material = originalMaterial;
            if( !useOriginalMaterial && drawMode == UiModelBase.DrawMode.Draw_3D ) target.enabled = false;
            
        }
        originalMaterial = null;
        
        base.OnDestroy();
    }
    
    protected override void OnMaterialAvailableChanged()
    {
        if (isMaterialAvailable == true)
        {
            target.material = material;
            
            if( drawMode == UiModelBase.DrawMode.Draw_3D ) target.enabled = true;
            
        }
        else
        {
            target.material = originalMaterial;
            
            if( !useOriginalMaterial && drawMode == UiModelBase.DrawMode.Draw_3D ) target.enabled = false;

        }
    }

    /// <summary>
    /// Stores the mode that Start, OnMaterialAvailableChanged and OnDestroy read, and builds a
    /// fresh movie material.
    /// </summary>
    public void SetDrawMode( UiModelBase.DrawMode drawMode ) {
        this.drawMode = drawMode;
        material = CreateMaterial();
    }

    private Material CreateMaterial() {
        Material ret = null;
        if( drawMode == UiModelBase.DrawMode.Draw_3D ) {
            ret = new Material( Shader.Find( "Sentai/UIModel" ) );
        } else {
            ret = new Material( Shader.Find( "Sentai/UIModel" ) );
        }
        ret.name = "CriMana-MovieMaterial";
        return ret;
    }
}
}
