/*
 * Pause menu. Its two volume bars mirror GameData.music and GameData.fx, which are kept as whole
 * numbers from 0 to 100. The bars' change handlers are attached only while the panel is enabled.
 * Buttons resume play, reload the level, go to the map, open the shop, or show the sound popup;
 * father must be assigned in the editor.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {
	Animator animator;
	public GameGUI father;
	GameObject soundPopUp;
	UIScrollBar sound;
	UIScrollBar music;
	CameraVolume cv;

	void Awake () {
		soundPopUp = transform.Find("SoundVolumePanel").gameObject;
		sound = soundPopUp.transform.Find("sound").GetComponent<UIScrollBar>();
		music = soundPopUp.transform.Find("music").GetComponent<UIScrollBar>();
		cv = Camera.main.GetComponent<CameraVolume>();
		// Stored volumes run 0–100 and the bars run 0–1, so 80 becomes 0.8.
		music.scrollValue = GameData.instance.music / 100f;
		sound.scrollValue = GameData.instance.fx / 100f;
	}

	void OnEnable () {
		// Subscribing here and removing in OnDisable keeps one handler per bar however often the
		// panel reopens.
		sound.onChange += OnChangeScroll;
		music.onChange += OnChangeScroll;
	}

	void OnDisable () {
		sound.onChange -= OnChangeScroll;
		music.onChange -= OnChangeScroll;
	}

	void OnChangeScroll(UIScrollBar sb){
		// Bars are told apart by GameObject name; any bar not named "music" sets fx, and 0.456
		// stores 46. Only a music change updates the camera volume.
		if(sb.name == "music"){
			GameData.instance.music = Mathf.RoundToInt(sb.scrollValue * 100);
			cv.ChangeCameraVolume();
		}
		else{
			GameData.instance.fx = Mathf.RoundToInt(sb.scrollValue * 100);
		}
	}

	void OnPanelOut(){
		Debug.Log("father "+father);
		father.HidePausePanel();
	}

	void OnClickButton(GameObject bot){
		switch(bot.name){
		case "resume":
			// Time is restored before HidePausePanel so its delayed hide can fire, and before each
			// scene load so the next scene does not start frozen.
			Time.timeScale = 1;
			father.HidePausePanel();
			Audio.GetInstance().audioManager.Play("sfx_pause_unpause2");
			break;
		case "restart":
			Time.timeScale = 1;
			// Uses the zero-based levelNames, so level 3 reloads levelNames[2].
			GameData.load_level = GameData.levelNames[LevelData.level.levelID-1];
			Application.LoadLevel("Loading");
			break;
		case "map":
			Time.timeScale = 1;
			GameData.load_level = "Map";
			Application.LoadLevel("Loading");
			break;
		case "shop":
			// The shop path leaves Time.timeScale unchanged.
			LevelData.LoadShop();
			break;
		case "sound":
			soundPopUp.SetActive(true);
			break;
		}

	}

	void ClosePopUp(){
		soundPopUp.SetActive(false);
	}

}
