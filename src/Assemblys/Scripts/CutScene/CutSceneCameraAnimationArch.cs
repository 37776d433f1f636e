/*
 * Orbits the camera sideways around this object. The camera parent is placed on the object, and
 * the camera sits offsetHeight up and offsetLength out along the parent's local Z, aimed at it.
 * The parent's yaw is then eased from startAngle to endAngle. CameraAnimation plays this through
 * CutSceneEventManager and sets isEnd when done, while UpdatePreviewCamera rebuilds the same pose
 * directly for any normalized time.
 */
using System.Collections;
using UnityEngine;

namespace Sentai
{
    public class CutSceneCameraAnimationArch : CutSceneCameraAnimation
    {

        [SerializeField]
        private float offsetHeight = 0;
        [SerializeField]
        private float startAngle = 120;
        [SerializeField]
        private float endAngle = 240;
        [SerializeField]
        private float offsetLength = 1.5f;

        public override IEnumerator CameraAnimation()
        {
            isEnd = false;
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(true);
            CutSceneEventManager.CameraParentPosition(transform.localPosition);
            CutSceneEventManager.CameraTargetPosition(transform.localPosition);
            
            CutSceneEventManager.CameraPosition(new Vector3(0, offsetHeight, offsetLength));
            // The aim is set once, before turning. The target sits on the parent's pivot, so
            // yawing the parent keeps the camera pointed at it.
            CutSceneEventManager.CameraTargetLookAt();
            CutSceneEventManager.CameraParentRotation(new Vector3(0, startAngle, 0));

            yield return new WaitForSeconds(startWait);
            // With the defaults the yaw sweeps 120 degrees, from 120 to 240, over time seconds.
            yield return StartCoroutine(CutSceneEventManager.CameraParentRotation(new Vector3(0, endAngle, 0), time, easeType));
            yield return new WaitForSeconds(endWait);
            isEnd = true;
        }


        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition;
            camera.transform.localPosition = new Vector3(0, offsetHeight, offsetLength);
            camera.transform.localRotation = Quaternion.identity;
            camera.transform.LookAt(transform.localPosition);

            float rotation = uTools.EaseManager.EasingFromType(startAngle, endAngle, GetAnimationTime(normalizeTime), easeType);
            parentTransform.localEulerAngles = new Vector3(0, rotation, 0);
        }

    }
}
