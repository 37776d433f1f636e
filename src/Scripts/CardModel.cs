/*
 * Shows one card by putting together parts it gets from CardModelManager: a frame chosen by
 * rarity, an illustration texture or animation, and an emblem. It also keeps the cost numbers on
 * the frame up to date. SetCard is the entry point. Cost, movie and draw-mode calls check
 * cardFrame and do nothing while it is null, so they only have an effect after SetCard has run.
 * Other code may write the color and emission fields at any time, and LateUpdate forwards any
 * change to the frame and emblem. Despawn releases the frame through its own Despawn and clears
 * the card, and SetCard(null) does the same.
 */
using UnityEngine;

namespace Sentai
{
	/// <summary>
	/// カードの全体を表示するモデル
	/// </summary>
	public class CardModel : CustomMonoBehaviour
	{
		/// <summary>
		/// Unity layer indices: 0 is the Default layer and 5 is the built-in UI layer.
		/// </summary>
		public const int LAYER_3D = 0;
		public const int LAYER_UI = 5;

		/// <summary>
		/// StartMovie compares this against the image quality option, and a movie plays only when
		/// this level's integer value is at least the option's.
		/// </summary>
		[SerializeField]
		public MovieLevel movieLevel = MovieLevel.None;
		// レア
		public enum Rarity
		{
			Normal = 0,
			NPlus,
			Rare,
			Hero,
			Legend,
		}

		/// <summary>
		/// Set in the inspector. It picks the time control type in Init and turns on the battle
		/// back colors in UpdateCost.
		/// </summary>
		[SerializeField]
		private bool _isBattle;	// バトル中のカード
		public bool isBattle { get { return _isBattle; } }

		public MCard card { get; private set; }
		public CardFrameAccessor cardFrame { get; private set; }
		public EmblemAccessor emblemModel { get; private set; }
		private bool isSmall;
		[SerializeField]
		private UiModelBase.DrawMode drawMode;
		[SerializeField]
		private TextMesh debugText;
		private CardAnimation cardAnimation;
		public System.Action LoadFinishEvent;

		/// <summary>
		/// Other code writes color and emission freely. The matching caches let LateUpdate send a
		/// value to the frame and emblem only when it has changed since the last send.
		/// </summary>
		[System.NonSerialized]
		public Color color = new Color(1, 1, 1, 1);
		private Color colorCache = new Color(1, 1, 1, 1);
		[System.NonSerialized]
		public Color emission = new Color(0, 0, 0, 1);
		private Color emissionCache = new Color(0, 0, 0, 1);

		/// <summary>
		/// SetCard fills defaultCost from master data. currentCost is the value on display and can
		/// be changed by SetUpCost or SetRightCost. A value of -1 in both means the card has no
		/// skill for that slot.
		/// </summary>
		public class Cost
		{
			public int defaultCost { get; internal set; }
			public int currentCost { get; internal set; }
			public bool isSpCondition { get; internal set; }
		}
		/// <summary>
		/// Up holds the card's own cost, right holds the cost of skill ssid1, and left holds the
		/// cost of ssid2. Only up and right are drawn on the frame.
		/// </summary>
		private Cost _upCost = new Cost();
		public Cost upCost { get { return _upCost; } }
		private Cost _rightCost = new Cost();
		public Cost rightCost { get { return _rightCost; } }
		private Cost _leftCost = new Cost();
		public Cost leftCost { get { return _leftCost; } }

		[SerializeField]
		private Shader normalShader;

		public TimeControl timeControl { get; private set; }

		public void Awake()
		{
			Init();
		}

		/// <summary>
		/// Creates the time control only once, so later calls keep whatever is set, including one
		/// given through SetTimeControl. SetCard calls this too, so a time control exists even if
		/// SetCard runs before Awake.
		/// </summary>
		public void Init()
		{
			if (timeControl == null)
			{
				timeControl = isBattle ? new BattleTimeControl(false) : new TimeControl();
			}
		}

