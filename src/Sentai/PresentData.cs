/*
 * Fills one present row from a UserPresentDto and, when its receive button is pressed, claims that
 * single present from the server. GEM and ITEM presents show a small icon with a count, while CARD
 * and LGD presents show a card image instead. In both cases the sprite is set only after
 * ResourceManager finishes loading the asset. Receiving queues the claim and the reloads in one
 * request pack and waits for it to finish. It then hands control back to PresentUi, which shows
 * card results or the receive dialog and rebuilds the list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Sentai
{
	
	public class PresentData : CustomMonoBehaviour
	{

		[SerializeField]
		private PresentUi ui;

		[SerializeField]
		private Text message;

		[SerializeField]
		private Text time;

		[SerializeField]
		private GameObject card;

		[SerializeField]
		private Image icon;

		[SerializeField]
		private Text iconText;

		[SerializeField]
		private System.Type presentType;

		[SerializeField]
		private Sprite[] iconImage;

		[SerializeField]
		private Button ReceiveButton;

		/// <summary>
		/// データ初期化
		/// </summary>
		public void Initialize(UserPresentDto presentDto)
		{
			if (presentDto.presentType == "GEM" ||
				presentDto.presentType == "ITEM") {
				card.gameObject.SetActive (false);

				string[] texturePath = new string[] { string.Empty };
				// Only ITEM uses presentId to pick its icon; GEM passes 0.
				texturePath [0] = IconManager.smallIconTextureAssetPath (presentDto.presentType,
					presentDto.presentType == "ITEM" ? (int)presentDto.presentId : 0);

				StartCoroutine (ResourceManager.LoadAssets (texturePath,
					() => {
						icon.sprite = IconManager.GetItemIcon(texturePath[0]);
					}));
			} else if (presentDto.presentType == "CARD" ||
				presentDto.presentType == "LGD") {
				icon.gameObject.SetActive (false);
				iconText.gameObject.SetActive (false);

				string[] texturePath = new string[] { string.Empty };
				texturePath [0] = IconManager.smallIconTextureAssetPath (presentDto.presentType, 0L);

				StartCoroutine (ResourceManager.LoadAssets (texturePath,
					() => {
						card.GetComponent<Image>().sprite = IconManager.GetItemIcon(texturePath[0]);
					}));
			}
			iconText.text = presentDto.presentQuantity.ToString();
			message.text = presentDto.reason + "報酬です。";

			// Received presents show no time, presents with a limit show the remaining duration,
			// and all others show a dash.
			if (presentDto.receivedMsTime > 0) {
				time.text = string.Empty;
			} else if (presentDto.limitMsTime > 0) {
				time.text = CommonLib.LimitDuration (presentDto.limitMsTime);
			} else {
				time.text = "-";
			}
		
			ReceiveButton.onClick.AddListener (() => {
				AtomSoundManager.PlaySe(SeCue.button_touch);
				StartCoroutine(ReceivePresentObject(presentDto.id));
			});

		}

		private IEnumerator ReceivePresentObject(long id)
		{

			bool isLoading = true;
			// The callback clears isLoading once the whole pack finishes, which ends the wait loop
			// below.
			RequestQueuePack pack = Api.CreateReqeustQueuePack(() => {
				isLoading = false;
			},null);
			PlayerManager.ReceivePresent(pack, id, ui.GetCardResultUpdate);
			PlayerManager.LoadPresent(pack);
			PlayerManager.LoadUserItem(pack);
			PlayerManager.LoadUserInfo(pack);
			Api.StartReqeustQueuePack(pack);
			while(isLoading) {
				yield return 0;
			}
			// showDropCardList holds whatever GetCardResultUpdate last stored.
			if (ui.showDropCardList.Count > 0) {
				ui.CompleteGetCardResult();
			}
			ui.FinishGetPresent();
		}
		

		
		
	}

}
