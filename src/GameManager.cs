/*
 * Keeps the in-round HUD in step with PlantManager every frame. ColorChange paints the touch area,
 * plant indicator and level line with the sprite named by Plant.PlantColor and gives the life
 * icons their heart sprite. ShowLifes then turns on as many icons as Plant.life holds. Mode is
 * written by the mode buttons and read by PlantManager, HelpScript and EndingManager to pick their
 * rules.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public tk2dSprite TouchArea;
    public tk2dSprite TopArea;
    public tk2dSprite life1;
    public tk2dSprite life2;
    public tk2dSprite life3;
    public tk2dSprite life4;
    public tk2dSprite life5;
    public tk2dSprite PlantAp;
    public tk2dSprite LevelLine;
    public PlantManager Plant;
    public GameObject Ending;
    public GameObject Main;
    public string Mode;

    /// <summary>
    /// All icons start hidden, matching the life count of 0 that PlantManager sets when enabled.
    /// </summary>
    private void Start()
    {
        life1.gameObject.SetActive(false);
        life2.gameObject.SetActive(false);
        life3.gameObject.SetActive(false);
        life4.gameObject.SetActive(false);
        life5.gameObject.SetActive(false);
    }
    void Update()
    {

        ColorChange();
        ShowLifes();
    }

    void ShowLifes()
    {
        // Lives fill from life1 upward, so with life 3 icons life1 to life3 show and life4 and
        // life5 hide. Values outside 0 to 5, such as the -1 left after a Class-mode loss, match no
        // case and leave the icons as they were.
        switch (Plant.life)
        {
            case 0:
                life1.gameObject.SetActive(false);
                life2.gameObject.SetActive(false);
                life3.gameObject.SetActive(false);
                life4.gameObject.SetActive(false);
                life5.gameObject.SetActive(false);
                break;
            case 1:
                life1.gameObject.SetActive(true);
                life2.gameObject.SetActive(false);
                life3.gameObject.SetActive(false);
                life4.gameObject.SetActive(false);
                life5.gameObject.SetActive(false);
                break;
            case 2:
                life1.gameObject.SetActive(true);
                life2.gameObject.SetActive(true);
                life3.gameObject.SetActive(false);
                life4.gameObject.SetActive(false);
                life5.gameObject.SetActive(false);
                break;
            case 3:
                life1.gameObject.SetActive(true);
                life2.gameObject.SetActive(true);
                life3.gameObject.SetActive(true);
                life4.gameObject.SetActive(false);
                life5.gameObject.SetActive(false);
                break;
            case 4:
                life1.gameObject.SetActive(true);
                life2.gameObject.SetActive(true);
                life3.gameObject.SetActive(true);
                life4.gameObject.SetActive(true);
                life5.gameObject.SetActive(false);
                break;
            case 5:
                life1.gameObject.SetActive(true);
                life2.gameObject.SetActive(true);
                life3.gameObject.SetActive(true);
                life4.gameObject.SetActive(true);
                life5.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Runs every frame, so a colour change made by a collision shows on the next frame.
    /// </summary>
    private void ColorChange()
    {
        string a = string.Empty;

        if (Plant.PlantColor == "紫")
        {
            a = "绿";
        }
        if (Plant.PlantColor == "黄")
        {
            a = "红";
        }
        if (Plant.PlantColor == "红")
        {
            a = "蓝";
        }
        if (Plant.PlantColor == "蓝")
        {
            a = "黄";
        }
        if (Plant.PlantColor == "绿")
        {
            a = "紫";
        }
        // The colour string itself is the sprite name looked up on all three sprites.
        TouchArea.SetSprite(Plant.PlantColor);
        PlantAp.SetSprite(Plant.PlantColor);
        LevelLine.SetSprite(Plant.PlantColor);
        // The life icons get the same sprite every frame, whatever the colour.
        life1.SetSprite("心");
        life2.SetSprite("心");
        life3.SetSprite("心");
        life4.SetSprite("心");
        life5.SetSprite("心");
    }
}
