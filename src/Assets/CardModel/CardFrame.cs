/*
 * Drives the look of a card frame: its tint and emission, two cost badges with digit display and
 * flashing backgrounds, an illustration that can be a texture, an animation or a streamed movie,
 * and an emblem slot. InitPrefab, run from the editor context menu, finds the child objects by
 * name. Awake then runs Init, which collects the frame's materials and lets the cost badges take
 * their own out of that list. Callers set colors, costs and movies through the public methods.
 * Each Update starts any pending movie, then pushes changed colors to the frame materials, the
 * movie material and both badges. SetTimeControl needs Init to have run, because the badges' flash
 * effects are created there.
 */
namespace Sentai
{
	using System.Collections.Generic;
	using System;
	using UnityEngine;

	/// <summary>
	/// カードの演出を操作するクラス.<br />
	/// プレハブに付随しているスクリプト.
	/// </summary>
	public class CardFrameAccessor : UiModelBase
	{
		[SerializeField]
		protected CardModel.Rarity _rarity;
		public CardModel.Rarity rarity { get { return _rarity; } }

		[SerializeField]
		protected CostNumbers _upCost = default(CostNumbers);
		public CostNumbers UpCost { get { return _upCost; } }

		[SerializeField]
		protected CostNumbers _rightCost = default(CostNumbers);
		public CostNumbers RightCost { get { return _rightCost; } }

		// 立ち絵/アニメパスの配下.
		// 立ち絵/アニメの絵柄を描画するメッシュにアタッチするマテリアルの参照をサンプル.
		[SerializeField] private Transform illustRoot;
		[SerializeField] private MeshRenderer illustRenderer;

		// 紋章オブジェクトのポジション.
		[SerializeField] private Transform emblemRoot;

		/// <summary>時間更新する対象を外部から指定できるようにする.</summary>
		public void SetTimeControl(TimeControl timeControl)
		{
			// Update reads the frame's per-frame delta from this object. The cost badges get only
			// its GetTime, for their flash faders, and only when the argument is not null.
			this.timeControl = timeControl;
			if (timeControl != null)
			{
				UpCost.SetTimeGetter(timeControl.GetTime);
				RightCost.SetTimeGetter(timeControl.GetTime);
			}
		}

		/// <summary>
		/// Indexed by the SSType value in SetSSType, so entry 0 is Blue and entry 3 is Yellow. The
		/// list needs an entry for each value passed there.
		/// </summary>
		[SerializeField] List<Texture> ssTypeTextures = new List<Texture>();

		// 色の管理.
		private ColorBlender color;
		/// <summary>
		/// Frame tint and emission blenders. Init creates them, each cost badge layers its own
		/// blenders on them, and Update writes them to every material left in materials.
		/// </summary>
		private ColorBlender emission;
		// 作成時にnullチェックしなくて良さそうなもの.
		private List<Material> materials = new List<Material>();

		// 時間操作
		TimeControl timeControl = new TimeControl();

		// ムービーの管理.
		private CriManaMovieControllerForSentai movieController = null;
		/// <summary>
		/// SetCardMovie only records the next movie here and Update starts it. The playing fields
		/// are what SetCardMovie compares against, so the same movie at the same size is not
		/// restarted.
		/// </summary>
		private string preparingMovieName = null;
		string playingMovieName = null;
		private bool preparingMovieIsSmall = false;
		private bool playingMovieIsSmall = false;
		/// <summary>
		/// Set by SetCardMovie. When true, OnDisable tears the movie down.
		/// </summary>
		private bool autoStopMovie = false;

		// コストの数字の色.
		private static readonly Color[] COST_NUMBER_COLORS = new []
		{
			new Color(1.0f, 1.0f, 1.0f),	// None
			new Color(0.0f, 1.0f, 0.0f),	// LowCost
			new Color(1.0f, 0.0f, 0.0f),	// HighCost
		};

