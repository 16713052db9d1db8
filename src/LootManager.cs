/*
 * Decides what each destroyed building or enemy drops. Awake fills a shuffle bag with quantity
 * copies of each special item index. Start then counts the lootable hierarchy, pads the same bag
 * with -1 entries and sizes the star bag and the per-drop star range. Each GetLoot call tries, in
 * order, the unspeakable heart, deferred items, the small heart and the next bag entry. It gives
 * stars when that entry is -1 or an item already held in full.
 */
using UnityEngine;
using System.Collections.Generic;

public class LootManager : MonoBehaviour {
	
	[System.Serializable]
	public class Coords {
		public int maxPower;
		public int minPower;
		public float xOffset;
		public float yOffset;
		public float zOffset;
		public float radius;
		public float upwards;
	}
	
	public Coords coords;
	public Pool chaosStar;
	public Pool miniChaosStar;
	public Pool chaosStarParticle;
	public GameObject smallHearth;
	public GameObject unspeakableHeart;	
	public LootItem[] specialItems;	
	public Transform[] lootableObjects;
	public int trophiesGranted{
		get {return _trophiesGranted;}
	}

	private ShuffleBag<int> lootList;
	private int lootRequests;
	private bool giveSmallHeart;
	private List<LootItem> priority;
	private int smallHearthMod=10;	
	private int unspeakableHeartPercentage;
	private int unspeakableHeartPercentageLimit=10;
	private bool giveUnspeakableHeart;	
	private int _trophiesGranted;
	private const int STARS_SMALL=0;
	private const int STARS_BIG=1;
	private ShuffleBag<int> stars;
	private int lootableElementsCount;
	private int minStarRandom;
	private int maxStarRandom;
	private int givenStars;
	
	private int _destroyableEnemiesCount;
	public int destroyableEnemiesCount {
		get{return _destroyableEnemiesCount;} 
		set {_destroyableEnemiesCount = value;}
	}
	private int _destroyedEnemiesCount;
	public int destroyedEnemiesCount {
		get{return _destroyedEnemiesCount;} 
		set {_destroyedEnemiesCount = value;}
	}
	private int _destroyableBuildingsCount;
	public int destroyableBuildingsCount {
		get{return _destroyableBuildingsCount;} 
		set {_destroyableBuildingsCount = value;}
	}
	private int _destroyedBuildingsCount;
	public int destroyedBuildingsCount {
		get{return _destroyedBuildingsCount;} 
		set {_destroyedBuildingsCount = value;}
	}
	
	void Awake () {	
		_trophiesGranted=0;
		priority = new List<LootItem>();
		lootList = new ShuffleBag<int>();
		stars = new ShuffleBag<int>();
		int l=0;						
		for(l=0; l<specialItems.Length; l++){
			lootList.Add(l, specialItems[l].quantity);
		}
	}
	
	private void TestLoot(){
		for(int l=0; l <lootList.Size; l ++){
			GetLoot(Vector3.zero, LootItem.LootSource.EVERYTHING);
		}
	}
	
	/// <summary>
	/// Subtracts the Enemy-tagged objects still present from the Start total and divides by that
	/// total. For example, 50 elements with 10 enemies left give 40/50 = 0.8. The result is capped
	/// at 1.
	/// </summary>
	public float GetPercentageDestruction(){
		int destroyedElementsCount = 0;
		for(int i=0; i<lootableObjects.Length; i++) {
			destroyedElementsCount += GetElementCountForFinal(lootableObjects[i]);
		}	
		destroyedElementsCount = Mathf.Abs(destroyedElementsCount);
		Debug.Log(lootableElementsCount+" - "+destroyedElementsCount);		
		int createdElementsCount = lootableElementsCount - destroyedElementsCount;
		Debug.Log((float)createdElementsCount+" / "+(float)lootableElementsCount);		
		float pct = ((float)createdElementsCount/lootableElementsCount);
		if(pct > 1){
			pct = 1;
		}
		return pct;
	}
	
