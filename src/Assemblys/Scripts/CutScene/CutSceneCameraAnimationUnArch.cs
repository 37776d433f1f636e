/*
 * Orbits the camera around a pivot set offsetLength in front of this object, rather than around
 * the object itself. The camera sits archRadius from that pivot. The parent's yaw is eased from
 * startAngle to endAngle, each added to the object's own yaw, and the camera keeps turning to face
 * the object. CameraAnimation plays this through CutSceneEventManager and sets isEnd, while
 * UpdatePreviewCamera rebuilds the pose for a normalized time.
 */
using System.Collections;
using UnityEngine;
using uTools;

namespace Sentai
{
    public class CutSceneCameraAnimationUnArch : CutSceneCameraAnimation
    {

        [SerializeField]
        private float startAngle = 120;
        [SerializeField]
        private float endAngle = 240;

        [SerializeField]
        private float offsetHeight = -0.5f;
        [SerializeField]
        private float archRadius = 3.5f;
        [SerializeField]
        private float offsetLength = 5.0f;

        public override IEnumerator CameraAnimation()
        {
            isEnd = false;
            CutSceneEventManager.CameraFoV(fov);
            CutSceneEventManager.CameraParentMode(true);
            CutSceneEventManager.CameraParentPosition(transform.localPosition + transform.forward * offsetLength);
            CutSceneEventManager.CameraParentRotation(new Vector3(0, transform.localEulerAngles.y, 0));
            CutSceneEventManager.CameraTargetPosition(transform.localPosition);

            CutSceneEventManager.CameraPosition(new Vector3(0, offsetHeight, archRadius));
            CutSceneEventManager.CameraParentRotation(new Vector3(0, startAngle + transform.localEulerAngles.y, 0));
            CutSceneEventManager.CameraTargetLookAt();


            yield return new WaitForSeconds(startWait);
            // The rotation is started without waiting on it. The method waits instead on the
            // look-at coroutine, which runs for the same time. Because the object is off the
            // pivot, the aim has to be renewed as the parent turns.
            StartCoroutine(CutSceneEventManager.CameraParentRotation(new Vector3(0, endAngle + transform.localEulerAngles.y, 0), time, EaseType.easeInOutQuad));
            yield return StartCoroutine(CutSceneEventManager.CameraTargetLookAt(0,time,EaseType.none));
            yield return new WaitForSeconds(endWait);
            isEnd = true;
        }

        public override void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        {
            camera.fieldOfView = fov;
            parentTransform.localPosition = transform.localPosition + transform.forward * offsetLength;
            camera.transform.localPosition = new Vector3(0, offsetHeight, archRadius);
            camera.transform.localRotation = Quaternion.identity;

            float rotation = uTools.EaseManager.EasingFromType(startAngle, endAngle, GetAnimationTime(normalizeTime), easeType);
            parentTransform.localEulerAngles = new Vector3(0, rotation + transform.localEulerAngles.y, 0);

            // The camera is aimed only after the rotation is set, because turning the parent moves
            // the camera relative to the object. With the defaults, the mid angle of 180 puts the
            // camera 3.5 units back toward the object, about 1.5 units from it.
            camera.transform.LookAt(transform.localPosition);
        }

    }
}
