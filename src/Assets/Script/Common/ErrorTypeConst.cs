/*
 * Integer codes compared against ErrorDto.errorType, with no logic; the leading digit marks the
 * group, so 1xxxx is the API group, 2xxxx battle, 3xxxx gasha and 4xxxx shop.
 */
namespace Sentai
{
	/// <summary>
	/// サーバーが返すエラー種別(ErrorDto.errorType). 上位が分類、下位4桁が詳細.
	/// </summary>
	public static class ErrorTypeConst
	{
		// API
		public const int ERR_API_ANDROID_VER_UP = 10001;
		public const int ERR_API_IOS_VER_UP = 10002;

		// バトル
		public const int ERR_BATTLE_V_ENERGY = 20001;
		public const int ERR_BATTLE_CONSUME_ITEM = 20002;
		public const int ERR_BATTLE_DECK_CARD = 20003;
		public const int ERR_BATTLE_REPEAT = 20004;
		public const int ERR_BATTLE_FINISH = 20005;
		public const int ERR_BATTLE_RESTART = 20006;
		public const int ERR_BATTLE_NO_DATA = 20007;

		// ガシャ
		public const int ERR_GASHA_GEM = 30001;

		// ショップ
		public const int ERR_SHOP_GEM = 40001;
	}
}
