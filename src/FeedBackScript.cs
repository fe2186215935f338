/*
 * Calls EasySDK.CallFeedBack when the object is pressed.
 */
using UnityEngine;

public class FeedBackScript : MonoBehaviour {

    void OnMouseDown()
    {
        EasySDK.CallFeedBack();
    }

    void OnMouseUp()
    {

    }
}