		/// <summary>
		/// One cost badge: a background, a frame, and either a one-digit number or a two-digit
		/// number, with blenders layered on the frame's.
		/// </summary>
		[System.Serializable]
		public class CostNumbers
		{
			/// <summary>コスト 一桁用の数字オブジェクト.</summary>
			[SerializeField] internal Renderer costNumber00 = null;
			/// <summary>コスト 二桁用の数字オブジェクト（一の位）.</summary>
			[SerializeField] internal Renderer costNumber01_0 = null;
			/// <summary>コスト 二桁用の数字オブジェクト（十の位）.</summary>
			[SerializeField] internal Renderer costNumber01_1 = null;
			/// <summary>汎用オブジェクトの背面（コストの背景色用）.</summary>
			[SerializeField] internal Renderer costBack = null;
			/// <summary>汎用オブジェクトの表面（コスト用の枠等）.</summary>
			[SerializeField] internal Renderer costFrame = null;
			/// <summary>現在のコスト.</summary>
			public int cost { get; private set; }
			/// <summary>当カードの背景色の種類.</summary>
			public CostBackColor backColorType { get; private set; }
			/// <summary>当カードの文字色の種類.</summary>
			public CostNumberColor numberColorType { get; private set; }

			// 色コンポーネント.
			private ColorBlender numberColor;
			private ColorBlender color;
			public ColorBlender emission;

			// 背景の点滅コンポーネント.
			private ColorBlender.FlashingEffectFader flashEffectNormal;
			private ColorBlender.FlashingEffectFader flashEffectSp;

			// 色を操作するマテリアル.
			private Material materialBack;
			private Material materialNum00;
			private Material materialNum01_0;
			private Material materialNum01_1;

			// コストを表示できるか
			private bool isCost = false;

			/// <summary>
			/// The background color is white with a Mul effect of the frame color. The emission
			/// starts black, takes a Mul effect of the frame color, then an AfterAdd effect of the
			/// frame emission. The badge's materials are removed from the frame's list, so the
			/// frame's Update no longer writes to them. Number materials are taken only when all
			/// three number renderers exist, and isCost records that.
			/// </summary>
			public void Init(ColorBlender baseColorBlender, ColorBlender baseEmissionBlender, List<Material> materials)
			{
				// カラーマネージャ
				color = new ColorBlender(Color.white);
				color.AddColorEffect(new ColorBlender.ColorBlenderEffect(baseColorBlender, ColorBlender.BlendType.Mul));
				emission = new ColorBlender(Color.black);
				emission.AddColorEffect(new ColorBlender.ColorBlenderEffect(baseColorBlender, ColorBlender.BlendType.Mul));
				emission.AddColorEffect(new ColorBlender.ColorBlenderEffect(baseEmissionBlender, ColorBlender.BlendType.AfterAdd));

				numberColor = new ColorBlender(Color.white);

				materialBack = costBack.material;
				materials.Remove(costBack.material);
				isCost = costNumber00 != null && costNumber01_0 != null && costNumber01_1 != null;
				if (isCost)
				{
					materialNum00 = costNumber00.material;
					materials.Remove(costNumber00.material);

					materialNum01_0 = costNumber01_0.material;
					materials.Remove(costNumber01_0.material);

					materialNum01_1 = costNumber01_1.material;
					materials.Remove(costNumber01_1.material);
				}

				// 点滅エフェクト.
				flashEffectNormal = new ColorBlender.FlashingEffectFader(new Color(0.0f, 0.0f, 0.0f), new Color(0.5f, 0.7f, 0.8f), 1.0f, ColorBlender.BlendType.Add);
				flashEffectSp = new ColorBlender.FlashingEffectFader(new Color(0.0f, 0.0f, 0.0f), new Color(0.8f, 0.75f, 0.2f), 0.5f, ColorBlender.BlendType.Add);
				// Both calls pass the same value the properties already hold by default, so they
				// change nothing. The blenders stay as constructed: white number, white
				// background, no flash.
				SetNumberColor(CostNumberColor.None);
				SetBackColor(CostBackColor.None);

			}

