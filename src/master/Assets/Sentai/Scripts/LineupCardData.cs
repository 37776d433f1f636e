using UnityEngine;
using UnityEngine.UI;
using System;

namespace Sentai
{
	/// <summary>
	/// カードデータ.
	/// </summary>
	public class LineupCardData : CustomMonoBehaviour 
	{	
		//Editor
		[SerializeField] private CanvasGroup group;
		[SerializeField] private Animator cardAnim;
		[SerializeField] private CardModel cardModel;
		[SerializeField] private Image cardImage;
		[SerializeField] private bool isVisibleJoin;
		[SerializeField] private GameObject levelField;
		[SerializeField] private GameObject notHaving;
		[SerializeField] private Image checkIcon;
		[SerializeField] private Button button;
		[SerializeField] private GameObject cardFront;
		[SerializeField] private GameObject cardBack;
		[SerializeField] private Shader normalShader;
		[SerializeField] private Shader grayScaleShader;

		private long id;
		private string strId = string.Empty; //文字列ID.

		private bool isCheck;
		private bool isIllustLoad;
		private Action<UserCardDto> selectCallback;
		public bool IsAutoStartMovie = true;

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

		private bool isFinishRotation = true;

		/// <summary>
		/// カードデータのセットアップ.
		/// </summary>
		/// <param name="uCard">U card.</param>
		/// <param name="selectCallback">Select cb.</param>
		public void Initialize(UserCardDto uCard, Action<UserCardDto> selectCallback)
        {
            // A null card is ignored, and the previously set card stays displayed.
            if (uCard == null)
            {
                return;
            }
            
            // When replacing a card, a pending rotation is stopped and the front face shown.
            // cardFront and cardBack may be unset here.
            if(this.uCard != null)
			{
				DataSet(uCard);
				CardSet();
				if(!isFinishRotation)
				{
					cardAnim.Stop();
					gameObject.transform.rotation = new Quaternion (0, 0, 0, 0);
					isFinishRotation = true;
					if(cardFront != null)
					{
						cardFront.SetActive(true);
					}
					if(cardBack != null)
					{
						cardBack.SetActive(false);
					}
				}
			}
			else
			{
				DataSet(uCard);
				CardSet();
			}
			
			// A positive uid shows level over limitLevel + limitBreakQuantity. Example: level 30,
			// limit 40, 2 breaks gives "Lv30/42". Otherwise notHaving is shown.
			if(0 < uCard.tUserCard.uid)
			{
				levelField.SetActive(true);
				levelField.GetComponentInChildren<Text>().text = "Lv" + uCard.tUserCard.level + "/" + (uCard.mCard.limitLevel + uCard.limitBreakQuantity);
				notHaving.SetActive(false);
			}
			else
			{
				levelField.SetActive(false);
				notHaving.SetActive(true);
			}
			
			if(this.selectCallback != selectCallback)
			{
				InitCallBack(selectCallback);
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
		/// 選択時コールバック.
		/// </summary>
		/// <param name="selectCb">Select cb.</param>
		private void InitCallBack(Action<UserCardDto> selectCb)
		{
			selectCallback = selectCb;
		}
		
		/// <summary>
		/// Cards the set.
		/// </summary>
		private void CardSet()
		{
			bool loading = false;
			if(cardAnim != null && !isIllustLoad && isFinishRotation)
			{
				gameObject.transform.rotation = new Quaternion (0, -180, 0, 0);
				cardModel.LoadFinishEvent += LoadFinish;
				loading = true;
			}
			else
			{
				group.alpha = 1;
			}
			
			cardModel.SetCardSmall(mCard, false);
			
			CardImage.color = new Color(0,0,0,0);

			// While the rotation is pending, the movie is left to PlayRotationFinish. Otherwise it
			// starts here when IsAutoStartMovie is set.
			if(!loading && IsAutoStartMovie)
			{
				StartMovie(true);
			}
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
		public void OnClick()
		{
			if(selectCallback != null)
			{
				// The callback receives the UserCardDto, not this component.
				selectCallback(uCard);
			}
		}
		
		/// <summary>
		/// チェックマークの表示.
		/// </summary>
		/// <param name="active">Active.</param>
		public void UpdateCheckIcon(bool active)
		{
			checkIcon.enabled = active;
		}
		private void LoadFinish()
		{
			if(cardAnim != null)
			{
				cardAnim.Play("Rotation",0,0);
				isFinishRotation = false;
				group.alpha = 1;
				isIllustLoad = true;
			}
		}
		/// <summary>
		/// Starts the movie after the rotation, matching the deferred start in CardSet.
		/// </summary>
		public void PlayRotationFinish()
		{
			if(IsAutoStartMovie)
			{
				StartMovie(true);
			}
		}
	}
}
