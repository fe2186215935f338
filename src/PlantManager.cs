/*
 * Runs one round. The plant follows the pointer horizontally, catches falling cubes through its
 * trigger and applies the rules of the mode GameManager holds. Each frame Update refreshes the
 * mode, drives the countdown bar and difficulty, and slides the touch area home with a level-up
 * once it reaches the top. OnTriggerEnter passes each cube to ClassMode, ZenMode or ArcadeMode and
 * then destroys it. A loss stops spawning and calls GameOver two seconds later. EndingManager and
 * GameManager read score, life and PlantColor, and HelpScript writes t to start the clock.
 */
using UnityEngine;

public class PlantManager : MonoBehaviour
{
    public SenceManager SM;
    public CreatPrefabScript CPS;
    public CubePrefabScript Cp;
    public GameObject Main;
    public Vector3 Mousepot;
    /// <summary>
    /// Local position the touch area returns to each round; OnEnable turns it into the world-space
    /// StartPos that every slide back uses.
    /// </summary>
    Vector3 Pos = new Vector3(0f, -1.5f, 0f);
    Vector3 StartScale = new Vector3(0f, 0f, 0f);
    Vector3 EndScale = new Vector3(1f, 1f, 1f);
    public tk2dSprite help;
    public tk2dSprite TopArea;
    public tk2dSprite TouchArea;
    public tk2dSprite LevelLine;
    public TextMesh ScoreText;
    public TextMesh LevelText;
    public TextMesh TimeText;
    /// <summary>
    /// Points: Class mode adds level/3 + 1 per hit, and the other modes add 1.
    /// </summary>
    public int score = 0;
    /// <summary>
    /// Extra lives, 0 to 5 in Class mode. A loss takes it to -1, which ClassMode uses to ignore
    /// later cubes.
    /// </summary>
    public int life = 0;
    /// <summary>
    /// Count of climbs to the top; every three make one displayed level.
    /// </summary>
    public int level = 0;
    /// <summary>
    /// Arcade combo: matching hits in a row, reset by a wrong-coloured non-条 cube and used to set
    /// Arcade speed.
    /// </summary>
    public int Com = 0;
    /// <summary>
    /// How far a matching Class hit lifts the touch area, set each frame as 3.5/(level/3 + 5) with
    /// integer division. That is 0.7 for levels 0 to 2 and 3.5/6 ≈ 0.58 for levels 3 to 5.
    /// </summary>
    float movecube;
    public ParticleSystem BrokenRED;
    public ParticleSystem BrokenYel;
    public ParticleSystem BrokenBlue;
    public ParticleSystem BrokenPur;
    public ParticleSystem BrokenGre;
    Vector3 StartPos;
    

