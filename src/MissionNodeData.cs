/*
 * Fills one row of the mission list and handles claiming its reward. MissionUi.AddMissionObject
 * calls Initialize with the owning UI, the mission data and the tab index. Initialize sets the
 * title, reward icon and count, and picks the row state from the clear flag. The claim button
 * starts a coroutine that sends the claim together with item and user info reloads in one pack,
 * waits for its callback, then has MissionUi rebuild on the same tab; the button also opens the
 * reward dialog at once.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

namespace Sentai
{
	public class MissionNodeData : CustomMonoBehaviour
	{
		[SerializeField]
		private Text missionTitle;

		[SerializeField]
		private Image rewardImage;

		[SerializeField]
		private Text quantity;

		[SerializeField]
		private Text isReceive;

		[SerializeField]
		private Button receiveButton;

		[SerializeField]
		private MissionUi missionUi;
		/// <summary>
		/// Tab index this row belongs to; after a claim it becomes MissionUi.initPos so the same
		/// tab reopens.
		/// </summary>
		private int viewPos;

		private UserMissionDto data;

		public void Initialize(MissionUi ui,UserMissionDto missionData,int pos)
		{

			viewPos = pos;
			missionUi = ui;
			data = missionData;
			// A mission with no user record is treated as flag 0.
			int flag = missionData.tUserMission != null ? (int)missionData.tUserMission.clearFlag : 0;

			MissionReward reward = JsonUtility.DeserializeJson<MissionReward>(missionData.mMission.bonusInfo);
			// Progress text such as "(3/10)" is appended only while the flag is 0 and the clear
			// condition type is outside 200–299.
			bool isDispProgress = (missionData.mMission.clearCondType >= 200 && missionData.mMission.clearCondType < 300);
			//タイトル
			missionTitle.text = missionData.title + ((flag == 0 && !isDispProgress) ? "(" + missionData.userQuantity + "/" + missionData.needQuantity + ")" : string.Empty);
			
			//絵柄
			if (flag > 0 && missionData.tUserMission.clearFlag == (int)MISSION_FLAG.ACHIEVEMENT)
			{
				missionTitle.color = new Color(0.0f, 0.455f, 0.569f);
				isReceive.color = new Color(0.0f, 0.455f, 0.569f);
			}
			//個数
			quantity.text = reward.quantity.ToString();
			//報酬画像
			string path = string.Empty;
			// Item rewards use their own id in the small icon path; gem, card and LGD rewards
			// share an icon with id 0. Any other type leaves the sprite unchanged.
			if (reward.type == RewardType.ITEM)
			{
				path = IconManager.smallIconTextureAssetPath(reward.type, int.Parse(reward.id));
				rewardImage.sprite = IconManager.GetItemIcon(path);
			}
			else if (reward.type == RewardType.GEM || reward.type == RewardType.CARD || reward.type == RewardType.LGD)
			{
				path = IconManager.smallIconTextureAssetPath(reward.type, 0);
				rewardImage.sprite = IconManager.GetItemIcon(path);
			}

			//受取可能時
			switch (flag)
			{
				// Achieved rows hide the claim button and show the completion text; claimable rows
				// hide that text and wire the button; unachieved rows hide the button.
				case (int)MISSION_FLAG.ACHIEVEMENT://報酬受け取り済み→「完了」アイコン表示
					receiveButton.gameObject.SetActive(false);
					isReceive.text = "完了";
					break;
				case (int)MISSION_FLAG.CAN_RECIVE://報酬受取可能
					isReceive.gameObject.SetActive(false);
					// Opening the dialog does not wait for the claim request; the coroutine runs
					// alongside it.
					receiveButton.onClick.AddListener(() => {
						StartCoroutine(ReceiveMissionReward(missionData.missionId));
						OnClickNode();
					});
					break;
				case (int)MISSION_FLAG.NOT_RECIVED://未達成

					receiveButton.gameObject.SetActive(false);
					break;
			}

		}
		/// <summary>
		/// isComplete is a local captured by the pack callback, so each claim waits only on its own
		/// pack.
		/// </summary>
		private IEnumerator ReceiveMissionReward(int missionId)
		{
			bool isComplete = false;
			List<int> missionIds = new List<int>() { missionId };
			// ミッション報酬受取
			RequestQueuePack pack = Api.CreateReqeustQueuePack(() =>
			{
				isComplete = true;
			});
			AllMissionManager.RequestReceiveMissionReward(pack, missionIds);
			PlayerManager.LoadUserItem(pack);
			PlayerManager.LoadUserInfo(pack);
			Api.StartReqeustQueuePack(pack);
			while (!isComplete)
			{
				yield return 0;
			}
			//表示位置を更新
			missionUi.initPos = viewPos;
			// initPos is set just before the rebuild so that MissionUi.Initialize reopens this
			// row's tab rather than tab 0.
			yield return StartCoroutine(missionUi.Initialize());
		}

		public void OnClickNode()
		{
			//SEキュー演奏
			AtomSoundManager.PlaySe(SeCue.button_touch);
			missionUi.OpenRewardDialog(data);
		}
	}
}
