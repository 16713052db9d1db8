/*
 * Shows a level-up message and resets experience in both GameData and the current Cthulhu
 * instance. It then drops a stream of cloned stars before hiding the message.
 */
using UnityEngine;

public class LevelUpMSN : MonoBehaviour {
	
	private GameObject levelUpMSN;
	private GameObject BigStar;
	private int maxStars;
	private int starCount;
	
	void Awake(){
		levelUpMSN = transform.Find("levelUpMSN").gameObject;
		BigStar = transform.Find("BigStar").gameObject;
		maxStars = 10;
	}
	
	public void ShowLevelUp(){
		levelUpMSN.SetActive(true);
		Audio.GetInstance().audioManager.Play("LEVELUP_POPUP2", transform);
		starCount = 0;
		GameData.instance.expirience = 0;
		new HoldOn (0.3f, MakeStarsRain);
		LevelData.CthuluInstance.experience = 0;
	}
	
	void MakeStarsRain(){
		// starCount passes through 0 to 10 inside this branch, so 11 stars fall. Each one tweens 9
		// units down over 0.2 s, and the step reschedules itself through HoldOn with 0.1.
		if(starCount <= maxStars){
			starCount ++;	
			GameObject p = Instantiate(BigStar) as GameObject;
			p.SetActive(true);
			p.transform.parent = transform;
			p.transform.localPosition = BigStar.transform.localPosition;
			Vector3 posDest = p.transform.localPosition;
			posDest.y -= 9;
			TweenPosition.Begin(p, 0.2f, posDest);
			new HoldOn (0.1f, MakeStarsRain);
			
		} else {
			levelUpMSN.SetActive(false);	
		}
	}
}
