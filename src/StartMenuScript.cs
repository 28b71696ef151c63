/*
 * Runs the start menu. It resets the character textures, applies the saved volume, and makes the
 * level-two button usable once the SaveController reports an unlock. It also passes load and save
 * through to the shared SaveController instance. The level buttons set the scene index, start a
 * fade through the object named Fader, and load that scene after 5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class StartMenuScript : MonoBehaviour {

    public int scene;

    public float volume;

    public Material playerMaterial, enemyMaterial;

    public Texture playerTexture, enemyTexture;

    public SaveController saver;

    public Button levelTwo;

    void Awake() {
        playerMaterial.SetTexture("_MainTex", playerTexture);
        enemyMaterial.SetTexture("_MainTex", enemyTexture);
    }

    private void Start() {
        volume = PlayerPrefs.GetFloat("Volume", 1);
        AudioListener.volume = volume;

        saver = GameObject.FindGameObjectWithTag("SaveController").GetComponent<SaveController>();
    }

    private void Update() {
        // Checked every frame, so the button becomes usable as soon as a load sets the flag;
        // nothing here turns it off again.
        if(saver.unlock == true) {
            levelTwo.interactable = true;
        }
    }
    public void Load() {
        SaveController.control.Load();
    }

    public void Save() {
        SaveController.control.Save();
    }

    public void StartForest() {
        scene = 2;
        StartCoroutine(ChangeLevel());
    }

    public void StartDesert() {
        scene = 3;
        StartCoroutine(ChangeLevel());
    }

    public void ExitGame() {
        Application.Quit();
    }


    IEnumerator ChangeLevel() {
        FaderScript fader = GameObject.Find("Fader").GetComponent<FaderScript>();
        fader.BeginFade(1);
        // WaitForSeconds counts scaled time, so this wait stalls if Time.timeScale is 0.
        yield return new WaitForSeconds(5f);
        SceneManager.LoadScene(scene);
    }
} // end of StartMenuScript
