using UnityEngine;

/// <summary>
/// A falling block: drops at speed units per second, shows its colour and form, and is removed once
/// it has left the bottom of the screen.
/// </summary>
public class CubePrefabScript : MonoBehaviour {

    public float speed;
    public string colorname;
    public string formname;

    void Start () {
        GetComponent<tk2dSprite> ().SetSprite (colorname + formname);
    }

    void Update () {
        transform.position = new Vector3 (transform.position.x, transform.position.y - speed * Time.deltaTime, 0f);
        if (transform.position.y < -6f) {
            Destroy (gameObject);
        }
    }
}
