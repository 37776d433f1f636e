/*
 * Copies a material's main texture tiling and offset into a RawImage's uvRect, with the offset as
 * the rect's corner and the scale as its size, so the image shows the same texture region the
 * material describes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    [ RequireComponent( typeof( RawImage ) ) ]
    public class RawImageUVSetter : MonoBehaviour
    {
        [ SerializeField ]
        private Material mat;

        private RawImage raw;

        private void Awake()
        {
            raw = GetComponent< RawImage >();
        }

        public void SetMaterial( Material material )
        {
            raw.material = material;
            mat = material;
            Vector2 scale = mat.mainTextureScale;
            Vector2 offset = mat.mainTextureOffset;
            raw.uvRect = new Rect( offset.x , offset.y , scale.x , scale.y );
        }

        public void SetCurrentMaterialUV()
        {
            // With no material set yet, the RawImage's current material is used and kept for later
            // calls.
            if( mat == null )
            {
                mat = raw.material;
            }

            Vector2 scale = mat.mainTextureScale;
            Vector2 offset = mat.mainTextureOffset;
            raw.uvRect = new Rect( offset.x , offset.y , scale.x , scale.y );
        }
    }
}
