using UnityEngine;

/// <summary>
/// Disabled in the level until the key is taken; once enabled it moves the lift up and down between
/// its starting height and height units above it.
/// </summary>
public class LiftController : MonoBehaviour {

    public float height;

    public float speed;

    private float bottom;

    private float travelled;

    // Start runs when the lift is first enabled, so the lift starts from where it stood.
    void Start() {
        bottom = transform.position.y;
    }

    // Update is called once per frame
    void Update() {
        travelled += speed * Time.deltaTime;
        transform.position = new Vector3(transform.position.x, bottom + Mathf.PingPong(travelled, height), transform.position.z);
    }
}
