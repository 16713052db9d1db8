/*
 * Drives the player character in the bonus stage. It selects the pattern set for the level, shows
 * the Normal or Horror model, and holds control during a short intro. It then turns joystick tilt
 * into sideways force under a steady downward pull, clamps that motion to a band around the
 * starting x, and collects trophies and stars on contact. Awake runs before Start, so the shared
 * references are in place before InitBonus writes the Bonus settings.
 */
using UnityEngine;

public class CthulhuBonus : MonoBehaviour {
	private Transform cthulhu;
	public CthulhuCameraBonus cameraBonus;
	private bool cameraSwitched=false;
	public UMJDemo_Joystick joystick;
	private float currentJoystickDistance = 0f;
	public float joystickForceLimit = 20f;
	public float joystickTouchLimit = 5f;
	private int xDirection;
	private float previousX;
	private float left;
	private float right;
	private float maxJoystickDistance = 51.5f;
	private int statusDirectionX;
	public float marginOffset=3f;
	private GameGUI gui;
	private InventoryApplier inventoryApplier;
	public int stars;

	
	/// <summary>
	/// Writes the static Bonus settings read elsewhere in the bonus stage; levelID picks which
	/// BonusPatterns set is used.
	/// </summary>
	public void InitBonus() {
		Debug.Log("----- BONUS LEVEL ID " + LevelData.levelID); 

		Bonus.TOTAL_SYMBOLS = 100;
		Bonus.OFFSET_X = 3f;
		Bonus.OFFSET_Y = 5f;
		Bonus.COLUMN_WIDTH = 5f;
		Bonus.ALIGN_TYPE = Bonus.Align.Multiple;

        // IDs are not mapped one to one: 5, 9 and any unlisted ID fall to Level1, while 6 maps to
        // Level5 and 12 maps to Level10.
        switch (LevelData.levelID)
        {
            case 1:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level1;
                break;
            case 2:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level2;
                break;
            case 3:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level3;
                break;
            case 4:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level4;
                break;
            case 6:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level5;
                break;
            case 7:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level6;
                break;
            case 8:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level7;
                break;
            case 10:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level8;
                break;
            case 11:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level9;
                break;
            case 12:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level10;
                break;
            default:
                Bonus.PATTERN_SELECTED = BonusPatterns.Level1;
                break;
        }

	}
	
	
	void Start() {
		InitBonus ();
	}
	
	void Awake() {
		stars = LevelData.CthuluInstance.stars;

		cthulhu = this.transform;
		/* Seleccionando si es normal o horror */
		Transform pHorror = cthulhu.Find("Horror");
		Transform pNormal = cthulhu.Find("Normal");
		pHorror.gameObject.SetActive(false);
		pNormal.gameObject.SetActive(false);
		
		// Exactly one of the two models stays active, chosen by the mode of the main character
		// instance.
		if (LevelData.CthuluInstance.mode == Cthulhu.MODE_NORMAL) {
			pNormal.gameObject.SetActive(true);
		}else{
			pHorror.gameObject.SetActive(true);
		}
		/* Fin de la selección. */

		/*** Definición de los toys, velocidades, etc. */
		if (LevelData.Cthulu == null) {
			LevelData.Cthulu = cthulhu;
		}

		if(gui==null){
			gui=LevelData.gui;
		}
		
		if(inventoryApplier==null){
			inventoryApplier=LevelData.Cthulu.GetComponent<InventoryApplier>();
		}
		
		if (joystick == null) {
			joystick=LevelData.CthuluInstance.joystick;
		}
		joystick.JSK_TouchForce = 0;
		// The side limits are fixed here from the starting x; with marginOffset 3 and a start at x
		// 10, left is 7 and right is 13.
		previousX=cthulhu.position.x;
		left=previousX-marginOffset;
		right=previousX+marginOffset;
		
		/*** Fin de Definición de los toys */
		
		joystick.enabled = false;
		// Start-up runs in timed steps: the joystick goes off now, gravity goes off after 2
		// seconds, and after 1 more second gravity and the joystick come back with drag 2.
		Invoke("AwakeCthulghuInvoke",2.0f);

	}
	
	private void AwakeCthulghuInvoke(){
		transform.GetComponent<Rigidbody>().useGravity = false;
		
		Invoke("StartGame",1.0f);
	}
	
	private void StartGame() {
		cthulhu.rigidbody.useGravity = true;
		joystick.enabled = true;
		cthulhu.rigidbody.drag=2f;
	}
	
