/*
 * Plays the scale tween forward to open a window and in reverse to close it. The tween's finish
 * event hands over the one stored callback and clears it, so a new play replaces a callback that
 * has not run yet.
 */
using System;
using uTools;

namespace Sentai
{
	/// <summary>
	/// ウィンドウの開閉(拡大縮小)演出. 終了時に渡された処理を一度だけ呼ぶ.
	/// </summary>
	public class WindowAnimation : uTweenScale
	{
		private Action finishedCallback;

		/// <summary>開く(factorが1へ)</summary>
		public void fadein(Action callback)
		{
			PlayWindow(callback, PlayDirection.Forward);
		}

		/// <summary>閉じる(factorが0へ). 閉じている(表示されていない)ウィンドウには何もしない</summary>
		public void fadeout(Action callback)
		{
			if (!gameObject.activeInHierarchy)
			{
				return;
			}
			PlayWindow(callback, PlayDirection.Reverse);
		}

		private void PlayWindow(Action callback, PlayDirection direction)
		{
			finishedCallback = callback;
			// Removing the listener before adding it keeps a single listener however often the
			// window is played.
			onFinished.RemoveListener(OnFinishedWindow);
			onFinished.AddListener(OnFinishedWindow);
			Play(direction);
		}

		private void OnFinishedWindow()
		{
			Action callback = finishedCallback;
			finishedCallback = null;
			if (callback != null)
			{
				callback();
			}
		}
	}
}
