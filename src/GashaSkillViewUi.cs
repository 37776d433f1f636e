/*
 * Lists a card's skills in a scroll view. GashaSkillViewUi looks up the card's four bsid and two
 * ssid skills and clones a row template for each skill it finds. It passes the slot index to
 * GashaSkillVewDataUi, which uses that index to pick the matching attribute for the skill name.
 */
using Sentai;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Sentai
{
    public class GashaSkillVewDataUi : CustomMonoBehaviour
    {
        [SerializeField] private Text nameText;
        [SerializeField] private Text chargeTimeText;
        [SerializeField] private Text descriptionText;
        [SerializeField] private Text emblemCountText;

        private UserCardDto selectCard;
        private MSkill skillData;
        private int skillIndex;

        public UserCardDto SelectCard { get { return selectCard; } }
        public MSkill SkillData { get { return skillData; } }
        public int SkillIndex { get { return skillIndex; } }

        public void Initialize(UserCardDto card, MSkill skill, int index)
        {
            this.selectCard = card;
            this.skillData = skill;
            this.skillIndex = index;
            // Slot order matches the skill array in GashaSkillViewUi: indexes 0–3 take
            // bswAttribute1–4 and indexes 4–5 take sswAttribute1–2. Any other index throws.
            int[] attributeIndex = new int[] {
                card.mCard.bswAttribute1,
                card.mCard.bswAttribute2,
                card.mCard.bswAttribute3,
                card.mCard.bswAttribute4,
                card.mCard.sswAttribute1,
                card.mCard.sswAttribute2
            };

            this.nameText.text = this.skillData.name + Weapon.getAttributeName((Weapon.Attribute)attributeIndex[index], "【", "】");
            this.descriptionText.text = this.skillData.description;

            if (this.chargeTimeText != null)
            {
                // Pads to at least two digits: ct 5 shows "05" and 12 stays "12".
                this.chargeTimeText.text = skill.ct.ToString().PadLeft(2, '0');
            }
        }
    }

    public class GashaSkillViewUi : CustomMonoBehaviour
    {
        [SerializeField] private GameObject dispArea;
        [SerializeField] private GameObject chargeTimePrefab;
        [SerializeField] private GameObject emblemPrefab;
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private MSkill[] skill;

        private UserCardDto selectCard;
        private List<GameObject> addSkillInfo = new List<GameObject>();
        

        public void Initialize (UserCardDto card)
        {
            this.selectCard = card;

            // The templates are hidden so only the clones created below appear in the list.
            this.chargeTimePrefab.SetActive(false);
            this.emblemPrefab.SetActive(false);

            this.skill = new MSkill[] {
                MasterDataSkill.GetSKillData(card.mCard.bsid1),
                MasterDataSkill.GetSKillData(card.mCard.bsid2),
                MasterDataSkill.GetSKillData(card.mCard.bsid3),
                MasterDataSkill.GetSKillData(card.mCard.bsid4),
                MasterDataSkill.GetSKillData(card.mCard.ssid1),
                MasterDataSkill.GetSKillData(card.mCard.ssid2)
            };

            // Destroys the rows built for a previous card before building new ones.
            for(int addListIndex = 0; addListIndex < addSkillInfo.Count; addListIndex++)
            {
                Destroy(addSkillInfo[addListIndex]);
            }

            for (int i = 0; i < skill.Length; i++)
            {
                // Empty skill slots get no row, but i is still passed so each row picks the
                // attribute of its own slot; for example, a skill in ssid1 gets index 4.
                if (skill[i] != null)
                {
                    GameObject newSkin = Instantiate(this.chargeTimePrefab);
                    
                    newSkin.transform.SetParent(this.dispArea.transform);
                    // Resets the scale after reparenting under the display area.
                    newSkin.transform.localScale = Vector3.one;
                    // The clone copies the template's inactive state, so it is activated here.
                    newSkin.SetActive(true);
                    GashaSkillVewDataUi skinInfo = newSkin.GetComponent<GashaSkillVewDataUi>();
                    skinInfo.Initialize(card, skill[i], i);

                    addSkillInfo.Add(newSkin);
                }
            }
            InitScroll();
        }

        public void InitScroll()
        {
            // 1.0 is the top of the vertical scroll range.
            this.scrollRect.verticalNormalizedPosition = 1.0f;
        }
    }
}
