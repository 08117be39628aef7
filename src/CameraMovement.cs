using UnityEngine;

public class CameraMovement : MonoBehaviour {

    public GameObject backPrefab;

    public GameObject fadePrefab;

    public GameObject target;

    public float leftBound;
    public float rightBound;
    public float upperBound;
    public float lowerBound;

    // The camera's boundaries
    private float left;
    private float right;
    private float up;
    private float down;

    // Tracking variable for fading in at beginning and out at the end
    private int alpha;

    // Fade for start/end transitions
    private GameObject fadeBox;
    private SpriteRenderer fadeSprite;

    void Awake() {
        // Start the game faded to black
        fadeBox = Instantiate(fadePrefab) as GameObject;
        fadeSprite = fadeBox.GetComponent<SpriteRenderer>();
        alpha = 10;

        // Set up view boundaries
        left = leftBound + (camera.orthographicSize * 4f / 3f);
        right = rightBound - (camera.orthographicSize * 4f / 3f);
        up = upperBound - camera.orthographicSize;
        down = lowerBound + camera.orthographicSize;

        // Set initial position
        reposition();

        // Create lines in the background
        for (int i = 0; i < 30; i++) {
            Instantiate(backPrefab);
        }
    }

    // Put the camera wherever it will fit
    private void reposition() {
        if (target != null) {
            // targeting always occurs in the x-y plane
            Vector3 p = target.transform.position;
            p.z = transform.position.z;

            // Clip target position
            if (p.x < left) {
                p.x = left;
            } else if (p.x > right) {
                p.x = right;
            }
            if (p.y < down) {
                p.y = down;
            } else if (p.y > up) {
                p.y = up;
            }

            // Move the camera
            transform.position = p;

            // Fade object moves with camera
            fadeBox.transform.position = p;
        }
    }

    // Lose control and fade
    public void fadeOut() {
        // Counts up from -10 to 0, raising the opacity 0.1 per frame until the fade is fully
        // opaque.
        alpha = -10;
    }

	// Update is called once per frame
	void Update () {
        reposition();

        // Fades are counted in frames, not seconds. From 10, the opacity drops 0.9, 0.8, and so on
        // down to 0 over ten frames.
        if (alpha > 0) {
            alpha--;
            Color col = fadeSprite.color;
            col.a = alpha / 10f;
            fadeSprite.color = col;
        } else if (alpha < 0) {
            alpha++;
            Color col = fadeSprite.color;
            col.a = (10 + alpha) / 10f;
            fadeSprite.color = col;
        }
	}
}
