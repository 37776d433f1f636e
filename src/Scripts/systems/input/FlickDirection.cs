/*
 * Flick directions; Neutral is zero, the default, meaning no direction.
 */
namespace Sentai
{
	public enum FlickDirection
	{
		Neutral,
		Up,
		Right,
		Down,
		Left,
	}
}
