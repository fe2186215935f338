// Stand-in for the 2D Toolkit sprite classes: a sprite keeps the name of the frame it shows (the art
// is blank here); written from the scripts' calls.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public string spriteName { get; private set; }
    public void SetSprite(string name) => spriteName = name;
}

public class tk2dClippedSprite : tk2dSprite
{
    public Rect ClipRect;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}
