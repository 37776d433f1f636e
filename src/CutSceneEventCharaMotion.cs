/*
 * Holds serialized settings for a character motion change. It keeps a new idle motion and a
 * separate motion, each with a speed, a wait time and two weapon names.
 */
using UnityEngine;

namespace Sentai
{
	public class CutSceneEventCharaMotion : CustomMonoBehaviour
	{
		public string changeIdleMotion;
		public float changeIdleMotionSpeed = -1.0f;
		public float changeIdleMotionWait;
		public string changeIdleWeapon1;
		public string changeIdleWeapon2;

		public string changeMotion;
		public float changeMotionSpeed = 1.0f;
		public float changeMotionWait;
		public bool isReturnIdle;
		public string changeMotionWeapon1;
		public string changeMotionWeapon2;
	}
}