		/// <summary>
		/// The current frame gets the new time control at once. Frames taken later get it in
		/// SetCard.
		/// </summary>
		public void SetTimeControl(TimeControl timeControl)
		{
			this.timeControl = timeControl;
			if (cardFrame != null)
			{
				cardFrame.SetTimeControl(timeControl);
			}
		}

		/// <summary>
		/// Runs after every Update, so several writes to color within one frame lead to a single
		/// SetColor call. Example: an effect sets color to half alpha, colorCache differs, and the
		/// frame and emblem receive it. After that nothing is sent until color changes again.
		/// </summary>
		public void LateUpdate()
		{
			if (color != colorCache)
			{
				colorCache = color;
				if (cardFrame != null)
				{
					cardFrame.SetColor(color);
				}
				if (emblemModel != null)
				{
					emblemModel.SetColor(color);
				}
			}

			if (emission != emissionCache)
			{
				emissionCache = emission;
				if (cardFrame != null)
				{
					cardFrame.SetEmission(emission);
				}
				if (emblemModel != null)
				{
					emblemModel.SetEmission(emission);
				}
			}
		}

		// 小さい統一画像で表示する
		public void SetCardSmall(MCard card, bool autoStartMovie = true)
		{
			// isSmall is not reset anywhere here, so it stays true for any later SetCard call on
			// this model.
			isSmall = true;
			SetCard(card, autoStartMovie);
		}

