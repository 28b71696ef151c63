/*
 * Xunit tests that drive the game only through command strings passed to Program.Run, then check
 * the active scene index, the text from Program.Show, transforms, Animator bools, the material
 * texture and the AudioSource.played list. The constructor resets the static settings the tests
 * touch and calls Program.Start, so every test begins in scene 0 with default preferences. Helpers
 * load the level, teleport objects and step time, and assertions read the state left by the last
 * command. The played list is read per run: a test expects "dash" absent right after finding it,
 * so the host must empty it between runs.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of shared/JOBS.md played through the example's scenes and commands, each from a fresh
/// load; then the rules they rest on.
/// </summary>
public class JobsTests {

    /// <summary>
    /// Engine state is static, so each reset undoes what an earlier test left. Preferences are
    /// cleared so Difficulty and Volume don't leak. timeScale goes back to 1 because a finished
    /// round sets it to 0. Volume starts at 0 so the menu test proves the menu set it to 1. hasQuit
    /// is cleared after the Exit test. A new temp folder keeps one test's save file from being
    /// loaded by another. The surviving SaveController is destroyed because it outlives scene loads
    /// and would carry its unlock flag over.
    /// </summary>
    public JobsTests() {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        AudioListener.volume = 0;
        Application.hasQuit = false;
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        if (SaveController.control != null) Object.Destroy(SaveController.control.gameObject);
        Program.Start();
    }

    /// <summary>
    /// Commands run in order, each seeing the state the one before it left.
    /// </summary>
    static void Run(params string[] commands) {
        foreach (string command in commands) Program.Run(command);
    }

    /// <summary>
    /// In these tests 0 is the first scene shown, 1 the start menu, and 2 and 3 the scenes that
    /// Forest and Desert lead to.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>
    /// Throws on a name that isn't found, because GameObject.Find gives null there; checks for
    /// absence call Find directly instead.
    /// </summary>
    static Transform Get(string name) => GameObject.Find(name).transform;

    /// <summary>
    /// A substring match, so part of a line, such as "Leaves left", is enough.
    /// </summary>
    static bool Shows(string text) => Program.Show().Contains(text);

    /// <summary>
    /// Gives the loaded scene a tenth of a second to set itself up before the caller moves
    /// anything.
    /// </summary>
    static void Level() {
        SceneManager.LoadScene(2);
        Run("0.1");
    }

    /// <summary>
    /// Zeroing the velocity stops a teleported body from keeping speed it had before; objects
    /// without a Rigidbody only move.
    /// </summary>
    static void Put(string name, float x, float y, float z) {
        Get(name).position = new Vector3(x, y, z);
        if (Get(name).GetComponent<Rigidbody>() is Rigidbody body) body.velocity = Vector3.zero;
    }

    /// <summary>Puts the player on leaves in turn.</summary>
    static void Collect(int leaves) {
        // The first leaves are copied out first, so the loop is unaffected if pickups changes as
        // leaves are taken; each leaf gets one 0.02 second step with the player at height 0.5 on
        // it.
        foreach (GameObject leaf in GameObject.Find("GameController").GetComponent<GameController>().pickups.Take(leaves).ToList()) {
            Put("Player", leaf.transform.position.x, 0.5f, leaf.transform.position.z);
            Run("0.02");
        }
    }

    /// <summary>Puts the player just in front of the fox, in its den, and waits for the hit.</summary>
    static void MeetFox() {
        // 1.5 units on the negative z side of the fox, then half a second for contact.
        Vector3 fox = Get("Fox").position;
        Put("Player", fox.x, 0.5f, fox.z - 1.5f);
        Run("0.5");
    }

    [Fact]
    public void Splash_loads_the_start_menu_after_two_seconds() {
        // The switch falls between 1.9 and 2.1 seconds.
        Run("1.9");
        Assert.Equal(0, Scene);
        Run("0.2");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void Start_menu_applies_volume_and_starts_levels() {
        // Volume was 0 from the constructor, so 1 here shows the menu applied an unset Volume as
        // 1.
        Run("2.1");
        Assert.Equal(1, AudioListener.volume);
        Assert.True(Shows("Volume 1.00"));
        PlayerPrefs.SetFloat("Volume", 0.5f);
        // Clearing the texture means the next check proves the menu put "player" back.
        Program.playerMaterial.SetTexture("_MainTex", null);
        SceneManager.LoadScene(1);
        Run("0.1", "Desert", "6");
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal("player", Program.playerMaterial.GetTexture("_MainTex").name);
        Assert.Equal(1, Scene);
        // The level loads between 4.9 and 5.1 seconds after the choice, with GUI alpha still 1 at
        // 4.9.
        Run("Forest", "4.9");
        Assert.Equal(1, Scene);
        Assert.Equal(1, GUI.color.a);
        Run("0.2");
        Assert.Equal(2, Scene);

        SceneManager.LoadScene(1);
        // With unlock set, Desert leads to scene 3 instead of staying in the menu.
        SaveController.control.unlock = true;
        Run("0.1", "Desert", "5.1");
        Assert.Equal(3, Scene);

        SceneManager.LoadScene(1);
        Run("Exit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void Options_show_and_store_difficulty_and_volume() {
        // Difficulty 1 reads as "Hard on"; a stored nonzero Volume shows Mute on.
        PlayerPrefs.SetInt("Difficulty", 1);
        PlayerPrefs.SetFloat("Volume", 0.3f);
        SceneManager.LoadScene(1);
        Run("0.1");
        Assert.True(Shows("Hard on, Mute on, Volume 0.30"));
        Run("Hard=off", "Volume=0.8");
        Assert.Equal(0, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(0.8f, AudioListener.volume);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("Volume"));
        // With Mute off the volume and stored value drop to 0 and the 0.2 is ignored; the shown
        // 0.80 and Mute=on restoring 0.8 show the earlier level is kept aside.
        Run("Mute=off", "Volume=0.2");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetFloat("Volume"));
        Assert.True(Shows("Volume 0.80 disabled"));
        Run("Mute=on");
        Assert.Equal(0.8f, AudioListener.volume);
    }

    [Fact]
    public void Save_and_load_bring_the_unlock_back_to_a_fresh_instance() {
        SceneManager.LoadScene(1);
        Run("0.1");
        SaveController first = SaveController.control;
        first.unlock = true;
        Run("Save");
        Level();
        Assert.Same(first, SaveController.control);
        Assert.Single(Object.FindObjectsOfType<SaveController>());

        Object.Destroy(first.gameObject);
        SceneManager.LoadScene(1);
        Run("0.1");
        Assert.False(SaveController.control.unlock);
        Run("Load", "0.1");
        Assert.True(SaveController.control.unlock);
        Assert.True(Shows("[Desert]"));
    }

    [Fact]
    public void P_pauses_and_resumes_and_quit_returns_to_the_menu() {
        Level();
        Assert.Equal(1, AudioListener.volume);
        // "p" in the same run as the 0.1 seconds pauses, and Time.time must stay put across the
        // next full second of held input.
        Run("0.1 p");
        float time = Time.time;
        Assert.True(Shows("[Load], [Save], [Quit]"));
        Assert.False(Shows("Leaves left"));
        Assert.Contains("button", AudioSource.played);
        Assert.False(Get("GameController").GetComponent<AudioSource>().isPlaying);
        Run("1 Vertical=1");
        Assert.Equal(time, Time.time);
        Run("0.1 p");
        Assert.True(Shows("Leaves left") && Time.time > time);
        Assert.True(Get("GameController").GetComponent<AudioSource>().isPlaying);

        // Save while paused writes gameData.json; Quit returns to scene 1 after the same 4.9 to
        // 5.1 second wait as the menu.
        Run("0.1 p", "Save", "Quit", "4.9");
        Assert.True(File.Exists(Application.persistentDataPath + "/gameData.json"));
        Assert.Equal(2, Scene);
        Run("0.2");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void Player_moves_from_the_camera_jumps_once_and_dashes_once_a_second() {
        Level();
        // Horizontal=1 with the starting camera moves along +x with no z drift.
        Run("0.5 Horizontal=1");
        Assert.True(Get("Player").position.x > 0.5f && Math.Abs(Get("Player").position.z) < 0.01f);
        Run("1", "0.5 Jump");
        Assert.True(Get("Player").position.y > 2);
        // Exactly one jump sound for the jump.
        Assert.Single(AudioSource.played, "jump");
        // A jump pressed in the run that pauses, then resumed, and a later jump is still recorded.
        Run("2", "0.1 Jump p", "0.1 p", "2", "0.1 Jump");
        Assert.Contains("jump", AudioSource.played);
        Run("2", "0.5 Vertical=-1", "0.1 Fire1 Vertical=-1");
        Assert.Contains("dash", AudioSource.played);
        Assert.Equal("player dash", Program.playerMaterial.GetTexture("_MainTex").name);
        Vector3 velocity = Get("Player").GetComponent<Rigidbody>().velocity;
        // Horizontal speed during a dash stays within 15, allowing 0.01 of rounding.
        Assert.True(new Vector3(velocity.x, 0, velocity.z).magnitude <= 15.01f);
        // Half a second after a dash, Fire1 doesn't dash again; the texture reverts within the
        // following second.
        Run("0.5 Fire1");
        Assert.DoesNotContain("dash", AudioSource.played);
        Run("1");
        Assert.Equal("player", Program.playerMaterial.GetTexture("_MainTex").name);
    }

    [Fact]
    public void Leaves_are_picked_up_banked_and_lost_in_pits() {
        Level();
        // One second forward reaches the first leaf.
        Run("1 Vertical=1");
        Assert.True(Shows("Current leaves: 1 | Leaves left: 5 | Score: 0 | Fox's score: 0"));
        // Banking one leaf at (-6, 24) gives a score of 11 and the "nest" sound.
        Put("Player", -6, 0.5f, 24);
        Run("0.1");
        Assert.True(Shows("Current leaves: 0 | Leaves left: 5 | Score: 11"));
        Assert.Contains("nest", AudioSource.played);

        Collect(2);
        // Falling at (-6, 0) sends the player to (-6, 1.95, 24), with both carried leaves lost and
        // the score unchanged.
        Put("Player", -6, 0.5f, 0);
        Run("0.02");
        Assert.Equal(new Vector3(-6, 1.95f, 24).ToString(), Get("Player").position.ToString());
        Assert.True(Shows("Current leaves: 0 | Leaves left: 3 | Score: 11 | Fox's score: 0"));
        Put("Player", 0, 0.5f, -8);
        Run("0.1");
        Assert.Contains("mud", AudioSource.played);
    }

    [Fact]
    public void A_win_ends_the_round_unlocks_level_two_and_quit_returns() {
        Level();
        // Walking forward then back collects and banks enough for 96; the win stops time with
        // timeScale 0 and sets unlock.
        Run("2 Vertical=1", "3.5 Vertical=-1");
        Assert.True(Shows("Your Score: 96 | Fox's Score: 0 | Outcome: You win!"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(SaveController.control.unlock);
        Run("Quit", "5.1");
        Assert.Equal(1, Scene);
    }

    [Fact]
    public void The_key_turns_the_lift_on() {
        Level();
        // Walking +x for 1.5 seconds takes the key, which then no longer exists; the lift rises
        // above 3 within 2 seconds and is back below 2 seven seconds later, with the message gone.
        Run("1.5 Horizontal=1");
        Assert.True(Shows("The lift on the back of the tower is now on!"));
        Assert.Null(GameObject.Find("Key"));
        Run("2");
        Assert.True(Get("Lift").position.y > 3);
        Run("7");
        Assert.False(Shows("The lift"));
        Assert.True(Get("Lift").position.y < 2);
    }

    [Fact]
    public void The_fox_patrols_then_chases_the_player_in_its_den() {
        Level();
        // The fox first moves to x below -1, then to x above 0 within three more seconds.
        Run("1");
        Assert.True(Get("Fox").position.x < -1);
        Run("3");
        Assert.True(Get("Fox").position.x > 0 && Get("Fox").position.z < 26);
        // At z 21 the player is within reach: Chase turns on and the gap shrinks by more than 1 in
        // a second; at z 0 Chase is off within 0.1 seconds.
        Put("Player", 0, 0.5f, 21);
        float distance = (Get("Fox").position - Get("Player").position).magnitude;
        Run("1");
        Assert.True(Get("Fox").GetComponent<Animator>().GetBool(Animator.StringToHash("Chase")));
        Assert.True((Get("Fox").position - Get("Player").position).magnitude < distance - 1);
        Put("Player", 0, 0.5f, 0);
        Run("0.1");
        Assert.False(Get("Fox").GetComponent<Animator>().GetBool(Animator.StringToHash("Chase")));
    }

    [Fact]
    public void The_camera_follows_switches_orbits_and_zooms() {
        Level();
        Run("0.5 Horizontal=1");
        // The follow offset is (0, 9.5, -10), looking downward.
        Assert.Equal((Get("Player").position + new Vector3(0, 9.5f, -10)).ToString(), Get("Main Camera").position.ToString());
        Assert.True(Get("Main Camera").forward.y < -0.6f);
        // After "e", holding mouse2 with Mouse_X=45 for one 0.02 step gives offset (-10, 10, 0); a
        // scroll of 10 sets the field of view to 30.
        Run("0.1 e", "0.02 mouse2 Mouse_X=45");
        Assert.Equal((Get("Player").position + new Vector3(-10, 10, 0)).ToString(), Get("Main Camera").position.ToString());
        Run("0.02 Mouse_ScrollWheel=10");
        Assert.Equal(30, Camera.main.fieldOfView);
        // An "e" pressed while paused leaves the orbit offset unchanged.
        Run("0.1 p", "0.1 e", "0.1 p", "0.1");
        Assert.Equal((Get("Player").position + new Vector3(-10, 10, 0)).ToString(), Get("Main Camera").position.ToString());
    }

    [Fact]
    public void Each_scene_fades_in_and_begin_fade_fades_out() {
        // Alpha is near 1 after one step and 0 by 1.32 seconds; BeginFade(1) returns 1.25, and
        // alpha is between 0.4 and 0.6 after 0.6 seconds.
        Run("0.02");
        Assert.True(GUI.color.a > 0.98f);
        Run("1.3");
        Assert.Equal(0, GUI.color.a);
        Assert.Equal(1.25f, GameObject.Find("Fader").GetComponent<FaderScript>().BeginFade(1));
        Run("0.6");
        Assert.InRange(GUI.color.a, 0.4f, 0.6f);
    }

    [Fact]
    public void Leaves_and_the_key_spin() {
        Level();
        Quaternion before = Get("Key").rotation;
        Run("0.02");
        // One 0.02 second step should turn the key by Euler (0.3, 0.6, 0.9); x and z are compared
        // to five decimal places.
        Quaternion expected = before * Quaternion.Euler(0.3f, 0.6f, 0.9f), turned = Get("Key").rotation;
        Assert.Equal(expected.x, turned.x, 5);
        Assert.Equal(expected.z, turned.z, 5);
    }

    [Fact]
    public void A_fox_hit_takes_five_leaves_into_its_score_and_a_lower_score_loses() {
        Level();
        // With all six leaves held the hit takes five, leaving one, scores 125 for the fox and
        // pushes the player more than 2 units past the fox's z; banking the last leaf scores 11,
        // so the round is lost and unlock stays off.
        Collect(6);
        MeetFox();
        Assert.True(Get("Player").position.z < Get("Fox").position.z - 2);
        Assert.True(Shows("Current leaves: 1 | Leaves left: 0 | Score: 0 | Fox's score: 125"));
        Put("Player", 0, 0.5f, -4);
        Run("0.1");
        Assert.True(Shows("Your Score: 11 | Fox's Score: 125 | Outcome: You lose!"));
        Assert.False(SaveController.control.unlock);
    }

    [Fact]
    public void A_hit_with_fewer_than_five_leaves_gives_all_of_them() {
        Level();
        // With three leaves the fox takes all of them, scoring 69.
        Collect(3);
        MeetFox();
        Assert.True(Shows("Current leaves: 0 | Leaves left: 3 | Score: 0 | Fox's score: 69"));
    }

    [Fact]
    public void Leaves_lost_in_a_pit_score_for_nobody_and_end_in_a_draw() {
        Level();
        // Five leaves fall into the pit, then the last one does, so neither side scores and the
        // round is a draw without unlock.
        Collect(5);
        Put("Player", -6, 0.5f, 0);
        Run("1");
        Collect(1);
        Put("Player", -6, 0.5f, 0);
        Run("0.1");
        Assert.True(Shows("Your Score: 0 | Fox's Score: 0 | Outcome: Draw!"));
        Assert.False(SaveController.control.unlock);
    }

    [Fact]
    public void The_player_cannot_jump_in_the_air() {
        Level();
        // The second Jump comes while rising, so no jump sound follows and the vertical velocity
        // falls.
        Run("0.1 Jump");
        float rise = Get("Player").GetComponent<Rigidbody>().velocity.y;
        Run("0.1 Jump");
        Assert.DoesNotContain("jump", AudioSource.played);
        Assert.True(Get("Player").GetComponent<Rigidbody>().velocity.y < rise);
    }

    [Fact]
    public void The_fox_holds_still_near_a_nest_far_below_or_stunned() {
        Level();
        // Beside the nest the fox stays near z 30 on the ground; with the player high on the lift
        // it stays near z 33; after a Fire1 dash at it, it holds within half a unit for two
        // seconds.
        Put("Fox", -6, 3, 30);
        Put("Player", -6, 0.5f, 24);
        Run("1");
        Assert.True(Get("Fox").position.z > 29.5f && Get("Fox").position.y < 0.6f);

        Put("Lift", 0, 9, 30);
        Put("Player", 0, 9.6f, 30);
        Put("Fox", 0, 0.5f, 33);
        Run("1");
        Assert.True(Get("Fox").position.z > 32.5f);

        Level();
        Put("Fox", 0, 0.5f, 30);
        Put("Player", 0, 0.5f, 27);
        Run("0.3 Fire1");
        float z = Get("Fox").position.z;
        Put("Player", 0, 0.5f, z - 4);
        Run("2");
        Assert.True(Get("Fox").position.z > z - 0.5f);
    }

    [Fact]
    public void A_hard_fox_jumps_up_to_the_player_and_dashes_near_it() {
        // On Difficulty 1 the fox dashes at a player 5 units away and jumps toward one raised on
        // the lift.
        PlayerPrefs.SetInt("Difficulty", 1);
        Level();
        Put("Fox", 0, 0.5f, 30);
        Put("Player", 0, 0.5f, 25);
        Run("0.5");
        Assert.Contains("fox dash", AudioSource.played);
        Put("Lift", 0, 3, 25);
        Put("Player", 0, 3.6f, 25);
        Put("Fox", 0, 0.5f, 30);
        Run("0.5");
        Assert.Contains("fox jump", AudioSource.played);
    }
}
