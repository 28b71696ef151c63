using UnityEngine;

public class AnimatorScript : MonoBehaviour {

    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

    public int dashHash;
    public int chaseHash;

    /// <summary>
    /// Hashes are computed once so the controllers can set animator parameters without string
    /// lookups each frame.
    /// </summary>
    private void Awake() {
        dashHash = Animator.StringToHash("Dash");
        chaseHash = Animator.StringToHash("Chase");
    }
}
