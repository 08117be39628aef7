/*
 * Holds per-level settings: Loader reads lives from it on the Main Camera, and Start sends a
 * non-empty tip text to the GUI.
 */
using UnityEngine;

public class LevelBehaviour : MonoBehaviour {

	//Labels...
	GameObject UI;
	public string levelText;

	public int lives;

	// Use this for initialization
	void Start () {
		if(levelText != string.Empty){
			UI = GameObject.Find ("UI Root");
			if(UI != null){
				UI.GetComponent<GameGUI>().includeTip(levelText);
			}
		}
	}
}
