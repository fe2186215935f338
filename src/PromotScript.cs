/*
 * On release, sends EasySDK.CallShare a message built around PlantManager's current score, passed
 * twice.
 */
using UnityEngine;

public class PromotScript : MonoBehaviour {
    public PlantManager PM;
    void OnMouseDown()
    {
    }
    void OnMouseUp()
    {
        EasySDK.CallShare("我在接你妹大发神威获得了" + PM.score + "分，有本事你就超过我！", "我在接你妹大发神威获得了" + PM.score + "分，有本事你就超过我！");
    }
}
