using UnityEngine;
using UnityEngine.UI;

namespace Sentai.Host.Scenes
{
	// The test card list's start: the test deck (deck 7) taken and counted; its buttons go to the terms
	// (TestCardListCreate.OnClickTitle) or to the test card list (OnClickTestCardList1, OnClickTestCardList2).
	public static class TestCardListCreateScene
	{
		public static void Build()
		{
			TestCardListCreate create = SceneBuilder.Add<TestCardListCreate>("TestCardListCreate");
			Transform ui = SceneBuilder.Root("TestCardListCreate").SsOverlayUiRoot;
			SceneBuilder.Set(create, "createNow", SceneBuilder.Object("CreateNow", ui, false));
			SceneBuilder.Set(create, "myCardNumText", SceneBuilder.Add<Text>("MyCardNumText", ui));
			SceneBuilder.Set(create, "myCardObjPoolNumText", SceneBuilder.Add<Text>("MyCardObjPoolNumText", ui));
			SceneBuilder.Button(ui, "TitleButton", create.OnClickTitle);
			SceneBuilder.Button(ui, "TestCardList1Button", create.OnClickTestCardList1);
			SceneBuilder.Button(ui, "TestCardList2Button", create.OnClickTestCardList2);
		}
	}
}
