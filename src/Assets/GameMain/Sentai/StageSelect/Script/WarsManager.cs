/*
 * Holds the open events and cleared stages returned by the showOpenEvent request and answers
 * queries about them. RequestShowEvent either queues the request into a caller's pack or starts a
 * new pack itself, and UpdateEvent then replaces both collections from the response. Events are
 * filtered by stage type, which is derived from the event ID band, and by open time measured on
 * the local clock plus Request.differentMSec. A chapter's master stages are filtered by difficulty
 * and by their stage-clear conditions.
 */
using System;
using System.Collections.Generic;

namespace Sentai
{
	[Serializable]
	public class ShowOpenEventDto : RequestTemplate
	{
		/// <summary>
		/// These names select the server-side action; Api.StartReqeustQueuePack sends this object
		/// among the pack's commands.
		/// </summary>
		public ShowOpenEventDto()
		{
			className = "EventAction";
			methodName = "showOpenEvent";
		}
	}

	[Serializable]
	public class EventForm : BaseForm
	{
		/// <summary>
		/// This may be null, in which case UpdateEvent leaves both collections empty.
		/// </summary>
		public OpenEventDto openEventDto;
	}

	/// <summary>
	/// 開催中イベント(章)とステージクリア状況の管理
	/// </summary>
	public class WarsManager
	{
		private List<EventDto> events;
		/// <summary>
		/// The dictionary starts empty, so IsClear and ClearTime work before any response. Events
		/// stays null until then, and the queries below check for that.
		/// </summary>
		private Dictionary<int, ClearStageDto> clearStages = new Dictionary<int, ClearStageDto>();

		private WarsManager() {}

		private static WarsManager Instance
		{
			get { return Singleton<WarsManager>.Instance; }
		}

		/// <summary>
		/// イベント情報を取得済みか
		/// </summary>
		public static bool AnyEventDto()
		{
			// This is false both before loading and after a response with no events, so
			// WarsTopManager requests again in either case.
			return Instance.events != null && Instance.events.Count > 0;
		}

		public static void RequestShowEvent(RequestQueuePack pack)
		{
			Api.AddReqeustQueueData<EventForm>(pack, new ShowOpenEventDto(), UpdateEvent);
		}

		public static void RequestShowEvent(Action complete)
		{
			// A pack of its own, with no failure callback, holding only this one command.
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete, null);
			RequestShowEvent(pack);
			Api.StartReqeustQueuePack(pack);
		}

		private static void UpdateEvent(EventForm form)
		{
			// New collections are filled first and swapped in together at the end, so a missing
			// section leaves an empty collection rather than stale data.
			List<EventDto> list = new List<EventDto>();
			Dictionary<int, ClearStageDto> clears = new Dictionary<int, ClearStageDto>();
			if (form.openEventDto != null)
			{
				if (form.openEventDto.listEventDto != null)
				{
					for (int i = 0; i < form.openEventDto.listEventDto.Count; i++)
					{
						EventDto dto = form.openEventDto.listEventDto[i];
						if (dto.mChapter == null)
						{
							// The chapter master is looked up only when the response did not
							// supply it.
							dto.mChapter = MasterDataChapter.GetChapterData(dto.chapterId);
						}
						list.Add(dto);
					}
				}
				if (form.openEventDto.listClearStageDto != null)
				{
					for (int i = 0; i < form.openEventDto.listClearStageDto.Count; i++)
					{
						ClearStageDto clear = form.openEventDto.listClearStageDto[i];
						// If a stage ID appears twice, the later entry wins.
						clears[clear.stageId] = clear;
					}
				}
			}
			// Events sort by listOrder, then by eventId. For example, listOrder 1 comes before 2,
			// and with equal listOrder, eventId 105 comes before 210.
			list.Sort((a, b) => a.listOrder != b.listOrder ? a.listOrder - b.listOrder : a.eventId - b.eventId);
			Instance.events = list;
			Instance.clearStages = clears;
		}

		/// <summary>
		/// イベントIDの帯からステージ種別を決める(ミッション画面と同じ区分)
		/// </summary>
		private static bool IsMode(int eventId, Stage.Type mode)
		{
			// The bands are: below 100 story (including negatives), 100s tutorial, 200s event,
			// 300s kirisaku, 400s dojo and 900s debug. Thus 250 matches only EVENT, while 500 to
			// 899 and 1000 up match no mode.
			if (eventId < 100) return mode == Stage.Type.STORY;
			if (eventId < 200) return mode == Stage.Type.TUTORIAL;
			if (eventId < 300) return mode == Stage.Type.EVENT;
			if (eventId < 400) return mode == Stage.Type.KIRISAKU;
			if (eventId < 500) return mode == Stage.Type.DOJO;
			if (eventId >= 900 && eventId < 1000) return mode == Stage.Type.DEBUG;
			return false;
		}

