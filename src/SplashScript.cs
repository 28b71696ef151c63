using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScript : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        StartCoroutine(ChangeLevel());
    }

    IEnumerator ChangeLevel() {
        // Waits 2 seconds, then loads build index 1.
        yield return new WaitForSeconds(2);
        SceneManager.LoadScene(1);
    }
}
