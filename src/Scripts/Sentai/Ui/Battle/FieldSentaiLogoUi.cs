/*
 * Shows a sentai's logo and name by id, taking the small logo sprite from HandsUi and the name
 * from master data. An id with no master entry leaves the name blank.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	/// <summary>
	/// 場に出ている戦隊のロゴ
	/// </summary>
	public class FieldSentaiLogoUi : CustomMonoBehaviour
	{
		[SerializeField]
		private Image logo;

		[SerializeField]
		private Text sentaiName;

		public int sentaiId { get; private set; }

		public void ChangeLogo(int sentaiId)
		{
			this.sentaiId = sentaiId;
			logo.sprite = HandsUi.GetSmallLogo(sentaiId);
			MSentai mSentai = MasterDataSentai.GetSentaiData(sentaiId);
			sentaiName.text = (mSentai != null) ? mSentai.name : string.Empty;
		}

		public void setSentaiName(bool visible)
		{
			// Only the name's visibility changes; the logo stays shown.
			sentaiName.gameObject.SetActive(visible);
		}
	}
}
