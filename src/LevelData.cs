/*
 * Static state shared across a level, plus helpers for experience and for opening and closing the
 * shop. LoadShop and UnloadShop must be paired: LoadShop saves the main camera and, in a level,
 * pauses the game and disables its camera, audio, GUI and character, or on the map hides the Map
 * object. UnloadShop reverses whichever case applies, using the same GameData.load_level test.
 */
using UnityEngine;

public class LevelData {

	public static int starAmount = 0;
	public static int MaxStarAmount;
	public static bool game_pause;
	public static bool market_pause;
	public static int levelID;
	public static int fromLevel;
	public static bool levelUpgrade;
	public static Transform Cthulu;
	public static Cthulhu CthuluInstance;
	public static GameGUI gui;
	public static Level level;
	public static float minDestructionPercentage;
	public static Transform mainCamera;
	public static GearEffect gearEffect;
	public static Camera guiCamera;
	public static bool hasEffectOn;
	private static GameObject shop;
	private static Camera cthulhuCamera;
	private static Camera[] mapCams;
	private static GameObject map;
	public static bool useInfiniteEffect;

	void Start () {
		
	}


	
	public static float totalExperienceByLevel()
	{
		// Base 50 grows by half per level after the first, e.g. levelID 3 gives 50 + 50 * 1 = 100.
		float exp = 50;
		exp += exp * ((level.levelID-1) * 0.5f);
		return exp;
	}

	public static void LoadShop()
	{
		if(GameData.load_level != "Map")
		{
			LevelData.game_pause = true;
			
			// The camera is stored before being disabled because Camera.main no longer finds a
			// disabled camera, and UnloadShop re-enables it through this field.
			LevelData.cthulhuCamera = Camera.main;
			Camera.main.enabled = false;
			LevelData.cthulhuCamera.GetComponent<AudioSource>().enabled = false;
			LevelData.cthulhuCamera.GetComponent<AudioListener>().enabled = false;
			LevelData.gui.transform.parent.parent.GetComponent<Camera>().enabled = false;
			LevelData.gui.gameObject.SetActive(false);
			LevelData.Cthulu.gameObject.SetActive(false);
		}
		else
		{
			map = GameObject.Find("Map");
			map.SetActive(false);
		}

		// Load returns the prefab, and Instantiate replaces the field with the live copy that
		// UnloadShop destroys.
		shop = Resources.Load("Shop") as GameObject;
		shop = GameObject.Instantiate(shop) as GameObject;
	}

	public static void UnloadShop()
	{
		GameObject.Destroy(shop);
		if(GameData.load_level != "Map")
		{
			LevelData.cthulhuCamera.enabled = true;
			LevelData.cthulhuCamera.GetComponent<AudioSource>().enabled = true;
			LevelData.cthulhuCamera.GetComponent<AudioListener>().enabled = true;
			LevelData.gui.gameObject.SetActive(true);
			LevelData.gui.transform.Find("countDown").gameObject.SetActive(false);
			LevelData.gui.transform.parent.parent.GetComponent<Camera>().enabled = true;
			LevelData.gui.ReloadInformation();
			LevelData.gearEffect.restart = true;
			LevelData.Cthulu.gameObject.SetActive(true);
		}
		else
		{
			// Only this map branch clears game_pause; in a level UnloadShop leaves it set.
			LevelData.game_pause = false;
			map.SetActive(true);
		}

	}
}
