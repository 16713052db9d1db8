/*
 * Runs a bonus level as its own prefab instance: LoadBonus pauses the level, disables its main
 * camera and instantiates the prefab, whose Start lays out rows of symbol prefabs two seconds
 * later. FixedUpdate keeps cthuluBonus on this object's z plane and ends the level once its y
 * drops below World's; two seconds after that, RemoveBonus saves progress, restores the saved
 * camera and destroys the instance.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {

	public enum Align {
		Centered,
		Multiple
	}
	public static Align ALIGN_TYPE;
	private Align alignType;
	
	public static int BONUS_STARS = 0;
	
	public static bool IS_BONUS_ACTIVE = false;
	public static bool IS_BONUS_PAUSED = false;
	
	public enum Direction {
		Up=-1,
		Down=1
	}
	public Direction direccionType = Direction.Down;
	
	public Transform[] patternsPrefabsLoot;
	public Transform[] patternsPrefabs;
	
	public string[] patternsSymbol;
	
	public Transform cthuluBonus;
	
	private Transform world;
	
	public static Object BonusLoaded;

	public static Camera MainCameraLevel;
	public static string[][] PATTERN_SELECTED;
		
	private bool waiting = true;
	
	public static void DisableMainCameraOfLevel(){
		LevelData.game_pause = true;
		IS_BONUS_ACTIVE = true;
		
		// Kept because Camera.main only returns enabled cameras; EnableMainCameraOfLevel relies on
		// this reference, so it must follow this method.
		MainCameraLevel = Camera.main;
		
		Camera.main.GetComponent<AudioListener>().enabled = false;
		Camera.main.GetComponent<AudioSource>().enabled = false;
		
		Camera.main.enabled = false;
	}
	
	public static void EnableMainCameraOfLevel(){
		IS_BONUS_ACTIVE = false;
		LevelData.game_pause = false;
		
		MainCameraLevel.GetComponent<AudioListener>().enabled = true;
		MainCameraLevel.GetComponent<AudioSource>().enabled = true;
		
		MainCameraLevel.enabled = true;
		Debug.Log("BONUS_STARS: "+BONUS_STARS);
	}
	
	public static void LoadBonus()
	{
		DisableMainCameraOfLevel();
		
		BonusLoaded = Instantiate(Resources.Load<GameObject>("BONUS_LEVEL"));
		BonusLoaded.name = "THE_BONUS_LEVEL";
	}
	
	void Awake(){
		LevelData.game_pause = true;
		IS_BONUS_ACTIVE = true;
		IS_BONUS_PAUSED = false;
		BONUS_STARS=0;
		cthuluBonus.rigidbody.drag = 5;
		cthuluBonus.rigidbody.useGravity = true;
		
		// Aligns this object's z with cthuluBonus; FixedUpdate then pins cthuluBonus to it.
		Vector3 pos = transform.localPosition;
		pos.z = cthuluBonus.localPosition.z;
		transform.localPosition = pos;
	}
	
	void Start(){
		waiting = true;
		
		world = transform.Find("World");
		
		Invoke("Wait",2);
		
	}
	
	/// <summary>
	/// These statics are copied into the instance fields by Wait, so changes take effect only if
	/// made before that runs.
	/// </summary>
	public static int TOTAL_SYMBOLS = 100;
	int totalSymbols = 100;
	
	public static float OFFSET_X = 2;
	float offsetX = 2;
	public static float OFFSET_Y = 2;
	float offsetY = 2;
	public static float COLUMN_WIDTH = 5;
	float columnWidth = 5;
	
	void Wait(){
		
		totalSymbols = TOTAL_SYMBOLS;
		offsetX = OFFSET_X;
		offsetY = OFFSET_Y;
		alignType = ALIGN_TYPE;
		columnWidth = COLUMN_WIDTH;
		
		CreateSecuence();
		
		waiting = false;
	}
	
	void EndLevel(){
		Debug.Log("END LEVEL BONUS...");
		cthuluBonus.rigidbody.drag = 4;
		cthuluBonus.GetComponent<CthulhuBonus>().cameraBonus.RemoveCthulhu();
		Invoke("RemoveBonus",2);
		// Stops FixedUpdate, so EndLevel fires once rather than on every later physics step.
		waiting = true;
	}
	
	void RemoveBonus(){
		GameData.instance.SaveProgress();
		LevelData.gui.bonus.HideBonus();
		EnableMainCameraOfLevel();	
		Destroy(BonusLoaded);
	}
	
	void FixedUpdate(){
	
		if(waiting) return;
		
		cthuluBonus.rigidbody.useGravity = !IS_BONUS_PAUSED;
		
		if(IS_BONUS_PAUSED) return;
		
		// With PATTERN_SELECTED null, the z sync and the end check never run.
		if(PATTERN_SELECTED==null) return;
		
		Vector3 pos = cthuluBonus.localPosition;
		pos.z = transform.localPosition.z;
		cthuluBonus.localPosition = pos;
		
		if( world.position.y > cthuluBonus.position.y ){
			EndLevel();
		}
	}
	
	void CreateSecuence(){
		int row = 0;
		
		// Whole patterns are added until the count drops below zero, so the total can pass
		// TOTAL_SYMBOLS; each call continues from the row the previous one returned.
		while(totalSymbols >= 0){
				row = AddPattern( GetPatternType(), GetAlignType(), row );	
		}
		
		Vector3 pos = world.localPosition;
		// World sits five units past the last row: row 50, offsetY 2 and Down give 50*2*1 + 5 =
		// 105.
		pos.y = row * (offsetY*(int)direccionType) + (5*(int)direccionType);
		world.localPosition = pos;
	}
	
	int GetAlignType(){
		if( (int)alignType == 0 ) return (int)Align.Centered;
		// The int Range excludes 2, so this returns -1, 0 or 1, shifting the pattern by one
		// columnWidth either way or not at all.
		return Random.Range((int)Align.Centered-1,2);
	}
	
	string[] GetPatternType(){
	
		int pos = 0;
		string[] patternSelected = new string[0];
		
		if(PATTERN_SELECTED!=null){
			pos = Random.Range(0,PATTERN_SELECTED.Length);
			patternSelected = PATTERN_SELECTED[pos];
		}else{
			pos = Random.Range(0,BonusPatterns.Level1.Length);
			patternSelected = BonusPatterns.Level1[pos];
		}
		
		return patternSelected;
	}
	
	int AddPattern(string[] pattern,int alignX = (int)Align.Centered,int rowCounter = 0){
		
		int totalColumns = pattern[0].Length;
		
		string symbols = System.String.Join("", pattern);
		string patternsSymbols = System.String.Join("", patternsSymbol);
		
		string s;
		int index = -1;
		
		Transform pattern_pref;
		Vector3 pos = new Vector3();
		
		int row = 0;
		int column = 0;
		
		if(rowCounter!=0){
			row = rowCounter;
		}
		
		// Row rises at the first symbol of each pattern line, where column resets: for AB over C?,
		// a = 0 and a = 2 start rows, and B and ? land at column 1.
		for (int a = 0; a < symbols.Length; a++) {
				
			s = symbols[a].ToString();
			
			if(s!="?"){
				index = patternsSymbols.IndexOf(s);
			}
			
			column ++;
			
			if ( a%totalColumns==0 ) {
				row ++;
				column=0;
			}
			
			// Symbols absent from patternsSymbol leave gaps; ? draws a random prefab from
			// patternsPrefabsLoot.
			if(index == -1 && s!="?") continue;
			
			if(s=="?"){
				index = Random.Range(0,patternsPrefabsLoot.Length);
				pattern_pref = patternsPrefabsLoot[index];
				Debug.Log("IS LOOT: "+pattern_pref.name);
			}else{
				pattern_pref = patternsPrefabs[index];
			}
			
			// With offsetX 2, alignX 1, columnWidth 5 and column 1, x = 7; row 3 with offsetY 2
			// and Down gives y = 6.
			pos.x = column*offsetX + alignX*columnWidth;
			pos.y = row*offsetY*(int)direccionType;
		
			string name = pattern_pref.name;
			pattern_pref = Instantiate(pattern_pref) as Transform;
			pattern_pref.name = name;
	
			pattern_pref.transform.parent = transform;
			pattern_pref.localPosition = pos;
			pattern_pref.gameObject.SetActive(true);
			pattern_pref.rigidbody.useGravity = false;
			
			totalSymbols--;

		}
		
		return row;
	}
}
