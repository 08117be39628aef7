/*
 * The first player or ghost to enter toggles each target once, then the switch destroys itself.
 */
using UnityEngine;

public class TripSwitch : MonoBehaviour {
	public GameObject[] targets;
	private SpriteRenderer sprite;

	// Use this for initialization
	void Start () {
		sprite = GetComponent<SpriteRenderer>();
	}

	void OnTriggerEnter2D(Collider2D col) {
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "Ghost") {
			foreach (GameObject t in targets) {
				ToggleObject tog = t.GetComponent<ToggleObject>();
				if (tog != null) {
					tog.toggle();
				}
			}
			Destroy(this.gameObject);
		}
	}

	void Update() {
		// Each channel swings between 0.8 and 1.0, a third of a cycle apart, at half alpha.
		sprite.color = new Color(0.9f + Mathf.Sin (5 * Time.time) * 0.1f,0.9f + Mathf.Sin (5 * Time.time + Mathf.PI/3) * 0.1f,0.9f + Mathf.Sin (5 * Time.time + 2 * Mathf.PI/3) * 0.10f,0.5f);
	}
}
