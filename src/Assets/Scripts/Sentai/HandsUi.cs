/*
 * Runs the battle hand's card UI. It reuses pooled card views, deals drawn cards into sorted hand
 * slots with animations, shows a draggable detail card and gates player input. DrawCard binds each
 * drawn BattleCard to a pooled BattleCardUi and queues it. The DrawCardQueueObserver coroutine
 * waits until nothing blocks dealing, then runs PlayDrawCardAnimation once per queued card; that
 * step picks a slot, slides the hand into sorted order and places the card when its animator
 * reports it has finished. Discard, the slide coroutines and the standby helpers send views back
 * to the pool and record freed slots. Input is gated by two key sets: enableDealCardKey, where any
 * key disables dealing, and isDealingCardKey, where any key pauses battle time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    /// <summary>
    /// Static accessors all reach state through Instance, so the singleton must exist before any of
    /// them is called. The hand is held twice: the hands dictionary holds every dealt card,
    /// including those still queued or animating, while handsUi holds only cards already placed in
    /// a slot, in display order.
    /// </summary>
    public class HandsUi : SingletonMonoBehaviour<HandsUi>
    {
        /// <summary>
        /// 戦隊変更カードスライドに必要な有効なフリック距離
        /// </summary>
        public static readonly float SentaiChangeFlickLengthScale = 0.42f;

        /// <summary>
        /// 戦隊変更フリック時使用カード下限値
        /// </summary>
        public static readonly float SentaiChangeLimitPosY = 24f;

        [SerializeField]
        DetailCardUi detailCard;
        [SerializeField]
        CardDescriptionControl descriptionControl;

        [SerializeField]
        GameObject cardUiPrefab;

            
        [SerializeField]
        Transform handsRoot;
        [SerializeField]
        RectTransform handsCardBaseRect;
        [SerializeField]
        Transform deckRoot;

        [SerializeField]
        Transform cardPoolRoot;

        [SerializeField]
        DrawCardAnimator[] animatorInstances;

        [SerializeField]
        Text textCantUseCard;
        [SerializeField]
        Image imageCantUseCard;

        [SerializeField]
        uTweener maskScrollAnimation;

        [SerializeField]
        SentaiEmblem sentaiEmblem;

        // Next フレーム用
        [SerializeField]
        RectTransform nextCard;

        [SerializeField]
        Sprite[] obiSprites;

        [SerializeField]
        Image backGround;

        [SerializeField]
        Text killEnemyText;

        /// <summary>
        /// Anchored position of the detail card captured in AwakeSingleton; each ShowDetailCard
        /// resets the card to it.
        /// </summary>
        Vector2 defaultShowPosition;
        /// <summary>
        /// Rest position that MoveDetailCard offsets by the drag vector and clamps against, and
        /// that SlideDetailCard slides away from.
        /// </summary>
        Vector2 showPosition;

        /// <summary>
        /// Handle of the running MoveTowardsCard easing. ShowDetailCard and MoveDetailCard stop it
        /// first, so two easings never fight over the detail card's position.
        /// </summary>
        Coroutine moveTowardCouroutine;

        /// <summary>
        /// Maps each data card to its view from the moment DrawCard runs. Dictionary.Add throws if
        /// the same BattleCard is drawn again while it is still in here.
        /// </summary>
        Dictionary<BattleCard, BattleCardUi> hands = new Dictionary<BattleCard, BattleCardUi>();
        /// <summary>
        /// Placed cards in slot order; each view's Index is kept equal to its position here by
        /// SortHandsUi.
        /// </summary>
        List<BattleCardUi> handsUi = new List<BattleCardUi>();

        /// <summary>
        /// Bit flags matching the int mask that MoveDetailCard tests: 1 is cost, 2 is the V gauge,
        /// 4 is the use condition, so ALL equals 7.
        /// </summary>
        [System.Flags()]
        public enum Enable : int
        {
            Cost = 1 << 0,
            VComboGauge = 1 << 1,
            UseCondition = 1 << 2,

            ALL = Cost | VComboGauge | UseCondition,
        }

        /// <summary>
        /// True while StartSlideCardAnimation tweens the hand; DrawCardQueueObserver does not deal
        /// while it is set.
        /// </summary>
        bool playingSlideAnimation = false;

        // UIに生成されている手持のカードUIの数
        int handsCardCount = 0;

        public static readonly string Joint = "isJoint";

        // 引く順番にエンキューされます
        // 引かれる前にデキューされます
        Queue<BattleCardUi> poolCardUi = new Queue<BattleCardUi>();

        /// <summary>
        /// Views already bound to drawn cards and waiting for PlayDrawCardAnimation, in draw order.
        /// </summary>
        Queue<BattleCardUi> drawCardQueue = new Queue<BattleCardUi>();

        /// <summary>
        /// Preview view for the upcoming card. DrawCard reuses its head as the next drawn view
        /// instead of taking a new one from the pool.
        /// </summary>
        Queue<BattleCardUi> nextCardQueue = new Queue<BattleCardUi>();

        // 引く順にエンキューされます
        Queue<DrawCardAnimator> animatorQueue = new Queue<DrawCardAnimator>();

        // カードの更新を行うコルーチン
        Coroutine drawCardQueueObserverCoroutine = null;

        /// <summary>
        /// Number of draw animations started. The first shuffle sound and the end of the firstDraw
        /// phase both depend on it.
        /// </summary>
        int drawCount = 0;

        /// <summary>
        /// Squared pixel length, so callers compare it with squared drag distances and skip the
        /// square root.
        /// </summary>
        public static float ValidFlickLength => validFlickLength;
        static float validFlickLength = 100;

        public static float ValidSentaiChangeFlickLength => validSentaiChangeFlickLength;
        /// <summary>
        /// Starting value of the squared sentai-change length, (10 × 0.42)² = 17.64. AwakeSingleton
        /// replaces it with a value scaled to the screen.
        /// </summary>
        private static float validSentaiChangeFlickLength = 10 * SentaiChangeFlickLengthScale * (10 * SentaiChangeFlickLengthScale);

        RectTransform handsRectTrans;
        Mask handsMask;

        /// <summary>
        /// Reasons currently blocking dealing. EnableDealCard sets enableDeal only when this set is
        /// empty, so several callers can block independently.
        /// </summary>
        HashSet<string> enableDealCardKey = new HashSet<string>();
        /// <summary>
        /// Set when Discard removes a card, and cleared once SortHandsUi has reordered handsUi.
        /// </summary>
        bool isDirtySort = false;

        /// <summary>
        /// String keys stored by GetHashCode. While any key is present the hand counts as dealing
        /// and battle time scale is held at 0.
        /// </summary>
        HashSet<int> isDealingCardKey = new HashSet<int>();

        /// <summary>
        /// Slots freed by Discard, kept sorted ascending so the next draw fills the lowest gap
        /// first.
        /// </summary>
        List<int> emptyIndices = new List<int>();
        /// <summary>
        /// Slot for each draw animation in flight, in FIFO order. The finish callback peeks and
        /// dequeues the head, which pairs it with the oldest running animation.
        /// </summary>
        Queue<int> insertIndices = new Queue<int>();

        /// <summary>
        /// True until drawCount reaches HAND_NUM. During this phase cards are appended rather than
        /// sorted in, and the next-card preview is only prepared once the hand is full.
        /// </summary>
        bool firstDraw = true;
        public static int SentaiChainSentaiID = -1;

        /// <summary>
        /// Counts consecutive EnableChaninMode(true) calls: -1 means off, and the first enable
        /// moves it to 0 and then to 1.
        /// </summary>
        static int noAsyncChainCount = -1;
        // 空撃ちにより実行待機しているかどうか
        bool chainMode = false;
        bool chainModeSentai = false;
        /// <summary>
        /// Makes the first EnableSentaiChain call a no-op; chainModeSentai only turns on from the
        /// second call.
        /// </summary>
        bool firstCardNotChainModeSentai = false;

        List<BattleCardUi> sameSentaiCards = new List<BattleCardUi>();

        /// <summary>
        /// Views that Discard detached with isSameSentai set. SlideSentaiChangeCards animates them
        /// away and returns them to the pool.
        /// </summary>
        List<BattleCardUi> sentaiChangeSlideCards = new List<BattleCardUi>();

        /// <summary>
        /// Cards lifted into standby by AddStandByCard, in the order they were added.
        /// </summary>
        List<BattleCardUi> standByCards = new List<BattleCardUi>();

        bool trushMode = false;

        bool skillMode = false;

        /// <summary>
        /// strCid of the only card allowed to be dealt, or empty when any usable card may be dealt.
        /// </summary>
        string canDealCard = string.Empty;

        public static Transform HandsRoot => Instance.handsRoot;

        public static Transform DeckRoot => Instance.deckRoot;

        public static Vector2 ShowPosition => Instance.showPosition;

        public static int HandsCardCount => Instance.handsCardCount;

        public static bool ChainMode => Instance.chainMode;

        public static bool ChainModeSentai => Instance.chainModeSentai;

        public static bool TrushMode => Instance.trushMode;

        public static bool SkillMode => Instance.skillMode;

        bool visible = true;
        public static bool HandleDetailCard
        {
            get { return Instance.handleDetailCard; }
            set { Instance.handleDetailCard = value; }
        }
        bool handleDetailCard = false;

        public static bool Visible
        {
            get { return Instance.visible; }
            set { Instance.visible = value; }
        }

        bool enableDeal = true;
        public static bool EnableDeal => Instance.enableDeal;

        bool isDealingCard = true;
        public static bool IsDealingCard => Instance.isDealingCard;

        bool isDrawingCard = false;
        public static bool IsDrawingCard => Instance.isDrawingCard;

        /// <summary>
        /// True once every slot holds a placed view. DrawCardQueueObserver waits while this holds,
        /// so queued draws stay pending until a card leaves the hand.
        /// </summary>
        public static bool IsMaxHandsUi => Instance.handsUi.Count == BattleCardManager.HAND_NUM;

        /// <summary>
        /// Scans only the draw queue. It returns false when a card with this cid is still waiting
        /// to animate, and true otherwise, including for cids not in the hand at all.
        /// </summary>
        public static bool OnHands(long cid)
        {
            BattleCardUi[] arr = Instance.drawCardQueue.ToArray();
            for(int i=0;i<arr.Length;++i)
            {
                if(arr[i].BattleCard.card.mCard.cid == cid)
                {
                    return false;
                }
            }

            return true;
        }

        public static Vector2 DetailCardAnchoredPos => Instance.detailCard.RectTrans.anchoredPosition;

        /// <summary>
        /// Called through the singleton base instead of Awake. It builds the view pool and the
        /// animator queue, then derives the flick thresholds from the current screen width.
        /// </summary>
        void AwakeSingleton()
		{
			this.handsRectTrans = this.GetComponent<RectTransform>();
			this.handsMask = this.GetComponent<Mask>();
			// The mask stays off until PlaySentaiComboMaskScroll needs to clip the hand while its
			// width animates.
			this.handsMask.enabled = false;

			// Outside deck battles the hand is hidden through its CanvasGroup. With visible false,
			// DrawCard, ShowDetailCard, MoveDetailCard and the navigation updates return
			// immediately.
			if (!BattleStageManager.IsDeckBattle())
			{
                var cgrp = GetComponent<CanvasGroup>();
                if (cgrp != null)
                {
                    cgrp.alpha = 0f;
                    visible = false;
				}      

				this.maskScrollAnimation.enabled = false;
			}

            int screenWidth = Screen.width;

            // Example: a 1080-pixel-wide screen gives 108, squared to 11664. The sentai-change
            // threshold is then 11664 × 0.1764 ≈ 2057, the square of 45.36 pixels.
            validFlickLength = screenWidth * 0.1f;

            validFlickLength *= validFlickLength;
            validSentaiChangeFlickLength = validFlickLength * (SentaiChangeFlickLengthScale * SentaiChangeFlickLengthScale);

            // Twenty views are prebuilt. Every later draw and preview dequeues from this pool, and
            // Queue.Dequeue throws once it is empty.
            for(int i=0;i<20;++i)
            {
                GameObject obj = Instantiate(cardUiPrefab);
                obj.transform.SetParent(this.cardPoolRoot,false);
                obj.transform.localScale = Vector3.one;
                BattleCardUi battleCardUi = obj.GetComponent<BattleCardUi>();
                poolCardUi.Enqueue(battleCardUi);
            }
            // Captured once here, so later moves of the detail card do not shift the rest point.
            this.defaultShowPosition = Instance.detailCard.RectTrans.anchoredPosition;

            handsUi.Clear();

            // Moving the animators into a queue limits how many draw animations can run at once to
            // the number assigned in the inspector. The array is dropped afterwards so the queue
            // is the only way to reach them.
            for (int i = 0; i < this.animatorInstances.Length; ++i)
            {
                animatorQueue.Enqueue(this.animatorInstances[i]);
            }

            this.animatorInstances = null;

            Instance.sentaiChangeSlideCards.Clear();
            Instance.sameSentaiCards.Clear();
        }

        void OnEnable()
        {
            if (!Visible)
            {
                return;
            }
        }

        /// <summary>
        /// Clears the handle so StartDrawCardQueueObserver can start a fresh observer after the
        /// object is enabled again.
        /// </summary>
        void OnDisable()
        {
            if (!Visible)
                return;

            StopCoroutine(this.drawCardQueueObserverCoroutine);
            this.drawCardQueueObserverCoroutine = null;
        }

        void Update()
        {
            if (Time.frameCount % 60 == 0)
            {
            }
        }

        /// <summary>
        /// 裏返り状態で取得フラッシュしながら配られて表になる
        /// </summary>
        public static void DrawCard(BattleCard card, BattleCard nextCard)
        {
            // While the hand is hidden the draw is not recorded at all: no view is bound and hands
            // is left unchanged.
            if (!Instance.visible)
            { 
                return;
            }

            BattleCardUi drawCardUi = null;
            BattleCardUi nextCardUi = null;

            // Checked before this call dequeues anything, so it reflects the preview prepared by
            // the previous draw.
            bool existNextCard = Instance.nextCardQueue.Any();

            // During the opening deal each card gets a fresh pooled view. The preview for nextCard
            // is created only when the hand dictionary reaches HAND_NUM, i.e. on the last opening
            // draw.
            if (Instance.firstDraw)
            {
                drawCardUi = Instance.poolCardUi.Dequeue();
                drawCardUi.Init(card);
                Instance.EnqueueDrawCard(drawCardUi);
                Instance.hands.Add(card, drawCardUi);
                if (Instance.hands.Count == BattleCardManager.HAND_NUM)
                {
                    if (nextCard != null)
                    {
                        nextCardUi = Instance.poolCardUi.Dequeue();
                        nextCardUi.Init(nextCard);
                        Instance.EnqueueNextCard(nextCardUi);

                    }
                }
            }
            else
            {
                bool nextCardChanged = false;
                if (existNextCard)
                {
                    nextCardUi = Instance.nextCardQueue.Peek();
                    // The preview may have been built for a different card than the one actually
                    // drawn; in that case the same view is rebound to the drawn card.
                    nextCardChanged = card == nextCardUi.BattleCard ? false : true;
                    if (nextCardChanged)
                    {
                        // 引かれるカードの初期化もしなければならない
                        drawCardUi = Instance.nextCardQueue.Dequeue();
                        drawCardUi.Init(card);
                    }
                    else
                    {
                        drawCardUi = Instance.nextCardQueue.Dequeue();
                    }
                }
                else
                {
                    drawCardUi = Instance.poolCardUi.Dequeue();
                    drawCardUi.Init(card);
                }

                Instance.EnqueueDrawCard(drawCardUi);
                Instance.hands.Add(card, drawCardUi);

                if (nextCard != null)
                {
                    // Peek, bind and enqueue, then Dequeue, so the view leaves the pool only after
                    // it has been set up as the hidden, non-clickable preview.
                    nextCardUi = Instance.poolCardUi.Peek();
                    nextCardUi.Init(nextCard);
                    nextCardUi.UpdateSentaiIconFlash();
                    nextCardUi.EnableRaycast(false);
                    Instance.EnqueueNextCard(nextCardUi);
                    Instance.poolCardUi.Dequeue();
                }

            

            }
        }


        /// <summary>
        /// Returns null for cards never drawn or already discarded.
        /// </summary>
        public static BattleCardUi GetHandsCardUi(BattleCard card)
        {
            if (!Instance.hands.ContainsKey(card))
            {
                return null;
            }

            return Instance.hands[card];
        }

        void EnqueueDrawCard(BattleCardUi cardUi)
        {
            this.drawCardQueue.Enqueue(cardUi);
        }

        void EnqueueNextCard(BattleCardUi cardUi)
        {
            this.nextCardQueue.Enqueue(cardUi);
        }

        /// <summary>
        /// Starts the observer only once. OnDisable clears the handle, which allows a restart.
        /// </summary>
        public void StartDrawCardQueueObserver()
        {
            if (null == drawCardQueueObserverCoroutine)
            {
                this.drawCardQueueObserverCoroutine = StartCoroutine(this.DrawCardQueueObserver());
            }
        }

        /// <summary>
        /// 引くカードのキューを監視して、手持にカードを配る
        /// </summary>
        /// <returns></returns>
        IEnumerator DrawCardQueueObserver()
        {
            while (true)
            {
                // Dealing waits for slide animations, sentai changes, pending card events, combo
                // change mode and a full hand. It polls once per frame.
                while(this.playingSlideAnimation || GadgetUi.ChangingSentai || BattleManager.IsCardEventStack() || BattleComboManager.isChangeMode || IsMaxHandsUi)
                {
                    yield return new WaitForEndOfFrame();
                }
                // Blocks dealing and hides the preview frame for the whole batch; both are
                // restored after the loop.
                EnableDealCard(false, "cardDrawAll");
                isDrawingCard = true;
                nextCard.gameObject.SetActive(false);
                // Runs one pass per missing slot plus one. Each pass deals at most one queued
                // card. For example, if HAND_NUM is 5 and 3 cards are placed, num runs 3, 4 and 5,
                // allowing up to three draws.
                for ( int num = handsUi.Count; num <= BattleCardManager.HAND_NUM; num++ )
                {
                    if ( drawCardQueue.Any () )
                    {
                        // カードを渡す責務はドロー側
                        // ソートは受け取る側
                        float duration = 0.05f;
                        var cards = BattleCardManager.GetHands();
                        // Drops views whose card the manager no longer holds, so slot computation
                        // below only sees live cards.
                        for(int i=0;i<handsUi.Count;++i)
                        {
                            var ui = handsUi[i];
                            if (cards.Contains(ui.BattleCard) == false)
                            {
                                handsUi.Remove(ui);
                                ui.Finalaize();
                            }
                        }
                        // Standby selections are cancelled before each draw because the hand about
                        // to be re-sorted would move the lifted cards.
                        ResetStandByAll();
                        BattleCardManager.DecDeckCard();
                        BattleCardManager.OnChangeDeckCount();
                        // Animations run one at a time: the next draw waits for this one to
                        // finish, then for the 0.05 s gap.
                        yield return StartCoroutine(this.PlayDrawCardAnimation());
                        yield return new WaitForSeconds(duration);
                    }
                }
                BattleCardManager.OnChangeDeckCount();
                EnableTrush();

                isDrawingCard = false;
                UpdateCardNavigation();
                EnableDealCard(true, "cardDrawAll");
                ShowSameSentaiGuide();

                if ( SequenceManager.GetCurrentSequenceType () == SequenceManager.SequenceType.BATTLE )
                {
                   TutorialManager.TutorialSSCardGetEnd ();
                }

                // Re-arms the auto command after each batch so auto mode acts on the refreshed
                // hand.
                AutoCommand();
                yield return new WaitForEndOfFrame();
            }
        }

        public static void AutoCommand ()
        {
            // Only one COMMAND_UP coroutine is registered at a time; AutoCommandCoroutine clears
            // the flag when it finishes.
            if (DeckAutoManager.IsAutoMode && !DeckAutoManager.ExistAuto(Auto.Flag.COMMAND_UP))
            {
                DeckAutoManager.AddCoroutine(Auto.Flag.COMMAND_UP, AutoCommandCoroutine());
            }

        }

        /// <summary>
        /// Slots are laid out left to right, one card width apart. With a base x of 0 and a width
        /// of 120, index 2 sits at x = 240.
        /// </summary>
        static Vector2 GetHandsCardPos(int index)
        {
            Vector2 pos = Instance.handsCardBaseRect.anchoredPosition;
            pos.x += Instance.handsCardBaseRect.rect.width * index;

            return pos;
        }

        /// <summary>
        /// Plays the hand automatically by flicking cards up. It first chooses a lead card, then
        /// plays every other card whose up action is available and whose attack cost the current
        /// Cost covers.
        /// </summary>
        public static IEnumerator AutoUpCommand(bool sentaiChange = false)
        {

            if (0 < Instance.handsUi.Count)
            {
                // Works on a snapshot, since each CommandAction can change handsUi while the
                // coroutine is suspended.
                List<BattleCardUi> handsUiTemp = new List<BattleCardUi>(Instance.handsUi);
                int max = 0;
                BattleCardUi firstCardUiTemp = handsUiTemp[0];
                // The first card is kept when its sentai already matches the field master.
                // Otherwise the pick goes to the card sharing a sentai or color with the most hand
                // cards; the strict less-than keeps the earliest card on ties.
                if (sentaiChange || BattleManager.FieldMasterSentai.sid != firstCardUiTemp.BattleCard.card.mSentai.sid)
                {
                    for (int i = 0; i < handsUiTemp.Count; i++)
                    {
                        // When changing sentai, cards already of the field master's sentai are
                        // skipped and color is not counted, so the pick favors the largest group
                        // from another sentai.
                        if (sentaiChange && BattleManager.FieldMasterSentai.sid == handsUiTemp[i].BattleCard.card.mSentai.sid) { continue; }
                        int sidcount = handsUiTemp.FindAll(x => x.BattleCard.card.mSentai.sid == handsUiTemp[i].BattleCard.card.mSentai.sid).Count;
                        int colorcount = sentaiChange ? 0 : handsUiTemp.FindAll(x => x.BattleCard.card.mCharacter.color == handsUiTemp[i].BattleCard.card.mCharacter.color).Count;
                        if (max < sidcount || max < colorcount)
                        {
                            firstCardUiTemp = handsUiTemp[i];
                            max = colorcount > sidcount ? colorcount : sidcount;
                        }
                    }
                }
                yield return new WaitForEndOfFrame();
                // If the lead card cannot be played upward, nothing is played and the COMBO auto
                // flag is reset.
                if (BattleCard.ActionType.NONE == BattleManager.GetUpActionType(firstCardUiTemp.BattleCard))
                {
                    DeckAutoManager.ResetAuto(Auto.Flag.COMBO);
                    yield break;
                }
                ShowDetailCard(firstCardUiTemp.BattleCard);
                firstCardUiTemp.HideCard();
                yield return new WaitForSeconds(0.3f);
                firstCardUiTemp.CommandAction(FlickDirection.Up);
                yield return new WaitForSeconds(0.5f);

                int handsUiTempCount = handsUiTemp.Count;
                for (int i = 0; i < handsUiTempCount; i++)
                {
                    if (firstCardUiTemp != handsUiTemp[i])
                    {
                        BattleCard.ActionType currentAttackType = BattleManager.GetUpActionType(handsUiTemp[i].BattleCard);
                        int costAttack = handsUiTemp[i].BattleCard.GetUseActionCost(BattleCard.ActionType.ATTACK).cost;
                        // Availability is judged by the up action type, but affordability always
                        // uses the ATTACK action's cost.
                        if (BattleCard.ActionType.NONE != currentAttackType && BattleCardManager.Cost >= costAttack)
                        {
                            ShowDetailCard(handsUiTemp[i].BattleCard);
                            handsUiTemp[i].HideCard();
                            yield return new WaitForSeconds(0.3f);
                            handsUiTemp[i].CommandAction(FlickDirection.Up);
                            yield return new WaitForSeconds(0.5f);
                        }
                    }
                }
            }
        }

        static IEnumerator AutoCommandCoroutine()
        {
            yield return new WaitForSeconds(1f);
            // Since && binds tighter than ||, the last clause waits only while change mode is on
            // and it is not the first change. The other clauses wait for dealing to be allowed, no
            // detail card, no drag key and at least five cards counted in hand.
            while (!Instance.enableDeal || Instance.handleDetailCard || IsDealingCardKey("drag")
                || Instance.handsCardCount < 5 || BattleComboManager.isChangeMode && !BattleComboManager.isFirst)
            {
                yield return 0;
            }
            if (DeckAutoManager.IsAutoMode) { Instance.StartCoroutine(AutoUpCommand(false)); }
            DeckAutoManager.ResetAuto(Auto.Flag.COMMAND_UP);
        }

        /// <summary>
        /// Deals one queued card: it picks its slot, slides the existing cards if needed, then
        /// waits for the animator's callback before returning.
        /// </summary>
        IEnumerator PlayDrawCardAnimation()
        {
            var cardUi = drawCardQueue.Dequeue();
            var animator = animatorQueue.Dequeue();

            int drawCardIndex = handsCardCount;
            // A slot freed by Discard is filled before appending at the end of the hand.
            if (emptyIndices.Any())
            {
                drawCardIndex = emptyIndices[0];
                emptyIndices.RemoveAt(0);
            }

            // After the opening deal the target slot comes from the sorted order instead. Other
            // cards slide into place first, unless chain mode is active, in which case they stay
            // put.
            if (!firstDraw)
            {
                List<BattleCardUi> resultHands = new List<BattleCardUi>(Instance.handsUi);
                resultHands.Add(cardUi);

                resultHands = Instance.SortBattleCardUis(resultHands);

                drawCardIndex = resultHands.IndexOf(cardUi);

                if (!chainMode)
                {
                    yield return Instance.StartCoroutine(StartSlideCardAnimation(resultHands, () =>
                    {
                        Instance.SortHandsUi();
                    }));
                }
            }

            // The key carries the slot number so overlapping draws each hold their own block on
            // dealing; the callback releases the matching key.
            EnableDealCard(false, "DrawAnimation" + drawCardIndex);

            insertIndices.Enqueue(drawCardIndex);
            handsCardCount++;

            drawCount++;

            cardUi.gameObject.transform.SetParent(animator.AnimationObjectRoot, false);

            // Starts half a card width left of the animator root, the same offset used for the
            // preview card.
            cardUi.CardRectTrans.anchoredPosition = new Vector2(handsCardBaseRect.rect.width * -0.5f, 0);
            cardUi.DisplayNavigation = false;
            cardUi.Index = drawCardIndex;

            if (firstDraw && 1 == drawCount)
            {
                // デッキをシャッフルする音
                AtomSoundManager.PlaySe(SeCue.battle_shuffle);
            }
            else
            {
                // カードを配る音
                AtomSoundManager.PlaySe(SeCue.battle_draw);
            }

            bool finished = false;

            // Hand size when the animation began. If it differs when the callback runs, the slot
            // is recomputed against the current hand.
            int beforeCardNum = Instance.handsUi.Count;

            animator.onFinishedAnimation = () =>
            {
                var handsCards = BattleCardManager.GetHands();

                // The card may have been removed by game logic during the animation. In that case
                // it is discarded instead of placed, but its queued slot is still consumed.
                bool existHand = handsCards.Contains(cardUi.BattleCard);

                int index = Instance.insertIndices.Peek();
                string dealKeyString = "DrawAnimation" + index;
                // アニメーション中に手持の枚数が変わっていたら差し込み位置を計算し直す
                if (Instance.handsUi.Count != beforeCardNum && existHand)
                {
                    index = InsertCardIndex(cardUi);
                    cardUi.Index = index;
                }

                Vector2 pos = GetHandsCardPos(index);
                if (existHand)
                {
                    cardUi.gameObject.transform.SetParent(handsRoot, false);
                    cardUi.CardRectTrans.anchoredPosition = pos;

                    cardUi.DisplayNavigation = true;

                    cardUi.DrawFlash();

                    if (BattleManager.FieldMasterSentai != null)
                    {
                        cardUi.UpdateNavigation(false);
                    }

                    // Reaching a full hand during the opening deal starts combo change mode.
                    if (handsCardCount >= BattleCardManager.HAND_NUM && firstDraw)
                    {
                        BattleComboManager.ChangeModeStart();
                    }

                    if (Instance.handleDetailCard)
                    {
                        Instance.handleDetailCard = false;
                    }
                    
                    // Opening deals append in draw order; later draws insert at the sorted slot,
                    // shifting the cards after it.
                    if (!firstDraw)
                    {
                        Instance.handsUi.Insert(index, cardUi);
                    }
                    else
                    {
                        Instance.handsUi.Add(cardUi);
                    }

                    Instance.insertIndices.Dequeue();

                }
                else
                {
                    Instance.insertIndices.Dequeue();
                    Discard(cardUi.BattleCard, false);
                }

                finished = true;
                // Returns the animator so the next draw can use it.
                animatorQueue.Enqueue(animator);

                EnableDealCard(true, dealKeyString);


                // The full re-sort and navigation refresh happen only after the opening deal and
                // when no freed slots remain to fill.
                if ((!emptyIndices.Any()) && !firstDraw)
                {
                    Instance.SortHandsUi();
                    ShowSameSentaiGuide();
                    UpdateCardNavigation();
                    BattleManager.UIControl.SetEnableSentaiChangeButton(true);
                }
            };

            animator.PlayDrawCardAnimation(drawCardIndex);

            HideSameSentaiGuide();

            if (Instance.nextCardQueue.Any())
            {
                var nextCardUi = this.nextCardQueue.Peek();
                nextCardUi.gameObject.transform.SetParent(nextCard, false);
                nextCardUi.CardRectTrans.anchoredPosition = new Vector2(handsCardBaseRect.rect.width * -0.5f, 0);
                nextCardUi.DisplayNavigation = false;
            }

            while (!finished)
            {
                yield return 0;
            }

            // Ends the opening phase after HAND_NUM draws; from then on draws are sorted into
            // place.
            if (drawCount >= BattleCardManager.HAND_NUM)
            {
                firstDraw = false;
            }
        }

        /// <summary>
        /// Slot the card would take if added to the current hand and sorted, found by sorting a
        /// copy with the card included.
        /// </summary>
        private static int InsertCardIndex(BattleCardUi cardUi)
        {
            List<BattleCardUi> resultHands = new List<BattleCardUi>(Instance.handsUi);
            resultHands.Add(cardUi);
            resultHands = Instance.SortBattleCardUis(resultHands);
            return resultHands.IndexOf(cardUi);
        }

        /// <summary>
        /// 単一
        /// </summary>
        /// <param name="card"></param>
        /// <param name="isSameSentai"></param>
        public static void Discard(BattleCard card, bool isSameSentai = false, bool discardEffect = false)
        {
            // Only cards in the hands dictionary are affected; any other card is ignored and the
            // count stays unchanged.
            if (Instance.hands.ContainsKey(card))
            {
                var handsCardUi = Instance.hands[card];

                if (discardEffect)
                {
                    var effect = EffectManager.CreateEffect(Effect.eff_ui_card_break, Vector3.zero, Quaternion.identity);
                    effect.transform.SetParent(handsCardUi.CardRectTrans.parent, false);
                    effect.transform.position = handsCardUi.CardRectTrans.position;
                    effect.transform.rotation = handsCardUi.CardRectTrans.rotation;
                }

                // A normal discard returns the view to the pool at once. A same-sentai discard
                // parks it in sentaiChangeSlideCards for SlideSentaiChangeCards to animate and
                // pool later.
                if (!isSameSentai)
                {
                    handsCardUi.gameObject.transform.SetParent(Instance.cardPoolRoot, false);
                    Instance.poolCardUi.Enqueue(handsCardUi);
                }
                else
                {
                    Instance.sentaiChangeSlideCards.Add(handsCardUi);
                }

                Instance.hands.Remove(card);


                // A card still animating is in hands but not yet in handsUi, so no slot is freed
                // for it.
                if (Instance.handsUi.Contains(handsCardUi))
                {
                    int index = handsCardUi.Index;
                    Instance.emptyIndices.Add(index);
                    // Kept ascending so PlayDrawCardAnimation's emptyIndices[0] is always the
                    // lowest free slot.
                    Instance.emptyIndices.Sort();
                    Instance.handsUi.Remove(handsCardUi);

                    handsCardUi.Finalaize();
                }

                Instance.handsCardCount--;

                Instance.isDirtySort = true;

            }
        }

        /// <summary>
        /// Tweens each placed card to its index in sortedCards over 0.2 s, blocking dealing and the
        /// draw observer for that time. A card absent from sortedCards gets index -1, one card
        /// width left of the base.
        /// </summary>
        public static IEnumerator StartSlideCardAnimation(List<BattleCardUi> sortedCards, Action onFinishedEvent = null)
        {
            Instance.playingSlideAnimation = true;
            EnableDealCard(false, "SlideCard");

            float duration = 0.2f;
            duration = 0.2f;

            for (int i = 0; i < Instance.handsUi.Count; i++)
            {
                int index = sortedCards.IndexOf(Instance.handsUi[i]);

                Vector2 from = Instance.handsUi[i].CardRectTrans.anchoredPosition;
                Vector2 to = GetHandsCardPos(index);
                uTweenAnchoredPosition.Begin(Instance.handsUi[i].gameObject, from, to, duration);
            }

            yield return new WaitForSeconds(duration);

            Instance.playingSlideAnimation = false;

            EnableDealCard(true, "SlideCard");

            onFinishedEvent?.Invoke();
        }


        /// <summary>
        /// Same steps as the single-argument overload below.
        /// </summary>
        public static void ShowDetailCard(BattleCard card, Sprite sprite, string costUp, string costRight, string costLeft, Vector3 pos)
        {
            if (!Instance.visible)
                return;
            Instance.handleDetailCard = true;

            if (null != Instance.moveTowardCouroutine)
            {
                Instance.StopCoroutine(Instance.moveTowardCouroutine);
                Instance.moveTowardCouroutine = null;
            }

            Instance.detailCard.SetCardData(card);

            Vector3 vec = Instance.detailCard.Trans.position;
            Instance.detailCard.transform.position = vec;

            // Discards any leftover drag offset and starts the card at the default position
            // recorded in AwakeSingleton.
            Vector2 anchoredPos = Instance.detailCard.RectTrans.anchoredPosition;

            anchoredPos = Instance.defaultShowPosition;
            Instance.detailCard.RectTrans.anchoredPosition = anchoredPos;

            Instance.showPosition = Instance.detailCard.RectTrans.anchoredPosition;


            Instance.detailCard.ShowDetailCard();
            Instance.descriptionControl.gameObject.SetActive(true);
            Instance.descriptionControl.Init(card);

            // Opening the detail card adds the "drag" key, which pauses battle time until
            // HideDetailCard removes it.
            SetDealingCard(true, "drag");
        }

        /// <summary>
        /// Shows the detail card at its default position with its description, and pauses battle
        /// time through the "drag" dealing key.
        /// </summary>
        public static void ShowDetailCard(BattleCard card)
        {
            if (!Instance.visible)
                return;
            Instance.handleDetailCard = true;

            if (null != Instance.moveTowardCouroutine)
            {
                Instance.StopCoroutine(Instance.moveTowardCouroutine);
                Instance.moveTowardCouroutine = null;
            }

            Instance.detailCard.SetCardData(card);

            Vector3 vec = Instance.detailCard.Trans.position;
            Instance.detailCard.transform.position = vec;

            Vector2 anchoredPos = Instance.detailCard.RectTrans.anchoredPosition;

            anchoredPos = Instance.defaultShowPosition;
            Instance.detailCard.RectTrans.anchoredPosition = anchoredPos;

            Instance.showPosition = Instance.detailCard.RectTrans.anchoredPosition;


            Instance.detailCard.ShowDetailCard();

            Instance.descriptionControl.gameObject.SetActive(true);
            Instance.descriptionControl.Init(card);

            SetDealingCard(true, "drag");
        }

        /// <summary>
        /// Undoes ShowDetailCard, including the "drag" key. If that was the last dealing key,
        /// battle time resumes.
        /// </summary>
        public static void HideDetailCard()
        {
            VisibleCantUseCardText(false);

            Instance.detailCard.HideDetailCard();
            Instance.descriptionControl.gameObject.SetActive(false);
            VisibleNavigationSentaiChange(false);
            VisibleNavigationSentaiChangeArrow(false);
            Instance.handleDetailCard = false;

            SetDealingCard(false, "drag");
        }

        /// <summary>
        /// Eases the detail card toward showPosition plus the drag vector. Drags in a direction
        /// whose action is unavailable are clamped so the card does not leave its rest line; when
        /// some requirement in the enable mask is missing, the matching warning is shown.
        /// </summary>
        public static void MoveDetailCard(Vector2 move, FlickDirection dir, bool existsSkill, int enable, bool sentaiChange = false)
        {
            if (!Instance.visible)
                return;
            if (null != Instance.moveTowardCouroutine)
            {
                Instance.StopCoroutine(Instance.moveTowardCouroutine);
                Instance.moveTowardCouroutine = null;
            }

            Vector2 dest = Instance.showPosition + move;

            float threshold = 1f;

            Action action = null;

            switch (dir)
            {
                case FlickDirection.Right:
                    if (!existsSkill)
                    {
                        if (dest.x > Instance.showPosition.x)
                        {
                            dest.x = Instance.showPosition.x;
                        }
                    }
                    break;

                case FlickDirection.Left:
                    if (!existsSkill)
                    {
                        if (dest.x < Instance.showPosition.x)
                        {
                            dest.x = Instance.showPosition.x;
                        }
                    }
                    break;

                case FlickDirection.Up:
                    {
                        // Example with showPosition.y of 0 and a skill present: a drag to y 30
                        // becomes 24 when sentaiChange is set and 48 otherwise. Without a skill,
                        // any upward drag stays at 0.
                        if (!existsSkill && dest.y > Instance.showPosition.y)
                        {
                            dest.y = Instance.showPosition.y;
                        }
                        // 戦隊変更制限外処理
                        else if (dest.y > Instance.showPosition.y + SentaiChangeLimitPosY && sentaiChange)
                        {
                            dest.y = Instance.showPosition.y + SentaiChangeLimitPosY;
                        }
                        else if (dest.y > Instance.showPosition.y + SentaiChangeLimitPosY)
                        {
                            dest.y = Instance.showPosition.y + SentaiChangeLimitPosY * 2;
                        }
                    }

                    // The one-shot callback fires once the eased position is within 9 units, where
                    // other directions use 1.
                    threshold = 9f;

                    action = () =>
                    {
                        bool isOverDestLimit = Instance.detailCard.RectTrans.anchoredPosition.y == Instance.showPosition.y + SentaiChangeLimitPosY;
                        // 制限に達する所で戦隊変更可能を表現
                        if (existsSkill && !isOverDestLimit && dest.y == Instance.showPosition.y + SentaiChangeLimitPosY)
                        {
                        }
                    };


                    break;

                case FlickDirection.Down:
                    if (!existsSkill)
                    {
                        if (dest.y < Instance.showPosition.y)
                        {
                            dest.y = Instance.showPosition.y;
                        }
                    }
                    break;
            }

            // 各カードのコストで未達成 Detailが移動した時
            // もしくは 戦隊変更を行った時

            bool enablecost = 7 != enable && existsSkill;
            if (enablecost)
            {
                // コスト、Vゲージ、条件の何れか1つでも足りない場合
                if (dir == FlickDirection.Left || dir == FlickDirection.Right)
                {
                    if ((enable & 1) == 0)
                    {
                        VisibleCantUseCardText(enablecost, "ソウルが足りません");
                    }
                    else if ((enable & 2) == 0)
                    {
                        VisibleCantUseCardText(enablecost, "V必殺技ゲージが足りません");
                    }
                    else if ((enable & 4) == 0)
                    {
                        VisibleCantUseCardText(enablecost, "使用条件を満たしていません");
                    }


                }
                // 戦隊変更
                else if (dir == FlickDirection.Up)
                {
                    VisibleCantUseCardText(enablecost, "ソウルが足りません");
                }

            }
            else
            {
                // Hides the warning and clears its text, so the next warning replays its animation
                // and sound.
                VisibleCantUseCardText(enablecost);
            }

            Instance.moveTowardCouroutine = Instance.StartCoroutine(MoveTowardsCard(Instance.detailCard.RectTrans.anchoredPosition, dest, threshold, action));
            if (existsSkill)
            {
                PlayFlickFlashBase(dir);
            }

        }

        /// <summary>
        /// Eases with the exponential curve 1 − 2^(−10t/duration). The card covers about 97% of the
        /// move by half of the one-second duration and 99.9% at the end. Time advances by
        /// fixedDeltaTime on each end of frame.
        /// </summary>
        static IEnumerator MoveTowardsCard(Vector2 start, Vector2 dest, float threshold, Action oneShot = null)
        {
            float duration = 1f;
            float currentTime = 0f;
            Vector2 move = dest - start;

            bool doesOneShotEvent = false;

            while (true)
            {
                currentTime += Time.fixedDeltaTime;
                currentTime = Mathf.Min(currentTime, duration);

                Vector2 moveTo = move * (-Mathf.Pow(2, -10 * currentTime / duration) + 1) + start;
                Instance.detailCard.RectTrans.anchoredPosition = moveTo;

                var sqrMagnitude = moveTo.sqrMagnitude;
                // Both checks use the magnitude of the eased anchored position itself, and the
                // loop exits by snapping to dest only once that position is within 1 unit of the
                // origin.
                if (!doesOneShotEvent && sqrMagnitude < Mathf.Pow(threshold, 2))
                {
                    oneShot?.Invoke();
                    doesOneShotEvent = true;
                }

                if (moveTo.sqrMagnitude < Mathf.Pow(1, 2))
                {
                    Instance.detailCard.RectTrans.anchoredPosition = dest;
                    break;
                }

                yield return new WaitForEndOfFrame();
            }
        }

        public static void PlayFlickFlashBase(FlickDirection dir)
        {
            Instance.descriptionControl.FlickFlashPlay(dir);
        }

        public static void StopFlickFlashBase()
        {
            Instance.descriptionControl.FlickFlashStop();
        }

        /// <summary>
        /// Slides the detail card 300 units in the flick direction. An up flick instead plays the
        /// sentai change animation.
        /// </summary>
        public static void SlideDetailCard(FlickDirection dir)
        {
            VisibleCantUseCardText(false);
            float moveDistance = 300;
            Vector2 dest = Instance.showPosition;
            switch (dir)
            {
                case FlickDirection.Up:
                    dest.y += moveDistance;
                    break;

                case FlickDirection.Right:
                    dest.x += moveDistance;
                    break;

                case FlickDirection.Down:
                    dest.y -= moveDistance;
                    break;

                case FlickDirection.Left:
                    dest.x -= moveDistance;
                    break;
            }

            Instance.descriptionControl.gameObject.SetActive(false);

            if ( dir == FlickDirection.Up )
            {
                Instance.detailCard.StartSentaiChangeAnimation();
            }
            else
            {
                Instance.detailCard.StartFlickSlideAnimation(dest);
            }
        }

        public static void StartSentaiChangeCardsSlide(BattleCardUi cardUi)
        {
            Instance.StartCoroutine(Instance.SlideSentaiChangeCards(cardUi));
        }

        /// <summary>
        /// Moves each parked same-sentai card up 300 units while fading it out over 0.5 s after a
        /// 0.2 s delay, then returns every one to the pool.
        /// </summary>
        IEnumerator SlideSentaiChangeCards(BattleCardUi cardUi)
        {
            float duration = 0.5f;
            float delay = 0.2f;

            for (int i = 0; i < sentaiChangeSlideCards.Count; ++i)
            {
                var ui = sentaiChangeSlideCards[i];

                float moveDistance = 300;
                var from = ui.CardRectTrans.anchoredPosition;
                var to = from;
                to.y += moveDistance;
                var tweenPos = uTweenAnchoredPosition.Begin(ui.gameObject, from, to, duration, delay);
                var tweenAlpha = uTweenAlpha.Begin(ui.gameObject, duration, delay, 1, 0);
                tweenPos.easeType = EaseType.easeInQuart;
                tweenAlpha.easeType = EaseType.easeInQuart;
            }

            yield return new WaitForSeconds(duration + delay);

            for (int i = 0; i < sentaiChangeSlideCards.Count; ++i)
            {
                sentaiChangeSlideCards[i].gameObject.transform.SetParent(Instance.cardPoolRoot, false);
                Instance.poolCardUi.Enqueue(sentaiChangeSlideCards[i]);
            }
            sentaiChangeSlideCards.Clear();
        }

        /// <summary>
        /// Clears the manager's wait list before the views slide away, and releases the "standby"
        /// dealing key.
        /// </summary>
        public static void StartAttackCardsSlide()
        {
            BattleCardManager.ResetWaitHands();
            Instance.StartCoroutine(Instance.SlideAttackCards());
            SetDealingCard(false, "standby");
        }

        IEnumerator SlideAttackCards()
        {
            float duration = 0.5f;
            float delay = 0f;

            for (int i = 0; i < standByCards.Count; ++i)
            {
                BattleCardUi ui = standByCards[i];
                // Played cards are left alone and are not pooled here; only unplayed standby views
                // fly off and return to the pool.
                if (!ui.IsPlayed)
                {
                    float moveDistance = 300;
                    var from = ui.CardRectTrans.anchoredPosition;
                    var to = from;
                    to.y += moveDistance;
                    var tweenPos = uTweenAnchoredPosition.Begin(ui.gameObject, from, to, duration, delay);
                    var tweenAlpha = uTweenAlpha.Begin(ui.gameObject, duration, delay, 1, 0);
                    tweenPos.easeType = EaseType.easeInQuart;
                    tweenAlpha.easeType = EaseType.easeInQuart;
                }
            }

            yield return new WaitForSeconds(duration + delay);

            for (int i = 0; i < standByCards.Count; ++i)
            {
                BattleCardUi ui = standByCards[i];
                if (!ui.IsPlayed)
                {
                    ui.gameObject.transform.SetParent(Instance.cardPoolRoot, false);
                    Instance.poolCardUi.Enqueue(ui);
                }
            }

            standByCards.Clear();
            // Also clears the same-sentai slide list, so views parked there are dropped without
            // being pooled.
            sentaiChangeSlideCards.Clear();
        }

        /// <summary>
        /// Restricts dealing to cards with this strCid and a non-NONE action. Hand cards are
        /// refreshed only while dealing is enabled; otherwise EnableDealCard applies the filter
        /// when dealing reopens.
        /// </summary>
        public static void SetCanDealCard(string cardName)
        {
            Instance.canDealCard = cardName;

            if (Instance.enableDeal)
            {
                foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
                {
                    BattleCard.ActionType type = pair.Value.CurrentType;

                    if (type != BattleCard.ActionType.NONE && pair.Value.BattleCard.card.mCard.strCid == cardName)
                    {
                        pair.Value.EnableDeal(true);
                    }
                    else
                    {
                        pair.Value.EnableDeal(false);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Removes the restriction. It judges each card by NaviType, unlike EnableDealCard, which
        /// uses CurrentType.
        /// </summary>
        public static void ClearCanDealCard()
        {
            Instance.canDealCard = string.Empty;
            foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
            {
                BattleCard.ActionType type = pair.Value.NaviType;
                if (type != BattleCard.ActionType.NONE)
                {
                    pair.Value.EnableDeal(Instance.enableDeal);
                }
                else
                {
                    pair.Value.EnableDeal(false);
                }
            }
        }

        /// <summary>
        /// Adds the key when disabling and removes it when enabling; duplicate calls change
        /// nothing. Dealing is on only when no key remains, e.g. "SlideCard" and "cardDrawAll" both
        /// held keep it off until both are released.
        /// </summary>
        public static void EnableDealCard(bool enable, string keyString = "action")
        {
            if (string.IsNullOrEmpty(keyString)) { return; }
            var keyName = keyString;
            if (!enable && !Instance.enableDealCardKey.Contains(keyName))
            {
                Instance.enableDealCardKey.Add(keyName);
            }
            else if (enable && Instance.enableDealCardKey.Contains(keyName))
            {
                Instance.enableDealCardKey.Remove(keyName);
            }

            Instance.enableDeal = 0 == Instance.enableDealCardKey.Count;

            // True when a single dealable card has been set via SetCanDealCard; only that card may
            // then be enabled.
            bool noCanDealCard = !string.IsNullOrEmpty(Instance.canDealCard);
            if (Instance.enableDeal)
            {
                // The operation sound plays on every call that leaves dealing enabled, even when
                // it was already enabled.
                AtomSoundManager.PlaySe(SeCue.battle_operation);

                foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
                {
                    BattleCard.ActionType type = pair.Value.CurrentType;
                    if (type != BattleCard.ActionType.NONE && (!noCanDealCard || Instance.canDealCard == pair.Value.BattleCard.card.mCard.strCid))
                    {
                        pair.Value.EnableDeal(Instance.enableDeal);
                    }
                    else
                    {
                        pair.Value.EnableDeal(false);
                    }
                }
            }
            else
            {
                foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
                {
                    pair.Value.EnableDeal(false);
                }
            }
        }

        public static bool IsEnableDealCardKey(string key = "action")
        {
            return Instance.enableDealCardKey.Contains(key);
        }

        /// <summary>
        /// True when nothing blocks dealing, or when the only blocking key is the one given; two or
        /// more keys always give false.
        /// </summary>
        public static bool IsEnableDealWithouCardKey(string key = "action")
        {
            var count = Instance.enableDealCardKey.Count;

            if (count == 0)
            {
                return true;
            }
            else if (2 <= count)
            {
                return false;
            }

            return Instance.enableDealCardKey.Contains(key);
        }

        /// <summary>
        /// Adds or removes a dealing key. Only when the empty/non-empty state of the set flips does
        /// it switch battle time scale between 0 and 1 and toggle the background or the hand
        /// selection UI.
        /// </summary>
        public static void SetDealingCard(bool enable, string key = "drag")
        {
            // Runs before the key checks, so the field logo's name follows every call, including
            // calls with an empty key.
            BattleManager.UIControl.fieldSentaiLogoUi.setSentaiName(enable == false);

            if (string.IsNullOrEmpty(key)) { return; }
            int keyCode = key.GetHashCode();
            if (enable && !Instance.isDealingCardKey.Contains(keyCode))
            {
                Instance.isDealingCardKey.Add(keyCode);
            }
            else if (!enable && Instance.isDealingCardKey.Contains(keyCode))
            {
                Instance.isDealingCardKey.Remove(keyCode);
            }

            var prevDeal = Instance.isDealingCard;

            Instance.isDealingCard = 0 != Instance.isDealingCardKey.Count;
            UpdateCardNavigation();

            if (prevDeal != Instance.isDealingCard)
            {
                if (Instance.isDealingCard)
                {
                    BattleTimeControl.dealCardTimeScale = 0f;

                    keyCode = "sentaiChange".GetHashCode();
                    // During a sentai change the hand selection UI opens instead of the plain
                    // background.
                    if (Instance.isDealingCardKey.Contains(keyCode))
                    {
                        BattleManager.UIControl.handsSelectUi.Init();
                    }
                    else
                    {
                        Instance.backGround.gameObject.SetActive(true);
                    }
                }
                else
                {
                    Instance.backGround.gameObject.SetActive(false);
                    BattleManager.UIControl.handsSelectUi.Close();
                    BattleTimeControl.dealCardTimeScale = 1f;
                }
            }
        }

        public static bool IsDealingCardKey(string key = "drag")
        {
            return Instance.isDealingCardKey.Contains(key.GetHashCode());
        }

        /// <summary>
        /// Counts consecutive enables: from -1 the first enable gives 1, the next 2, and any
        /// disable resets the count to -1.
        /// </summary>
        public static void EnableChaninMode(bool enable)
        {
            Instance.chainMode = enable;

            if( enable )
            {
                if( noAsyncChainCount < 0 )
                {
                    noAsyncChainCount = 0;
                }
                noAsyncChainCount++;
            }
            else
            {
                noAsyncChainCount = -1;
            }

            BattleManager.UIControl.UpdateEnableComboButton();
        }

        public static void EnableSkillMode(bool enable)
        {
            Instance.skillMode = enable;
            BattleManager.UIControl.UpdateEnableComboButton();
        }

        public static void UpdateCardNavigation()
        {
            UpdateCardForceNavigation();
        }

        public static void UpdateCardForceNavigation(bool force = false)
        {
            if (!Instance.visible)
                return;
            foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
            {
                pair.Value.UpdateNavigation(force);
            }
        }

        public static void UpdateCardCost()
        {
            if (!Instance.visible)
                return;
            foreach (KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
            {
                pair.Value.UpdateCost();
            }

            if (Instance.handleDetailCard)
            {
                Instance.detailCard.UpdateCost();
            }

        }

        /// <summary>
        /// Shows the next chain step, wrapping after 3. Chain 0 shows 1, chain 2 shows 3, chain 3
        /// wraps to 1.
        /// </summary>
        public static void UpdateChainNavigation(int chain)
        {
            int currentChain = chain + 1;

            if (currentChain > 3)
                currentChain = 1;

            foreach ( KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
            {
                pair.Value.StartAttackNavigationAnimation(currentChain);
                pair.Value.SetChainCount(currentChain);
            }

            // Cards still queued or previewed get the count too, so they show the right step once
            // placed.
            foreach ( BattleCardUi cardUi in Instance.drawCardQueue)
            {
                cardUi.SetChainCount(currentChain);
            }

            foreach ( BattleCardUi cardUi in Instance.nextCardQueue)
            {
                cardUi.SetChainCount(currentChain);
            }
        }

        public static void ResetChainNavigation()
        {
            foreach ( KeyValuePair<BattleCard, BattleCardUi> pair in Instance.hands)
            {
                pair.Value.StartAttackNavigationAnimation(1);
                pair.Value.SetChainCount(1);
            }

            foreach ( BattleCardUi cardUi in Instance.drawCardQueue)
            {
                cardUi.SetChainCount(1);
            }

            foreach ( BattleCardUi cardUi in Instance.nextCardQueue)
            {
                cardUi.SetChainCount(1);
            }
        }

        /// <summary>
        /// The scale tween and fail sound replay only when the text changes, so holding the same
        /// warning does not repeat them. Hiding with a differing text clears the text, which makes
        /// the next warning count as new.
        /// </summary>
        public static void VisibleCantUseCardText(bool visible, string text = "")
        {
            if (visible && (Instance.textCantUseCard.text != text))
            {
                Instance.imageCantUseCard.gameObject.SetActive(visible);
                Instance.imageCantUseCard.GetComponent<uTweenScale>().RePlay();
                Instance.textCantUseCard.text = text;
                AtomSoundManager.PlaySe(SeCue.button_fail);
            }
            else if (visible)
            {
                Instance.imageCantUseCard.gameObject.SetActive(true);
            }
            else if (Instance.textCantUseCard.text != text)
            {
                Instance.textCantUseCard.text = text;
                Instance.imageCantUseCard.gameObject.SetActive(false);
            }
            else
            {
                Instance.imageCantUseCard.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Animates the hand rect's width through the tween, with the mask clipping the cards
        /// meanwhile. Listeners are replaced rather than added, so repeated calls do not stack
        /// handlers; the mask turns off when the tween ends.
        /// </summary>
        public static void PlaySentaiComboMaskScroll(float duration)
        {
            Instance.handsMask.enabled = true;
            Instance.maskScrollAnimation.enabled = true;
            Instance.maskScrollAnimation.duration = duration;

            Instance.maskScrollAnimation.onUpdateEvent.RemoveAllListeners();

            Instance.maskScrollAnimation.onUpdateEvent.AddListener((float val, bool isFinished) =>
            {
                Vector2 sizeDelta = Instance.handsRectTrans.sizeDelta;
                sizeDelta.x = val;
                Instance.handsRectTrans.sizeDelta = sizeDelta;
            });

            Instance.maskScrollAnimation.onFinished.RemoveAllListeners();
            Instance.maskScrollAnimation.onFinished.AddListener(() =>
            {
                Instance.handsMask.enabled = false;
                Instance.maskScrollAnimation.enabled = false;
            });

            Instance.maskScrollAnimation.RePlay();
        }

        public static Sprite GetSmallLogo(int sentaiId)
        {
            return Instance.sentaiEmblem.GetSmallLogo(sentaiId);
        }

        public static Sprite GetSmallLogoLight(int sentaiId)
        {
            return Instance.sentaiEmblem.GetSmallLogoLight(sentaiId);
        }

        /// <summary>
        /// Returns a new list with the field sentai's cards first and all others after, each group
        /// ordered by BattleCardManager.ComapareBattleCard; the input list is not reordered.
        /// </summary>
        List<BattleCardUi> SortBattleCardUis(List<BattleCardUi> cardUiList)
        {
            int sentaiId = GetFieldSentaiId();

            List<BattleCardUi> sameCards = new List<BattleCardUi>();
            List<BattleCardUi> otherCards = new List<BattleCardUi>();

            for (int i = 0; i < cardUiList.Count; i++)
            {
                BattleCardUi cardUi = cardUiList[i];
                int cardSentaiId = cardUi.BattleCard.card.mSentai.sid;

                if (cardSentaiId == sentaiId)
                {
                    sameCards.Add(cardUi);
                }
                else
                {
                    otherCards.Add(cardUi);
                }
            }

            sameCards.Sort(ComapareBattleCardUi);
            otherCards.Sort(ComapareBattleCardUi);

            List<BattleCardUi> result = new List<BattleCardUi>(sameCards);
            result.AddRange(otherCards);

            return result;
        }

        /// <summary>
        /// Replaces handsUi with its sorted copy and renumbers Index so each view's index matches
        /// its slot.
        /// </summary>
        private void SortHandsUi()
        {
            this.handsUi = SortBattleCardUis(this.handsUi);

            for (int i = 0; i < this.handsUi.Count; i++)
            {
                this.handsUi[i].Index = i;
            }

            this.isDirtySort = false;
        }

        /// <summary>
        /// Snaps every placed card to its slot position without tweening.
        /// </summary>
        public static void UpdateBattleCardUis()
        {
            for (int i = 0; i < Instance.handsUi.Count; i++)
            {
                Vector2 pos = GetHandsCardPos(i);
                Instance.handsUi[i].CardRectTrans.anchoredPosition = pos;
            }
        }

        int ComapareBattleCardUi(BattleCardUi x, BattleCardUi y)
        {
            BattleCard cardX = x.BattleCard;
            BattleCard cardY = y.BattleCard;

            return BattleCardManager.ComapareBattleCard(cardX, cardY);
        }

        public static void ShowSameSentaiGuide()
        {
            Instance.UpdateHandsSameSentaiGuide();
        }

        public static void HideSameSentaiGuide()
        {
        }
        void UpdateHandsSameSentaiGuide()
        {
        }
        void SetFrameEdgeAnimation(bool enable)
        {
            List<BattleCardUi> sameSentaiCardUis = SingletonMonoBehaviour<HandsUi>.Instance.handsUi;

            for (int i = 0; i < SingletonMonoBehaviour<HandsUi>.Instance.handsUi.Count; i++)
            {
                SingletonMonoBehaviour<HandsUi>.Instance.handsUi[i].SetFrameEdgeAnimation(enable);
            }
        }

        void ChangeFieldSentaiLogo(int sentaiId)
        {
            BattleManager.UIControl.fieldSentaiLogoUi.ChangeLogo(sentaiId);
        }

        /// <summary>
        /// Alpha tween progress of the first card from the field master's sentai, or -1 when there
        /// is none.
        /// </summary>
        public float FrameEdgeAnimationTime()
        {
            BattleCardUi cardUi = handsUi.Find(x => x.BattleCard.card.mSentai.sid == BattleManager.FieldMasterSentai.sid);
            if (cardUi != null) { return cardUi.FrameTweenAlpha.factor; }
            else { return -1f; }
        }

        /// <summary>
        /// Counts how many distinct sentai groups with same-sentai cards come before this card in
        /// sorted order. With sorted sentai A, A, B, B, C and the C card asked, A counts once, the
        /// second A repeats the previous id, B counts once, giving 2. It returns -1 for cards not
        /// placed or without a same-sentai card.
        /// </summary>
        public static int GetSentaiIndex(BattleCardUi cardUi)
        {
            if (Instance.handsUi.Contains(cardUi) && BattleCardManager.ExistSameSentaiCard(cardUi.BattleCard))
            {
                List<BattleCardUi> sortedCardUi = SingletonMonoBehaviour<HandsUi>.Instance.SortBattleCardUis(SingletonMonoBehaviour<HandsUi>.Instance.handsUi);
                int cardUiIndex = sortedCardUi.IndexOf(cardUi);
                int sentaiIndex = 0;
                int cardSentaiId = cardUi.BattleCard.card.mSentai.sid;
                int prevSentaiId = -1;
                for (int i = 0; i < cardUiIndex; i++)
                {
                    BattleCardUi checkCard = sortedCardUi[i];
                    int checkSentaiId = checkCard.BattleCard.card.mSentai.sid;
                    if ( BattleCardManager.ExistSameSentaiCard(checkCard.BattleCard) && cardSentaiId != checkSentaiId && prevSentaiId != checkSentaiId)
                    {
                        sentaiIndex++;
                    }
                    prevSentaiId = checkSentaiId;
                }

                return sentaiIndex;
            }
            return -1;
        }

        public static void VisibleNavigationSentaiChange(bool visible)
        {
            if (visible)
            {
                Instance.detailCard.ShowNavigationSentaiChange();

                for (int i = 0; i < Instance.sameSentaiCards.Count; i++)
                {
                    BattleCardUi sameSentaiCard = Instance.sameSentaiCards[i];
                    sameSentaiCard.ShowNavigationSentaiChangeCahrge();
                }
            }
            else
            {
                Instance.detailCard.HideNavigationSentaiChange();

                for (int i = 0; i < Instance.sameSentaiCards.Count; i++)
                {
                    BattleCardUi sameSentaiCard = Instance.sameSentaiCards[i];
                    sameSentaiCard.HideNavigationSentaiChangeCahrge();
                }
            }
        }

        public static void VisibleNavigationSentaiChangeArrow(bool visible)
        {
            if (visible)
            {
                Instance.detailCard.ShowNavigationSentaiChangeArrow();

                for (int i = 0; i < Instance.sameSentaiCards.Count; i++)
                {
                    BattleCardUi sameSentaiCard = Instance.sameSentaiCards[i];
                    sameSentaiCard.ShowNavigationSentaiChange();
                }
            }
            else
            {
                Instance.detailCard.HideNavigationSentaiChangeArrow();

                for (int i = 0; i < Instance.sameSentaiCards.Count; i++)
                {
                    BattleCardUi sameSentaiCard = Instance.sameSentaiCards[i];
                    sameSentaiCard.HideNavigationSentaiChange();
                }
            }
        }

        /// <summary>
        /// Before a field master is set, the player's start card decides which sentai sorts first.
        /// </summary>
        int GetFieldSentaiId()
        {
            int sentaiId = -1;
            if (BattleManager.FieldMasterSentai != null)
            {
                sentaiId = BattleManager.FieldMasterSentai.sid;
            }
            else
            {
                sentaiId = BattleCardManager.PlayerStartCard.card.mSentai.sid;
            }

            return sentaiId;
        }

        /// <summary>
        /// Shows every placed card that was hidden, then closes the detail card. Cards
        /// mid-animation are not in handsUi and are left as they are.
        /// </summary>
        public static void ResetUi()
        {
            // カード非表示なら表示
            // カードめくり途中では手持リストに入っていないカードがあるから
            for (int i = 0; i < Instance.handsUi.Count; i++)
            {
                if (!Instance.handsUi[i].Visibility)
                {
                    Instance.handsUi[i].ShowCard();
                }
            }

            HideDetailCard();
            ShowSameSentaiGuide();
        }

        public static void EnableChain()
        {
            EnableChaninMode(true);
            DisableTrush();
        }

        public static void DisableChain(bool enableSort = false)
        {
            EnableChaninMode(false);
        }

        /// <summary>
        /// The first call only arms firstCardNotChainModeSentai; sentai chain mode turns on from
        /// the second call.
        /// </summary>
        public static void EnableSentaiChain()
        {
            if (!Instance.firstCardNotChainModeSentai)
            {
                Instance.firstCardNotChainModeSentai = true;
                return;
            }

            Instance.chainModeSentai = true;
        }

        public static void DisableSentaiChain()
        {
            Instance.chainModeSentai = false;
            SentaiChainSentaiID = -1;
        }

        public static void EnableTrush()
        {
            Instance.trushMode = true;
        }

        public static void DisableTrush()
        {
            Instance.trushMode = false;
        }

        public static void EnableSkill()
        {
            EnableSkillMode(true);
        }

        public static void DisableSkill()
        {
            EnableSkillMode(false);
        }

        /// <summary>
        /// Accepts a card only if it is not already standing by and the manager allows it to wait.
        /// The card is lifted 64 units, the "standby" dealing key pauses time, and true is
        /// returned.
        /// </summary>
        public static bool AddStandByCard(BattleCardUi cardUi)
        {
            if (!Instance.standByCards.Contains(cardUi) && BattleCardManager.CheckWaitHand(cardUi.BattleCard))
            {
                Instance.standByCards.Add(cardUi);
                BattleCardManager.AddWaitHands(cardUi.BattleCard);

                Vector2 pos = cardUi.CardRectTrans.anchoredPosition;
                pos.y += 64f;
                cardUi.CardRectTrans.anchoredPosition = pos;

                cardUi.SetStandByChain(true);
                SetDealingCard(true, "standby");
                ShowSameSentaiGuide();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lowers the card by the same 64 units. The "standby" key is released only when the last
        /// standby card is removed.
        /// </summary>
        public static bool RemoveStandByCard(BattleCardUi cardUi)
        {
            if (Instance.standByCards.Contains(cardUi))
            {
                Instance.standByCards.Remove(cardUi);
                BattleCardManager.RemoveWaitHands(cardUi.BattleCard);

                Vector2 pos = cardUi.CardRectTrans.anchoredPosition;
                pos.y -= 64f;
                cardUi.CardRectTrans.anchoredPosition = pos;

                cardUi.SetStandByChain(false);
                if (Instance.standByCards.Count == 0)
                {
                    SetDealingCard(false, "standby");
                }
                return true;
            }
            return false;
        }

        public static void ResetStandByAll()
        {
            // Iterates a copy because RemoveStandByCard removes entries from standByCards during
            // the loop.
            List<BattleCardUi> standByCardsTmp = new List<BattleCardUi>(SingletonMonoBehaviour<HandsUi>.Instance.standByCards);
            int count = standByCardsTmp.Count;
            for (int i = 0; i < count; i++)
            {
                standByCardsTmp[i].SetStandByChain(false);
                RemoveStandByCard(standByCardsTmp[i]);
            }
            SingletonMonoBehaviour<HandsUi>.Instance.standByCards.Clear();
            BattleCardManager.ResetWaitHands();
        }

        public static void ResetStandBy(BattleCardUi cardUi)
        {
            if (SingletonMonoBehaviour<HandsUi>.Instance.standByCards.Contains(cardUi))
            {
                cardUi.SetStandByChain(false);
                RemoveStandByCard(cardUi);
            }
        }
    }

}
