/*
 * Runs the level-select map. After Awake caches child objects and OnEnable creates the alert and
 * subscribes to Android purchase events, Start reads saved progress from GameData. It marks each
 * level's destruction fill, star, keystone and bonus, places the Cthulhu marker, scrolls the
 * panel, and then drops the next level into place with a chain of timed tweens. Tutorial dialogs
 * pause the map through LevelData.game_pause, and CheckTutorialEnd polls that flag before the drop
 * starts. Clicking a level moves Cthulhu and loads the level through the "Loading" scene, while ad
 * and purchase callbacks adjust Time.timeScale, stars and the ads flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using coroner;
using UnityEngine.Advertisements;

public class MapScreen : MonoBehaviour {
	public Transform panel;
	/// <summary>
	/// Panel offsets indexed by map level, filled in Start; moving one level shifts the panel about
	/// 210 units left, and y alternates between 447 and 500.
	/// </summary>
	Vector3[] mapPositions;
	float alphaAmount = 0.3f;
	Transform cthulhu;
	Transform fall;
	/// <summary>
	/// Level number parsed from the clicked marker's parent name; GotoScene reads
	/// levelNames[selectedID - 1].
	/// </summary>
	int selectedID;
	/// <summary>
	/// Stays -1 until setInitData finds the first unplayed index. Because marker names are
	/// one-based, that index is also the number of the last completed marker. -1 after setup means
	/// every level has been played.
	/// </summary>
	int currentLevel = -1;
	#region UI
	UILabel stars;
	UILabel my_go;
	UILabel horror_in_clay;
	UILabel silver_key;
	#endregion
	public Tutorial tutorial;
	public AdsController ads;
	GameObject levelUp;
	BoxCollider shopCollider;
	public GameObject fireworks;

	//unlock screen
	GameObject unlockBot;
	GameObject restore;
	GameObject unlockPanel;
	bool productsReceived = false;
	GUIAlert alert;
	List<StoreKitProduct> products = new List<StoreKitProduct>();

	/// <summary>
	/// Count of true entries in GameData.instance.keystones; 10 or more unlocks the level15 area.
	/// </summary>
	int keystones = 0;

	/// <summary>
	/// Resting position of the next level's marker, saved before SetNextData lifts it so the drop
	/// tween can return it there.
	/// </summary>
	Vector3 nextPosIni;

	Transform nextLevel;

	/// <summary>
	/// Number of the level to reveal; stays 0 when SetNextData never runs, which makes
	/// StartNextTween do nothing.
	/// </summary>
	int nextNum;

	private void OnLevelWasLoaded(){
		// Restores the volume that Awake set to 0.
		AudioListener.volume = 1;
	}

	void Awake () {
		// Silences audio until OnLevelWasLoaded turns it back on.
		AudioListener.volume = 0;
		unlockBot = transform.Find("unlockPoser/unlockBot").gameObject;
		restore = transform.Find("restore").gameObject;
		unlockPanel = transform.Find("unlockPanel").gameObject;
		shopCollider = transform.Find("shop").GetComponent<BoxCollider>();
		levelUp = transform.Find("LevelUp").gameObject;

	}

	void Start () {

		// Shows the remove-ads button and the restore button while ads are on; FixedUpdate hides
		// them again once showAds turns false.
		if(GameData.instance.showAds){
			unlockBot.SetActive(true);
			restore.SetActive(true);
		}

		GameData.androidBuy.Request();

		// Marks the map for GetTutorialStateByLevelAndPosition, so both map tutorials (positions 0
		// and 1) are looked up under this ID.
		LevelData.levelID = 999;
		cthulhu = panel.Find("Cthulhu");
		GameData.load_level = "Map";
		LevelData.game_pause = false;
		//Ads controller
		ads = transform.Find("Ads").GetComponent<AdsController>();
		// Finished, failed and skipped ads all go to the same handler, so any ad outcome unfreezes
		// time after OnAdLoaded froze it.
		ads.OnShowResultFINISHED += OnShowResultFinished;
		ads.OnShowResultFAILED += OnShowResultFinished;
		ads.OnShowResultSKIPED += OnShowResultFinished;
		ads.OnShowResultLOADED += OnAdLoaded;

		//UI
		stars = transform.Find("left/star").GetComponent<UILabel>();
		stars.text = GameData.instance.chaosStars.ToString();
		
		horror_in_clay = transform.Find("left/horror_in_clay").GetComponent<UILabel>();
		horror_in_clay.text = GameData.instance.horrorInClay.ToString();
		
		silver_key = transform.Find("left/silver_key").GetComponent<UILabel>();
		silver_key.text = GameData.instance.silverKey.ToString();
		
		my_go = transform.Find("left/my_go").GetComponent<UILabel>();
		// Reset before counting, so the label shows the number of true keystone entries; for
		// example, 10 true entries give "10".
		keystones = 0;
		for(int i = 0;i<GameData.instance.keystones.Length;i++){
			if(GameData.instance.keystones[i]){
				keystones ++;
			}
		}
		my_go.text = keystones.ToString();
		//UI

		mapPositions = new Vector3[15];
		mapPositions[0] = new Vector3(656, 447, 0);
		mapPositions[1] = new Vector3(435, 500, 0);
		mapPositions[2] = new Vector3(234, 447, 0);
		mapPositions[3] = new Vector3(18, 500, 0);
		mapPositions[4] = new Vector3(-190, 447, 0);
		mapPositions[5] = new Vector3(-413, 500, 0);
		mapPositions[6] = new Vector3(-618, 447, 0);
		mapPositions[7] = new Vector3(-836, 500, 0);
		mapPositions[8] = new Vector3(-1048, 447, 0);
		mapPositions[9] = new Vector3(-1253, 500, 0);
		mapPositions[10] = new Vector3(-1479, 447, 0);
		mapPositions[11] = new Vector3(-1690, 500, 0);
		mapPositions[12] = new Vector3(-1925, 447, 0);

		// Both entries point at the far end of the map, where SetWinPosition uses index 13.
		mapPositions[13] = new Vector3(-1793, -408, 0); // 13 and 14 are the same position
		mapPositions[14] = new Vector3(-1793, -408, 0);

		// Must run after mapPositions and the keystones count are set, because setInitData and
		// SetAnimations read both.
		StartMap();

		if(GameData.instance.showAds){

			GameData.instance.adCount ++;

			// Random.Range with ints excludes the upper bound, so the threshold is 2, 3 or 4. With
			// adCount 3 and a roll of 4, no ad loads and the count carries to the next visit.
			if(GameData.instance.adCount >= Random.Range(2,5)){
				ads.LoadDefaultVideoPictureAds(true);
				GameData.instance.adCount = 0;
				Debug.Log("SHOW AD");
			}

		}

		if(GameData.ga != null){
			GameData.ga.LogScreen("Map Screen");
		}


	}

	void OnAdLoaded(ShowResult show){
		Debug.Log("OnAdLoaded " + show);
		// Freezes the game while an ad is shown; OnShowResultFinished sets the scale back to 1.
		Time.timeScale = 0;
	}

	void OnShowResultFinished(ShowResult show){
		Debug.Log("OnShowResultFinished " + show);
		Time.timeScale = 1;
	}
	
	void StartMap(){

		setInitData();

		
		// Shows the first-visit map tutorial if its position-0 state is unset. The tutorial sets
		// game_pause, and CheckTutorialEnd polls every second until the pause is cleared before
		// starting the new-level animation.
		if(!GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.levelID,0)){
			LevelData.game_pause = true;
			string[] textArr = {"Congratulations, sir! You've escaped the unplumbed depths of the PACIFIC.",
				"From here you can select your next destination, or visit the CHAOS SHOP!",
				"Your one-stop apocalypse emporium.",
				"Seriously. Stop by. I've been collecting unspeakably arcane swag for vigintillions of years.",
				"And yes, vigintillions is a thing.",
				};
			tutorial.gameObject.SetActive(true);
			
			tutorial.ShowMultiTextTutorial(textArr,0);
			
			InvokeRepeating("CheckTutorialEnd",1,1);
		}else{
			// The level-up panel is scheduled 5 seconds out, separately from the new-level
			// animation below.
			if(LevelData.levelUpgrade){
				HoldOn holdOn = new HoldOn(5,ShowLevelUp);
			}
			// Once the game is finished, the win dialog (position 1) replaces the new-level
			// animation. CheckTutorialEnd starts that animation after the dialog closes.
			if(GameData.instance.gameFinished && !GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.levelID,1)){
				ShowGAmeWinTut();
			}else{
				HoldOn holdOn = new HoldOn(1.5f, StartNextTween);
			}
		}
	}

	void ShowLevelUp(){
		LevelData.game_pause = true;
		levelUp.SetActive(true);
	}

	void CheckTutorialEnd(){
		// Stops polling once the tutorial has cleared the pause, and starts the new-level
		// animation half a second later.
		if(!LevelData.game_pause){
			CancelInvoke("CheckTutorialEnd");

			if(GameData.instance.gameFinished){
				fireworks.SetActive(true);
			}

			Debug.Log("START CheckTutorialEnd");
			HoldOn holdOn = new HoldOn(0.5f, StartNextTween);
		}
	}

	void SetAnimations(){
		//cthulhu animation

		if(keystones >= 10){
			UnlockYuggothian();
		}

		if (currentLevel>0) {
			// Index 13 is first unplayed, so index 12 (marker "level12") is the last completed.
			// SetNextData then treats 12 as a special case and reveals "level14".
			if(currentLevel == 13){
				currentLevel = 12;
			}
			if(currentLevel != 14){
				SetCthulhuData();
				SetNextData();
			}else{
				// Index 14 (the level15 area) is first unplayed. Coming from level 14 or 0 keeps
				// Cthulhu at the end of the map. Coming from another level puts Cthulhu on that
				// marker, and a fromLevel of 15 leaves currentLevel at 14.
				if(LevelData.fromLevel == 14 || LevelData.fromLevel == 0){
					if(keystones >= 10){
						SetCthulhuDataFor14();
					}else{
						SetCthulhuDataFor14NotReady();
					}
				}else{
					if(LevelData.fromLevel != 15){
						currentLevel = LevelData.fromLevel;
					}
					SetCthulhuData();
				}
			}			
			cthulhu.gameObject.SetActive(true);
		} else {
			cthulhu.gameObject.SetActive(true);
			Transform level1 = panel.Find("level1");
			Vector3 v = level1.localPosition;
			// Lifts Cthulhu slightly so it sits on top of the marker; the same 0.19 offset is used
			// wherever Cthulhu is placed.
			v.y+=0.19f;
			cthulhu.localPosition = v;
		}
	}

	void setInitData () {
		int completed = 0;
		// Save index i maps to marker "level" + (i + 1), with two exceptions: index 11 has no
		// marker and is skipped, and index 12 reuses "level12". For example, i = 13 shows
		// "level14".
		for (int i =0; i < GameData.instance.levels.Length; i++) {
			if(i != 11){
				Transform level = panel.Find("level"+(i+1));
				if(i == 12){
					level = panel.Find("level"+(i));
				}
				if(i ==14){
					level = panel.Find("level15");
				}
				level.gameObject.SetActive(true);
				
				// A positive destruction value counts the level as played. Its value from 0 to 1
				// drives the fill, and the percent is truncated, so 0.856 shows "85%".
				if (GameData.instance.levels[i] > 0) {
					completed++;
					level.Find("info/destruction").gameObject.SetActive(true);
					level.Find("info/green").gameObject.SetActive(true);
					level.Find("info/glow").gameObject.SetActive(true);
					level.Find("info/title").gameObject.SetActive(true);
					level.Find("info/title_back").gameObject.SetActive(true);
					if(level.Find("info/warning") != null){
						level.Find("info/warning").gameObject.SetActive(true);
					}
					
					UISprite fillSprite = level.Find("info/green").GetComponent<UISprite>();
					fillSprite.fillAmount = GameData.instance.levels[i];
					
					UILabel percent = level.Find("info/percent").GetComponent<UILabel>();
					percent.gameObject.SetActive(true);
					percent.text = ((int)(GameData.instance.levels[i] * 100)) + "%";
					
					UISprite star = level.Find("info/star").GetComponent<UISprite>();
					UISprite keystone = level.Find("info/keystone").GetComponent<UISprite>();
					UISprite bonus = level.Find("info/lock").GetComponent<UISprite>();
					
					star.gameObject.SetActive(true);
					star.color = Color.white;
					keystone.gameObject.SetActive(true);
					
					// The keystone and bonus icons are turned white only when earned; otherwise
					// they keep their default color.
					if(GameData.instance.keystones[i]){
						keystone.color = Color.white;
					}
					
					bonus.gameObject.SetActive(true);
					
					if(GameData.instance.bonuses[i]){
						bonus.color = Color.white;
					}
					
					if(level.Find("info").Find("warning") != null){
						level.Find("info/warning").gameObject.SetActive(true);
						keystone.gameObject.SetActive(false);
						keystone.gameObject.SetActive(false);
						bonus.gameObject.SetActive(false);
					}
					
				} else if(currentLevel < 0){
					currentLevel = i;
					if(currentLevel == 12){
						currentLevel = 11;
					}
				} else {
					// Unplayed levels after the first one stay hidden; the first unplayed level
					// keeps its marker active for SetNextData to animate in.
					level.gameObject.SetActive(false);
				}
				
			}
		}


		Transform level15 = panel.Find("level15");
		level15.gameObject.SetActive(true);
		level15.Find("level").gameObject.SetActive(false);
		// With 10 keystones, the blocking "level11NotPassed" object is removed and the level15
		// marker appears.
		if(keystones >= 10){
			panel.Find("level11NotPassed").gameObject.SetActive(false);
			level15.Find("level").gameObject.SetActive(true);
		}

		SetAnimations();

		// currentLevel -1 with at least one played level means no index was unplayed, so Cthulhu
		// moves to the end of the map instead.
		if (currentLevel==-1 && completed > 0) {
			SetWinPosition();
		}
	}

	void SetWinPosition()
	{
		
		Transform level= panel.Find("level14");
		Vector3 pos = mapPositions[12];

		// Moves to the far area only if it is unlocked and its own last save entry has been
		// played; otherwise Cthulhu stays on level14 with panel offset 12.
		if(keystones >= 10 && GameData.instance.levels[GameData.instance.levels.Length -1] > 0){
			level= panel.Find("level15");
			pos = mapPositions[13];
		}

		Vector3 v = level.localPosition;
		v.y+=0.19f;
		cthulhu.localPosition = v;
		panel.transform.localPosition = pos;
	}

	void ShowGAmeWinTut(){
		string[] textArr = {"Ia! Ia! Congratulations, Your Royal Unspeakableness!",
			"You truly are the tentacled avatar of ultimate evil.",
			"Not only have you savagely conquered our first campaign of apocalyptic mayhem...",
			"But you are now officially ready to cotinue the fight throughout the Universe!",
		};
		tutorial.gameObject.SetActive(true);
		
		tutorial.ShowMultiTextTutorial(textArr,1);
		
		InvokeRepeating("CheckTutorialEnd",1,1);
	}

	void SetNextData () {
		Debug.Log("NEXERTTT");
		// The next level follows the last completed one, except after 12, where the marker
		// numbering jumps to 14.
		nextNum = currentLevel + 1;
		if(currentLevel == 12){
			nextNum = 14;
		}

		// Past the last save entry, the function returns without setting nextLevel unless the
		// inventory holds 10 "migoKeystone" items. With 10 or more, it shows the unlock dialog and
		// clears the blocking object.
		if(nextNum > GameData.instance.levels.Length){
			
			if(GameData.instance.GetInventoryAmount("migoKeystone") < 10){
				return;
			}

			string[] textArr = {"OUTSTANDING, SIR!", "The YUGGOTHIAN HIVE has been unlocked!", "Behold! The nexus of Mi-Go civilization, drifting silent yet alive at the very rim of Earth's solar system!",
				"Let's go PUNCH IT, and see what comes out."
			};
			tutorial.gameObject.SetActive(true);
			
			tutorial.ShowMultiTextTutorial(textArr,1);


			panel.Find("level11NotPassed").gameObject.SetActive(false);
		}

		nextLevel = panel.Find("level" + nextNum);

		// The resting spot is saved before the marker is lifted; StartReatNextTween tweens back to
		// it.
		nextPosIni = nextLevel.localPosition;

		//Hide
		nextLevel.Find("info").gameObject.SetActive(false);
		UISprite fillSprite = nextLevel.Find("info/green").GetComponent<UISprite>();
		fillSprite.fillAmount = 0;
		
		UILabel percent = nextLevel.Find("info/percent").GetComponent<UILabel>();
		percent.text = "0%";
		//Hide END

		Vector3 v = nextLevel.localPosition;
		// Raises the hidden marker 3 units so the tween can drop it from above.
		v.y +=3f;
		nextLevel.localPosition = v;


		if(nextLevel.Find("info").Find("warning") != null){
			Debug.Log("nextLevel " + nextLevel);
			nextLevel.Find("info/warning").gameObject.SetActive(true);
			nextLevel.Find("info/keystone").gameObject.SetActive(false);
			nextLevel.Find("info/lock").gameObject.SetActive(false);
		}
	}

	void StartNextTween()
	{
		// Waits while the shop scene object exists, checking again every half second, so the
		// unlock animation does not play behind the shop.
		if(GameObject.Find("Shop(Clone)") == null){
			// nextNum 0 means nothing to reveal, and the platform objects are looked up by numbers
			// 1 to 14.
			if(nextNum != 0 && nextNum < 15){
				Transform plataforma = panel.Find("plataforma" + nextNum);
				plataforma.Find("candado").gameObject.SetActive(false);
				plataforma.Find("explotion").gameObject.SetActive(true);
				
				Audio.GetInstance().audioManager.Play("sfx_newlevelunlock");
				// Lets the explosion play for 0.8 seconds before the marker starts dropping.
				HoldOn holdOn = new HoldOn(0.8f, StartReatNextTween);
			}else{
				return;
			}
			
		}else{
			HoldOn holdOn = new HoldOn(0.5f, StartNextTween);
		}

	}

	void StartReatNextTween()
	{
		panel.Find("plataforma" + nextNum + "/explotion").gameObject.SetActive(false);
		
		// Drops the marker back to its saved spot over 1 second with a bounce. The tween calls
		// OnFinishNextTween by name on this object when done.
		TweenPosition myTween = TweenPosition.Begin(nextLevel.gameObject, 1, nextPosIni);
		myTween.eventReceiver = gameObject;
		myTween.callWhenFinished = "OnFinishNextTween";
		myTween.method = UITweener.Method.BounceIn;

		// Starts the landing effect 0.4 seconds into the 1-second drop.
		HoldOn holdOn = new HoldOn(0.4f,ActivateFall);
	}

	void ActivateFall(){
		Audio.GetInstance().audioManager.Play("sfx_bigland");
		panel.Find("plataforma" + nextNum + "/fall").gameObject.SetActive(true);
	}

	void OnFinishNextTween()
	{
		// Activates every child of info at once, including icons hidden earlier, so the warning
		// case below must hide keystone and lock again.
		foreach(Transform child in nextLevel.Find("info"))
		{
			child.gameObject.SetActive(true);
		}

		
		GameObject info = nextLevel.Find("info").gameObject;

		info.SetActive(true);

		if(info.transform.Find("warning") != null){
			nextLevel.Find("info/warning").gameObject.SetActive(true);
			nextLevel.Find("info/keystone").gameObject.SetActive(false);
			nextLevel.Find("info/lock").gameObject.SetActive(false);
		}

		UISprite celeste = info.transform.Find("celeste").GetComponent<UISprite>();
		
		Audio.GetInstance().audioManager.Play("sfx_TAP_SHOP_ITEM_TOOLTIP");
		
		Vector3 infoPos = info.transform.localPosition;
		// Moves the info block 120 units down, then tweens it back up to its real place over half
		// a second.
		info.transform.localPosition = new Vector3(infoPos.x,infoPos.y-120,infoPos.z);
		
		TweenPosition myTween = TweenPosition.Begin(info, 0.5f,infoPos);
		myTween.eventReceiver = gameObject;
		myTween.method = UITweener.Method.EaseOut;
		
		StartCoroutine("CelesteAlpha", celeste);
	}

	IEnumerator CelesteAlpha(UISprite celeste)
	{
		// Fades by elapsed time, so a fully opaque sprite reaches zero in about one second. The
		// last step can go below zero, so the alpha is set to exactly 0 afterwards.
		while (celeste.alpha > 0.0f) {
			celeste.alpha -= Time.deltaTime;
			
			yield return null;
		}
		celeste.alpha = 0.0f;
	}

	void SetCthulhuDataFor14NotReady(){
		int level = 14;
		Transform currPanel = panel.Find("level"+level);
		Vector3 v = currPanel.localPosition;
		v.y+=0.19f;
		cthulhu.localPosition = v;
		
		currPanel.Find("info/green").gameObject.SetActive(true);
		currPanel.Find("info/glow").gameObject.SetActive(true);
		currPanel.Find("info/title").gameObject.SetActive(true);
		currPanel.Find("info/title_back").gameObject.SetActive(true);
		if(currPanel.Find("info/warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
		}
		currPanel.Find("info").GetComponent<UIPanel>().alpha = 1;
		
		/*Destruction*/
		UISprite fillSprite = currPanel.Find("info/green").GetComponent<UISprite>();
		
		float destruction = GameData.instance.levels[GameData.instance.levels.Length -1];
		
		fillSprite.fillAmount = destruction;
		
		UILabel percent = currPanel.Find("info/percent").GetComponent<UILabel>();
		percent.gameObject.SetActive(true);
		percent.text = Mathf.Round(destruction * 100) + "%";
		
		// This runs only with currentLevel 14, so the panel uses mapPositions[12] and the keystone
		// and bonus flags at index 13.
		Vector3 pos = mapPositions[currentLevel-2];
		panel.transform.localPosition = pos;
		
		/*Star*/
		UISprite star = currPanel.Find("info/star").GetComponent<UISprite>();
		UISprite keystone = currPanel.Find("info/keystone").GetComponent<UISprite>();
		UISprite bonus = currPanel.Find("info/lock").GetComponent<UISprite>();
		
		star.gameObject.SetActive(true);
		star.color = Color.white;
		keystone.gameObject.SetActive(true);
		if(GameData.instance.keystones[currentLevel - 1]){
			keystone.color = Color.white;
		}
		
		bonus.gameObject.SetActive(true);
		
		if(GameData.instance.bonuses[currentLevel - 1]){
			bonus.color = Color.white;
		}
		
		Transform info = currPanel.Find("info");
		if(info.Find("warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
			keystone.gameObject.SetActive(false);
			keystone.gameObject.SetActive(false);
			bonus.gameObject.SetActive(false);
		}
		// Hides the level15 sprite itself because the area is not yet reachable.
		panel.Find("level15/level").GetComponent<UISprite>().enabled = false;
	}
	
	void UnlockYuggothian(){
		Transform currPanel = panel.Find("level15");
		
		currPanel.Find("info/green").gameObject.SetActive(true);
		currPanel.Find("info/glow").gameObject.SetActive(true);
		currPanel.Find("info/title").gameObject.SetActive(true);
		currPanel.Find("info/title_back").gameObject.SetActive(true);
		if(currPanel.Find("info/warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
		}
		currPanel.Find("info").GetComponent<UIPanel>().alpha = 1;
		
		/*Destruction*/
		UISprite fillSprite = currPanel.Find("info/green").GetComponent<UISprite>();
		
		float destruction = GameData.instance.levels[GameData.instance.levels.Length -1];
		
		fillSprite.fillAmount = destruction;
		
		UILabel percent = currPanel.Find("info/percent").GetComponent<UILabel>();
		percent.gameObject.SetActive(true);
		percent.text = Mathf.Round(destruction * 100) + "%";
		
		/*Star*/
		UISprite star = currPanel.Find("info/star").GetComponent<UISprite>();
		UISprite keystone = currPanel.Find("info/keystone").GetComponent<UISprite>();
		UISprite bonus = currPanel.Find("info/lock").GetComponent<UISprite>();
		
		star.gameObject.SetActive(true);
		star.color = Color.white;
		keystone.gameObject.SetActive(true);
		// With every level done (currentLevel -1) the last level's marks show; currentLevel itself
		// stays -1, so the map still places Cthulhu at the win position.
		int shownLevel = currentLevel;
		if(shownLevel == -1){
			shownLevel = GameData.instance.keystones.Length;
		}
		if(GameData.instance.keystones[shownLevel - 1]){
			keystone.color = Color.white;
		}
		
		bonus.gameObject.SetActive(true);
		
		if(GameData.instance.bonuses[shownLevel - 1]){
			bonus.color = Color.white;
		}
		
		Transform info = currPanel.Find("info");
		if(info.Find("warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
			keystone.gameObject.SetActive(false);
			keystone.gameObject.SetActive(false);
			bonus.gameObject.SetActive(false);
		}
	}

	void SetCthulhuDataFor14()
	{
		int level = 15;
		Transform currPanel = panel.Find("level"+level);
		// Cthulhu sits on level14, but the level15 info panel is filled in because the area is
		// unlocked.
		Vector3 v = panel.Find("level14").localPosition;
		v.y+=0.19f;
		cthulhu.localPosition = v;

		currPanel.Find("info/green").gameObject.SetActive(true);
		currPanel.Find("info/glow").gameObject.SetActive(true);
		currPanel.Find("info/title").gameObject.SetActive(true);
		currPanel.Find("info/title_back").gameObject.SetActive(true);
		if(currPanel.Find("info/warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
		}
		currPanel.Find("info").GetComponent<UIPanel>().alpha = 1;

		/*Destruction*/
		UISprite fillSprite = currPanel.Find("info/green").GetComponent<UISprite>();

		float destruction = GameData.instance.levels[GameData.instance.levels.Length -1];

		fillSprite.fillAmount = destruction;

		UILabel percent = currPanel.Find("info/percent").GetComponent<UILabel>();
		percent.gameObject.SetActive(true);
		percent.text = Mathf.Round(destruction * 100) + "%";

		// Entered with currentLevel 14, so this uses offset 12 and flags at index 13, the same as
		// the not-ready case.
		Vector3 pos = mapPositions[currentLevel-2];
		panel.transform.localPosition = pos;

		/*Star*/
		UISprite star = currPanel.Find("info/star").GetComponent<UISprite>();
		UISprite keystone = currPanel.Find("info/keystone").GetComponent<UISprite>();
		UISprite bonus = currPanel.Find("info/lock").GetComponent<UISprite>();

		star.gameObject.SetActive(true);
		star.color = Color.white;
		keystone.gameObject.SetActive(true);
		if(GameData.instance.keystones[currentLevel - 1]){
			keystone.color = Color.white;
		}

		bonus.gameObject.SetActive(true);

		if(GameData.instance.bonuses[currentLevel - 1]){
			bonus.color = Color.white;
		}

		Transform info = currPanel.Find("info");
		if(info.Find("warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
			keystone.gameObject.SetActive(false);
			keystone.gameObject.SetActive(false);
			bonus.gameObject.SetActive(false);
		}

		// Set last, after the index math above, so OnClickLevel compares a click on level15 with
		// 15 and loads it directly.
		currentLevel = 15;
	}
	
	void SetCthulhuData()
	{
		int level = currentLevel;
		
		Debug.Log("SetCthulhuData currentLevel " + currentLevel);

		Transform currPanel = panel.Find("level"+level);
		Vector3 v = currPanel.localPosition;
		v.y+=0.19f;
		cthulhu.localPosition = v;

		currPanel.Find("info/green").gameObject.SetActive(true);
		currPanel.Find("info/glow").gameObject.SetActive(true);
		currPanel.Find("info/title").gameObject.SetActive(true);
		currPanel.Find("info/title_back").gameObject.SetActive(true);

		if(currPanel.Find("info/warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
		}

		currPanel.Find("info").GetComponent<UIPanel>().alpha = 1;

		Vector3 pos;
		// Levels below 14 index mapPositions directly; 14 and 15 share offset 12.
		if(currentLevel < 14){
			pos = mapPositions[currentLevel];
		}else{
			Debug.Log("ELASSS");
			pos = mapPositions[12];
		}
		panel.transform.localPosition = pos;


		/*Star*/
		UISprite star = currPanel.Find("info/star").GetComponent<UISprite>();
		UISprite keystone = currPanel.Find("info/keystone").GetComponent<UISprite>();
		UISprite bonus = currPanel.Find("info/lock").GetComponent<UISprite>();

		Transform info = currPanel.Find("info");

		star .gameObject.SetActive(true);
		star.color = Color.white;
		keystone.gameObject.SetActive(true);

		// currentLevel is the number of the last completed marker, so index currentLevel - 1 reads
		// that level's keystone and bonus.
		if(GameData.instance.keystones[currentLevel - 1]){
			keystone.color = Color.white;
		}

		bonus.gameObject.SetActive(true);

		if(GameData.instance.bonuses[currentLevel - 1]){
			bonus.color = Color.white;
		}

		if(info.Find("warning") != null){
			currPanel.Find("info/warning").gameObject.SetActive(true);
			keystone.gameObject.SetActive(false);
			keystone.gameObject.SetActive(false);
			bonus.gameObject.SetActive(false);
		}
	}

	public void OnClickLevel(GameObject level){
		// Clicks are ignored while a tutorial or the level-up panel has paused the map.
		if(LevelData.game_pause){return;}

		// Splitting the parent name on 'l' gives three parts: "level7" becomes "", "eve" and "7",
		// so part 2 is the level number; "level15" gives 15.
		selectedID = int.Parse(level.transform.parent.name.Split("l"[0])[2]);

		// Tints every sprite of the clicked marker cyan; ReWhiteLevelBack undoes this only for the
		// level15 glow.
		foreach(Transform child in level.transform.parent){

			UISprite sprite = child.GetComponent<UISprite>();

			if(sprite != null){
				sprite.color = Color.cyan;
			}
		}

		// Clicking a level other than the current one first slides Cthulhu there over 1 second,
		// then loads it at 1.5 seconds. When currentLevel is 0 or -1, the level loads at once.
		if (selectedID != currentLevel && currentLevel > 0 ) {
			Debug.Log("ACA");

			if(selectedID == 15){
				if(keystones < 10){
					ShowNotKeystonesMessage();
					return;
				}
			}

			Transform previousLevel = panel.Find("level" + selectedID.ToString());
			Debug.Log(previousLevel.name);
			Vector3 v = previousLevel.localPosition;
			v.y += 0.25f;
			Debug.Log("level"+currentLevel+"/info");
			previousLevel.Find("info").GetComponent<UIPanel>().alpha = 1;
			TweenPosition.Begin(cthulhu.gameObject, 1, v);				
			HoldOn holdOn = new HoldOn(1.5f, GotoScene);
		} else {
			Debug.Log("NO ACA");

			if(selectedID != 15){
				GotoScene();
			}else{
				if(keystones < 10){
					ShowNotKeystonesMessage();
					return;
				}
				GotoScene();
			}
		}
	}

	void OnClickSecretArea()
	{
		ShowNotKeystonesMessage();
	}

	void ShowNotKeystonesMessage()
	{
		string[] textArr = {"Oooooo. You found a SECRET AREA!", "I'll need 10 STARMAPS to unlock it!"};
		// Passes a random tutorial number rather than the fixed 0 or 1 used by the map tutorials.
		tutorial.ShowMultiTextTutorial(textArr,Random.Range(0,10000),null);

		// Returns the level15 glow to white 2 seconds after the click tinted it cyan.
		Invoke("ReWhiteLevelBack",2f);
	}

	void ReWhiteLevelBack()
	{
		Transform level15 = panel.Find("level15");
		level15.Find("maxiglow").GetComponent<UISprite>().color = Color.white;
	}

	void OnClickBack(){
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
		GameData.load_level = "titleScreen";
		// Both navigation paths store the target in GameData.load_level and open the "Loading"
		// scene instead of loading the target directly.
		Application.LoadLevel("Loading");
	}

	void GotoScene(){
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
		// Level numbers are one-based, so level 1 loads levelNames[0].
		GameData.load_level = GameData.levelNames[selectedID -1];
		Debug.Log("GameData.load_level " + GameData.load_level);
		Application.LoadLevel("Loading");
	}

	public void ShopButtonEnable(bool val){
		shopCollider.enabled = val;
	}

	void OnClickShop(){
		if(LevelData.game_pause){return;}
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
		// Ignored while paused, the same as level clicks.
		LevelData.LoadShop();
	}

	void OnClickUnlockBot(){
		Audio.GetInstance().audioManager.Play("sfx_UNLOCKPOPUP");
		unlockBot.GetComponent<Animator>().SetBool("out",true);
		// Lets the button's "out" animation play for 0.4 seconds before the panel replaces it.
		Invoke("OnUnlockBotInvoke",0.4f);
	}

	void OnUnlockBotInvoke(){
		unlockBot.GetComponent<Animator>().SetBool("out",false);
		unlockBot.SetActive(false);
		unlockPanel.SetActive(true);
	}

	void OnClickBuyUnlock(){
		Audio.GetInstance().audioManager.Play("sfx_MEOWCHIME");
		if(GameData.androidBuy.hasProducts){
			// The remove-ads product is bought through the Android purchaser, and the result comes
			// back through the events subscribed in OnEnable.
			GameData.androidBuy.MakePurchase("remove_ads_cthulhu");
		}else{
			alert.ShowTextAlert("There's been an error. Please try again later.");
		}

		if(GameData.ga != null){
			GameData.ga.LogEvent("Event_Buy", "Unlock", "Unlock Map Screen", 1);
		}
	}

	void OnClickCloseUnlockPanel(){
		Audio.GetInstance().audioManager.Play("sfx_items_bounce_on_ground_ALSO_skip_and_close");
		unlockPanel.GetComponent<Animator>().SetBool("out",true);
		// Plays the panel's close animation for 0.5 seconds before hiding it and showing the
		// unlock button again.
		Invoke("OnUnlockPanelInvoke",0.5f);
	}
	
	void OnUnlockPanelInvoke(){
		unlockPanel.GetComponent<Animator>().SetBool("out",false);
		unlockPanel.SetActive(false);
		unlockBot.SetActive(true);
	}

	void FixedUpdate(){
		// Polled every physics step, so a successful purchase that sets showAds to false also
		// hides these buttons without any direct call.
		if(!GameData.instance.showAds){
			unlockBot.SetActive(false);
			restore.SetActive(false);
		}
	}

	void OnClickRestore(){
		Debug.Log("RESTOREEEEEE");
		alert.ShowTextAlert("Restoring. Please wait.");
		if(GameData.androidBuy.hasProducts){
			// Restore uses the same MakePurchase call and product as the buy button.
			GameData.androidBuy.MakePurchase("remove_ads_cthulhu");
		}else{
			alert.ShowTextAlert("There's been an error. Please try again later.");
		}
		
		if(GameData.ga != null){
			GameData.ga.LogEvent("Event_Buy", "Restore", "Restore Map Screen", 1);
		}
	}

	/*ANDROID PURCHASES*/
	void OnEnable()
	{
		// A new alert instance is created on each enable; every alert call in this class needs
		// this to have run first.
		Object _object = Resources.Load("Alert") as GameObject;
		GameObject alert_obj = (GameObject) Instantiate(_object);
		alert = alert_obj.GetComponent<GUIAlert>();
		
		// Each subscription here is removed in OnDisable, so repeated enables do not stack
		// handlers.
		GameData.androidBuy.OnMakePurchaseOK += OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed += OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed += OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError += OnAndroidError;
		
	}
	
	void OnAndroidMakePurchaseOK(string msn){		
		alert.ShowTextAlert("Thanks for purchasing.");
		Debug.Log("OnAndroidMakePurchaseOK " + msn);
		// A purchase grants 5000 stars and turns ads off, which FixedUpdate then reflects in the
		// buttons.
		GameData.instance.chaosStars += 5000;
		GameData.instance.showAds = false;
	}
	
	void OnAndroidProductListRequestFailed(string msn){
		Debug.Log("OnAndroidProductListRequestFailed " + msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}
	
	void OnAndroidProductUnlockBuyed(){
		Debug.Log("OnAndroidProductUnlockBuyed ");
		alert.ShowTextAlert("Thanks for Buying.");
	}
	
	void OnAndroidError(string msn){
		Debug.Log("OnAndroidError " + msn);
		alert.ShowTextAlert("There's been an error. Please try again later.");
	}
	/*ANDROID PURCHASES END*/

	void OnRestoreTransactionsFailed( string obj )
	{
		Debug.Log( "OnRestoreTransactionsFailed " + obj );
		
		alert.ShowTextAlert("Restore purchases fail. Please try later.");
	}
	
	void OnRestoreTransactionsFinished()
	{
		Debug.Log( "OnRestoreTransactionsFinished " );

		alert.gameObject.SetActive(false);
	}

	void OnPurchaseFailed( string obj )
	{
		Debug.Log( "OnPurchaseFailed. Put an Alert" );

		alert.ShowTextAlert("Purchase failed.");
	}

	void OnPurchaseCancelled( string obj )
	{
		Debug.Log( "OnPurchaseCancelled. Put an Alert" );
		
		alert.ShowTextAlert("Purchase canceled.");
	}
	
	void OnPurchaseSuccess( StoreKitTransaction obj )
	{
		Debug.Log("OnPurchaseSuccess.");
		Debug.Log(obj.base64EncodedTransactionReceipt);
		Debug.Log("------------------------------------------");
			
		
		// Validation runs as a coroutine, so the receipt check spans frames without blocking the
		// map.
		StartCoroutine(ValidateReceipt(obj));
		

	}

	IEnumerator ValidateReceipt(StoreKitTransaction storeKitTransaction)
	{

		string url = "http://games.evderen.com/services/cthulhu/storekit/receipt/&encode="+ storeKitTransaction.base64EncodedTransactionReceipt;



		WWW www = new WWW(url);
		Debug.Log("URL TO VALIDATE");
		Debug.Log(url);

		// Waits one frame at a time until the request completes, then checks its error.
		while(!www.isDone)
		{
			yield return null;
		}
		
		if(!www.isDone || !string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Validation Failed");

			alert.ShowTextAlert("Validation Failed.");
		}else{
			// A reply of "1" grants the product's stars from InAppCodes plus another 5000 and
			// turns ads off. A reply of "-1" shows a fixed error, and any other reply is shown in
			// brackets.
			if(www.text == "1"){
				GameData.instance.chaosStars += InAppCodes.getChaosStarsByProductId(storeKitTransaction.productIdentifier);
				alert.ShowTextAlert("Thanks for purchasing.");
				GameData.instance.chaosStars += 5000;
				GameData.instance.showAds = false;
			}else if(www.text == "-1"){
				alert.ShowTextAlert("Validation error.");
			}else{
				alert.ShowTextAlert("Validation error [" + www.text + "].");
			}
				
		}
		
		yield return null;
	}

	void OnProductsListFailed( string obj ){
		Debug.Log("Failed on receive product list. Put an Alert");
	}

	void OnDisable()
	{
		GameData.androidBuy.OnMakePurchaseOK -= OnAndroidMakePurchaseOK;
		GameData.androidBuy.OnProductListRequestFailed -= OnAndroidProductListRequestFailed;
		GameData.androidBuy.OnProductUnlockBuyed -= OnAndroidProductUnlockBuyed;
		GameData.androidBuy.OnError -= OnAndroidError;
	}

	void OnProductsReceived(List<StoreKitProduct> allProducts)
	{
		Debug.Log("received total products: " + allProducts.Count);

		productsReceived = true;
		// Replaces the whole product list that makePurchase checks before buying.
		products = allProducts;
	}

	void makePurchase(ItemData data)
	{

		// An empty product list or a device that cannot pay stops the purchase before the loading
		// alert appears.
		if(products.Count == 0){
			alert.ShowTextAlert("PRODUCTS ERROR. Please, try again later.");
			Debug.Log("NO PRODUCTS. PUT A FUCKING ALERT");

			return;
		}

		if(!StoreKitBinding.canMakePayments()){
			alert.ShowTextAlert("CANNOT MAKE PAYMENT. Please, try again later.");			
			return;
		}
		
		Debug.Log("MAKING A PURCHASE. PUT A FUCKING LOADING.... " + data.inAppCode);

		alert.ShowLoadingAlert();
		// Buys a quantity of 1 of the item's in-app code; the outcome arrives through the StoreKit
		// callbacks above.
		StoreKitBinding.purchaseProduct(data.inAppCode, 1);
	}

}
