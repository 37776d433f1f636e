/*
 * Shows a sentai emblem as a pooled 3D EmblemAccessor placed under this object. SetEmblem fetches
 * the accessor from CardModelManager on first use. On every call it reparents the accessor,
 * reapplies the draw mode, takes the base texture from the base material chosen by the color and
 * passes on color and emission. It sets the emblem texture when SentaiLogoManager has one. Despawn
 * returns the accessor to the pool.
 */
using UnityEngine;
using System;

namespace Sentai
{
    public class EmblemModel : CustomMonoBehaviour
    {
        [SerializeField]
        private UiModelBase.DrawMode drawMode = UiModelBase.DrawMode.Draw_UI;

        EmblemAccessor emblemModel;

        [NonSerialized]
        public Color color = new Color(1, 1, 1, 1);
        private Color colorCache = new Color(1, 1, 1, 1);
        [NonSerialized]
        public Color emission = new Color(0, 0, 0, 1);
        private Color emissionCache = new Color(0, 0, 0, 1);

        Character.Color baseColor;

        private int sentaiId;
        public int SentaiId { get { return sentaiId; } }

        public void SetEmblem(MCard card)
        {
            MCharacter characterData = MasterDataCharacter.GetCharacterData(card.chid);
            SetEmblem((Character.Color)characterData.color, characterData.sid);
        }

        public void SetEmblem(Character.Color baseColor, int sentaiId)
        {
            this.baseColor = baseColor;
            this.sentaiId = sentaiId;

            if (emblemModel == null)
            {
                emblemModel = CardModelManager.GetEmblemModel();
                emblemModel.transform.SetParent(transform, false);
                emblemModel.SetDrawMode(drawMode);
            }
            else
            {
                // Reparenting and resetting the draw mode on every call keep the accessor under
                // this object and in this object's draw mode.
                emblemModel.transform.SetParent(transform, false);
                emblemModel.SetDrawMode(drawMode);
            }

            emblemModel.SetEmblemBaseTexture(CardModelManager.GetEmblemBaseMaterial(baseColor).mainTexture);

            emblemModel.SetColor(color);
            emblemModel.SetEmission(emission);

            Texture texture = SentaiLogoManager.GetSentaiEmblemTexture(sentaiId);
            if (texture != null)
            {
                emblemModel.SetEmblemTexture(texture);
            }
        }

        public void Despawn()
        {
            if (emblemModel != null)
            {
                emblemModel.Despawn();
            }
            // Clearing the reference makes the next SetEmblem fetch a new accessor instead of
            // reusing the one just returned to the pool.
            emblemModel = null;
        }
        
    }
}