		/// <summary>
		/// The order of steps matters. The shader goes onto the current frame first. For the same
		/// card, only the movie restarts. For a new card, the old movie is removed before the frame
		/// is reused or swapped, so no movie from the previous card keeps playing.
		/// </summary>
		public void SetCard(MCard card, bool autoStartMovie = true)
		{
			if (normalShader != null)
			{
				SetShader(normalShader);
			}

			// 同じカードなら、再設定しない
			if (this.card == card)
			{
				if (autoStartMovie)
				{
					StartMovie(true);
				}
				return;
			}

			if (card == null)
			{
				Despawn();
				return;
			}

			Init();

			this.card = card;

			if (this.cardFrame != null)
			{
				this.cardFrame.DespawnMovie();
			}
			// レアリティ違ったら作りなおす
			if (this.cardFrame == null || CardModelManager.GetRarity(card) != this.cardFrame.rarity)
			{
				if (this.cardFrame != null)
				{
					this.cardFrame.Despawn();
				}
				this.cardFrame = CardModelManager.GetCardFrame(card);
				// Passing false to SetParent keeps the frame's local position, rotation and scale
				// under this model.
				this.cardFrame.transform.SetParent(this.transform, false);
			}
			// Sent here directly because LateUpdate only sends on change. Without this, a newly
			// taken frame would keep the color it had before.
			this.cardFrame.SetColor(color);
			this.cardFrame.SetEmission(emission);

			// キャラデータを取る;
			MCharacter charData = MasterDataCharacter.GetCharacterData(card.chid);

			// 画像(動画がない時に使う)をセットする;
			Texture cardTexture;
			CardAnimation cardAnimation;
			// isSmall decides whether the small or the full illustration path is used.
			CardModelManager.GetCardIllust(card, out cardAnimation, out cardTexture, isSmall);
			// カードアニメーション取る
			if (cardAnimation != null)
			{
				this.cardAnimation = cardAnimation;
				this.cardFrame.SetCardAnimation(cardAnimation);
  			}
			else if (cardTexture != null)
			{
				this.cardFrame.SetCardTexture(cardTexture);
			}

			// それぞれ画像がないかつアニメーションがないなら、仮テクスチャ
			if (cardTexture == null && cardAnimation == null)
			{
				// 仮テクスチャか
				this.cardFrame.SetCardTexture(null);
				// 画像が無いなら落とす
				string assetPath = CardModelManager.CardIllustAssetPath(card, isSmall);
				// キューに入れる
				bool isEnqueue = CardTextureLoader.Instance.EnqueueCardTexture(assetPath, RetryGetIllustTexture);
				// エンキューできなかったら死んでるので、受け口を実行する
				if (!isEnqueue && LoadFinishEvent != null)
				{
					// A refused request still raises LoadFinishEvent, so listeners waiting on this
					// card are not left hanging. The placeholder texture stays in place.
					LoadFinishEvent();
				}
			}
			// ロード終了
			else if (LoadFinishEvent != null)
			{
				// The illustration was found at once, so loading is finished now. When a request
				// was queued instead, the event is raised from RetryGetIllustTexture.
				LoadFinishEvent();
			}


			// エンブレムの背景テクスチャをセットする;
			if (emblemModel == null)
			{
				// The emblem is taken once and kept across later SetCard calls; only its textures
				// change.
				this.emblemModel = CardModelManager.GetEmblemModel();
			}
			// charData.color picks the base material. A color with no entry in the manager falls
			// back to the manager's first entry.
			this.emblemModel.SetEmblemBaseTexture(CardModelManager.GetEmblemBaseMaterial((Character.Color)charData.color).mainTexture);
			this.emblemModel.SetColor(color);
			this.emblemModel.SetEmission(emission);

			// シリーズ画像をロードする;
			Texture logoTexture = SentaiLogoManager.GetSentaiEmblemTexture(charData.sid);
			if (logoTexture != null)
			{
				this.emblemModel.SetEmblemTexture(logoTexture);
			}

			// 描画モードとエンブレムをセット;
			if(this.cardFrame != null)
			{
				// The stored drawMode, set from the inspector or through SetDrawMode, is applied
				// again to the frame, animation and emblem of each new card.
				this.cardFrame.SetDrawMode(this.drawMode);
			}
			if (this.cardAnimation != null)
			{
				this.cardAnimation.SetDrawMode(this.drawMode);
			}
			if(this.emblemModel != null)
			{
				this.cardFrame.SetEmblem(this.emblemModel);
				this.emblemModel.SetDrawMode(this.drawMode);
			}
			if (this.cardFrame != null)
			{
				this.cardFrame.SetTimeControl(timeControl);
			}

			// カードのコストと打てるかどうかチェックする;
			this.upCost.defaultCost = this.upCost.currentCost = card.cost;
			MSkill ssSkillData = MasterDataSkill.GetSKillData(card.ssid1);
			if (ssSkillData != null)
			{
				this.rightCost.defaultCost = ssSkillData.cost;

				if (this.cardFrame != null)
				{
					// Skill type counts from 1 while SSType counts from 0, so skill type 1 maps to
					// SSType value 0.
					this.cardFrame.SetSSType((CardFrameAccessor.SSType)(ssSkillData.type - 1));
				}
			}
			else
			{
				// -1 marks a missing skill. UpdateCost treats a negative cost as never usable, so
				// this slot is never highlighted.
				this.rightCost.defaultCost = -1;
			}
			this.rightCost.currentCost = this.rightCost.defaultCost;

			ssSkillData = MasterDataSkill.GetSKillData(card.ssid2);
			if (ssSkillData != null)
			{
				this.leftCost.defaultCost = ssSkillData.cost;
			}
            else
            {
                this.leftCost.defaultCost = -1;
            }
			this.leftCost.currentCost = this.leftCost.defaultCost;

			// Only up and right have number displays; leftCost is kept but not drawn here.
			this.cardFrame.UpCost.SetCost(this.upCost.currentCost);
			this.cardFrame.RightCost.SetCost(this.rightCost.currentCost);
			// With totalCost 0, only a cost of exactly 0 passes the usable check. In battle, a
			// card with cost 3 therefore starts with a black back.
			UpdateCost(0);

			// 動画再生
			if (autoStartMovie)
			{
				StartMovie(true);
			}
		}

		public void SetShader(Shader shader)
		{
			if (this.cardFrame != null)
			{
				this.cardFrame.SetCardShader(shader);
			}
		}

