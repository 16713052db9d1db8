/*
 * Controls the player character. Each physics step it reads the on-screen joystick and three keys,
 * turns them into rigidbody impulses, and pushes state to whichever animator belongs to the active
 * form. The character has a small normal form and a larger horror form, with a transformation
 * stage between them. Switching forms swaps the active child objects, animator, mass, power, life
 * cap and ground probe. Public trigger and collision handlers track which enemies are in reach,
 * apply incoming damage, and collect stars, trophies and the exit, and animation callbacks such as
 * OnHitPunch deal damage to that tracked list. Awake pauses the game, and a chain of Invoke calls
 * (OnActivateToStart, then AwakeCthulghuInvoke, then StartGame) unpauses it after the countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class Cthulhu : MonoBehaviour
{
    /// <summary>
    /// Caps on horizontal velocity. FixedUpdate stops adding x or z force once the absolute
    /// velocity on that axis reaches this value, but it does not clamp a speed that is already
    /// higher.
    /// </summary>
    public float speedX = 5;
    public float speedZ = 4;
    /// <summary>
    /// Touch force must exceed this before any joystick input counts. At or below it,
    /// UpdateAxisDirection zeroes both directions and stops the footstep audio.
    /// </summary>
    public float joystickForceLimit = 20;
    /// <summary>
    /// Dead zone for joystick direction x (both signs) and positive y. Negative y uses a fixed
    /// threshold of -30 instead.
    /// </summary>
    public float joystickTouchLimit = 5;

    /// <summary>
    /// Cached own transform, assigned in Awake and also published as LevelData.Cthulu.
    /// </summary>
    Transform cthulhu;

    public UMJDemo_Joystick joystick;
    /// <summary>
    /// Each of these holds only -1, 0 or 1, as set by UpdateAxisDirection.
    /// </summary>
    int xDirection;
    int zDirection;
    float yDirection;
    /// <summary>
    /// Holds one of the three MODE_ values below. They are plain static ints, and every mode check
    /// compares against them.
    /// </summary>
    public int mode;
    public static int MODE_NORMAL = 0;
    public static int MODE_HORROR = 1;
    public static int MODE_TRANSFORMATION = 2;

    /// <summary>
    /// Scales both the normal and the critical result of punchDamageMultiplier.
    /// </summary>
    public float DamageMultiplier = 1f;

    public Transform normal;
    public Transform horror;
    public Transform transformation;

    public float horrorModeDuration;
    /// <summary>
    /// Set when the horror form finishes appearing. For 0.05 s afterwards FixedUpdate forces
    /// falling true instead of probing the ground.
    /// </summary>
    float horrorModeStartingTime;

    public float normalPunchEnergy;
    /// <summary>
    /// Every read rolls again. Random.Range(1,100) on ints yields 1 to 99, so with criticalChance
    /// 10, rolls 1 to 9 (9 of 99) return 1000 × DamageMultiplier and the rest return 1 ×
    /// DamageMultiplier.
    /// </summary>
    public float punchDamageMultiplier
    {
        get{
            int n = UnityEngine.Random.Range(1,100);
            if(n < criticalChance)
            {
                return 1000 * DamageMultiplier;     
            }
            return 1 * DamageMultiplier;
        }

    }

    /// <summary>
    /// Sound names picked by random index. Random.Range with an int upper bound excludes it, so
    /// each entry can be chosen.
    /// </summary>
    private string[] punchFX = {"sfx_punch","sfx_punch2","sfx_punch3"};
    private string[] ouchFX = { "sfx_littleouch1", "sfx_littleouch2", "sfx_littleouch3" };


    /// <summary>
    /// Replaced in Awake by the level's star goal.
    /// </summary>
    private int transformationLimit = 100;

    public Bubbles bubbles;
	
	/// <summary>
	/// Looked up in Awake from the child named "LevelUpMSN".
	/// </summary>
	private LevelUpMSN levelUpMsn;
    public bool IncreaseTentacleStrengh = false;
	
    /// <summary>
    /// Compared with a roll of 1 to 99. A value of 0 or less disables critical hits, and 100 or
    /// more makes every roll critical.
    /// </summary>
    public int criticalChance;
    /// <summary>
    /// OnTriggerEnterFather checks unStoppable first, so when both flags are true only the
    /// unStoppable effect runs.
    /// </summary>
    public bool unStoppable = false;
    public bool freezeEnemy = false;
	public Level level;

    /// <summary>
    /// When false, OnActivateToStart hides the countdown and both start-up delays become zero.
    /// </summary>
    public bool UseInitialCount = true;

    public Pool hitStars;
    public StarsRain bigStars;
    public Trophies trophies;
	public Effects effects;

    public GameObject startEffect;
    public GameObject endEffect;

    public LootManager loot;

    public TutorialStep endStep;
    public EndGate exit;

    public BoostMessages boostMessages;

    public GameGUI gui;
    public Tutorial tutorial;

    /// <summary>
    /// Cleared for 5 seconds after a level-up. Experience written during that window is discarded,
    /// not queued.
    /// </summary>
    bool doUpgradeExp = true;
    /// <summary>
    /// The getter returns the local value. The setter writes through to GameData and shows progress
    /// as a fraction of LevelData.totalExperienceByLevel(). With a total of 200, writing 100 shows
    /// a half bar. Writing 250 gives 1.25, which levels up, zeroes stored experience and shows a
    /// full bar.
    /// </summary>
    public float experience {
        get {
            return _experience;
        }

        set {
            if (!doUpgradeExp) {
                return;
            }
            _experience = value;
            // At level 25 or above the bar is pinned full and GameData experience is no longer
            // updated.
            if (GameData.instance.cthulhu_level >= 25) {
                gui.SetExperience(1);
                return;
            }
			GameData.instance.expirience = _experience;
            float result = _experience / LevelData.totalExperienceByLevel();
            if (result > 1) {
                result = 1;
				GameData.instance.expirience = 0;
                GameData.instance.cthulhu_level++;
                gui.LevelUp();
                LevelData.levelUpgrade = true;
                GameData.instance.skill_stones++;
                // In horror mode the level-up message shows at once. Otherwise ToggleMode runs and
                // the message follows 2 s later through HoldOn.
                if(mode == MODE_HORROR)
                {
					levelUpMsn.ShowLevelUp();
                }
                else
                {
                    new HoldOn(2, levelUpMsn.ShowLevelUp);
                    ToggleMode();
                }
                doUpgradeExp = false;
                new HoldOn(5f, EnableDoUpgradeExp);
				// Zeroed so the next write after the 5 s lock counts from the start of the new
				// level.
				_experience = 0;
            }
            gui.SetExperience(result);
        }
    }

    private void EnableDoUpgradeExp()
    {
        doUpgradeExp = true;
    }

    private bool _attack = false;
    /// <summary>
    /// Mirrors the value to the animator. Clearing attack while readyToSpit is set also clears
    /// readyToSpit through its property, so that animator bool drops too.
    /// </summary>
    public bool attack {
        get {
            return _attack;
        }

        set {
            _attack = value;
            cthulhuAnim.SetBool("attack", _attack);
            Debug.Log(_attack + " == false && " + readyToSpit);
            if (_attack == false && readyToSpit == true)
            {
                readyToSpit = false;    
            }


        }
    }
	
	private bool _readyToSpit = false;
	/// <summary>
	/// While true, OnJump and OnTentacle return early. OnSpit and clearing attack reset it.
	/// </summary>
	public bool readyToSpit {
        get {
            return _readyToSpit;
        }

        set {
            _readyToSpit = value;
            cthulhuAnim.SetBool("readyToSpit",_readyToSpit);
        }
    }

    /// <summary>
    /// In horror mode, assigns the stored readyToSpit back through the property so the animator
    /// bool matches the field again. The effect only shows when the field is true.
    /// </summary>
    public void ActOnEnable() {
        if (mode == MODE_HORROR && _readyToSpit) {
            readyToSpit = true;
        }
    }
	

    bool _tentaclePunch = false;
    /// <summary>
    /// Mirrored to the animator. OnTentacle reads the animator bool rather than this field to
    /// reject a new tentacle press.
    /// </summary>
    public bool tentaclePunch
    {
        get{
            return _tentaclePunch;
        }
        set
        {
            _tentaclePunch = value;
            cthulhuAnim.SetBool("tentaclePunch", _tentaclePunch);
        }
    }


    int _tentacleCount = 0;
    /// <summary>
    /// Strikes done in the current tentacle combo. OnEndTentaclePunch keeps it between 0 and 5, and
    /// OnHitPunch reads it to pick sounds and damage bonuses.
    /// </summary>
    public int tentacleCount
    {
        get
        {
            return _tentacleCount;
        }

        set
        {
            _tentacleCount = value;
            cthulhuAnim.SetInteger("tentacleCount", _tentacleCount);
        }
    }

    int _life = 0;
    /// <summary>
    /// The setter stores the value, shows it, and then applies clamps, form changes and death only
    /// while the game is not paused.
    /// </summary>
    public int life
    {
        get
        {
            return _life;
        }
        set
        {
            _life = value;
            gui.LifeAmount (_life);

            // While paused the value is kept as given, with no clamp, no form change and no death
            // check. Awake relies on this for its initial 100.
            if (LevelData.game_pause)
                return;

            if (_life > 200) {
				_life = 200;
			}

			// Dropping to 100 or less in horror reverts to the normal form, and ToggleMode sets
			// life to 100 through this setter. So a horror-form hit from 200 down to 50 leaves the
			// field at 100 once this outer call resumes.
			if (_life <= 100 && mode == MODE_HORROR) {
				ToggleMode ();
			}

			// The normal form is capped at 100, and super forms at 200.
			if(_life > 100 && mode == MODE_NORMAL){
				_life = 100;
			}
			if (_life < 0) {
				_life = 0;
			}
				
            gui.LifeAmount (_life);
            // On reaching zero: save progress, zero the energy parameter, pause, and hand over to
            // LetDie after 2 s.
            if(_life == 0)
            {
                GameData.instance.SaveProgress();
                
                cthulhuAnim.SetFloat("energy", 0f);
                LevelData.game_pause = true;
                Invoke("LetDie",2f);
            }
            
        }
    }

    /// <summary>
    /// If any horrorInClay remain, spawns the "Continue" prefab next to this object. Otherwise
    /// shows game over. The character is deactivated in both cases.
    /// </summary>
    void LetDie(){
		if(GameData.instance.horrorInClay > 0){
        GameObject t = (GameObject)Instantiate(Resources.Load("Continue"));
            t.transform.parent = base.transform.parent;
		} else {
			LevelData.level.ReallyShowGameOver ();
		}
        gameObject.SetActive(false);
    }
	
	
    bool _falling = false;
    /// <summary>
    /// Can be set before any animator is assigned. Start's super-form branch sets it before reading
    /// the horror animator, hence the null check.
    /// </summary>
    public bool falling {
        get
        {
            return _falling;
        }
        set
        {
            _falling = value;
            if (cthulhuAnim != null)
            {
                cthulhuAnim.SetBool("falling", _falling);
            }
        }
    }

    float deltaY;
    /// <summary>
    /// Start and SetSuperCthulhuData set this to 1000.
    /// </summary>
    float previousY;

    private bool _damage = false;
    /// <summary>
    /// Each write also cancels tentaclePunch. Setting it true plays a random small ouch in normal
    /// mode and a big ouch in any other mode. FixedUpdate clears it once the animator reaches the
    /// "stand" state.
    /// </summary>
    public bool damage {
        get {
            return _damage;
        }

        set {
            _damage = value;
            tentaclePunch = false;

            cthulhuAnim.SetBool("damage", value);
            if (_damage == true)
            {
                if(mode == MODE_NORMAL)
                {
                    Audio.GetInstance().audioManager.Play(ouchFX[UnityEngine.Random.Range(0,ouchFX.Length)],cthulhu);
                }
                else {
                    Audio.GetInstance().audioManager.Play("sfx_bigouch2");
                }
            }
        }
    }

    /// <summary>
    /// Pixel distance of the stick from its rest point. FixedUpdate divides it by
    /// maxJoystickDistance, so 25.75 becomes a force fraction of 0.5.
    /// </summary>
    float currentJoystickDistance;

    /// <summary>
    /// Bit flags, so several enemy types can be combined with | in one value.
    /// </summary>
    public enum EnemyTypes
    {
        None            = 0,
        Migo            = 1 << 0,
        Helicopter      = 1 << 1,
        Tank            = 1 << 2, 
        ElderDroid      = 1 << 3,
    };

    EnemyTypes invisibleEnemies = EnemyTypes.None;

    /// <summary>
    /// True only when every bit of valueFlag is set. For EnemyTypes.None it is true, since masking
    /// with zero gives zero.
    /// </summary>
    public bool GetInvisibleStatus(EnemyTypes valueFlag)
    {
        return (invisibleEnemies & valueFlag) == valueFlag;
    }

    /// <summary>
    /// Setting or clearing bits is idempotent, so repeated calls with the same flag change nothing.
    /// </summary>
    public void AddInvisibleEnemy(EnemyTypes value)
    {
        invisibleEnemies |= value;
    }

    public void RemoveInvisibleEnemy(EnemyTypes value)
    {
        invisibleEnemies &= ~value;
    }

    /// <summary>
    /// Jumps made since the last landing. OnJump allows another only while it is below jumpLimit.
    /// CheckGear resets the limit to 2, and SetJumpCount overrides it.
    /// </summary>
    public int jumpCount = 0;
    private int jumpLimit = 2;
    public void SetJumpCount(int qty) {
        jumpLimit = qty;
    }

    /// <summary>
    /// Multiplies the jump impulse by 1.5. CheckGear clears it unless the equipped hat is
    /// "aviatorGlasses".
    /// </summary>
    bool superJump = false;

    public void EnableSuperJump() {
        Debug.Log("ENA SU");
        superJump = true;
    }

    float maxJoystickDistance = 51.5f;

    /// <summary>
    /// Ground-probe geometry, filled by SetGroundDistance for the active form and read by
    /// IsGrounded.
    /// </summary>
    float distToGround;
    float distXModifier;
    float distXModifierAdditional;
    Vector3 distVectorPosition;

    /// <summary>
    /// Jump hand-off: OnJump sets animJump, the animator starts the jump, OnJumpStartAnimation sets
    /// jump and clears animJump, and the next FixedUpdate consumes jump as an upward impulse.
    /// </summary>
    bool jump = false;
    bool _animJump = false;
    public bool animJump {
        get {
            return _animJump;
        }

        set {
            _animJump = value;
            cthulhuAnim.SetBool("jump", value);
        }
    }

    public CthulhuShard shard;
    /// <summary>
    /// Damage factor for punches: 1 in the normal form, 5 in the super forms.
    /// </summary>
    public float power;
    

    /// <summary>
    /// Only starts the transformation from the normal form. It has no effect in horror or
    /// transformation mode.
    /// </summary>
    public void ConvertInSuperCthulhu() {
        if(mode == MODE_NORMAL)
        {
            ToggleMode();
        }
    }

    /// <summary>
    /// Restores the audio volume and time scale that Awake set to zero.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        AudioListener.volume = 1f;
        Time.timeScale = 1f;
    }

    void Awake()
    {
        // Forced false here, so the normal sprite starts hidden until AwakeCthulghuInvoke enables
        // it. Start may set it true again for level 13.
        StartAsSUperCthulhu = false;
        AudioListener.volume = 0;
        Time.timeScale = 0;
        // Child objects are found by name. A missing child makes Find return null, and the chained
        // GetComponent then throws.
        bubbles = transform.Find("bubbles").GetComponent<Bubbles>();
        teleport = transform.Find("teleport");
        levelUpMsn = transform.Find("LevelUpMSN").GetComponent<LevelUpMSN>();
        missionAcomplished = false;

        boostMessages = transform.Find("Messages").GetComponent<BoostMessages>();

        this.GetComponent<Rigidbody>().mass = 500;
        inventoryApplier = gameObject.AddComponent<InventoryApplier>();

        magnet = this.GetComponent<Magnet>();

        spit = transform.Find("SpitBullet").gameObject;
        // Starts the tentacle combo timer from load time.
        lastTentacleAttack = Time.time;
        cthulhu = transform;

        // Published globally. The Exit handling below reaches this instance through
        // LevelData.CthuluInstance.
        LevelData.Cthulu = cthulhu;
        LevelData.CthuluInstance = this;
        // The game starts paused, and StartGame lifts the pause after the countdown chain.
        LevelData.game_pause = true;
        finishPunch = true;
        animSpeed = 0f;

        // Zeroed so UpdateAxisDirection sees no input until the stick is touched.
        joystick.JSK_TouchForce = 0;

        previousY = cthulhu.position.y;
        enemiesOnCollision = new List<Transform>();
		
        GameComponents.cthulhu = this;
		GameComponents.StarsParticle = hitStars;
		GameComponents.starsRain = bigStars;
		
		GameComponents.trophies = trophies;
		GameComponents.effects = effects;
		GameComponents.lootManager = loot;

        transformationLimit = level.starAmount;

        normalRenderer = normal.gameObject.GetComponent<SpriteRenderer>();
        horrorRenderer = horror.gameObject.GetComponent<SpriteRenderer>();
        if (!StartAsSUperCthulhu)
        {
            normalRenderer.enabled = false;
        }
        joystick.enabled = false;
        // With a zero delay, the start-up chain runs from the Invoke queue after Awake returns,
        // not inline.
        Invoke("OnActivateToStart", 0);

        normalAnimator = normal.GetComponent<Animator>();
        horrorAnimator = horror.GetComponent<Animator>();

        // Runs while the game is paused, so the life setter only stores and displays 100 here.
        life = 100;
        inventoryApplier.cthulhu = this;
        inventoryApplier.gui = this.gui;
    }

    public bool StartAsSUperCthulhu = false;

    /// <summary>
    /// Level 13 restores saved stars and starts directly in the horror form. Otherwise mode is set
    /// to HORROR first so that ToggleMode takes its revert branch and configures the normal form.
    /// </summary>
    void Start()
    {
        jump = false;

        LevelData.hasEffectOn = false;
		
		if(LevelData.level.levelID == 13)
		{
			stars = GameData.instance.savedStars;
			StartAsSUperCthulhu = true;
		}
		
        if (StartAsSUperCthulhu == false)
        {
            mode = MODE_HORROR;
            ToggleMode();
        }
        else
        {
            this.rigidbody.useGravity = false;
            this.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            falling = true;
            jumpCount = 0;
            previousY = 1000;

            normal.gameObject.SetActive(false);
            horror.gameObject.SetActive(true);

            // The mode is set before life = 200 so the setter's normal-form cap of 100 does not
            // apply. OnEndTransformationAnimation then finishes the horror setup without the
            // transformation stage.
            mode = MODE_HORROR;
            life = 200;
            gui.spit.SetActive(true);
            this.rigidbody.mass = 1000;
            power = 5;
            magnet.offsetPosition = new Vector3(0.5f, 3.5f, 0f);


            cthulhuAnim = horror.GetComponent<Animator>();
            cthulhuAnim.logWarnings = false;
            OnEndTransformationAnimation();
            currentStep = horrorStep; 
            audio.clip = currentStep;
        }

        // A saved value at or above the level total is lowered to total - 5, so restoring does not
        // trigger a level-up. For example, a total of 300 with 310 saved loads as 295.
        if (GameData.instance.expirience < LevelData.totalExperienceByLevel())
        {
            experience = GameData.instance.expirience;
        }
        else
        {
            experience = LevelData.totalExperienceByLevel() - 5;
        }

    }

    /// <summary>
    /// Starts about 3 s of blinking, during which TakeDamage ignores hits.
    /// </summary>
    public void SetCthulhuRespawn()
    {
        isRespawning = true;
        respawnCount = 0;
        InvokeRepeating("RespawnInvoke",0.1f,0.1f);
    }

    /// <summary>
    /// Called every 0.1 s. Each tick flips the normal sprite's alpha between 0.2 and 0.8, and after
    /// about 30 ticks it restores alpha 1 and ends the invulnerability.
    /// </summary>
    void RespawnInvoke()
    {
        Color c = normalRenderer.color;
        if (c.a > 0.2f)
        {
            c.a = 0.2f;
        }
        else
        {
            c.a = 0.8f;
        }
        normalRenderer.color = c;
        respawnCount += 0.1f;
        if(respawnCount >= 3)
        {
            CancelInvoke("RespawnInvoke");
            c.a = 1;
            normalRenderer.color = c;
            isRespawning = false;
        }
    }

    /// <summary>
    /// The ray length starts as the collider's half height. The x offset comes from the first
    /// non-trigger capsule's centre, and the side-ray spread is radius/2 for an X-axis capsule or
    /// height/4 for a Y-axis capsule. The ray is then shortened by 1 for the normal form or 2 for
    /// horror. For example, extents.y 1.5 on the normal form gives 0.5.
    /// </summary>
    void SetGroundDistance(Transform t) {
        distToGround = t.collider.bounds.extents.y;
        foreach (CapsuleCollider c in t.GetComponents<CapsuleCollider>()) {
            if (!c.isTrigger) {
                distXModifier = c.center.x;
                if (c.direction == 0) {
                    distXModifierAdditional = c.radius / 2;
                } else if (c.direction == 1) {
                    distXModifierAdditional = c.height / 4;
                }
                break;
            }
        }

        if (t == normal) {
            distToGround -= 1;
        } else if (t == horror) {
            distToGround -= 2;
        }
    }
    
	/// <summary>
	/// Casts three downward rays, at the collider centre and at plus and minus the spread. The
	/// centre offset is mirrored by localScale.x so it follows facing. The Water and stars layers
	/// are excluded through the inverted mask. Any hit counts as grounded, and the result is also
	/// written to the animator.
	/// </summary>
	bool IsGrounded() {
        distVectorPosition = base.transform.position;
        distVectorPosition.x += distXModifier * base.transform.localScale.x;

        // A negative length from SetGroundDistance is flipped. For example, extents 0.5 on the
        // normal form gives -0.5, which becomes 0.5.
        if (distToGround < 0) {
            distToGround = Mathf.Abs(distToGround);
        }

        int layerMask = 1 << LayerMask.NameToLayer("Water") | 1 << LayerMask.NameToLayer("stars");
        bool hit1 = Physics.Raycast(distVectorPosition, -Vector3.up, distToGround,~layerMask);
        Debug.DrawRay(distVectorPosition, -Vector3.up * distToGround);

        distVectorPosition = base.transform.position;
        distVectorPosition.x += distXModifier * base.transform.localScale.x + distXModifierAdditional;
        bool hit2 = Physics.Raycast(distVectorPosition, -Vector3.up, distToGround, ~layerMask);
        Debug.DrawRay(distVectorPosition, -Vector3.up * distToGround);

        distVectorPosition = base.transform.position;
        distVectorPosition.x += distXModifier * base.transform.localScale.x - distXModifierAdditional;
        bool hit3 = Physics.Raycast(distVectorPosition, -Vector3.up, distToGround, ~layerMask);
        Debug.DrawRay(distVectorPosition, -Vector3.up * distToGround);

        bool returnFlag = hit1 || hit2 || hit3;
        cthulhuAnim.SetBool("isGrounded", returnFlag);

        return returnFlag;
    }

    /// <summary>
    /// Shows the start effect above other sprites, then waits 2 s, or no time without the
    /// countdown, before AwakeCthulghuInvoke.
    /// </summary>
    void OnActivateToStart() {
        startEffect.SetActive(true);
        startEffect.particleSystem.renderer.sortingOrder = 10;
        int count = 2;
        if (UseInitialCount == false) {
            count = 0;
            gui.transform.Find("countDown").gameObject.SetActive(false);
        }
        Invoke("AwakeCthulghuInvoke",count);
    }

    /// <summary>
    /// Every gear item whose type is "putted" has its same-named child under "hats" shown on both
    /// forms, and the rest are hidden. A gear name with no matching child makes Find return null
    /// and the SetActive call throw.
    /// </summary>
    public void CheckGear()
    {
        jumpLimit = 2;
        if (LevelData.gearEffect.equippedHat != "aviatorGlasses") {
                superJump = false;
        }
        for(int index = 0; index < GameData.instance.gear.Length;++index)
        {

            Gear itemGear = GameData.instance.gear[index];
            bool flagActive = false;
            if (itemGear.type == "putted")
            {

                flagActive = true;
            }
            horror.Find("hats/" + itemGear.name).gameObject.SetActive(flagActive);
            normal.Find("hats/" + itemGear.name).gameObject.SetActive(flagActive);
        }
        horror.Find("hats").gameObject.SetActive(true);
        normal.Find("hats").gameObject.SetActive(true);

    }

    /// <summary>
    /// Gravity stays off during the second countdown so the character holds still. StartGame turns
    /// it back on.
    /// </summary>
    void AwakeCthulghuInvoke() {
        CheckGear();
        normalRenderer.enabled = true;
        transform.GetComponent<Rigidbody>().useGravity = false;
		if (UseInitialCount == false) {
			Invoke ("StartGame", 0f);
		} else {
        Invoke("StartGame",2f);
		}
    }

    /// <summary>
    /// Last step of the start-up chain: gravity on, pause lifted, joystick enabled, tutorial shown.
    /// </summary>
    void StartGame() {
        transform.GetComponent<Rigidbody>().useGravity = true;
        LevelData.game_pause = false;
        joystick.enabled = true;
        level.ShowTutorial();
    }

    /// <summary>
    /// Freezes the body and shows the transformation child. Setting mode before life = 200 keeps
    /// the setter from capping at 100 or reverting. FixedUpdate skips controls in this mode until
    /// OnEndTransformationAnimation switches to horror.
    /// </summary>
    private void SetSuperCthulhuData()
    {
        this.rigidbody.useGravity = false;
        this.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        falling = true;
        jumpCount = 0;
        previousY = 1000;
        normal.gameObject.SetActive(false);
        transformation.gameObject.SetActive(true);
        horror.gameObject.SetActive(false);
        mode = MODE_TRANSFORMATION;
        life = 200;
        Audio.GetInstance().audioManager.Play("sfx_bigtransformIN", cthulhu);
        gui.spit.SetActive(true);
        this.rigidbody.mass = 1000;
        power = 5;
        magnet.offsetPosition = new Vector3(0.5f, 3.5f, 0f);
    }

    /// <summary>
    /// From normal it enters the transformation stage. From horror or transformation it reverts to
    /// normal. The boost-message height follows the form's size: 3 for large, 1 for small.
    /// </summary>
    public void ToggleMode() {
        Vector3 pos = boostMessages.transform.localPosition;
        if (mode == MODE_NORMAL) {
            SetSuperCthulhuData();
            pos.y = 3;
            currentStep = horrorStep;
            if (LevelData.levelID == 1) {
                Invoke("ShowMonsterTutorial", 2f);
            }
        } else {
            // The field is cleared directly, so the animator's readyToSpit bool is not updated by
            // this line.
            _readyToSpit  = false;
            pos.y = 1;
            currentStep = normalStep;
            this.rigidbody.useGravity = true;
            this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation;
            normal.gameObject.SetActive(true);
            transformation.gameObject.SetActive(false);
            horror.gameObject.SetActive(false);
            cthulhuAnim = normal.GetComponent<Animator>();
            cthulhuAnim.logWarnings = false;
            // The mode is set before life = 100 so the life setter does not call ToggleMode again.
            mode = MODE_NORMAL;
            life = 100;
            this.rigidbody.mass = 500;
            power = 1;
            SetGroundDistance(normal);

            if (gui.spit != null) {
                gui.spit.SetActive(false);
            }
            gui.hit.SetActive(true);
            gui.jump.SetActive(true);
            gui.bigSpit.SetActive(false);
            magnet.offsetPosition = new Vector3(0.5f, 1f, 0f);

            Audio.GetInstance().audioManager.Play("sfx_transformdown1_BACKTO_LITTLE_CTHULHU", cthulhu);
        }
        audio.clip = currentStep;
        boostMessages.transform.localPosition = pos;
    }



    /// <summary>
    /// While a tentacle punch runs, this resets the press counter and returns, leaving the previous
    /// directions in place. With JSK_Direction (12, -20) and a limit of 5, x becomes 1 and z
    /// becomes 0, since -20 is not below -30.
    /// </summary>
    private void UpdateAxisDirection() {

        if (joystick.JSK_TouchForce > joystickForceLimit) {

            if (tentaclePunch) {
				internalTentacleCount = 0;
                return;
            }

            // The footstep clip loops only while grounded. In the air the loop flag is cleared so
            // the clip finishes and stops.
            if (!audio.isPlaying && cthulhuAnim.GetBool("isGrounded") == true) {
                audio.Play();
                audio.loop = true;
            } else {
                audio.loop = false;
            }

            currentJoystickDistance = Vector2.Distance(joystick.JSK_DefaultPosition, joystick.JSK_CurrentPosition);
            if (joystick.JSK_Direction.x > joystickTouchLimit) {
                xDirection = 1;
            } else if (joystick.JSK_Direction.x < -joystickTouchLimit) {
                xDirection = -1;
            } else {
                xDirection = 0;
            }

            if (joystick.JSK_Direction.y > joystickTouchLimit) {
                zDirection = 1;
            } else if (joystick.JSK_Direction.y < -30) {
                zDirection = -1;
            } else {
                zDirection = 0;
            }

        } else {
            xDirection = zDirection = 0;

            if (audio.isPlaying) {
                audio.Stop();
            }
        }
    }

    /// <summary>
    /// Desktop keys: A punches on press, S jumps on release, D starts a tentacle on release.
    /// </summary>
    void UpdateKeyboardHack() {
        if (Input.GetKeyDown(KeyCode.A)) {
            OnPunch();
        }

        if (Input.GetKeyUp(KeyCode.S)) {
            OnJump();
        }

        if (Input.GetKeyUp(KeyCode.D)) {
            OnTentacle();
        }
    }

    bool doUppercut = false;

    /// <summary>
    /// When paused, only the animator speed is zeroed. In transformation mode only the magnet
    /// updates, so no input, ground check or force is applied.
    /// </summary>
    void FixedUpdate()
    {

        if (LevelData.game_pause)
        {
            if (cthulhuAnim != null)
            {
                cthulhuAnim.SetFloat("animSpeed", 0);
            }
            return;
        }

        magnet.FixedUpdateMagnet();

        if (mode != MODE_TRANSFORMATION)
        {

            UpdateKeyboardHack();

            UpdateAxisDirection();

            if (cthulhuAnim.GetCurrentAnimatorStateInfo(0).IsName("stand"))
            {
                if (damage == true)
                {
                    OnEndDamage();
                }
            }

            Vector3 v3 = cthulhu.rigidbody.velocity;

            // Within this block only the horror grace window applies. Right after the horror form
            // appears, falling is forced for 0.05 s.
            if (mode == MODE_TRANSFORMATION || (mode == MODE_HORROR && Time.time < horrorModeStartingTime + 0.05f)) {
                falling = true;
            } else {
                // Falling uses low drag (0.5). Landing resets jumpCount, sets drag to 10 and plays
                // the landing sound for the form. Each IsGrounded call casts its rays again and
                // rewrites the animator bool.
                if (!IsGrounded() && v3.y < 0) {
                    falling = true;
                    rigidbody.drag = 0.5f;
                } else if ((IsGrounded() && falling) || (IsGrounded() && jumpCount >= 2 && rigidbody.drag != 10)) {
                    falling = false;
                    jumpCount = 0;
                    rigidbody.drag = 10;

                    if (mode == MODE_NORMAL) {
                        Audio.GetInstance().audioManager.Play("sfx_littleland", transform);
                    } else {
                        Audio.GetInstance().audioManager.Play("sfx_bigland", transform);
                    }
                }
            }

            //CONTROLS
            if (xDirection != 0 || zDirection != 0) {
                // Facing and run animation only change when no punch is pending and no tentacle
                // punch runs.
                if (finishPunch && !tentaclePunch) {
                    if (xDirection != 0) {
                        cthulhu.localScale = new Vector3(xDirection, 1f, 1f);

                        // The message object is a child of this transform, whose x scale is set to
                        // -1 when facing left. Giving the child the same sign makes the net scale
                        // positive, so its text is not mirrored. The level-up message gets the
                        // same treatment below.
                        Vector3 bmScale = boostMessages.transform.localScale;
                        if (xDirection == -1) {
                            if (bmScale.x > 0) {
                                bmScale.x *= -1;
                                boostMessages.transform.localScale = bmScale;
                            }
                        } else {
                            if (bmScale.x < 0) {
                                bmScale.x *= -1;
                                boostMessages.transform.localScale = bmScale;
                            }
                        }

                        levelUpMsn.transform.localScale = new Vector3(xDirection, 1f, 1f);
                    }
                    animSpeed = 1f;
                } else {
                    animSpeed = 0f;
                }
            } else {
                animSpeed = 0f;
            }

            Vector3 newDirection = Vector3.zero;
            // Half the rigidbody mass: 250 in normal mode, 500 in the super forms.
            float mass = cthulhu.rigidbody.mass * 0.5f;
            float drag = cthulhu.rigidbody.drag;

            // The impulse is 40 × half mass, ×1.2 when jumpCount is 2, ×1.5 with superJump, plus
            // 1000 × stat_jump. For example, a normal-form second jump with stat_jump 1 gives 40 ×
            // 1.2 × 250 + 1000 = 13000.
            if (jump) {
                jump = false;
                rigidbody.drag = 0.5f;

                float jumpMultiplier = 40;
                if (jumpCount == 2) {
                    jumpMultiplier = jumpMultiplier * 1.2f;
                }

                if (superJump) {
                    jumpMultiplier = jumpMultiplier * 1.5f;
                }

                float jumpStrenght = jumpMultiplier * mass;
                jumpStrenght += 1000 * GameData.instance.stat_jump;

                newDirection.y = jumpStrenght;
            } else {
                // Without a jump, a downward impulse of gravity.y × 40 is added every step, 1.5
                // times stronger in horror. With the default gravity of -9.81 that is -392.4, or
                // -588.6 in horror.
                newDirection.y = Physics.gravity.y * 40;

                if (mode == MODE_HORROR) {
                    newDirection.y = newDirection.y * 1.5f;
                }
            }

            // An uppercut replaces the vertical impulse with a small upward 4 for one step.
            if (doUppercut) {
                doUppercut = false;

                newDirection.y = 4;
            }

            if (animSpeed > 0f) {
                // Force = direction × stick fraction × half mass × drag. With drag 10, a fraction
                // of 0.5 and normal mass this is 1250. Mathf.Sign(0) is 1, so pressing left from
                // rest also counts as a reversal and uses drag 10.
                float jsD = currentJoystickDistance / maxJoystickDistance;

                float driftDrag = cthulhu.rigidbody.drag;

                if (Mathf.Sign(v3.x) != Mathf.Sign(xDirection)) {
                    driftDrag = 10f;
                }

                if (Mathf.Abs(v3.x) < speedX) {
                    newDirection.x = xDirection * jsD * mass * driftDrag;
                }

                if (Mathf.Abs(v3.z) < speedZ) {
                    newDirection.z = zDirection * jsD * mass * driftDrag;
                }
            }

            // All axes go in one impulse per physics step.
            cthulhu.rigidbody.AddForce(newDirection, ForceMode.Impulse);

            yDirection = cthulhu.rigidbody.velocity.y;
            cthulhuAnim.SetFloat("animSpeed", animSpeed);
            cthulhuAnim.SetInteger("zDirection", zDirection);
            cthulhuAnim.SetFloat("yDirection", yDirection);
        }
    }

    /// <summary>
    /// Shows the form tutorial only the first time for slot 2 of this level. Afterwards it just
    /// loads the lines into the tutorial.
    /// </summary>
    void ShowMonsterTutorial() {
        string[] monsterTuto = { "Ia! Ia! Now that's the tentacled hammer of cosmic evil I remember!",
                                 "The more CHAOS STARS you collect, the more POWERFUL and UNSPEAKABLE you'll become.",
                                 "In other words, deal as much damage and destruction as you can!",
                                 "*sigh* Some gods have all the luck."};
        if (GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.levelID, 2) == false) {
            tutorial.ShowMultiTextTutorial(monsterTuto, 2,null);
        } else {
            tutorial.textArray = monsterTuto;
        }
    }

    public void OnJumpStartAnimation() {
        jump = true;
        animJump = false;
    }

    /// <summary>
    /// Ignored while paused or holding a swallowed enemy, and silently ignored once jumpLimit jumps
    /// are used.
    /// </summary>
    void OnJump() {
        if (LevelData.game_pause || readyToSpit) {
            return;
        }

        if (jumpCount < jumpLimit) {
            jumpCount++;
            animJump = true;
            Audio.GetInstance().audioManager.Play("sfx_littlejump", cthulhu);
        }
    }

    void OnInvokeJump() {
        cthulhuAnim.SetBool("jump", true);
    }

    /// <summary>
    /// Blocks turning for 0.18 s. A repeat press cancels the pending timer so the window restarts.
    /// The animator bool is set directly, bypassing the attack property.
    /// </summary>
    void OnPunch() {
        if (LevelData.game_pause) {
            return;
        }

        finishPunch = false;
        cthulhuAnim.SetBool("attack", true);
        CancelInvoke("InvokeFinishPunch");
        Invoke("InvokeFinishPunch", 0.18f);
    }

    /// <summary>
    /// Only acts in horror mode, when not paused, not spitting and not already in a tentacle punch.
    /// Cancelling WaitToFinish keeps the combo count from being reset mid-chain.
    /// </summary>
    void OnTentacle() {
        if (LevelData.game_pause || readyToSpit) {
            return;
        }

        if (cthulhuAnim.GetBool("tentaclePunch")) {
            return;
        }

        if (mode != MODE_HORROR) {
            return;
        }

        CancelInvoke("WaitToFinish");
        Audio.GetInstance().audioManager.Play("sfx_punchair", transform);

        // Presses within 0.2 s of the last one raise the count, up to 5. A slower press restarts
        // it at 1. For example, presses at 0.0, 0.15 and 0.3 s give 1, 2 and 3, and one at 0.6 s
        // gives 1. At 5 the block is skipped until the count is reset elsewhere.
        if (internalTentacleCount < 5) {
            if (lastTentacleAttack + 0.2f > Time.time) {
                internalTentacleCount++;
                if (internalTentacleCount > 5) {
                    internalTentacleCount = 5;
                }
            } else {
                internalTentacleCount = 1;
            }
        }
        lastTentacleAttack = Time.time;

        tentaclePunch = true;
    }

    void InvokeFinishPunch() {
        finishPunch = true;
    }

    bool isRespawning = false;
    float respawnCount = 0;
    int stepID;

    /// <summary>
    /// Does nothing while paused. Enemy and CubeBomb colliders are each listed once as targets in
    /// reach. Bullets push the character 5000 × the bullet's x scale sideways and then apply their
    /// damage.
    /// </summary>
    public void OnTriggerEnterFather(Collider collision) {
        if (LevelData.game_pause) {
            return;
        }

        if (unStoppable) {
            doUnStoppable(collision);
        } else if (freezeEnemy) {
            doFreezeCollisions(collision);
        }

        if (collision.gameObject.CompareTag("Enemy")) {
            if(!enemiesOnCollision.Contains(collision.transform)){
                enemiesOnCollision.Add(collision.transform);
            }
        }
        if (collision.gameObject.CompareTag("CubeBomb")) {
            if(!enemiesOnCollision.Contains(collision.transform)){
                enemiesOnCollision.Add(collision.transform);
            }
        }
        if (collision.gameObject.CompareTag("EnemyBullet"))
        {
            rigidbody.AddForce(new Vector3(collision.transform.localScale.x * 5000, 0), ForceMode.Impulse);
            damage = true;

            if (collision.GetComponent<GenericProyectil>() != null) {
                int cat = collision.GetComponent<GenericProyectil>().damage;
                TakeDamage(cat);

                if (life <= 0) {
                    Invoke("EnemyDownSound", 1);
                }
            }
        }

        if (collision.gameObject.CompareTag("BossBullet")) {
            rigidbody.AddForce(new Vector3(collision.transform.localScale.x * 5000, 0), ForceMode.Impulse);
            damage = true;

            if (collision.GetComponent<GenericProyectil>() != null) {
                int cat = collision.GetComponent<GenericProyectil>().damage;
                TakeDamage(cat);
            }
        }

        if (collision.gameObject.CompareTag("Punch")) {
            damage = true;
            if (collision.GetComponent<Damage>() != null) {
                int cat = collision.GetComponent<Damage>().damage;
                TakeDamage(cat);
                if (collision.gameObject.layer == LayerMask.NameToLayer("ElderGuard")) {
                    if (life <= 0) {
                        Invoke("EnemyDownSound", 1);
                    }
                } else {
                    if (collision.gameObject.layer == LayerMask.NameToLayer("Migo")) {
                        if(life <= 0) {
                            Invoke("MigoSound", 1);
                        }
                    }
                }
            }
        }
    }

    void MigoSound() {
        Audio.GetInstance().audioManager.Play("sfx_migosnap2");
    }

    void EnemyDownSound() {
        Audio.GetInstance().audioManager.Play("sfx_eldertaunt_enemydown");
    }

    /// <summary>
    /// Deals 5000 to the first matching component, in the order listed, and returns after one hit.
    /// Colliders with none of these components are left alone.
    /// </summary>
    void doUnStoppable(Collider collision) {
        Transform t = collision.transform;
        Shoglet f = t.GetComponent<Shoglet>();
        if (f != null) {
            f.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        f = null;

        BridgeBox a = t.GetComponent<BridgeBox>();
        if (a != null) {
            a.HitMe(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        a = null;

        DestroyableBox b = t.GetComponent<DestroyableBox>();
        if (b != null) {
            b.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        b = null;

        CubeBomb c = t.GetComponent<CubeBomb>();
        if (c != null) {
            c.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        c = null;

        BaseEnemy d = t.GetComponent<BaseEnemy>();
        if (d != null) {
            d.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        d = null;

        FlyingEnemy e = t.GetComponent<FlyingEnemy>();
        if (e != null) {
            e.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        e = null;

        BossHouse g = t.GetComponent<BossHouse>();
        if (g != null) {
            g.ReceiveDamage(5000);
            Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
            return;
        }
        g = null;
    }

    /// <summary>
    /// Adds a Freeze component to a touched BaseEnemy only if it has none, so repeated contact does
    /// not stack freezes.
    /// </summary>
    void doFreezeCollisions(Collider collision) {
        Transform t = collision.transform;
        BaseEnemy d = t.GetComponent<BaseEnemy>();
        if (d != null) {
            Freeze freeze = d.GetComponent<Freeze>();
            if (freeze == null) {
                freeze = d.gameObject.AddComponent<Freeze>();
                freeze.initialize(d);
            }
            return;
        }
        d = null;
    }

    /// <summary>
    /// Ignored while respawning. Incoming damage is reduced by 2 × stat_health, so 30 with
    /// stat_health 5 removes 20. The floating number shows the life left after the hit.
    /// </summary>
    public void TakeDamage(float pdamage)
    {
        if (isRespawning)
            return;


        int damage = (int)pdamage - 2 * GameData.instance.stat_health;
        life -= damage;

        Number n = LevelData.level.NumberPool.GetNext().GetComponent<Number>();
        n.transform.parent = transform.parent;
        n.transform.position = transform.position;
        n.myColor = Color.red;
        n.ShowNumber(life);
    }

    /// <summary>
    /// Removes a departing Enemy or CubeBomb from the targets in reach. Entries that are never
    /// removed this way are dropped in OnHitPunch or OnUpperCut once they read as null.
    /// </summary>
    public void OnTriggerExitFather(Collider collision)
    {
        if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "CubeBomb")
        {
            if (enemiesOnCollision.Contains(collision.transform))
            {
                enemiesOnCollision.Remove(collision.transform);
            }
        }
    }

    /// <summary>
    /// Moves to the closest child of "SpawnPoints" within 1000 units. If none is closer, it moves
    /// to the world origin. The swallowed-enemy shard is destroyed.
    /// </summary>
    void OnEndFall()
    {
        float dist = 1000;
        Vector3 targetVector = Vector3.zero;
        Transform target = GameObject.Find("SpawnPoints").transform;
        foreach (Transform child in target)
        {
            float newDist = Vector3.Distance(child.position,cthulhu.position);
            if (newDist < dist)
            {
                targetVector = child.position;
                dist = newDist;
            }
        }

        if (shard != null) {
            shard.DestroyShard();
        }

        base.transform.position = targetVector;
        // Play resumes before the life change, so the setter clamps it and a fall to 0 kills.
        LevelData.game_pause = false;
        // Horror falls cost the form, since the revert sets life to 100. A normal-form fall costs
        // 50 life.
        if (mode == MODE_HORROR) {
            ToggleMode();
        } else {
            life -= 50;
            normal.gameObject.SetActive(true);
        }

        GameObject explosionEffect = GameComponents.effects.getEffect(Effects.Types.RANDOM_EXPLOSION);
        // The explosion is placed slightly nearer the camera on z so it draws in front.
        targetVector.z -= 0.1f;
        explosionEffect.transform.position = targetVector;
        explosionEffect.transform.parent = transform.parent;
        explosionEffect.SetActive(true);
        rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation;

        Audio.GetInstance().audioManager.Play("sfx_REVIVE_1UP_CONSUMED", cthulhu);
    }

    void OnCollisionEnter(Collision collision)
    {
        OnCollisionEnterFather(collision);
    }

    bool missionAcomplished;
    int horrorinclayCount;

    /// <summary>
    /// Touching "bottomWall" hides both forms, freezes and pauses, then respawns through OnEndFall
    /// after 2 s. Returning here skips all other checks for this contact.
    /// </summary>
    public void OnCollisionEnterFather(Collision collision)
    {
        if (collision.gameObject.name == "bottomWall")
        {
            normal.gameObject.SetActive(false);
            horror.gameObject.SetActive(false);
            GameObject explosionEffect = GameComponents.effects.getEffect(Effects.Types.RANDOM_EXPLOSION);
            explosionEffect.transform.position = transform.position;
            explosionEffect.transform.parent = transform.parent;
            explosionEffect.SetActive(true);
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            Invoke("OnEndFall", 2f);
            LevelData.game_pause = true;
            return;
        }

        // Pickups on the stars layer: a Keyhole tries to spend a silver key, and a Trophy is
        // recorded, shown with an effect and destroyed.
        if (collision.gameObject.layer == LayerMask.NameToLayer("stars")) {
            if (collision.transform.tag == "Keyhole") {
                CheckForBonus(collision.transform);
            }

            if (collision.transform.tag == "Trophy") {
                inventoryApplier.SetTrophyInfo(collision.transform.name);
                GameObject effect = GameComponents.effects.getEffect(Effects.Types.CFX2_PickupDiamond);
                effect.transform.parent = collision.transform.parent;
                effect.transform.position = collision.transform.position;
                effect.SetActive(true);
                if(collision.transform.name != "silver_key" && collision.transform.name != "horror_in_clay" && collision.transform.name != "migoKeystone"){
                    Audio.GetInstance().audioManager.Play("sfx_COLLECT_ITEM");
                }
                else{
                    Audio.GetInstance().audioManager.Play("sfx_COLLECT_ITEM");
                }

                if (collision.transform.name == "migoKeystone") {
                    // The keystone slot index is levelID - 1, so level 1 uses slot 0.
                    GameData.instance.UpdateKeyStone(LevelData.level.levelID - 1);
                    gui.SetMigoKeyStoneAmount(2);
                }
				
				if(collision.transform.name == "horror_in_clay" || collision.transform.name == "migoKeystone" || collision.transform.name == "silver_key") {
					boostMessages.ShowMessage("add_"+collision.transform.name);
				}
                Destroy(collision.gameObject);
            }
        }

        // A big Star is worth 5 × chaosStarMultiplier, and a StarLittle is worth 1 with no
        // multiplier. Both raise the run count and the saved total.
        if (collision.gameObject.tag == "Star" || collision.gameObject.tag == "StarLittle")
        {
            if (collision.gameObject.tag == "Star")
            {
                stars += 5 * chaosStarMultiplier;
                GameData.instance.chaosStars += 5 * chaosStarMultiplier;
                Audio.GetInstance().audioManager.Play("sfx_chaosstarbig", cthulhu);
            }
            else
            {
                stars += 1;
                GameData.instance.chaosStars++;
                Audio.GetInstance().audioManager.Play("sfx_chaosstarsmall", cthulhu);
            }
            gui.stars.text = GameData.instance.chaosStars.ToString();
            gui.SetStars(stars);
            collision.gameObject.SetActive(false);

            // The progress bar updates only while stars are at or below the goal, so its fraction
            // never exceeds 1.
            if (stars <= level.starAmount)
            {
                gui.UpdateLevelAmount((float)stars / level.starAmount);
            }

            if (stars >= level.starAmount) {

                // missionAcomplished makes the exit open and the goal banner show only once per
                // run.
                if (missionAcomplished == false)
                {
                    exit.ActivateExit();

                    if (endStep != null)
                    {
                        endStep.GetComponent<BoxCollider>().enabled = false;
                    }
                    gui.goalFinish.SetActive(true);
                    missionAcomplished = true;
                    Audio.GetInstance().audioManager.Play("sfx_TAP_SHOP_ITEM_TOOLTIP");
                }

            }

            GameObject effect = GameComponents.effects.getEffect(Effects.Types.CFX2_PickupStar);
            if (effect != null)
            {
                effect.transform.parent = collision.transform.parent;
                effect.transform.position = collision.transform.position;
                effect.SetActive(true);
            }

        }

        // Touching "Exit" pauses, shows the win screen after 0.5 s, and swaps the current form's
        // sprite for the matching teleport visual.
        if (collision.gameObject.name == "Exit") {
            LevelData.game_pause = true;

            Invoke("YouWinScreen", 0.5f);
            Audio.GetInstance().audioManager.Play("sfx_teleport_enter");
			if (LevelData.CthuluInstance.mode == MODE_NORMAL) {
                LevelData.CthuluInstance.teleport.Find("Horror").gameObject.SetActive(false);
                LevelData.CthuluInstance.teleport.Find("Normal").gameObject.SetActive(true);
			 	LevelData.CthuluInstance.normal.gameObject.SetActive(false);
			} else {
                LevelData.CthuluInstance.teleport.Find("Normal").gameObject.SetActive(false);
                LevelData.CthuluInstance.teleport.Find("Horror").gameObject.SetActive(true);
			 	LevelData.CthuluInstance.horror.gameObject.SetActive(false);
			}

            if (base.transform.Find("PotionEffect") != null) {
                Destroy(base.transform.Find("PotionEffect").gameObject);
            }
			LevelData.CthuluInstance.teleport.gameObject.SetActive(true);
        }
        if (collision.gameObject.tag == "Steppable") { 
			// The Steppable tag assumes a DestroyableBox component, and GetComponent returns null
			// without one.
			collision.transform.GetComponent<DestroyableBox>().OnExplode();
		}

        // During transformation, touching an Enemy-tagged object on the building layer deals 10 to
        // its DestroyableBox.
        if (mode == MODE_TRANSFORMATION && collision.gameObject.tag == "Enemy" && collision.gameObject.layer == LayerMask.NameToLayer("building"))
        {
            DestroyableBox dest = collision.transform.GetComponent<DestroyableBox>();
            if (dest != null)
            {
                dest.ReceiveDamage(10);
            }
        }
    }

    void YouWinScreen() {
        gui.SetWin(stars);
        GameData.instance.SaveProgress();
    }

    /// <summary>
    /// Spends one silver key to open the bonus. Without a key, the hint uses tutorial slot levelID
    /// × 100 (level 3 uses 300). It is shown as a tutorial the first time and through ShowNyan
    /// afterwards.
    /// </summary>
    void CheckForBonus(Transform key) {
        int count = GameData.instance.silverKey;
        if (count > 0) {
            GameData.instance.silverKey--;
            key.GetComponent<Keyhole>().PutKeyInHole();
            gui.SetSilverKeyAmount(GameData.instance.silverKey);

            GameData.instance.UpdateBonus(LevelData.level.levelID - 1);
            ShowBonus();
        } else {
            int tutorialNumber = LevelData.level.levelID * 100;
            string[] text1 = { "You need a Silver Key to open the portal."};
            if(GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.level.levelID,tutorialNumber) == false)
            {
                LevelData.level.tutorial.ShowMultiTextTutorial(text1, tutorialNumber, null);
                LevelData.level.tutorial.gameObject.SetActive(true);
            }
            else
            {
                LevelData.level.tutorial.textArray = new string[]{"You need a Silver Key to open the portal."};
                gui.ShowNyan();
            }

        }
    }

    void ShowBonus() {
        gui.bonus.ShowBonus();
        // The bonus banner gets 1.5 s before the bonus level loads.
        Invoke("LoadBonusInvoke", 1.5f);
    }

    void LoadBonusInvoke() {
        Bonus.LoadBonus();
    }

    /// <summary>
    /// Stars collected in this run, compared with level.starAmount for the goal.
    /// chaosStarMultiplier scales big stars and AddStars amounts.
    /// </summary>
    public int stars = 0;
    public int chaosStarMultiplier = 1;
    /// <summary>
    /// Adds amount × chaosStarMultiplier to the run and saved totals and plays the pickup effect at
    /// the character, not at a pickup.
    /// </summary>
    public void AddStars(int amount) {
        stars += amount * chaosStarMultiplier;
        GameData.instance.chaosStars += amount * chaosStarMultiplier;
        gui.stars.text = GameData.instance.chaosStars.ToString();
        gui.SetStars(stars);

        if (stars <= level.starAmount) {
            gui.UpdateLevelAmount((float)stars / level.starAmount);
        }

        // Unlike star pickups, this runs each time the goal is met or exceeded.
        if (stars >= level.starAmount) {
            exit.ActivateExit();
            if (endStep != null) {
                endStep.GetComponent<BoxCollider>().enabled = false;
            }
            gui.goalFinish.SetActive(true);
        }

        GameObject effect = GameComponents.effects.getEffect(Effects.Types.CFX2_PickupStar);
        if (effect != null) {
            effect.transform.parent = cthulhu.parent;
            effect.transform.position = cthulhu.position;
            effect.SetActive(true);
        }
    }

    public Transform consumedEnemy;

    public GameObject spit;
    float lastTentacleAttack;
    int internalTentacleCount = 0;

    public AudioClip normalStep;
    public AudioClip horrorStep;
    AudioClip currentStep;


    /// <summary>
    /// Clears attack only after the 0.18 s punch window from OnPunch has passed, so a quick repeat
    /// press keeps the attack animation going.
    /// </summary>
    public void OnEndPunch()
    {
        if(finishPunch)
        {
            cthulhuAnim.SetBool("attack", false);
        }
    }

    public void OnEndPunchAnimation() {
        cthulhuAnim.SetBool("attack", false);
    }

    /// <summary>
    /// Animation callback for the moment a punch or tentacle strike lands. It plays the swing
    /// sound, then damages every live target in reach.
    /// </summary>
    public void OnHitPunch()
    {
		if (tentaclePunch == true)
		{
            // Strikes before the fifth use the normal sound and the fifth the finishing reverb.
            // The monocle hat picks one of two power-up sounds at 50% each.
            if (tentacleCount < 5)
            {
                string sound = "sfx_tentaclefinish1";
                if (LevelData.level.gearEffect.equippedHat == "monocle")
                {
                    if (UnityEngine.Random.Range(0, 100) < 50)
                    {
                        sound = "sfx_tentacle_withpowerup";
                    }
                    else
                    {
                        sound = "sfx_tentacle_withpowerup2";
                    }
                }
                Audio.GetInstance().audioManager.Play(sound, cthulhu);
            }
			else {
				Audio.GetInstance().audioManager.Play("sfx_tentaclefinish1reverb",cthulhu);
			}
		}
		else {
			Audio.GetInstance().audioManager.Play("sfx_punchair",transform);
		}
        // Dead entries are gathered first and removed after the loop, because removing from a List
        // while a foreach is enumerating it throws.
        if (enemiesOnCollision.Count > 0)
        {
            List<Transform> toClear = new List<Transform>();
            string punchsfxToPlay = string.Empty;

            foreach (Transform enemy in enemiesOnCollision)
            {
                if (enemy != null)
                {
                    // Tentacle strikes skip EnemyConsumable targets.
                    if (tentaclePunch && enemy.GetComponent<EnemyConsumable>() != null) {
                        continue;
                    }
                    Vector3 pos = enemy.position;
                    
					BaseEnemy e =  enemy.GetComponent<BaseEnemy>();
					
					if(e != null)
                    {
                        pos += e.centerOffset;
                    }
					
					
                    hitStars.GetNext(new Vector3(pos.x, pos.y, pos.z - 1));
                    // Multiplier: one roll of punchDamageMultiplier, plus half of a second roll on
                    // a fifth strike with IncreaseTentacleStrengh, plus 5 × stat_punch for a plain
                    // punch (tentacleCount 0) or 5 × stat_tentacle otherwise. In horror, with no
                    // crit, DamageMultiplier 1 and stat_punch 2, a punch deals (1 + 10) × 5 = 55.
                    float calculatedPunchDamageMultiplier = punchDamageMultiplier;
                    if (tentacleCount == 5 && IncreaseTentacleStrengh == true)
                    {
                        calculatedPunchDamageMultiplier = calculatedPunchDamageMultiplier + (punchDamageMultiplier * 0.5f);

                    }
                    if (tentacleCount == 0)
                    {
                        calculatedPunchDamageMultiplier = calculatedPunchDamageMultiplier + (5 * GameData.instance.stat_punch);
                    }
                    else
                    {
                        calculatedPunchDamageMultiplier = calculatedPunchDamageMultiplier + (5 * GameData.instance.stat_tentacle);
                    }
                    
                    // Each component type is checked separately, so an object carrying several of
                    // them takes a hit through each. Shoglet and BridgeBox hits play their sound
                    // at once, while the later types share one sound after the loop.
                    if (enemy.GetComponent<Shoglet>() != null) {
                        enemy.GetComponent<Shoglet>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                       Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
                    }

                    if (enemy.GetComponent<BridgeBox>() != null) {
                        enemy.GetComponent<BridgeBox>().HitMe(power * calculatedPunchDamageMultiplier);
                        Audio.GetInstance().audioManager.Play(punchFX[UnityEngine.Random.Range(0,punchFX.Length)],cthulhu);
                    }

                    if (enemy.GetComponent<Zeppelin>() != null) {
                        enemy.GetComponent<Zeppelin>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                    }
                    if (enemy.GetComponent<Ballon>() != null) {
                        enemy.GetComponent<Ballon>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                    }

                    // CubeBomb only takes raw power, and only in horror. In the normal form the
                    // strike plays a clink and shows the hint from tutorial slot 100.
                    if (enemy.GetComponent<CubeBomb>() != null) {
                        if (mode == MODE_HORROR) {
                            enemy.GetComponent<CubeBomb>().ReceiveDamage(power);
                        } else {
                            Audio.GetInstance().audioManager.Play("sfx_litte_tokl_hit");
                            string[] tokHintLines = { "Easy there, sir. You'll need to be quite a bit BIGGER to break through SOLID YUGGOTHIAN TOK'L.",
                                          "Might I suggest you locate an UNSPEAKABLE HEART? That should do the trick." };
                            if(GameData.instance.GetTutorialStateByLevelAndPosition(LevelData.level.levelID,100) == false)
                            {
                                tutorial.ShowMultiTextTutorial(tokHintLines, 100, null);
                            }
                            else
                            {
                                tutorial.textArray = tokHintLines;
                                gui.ShowNyan();
                            }
                        }
                    }

                    if (enemy.GetComponent<BaseEnemy>() != null)
                    {
                        ApplyShardEffect(enemy);
                        enemy.GetComponent<BaseEnemy>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                        punchsfxToPlay = punchFX[UnityEngine.Random.Range(0,punchFX.Length)];
                    }

                    if (enemy.GetComponent<FlyingEnemy>() != null)
                    {
                        ApplyShardEffect(enemy);
                        enemy.GetComponent<FlyingEnemy>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                        punchsfxToPlay = punchFX[UnityEngine.Random.Range(0, punchFX.Length)];
                    }

                    if (enemy.GetComponent<DestroyableBox>() != null)
                    {
                        enemy.GetComponent<DestroyableBox>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                        punchsfxToPlay = punchFX[UnityEngine.Random.Range(0, punchFX.Length)];
                    }

                    if (enemy.GetComponent<PropaneTank>() != null) {
                        enemy.GetComponent<PropaneTank>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                        punchsfxToPlay = punchFX[UnityEngine.Random.Range(0, punchFX.Length)];
                    }

                    if (enemy.GetComponent<BossHouse>() != null)
                    {
                        hitStars.GetNext(base.transform.position);
                        enemy.GetComponent<BossHouse>().ReceiveDamage(power * calculatedPunchDamageMultiplier);
                        punchsfxToPlay = punchFX[UnityEngine.Random.Range(0, punchFX.Length)];
                    }
                }
                else
                {
                    toClear.Add(enemy);
                }
            }


            if (punchsfxToPlay != string.Empty)
            {
                Audio.GetInstance().audioManager.Play(punchsfxToPlay,cthulhu);
            }
            
            foreach (Transform trans in toClear)
            {
                enemiesOnCollision.Remove(trans);
            }
            toClear = null;
        }
    }

    /// <summary>
    /// Completes the switch to horror: gravity back on, horror animator active, power 5, ground
    /// probe refitted, and the falling grace window started.
    /// </summary>
    public void OnEndTransformationAnimation()
    {
        this.rigidbody.useGravity = true;
        this.rigidbody.constraints = RigidbodyConstraints.None | RigidbodyConstraints.FreezeRotation;
        normal.gameObject.SetActive(false);
        transformation.gameObject.SetActive(false);
        horror.gameObject.SetActive(true);
        cthulhuAnim = horror.GetComponent<Animator>();
        mode = MODE_HORROR;
        power = 5;
        cthulhuAnim.logWarnings = false;
        falling = true;
        horrorModeStartingTime = Time.time;
        SetGroundDistance(horror);
    }

    public void OnRestoreGravity() {
        cthulhu.rigidbody.useGravity = true;
    }

    public Transform teleport;

    /// <summary>
    /// Flags an upward nudge for the next FixedUpdate. If anything is in reach, it plays one of
    /// four hit sounds and deals 100 to Shoglet targets only.
    /// </summary>
    public void OnUpperCut()
    {
        doUppercut = true;
        if (enemiesOnCollision.Count > 0)
        {
            string[] punchs = { "punch5", "punch6", "punch7", "punch8" };
            Audio.GetInstance().audioManager.Play(punchs[UnityEngine.Random.Range(0,punchs.Length)], transform);
            List<Transform> toClear = new List<Transform>();
            foreach (Transform enemy in enemiesOnCollision)
            {
                if (enemy != null)
                {

                    Vector3 pos = enemy.position;
                    hitStars.GetNext(new Vector3(pos.x, pos.y, pos.z - 1));
                    if (enemy.GetComponent<Shoglet>() != null)
                    {
                        enemy.GetComponent<Shoglet>().ReceiveDamage(100);   
                    }
                }
                else
                {
                    toClear.Add(enemy);
                }
            }

            foreach (Transform trans in toClear)
            {
                enemiesOnCollision.Remove(trans);
            }
            toClear = null;
        }
    }

    public void OnUpperCutEnd()
    {
        doUppercut = false;
    }

    /// <summary>
    /// Removes step from the jump count, floored at 0, so a second jump is allowed again.
    /// </summary>
    public void OnEndJump(int step)
    {
        jumpCount -= step;
        if (jumpCount < 0)
        {
            jumpCount = 0;
        }
    }

    public void OnEndDamage()
    {
        damage = false;
    }

    public void OnHorrorEndJump()
    {
        GameObject dustEffect = GameComponents.effects.getEffect(Effects.Types.CFX2_GroundRockHit_Gray);
        dustEffect.transform.position = transform.position;
        dustEffect.transform.parent = transform.parent;
        dustEffect.SetActive(true);
    }

    /// <summary>
    /// Keeps only the first caught enemy. Later catches are ignored until OnEndTentaclePunch
    /// consumes it.
    /// </summary>
    public void EnemyCatched(Transform consumedEnemy)
    {
        if (this.consumedEnemy == null)
        {
            this.consumedEnemy = consumedEnemy;
        }
        Debug.Log("this.consumedEnemy " + this.consumedEnemy);
    }

    /// <summary>
    /// With a caught enemy, destroys it, readies the spit and swaps the GUI to the big-spit button.
    /// Otherwise it advances tentacleCount, capped at 5, and ends the punch once the count reaches
    /// the number of presses. For example, 3 presses end after the third strike. At 5 the punch
    /// continues to the final strike.
    /// </summary>
    public void OnEndTentaclePunch()
    {
        Debug.Log("this.consumedEnemy 2 " + consumedEnemy);
        if (consumedEnemy != null)
        {
            
            Destroy(consumedEnemy.gameObject);
            consumedEnemy = null;
            readyToSpit = true;
            Audio.GetInstance().audioManager.Play("sfx_monsterfireball_AND_SWALLOW_FOE",this.transform.position);

            Debug.Log("TRAGA");
            gui.hit.SetActive(false);
            gui.jump.SetActive(false);
            gui.spit.SetActive(false);
            gui.bigSpit.SetActive(true);
            tentaclePunch = false;
        }
        else
        {
            tentacleCount++;
            if (tentacleCount >= 5)
            {
                tentacleCount = 5;

            }
            if (tentacleCount >= internalTentacleCount && tentacleCount != 5)
            {
                tentaclePunch = false;

            }
        }
        // Unless another tentacle press cancels it, the combo count returns to 0 half a second
        // later.
        Invoke("WaitToFinish", 0.5f);
    }

    /// <summary>
    /// Ends a full five-strike combo and resets both the strike count and the press count.
    /// </summary>
    public void OnEndFinalTentaclePunch()
    {
        tentacleCount = 0;
        tentaclePunch = false;
        internalTentacleCount = 0;
    }

    void WaitToFinish() {
        tentacleCount = 0;
    }

    /// <summary>
    /// Clones the SpitBullet child at its current position, faces it by copying this transform's
    /// scale, then restores the normal attack buttons.
    /// </summary>
    public void OnSpit()
    {
        Audio.GetInstance().audioManager.Play("sfx_SPIT_BIG");
        GameObject ball = Instantiate(spit, spit.transform.position, Quaternion.identity) as GameObject;
        ball.transform.localScale = cthulhu.localScale;
        ball.SetActive(true);
        
        readyToSpit = false;
        gui.hit.SetActive(true);
        gui.jump.SetActive(true);
        gui.spit.SetActive(true);
        gui.bigSpit.SetActive(false);
    }

    /// <summary>
    /// False for 0.18 s after a punch press. FixedUpdate does not turn or run the character during
    /// that time.
    /// </summary>
    bool finishPunch = true;
    /// <summary>
    /// The active form's animator, reassigned whenever the form changes. Setters that write to it
    /// assume it has been assigned.
    /// </summary>
    Animator cthulhuAnim;
    Animator normalAnimator;
    Animator horrorAnimator;
    Magnet magnet;


    /// <summary>
    /// Either 0 or 1, set in FixedUpdate. It gates horizontal force and drives the run animation.
    /// </summary>
    public float animSpeed;

    SpriteRenderer normalRenderer;
    SpriteRenderer horrorRenderer;

    /// <summary>
    /// Targets in reach, filled by the trigger handlers. It may hold destroyed objects until a
    /// punch or uppercut removes them.
    /// </summary>
    List<Transform> enemiesOnCollision;
	InventoryApplier inventoryApplier;
    private float _experience = 0.0f;

    /// <summary>
    /// Runs the shard's effect on a hit target only when a shard is present.
    /// </summary>
    private void ApplyShardEffect(Transform t) {
        if (shard != null) { 
            shard.PerformEffectAction(t);
        }
    }
}
