/*
 * Builds the terms of service scene under the overlay UI root. A dialog object holds the backdrop
 * alpha tween, the terms window with its two buttons and scale tween, the paid content caution
 * window and a cover button. Each piece is stored into a TermsOfService field by name, so the
 * component can drive the whole sequence from its tween-finished and click callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using uTools;

namespace Sentai.Host.Scenes
{
	// The terms of service dialog, then the paid content caution; taps: TermsOfService.OnClickedUseStart,
	// then TermsOfService.OnClickedPCC.
	public static class TermsOfServiceScene
	{
		public static void Build()
		{
			SceneRoot root = SceneBuilder.Root("TermsOfService");
			TermsOfService tos = SceneBuilder.Add<TermsOfService>("TermsOfService", root.SsOverlayUiRoot);
			GameObject dialog = SceneBuilder.Object("Dialog", tos.transform, false);
			SceneBuilder.Set(tos, "goDialog", dialog);
			SceneBuilder.Set(tos, "tweenAlpha", SceneBuilder.Tween<uTweenAlpha>("Back", dialog.transform, 0.3f, tos.OnFinishedTweenAlpha));
			GameObject tosWindow = SceneBuilder.Object("TermsOfServiceWindow", dialog.transform);
			SceneBuilder.Set(tos, "tweenScaleTOS", SceneBuilder.Tween<uTweenScale>("TermsOfServiceWindow", tosWindow.transform, 0.2f, tos.OnFinishedTweenScaleTOS));
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("TosButton", tosWindow.transform), tos.OnClickedTOS);
			SceneBuilder.OnClick(SceneBuilder.Add<Button>("UseStartButton", tosWindow.transform), tos.OnClickedUseStart);
			// Unlike the two tweens above, the caution window's WindowAnimation is given no finish
			// callback.
			SceneBuilder.Set(tos, "tweenScalePCC", SceneBuilder.Tween<WindowAnimation>("PaidContentCautionWindow", dialog.transform, 0.2f));
			Button cover = SceneBuilder.Add<Button>("ScreenCoverPCCButton", dialog.transform, false);
			// The cover's GameObject is stored rather than the Button, so TermsOfService works
			// with the object and its click goes to OnClickedPCC.
			SceneBuilder.Set(tos, "screenCoverPCCButton", SceneBuilder.OnClick(cover, tos.OnClickedPCC).gameObject);
		}
	}
}
