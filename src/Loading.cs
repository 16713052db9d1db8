/*
 * Shows the title and tip for the scene named in GameData.load_level, loads that scene in the
 * background with activation held back, and lets FixedUpdate switch to it once loading is done.
 * With no target set, it falls back to intro on the first run and titleScreen otherwise.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {
	
	public UILabel texto;
	public UILabel tip;

	private AsyncOperation loader;

	void Start () {

		// These lookups store references in static GameData fields and require objects named GAv3
		// and AndroidMarket in this scene.
		GameData.ga = GameObject.Find ("GAv3").GetComponent<GoogleAnalyticsV3>();
		GameData.androidBuy= GameObject.Find ("AndroidMarket").GetComponent<AndroidBuy>();

		if (GameData.load_level == string.Empty || GameData.load_level == null) {

			/*Do load level first*/
			if (GameData.instance.firstRun) {
				GameData.load_level = "intro";
			} else {
				GameData.load_level = "titleScreen";
			}
		}

		SetTexto ();
		StartCoroutine("load"); // Carga la siguiente escena.
	}

	void WaitToInit () {
		StartCoroutine("load"); // Carga la siguiente escena.
	}

	IEnumerator load () {
		
		loader = Application.LoadLevelAsync(GameData.load_level);
		// Holding activation keeps this screen up, and Unity then reports progress only up to 0.9
		// until activation is allowed, which is why FixedUpdate tests for 0.9 rather than 1.
		loader.allowSceneActivation = false;
		yield return loader;
	}

	void FixedUpdate () {
		// loader is assigned in the coroutine's first step, which runs inside StartCoroutine, so
		// this guard only matters before any load has started.
		if(loader==null){
			return;
		}

		if (loader.progress >= 0.9f)
		{
			ActivateScene();
		}
	}

	
	public void ActivateScene()
	{
		loader.allowSceneActivation = true;
	}

	private void SetTexto(){

		string texto1 = string.Empty;
		string texto2 = string.Empty;

		// Scene names not listed here, such as Level10B or intro, leave both labels empty.
		switch(GameData.load_level){
		case "Level1":
			texto1="R'LYEH";
			texto2="PROTIP: You'll need to be BIG to destroy bright pink Yuggothian TOK'L BLOCKS.";
			break;
		case "Level2":
			texto1="CARGO BAY";
			texto2="PROTIP: Collect STARMAPS as you go. They may unlock new and unspeakable worlds!";
			break;
		case "Level3":
			texto1="OCEANSIDE DRIVE";
			texto2="PROTIP: Snatch enemy choppers from the sky with The Mighty Cthulhu's TENTACLE WHIP. Spit them out to unleash a devastating fireball.";
			break;
		case "Level4":
			texto1="SUBURBIA";
			texto2="PROTIP: Trouble moving forward? Try leveling up your SKILLS in the CHAOS SHOP.";
			break;
		case "Boss1":
			texto1="THE SHUNNED HOUSE";
			texto2="PROTIP: Collect HORRORS IN CLAY to revive yourself during battle.";
			break;
		case "Level5":
			texto1="SAN DIABLO CITY";
			texto2="PROTIP: The MI-GO have thick shells. Try poaching them on contact with an INFERNAL SHARD.";
			break;
		case "Level6":
			texto1="BOOMTOWN";
			texto2="PROTIP: The ELDER GUARD are unprotected from EMP attackS. Use a LIGHTNING SHARD to briefly glitch their systems.";
			break;
		case "Level7":
			texto1="DUNWICH DRIFTS";
			texto2="PROTIP: The BLACK HOLE SHARD consumes all who oppose you.";
			break;
		case "Boss2":
			texto1="COOL AIR CHASM";
			texto2="PROTIP: Need to improve your PUNCH? Try leveling up your SKILLS in the CHAOS SHOP.";
			break;
		case "Level8":
			texto1="PLACID ISLAND";
			texto2="PROTIP: The DOOM DIE is beauty. The DOOM DIE is truth.";
			break;
		case "Level9":
			texto1="INNSMOUTH HARBOR";
			texto2="PROTIP: Can't find the exit? Try knocking something down.";
			break;
		case "Level10":
			texto1="MISKATONIC UNIVERSITY";
			texto2="PROTIP: The CATS OF ULTHAR destroy all MORTAL STRUCTURES. As cats tend to do.";
			break;
		case "Boss3":
			texto1="ARKHAM OBSERVATORY";
			texto2="PROTIP: The ZOOGS devour all on-screen enemies at once. As Zoogs tend to do.";
			break;
		case "Level11":
			texto1="YUGGOTHIAN HIVE";
			texto2="PROTIP: The MI-GO are motivationally opaque. We may never understand their secret purpose.";
			break;
		default:
			texto1=string.Empty;
			texto2=string.Empty;
			break;
		}
		
		texto.text=texto1;
		tip.text=texto2;

	}


}
