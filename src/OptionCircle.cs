/*
 * One slot in the item circles. SetCircleType chooses which children show (a lock, nothing, or an
 * icon with a count), SetActiveData fills in the icon and count, and a click is passed on to the
 * GUICircles on the direct parent transform.
 */
using UnityEngine;

public class OptionCircle : MonoBehaviour {
	public const string BLOCKED = "blocked";
	public const string EMPTY = "empty";
	public const string USED = "circle_used";

	//DATOS INICIALES
	public string used_type;	// EMPTY || BLOCKED || ELEMENTO USADO
	public int used_amount;

	UILabel amount;
	UISprite icon;
	GUICircles parent;
	
	void Awake(){
		amount = transform.Find("amount").GetComponent<UILabel>();
		icon = transform.Find("icon").GetComponent<UISprite>();
		parent = transform.parent.GetComponent<GUICircles>();
	}

	/// <summary>
	/// Any string other than BLOCKED or EMPTY, USED included, falls to the default branch and shows
	/// the icon and count.
	/// </summary>
	public void SetCircleType(string pType){
		used_type = pType;
		switch(used_type){
		case BLOCKED:
			amount.gameObject.SetActive(false);
			icon.gameObject.SetActive(false);
			transform.Find("Sprite (back_number)").gameObject.SetActive(false);
			transform.Find("lock").gameObject.SetActive(true);
			break;
		case EMPTY:
			amount.gameObject.SetActive(false);
			icon.gameObject.SetActive(false);
			transform.Find("Sprite (back_number)").gameObject.SetActive(false);
			transform.Find("lock").gameObject.SetActive(false);
			break;
		default:
			amount.gameObject.SetActive(true);
			icon.gameObject.SetActive(true);
			transform.Find("Sprite (back_number)").gameObject.SetActive(true);
			transform.Find("lock").gameObject.SetActive(false);
			break;
		}
	}

	public void SetActiveData(string pIcon, int pAmount){
		icon.spriteName = pIcon;
		amount.text = pAmount.ToString();
		// Sizes the sprite to its native dimensions after the sprite name changes.
		icon.MakePixelPerfect();
	}

	void OnClickCircle(GameObject c){
		if(LevelData.game_pause)
			return;

		// Played before the switch, so a click on an empty slot still sounds.
		Audio.GetInstance().audioManager.Play("sfx_USEITEM_POWERUP");
		Debug.Log("used_type "+used_type);
		switch(used_type){
		case BLOCKED:
			parent.OpenPopUp("Unlock");
			GameData.ga.LogEvent("Circle_Click", "Unlock", used_type, 1);
			break;
		case EMPTY:
			break;
		default:
			GameData.ga.LogEvent("Circle_Click", "PowerUp", used_type, 1);
			// The stored type string is passed on as the power-up to run.
			parent.ExecutePowerUp(used_type, true);
			break;
		}
	}
}