    /// <summary>
    /// Colour the plant currently accepts; it also names the plant's sprite and the HUD sprites
    /// GameManager sets.
    /// </summary>
    public string PlantColor = string.Empty;
    string Mode;
    /// <summary>
    /// T is the round length in seconds and t the Time.time the help overlay was dismissed. time -
    /// t is the elapsed round time used by the bar and the Zen ramp.
    /// </summary>
    public float T;
    public float t;
    /// <summary>
    /// Set by Over so the timer check and repeated Zen misses cannot run the loss sequence twice.
    /// </summary>
    bool IsOver = false;
    float SlideTime = -1f;
    public tk2dClippedSprite TimeLive;
    /// <summary>
    /// Resets counters and difficulty for a new round and shows the help overlay. The clock starts
    /// only when HelpScript hides the overlay and sets t.
    /// </summary>
    void OnEnable()
    {
        IsOver = false;
        Com = 0;
        life = 0;
        score = 0;
        level = 0;
        T = 60f;
        Cp.speed = 3f;
        CPS.speed = 0.4f;
        help.gameObject.SetActive(true);
        CPS.isshowing = false;
        // The touch area is reset first so StartPos records the reset spot, not where a previous
        // round left it.
        TouchArea.transform.localPosition = Pos;
        StartPos = TouchArea.transform.position;
        ShowPlant();
        // Hides the level number until the first LevelUp fades it in.
        iTween.FadeTo(LevelText.gameObject, 0f, 1f);
    }
    void Start()
    {
        if (Mode == "ArcadeMode")
        {
            T = 50f;
        }
    }
    void Update()
    {
        float time = Time.time;
        Mode = FindObjectOfType<GameManager>().Mode;

        // The timer, Zen ramp and pointer following only run once the help overlay is hidden.
        if (!help.gameObject.activeSelf)
        {
            // The bar is clipped by elapsed/60 whatever T is, so after 15 seconds x is -0.25. Once
            // the remaining time falls below zero the rect stops updating.
            if (T - (time - t) >= 0)
            {
                TimeLive.ClipRect = new Rect(-1 * ((time - t) / 60), 0, 1, 1);
            }
            if (Mode == "ArcadeMode" && T - (time - t) <= 0f && IsOver == false)
            {
                Over();
            }
            if (Mode == "ZenMode")
            {
                // Zen ramps with time instead of hits: 30 seconds in gives Cp.speed 5 and
                // CPS.speed 0.3. Each guard is checked before assigning, so the last step can pass
                // 10 or 0.2 by one frame's change.
                if (Cp.speed < 10)
                {
                    Cp.speed = 2 + (time - t) * 0.1f;
                }
                if (CPS.speed > 0.2f)
                {
                    Debug.Log((time - t) / 300);
                    CPS.speed = 0.4f - (time - t) / 300;
                }
            }
            // Outside ±2.45 the plant keeps its previous x rather than moving to the edge, and z
            // is always forced to 0.
            Mousepot = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (Mousepot.x < -2.45 || Mousepot.x > 2.45)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0f);
            }
            else
            {
                transform.localPosition = new Vector3(Mousepot.x, transform.localPosition.y, 0f);
            }
        }
        ScoreText.text = score.ToString();
        // The displayed level is level/3 + 1, so levels 0 to 2 show 1 and levels 3 to 5 show 2.
        LevelText.text = ((level / 3) + 1).ToString();
        movecube = 3.5f / ((level / 3) + 5);
        // This switch runs every frame, even while the help overlay is up, so these speeds
        // override earlier settings each frame.
        switch (Mode)
        {
            case "ClassMode":
                TopArea.renderer.enabled = true;
                TimeLive.gameObject.SetActive(false);
                TopArea.SetSprite("生命1");
                // Class speed grows 12% per displayed level; at level 6 it is 3 × 1.12² ≈ 3.76.
                Cp.speed = (float)(3 * System.Math.Pow(1.12f, (level / 3)));
                break;
            case "ArcadeMode":
                TopArea.renderer.enabled = true;
                TopArea.SetSprite("计时框");
                TimeLive.gameObject.SetActive(true);
                // Arcade difficulty follows the combo: Com 10 gives Cp.speed 7 and CPS.speed 0.4 -
                // 10/50 = 0.2.
                if (Cp.speed < 9)
                {
                    Cp.speed = 2f + Com * 0.5f;
                }
                if (CPS.speed > 0.15f)
                {
                    CPS.speed = 0.4f - Com / 50f;
                }
                break;
            case "ZenMode":
                TimeLive.gameObject.SetActive(false);
                TopArea.renderer.enabled = false;
                break;
        }
        // When the touch area reaches the top it slides back to the start and LevelUp fires as the
        // tween begins; a slide is queued only when the last one (1 second) is over, so LevelUp fires
        // once for each climb.
        if (TouchArea.transform.localPosition.y >= 1.98 && time - SlideTime > 1f)
        {
            SlideTime = time;
            iTween.MoveTo(TouchArea.gameObject, iTween.Hash("position", StartPos, "time", 1f, "onstart", "LevelUp", "onstartparams", "End", "onstarttarget", gameObject));
        }
    }

    /// <summary>
    /// Every cube that enters the trigger is handled by the current mode and then destroyed, even
    /// when the mode is unrecognised or the round is already lost.
    /// </summary>
    void OnTriggerEnter(Collider cube)
    {
        Debug.Log(Mode);
        switch (Mode)
        {
            case "ClassMode":
                ClassMode(cube);
                break;
            case "ZenMode":
                ZenMode(cube);
                break;
            case "ArcadeMode":
                ArcadeMode(cube);
                break;
        }
        Destroy(cube.gameObject);

    }

    /// <summary>
    /// Invoked two seconds after a loss so the shake, shrink and slide home can play before the
    /// Ending scene appears.
    /// </summary>
    void GameOver()
    {
        SM.ShowSence("Ending");
    }

    void ShowPlant()
    {
        // Random.Range with ints excludes the upper bound, so a is 1 to 5 and every case assigns a
        // colour.
        int a = Random.Range(1, 6);

        switch (a)
        {
            case 1:
                PlantColor = "紫";
                break;
            case 2:
                PlantColor = "红";
                break;
            case 3:
                PlantColor = "绿";
                break;
            case 4:
                PlantColor = "蓝";
                break;
            case 5:
                PlantColor = "黄";
                break;
        }
        this.GetComponent<tk2dSprite>().SetSprite(PlantColor);
        // The delays chain these tweens into one bounce, 0.4, 0.2, 0.6, 0.4, 0.8, 0.6 and then
        // full size, ending about 1.1 seconds after the first starts.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.4f, "Time", 0.2));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.2f, "Time", 0.1, "delay", 0.2));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.6f, "Time", 0.2, "delay", 0.3));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.4f, "Time", 0.1, "delay", 0.5));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.8f, "Time", 0.2, "delay", 0.6));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.6f, "Time", 0.1, "delay", 0.8));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale, "Time", 0.2, "delay", 0.9));

    }

    void OverPlant()
    {
        // The reverse bounce, ending at scale zero so the plant vanishes on a loss.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.6f, "Time", 0.2));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.8f, "Time", 0.1, "delay", 0.2));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.4f, "Time", 0.2, "delay", 0.3));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.6f, "Time", 0.1, "delay", 0.5));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.2f, "Time", 0.2, "delay", 0.6));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", EndScale * 0.4f, "Time", 0.1, "delay", 0.8));
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", StartScale, "Time", 0.2, "delay", 0.9));

    }

    /// <summary>
    /// Called by iTween as the slide back to StartPos begins; the string argument comes from
    /// onstartparams.
    /// </summary>
    void LevelUp(string a)
    {
        Invoke("LevelUpMusic", 0.2f);
        level++;
        // Fades the level number in over 0.3 seconds, then out over 1.2 seconds once the fade-in
        // is done.
        iTween.FadeTo(LevelText.gameObject, 1f, 0.3f);
        iTween.FadeTo(LevelText.gameObject, iTween.Hash("alpha", 0, "time", 1.2f, "delay", 0.3f));
    }

    void LevelUpMusic()
    {
        SM.GetComponent<AudioManager>().Play("Levelup");
    }

    /// <summary>
    /// Class rules: a matching colour scores and climbs, and a matching 心 cube adds a life up to 5.
    /// A wrong-coloured non-条 cube costs a life, or ends the round at 0 lives. 条 cubes never score
    /// or hurt; a wrong-coloured one only recolours the plant.
    /// </summary>
    void ClassMode(Collider cube)
    {

        // After a loss life is -1, so cubes that arrive before GameOver fires change nothing here,
        // though they still burst below.
        if (life >= 0)
        {
            if (PlantColor == cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname)
            {
                
                if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "心")
                {
                    // At 5 lives a heart is caught silently and gives nothing.
                    if (life < 5)
                    {
                        SM.GetComponent<AudioManager>().Play("Hit");
                        life++;
                    }
                }

                else if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
                {
                }

                else

                {
                    SM.GetComponent<AudioManager>().Play("Hit");
                    // Example: at level 4 a hit adds 4/3 + 1 = 2 points and lifts the touch area
                    // by 3.5/6 ≈ 0.58.
                    score = score + ((level / 3) + 1);

                    Vector3 NewLevel = new Vector3(TouchArea.transform.position.x, TouchArea.transform.position.y + movecube, 0);

                    // The target is taken from the current position, so a hit during a running
                    // climb builds on wherever the area is.
                    iTween.MoveTo(TouchArea.gameObject, NewLevel, 0.5f);
                }
            }
            else
            {
                // Any wrong-coloured cube switches the plant to that cube's colour.
                PlantColor = cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname;
                this.GetComponent<tk2dSprite>().SetSprite(PlantColor);
                if (life == 0)
                {
                    if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
                    {
                    }
                    else
                    {
                        // The same loss sequence as Over, but without setting IsOver or clearing
                        // TimeText; life drops to -1 so later cubes are ignored.
                        iTween.ShakePosition(Main, new Vector3(0, 0.1f, 0), 0.5f);
                        SM.GetComponent<AudioManager>().Play("Crash");
                        life--;
                        TopArea.GetComponent<CreatPrefabScript>().StopPrefab();
                        OverPlant();
                        iTween.ShakePosition(Main, new Vector3(0, 0.15f, 0), 0.8f);
                        iTween.MoveTo(TouchArea.gameObject, StartPos, 1f);
                        Invoke("GameOver", 2.0f);
                    }
                }
                else
                {
                    PlantColor = cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname;
                    this.GetComponent<tk2dSprite>().SetSprite(PlantColor);
                    if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname != "条")
                    {
                        // A miss with lives left costs one life and slides the touch area home
                        // without a level-up, losing the climb so far.
                        iTween.ShakePosition(Main, new Vector3(0, 0.15f, 0), 0.8f);
                        iTween.MoveTo(TouchArea.gameObject, StartPos, 1f);
                        SM.GetComponent<AudioManager>().Play("Crash");
                        life--;
                    }
                }
            }
        }

        // Every cube other than 条 plays the burst of its own colour, hit or miss; a colour outside
        // the five plays nothing.
        if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
        {

        }
        else
        {
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "紫")
            {
                BrokenPur.Play();
            }

            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "红")
            {
                BrokenRED.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "黄")
            {
                BrokenYel.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "蓝")
            {
                BrokenBlue.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "绿")
            {
                BrokenGre.Play();
            }
        }
    }

    /// <summary>
    /// Zen rules: a matching non-条 cube scores 1, and a 条 cube of another colour recolours the
    /// plant. Any other wrong-coloured cube ends the round through Over; lives are not used.
    /// </summary>
    void ZenMode(Collider cube)
    {
        if (PlantColor == cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname)
        {
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
            {
            }
            else
            {
                SM.GetComponent<AudioManager>().Play("Hit");
                score += 1;
            }
        }
        else if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
        {
            PlantColor = cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname;
            this.GetComponent<tk2dSprite>().SetSprite(PlantColor);
        }

        else if (IsOver == false)
        {
            Over();
        }
        if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
        {

        }
        else
        {
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "紫")
            {
                BrokenPur.Play();
            }

            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "红")
            {
                BrokenRED.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "黄")
            {
                BrokenYel.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "蓝")
            {
                BrokenBlue.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "绿")
            {
                BrokenGre.Play();
            }
        }

    }

    /// <summary>
    /// Arcade rules: a matching non-条 cube adds 1 point and extends the combo. Any wrong colour
    /// recolours the plant, and a wrong non-条 cube resets Com to 0. Misses never end the round;
    /// only the timer check in Update does.
    /// </summary>
    void ArcadeMode(Collider cube)
    {

        if (PlantColor == cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname)
        {
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
            {
            }
            else
            {
                SM.GetComponent<AudioManager>().Play("Hit");
                Com++;
                score += 1;
            }
        }
        else
        {
            PlantColor = cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname;
            this.GetComponent<tk2dSprite>().SetSprite(PlantColor);
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
            {
            }
            else
            {
                Com = 0;
            }
        }

        
        if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().formname == "条")
        {

        }
        else
        {
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "紫")
            {
                BrokenPur.Play();
            }

            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "红")
            {
                BrokenRED.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "黄")
            {
                BrokenYel.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "蓝")
            {
                BrokenBlue.Play();
            }
            if (cube.gameObject.GetComponentInChildren<CubePrefabScript>().colorname == "绿")
            {
                BrokenGre.Play();
            }
        }

    }

    /// <summary>
    /// Shared loss sequence for Zen and Arcade: shakes the playfield and calls StopPrefab on the
    /// top area's CreatPrefabScript. It then shrinks the plant, slides the touch area home and
    /// shows the ending two seconds later.
    /// </summary>
    public void Over()
    {
        // Set first so later calls from Update or ZenMode are skipped.
        IsOver = true;
        TimeText.text = string.Empty;
        iTween.ShakePosition(Main, new Vector3(0, 0.1f, 0), 0.5f);
        SM.GetComponent<AudioManager>().Play("Crash");
        // life stays at 0 in these modes, so this leaves -1.
        life--;
        TopArea.GetComponent<CreatPrefabScript>().StopPrefab();
        OverPlant();
        iTween.ShakePosition(Main, new Vector3(0, 0.15f, 0), 0.8f);
        iTween.MoveTo(TouchArea.gameObject, StartPos, 1f);
        Invoke("GameOver", 2.0f);
    }
}
