/*
 * Applies the equipped gear item's effect to the level's Cthulhu. Start caches the base speeds and
 * LookForHat finds the equipped item, then startEffects runs a second later, resetting the damage
 * multiplier and any regeneration chain before branching on the item name. Setting restart makes
 * the next Update repeat the lookup and apply effects at once. Several effects keep going by
 * scheduling their next step through a new HoldOn.
 */
using UnityEngine;

public class GearEffect : MonoBehaviour 
{

	public bool restart = false;
	public string equippedHat = string.Empty;
	// The pending step of the regeneration chain, so a restart ends it before starting anew.
	private HoldOn regeneration;
	// Cthulhu's speeds before the speed hat, so a restart does not raise them again.
	private float baseSpeedX, baseSpeedZ;
	
	void Start()
	{
		LevelData.gearEffect = this;
		baseSpeedX = LevelData.CthuluInstance.speedX;
		baseSpeedZ = LevelData.CthuluInstance.speedZ;
		LookForHat();
		Invoke("startEffects",1);
	}
	
	void LookForHat()
	{
		// Cleared first, so with no item of type putted startEffects returns early; if several are
		// putted, the last in the array wins.
		equippedHat = string.Empty;
		LevelData.CthuluInstance.horror.GetComponent<SpriteRenderer>().color = Color.white;
		LevelData.CthuluInstance.normal.GetComponent<SpriteRenderer>().color = Color.white;
		
		for (int i = 0; i < GameData.instance.gear.Length; i++) 
		{
			Gear gear = GameData.instance.gear[i];
			
			if (gear.type == "putted") 
			{
				Debug.Log("Gear Effect :: "+gear);
				equippedHat = gear.name;
			}
		}
	}
	
	void Update(){
		if(restart){
			LookForHat();
			restart=false;
			startEffects();
		}
	}
	
	void startEffects()
	{
		// Only these two are reset on each run; other changes made by an earlier item are left as
		// they are.
		LevelData.CthuluInstance.DamageMultiplier = 1f;
		if(regeneration != null){
			regeneration.Cancel();
		}
		
		Debug.Log("equippedHat "+equippedHat);
		if(equippedHat==string.Empty){
			return;
		}
		
		// Only reached with an item equipped; DestroyImmediate removes any PotionEffect child of
		// Cthulhu within this frame.
		if(LevelData.Cthulu.Find("PotionEffect") != null){
			DestroyImmediate(LevelData.Cthulu.Find("PotionEffect").gameObject);	
		}
		
		// Cleared so only fireHat and lightHat leave the infinite effect on.
		LevelData.useInfiniteEffect = false;
		
		// For hat1, regenerateLife adds 2 life and stores the next HoldOn it creates, so
		// startEffects can cancel the chain.
		if(equippedHat == "hat1"){
			regeneration = new HoldOn(1,regenerateLife);
		}else if (equippedHat == "hat4"){
			speedUp();
		}else if (equippedHat == "hat2"){
			hideMiGo();
		}else if (equippedHat == "aviatorGlasses"){
			unlimitedJumpCount();
		}else if (equippedHat == "helmet"){
			defflectBullets();
		}else if (equippedHat == "cupHat1"){
			LevelData.CthuluInstance.DamageMultiplier = 1.2f;
		}else if (equippedHat == "cupHat2"){
			LevelData.CthuluInstance.DamageMultiplier = 1.3f;
		}else if (equippedHat == "hat3"){
			doublesChaosStar();
		}else if (equippedHat == "cupHat3"){
			doublesChaosStar();
		}else if (equippedHat == "footballHelmet"){
			unStoppable();
		}else if(equippedHat == "santaHat"){
			freezeOnTouch();
		}else if(equippedHat == "heartHat" ){
			LevelData.CthuluInstance.StartAsSUperCthulhu = true;
			
			// Switches mode now if Cthulhu is still normal.
			if(LevelData.CthuluInstance.mode == Cthulhu.MODE_NORMAL){
				LevelData.CthuluInstance.ToggleMode();
			}
			
		}else if(equippedHat == "fireHat" ){
			LevelData.useInfiniteEffect = true;
			LevelData.gui.circles.ExecutePowerUp("infernal_shard",false);
		}else if(equippedHat == "lightHat" ){
			LevelData.useInfiniteEffect = true;
			LevelData.gui.circles.ExecutePowerUp("moon_yard",false);
		}else if (equippedHat == "monocle"){
			LevelData.CthuluInstance.IncreaseTentacleStrengh = true;
			LevelData.Cthulu.Find("Horror/barba").gameObject.SetActive(true);
		}
	}
	
