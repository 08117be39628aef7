/*
 * Each frame, it tints the sprite with three sine waves, one per channel, offset by a third of pi,
 * and keeps each channel between 0.4 and 1.0. It also spawns one particle prefab nearby.
 */
using UnityEngine;

public class ExitScript : MonoBehaviour
{

    public GameObject particlePrefab;

    private SpriteRenderer sprite;

    // Use this for initialization
    void Start()
    {
        sprite = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Create exit effect
        sprite.color = new Color(0.7f + Mathf.Sin(2f * Time.time) * 0.3f,
                                0.7f + Mathf.Sin(2f * Time.time + (Mathf.PI / 3f)) * 0.3f,
                                0.7f + Mathf.Sin(2f * Time.time + (2f * Mathf.PI / 3f)) * 0.3f);

        // Spawn a particle
        GameObject p = Instantiate(particlePrefab) as GameObject;
        // The particle lands at most 0.45 units away on x and y and keeps the exit's own z.
        p.transform.position = transform.position + new Vector3(Random.Range(-0.45f, 0.45f),
                                                                Random.Range(-0.45f, 0.45f),
                                                                0f);

    }
}
