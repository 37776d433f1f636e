/*
 * Sets the target frame rate to 60 and draws an on-screen frames-per-second counter and the target
 * frame rate with immediate-mode GUI.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AllocMem : MonoBehaviour
{
    public bool show = true;
    public bool showFPS = false;
    public bool showInEditor = false;
    private string text = string.Empty;
    private float time;
    private int count;

	public void Start()
	{
		useGUILayout = false;
	}
	
	private void Awake()
	{
		Debug.Log("TargetFrameRate : " + 60);
		Application.targetFrameRate = 60;
	}

    void Update()
    {
		time += Time.deltaTime;
        ++count;
        // Frames are counted until at least one second has passed; for example, 61 frames over
        // 1.01 seconds shows "61 FPS". Any time beyond the second is dropped on reset.
        if(time >= 1)
        {
            this.text = count + " FPS";
            time = 0f;
            count = 0;
        }
    }

    public void OnGUI()
    {
        // Because of ExecuteInEditMode, the labels are skipped outside play mode unless
        // showInEditor is set.
        if (!show || (!Application.isPlaying && !showInEditor))
            return;

        if (showFPS) {
            GUI.Label(
				new Rect(Screen.width - 45, Screen.height - 15, 1000, 200), 
				"" + this.text
			);
		}
		
		GUI.Label(new Rect(0, Screen.height - 15, 1000, 200), "TargetFrameRate:" + Application.targetFrameRate);
    }
}
