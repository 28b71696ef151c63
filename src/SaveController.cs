using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the level-two unlock across scene loads, and saves and loads it as GameData.
/// </summary>
public class SaveController : MonoBehaviour {

    public static SaveController control;

    public bool unlock;

    /// <summary>
    /// The first instance lives on as the one control; a copy in a scene loaded later destroys
    /// itself.
    /// </summary>
    void Awake() {
        if (control == null) {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this) {
            Destroy(gameObject);
        }
    }

    public void Save() {
        GameData data = new GameData();
        data.unlock = unlock;
        File.WriteAllText(Application.persistentDataPath + "/gameData.json", JsonUtility.ToJson(data));
    }

    public void Load() {
        // Nothing saved yet leaves the unlock as it is.
        if (File.Exists(Application.persistentDataPath + "/gameData.json")) {
            GameData data = JsonUtility.FromJson<GameData>(File.ReadAllText(Application.persistentDataPath + "/gameData.json"));
            unlock = data.unlock;
        }
    }
}
