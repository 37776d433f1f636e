/*
 * Swings the camera up or down around this object. The parent is placed on the object, and the
 * camera sits offsetLength out along the parent's local Z, aimed at it. The parent's pitch (its X
 * angle) is then moved from startAngle to endAngle. CameraAnimation plays this through
 * CutSceneEventManager and sets isEnd at the end, while UpdatePreviewCamera computes the same pose
 * for a normalized time.
 */
using System.Collections;
using UnityEngine;
using uTools;

namespace Sentai
{
    public class CutSceneCameraAnimationCrane : CutSceneCameraAnimation
    {

        [SerializeField]
        private float startAngle = 420.0f;
        [SerializeField]
        private float endAngle = 340.0f;
        [SerializeField]
        private float offsetLength = 1.5f;

        public override IEnumerator CameraAnimation()
        {
            isEnd = false;
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(true);
            CutSceneEventManager.CameraParentPosition(transform.localPosition);
            CutSceneEventManager.CameraTargetPosition(transform.localPosition);
            
            CutSceneEventManager.CameraPosition(new Vector3(0, 0, offsetLength));
            CutSceneEventManager.CameraTargetLookAt();
            CutSceneEventManager.CameraParentRotation(new Vector3(startAngle, 0, 0));

            yield return new WaitForSeconds(startWait);
            // Both the start and the end angle are passed in, so the tilt runs between the raw
            // field values. With the defaults that is 420 to 340, an 80-degree sweep over time
            // seconds.
            yield return StartCoroutine(CutSceneEventManager.CameraParentEulerRotation(new Vector3(startAngle, 0, 0), new Vector3(endAngle, 0, 0), time, EaseType.easeInOutQuad));
            yield return new WaitForSeconds(endWait);
            isEnd = true;
        }


        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition;
            camera.transform.localPosition = new Vector3(0, 0, offsetLength);
            camera.transform.localRotation = Quaternion.identity;
            camera.transform.LookAt(transform.localPosition);

            float rotation = uTools.EaseManager.EasingFromType(startAngle, endAngle, GetAnimationTime(normalizeTime), easeType);
            parentTransform.localEulerAngles = new Vector3(rotation, 0, 0);
        }

    }
}
