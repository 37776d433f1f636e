/*
 * Each frame after Update, projects the target's world position plus offset to the screen with the
 * main camera, then maps that point into the parent rect through the UI camera and moves this HUD
 * there.
 */
using UnityEngine;

namespace Sentai {
  /// <summary>
  /// 3D空間の対象に追従するHUD. 対象のワールド座標(+offset)を親RectTransform上の位置に変換する.
  /// </summary>
  public class FollowHudControl : CustomMonoBehaviour {
    public Transform targetTrans;
    public Vector3 offset;
    public RectTransform parentRectTrans;

    void LateUpdate(){
      LateUpdatePosition ();
    }

    protected virtual void LateUpdatePosition(){
      // Nothing moves until both references are set, so the HUD keeps its last position.
      if (targetTrans == null || parentRectTrans == null) {
        return;
      }
      Camera worldCamera = Camera.main;
      if (worldCamera == null) {
        return;
      }
      Vector3 screenPosition = worldCamera.WorldToScreenPoint (targetTrans.position + offset);
      Vector2 localPosition;
      // When the point cannot be mapped into the rect, the previous position is kept; z is forced
      // to 0 so the HUD stays flat in the UI plane.
      if (RectTransformUtility.ScreenPointToLocalPointInRectangle (parentRectTrans, screenPosition, UIManager.DefaultRenderCamera, out localPosition)) {
        transform.localPosition = new Vector3 (localPosition.x, localPosition.y, 0f);
      }
    }
  }
}
