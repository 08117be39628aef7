/*
 * Persists across scenes to keep the current level's recorded ghosts, its lives and any pending
 * scene change. gotoLevel starts a camera fade and a 10-frame countdown, after which Update loads
 * the target scene. playerDead starts a 30-frame countdown that then calls gotoLevel with the
 * current scene, restarting it. OnLevelWasLoaded reads the lives for each new scene, and changes
 * to the ghost count are reported to the GUI.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
	
	private GhostRecord[] ghosts;
	private int numGhosts;
	private int restartCountdown;
	private int fadeCountdown;
	private int targetLevel;
	private int lives;
	
	private GameGUI gui;
	
	// Use this for initialization
	void Awake () {
		DontDestroyOnLoad(gameObject);
		ghosts = new GhostRecord[5];
		numGhosts = 0;
		restartCountdown = 0;
		fadeCountdown = 0;
		targetLevel = 0;
		lives = 0;

		if (GameObject.Find ("UI Root") != null)
			gui = GameObject.Find ("UI Root").GetComponent<GameGUI>();
		if (gui == null) 
			Debug.LogWarning("Loader could not find the gui");
	}
	
	//Add or remove ghosts
	public void addGhost(GhostRecord g){
		ghosts[numGhosts] = g;
		numGhosts++;
		if(gui!=null)
			gui.updateGhostCount(getLives());
		// When the last slot fills, the array grows by 5, so the next add always has room: adding
		// the fifth ghost grows 5 slots to 10.
		if(numGhosts == ghosts.Length){
			GhostRecord[] newGhosts = new GhostRecord[ghosts.Length + 5];
			for(int i = 0; i < ghosts.Length; i++){
				newGhosts[i] = ghosts[i];
			}
			ghosts = newGhosts;
		}
	}
	
	/// <summary>
	/// Returns a copy trimmed to numGhosts, so callers never see the empty slots.
	/// </summary>
	public GhostRecord[] getGhosts(){
		GhostRecord[] activeGhosts = new GhostRecord[numGhosts];
		for(int i = 0; i < numGhosts; i++){
			activeGhosts[i] = ghosts[i];
		}
		
		return activeGhosts;
	}

	public void resetGhosts(){
		ghosts = new GhostRecord[5];
		numGhosts = 0;

		if(gui!=null)
			gui.updateGhostCount(numGhosts);
	}

	/// <summary>
	/// Each ghost spends one life, so 3 lives with 1 ghost gives 2.
	/// </summary>
	public int getLives(){
		return lives - numGhosts;
	}
	
	public void nextLevel(){
		// Level index is scene minus 2, since levels start at scene 2, so the next level's is scene
		// minus 1; the score is lives+3-numGhosts.
		if(gui!=null){
			// For example, in scene 3 with 2 lives and 1 ghost, level 1 scores 4 and level 2 is
			// unlocked.
			gui.SetLevelScore(Application.loadedLevel-2,lives+3-numGhosts);
			gui.UnlockLevel(Application.loadedLevel-1);
		}
		resetGhosts();
		// After the last scene, the game returns to scene 1, the main menu.
		if(Application.loadedLevel == Application.levelCount-1){
			gotoLevel(1);
		} else {
			gotoLevel(Application.loadedLevel+1);
		}
		
	}
	
	public void playerDead(){
		restartCountdown = 30;
	}
	
	void OnLevelWasLoaded(int level){
		restartCountdown = 0;
		fadeCountdown = 0;
		// The restart target defaults to the scene just loaded, so playerDead reloads the same
		// level.
		targetLevel = Application.loadedLevel;
		
		GameObject m = GameObject.Find("Main Camera");
		if(m != null){
			if(m.GetComponent<LevelBehaviour>() != null) {
				lives = m.GetComponent<LevelBehaviour>().lives;
			}else{
				lives = 0;
			}
		}else{
			lives = 0;
		}
		
		if(gui != null)
			gui.updateGhostCount(getLives());
	}
	
	public void gotoLevel(int l){
		targetLevel = l;
		// Needs an object named Main Camera with a CameraMovement component; the scene loads 10
		// Update frames later.
		fadeCountdown = 10;
		GameObject.Find("Main Camera").GetComponent<CameraMovement>().fadeOut();
	}
	
	// Update is called once per frame
	void Update () {
		if(fadeCountdown > 0){
			fadeCountdown--;
			if(fadeCountdown == 0){
				Application.LoadLevel(targetLevel);
			}
		}
		
		if(restartCountdown > 0){
			restartCountdown--;
			if(restartCountdown == 0){
				gotoLevel(targetLevel);
			}
		}
	}
}
