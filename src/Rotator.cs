using UnityEngine;

public class Rotator : MonoBehaviour {
    // Update is called once per frame
    void Update() {
        // Spins 15, 30 and 45 degrees per second around x, y and z, independent of frame rate.
        transform.Rotate(new Vector3(15, 30, 45) * Time.deltaTime);
    }
}
