/*
 * Drives the end-of-stage sequence: a victory band animation, a white flash, and a reward window
 * with each bonus icon and its quantity. GetBonuses merges stage-clear, boss and drop bonuses in
 * that order, and both getAsset and Open walk that same list. getAsset loads each distinct
 * small-icon path, and Open looks icons up by the same paths through IconManager. The close
 * callback runs once, when OnClickClose closes the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 勝利の帯と、ステージの報酬
	/// </summary>
	public class RewardUi : CustomMonoBehaviour
	{
		[SerializeField]
		private GameObject victoryBand;

		[SerializeField]
		private Animator victoryAnimator;

		[SerializeField]
		private Image flashImage;

		[SerializeField]
		private GameObject rewardWindow;

		[SerializeField]
		private Text titleText;

		[SerializeField]
		private Text clearTimeText;

		[SerializeField]
		private Transform rewardRoot;

		[SerializeField]
		private Image rewardPrefab;

		public readonly string VictoryStateName = "Victory";

		private const float FLASH_TIME = 0.2f;

		private List<Image> rewards = new List<Image>();
		private Action onClose;

		public void Victory(Action onFinished)
		{
			gameObject.SetActive(true);
			victoryBand.SetActive(true);
			StartCoroutine(VictoryAnimation(onFinished));
		}

		private IEnumerator VictoryAnimation(Action onFinished)
		{
			victoryAnimator.Play(VictoryStateName, -1, 0f);
			yield return null;
			// Waits a frame after Play, then waits until one pass of the state has finished before
			// calling back.
			while (victoryAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				yield return null;
			}
			if (onFinished != null)
			{
				onFinished();
			}
		}

		public void Flash()
		{
			gameObject.SetActive(true);
			StartCoroutine(FlashAnimation());
		}

		private IEnumerator FlashAnimation()
		{
			flashImage.gameObject.SetActive(true);
			float time = 0f;
			while (time < FLASH_TIME)
			{
				// Alpha falls linearly: with FLASH_TIME at 0.2, alpha is 0.75 at 0.05 seconds.
				flashImage.color = new Color(1f, 1f, 1f, 1f - time / FLASH_TIME);
				yield return null;
				time += Time.deltaTime;
			}
			flashImage.gameObject.SetActive(false);
		}

		private static List<BonusDto> GetBonuses(BattleClearDto clearDto)
		{
			List<BonusDto> bonuses = new List<BonusDto>();
			// A null result gives an empty list, so Open then shows no reward icons.
			if (clearDto == null)
			{
				return bonuses;
			}
			if (clearDto.listStageClearBonusDto != null) { bonuses.AddRange(clearDto.listStageClearBonusDto); }
			if (clearDto.listBossBonusDto != null) { bonuses.AddRange(clearDto.listBossBonusDto); }
			if (clearDto.listDropBonusDto != null) { bonuses.AddRange(clearDto.listDropBonusDto); }
			return bonuses;
		}

		/// <summary>
		/// 報酬アイコンを読み込む
		/// </summary>
		public IEnumerator getAsset(BattleClearDto clearDto)
		{
			List<string> paths = new List<string>();
			foreach (BonusDto bonus in GetBonuses(clearDto))
			{
				string path = IconManager.smallIconTextureAssetPath(bonus.type, bonus.id);
				// Duplicate paths are skipped, so two drops of the same item load one icon.
				if (!paths.Contains(path))
				{
					paths.Add(path);
				}
			}
			yield return StartCoroutine(ResourceManager.LoadAssets(paths.ToArray()));
		}

		public void Open(BattleClearDto clearDto, Action onClose, bool isGameOver)
		{
			this.onClose = onClose;
			gameObject.SetActive(true);
			victoryBand.SetActive(false);
			titleText.text = isGameOver ? "ゲームオーバー" : "ステージクリア";
			// Clear time is shown only for a clear. For example, 125000 ms formats as 02:05.
			clearTimeText.text = (clearDto == null || isGameOver) ? string.Empty : TimeSpan.FromMilliseconds(clearDto.clearMsTime).ToString(@"mm\:ss");

			// Reward icons from a previous Open are destroyed first.
			for (int i = 0; i < rewards.Count; i++)
			{
				Destroy(rewards[i].gameObject);
			}
			rewards.Clear();
			rewardWindow.SetActive(true);
			foreach (BonusDto bonus in GetBonuses(clearDto))
			{
				Image reward = Instantiate(rewardPrefab);
				reward.transform.SetParent(rewardRoot, false);
				reward.gameObject.SetActive(true);
				reward.sprite = IconManager.GetItemIcon(IconManager.smallIconTextureAssetPath(bonus.type, bonus.id));
				Text quantity = reward.GetComponentInChildren<Text>();
				if (quantity != null)
				{
					quantity.text = "×" + bonus.quantity;
				}
				rewards.Add(reward);
			}
			AtomSoundManager.PlaySe(SeCue.button_touch);
		}

		public void OnClickClose()
		{
			// Clicks are ignored while the reward window is hidden.
			if (!rewardWindow.activeSelf)
			{
				return;
			}
			rewardWindow.SetActive(false);
			// Cleared before the call, so the callback runs once even if OnClickClose is called
			// again.
			Action callback = onClose;
			onClose = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
