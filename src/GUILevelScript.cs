/*
 * Start sets the lock icon, button and unlocked flag from AvailAtStart, uses the object's name as
 * the title and blanks the score sprites. Unlock and setScore change that state afterwards.
 */
using UnityEngine;

public class GUILevelScript : MonoBehaviour
{

    public UISprite[] score;

    public UIButton button;
    public UILabel title;
	public bool AvailAtStart;
	public GameObject levelLock;

	private bool unlocked;
    // Use this for initialization
    void Start()
    {
		if (AvailAtStart) {
			button.isEnabled = true;
			levelLock.SetActive(false);
			unlocked = true;
		} else {
			button.isEnabled = false;
			levelLock.SetActive(true);
			unlocked = false;
		}

        title.text = gameObject.name;
        setScore(0);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void setScore(int s) {
        // Scores above 3 are cut to 3, so score must hold at least three entries for such calls.
        if (s > 3) {
            s = 3;
        }
        // A positive score only whitens the first s sprites and leaves the rest unchanged; zero or
        // below blackens all of them.
        if (s > 0) {
            for (int i = 0; i < s; i++) {
                score[i].color = new Color32(255, 255, 255, 255);
            }
        } else {
            foreach (UISprite img in score) {
                img.color = new Color32(0, 0, 0, 255);
            }
        }
    }

	public void Unlock() {
		levelLock.SetActive (false);
		button.isEnabled = true;
		unlocked = true;
	}

	public bool IsLocked() {
		return !unlocked;
	}
}