			/// <summary>
			/// Needs Init first, since it reaches the faders that Init creates.
			/// </summary>
			public void SetTimeGetter(Func<float> timeGetter)
			{
				flashEffectNormal.SetTimeGetter(timeGetter);
				flashEffectSp.SetTimeGetter(timeGetter);
			}

			/// <summary>
			/// コストを設定する（0〜9は一桁表示、10以上は二桁表示）
			/// </summary>
			public void SetCost(int cost)
			{
				// Example: 7 shows digit 7 on costNumber00. 27 shows 7 on costNumber01_0 and 2 on
				// costNumber01_1. 127 shows 27, since only the ones and tens digits are drawn.
				// Background and frame are toggled even when isCost is false.
				this.cost = cost;
				if (cost < 0)
				{
					// 0未満はコスト非表示.
					if (isCost)
					{
						costNumber00.gameObject.SetActive(false);
						costNumber01_0.gameObject.SetActive(false);
						costNumber01_1.gameObject.SetActive(false);
					}
					costBack.gameObject.SetActive(false);
					costFrame.gameObject.SetActive(false);
				}
				else if (cost < 10)
				{
					// 0〜9は一桁表示.
					if (isCost)
					{
						costNumber00.gameObject.SetActive(true);
						costNumber01_0.gameObject.SetActive(false);
						costNumber01_1.gameObject.SetActive(false);
						SetNumber(costNumber00.material, cost);
					}
					costBack.gameObject.SetActive(true);
					costFrame.gameObject.SetActive(true);
				}
				else
				{
					// 10以上は二桁表示.
					if (isCost)
					{
						costNumber00.gameObject.SetActive(false);
						costNumber01_0.gameObject.SetActive(true);
						costNumber01_1.gameObject.SetActive(true);
						SetNumber(costNumber01_0.material, (cost % 10));
						SetNumber(costNumber01_1.material, (cost / 10 % 10));
					}
					costBack.gameObject.SetActive(true);
					costFrame.gameObject.SetActive(true);
				}
			}

			private void SetNumber(Material mat, int number)
			{
				var hash = ModelUtility.GetHash(MaterialParamHash._Texcoord);
				// 「_Texcoord.x」を数字の幅とし、
				// 「_Texcoord.z」に表示する数字のU座標オフセットを設定する.
				var uvInfo = mat.GetVector(hash);
				// Example: with a digit width of 0.1 in x, the digit 7 gets an offset of 0.7.
				uvInfo.z = uvInfo.x * number;
				mat.SetVector(hash, uvInfo);
			}

			public void SetNumberColor(CostNumberColor colorType)
			{
				// Only the target color changes here. The number materials pick it up in Update
				// when the blender reports a change.
				if (colorType != this.numberColorType)
				{
					switch (colorType)
					{
						case CostNumberColor.None: numberColor.defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f); break;
						case CostNumberColor.LowCost: numberColor.defaultColor = new Color(0.0f, 1.0f, 0.0f, 1.0f); break;
						case CostNumberColor.HighCost: numberColor.defaultColor = new Color(1.0f, 0.0f, 0.0f, 1.0f); break;
					}
					numberColorType = colorType;
				}
			}

			public void SetBackColor(CostBackColor colorType)
			{
				// The blenders are touched only on a change, but the type is stored either way.
				// Each case leaves at most one of the two flash faders attached to the emission.
				if (colorType != backColorType)
				{
					switch (colorType)
					{
						case CostBackColor.None:
							color.defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
							emission.RemoveColorEffect(flashEffectNormal);
							emission.RemoveColorEffect(flashEffectSp);
							break;
						case CostBackColor.Black:
							color.defaultColor = new Color(0.25f, 0.25f, 0.25f, 1.0f);
							emission.RemoveColorEffect(flashEffectNormal);
							emission.RemoveColorEffect(flashEffectSp);
							break;
						case CostBackColor.Flashing:
							color.defaultColor = new Color(0.75f, 0.75f, 0.75f, 1.0f);//白部分を維持しつつ点滅させる
							emission.AddColorEffect(flashEffectNormal);
							emission.RemoveColorEffect(flashEffectSp);
							break;
						case CostBackColor.FlashingSp:
							color.defaultColor = new Color(0.75f, 0.75f, 0.25f, 1.0f);//ここも白部分を維持する
							emission.RemoveColorEffect(flashEffectNormal);
							emission.AddColorEffect(flashEffectSp);
							break;
					}
				}
				backColorType = colorType;
			}

