/*
 * Drives the shop's left panel, which has three tabs (stats, inventory, gear); each tab is a child
 * object paired with a tab button, and switching tabs shows one child, hides the other two and
 * restyles the buttons. The stats tab fills five StatBar rows and the level and skill-stone labels
 * from GameData. Stat upgrades arrive from StatBar in two steps: a first click collapses the other
 * rows, and a second click spends one skill stone to raise that stat. Every tab and upgrade action
 * returns at once while LevelData.market_pause is set, which the popup and the shop tutorial set.
 * Most actions also refresh the Market's star label.
 */
using UnityEngine;

public class LeftPanel : MonoBehaviour {


	private GameObject stats;
	private GameObject inventory;
	public MarketPopUp popup;
	private Transform statsBot;
	private Transform inventoryBot;
	public Market market;

	private GameObject gear;
	private Transform gearBot;

	// Use this for initialization
	void Start () {
		// Children are found by fixed names; if one is absent, Find returns null and reading
		// gameObject throws a NullReferenceException.
		stats = transform.Find ("stats").gameObject;
		inventory = transform.Find("inventory").gameObject;

		gear = transform.Find("gear").gameObject;

		statsBot = transform.Find("statsBot");
		inventoryBot = transform.Find("inventoryBot");
		gearBot = transform.Find("gearBot");


		// Values are filled directly first because SetStats returns without doing anything while
		// the market is paused.
		SetStatsValues();
		SetStats();
	}

	public void SetGear()
	{
		// A tab switch is ignored while a popup or tutorial holds the pause.
		if (LevelData.market_pause) return;

		setLeftButton(statsBot, false);
		setLeftButton(inventoryBot, false);
		setLeftButton(gearBot, true);

		gear.SetActive(true);

		inventory.SetActive(false);
		stats.SetActive(false);

		market.UpdateStars();

	}

	public void SetInventory()
	{
		if (LevelData.market_pause) return;

		setLeftButton(statsBot, false);
		setLeftButton(inventoryBot, true);
		setLeftButton(gearBot, false);
		inventory.SetActive(true);

		stats.SetActive(false);
		gear.SetActive(false);

		market.UpdateStars();
	}

	private void SetStats()
	{
		if (LevelData.market_pause) return;

		setLeftButton(statsBot, true);
		setLeftButton(inventoryBot, false);
		setLeftButton(gearBot, false);
		inventory.SetActive(false);
		stats.SetActive(true);
		gear.SetActive(false);

		SetStatsValues();

	}

	/// <summary>
	/// Pushes each stat from GameData into its bar; StatBar.SetValue lights any newly gained
	/// segments with a fade, then the labels and star count are refreshed.
	/// </summary>
	private void SetStatsValues()
	{
		stats.transform.Find("health").GetComponent<StatBar>().SetValue(GameData.instance.stat_health);
		stats.transform.Find("punch").GetComponent<StatBar>().SetValue(GameData.instance.stat_punch);
		stats.transform.Find("spit").GetComponent<StatBar>().SetValue(GameData.instance.stat_spit);
		stats.transform.Find("tentacle").GetComponent<StatBar>().SetValue(GameData.instance.stat_tentacle);
		stats.transform.Find("jump").GetComponent<StatBar>().SetValue(GameData.instance.stat_jump);

		SetStatsData();
		market.UpdateStars();

	}


	private void SetStatsData()
	{
		UILabel cthulhuLevel = stats.transform.Find("level").GetComponent<UILabel>();
		cthulhuLevel.text = "LEVEL "+GameData.instance.cthulhu_level.ToString();

		UILabel skillStones = stats.transform.Find("skill_stones").GetComponent<UILabel>();
		skillStones.text =GameData.instance.skill_stones.ToString();
	}

	/// <summary>
	/// The pressed tab gets the down sprite and a light tint, and its label collider is disabled so
	/// the active tab cannot be clicked again; the other tabs get the up sprite, the other tint and
	/// a working collider.
	/// </summary>
	private void setLeftButton(Transform button, bool clicked)
	{
		UISprite back = button.Find("back").GetComponent<UISprite>();
		UILabel title = button.Find("Label").GetComponent<UILabel>();
		BoxCollider col = title.GetComponent<BoxCollider>();
		col.enabled = !clicked;

		if (clicked)
		{
			back.spriteName = "left_bot_down";
			title.color = new Color(234 / 255f, 255 / 255f, 255 / 255f);
		}
		else
		{
			back.spriteName = "left_bot_up";
			title.color = new Color(255 / 255f, 0, 248 / 255f);
		}
	}


