using UnityEngine;

/// <summary>
/// Holds no behaviour, because both Unity callbacks are empty.
/// </summary>
public class Curtain : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
