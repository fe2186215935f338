/*
 * Switches between the title, main and ending screens by toggling three root objects, and slides
 * the title-screen buttons around with iTween. Start fills in the button destinations before
 * showing the title, because the title animation reads them. SelectModeTween moves the start and
 * prompt buttons off and the three mode buttons in, turning each button's collider off when its
 * tween starts and back on when it ends. InitTitle halts the mode-button tweens and parks those
 * buttons at x = 7.
 */
using UnityEngine;

public class SenceManager : MonoBehaviour {
	
	private Vector3 SencePos = new Vector3 (0.0f, 0.0f, 0.0f);
	private Vector3 TemporaryPos = new Vector3 (6.5f, 0.0f, 0.0f);
	public GameObject Title;
	public GameObject Main;
	public GameObject Ending;
	public tk2dSprite MoreGame;
	public tk2dSprite Promot;
	public tk2dSprite GameStart;
	public tk2dSprite ToMune;
	public tk2dSprite Share;
	public tk2dSprite ReStart;
	public tk2dSprite ClassMode;
	public tk2dSprite ZenMode;
	public tk2dSprite ArcadeMode;
	private Vector3 MoreGamePos;
	private Vector3 PromotPos;
	private Vector3 GameStartPos;
	private Vector3 ToMunePos;
	private Vector3 SharePos;
	private Vector3 ReStartPos;
	private Vector3 ClassModePos;
	private Vector3 ZenModePos;
	private Vector3 ArcadeModePos;
	private Vector3 SelectModePos;
	private Vector3 PromotEndPos;

	// Use this for initialization
	void Start () {
		SSWPrefs.Init ("");
		PromotPos = new Vector3 (-0.8f, -4.0f, 0.0f);
		GameStartPos = new Vector3 (0.8f, -3.0f, 0.0f);
		ClassModePos = new Vector3 (1.0f, -2.5f, 0.0f);
		ZenModePos = new Vector3 (0.0f, -3.5f, 0.0f);
		ArcadeModePos = new Vector3 (-1.0f, -4.5f, 0.0f);
		PromotEndPos = new Vector3 (-7.0f, -4.0f, 0.0f);
		SelectModePos = new Vector3 (-7.0f, -3.0f, 0.0f);
		// Must come after the positions above: TitleTween reads PromotEndPos, SelectModePos,
		// PromotPos and GameStartPos, which would still be zero vectors if this ran first.
		ShowSence ("Title");
	
	}
	
	// Update is called once per frame
	void Update () {
		// In Unity the Android back button also reports as Escape, so it quits the app too.
		if (Input.GetKeyDown (KeyCode.Escape)) {
				Application.Quit ();
				}
	
	}

	/// <summary>
	/// Any name other than these three cases changes nothing.
	/// </summary>
	public void ShowSence(string sname){
		switch (sname) {
		case "Title":
			Title.SetActive(true);
			Main.SetActive(false);
			Ending.SetActive(false);
			Title.transform.localPosition = SencePos;
			TitleTween();
			break;
		case "Main":
			Title.SetActive(false);
			Main.SetActive(true);
			Ending.SetActive(false);
			Main.transform.localPosition = SencePos;
			break;
		case "Ending":
			Title.SetActive(false);
			// Main stays active so the ending screen is shown on top of it.
			Main.SetActive(true);
			Ending.SetActive(true);
			Ending.transform.localPosition = SencePos;
			break;
		}
	}

	private void TitleTween(){
		// Both buttons jump to their start positions first, so the title animation plays the same
		// way each time the title is shown.
		Promot.transform.position = PromotEndPos;
		GameStart.transform.position = SelectModePos;
		iTween.MoveTo (Promot.gameObject, iTween.Hash ("position", PromotPos, "time", 0.8f, "delay", 0.2f));
		iTween.MoveTo (GameStart.gameObject, iTween.Hash ("position", GameStartPos, "time", 0.8f));
	}

	public void SelectModeTween(){
		// The onstart and oncomplete callbacks run CloseButten and ActiveButten on this object, so
		// a button ignores clicks while it moves. Delays of 0.4, 0.2 and 0 seconds stagger the
		// buttons, and the names let InitTitle stop the mode-button tweens.
		iTween.MoveTo (GameStart.gameObject, iTween.Hash ("position", SelectModePos, "time", 0.8f,"delay", 0.2f, "oncomplete", "ActiveButten", "oncompleteparams", GameStart.gameObject, "oncompletetarget", gameObject, "onstart", "CloseButten", "onstartparams", GameStart.gameObject, "onstarttarget", gameObject));
		iTween.MoveTo (Promot.gameObject, iTween.Hash ("position", PromotEndPos, "time", 0.8f, "oncomplete", "ActiveButten", "oncompleteparams", Promot.gameObject, "oncompletetarget", gameObject, "onstart", "CloseButten", "onstartparams", Promot.gameObject, "onstarttarget", gameObject));
		iTween.MoveTo (ClassMode.gameObject, iTween.Hash ("position", ClassModePos, "time", 0.8f, "delay", 0.4f, "name", "Class", "oncomplete", "ActiveButten", "oncompleteparams", ClassMode.gameObject, "oncompletetarget", gameObject, "onstart", "CloseButten", "onstartparams", ClassMode.gameObject, "onstarttarget", gameObject));
		iTween.MoveTo (ZenMode.gameObject, iTween.Hash ("position", ZenModePos, "time", 0.8f, "delay", 0.2f, "name", "Zen", "oncomplete", "ActiveButten", "oncompleteparams", ZenMode.gameObject, "oncompletetarget", gameObject, "onstart", "CloseButten", "onstartparams", ZenMode.gameObject, "onstarttarget", gameObject));
		iTween.MoveTo (ArcadeMode.gameObject, iTween.Hash ("position", ArcadeModePos, "time", 0.8f, "name", "Arcade", "oncomplete", "ActiveButten", "oncompleteparams", ArcadeMode.gameObject, "oncompletetarget", gameObject, "onstart", "CloseButten", "onstartparams", ArcadeMode.gameObject, "onstarttarget", gameObject));
	
	}

	public void InitTitle(){
		// The tweens are stopped first so an unfinished one cannot carry a button away from the
		// position set below.
		iTween.StopByName ("Class");
		iTween.StopByName ("Zen");
		iTween.StopByName ("Arcade");
		ClassMode.transform.position = new Vector3 (7f, -2.5f, 0);
		ZenMode.transform.position = new Vector3 (7f, -3.5f, 0);
		ArcadeMode.transform.position = new Vector3 (7f, -4.5f, 0);
			
	}

	public void ActiveButten(GameObject butten){
		// The button must have a collider, or this line throws.
		butten.collider.enabled = true;
	}

	public void CloseButten(GameObject butten){
		butten.collider.enabled = false;
	}
	
}
