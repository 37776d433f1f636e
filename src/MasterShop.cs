/*
 * Serializable shop row with event, goods, display text, begin and end times and a sort order.
 */
namespace Sentai
{
	[System.Serializable]
	public class MShop {
		public long shopId;
		public int eventId;
		public int goodsId;
		public string name;
		public string description;
		public string goodsInfo;
		public string valueInfo;
		public long beginTime;
		public long endTime;
		public string limitedInfo;
		public int listOrder;
	}
}
