/*
 * Pulls the camera straight out from this object. The parent is placed on the object with the
 * object's pitch and yaw but no roll. The camera then moves along the parent's local Z from
 * startPos to endPos at offsetHeight, aimed at the object. CameraAnimation drives the move through
 * CutSceneEventManager and sets isEnd, while UpdatePreviewCamera gives the pose for a normalized
 * time.
 */
using System.Collections;
using UnityEngine;
using uTools;
namespace Sentai
{
    public class CutSceneCameraAnimationZoom : CutSceneCameraAnimation
    {

        [SerializeField]
        private float offsetHeight = 0;
        [SerializeField]
        private float startPos = 1.5f;
        [SerializeField]
        private float endPos = 5.5f;

        public override IEnumerator CameraAnimation()
        {
            isEnd = false;
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(true);
            CutSceneEventManager.CameraParentPosition(transform.localPosition);
            CutSceneEventManager.CameraParentRotation(new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0));
            CutSceneEventManager.CameraTargetPosition(transform.localPosition);

            CutSceneEventManager.CameraPosition(new Vector3(0, offsetHeight, startPos));
            CutSceneEventManager.CameraTargetLookAt();

            yield return new WaitForSeconds(startWait);
            // The move is not waited on. The look-at coroutine started next runs for the same time
            // and keeps the aim on the object, since with offsetHeight the viewing angle changes
            // with distance. The method waits on that coroutine. With the defaults the camera
            // moves back 4 units, from 1.5 to 5.5.
            StartCoroutine(CutSceneEventManager.CameraPosition(new Vector3(0, offsetHeight, endPos), time, EaseType.easeInOutQuad));
            yield return StartCoroutine(CutSceneEventManager.CameraTargetLookAt(0, time, EaseType.none));
            yield return new WaitForSeconds(endWait);
            isEnd = true;
        }

        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition;
            parentTransform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
            camera.transform.localPosition = new Vector3(0, offsetHeight, startPos);
            camera.transform.localRotation = Quaternion.identity;

            float position = uTools.EaseManager.EasingFromType(startPos, endPos, GetAnimationTime(normalizeTime), easeType);
            camera.transform.localPosition = new Vector3(0, offsetHeight, position);
			camera.transform.LookAt(transform.localPosition);

        }

    }
}
