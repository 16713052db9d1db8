/*
 * Posts a level-dependent brag message to the player's Facebook feed. FB.Init starts in Awake.
 * ExecFBInit then logs in if needed, and both paths meet in OnLoggedIn, which requests the
 * player's id and first name. GetNameCallback turns the first name and the current level into a
 * message through GetMessageByLevel and hands it to FB.Feed, whose result is only logged.
 * OnHideUnity pauses game time while the SDK hides the game.
 */
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public class FacebookConnect : MonoBehaviour
{
	/// <summary>
	/// Cleared in Awake and set by SetInit once FB.Init reports completion.
	/// </summary>
	private bool enabled;

	// Profile requests made again after an error since the last login; a few are tried, then none.
	private int nameRetries;

	private void Awake()
	{
		this.enabled = false;
		// Registers SetInit for init completion and OnHideUnity for when the SDK covers or
		// uncovers the game.
		FB.Init(new InitDelegate(this.SetInit), new HideUnityDelegate(this.OnHideUnity), null);
	}

	public void ExecFBInit()
	{
		// Email and publishing permissions are requested only when there is no session. An
		// existing session goes straight to the profile request.
		if (!FB.IsLoggedIn)
		{
			FB.Login("email,publish_actions", new FacebookDelegate(this.LoginCallback));
			return;
		}
		this.OnLoggedIn();
	}

	private void LoginCallback(FBResult result)
	{
		Debug.Log("LoginCallback Error " + result.Error);
		Debug.Log("LoginCallback Text " + result.Text);
		// Logs the raw result either way, but continues only if the SDK now reports a session, so
		// a cancelled or failed login ends here.
		if (FB.IsLoggedIn)
		{
			this.OnLoggedIn();
		}
	}

	private void OnLoggedIn()
	{
		Debug.Log("Logged in. ID: " + FB.UserId);
		// Each login starts GetNameCallback with a fresh retry count.
		this.nameRetries = 0;
		FB.API("/me?fields=id,first_name", HttpMethod.GET, new FacebookDelegate(this.GetNameCallback), null);
	}

	private void GetNameCallback(FBResult result)
	{
		Debug.Log("APICallback " + result.Error);
		if (result.Error != null)
		{
			Debug.LogError(result.Error);
			// Post-increment compares the old value: 0, 1 and 2 pass and 3 fails. That allows the
			// first request plus up to three repeats, and each repeat comes back into this method.
			if (this.nameRetries++ < 3)
			{
				FB.API("/me?fields=id,first_name", HttpMethod.GET, new FacebookDelegate(this.GetNameCallback), null);
			}
			return;
		}
		Dictionary<string, string> profile = Util.DeserializeJSONProfile(result.Text);
		// Only the first_name field of the parsed response is used, and only for the message text.
		string firstName = profile["first_name"];
		string messageByLevel = this.GetMessageByLevel(firstName);
		string storeLink = "https://play.google.com/store/apps/details?id=com.evderen.cthulhu";
		// Targets guest if the session ended in the meantime. The level message fills two text
		// arguments, and OnFeedComplete only logs the outcome.
		FB.Feed(FB.IsLoggedIn ? FB.UserId : "guest", storeLink, "Brawl of Cthulhu", messageByLevel, messageByLevel, "http://evderen.com/GAMES/cthulhu/icon/icon114.png", string.Empty, "Brag", storeLink, string.Empty, null, new FacebookDelegate(this.OnFeedComplete));
	}

	private void OnFeedComplete(FBResult result)
	{
		Debug.Log("OnFeedComplete Error " + result.Error);
		Debug.Log("OnFeedComplete Text " + result.Text);
	}

	/// <summary>
	/// With no current level, returns the opening-level line with the name and no percentage.
	/// Otherwise returns the line for the level ID plus the destruction percentage shown on the win
	/// screen.
	/// </summary>
	private string GetMessageByLevel(string name)
	{
		string message = string.Empty;
		if (LevelData.level == null)
		{
			message = "Ia! Ia!  (--NAME--) just rose from the RUINS OF R'LYEH in BRAWL OF CTHULHU for iPad!";
			return message.Replace("(--NAME--)", name);
		}
		// Level IDs without a case fall to default, which reuses the opening-level line.
		switch (LevelData.level.levelID)
		{
			case 1:
			message = "Ia! Ia!  (--NAME--) just rose from the RUINS OF R'LYEH in BRAWL OF CTHULHU for iPad!";
			break;
			case 2:
			message = "Unlike you, (--NAME--) totally just dominated CARGO BAY in BRAWL OF CTHULHU for iPad!";
			break;
			case 3:
			message = "BLAM! (--NAME--) just showed OCEANSIDE DRIVE what's what in BRAWL OF CTHULHU for iPad!";
			break;
			case 4:
			message = "DING DONG! (--NAME--) just delivered a hot slice of doom to SUBURBIA in BRAWL OF CTHULHU for iPad!";
			break;
			case 5:
			message = "SPLAT!  (--NAME--) just subjugated the HIVE QUEEN LARVA in BRAWL OF CTHULHU for iPad!";
			break;
			case 6:
			message = "It's a squid! It's a god! It's (--NAME--) totally leveling SAN DIABLO CITY in BRAWL OF CTHULHU for iPad!";
			break;
			case 7:
			message = "BOOOM BABY! (--NAME--) just dominated BOOMTOWN in BRAWL OF CTHULHU for iPad!";
			break;
			case 8:
			message = "Ice to meet you! (--NAME--) just snowplowed DUNWICH DRIFTS in BRAWL OF CTHULHU for iPad!";
			break;
			case 9:
			message = "Oh SNAP! (--NAME--) just delivered a hot, tentacle sandwich to the MI-GO SWARM LORD in BRAWL OF CTHULHU for iPad!";
			break;
			case 10:
			message = "Step right up! (--NAME--) just closed down PLACID ISLAND AMUSEMENT PARK with his fist in BRAWL OF CTHULHU for iPad!";
			break;
			case 11:
			message = "Here to DA ... GON tomorrow! (--NAME--) just wiped INNSMOUTH HARBOR off the map in BRAWL OF CTHULHU for iPad!";
			break;
			case 13:
			message = "SCHOOLED! (--NAME--) just tentacle-whipped MISKATONIC UNIVERSITY in BRAWL OF CTHULHU for iPad!";
			break;
			case 14:
			message = "There can be only one! (--NAME--) just converted MECHA-THULHU into scrap in BRAWL OF CTHULHU for iPad!";
			break;
			case 15:
			message = "YUGGOTH to be kidding me! (--NAME--) just dethroned the MI-GO HIVE QUEEN in BRAWL OF CTHULHU for iPad!";
			break;
			default:
			message = "Ia! Ia!  (--NAME--) just rose from the RUINS OF R'LYEH in BRAWL OF CTHULHU for iPad!";
			break;
		}
		// The percentage is copied as already-formatted text from the win screen GUI, so that GUI
		// must exist whenever a level is set. For example, a text of 75 appends 75 followed by a
		// percent sign.
		message = message + " Destrcution Percent: " + LevelData.gui.win.destructionPercent.text + "%";
		// Replace swaps every occurrence of the token for the first name.
		message = message.Replace("(--NAME--)", name);
		Debug.Log("message " + message);
		return message;
	}

	private void SetInit()
	{
		this.enabled = true;
		if (FB.IsLoggedIn)
		{
			Debug.Log("Already logged in");
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("OnHideUnity");
		// false means the SDK is showing its own UI over the game. timeScale 0 freezes time-based
		// updates until the game is reported shown again, which restores normal speed 1.
		if (!isGameShown)
		{
			Time.timeScale = 0f;
			return;
		}
		Time.timeScale = 1f;
	}
}
