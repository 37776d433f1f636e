/*
 * Log severities are numbered one to six, so the default value zero names no level.
 */
namespace com.adjust.sdk
{
	public enum AdjustLogLevel
	{
		Verbose = 1,
		Debug = 2,
		Info = 3,
		Warn = 4,
		Error = 5,
		Assert = 6,
	}
}