		private static bool IsOpenTime(EventDto dto)
		{
			// A begin or end time of 0 or less means no bound on that side. The window is begin
			// inclusive and end exclusive: with begin 1000 and end 2000, now = 1000 is open and
			// now = 2000 is closed.
			long now = TimeUtility.FromDateTime(DateTime.Now) + Request.differentMSec;
			if (dto.beginTime > 0 && now < dto.beginTime) return false;
			if (dto.endTime > 0 && dto.endTime <= now) return false;
			return true;
		}

		/// <summary>
		/// 指定モードで開催中のイベント一覧(表示順)
		/// </summary>
		public static List<EventDto> GetOpenChapterFromMode(Stage.Type mode)
		{
			if (Instance.events == null)
			{
				return new List<EventDto>();
			}
			// FindAll keeps the display order set by UpdateEvent's sort.
			return Instance.events.FindAll(x => IsMode(x.eventId, mode) && IsOpenTime(x));
		}

		/// <summary>
		/// イベントIDからイベントを返す
		/// </summary>
		public static EventDto GetChapter(int eventId)
		{
			if (Instance.events == null)
			{
				return null;
			}
			return Instance.events.Find(x => x.eventId == eventId);
		}

		public static bool IsClear(int stageId)
		{
			// Presence alone counts as cleared; the stored time is not checked.
			return Instance.clearStages.ContainsKey(stageId);
		}

		/// <summary>
		/// ベストクリアタイム(ミリ秒)。未クリアは0
		/// </summary>
		public static long ClearTime(int stageId)
		{
			ClearStageDto clear;
			// A stage that was never cleared reads as 0.
			return Instance.clearStages.TryGetValue(stageId, out clear) ? clear.clearMsTime : 0;
		}

		private static List<MStage> GetChapterStages(int chapterId)
		{
			List<MStage> all = MasterDataStage.GetAllStageData();
			// A null master list gives an empty result rather than failing.
			List<MStage> list = all != null ? all.FindAll(x => x.chapterId == chapterId) : new List<MStage>();
			// Ascending stage ID, so GetChapterDeckId returns the deck of the lowest-numbered
			// stage that names one.
			list.Sort((a, b) => a.stageId - b.stageId);
			return list;
		}

		/// <summary>
		/// 章で指定されているデッキID(指定が無ければ0)
		/// </summary>
		public static int GetChapterDeckId(int chapterId)
		{
			List<MStage> stages = GetChapterStages(chapterId);
			for (int i = 0; i < stages.Count; i++)
			{
				if (stages[i].deckId != 0)
				{
					return stages[i].deckId;
				}
			}
			return 0;
		}

		/// <summary>
		/// 章の難易度別に、表示・開放条件を満たしたステージ一覧
		/// </summary>
		public static List<MStage> GetOpenStageFromChapter(int chapterId, Wars.StageDifficulty difficulty)
		{
			// A stage is listed only if its rank maps to the difficulty and both its visibility
			// and its opening conditions pass.
			return GetChapterStages(chapterId).FindAll(x => GetDifficulty(x) == difficulty
				&& CheckCondition(x.visibleCondition) && CheckCondition(x.openCondition));
		}

		/// <summary>
		/// ステージのランクが難易度(1:NORMAL 2:HARD 3:HELL)
		/// </summary>
		private static Wars.StageDifficulty GetDifficulty(MStage stage)
		{
			// Rank 3 or above is HELL and rank 2 is HARD; any other rank, including 0 or negative,
			// is NORMAL.
			if (stage.rank >= 3) return Wars.StageDifficulty.HELL;
			if (stage.rank == 2) return Wars.StageDifficulty.HARD;
			return Wars.StageDifficulty.NORMAL;
		}

		/// <summary>
		/// 「条件1#条件2#...」(条件キー;条件値;比較演算子)。ステージ条件はクリア済みかで判定する
		/// </summary>
		private static bool CheckCondition(string conditions)
		{
			if (string.IsNullOrEmpty(conditions))
			{
				return true;
			}
			string[] parts = conditions.Split('#');
			for (int i = 0; i < parts.Length; i++)
			{
				string[] args = parts[i].Split(';');
				int stageId;
				// Parts with fewer than two fields, a key not containing "STAGE" in any case, or a
				// non-integer value are skipped, so they never block a stage.
				if (args.Length < 2 || args[0].ToUpperInvariant().IndexOf("STAGE") < 0 || !int.TryParse(args[1], out stageId))
				{
					continue;
				}
				bool clear = IsClear(stageId);
				// Only "!=" or "<>" require the stage to be uncleared; any other operator, or
				// none, requires it cleared. "STAGE;1001#STAGE;1002;!=" passes only when 1001 is
				// cleared and 1002 is not.
				bool expect = !(args.Length > 2 && (args[2] == "!=" || args[2] == "<>"));
				if (clear != expect)
				{
					return false;
				}
			}
			return true;
		}
	}
}
