/*
 * Keeps the user's missions in one shared list, which server replies fill and the static queries
 * read. The two Request methods only queue a DTO on a RequestQueuePack. The list changes later,
 * when the queued reply's callback runs, so a read straight after a request still sees the old
 * list. UpdateMission swaps in the whole list from a reply.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	[Serializable]
	public class ShowMissionDto : RequestTemplate
	{
		public ShowMissionDto()
		{
			className = "MissionAction";
			methodName = "showMission";
		}
	}

	[Serializable]
	public class MissionForm : BaseForm
	{
		public List<UserMissionDto> listUserMissionDto;
	}

	/// <summary>
	/// ミッション情報の管理
	/// </summary>
	public class AllMissionManager
	{
		/// <summary>
		/// Starts empty, so before the first reply the count is 0 and every per-event list is
		/// empty.
		/// </summary>
		private List<UserMissionDto> missions = new List<UserMissionDto>();

		private AllMissionManager() {}

		private static AllMissionManager Instance
		{
			get { return Singleton<AllMissionManager>.Instance; }
		}

		/// <summary>
		/// 報酬受取可能なミッション数
		/// </summary>
		public static int ReceivableMissionCount
		{
			get
			{
				// Entries without a tUserMission record are skipped, so only missions the user has
				// a record for can count as receivable.
				return Instance.missions.FindAll(x => x.tUserMission != null && x.tUserMission.clearFlag == (int)MISSION_FLAG.CAN_RECIVE).Count;
			}
		}

		/// <summary>
		/// イベント(モード)IDに属するミッションを表示順で返す
		/// </summary>
		public static List<UserMissionDto> GetMissionFromMode(int eventId)
		{
			// FindAll returns a new list and drops entries with no mMission, so the sort below
			// never sees a null master record and never reorders the stored list.
			List<UserMissionDto> list = Instance.missions.FindAll(x => x.mMission != null && x.mMission.eventId == eventId);
			// Ascending by listOrder; for example, orders 3, 1, 2 come back as 1, 2, 3.
			list.Sort((a, b) => a.mMission.listOrder - b.mMission.listOrder);
			return list;
		}

		/// <summary>
		/// ミッション一覧の取得要求を積む
		/// </summary>
		public static void RequestShowMission(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<MissionForm>(pack, new ShowMissionDto(), UpdateMission);
		}

		/// <summary>
		/// ミッション報酬受取の要求を積む
		/// </summary>
		public static void RequestReceiveMissionReward(RequestQueuePack pack, List<int> missionIds)
		{
			ReceiveMissionRewardDto requestDto = new ReceiveMissionRewardDto();
			// The request carries its own copy of the ids, but the fallback below still reads the
			// caller's missionIds when the reply arrives.
			requestDto.listMissionId = new List<int>(missionIds);
			Api.AddReqeustQueueData<MissionForm>(pack, requestDto, (MissionForm form) =>
			{
				if (form.listUserMissionDto != null)
				{
					UpdateMission(form);
					return;
				}
				// 一覧が返らない場合は受け取ったものを達成済みにする
				for (int i = 0; i < Instance.missions.Count; i++)
				{
					UserMissionDto mission = Instance.missions[i];
					if (mission.tUserMission != null && missionIds.Contains(mission.missionId))
					{
						// Ids that match no stored mission are ignored.
						mission.tUserMission.clearFlag = (int)MISSION_FLAG.ACHIEVEMENT;
					}
				}
			});
		}

		private static void UpdateMission(MissionForm form)
		{
			// A reply with no list clears the missions to an empty list rather than leaving null,
			// so the queries above never hit a null list.
			Instance.missions = form.listUserMissionDto != null ? form.listUserMissionDto : new List<UserMissionDto>();
		}
	}
}
