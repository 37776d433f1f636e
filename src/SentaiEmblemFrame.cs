/*
 * Shows one sentai entry in a list: its number, its member count or "ALL", its logo or name, its
 * deck and special-effect markers, and optionally a badge view with an item count. Initialize
 * fills everything and stores the id. ShowBadge later switches between the badge view and the
 * normal view, using that stored id and the counts saved by SetNumber.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
public class SentaiEmblemFrame : CustomMonoBehaviour
{
	[SerializeField]
	private EmblemModel emblemModel;

	[SerializeField]
	private Text sentaiCount;

	[SerializeField]
	private Text sentaiNo;

	[SerializeField]
	private Text sentaiText;

	[SerializeField]
	private Button sentaiButton;

	[SerializeField]
	private Image sentaiLogo;

	[SerializeField]
	private Text nowEditText;

	[SerializeField]
	private GameObject SpecialEffect;

	private int sentaiId;

	public int SentaiId
	{
		get
		{
			return this.sentaiId;
		}
	}

	private bool dispBadge;

	public bool DispBadge
	{
		get
		{
			return this.dispBadge;
		}
	}

	private int memberCount;

	private int memberCountMax;

	public void Initialize(int sentaiId, int listOrder, int count, bool emblem)
	{
		this.SetNumber(sentaiId, listOrder, count);
		if (emblem)
		{
			// Ids from 1 to 99 keep their own emblem, and any other id, such as 100, uses 0. The
			// emblem stays hidden until ShowBadge(true).
			this.emblemModel.SetEmblem(Character.Color.RED, (sentaiId < 100 && sentaiId != 0) ? sentaiId : 0);
			this.emblemModel.gameObject.SetActive(false);
			this.emblemModel.transform.parent.gameObject.SetActive(false);
			Sprite sentaiLogoSmall = SentaiLogoManager.GetSentaiLogoSmall((sentaiId < 100) ? sentaiId : 0);
			this.sentaiLogo.sprite = sentaiLogoSmall;
		}
		// With no logo sprite, the name from master data is shown instead.
		if (this.sentaiLogo.sprite == null)
		{
			this.sentaiLogo.gameObject.SetActive(false);
			this.sentaiText.text = MasterDataSentai.GetSentaiData(sentaiId).name;
		}
		else
		{
			this.sentaiText.gameObject.SetActive(false);
		}
		if (SceneChangeManager.AddDeckFlag && DeckManager.IsSentai(sentaiId))
		{
			this.nowEditText.gameObject.SetActive(true);
			this.nowEditText.text = TextManager.GetExternalConstText("FilterDeckSetText", "デッキにセット中");
		}
		else
		{
			this.nowEditText.gameObject.SetActive(false);
		}
		MStage stageData = MasterDataStage.GetStageData(SceneChangeManager.CurrentStageIndex);
		// The special effect mark appears only in add-deck mode, when the current stage exists and
		// the effect check passes for this sentai.
		if (SceneChangeManager.AddDeckFlag && stageData != null && SpecialEffectManager.CheckSpecialEffectsFromSentai(sentaiId, stageData))
		{
			this.SpecialEffect.SetActive(true);
		}
		else
		{
			this.SpecialEffect.SetActive(false);
		}
		this.sentaiId = sentaiId;
	}

	public void Initialize(int sentaiId, int listOrder, int count, string text)
	{
		this.SetNumber(sentaiId, listOrder, count);
		this.sentaiText.text = text;
		this.sentaiLogo.gameObject.SetActive(false);
		this.SpecialEffect.SetActive(false);
		this.sentaiId = sentaiId;
	}

	/// <summary>
	/// Id 100 is treated as 0 here, but only for the count lookup and the "ALL" label; the caller's
	/// id is unchanged. A count of -1 hides the number and the count, except for id 0 or 100, which
	/// shows "ALL". Otherwise 3 members out of 12, for example, read "3/12枚", and the button is
	/// clickable only when the count is above 0.
	/// </summary>
	private void SetNumber(int sentaiId, int listOrder, int count)
	{
		if (sentaiId == 100)
		{
			sentaiId = 0;
		}
		this.memberCount = count;
		this.memberCountMax = MasterDataCard.GetSentaiCount(sentaiId);
		if (count == -1)
		{
			this.sentaiNo.text = string.Empty;
			if (sentaiId == 0)
			{
				this.sentaiCount.text = "ALL";
			}
			else
			{
				this.sentaiCount.text = string.Empty;
			}
		}
		else
		{
			this.sentaiNo.text = listOrder.ToString();
			this.sentaiCount.text = this.memberCount.ToString() + "/" + this.memberCountMax.ToString() + "枚";
			this.sentaiButton.interactable = (this.memberCount > 0);
		}
	}

	/// <summary>
	/// Ids of 101 and above keep their normal view, and dispBadge is not changed for them.
	/// </summary>
	public void ShowBadge(bool enable)
	{
		if (this.sentaiId >= 101)
		{
			return;
		}
		if (enable)
		{
			if (this.emblemModel != null)
			{
				this.emblemModel.gameObject.SetActive(true);
				this.emblemModel.transform.parent.gameObject.SetActive(true);
				this.sentaiLogo.gameObject.SetActive(false);
				this.sentaiText.text = string.Empty;
				// The badge count comes from item sentaiId + 1000, so sentai 5 reads item 1005,
				// while id 100 reads item 9.
				int id = this.sentaiId + 1000;
				if (this.sentaiId == 100)
				{
					id = 9;
				}
				int itemCount = PlayerManager.GetItemCount(id);
				this.sentaiCount.text = itemCount.ToString() + "個";
			}
		}
		else
		{
			if (this.sentaiLogo.sprite == null)
			{
				this.sentaiLogo.gameObject.SetActive(false);
				this.sentaiText.gameObject.SetActive(true);
			}
			else
			{
				this.sentaiLogo.gameObject.SetActive(true);
				this.sentaiText.gameObject.SetActive(false);
			}
			this.sentaiText.text = ((this.sentaiId == 100) ? "ALL" : MasterDataSentai.GetSentaiData(this.sentaiId).name);
			if (this.emblemModel != null)
			{
				this.emblemModel.gameObject.SetActive(false);
				this.emblemModel.transform.parent.gameObject.SetActive(false);
			}
			// Restores the count that SetNumber set, or "ALL" for id 100.
			this.sentaiCount.text = ((this.sentaiId == 100) ? "ALL" : (this.memberCount.ToString() + "/" + this.memberCountMax.ToString() + "枚"));
		}
		this.dispBadge = enable;
	}
}
}
