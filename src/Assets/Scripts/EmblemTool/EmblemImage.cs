/*
 * Shows a sentai emblem in a UI RawImage. The card overload looks up the card's character to get
 * its color and sentai ID. The other overload stores the ID and sets the texture from
 * SentaiLogoManager.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Sentai
{
    public class EmblemImage : CustomMonoBehaviour
    {
        private int sentaiId;
        public int SentaiId { get { return sentaiId; } }

        [SerializeField]
        private RawImage emblemImage;

        public void SetEmblem(MCard card)
        {
            MCharacter characterData = MasterDataCharacter.GetCharacterData(card.chid);
            SetEmblem((Character.Color)characterData.color, characterData.sid);
        }

        public void SetEmblem(Character.Color baseColor, int sentaiId)
        {
			this.sentaiId = sentaiId;

            Texture texture = SentaiLogoManager.GetSentaiEmblemTexture(sentaiId);
            // If no texture is found, the previous emblem stays on screen.
            if (texture != null)
            {
                emblemImage.texture = texture;
            }
        }
    }
}
