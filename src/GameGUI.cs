/*
 * Drives the persistent menu and in-game HUD. Awake hides the screens, Start loads the next scene,
 * and OnLevelWasLoaded either shows the main menu (scene 1) or switches on the play HUD for any
 * later scene. Menu screens change through the Transition coroutine, which fades a full-screen
 * overlay in, swaps curScreen while the overlay is opaque, then fades it out; starting a level
 * goes through BlackOut instead. The playing and paused flags, together with Time.timeScale,
 * decide what Escape does, and Loader calls back in to update the ghost counter, scores and
 * unlocks.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : MonoBehaviour {

	// Screens
	public GameObject tx_Fade;
	public GameObject scrn_Main;
	public GameObject scrn_LevelSelect;
	public GameObject scrn_Options;
	public GameObject scrn_Credits;
	public GameObject scrn_Pause;
	public GameObject scrn_Play;

	// Game Screen
	public GameObject TipsGO;

	// Level Screen
	public GameObject[] levelSelectPages;
	public UIButton lastPage;
	public UIButton nextPage;

	// Labels
	public UILabel levelDisplay;
	public UILabel GhostDisplay;
	public UILabel tipDisplay;

	// Sliders
	public UISlider sfxSlider;
	public UISlider musicSlider;
	public UISlider cdSlider;

	// Other
	public GUILevelScript[] levels;

	/// <summary>
	/// The menu screen now shown. Transition deactivates it before activating the next one, and it
	/// is null during play so Escape's back-navigation finds nothing to leave.
	/// </summary>
	private GameObject curScreen;
	
	private bool escEnable;
	private bool playing;
	private bool paused;

	/// <summary>
	/// Index of the level-select page now centred, kept within 0 to levelSelectPages.Length-1 by
	/// nextLevels and PrevLevels.
	/// </summary>
	private int levelSelectPage;

	private Loader loader;

	/// <summary>
	/// Anchor positions the level-select pages tween between: a page moves 800 units left when the
	/// next page replaces it, and waits 800 units to the right until it is reached.
	/// </summary>
	Vector2 left = new Vector2(-800,0);
	Vector2 middle = new Vector2(0,0);
	Vector2 right = new Vector2(800,0);

	// Use this for initialization
	void Awake () {
		// The GUI survives scene loads, so its coroutines (Transition, BlackOut) and
		// OnLevelWasLoaded keep running across level changes.
		DontDestroyOnLoad(gameObject);

		loader = GameObject.Find("Loader").GetComponent<Loader>();
		if (loader == null) 
			Debug.LogWarning("GUI Could not find the loader");

		if(tx_Fade == null)
			Debug.LogWarning("Missing Fade GUI Object");

		// Every screen starts hidden; OnLevelWasLoaded decides which one to show.
		if(scrn_Main == null){
			Debug.LogWarning("Missing Main Screen Object");
		}else{
			scrn_Main.SetActive(false);
		}
		if(scrn_LevelSelect == null){
			Debug.LogWarning("Missing Level Select Screen Object");
		}else{
			scrn_LevelSelect.SetActive(false);
		}
		if(scrn_Options == null){
			Debug.LogWarning("Missing Options Screen Object");
		}else{
			scrn_Options.SetActive(false);
		}
		if(scrn_Pause == null){
			Debug.LogWarning("Missing Pause Screen Object");
		}else{
			scrn_Pause.SetActive(false);
		}
		if(scrn_Credits == null){
			Debug.LogWarning("Missing Credits Screen Object");
		}else{
			scrn_Credits.SetActive(false);
		}
		if(scrn_Play == null){
			Debug.LogWarning("Missing Play Screen Object");
		}else{
			scrn_Play.SetActive(false);
		}
		if(TipsGO == null){
			Debug.LogWarning("Missing Tips Object");
		}else{
			TipsGO.SetActive(false);
		}
	}
	
	/// <summary>
	/// Loading the next scene triggers OnLevelWasLoaded, which brings up the main menu when that
	/// scene's index is 1.
	/// </summary>
	void Start () {
		Application.LoadLevel(Application.loadedLevel+1); //+1 cause we're starting at 1
	}

	void Update(){
		// Escape toggles pause only during play. The second check below handles back-navigation on
		// menus, and it needs playing to be false, so both checks never fire on the same press.
		if(Input.GetKeyUp(KeyCode.Escape)){
			if (playing){
				if(paused) Resume();
				else Pause();
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape)){
			if(!playing && !paused){
				//Go back in menu screens
				if(curScreen == scrn_Options || curScreen == scrn_Credits || curScreen == scrn_LevelSelect){
					StartCoroutine("Transition", scrn_Main);			
				}
			}
		}

	}

	/// <summary>
	/// Scene 1 is the main menu: the overlay is made fully opaque at once (duration 0) so
	/// GoToMain's Transition starts from black. Every scene index of 2 or above is a level.
	/// </summary>
	void OnLevelWasLoaded(int l){
		if (l == 1){
			tx_Fade.SetActive(true);
			TweenAlpha.Begin(tx_Fade,0f,1f);
			levelSelectPage = 0;
			playing = false;
			GoToMain();
		} else if (l >= 2){
			//If we move to a game screen, make sure we remove the fade
			StartCoroutine("KillFade");

			//Play screen and gui stuff and red pause
			scrn_Play.SetActive (true);
			TipsGO.SetActive(false);
			escEnable = true;
			playing = true;
			// Clearing curScreen means the next Transition has no menu screen to deactivate, and
			// Escape's menu branch has nothing to go back from.
			curScreen = null;
			paused = false;

			// The level title shown on the HUD is the scene name.
			levelDisplay.text = Application.loadedLevelName;
		}
	}

	public void GoToMain(){
		scrn_Play.SetActive (false);
		StartCoroutine("Transition", scrn_Main);
	}
	public void QuitToMain(){
		playing = false;
		paused = false;
		scrn_Play.SetActive(false);
		scrn_Pause.SetActive(false);
		TipsGO.SetActive(false);
		// A paused game leaves timeScale at 0, which would freeze the menu's WaitForSeconds-based
		// fades, so it is restored before loading.
		Time.timeScale = 1;
		Application.LoadLevel(1);
	}
	public void GoToLevelSelect(){
		StartCoroutine("Transition", scrn_LevelSelect);
	}

	public void GoToCredits(){
		StartCoroutine("Transition", scrn_Credits);
	}
	/// <summary>
	/// Level buttons pass a GameObject whose name is the scene to load. The 1 s cross duration set
	/// here is reset to 0 by KillFade one second after the level scene arrives.
	/// </summary>
	public void GoToLevel(GameObject level){
		SoundManager.SetCrossDuration(1f);
		StartCoroutine("BlackOut", level);
	}
	IEnumerator BlackOut(GameObject l){

		tx_Fade.SetActive(true);
		TweenAlpha.Begin(tx_Fade,.5f,1f);

		yield return new WaitForSeconds(.5f);

		// LoadLevel takes effect at the end of this frame, so the next lines still run first;
		// clearing the ghosts here makes the chosen level start with none.
		Application.LoadLevel(l.name);
		loader.resetGhosts();
		scrn_LevelSelect.SetActive(false);
	
		// This object survives the load, so the coroutine carries on and fades the overlay out
		// over the new scene.
		TweenAlpha.Begin(tx_Fade,.5f,0f);
		
		yield return new WaitForSeconds(.5f);
		tx_Fade.SetActive(false);
	
	}
	IEnumerator Transition(GameObject to){

		Debug.Log("Inside Transition");

		tx_Fade.SetActive(true);
		TweenAlpha.Begin(tx_Fade,.75f,1f);

		// The screen swap waits until the overlay is fully opaque, so the change is hidden.
		yield return new WaitForSeconds(.75f);
	
		if(curScreen!=null)
			curScreen.SetActive(false);

		to.SetActive(true);

		curScreen = to;

		//If we are swapping to the level select, move the pages where they need to be
		if(curScreen == scrn_LevelSelect){

			Debug.Log("Moving the pages");

			// Page 0 snaps to the centre and the rest wait off to the right, so the page count
			// starts again at 0.
			levelSelectPage = 0;
			for(int i=0;i<levelSelectPages.Length;i++){

				Debug.Log("Setting up level placement");
				if(i==0){

					Debug.Log("Setting i = "+levelSelectPages[i].name + " to middle position");

					TweenPosition.Begin(levelSelectPages[i], 0f, middle);

				}else{

					Debug.Log("Setting i = "+levelSelectPages[i].name + " to right positions");
						
					TweenPosition.Begin(levelSelectPages[i], 0f, right);
				}
			}

			// Page 0 has nothing before it, so back is off and next is on.
			lastPage.isEnabled = false;
			nextPage.isEnabled = true;
		}

		Debug.Log("Waiting .75 seconds to display");
		TweenAlpha.Begin(tx_Fade,.75f,0f);

		yield return new WaitForSeconds(.75f);
		tx_Fade.SetActive(false);	
	}
	
	public void QUITOUT(){
		Application.Quit();
	}
	
	/// <summary>
	/// A timeScale of 0 halts physics and FixedUpdate, so the player's and the ghosts' frame
	/// counters stop together and the replays stay in step.
	/// </summary>
	public void Pause(){
		Time.timeScale = 0;
		scrn_Pause.SetActive(true);
		TipsGO.SetActive(false);
		paused = true;
	}
	
	/// <summary>
	/// Options may have been opened from the pause overlay, so that screen is hidden too, and the
	/// play HUD that GOTOOPTIONS hid is shown again.
	/// </summary>
	public void Resume(){
		Time.timeScale = 1;
		scrn_Pause.SetActive(false);
		scrn_Options.SetActive(false);
		scrn_Play.SetActive(true);
		TipsGO.SetActive(true);
		paused = false;
	}
	
	/// <summary>
	/// While paused, timeScale is 0 and Transition's scaled WaitForSeconds would never finish, so
	/// the options screen is swapped in directly instead.
	/// </summary>
	public void GOTOOPTIONS(){
		if(paused){
			scrn_Pause.SetActive(false);
			scrn_Play.SetActive(false);
			scrn_Options.SetActive(true);
		} else {
		StartCoroutine("Transition", scrn_Options);
		}
	}
	
	/// <summary>
	/// Returns to wherever options were opened from: the pause overlay during play, or the main
	/// menu through a fade.
	/// </summary>
	public void BackOptions(){	
		if(paused){
			scrn_Options.SetActive(false);
			scrn_Pause.SetActive(true);
			scrn_Play.SetActive(true);
		} else {
			StartCoroutine("Transition", scrn_Main);
		}
	}

	public void nextLevels(){
	
		// Slides the current page left and the next one in; both buttons stay off until
		// enableButtons turns them back on after the 0.9 s tween.
		if(levelSelectPage < levelSelectPages.Length-1){
			
			Debug.Log(levelSelectPages.Length);
			
			TweenPosition.Begin(levelSelectPages[levelSelectPage],.9f,left);
			TweenPosition.Begin(levelSelectPages[levelSelectPage+1],.9f,middle);
			
			levelSelectPage++;
			
			lastPage.isEnabled = false;
			nextPage.isEnabled = false;

			Debug.Log("Disabling Buttons");

			StartCoroutine("enableButtons");
		}

	}

	/// <summary>
	/// Mirrors nextLevels: the previous page slides back from the left to the centre, and the
	/// current page goes off to the right.
	/// </summary>
	public void PrevLevels(){

		if(levelSelectPage > 0){
			
			Debug.Log(levelSelectPages.Length);
			
			TweenPosition.Begin(levelSelectPages[levelSelectPage-1],.9f,middle);
			TweenPosition.Begin(levelSelectPages[levelSelectPage],.9f,right);
			
			levelSelectPage--;
			
			lastPage.isEnabled = false;
			nextPage.isEnabled = false;

			Debug.Log("Disabling Buttons");

			StartCoroutine("enableButtons");
		}
	}

	/// <summary>
	/// Waits 1 s, just past the 0.9 s tween, then enables only the directions that lead somewhere.
	/// For example, with 3 pages, page 2 gets only back and page 1 gets both.
	/// </summary>
	IEnumerator enableButtons(){

		yield return new WaitForSeconds(1);

		Debug.Log("Enabling Buttons");

		if(levelSelectPage != levelSelectPages.Length-1){
			nextPage.isEnabled = true;
		}
		if(levelSelectPage != 0){
			lastPage.isEnabled = true;		
		}

	}

	/// <summary>
	/// Loader passes the remaining lives, so a value of 3 shows "x 3".
	/// </summary>
	public void updateGhostCount(int c){ 
	//If it says 0, make it blank
		if(c==0){
			GhostDisplay.text = " ";
		}else{
			GhostDisplay.text = "x " + c;
		}
	}

	/// <summary>
	/// Pairs with GoToLevel: one second after a level scene loads, the cross duration goes back to
	/// 0.
	/// </summary>
	IEnumerator KillFade(){
		yield return new WaitForSeconds(1);
		SoundManager.SetCrossDuration(0f);
	}

	/// <summary>
	/// Reads both sliders every time, so one handler serves a change to either slider.
	/// </summary>
	public void SoundUpdate()
	{
		SoundManager.SetVolumeMusic(musicSlider.value);
		SoundManager.SetVolumeSFX(sfxSlider.value);
	}

	/// <summary>
	/// Ignored outside play, so menu scenes leave the countdown slider untouched.
	/// </summary>
	public void updateClock(float percent){
		if(playing)
			cdSlider.value = percent;
	}
	
	/// <summary>
	/// LevelBehaviour calls this when a level starts, passing that level's tip.
	/// </summary>
	public void includeTip(string t){
		tipDisplay.text = t;
		TipsGO.SetActive(true);
	}

	//Level Related

	public void SetLevelScore(int level, int score){
		// level is a zero-based index into levels; Loader passes the scene index minus 2.
		Debug.Log("setting level " + level + " score to " + score);
		levels[level].setScore(score);
	}

	/// <summary>
	/// Unlocks the level at the given index if it is still locked; an index past the last level
	/// unlocks nothing.
	/// </summary>
	public void UnlockLevel(int level){
		// Only the entry whose index equals level is considered, so a negative index or an already
		// unlocked level changes nothing.
		for(int i = 0; i < levels.Length; i++){
			if(i == level && levels[i].IsLocked()){
				Debug.Log("Unlocking Level " + (i-1));
				levels[i].Unlock();
				break;
			}
		}
	}
}
