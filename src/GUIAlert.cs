/*
 * Drives an alert panel in two modes, a loading indicator alone or a message with a close button,
 * each toggling child objects before activating the panel; hiding deactivates it entirely.
 */
using UnityEngine;

public class GUIAlert : MonoBehaviour {

	public GameObject loading;

	public UILabel texto;

	public GameObject close;

	// Use this for initialization
	void Start () {
		// Starts hidden, so the panel appears only after a Show call.
		HideLoadingAlert ();
	}

	public void ShowLoadingAlert() {
		Debug.Log ("Loading");
		gameObject.SetActive (true);
		loading.SetActive (true);
		texto.gameObject.SetActive (false);
		close.SetActive (false);
		gameObject.SetActive (true);
	}

	public void HideLoadingAlert() {
		gameObject.SetActive (false);
	}

	public void ShowTextAlert(string pTexto) {
		Debug.Log ("text");
		loading.SetActive (false);
		texto.gameObject.SetActive (true);
		close.SetActive (true);
		texto.text = pTexto;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Same effect as HideLoadingAlert, for either mode.
	/// </summary>
	void OnClickClose() {
		gameObject.SetActive (false);
	}

}
