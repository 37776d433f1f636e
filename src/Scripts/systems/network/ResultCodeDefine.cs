/*
 * Result codes; E000_000_None is zero, the default, and the unknown error is three.
 */
namespace Sentai
{
	public enum ResultCode
	{
		E000_000_None = 0,
		E002_001_WeaponRegisteredInTheDeck = 1,
		E003_001_WeaponCountMax = 2,
		E999_999_UnknownError = 3,
	}
}
