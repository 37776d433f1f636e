/*
 * Tween settings: easing curve kinds, play direction and loop style.
 */
using UnityEngine;

namespace uTools
{
	public enum EaseType
	{
		/// <summary>
		/// none is zero; the rest are numbered by position, ending with punch at 33.
		/// </summary>
		none,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInQuint,
		easeOutQuint,
		easeInOutQuint,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInCirc,
		easeOutCirc,
		easeInOutCirc,
		linear,
		spring,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		punch
	}

	public enum PlayDirection
	{
		/// <summary>
		/// Reverse and Forward are -1 and 1, opposite signs, with Toggle at zero between them.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum LoopStyle
	{
		Once,
		Loop,
		PingPong
	}
}
