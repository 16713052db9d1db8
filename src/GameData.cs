/*
 * Holds the player's saved progress as one shared object backed by PlayerPrefs. The static field
 * initializer builds the only instance. Its constructor either reloads every value from
 * PlayerPrefs when the marker key exists or, on a first run, writes defaults for all of them, and
 * then compacts the inventory. Setters and update methods change a field and its PlayerPrefs key
 * together, but only some call PlayerPrefs.Save, so other changes reach disk when SaveProgress or
 * a saving member runs next. Inventory and gear are fixed slot arrays whose states are strings,
 * with empty and blocked as markers.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData{

	public static string load_level;

	public static GoogleAnalyticsV3 ga;
	
	public static AndroidBuy androidBuy;
	
	//************************************** SINGLETONE ***********************************************************
	
	private string COOKIE = "cthulhu113";
	/// <summary>
	/// Best completion percent per level slot, indexed 0 to 14 and stored as level0 to level14.
	/// SetLevelPercent only ever raises these values.
	/// </summary>
	private float[] _levels;
	/// <summary>
	/// One flag per entry of levelNames, stored as bonus0, bonus1 and so on, the same way keystones
	/// are.
	/// </summary>
	private bool[] _bonuses;
	private bool[] _keystones;
	private bool _gameFinished = false;
	private bool _showAds = false;
	private int _adCount;

	/// <summary>
	/// Fifteen scene names in play order, with boss stages between the level groups. Its length
	/// sizes the bonus and keystone arrays.
	/// </summary>
	public static string[] levelNames = {
		"Level1", "Level2", "Level3", "Level4",
		"Boss1", 
		"Level5", "Level6", "Level7",
		"Boss2", 
		"Level8", "Level9", "Level10", "Level10B", 
		"Boss3", 
		"Level11"
	};

	private int _chaosStars;
	private int _horrorInClay;
	private int _silverKey;
	private int _myGo;
	private int _music;
	private int _fx;
	private int _stat_health;
	private int _stat_punch;
	private int _stat_tentacle;
	private int _stat_spit;
	private int _stat_jump;

	private Inventory[] _inventory;
	private Gear[] _gear;

	private bool _tutorialComplete;

	/// <summary>
	/// True only when the constructor found no marker key and wrote defaults.
	/// </summary>
	public bool firstRun = false;

	/// <summary>
	/// Scratch list that ReorderInventory reuses to collect filled slots.
	/// </summary>
	private List<Inventory> newMat = new List<Inventory>();

	/// <summary>
	/// Twenty values, each 1 or 2, drawn fresh on every launch and never saved.
	/// </summary>
	public int[] steps;
	
	/// <summary>
	/// While this initializer runs, instance is still null, so the guarded load in the private
	/// constructor runs once, for this object.
	/// </summary>
	public static GameData instance = new GameData();
	private GameData() {
		if (instance == null) {
			firstRun = false;
			
			_levels = new float[15];
			_inventory = new Inventory[12];
			_gear = new Gear[16];
			_bonuses = new bool[GameData.levelNames.Length];
			_keystones = new bool[GameData.levelNames.Length];

			steps = new int[20];
			for (int i = 0; i < 20; i++) {
				int step = 1;
				// Range with int bounds excludes 100, so only 51 to 99 give 2: a 49 in 100 chance,
				// which leaves 1 slightly more likely.
				if (UnityEngine.Random.Range(0, 100) > 50) {
					step = 2;
				}
				steps[i] = step;
			}
			
			// The marker key tells a returning install from a fresh one. Any individual key that
			// is missing reads back as 0, 0f or an empty string.
			if (PlayerPrefs.HasKey(COOKIE)) {
				if (PlayerPrefs.GetInt("tutorialComplete") == 1) {
					_tutorialComplete = true;
				} else {
					_tutorialComplete = false;
				}

				_adCount = PlayerPrefs.GetInt("adCount");
				if (PlayerPrefs.GetInt("showAds") == 1) {
					_showAds = true;
				} else {
					_showAds = false;
				}

				_expirience = 0f;
				_expirience = PlayerPrefs.GetFloat("expirience");

				if (PlayerPrefs.GetInt("gameFinished") == 1) {
					_gameFinished = true;
				} else {
					_gameFinished = false;
				}

				for (int i = 0; i < _levels.Length; i++) {
					_levels[i] = PlayerPrefs.GetFloat("level" + i.ToString());
				}
				
				_stat_health = PlayerPrefs.GetInt("stat_health");
				_stat_punch = PlayerPrefs.GetInt("stat_punch");
				_stat_tentacle = PlayerPrefs.GetInt("stat_tentacle");
				_stat_spit = PlayerPrefs.GetInt("stat_spit");
				_stat_jump = PlayerPrefs.GetInt("stat_jump");
				_skill_stones = PlayerPrefs.GetInt("skill_stones");
				_cthulhu_level = PlayerPrefs.GetInt("cthulhu_level");

				_fx = PlayerPrefs.GetInt("GameFX");
				_music = PlayerPrefs.GetInt("music");
				
				for (int i = 0; i < 12; i++) {
					// Each saved slot is rebuilt as a new object from its name and count keys.
					_inventory[i] = new Inventory(PlayerPrefs.GetString("inventoryName" + i.ToString()), PlayerPrefs.GetInt("inventoryValue" + i.ToString()));
				}
				
				for (int i = 0; i < 16; i++) {
					_gear[i] = new Gear(PlayerPrefs.GetString("gearName" + i.ToString()),PlayerPrefs.GetString("gearType" + i.ToString()));
				}
				
				for (int i = 0; i < GameData.levelNames.Length; i++) {
					if(PlayerPrefs.GetInt("bonus" + i.ToString()) == 1){
						_bonuses[i] = true;
					}else{
						_bonuses[i] = false;
					}

					if(PlayerPrefs.GetInt("keystone" + i.ToString()) == 1){
						_keystones[i] = true;
					}else{
						_keystones[i] = false;
					}
				}
				
				_chaosStars = PlayerPrefs.GetInt("chaosStars");
				_horrorInClay = PlayerPrefs.GetInt("horrorInClay");
				_silverKey = PlayerPrefs.GetInt("silverKey");
				_myGo = PlayerPrefs.GetInt("myGo");
				
			} else {
				// Writes every key that the load branch reads, so the next launch finds a full
				// set.
				firstRun = true;
				PlayerPrefs.SetInt(COOKIE, 1);
				
				_tutorialComplete = false;
				PlayerPrefs.SetInt("tutorialComplete", 0);

				_gameFinished = false;
				PlayerPrefs.SetInt("gameFinished", 0);

				_adCount = 0;
				PlayerPrefs.SetInt("adCount", 0);

				_showAds = true;
				PlayerPrefs.SetInt("showAds", 1);

				for (int i = 0; i < _levels.Length; i++) {
					_levels[i] = 0;
					PlayerPrefs.SetFloat("level" + i.ToString(), 0f);

					// Resets tutorial flags tutorial1-0 through tutorial15-99 to 0. This makes
					// each hint report unseen once.
					for (int j = 0; j < 100; j+=1) {

						PlayerPrefs.SetInt("tutorial" + (i+1).ToString() + "-" + j.ToString() , 0);
					}
				}
				PlayerPrefs.SetFloat("level999", 0f);
				PlayerPrefs.SetInt("tutorial999-0", 0);
					
				_expirience = 0;
				PlayerPrefs.SetFloat("expirience", _expirience);
				
				for (int i = 0; i < 12; i++) {
					
					// Seven of the twelve slots are open at first, and the other five start
					// blocked.
					if(i < 7) {
						_inventory[i] = new Inventory("empty", 0);
					} else {
						_inventory[i] = new Inventory("blocked", 0);
					}
					
					PlayerPrefs.SetString("inventoryName" + i.ToString(), _inventory[i].name);
					PlayerPrefs.SetInt("inventoryValue" + i.ToString(), _inventory[i].value);
				}
				
				for (int i = 0; i < 16; i++) {
					
					// Gear likewise opens 7 of 16 slots. The name stays empty and the type carries
					// the slot state.
					if(i < 7) {
						_gear[i] = new Gear("","empty");
					} else {
						_gear[i] = new Gear("","blocked");
					}
					
					PlayerPrefs.SetString("gearName" + i.ToString(), _gear[i].name);
					PlayerPrefs.SetString("gearType" + i.ToString(), _gear[i].type);
				}
				
				for (int i = 0; i < GameData.levelNames.Length; i++) {
						_bonuses[i] = false;
						PlayerPrefs.SetInt("bonus" + i.ToString() , 0);
					
						_keystones[i] = false;
						PlayerPrefs.SetInt("keystone" + i.ToString() , 0);
				}
				
				_stat_health = 0;
				_stat_punch = 0;
				_stat_tentacle = 0;
				_stat_spit = 0;
				_stat_jump = 0;
				
				PlayerPrefs.SetInt("stat_health", 0);
				PlayerPrefs.SetInt("stat_punch", 0);
				PlayerPrefs.SetInt("stat_tentacle", 0);
				PlayerPrefs.SetInt("stat_spit", 0);
				PlayerPrefs.SetInt("stat_jump", 0);

				_skill_stones = 0;
				PlayerPrefs.SetInt("skill_stones", 0);

				// The character level starts at 1, unlike the other counters, which start at 0.
				_cthulhu_level = 1;
				PlayerPrefs.SetInt("cthulhu_level", 1);


				_music = 100;
				_fx = 100;
				
				PlayerPrefs.SetInt("music", _music);
				PlayerPrefs.SetInt("GameFX", _fx);

				_chaosStars = 0;
				PlayerPrefs.SetInt("chaosStars", _chaosStars);
				
				_horrorInClay = 0;
				PlayerPrefs.SetInt("horrorInClay", 0);
				
				_silverKey = 0;
				PlayerPrefs.SetInt("silverKey", 0);
				
				_myGo = 0;
				PlayerPrefs.SetInt("myGo", 0);
				
				PlayerPrefs.Save();
			}

			// Runs after both branches, so slots come out compacted whether they were loaded or
			// freshly made.
			ReorderInventory();
		}
	}
	
	//********************************** SINGLETONE END ***********************************************************

	public int adCount{
		get{
			return _adCount;
		}
		// Like the other setters without a Save call, this write reaches disk on the next
		// PlayerPrefs.Save.
		set {
			_adCount = value;
			PlayerPrefs.SetInt("adCount", _adCount);
		}
	}

	/// <summary>
	/// Returns 1 if any gear slot's name equals the argument, else 0, because gear slots carry no
	/// counts.
	/// </summary>
	public int GetGearAmount(string gearType) {
		for (int i = 0; i < _gear.Length; i++) {
			Gear one = _gear[i];
			if(one.name == gearType) {
				return 1;
			}
		}
		
		return 0;
	}
	/// <summary>
	/// Returns the count of the first slot whose name matches, or 0 when none does.
	/// </summary>
	public int GetInventoryAmount(string inventoryType) {
		for (int i = 0; i < _inventory.Length; i++) {
			Inventory one = _inventory[i];
			if(one.name == inventoryType) {
				return one.value;
			}
		}
		
		return 0;
	}

	public bool[] keystones {
		get {
			return _keystones;
		}
	}
	/// <summary>
	/// id follows levelNames order. The flag only ever turns on here, and the write waits for the
	/// next Save.
	/// </summary>
	public void UpdateKeyStone(int id) {
		_keystones[id] = true;
		PlayerPrefs.SetInt("keystone" + id.ToString(), 1);
	}

	public bool[] bonuses {
		get {
			return _bonuses;
		}
	}
	public void UpdateBonus(int id) {
		_bonuses[id] = true;
		PlayerPrefs.SetInt("bonus" + id.ToString(), 1);
	}

	#region Inventory

	/// <summary>
	/// Moves filled slots to the front in their current order, then as many empty slots as there
	/// were open ones, then blocked slots. For example, with 7 to 11 blocked and one item of count
	/// 2 at slot 3, the item moves to slot 0, slots 1 to 6 become empty, and 7 to 11 stay blocked.
	/// A named slot whose count reached 0 turns back into empty. Nothing is saved here.
	/// </summary>
	private void ReorderInventory() {
		newMat.Clear ();
		int skips = 0;
		for(int i = 0; i < _inventory.Length; i++) {
			if(_inventory[i].name != "blocked" && _inventory[i].name != "empty" && _inventory[i].value > 0) {
				newMat.Add(_inventory[i]);
			} else if(_inventory[i].name != "blocked"){
				skips++;
			}
		}
		
		int rTillClear = 0;
		for (int j = 0; j < _inventory.Length; j++) {
			if(j < newMat.Count) {
				SetInventoryData(j, newMat[j].name, newMat[j].value);
			} else {
				if(rTillClear < skips) {
					SetInventoryData(j, "empty", 0);
					rTillClear++;
				} else {
					SetInventoryData(j, "blocked", 0);
				}
			}
		}
	}

	public Gear[] gear {
		get {return _gear;}
	}

	/// <summary>
	/// Returns 1 when the name is already in a slot, which is rewritten unchanged, or when it was
	/// placed as ocupied into the first slot of type empty. Returns 0 when the name is absent and
	/// no empty slot remains.
	/// </summary>
	public int UpdateGearData(string spName) {
		bool nameExist = false;
		int notocupied = -1;
		int ret = 0;
		for (int i = 0; i < _gear.Length; i++) {
			if(_gear[i].name == spName) {
				nameExist = true;
				SetGearData(i, _gear[i].name, _gear[i].type);
				ret = 1;
			}
			
			if(notocupied == -1 && _gear[i].type == "empty") {
				notocupied = i;
			}
		}
		
		if(!nameExist && notocupied > -1) {
			ret = 1;
			SetGearData (notocupied, spName, "ocupied");
		}

		return ret;
	}
	/// <summary>
	/// Marks matching slots putted and sets every other held slot to ocupied. Empty and blocked
	/// slots are left alone.
	/// </summary>
	public void WearGear(string pName) {
		for (int i = 0; i < _gear.Length; i++) {
			if(_gear[i].name == pName) {
				SetGearData(i, _gear[i].name, "putted");
			} else {
				if(_gear[i].type != "empty" && _gear[i].type != "blocked") {
					SetGearData(i, _gear[i].name, "ocupied");
				}
			}
		}
	}

	/// <summary>
	/// Writes the slot and its two keys and saves at once, unlike SetInventoryData.
	/// </summary>
	public void SetGearData(int position, string name, string type) {
		_gear[position].name = name;
		_gear[position].type = type;
		
		PlayerPrefs.SetString("gearName" + position.ToString(), name);
		PlayerPrefs.SetString("gearType" + position.ToString(), type);
		
		PlayerPrefs.Save();
	}
	
	public Inventory[] inventory {
		get {return _inventory;}
	}

	/// <summary>
	/// Adds or removes one of spName and returns its new count. Counts are capped at 10 except for
	/// migoKeystone, so 10 plus one stays 10. A name not yet held goes into the first empty slot
	/// with count 1, but only when adding; removing a name that is not held returns 0.
	/// </summary>
	public int UpdateInventoryData(string spName, bool negative = false) {
		bool nameExist = false;
		int notocupied = -1;
		int ret = 0;
		for (int i = 0; i < _inventory.Length; i++) {
			if(_inventory[i].name.Equals(spName)) {
				nameExist = true;
				if(!negative) {
					_inventory[i].value++;
				} else {
					_inventory[i].value--;
				}
				
				if(_inventory[i].value > 10 && spName != "migoKeystone") {
					_inventory[i].value = 10;
				}
				
				ret = _inventory[i].value;
				SetInventoryData(i, _inventory[i].name, _inventory[i].value);
			}
			
			if(notocupied == -1 && _inventory[i].name == "empty") {

				notocupied = i;

				// Stopping at the first empty slot relies on ReorderInventory keeping filled slots
				// ahead of empty ones, so any held name is met before this point.
				break;
			}
		}
		
		if(!nameExist && notocupied > -1 && !negative) {
			ret = SetInventoryData (notocupied, spName, 1);
		}

		// Compacts again, so a slot whose count fell to 0 becomes empty behind the filled ones.
		ReorderInventory();
		return ret;
	}
	
	/// <summary>
	/// Updates the slot and its two keys without saving or reordering, and returns the stored
	/// count.
	/// </summary>
	public int SetInventoryData(int position, string name, int value) {
		_inventory[position].name = name;
		_inventory[position].value = value;
		
		PlayerPrefs.SetString("inventoryName" + position.ToString(), _inventory[position].name);
		PlayerPrefs.SetInt("inventoryValue" + position.ToString(), _inventory[position].value);
		
		return _inventory[position].value;
	}
	
	#endregion
	
	/// <summary>
	/// Flushes every pending PlayerPrefs write, including those from setters that do not save by
	/// themselves.
	/// </summary>
	public void SaveProgress() {
		PlayerPrefs.Save();
	}
	
	public int fx {
		get {
			return _fx;
		}
		set {
			_fx = value;
			Debug.Log("SET FX " + _fx);
			PlayerPrefs.SetInt("GameFX", _fx);
			PlayerPrefs.Save();
		}
	}
	
	public int music {
		get {
			return _music;
		}
		set {
			Debug.Log("SET MUSIC " + value);
			_music = value;
			PlayerPrefs.SetInt("music", _music);
			PlayerPrefs.Save();
		}
	}

	private float _expirience;
	public float expirience {
		get {
			return _expirience;
		}
		set {
			_expirience = value;
			PlayerPrefs.SetFloat("expirience", _expirience);
			PlayerPrefs.Save();
		}
	}

	private int _cthulhu_level;
	public int cthulhu_level {
		get {
			return _cthulhu_level;
		}
		set {
			_cthulhu_level = value;
			PlayerPrefs.SetInt("cthulhu_level", _cthulhu_level);
			PlayerPrefs.Save();
		}
	}
	private int _skill_stones;
	public int skill_stones {
		get {
			return _skill_stones;
		}
		set {
			_skill_stones = value;
			PlayerPrefs.SetInt("skill_stones", _skill_stones);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Kept in memory only: there is no PlayerPrefs key for it.
	/// </summary>
	public int savedStars = 0;
	
	/// <summary>
	/// This setter and the currency and stat setters after it write their key but leave the flush
	/// to a later Save.
	/// </summary>
	public int chaosStars {
		get {
			return _chaosStars;
		}
		set {
			_chaosStars = value;
			PlayerPrefs.SetInt("chaosStars", _chaosStars);
		}
	}
	public int horrorInClay {
		get {
			return _horrorInClay;
		}
		set {
			_horrorInClay = value;
			PlayerPrefs.SetInt("horrorInClay", _horrorInClay);
		}
	}
	public int silverKey {
		get {
			return _silverKey;
		}
		set {
			_silverKey = value;
			PlayerPrefs.SetInt("silverKey", _silverKey);
		}
	}
	public int myGo {
		get {
			return _myGo;
		}
		set {
			_myGo = value;
			PlayerPrefs.SetInt("myGo", _myGo);
		}
	}
	public int stat_health {
		get {
			return _stat_health;
		}
		set {
			_stat_health = value;
			PlayerPrefs.SetInt("stat_health", _stat_health);
		}
	}
	public int stat_punch {
		get {
			return _stat_punch;
		}
		set {
			_stat_punch = value;
			PlayerPrefs.SetInt("stat_punch", _stat_punch);
		}
	}
	public int stat_tentacle {
		get {
			return _stat_tentacle;
		}
		set {
			_stat_tentacle = value;
			PlayerPrefs.SetInt("stat_tentacle", stat_tentacle);
		}
	}
	public int stat_spit {
		get {
			return _stat_spit;
		}
		set {
			_stat_spit = value;
			PlayerPrefs.SetInt("stat_spit", _stat_spit);
		}
	}
	public int stat_jump {
		get {
			return _stat_jump;
		}
		set {
			_stat_jump = value;
			PlayerPrefs.SetInt("stat_jump", _stat_jump);
		}
	}
	
	public bool showAds {
		get {
			return _showAds;
		}
		set {
			_showAds = value;
			if(_showAds) {
				PlayerPrefs.SetInt("showAds", 1);
			} else {
				PlayerPrefs.SetInt("showAds", 0);
			}
		}
	}

	public bool tutorialComplete {
		get {
			return _tutorialComplete;
		}
		set {
			_tutorialComplete = value;
			if(_tutorialComplete) {
				PlayerPrefs.SetInt("tutorialComplete", 1);
			} else {
				PlayerPrefs.SetInt("tutorialComplete", 0);
			}
		}
	}


	public bool gameFinished {
		get {
			return _gameFinished;
		}
		set {
			_gameFinished = value;
			if(_gameFinished) {
				PlayerPrefs.SetInt("gameFinished", 1);
			} else {
				PlayerPrefs.SetInt("gameFinished", 0);
			}
		}
	}
	
	public float[] levels {
		get {
			return _levels;
		}
	}
	
	/// <summary>
	/// Indices past the end are clamped onto the last slot, so level 20 records into index 14. A
	/// value is stored only if it is higher: a run at 60 after a stored 80 changes nothing.
	/// </summary>
	public void SetLevelPercent(int level, float percent) {
		int l = level;
		if(l >= _levels.Length) {
			l = _levels.Length-1;
		}
		if(_levels[l] < percent) {
			_levels[l] = percent;
			PlayerPrefs.SetFloat("level" + l.ToString(), percent);
			PlayerPrefs.Save();
		}
	}


	public bool GetTutorialStateByLevelAndPosition(int level, int position) {
		// Reads and marks in one step. The first call for a level and position stores 1 and
		// returns false, so every later call returns true.
		if(PlayerPrefs.GetInt("tutorial" + level.ToString() + "-" + position.ToString()) != 1) {
			PlayerPrefs.SetInt("tutorial" + level.ToString() + "-" + position.ToString(), 1);
			PlayerPrefs.Save();
			return false;
		} else {
			return true;
		}
	}

	/// <summary>
	/// Any value other than 1 makes the next GetTutorialStateByLevelAndPosition call report the
	/// hint as unseen again.
	/// </summary>
	public void SetTutorialStateByLevelAndPosition (int level, int position, int value) {
		PlayerPrefs.SetInt("tutorial" + level.ToString() + "-" + position.ToString(), value);
		PlayerPrefs.Save();
	}

}
