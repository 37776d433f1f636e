/*
 * Shows a card's awakening requirements and starts the awakening. Initialize is a coroutine that
 * completes on its first step. It stores the card and required items, then takes one of two paths.
 * For an already-awakened card it hides the material block. Otherwise it fills each material slot
 * with owned and needed counts, and enables the awaken button only when the card's level and every
 * item count are high enough. SetSprite must run after Initialize, because it builds one icon per
 * needed item from the stored paths. Confirming the dialog calls DeckManager.AwakeningCard, whose
 * callback reloads the card and returns the status dialog to its info view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    public class EvolutionViewUi : CustomMonoBehaviour
    {
        [SerializeField]
        private CardStatusDialogUi cardStatusUi;

        [SerializeField]
        private Button awakinButton;

        [SerializeField]
        private Text[] useMaterialCountText;

        [SerializeField]
        private GameObject[] useMaterialRoot;

        [SerializeField]
        private List<Image> useMaterialIcons;

        [SerializeField]
        private Text awakeText;

        [SerializeField]
        private GameObject AwakeMaterials;


        private int[] fusionEmblemId = new int[6];

        private UserCardDto currentCard;

        private List<NeedItemDto> needItemList;

        private List<string> pathList = new List<string>();

        private List<Sprite> iconList = new List<Sprite>();


        public IEnumerator Initialize(UserCardDto card, List<NeedItemDto> needItems, List<string> pathList)
        {
            currentCard = card;
            var chara = card.mCharacter;
            this.needItemList = needItems;
            this.pathList = pathList;
            int level = card.tUserCard.level;
            // The required level comes from an external constant and defaults to 5.
            int evolutionLevel = TextManager.GetExternalConstText("EvolutionLevel",5);
            int awakenFlag = card.tUserCard.awakenFlag;
            // A positive awakenFlag marks an already-awakened card. In that case only the
            // explanatory text is shown and the button state is left unchanged.
            if (awakenFlag > 0)
            {
                AwakeMaterials.SetActive(false);
                awakeText.text = TextManager.GetExternalConstText("EvolutionLevelText", "覚醒すると基本能力が大きくアップします。\nVカードレベルを5まであげて、\n覚醒アイテムを揃えましょう。\n\n※覚醒アイテムは各曜日ごとに開催される覚醒道場で手に入れることができます。");
            }
            else
            {
                AwakeMaterials.SetActive(true);
                awakeText.text = TextManager.GetExternalConstText("EvolutionItemText", "覚醒すると基本能力が大きくアップします。\nVカードレベルを5まであげて、\n覚醒アイテムを揃えましょう。\n\n※覚醒アイテムは各曜日ごとに開催される覚醒道場で手に入れることができます。");

                //覚醒条件達成状態を取得
                bool isLevel = level >= evolutionLevel;
                // All slots are hidden first, then one is shown for each needed item. needItemList
                // must not be longer than the slot and count-text arrays.
                for (int i = 0; i < useMaterialRoot.Length; i++)
                {
                    useMaterialRoot[i].SetActive(false);
                }

                int EnoughItemCount = 0;
                for (int i = 0; i < needItemList.Count; i++)
                {
                    useMaterialRoot[i].SetActive(true);
                    var isEnough = needItemList[i].quantity <= PlayerManager.GetItemCount(needItemList[i].iid);
                    if (isEnough)
                    {
                        EnoughItemCount++;
                    }
                    // A short count is shown in red. For example, owning 2 of a needed 3 shows a
                    // red 2 followed by /3.
                    useMaterialCountText[i].text = ((isEnough) ? PlayerManager.GetItemCount(needItemList[i].iid).ToString() : ("<color=#FF0000>" + PlayerManager.GetItemCount(needItemList[i].iid).ToString() + "</color>")) + "/" + needItemList[i].quantity;
                }


                var isAwakin = true;
                for (int i = 0; i < needItemList.Count; i++)
                {
                    //目的，個数の保持数不足してるか確認
                    var itemCount = PlayerManager.GetItemCount(needItemList[i].iid);
                    if (itemCount < needItemList[i].quantity)
                    {
                        isAwakin = false;
                    }
                }
                // The button needs both the level and every item. For example, a level 4 card with
                // all items still leaves the button disabled when the required level is 5.
                if (!isLevel || needItemList.Count > EnoughItemCount)
                {
                    isAwakin = false;
                }
                awakinButton.interactable = isAwakin;
            }

            yield break;
        }

        public void SetSprite()
        {
            Sprite sprite = null;
            iconList.Clear();
            // Icons follow pathList order. When a texture fails to load, the sprite from the
            // previous path is reused (null for the first path), so iconList stays aligned with
            // pathList.
            for (int i = 0; i < pathList.Count; i++)
            {
                Texture2D texture = ResourceManager.GetAsset<Texture2D>(pathList[i]);
                if (texture != null)
                {
                    sprite = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f));
                }
                iconList.Add(sprite);
            }
            // pathList must hold at least as many entries as there are needed items, and
            // useMaterialIcons at least as many images.
            for (int i = 0; i < needItemList.Count; i++)
            {
                useMaterialIcons[i].sprite = iconList[i];
            }
        }


        public void OnClickEvolution()
        {
            SystemDialog.OpenDialogTwoButtons("覚醒", "アイテムを消費してこのカードを覚醒させます。\nよろしいですか？", OnEvolutionOk, OnEvolutionCancel, 0f);
        }


        public void OnEvolutionOk()
        {
            SystemDialog.CloseDialog();
            // カード進化のAPIをたたく
            DeckManager.AwakeningCard(currentCard, needItemList, OnEvolutionOkComplete);
        }

        public void OnEvolutionOkComplete()
        {
            // The card is fetched again by its master card id, so later actions see the awakened
            // data.
            currentCard = DeckManager.GetUserCardDataFromId(currentCard.mCard.cid);

            cardStatusUi.OnClickInfoView();
        }

        public void OnEvolutionCancel()
        {
            SystemDialog.CloseDialog();
        }
    }
}
