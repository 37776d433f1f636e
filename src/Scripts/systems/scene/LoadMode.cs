/*
 * Load modes; Max, value 2, equals the number of real modes before it.
 */
namespace Sentai
{
	public enum LoadMode
	{
		Short,
		Long,
		Max,
	}
}
