/*
 * Slides the camera sideways past this object. The parent is placed on the object and turned to
 * match its Y angle only. The camera then moves along the parent's local X from startPos to
 * endPos, keeping a fixed height and distance. CameraAnimation plays this through
 * CutSceneEventManager and sets isEnd when done, while UpdatePreviewCamera recreates the pose for
 * a normalized time.
 */
using System.Collections;
using UnityEngine;
using uTools;

namespace Sentai
{
    public class CutSceneCameraAnimationScroll : CutSceneCameraAnimation
    {

        [SerializeField]
        private float offsetSide = 0;
        [SerializeField]
        private float offsetHeight = 0;
        [SerializeField]
        private float startPos = 2.0f;
        [SerializeField]
        private float endPos = -2;
        [SerializeField]
        private float offsetLength = 1.5f;

        public override IEnumerator CameraAnimation()
        {
            isEnd = false;
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(true);
            CutSceneEventManager.CameraParentPosition(transform.localPosition);
            CutSceneEventManager.CameraParentRotation(new Vector3(0, transform.localEulerAngles.y, 0));
            CutSceneEventManager.CameraTargetPosition(transform.localPosition);

            // The camera is aimed from the offsetSide point first and only then moved to startPos.
            // The aim is not redone, so the camera keeps one view direction for the whole slide
            // instead of turning to follow the object.
            CutSceneEventManager.CameraPosition(new Vector3(offsetSide, offsetHeight, offsetLength));
            CutSceneEventManager.CameraTargetLookAt();
            CutSceneEventManager.CameraPosition(new Vector3(startPos, offsetHeight, offsetLength));

            yield return new WaitForSeconds(startWait);

            // With the defaults the camera travels 4 units, from +2 to -2 on the local X axis.
            yield return StartCoroutine(CutSceneEventManager.CameraPosition(new Vector3(endPos, offsetHeight, offsetLength), time, EaseType.easeInOutQuad));
            yield return new WaitForSeconds(endWait);
            isEnd = true;
        }

        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition;
            parentTransform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);

            camera.transform.localPosition = new Vector3(offsetSide, offsetHeight, offsetLength);
            camera.transform.localRotation = Quaternion.identity;
            camera.transform.LookAt(transform.localPosition);

            float position = uTools.EaseManager.EasingFromType(startPos, endPos, GetAnimationTime(normalizeTime), easeType);
            camera.transform.localPosition = new Vector3(position, offsetHeight, offsetLength);
        }
    }
}
