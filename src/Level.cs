/*
 * Holds per-level settings and wires them into the static LevelData. Awake registers the component
 * and finds its child objects by fixed paths, so those children must exist; OnEnable, which runs
 * before Start, copies star counts, ID and destruction threshold into LevelData. Start records the
 * level name and picks the intro dialogue lines by levelID, and ShowTutorial later presents them
 * either as a first-time tutorial or through the GUI. ResucitateCthulhu revives the player
 * character at full life, spends one horrorInClay and unpauses the game.
 */
using UnityEngine;

public class Level : MonoBehaviour {

	public int starAmount = 0;
	public int MaxStarAmount;
	/// <summary>
	/// levelID is 1-based and selects both the level name and the intro dialogue in Start.
	/// </summary>
	public int levelID = 0;
	public Tutorial tutorial;
	/// <summary>
	/// Any inspector values are replaced in Start, so only the switch decides the lines shown.
	/// </summary>
	public string[] initialDialogues;
	public float minDestructionPercentage;
	public Pool TankBulletPool;
	public Pool HelicopterBulletPool;
	public Pool SubmarineBulletPool;
	public Pool DroidBulletPool;
	public Pool NumberPool;
	public Pool BigStarsParticlePool;
	public LootManager lootManager;
	public EndGate exit;
	public GearEffect gearEffect;
	/// <summary>
	/// Read by Damage and GenericProyectil; the default of 1 leaves their damage unchanged.
	/// </summary>
	public int enemyEnergyMultiplier = 1;
	public int enemyDamageMultiplier = 1;
	
	void Awake()
	{
		// Set here as well as in OnEnable; since Awake runs first, LevelData.level is already
		// available before OnEnable.
		LevelData.level = transform.GetComponent<Level>();

		// Transform.Find returns null for a missing child and GetComponent on it would then throw,
		// so the level hierarchy must contain every path named here.
		gearEffect = transform.Find("GearEffect").GetComponent<GearEffect>();
		exit = transform.Find("Exit").GetComponent<EndGate>();

		// Bullet pools sit under a BulletPools child; each path must match the hierarchy exactly.
		TankBulletPool = transform.Find("BulletPools/TankBulletPool").GetComponent<Pool>();
		HelicopterBulletPool = transform.Find("BulletPools/HelicopterBulletPool").GetComponent<Pool>();
		SubmarineBulletPool = transform.Find("BulletPools/SubmarineBulletPool").GetComponent<Pool>();
		DroidBulletPool = transform.Find("BulletPools/DroidBulletPool").GetComponent<Pool>();
		NumberPool = transform.Find("NumberPool").GetComponent<Pool>();
		lootManager = transform.Find("LootManager").GetComponent<LootManager>();
		GameComponents.lootManager = lootManager;
	}
	
