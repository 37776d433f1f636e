/*
 * Holds the player's piles for a deck battle (deck, hand, wait hand, trash and start card)
 * together with the soul cost counter, in one singleton. Init wraps each deck entry in a
 * BattleCard and picks the start card. StartDrawCard then builds the opening hand, puts it back on
 * top of the deck and draws it card by card through DrawCard, which reports each draw to HandsUi.
 * UseBattleCard spends cost and moves cards out of the hand. DrawCard refills the deck from the
 * trash when it runs dry. FixedUpdate regenerates cost over time, AddCost clamps it, and cost
 * changes reach GadgetUi and HandsUi through the event handlers attached in OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Sentai
{
	/// <summary>
	/// バトルカード管理マネージャー
	/// </summary>
	public class BattleCardManager: SingletonMonoBehaviour<BattleCardManager> , IPreLoadAssetSettingEvent
	{
		/// <summary>
		/// 最大手札枚数
		/// </summary>
		public static readonly int HAND_NUM = 5;
		/// <summary>
		/// コスト回復時間最大
		/// </summary>
		private static readonly float COST_RECOVER_TIME_MAX = 4.0f;
        // コスト回復減少
        private int costRecover = 1;
		/// <summary>
		/// 攻撃コスト
		/// </summary>
		public static readonly int ATTACK_COST = 2;



		/// <summary>
		/// プレイヤーのデッキ
		/// </summary>
		private List<BattleCard> playerDeck;
		/// <summary>
		/// プレイヤーの手札
		/// </summary>
		private List<BattleCard> playerHands;
        /// <summary>
        /// プレイヤーの待機手札
        /// </summary>
        private List<BattleCard> playerWaitHands;
		/// <summary>
		/// プレイヤーの捨て札
		/// </summary>
		private List<BattleCard> trashCards;
		/// <summary>
		/// プレイヤーのスタートカード
		/// </summary>
		private BattleCard playerStartCard;

		/// <summary>
		/// Cost recovery in FixedUpdate advances by this object's deltaTime rather than Unity's
		/// frame time, so whatever time handling it applies carries over to soul regeneration.
		/// </summary>
		[SerializeField]
		protected TimeControl _timeControl = new BattleTimeControl(true);
		public TimeControl timeControl { get {return _timeControl;}}

		/// <summary>
		/// プレイヤーのスタートカード
		/// </summary>
		public static BattleCard PlayerStartCard
		{
			get { return Instance.playerStartCard; }
		}

		/// <summary>
		/// 現在のコスト
		/// </summary>
		private int cost = 0;
		/// <summary>
		/// プレイヤーのコストを取得
		/// </summary>
		public static int Cost
		{
			get { return Instance.cost; }
		}

		/// <summary>
		/// コスト回復時間
		/// </summary>
        private float costRecoverTime = 0;

		/// <summary>
		/// コスト最大値
		/// </summary>
		public static int CostMax
		{
			get
			{
				//クエストイベント終了でコストアップ事象終了
				int addCost = 0;

				// Takes the current deck's initSoul plus addCost, which stays 0, and clamps it to
				// CostMaxLimit. For example, initSoul 6 with soulMax 5 gives 5, and initSoul 4
				// with soulMax 10 gives 4. The deck data is read again on every access.
				int computeCostMax = DeckManager.GetCurrentDeckData().mDeckLevelUp.initSoul + addCost;
				if (CostMaxLimit <= computeCostMax)
				{
					computeCostMax = CostMaxLimit;
				}
				return computeCostMax;
			}
		}

		public static int CostMaxLimit
		{
			get
			{
				// This is the hard ceiling: AddCost applies it even when nolimit is set, whereas
				// CostMax is the ordinary cap.
				return DeckManager.GetCurrentDeckData().mDeckLevelUp.soulMax ;
			}
		}

        private bool prevEnableChain = false;
        /// <summary>
        /// イベント
        /// </summary>
        private event System.Action<int> OnChangeDeckCountEvent;
        /// <summary>
        /// Raised through OnChangeCost after cost changes; handlers are attached in OnEnable and
        /// detached in OnDisable.
        /// </summary>
        private event System.Action OnChangeCostEvent;

		private Transform unitRoot;

		/// <summary>
		/// コストを貯めるかどうかのフラグ
		/// </summary>
		public static bool isSaveCost = false;

		/// <summary>
		/// シャッフル後のデッキカード数
		/// </summary>
		private int deckCardCountAfterShuffle = 0;
		/// <summary>
		/// 引けるカードの枚数
		/// </summary>
		private int deckCardCount = 0;

		/// <summary>
		/// 初期化
		/// </summary>
		private void AwakeSingleton()
		{
			// Creates an empty GameObject named UnitRoot and parents it under this manager's
			// parent, so it sits beside the manager in the hierarchy.
			unitRoot = new GameObject().transform;
			unitRoot.parent = transform.parent;
			unitRoot.gameObject.name = "UnitRoot";
			//デッキバトルの時
			if (BattleStageManager.IsDeckBattle())
			{
				//初期ソウル値
				cost = DeckManager.GetCurrentDeckData().mDeckLevelUp.initSoul ;
			}

			//プレイヤーのデッキ初期化
			playerDeck = new List<BattleCard>();
			//プレイヤーの手札初期化
			playerHands = new List<BattleCard>();
			//プレイヤーの待機手札初期化
			playerWaitHands = new List<BattleCard>();
			//プレイヤーの捨て札初期化
			trashCards = new List<BattleCard>();
			//プレイヤーのスタートカード初期化
			playerStartCard = null;

			//コスト回復初期化
            costRecover = 1;

			//コスト回復時間初期化
			costRecoverTime = 0.0f;

			// isSaveCost is static, so it is reset here for each new instance instead of keeping
			// the value left by an earlier battle.
			isSaveCost = false;
		}


		/// <summary>
		/// 起動時ロード処理
		/// </summary>
		public IEnumerator OnPreLoadAssetSetting()
		{
			// Only logs and finishes at once; no card assets are loaded by this hook.
			Debug.Log("BattleCardMangaer Init");

			yield break;
		}

		/// <summary>
		/// 初期カードを取得
		/// </summary>
		/// <returns>初期カード</returns>
		public static List<UserCardDto> GetInitCards()
		{
			//デッキバトルの時
			if (BattleStageManager.IsDeckBattle())
			{
				// Deck battles start from the DeckManager deck; every other mode falls back to the
				// party.
				return DeckManager.GetCurrentDeck();
			}

			//限定フェス編成の時
			return PartyManager.GetParty();
		}

		/// <summary>
		/// カードとキャラのリソースを読み込み
		/// </summary>
		/// <param name="pathList"></param>
		/// <param name="cards"></param>
		/// <param name="isPlayer"></param>
		public static void LoadCardResources(List<string> pathList, List<UserCardDto> cards , bool isPlayer)
		{
			// A null list leaves pathList unchanged.
			if (cards == null)
			{
				return;
			}

			for(int i = 0 , max = cards.Count; i < max ; i++)
			{
				// Null entries are skipped, so gaps in the card list are tolerated.
				if (cards[i] == null)
				{
					continue;
				}
				// Appends the card's and character's asset paths to the caller's pathList, passing
				// isPlayer through.
				BattleManager.AddUnitResourceAssetPath(cards[i].mCard,cards[i].mCharacter, isPlayer , pathList);
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public static void Init()
		{
			//デッキバトルの時
			if (BattleStageManager.IsDeckBattle())
			{
				// Only deck battles build a deck; in other modes Init leaves every pile empty.
				// Cards are appended in the order DeckManager returns them.
				List<UserCardDto> deckList = DeckManager.GetCurrentDeck();

				//指定のカードをデッキに入れる
				for (int i = 0; i < deckList.Count; i++)
				{
					Instance.AddCard(deckList[i]);
				}

				//指定したキャラクターのカードをスタートカードにする
				BattleCard card = Instance.playerDeck.Find(x => x.card.tUserCard.id == DeckManager.GetStartCardId());

				// The start card is still in playerDeck at this point; StartDrawCard takes it out
				// into the opening hand.
				Instance.playerStartCard = card;

				//カードを引く
				StartDrawCard();
			}
		}

		/// <summary>
		/// スタート時のカードを引く
		/// </summary>
		public static void StartDrawCard()
		{
			// Builds an opening hand of HAND_NUM cards, puts those cards back on top of the deck,
			// and then draws each one through DrawCard, so the hand UI sees ordinary draws. If the
			// hand already holds any card, the method returns without doing anything.
			int sentaiId;

			//手札が存在する場合は、既に引いているのでスルー
			if (Instance.playerHands.Count > 0)
			{
				return;
			}

			//フィールドカードは最初手札に決定
			List<BattleCard> handsCardList = new List<BattleCard>();
			//チュートリアルの時は一枚目に引くのをサポーターにさせるので、スルー
			if(BattleStageManager.mStage.stageId != TutorialManager.TutorialStageId_1 && BattleStageManager.mStage.stageId != TutorialManager.TutorialStageId_2)
			{
				// Outside tutorial stages 1 and 2, the start card is always the first opening
				// card. It is removed from the deck so the random picks below can't choose it
				// again.
				handsCardList.Add(Instance.playerStartCard);
				Instance.playerDeck.Remove(Instance.playerStartCard);
			}

			if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2)
			{
				// In tutorial stages 1 and 2 the deck is rebuilt in the order of the stage deck's
				// initCids. A cid matching no card is dropped, and deck cards not listed leave the
				// deck entirely. A cid listed twice adds the same card twice, because Find returns
				// the first match.
				MDeck mDeck = MasterDataDeck.GetDeckData(BattleStageManager.mStage.deckId);
				List<BattleCard> deck = new List<BattleCard>(Instance.playerDeck);
				Instance.playerDeck.Clear();
				string[] cids = JsonUtility.DeserializeJson<string[]>(mDeck.initCids);
				for(int i = 0;i < cids.Length;++i)
				{
					BattleCard battleCard = deck.Find(x => x.card.mCard.cid == long.Parse(cids[i]));
					if(battleCard != null)
					 	Instance.playerDeck.Add(battleCard);
				}
			}


			//引いたカードに５枚になるまでランダムに引いて入れる
			while (handsCardList.Count < HAND_NUM)
			{
				// The loop runs until the hand holds HAND_NUM (5) cards. Normally the start card
				// is already in, so four more are picked. In tutorials 1 and 2 all five come from
				// the front of the rebuilt deck.
				BattleCard card = null;

				//チュートリアルの時
				if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_1 || BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_2)
				{
					//一枚目を引く
					card = Instance.playerDeck[0];
				}
				//チュートリアルの時
				else if (BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
				{
					//3ターン目のカードが出るまでランダム
					while (card == null || card.card.mCard.strCid == TextManager.GetExternalConstText("TUTORIAL_PRESENT_CARD", "40re103"))
					{
						// Tutorial 3 redraws at random while the pick is the card named by the
						// TUTORIAL_PRESENT_CARD text, so that card never lands in the opening
						// hand.
						card = Instance.playerDeck[UnityEngine.Random.Range(0, Instance.playerDeck.Count)];
					}
				}
				else
				{
					card = Instance.playerDeck[UnityEngine.Random.Range(0, Instance.playerDeck.Count)];
				}

				handsCardList.Add(card);
				// Removing each pick from the deck keeps the random picks free of repeats.
				Instance.playerDeck.Remove(card);
			}

			//引いたカードを戦隊別にソートする
			sentaiId = Instance.playerStartCard.card.mSentai.sid;
			//コストでのソートを行わない
			handsCardList = Instance.SortCards(handsCardList, sentaiId , false);

			//チュートリアルでない時はデッキシャッフル
			if(BattleStageManager.mStage.stageId != TutorialManager.TutorialStageId_1 &&BattleStageManager.mStage.stageId != TutorialManager.TutorialStageId_2)
			{
				// The shuffle also sets deckCardCountAfterShuffle. Tutorials 1 and 2 skip it to
				// keep the initCids order.
				ShuffleCard(true);
			}

			if(BattleStageManager.mStage.stageId == TutorialManager.TutorialStageId_3)
			{
				//3ターン目に操作するカードがでるまで入れ替え
				string cid = TextManager.GetExternalConstText("TUTORIAL_PRESENT_CARD", "40re103");
				// Tutorial 3 moves the present card to the deck front. The hand cards inserted
				// next sit above it until DrawCard removes them, so it becomes the first card
				// drawn after the opening hand.
				var card = Instance.playerDeck.Find(x => x.card.mCard.strCid == cid);
				if (card != null)
				{
					Instance.playerDeck.Remove(card);
					Instance.playerDeck.Insert(0, card);
				}
			}

			if (handsCardList != null)
			{
				//戻し順番を逆に戻す
				int num = handsCardList.Count;
				for (int i = 0; i < num; i++)
				{
					// Inserting each card at index 0 leaves the sorted hand reversed on top of the
					// deck: sorted A,B,C,D,E gives a deck starting E,D,C,B,A. Both counters set
					// next are taken while the hand cards are still in the deck, so both include
					// them.
					Instance.playerDeck.Insert(0, handsCardList[i]);
				}
				//引けるカードの枚数を設定
				Instance.deckCardCount = Instance.deckCardCountAfterShuffle = Instance.playerDeck.Count;

				//引く
				for (int i = 0; i < num; i++)
				{
					// Each call names its card, so DrawCard removes that exact card and passes
					// HandsUi the current deck top as the next card. The hand UI therefore fills
					// in sorted order.
					DrawCard(handsCardList[i]);
				}
			}

			//コストの更新
			OnChangeCost();

		}

		/// <summary>
		/// カードを追加
		/// </summary>
		/// <param name="userCard"></param>
		private void AddCard(UserCardDto userCard)
		{
			// Each call wraps the user card in a new BattleCard appended at the end of playerDeck.
			BattleCard card = new BattleCard(userCard);

			playerDeck.Add(card);
		}


		/// <summary>
		/// スタートカードを取得
		/// </summary>
		/// <returns></returns>
		public static BattleCard GetStartCard()
		{
			return Instance.playerStartCard;
		}

		/// <summary>
		/// カードを捨て札に
		/// </summary>
		/// <param name="card"></param>
		public static void ToTrash(BattleCard card)
		{
			// Only appends. Taking the card out of the deck or hand happens in the callers, as in
			// UseDeckCard and UseBattleCard.
			Instance.trashCards.Add(card);
		}

		/// <summary>
		/// 捨て札を取得
		/// </summary>
		/// <returns></returns>
		public static List<BattleCard> GetTrash()
		{
			// Returns the internal list, not a copy, so changes by callers alter the trash itself.
			return Instance.trashCards;
		}

		/// <summary>
		/// 引けるカードの枚数
		/// </summary>
		public static int DeckCardCount()
		{
			// This counter is tracked apart from playerDeck.Count: StartDrawCard sets it,
			// DecDeckCard decrements it, and DebugDeck1 forces it to 1.
			return Instance.deckCardCount;
		}

		/// <summary>
		/// プレイヤーのデッキをシャッフルする
		/// </summary>
		public static void ShuffleCard(bool isInit = false)
		{
			// Orders the cards by a fresh Guid each to get a random permutation, and assigns a new
			// list. A list fetched from GetDeck before the shuffle therefore no longer tracks the
			// deck. isInit is not read.
			Instance.playerDeck = Instance.playerDeck.OrderBy(i => System.Guid.NewGuid()).ToList();
			// DecDeckCard wraps deckCardCount to this value minus one when it goes below zero.
			Instance.deckCardCountAfterShuffle = Instance.playerDeck.Count;
		}

		/// <summary>
		/// カードを指定した枚数開く
		/// </summary>
		/// <returns></returns>
		public static List<BattleCard> OpenDeckNum(int num)
		{
			// Peeks without removing anything. An empty deck gives a new empty list.
			if (Instance.playerDeck.Count == 0)
			{
				return new List<BattleCard>();
			}
			else
			{
				// num is clamped to the deck size. For example, num 3 on a 2-card deck returns
				// those 2 cards, in deck order, in a new list.
				if (Instance.playerDeck.Count < num)
				{
					num = Instance.playerDeck.Count;
				}
				return Instance.playerDeck.GetRange(0, num);
			}
		}

		/// <summary>
		/// デッキを取得する
		/// </summary>
		/// <returns></returns>
		public static List<BattleCard> GetDeck()
		{
			// Returns the internal list; callers that modify it change the deck directly.
			return Instance.playerDeck;
		}


		/// <summary>
		/// 手札を取得する
		/// </summary>
		/// <returns></returns>
		public static List<BattleCard> GetHands()
		{
			return Instance.playerHands;
		}

		/// <summary>
		/// ハンドに表示しているカードを取得する
		/// </summary>
		/// <returns></returns>
		public static List<BattleCard> GetOnHands()
		{
			// Keeps only the hand cards whose cid HandsUi reports as shown.
			return Instance.playerHands.FindAll(x => HandsUi.OnHands(x.card.mCard.cid));
		}

		/// <summary>
		/// カードを一枚引く
		/// </summary>
		public static void DrawCard(BattleCard card = null)
		{
			//デッキにカードがない
			if (Instance.playerDeck.Count == 0)
			{
				// On an empty deck, every trash card moves back in trash order and the trash is
				// emptied. The pile is shuffled except in tutorial stage 1, and a
				// BattleShuffleEvent is queued in either case.
				for (int i = 0; i < Instance.trashCards.Count; i++)
				{
					Instance.playerDeck.Add(Instance.trashCards[i]);
				}
				Instance.trashCards.Clear();


				if(BattleStageManager.mStage.stageId != TutorialManager.TutorialStageId_1)
				{

					ShuffleCard();
				}
				BattleManager.AddBattleEvent(new BattleShuffleEvent());
			}

			//デッキにカードがある
			if (0 < Instance.playerDeck.Count)
			{
				//引くカードが指定されていないので、カード一番上からのカードを引く
				if (card == null)
				{
					// With no card given, the top card at index 0 is drawn.
					card = Instance.playerDeck[0];
					Instance.playerDeck.RemoveAt(0);
				}
				//引くカードを指定している
				else
				{
					// A given card is removed by reference. If it is not in the deck, Remove does
					// nothing and the card is still added to the hand.
					Instance.playerDeck.Remove(card);
				}
				//手札にカードを入れる
				Instance.playerHands.Add(card);

				//引き終わって可能なら次のカードをセット
				BattleCard nextCard = null;
				// nextCard is the new top after the draw, or null once the deck is empty.
				if (0 < Instance.playerDeck.Count)
				{
					nextCard = Instance.playerDeck[0];
				}

				//カードを引いたことをUIに反映
				HandsUi.DrawCard(card,nextCard);
			}
			else
			{
				// Reached only when both the deck and the trash were empty.
				Debug.LogError("デッキから引けるカードがありません");
			}
		}


		/// <summary>
		/// 待機手札を取得
		/// </summary>
        public static List<BattleCard> GetWaitHands()
        {
            return Instance.playerWaitHands;
        }
        /// <summary>
        /// 待機手札を追加
        /// </summary>
        public static void AddWaitHands(BattleCard card)
        {
            Instance.playerWaitHands.Add(card);
        }
        /// <summary>
        /// 待機手札を削除
        /// </summary>
        public static void RemoveWaitHands(BattleCard card)
        {
            Instance.playerWaitHands.Remove(card);
        }
        /// <summary>
        /// 待機手札のリセット
        /// </summary>
        public static void ResetWaitHands()
        {
            Instance.playerWaitHands.Clear();
        }

		/// <summary>
		/// 待機手札に入れる事が可能かチェックする
		/// </summary>
		/// <returns></returns>
		public static bool CheckWaitHand(BattleCard card)
		{
			//すでに３枚を越えている場合は早めに切る
			if (3 <= Instance.playerWaitHands.Count)
			{
				// The wait hand is limited to three cards, so a fourth is refused before any cost
				// is summed.
				return false;
			}
			// Sums the ATTACK_SUPPORT cost of every wait card plus the candidate, and accepts when
			// the total is at most the current cost. For example, wait costs 2 and 3 plus a
			// candidate of 1 give 6, which passes with cost 6 and fails with cost 5. Null wait
			// cards, null costs and a null candidate add nothing.
			int wailCost = 0;

			//今までのカードのコスト
			if (Instance.playerWaitHands != null)
			{
				for (int i = 0, max = Instance.playerWaitHands.Count; i < max; i++)
				{
					if (Instance.playerWaitHands[i] == null)
					{
						continue;
					}
					BattleCard.Cost cost = Instance.playerWaitHands[i].GetUseActionCost(BattleCard.ActionType.ATTACK_SUPPORT);
					if (cost != null)
					{
						wailCost += cost.cost;
					}
				}
			}

			//追加するカードのコスト
			if (card != null)
			{
				BattleCard.Cost cost = card.GetUseActionCost(BattleCard.ActionType.ATTACK_SUPPORT);
				wailCost += cost.cost;
			}

			//コストを超えているか
			if (wailCost <= Instance.cost)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// カードリストを指定のカードよ戦隊を最初にして、コストでソートをかけたリストにして返す
		/// </summary>
		/// <param name="cardList"></param>
		/// <param name="fieldSentaiId"></param>
		/// <param name="compareCost"></param>
		/// <returns></returns>
		private List<BattleCard> SortCards(List<BattleCard> cardList, int fieldSentaiId , bool compareCost = true)
		{
			// Splits the cards into those of fieldSentaiId and the rest, sorts each part, and
			// joins them so the field sentai cards come first. For example, field sid 2 with cards
			// of sids 3, 2, 1 gives 2, 1, 3.
			List<BattleCard> fCardList = new List<BattleCard>();
			List<BattleCard> sCardList = new List<BattleCard>();
			for (int i = 0; i < cardList.Count; i++)
			{
				BattleCard card = cardList[i];
				int sentaiId = card.card.mSentai.sid;
				if (sentaiId == fieldSentaiId)
				{
					fCardList.Add(card);
				}
				else
				{
					sCardList.Add(card);
				}
			}

			// With compareCost false the cost key is dropped; StartDrawCard uses this so the
			// opening hand's order ignores cost. List.Sort is not stable, so cards equal on every
			// key may end up in any relative order.
			if (compareCost)
			{
				//それぞれ内部でここでコストでソートしておく
				fCardList.Sort(ComapareBattleCard);
				sCardList.Sort(ComapareBattleCard);
			}
			else
			{
				fCardList.Sort(ComapareBattleCardWithoutCost);
				sCardList.Sort(ComapareBattleCardWithoutCost);
			}

			List<BattleCard> sortedCardList = new List<BattleCard>(fCardList);
			sortedCardList.AddRange(sCardList);

			return sortedCardList;
		}

		/// <summary>
		/// BattleCardクラスのComparer
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int ComapareBattleCardWithoutCost(BattleCard x, BattleCard y)
		{
			//戦隊ソート
			int checkSentaiId = ComapareBattleCardSentaiId(x, y);
			// Orders by sentai sid and then by character listOrder, both ascending; 0 means equal
			// on both keys.
			if (checkSentaiId != 0)
			{
				return checkSentaiId;
			}
			//キャラソート
			int checkCharaId = ComapareBattleCardCahraId(x, y);
			if (checkCharaId != 0)
			{
				return checkCharaId;
			}
			return 0;
		}

		/// <summary>
		/// BattleCardクラスのComparer
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int ComapareBattleCard(BattleCard x, BattleCard y)
		{
			//戦隊ソート
			int checkSentaiId = ComapareBattleCardSentaiId(x, y);
			// Same keys as ComapareBattleCardWithoutCost, with the UP command cost added as a
			// third ascending key.
			if (checkSentaiId != 0)
			{
				return checkSentaiId;
			}
			//キャラソート
			int checkCharaId = ComapareBattleCardCahraId(x, y);
			if (checkCharaId != 0)
			{
				return checkCharaId;
			}
			//コストソート（昇順）
			int checkCost = ComapareBattleCardCost(x, y);
			if (checkCost != 0)
			{
				return checkCost;
			}
			return 0;
		}

		/// <summary>
		/// 戦隊IDを比較する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int ComapareBattleCardSentaiId(BattleCard x, BattleCard y)
		{
			// Explicit comparisons return only -1, 0 or 1.
			int x1 = x.card.mSentai.sid;
			int y1 = y.card.mSentai.sid;

			if (x1 > y1)
			{
				return 1;
			}
			if (x1 < y1)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// キャラの並び順を比較する
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int ComapareBattleCardCahraId(BattleCard x, BattleCard y)
		{
			int x1 = x.card.mCharacter.listOrder;
			int y1 = y.card.mCharacter.listOrder;

			if (x1 > y1)
			{
				return 1;
			}
			if (x1 < y1)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// コスト比較を行う
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static int ComapareBattleCardCost(BattleCard x, BattleCard y)
		{
			// The UP command cost is the cost key here, not an action cost.
			BattleCard.Cost xC = x.GetUseCommandCost(BattleCard.CommandType.UP);
			BattleCard.Cost yC = y.GetUseCommandCost(BattleCard.CommandType.UP);

			if (xC.cost > yC.cost)
			{
				return 1;
			}
			if (xC.cost < yC.cost)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// カードをデッキから削除して捨て札へ行く
		/// </summary>
		/// <param name="card"></param>
		public static void UseDeckCard(BattleCard card)
		{
			// Sends a card straight from the deck to the trash without passing through the hand.
			Instance.playerDeck.Remove(card);
			BattleCardManager.ToTrash(card);
		}

		/// <summary>
		/// 手札内でアピアランスが使用できるか
		/// </summary>
		/// <returns></returns>
		public static bool HandCost()
		{
			// Returns true as soon as any hand card's APPEARANCE cost is at most the current cost.
			// Cards with no such cost are skipped, and an empty hand gives false.
			if (Instance.playerHands != null)
			{
				for (int i = 0, max = Instance.playerHands.Count; i < max; i++)
				{
					BattleCard.Cost cost = Instance.playerHands[i].GetUseActionCost(BattleCard.ActionType.APPEARANCE);
					if (cost != null)
					{
						int num = cost.cost;
						if (num <= Instance.cost)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// カードの行動が指定コストで可能かどうか
		/// </summary>
		/// <param name="card"></param>
		/// <param name="type"></param>
		/// <returns></returns>
		public static bool CanUse(BattleCard card, BattleCard.ActionType type)
		{
			//もし戦隊チェンジ用のカードしか使えない場合は、早らやめてリターン
			if (BattleManager.CanOnlySentaiChange() && type != BattleCard.ActionType.SENTAI_CHANGE )
			{
				// While BattleManager allows only sentai change, every other action type is
				// refused.
				return false;
			}

			//シーケンスによって外部からコスト参照して指定
			int cost = card.GetUseActionCost(type).cost;

			if(type == BattleCard.ActionType.ATTACK)
			{
				// An ATTACK also pays for every other card in the wait hand, at that card's
				// APPEARANCE cost. For example, an attack costing 2 with other wait cards costing
				// 1 and 3 needs 6.
				var waitCards = GetWaitHands();
				for (int i = 0, max = waitCards.Count; i < max; i++)
				{
					if(card != waitCards[i])
					{
						cost += waitCards[i].GetUseActionCost(BattleCard.ActionType.APPEARANCE).cost;
					}
				}
			}

			//ダメージ計算の状態は使用できない
			if (cost < 0)
			{
				// A negative cost marks an action that cannot be used.
				return false;
			}

			//コストが走っていたら使用できない
			if (cost <= Instance.cost)
			{
				//サポートスキルはゲージ状況をチェック
				if(type == BattleCard.ActionType.SUPPORT_SKILL1 || type == BattleCard.ActionType.SUPPORT_SKILL2)
				{
					// Support skills also need the combo gauge. The skill cost is a percent of the
					// maximum combo and is compared as a fraction: skill cost 50 with combo 30 of
					// 60 gives 0.5 <= 0.5, so the skill is usable.
					MSkill skillData = MasterDataSkill.GetSKillData( type == BattleCard.ActionType.SUPPORT_SKILL1 ? card.card.mCard.ssid1 : card.card.mCard.ssid2 );
					float cost2 = (float)skillData.cost / 100;
					float comboSlider = ((float)BattleComboManager.comboPoint) 	/ ((float)BattleComboManager.GetComboMaxPoint());
					if( cost2 <=  comboSlider)
					{
						return true;
					}
				}
				else
				{
					return true;			
				}
			}
			return false;
		}

		/// <summary>
		/// カードを使用する
		/// </summary>
		public static void UseBattleCard(BattleCard card, BattleCard.ActionType type  , bool isSameSentai = false)
		{
			//シーケンスによって外部からコスト参照して指定
			int cost = card.GetUseActionCost(type).cost;

			//サポートスキルはゲージ使用
			if(type == BattleCard.ActionType.SUPPORT_SKILL1 || type == BattleCard.ActionType.SUPPORT_SKILL2)
			{
				// A support skill spends its cost percent of the maximum combo. For example, cost
				// 40 with max 200 adds -80. The int cast truncates toward zero.
				MSkill skillData = MasterDataSkill.GetSKillData( (type == BattleCard.ActionType.SUPPORT_SKILL1) ? card.card.mCard.ssid1 : card.card.mCard.ssid2 );
				float uCost = ((float)skillData.cost / 100);
				float cCost = (-1.0f) * uCost * BattleComboManager.GetComboMaxPoint();
				BattleComboManager.AddComboPoint( (int)cCost );
			}

			//コストを走らせる
			Instance.cost -= cost;
			//アピアランスは、その場でコストを計算
			OnChangeCost();

			// Records the spent amount both overall and under a key per action type, built from
			// the enum name.
			BattleRecordManager.Save<int>("USE_COST", cost);
			BattleRecordManager.Save<int>("USE_COST_TYPE_" + type, cost);

			//バトル開始処理であればカードを使用してタッチボタンを表示
			if (SequenceManager.GetCurrentSequenceType() == SequenceManager.SequenceType.BATTLE_INIT)
			{
				// A card used during BATTLE_INIT enables the sentai change button and resets the
				// camera. IsBattleStart is then set whatever the sequence.
				BattleManager.UIControl.SetEnableSentaiChangeButton(true);
				BattleManager.CameraControl.ResetDefaultCamera();
			}
			SequenceManager.IsBattleStart = true;

			//戦隊チェンジアピアランスのはコストが発生しない
			if (type == BattleCard.ActionType.SENTAI_CHANGE_APPEARANCE ||
				(BattleComboManager.isChangeMode && ( type == BattleCard.ActionType.APPEARANCE || type == BattleCard.ActionType.CARD_CHANGE || type == BattleCard.ActionType.UNIT_CHANGE)))
			{
				// The refund comes from GetCostReduction. With nolimit true, AddCost skips the
				// CostMax clamp but still clamps at CostMaxLimit and raises the cost event.
				AddCost(GetCostReduction(cost) , true );
			}

			//カードを手札削除、捨て札へ
			Instance.playerHands.Remove(card);

			//カードを使ったことUIに反映
			HandsUi.Discard(card, isSameSentai, type == BattleCard.ActionType.DISCARD);

			//アクションの種類によっては捨て札へ行かない
			if( (type == BattleCard.ActionType.SUPPORT_SKILL1 && BattleManager.FieldMasterSentai.sid != card.card.mSentai.sid) ||
				(type == BattleCard.ActionType.SUPPORT_SKILL2 && BattleManager.FieldMasterSentai.sid != card.card.mSentai.sid) ||
				type == BattleCard.ActionType.ATTACK ||type == BattleCard.ActionType.ATTACK_SUPPORT ||
					type == default(BattleCard.ActionType) ||
					type == BattleCard.ActionType.TRUSH || type == BattleCard.ActionType.DISCARD)
			{
				// Support skills of a sentai other than the field master, attacks, attack
				// supports, the default action type, TRUSH and DISCARD go to the trash. Other
				// types leave the card out of every pile kept here. A DISCARD then draws a
				// replacement through EndCardAction.
				BattleCardManager.ToTrash(card);
			}

			//アクションの種類による処理
			if (type == BattleCard.ActionType.DISCARD)
			{
				//第二引数にディスカードのフラグを入れる。
				BattleCardManager.EndCardAction(true);
			}
		}

		/// <summary>
		/// 自動カード台詞を流すときの内部テスト用
		/// </summary>
		public static void DebugDeck1()
		{
			// Moves deck cards to the trash while more than one remains, so exactly the last card
			// stays in the deck. It then sets the shown count to 1 and notifies listeners.
			var list = new List<BattleCard>(Instance.playerDeck);
			if (list != null)
			{
				for (int i = 0, max = list.Count; i < max; i++)
				{
					if (1 < Instance.playerDeck.Count)
					{
						Instance.playerDeck.Remove(list[i]);
						ToTrash(list[i]);
					}
				}
			}
			list.Clear();
			Instance.deckCardCount = 1;
			OnChangeDeckCount();
		}

		/// <summary>
		/// カウンド時の技コスト取得
		/// </summary>
		/// <param name="cost"></param>
		/// <returns></returns>
		public static int GetCostReduction(int cost)
		{
			// Returns 0 for any cost.
			return 0;
		}

		/// <summary>
		/// カードのアクションを全て終了する
		/// </summary>
		public static void EndCardAction(bool draw = true)
		{
			// With draw false nothing happens. With true, the top card is drawn through DrawCard,
			// which may first recycle the trash.
			if (draw)
			{
				//カードドロー、プレイヤー側のターンやり切り
				DrawCard(null);
			}
		}

		/// <summary>
		/// 手札に同戦隊のカードが存在が
		/// </summary>
		/// <param name="card"></param>
		public static bool ExistSameSentaiCard(BattleCard card)
		{
			//手札が無ければスルー
			for (int i = 0; i < Instance.playerHands.Count; i++)
			{
				//と存在戦隊が同じ場合はスルー
				if (Instance.playerHands[i] != card)
				{
					// The given card itself is skipped, so only another hand card with the same
					// sid counts.
					int s1 = Instance.playerHands[i].card.mSentai.sid;
					int s2 = card.card.mSentai.sid;
					if (s1 == s2)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// 戦隊が同じになるカード
		/// </summary>
		/// <param name="card"></param>
		/// <returns></returns>
		public static List<BattleCard> GetSameSentaiCards(BattleCard card)
		{
			// Uses the same test as ExistSameSentaiCard but collects every match. The result is an
			// empty list when there are none.
			List<BattleCard> sameSentaiCards = new List<BattleCard>();

			//手札が無ければスルー
			for (int i = 0; i < Instance.playerHands.Count; i++)
			{
				//と存在戦隊が同じ場合はスルー
				if (Instance.playerHands[i] != card)
				{
					int s1 = Instance.playerHands[i].card.mSentai.sid;
					int s2 = card.card.mSentai.sid;
					if (s1 == s2)
					{
						sameSentaiCards.Add(Instance.playerHands[i]);
					}
				}
			}
			return sameSentaiCards;
		}


		/// <summary>
		///有効化時の処理
		/// </summary>
		private void OnEnable()
		{
			// Each handler is attached here and detached in OnDisable in matching pairs, so
			// repeated enable and disable cycles do not stack subscriptions.
			OnChangeDeckCountEvent += GadgetUi.UpdateDeckCardCount;
			OnChangeCostEvent += GadgetUi.UpdateSoul;
			OnChangeCostEvent += HandsUi.UpdateCardNavigation;
			//アピアランスのコスト使用でない時に、手札のコストを変更する。
			OnChangeCostEvent += HandsUi.UpdateCardCost;
		}


		/// <summary>
		/// 無効化時の処理
		/// </summary>
		private void OnDisable()
		{
			OnChangeDeckCountEvent -= GadgetUi.UpdateDeckCardCount;
			OnChangeCostEvent -= GadgetUi.UpdateSoul;
			OnChangeCostEvent -= HandsUi.UpdateCardNavigation;
			OnChangeCostEvent -= HandsUi.UpdateCardCost;
		}

		/// <summary>
		/// コルーチン処理（更新）
		/// </summary>
		private void Update()
		{
		}


		/// <summary>
		/// コルーチン処理（固定間隔更新）
		/// </summary>
		private void FixedUpdate()
		{
			//デッキバトル以外の時
			if (!BattleStageManager.IsDeckBattle())
			{
				// Recovery runs only in deck battles, during the BATTLE sequence, and while no UI
				// effect is running. While one of these checks stops it, the timer keeps its
				// value.
				return;
			}

			//バトルシーケンス以外なら終了
			if (SequenceManager.GetCurrentSequenceType() != SequenceManager.SequenceType.BATTLE)
			{
				return;
			}

			//UI演出中なら終了
			if (BattleManager.UIControl.IsUIProceed())
			{
				return;
			}

			//ソウルが最大なら回復しない
			if (CostMax <= cost)
			{
				// At or above CostMax the timer is reset, so recovery restarts from zero once cost
				// drops.
				costRecoverTime = 0;
				return;
			}

			//一定時間ごとに回復量分ソウルを回復する
			costRecoverTime += timeControl.deltaTime;
			// Every COST_RECOVER_TIME_MAX (4) seconds, costRecover is added; for example,
			// costRecover 2 gives +2 every 4 seconds. Time past 4 is discarded by resetting to 0.
			if (COST_RECOVER_TIME_MAX <= costRecoverTime)
			{
				costRecoverTime = 0;
				AddCost(costRecover);
				return;
			}
			// The gauge is refreshed here only on frames with no recovery; on a recovery frame
			// AddCost refreshes it instead.
			GadgetUi.UpdateSoulRecoveryGauge(costRecoverTime, COST_RECOVER_TIME_MAX);
		}

		/// <summary>
		/// コスト回復量を加算する
		/// </summary>
		public static void AddRecoverCost()
		{
			// Each call raises the per-tick recovery by one, up to 5. AwakeSingleton starts it at
			// 1.
			Instance.costRecover += 1;
			if (5 < Instance.costRecover)
			{
				Instance.costRecover = 5;
			}
		}
			
		/// <summary>
		/// コストを回復する
		/// </summary>
		public static void AddCost(int addCost , bool nolimit = false )
		{
			// Adds the amount, clamps to CostMaxLimit, then clamps to CostMax unless nolimit is
			// set. For example, with CostMax 6, limit 10 and cost 5, adding 3 gives 8 and then 6,
			// or stays 8 with nolimit. Reaching CostMax resets the recovery timer in both cases. A
			// negative amount is not floored at zero.
			Instance.cost += addCost;
			//キャップ以下にする
			if(CostMaxLimit <= Instance.cost)
			{
				Instance.cost = CostMaxLimit;
			}

			if (CostMax <= Instance.cost)
			{
				if(!nolimit)
				{
					Instance.cost = CostMax;
				}
				Instance.costRecoverTime = 0;
			}
			OnChangeCost();

			GadgetUi.UpdateImmediateSoulRecoveryGauge(Instance.costRecoverTime, COST_RECOVER_TIME_MAX);
		}


		/// <summary>
		/// カードを使っていいかチェック
		/// </summary>
		/// <returns></returns>
		public static bool IsSSUseVCost(MCard mCard)
		{
			//サポートスキルにスキルが入っていない
			if (mCard.ssid1 <= 0)
			{
				// Only the first support skill is checked. No skill id, no combo points or missing
				// skill data each give false.
				return false;
			}
			//Vコストが無い
			if (BattleComboManager.comboPoint <= 0)
			{
				return false;
			}
			MSkill mSkillData = MasterDataSkill.GetSKillData(mCard.ssid1);
			//スキルデータの取得と、現在の溜まりゲージを比較し締め切りがおきればtrue
			if (mSkillData == null)
			{
				return false;
			}
			// Uses the same percent-versus-fraction test as CanUse: cost 25 with combo 10 of 40
			// gives 0.25 <= 0.25, so the result is true.
			float skillData			= (float)mSkillData.cost / 100;
			float comboSlider = ((float)BattleComboManager.comboPoint) / ((float)BattleComboManager.GetComboMaxPoint());
			if (skillData <= comboSlider)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 現在以外の戦隊カードが存在してるかチェック
		/// </summary>
		/// <returns></returns>
		public static bool IsSentaiChangeCard()
		{
			//カードチェック
			if (Instance.playerHands != null)
			{
				// Hand entries with null card or sentai data are skipped. The result is true on
				// the first card whose sid differs from the field master sentai; otherwise the
				// method logs and returns false.
				for (int i = 0, max = Instance.playerHands.Count; i < max; i++)
				{
					if (Instance.playerHands[i] == null)
					{
						continue;
					}
					if (Instance.playerHands[i].card == null)
					{
						continue;
					}
					if (Instance.playerHands[i].card.mSentai == null)
					{
						continue;
					}
					int sentaiId = Instance.playerHands[i].card.mSentai.sid;

					if (BattleManager.FieldMasterSentai.sid != sentaiId)
					{
						return true;
					}
				}
			}
			Debug.Log("全て同じ戦隊なので、戦隊チェンジができません");
			return false;
		}

		/// <summary>
		/// デバッグ用コスト指定
		/// </summary>
		public static void DebugSetCost(int cost)
		{
			// Only in debug builds: sets cost directly and clamps it to CostMax, with no lower
			// bound.
			if (Debug.isDebugBuild)
			{
				Instance.cost = cost;
				if (CostMax <= Instance.cost)
				{
					Instance.cost = CostMax;
					Instance.costRecoverTime = 0;
				}
				OnChangeCost();

				GadgetUi.UpdateImmediateSoulRecoveryGauge(Instance.costRecoverTime, COST_RECOVER_TIME_MAX);
			}
		}

		/// <summary>
		/// デッキ枚数変更
		/// </summary>
		public static void OnChangeDeckCount()
		{
			// Passes subscribers the tracked counter from DeckCardCount, not playerDeck.Count.
			if (Instance.OnChangeDeckCountEvent != null)
			{
				int deckCardCount = DeckCardCount();
				Instance.OnChangeDeckCountEvent(deckCardCount);
			}
		}

		/// <summary>
		/// 表示中のデッキカード枚数を減らす
		/// </summary>
		public static void DecDeckCard()
		{
			// Going below zero wraps to the post-shuffle size minus one. For example, a count of 0
			// with 20 cards after the shuffle becomes 19.
			Instance.deckCardCount--;
			if (Instance.deckCardCount < 0)
			{
				Instance.deckCardCount = Instance.deckCardCountAfterShuffle - 1;
			}
		}

		/// <summary>
		/// コスト変更
		/// </summary>
		static private void OnChangeCost()
		{
			// Called after cost changes in StartDrawCard, UseBattleCard, AddCost and DebugSetCost.
			if (Instance.OnChangeDeckCountEvent != null)
			{
				Instance.OnChangeCostEvent();
			}
		}

		private void OnGUI()
		{
		}
	}
}
