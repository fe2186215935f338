/*
 * Hands its own sprite to AudioManager.Musicoff whenever pressed.
 */
using UnityEngine;

public class MusicButten : MonoBehaviour {

    public AudioManager AM;
    
    void OnMouseDown()
    {
        AM.Musicoff(this.GetComponent<tk2dSprite>());
    }
}
