/*
 * Drives one card cell in a card list. Initialize copies a UserCardDto into the cell, starts the
 * illustration load and refreshes the level, check, cursor, join, lock and favorite markers; a
 * null card goes to SetEmptyCard instead. Pointer down starts a timer in Update, and once it
 * passes the long-press time the cell calls OnClick, which hands itself to the stored select
 * callback and clears the press state. The first illustration load ends in LoadFinish, which plays
 * the flip animation; the next Initialize stops that animation and resets the card face.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace Sentai
{
	/// <summary>
	/// カードデータ.
	/// </summary>
	public class CardData : CustomMonoBehaviour, IPointerDownHandler, IPointerExitHandler
	{
		[SerializeField] private CanvasGroup group;
		[SerializeField] private Animator cardAnim;
		[SerializeField] private CardModel cardModel;
		[SerializeField] private Image cardImage;
		[SerializeField] private bool isVisibleJoin;
		[SerializeField] private Text levelText;
		[SerializeField] private GameObject startIcon;
		[SerializeField] private GameObject isJoin;	//デッキインしているか
		[SerializeField] private Text isJoinText;	//デッキインしているか
		[SerializeField] private GameObject isSelectCheck;	//選択済みか
		[SerializeField] private GameObject cursor;	//選択中か
		[SerializeField] private GameObject noneAdd;	//追加不可能か
		[SerializeField] private GameObject lockIcon;	//所属戦隊がロックされているか
		[SerializeField] private GameObject cardFront;
		[SerializeField] private GameObject cardBack;
		[SerializeField] private GameObject favorite;

		private long id;
		private string strId = string.Empty; //文字列ID.

		private bool isCheck;
		private bool isIllustLoad;
		private System.Action<CardData> selectCallback;
		
		/// <summary>
		/// Gets the card image.
		/// </summary>
		/// <value>The card image.</value>
		public Image CardImage{ get{ return cardImage; } }

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public long Id{ get { return id; } }

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string StrId{ get{ return strId; } }

		public bool IsCheck{ get{ return isCheck; } }

		public bool IsNoneSelect{ get { return isNoneSelect; } }
		private bool isNoneSelect;

		private bool isLongPress;
		public bool IsLongPress{ get{ return isLongPress;} }
		private bool isPress;
		private float pressTime;

		//Data
		/// <summary>
		/// Gets the m card.
		/// </summary>
		/// <value>The m card.</value>
		public MCard mCard{ get; private set; }

		/// <summary>
		/// Gets the u card.
		/// </summary>
		/// <value>The u card.</value>
		public UserCardDto uCard{ get; private set; }

		private int dispLevel;
		private int dispMaxLevel;

		/// <summary>
		/// True while no flip animation started by LoadFinish is waiting to be reset.
		/// </summary>
		private bool isFinishRotation = true;

		/// <summary>
		/// カードデータのセットアップ.
		/// </summary>
		/// <param name="uCard">U card.</param>
		/// <param name="selectCallback">Select cb.</param>
		public void Initialize(UserCardDto uCard, System.Action<CardData> selectCallback)
		{
			// A null card only clears the sprite and level text and stores the callback; markers
			// and the stored card data stay as they were.
			if(uCard == null)
			{
				SetEmptyCard(null, selectCallback);
				return;
			}
			
			DataSet(uCard);
			CardSet();
			InitCardData();
			if(this.uCard != null)
			{
				// LoadFinish sets isFinishRotation to false after playing the flip. When the cell
				// is reused, this branch stops that animation and shows the front face.
				if(!isFinishRotation)
				{
					cardAnim.Stop();
					gameObject.transform.rotation = new Quaternion (0, 0, 0, 0);
					cardFront.gameObject.SetActive(true);
					cardBack.gameObject.SetActive(false);
					isFinishRotation = true;
				}
			}
			if(this.selectCallback != selectCallback)
			{
				InitCallBack(selectCallback);
			}
		}
		
		/// <summary>
		/// 長押しの判定.
		/// </summary>
		private void Update()
		{
			if(isPress)
			{
				pressTime += Time.deltaTime;
				// The threshold is read from external constant text on every frame, falling back
				// to 0.7 seconds.
				if(pressTime >=  TextManager.GetExternalConstText("LongPressTime", 0.7f))
				{
					// isLongPress is set before OnClick so the select callback can read
					// IsLongPress. OnClick then clears both flags, so the next frame resets
					// pressTime.
					isLongPress = true;
					OnClick (this);
				}
			}
			else
			{
				pressTime = 0;
			}
		}

		/// <summary>
		/// カードの動画再生処理.
		/// </summary>
		/// <param name="isAutoStop">If set to <c>true</c> is auto stop.</param>
		public void StartMovie(bool isAutoStop)
		{
			cardModel.StartMovie(isAutoStop);
		}
		
		/// <summary>
		/// カードの情報を設定する.
		/// </summary>
		private void InitCardData()
		{
			UpdateCardLevelData();
			
			if(isSelectCheck != null)
			{
				isSelectCheck.SetActive(false);
			}
			
			DispCursor(false);
			DispNoneSelect(false);
			
			UpdateIsJoin();
			UpdateLock();
			UpdateFavorite();
			
			if(cardModel != null)
			{
				// The cost shown comes from the user card's own master data.
				cardModel.SetUpCost(uCard.mCard.cost, false);
			}
		}
		
		/// <summary>
		/// 選択時コールバック.
		/// </summary>
		/// <param name="selectCb">Select cb.</param>
		private void InitCallBack(System.Action<CardData> selectCb)
		{
			selectCallback = selectCb;
		}
		
		/// <summary>
		/// Cards the set.
		/// </summary>
		private void CardSet()
		{
			// The flip setup runs only while the illustration has not finished loading and no flip
			// is pending. The card is turned around and shown later, when LoadFinish sets alpha to
			// 1; otherwise it is shown at once.
			if(cardAnim != null && !isIllustLoad && isFinishRotation)
			{
				gameObject.transform.rotation = new Quaternion (0, -180, 0, 0);
				cardModel.LoadFinishEvent += LoadFinish;
			}
			else
			{
				group.alpha = 1;
			}
			cardModel.SetCardSmall(mCard, false);
			
			// cardImage is made fully transparent after the model has drawn the small card.
			CardImage.color = new Color(0,0,0,0);
		}
		
		/// <summary>
		/// Dataset this instance.
		/// </summary>
		private void DataSet(UserCardDto uCard)
		{
			this.uCard = uCard;
			mCard = uCard.mCard;
			id = mCard.cid;
			strId = mCard.strCid;
		}
		
		/// <summary>
		/// カードレベルのデータを更新.
		/// </summary>
		public void UpdateCardLevelData()
		{
			int level = uCard.tUserCard.level;
			int maxLevel = CardParam.CalcLimitLevel(uCard);
			if(levelText != null)
			{
				// The text is rebuilt only when the level or the cap changed since the last write;
				// level 5 with cap 40 gives "Lv5/40". SetEmptyCard stores -1, so the next real
				// card always rewrites the text.
				if(dispLevel != level ||
				   dispMaxLevel != maxLevel)
				{
					levelText.text = "Lv" + level + "/" + maxLevel.ToString();
					dispLevel = level;
					dispMaxLevel = maxLevel;
				}
			}
		}
		public void UserCardUpdate()
		{
			// Refetches the card by master id from DeckManager, so the level text reflects the
			// latest user data.
			uCard = DeckManager.GetUserCardDataFromId(uCard.mCard.cid);
			UpdateCardLevelData();
		}
		
		/// <summary>
		/// 空のカードをセットする.
		/// </summary>
		/// <param name="emptyCard">Empty card.</param>
		/// <param name="selectCb">Select cb.</param>
		private void SetEmptyCard(MCard emptyCard, System.Action<CardData> selectCb)
		{
			cardImage.sprite = null;
			levelText.text = "Empty";
			dispLevel = -1;
			dispMaxLevel = -1;
			this.selectCallback = selectCb;
		}
		
		/// <summary>
		/// 始動戦隊ならアイコンを表示する.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void StartIconEnable(bool enable)
		{
			if(startIcon != null)
			{
				startIcon.SetActive(enable);
			}
		}
		
		/// <summary>
		/// Sets the movie level.
		/// </summary>
		/// <param name="movieLevel">Movie level.</param>
		public void SetMovieLevel(CardModel.MovieLevel movieLevel)
		{
			if(cardModel != null)
			{
				cardModel.movieLevel = movieLevel;
			}
		}
		
		/// <summary>
		/// カードを押されたとき.
		/// </summary>
		/// <param name="cardData">Card.</param>
		public void OnClick(CardData cardData)
		{
			if(selectCallback != null)
			{
				selectCallback(cardData);
				isPress = false;
				isLongPress = false;
			}
		}
		
		/// <summary>
		/// チェックマークの表示.
		/// </summary>
		/// <param name="addList">Add list.</param>
		public void UpdateCheck(List<UserCardDto> addList)
		{
			isSelectCheck.SetActive(false);
			// Shows the check mark when any entry in addList has the same cid as this card; an
			// empty list leaves it hidden.
			for(int i = 0; i < addList.Count; i++)
			{
				bool isFlag = addList[i].tUserCard.cid == uCard.tUserCard.cid;

				if(isFlag)
				{
					isSelectCheck.SetActive(true);
					break;
				}
				isSelectCheck.SetActive(false);
			}
		}

		/// <summary>
		/// カードを選択中なら表示.
		/// </summary>
		/// <param name="enable">If set to <c>true</c> enable.</param>
		public void DispCursor(bool enable)
		{
			if(cursor != null)
			{
				cursor.SetActive(enable);
			}
		}
		
		public void DispNoneSelect(bool enable)
		{
			if(noneAdd != null)
			{
				// IsNoneSelect changes only when the noneAdd object is assigned.
				isNoneSelect = enable;
				noneAdd.SetActive(enable);
			}
		}

		/// <summary>
		/// UserCardDataが入っていたら既にデッキ加入済みアイコンを表示する
		/// </summary>
		public void UpdateIsJoin()
		{
			if(isJoin == null)
			{
				return;
			}
			if(isJoinText == null)
			{
				return;
			}
			
			// The checks run in order. If the marker is disabled for this cell or AddDeckFlag is
			// off, the marker is hidden. Otherwise party edit mode checks the edited party and
			// other modes check the deck, each with its own label.
			if(!isVisibleJoin)
			{
				isJoin.SetActive(false);
				return;
			}
			
			if(!SceneChangeManager.AddDeckFlag)
			{
				isJoin.SetActive(false);
				return;
			}

			if(PartyManager.IsLoadParty)
			{
				List<UserCardDto> partyList = PartyManager.EditParty;
				bool isFlag = PartyManager.IsListMember(partyList, uCard);
				isJoin.SetActive(isFlag);
				isJoinText.text = "パーティ加入済";
			}
			else
			{
				bool isFlag = DeckManager.IsCard(uCard);
				isJoin.SetActive(isFlag);
				isJoinText.text = "デッキ加入済";
			}

		}

		/// <summary>
		/// 所属戦隊ロック中ならロックアイコン表示
		/// </summary>
		public void  UpdateLock()
		{
			// In party mode the lock icon keeps its current state.
			if(PartyManager.IsLoadParty)
			{
				return;
			}

			bool isFlag = false;

			// The icon shows when the card's sentai sid is among the current deck's fixed sids; an
			// empty list leaves it hidden.
			List<int> fixSids = DeckManager.GetCurrentDeckFixSid();
			for(int i = 0, num = fixSids.Count; i < num; i++)
			{	
				if(uCard.mSentai.sid == fixSids[i]){
					isFlag = true;
					break;
				}
			}
			if(lockIcon != null)
			{
				lockIcon.SetActive(isFlag);
			}
		}

		public void UpdateFavorite()
		{
			if(favorite != null)
			{
				// Only favoriteFlag 1 counts as favorite.
				favorite.SetActive(uCard.tUserCard.favoriteFlag == 1);	
			}
		}
		
		/// <summary>
		/// ロックアイコンを非表示にする 
		/// </summary>
		public void hideLock()
		{
			if(lockIcon != null)
			{
				lockIcon.SetActive(false);
			}
		}
		
		
		private void LoadFinish()
		{
			if(cardAnim != null)
			{
				// Plays Rotation on layer 0 from the start and shows the card. It also marks the
				// illustration as loaded, so later CardSet calls skip the flip setup.
				cardAnim.Play("Rotation",0,0);
				isFinishRotation = false;
				group.alpha = 1;
				isIllustLoad = true;
				UpdateCardLevelData();
			}
		}

		public void PlayRotationFinish()
		{
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			// The press lasts until the pointer exits or OnClick runs, and Update counts time
			// while it lasts.
			isPress = true;
		}
		
		public void OnPointerExit(PointerEventData eventData)
		{
			isPress = false;
		}
	}
}