			/// <summary>
			/// A material is written only when its blender's Update returns true. Number materials
			/// are skipped entirely when isCost is false.
			/// </summary>
			public void Update(float deltaTime)
			{

				if (color.Update(deltaTime))
				{
					materialBack.color = color.color;
				}
				if (numberColor.Update(deltaTime) && isCost)
				{
					materialNum00.color = numberColor.color;
					materialNum01_0.color = numberColor.color;
					materialNum01_1.color = numberColor.color;
				}
				if (emission.Update(deltaTime))
				{
					int hash = ModelUtility.GetHash(MaterialParamHash._Emission);
					materialBack.SetColor(hash, emission.color);
					if (isCost)
					{
						materialNum00.SetColor(hash, emission.color);
						materialNum01_0.SetColor(hash, emission.color);
						materialNum01_1.SetColor(hash, emission.color);
					}
				}
			}

			/// <summary>
			/// The background and the frame share one texture, which SetSSType chooses.
			/// </summary>
			public void SetBaseTexture(Texture texture)
			{
				costBack.material.mainTexture = texture;
				costFrame.material.mainTexture = texture;
			}
		}

		public enum CostBackColor
		{
			None,
			Black,
			Flashing,
			FlashingSp
		}
		public enum CostNumberColor
		{
			None,
			LowCost,
			HighCost
		}
		/// <summary>
		/// Values double as indices into ssTypeTextures.
		/// </summary>
		public enum SSType
		{
			Blue,
			Red,
			Green,
			Yellow
		}

		public void Awake()
		{
			Init();
		}

		/// <summary>
		/// Gathers each distinct material of the base class's meshRenderers. Both badges then take
		/// theirs out, so what remains in materials is tinted by the frame alone.
		/// </summary>
		public void Init()
		{
			// カラーマネージャー初期化
			this.color = new ColorBlender(Color.white);
			this.emission = new ColorBlender(Color.black);
			// 背面色の管理用マテリアルの取得
			for (int i = 0, imax = meshRenderers.Count; i < imax; ++i)
			{
				Material[] mats = meshRenderers[i].materials;
				for (int j = 0, jmax = mats.Length; j < jmax; ++j)
				{
					if (!materials.Contains(mats[j]))
					{
						materials.Add(mats[j]);
					}
				}
			}

			// コストエフェクトの背景色を操作するマテリアル管理
			_upCost.Init(color, emission, materials);
			_rightCost.Init(color, emission, materials);
		}

		/// <summary>
		/// Fills the serialized references from child names. The child named like this object holds
		/// "Card_Emb_Pos" as the emblem position. An "Illust" child gives the illustration root and
		/// its first MeshRenderer. "Arrow_A_Top" and "Arrow_SS" children become the up and right
		/// cost badges.
		/// </summary>
		[ContextMenu("InitPrefab")]
		/// <summary>
		/// シーンに配置しているインスタンスの初期設定.
		/// </summary>
		public override void InitPrefab()
		{
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform child = transform.GetChild(i);
				if (child.name == this.name)
				{
					emblemRoot = child.FindChild("Card_Emb_Pos");
				}
				else if (child.name.StartsWith("Illust"))
                {
					illustRoot = child;
					illustRenderer = illustRoot.GetComponentInChildren<MeshRenderer>();
				}
				else
				{
					CostNumbers cost = null;
					if (child.name.StartsWith("Arrow_A_Top"))
					{
						cost = _upCost;
					}
					if (child.name.StartsWith("Arrow_SS"))
					{
						cost = _rightCost;
					}

					if (cost != null)
					{
						// コスト枠.
						Renderer[] rndrs = child.GetComponentsInChildren<Renderer>();
						for (int j = 0, jmax = rndrs.Length; j < jmax; ++j)
						{
							// コストの背面.
							if (rndrs[j].name.StartsWith("Arrow_A_Jewel") || rndrs[j].name.StartsWith("Arrow_SS_Monitor"))
							{
								cost.costBack = rndrs[j];
							}
							else if (rndrs[j].name.StartsWith("Arrow_A") || rndrs[j].name.StartsWith("Arrow_SS 1"))
							{
								cost.costFrame = rndrs[j];
							}
							// コスト数値. 
							else if (rndrs[j].name.StartsWith("Number_A_1"))
							{
								cost.costNumber00 = rndrs[j];
							}
							else if (rndrs[j].name.StartsWith("Number_B_1"))
							{
								cost.costNumber01_0 = rndrs[j];
							}
							else if (rndrs[j].name.StartsWith("Number_B_2"))
							{
								cost.costNumber01_1 = rndrs[j];
							}
						}
					}

				}
			}

