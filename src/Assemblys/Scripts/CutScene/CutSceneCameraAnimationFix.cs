/*
 * Holds the camera still at this object's own position and rotation for the whole cut. Parent mode
 * is turned off so the pose applies to the camera directly, and the coroutine only waits startWait
 * + time + endWait before setting isEnd.
 */
using System.Collections;
using UnityEngine;

namespace Sentai
{
    public class CutSceneCameraAnimationFix : CutSceneCameraAnimation
    {
        public override IEnumerator CameraAnimation()
        {
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(false);

            CutSceneEventManager.CameraPosition(transform.localPosition);
            CutSceneEventManager.CameraRotation(transform.localEulerAngles);
            yield return new WaitForSeconds(GetTotalTime());
            isEnd = true;
        }


        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition;
            parentTransform.localRotation = transform.localRotation;
            // In preview the parent carries the pose, so the camera is zeroed on it.
            camera.transform.localPosition = Vector3.zero;
            camera.transform.localRotation = Quaternion.identity;
        }

    }
}
