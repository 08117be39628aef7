/*
 * Controls the player and records its run. Update turns key presses into flags, and FixedUpdate
 * applies them to the rigidbody, appending each applied action with its physics frame number to a
 * GhostRecord. On death, if lives remain, the record goes to the Loader as a new ghost and the
 * level restarts with every stored ghost replaying from the player's start point; with no lives
 * left, the ghosts are cleared and the level reloads. Awake creates the Loader when it is missing,
 * so a level scene can run on its own.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {

	public float speed;
	public float jump;
	public GameObject ghostPrefab;
	public GameObject loaderPrefab;
	public GameObject corpsePrefab;
	public GameObject fadePrefab;
	

	private bool leftDown;
	private bool rightDown;
	private bool horUp;
	private bool jumpDown;
	private bool killDown;
	private Loader loader;
	private GhostRecord ghost;

	private int jumps;
	private int maxJumps;

	private int frame;
	
	// Use this for initialization
	void Awake () {
		// Awake runs before any Start, so the Loader exists by the time this and other objects
		// look it up in Start.
		if(GameObject.Find("Loader") == null){
			GameObject l = Instantiate(loaderPrefab) as GameObject;
			l.name = "Loader";
		}
	}
	void Start () {
		loader = GameObject.Find("Loader").GetComponent<Loader>();
		GhostRecord[] ghosts = loader.getGhosts();
		for(int i = 0; i < ghosts.Length; i++){
			GameObject g = Instantiate(ghostPrefab) as GameObject;
			g.GetComponent<GhostMovement>().init(ghosts[i]);
			Vector3 pos = transform.position;
			// Keeps the ghost prefab's own depth while taking the player's x and y.
			pos.z = g.transform.position.z;
			g.transform.position = pos;
		}
		ghost = new GhostRecord();
		maxJumps = 1;
		jumps = 0;
		frame = 0;
		
		leftDown = false;
		rightDown = false;
		horUp = false;
		jumpDown = false;
		killDown = false;
	}

	bool onGround(){
		RaycastHit2D r1,r2,r3;

		Vector2 pos = transform.position;
		Vector2 scale = transform.localScale;

		r1 = Physics2D.Raycast(new Vector2(pos.x - scale.x/2,pos.y - scale.y/2), -Vector2.up, .05f,LayerMask.GetMask("Structure"));
		r2 = Physics2D.Raycast(new Vector2(pos.x ,pos.y - scale.y/2), -Vector2.up, .05f,LayerMask.GetMask("Structure"));
		r3 = Physics2D.Raycast(new Vector2(pos.x + scale.x/2,pos.y - scale.y/2), -Vector2.up, .05f,LayerMask.GetMask("Structure"));

		if((r1.transform != null && r1.transform.gameObject.tag == "Block") ||
		   (r2.transform != null && r2.transform.gameObject.tag == "Block") ||
		   (r3.transform != null && r3.transform.gameObject.tag == "Block"))
		{
			return true;
		}
		return false;
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "Block" && jumps < maxJumps-1 && onGround()){ //Make sure it goes back to 0 only if we are actually close to the ground
			jumps = maxJumps - 1;
		}else if (col.gameObject.tag == "Death"){
			kill ();
		}
	}

	void kill(){
		SoundManager.PlaySFX("pDie",false);
		// Dying with lives left saves this run as a ghost and schedules a restart; otherwise all
		// ghosts are discarded and the scene reloads from scratch.
		if(loader.getLives() > 0){
			loader.addGhost(ghost);
			loader.playerDead();
		} else {
			loader.resetGhosts();
			loader.gotoLevel(Application.loadedLevel);
		}
		GameObject corpse = Instantiate(corpsePrefab) as GameObject;
		corpse.transform.position = transform.position;
		
		Destroy(gameObject);
	}

	/// <summary>
	/// Reaching Exit finishes the level through Loader.nextLevel; a powerup grants one air jump by
	/// raising maxJumps to 2.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag == "Exit"){
			SoundManager.PlaySFX("Win", false);
			loader.nextLevel();
		} 
		else if(col.gameObject.tag == "Powerup"){
			SoundManager.PlaySFX("powerup", false);
			maxJumps = 2;
			Destroy (col.gameObject);
		}
	}
	
	void FixedUpdate () {
		frame++;
		// Right wins when both flags are set. Each flag is cleared once applied and set again by
		// Update while the key is held, so holding a key records it repeatedly.
		if(rightDown){
			ghost.addAction(GhostRecord.RIGHT, frame);
			Vector2 vel = rigidbody2D.velocity;
			vel.x = speed;
			rigidbody2D.velocity = vel;
			rightDown = false;
		} else if(leftDown){
			ghost.addAction(GhostRecord.LEFT, frame);
			Vector2 vel = rigidbody2D.velocity;
			vel.x = -speed;
			rigidbody2D.velocity = vel;
			leftDown = false;
		}
		
		// STOPLR is recorded after any move in the same step, so a ghost replays the two in the
		// same order.
		if(horUp){
			ghost.addAction(GhostRecord.STOPLR, frame);
			Vector2 vel = rigidbody2D.velocity;
			vel.x = 0;
			rigidbody2D.velocity = vel;
			horUp = false;
		}
		if(jumpDown){
			if(onGround() || jumps > 0){
				SoundManager.PlaySFX("pJump", false);
				ghost.addAction(GhostRecord.JUMP, frame);
				Vector2 vel = rigidbody2D.velocity;
				vel.y = jump;
				rigidbody2D.velocity = vel;
				// The body has not moved yet, so this matches the ground test above: only an air
				// jump spends a jump.
				if(!onGround())
					jumps--;
			}
			jumpDown = false;
		}
		
		// KILL is recorded before kill hands the record to the Loader, so the ghost also destroys
		// itself at this frame.
		if(killDown){
			ghost.addAction(GhostRecord.KILL, frame);
			kill();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKey(KeyCode.RightArrow)){
			rightDown = true;
			leftDown = false;
		}
		else if(Input.GetKey(KeyCode.LeftArrow)){
			leftDown = true;
			rightDown = false;
		}
		if(Input.GetKeyUp(KeyCode.LeftArrow) || Input.GetKeyUp(KeyCode.RightArrow)){
			horUp = true;
		}
		
		if(Input.GetKeyDown(KeyCode.UpArrow)){
			jumpDown = true;
		}
		
		// Self-destruct is accepted only with a life to spare.
		if(Input.GetKeyDown(KeyCode.Space) && loader.getLives() > 0){
			killDown = true;
		}
		
		// R restarts the level without keeping any ghosts.
		if(Input.GetKeyDown(KeyCode.R)){
			loader.resetGhosts();
			loader.gotoLevel(Application.loadedLevel);
		}
	}
}
