/*
 * Drives the in-level HUD: Awake stores this object in LevelData.gui, looks up its child widgets
 * by path and fills the labels from GameData, so any method that uses those fields needs Awake to
 * have run first. Gameplay code then pushes values in through the public setters for life,
 * experience, goal progress and inventory. Invoked timers and a coroutine animate the heart
 * sprite, the level-up flash and the helper popup. The pause, win and lose screens are child
 * objects that this class switches on; pausing stops time and saves progress.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : MonoBehaviour
{
	UILabel moonshard;
	UILabel bottle;
	UILabel energy;
	public UILabel stars;
	UILabel goalText;
	UISprite goalAmount;

	UISprite heart;
	string heartType;
	/// <summary>
	/// Counts 1, 2, 1, 2… and is appended to the heart sprite name, giving a two-frame beat.
	/// </summary>
	int heartCount;

	GameObject pausePanel;
	GameOver gameover;

	public GameObject goalFinish;
	public GameObject spit;
	public GameObject jump;
	public GameObject hit;
	public GameObject bigSpit;
	public GUICircles circles;
	public BonusGUI bonus;
	PlaneWarning warning;
	public GameObject nyanBot;
	Animator nyanAnim;
	public WinScript win;

	//LEVEL UP
	UISprite exp_bar;
	UISprite horror_bar;
	UISprite normal_bar;
	UISprite level_black;
	UILabel level;

	/// <summary>
	/// Setting LevelData.gui here, before any Start runs, lets other scripts reach the HUD from
	/// their own Start.
	/// </summary>
	void Awake () {
		LevelData.gui = this;
		exp_bar = transform.Find("top_left/exp_bar").GetComponent<UISprite>();
		horror_bar = transform.Find("top_left/horror_bar").GetComponent<UISprite>();
		normal_bar = transform.Find("top_left/normal_bar").GetComponent<UISprite>();
		level_black = transform.Find("top_left/level_black").GetComponent<UISprite>();
		level = transform.Find("top_left/level").GetComponent<UILabel>();

		nyanBot = transform.Find("nyanBot").gameObject;
		nyanAnim = nyanBot.GetComponent<Animator>();
		bonus = transform.Find("Bonus").GetComponent<BonusGUI>();
		goalText = transform.Find ("goal_data/goalText").GetComponent<UILabel>();
		Debug.Log("goalText "+goalText);
		goalFinish = transform.Find("goal_data/goalFinish").gameObject;
		energy = transform.Find ("top_left/energy").GetComponent<UILabel>();
		stars = transform.Find ("top_left/stars").GetComponent<UILabel>();
		goalAmount = transform.Find("goal_data/goalAmount").GetComponent<UISprite>();
		// The goal bar starts empty and is raised through UpdateLevelAmount.
		goalAmount.fillAmount = 0f;

		heart = transform.Find("top_left/heart").GetComponent<UISprite>();
		circles = transform.Find("Circles").GetComponent<GUICircles>();

		heartType = "normal";
		heartCount = 1;
		// HeartAnimation first runs after 0.5 s and then every 0.5 s, so each heart frame stays on
		// screen for half a second.
		InvokeRepeating("HeartAnimation",.5f, .5f);
		pausePanel = transform.Find("PausePanel").gameObject;
		gameover = transform.Find("GameOver").GetComponent<GameOver>();
		win = transform.Find("Win").GetComponent<WinScript>();

		warning = transform.Find("Warning").GetComponent<PlaneWarning>();
		

		//INICIO EL JUEGO
		stars.text = GameData.instance.chaosStars.ToString();

		pausePanel.SetActive(false);

		level.text = "LEVEL "+GameData.instance.cthulhu_level;
		// The keystone label is filled from GameData.instance.keystones inside
		// SetMigoKeyStoneAmount, whatever value is passed in.
		SetSilverKeyAmount(GameData.instance.silverKey);
		SetMigoKeyStoneAmount(GameData.instance.myGo);
		SetHorrorInClayAmount(GameData.instance.horrorInClay);
	}

	void Start(){
		SetStars(0);
		// The quotient is used directly as the 0–1 fill of the experience bar, unless the
		// max-level rule in SetExperience overrides it.
		SetExperience(GameData.instance.expirience / LevelData.totalExperienceByLevel());
	}

	public void ReloadInformation(){
		circles.WriteCircles();
		LevelData.CthuluInstance.CheckGear();
	}

	void OnEnable() {
		// The buttons are looked up again on every enable, and spit is hidden again each time.
		spit = transform.Find("buttons/spit").gameObject; spit.SetActive(false);
		jump = transform.Find("buttons/jump").gameObject;
		hit = transform.Find("buttons/hit").gameObject;
		bigSpit = transform.Find("buttons/bigSpit").gameObject;
	}

	/// <summary>
	/// nyanEnable stops repeated shows and tells FixedUpdate to track distance; nyanPosition is
	/// where Cthulu stood when the popup appeared.
	/// </summary>
	bool nyanEnable;
	Vector3 nyanPosition;
	public void ShowNyan(){
		if(!nyanEnable){
			nyanBot.SetActive(true);
			nyanAnim.SetBool("out", false);
			nyanPosition = LevelData.Cthulu.position;
			nyanEnable = true;
			Audio.GetInstance().audioManager.Play("sfx_NYAR_BUTTON_POPUP");
		}
	}

	public void HydeNyan(){
		HideNyan();
	}

	void FixedUpdate(){
		if(nyanEnable){
			// When Cthulu gets more than 15 units from where the popup was shown, the popup hides
			// itself.
			float distance = Vector3.Distance(nyanPosition, LevelData.Cthulu.position);
			if(distance > 15){
				HideNyan();
			}
		}
	}

	/// <summary>
	/// At level 25 or above the bar is forced full and the label reads LEVEL MAX, whatever
	/// expAmount is.
	/// </summary>
	public void SetExperience(float expAmount){
		exp_bar.fillAmount = expAmount;
		if(GameData.instance.cthulhu_level >= 25) {
			exp_bar.fillAmount = 1f;
			level.text= "LEVEL MAX";
		}
	}

	public void LevelUp(){
		level_black.color = Color.cyan;
		level.text = "LEVEL "+GameData.instance.cthulhu_level.ToString();
		if(GameData.instance.cthulhu_level >= 25) {
			exp_bar.fillAmount = 1f;
			level.text= "LEVEL MAX";
		}
		StartCoroutine("LevelUpRoutine");
	}

	/// <summary>
	/// Runs for about one second of scaled time: t climbs from 0 to 1, fading the level backdrop
	/// from cyan to black and draining the bar, so after 0.25 s the fill is 0.75. With
	/// Time.timeScale at 0 it stalls.
	/// </summary>
	IEnumerator LevelUpRoutine(){
		float t = 0f;
		while(t < 1f){
			t+= Time.deltaTime;
			level_black.color = Color.Lerp(Color.cyan, Color.black, t);
			exp_bar.fillAmount = 1f - t;
			yield return null;
		}
		// The last pass can overshoot t = 1, so the end colour is set exactly, and
		// SetExperience(0f) reapplies the max-level rule.
		level_black.color = Color.black;
		SetExperience(0f);
	}

	/// <summary>
	/// Plays the exit animation through the "out" flag; 0.7 s later NyanGo resets the flag, and 0.2
	/// s after that NyanFalse deactivates the popup.
	/// </summary>
	void HideNyan(){
		nyanEnable = false;
		nyanAnim.SetBool("out", true);
		Invoke("NyanGo",.7f);
	}

	void OnClickNyan(){
		HideNyan();
		Audio.GetInstance().audioManager.Play("sfx_items_bounce_on_ground_ALSO_skip_and_close");
		LevelData.level.tutorial.ShowLastTutorial();
	}

	void NyanGo(){
		nyanAnim.SetBool("out", false);
		Invoke("NyanFalse", .2f);
	}

	void NyanFalse(){
		nyanBot.SetActive(false);
	}

	public void AddNewInventoryItem(string pname){
		circles.AddStone(pname);
	}

	public void SetHorrorInClayAmount(int pamount){
		transform.Find ("top_left/horrorInClay/Label").GetComponent<UILabel>().text = pamount.ToString();
	}
	
	public void SetSilverKeyAmount(int pamount){
		transform.Find ("top_left/silver_key/Label").GetComponent<UILabel>().text = pamount.ToString();
	}

	/// <summary>
	/// The label shows how many entries of GameData.instance.keystones are true, not pamount; for
	/// {true, false, true} it reads "2".
	/// </summary>
	public void SetMigoKeyStoneAmount(int pamount){
		int total = 0;
		for(int i = 0; i < GameData.instance.keystones.Length; ++i){
			if(GameData.instance.keystones[i])
				total+=1;
		}
		transform.Find ("top_left/migo_keystone/Label").GetComponent<UILabel>().text = total.ToString();
	}

	public int GetHorrorInClayAmount(){
		string amountText = transform.Find ("top_left/horrorInClay/Label").GetComponent<UILabel>().text;
		int result = 0;
		// Reads back the displayed number; text that does not parse gives 0.
		if(int.TryParse(amountText, out result))
			return result;
		else
			return 0;
	}

	public void SetWin(int pstars){
		// Setting game_pause makes OptionCircle ignore clicks while the win page is up; trophies
		// are shown multiplied by 10.
		LevelData.game_pause = true;
		win.gameObject.SetActive(true);
		win.SetWinPage(LevelData.level.lootManager.GetPercentageDestruction(), LevelData.CthuluInstance.stars, LevelData.level.lootManager.trophiesGranted * 10, 0, 100);
	}

	public void SetLose(){
		gameover.gameObject.SetActive(true);
		gameover.SetLose();
	}

	public void SetStars(int pStars){
		// With no level loaded the label stays as it is; otherwise it reads "collected/required",
		// such as "3/10".
		if(LevelData.level != null)
		goalText.text = pStars+"/"+LevelData.level.starAmount;
	}

	public void PlaneAttackWarning(Vector3 pos, float duration){
		warning.Alert(duration, pos);
	}

	void HeartAnimation(){
		heartCount +=1;
		if(heartCount > 2) heartCount = 1;
		string spriteString = string.Empty;
		if(heartType == "normal"){
			// In the normal state, life above 30 uses the normalHearth frames and anything lower
			// the bandit frames; the horror state always uses terror frames.
			if(LevelData.CthuluInstance.life > 30) spriteString = "normalHearth"+heartCount.ToString();
			else spriteString = "bandit_heart"+heartCount.ToString();
		}else{
			spriteString = "terrorHearth"+heartCount.ToString();
		}
		heart.spriteName = spriteString;
	}
	
	void OnClickpauseBot(){
		// Only acts when not already paused, so a second click neither saves again nor replays the
		// sound; timeScale 0 freezes all deltaTime-driven motion.
		if(!LevelData.game_pause){
			Debug.Log("Time.timeScale "+Time.timeScale);
			Time.timeScale = 0;
			LevelData.game_pause = true;
			pausePanel.SetActive(true);
			GameData.instance.SaveProgress();
			Audio.GetInstance().audioManager.Play("sfx_pause_unpause");
		}
	}

	public void LifeAmount(int amount){
		// energy is assigned in Awake, so a call made before then is ignored.
		if(energy == null)
			return;
		
		energy.text = amount.ToString();
		// Life is split over two bars: up to 100 fills the normal bar, and above that the normal
		// bar is full and the horror bar takes the excess, so 150 gives 1 and 0.5 and switches the
		// heart to horror.
		if(amount > 100){
			heartType = "horror";
			normal_bar.fillAmount = 1f;
			horror_bar.fillAmount = (amount-100F) / 100f;
		}else{
			heartType = "normal";
			horror_bar.fillAmount = 0f;
			normal_bar.fillAmount = amount / 100f;
		}
	}



	public void UpdateLevelAmount(float percent){
		goalAmount.fillAmount = percent;
	}


	
	public void HidePausePanel(){
		// The flag clears at once, but Invoke runs on scaled time, so the panel only hides once
		// Time.timeScale is above zero; the resume button restores it before calling this.
		LevelData.game_pause = false;
		Invoke ("WaitToHidePausePanel", 0.1f);
	}
	private void WaitToHidePausePanel(){
		pausePanel.SetActive(false);
	}
}
