/*
 * Once, when the scene starts, creates one ghost per record the Loader holds, initialised with
 * that record and placed at this spawner's position.
 */
using UnityEngine;

public class GhostSpawner : MonoBehaviour {

	public GameObject ghostPrefab;
	
	// Use this for initialization
	void Start () {
		Loader l = GameObject.Find ("Loader").GetComponent<Loader>();
		GhostRecord[] ghosts = l.getGhosts();
		for(int i = 0; i < ghosts.Length; i++){
			GameObject g = Instantiate(ghostPrefab) as GameObject;
			g.GetComponent<GhostMovement>().init(ghosts[i]);
			g.transform.position = transform.position;
		}
		
	}
	
	void Update () {
		
	}
}