			base.InitPrefab();
		}
		// Update is called once per frame
		/// <summary>
		/// CardFrame の更新処理
		/// </summary>
		public void Update()
		{
			// A pending movie is loaded from the card-movie binder at "s/<name>.usm" or
			// "l/<name>.usm" by size; a small movie named abc gives "s/abc.usm". The pending name
			// is cleared even when SetFile fails, so a failed movie is not retried and the playing
			// fields keep their earlier values.
			if (movieController != null && preparingMovieName != null)
			{
				// カード絵.
				// [NOTE]:本体に合わせている.
				movieController.player.Loop(true); // ループ許可.

				if (movieController.player.SetFile(CriFsManager.GetBinder(CriFsManager.TYPE.CARD_MOVIE), (preparingMovieIsSmall ? "s" : "l") + "/" + preparingMovieName + ".usm"))
				{
					movieController.player.Start();
					// preparingMovieを適用
					playingMovieName = preparingMovieName;
					playingMovieIsSmall = preparingMovieIsSmall;
				}

				preparingMovieName = null;
			}
			// 色の更新
			float deltaTime = timeControl.deltaTime;
			bool isColorUpdated = color.Update(deltaTime);
			bool isEmissionUpdated = emission.Update(deltaTime);
			if (isColorUpdated || isEmissionUpdated)
			{
				int hash = ModelUtility.GetHash(MaterialParamHash._Emission);
				for (int i = 0, imax = materials.Count; i < imax; ++i)
				{
					if (isColorUpdated)
					{
						materials[i].color = color.color;
					}
					if (isEmissionUpdated)
					{
						materials[i].SetColor(hash, emission.color);
					}
				}
				//ムービーの色/エミッションの更新
				if (movieController != null && movieController.material != null && playingMovieName != null)
				{
					if (isColorUpdated)
					{
						movieController.material.color = color.color;
					}
					if (isEmissionUpdated)
					{
						movieController.material.SetColor(hash, emission.color);
					}
				}
			}
			// コストの色の更新.
			this.UpCost.Update(deltaTime);
			this.RightCost.Update(deltaTime);
		}

		#region 外部公開.
		/// <summary>
		/// カードの色を反映.
		/// </summary>
		public void SetColor(Color color)
		{
			// Only the target color is set. Update applies it to the materials.
			this.color.defaultColor = color;
		}

		public void SetEmission(Color emission)
		{
			this.emission.defaultColor = emission;
		}

		/// <summary>
		/// カード絵の設定
		/// </summary>
		public void SetCardTexture(Texture texture)
		{
			illustRenderer.gameObject.SetActive(true);
			// When a movie controller exists and the illustration material's name contains
			// "CriMana", the texture is left unchanged. The renderer is still made visible.
			if (movieController != null && illustRenderer.material.name.IndexOf("CriMana") >= 0)
			{
				// カードムービーを再生中に、テクスチャを切り替えたくない.
				return;
			}
			illustRenderer.material.mainTexture = texture;
		}

        public void SetCardShader(Shader shader)
		{
			// Reading materials yields each renderer's own instances, so only this card's
			// materials change, including the badges'. An emblem under emblemRoot, if present,
			// gets the same shader.
			for (int i = 0, imax = meshRenderers.Count; i < imax; ++i)
			{
				Material[] mats = meshRenderers[i].materials;
				int jmax = mats.Length;
				for (int j = 0; j < jmax; ++j)
				{
					mats[j].shader = shader;
				}
			}
			EmblemAccessor emb = emblemRoot.GetComponentInChildren <EmblemAccessor>();
			if(emb != null)
            {
				emb.SetShader(shader);
            }
		}

		/// <summary>
		/// カード絵の設定
		/// </summary>
		public void SetCardAnimation(CardAnimation cardAnimation)
		{
			// The static illustration mesh is hidden. The animation is parented under illustRoot
			// keeping its local position, rotation and scale.
			illustRenderer.gameObject.SetActive(false);
			cardAnimation.transform.SetParent(illustRoot, false);
		}

		/// <summary>
		/// カード絵の停止
		/// </summary>
		public void StopCardMovie()
		{
			if (movieController != null && movieController.player != null)
			{
				// カードムービー.
				movieController.player.Stop();
			}
			// Clearing both names means a later SetCardMovie with the same movie restarts it, and
			// any pending movie is dropped.
			playingMovieName = null;
			preparingMovieName = null;
		}

		/// <summary>
		/// カードムービー絵の再生設定
		/// </summary>
		public void SetCardMovie(string movieName, bool isSmall, bool isAutoStop)
		{
			// A null name returns before autoStopMovie is updated.
			if (movieName == null)
			{
				return;
			}
			// 違うカードを再生しようとしたときのみ.
			if (movieName != playingMovieName || isSmall != playingMovieIsSmall)
			{
				// カード絵.
				// 初期化.
				DespawnMovie();

				// コンポーネント生成.
				if (movieController == null)
				{
					// 不整合していた場合に、カード絵を更新された事があった挙動対応。

					// カード絵.
					movieController = illustRenderer.gameObject.AddComponent<CriManaMovieControllerForSentai>();
					// The controller is added to the illustration's object and takes this frame's
					// draw mode.
					movieController.SetDrawMode(this.drawMode);
                    movieController.useOriginalMaterial = true;
				}


				// Only recorded here; the next Update loads and starts the movie. DespawnMovie
				// above always clears movieController, so a fresh controller is added on every
				// change.
				preparingMovieName = movieName;
				preparingMovieIsSmall = isSmall;
			}
			// カード絵.
			autoStopMovie = isAutoStop;
		}

		public void SetEmblem(EmblemAccessor emblem)
		{
			// Parented under the emblem position, keeping its local transform.
			emblem.transform.SetParent(emblemRoot, false);
		}

		/// <summary>
		/// カードムービーを破棄
		/// </summary>
		public void DespawnMovie()
		{
			// Stops the movie and clears the names first, then removes the controller component.
			// Destroy takes effect at the end of the frame.
			StopCardMovie();

			if (movieController != null)
			{
				Destroy(movieController);
				movieController = null;
			}
		}

		/// <summary>
		/// このインスタンスの管理を消す
		/// </summary>
		public void Despawn()
		{
			// The texture is cleared so that the frame handed to CardModelManager holds no
			// illustration texture.
			DespawnMovie();

			illustRenderer.material.mainTexture = null;
			CardModelManager.DespawnCardFrame(this);
		}
		#endregion

		/// <summary>
		/// ルート用カードモデルの 有効/無効 情報が不整合しそうな場合に使用するように.
		/// </summary>
		public void OnDisable()
		{

			// Only movies set with isAutoStop are torn down when the object is disabled. Others
			// keep their controller.
			if (autoStopMovie)
			{
				// カードムービー.
				DespawnMovie();
			}

		}

		public void SetSSType(SSType ssType)
		{
			// Example: SSType.Green is 2, so the right badge gets ssTypeTextures[2].
			RightCost.SetBaseTexture(ssTypeTextures[(int)ssType]);
		}

	}
}
