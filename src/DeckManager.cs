/*
 * Holds the player's owned cards, legendia and decks in one shared instance, fills them from
 * server responses and joins each entry with its master data. Load methods add requests to a
 * RequestQueuePack with callbacks (CardsUpdate, LgdsUpdate, AllDeckUpdate) that replace the shared
 * lists and then resolve each deck's comma-separated card and legendia ids into the owned DTOs.
 * Because of that, the card and legendia lists must be loaded before decks are resolved. Change
 * methods send one change request, queue a re-fetch of the affected deck or cards, and start the
 * pack with the caller's completion action. Query helpers use SceneChangeManager.CurrentDeckIndex
 * as the current deck key, and most of them return copied lists so callers can sort or filter
 * without reordering stored state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;


namespace Sentai
{
	public class DeckManager
	{
		/// <summary>
		/// Decks keyed by tUserDeck.deckId. AllDeckUpdate replaces the whole dictionary,
		/// AddDeckUpdate adds entries to it, and SetDeckData adds or overwrites single entries.
		/// </summary>
		private Dictionary<int, UserDeckDto> decks;
		/// <summary>
		/// Owned cards with master data attached. This is null until CardsUpdate or
		/// CardsAndDeckUpdate runs, and DeckCardUpdate searches it to resolve deck card ids.
		/// </summary>
		private List<UserCardDto> cards;
		/// <summary>
		/// Owned legendia with master data attached. This is null until LgdsUpdate runs, and
		/// DeckCardUpdate searches it by owned id.
		/// </summary>
		private List<UserLgdDto> lgds;
		/// <summary>
		/// Filled in the order decks arrive in AllDeckUpdate and AddDeckUpdate. SetDeckData does
		/// not touch it, so it can differ from the dictionary's keys.
		/// </summary>
		private List<int> deckKeys; //キー値を入れておいたListオブジェクト。

		/// <summary>
		/// Result of the most recent AddDeckUpdate call, overwritten on each call and read through
		/// NewDackDto.
		/// </summary>
		private NewDeckDto newDackDto;
		

		/// <summary>
		/// The constructor is private, so callers reach the single shared object only through
		/// Instance.
		/// </summary>
		private DeckManager() {
		}

		/// <summary>
		/// Every static member reads and writes the fields of this one object.
		/// </summary>
		public static DeckManager Instance {
			get {
				return Singleton<DeckManager>.Instance;
			}
		}

		//デッキ用のカード更新
		public static void DeckCardUpdate(UserDeckDto deck)
		{
			// Master rows are looked up from the deck's current level, so a deck with deckId 4 at
			// level 3 gets the level-up row for (4, 3).
			deck.mDeck = MasterDataDeck.GetDeckData(deck.tUserDeck.deckId);
			deck.mDeckLevelUp = MasterDataDeckLevelUp.GetDeckLevelUpData(deck.tUserDeck.deckId, deck.tUserDeck.level);
			
			// Rebuilt from the id string on each call, so it always reflects the latest
			// Instance.cards objects.
			deck.listUserCardDto = new List<UserCardDto>();
			// For example, "12,40,7" becomes [12, 40, 7]. int.Parse throws on an empty piece, so
			// this expects at least one card id.
			int[] cardIds = Array.ConvertAll(deck.tUserDeck.cardIds.Split(','), s => int.Parse(s));
			int length = cardIds.Length;
			for(int i=0; i<length; ++i)
			{
				
				// Find runs immediately, so the delegate sees the current i. An id with no owned
				// card adds null, which keeps one entry per id in cardIds order.
				deck.listUserCardDto.Add(Instance.cards.Find(delegate (UserCardDto x) {
					return x.tUserCard.id == cardIds[i];
					}));
			}
			
			deck.listUserLgdDto = new List<UserLgdDto>();
			// An empty legendiaIds string leaves the list empty instead of reaching int.Parse.
			if(deck.tUserDeck.legendiaIds != String.Empty)
			{
				
				int[] lgdIds = Array.ConvertAll(deck.tUserDeck.legendiaIds.Split(','), s => int.Parse(s));
				length = lgdIds.Length;
				for(int i=0; i<length; ++i)
				{
				
					// This matches on the owned instance id (tUserLegendia.id), not on the master
					// lgdId.
					deck.listUserLgdDto.Add(Instance.lgds.Find(delegate (UserLgdDto x) {
						return x.tUserLegendia.id == lgdIds[i];
						}));
				}
			}
		}
		
		//カードマスターデータが入ってないだけなので更新
		public static void UpdateUserCardDto(List<UserCardDto> cards)
		{
			// Fills master data in place for each card. The list itself is not replaced.
			int length = cards.Count;
			for(int i=0; i<length; ++i)
			{
				UpdateUserCardDto(cards[i]);
			}
		}
		
		public static void UpdateUserCardDto(UserCardDto card)
		{
			// The lookups form a chain: card, then character from mCard.chid, then sentai from
			// mCharacter.sid. Each later step runs only when the earlier field is non-null.
			if(card == null) return;
			card.mCard = (MCard)MasterDataCard.GetCardData(card.tUserCard.cid);
			
			if(card.mCard != null)
			{
				card.mCharacter = (MCharacter)MasterDataCharacter.GetCharacterData(card.mCard.chid);
			}
			
			if(card.mCharacter != null)
			{
				card.mSentai = (MSentai)MasterDataSentai.GetSentaiData(card.mCharacter.sid);
			}
			
			// This lookup uses vgId on the DTO rather than a tUserCard field, and it runs
			// regardless of whether the card lookup succeeded.
			card.mVGadget = MasterDataVGadget.GetVGadgetData(card.vgId);
		}
		
		//レジェンダイヤデータが入ってないだけなので更新
		public static void UpdateUserLgdDto(List<UserLgdDto> lgds)
		{
			int length = lgds.Count;
			for(int i=0; i<length; ++i)
			{
				UpdateUserLgdDto(lgds[i]);
			}
		}
		
		public static void UpdateUserLgdDto(UserLgdDto lgd)
		{
			// The master row is keyed by lgdId, the master id, while decks refer to legendia by
			// the owned tUserLegendia.id.
			lgd.mLegendia = MasterDataLegendia.GetLegendiaData(lgd.tUserLegendia.lgdId);
		}
		
		/// <summary>
		/// 全カード読込
		/// </summary>
		/// <param name="pack">Pack.</param>
		public static void LoadCards(RequestQueuePack pack)
		{
			// Only queues the request; the caller starts the pack. The callback also re-resolves
			// every loaded deck against the new cards.
			ShowUserHavingCardDto requestDto = new ShowUserHavingCardDto();
			
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, CardsAndDeckUpdate);
		}
		
		/// <summary>
		/// Same as CardsUpdate, but afterwards it runs DeckCardUpdate on each stored deck so deck
		/// card lists point at the new card objects. It expects decks to already be loaded.
		/// </summary>
		private static void CardsAndDeckUpdate(DeckForm deckForm)
		{
			Instance.cards = deckForm.listUserCardDto;
			
			if(Instance.cards == null)
			{
				Instance.cards = new List<UserCardDto>();
			}
			
			UpdateUserCardDto(Instance.cards);
			foreach(UserDeckDto deck in Instance.decks.Values)
				{
				DeckCardUpdate(deck);
			}
		}
		
		/// <summary>
		/// 全レジェンダイヤ読込
		/// </summary>
		/// <param name="pack">Pack.</param>
		public static void LoadLgds(RequestQueuePack pack)
		{
			// Only queues the request. Decks are not re-resolved, so their legendia lists keep the
			// old objects until the next deck load.
			ShowUserHavingLegendiaDto requestDto = new ShowUserHavingLegendiaDto();
			
			Api.AddReqeustQueueData<DeckForm>(pack, requestDto, LgdsUpdate);
		}

		public static void LoadDecks(Action CompleteUpdate)
		{
			// Creates its own pack carrying the completion action, queues the three load requests
			// and starts it.
			RequestQueuePack trashPack = Api.CreateReqeustQueuePack(CompleteUpdate);
			LoadDecks(trashPack);
			Api.StartReqeustQueuePack(trashPack);
		}

		public static void LoadDecks(RequestQueuePack pack)
		{
			//カード情報取得
			ShowUserHavingCardDto reqCards = new ShowUserHavingCardDto();
			// Cards and legendia are queued before the deck list because AllDeckUpdate resolves
			// deck ids by searching Instance.cards and Instance.lgds.
			Api.AddReqeustQueueData<DeckForm>(pack,reqCards, CardsUpdate);
			
			//レジェンダイヤ情報取得
			ShowUserHavingLegendiaDto reqLgds = new ShowUserHavingLegendiaDto();
			Api.AddReqeustQueueData<DeckForm>(pack, reqLgds, LgdsUpdate);
			
			// 全デッキの情報を取得
			ShowHavingUserDeckDto requestDto = new ShowHavingUserDeckDto();
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, AllDeckUpdate);
		}
		
		public static void CardsUpdate(DeckForm deckForm)
		{
			// A null list from the response becomes an empty list, so later Count and Find calls
			// on Instance.cards have a list to work on.
			Instance.cards = deckForm.listUserCardDto;
			
			if(Instance.cards == null)
			{
				Instance.cards = new List<UserCardDto>();
			}
			
			UpdateUserCardDto(Instance.cards);
		}
		
		public static void LgdsUpdate(DeckForm deckForm)
		{
			// With a null response list this stores an empty list and returns early, skipping the
			// master data fill.
			Instance.lgds = deckForm.listUserLegendiaDto;
			
			if(deckForm.listUserLegendiaDto == null)
			{
				Instance.lgds = new List<UserLgdDto>();
				return;
			}
			
			UpdateUserLgdDto(Instance.lgds);
		}
		//全デッキ読込
		public static void AllDeckUpdate(DeckForm deckForm)
		{
						
			//デッキマスターデータを生成。
			MsgPackData<MasterDataDeck, MDeck>.CreateInstance(EMasterIndex.DECK);
						
			// Deck master data is created just before this, so the GetDeckData calls inside
			// DeckCardUpdate below can find their rows. A null response list is treated as no
			// decks.
			if(deckForm.listUserDeckDto == null)
			{
				deckForm.listUserDeckDto = new List<UserDeckDto>();
			}
			
			// Fresh containers on every call, so decks missing from this response disappear. A
			// deckId repeated in the response makes Dictionary.Add throw.
			Instance.decks = new Dictionary<int, UserDeckDto>();
			Instance.deckKeys = new List<int>();
			
			for(int i=0; i < deckForm.listUserDeckDto.Count; i++)
			{
				Instance.decks.Add(deckForm.listUserDeckDto[i].tUserDeck.deckId, deckForm.listUserDeckDto[i]);
				Instance.deckKeys.Add(deckForm.listUserDeckDto[i].tUserDeck.deckId);
				
				DeckCardUpdate(deckForm.listUserDeckDto[i]);
			}
			
			// With decks present, the current key is kept only if it still names a loaded deck.
			// For example, current key 3 with decks [1, 2] switches to 1. With no decks, the key
			// is set to 1.
			if(deckForm.listUserDeckDto.Count > 0)
			{
				//編集中のデッキが現在もっている中に無いならば最初のデッキに戻す
				if(GetDeck(SceneChangeManager.CurrentDeckIndex) == null)
				{
					//最初のデッキを選択する
					SceneChangeManager.CurrentDeckIndex = deckForm.listUserDeckDto[0].tUserDeck.deckId;
				}

			}
			else
			{
				SceneChangeManager.CurrentDeckIndex = 1;
			}

			// Runs after decks and the current key are settled.
			PartyManager.Initialize();
		}
		
		//デッキ更新
		private static void DeckUpdate(DeckForm deckForm)
		{
			// Unlike AllDeckUpdate, this upserts through SetDeckData without touching deckKeys. It
			// expects listUserDeckDto to be non-null.
			for(int i=0; i < deckForm.listUserDeckDto.Count; i++)
			{
				SetDeckData(deckForm.listUserDeckDto[i].tUserDeck.deckId, deckForm.listUserDeckDto[i]);
				DeckCardUpdate(deckForm.listUserDeckDto[i]);
			}
			
			Debug.Log("デッキ情報を更新");
		}
		public static void SetCard(UserCardDto addCard, UserCardDto removeCard, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			
			//カードをデッキに入れる
			ChangeDeckCardDto request = new ChangeDeckCardDto();
			// addCard takes precedence when both are given; when addCard is null, removeCard must
			// be non-null. changeFlag 1 means add and 2 means remove.
			request.changeCardId = addCard != null ? addCard.tUserCard.id : removeCard.tUserCard.id;
			request.changeFlag = addCard != null ? 1 : 2;
			// The request targets whichever deck key SceneChangeManager currently holds.
			request.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,request, CardUpdate); //DeckがSetメソッドで取得できないので再取得。ここだけ
			
			// 現在のデッキの情報を取得
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			requestDto.deckId = SceneChangeManager.CurrentDeckIndex;
			// DeckUpdate on this re-fetch is what rewrites the stored deck, because the change
			// request's callback CardUpdate only logs.
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, DeckUpdate);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void LoadUpgradeBadge(UserCardDto card, Action complete, Action<StrengthForm> updateBadge)
		{
			// The pack carries complete. The badge response goes only to the caller's updateBadge
			// and is not stored here.
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			// プレイヤー情報をサーバーから取得
			PlayerManager.LoadUserInfo(pack);

			// 強化アイテム情報をサーバーから取得
			PlayerManager.LoadUserItem(pack);
			
			ShowBadgeDto requestDto1 = new ShowBadgeDto();
			requestDto1.cid = card.tUserCard.cid;
			// The badge request is keyed by the master card id (cid), not the owned id.
			Api.AddReqeustQueueData<StrengthForm>(pack,requestDto1, updateBadge);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void LoadAwakinItem(UserCardDto card, Action complete, Action<StrengthForm> updateAwaken)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			ShowAwakenItemDto requestDto1 = new ShowAwakenItemDto();
			requestDto1.cid = card.tUserCard.cid;
			// The awaken item request is keyed by the master cid, and its response goes only to
			// updateAwaken.
			Api.AddReqeustQueueData<StrengthForm>(pack,requestDto1, updateAwaken);
			
			// 強化アイテム情報をサーバーから取得
			PlayerManager.LoadUserItem(pack);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void UpgradeCard(UserCardDto addCard, List<NeedItemDto> deedItemList, int nextLevel, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			//カードをレベルアップする
			StrengthenCardDto request = new StrengthenCardDto();
			request.cardId = addCard.tUserCard.id;
			// The need-item list is sent as given. StrengthCardUpdate then receives the
			// strengthened card.
			request.listNeedItemDto = deedItemList;

			Api.AddReqeustQueueData<StrengthForm>(pack,request, StrengthCardUpdate);
			
			// カード情報をサーバーから取得
			LoadDecks(pack);
			
			// プレイヤー情報をサーバーから取得
			PlayerManager.LoadUserInfo(pack);

			// 強化アイテム情報をサーバーから取得
			PlayerManager.LoadUserItem(pack);
			// The tutorial step is queued only while step 9 is done, step 10 is not, and the new
			// level is 2 or more. With flags {9} and nextLevel 2 it is queued; with nextLevel 1 it
			// is not.
			if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit9) &&
			    !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit10) &&
			    nextLevel >= 2)
			{
				TutorialManager.TutorialStartCardLevelupEnd(pack);
			}
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void AwakeningCard(UserCardDto addCard, List<NeedItemDto> deedItemList, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			//カードを覚醒する
			AwakenCardDto request = new AwakenCardDto();
			request.cardId = addCard.tUserCard.id;
			request.listNeedItemDto = deedItemList;

	 		// Only cards are reloaded here, through CardsUpdate. Decks are not re-resolved, so
	 		// their card lists keep the previous objects until the next deck load.
	 		Api.AddReqeustQueueData<StrengthForm>(pack,request, StrengthCardUpdate);
			
			//各カードの再読込
			ShowUserHavingCardDto reqCards = new ShowUserHavingCardDto();
			Api.AddReqeustQueueData<DeckForm>(pack,reqCards, CardsUpdate);

			// プレイヤー情報をサーバーから取得
			PlayerManager.LoadUserInfo(pack);

			// 強化アイテム情報をサーバーから取得
			PlayerManager.LoadUserItem(pack);

			Api.StartReqeustQueuePack(pack);
			
		}
		
		public static void UpgradeSkill(UserCardDto addCard, string skillColumnName, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			//スキルをレベルアップする
			SkillLevelUpDto request = new SkillLevelUpDto();
			request.cardId = addCard.tUserCard.id;
			// skillColumnName is passed through as given.
			request.skillColumnName = skillColumnName;

			
			Api.AddReqeustQueueData<StrengthForm>(pack,request, StrengthCardUpdate);
			
			// カード情報をサーバーから取得
			LoadDecks(pack);
			
			// プレイヤー情報をサーバーから取得
			PlayerManager.LoadUserInfo(pack);

			// 強化アイテム情報をサーバーから取得
			PlayerManager.LoadUserItem(pack);

			// Vスター情報をサーバーから取得
			PlayerManager.LoadUserVStar(pack);

			Api.StartReqeustQueuePack(pack);

		}
		
		public static void RequestFavorite(UserCardDto card, Action complete, Action<DeckForm> updageFavorite)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			//お気に入りを登録する
			RegistFavoriteCardDto request = new RegistFavoriteCardDto();
			request.id = card.tUserCard.id;
			// Sends whatever favoriteFlag the card currently holds. The response goes only to the
			// caller's updageFavorite.
			request.favoriteFlag = card.tUserCard.favoriteFlag;
			Api.AddReqeustQueueData<DeckForm>(pack,request, updageFavorite);
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void StrengthCardUpdate(StrengthForm strengthForm)
		{
			// Works on a copy from GetAllUserCard. The matching card is found by owned id, first
			// match only.
			List<UserCardDto> cards = GetAllUserCard();
			
			if(strengthForm.afterUserCardDto != null)
			{
				for(int i=0; i < cards.Count; i++)
				{
					if(cards[i].tUserCard.id == strengthForm.afterUserCardDto.tUserCard.id)
					{
						// Master fields are carried over from the stored card with the same id
						// instead of being looked up again.
						strengthForm.afterUserCardDto.mCard = cards[i].mCard;
						strengthForm.afterUserCardDto.mCharacter = cards[i].mCharacter;
						strengthForm.afterUserCardDto.mSentai = cards[i].mSentai;
						strengthForm.afterUserCardDto.mVGadget = cards[i].mVGadget;
						
						cards[i] = strengthForm.afterUserCardDto;
						break;
					}
				}
			}
		}
		
		public static void AddDeck(int deckId, Action complete, int addDeckId=0)
		{
			// An addDeckId of 0 or less registers one deck; a positive value registers a second
			// deck in the same pack.
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);

			//デッキを追加する
			RegistUserDeckDto request = new RegistUserDeckDto();
			request.deckId = deckId;
			Api.AddReqeustQueueData<DeckForm>(pack,request, AddDeckUpdate);
			
			if(0 < addDeckId)
			{
				RegistUserDeckDto request2 = new RegistUserDeckDto();
				request2.deckId = addDeckId;
				Api.AddReqeustQueueData<DeckForm>(pack,request2, AddDeckUpdate);
			}
			
			//各カードの再読込
			ShowUserHavingCardDto reqCards = new ShowUserHavingCardDto();
			// Cards and legendia are reloaded because registering a deck can grant new ones, which
			// AddDeckUpdate passes to PartyManager.
			Api.AddReqeustQueueData<DeckForm>(pack,reqCards, CardsUpdate);
			
			//各レジェンダイヤの再読込
			ShowUserHavingLegendiaDto reqLgds = new ShowUserHavingLegendiaDto();
			Api.AddReqeustQueueData<DeckForm>(pack,reqLgds, LgdsUpdate);
			
			// 現在のデッキの情報を取得
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			// Only deckId is re-fetched, not addDeckId.
			requestDto.deckId = deckId;
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, DeckUpdate);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static NewDeckDto NewDackDto {
			get {
				// Holds the NewDeckDto stored by the most recent AddDeckUpdate call.
				return Instance.newDackDto;
			}
		}
		
		private static void AddDeckUpdate(DeckForm deckForm)
		{
			// Stored even when null, so NewDackDto always reflects the last response.
			Instance.newDackDto = deckForm.newDeckDto;
			
			if(Instance.newDackDto != null)
			{
				// A false newDeckFlag means the deck was already registered, which is only logged.
				if(Instance.newDackDto.newDeckFlag)
				{
					
					if(Instance.newDackDto.listUserCardDto != null)
					{
						for(int i=0; i < Instance.newDackDto.listUserCardDto.Count; i++)
						{
							
							// Each newly granted card is added to PartyManager's recently obtained
							// list.
							PartyManager.AddRecentlyCardList(Instance.newDackDto.listUserCardDto[i]);
						}
					}
					else
					{
						Debug.Log("追加されたカード無し");
					}
						
					if(Instance.newDackDto.listUserLgdDto != null)
					{
						
					}
					else
					{
						Debug.Log("追加されたレジェンダイヤ無し");
					}
					
					// The deck is added to decks and deckKeys with master data filled, but its
					// card and legendia lists are not resolved here. Dictionary.Add throws if the
					// key is already present.
					if(Instance.newDackDto.userDeckDto != null)
					{
						int key = Instance.newDackDto.userDeckDto.tUserDeck.deckId;
						Instance.newDackDto.userDeckDto.mDeck = MasterDataDeck.GetDeckData(key);
						Instance.newDackDto.userDeckDto.mDeckLevelUp = MasterDataDeckLevelUp.GetDeckLevelUpData(key, Instance.newDackDto.userDeckDto.tUserDeck.level);
						Instance.decks.Add(key, Instance.newDackDto.userDeckDto);
						Instance.deckKeys.Add(key);
					}
					else
					{
						Debug.LogWarning("追加されたデッキ情報無し");
						
						//デッキ情報を持ってない場合無いので入力。
						if(deckForm.registUserDeckDto != null)
						{
							// When the response has no deck DTO, a level-1 deck is built from the
							// registration id. For example, deckId 5 gives TUserDeck {5, level 1}
							// and the level-up row for (5, 1).
							int key2 = deckForm.registUserDeckDto.deckId;
							Instance.newDackDto.userDeckDto = new UserDeckDto { tUserDeck = new TUserDeck { deckId = key2, level = 1 } };
							Instance.newDackDto.userDeckDto.mDeck = MasterDataDeck.GetDeckData(key2);
							Instance.newDackDto.userDeckDto.mDeckLevelUp = MasterDataDeckLevelUp.GetDeckLevelUpData(key2, Instance.newDackDto.userDeckDto.tUserDeck.level);
							Instance.decks.Add(key2, Instance.newDackDto.userDeckDto);
							Instance.deckKeys.Add(key2);
						}
					}
				}
				else
				{
					Debug.Log("既に追加されたデッキ");
				}
			}
			else
			{
				Debug.LogError("追加されたデッキ情報がFormに無い");
			}
		}
		
		public static void SetLegendia(UserLgdDto addLgd, UserLgdDto removeLgd, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			
			//レジェンダイヤをデッキに入れる
			ChangeDeckLgdDto request = new ChangeDeckLgdDto();
			// Same add and remove rule as SetCard: addLgd takes precedence, and flags are 1 for
			// add and 2 for remove.
			request.changeLgdId = addLgd != null ? addLgd.tUserLegendia.id : removeLgd.tUserLegendia.id;
			request.changeFlag = addLgd != null ? 1 : 2;
			request.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,request, CardUpdate); //DeckがSetメソッドで取得できないので再取得。ここだけ
			
			// 現在のデッキの情報を取得
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			requestDto.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, DeckUpdate);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void SetStarterCard(UserCardDto starterCard, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			
			//スタートカードを変更する
			ChangeStartCardDto request = new ChangeStartCardDto();
			// addId is the owned card id. The stored startCardId changes only when DeckUpdate
			// applies the re-fetched deck.
			request.addId = starterCard.tUserCard.id;
			request.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,request, CardUpdate);
			
			// 現在のデッキの情報を取得
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			requestDto.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack, requestDto, DeckUpdate);

			Api.StartReqeustQueuePack(pack);

		}
		
		public static void SetCardList(List<UserCardDto> addCards, List<UserCardDto> removeCards, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			
			//カードをデッキに入れる
			ChangeDeckCardsDto request = new ChangeDeckCardsDto();
			// Ids are sent as a long list.
			request.changeCardIds = new List<long>();
			request.deckId = SceneChangeManager.CurrentDeckIndex;
			
			// addCards takes precedence over removeCards; only one side is sent per request.
			if(addCards != null)
			{
				request.changeFlag = 1;
				
				int length = addCards.Count;
				for(int x=0; x<addCards.Count; x++)
				{
					request.changeCardIds.Add(addCards[x].tUserCard.id);
				}
			}
			else if(removeCards != null)
			{
				request.changeFlag = 2;
				
				int length = removeCards.Count;
				for(int x=0; x<length; x++)
				{
					request.changeCardIds.Add(removeCards[x].tUserCard.id);
				}
			}
			Api.AddReqeustQueueData<DeckForm>(pack,request, CardUpdate); //DeckがSetメソッドで取得できないので再取得。ここだけ
			
			// 現在のデッキの情報を取得
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			requestDto.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, DeckUpdate);
			
			Api.StartReqeustQueuePack(pack);
		}
		
		public static void SwapDeck(List<long> add, List<long> remove, Action complete)
		{
			RequestQueuePack pack = Api.CreateReqeustQueuePack(complete);
			
			//カードをデッキに入れる
			ExchangeDeckCardDto request = new ExchangeDeckCardDto();
			request.deckId = SceneChangeManager.CurrentDeckIndex;
			// Both id lists are sent together in one exchange request, as given.
			request.addIds = add;
			request.removeIds = remove;
			Api.AddReqeustQueueData<DeckForm>(pack,request, UpdateSetDeckCard); //DeckがSetメソッドで取得できないので再取得。ここだけ
			
			ShowUserDeckDto requestDto = new ShowUserDeckDto();
			requestDto.deckId = SceneChangeManager.CurrentDeckIndex;
			Api.AddReqeustQueueData<DeckForm>(pack,requestDto, DeckUpdate);
			// The tutorial end step is queued only while step 7 is done and step 8 is not.
			if (TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit7) &&
			    !TutorialManager.flags.Contains(TutorialManager.TutorialType.TutorialDeckEdit8))
			{
				TutorialManager.TutorialStartDeckEditEnd(pack);
			}
			Api.StartReqeustQueuePack(pack);
			
		}
		
		private static void UpdateSetDeckCard(DeckForm deckForm)
		{

		}
		
		public static void CardUpdate(DeckForm deckForm)
		{
			// Only logs. Stored deck state changes through DeckUpdate on the re-fetch that is
			// always queued after this callback.
			Debug.Log("CardUpdate:デッキ情報更新" );
		}
		
		public static void SetEditDeckNo(int key)
		{
			// The key is not checked against loaded decks. Readers such as GetDeck return null for
			// an unknown key.
			SceneChangeManager.CurrentDeckIndex = key;
		}
		
		public static int GetCurrentDeckKey()
		{
			return  SceneChangeManager.CurrentDeckIndex;
		}

		/// <summary>
		/// 編集しているデッキに入っているカードか
		/// </summary>
		/// <returns><c>true</c>, if card was ised, <c>false</c> otherwise.</returns>
		/// <param name="card">Card.</param>
		public static bool IsCard(UserCardDto card, int deckKey)
		{
			// Expects deckKey to name a loaded deck, because the list from GetDeck is searched
			// directly. Matching is by owned id, so two copies of the same master card are
			// distinct.
			List<UserCardDto> deck = GetDeck(deckKey);
			
			if(deck.Find(delegate(UserCardDto x) { return x.tUserCard.id == card.tUserCard.id;}) != null)
			{
				return true;
			}

			return false;
		}
		
		public static bool IsCard(UserCardDto card)
		{
			return IsCard(card, GetCurrentDeckKey());
		}
		
		public static bool IsCardAll(UserCardDto card)
		{
			// Tells whether the player owns this exact card instance, matched by owned id.
			List<UserCardDto> cards = GetAllUserCard();
			
			if(cards.Find(delegate(UserCardDto x) { return x.tUserCard.id == card.tUserCard.id; }) != null)
			{
				return true;
			}
			
			return false;
		}
		
		public static bool IsCard(UserCardDto card, List<UserCardDto> cards)
		{
			// Checks the given list instead of a stored deck, matching by owned id.
			if(cards.Find(delegate(UserCardDto x) { return x.tUserCard.id == card.tUserCard.id;}) != null)
			{
				return true;
			}
			
			return false;
		}
		
		public static bool IsLegendia(UserLgdDto card, List<UserLgdDto> cards)
		{
			// Matches by owned legendia id, not by the master lgdId.
			if(cards.Find(delegate(UserLgdDto x) { return x.tUserLegendia.id == card.tUserLegendia.id;}) != null)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// プレイヤーの保持している全カードを取得する。
		/// </summary>
		/// <returns>The all user card.</returns>
		public static List<UserCardDto> GetAllUserCard()
		{
			// A new list with the same DTO references, so sorting or removing from the result
			// leaves Instance.cards unchanged but edits to the DTOs are shared.
			return new List<UserCardDto>(Instance.cards);
		}
		
		public static List<UserCardDto> GetAllUserCard(int sentai_id)
		{
			List<UserCardDto> cards = GetAllUserCard();
			List<UserCardDto> sentaiCards = new List<UserCardDto>();
			for(int i=0; i < cards.Count; i++)
			{
				// Expects every card to have mSentai set. Unlike the legendia version below,
				// nothing here skips missing master data.
				if(cards[i].mSentai.sid == sentai_id)
				{
					sentaiCards.Add(cards[i]);
				}
			}
			
			return sentaiCards;
		}
		
		public static List<UserLgdDto> GetAllUserLegendia()
		{
			return new List<UserLgdDto>(Instance.lgds);
		}
		
		public static List<UserLgdDto> GetAllUserLegendia(int sentai_id)
		{
			List<UserLgdDto> lgds = GetAllUserLegendia();
			List<UserLgdDto> sentaiLgds = new List<UserLgdDto>();
			for(int i=0; i < lgds.Count; i++)
			{
				// Legendia without master data are skipped rather than compared.
				if(lgds[i].mLegendia != null && lgds[i].mLegendia.sid == sentai_id)
				{
					sentaiLgds.Add(lgds[i]);
				}
			}
			
			return sentaiLgds;
		}
		
		/// <summary>
		/// ユーザーが保持しているデッキの数を取得
		/// </summary>
		/// <returns>The user deck count.</returns>
		public static int GetUserDeckCount()
		{
			// Counts dictionary entries, so decks must already be loaded.
			return Instance.decks.Count;
		}
		
		public static UserLgdDto GetLegendia(long lgdId)
		{
			List<UserLgdDto> lgds = Instance.lgds;
			
			int length = lgds.Count;
			for(int i=0; i<length; ++i)
			{
				// Matches the master lgdId and returns the first owned copy.
				// GetUserLegendiaDataFromId matches the owned id instead.
				if(lgds[i].tUserLegendia.lgdId == lgdId)
				{
					return lgds[i];
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// キー値を指定して、デッキデータを返す。
		/// </summary>
		/// <returns>The deck data.</returns>
		/// <param name="key">Key.</param>
		public static UserDeckDto GetDeckData(int key)
		{
			// Returns null both before decks are loaded and for an unknown key.
			if(Instance.decks == null)
			{
				Debug.Log("デッキが読み込めていない");
				return null;
			}
			
			UserDeckDto card;
			if(Instance.decks.TryGetValue(key, out card))
			{
				return card;
			}
			else
			{
				return null;
			}
		}
		
		public static UserDeckDto GetCurrentDeckData()
		{
			return GetDeckData(SceneChangeManager.CurrentDeckIndex);
		}
		
		public static void SetDeckData(int key, UserDeckDto deck)
		{
			// The indexer adds or replaces. deckKeys is left unchanged, so a key that is new here
			// does not appear in GetDeckKeyList.
			Instance.decks[key] = deck;
		}
		
		public static List<int> GetDeckKeyList()
		{
			// Returns the stored list itself, so changes made by a caller affect later readers.
			return Instance.deckKeys;
		}
		
		/// <summary>
		/// キー値を指定して、デッキのスタートカードを返す。
		/// </summary>
		/// <returns>The start card.</returns>
		/// <param name="key">Key.</param>
		public static UserCardDto GetStartCard(int key)
		{
			List<UserCardDto> deck = GetDeck(key);
			
			if(deck == null)
			{
				return null;
			}
			
			// The deck is known to exist at this point. The start card is searched only among the
			// deck's own cards, so an id not in the deck gives null.
			long id = GetDeckData(key).tUserDeck.startCardId;
			return deck.Find(delegate (UserCardDto x) { return x.tUserCard.id == id;});
		}
		
		public static UserCardDto GetStartCard()
		{
			return GetStartCard(SceneChangeManager.CurrentDeckIndex);
		}
		
		public static long GetStartCardId(int key)
		{
			// No null check, so the key must name a loaded deck.
			return GetDeckData(key).tUserDeck.startCardId;
		}
		
		public static long GetStartCardId()
		{
			return GetStartCardId(SceneChangeManager.CurrentDeckIndex);
		}
		
		/// <summary>
		/// キー値を指定して、デッキカードリストを返す。
		/// </summary>
		/// <returns>The deck.</returns>
		/// <param name="key">Key.</param>
		public static List<UserCardDto> GetDeck(int key)
		{
			UserDeckDto deck = GetDeckData(key);
			
			if(deck == null)
			{
				return null;
			}
			
			// A copy, so callers such as GetSortList can sort it in place without reordering the
			// stored deck.
			return new List<UserCardDto>(deck.listUserCardDto);
		}
		
		public static List<UserCardDto> GetCurrentDeck()
		{
			return GetDeck(SceneChangeManager.CurrentDeckIndex);
		}
		
		/// <summary>
		/// キー値を指定して、デッキレジェンダイヤリストを返す。
		/// </summary>
		/// <returns>The deck dia.</returns>
		/// <param name="key">Key.</param>
		public static List<UserLgdDto> GetDeckDia(int key)
		{
			UserDeckDto deck = GetDeckData(key);
			
			if(deck == null)
			{
				return null;
			}
			
			// A copy of the deck's legendia list, built the same way as the card list above.
			return new List<UserLgdDto>(deck.listUserLgdDto);
		}
		
		public static List<UserLgdDto> GetCurrentDeckDia()
		{
			return GetDeckDia(SceneChangeManager.CurrentDeckIndex);
		}
		
		/// <summary>
		/// キー値を指定して、デッキの固定戦隊IDリストを返す。
		/// </summary>
		/// <returns>The deck fix sid.</returns>
		/// <param name="key">Key.</param>
		public static List<int> GetDeckFixSid(int key)
		{
			List<int> fixSid = new List<int>();
			UserDeckDto deck = GetDeckData(key);
			
			if(deck != null)
			{
				// Splitting on comma and brackets turns "[3,12]" into "", "3", "12", ""; the empty
				// pieces are skipped, giving [3, 12]. An unknown key gives an empty list.
				string[] split = deck.mDeck.fixSids.Split(',', '[', ']');
				int length = split.Length;
				for(int i=0; i < length; i++)
				{
					if(!String.IsNullOrEmpty(split[i]))
					{
						fixSid.Add(Int32.Parse(split[i]));
					}
				}
			}
			
			return fixSid;
		}
		
		public static List<int> GetCurrentDeckFixSid()
		{
			return GetDeckFixSid(SceneChangeManager.CurrentDeckIndex);
		}
		
		/// <summary>
		/// 全カードから、戦隊IDのカード数を取得
		/// </summary>
		/// <returns>The sentai count.</returns>
		/// <param name="sentaiId">Sentai identifier.</param>
		public static int GetSentaiCardCount(int sentaiId)
		{
			int count = 0;
			List<UserCardDto> cards = GetAllUserCard();
			for(int j=0; j<cards.Count;j++)
			{
				// Counts over all owned cards, not just a deck, and expects mSentai set on each
				// card.
				if(sentaiId == cards[j].mSentai.sid) { count++; }
			}
			
			return count;
		}
		
		public static int GetSentaiLegendiaCount(int sentaiId)
		{
			int count = 0;
			List<UserLgdDto> lgds = GetAllUserLegendia();
			for(int j=0; j<lgds.Count;j++)
			{
				// Unlike GetAllUserLegendia(int), this reads mLegendia without a null check.
				if(sentaiId == lgds[j].mLegendia.sid) { count++; }
			}
			
			return count;
		}
		
		/// <summary>
		/// 指定されたデッキから、戦隊IDが一致するカードを取得。
		/// </summary>
		/// <returns>The sentai card list.</returns>
		/// <param name="sentai_id">Sentai identifier.</param>
		public static List<UserCardDto> GetSentaiCardList(int sentai_id, int deckNo)
		{
			List<UserCardDto> deck = GetDeck(deckNo);
			List<UserCardDto> cards = new List<UserCardDto>();
			
			// Expects deckNo to name a loaded deck.
			for(int i=0; i < deck.Count; i++)
			{
				int sid = deck[i].mSentai.sid;
				if(sid == sentai_id)
				{
					cards.Add(deck[i]);
				}
			}
			
			return cards;
		}
		
		/// <summary>
		/// 編集しているデッキ内の、戦隊IDが一致するカードを取得。
		/// </summary>
		/// <returns>The sentai card list.</returns>
		/// <param name="sentai_id">Sentai identifier.</param>
		public static List<UserCardDto> GetSentaiCardList(int sentai_id)
		{
			return GetSentaiCardList(sentai_id, SceneChangeManager.CurrentDeckIndex);
		}
		
		public static void RemoveSentaiCardList(int sentai_id, int key, Action complete)
		{
			List<UserCardDto> sentaiCards = GetSentaiCardList(sentai_id, key);
	
			// SetCardList sends the removal for SceneChangeManager.CurrentDeckIndex; key only
			// chooses which deck's cards are collected.
			SetCardList(null,sentaiCards, complete);
		}
		
		public static void RemoveSentaiCardList(int sentai_id, Action complete)
		{
			RemoveSentaiCardList(sentai_id, SceneChangeManager.CurrentDeckIndex, complete);
		}
		
		/// <summary>
		/// 編集をしているデッキから、戦隊IDのリストを取得。デッキ編集に使う。
		/// </summary>
		/// <returns>The sentai list.</returns>
		public static List<int> GetSentaiList(int deckKey)
		{
			List<int> sentaiList = new List<int>();
			
			// Sorting a copy by sentai order and then keeping first-seen ids gives distinct sentai
			// in sorted order. For example, sids [5, 5, 2] give [5, 2]. An unknown key passes null
			// through GetSortList and returns null.
			List<UserCardDto> deck = GetSortList(GetDeck(deckKey), 0);
			if(deck == null)
			{
				return null;
			}
			
			for(int i=0; i < deck.Count; i++)
			{
				bool isAdd = true;
				int sid = deck[i].mSentai.sid;
				for(int j=0; j < sentaiList.Count; j++)
				{
					if(sid == sentaiList[j])
					{
						isAdd = false;
					}
				}
				
				if(isAdd)
				{
					sentaiList.Add(sid);
				}
			}
			
			
			return sentaiList;
		}
		
		public static List<int> GetSentaiList()
		{
			return GetSentaiList(SceneChangeManager.CurrentDeckIndex);
		}
		
		/// <summary>
		/// キャラクターIDが一致するデッキ内のカードをリストで取得
		/// </summary>
		/// <returns>The card list.</returns>
		public static List<UserCardDto> GetCardListFromCharaId(long charaId, int key)
		{
			List<UserCardDto> cardList = new List<UserCardDto>();
			List<UserCardDto> deck = GetDeck(key);
			
			for(int i=0; i < deck.Count; i++)
			{
				// Compares the master character id for each card in the deck.
				if(deck[i].mCharacter.chid == charaId)
				{
					cardList.Add(deck[i]);
				}
			}
			
			return cardList;
		}
		
		public static List<UserCardDto> GetCardListFromCharaId(long charaId)
		{
			return GetCardListFromCharaId(charaId, SceneChangeManager.CurrentDeckIndex);
		}
		
		public static TUserCard GetUserCard(MCard mCard)
		{
			
			for(int i=0; i < Instance.cards.Count; i++)
			{
				// Returns the first owned card with this master cid, or null. Each owned card must
				// have mCard set.
				if(Instance.cards[i].mCard.cid == mCard.cid)
				{
					return Instance.cards[i].tUserCard;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// カードリストを特定の順番でソートして返す。デフォルトは戦隊順。
		/// </summary>
		/// <returns>The sort list.</returns>
		/// <param name="userCards">User cards.</param>
		/// <param name="sortMode">戦隊順(0), パワー順(1), レア順(2), レベル順(3), 新しく入手した順(4)</param>
		public static List<UserCardDto> GetSortList(List<UserCardDto> userCards, int sortMode)
		{
			if(userCards == null)
			{
				return null;
			}
			
			// Sorts the given list in place and returns the same object. An unknown mode leaves
			// the order unchanged.
			switch(sortMode)
			{
				case 0 :
					userCards.Sort(Sort.CompareSentaiDesc);
					break;
				case 1 :
					userCards.Sort(Sort.CompareCostDesc);
					break;
				case 2 :
					userCards.Sort(Sort.CompareRareDesc);
					break;
				case 3 :
					userCards.Sort(Sort.CompareLvDesc);
					break;
				case 4 :
					userCards.Sort(Sort.CompareRegistDesc);
					break;
				default:
					break;
			}
			
			return userCards;
		}
		
		public static List<UserCardDto> GetSortList(int sortMode)
		{
			// GetDeck already copies, so this never reorders the stored deck.
			List<UserCardDto> deck = GetDeck(SceneChangeManager.CurrentDeckIndex);
			
			return GetSortList(deck, sortMode);
		}
		
		public static UserCardDto GetUserCardDataFromId(string id)
		{
			List<UserCardDto> cards = Instance.cards;
			
			int length = cards.Count;
			for(int i=0; i<length; i++)
			{
				// Cards without master data are skipped. Matching uses the master card's string
				// id.
				if(cards[i].mCard == null) continue;
				if(cards[i].mCard.strCid == id)
				{
					return cards[i];
				}
			}
			
			// 持っていないカードをチュートリアル時に出現させるための苦肉の策
			MCard mCard = MasterDataCard.GetCardData(id);
			// A card the player does not own is built from the master cid rather than returning
			// null.
			return CreateUserCardDto(mCard.cid);
		}
		
		public static UserCardDto GetUserCardDataFromId(long id)
		{
			List<UserCardDto> cards = Instance.cards;
			
			int length = cards.Count;
			for(int i=0; i<length; i++)
			{
				if(cards[i].mCard == null) continue;
				// Same as the string version, but compares the numeric master cid.
				if(cards[i].mCard.cid == id)
				{
					return cards[i];
				}
			}
			
			// 持っていないカードをチュートリアル時に出現させるための苦肉の策
			return CreateUserCardDto(id);
		}
		
		/// <summary>
		/// Builds a level-1 card with every skill level at 1 and master data attached. It is not
		/// added to Instance.cards, and its owned id keeps the TUserCard default.
		/// </summary>
		private static UserCardDto CreateUserCardDto(long id)
		{
			UserCardDto userCardDto = new UserCardDto();
			userCardDto.limitBreakQuantity = 0;
			
			TUserCard trashTUserCard = new TUserCard();
			trashTUserCard.cid = id;
			trashTUserCard.level = 1;
			trashTUserCard.awakenFlag = 0;
			trashTUserCard.registQuantity = 1;

			//仮
			trashTUserCard.bsLevel1 = trashTUserCard.bsLevel2 = trashTUserCard.bsLevel3 = trashTUserCard.bsLevel4 = trashTUserCard.ssLevel1 = trashTUserCard.ssLevel2 = trashTUserCard.skLevel1 = trashTUserCard.skLevel2 = 1;

			userCardDto.tUserCard = trashTUserCard;
			
			UpdateUserCardDto(userCardDto);
			
			return userCardDto;
		}
		
		public static UserLgdDto GetUserLegendiaDataFromId(long id)
		{
			for(int i=0; i < Instance.lgds.Count; i++)
			{
				// Matches the owned instance id, the same id that decks store in legendiaIds.
				if(Instance.lgds[i].tUserLegendia.id == id)
				{
					return Instance.lgds[i];
				}
			}
			
			return null;
		}

		/// <summary>
		/// レジェンダイヤが編集しているデッキ内に入っているか
		/// </summary>
		/// <returns><c>true</c>, if equip dia was ised, <c>false</c> otherwise.</returns>
		/// <param name="lgd">Lgd.</param>
		public static bool IsEquipDia(UserLgdDto lgd)
		{
			// Searches the current deck's legendia by owned id, so the current key must name a
			// loaded deck.
			List<UserLgdDto> lgds = GetCurrentDeckDia();
			int length = lgds.Count;
			for(int i=0; i<length; ++i)
			{
				if(lgds[i].tUserLegendia.id == lgd.tUserLegendia.id)
				{
					return true;
				}
			}
			
			return false;
		}

		/// <summary>
		/// デッキに一致する戦隊カードが入っているか
		/// </summary>
		/// <returns><c>true</c>, if sentai was ised, <c>false</c> otherwise.</returns>
		/// <param name="sentaiId">Sentai identifier.</param>
		/// <param name="deckKey">Deck key.</param>
		public static bool IsSentai(int sentaiId, int deckKey)
		{
			List<UserCardDto> deck = GetDeck(deckKey);
			
			// Expects deckKey to name a loaded deck with mSentai set on every card.
			for(int i=0; i < deck.Count; i++)
			{
				if(deck[i].mSentai.sid == sentaiId)
				{
					return true;
				}
			}
			
			return false;
		}
		
		public static bool IsSentai(int sentaiId)
		{
			return IsSentai(sentaiId, GetCurrentDeckKey());
		}
		
		/// <returns><c>true</c>, if sentai was ised, <c>false</c> otherwise.</returns>
		/// <param name="sentaiId">Sentai identifier.</param>
		/// <param name="sentaiList">Sentai list.</param>
		public static bool IsSentai(int sentaiId, List<int> sentaiList)
		{
			int length = sentaiList.Count;
			for(int i=0; i<length; ++i)
			{
				// A linear search of a list that is usually small, since IsAddDeck caps it at five
				// distinct entries.
				if(sentaiId == sentaiList[i]) return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// 追加出来るかどうか
		/// </summary>
		/// <returns><c>true</c> if is add deck the specified card deckKey sentaiList; otherwise, <c>false</c>.</returns>
		/// <param name="card">Card.</param>
		/// <param name="deckKey">Deck key.</param>
		/// <param name="sentaiList">Sentai list.</param>
		public static bool IsAddDeck(UserCardDto card, int deckKey, List<int> sentaiList = null)
		{
			// A card already in the deck cannot be added again.
			bool isCard = IsCard(card, deckKey);
			
			if(isCard)
			{
				return false;
			}
			
			if(sentaiList == null)
			{
				sentaiList = GetSentaiList(deckKey);
			}
			
			// Up to five distinct sentai are allowed. With sentaiList [1, 2, 3, 4, 5], a card of
			// sid 6 is refused and one of sid 3 is accepted; with four entries, any card is
			// accepted.
			if(sentaiList.Count >= 5 && !IsSentai(card.mSentai.sid, sentaiList))
			{
				return false;
			}
			
			return true;
		}
		
		public static bool IsAddDeck(UserCardDto card, List<int> sentaiList = null)
		{
			return IsAddDeck(card, GetCurrentDeckKey(), sentaiList);
		}
		
		/// <summary>
		/// お気に入りカードのリストを取得
		/// </summary>
		/// <returns>The favorite card list.</returns>
		public static List<UserCardDto> GetFavoriteCardList()
		{
			List<UserCardDto> favoriteCardList = new List<UserCardDto>();
			List<UserCardDto> cardList = GetAllUserCard();
			
			int length = cardList.Count;
			for(int i=0; i<length; ++i)
			{
				// Only favoriteFlag 1 counts as a favorite.
				if(cardList[i].tUserCard.favoriteFlag == 1) favoriteCardList.Add(cardList[i]);
			}
			
			return favoriteCardList;
		}
		
		/// <summary>
		/// 現在のデッキ体力を全部足していき、係数を掛けて返す。
		/// </summary>
		/// <returns>The current deck hp.</returns>
		public static int GetCurrentDeckHp(bool isBattle=false)
		{
			return GetDeckHp(SceneChangeManager.CurrentDeckIndex, isBattle);
		}
		
		public static int GetDeckHp(int index, bool isBattle=false)
		{
			// An unknown key is treated as an empty deck, so the card sum is 0.
			List<UserCardDto> deck = GetDeck(index);
			if(deck == null)
			{
				deck = new List<UserCardDto>();
			}
			
			int total = 0;
			
			int length = deck.Count;
			for(int i=0; i<length; ++i)
			{
				if(isBattle)
				{
					// In battle, each card contributes its battle max HP; otherwise it contributes
					// CardParam.hp.
					total += BattleUnit.GetMaxHpFromTypeAndCharacter(BattleUnit.UnitType.Player, deck[i], true);
				}
				else
				{
					total += CardParam.hp(deck[i]);
				}
			}
			
			float RATE = TextManager.GetExternalConstText("DECK_HP_RATE", 0.4f);
			// The sum is scaled and truncated, and then each friend adds a flat amount. For
			// example, a sum of 1000 at rate 0.4 gives 400, and 2 friends at 100 each give 600.
			total = (int)(RATE*total);
			UserDeckDto deckData = GetDeckData(index);
			if(deckData != null)
			{
				total += deckData.friendQuantity * TextManager.GetExternalConstText("FriendCountDeckHp", 100);
			}
			return total;
		}

		/// <summary>
		/// 現在のデッキの戦力を取得
		/// </summary>
		/// <returns>The current deck power.</returns>
		public static int GetCurrentDeckPower()
		{
			return GetDeckPower(SceneChangeManager.CurrentDeckIndex);
		}
		
		public static int GetDeckPower(int index)
		{
			List<UserCardDto> deck = GetDeck(index);
			// An unknown or empty deck gives 0, which also prevents division by zero below.
			if(deck == null || deck.Count == 0)
			{
				return 0;
			}
			int total = 0;
			int hp = GetDeckHp(index);
			float cost = 0;
			for(int i = 0; i < deck.Count; i++)
			{
				total += CardParam.atk(deck[i]);
				total += CardParam.def(deck[i]);
				total += CardParam.spd(deck[i]);
				cost += deck[i].mCard.cost;
			}
			cost /= deck.Count;
			
			// Integer average of atk + def + spd per card. For example, two cards totalling 301
			// give 150.
			return (total/deck.Count);
		}

	}
}
