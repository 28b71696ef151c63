/*
 * Keeps the match state for a level: the leaves the player carries, the leaves left on the map,
 * both banked scores, pause and the end screen. Other scripts report events through incCount,
 * bankLeaves, hit and activateLift. SetCountTexts refreshes the HUD every frame and ends the
 * match, freezing time and showing the results, once no leaves remain either on the map or
 * carried. P toggles pause by freezing time and swapping the HUD for the pause menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public Text currentLeavesText;

    public Text leavesLeftText;

    public Text scoreText;

    public Text foxScoreText;

    public Text infoText;

    public Text finalScoreText;

    public Text finalFoxText;

    public Text outcomeText;

    public List<GameObject> pickups;

    public GameObject player, enemy, hud, pauseMenu, endMenu;

    public SaveController saver;

    public int currentLeaves;

    public GameObject nest;

    public Material playerMaterial, enemyMaterial;

    public Texture playerTexture, enemyTexture;

    public bool pause;

    private int leavesLeft, score, foxScore, numberOfPickups;

    private bool finish;

    private bool lift;

    private float liftTime;

    private float volume;

    void Awake() {
        playerMaterial.SetTexture("_MainTex", playerTexture);
        enemyMaterial.SetTexture("_MainTex", enemyTexture);
    }
    
    void Start() {
        numberOfPickups = pickups.Count;

        currentLeaves = 0;
        // Each pickup in the list counts as one leaf, so the list must hold every leaf in the
        // level before Start runs.
        leavesLeft = numberOfPickups;
        score = 0;
        foxScore = 0;

        SetCountTexts();

        // An unset volume reads as 1, full volume.
        volume = PlayerPrefs.GetFloat("Volume", 1);
        AudioListener.volume = volume;

        saver = GameObject.FindGameObjectWithTag("SaveController").GetComponent<SaveController>();
    }

    // Update is called once per frame
    void Update() {
        if (finish == false) {
            SetCountTexts();
        }
        // The lift message clears 8 seconds after activateLift; before any activation liftTime is
        // 0, so the text is cleared every frame once 8 seconds have passed.
        if (Time.time - liftTime > 8) {
            lift = false;
            infoText.text = string.Empty;
        }
        if(Input.GetKeyDown(KeyCode.P) && finish == false) {
            if(pause == false) {
                pauseMenu.SetActive(true);
                hud.SetActive(false);
                // A time scale of 0 stops physics and scaled time while paused, and resuming sets
                // it back to 1.
                Time.timeScale = 0;
                pause = true;
                GameObject.Find("Button sound").GetComponent<AudioSource>().Play();
                gameObject.GetComponent<AudioSource>().Pause();
            }
            else {
                pauseMenu.SetActive(false);
                hud.SetActive(true);
                Time.timeScale = 1;
                pause = false;
                GameObject.Find("Button sound").GetComponent<AudioSource>().Play();
                gameObject.GetComponent<AudioSource>().UnPause();
            }
        }
    }

    public void SetCountTexts() {
        currentLeavesText.text = "Current leaves: " + currentLeaves.ToString();
        leavesLeftText.text = "Leaves left: " + leavesLeft.ToString();
        scoreText.text = "Score: " + score.ToString();
        foxScoreText.text = "Fox's score: " + foxScore.ToString();
        // The match ends only when carried and remaining leaves are both zero, so any leaves still
        // held must be banked or lost to hits first.
        if(leavesLeft + currentLeaves == 0) {
            finish = true;
            endMenu.SetActive(true);
            hud.SetActive(false);
            Time.timeScale = 0;
            gameObject.GetComponent<AudioSource>().Stop();
            SetResultTexts();
        }
        // The message is rewritten every frame while lift is on, because only the timer in Update
        // clears it.
        if(lift == true) {
            infoText.text = "The lift on the back of the tower is now on!";
        }
    }

    public void SetResultTexts() {
        finalScoreText.text = "Your Score: " + score;
        finalFoxText.text = "Fox's Score: " + foxScore;
        if(score > foxScore) {
            // Only a win sets the unlock flag on the saver, and this method does not write it to
            // disk itself.
            saver.unlock = true;
            outcomeText.text = "Outcome: You win!";
        }
        else if(score < foxScore) {
            outcomeText.text = "Outcome: You lose!";
        }
        else {
            outcomeText.text = "Outcome: Draw!";
        }
    }

    public void incCount() {
        currentLeaves++;
        leavesLeft--;
    }

    public void bankLeaves() {
        // Banking n leaves scores 10 * (n + n*n/10), truncated to an int, so bigger loads pay
        // more: 5 leaves give 75 and 10 give 200.
        score += (int)(10 * (currentLeaves + (currentLeaves*(currentLeaves/10.0f) ) ) );
        currentLeaves = 0;
        GameObject.FindGameObjectWithTag("Nest").GetComponent<AudioSource>().Play();
    }

    public void foxBankLeaves(int i) {
        // The enemy scores 20 * (i + i*i/20): 5 leaves give 125, and 0 give 0.
        foxScore += (int)(20 * (i + (i * (i / 20.0f)))); 
    }

    public void hit(GameObject obj) {
        // A hit costs up to 5 carried leaves; the enemy banks them only when the hitting object is
        // tagged Enemy, so a pit takes leaves without scoring them.
        if (currentLeaves >= 5) {
            currentLeaves -= 5;
            if (obj.CompareTag("Enemy")) {
                foxBankLeaves(5);
            }
        }
        else {
            if (obj.CompareTag("Enemy")) {
                foxBankLeaves(currentLeaves);
            }
            currentLeaves = 0;
        }
    }

    public void activateLift() {
        // Needs an object tagged Lift in the scene, and enables its LiftController.
        GameObject.FindGameObjectWithTag("Lift").GetComponent<LiftController>().enabled = true;
        lift = true;
        liftTime = Time.time;
    }

}
