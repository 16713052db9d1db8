/*
 * Level-up popup: it disables the parent map screen's shop button on start, and both buttons
 * animate out, then after 0.7 seconds unpause, clear the upgrade flag, restore the shop button and
 * deactivate the popup.
 */
using UnityEngine;

public class LevelUp : MonoBehaviour {
	
	Animator			anim			= null;
	MapScreen			parent			= null;
	
	private void Start () {
		anim = transform.GetComponent<Animator>();
		parent = transform.parent.GetComponent<MapScreen>();
		parent.ShopButtonEnable(false);
		
		Audio.GetInstance().audioManager.Play("LEVELUP_POPUP2");
	}
	
	private void OnClickUpgrade () {
		anim.SetBool("out", true);
		// Clears the "out" bool again 0.2 seconds later, well before HideMe runs.
		Invoke("CancelOut", 0.2f);
	
		Invoke ("HideMe", 0.7f);
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
	
		// Only the upgrade path loads the shop, immediately, while the popup is still animating
		// out.
		LevelData.LoadShop ();
	}
	
	
	
	private void OnClickLater () {
		anim.SetBool("out", true);
		Invoke("CancelOut", 0.2f);
		
		Invoke ("HideMe", 0.7f);
	}
	
	private void HideMe () {
		LevelData.game_pause = false;
		LevelData.levelUpgrade = false;
		parent.ShopButtonEnable(true);
		gameObject.SetActive (false);
	}
	
	private void CancelOut () {
		anim.SetBool("out", false);
	}
}
