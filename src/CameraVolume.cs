/*
 * Keeps every AudioSource on this object at the music volume from GameData, stopping them on Awake
 * and restarting them looped whenever the component is enabled.
 */
using UnityEngine;

public class CameraVolume : MonoBehaviour
{
	private AudioSource[] sources;

	private void Awake()
	{
		sources = GetComponents<AudioSource> ();
		if (sources != null)
		{
			foreach(AudioSource source in sources)
			{
				source.Stop();
			}
		}
		ChangeCameraVolume ();
	}

	private void OnEnable()
	{
		foreach(AudioSource source in sources)
		{
			source.Play();
			source.loop = true;
		}

	}

	public void ChangeCameraVolume ()
	{
		if (sources != null)
		{
			foreach(AudioSource source in sources)
			{
				source.volume = GameData.instance.music/100f;
			}
		}
	}
}