	void Start () {			
		for(int i=0; i<lootableObjects.Length; i++) {
			lootableElementsCount += GetElementCount(lootableObjects[i]);
		}					
		Debug.Log("lootableElementsCount: "+lootableElementsCount);		
				
		// Example: 50 elements and a 60% minimum give a minimum of 30, so a starAmount below 30 is
		// raised to 30.
		int minimum = Mathf.CeilToInt(lootableElementsCount*LevelData.minDestructionPercentage/100f);
		if(LevelData.starAmount<minimum){
			LevelData.starAmount=minimum;
		}
		
		// With 50 elements and a bag Size of 5, this adds 43 entries of -1, which GetLoot turns
		// into star drops.
		int exceed = lootableElementsCount - lootList.Size - 2;
		lootList.Add(-1, exceed);
		Debug.Log("LevelData.starAmount: "+LevelData.starAmount);
		Debug.Log("LevelData.minDestructionPercentage: "+LevelData.minDestructionPercentage);
		// Continuing the example, 100*30/60 is 50, split into 40 small and 10 big.
		int totalStars = Mathf.CeilToInt((100*LevelData.starAmount)/LevelData.minDestructionPercentage);
		int smalls = Mathf.CeilToInt(totalStars*.8f);
		int bigs = totalStars - smalls;
		stars.Add(STARS_SMALL, smalls);
		stars.Add(STARS_BIG, bigs);
		// Here min is 30/30 = 1 and max is (50-30)/(50-30) = 1. Equal bounds raise max to 2, so
		// the exclusive Random.Range in GetLoot gives 1 star per drop. If minimum equals the
		// element count, as with a 100% minimum, the int divisor for maxStarRandom is zero and the
		// division throws.
		minStarRandom = Mathf.CeilToInt(LevelData.starAmount / minimum);
		maxStarRandom = Mathf.CeilToInt((totalStars - (minStarRandom*minimum))/(lootableElementsCount-minimum));		
		if(maxStarRandom<minStarRandom) {
			int temp = maxStarRandom;
			maxStarRandom = minStarRandom;
			minStarRandom = temp;
		} else if(maxStarRandom == minStarRandom) {
			maxStarRandom++;
		}
		if(minStarRandom<=0)
			minStarRandom=1;
		if(maxStarRandom<=0)
			maxStarRandom = minStarRandom+1;
		
	
	}
	
	/// <summary>
	/// Counts t plus, unless t is tagged Enemy, all its descendants. Each visited node adds to
	/// destroyableBuildingsCount when it has a DestroyableBox and to destroyableEnemiesCount
	/// otherwise, containers included.
	/// </summary>
	int GetElementCount( Transform t ) {
		int count = 1;
		if(t.childCount>0 && !t.CompareTag("Enemy")) {
			for(int i=0; i<t.childCount; i++) {
					count += GetElementCount( t.GetChild(i) );
			}
		}
		DestroyableBox db =  t.GetComponent<DestroyableBox>();
		if(db!=null) {
			destroyableBuildingsCount++;
		} else {
			destroyableEnemiesCount++;
		}
		return count;
	}	
	
	/// <summary>
	/// Counts Enemy-tagged objects still in the hierarchy without descending into them. A destroyed
	/// object compares equal to null and adds 0.
	/// </summary>
	int GetElementCountForFinal( Transform t ) {
		if(t==null){
			return 0;
		}
		int value = 0;
		if(t.CompareTag("Enemy")) {
			value = 1;
		}
		if(t.childCount>0 && !t.CompareTag("Enemy")) {
			for(int i=0; i<t.childCount; i++) {
					value += GetElementCountForFinal( t.GetChild(i) );
			}
		}
		return value;
	}	
	
	void Update () {
	}
	
	private void Simulate() {
		if(Input.GetMouseButtonUp(0)) {
			Vector3 pos = Input.mousePosition;
			pos.z = 15;
			pos = Camera.main.ScreenToWorldPoint(pos);
			LootItem.LootSource source = LootItem.LootSource.BUILDING;
			if(Random.Range(0,10)>5) {
				source = LootItem.LootSource.ENEMY;
			}
			GetLoot( pos, source );
		}
	}
	
