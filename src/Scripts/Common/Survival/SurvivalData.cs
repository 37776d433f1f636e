/*
 * Defines a fixed table of survival events and picks random ones by category. SurvivalEvent builds
 * one event from parallel arrays that all share an index. SurvivalData groups those indices into
 * move (0–4), search (5–10) and rest (11–15) pools, held in static lists. Init builds the pools
 * once and the private constructor calls it, so reaching the getters through Instance ensures the
 * pools exist.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Sentai
{
	public class SurvivalData
	{
		private static List<SurvivalEvent> moveEvents;
		private static List<SurvivalEvent> searchEvents;
		private static List<SurvivalEvent> restEvents;

		private SurvivalData()
		{
			Init();
		}
		
		public static SurvivalData Instance
		{
			get { return Singleton<SurvivalData>.Instance; }
		}

		public static void Init()
		{
			// Each pool is created only while it is null, so repeated Init calls keep the existing
			// events.
			if(moveEvents == null)
			{
				moveEvents = new List<SurvivalEvent>();
				for (int i = 0; i < 5; i++)
				{
					moveEvents.Add(new SurvivalEvent(i));
				}
			}

			if(searchEvents == null)
			{
				searchEvents = new List<SurvivalEvent>();
				for (int i = 5; i < 11; i++)
				{
					searchEvents.Add(new SurvivalEvent(i));
				}
			}

			if(restEvents == null)
			{
				restEvents = new List<SurvivalEvent>();
				for (int i = 11; i < 16; i++)
				{
					restEvents.Add(new SurvivalEvent(i));
				}
			}

		}

		public SurvivalEvent GetMoveEvent()
		{
			// Random.Range with ints excludes the upper bound, so each event in the pool is
			// equally likely; for the five move events the index is 0 to 4.
			return moveEvents[UnityEngine.Random.Range(0, moveEvents.Count)];
		}

		public SurvivalEvent GetSearchEvent()
		{
			return searchEvents[UnityEngine.Random.Range(0, searchEvents.Count)];
		}
		public SurvivalEvent GetRestEvent()
		{
			return restEvents[UnityEngine.Random.Range(0, restEvents.Count)];
		}
	}

	public class SurvivalEvent {

		public enum Type
		{
			MOVE = 1,
			SEARCH = 2,
			REST = 3,
		}

		public Type type{get; protected set;}

		/// <summary>
		/// Row i of every array below describes event i. All arrays must keep the same order and
		/// length, and the index ranges in SurvivalData.Init must stay inside them.
		/// </summary>
		private static readonly Type[] TYPES = {
			Type.MOVE,
			Type.MOVE,
			Type.MOVE,
			Type.MOVE,
			Type.MOVE,
			Type.SEARCH,
			Type.SEARCH,
			Type.SEARCH,
			Type.SEARCH,
			Type.SEARCH,
			Type.SEARCH,
			Type.REST,
			Type.REST,
			Type.REST,
			Type.REST,
			Type.REST,
			Type.REST
		};

		public string hintText{get; protected set;}

		private static readonly string[] HINTS = {
			"さあ、今日も行くぞ。",
			"今日はいつもよりも進めそうなきがする",
			"なんだかいやな予感がする",
			"近くに気配を感じる",
			"体が重い・・・",
			"地面の下から何か感じる…これは！？",
			"地面の下から何か感じる…？",
			"地面の下から何か感じる…？",
			"なにかくるっ？",
			"なにかくるっ？",
			"なにかくるっ!!!!!!!",
			"辺りは静かだ",
			"胸騒ぎがする",
			"胸騒ぎがする",
			"あれは?",
			"あれは?",
			"あれは！！"
		};

		public string resultText{get; protected set;}

		private static readonly string[] RESULTS = {
			"順調に進みました。",
			"一気に進みました！",
			"敵に遭遇しました",
			"敵に遭遇しました",
			"少し進みました",
			"温泉を見つけて、傷が癒えた。",
			"温泉を見つけて、傷が癒えた。",
			"敵に遭遇しました",
			"敵に遭遇しました",
			"仲間に出会い道を教えてくれた",
			"仲間に出会い道を教えてくれた",
			"休みました",
			"敵に遭遇しました",
			"休みました",
			"宿で休みました",
			"敵に遭遇しました",
			"宿で休みました"
		};

		public int stamina{get; protected set;}

		private static readonly int[] STAMINAS = {
			10,
			10,
			10,
			10,
			10,
			10,
			10,
			10,
			10,
			10,
			10,
			0,
			0,
			0,
			0,
			0,
			0
		};

		public int distance{get; protected set;}

		private static readonly int[] DISTANCES = {
			10,
			15,
			10,
			5,
			7,
			0,
			0,
			0,
			0,
			13,
			13,
			0,
			0,
			0,
			0,
			0,
			0
		};

		public int heal{get; protected set;}

		private static readonly int[] HEALS = {
			0,
			0,
			0,
			0,
			0,
			20,
			20,
			0,
			0,
			0,
			0,
			20,
			0,
			20,
			50,
			0,
			50
		};

		/// <summary>
		/// The table holds only 0 or 1 here.
		/// </summary>
		public int battle{get; protected set;}
		
		private static readonly int[] BATTLES = {
			0,
			0,
			1,
			1,
			0,
			0,
			0,
			1,
			1,
			0,
			0,
			0,
			1,
			0,
			0,
			1,
			0
		};

		/// <summary>
		/// Copies row index from each array. For example, index 1 gives MOVE with stamina 10,
		/// distance 15, heal 0 and battle 0, and index 14 gives REST with stamina 0, distance 0 and
		/// heal 50. An index outside the arrays throws IndexOutOfRangeException.
		/// </summary>
		public SurvivalEvent(int index)
		{
			type = TYPES[index];
			hintText = HINTS[index];
			resultText = RESULTS[index];
			stamina = STAMINAS[index];
			distance = DISTANCES[index];
			heal = HEALS[index];
			battle = BATTLES[index];
		}
	}
}
