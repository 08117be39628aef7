using UnityEngine;

public class ExitParticle : MonoBehaviour
{

    private SpriteRenderer sprite;

    private Vector3 move;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();

        // Set color using phase-shifted sine waves
        sprite.color = new Color(0.7f + Mathf.Sin(2f * Time.time) * 0.3f,
                                0.7f + Mathf.Sin(2f * Time.time + (Mathf.PI / 3f)) * 0.3f,
                                0.7f + Mathf.Sin(2f * Time.time + (2f * Mathf.PI / 3f)) * 0.3f);

        // Sprite moves a little bit
        move = new Vector3(0, 0.15f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        // Decay
        Color col = sprite.color;
        col.a -= 0.05f;
        // At 0.05 per frame, a full-alpha particle lasts 20 frames. Destroy takes effect after
        // this frame, so the lines below still run.
        if (col.a <= 0) {
            // Delete
            Destroy(gameObject);
        }
        sprite.color = col;
        transform.Translate(move);
    }
}
