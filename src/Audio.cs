/*
 * Lazily builds one shared Audio whose constructor spawns a GameObject carrying an AudioManager
 * for sound playback.
 */
using UnityEngine;

public class Audio {

	private static Audio audio = null;
	public AudioManager audioManager;
	public Audio()
	{

		GameObject go = new GameObject("Audio");
		audioManager = go.AddComponent(typeof(AudioManager)) as AudioManager;
	}

	public static Audio GetInstance()
	{
		if(audio == null)
		{
			audio = new Audio();
		}

		return audio;
	}
}
