/*
 * Immediate-mode debug overlay near the bottom-left with buttons that step the Unity quality level
 * up or down and a label showing the current level's name. ChangeGUIDisplay toggles whether the
 * overlay is drawn.
 */
using UnityEngine;

public class QualityChanger : MonoBehaviour {
	private bool	guiDisplay			= true;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ChangeGUIDisplay()
	{
		guiDisplay		= !guiDisplay;
	}

	void OnGUI() {

		if( ! guiDisplay )
		{
			return;
		}
		
		if (GUI.Button (new Rect (0, Screen.height - 270, 300, 100), "Increase")) {
			QualitySettings.IncreaseLevel ();
		}
		
		GUI.Label (new Rect (0, Screen.height - 170, 300, 50), 
		           QualitySettings.names [QualitySettings.GetQualityLevel ()]);
		
		if (GUI.Button (new Rect (0, Screen.height - 120, 300, 100), "Decrease")) {
			QualitySettings.DecreaseLevel ();
		}
	}
}