	public void GetLoot(Vector3 pos, LootItem.LootSource source) {
		lootRequests ++;
		if(source==LootItem.LootSource.BUILDING) {
			destroyedBuildingsCount++;
		} else {
			destroyedEnemiesCount++;
		}
		
		if( lootRequests % smallHearthMod == 0 ) {
			giveSmallHeart=true;
		}
		
		// Random.Range(0, 10) returns 0 to 9, and the first roll wins only on 0. Each miss widens
		// the winning range by one, so the tenth roll always wins. The value set past the limit
		// then stops all later rolls.
		if(unspeakableHeartPercentage<=unspeakableHeartPercentageLimit) {
			if(Random.Range(0, unspeakableHeartPercentageLimit)<=unspeakableHeartPercentage) {
				giveUnspeakableHeart=true;
				unspeakableHeartPercentage = unspeakableHeartPercentageLimit+1;
			} else {
				unspeakableHeartPercentage++;
			}
		}
		// In horror mode the armed heart waits and drops on the next call made outside that mode.
		if(giveUnspeakableHeart && GameComponents.cthulhu.mode != Cthulhu.MODE_HORROR) {
			giveUnspeakableHeart=false;
			CreateSingleItem(unspeakableHeart, pos);
			Debug.Log(lootRequests+" ) giveUnspeakableHeart");
			return;
		}
		
		// A deferred item drops on the first later call whose source matches it exactly.
		if(priority.Count>0) {
			for(int p=0; p<priority.Count; p++) {
				LootItem it = priority[p];
				Debug.Log("Checking against: "+it.item.name);
				if(it.lootSource==source) {
					_trophiesGranted++;
					CreateSingleItem(it.item, pos);
					Debug.Log(lootRequests+" ) "+it.item.name);
					priority.Remove(it);
					return;
				}
			}
		}
		
		if(giveSmallHeart) {  
			if(Random.Range(0,10)<3){
				giveSmallHeart=false;
				CreateSingleItem(smallHearth, pos);
				Debug.Log(lootRequests+" ) giveSmallHeart");
				return;
			}
		}
		int itemIndex = lootList.Next();
		Debug.Log("INDEX "+itemIndex);		
		if(itemIndex!=-1) {
			LootItem it = specialItems[itemIndex]
			;
			Inventory[] items = GameData.instance.inventory;
			int currentQuantity = 0;
			for(int i=0; i<items.Length; i++) {
				if(items[i].name== it.item.name){
					currentQuantity = items[i].value;
					break;
				}
			}
			// Inventory is matched by prefab name, and holding quantity or more turns the draw
			// into stars. A wrong-source item is queued in priority, and this call drops nothing
			// because itemIndex stays set.
			if(currentQuantity>=it.quantity) {
				itemIndex = -1;
				Debug.Log("Skipping Item");
			} else if(it.lootSource != source && it.lootSource != LootItem.LootSource.EVERYTHING) {
				priority.Add(it);
			} else {
				_trophiesGranted++;
				CreateSingleItem(it.item, pos);
				Debug.Log(lootRequests+" ) "+it.item.name);
			}
		} 
		if(itemIndex==-1) {
			//give stars		
			int starAmountToGive = Random.Range( minStarRandom, maxStarRandom );						
			int small=0, big=0;							
			// Non-building sources launch pooled stars drawn from the 4:1 small/big bag. Buildings
			// only spawn particles, so small and big stay 0 and givenStars does not grow.
			if(source!=LootItem.LootSource.BUILDING){
				for(int i=0; i< starAmountToGive; i++) {
					int starType = stars.Next();
					if(starType==STARS_SMALL){
						AddExplosionForce( miniChaosStar.GetNext(pos));
						small++;
					} else {
						AddExplosionForce( chaosStar.GetNext(pos));
						big++;
					}
				}
			} else {
				for(int i=0; i< starAmountToGive; i++) {
					chaosStarParticle.GetNext(pos);
				}
				Debug.Log("Particles Building");
			}
			Debug.Log(lootRequests+" ) STARS: "+starAmountToGive+"(smalls: "+small+" -- big: "+big+") = "+(small+big*5));	
			givenStars+=(small+(big*5));	
		}
	}
	
	public void AddRandomItem (int quantity) {
		int itemIndex = Random.Range(0, specialItems.Length);
		lootList.Add(itemIndex, quantity);
	}
	
	void CreateSingleItem(GameObject reference, Vector3 pos) {
		GameObject it = Instantiate(reference, pos, Quaternion.identity) as GameObject;
		it.name = reference.name;				
		it.SetActive(true);
		AddExplosionForce(it);
	}	
	
	/// <summary>
	/// Applies an impulse that pushes the item away from a point at its own height and depth,
	/// shifted up to xOffset to either side. The item needs a Rigidbody.
	/// </summary>
	void AddExplosionForce( GameObject lootItem ) {
		Vector3 pos = lootItem.transform.position;
		Vector3 direction = GetPos(pos);
		float xValue = Random.Range(pos.x-coords.xOffset, pos.x+coords.xOffset);
		direction.x = xValue;
		direction.z = pos.z;
		direction.y = pos.y;
		lootItem.rigidbody.AddExplosionForce(Random.Range(coords.minPower, coords.maxPower), 
											 direction,
											 coords.radius,
											 coords.upwards,
											 ForceMode.Impulse);
	}
	Vector3 GetPos(Vector3 pos) {
		Vector3 finalPos;
		float xOffset = pos.x;
		float yOffset;
		float zOffset = 0;
		xOffset = Random.Range(pos.x, toggleRange(xOffset, pos.x, coords.xOffset));
		zOffset = Random.Range(pos.z - coords.zOffset, pos.z + coords.zOffset);
		yOffset = Random.Range(pos.y, pos.y + coords.yOffset);
		finalPos.x = xOffset;
		finalPos.z = zOffset;
		finalPos.y = yOffset;
		return finalPos;
	}
	
	/// <summary>
	/// Gives original+offset when current equals original, original when current is below, and
	/// original-offset when it is above. GetPos passes equal values, so its x range is pos.x to
	/// pos.x+xOffset.
	/// </summary>
	float toggleRange (float current, float original, float offset) {
		if(current==original)
			return original+offset;
		if(current<original)
			return original;
		if(current>original)
			return original-offset;
		return 0;
	}	
}
