/*
 * Moves the object up from its start, wrapping every tileSizeZ units; speed 2 and tile 1 give 0.6
 * at 1.3 seconds.
 */
using UnityEngine;

public class Scroller : MonoBehaviour {

    private Vector3 startPosition;
    public float scrollSpeed;
    public float tileSizeZ = 1;

    void Start() {
        startPosition = transform.position;
    }

    void Update() {
        float newPosition = Mathf.Repeat(Time.time * scrollSpeed, tileSizeZ);
        transform.position = startPosition + Vector3.up * newPosition;
    }
}
