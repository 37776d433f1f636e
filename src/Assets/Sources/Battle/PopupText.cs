/*
 * Shows a floating text popup that attaches to a UI parent, tracks a target transform through
 * FollowHudControl, plays all of its child tweens and destroys itself after a set lifetime. Init
 * does the setup and starts the countdown. Update counts it down in game time and, when
 * isTweenScale is set, pauses the tweens during a battle pause or an open card detail.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai
{
    public class PopupText : FollowHudControl
    {
		public Text textUi;

		public GradientColor gradientColor;

		public uTweenPosition tweenPosition;

		public bool isTweenScale;

		[HideInInspector]
		public Vector3 PopPosition;

		bool onetimeUpdate = false;

		private bool isFollow;

        private float time;

		private bool isCount;

		void Start()
        {

        }

		void Update()
		{
			if(isTweenScale)
			{
				// ポーズ中アニメーション停止
				if(BattleTimeControl.pauseTimeScale == 0 || HandsUi.HandleDetailCard)
				{
					SetAnimation(false);
				}
				else
				{
					SetAnimation(true);
				}
			}
			
			// true の場合は画面を止めてタッチ(スキル発動)の入力を取らない
			if(BattleTimeControl.GameTotalTimeScale == 0f)
			{
				return;
			}
			if(isCount)
			{
				this.time -= Time.deltaTime;
			}
			// The lifetime runs only while the game time scale is nonzero. StartCount with 0
			// destroys the popup during the call itself unless the game is stopped.
			if ( this.time <= 0 &&  isCount )
			{
				this.isCount = false;
				Destroy(gameObject);
			}
		}

		private void StartCount( float time = 0)
		{
			this.time = time;
			this.isCount = true;
			Update();
		}

		public void Init(Transform _target, Vector3 _offset, Transform _parent, string text, Color color, float popupOffset = 0, float scale = 1f , float time = 1.5f)
		{
			transform.SetParent(_parent, false);
			parentRectTrans = (RectTransform)transform.parent;
			transform.localScale = new Vector3(scale, scale, scale);

			targetTrans = _target;
			offset = _offset;
			textUi.text = text;
			textUi.color = color;
            if(tweenPosition != null)
            {
                Vector3 to = tweenPosition.to;
                to.y += popupOffset;
                tweenPosition.to = to;
            }

			var tweens = GetComponentsInChildren<uTweener>();
			for (int i = 0, imax = tweens.Length; i < imax; i++) {
				tweens[i].Play(PlayDirection.Forward);
				var colortween = tweens[i] as uTweenColor;
				// With isTweenScale set, tween timing scales with the lifetime: a time of 3 turns
				// a 0.5-second duration into 1.5 seconds.
				if(isTweenScale)
				{
					tweens[i].delay *= time;
					tweens[i].duration *= time;
				}
				if (colortween != null) {
					colortween.from = color;
				}
			}
			StartCount(time);
		}

		public void SetReverse(bool isReverse)
		{
			// Flipping both the root and the text mirrors the layout, while the two -1 scales
			// cancel on the text so it still reads normally. This also resets the scale set in
			// Init to 1.
			transform.localScale = new Vector3(isReverse ? -1 : 1, 1f, 1f);
			textUi.transform.localScale = new Vector3(isReverse ? -1 : 1, 1f, 1f);
		}

		private void SetAnimation(bool enable)
		{
			var tweens = GetComponentsInChildren<uTweener>();
			for (int i = 0, imax = tweens.Length; i < imax; i++) {
				if(enable)
				tweens[i].Resume();
				else
				tweens[i].Pause();
			}
		}
		
		public void SetGradientColor(Color top, Color bottom)
		{
			if (gradientColor != null) {
				gradientColor.colorTop = top;
				gradientColor.colorBottom = bottom;
			}
		}

		public void SetFollow(bool isFollow)
		{
			this.isFollow = isFollow;
		}

		protected override void LateUpdatePosition()
		{
			// The popup is positioned only on the first LateUpdate unless SetFollow(true) was
			// called, so by default it stays where it spawned.
			if (!onetimeUpdate || this.isFollow) {
				base.LateUpdatePosition();
				onetimeUpdate = true;
			}
		}
    }
}
