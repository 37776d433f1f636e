/*
 * Fills the card name, first skill name and skill description of a battle card's detail view, and
 * lights at most one of four flick-direction highlights.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
    /// <summary>
    /// 詳細カードの周りに出すスキル説明と、フリック方向の光
    /// </summary>
    public class CardDescriptionControl : MonoBehaviour
    {
        [SerializeField]
        private Text cardName;

        [SerializeField]
        private Text skillName;

        [SerializeField]
        private Text skillDescription;

        [SerializeField]
        private GameObject flashUp;

        [SerializeField]
        private GameObject flashRight;

        [SerializeField]
        private GameObject flashDown;

        [SerializeField]
        private GameObject flashLeft;

        public void Init(BattleCard card)
        {
            cardName.text = card.card.mCard.name;
            // Uses the card's ssid1 skill; if that skill is missing, both skill texts are blanked.
            MSkill skill = MasterDataSkill.GetSKillData(card.card.mCard.ssid1);
            skillName.text = (skill != null) ? skill.name : string.Empty;
            skillDescription.text = (skill != null) ? skill.description : string.Empty;
            FlickFlashStop();
        }

        public void FlickFlashPlay(FlickDirection dir)
        {
            // Each highlight is set on or off, so Neutral (used by FlickFlashStop) turns all four
            // off and a new direction replaces the old one.
            flashUp.SetActive(dir == FlickDirection.Up);
            flashRight.SetActive(dir == FlickDirection.Right);
            flashDown.SetActive(dir == FlickDirection.Down);
            flashLeft.SetActive(dir == FlickDirection.Left);
        }

        public void FlickFlashStop()
        {
            FlickFlashPlay(FlickDirection.Neutral);
        }
    }
}
