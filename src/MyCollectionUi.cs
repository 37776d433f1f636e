/*
 * Fills the collection screen with card and legendia completion figures and hero power from
 * PlayerManager. It loads a background and two icons, and it shows how much hero power remains
 * until the next bonus. The button methods raise events, which MyCollectionManager turns into
 * scene changes, and then play a sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
public class MyCollectionUi : CustomMonoBehaviour
{
	[SerializeField]
	private Image bdImage;

	[SerializeField]
	private Text userName;

	[SerializeField]
	private Text playDays;

	[SerializeField]
	private Text loginCount;

	[SerializeField]
	private Text awakingCount;

	[SerializeField]
	private Text quizCount;

	[SerializeField]
	private Text deckBattleCount;

	[SerializeField]
	private Text cardPlayCount;

	[SerializeField]
	private Text changeCount;

	[SerializeField]
	private Text deathblowCount;

	[SerializeField]
	private Text superSkillCount;

	[SerializeField]
	private Text cardParsent;

	[SerializeField]
	private Text cardCount;

	[SerializeField]
	private Text cardCountMax;

	[SerializeField]
	private Text legendiaParsent;

	[SerializeField]
	private Text legendiaCount;

	[SerializeField]
	private Text legendiaCountMax;

	[SerializeField]
	private Text subjugationParsent;

	[SerializeField]
	private Text subjugationCount;

	[SerializeField]
	private Text subjugationCountMax;

	[SerializeField]
	private NumberSetting heroPower;

	[SerializeField]
	private Image cardIcon;

	[SerializeField]
	private Image diaIcon;

	[SerializeField]
	private Text heroPowerBonus;

	public event Action OnClickCloseEvent;

	public event Action OnClickVCardEvent;

	public event Action OnClickDiaEvent;

	public IEnumerator Initialize()
	{
		// Percentages use two decimals, so 37.5 becomes "37.50%". The maxima follow a slash, as in
		// "/250".
		this.cardParsent.text = PlayerManager.CardCountParsent.ToString("f2") + "%";
		this.cardCount.text = PlayerManager.CardCount.ToString();
		this.cardCountMax.text = "/" + PlayerManager.CardCountMax;
		this.legendiaParsent.text = PlayerManager.LegendiaCountParsent.ToString("f2") + "%";
		this.legendiaCount.text = PlayerManager.LegendiaCount.ToString();
		this.legendiaCountMax.text = "/" + PlayerManager.LegendiaCountMax;
		this.heroPower.Setup(PlayerManager.HeroPower);
		List<string> pathList = new List<string>();
		pathList.Add(AssetBundleUtility.GetAssetBundlePath(AssetBundleType.uibackground, "friends_bg"));
		pathList.Add(IconManager.largeIconTextureAssetPath("CARD", 0L));
		pathList.Add(IconManager.largeIconTextureAssetPath("LGD", 0L));
		// The coroutine waits for all three assets. The callback reads them back by the same
		// paths, with index 0 being the background.
		yield return base.StartCoroutine(ResourceManager.LoadAssets(pathList.ToArray(), delegate
		{
			if (this.bdImage != null)
			{
				Texture2D asset = ResourceManager.GetAsset<Texture2D>(pathList[0]);
				if (asset != null)
				{
					// The sprite covers the whole texture, with its pivot at the centre.
					Sprite sprite = Sprite.Create(asset, new Rect(0f, 0f, (float)asset.width, (float)asset.height), new Vector2(0.5f, 0.5f));
					this.bdImage.sprite = sprite;
				}
			}
			this.cardIcon.sprite = IconManager.GetItemIcon(IconManager.largeIconTextureAssetPath("CARD", 0L));
			this.diaIcon.sprite = IconManager.GetItemIcon(IconManager.largeIconTextureAssetPath("LGD", 0L));
		}));
		bool isFinishGetAllBonus = true;
		List<MHeroPowerMsg> mHeroPowerMsgList = MasterDataHeroPowerMsg.GetAllMessageData();
		// Takes the first message, in master list order, whose threshold is above the current hero
		// power and that has bonus info. For example, a threshold of 500 and a power of 320 give a
		// remaining amount of 180, joined with the bonus info.
		for (int i = 0; i < mHeroPowerMsgList.Count; i++)
		{
			if (PlayerManager.HeroPower < mHeroPowerMsgList[i].heroPower && mHeroPowerMsgList[i].bonusInfo != null)
			{
				isFinishGetAllBonus = false;
				this.heroPowerBonus.text = string.Concat(new object[]
				{
					"あと",
					mHeroPowerMsgList[i].heroPower - PlayerManager.HeroPower,
					"で",
					mHeroPowerMsgList[i].bonusInfo,
					"！"
				});
				break;
			}
		}
		// When no message qualifies, including when the list is empty, the bonus text is hidden.
		if (isFinishGetAllBonus)
		{
			this.heroPowerBonus.gameObject.SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// The event is raised only if a handler is attached, and the cancel sound plays either way.
	/// </summary>
	public void OnClickClose()
	{
		if (this.OnClickCloseEvent != null)
		{
			this.OnClickCloseEvent();
		}
		AtomSoundManager.PlaySe(SeCue.button_cancel);
	}

	/// <summary>
	/// The touch sound plays whether or not anything listens.
	/// </summary>
	public void OnClickVCard()
	{
		if (this.OnClickVCardEvent != null)
		{
			this.OnClickVCardEvent();
		}
		AtomSoundManager.PlaySe(SeCue.button_touch);
	}

	public void OnClickDia()
	{
		if (this.OnClickDiaEvent != null)
		{
			this.OnClickDiaEvent();
		}
		AtomSoundManager.PlaySe(SeCue.button_touch);
	}
}
}
