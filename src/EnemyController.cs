/*
 * Drives the enemy. While the player is in the den and within 30 units, it chases by applying
 * forces to its Rigidbody. Otherwise a NavMeshAgent walks it round the patrol points in order.
 * Update works out the offset to the player, the chase flag and the patrol targets, and passes the
 * chase flag to the animator. FixedUpdate caps speed, tests for ground and, when chasing, moves,
 * and on a nonzero difficulty also jumps and dashes. Collisions set the surface normal used for
 * jumps, clear the jump flag, and start a 3-second stun when the player hits while dashing.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour {

    public float speed;

    public float jump;

    public float dashSpeed;

    public Transform[] points;

    public GameObject player;

    public AudioClip jumpSound;

    public AudioClip dashSound;

    private PlayerController playerCtrl;

    private Rigidbody rigidBody;

    private NavMeshAgent agent;

    private Vector3 movement;

    private Vector3 jumpDirection;

    private Vector3 direction;

    private Vector3 distance;

    private int destination;

    private int hard;

    private bool onGround;

    private bool isStunned;

    private bool isChasing;

    private bool isJumping;

    private bool isDashing;

    private float lastStun;

    private float lastDash;

    private GameObject gameObj;

    private AudioSource audioSrc;

    private Animator anim;

    void Start() {
        rigidBody = GetComponent<Rigidbody>();
        agent = GetComponent<NavMeshAgent>();
        agent.autoBraking = false;
        distance = player.transform.position - rigidBody.transform.position;
        gameObj = GameObject.FindGameObjectWithTag("GameController");
        playerCtrl = player.GetComponent<PlayerController>();
        audioSrc = GetComponent<AudioSource>();
        anim = GetComponent<Animator>();
        // Difficulty 0, which is also the result for an unset key, turns off jumping and dashing
        // in FixedUpdate.
        hard = PlayerPrefs.GetInt("Difficulty");
    }

    void Update() {
        distance = player.transform.position - rigidBody.transform.position;

        // Only the horizontal parts of the normalised offset are used, so the push gets weaker
        // when the player is above or below: an offset of (3,4,0) normalises to (0.6,0.8,0) and
        // gives a movement of (0.6,0,0).
        float x =  distance.normalized.x;
        float z =  distance.normalized.z;

        movement = new Vector3(x, 0, z);

        direction = rigidBody.velocity.normalized;

        if(distance.magnitude < 30 && playerCtrl.inDen == true) {
            isChasing = true;
        }
        else {
            isChasing = false;
        }

        if(isChasing == true) {
            // With the agent off, only the Rigidbody forces from Move, Jump and Dash steer the
            // enemy.
            agent.enabled = false;
        }
        else {
            agent.enabled = true;
            // A new target is set only when no path is being computed and the agent is within 0.5
            // of its target; the index then wraps, so with 3 points it cycles 0, 1, 2, 0.
            if (!agent.pathPending && agent.remainingDistance < 0.5f) {
                agent.destination = points[destination].position;
                destination = (destination + 1) % points.Length;
            }
        }

        AnimatorScript aScript = gameObj.GetComponent<AnimatorScript>();
        anim.SetBool(aScript.chaseHash, isChasing);
    }

    private void FixedUpdate() {
        // Caps horizontal speed at 15 along the velocity direction recorded in Update, and keeps
        // the vertical speed.
        if (Mathf.Abs(rigidBody.velocity.magnitude) > 15) {
            rigidBody.velocity = new Vector3(direction.x * 15, rigidBody.velocity.y, direction.z * 15);
        }

        // The 0.75-unit ground ray is cast opposite the last floor contact normal, so on a slope
        // it tests into the slope rather than straight down.
        onGround = Physics.Raycast(transform.position, jumpDirection * -1, 0.75f);

        if (isChasing == true) {
            Move();
            if(hard > 0) {
                Jump();
                Dash();
            }
        }
    }

    private void Move() {
        // The enemy stops horizontally when the player is on the nest and closer than 7, or is
        // more than 8 above, or the enemy is stunned; in each case it still turns to face the
        // player.
        if ( (playerCtrl.onNest == true && distance.magnitude < 7) || distance.y > 8 || isStunned == true) {
            rigidBody.velocity = new Vector3(0, rigidBody.velocity.y, 0);
            rigidBody.transform.LookAt(playerCtrl.transform.position, Vector3.zero * Time.fixedTime);
        }
        else {
            rigidBody.AddForce(movement * speed);
        }

        // The stun clears 3 seconds after it began, and this check runs only while chasing because
        // Move runs only then.
        if (Time.time - lastStun > 3) {
            isStunned = false;
        }
    }

    private void Jump() {
        // Jumps only for a height gap above 2 and up to 8, the band in which Move still pursues;
        // the next collision clears isJumping.
        if ( distance.y > 2 && distance.y <= 8 && onGround == true && isJumping == false && isStunned == false ) {
                rigidBody.AddForce(jumpDirection * jump, ForceMode.Impulse);
                isJumping = true;
                audioSrc.clip = jumpSound;
                audioSrc.Play();
        }
    }

    private void Dash() {
        if (distance.magnitude < 8 && distance.y <= 2 && onGround == true && isDashing == false && isStunned == false) {
            rigidBody.AddForce(direction * dashSpeed, ForceMode.Impulse);
            // With no velocity the first impulse is zero, so this second impulse pushes along
            // world forward instead.
            if(direction.magnitude == 0) {
                rigidBody.AddForce(Vector3.forward * dashSpeed, ForceMode.Impulse);
            }
            audioSrc.clip = dashSound;
            audioSrc.Play();
            isDashing = true;
            lastDash = Time.time;
        }

        // isDashing blocks another dash until 1 second after the last one.
        if (Time.time - lastDash > 1) {
            isDashing = false;
        }
    }

    private void OnCollisionStay(Collision collision) {
        // Only contacts whose normal is less than 90 degrees from up, and that are not with
        // another enemy, count as a surface to jump from.
        if (Vector3.Angle(Vector3.up, collision.contacts[0].normal) < 90 && !collision.gameObject.CompareTag("Enemy")) {
            jumpDirection = collision.contacts[0].normal;
        }
    }

    private void OnCollisionEnter(Collision collision) {
        // A collision with the player while the player's dash is active stuns the enemy.
        if (collision.gameObject.CompareTag("Player") && playerCtrl.isDashing == true) {
            isStunned = true;
            lastStun = Time.time;
        }
        // Any collision ends the jump, which lets Jump fire again.
        isJumping = false;
    }
}
