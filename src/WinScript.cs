/*
 * Fills the win screen from the level's results: the destruction bar and percent, the star and
 * bonus totals, and the keystone and bonus markers. It also saves the percent, plays the win sound
 * and logs a win event. Awake records the current level as LevelData.fromLevel, and the next
 * button goes back to the map through the loading scene.
 */
using UnityEngine;

public class WinScript : MonoBehaviour
{
	public UILabel destructionPercent;

	private UISprite destructionSprite;

	private UILabel chaosStars;

	private UILabel allChaosStars;

	private UILabel itemBonus;

	private UILabel secretBonus;

	private UILabel batleBonus;

	private UISprite migo;

	private UISprite lockWin;

	private GameObject halo;

	private void Awake()
	{
		this.destructionPercent = base.transform.Find("destruction/percent").GetComponent<UILabel>();
		this.destructionSprite = base.transform.Find("destruction/green").GetComponent<UISprite>();
		Debug.Log("PER " + base.transform.Find("destruction/percent"));
		this.halo = base.transform.Find("halo").gameObject;
		this.chaosStars = base.transform.Find("area/chaosStars").GetComponent<UILabel>();
		this.allChaosStars = base.transform.Find("area/allChaosStars").GetComponent<UILabel>();
		this.itemBonus = base.transform.Find("area/itemBonus").GetComponent<UILabel>();
		this.secretBonus = base.transform.Find("area/secretBonus").GetComponent<UILabel>();
		this.batleBonus = base.transform.Find("area/batleBonus").GetComponent<UILabel>();
		this.migo = base.transform.Find("area/migo").GetComponent<UISprite>();
		this.lockWin = base.transform.Find("area/lock").GetComponent<UISprite>();
		LevelData.fromLevel = LevelData.levelID;
	}

	public void SetWinPage(float percent, int chaos_stars, int item_bonus, int secret_bonus, int battle_bonus)
	{
		// A zero result is shown and saved as 0.2, which is 20 percent.
		if (percent == 0f)
		{
			percent = 0.2f;
		}
		// The cast truncates, so 0.456 shows as 45.
		this.destructionPercent.text = ((int)(percent * 100f)).ToString();
		this.destructionSprite.fillAmount = percent;
		this.allChaosStars.text = GameData.instance.chaosStars.ToString();
		this.chaosStars.text = chaos_stars.ToString();
		this.itemBonus.text = item_bonus.ToString();
		this.secretBonus.text = secret_bonus.ToString();
		this.batleBonus.text = battle_bonus.ToString();
		Debug.Log("LevelData.level.levelID " + LevelData.level.levelID);
		// levelID is 1-based, so level 1 is stored at index 0; the keystones and bonuses checks
		// below use the same index.
		GameData.instance.SetLevelPercent(LevelData.level.levelID - 1, percent);
		Audio.GetInstance().audioManager.Play("sfx_big_finishing_taunt2");
		GameData.ga.LogEvent("GameOver", "Win", "Level " + LevelData.level.levelID, chaos_stars);
		if (GameData.instance.keystones[LevelData.level.levelID - 1])
		{
			// A marker turns white only when it has been earned; otherwise it keeps its color from
			// the scene.
			this.migo.color = Color.white;
		}
		if (GameData.instance.bonuses[LevelData.level.levelID - 1])
		{
			this.lockWin.color = Color.white;
		}
	}

	private void OnClickNext()
	{
		Level component = GameObject.Find("LEVEL").GetComponent<Level>();
		// Sets the destination before the Loading scene is loaded.
		GameData.load_level = "Map";
		Application.LoadLevel("Loading");
	}

	private void OnClickFB()
	{
		base.transform.GetComponent<FacebookConnect>().ExecFBInit();
	}
}
