/*
 * Shows the end-of-level panel. SetWin and SetLose switch on the right buttons, set the title and
 * play a sound, and a win also credits stars and stores the level's completion ratio in GameData.
 * A button click sets GameData.load_level and loads the loading scene, or opens the shop without
 * loading.
 */
using UnityEngine;

public class GameOver : MonoBehaviour {
	GameObject back;
	GameObject next; //NO QUITAR ESTA VARIABLE. SE VERIA LA VARIABLE COMO SIN USAR, PERO SI LA USA!!
	GameObject restart;
	UILabel percent;
	UILabel title;

	void Awake(){
		back = transform.Find("back").gameObject;
		next = transform.Find("next").gameObject;
		restart = transform.Find("restart").gameObject;
		percent = transform.Find("percent").GetComponent<UILabel>();
		title = transform.Find("title").GetComponent<UILabel>();
		percent.gameObject.SetActive(false);
	}
	public void SetWin(int pstars){
		back.SetActive(true);
		next.SetActive(true);
		restart.SetActive(true);
		title.text = "unbelieveble win!";

		// All won stars are credited before the cap below is applied.
		GameData.instance.chaosStars += pstars;

		percent.gameObject.SetActive(true); 
		// The cap only limits the stored ratio: with MaxStarAmount 3 and pstars 5, the ratio saved
		// is 3 / 3 = 1.
		if(pstars > LevelData.MaxStarAmount){
			pstars = LevelData.MaxStarAmount;
		}
		// Level percents are stored at zero-based indexes, so level 1 writes index 0.
		GameData.instance.SetLevelPercent(LevelData.levelID - 1, (float)pstars / LevelData.MaxStarAmount);
		Audio.GetInstance().audioManager.Play("sfx_AREAOWNED");
	}

	public void SetLose(){
		back.SetActive(true);
		restart.SetActive(true);
		percent.gameObject.SetActive(false);
		title.text = "UNSPEAKABLE failure!";
		Audio.GetInstance().audioManager.Play("sfx_epic_faulure_YOULOOSESCREEN1");
		GameData.ga.LogEvent("GameOver", "Lose",  "Level "+ LevelData.level.levelID, 0);
	}

	void OnClickButton(GameObject bot){
		Debug.Log("OnClickButton "+bot.name);
		bool loadGame = true;
		// Routes on the name of the clicked object's parent, not on the object itself.
		switch(bot.transform.parent.name){
		case "next":
			GameData.load_level = "Level"+(LevelData.levelID + 1);
			break;
		case "restart":
			// levelNames is zero-based, so levelID 2 restarts levelNames[1]; a levelID of 0 or
			// below falls back to "Level1".
			if(LevelData.levelID > 0)
				GameData.load_level = GameData.levelNames[LevelData.levelID-1];
			else GameData.load_level = "Level1";
			break;
		case "back":
			GameData.load_level = "Map";
			break;
		case "map":
			GameData.load_level = "Map";
			break;
		case "shop":
			loadGame = false;
			break;
		}
		// load_level is always set before the loading scene is requested.
		if(loadGame){
			Application.LoadLevel("loading");
		}
		else{
			Debug.Log("SHOPPP");
			LevelData.LoadShop();
		}
	}
}
