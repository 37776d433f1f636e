/*
 * Each frame, activates or deactivates the listed objects depending on whether this object's own
 * position lies inside the camera viewport, widened by a 0.2 margin on every side.
 */
using UnityEngine;

namespace Sentai {
	public class AutoDeleteOutOfScreenScripts : CustomMonoBehaviour
	{
		[SerializeField] private GameObject[] visibleObjects;
		[SerializeField] private Camera _camera;
		
		private Camera mainCamera;
		private float negativeMargin;
		private float positiveMargin;
		private float margin = 0.2f;
		
        void Start()
        {
			// Without an assigned camera, the default UI render camera is used.
			mainCamera = (_camera != null) ? _camera : UIManager.DefaultRenderCamera;
			negativeMargin = 0 - margin;
			positiveMargin = 1 + margin;
        }

        void Update()
        {
			foreach(var go in visibleObjects)
			{
				if(go == null) continue;
				
				go.SetActive(!isOutOfScreen());
			}
        }
		
		private bool isOutOfScreen()
		{
			Vector3 screenPoint = mainCamera.WorldToViewportPoint(transform.position);
			screenPoint.z = transform.position.z; //z-axis distance irrelevant
			
			// Viewport x and y run from 0 to 1, so the visible band is -0.2 to 1.2, exclusive. An
			// x of 1.25, or exactly 1.2, counts as out of screen.
			if(screenPoint.x <= negativeMargin || screenPoint.x >= positiveMargin || screenPoint.y <= negativeMargin || screenPoint.y >= positiveMargin)
			{
	            return true;
	        }
	        return false;
		}
	}
}
