using UnityEngine;

namespace Sentai.Host.Scenes
{
	// The card capture tool's scene: the main camera and the CardCapture with the CardModel it draws the cards on.
	public static class CardCaptureScene
	{
		public static void Build()
		{
			Camera camera = SceneBuilder.Add<Camera>("Main Camera");
			camera.gameObject.tag = "MainCamera";
			CardCapture capture = SceneBuilder.Add<CardCapture>("CardCapture");
			SceneBuilder.Set(capture, "cardModel", SceneBuilder.Add<CardModel>("CardModel", capture.transform));
		}
	}
}
