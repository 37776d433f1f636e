/*
 * Rebuilds one login bonus dialog from a LoginBonusDto: it drops earlier reward tiles, creates one
 * tile for each day that has a reward and remembers today's tile. When the dialog finishes
 * opening, today's tile is stamped. On close, the dialog picks the next bonus kind to show or the
 * final dialog, forming a chain from Special through Beginner and Comeback to Awake.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 日数分の報酬を並べるログインボーナスダイアログ(毎月・初心者・カムバック・スペシャル)
	/// </summary>
	public class LoginBonusUi : BaseDialogUi
	{
		[SerializeField]
		private HomeUi ui;
		[SerializeField]
		private Text title;
		[SerializeField]
		private Text remainingText;
		[SerializeField]
		private GameObject bonusArea;
		[SerializeField]
		private GameObject loginBonusPrefab;

		/// <summary>
		/// These tiles belong to this dialog; Initialize destroys them so reopening never stacks
		/// duplicates.
		/// </summary>
		private List<LoginBonusData> bonusDatas = new List<LoginBonusData>();

		public void Initialize(LoginBonusDto bonusData)
		{
			for (int i = 0; i < bonusDatas.Count; i++)
			{
				Destroy(bonusDatas[i].gameObject);
			}
			bonusDatas.Clear();

			title.text = bonusData.name;
			if (remainingText != null)
			{
				// The remaining-days label is optional and left blank when zero or fewer days
				// remain.
				remainingText.text = bonusData.remainingDays > 0 ? bonusData.remainingDays + "日" : string.Empty;
			}

			LoginBonusData today = null;
			for (int i = 0; i < bonusData.listLoginBonusViewDto.Count; i++)
			{
				LoginBonusViewDto view = bonusData.listLoginBonusViewDto[i];
				// Days without rewards get no tile, and only the first reward of each day is
				// shown.
				if (view.listBonusDto == null || view.listBonusDto.Count == 0)
				{
					continue;
				}
				GameObject obj = Instantiate(loginBonusPrefab);
				obj.transform.SetParent(bonusArea.transform);
				obj.transform.localScale = Vector3.one;
				obj.SetActive(true);
				LoginBonusData data = obj.GetComponent<LoginBonusData>();
				// The third argument is the distance from today; for view day 3 while today is day
				// 5 it is -2, and today's tile gets 0.
				data.Initialize(view.listBonusDto[0], view.day, view.day - bonusData.day);
				bonusDatas.Add(data);
				if (view.day == bonusData.day)
				{
					today = data;
				}
			}

			// 開いたら今日の分に押印し、閉じたら次のボーナスへ
			OnDialogOpenComplateEvent = () =>
			{
				if (today != null)
				{
					today.setCleared();
				}
			};
			OnDialogCloseEvent = () =>
			{
				// The two enums are different types: Special opens Beginner, Beginner opens
				// Comeback and Comeback opens Awake. Monthly, Awake and any other value end the
				// chain with the finish dialog.
				switch ((LoginBonusManager.LoginBonusType)bonusData.lbType)
				{
					case LoginBonusManager.LoginBonusType.Special:
						ui.ShowLoginBonusDialog(HomeUi.LoginBonusType.BEGINNER);
						break;
					case LoginBonusManager.LoginBonusType.Beginner:
						ui.ShowLoginBonusDialog(HomeUi.LoginBonusType.COMEBACK);
						break;
					case LoginBonusManager.LoginBonusType.Comeback:
						ui.ShowLoginBonusDialog(HomeUi.LoginBonusType.AWAKE);
						break;
					default:
						ui.ShowFinishLoginBonusDialog();
						break;
				}
			};
		}

		public void onClickClose()
		{
			AtomSoundManager.PlaySe(SeCue.button_touch);
			CloseDialog();
		}

		/// <summary>
		/// 報酬アイコンのアセットパス
		/// </summary>
		public string[] getIconPath(List<LoginBonusViewDto> loginBonus)
		{
			List<string> paths = new List<string>();
			for (int i = 0; i < loginBonus.Count; i++)
			{
				if (loginBonus[i].listBonusDto == null || loginBonus[i].listBonusDto.Count == 0)
				{
					continue;
				}
				string path = LoginBonusData.GetIconPath(loginBonus[i].listBonusDto[0]);
				// Empty paths and repeats are skipped, so three days with the same reward icon
				// yield one path.
				if (!string.IsNullOrEmpty(path) && !paths.Contains(path))
				{
					paths.Add(path);
				}
			}
			if (paths.Count < 1)
			{
				// With no usable path, a one-element array holding an empty string is returned, so
				// callers always get at least one entry.
				return new string[] { string.Empty };
			}
			return paths.ToArray();
		}
	}
}