		/// <summary>
		/// Example: movieLevel Middle (1) plays when the option's integer value is 0 or 1, but not
		/// when it is 2. cardFrame is checked before card, and Despawn clears both, so a despawned
		/// model leaves here without reading card.
		/// </summary>
		public void StartMovie(bool isAutoStop)
		{
			if ((int)movieLevel >= (int)OptionManager.ImageQualityOption &&
				this.cardFrame != null && card.movieFile != null && card.movieFile.Length > 0)
			{
				this.cardFrame.SetCardMovie(card.movieFile, isSmall, isAutoStop);
			}
		}

		public void StopMovie()
		{
			if (this.cardFrame != null)
			{
				this.cardFrame.DespawnMovie();
			}
		}

		/// <summary>
		/// Changes only the number and its color. The back color keeps its old state until
		/// UpdateCost runs with a total.
		/// </summary>
		public void SetUpCost(int val, bool isSpCondition = false)
		{
			if (this.cardFrame != null)
			{
				SetCost(upCost, cardFrame.UpCost, val, isSpCondition);
			}
		}

		public void SetRightCost(int val, bool isSpCondition = false)
		{
			if (this.cardFrame != null)
			{
				SetCost(rightCost, cardFrame.RightCost, val, isSpCondition);
			}
		}

		/// <summary>
		/// Example: with defaultCost 4, a val of 2 gives LowCost, 5 gives HighCost and 4 leaves
		/// None. With defaultCost -1, any value of 0 or more counts as HighCost.
		/// </summary>
		private void SetCost(Cost cost, CardFrameAccessor.CostNumbers costNum, int val, bool isSpCondition)
		{
			cost.currentCost = val;
			cost.isSpCondition = isSpCondition;
			costNum.SetCost(val);
			CardFrameAccessor.CostNumberColor numColor = CardFrameAccessor.CostNumberColor.None;
			if (cost.currentCost < cost.defaultCost)
			{
				numColor = CardFrameAccessor.CostNumberColor.LowCost;
			}
			else if (cost.currentCost > cost.defaultCost)
			{
				numColor = CardFrameAccessor.CostNumberColor.HighCost;
			}
			costNum.SetNumberColor(numColor);
		}

		/// <summary>
		/// isChain affects only the up cost; the right cost is always evaluated as outside a chain.
		/// </summary>
		public void UpdateCost(int totalCost, bool isChain = false)
		{
			if (this.cardFrame != null)
			{
				UpdateCost(totalCost, upCost, cardFrame.UpCost, isChain);
				UpdateCost(totalCost, rightCost, cardFrame.RightCost);
			}
		}

		/// <summary>
		/// The up cost is always checked. The right cost is checked only while
		/// BattleStageManager.CanSuperSkill and BattleCardManager.IsSSUseVCost both hold for this
		/// card. Example: currentCost 3 with totalCost 5 and no chain gives Flashing. With a chain
		/// count of 2 and isChain false, it falls back to Black. A cost of -1, or one above
		/// totalCost, stays Black.
		/// </summary>
		private void UpdateCost(int totalCost, Cost cost, CardFrameAccessor.CostNumbers costNum, bool isChain = false)
		{
			if (this.isBattle)
			{
				CardFrameAccessor.CostBackColor backColor = CardFrameAccessor.CostBackColor.Black;

				if (cost == upCost || (BattleStageManager.CanSuperSkill() && BattleCardManager.IsSSUseVCost(card)))
				{
                    if (0 <= cost.currentCost &&  cost.currentCost <= totalCost)
                    {
                        backColor = cost.isSpCondition ? 
                            CardFrameAccessor.CostBackColor.FlashingSp : CardFrameAccessor.CostBackColor.Flashing;

                        var chain = BattleChainManager.GetCurrentChainCount();
                        if (0 < chain)
                        {
                            //チェーンが始まっていて、ターンで使用するものでない場合チェーンで使用することを匂わせる
                            if (isChain)
                            {
                                backColor = cost.isSpCondition ?
                                    CardFrameAccessor.CostBackColor.FlashingSp : CardFrameAccessor.CostBackColor.Flashing;
                            }
                            else
                            {
                                backColor = CardFrameAccessor.CostBackColor.Black;
                            }
                        }
                    }
				}
				
				costNum.SetBackColor(backColor);
			}
			else
			{
				// Outside battle, no back color is shown.
				costNum.SetBackColor(CardFrameAccessor.CostBackColor.None);
			}
		}


