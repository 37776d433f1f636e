namespace Sentai
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 進行度を表すクラス.
    /// </summary>
    public class Progress : CustomMonoBehaviour
	{
		/// <summary>
	    /// 進行データ.
	    /// GUISlider用
	    /// </summary>
	    [SerializeField]
		private Slider progressBar;
		
        /// <summary>
        /// ローディングBGバー
        /// </summary>
        [SerializeField]
		private Image textureBg;

		/// <summary>
		/// 開始イベント.
		/// </summary>
		private System.Action startAppearEvent;

		/// <summary>
		/// 完了イベント.
		/// </summary>
		private System.Action finishAppearEvent;

		/// <summary>
		/// 開始イベント.
		/// </summary>
		private System.Action startDisappearEvent;

		/// <summary>
		/// 完了イベント.
		/// </summary>
		private System.Action finishDisappearEvent;

		/// <summary>
		/// Sets the start appear event.
		/// </summary>
		/// <value>The start appear event.</value>
		public System.Action StartAppearEvent
		{
			// Setters only. Each new value replaces the previous handler, and null removes it.
			set	{ startAppearEvent = value; }
		}

		/// <summary>
		/// Sets the finish appear event.
		/// </summary>
		/// <value>The finish appear event.</value>
		public System.Action FinishAppearEvent
		{
            set	{ finishAppearEvent = value; }
        }

		/// <summary>
		/// Sets the start disappear event.
		/// </summary>
		/// <value>The start disappear event.</value>
		public System.Action StartDisappearEvent
		{
			set { startDisappearEvent = value; }
		}

		/// <summary>
		/// Sets the finish disappear event.
		/// </summary>
		/// <value>The finish disappear event.</value>
		public System.Action FinishDisappearEvent
		{
			set { finishDisappearEvent = value; }
		}


		#region Animation Event
		
		
		/// <summary>
		/// 開始時にコールバック
		/// </summary>
        private void OnStartAppear()
		{
			// Called by animation events in this object's clips. The events find the methods by
			// name, so renaming them breaks the clips.
			if (startAppearEvent != null)
			{
				startAppearEvent();
			}
		}
		
		/// <summary>
		/// 完了時にコールバック
		/// </summary>
        private void OnFinishAppear()
		{
			if (finishAppearEvent != null)
			{
				finishAppearEvent();
			}
		}


		
		/// <summary>
		/// 開始時にコールバック
		/// </summary>
        private void OnStartDisappear()
		{
			if (startDisappearEvent != null)
			{
				startDisappearEvent();
			}
		}
		
		/// <summary>
		/// 完了時にコールバック
		/// </summary>
        private void OnFinishDisappear()
        {
			if (finishDisappearEvent != null)
			{
				finishDisappearEvent();
			}
		}
		
		
		#endregion
		

		
		/// <summary>
		/// 値をセットする.
		/// </summary>
		/// <param name="val">0 ～ 1の値.</param>
		public void SetProgressValue(float val)
		{
			if (progressBar != null) {
				// Values outside 0 to 1 are clamped. If no slider is assigned, the call does
				// nothing.
				progressBar.value = Mathf.Clamp01(val);
			}
		}
		
		/// <summary>
		/// 背景のアルファを制御する
		/// </summary>
		/// <param name="alpha">透明度.</param>
		public void SetBgAlpha(float alpha)
		{
			if (textureBg != null)
			{
				Color col = textureBg.color;
				// Only alpha changes. The image's RGB stays as authored.
				alpha	= Mathf.Clamp(alpha, 0f, 1.0f);
				col.a = alpha;
				textureBg.color = col;
			}
		}
	}
}
