/*
 * Shows the final and best score on the ending screen. When enabled it reads the round's score
 * from PlantManager, loads the stored best for the current GameManager mode through SSWPrefs, and
 * saves the new score when it beats that best. Update then copies both numbers into their text
 * meshes every frame.
 */
using UnityEngine;

public class EndingManager : MonoBehaviour {

    public tk2dTextMesh ScoreText;
    public tk2dTextMesh BestScoreText;
    public PlantManager PM;

    public tk2dSprite CSpriteNum01;
    public tk2dSprite CSpriteNum02;
    public tk2dSprite CSpriteNum11;
    public tk2dSprite CSpriteNum12;
    public tk2dSprite CSpriteNum13;
        
    private int BestScore;
    private int Score;
    private int CScore01;
    private int CScore02;
    private int CScore11;
    private int CScore12;
    private int CScore13;

    void OnEnable()
    {
        // An unrecognised mode leaves Score and BestScore at whatever the previous enable set.
        switch (FindObjectOfType<GameManager>().Mode)
        {
            case "ClassMode":
                Score = PM.score;
                // Each mode keeps its best under its own key. GetInt gives 0 for a missing key or
                // before SSWPrefs.Init, so any positive score beats it, and an equal score is not
                // saved again.
                BestScore = SSWPrefs.GetInt("ClassScore");

                if (BestScore < Score)
                {
                    BestScore = Score;
                    SSWPrefs.SetInt("ClassScore", BestScore);
                }
                break;
            case "ZenMode":
                Score = PM.score;
                BestScore = SSWPrefs.GetInt("ZenScore");

                if (BestScore < Score)
                {
                    BestScore = Score;
                    SSWPrefs.SetInt("ZenScore", BestScore);
                }
                break;
            case "ArcadeMode":
                Score = PM.score;
                BestScore = SSWPrefs.GetInt("ArcadeScore");

                if (BestScore < Score)
                {
                    BestScore = Score;
                    SSWPrefs.SetInt("ArcadeScore", BestScore);
                }
                break;
        }
    }
    void Update()
    {
        ScoreText.text = Score.ToString();
        BestScoreText.text = BestScore.ToString();
        
    }
}