	/// <summary>
	/// Called by StatBar on its second click, with the bar's GameObject name as the case key. With
	/// at least one stone it moves one stone into the stat, redraws the values and collapses that
	/// bar; with none it opens the message popup, which also sets the market pause. An unknown name
	/// changes nothing.
	/// </summary>
	public void OnSecondClickStatPlus(string name)
	{
		if (LevelData.market_pause) return;
		switch (name)
		{
			case "health":
			    // Example: with skill_stones 2 and stat_health 3, this leaves 1 stone and health
			    // 4, and the fourth health segment fades in.
			    if(GameData.instance.skill_stones > 0)
			    {
			    	GameData.instance.skill_stones--;
					GameData.instance.stat_health++;
					SetStatsValues();
					stats.transform.Find("health").GetComponent<StatBar>().BackToIni();
				}
				else
				{
					popup.ShowMessagePopUp("Skill Stone required.");
				}
				break;
			case "punch":
				if(GameData.instance.skill_stones > 0)
			    {
			    	GameData.instance.skill_stones--;
					GameData.instance.stat_punch++;
					SetStatsValues();
					stats.transform.Find("punch").GetComponent<StatBar>().BackToIni();
				}
				else
				{
					popup.ShowMessagePopUp("Skill Stone required.");
				}
				break;
			case "spit":
				if(GameData.instance.skill_stones > 0)
			    {
			    	GameData.instance.skill_stones--;
					GameData.instance.stat_spit++;
					SetStatsValues();
					stats.transform.Find("spit").GetComponent<StatBar>().BackToIni();
				}
				else
				{
					popup.ShowMessagePopUp("Skill Stone required.");
				}
				break;
			case "jump":
				if(GameData.instance.skill_stones > 0)
			    {
			    	GameData.instance.skill_stones--;
					GameData.instance.stat_jump++;
					SetStatsValues();
					stats.transform.Find("jump").GetComponent<StatBar>().BackToIni();
				}
				else
				{
					popup.ShowMessagePopUp("Skill Stone required.");
				}
				break;
			case "tentacle":
				int tentacle_price = 100 + 50*GameData.instance.stat_tentacle;
				Debug.Log("VA "+tentacle_price);
				if(GameData.instance.skill_stones> 0)
			    {
			    	GameData.instance.skill_stones--;
					GameData.instance.stat_tentacle++;
					SetStatsValues();
					stats.transform.Find("tentacle").GetComponent<StatBar>().BackToIni();
				}
				else
				{
					popup.ShowMessagePopUp("Skill Stone required.");
				}
				break;



		}
		// Runs in every case, including when no stone was spent, so the level and stone labels
		// always match GameData.
		SetStatsData();
	}

    /// <summary>
    /// Called by StatBar on its first click; it collapses every bar except the clicked one, so only
    /// one row shows the expanded buy state at a time.
    /// </summary>
    public void OnFirstClickStatPlus(string name)
    {
    	if (LevelData.market_pause) return;
    	switch (name)
		{
			case "health":
				stats.transform.Find("punch").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("spit").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("tentacle").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("jump").GetComponent<StatBar>().BackToIni();
			break;
			case "punch":
				stats.transform.Find("health").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("spit").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("tentacle").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("jump").GetComponent<StatBar>().BackToIni();
			break;
			case "spit":
				stats.transform.Find("health").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("punch").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("tentacle").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("jump").GetComponent<StatBar>().BackToIni();
			break;
			case "tentacle":
				stats.transform.Find("health").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("punch").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("spit").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("jump").GetComponent<StatBar>().BackToIni();
			break;
			case "jump":
				stats.transform.Find("health").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("punch").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("spit").GetComponent<StatBar>().BackToIni();
				stats.transform.Find("tentacle").GetComponent<StatBar>().BackToIni();
			break;
		}

    }

	/// <summary>
	/// Button message handler; the sound plays even when SetStats returns early because of the
	/// pause.
	/// </summary>
	private void OnClickStats()
	{

		SetStats();
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
	}

	private void OnClickInventory()
	{

		SetInventory();
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
	}

	private void OnClickGear()
	{
		
		SetGear();
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
	}

	private void OnClickUnlockInventory()
	{
		Debug.Log("CLICK UNLOCK");
	}

	
}
