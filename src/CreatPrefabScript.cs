using UnityEngine;

/// <summary>
/// Block spawner on TopArea: once the help card is closed it drops a random block every speed
/// seconds at its own height, until StopPrefab.
/// </summary>
public class CreatPrefabScript : MonoBehaviour {

    public float speed;
    public bool isshowing;
    public CubePrefabScript Cube;
    public tk2dSprite Help;
    string[] Colors = { "紫", "红", "黄", "蓝", "绿" };
    // The plain block is listed three times, so it falls most often.
    string[] Forms = { "块", "块", "块", "条", "心" };
    bool waiting;
    float next;

    void Update () {
        if (Help.gameObject.activeSelf) {
            waiting = true;
            return;
        }
        if (waiting) {
            waiting = false;
            isshowing = true;
            next = Time.time + speed;
        }
        if (isshowing && Time.time >= next) {
            next = Time.time + speed;
            CubePrefabScript cube = Instantiate (Cube);
            cube.transform.parent = transform.parent;
            cube.transform.position = new Vector3 (Random.Range (-2.45f, 2.45f), transform.position.y, 0f);
            cube.colorname = Colors [Random.Range (0, Colors.Length)];
            cube.formname = Forms [Random.Range (0, Forms.Length)];
        }
    }

    public void StopPrefab () {
        isshowing = false;
    }
}
