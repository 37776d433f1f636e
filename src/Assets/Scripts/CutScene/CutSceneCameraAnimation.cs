/*
 * Base class for cut-scene camera moves. Each move waits startWait, animates for time seconds with
 * easeType, then waits endWait. For previews, GetAnimationTime converts a normalized position
 * within that whole span into the move's progress from 0 to 1.
 */
using System.Collections;
using UnityEngine;
using uTools;

namespace Sentai
{
    public abstract class CutSceneCameraAnimation : CustomMonoBehaviour
    {
        public float startWait;
        public float endWait;
        public EaseType easeType = EaseType.easeInOutQuad;
        public float fov = 60.0f;
        public float time = 20.0f;

        public bool isEnd { get; protected set; }

        public virtual IEnumerator CameraAnimation()
        {
            yield return 0;
        }

        public virtual void UpdatePreviewCamera(Camera camera, Transform parentTransform, float normalizeTime)
        { }

        public float GetTotalTime()
        {
            return startWait + time + endWait;
        }

        public float GetAnimationTime(float normalizeTime)
        {
            float totalTime = startWait + time + endWait;
            float playTime = normalizeTime * totalTime;
            // Example: startWait 2, time 20 and endWait 3 give 25 s in total. A normalizeTime of
            // 0.5 is 12.5 s and returns (12.5 - 2) / 20 = 0.525. When time is 0 the second test
            // matches the first, so the division is never reached.
            if (playTime <= startWait)
            {
                return 0.0f;
            }
            else if (playTime <= startWait + time) 
            {
                return (playTime - startWait) / time;
            }
            return 1.0f;
        }

    }
}
