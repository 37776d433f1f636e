/*
 * Checks whether an earlier run stopped in the middle of a purchase and, if so, logs it and asks
 * BillingManager to evaluate that purchase again.
 */
namespace Sentai
{
	/// <summary>
	/// 強制終了などで結果を受け取れなかった課金の確認
	/// </summary>
	public static class BillingCheckManager
	{
		public static void StartCheck()
		{
			if (BillingManager.IsResponseInterruption())
			{
				LogManager.saveLog("中断された課金の確認");
				BillingManager.EvaluatePending();
			}
		}
	}
}
