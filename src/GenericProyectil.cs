/*
 * Drives a reusable projectile that, on each enable, either moves toward a point just above where
 * LevelData.Cthulu stood or, when tagged CthulhuBullet, flies straight along local x. Enabling
 * also resets damage, attaches optional smoke, plays the shot sound and arms a ten-second HoldOn
 * that deactivates it. Trigger hits on a listed layer stop, deflect or explode it, and Deactivate
 * ends in disabling the object, or destroying it for CthulhuBullet shots.
 */
using UnityEngine;

public class GenericProyectil : MonoBehaviour 
{
	Transform t;
	public LayerMask[] layerMask;
	Animator animator;
	public float speed;
	float xSpeed;
	private bool moving;
	public float rotation;
	public float spriteRotation;
	public int damage;
	int xDirection;
	Transform sprite;
	public GameObject smoke;
	private Transform smokeInstance;
	protected Transform target = LevelData.Cthulu;
	public string shootSound = "sfx_elderbullet_shot";
	Vector3 targetPosition;
	HoldOn autoDestroy;
	public bool defflectCthulhu;
	
	private Vector3 prebPos = Vector3.zero;
	
	private bool destroyOnDeactivate;
	// The layer of what the shot last hit, which picks the floor explosion.
	private int hitLayer = -1;
	// The shot's own damage and scale, which each enable starts from.
	private int ownDamage;
	private Vector3 ownScale;
	
	void Awake()
	{
		t = transform;
		// Base values are captured once so each enable recomputes from them, e.g. damage 10 with
		// multiplier 3 gives 30 on every reuse instead of growing further.
		ownDamage = damage;
		ownScale = t.localScale;
	}
	void Start()
	{
		animator = t.GetComponent<Animator>();
		sprite = t.FindChild("Sprite");
	}
	
	
	void OnEnable()
	{	
		target = LevelData.Cthulu;
		if(t.CompareTag("CthulhuBullet"))
		{
			target = null;
			destroyOnDeactivate = true;
		}
		else
			damage = ownDamage * LevelData.level.enemyDamageMultiplier;
		
		moving = true;
		hitLayer = -1;
		// With a target the shot moves toward a fixed point; with none it flies along local x at
		// speed times scale x, e.g. speed 5 with scale -1 moves at -5 per second.
		if(target != null)
		{
			
			if(t.position.x < target.position.x)
			{
				xDirection = 1; //right
			}
			else
				xDirection = -1; //left
			
			
			Vector3 localScale = ownScale;
			// Flipping x of the stored scale mirrors the shot to face its target.
			localScale.x *= xDirection;
			
			t.localScale = localScale;
			
			targetPosition = target.position;
			// Aims one unit above the target's position at enable time; the point is not updated
			// afterwards.
			targetPosition.y++;
		}
		else
			xSpeed =  speed * t.localScale.x ;
		
		if(smoke != null)
		{
			GameObject smokeInstanceObject = GameObject.Instantiate(smoke) as GameObject;
			smokeInstance = smokeInstanceObject.transform;
			smokeInstance.parent = t;
			smokeInstance.localPosition = Vector3.zero;
			smokeInstance.localRotation = Quaternion.Euler (Vector3.zero);
			smokeInstanceObject.SetActive(true);
		}
		
		Audio.GetInstance().audioManager.Play(shootSound, t.position);
		
		// If nothing else ends the shot within ten seconds, the HoldOn calls Deactivate.
		autoDestroy =  new HoldOn(10,Deactivate);
	}
	
	private Vector3 prevPos = new Vector3();
	
	void Update()
	{
		if(moving)
		{
			if(target != null)
			{
				
				float step = speed * Time.deltaTime;
				prevPos = transform.position;
				transform.position = Vector3.MoveTowards(transform.position, targetPosition, step);
				// When MoveTowards no longer changes the position from the previous frame, the
				// shot has arrived and explodes.
				if (transform.position == prebPos)
					DoExplotion();
				prebPos = transform.position;
			}
			else
				t.Translate(Time.deltaTime * xSpeed , 0 , 0);
		}
	}
	
	private void defflectExplotion()
	{
		Debug.Log("Defflection");
		Vector3 origin = prevPos;
		// The new aim is the pre-move position scaled by 100 with y forced non-negative, and a 1.5
		// second HoldOn replaces the ten-second one so the shot explodes on its way there.
		targetPosition = origin * 100;
		targetPosition.y = Mathf.Abs(targetPosition.y);
		autoDestroy.Cancel();
		autoDestroy = new HoldOn(1.5f,DoExplotion);
	}
	
	private void DoExplotion()
	{
		Audio.GetInstance().audioManager.Play("sfx_elder_foeexplodes", t);
		GameObject effect = null;
		// Floor hits use ExplotionA; any other layer, including no recorded hit (-1), uses
		// ExplotionB.
		if(hitLayer == LayerMask.NameToLayer("floor"))
			effect = GameComponents.effects.getEffect(Effects.Types.ExplotionA ,  true);
		else
			effect = GameComponents.effects.getEffect(Effects.Types.ExplotionB ,  true);
		if(effect != null)
		{
			effect.transform.parent = t.parent;
			effect.transform.position = t.position;
			effect.SetActive(true);
		}
		Deactivate();
	}
	
	void OnTriggerEnter(Collider collider) 
	{
		for(int i = 0 ; i < layerMask.Length ; i ++)
		{
			// Tests the collider's layer bit against each mask, e.g. layer 8 checks bit value 256.
			if ((layerMask[i].value & 1 << collider.gameObject.layer) != 0)
			{  
				hitLayer = collider.gameObject.layer;
				if(animator != null)
					animator.SetBool("hit" ,true);
				
				// The first branch applies whenever an animator exists, since the hit flag was
				// just set; otherwise Random.Range(0,100) yields 0 to 99 and only 51 to 99 pass, a
				// 49 in 100 chance of deflecting when the collider is on the cthulhu layer.
				if(animator != null && animator.GetBool("hit"))
				{
					if(sprite != null)
						sprite.gameObject.SetActive(false);
					moving = false;
				}
				
				else if (defflectCthulhu && target != null && Random.Range(0,100)>50)
				{
					Debug.Log(collider.gameObject.layer+" :: "+LayerMask.NameToLayer("cthulhu"));
					if(collider.gameObject.layer == LayerMask.NameToLayer("cthulhu"))
					{
						defflectExplotion();
					}
					else
						DoExplotion();
				}
				else
				{
					Debug.Log("ELSAAAA");
					DoExplotion();
				}
			}
		}
	}
	
	private void Deactivate()
	{	
		autoDestroy.Cancel();
		moving = false;
		if(smokeInstance!= null)
		{
			smokeInstance.parent = this.transform.parent;
			Destroy(smokeInstance.gameObject , 1);
		}
		Invoke("InvokeDeactivate" , 0.001f);
	}
	
	private void InvokeDeactivate()
	{
		if(destroyOnDeactivate)
			Destroy(gameObject);
		else
			gameObject.SetActive(false);
	}
}
