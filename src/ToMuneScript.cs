using UnityEngine;

/// <summary>
/// Back-to-title button on the ending screen: parks the mode buttons and shows the title again.
/// </summary>
public class ToMuneScript : MonoBehaviour {

    public SenceManager SM;

    void OnMouseUp () {
        SM.InitTitle ();
        SM.ShowSence ("Title");
    }
}
