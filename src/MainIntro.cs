/*
 * Drives the intro: Start plays a full-screen trailer, loads the nine dialog lines and finds the
 * scene pieces, then timed Invokes remove the black cover, wake Cthulhu and show the text box,
 * first line and arrow. Each arrow click advances textID and either shows the next line a second
 * later or, after the last line, runs OnClickSkip, which animates everything out and, after 1.5
 * and then 2 more seconds, fades to black and loads the next scene.
 */
using UnityEngine;

public class MainIntro : MonoBehaviour {

	private string[] texts;
	
	public UILabel texto;
	
	private GameObject textoBack;
	private GameObject ojos;
	private GameObject arrow;
	private GameObject explode;
	private GameObject amigo;
	private GameObject black;
	
	private int textID;
	
	public GameObject blackTapa;
	
	public GameObject skipBot;
	
	public AudioSource backMusic;
	
	void Start () {
		
		Handheld.PlayFullScreenMovie("trailer.mp4",Color.black,FullScreenMovieControlMode.CancelOnInput);
		
		texts = new string[9]{
			"Ia! Ia!  Humble greetings, Your Royal Unspeakableness.",
			"I am called NYARLATHOTEP - \n Messenger of the Old Ones.",
			"Or would be, if anyone could pronounce it.",
			"As Messenger, I've been assigned to herald your accursed return.",
			"And might I simply say, Sir …",
			"It's about FTAGHN TIME.",
			"Now then! Let's get you back to THE SURFACE, shall we?",
			"You've got places to be, and WORLDS to END.",
			"Ia! Ia! \n THE MIGHTY CTHULHU EMERGES!"
		};
		
		textoBack = transform.Find("textoBack").gameObject;
		ojos = transform.Find("ojos").gameObject;
		arrow = transform.Find("arrow").gameObject;
		explode = transform.Find("explode").gameObject;
		amigo = transform.Find("amigo").gameObject;
		black = transform.Find("black").gameObject;
		
		textID = 0;
		
		GameData.instance.tutorialComplete = true;
		
		// AwakeCthulhu runs here and again when Amigo calls it, and each call schedules
		// ShowTextoBack.
		Invoke("AwakeCthulhu",2);
		Invoke("SacaTapa",0.5f);
		
		GameData.ga.LogScreen("Intro Screen");
	}
	
	void SacaTapa(){
		blackTapa.SetActive(false);
		skipBot.SetActive(true);
		amigo.SetActive(true);
		Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_ENTERSCREEN");
		backMusic.Play();
	}
	
	public void AwakeCthulhu(){
		Debug.Log("AwakeCthulhu");
		ojos.SetActive(true);
		Invoke("ShowTextoBack",1);
		
		Audio.GetInstance().audioManager.Play("sfx_big_finishing_taunt1");
		
	}
	
	public void OnClickArrow(){
		textID++;
		
		explode.SetActive(true);
		
		// The label animates down first; Texto hides it when that ends, and ShowTextByID shows it
		// again.
		texto.GetComponent<Animator>().SetBool("bottom",true);
		
		// With nine texts, the ninth click makes textID 9 and ends the intro instead of showing a
		// line.
		if(textID < texts.Length){
			Invoke("ShowTextByID",1);
		}else{
			OnClickSkip();
		}
	}
	
	void EnterBlack(){
		black.SetActive(true);
		Invoke("GotoNextLevel",2);
	}
	
	void GotoNextLevel(){
		// Sets the level to follow before switching to the Loading scene.
		GameData.load_level = "Level1";
		Application.LoadLevel("Loading");
	}
	
	void ShowTextoBack(){
		textoBack.SetActive(true);
		Invoke("ShowTextByID",0.5f);
		Invoke("ShowArrow",1.5f);
	}
	
	void ShowArrow(){
		arrow.SetActive(true);
	}
	
	void ShowTextByID(){
		Debug.Log(textID);
		texto.text = texts[textID];
		texto.gameObject.SetActive(true);
	}
	
	void OnClickSkip(){
		// The dialog's steps still pending are dropped, so nothing shows during the fade.
		CancelInvoke();
		skipBot.SetActive(false);
		texto.gameObject.SetActive(false);
		arrow.GetComponent<Animator>().SetBool("end",true);
		textoBack.GetComponent<Animator>().SetBool("out",true);
		amigo.GetComponent<Animator>().SetBool("out",true);
		Invoke("EnterBlack",1.5f);
		Invoke("HideAmigo",0.8f);
		Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_EXITSCREEN");
	}
	
	void HideAmigo(){
		amigo.SetActive(false);
	}
}
