/*
 * Runs the shop screen: Start shows the star count, dresses the character in the first equipped
 * gear item and, on a first visit, plays a welcome tutorial that holds market_pause until it
 * closes. The back button shows a farewell tutorial on a first visit and unloads the shop after
 * five seconds; otherwise it unloads the shop at once. Tutorial state is keyed by marketID and a
 * position number.
 */
using UnityEngine;

public class Market : MonoBehaviour {

	public UILabel stars;
	public int marketID = 90;
	public Tutorial tutorial;
	public Transform hats;
	private Transform backbot;
	public LeftPanel leftPanel;
	public UIDraggablePanel dragPanel;
	// Use this for initialization
	void Awake () 
	{
		// Dragging stays off until Start or the end of the welcome tutorial turns it on.
		dragPanel.enabled = false;

	}

	void Start () 
	{
		backbot = transform.Find("bottomLeft/backBot");
		stars.text = GameData.instance.chaosStars.ToString();
		LevelData.market_pause = false;

		// Any value set in the Inspector is replaced here.
		marketID = 129;

		leftPanel = transform.Find("left_panel").GetComponent<LeftPanel>();

		if (!GameData.instance.GetTutorialStateByLevelAndPosition(marketID,0))
		{
			LevelData.market_pause = true;
			string[] comments = {"Welcome to the CHAOS SHOP, sir. How might I be of assistance?"};
			// Time must run so the tutorial can play and the repeating invoke, which counts scaled
			// time, can fire.
			Time.timeScale = 1;
			InvokeRepeating("SeTimeLapse", 1, 1);
			tutorial.ShowMultiTextTutorial(comments, 0);
		}
		else
		{
			dragPanel.enabled = true;
		}

		// Only the first gear entry marked "putted" is worn.
		for(int i =0; i < GameData.instance.gear.Length; i++)
		{
			if (GameData.instance.gear[i].type == "putted")
			{
				DressCthulhu(GameData.instance.gear[i].name);
				break;
			}
		}

		GameData.ga.LogScreen("Shop Screen");
	}

	/// <summary>
	/// Polls once a second; when the tutorial closes it freezes time, stops polling, lifts the
	/// pause and enables dragging.
	/// </summary>
	private void SeTimeLapse()
	{
		if (!tutorial.isShowing)
		{
			Time.timeScale = 0;
			CancelInvoke("SeTimeLapse");
			LevelData.market_pause = false;
			Debug.Log("CANCEL");
			dragPanel.enabled = true;
		}
	}

	/// <summary>
	/// Hides every child of hats and shows the ones whose name matches; if no name matches, all
	/// stay hidden.
	/// </summary>
	public void DressCthulhu(string name)
	{
		for (int i =0; i < hats.childCount; i++)
		{
			GameObject o = hats.GetChild(i).gameObject;
			o.SetActive(false);
			if (o.name == name)
			{
				o.SetActive(true);
			}
		}
	}

	public void UpdateStars()
	{
		stars.text = GameData.instance.chaosStars.ToString();
	}

	private void OnClickBack()
	{
		Audio.GetInstance().audioManager.Play("sfx_NEXT_BUTTON");
		backbot.gameObject.SetActive(false);
		if (!GameData.instance.GetTutorialStateByLevelAndPosition(marketID,1))
		{
			LevelData.market_pause = true;
			LevelData.game_pause = false;
			// Time is set to run so the five-second Invoke, which uses scaled time, actually
			// fires.
			Time.timeScale = 1;

			tutorial.ShowTutorial("Thank you, sir! It's been a pleasure facilitating your malevolence.", false, 1);
			Invoke("GotoHell", 5);
		}
		else
		{
			GotoHell();
		}
	}

	private void GotoHell()
	{
		LevelData.game_pause = true;
		LevelData.UnloadShop();
	}

}
