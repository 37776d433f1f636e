/*
 * Internal interface exposing one read-only flag, isSingletonObject.
 */
namespace Sentai
{
	internal interface ISingletonMonoBehaviour
	{
		bool isSingletonObject { get; }
	}
}
