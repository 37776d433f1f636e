/*
 * Shows a stage's rewards: the boss drop text and up to FirstRemuneration.Length first-clear
 * bonuses parsed from the stage's JSON. Initialize hides every row, fills row i from bonus entry i
 * according to its type string, and scrolls the list to the top once the open animation completes.
 * getIconPath applies the same type rules without touching the UI and returns the icon asset paths
 * for the listed rewards. OnClickClose raises OnClickCloseEvent, and OnCloseButtonClicked only
 * plays the cancel sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uTools;
using Sentai;

/// <summary>
/// ステージの報酬ダイアログ
/// </summary>
public class StageRemunerationDialogUi : BaseDialogUi
{
	/// <summary>
	/// Reward rows, one per bonus entry by position; each row's child Text shows the reward label.
	/// </summary>
	[SerializeField]
	GameObject[] FirstRemuneration;

	[SerializeField]
	Text BossDropText;

	/// <summary>
	/// Icon images paired with FirstRemuneration by the same index.
	/// </summary>
	[SerializeField]
	GameObject[] itemList;

	[SerializeField]
	ScrollRect scroll;

    [SerializeField]
    WindowTweenUi windowTweenUi;

    public Action OnClickCloseEvent;

    /// <summary>
    /// ステージデータから表示を初期化する
    /// </summary>
    public void Initialize(MStage stage)
    {
        // Every row starts hidden, so rows from an earlier call don't remain.
        for (int i = 0; i < this.FirstRemuneration.Length; i++)
        {
            this.FirstRemuneration[i].SetActive(false);
        }

        // ボスドロップ情報の初期化
        this.BossDropText.text = stage.dropInfo;
        // A verticalNormalizedPosition of 1 is the top of the scroll area.
        OnDialogOpenComplateEvent += () =>
        {
            scroll.verticalNormalizedPosition = 1;
        };

		//報酬の初期化
		stageBonus[] firstStageBonus = JsonUtility.DeserializeJson<stageBonus[]>(stage.firstBonusInfo);
        // Bonus entries must not outnumber FirstRemuneration or itemList, because both are indexed
        // by entry position.
        if (firstStageBonus != null)
        {
            for (int i = 0; i < firstStageBonus.Length; i++)
            {
                // The row is shown before its type is checked; the default case hides it again.
                FirstRemuneration[i].SetActive(true);

                //アイコンの表示
                var rewardPath = string.Empty;
                switch (firstStageBonus[i].type)
                {
                    case "ITEM":
                        // アイテム
                        //　初回クリア報酬が ITEM(10002:AP回復)等の奴が存在するので処理が通らなくてもスルプレ。
                        MItem item = MasterDataItem.GetItemData((int)firstStageBonus[i].id);
                        // An ID with no item record leaves the row shown, with its icon and text
                        // unchanged.
                        if (item != null)
                        {
                            rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, item.iid);
                            this.itemList[i].GetComponent<Image>().sprite = IconManager.GetItemIcon(rewardPath);
                            // The label is the item name, then ×, then the quantity; e.g. a
                            // quantity of 3 ends in ×3.
                            this.FirstRemuneration[i].GetComponentInChildren<Text>().text = item.name + "×" + firstStageBonus[i].quantity;
                        }
                        break;
                    case "GEM":
                        // V_Jam
                        rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, 0);
                        this.itemList[i].GetComponent<Image>().sprite = IconManager.GetItemIcon(rewardPath);
                        this.FirstRemuneration[i].GetComponentInChildren<Text>().text = "Vジェム×" + firstStageBonus[i].quantity;
                        break;
                    case "CARD":
                        // カード
                        rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, 0);
                        this.itemList[i].GetComponent<Image>().sprite = IconManager.GetItemIcon(rewardPath);

                        // レアリティ取得用にカードデータを引きあげて表示
                        MCard card = MasterDataCard.GetCardData(firstStageBonus[i].id);
                        string rarityStr = string.Empty;
                        // Rarities 1 to 6 map to a bracketed label, and any other value leaves the
                        // label empty; e.g. rarity 3 and card number 12 show 【R】, the name, then
                        // (No.12).
                        switch (card.rarity)
                        {
                            case 1:
                                rarityStr = "【N】";
                                break;
                            case 2:
                                rarityStr = "【N+】";
                                break;
                            case 3:
                                rarityStr = "【R】";
                                break;
                            case 4:
                                rarityStr = "【H】";
                                break;
                            case 5:
                                rarityStr = "【L】";
                                break;
                            case 6:
                                rarityStr = "【V】";
                                break;
                        }
                        this.FirstRemuneration[i].GetComponentInChildren<Text>().text = rarityStr + card.name + "(No." + card.cardNo + ")";
                        break;
                    case "LGD":
                        // Legendia
                        rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, 0);
                        this.itemList[i].GetComponent<Image>().sprite = IconManager.GetItemIcon(rewardPath);

                        // 表示上の問題のみの為処理は軽め
                        MLegendia legendia = MasterDataLegendia.GetLegendiaData((int)firstStageBonus[i].id);
                        this.FirstRemuneration[i].GetComponentInChildren<Text>().text = legendia.name;
                        break;
                    // Unknown types hide the row.
                    default:
                        this.FirstRemuneration[i].gameObject.SetActive(false);
                        break;
                }
            }
        }
        else
        {
            // なしの場合。
            this.FirstRemuneration[0].gameObject.SetActive(true);
            // When the JSON yields no array, row 0 is reused as a "none" row with its Image child
            // hidden; an empty array instead leaves every row hidden.
            this.FirstRemuneration[0].transform.FindChild("Image").gameObject.SetActive(false);
            this.FirstRemuneration[0].GetComponentInChildren<Text>().text = "なし";
        }

        this.windowTweenUi.WindowTween();
    }

	/// <summary>
	/// ×ボタンで押したとき
	/// </summary>
	public void OnClickClose()
	{
        if (OnClickCloseEvent != null)
        {
            OnClickCloseEvent();
        }
	}


    /// <summary>
    /// Plays the cancel sound and doesn't raise OnClickCloseEvent.
    /// </summary>
    public void OnCloseButtonClicked()
    {
        AtomSoundManager.PlaySe(SeCue.button_cancel);
    }

    /// <summary>
    /// Returns icon paths in entry order and skips unknown types and item IDs with no record; GEM,
    /// CARD and LGD all use icon ID 0, so each of those types has a single path.
    /// </summary>
    public string[] getIconPath(MStage stage)
    {
        List<string> list = new List<string>();

        stageBonus[] firstStageBonus = JsonUtility.DeserializeJson<stageBonus[]>(stage.firstBonusInfo);
        for (int i = 0; firstStageBonus != null && i < firstStageBonus.Length; i++)
        {
            var rewardPath = string.Empty;
            switch (firstStageBonus[i].type)
            {
                case "ITEM":
                    // アイテム
                    MItem item = MasterDataItem.GetItemData((int)firstStageBonus[i].id);
                    if (item == null)
                    {
                        // This continue applies to the for loop, so list.Add is skipped for this
                        // entry.
                        continue;
                    }
                    rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, item.iid);
                    break;
                case "GEM":
                case "CARD":
                case "LGD":
                    // V_Jam & カード & レジェンディア
                    rewardPath = IconManager.smallIconTextureAssetPath(firstStageBonus[i].type, 0);
                    break;
                default:
                    continue;
            }
            list.Add(rewardPath);
        }

        // With no paths, the result is a one-element array holding string.Empty, never an empty
        // array.
        if (list.Count < 1)
        {
            string[] none = { string.Empty };
            return none;
        }

        return list.ToArray();
    }

}
