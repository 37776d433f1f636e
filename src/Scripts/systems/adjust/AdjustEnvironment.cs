/*
 * Named Sandbox and Production settings with fixed values zero and one.
 */
namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox = 0,
		Production = 1,
	}
}
