/*
 * A help overlay that shows a sprite for the current mode every frame. A click hides it and stamps
 * PlantManager.t, the time from which the round's timer and speed ramps count.
 */
using UnityEngine;

public class HelpScript : MonoBehaviour {
   
    void OnMouseDown()
    {
        GetComponent<tk2dSprite>().gameObject.SetActive(false);
        // PlantManager pauses its timer, ramps and pointer following while this overlay is active.
        FindObjectOfType<PlantManager>().t = Time.time;

    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        switch (FindObjectOfType<GameManager>().Mode)
        {
            case "ClassMode":
                GetComponent<tk2dSprite>().SetSprite("经典");
                break;
            case "ZenMode":
                GetComponent<tk2dSprite>().SetSprite("禅");
                break;
            case "ArcadeMode":
                GetComponent<tk2dSprite>().SetSprite("街机");
                break;
        }

    }
}
