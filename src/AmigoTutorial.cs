using UnityEngine;

public class AmigoTutorial : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Needs a Tutorial component on the parent; without one this throws.
	/// </summary>
	void OnAnimIntroEnd () {
		transform.parent.GetComponent<Tutorial>().OnAmigoIn();
	}
}
