/*
 * Moves the player's Rigidbody from keyboard input relative to the camera's facing, with one jump
 * per press along the floor normal and a dash that lasts 1 second. Update reads input and the
 * current heading. FixedUpdate caps speed, tests for ground and applies the move, jump and dash
 * forces. LateUpdate passes the dash flag to the animator. The trigger and collision handlers
 * report pickups, pits, the lift key, banking at the nest and enemy hits to GameController, and
 * they set the onNest, inDen and isDashing flags that EnemyController reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

    public float speed;

    public float jump;

    public float dashSpeed;

    public bool onNest, isDashing, inDen;

    public int cam;

    public AudioClip jumpSound, dashSound, hitSound, leafSound;

    public Vector3 direction;

    private Rigidbody rigidBody;

    private Vector3 movementZ;

    private Vector3 movementX;

    private Vector3 jumpDirection;

    private bool onGround;

    private bool jumpHeld;

    private bool dashHeld;

    private float lastDash;

    private GameObject gameObj;

    private GameController gameCtrl;

    private AudioSource audioSrc;

    private Animator anim;


    void Start() {
        rigidBody = GetComponent<Rigidbody>();
        gameObj = GameObject.FindGameObjectWithTag("GameController");
        gameCtrl = gameObj.GetComponent<GameController>();
        // Starting lastDash at -5 makes the 1-second checks in Dash pass from the first frame.
        lastDash = -5;
        cam = 1;
        // The heading stays world forward until the body first moves.
        direction = new Vector3(0, 0, 1);
        audioSrc = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        isDashing = false;
        inDen = false;
    }

    // Update is called once per frame
    void Update() {

        // Horizontal input scales the camera-right vector and Vertical the camera-forward one.
        float xMovement = Input.GetAxis("Horizontal");
        float zMovement = Input.GetAxis("Vertical");

        // Flattening the camera vectors keeps movement on the horizontal plane; they are not
        // renormalised, so under the 40-degree follow camera, forward input has a length of about
        // 0.77 while sideways input has a length of 1.
        movementZ = new Vector3(Camera.main.transform.forward.x, 0, Camera.main.transform.forward.z) * zMovement;
        movementX = new Vector3(Camera.main.transform.right.x, 0, Camera.main.transform.right.z) * xMovement;

        if (rigidBody.velocity.magnitude > 0) {
            direction = rigidBody.velocity.normalized;
        }
    }
     private void FixedUpdate() {
        // Caps speed at 15 along the heading kept by Update, and keeps the vertical speed.
        if(Mathf.Abs(rigidBody.velocity.magnitude) > 15) {
            rigidBody.velocity = new Vector3(direction.x * 15, rigidBody.velocity.y, direction.z * 15);
        }

        // Ground is tested with a 0.75-unit ray straight down from the body's position.
        onGround = Physics.Raycast(transform.position, Vector3.down, 0.75f);

        Move();
        Jump();
        Dash();
    }

    private void LateUpdate() {
        AnimatorScript aScript = gameObj.GetComponent<AnimatorScript>();
        anim.SetBool(aScript.dashHash, isDashing);
    }

    private void Move() {
        rigidBody.AddForce( (movementZ + movementX) * speed);
    }

    private void Jump() {
        // jumpHeld makes one press give one jump; button release re-arms it.
        if (Input.GetButton("Jump") && onGround == true && jumpHeld == false) {
            // The impulse goes along the last floor contact normal, so on a slope the jump pushes
            // away from the slope.
            rigidBody.AddForce(jumpDirection * jump, ForceMode.Impulse);
            jumpHeld = true;
            audioSrc.clip = jumpSound;
            audioSrc.Play();
        }
        if (!Input.GetButton("Jump")) {
            jumpHeld = false;
        }
    }

    private void Dash() {
        if (Input.GetButton("Fire1") && onGround == true && dashHeld == false) {
            // The dash pushes along the current input; with no input the next branch uses the last
            // heading instead.
            rigidBody.AddForce((movementZ + movementX) * dashSpeed, ForceMode.Impulse);
            if ((movementZ + movementX).magnitude == 0) {
                rigidBody.AddForce(direction * dashSpeed, ForceMode.Impulse);
            }
            else if (direction.magnitude == 0) {
                rigidBody.AddForce(Vector3.forward * dashSpeed, ForceMode.Impulse);
            }
            audioSrc.clip = dashSound;
            audioSrc.Play();
            // isDashing stays true for 1 second; EnemyController reads it to stun the enemy, and
            // the enemy collision below checks it to decide whether the player takes a hit.
            isDashing = true;
            dashHeld = true;
            lastDash = Time.time;
        }

        if(Time.time - lastDash > 1) {
            isDashing = false;
        }

        // A new dash needs both the button released and the 1-second window over, so holding Fire1
        // never repeats the dash.
        if(!Input.GetButton("Fire1") && Time.time - lastDash > 1) {
            dashHeld = false;
        }
    }

    private void OnCollisionStay(Collision collision) {
        // Only floor-like contacts, less than 90 degrees from up and not with the enemy, set the
        // jump direction.
        if(Vector3.Angle(Vector3.up, collision.contacts[0].normal) < 90 && !collision.gameObject.CompareTag("Enemy")) {
            jumpDirection = collision.contacts[0].normal;
        }
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag("Pickup")) {
            audioSrc.clip = leafSound;
            audioSrc.Play();
            // Destroy takes effect at the end of the frame, so the object can still be removed
            // from the pickups list after it.
            Destroy(other.gameObject);
            gameCtrl.incCount();
            gameCtrl.SetCountTexts();
            gameCtrl.pickups.Remove(other.gameObject);
        }
        if (other.gameObject.CompareTag("Pit")) {
            // Falling into a pit puts the player 2 units above the last nest touched, then costs
            // leaves through hit without scoring them for the enemy.
            transform.position = new Vector3(gameCtrl.nest.transform.position.x, gameCtrl.nest.transform.position.y + 2f,
                gameCtrl.nest.transform.position.z);
            gameCtrl.hit(other.gameObject);
            audioSrc.clip = hitSound;
            audioSrc.Play();
        }
        if (other.gameObject.CompareTag("Key")) {
            audioSrc.clip = leafSound;
            audioSrc.Play();
            Destroy(other.gameObject);
            gameCtrl.activateLift();
        }
        if (other.gameObject.CompareTag("Den")) {
            inDen = true;
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject.CompareTag("Den")) {
            inDen = false;
        }
    }

    private void OnCollisionEnter(Collision collision) {
        if(collision.gameObject.CompareTag("Nest")) {
            // The nest just touched becomes the respawn point for pits, and all carried leaves are
            // banked.
            gameCtrl.nest = collision.gameObject;
            gameCtrl.bankLeaves();
            onNest = true;
        }
        if(collision.gameObject.CompareTag("Enemy") && isDashing == false) {
            // Touching the enemy while not dashing pushes the player along the contact normal with
            // full dash force and the enemy the opposite way with a quarter of it, and the enemy
            // then banks up to 5 of the player's leaves.
            rigidBody.AddForce(collision.contacts[0].normal * dashSpeed, ForceMode.Impulse);
            collision.gameObject.GetComponent<Rigidbody>().AddForce(collision.contacts[0].normal * dashSpeed * -0.25f, ForceMode.Impulse);
            gameCtrl.hit(collision.gameObject);
            audioSrc.clip = hitSound;
            audioSrc.Play();
        }
        if(collision.gameObject.CompareTag("Mud")) {
            collision.gameObject.GetComponent<AudioSource>().Play();
        }
    }

    private void OnCollisionExit(Collision collision) {
        if(collision.gameObject.CompareTag("Nest")) {
            onNest = false;
        }
    }

}