	void regenerateLife(){
		LevelData.CthuluInstance.life += 2;
		regeneration = new HoldOn(1f,regenerateLife);
	}
	
	void speedUp(){
		// Scaled from the speeds cached in Start, not the current ones, so base 10 gives 13
		// however often effects restart.
		LevelData.CthuluInstance.speedX = baseSpeedX*1.3f;
		LevelData.CthuluInstance.speedZ = baseSpeedZ*1.3f;
	}
	
	void hideMiGo(){
		LevelData.CthuluInstance.AddInvisibleEnemy(Cthulhu.EnemyTypes.Migo);
	}
	
	void unlimitedJumpCount(){
		LevelData.CthuluInstance.EnableSuperJump();
	}
	
	void defflectBullets(){
		Debug.Log("defflectBullets");
		// Needs a GameObject named LEVEL with a Level component holding the four bullet pools.
		GameObject level = GameObject.Find("LEVEL");
		Debug.Log(level);
		Level levelScript = level.GetComponent<Level>();
		
		allProjectileToDefflect(levelScript.TankBulletPool);
		allProjectileToDefflect(levelScript.HelicopterBulletPool);
		allProjectileToDefflect(levelScript.SubmarineBulletPool);
		allProjectileToDefflect(levelScript.DroidBulletPool);
	}
	
	void allProjectileToDefflect(Pool p){
		
		Debug.Log("DEFFLECT :: "+p.name);
		// Both the pool's instance and each object GetAllObjects returns get the deflect flag and
		// lose their tag.
		p.instance.GetComponent<GenericProyectil>().defflectCthulhu = true;
		p.instance.tag="Untagged";
		GameObject[] gos = p.GetAllObjects();
		
		foreach(GameObject go in gos){
			Debug.Log(go.name);
			GenericProyectil gp = go.GetComponent<GenericProyectil>();
			gp.defflectCthulhu = true;
			gp.tag="Untagged";
		}
	}
	
	void criticalChance(int i){
		LevelData.CthuluInstance.criticalChance = i;
	}
	
	void doublesChaosStar(){
		LevelData.CthuluInstance.chaosStarMultiplier = 2;
	}
	
	void makeItRain(object obj){
		
		// Expects a Pool array whose first two entries are used; both spawn 8 units above Cthulhu,
		// and the method schedules itself again with the same array.
		Pool[] p = obj as Pool[];
		
		Pool pRockets = p[0];
		Pool pCireles = p[1];
		
		Vector3 pos = LevelData.Cthulu.position;
		pos.y+=8;
		
		pRockets.GetNext(pos,5);
		pCireles.GetNext(pos,20);
		
		new HoldOn(1,makeItRain,obj);
	}
	
	void unStoppable(){ 
		LevelData.CthuluInstance.unStoppable = true;
		
		TintSprite ts = LevelData.Cthulu.GetComponent<TintSprite>();
		
		if(ts == null){
			ts = LevelData.Cthulu.gameObject.AddComponent<TintSprite>();
		}
		ts.speedIn = 0.05f;
		ts.speedOut = 0.05f;
		ts.tinta = Color.green;
		ts.initialize();
		enTintMe(ts);
		
		// After 20, stoppable clears the flag, which also ends the enTintMe loop that re-hits the
		// tint every 0.1.
		new HoldOn(20,stoppable);
	}
	
	void stoppable(){
		LevelData.CthuluInstance.unStoppable = false;
	}
	
	void enTintMe(object obj){
		TintSprite ts = obj as TintSprite;
		ts.HitMe(true);
		
		if(LevelData.CthuluInstance.unStoppable){
			new HoldOn(0.1f,enTintMe,obj);
		}
		
	}
	
	void freezeOnTouch(){
		LevelData.CthuluInstance.freezeEnemy = true;
	}

}
