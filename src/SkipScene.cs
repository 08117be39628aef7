/*
 * Loads the next scene in build order on start.
 */
using UnityEngine;

public class SkipScene : MonoBehaviour {

	void Start (){
		Application.LoadLevel (Application.loadedLevel + 1);
	}
}