		/// <summary>
		/// The emblem is not released; it stays for the next SetCard. Because the card reference is
		/// cleared, the same card can be set again afterwards and is fully rebuilt.
		/// </summary>
		public void Despawn()
		{
			if (this.cardFrame != null)
			{
				this.cardFrame.Despawn();
				this.cardFrame = null;
			}

			if (this.cardAnimation != null)
			{
				Destroy(cardAnimation);
				this.cardAnimation = null;
			}
			this.card = null;
		}

		/// <summary>
		/// Stores the mode even when there is no frame, so the next SetCard applies it. An
		/// unchanged mode does nothing.
		/// </summary>
		public void SetDrawMode(UiModelBase.DrawMode drawMode)
		{
			if (this.drawMode != drawMode)
			{
				if (this.cardFrame != null)
				{
					this.cardFrame.SetDrawMode(drawMode);
				}
				if (this.cardAnimation != null)
				{
					this.cardAnimation.SetDrawMode(drawMode);
				}
				this.drawMode = drawMode;
			}
		}

		/// <summary>
		/// SetCard passes this method to the texture loader. The card null check covers a model
		/// that was despawned before the load finished. The event is raised even when the
		/// illustration still cannot be found.
		/// </summary>
		public void RetryGetIllustTexture()
		{
			if (this.card == null)
			{
				return;
			}
			// 画像取り直し
			Texture cardIllust = null;
			CardAnimation cardAnimation = null;
			CardModelManager.GetCardIllust(card, out cardAnimation, out cardIllust, isSmall);
			// カードアニメーション取る
			if (cardAnimation != null)
			{
				this.cardAnimation = cardAnimation;
				this.cardFrame.SetCardAnimation(cardAnimation);
			}
			else if (cardIllust != null)
			{
				this.cardFrame.SetCardTexture(cardIllust);
			}

			// ロード終了
			if (LoadFinishEvent != null)
			{
				LoadFinishEvent();
			}
		}

		/// <summary>
		/// Writes the id, card name and series name into debugText, tinted by the character's
		/// color. NONE and unknown colors keep the red default.
		/// </summary>
		private void OnDebugText()
		{
			MCharacter charData = MasterDataCharacter.GetCharacterData(card.chid);
			MSentai sentaiData = MasterDataSentai.GetSentaiData(charData.sid);

			string text = card.strCid + "\n" + card.name + "\n" + sentaiData.name;
			debugText.text = text;
			Color color = Color.red;
			switch ((Character.Color)charData.color)
			{
				case Character.Color.NONE:
					break;
				case Character.Color.RED:
					color = Color.red;
					break;
				case Character.Color.BLUE:
					color = Color.blue;
					break;
				case Character.Color.YELLOW:
					color = Color.yellow;
					break;
				case Character.Color.PINK:
					color = new Color32(255, 182, 193, 255);
					break;
				case Character.Color.GREEN:
					color = Color.green;
					break;
				case Character.Color.WHITE:
					color = Color.white;
					break;
				case Character.Color.ORANGE:
					color = new Color32(255, 140, 0, 255);
					break;
				case Character.Color.PURPLE:
					color = new Color32(128, 0, 128, 255);
					break;
				case Character.Color.BLACK:
					color = Color.black;
					break;
				case Character.Color.GOLD:
					color = new Color32(184,134,11, 255);
					break;
				case Character.Color.SILVER:
					color = Color.white;
					break;
				default:
					break;
			}
			debugText.color = color;
		}

		/// <summary>
		/// None is -1, so in the StartMovie comparison it ranks below every other level.
		/// </summary>
		public enum MovieLevel
		{
			None = -1,
			High = 0,
			Middle,
			Low,
		}
	}
}
