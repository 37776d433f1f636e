/*
 * Sets a combo medal's edge and emblem sprites and its alpha. The alpha goes through the
 * CanvasGroup on its own object, which is read in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sentai
{
	public class ComboMedal : CustomMonoBehaviour
	{
		[SerializeField] Image medalEdge;
		[SerializeField] Image medalEmblem;

		[SerializeField] Sprite[] medalEdgeSprites;
		[SerializeField] Sprite[] medalEmblemSprites;

		CanvasGroup group;

		void Awake()
		{
			group = GetComponent<CanvasGroup>();
		}

		public void SetAlpha(float alpha)
		{
			group.alpha = alpha;
		}

		public void SetEdgeColor(MedalEdgeColor color)
		{
			// The enum's integer value is the array index, so medalEdgeSprites must be ordered
			// like MedalEdgeColor.
			Sprite edgeSprite = medalEdgeSprites[(int)color];

			medalEdge.sprite = edgeSprite;
		}

		public void SetEmblem(int sentaiId)
		{
			Sprite sprite = null;
			// Six ids map to indices 0 to 5; for example, sentaiId 20 uses index 2. Any other id
			// falls back to index 0, the same sprite as id 2.
			switch (sentaiId)
			{
				case 2:
					sprite = medalEmblemSprites[0];
					break;
				case 7:
					sprite = medalEmblemSprites[1];
					break;
				case 20:
					sprite = medalEmblemSprites[2];
					break;
				case 21:
					sprite = medalEmblemSprites[3];
					break;
				case 34:
					sprite = medalEmblemSprites[4];
					break;
				case 38:
					sprite = medalEmblemSprites[5];
					break;
				default:
					sprite = medalEmblemSprites[0];
					break;
			}
			medalEmblem.sprite = sprite;
		}
	}
}
