/*
 * Lists login bonus kinds whose numbers match the integer lbType values that LoginBonusUi casts
 * from server data.
 */
namespace Sentai
{
	/// <summary>
	/// ログインボーナスの種別(LoginBonusDto.lbType)
	/// </summary>
	public static class LoginBonusManager
	{
		public enum LoginBonusType
		{
			Monthly = 1,
			Beginner = 2,
			Awake = 3,
			Comeback = 4,
			Special = 5,
		}
	}
}
