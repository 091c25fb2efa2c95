using UnityEngine;

/// <summary>
/// Debug buttons that set static flags on the rhythm game. "Musical Debug Disp" only turns display
/// on. "Musical Dummy Jacket&amp;Bg" toggles its flag on each press.
/// </summary>
public class DevGUIMusic : MonoBehaviour
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
	
	void OnGUI()
	{
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix();

		if (GUI.Button(new Rect(20, 100, 200, 100), "Auto Play") )
		{
			Rhythm.RhythmController.change_auto_play = true;
		}


		if (GUI.Button(new Rect(20, 300, 200, 100), "End Play") )
		{
			Rhythm.RhythmController.change_end_play = true;
		}
		
		if (GUI.Button(new Rect(20, 500, 200, 100), "Musical Debug Disp") )
		{
			Singleton<Rhythm.RhythmTestData>.GetInstance().isDebugDisp = true;
		}

		if (GUI.Button(new Rect(320, 100, 200, 100), "Musical Dummy Jacket&Bg") )
		{
			 Singleton<Rhythm.RhythmTestData>.GetInstance().isDummyJacketAndBg = !Singleton<Rhythm.RhythmTestData>.GetInstance().isDummyJacketAndBg;
		}

	}
}
