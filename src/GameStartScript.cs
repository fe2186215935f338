/*
 * A mode button whose GameObject name is the mode. On release it hides Main, shows the Main scene
 * and help overlay, clears CPS.isshowing and plays a click.
 */
using UnityEngine;

public class GameStartScript : MonoBehaviour {

    public SenceManager SM;
    public tk2dSprite Help;
    public CreatPrefabScript CPS;
    public AudioManager AM;
    string Mode;
    public GameObject Main;
	// Use this for initialization

    void Awake()
    {
        Mode = this.gameObject.name;
    }

    void OnMouseDown()
    {
        
    }
	void OnMouseUp () {
        Main.SetActive(false);
        SM.ShowSence("Main");
        Help.gameObject.SetActive(true);
        CPS.isshowing = false;
        AM.Play("Click");
        // A button named Restart leaves GameManager.Mode unchanged, so the last mode is replayed.
        if (Mode != "Restart")
        {
            FindObjectOfType<GameManager>().Mode = Mode;
        }
	}
	
	


}
