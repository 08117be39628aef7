/*
 * Switches a target between solid and faint: toggle flips its collider and sets the sprite alpha
 * to match, 1 when enabled and 0.05 when disabled.
 */
using UnityEngine;

public class ToggleObject : MonoBehaviour {
	public bool start;
	public GameObject target;
	private Collider2D tCol;
	private SpriteRenderer tSprite;

	// Use this for initialization
	void Awake () {
		// With no target set, the object controls itself.
		if (target == null) {
			target = gameObject;
		}
		tCol = target.collider2D;
		tSprite = target.GetComponent<SpriteRenderer>();
	}

	void Start () {
		Color s = tSprite.color;
		// Start only ever disables the collider.
		if(!start) {
			tCol.enabled = false;
			s.a = 0.05f;
		}
		else {
			s.a = 1.0f;
		}
		tSprite.color = s;
	}

	public void toggle() {
		tCol.enabled = !tCol.enabled;
		Color s = tSprite.color;
        if (tCol.enabled)
        {
			s.a = 1.0f;
        }
        else {
			s.a = 0.05f;
		}
		tSprite.color = s;
	}

	public void SetColorToggleObject(Color c) {
		// Keeps the alpha that shows whether the target is solid.
		c.a = tSprite.color.a;
		tSprite.color = c;
	}
}
