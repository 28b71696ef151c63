/*
 * Keeps the options menu in step with the saved preferences and writes changes back. The hard
 * toggle maps to Difficulty 1 or 0, and the volume slider sets both the live listener volume and
 * the saved Volume. Mute with false silences audio and disables the slider; with true it applies
 * the slider's value again.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuScript : MonoBehaviour {

    public Slider volumeSlider;

    public Toggle hard;

    // Start is called before the first frame update
    void Start() {
        // Any stored value other than 1, including an unset key, shows as not hard.
        switch (PlayerPrefs.GetInt("Difficulty")) {
            case 0:
                hard.isOn = false;
                break;
            case 1:
                hard.isOn = true;
                break;
            default:
                hard.isOn = false;
                break;
        }

        volumeSlider.value = PlayerPrefs.GetFloat("Volume", 1);
    }

    // Update is called once per frame
    void Update() {

    }

    public void Hard(bool value) { 
        if(value == true) {
            PlayerPrefs.SetInt("Difficulty", 1);
        }
        else {
            PlayerPrefs.SetInt("Difficulty", 0);
        }
    }

    public void SetVolume() {
        AudioListener.volume = volumeSlider.value;
        PlayerPrefs.SetFloat("Volume", volumeSlider.value);
    }
    
    public void Mute(bool value) {
        if(value == true) {
            volumeSlider.enabled = true;
            AudioListener.volume = volumeSlider.value;
            PlayerPrefs.SetFloat("Volume", volumeSlider.value);
        }
        else {
            volumeSlider.enabled = false;
            AudioListener.volume = 0;
            // Muting stores 0 as the volume, so the next Start also sets the slider to 0.
            PlayerPrefs.SetFloat("Volume", 0);
        }
    }
}
