/*
 * Handles the pause-menu buttons. Load and save pass through to the shared SaveController
 * instance. Quit restores normal time, starts the fade through the object named Fader, and loads
 * scene 1 after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenuScript : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public void Load() {
        SaveController.control.Load();
    }

    public void Save() {
        SaveController.control.Save();
    }

    public void Quit() {
        StartCoroutine(ChangeLevel());
    }

    IEnumerator ChangeLevel() {
        // Time scale must be back to 1 first, because the WaitForSeconds below counts scaled time
        // and would never finish while the game is paused.
        Time.timeScale = 1;
        FaderScript fader = GameObject.Find("Fader").GetComponent<FaderScript>();
        fader.BeginFade(1);
        yield return new WaitForSeconds(5f);
        SceneManager.LoadScene(1);
    }
}