	void Start () {
		// The name is read at index levelID - 1, e.g. levelID 3 reads levelNames[2].
		if(levelID<=GameData.levelNames.Length)
		{
			GameData.load_level = GameData.levelNames[levelID-1];
		}
		// Level 13 and any unlisted ID get an empty array, which makes ShowTutorial show nothing.
		switch(levelID)
		{
		case 1:
			initialDialogues = new string[4];
			initialDialogues[0] = "Welcome back to the RUINS OF R'LYEH, Your Royal Unspeakableness!!";
			initialDialogues[1] = "I trust you remember your way to the SURFACE.";
			initialDialogues[2] = "What am I saying? Of course you do.";
			initialDialogues[3] = "This isn't your first AWAKENING, after all.";
			break;
		case 2:
			initialDialogues = new string[10];
			initialDialogues[0] = "Welcome to Cargo Bay, sir!";
			initialDialogues[1] = "It would appear these waters are protected by the ELDER GUARD.";
			initialDialogues[2] = "You know. The ELDER GUARD …";
			initialDialogues[3] = "Miskatonic University's secret military force, sworn to defend the planet against your accursed return?";
			initialDialogues[4] = "Laughable, I know.  But all the same, sir…";
			initialDialogues[5] = "... do try to watch your step.";
			initialDialogues[6] = "Unless we reach, and destroy, MISKATONIC UNIVERSITY itself …";
			initialDialogues[7] = "... I'm afraid the ELDER GUARD will remain an annoying and gradually escalating threat.";
			initialDialogues[8] = "Might I humbly suggest we ...";
			initialDialogues[9] = "... take them to SCHOOL?";
			break;
		case 3:
			initialDialogues = new string[3];
			initialDialogues[0] = "Welcome to OCEANSIDE DRIVE, sir!";
			initialDialogues[1] = "Your very first heavily populated area! ";
			initialDialogues[2] = "Let's remedy that situation, shall we?";
			break;
		case 4:
			initialDialogues = new string[3];
			initialDialogues[0] = "Ia! Ia! The trampoline-strewn tedium of SUBURBIA awaits!";
			initialDialogues[1] = "I'm told these houses are insured against ACTS OF GOD.";
			initialDialogues[2] = "What do you say, sir? Care to test that theory?";
			break;
		case 5:
			
			initialDialogues = new string[3];
			initialDialogues[0] = "How unspeakably odd.";
			initialDialogues[1] = "Something has absorbed all traces of CHAOS ENERGY from this place.";
			initialDialogues[2] = "Whatever it is, I sense it lurks nearby...";
			break;
		case 6:
			
			initialDialogues = new string[7];
			initialDialogues[0] = "At last! SAN DIABLO CITY stands tottering before us!";
			initialDialogues[1] = "But beware, Your Royal Unspeakableness...";
			initialDialogues[2] = "The ELDER GUARD is NOT the only enemy lurking nearby.";
			initialDialogues[3] = "By destroying the HIVE QUEEN LARVA, we may have just declared intergalactic war on the MI-GO.";
			initialDialogues[4] = "You know. The MI-GO.";
			initialDialogues[5] = "...the motivationally opaque, brain-harvesting crustacians spawned from the fungoid hives of Planet Yuggoth.";
			initialDialogues[6] = "Not to worry, sir. I'm sure you'll know one when you see one.";
			break;
		case 7:
			
			initialDialogues = new string[3];
			initialDialogues[0] = "Allow me to welcome you to BOOMTOWN, sir! I think you'll find it more than a little combustable.";
			initialDialogues[1] = "As it happens, there's nothing the MORTALS enjoy quite so much as burning up natural resources.";
			initialDialogues[2] = "Perhaps we should give them a hand?";
			break;
		case 8:
			
			initialDialogues = new string[5];
			initialDialogues[0] = "Behold the ice-capped avarice of DUNWICH DRIFTS!";
			initialDialogues[1] = "I'd say their tourism rate is about to go ...";
			initialDialogues[2] = "... downhill.";
			initialDialogues[3] = "(MANIACAL LAUGHTER)";
			initialDialogues[4] = "I'll be here all week.";
			break;
		case 9:
			
			initialDialogues = new string[3];
			initialDialogues[0] = "COOL AIR CHASM yawns ominously ahead, Your Royal Unspeakableness.";
			initialDialogues[1] = "What's more, I sense a moderately ABOMINABLE presence lurking nearby.";
			initialDialogues[2] = "Might I suggest we go break the ice?";
			break;
		case 10:
			
			initialDialogues = new string[3];
			initialDialogues[0] = "By the black seas of infinity, sir! Welcome to PLACID ISLAND Amusement Park...";
			initialDialogues[1] = "...where MORTALS flock in pathetic, sheep-like throngs to distract themselves from the terrifying vista of reality.";
			initialDialogues[2] = "Isn't it cute?";
			break;
		case 11:
			
			initialDialogues = new string[6];
			initialDialogues[0] = "Ahhhhhh. The sweet, portentous reek of urban decay.";
			initialDialogues[1] = "Gaze upon the dank, latent malignancy of the one and only INNSMOUTH HARBOR. ";
			initialDialogues[2] = "100 years ago, this place had it all...";
			initialDialogues[3] = "Genetic mutations, esoteric cults, and a side of human sacrifice. I know what you're thinking, sir. Paradise!";
			initialDialogues[4] = "Naturally, the ELDER GUARD had to butt in and spoil the fun.";
			initialDialogues[5] = "Let's show those meddling MORTALS who really owns this town.";
			break;
		case 12:
			
			initialDialogues = new string[7];
			initialDialogues[0] = "At last, Your Royal Unspeakableness! We've arrived at MISKATONIC UNIVERSITY...";
			initialDialogues[1] = "the world's leading institution of interstellar observation and defense.";
			initialDialogues[2] = "And since the turn of the century, the secret training and recruitment arm of ...";
			initialDialogues[3] = "... dun dun dunnnnnnn ...";
			initialDialogues[4] = "... THE ELDER GUARD.";
			initialDialogues[5] = "Keep your accursed wits about you, sir. Their secret base must be here ...";
			initialDialogues[6] = "... somewhere.";
			break;
		case 13:
			
			initialDialogues = new string[0];
			break;
		case 14:
			
			initialDialogues = new string[5];
			initialDialogues[0] = "Ia! Ia! Welcome to the ARKHAM OBSERVATORY, Your Royal Unspeakableness.";
			initialDialogues[1] = "I suspect the ELDER GUARD has long been using it to track our interstellar affairs.";
			initialDialogues[2] = "Until now!";
			initialDialogues[3] = "Bwahahahaaa! With the ELDER GUARD defeated and their secret base destroyed...";
			initialDialogues[4] = "... there is literally nothing left of mortal making that could possibly stand in our way.";
			break;
		case 15:
			
			initialDialogues = new string[4];
			initialDialogues[0] = "Ooooooooooooo...";
			initialDialogues[1] = "... at last we've unlocked the YUGGOTHIAN HIVE, the skittering, cyclopian center of MI-GO CIVILIZATION.";
			initialDialogues[2] = "Wait a second ...";
			initialDialogues[3] = "Did you hear that?";
			break;
			
		default:
			initialDialogues = new string[0];
			break;
		}
		// Reads LevelData.levelID, which OnEnable has already set to this level's ID.
		LevelData.fromLevel = LevelData.levelID;
		GameData.ga.LogScreen("Level "+levelID);
		
	}
	
