/*
 * Reads stage special effects from master data and decides which ones apply to a card or a sentai.
 * GetSpecialEffects keeps the effects of one stat type whose target list names the card directly,
 * the color of the card's character, or the character's sentai id. CheckSpecialEffectsFromSentai
 * only reports whether any sentai-targeted effect in the stage names the given id.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace Sentai
{
	public class SpecialEffectManager
	{
		private SpecialEffectManager() {}
		
		public static SpecialEffectManager Instance
		{
			get { return Singleton<SpecialEffectManager>.Instance; }
		}


		
		public static List<MSpecialEffect> GetSpecialEffects(string strCid, MStage stage, SpecialEffect.Type type)
		{
			
			List<MSpecialEffect> specialEffects = new List<MSpecialEffect>();
			
			List<MSpecialEffect> specialEffectDate = MasterDataSpecialEffect.GetStageSpecialEffectDataFromType(stage, (int)type);
			
			int count = specialEffectDate.Count;
			for(int i = 0; i < count; i++)
			{
				MSpecialEffect specialEffect = specialEffectDate[i];
				
				// Target values outside the three enum members match no case and are skipped.
				switch((SpecialEffect.Target)specialEffect.target)
				{
					case SpecialEffect.Target.CARD: // カード指定
						// targetIds is a comma-separated list matched by exact string with no
						// trimming. For example, "1, 2" splits into "1" and " 2", so card "2"
						// would not match.
						string[] cards = specialEffect.targetIds.Split(',');
						if(cards.Contains(strCid))
						{
							specialEffects.Add(specialEffect);
						}
					break;
					// 属性指定
					case SpecialEffect.Target.COLOR:
						
						// For color targets, the card's character is looked up and its color is
						// compared in string form.
						MCard cardData1 = MasterDataCard.GetCardData(strCid);
						MCharacter characterData1 = MasterDataCharacter.GetCharacterData(cardData1.chid);
						string[] colors = specialEffect.targetIds.Split(',');
						if(colors.Contains(characterData1.color.ToString()))
						{
							specialEffects.Add(specialEffect);
						}
					break;
					
					case SpecialEffect.Target.SENTAI: // 戦隊指定
						
						MCard cardData2 = MasterDataCard.GetCardData(strCid);
						MCharacter characterData2 = MasterDataCharacter.GetCharacterData(cardData2.chid);
						string[] sentais = specialEffect.targetIds.Split(',');
						if(sentais.Contains(characterData2.sid.ToString()))
						{
							specialEffects.Add(specialEffect);
						}
					break;
				}
			}
			
			return specialEffects;
		}
		
		
		
		public static bool CheckSpecialEffectsFromSentai(int sid, MStage stage)
		{
			List<MSpecialEffect> specialEffects = new List<MSpecialEffect>();
			
			List<MSpecialEffect> specialEffectDate = MasterDataSpecialEffect.GetStageSpecialEffectData(stage);
			
			int count = specialEffectDate.Count;
			for(int i = 0; i < count; i++)
			{
				MSpecialEffect specialEffect = specialEffectDate[i];
				SpecialEffect.Target specialEffectType = (SpecialEffect.Target)specialEffect.target;
				
				switch(specialEffectType)
				{
				    // Only sentai targets are considered here; other target kinds fall through.
				    case SpecialEffect.Target.SENTAI: // 戦隊指定
					string[] sentais = specialEffect.targetIds.Split(',');

                        if (sentais.Contains(sid.ToString()))
                        {
                            specialEffects.Add(specialEffect);
                        }
                        break;
				}

			}
			
			return 0 < specialEffects.Count;
		}
		
		private static int Compare(MSpecialEffect x, MSpecialEffect y)
		{
			// Orders by spFlag descending, then by spId ascending. For example, spFlag 1 sorts
			// before spFlag 0 because y minus x is 0 - 1 = -1.
			if(x.spFlag != y.spFlag)
			{
				return y.spFlag - x.spFlag;
			}
			
			return x.spId - y.spId;
		}
	}
}
