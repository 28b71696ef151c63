/*
 * Places the main camera around the player in one of two modes, which the E key toggles while the
 * game is not paused: a fixed follow offset looking down at 40 degrees, or an orbit that turns
 * around the player while the middle mouse button is held. Update only switches the mode.
 * LateUpdate moves the camera after the player has moved that frame and applies scroll-wheel zoom
 * through the field of view, and it does nothing while GameController reports a pause.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    private GameObject player;

    private GameObject gameObj;

    private GameController gameCtrl;

    private Vector3 offset;

    private Vector3 orbitOffset;

    private int cam;

    private Vector3 mouseClickPos;

    private float min = 30, max = 90, speed = 15;
    // Start is called before the first frame update
    void Start() {
        player = GameObject.FindGameObjectWithTag("Player");
        gameObj = GameObject.FindGameObjectWithTag("GameController");
        gameCtrl = gameObj.GetComponent<GameController>();
        cam = 1;
        offset = transform.position - player.transform.position;
        orbitOffset = new Vector3(0, 10, -10);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown("e") && gameCtrl.pause == false) {
            cam++;
            if(cam > 2) {
                cam = 1;
            }
        }
    }

    private void LateUpdate() {
        if (gameCtrl.pause == false) {
            switch (cam) {
                case 1:
                    transform.position = player.transform.position + offset;
                    transform.rotation = Quaternion.Euler(40, 0, 0);
                    break;
                case 2:
                    if (Input.GetMouseButton(2)) {
                        // Turns the orbit offset about world up by twice the horizontal mouse
                        // delta, so the camera keeps its height and distance while circling.
                        orbitOffset = Quaternion.AngleAxis(Input.GetAxis("Mouse X") * 2, Vector3.up) * orbitOffset;
                    }
                    transform.position = player.transform.position + orbitOffset;
                    transform.LookAt(player.transform.position);
                    break;
            }

            float fov = Camera.main.fieldOfView;
            // The factor is negative, so scrolling forward narrows the view: a scroll value of 1
            // lowers the field of view by 15 degrees before it is clamped to 30..90.
            fov += Input.GetAxis("Mouse ScrollWheel") * -speed;
            fov = Mathf.Clamp(fov, min, max);
            Camera.main.fieldOfView = fov;
        }
    }
}
