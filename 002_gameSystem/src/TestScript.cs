/*
 * Test harness that, at start, finds the MovieCamera object, logs the persistent and streaming
 * asset paths, and plays a streaming-asset video through the MoviePlayer in that object's
 * children. OnGUI then draws three buttons: two stop the player and restart one of two clips, and
 * the third only stops it.
 */
using UnityEngine;

public class TestScript : MonoBehaviour
{
	GameObject _movCamaraObj ;
	MoviePlayer _fullScreenCtrl ;
	
	/////////////////////////////////////////////////////////////////////////////

	// Use this for initialization
	void Start ()
	{
		this._movCamaraObj = GameObject.Find("MovieCamera");
		if( this._movCamaraObj != null ){
			Debug.Log("Path:"+Application.persistentDataPath);
			Debug.Log("str Path:"+Application.streamingAssetsPath);
			this._fullScreenCtrl = this._movCamaraObj.GetComponentInChildren<MoviePlayer>();
			this._fullScreenCtrl.PlayStrAssets("gacha_0219.mp4", false, null);
		}
	}
	
	/////////////////////////////////////////////////////////////////////////////
	
	void OnGUI () {

		// Scales the GUI from a 1136 by 640 reference layout. On a 2272 by 1280 screen the factor
		// is 2, so each 300 by 100 button covers 600 by 200 pixels.
		GUIUtility.ScaleAroundPivot(new  Vector2(Screen.width/1136f, Screen.height/640f), Vector2.zero);
		GUIStyle guiStyle = new GUIStyle("button");
		guiStyle.alignment = TextAnchor.MiddleLeft;
		guiStyle.fontSize = 10;
		guiStyle.fixedHeight = 15;
		guiStyle.margin = new RectOffset(0, 0, 0, 0);
		GUI.contentColor = Color.white;
		
		if (GUI.Button (new Rect (0,  0, 300, 100), "1" )){
			this._fullScreenCtrl.Stop();
			this._fullScreenCtrl.PlayStrAssets("gacha_0219.mp4", false, null);
		}
		
		if (GUI.Button (new Rect (0, 150, 300, 100), "2" )){
			this._fullScreenCtrl.Stop();
			this._fullScreenCtrl.PlayStrAssets("__20.mp4", false, null);
		}
		
		if (GUI.Button (new Rect (0, 300, 300, 100), "Stop!" )){
			this._fullScreenCtrl.Stop();
		}
	}

}
