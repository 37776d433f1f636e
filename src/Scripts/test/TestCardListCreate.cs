/*
 * Prepares data for the card list test. It creates the master data tables for cards, skills,
 * characters, sentai and legendia, waits one second, then takes deck 7 from DeckManager as the
 * deck TestCardList shows. Buttons move to the terms-of-service scene or to the card list scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

namespace Sentai
{
    public class TestCardListCreate : SingletonMonoBehaviour<TestCardListCreate>
    {
        [SerializeField]
        private GameObject createNow;

        [SerializeField]
        private UnityEngine.UI.Text myCardNumText;

        [SerializeField]
        private UnityEngine.UI.Text myCardObjPoolNumText;

        private int testNum = 3000;
        private List<UserCardDto> testCardDeck = new List<UserCardDto>();

        Stopwatch sw = new Stopwatch();

        public List<UserCardDto> TestCardDeck
        {
            get
            {

                return testCardDeck;

            }
        }

        IEnumerator Start()
        {
            // createNow is shown from the start of Start until Load finishes, covering table
            // creation and the one-second wait.
            createNow.SetActive(true);

            MsgPackData<MasterDataCard, MCard>.CreateInstance(EMasterIndex.CARD);
            MsgPackData<MasterDataSkill, MSkill>.CreateInstance(EMasterIndex.SKILL);
            MsgPackData<MasterDataCharacter, MCharacter>.CreateInstance(EMasterIndex.CHARACTER);
            MsgPackData<MasterDataSentai, MSentai>.CreateInstance(EMasterIndex.SENTAI);

            MsgPackData<MasterDataLegendia, MLegendia>.CreateInstance(EMasterIndex.LEGENDIA);
            MsgPackData<MasterDataLegendiaCondition, MLegendiaCondition>.CreateInstance(EMasterIndex.LEGENDIA_CONDITION);
            MsgPackData<MasterDataLegendiaEffect, MLegendiaEffect>.CreateInstance(EMasterIndex.LEGENDIA_EFFECT);
            MsgPackData<MasterDataLegendiaTarget, MLegendiaTarget>.CreateInstance(EMasterIndex.LEGENDIA_TARGET);

            //強制的に全データ入れてる（デッキ編成とか変化させるために） 
            yield return new WaitForSeconds(1.0f);

            Load();
        }

        public void Load()
        {
            createNow.SetActive(true);

            // Selects edit deck 7 before GetCurrentDeck, so the test deck is always that deck;
            // Load can be called again to refresh it.
            DeckManager.SetEditDeckNo(7);
            testCardDeck = DeckManager.GetCurrentDeck();
            myCardNumText.text = testCardDeck.Count.ToString();

            createNow.SetActive(false);
        }

        private void OnEnable()
        {

        }

        private void OnDisable()
        {


        }

        public void OnClickTitle()
        {
            SceneChangeManager.SceneChange(SceneID.TestCardListCreate, SceneID.TermsOfService);
        }

        /// <summary>
        /// Both card list buttons open the same scene.
        /// </summary>
        public void OnClickTestCardList1()
        {
            SceneChangeManager.SceneChange(SceneID.TestCardListCreate, SceneID.TestCardList);

        }

        public void OnClickTestCardList2()
        {
            SceneChangeManager.SceneChange(SceneID.TestCardListCreate, SceneID.TestCardList);

        }

        private void OnClickClose()
        {

        }
    }
}
