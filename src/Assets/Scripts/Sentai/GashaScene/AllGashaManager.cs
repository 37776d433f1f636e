/*
 * Keeps the singleton list of open gachas, refreshed by a queued API request whose response
 * replaces the list; readers get a count or a copy.
 */
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 開催中ガシャの管理
	/// </summary>
	public class AllGashaManager
	{
		private List<GashaInfoDto> gashaList = new List<GashaInfoDto>();

		private AllGashaManager() {}

		private static AllGashaManager Instance
		{
			get { return Singleton<AllGashaManager>.Instance; }
		}

		/// <summary>
		/// 開催中のガシャ数
		/// </summary>
		public static int openGashaCount
		{
			get { return Instance.gashaList.Count; }
		}

		/// <summary>
		/// 開催中のガシャ一覧(呼び出し側で並べ替えても良いように複製を返す)
		/// </summary>
		public static List<GashaInfoDto> GetAllGasha()
		{
			return new List<GashaInfoDto>(Instance.gashaList);
		}

		/// <summary>
		/// 開催中ガシャ情報の取得要求を積む
		/// </summary>
		public static void RequestShowGasha(RequestQueuePack pack)
		{
			ShowAvailableGashaDto requestDto = new ShowAvailableGashaDto();
			// UpdateGasha is passed as the handler for the GashaForm response.
			Api.AddReqeustQueueData<GashaForm>(pack, requestDto, UpdateGasha);
		}

		private static void UpdateGasha(GashaForm gashaForm)
		{
			List<GashaInfoDto> list = new List<GashaInfoDto>();
			// A null list in the response leaves the gacha list empty. Entries without draw
			// options are dropped as well, so openGashaCount counts only drawable gachas.
			if (gashaForm.listGashaInfoDto != null)
			{
				for (int i = 0; i < gashaForm.listGashaInfoDto.Count; i++)
				{
					GashaInfoDto info = gashaForm.listGashaInfoDto[i];
					// 引き方の無いガシャは並べない
					if (info != null && info.listGashaDrawInfoDto != null && info.listGashaDrawInfoDto.Count > 0)
					{
						list.Add(info);
					}
				}
			}
			Instance.gashaList = list;
		}
	}
}
