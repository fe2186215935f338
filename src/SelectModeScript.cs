using UnityEngine;

/// <summary>
/// Mode select button; pressing it runs SenceManager's mode selection tween.
/// </summary>
public class SelectModeScript : MonoBehaviour
{

    public SenceManager SM;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {
        SM.SelectModeTween();
    }
}
