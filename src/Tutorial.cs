/*
 * Runs a paused dialog with a companion character. A show call sets the global pause flag and
 * schedules Invoke steps that bring in the companion, then the text background, then the label,
 * then the arrow. Each arrow click moves to the next entry of textArray. After the last entry,
 * HideTutorial records the tutorial as seen and chains exit Invokes that clear the pause and reset
 * the companion. textArray is kept after hiding so ShowLastTutorial can replay it.
 */
using System;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	private void Awake()
	{
		// Everything starts hidden, and the companion's start position is saved so AmigoHide can
		// restore it after each exit. The object then stays inactive until a show call.
		this.texto.gameObject.SetActive(false);
		this.textoBack.SetActive(false);
		this.amigo.SetActive(false);
		this.arrow = base.transform.Find("arrow").gameObject;
		this.arrow.SetActive(false);
		this.amigoPosIni = this.amigo.transform.position;
		base.gameObject.SetActive(false);
	}

	public void ShowTutorial(string pTexto, bool pUseArrow, int id)
	{
		this.amigo.SetActive(false);
		// Cancels the exit steps still pending from the last dialog, so they cannot end the pause
		// or switch the companion off in the middle of this one.
		base.CancelInvoke("AmigoHide");
		base.CancelInvoke("AmigoOut");
		base.CancelInvoke("ToRemovePause");
		this.tutID = id;
		LevelData.game_pause = true;
		base.gameObject.SetActive(true);
		this.arrow.SetActive(false);
		// The single text is wrapped in a one-entry array, so the first ArrowClick ends the
		// dialog: textCount goes from 0 to 1, which equals Length 1.
		this.textArray = new string[]
		{
			pTexto
		};
		this.textCount = 0;
		// The companion appears at 0.1 s. OnAmigoIn runs at 1.5 s and shows the background at 1.7
		// s and the label at 2.7 s.
		base.Invoke("OnAmigoIn", 1.5f);
		base.Invoke("OnAmigoShow", 0.1f);
		Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_ENTERSCREEN");
		this.texto.text = pTexto;
		this.useArrow = pUseArrow;
		if (this.useArrow)
		{
			// At 3 s the arrow appears, just after the label at 2.7 s.
			base.Invoke("ShowArrowInvoke", 3f);
		}
		this.isShowing = true;
	}

	private void OnAmigoShow()
	{
		this.amigo.SetActive(true);
	}

	private void ShowArrowInvoke()
	{
		Debug.Log("ACT");
		this.arrow.SetActive(true);
	}

	public void ShowMultiTextTutorial(string[] pTexto, int id, string sound = null)
	{
		if (LevelData.gui != null)
		{
			LevelData.gui.HydeNyan();
		}
		base.CancelInvoke("AmigoHide");
		base.CancelInvoke("AmigoOut");
		base.CancelInvoke("ToRemovePause");
		Debug.Log("SHOW MULTI");
		this.tutID = id;
		LevelData.game_pause = true;
		base.gameObject.SetActive(true);
		this.textArray = pTexto;
		this.textCount = 0;
		this.amigo.SetActive(true);
		this.texto.text = pTexto[0];
		// The arrow is always used here, because clicking it is the only way to move past each
		// entry.
		this.useArrow = true;
		this.arrow.SetActive(false);
		base.Invoke("ShowArrowInvoke", 3f);
		base.Invoke("OnAmigoIn", 1.5f);
		if (sound != null)
		{
			Audio.GetInstance().audioManager.Play(sound);
		}
		else
		{
			Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_ENTERSCREEN");
		}
		this.isShowing = true;
	}

	public void ShowLastTutorial()
	{
		Debug.Log("ShowLastTutorial " + this.textArray);
		base.CancelInvoke("AmigoHide");
		if (this.textArray != null)
		{
			// Replays the stored texts under a random id from 0 to 999. The seen flag that
			// HideTutorial writes therefore goes to that id, not to the first step's id.
			this.ShowMultiTextTutorial(this.textArray, UnityEngine.Random.Range(0, 1000), null);
		}
	}

	public void HideTutorial()
	{
		this.texto.gameObject.SetActive(false);
		this.textoBack.GetComponent<Animator>().SetBool("out", true);
		base.Invoke("AmigoOut", 0.8f);
		this.arrow.SetActive(false);
		// Marks this id as seen for the current level. TutorialStep checks this flag to decide
		// between showing the dialog and only offering a replay.
		GameData.instance.SetTutorialStateByLevelAndPosition(LevelData.levelID, this.tutID, 1);
		// The pause lifts at 1 s, just after AmigoOut starts the exit at 0.8 s.
		base.Invoke("ToRemovePause", 1f);
	}

	private void ToRemovePause()
	{
		LevelData.game_pause = false;
	}

	private void AmigoOut()
	{
		this.textoBack.SetActive(false);
		this.amigo.GetComponent<Animator>().SetBool("out", true);
		base.Invoke("AmigoHide", 1f);
		// Clears the "out" flag 0.1 s after setting it, so the companion's next entrance does not
		// start with the flag still set.
		base.Invoke("DisbleAmigoVar", 0.1f);
		Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_EXITSCREEN");
	}

	private void DisbleAmigoVar()
	{
		this.amigo.GetComponent<Animator>().SetBool("out", false);
	}

	private void AmigoHide()
	{
		Debug.Log("HIDE");
		this.amigo.SetActive(false);
		// Puts the companion back at its saved start position for the next show.
		this.amigo.transform.position = this.amigoPosIni;
		this.isShowing = false;
	}

	public void OnAmigoIn()
	{
		base.Invoke("ShowTextoBack", 0.2f);
		base.Invoke("ShowTexto", 1.2f);
	}

	private void ShowTextoBack()
	{
		this.textoBack.SetActive(true);
	}

	private void ShowTexto()
	{
		this.texto.gameObject.SetActive(true);
	}

	public void ArrowClick()
	{
		Audio.GetInstance().audioManager.Play("sfx_DIALOGUE_CONTINUE_ARROW");
		this.textCount++;
		// Past the last entry, the click closes the dialog instead of indexing beyond the array.
		if (this.textCount >= this.textArray.Length)
		{
			this.HideTutorial();
		}
		else
		{
			this.UpdateTexto();
		}
	}

	private void UpdateTexto()
	{
		this.texto.text = this.textArray[this.textCount];
		// Entries containing this phrase replay the entrance sound.
		if (this.textArray[this.textCount].Contains("MANIACAL LAUGHTER"))
		{
			Audio.GetInstance().audioManager.Play("sfx_nyarlathotep_ENTERSCREEN");
		}
	}

	public GameObject textoBack;

	public GameObject amigo;

	public UILabel texto;

	private bool isin;

	private GameObject arrow;

	private bool useArrow;

	public bool isShowing;

	public string[] textArray;

	private int textCount;

	private int tutID;

	private Vector3 amigoPosIni;
}