	public void ResucitateCthulhu()
	{
		
		// Life returns to 100 and the character is reactivated before the GUI and sprite updates
		// below.
		LevelData.CthuluInstance.life   = 100;
		LevelData.Cthulu.gameObject.SetActive(true);
		// Pre-decrement stores the already reduced count, e.g. 3 becomes 2 and 2 is what the GUI
		// shows.
		int horrorInClayAmount = --GameData.instance.horrorInClay;
		LevelData.gui.SetHorrorInClayAmount(horrorInClayAmount);
		// Any PotionEffect child on the character is removed on revival.
		if(LevelData.Cthulu.Find("PotionEffect")!=null)
		{
			Destroy(LevelData.Cthulu.Find("PotionEffect").gameObject);
		}
		// Both normal and horror sprites are reset to white, clearing any tint left on them.
		GameComponents.cthulhu.normal .GetComponent<SpriteRenderer>().color = Color.white;
		GameComponents.cthulhu.horror   .GetComponent<SpriteRenderer>().color = Color.white;
		LevelData.CthuluInstance.SetCthulhuRespawn();
		
		// On level 15 the object named Yuggoth is moved 15 units left, e.g. x 40 becomes 25;
		// GameObject.Find needs it present and active, or the next line throws.
		if(levelID==15)
		{
			GameObject Yuggoth = GameObject.Find("Yuggoth");
			Vector3 position =Yuggoth.transform.position;
			position.x-=15;
			Yuggoth.transform.position = position;
		}

		// Unpausing comes last, so HoldOn timers and other pause-checked code resume only after
		// the revival is set up.
		LevelData.game_pause = false;
	}
	
	public void ReallyShowGameOver()
	{
		// Only switches the GUI to its lose state; no LevelData or GameData values change here.
		LevelData.gui.SetLose();
	}
	
	void OnEnable()
	{
		// Runs on every enable, so LevelData reflects whichever Level was enabled last.
		LevelData.starAmount = starAmount;
		LevelData.MaxStarAmount = MaxStarAmount;
		LevelData.levelID = levelID;
		LevelData.level = this;
		LevelData.minDestructionPercentage = minDestructionPercentage;
	}
	
	public void ShowTutorial()
	{
		if(initialDialogues!=null && initialDialogues.Length > 0)
		{
			// Tutorial state for this level at position 0 picks the path: unset shows the full
			// dialogue after 0.5 seconds, set hands the lines to the tutorial and calls ShowNyan
			// instead.
			if(!GameData.instance.GetTutorialStateByLevelAndPosition(levelID , 0))
			{
				Invoke("ShowFirstTutorial" , 0.5f);
			}
			else
			{
				// Repeat visits keep the lines available on the tutorial without playing them
				// right away.
				tutorial.textArray = initialDialogues;
				LevelData.gui.ShowNyan();
			}
		}
	}
	
	private void ShowFirstTutorial()
	{
		tutorial.ShowMultiTextTutorial(initialDialogues , 0 , null);
	}
}