	/** Actualización de ejes */
	private void UpdateAxisDirection() {
		// Below joystickForceLimit the direction is 0; above it, the x component must pass
		// joystickTouchLimit in either direction to count as a move.
		if (joystick.JSK_TouchForce > joystickForceLimit) {

			currentJoystickDistance = Vector2.Distance(joystick.JSK_DefaultPosition, joystick.JSK_CurrentPosition);

			if (joystick.JSK_Direction.x > joystickTouchLimit) {  // mover a la derecha
				xDirection = 1;
			} else if (joystick.JSK_Direction.x < -joystickTouchLimit) { 
				xDirection = -1;
			} else {
				xDirection = 0;// sin movimiento horizontal
			}


		} else {   // sin ningún movimiento
				xDirection = 0;
		}
	} 
	/// <summary>
	/// These flags latch when the character passes a side limit and release only when the stick
	/// points back toward the middle.
	/// </summary>
	bool isRight=false;
	bool isLeft=false;
	bool hasChanged=false;
	/** Movimiento */  
	void FixedUpdate() {
		if (Bonus.IS_BONUS_PAUSED) {
			return;
		}
		
		
		//To change the point of view of the camera.
		if (cthulhu.localPosition.y <= 0f && !cameraSwitched) {
			// The camera handover happens once, on the first fixed step where the local y reaches
			// 0 or below.
			cameraSwitched = true;
			cameraBonus.SetCthulhu(cthulhu);
		}

		
		UpdateAxisDirection();
		
		if (xDirection!=0) {
			// Flipping the x scale mirrors the model toward the move; at direction 0 the last
			// facing is kept.
			cthulhu.localScale=new Vector3(xDirection,1f,1f);
		}

		
		Vector3 force = Vector3.zero;
		// Force grows with stick distance; a distance of 25.75 over 51.5 gives scale 0.5, so
		// direction 1 yields 250 sideways.
		var scale = currentJoystickDistance	/ maxJoystickDistance;
		
		force.x = xDirection * scale * 500;
		// This downward pull is applied every step, whether or not gravity is currently on.
		force.y = -300f;	
		
		
		
		
		// Past the right limit, sideways force is zeroed and stays zero until the stick points
		// left.
		if(cthulhu.localPosition.x>right || isRight){
			force.x=0f;
			isRight=true;
			hasChanged=false;

		}
		
		if(isRight && xDirection==-1){
			hasChanged=true;
			isRight=false;
			isLeft=false;
		}
		
		if(cthulhu.localPosition.x<left || isLeft){
			force.x=0f;
			isLeft=true;
			hasChanged=false;
			
		}
		
		if(isLeft && xDirection==1){
			hasChanged=true;
			isRight=false;
			isLeft=false;
		}
		
		// On release from a limit, that step gets the full 500 toward the middle, regardless of
		// stick distance.
		if(hasChanged){
			force.x=xDirection*500;
			hasChanged=false;
			isLeft=false;
			hasChanged=false;
			
		}
		
		// aplica la fuerza al target.
		cthulhu.rigidbody.AddForce(force, ForceMode.Acceleration);


		

		
	}
	
	
	public void OnTriggerEnter(Collider collision) {

	}
	
	public void OnTriggerExit(Collider collision) {
	}
	
	public void OnCollisionEnter(Collision collision) {
		// A trophy is hidden at once and destroyed a second later, so it cannot be hit again in
		// between; its object name is what gets recorded.
		if (collision.transform.CompareTag("Trophy")) {

			Debug.Log("Trophy: " + collision.transform.name);

		
				if (inventoryApplier != null) {
					Debug.Log("ADD TO inventoryApplier(): " + collision.transform.name);
					inventoryApplier.SetTrophyInfo(collision.transform.name);
				}
			
			collision.gameObject.SetActive (false);
			
			GameObject.Destroy (collision.gameObject, 1f);	
			


			if (GameComponents.effects != null) {
				GameObject effect = GameComponents.effects.getEffect (Effects.Types.CFX2_PickupDiamond);
				
				if (effect != null) {
					effect.transform.parent = collision.transform.parent;
					effect.transform.position = collision.transform.position;
					effect.SetActive (true);
				}
			}
			
			
			Audio.GetInstance().audioManager.Play("sfx_COLLECT_ITEM",cthulhu);

		}
		else if      (  collision.gameObject.CompareTag ("Star") || collision.gameObject.CompareTag("StarLittle")  )   {
			
			if (collision.gameObject.CompareTag("Star")){
				stars+=5;
				LevelData.CthuluInstance.AddStars(5);
				Audio.GetInstance().audioManager.Play("sfx_chaosstarbig",cthulhu);

			}else{
				stars+=1;
				LevelData.CthuluInstance.AddStars(1);
				Audio.GetInstance().audioManager.Play("sfx_chaosstarsmall",cthulhu);
			}
			
			// The local count began at the character's stars in Awake, so this is a running total:
			// 12 on entry plus one Star gives 17.
			Bonus.BONUS_STARS = stars;
			

			
			collision.gameObject.SetActive (false);
			
			GameObject.Destroy (collision.gameObject, .2f);
			

			if (GameComponents.effects != null) {
				GameObject effect = GameComponents.effects.getEffect (Effects.Types.CFX2_PickupStar);
				
				if (effect != null) {
					effect.transform.parent = collision.transform.parent;
					effect.transform.position = collision.transform.position;
					effect.SetActive (true);
				}
			}
			
		}
		
		
	}
	

	
}
