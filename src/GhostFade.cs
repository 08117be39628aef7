using UnityEngine;

/// <summary>
/// Particle that drifts by move each frame and fades by fade alpha each frame until it is destroyed
/// at alpha 0.
/// </summary>
public class GhostFade : MonoBehaviour {

	public Vector2 move;
	public float fade;
	
	private SpriteRenderer sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<SpriteRenderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		transform.Translate(move.x,move.y,0);
		
		Color c = sprite.color;
		c.a -= fade;
		if(c.a > 0)
		{
			sprite.color = c;
		} 
		else
		{
			Destroy(gameObject);
		}
	}
}
