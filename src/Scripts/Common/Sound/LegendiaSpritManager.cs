/*
 * Returns a sprite from an inspector-assigned array by id. It falls back to the entry at index 6
 * when id is past the end of the array or its slot is empty.
 */
using UnityEngine;

namespace Sentai
{
	public class LegendiaSpritManager : SingletonMonoBehaviour<LegendiaSpritManager>
	{
		[SerializeField]
		private Sprite[] legendiaSprites = null;

		public static Sprite GetSprite(int id)
		{
			Sprite sprite;
			if(id < Instance.legendiaSprites.Length)
			{
				if(Instance.legendiaSprites[id] != null)
				{
					sprite = Instance.legendiaSprites[id];
				}else{
					sprite = Instance.legendiaSprites[6];
					Debug.Log("指定の画像がありません");
				}
				
			}else{
				sprite = Instance.legendiaSprites[6];
				Debug.Log("指定の画像がありません");
			}
			
			return sprite;
		}
	}
}
