using UnityEngine;

public class BackgroundScript : MonoBehaviour {

    public Vector3 colorMin;
    public Vector3 colorMax;

    public GameObject img;

    private SpriteRenderer sprite;

    private float up;
    private float down;
    private float left;
    private float right;
    private float alpha;
    private float speed;
    private int direction;

    /// <summary>
    /// Needs a GameObject named "Main Camera" that carries CameraMovement, and reads its bounds
    /// only once.
    /// </summary>
    void Start() {
        // Store components
        sprite = img.GetComponent<SpriteRenderer>();

        // Access global variables
        CameraMovement cm = GameObject.Find("Main Camera").GetComponent<CameraMovement>();

        // Store boundaries
        up = cm.upperBound;
        down = cm.lowerBound;
        left = cm.leftBound;
        right = cm.rightBound;

        // Perform first randomization
        randomize();

        // Randomize opacity
        Color col = sprite.color;
        // Starts at a random point in the fade so the shapes don't all brighten together. alpha is
        // set in randomize, so randomize has to run first.
        col.a = Random.Range(0f, alpha);
        sprite.color = col;
    }

    // Reset all values
    private void randomize() {
        // Randomize size
        img.transform.localScale = new Vector3(Random.Range(0.5f, 1f), Random.Range(0.5f, 1f), 1);

        // Randomize rotation
        img.transform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));

        // Randomize position
        transform.position = new Vector3(Random.Range(left, right), Random.Range(down, up), transform.position.z);

        // Randomize size
        transform.localScale = new Vector3(Random.Range(2f, 8f), Random.Range(2f, 8f), 1);

        // Randomize rotation
        transform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));

        // Randomize color
        Color col = sprite.color;
        // Only the x components of colorMin and colorMax are used, and r, g and b are made equal,
        // so the shape is always grey.
        col.r = Random.Range(colorMin.x, colorMax.x);
        col.b = col.r;
        col.g = col.r;
        sprite.color = col;

        // Reset fade properties
        direction = 1;
        alpha = Random.Range(0.1f, 0.25f);
        // This is the alpha change per frame. For example, alpha 0.2 with factor 0.01 gives 0.002,
        // so the fade-in takes 100 frames.
        speed = alpha * Random.Range(0.005f, 0.025f);
    }

    // Update is called once per frame
    void Update() {
        Color col = sprite.color;
        // Fades in up to alpha, then reverses. Once below zero, the shape is moved and restyled.
        if (col.a + direction * speed < 0) {
            // Transition to next image
            col.a = 0;
            sprite.color = col;
            randomize();
        } else if (col.a + direction * speed > alpha) {
            // Begin destruction
            col.a = alpha;
            sprite.color = col;
            direction = -1;
        } else {
            // Transition between creation and destruction
            col.a += direction * speed;
            sprite.color = col;
        }
            
    }
}
