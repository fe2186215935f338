using UnityEngine;

/// <summary>
/// Plays the sound effects by name and switches the music on and off.
/// </summary>
public class AudioManager : MonoBehaviour {

    public AudioSource Music;
    public AudioSource Sound;
    public AudioClip[] Clips;

    void Start () {
        Music.Play ();
    }

    public void Play (string name) {
        foreach (AudioClip clip in Clips) {
            if (clip.name == name) {
                Sound.PlayOneShot (clip);
            }
        }
    }

    /// <summary>
    /// Mutes or unmutes the music; the button's sprite shows which.
    /// </summary>
    public void Musicoff (tk2dSprite butten) {
        Music.mute = !Music.mute;
        butten.SetSprite (Music.mute ? "音乐关" : "音乐开");
    }
}
