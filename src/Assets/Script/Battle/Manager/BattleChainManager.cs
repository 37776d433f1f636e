/*
 * Tracks the newest chain attack event in a singleton and answers chain queries from it.
 * StartChain stores the event and refreshes the hand UI. isChainSuccess and GetCurrentChainCount
 * read the stored event, and EndChain clears it through Init before refreshing again. The other
 * static helpers take a list of battle units from the caller: they turn its length into a combo
 * gauge bonus or a display name, or turn a chain count and the combo mode into a skill id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sentai
{
    public class BattleChainManager
    {
        public const int MAX_CHAIN = 5;

        private BattleChainAttackEvent newestChainEvent;

        private BattleChainManager()
        {
        }

        public static BattleChainManager Instance
        {
            get { return Singleton<BattleChainManager>.Instance; }
        }

        public static void Init()
        {
            Instance.newestChainEvent = null;
        }

        public static void SetNewestChainEvent()
        {
        }

        public static void StartChain(BattleChainAttackEvent chainEvent)
        {
            Instance.newestChainEvent = chainEvent;
            HandsUi.UpdateCardCost();
            HandsUi.UpdateCardNavigation();
        }

        public static void EndChain(bool isNextChain, List<BattleUnit> units)
        {
            // Clearing first makes isChainSuccess return false and GetCurrentChainCount return 0
            // for the refreshes below. When the chain does not continue, units[0] is read, so
            // units must not be empty. The sentai chain UI and change mode end only if that unit's
            // sentai matches the field master sentai and one of the two is active.
            Init();
            HandsUi.UpdateCardCost();
            if (!isNextChain)
            {
                HandsUi.DisableChain(false);

                // Sentaiチェインではコンボゲージを消費していたら、消去する
                if (BattleManager.FieldMasterSentai.sid == units[0].battleCard.card.mSentai.sid)
                {
                    if (HandsUi.ChainModeSentai || BattleComboManager.isChangeMode)
                    {
                        HandsUi.DisableSentaiChain();
                        BattleComboManager.ChangeModeEnd();
                    }
                }
            }

            HandsUi.UpdateCardNavigation();
        }

        public static bool isChainSuccess(BattleCard card)
        {
            // Without a stored event no card can succeed; otherwise the event decides by the
            // card's character id.
            if (Instance.newestChainEvent == null)
            {
                return false;
            }

            return Instance.newestChainEvent.IsChainSuccess(card.card.mCharacter.chid);
        }

        public static int GetCurrentChainCount()
        {
            var chain = 0;
            if (Instance.newestChainEvent != null)
            {
                chain = Instance.newestChainEvent.chainCount;
            }

            return chain;
        }

        public static string GetCurrentChainDescriptionText(List<BattleUnit> units)
        {
            var str = string.Empty;

            var comboPoint = GetCurrentChainComboPoint(units);
            if (0 < comboPoint)
            {
                str += "戦隊コンボゲージ+" + comboPoint;
            }

            return str;
        }

        public static int GetCurrentChainComboPoint(List<BattleUnit> units)
        {
            // The count picks a key that is passed to TextManager together with a literal, so 3
            // units look up CHAIN3_COMBOPOINTUP with 90. Empty lists and lists of more than five
            // units give 0, and GetCurrentChainDescriptionText then returns an empty string.
            var num = units.Count;

            switch (num)
            {
                case 1:
                    return TextManager.GetExternalConstText("CHAIN1_COMBOPOINTUP", 20);
                case 2:
                    return TextManager.GetExternalConstText("CHAIN2_COMBOPOINTUP", 70);
                case 3:
                    return TextManager.GetExternalConstText("CHAIN3_COMBOPOINTUP", 90);
                case 4:
                    return TextManager.GetExternalConstText("CHAIN4_COMBOPOINTUP", 110);
                case 5:
                    return TextManager.GetExternalConstText("CHAIN5_COMBOPOINTUP", 120);
                default:
                    return 0;
            }
        }

        public static string GetCurrentChainName(List<BattleUnit> units)
        {
            // Fewer than two units have no name. Master chain data wins; otherwise the first
            // unit's character supplies the sentai or the color, and the label ends with x and the
            // count. For example, three units of one sentai give that sentai's name followed by
            // x3. Mixed sentai with mixed colors give an empty string.
            if (units.Count < 2)
            {
                return string.Empty;
            }

            var mChain = MasterDataChain.GetChainDataFromBattleUnit(units);
            if (mChain != null)
            {
                return mChain.name;
            }

            var mCharcter = MasterDataCharacter.GetCharacterData(units[0].card.mCharacter.chid);
            var isSameSentai = IsSameSentai(units);
            if (isSameSentai)
            {
                var mSentai = MasterDataSentai.GetSentaiData(mCharcter.sid);
                return mSentai.name + "x" + units.Count;
            }

            var isSameColor = IsSameColor(units);
            if (isSameColor)
            {
                return LabelAttribute.GetLabel((Character.Color) mCharcter.color) + "色の戦士x" + units.Count;
            }

            return string.Empty;
        }

        public static int GetChainSkillId(int chainCount)
        {
            // Both modes map counts the same way: 1 or less uses the first id, 2 to 4 the matching
            // id, and 5 or more the last. For example, chainCount 7 outside change mode returns
            // 90120.
            if (BattleComboManager.isChangeMode)
            {
                if (chainCount <= 1)
                {
                    return 90111;
                }
                else if (chainCount == 2)
                {
                    return 90112;
                }
                else if (chainCount == 3)
                {
                    return 90113;
                }
                else if (chainCount == 4)
                {
                    return 90114;
                }
                else
                {
                    return 90115;
                }
            }

            if (chainCount <= 1)
            {
                return 90116;
            }
            else if (chainCount == 2)
            {
                return 90117;
            }
            else if (chainCount == 3)
            {
                return 90118;
            }
            else if (chainCount == 4)
            {
                return 90119;
            }
            else
            {
                return 90120;
            }
        }

        public static bool IsSameColor(List<BattleUnit> units)
        {
            // -1 means no color has been seen yet, so the first unit only sets pColor, and empty
            // or one-unit lists return true. Colors 2, 2, 3 return false at the third unit.
            var pColor = -1;
            for (var i = 0; i < units.Count; i++)
            {
                if (pColor != -1 && pColor != units[i].card.mCharacter.color)
                {
                    return false;
                }

                pColor = units[i].card.mCharacter.color;
            }

            return true;
        }

        private static bool IsSameSentai(List<BattleUnit> units)
        {
            // Same scan as IsSameColor, over sentai ids instead of colors.
            var pSid = -1;
            for (var i = 0; i < units.Count; i++)
            {
                if (pSid != -1 && pSid != units[i].card.mCharacter.sid)
                {
                    return false;
                }

                pSid = units[i].card.mCharacter.sid;
            }

            return true;
        }
    }
}
