/*
 * Fills one awakening-card login bonus panel. Initialize shows the card sprite and the
 * remaining-days text, then spawns 24 LoginBonusData day entries under bonusArea and keeps them in
 * bonusDatas. dialogOpen is called later on that same list: it picks the current day's entry,
 * moves it and marks it cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
	/// <summary>
	/// 覚醒カードログインボーナスデータ
	/// </summary>
	public class AwakeBonusData : CustomMonoBehaviour
	{
		[SerializeField]
		private Image AwakenCard;

		[SerializeField]
		private Text limtTime;

		[SerializeField]
		private GameObject bonusArea;
		
		[SerializeField]
		private GameObject loginBonusPrefab;
		
		private List<LoginBonusData> bonusDatas = new List<LoginBonusData>();

		/// <summary>
		/// limitDuration measures the current UTC time as milliseconds elapsed since this point.
		/// </summary>
		private static readonly System.DateTime UNIX_EPOCH = new System.DateTime (1970, 1, 1, 0, 0, 0, 0);
		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(LoginBonusDto bonusData)
		{
			bonusDatas.Clear();

			MCard awakeCard = MasterDataCard.GetCardData(bonusData.awakenCid);
			if (awakeCard != null) {
				AwakenCard.gameObject.SetActive (true);
				if (awakeCard != null) {
					AwakenCard.sprite = CardSpriteLoader.GetSprite(awakeCard.strCid);
				}
			}
			limtTime.text = limitDuration(bonusData.remainingDays);

			// Always builds 24 entries, so listLoginBonusViewDto must hold at least 24 views, each
			// with a first bonus. The last argument is the offset from the current day: with day
			// 3, entry i=2 gets 0, earlier entries get negative offsets and later ones positive.
			for (int i = 0; i < 24; i++)
			{
				GameObject loginBonusObj = Instantiate (loginBonusPrefab) as GameObject;
				loginBonusObj.transform.SetParent (bonusArea.transform);
				loginBonusObj.transform.localScale = Vector3.one;
				loginBonusObj.SetActive (true);
				LoginBonusData loginBonus = loginBonusObj.GetComponent<LoginBonusData> ();
				loginBonus.Initialize (bonusData.listLoginBonusViewDto[i].listBonusDto [0], i + 1, i - (bonusData.day - 1));
				bonusDatas.Add (loginBonus);
			}
		}

		public void dialogOpen(LoginBonusDto bonusData)
		{
			// day is 1-based. When it falls within the built entries, entry day-1 is used (day 3
			// gives bonusDatas[2]); otherwise the first entry is used.
			if (bonusDatas.Count >= bonusData.day) {
				bonusDatas[bonusData.day-1].transform.SetSiblingIndex(bonusData.listLoginBonusViewDto.Count-1);
				bonusDatas[bonusData.day-1].setCleared();
			} else {
				bonusDatas[0].transform.SetSiblingIndex(bonusData.listLoginBonusViewDto.Count-1);
				bonusDatas[0].setCleared();
			}
		}

		/// <summary>
		/// 残り日数の文字列
		/// </summary>
		/// <param name="msec"></param>
		private string limitDuration(long msec)
		{
			System.DateTime nowTime = System.DateTime.Now;
			nowTime = nowTime.ToUniversalTime ();
			
			System.TimeSpan span = nowTime -UNIX_EPOCH;
			// msec is an absolute time in Unix-epoch milliseconds, and integer division truncates.
			// A limit 2 days 5 hours ahead gives 190,800,000 ms, then 53 hours, then "2日".
			long diffDays = msec - (long)span.TotalMilliseconds;
			
			long diffHours = diffDays / 3600 / 1000;
			long diffStartDay = diffHours / 24 ;
			
			return diffStartDay + "日";
		}
	}
}
