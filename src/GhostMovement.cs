/*
 * Replays one recorded run as a ghost. init copies a GhostRecord's frame numbers and action codes
 * into arrays, and FixedUpdate counts physics steps and applies every action whose recorded frame
 * has been reached. Actions use the same velocity, ground-check and jump-count rules as
 * PlayerMovement, so the ghost retraces the player's path. Each rendered frame leaves a fading
 * trail sprite, and death spawns a corpse plus a burst of fade sprites.
 */
using UnityEngine;

public class GhostMovement : MonoBehaviour {

	public float speed;
	public float jump;
	public GameObject corpsePrefab;
	public GameObject fadePrefab;
	
	private int[] times;
	private byte[] actions;
	
	private int actionIndex;
	private int frame;
	/// <summary>
	/// Air jumps left. Landing resets it to maxJumps-1, which is 0 normally and 1 once a powerup
	/// raises maxJumps to 2.
	/// </summary>
	private int jumps;
	private int maxJumps;
	
	// Use this for initialization
	void Start () {
		jumps = 0;
		maxJumps = 1;
	}

	/// <summary>
	/// Casts three 0.05-unit rays down from the left, centre and right of the bottom edge, sized by
	/// localScale, against the Structure layer; a hit on any object tagged Block counts as ground.
	/// </summary>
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
		// Refills only when the contact is really underfoot, so brushing a wall does not restore
		// air jumps.
		if (col.gameObject.tag == "Block" && jumps < maxJumps-1 && onGround()){
			jumps = maxJumps - 1;
		} else if (col.gameObject.tag == "Death"){
			kill ();
		}
	}
	
	void OnTriggerEnter2D(Collider2D col){
		if(col.gameObject.tag == "Powerup"){
			maxJumps = 2;
			Destroy(col.gameObject);
		}
	}
	
	//Let the ghost in its movements
	public void init(GhostRecord g){
		// Both lists hold boxed values in matching order. init must run before the first
		// FixedUpdate, since times is null until then.
		times = (int[]) g.getTimes().ToArray(typeof(int));
		actions = (byte[]) g.getActions().ToArray(typeof(byte));
		actionIndex = 0;
	}
	
	void kill(){
		SoundManager.PlaySFX("gDie",false);
		GameObject corpse = Instantiate(corpsePrefab) as GameObject;
		corpse.transform.position = transform.position;
		
		// Eight fade sprites go out at 45° steps (i*π/4), each with a random speed between 0.1 and
		// 0.4 per frame.
		for(int i=0; i<8; i++){
			float r = Random.Range(.1f, .4f);
			GameObject fade = Instantiate(fadePrefab) as GameObject;
			fade.transform.position = transform.position;
			fade.GetComponent<GhostFade>().move = new Vector2(r*Mathf.Cos(i*Mathf.PI/4), r*Mathf.Sin(i*Mathf.PI/4));
		}
		Destroy(gameObject);
	}

	void takeAction(byte a){

		if(a == GhostRecord.RIGHT){
			Vector2 vel = rigidbody2D.velocity;
			vel.x = speed;
			rigidbody2D.velocity = vel;
		}
		else if(a == GhostRecord.LEFT){
			Vector2 vel = rigidbody2D.velocity;
			vel.x = -speed;
			rigidbody2D.velocity = vel;
		}
		if(a == GhostRecord.STOPLR){
			Vector2 vel = rigidbody2D.velocity;
			vel.x = 0;
			rigidbody2D.velocity = vel;
		}	
		if(a == GhostRecord.JUMP){
			if(onGround() || jumps > 0){
				SoundManager.PlaySFX("gJump",false);
				Vector2 vel = rigidbody2D.velocity;
					vel.y = jump;
				rigidbody2D.velocity = vel;
				// The body has not moved yet, so this gives the same result as the ground test
				// above: a ground jump keeps the count and an air jump spends one.
				if(!onGround())
					jumps--;
			}
		}
		if(a == GhostRecord.KILL){
			kill();
		}
	}
	
	// Update is called once per frame
	void Update () {
		GameObject fade = Instantiate(fadePrefab) as GameObject;
		fade.transform.position = transform.position + new Vector3(Random.Range(-.1f,.1f),Random.Range(-.1f,.1f),0);
		fade.GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color;
	}
	
	void FixedUpdate() {
		frame++;
		
		// A loop, so several actions recorded on the same frame, such as RIGHT and JUMP at frame
		// 40, all play on that step. frame starts at 0 and is incremented first, matching how
		// PlayerMovement numbers its recordings.
		while(actionIndex < times.Length && frame >= times[actionIndex]){
			takeAction(actions[actionIndex]);
			actionIndex++;
		}
	}
}
