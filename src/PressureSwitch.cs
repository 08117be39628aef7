/*
 * While a player, ghost or block touches the pad, it is held down and its targets are toggled
 * once. Five physics steps after the last touch, it pops back up and toggles them again. Start
 * tints the pad and its targets by color flag.
 */
using UnityEngine;

public class PressureSwitch : MonoBehaviour {
	public bool red;
	public bool green;
	public bool blue;
	private SpriteRenderer rend;
	public GameObject[] targets;
	private int timer;
	private Vector3 up;
	private Vector3 down;

	private void Awake () {
		rend = GetComponent<SpriteRenderer> ();
	}

	private void Start () {
		// Only the first set flag counts, in the order red, blue, green; with none set, no colors
		// change.
		if (red) {
			rend.color = new Color(0.6392157f,0.2156863f,0.2156863f);
			SetColor();
		}
		else if (blue) {
			rend.color = new Color(0.2156863f,0.3764706f,0.6392157f);
			SetColor();
		}
		else if (green) {
			rend.color = new Color(0.2156863f,0.6392157f,0.2156863f);
			SetColor();
		}
		timer = 0;
		up = transform.position;
		down = transform.position;
		// The pressed position sits 0.8 of the vertical scale lower, so a scale of 2 sinks 1.6
		// units.
		down.y -= transform.localScale.y * 0.8f;
	}

	void OnTriggerStay2D(Collider2D col) {
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "Ghost" || col.gameObject.tag == "Block") {
			activate();
		}
	}

	void activate() {
		// The trigger fires every physics step, so targets toggle only when a press begins.
		if (timer == 0) {
            SoundManager.PlaySFX("wallA");
			foreach (GameObject t in targets) {
				ToggleObject tog = t.GetComponent<ToggleObject>();
				if (tog != null) {
					tog.toggle();
				}
			}
		}
		// Each touch restarts the five-step countdown that FixedUpdate runs.
		timer = 5;
		transform.position = down;
	}

	void deactivate() {
		foreach (GameObject t in targets) {
			ToggleObject tog = t.GetComponent<ToggleObject>();
			if (tog != null) {
				tog.toggle();
			}
		}
		transform.position = up;
        SoundManager.PlaySFX("wallD");

	}

	void FixedUpdate() {
		if (timer > 0) {
			timer = timer - 1;
			if (timer == 0) {
				deactivate();
			}
		}
	}

	void SetColor() {
		foreach (GameObject t in targets) {
			ToggleObject tog = t.GetComponent<ToggleObject>();
			if (tog != null) {
				tog.SetColorToggleObject(rend.color);
			}
		}
	}
}
