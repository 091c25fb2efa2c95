/*
 * Development overlay that shows heap use, frame rate and an SVN revision. It also provides the
 * scaling matrix that the other debug GUIs share.
 */
using UnityEngine;
using System;

public class DevGUI : MonoBehaviour
{
	//==============================================

	static public Matrix4x4 GetScreenFitGUIMatrix()
	{
		float width		= 640 ;
		float height	= 1136 ;

		float scaleX=1 ;
		float dx  =0; 
		float dy=0;

		if( (Screen.height* height)/(Screen.width*width) > 1 )
		{
			scaleX = Screen.width / height ;
			dx = 0;
			dy = (Screen.height - width*scaleX )/2.0f ;
		}
		else
		{
			scaleX = Screen.height / width ;
			dx = (Screen.width - height*scaleX )/2.0f ;
			dy = 0;
		}
		
		return Matrix4x4.TRS (new Vector3(dx,dy, 0), Quaternion.identity, new Vector3(scaleX, scaleX, 1));

	}
	//==============================================
	//==============================================
	
	const float INTERVAL = 0.5f;
	float oldTime;
	int frame=0;
	float frameRate;

	private string revision = null;

	void Start()
	{
		oldTime = Time.realtimeSinceStartup;
		
		// SVNリビジョンテキスト
		TextAsset textAsset = Resources.Load("revision") as TextAsset;
		if (textAsset != null)
		{
			revision = textAsset.text;
		}
	}
	
	/// <summary>
	/// Averages over at least 0.5 s of unscaled real time: 30 frames in 0.5 s gives 60.
	/// </summary>
	void Update()
	{
		frame ++;
		
		float fTime = Time.realtimeSinceStartup - oldTime;
		
		if( fTime >= INTERVAL)
		{
			frameRate = frame / fTime;
			oldTime = Time.realtimeSinceStartup;
			frame	= 0;
		}
	}
	
	float max_size=0.0f;
	
	void OnGUI()
	{
		
		GUI.matrix = DevGUI.GetScreenFitGUIMatrix() ;
		
		GUIStyle style = new GUIStyle(GUI.skin.button);
        style.fontSize = 18;
		
		float heap_size = Profiler.usedHeapSize;
		heap_size /= (1024*1024);
		
		// Keeps the session's peak heap in MB, read only when OnGUI runs.
		if(heap_size > max_size)
		{
			max_size = heap_size;
		}
			
		string mes =  string.Format("{0:f3}MB   {1:f2}f\n{2:f3}MB max", heap_size , frameRate , max_size );
		// In the 1136-wide frame, this button's right edge (936+200) touches the edge. Clicking it
		// does nothing.
		if( GUI.Button( new Rect(936,540,200,50),  mes , style ) )
		{
		}

		if (revision != null)
		{
			string svn_mes = String.Format("SVN {0}", revision);
			
			GUI.Label( new Rect(10,610,180,30), svn_mes );
		}
	}
}
