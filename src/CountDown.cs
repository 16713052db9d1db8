/*
 * Plays a countdown cue by index, from 0 for "Count-3" to 3 for "Count-GO". The sounds array is
 * filled in Start.
 */
using UnityEngine;

public class CountDown : MonoBehaviour
{
	private string[] sounds;

	private void Start()
	{
		this.sounds = new string[]
		{
			"Count-3",
			"Count-2",
			"Count-1",
			"Count-GO"
		};
	}

	private void OnEndAnimation()
	{
	}

	private void playSound(int id)
	{
		Audio.GetInstance().audioManager.Play(this.sounds[id]);
	}
}
