/*
 * Plays one-shot sound effects by spawning a temporary GameObject with an AudioSource, either
 * parented to an emitter transform or placed at a world point. String overloads load the clip from
 * Resources under Sounds/. Shorter overloads fill in the default emitter, a volume from
 * GameData.instance.fx scaled from 0–100 to 0–1, and pitch 1, then reach one of the two
 * four-argument overloads that do the work.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private Transform defaultEmitter;
	public bool mute = false;
	private AudioClip GetAudioClip(string resource)
	{
		// A missing asset, or one that is not an AudioClip, gives null here.
		AudioClip loaded = Resources.Load("Sounds/" + resource) as AudioClip;
		return loaded;
	}

	void Awake()
	{
		defaultEmitter = this.transform;
	}
	
	public AudioSource Play(string clip , Transform emitter)
	{
		return Play(GetAudioClip(clip),emitter);
	}

	public AudioSource Play(string clip)
	{
		return Play(GetAudioClip(clip));
	}
	
	public AudioSource Play(AudioClip clip)
	{
		// Only reached if Awake has not yet set the emitter; a new stand-alone GameObject then
		// serves as the default.
		if(defaultEmitter == null)
		{
			defaultEmitter = new GameObject("Audio").transform;
		}
		return Play (clip, defaultEmitter);
	}

	private int countSound = 0;
	private float waitTime = 0.2f;
	private int maxSounds = 2;
	public AudioSource Play(AudioClip clip, Transform emitter)
	{
		// Example: fx of 75 gives volume 0.75.
		return Play(clip, emitter, (GameData.instance.fx/100f) ,1f);
	}

	public AudioSource Play(AudioClip clip, Transform emitter, float volume)
	{
		return Play(clip, emitter, volume ,1f);
	}
	
	public AudioSource Play(AudioClip clip, Transform emitter, float volume, float pitch)
	{
		countSound ++;
		GameObject go = new GameObject("Audio: "+clip.name);
		go.transform.position = emitter.position;
		go.transform.parent = emitter;

		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		// When muted the source still plays at zero volume, so the returned AudioSource and its
		// timed destruction behave the same either way.
		if(!mute)
			source.volume = volume;
		else
			source.volume = 0;
		source.pitch = pitch;
		source.maxDistance = 800;
		source.minDistance = 0;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.Play();
		// The object removes itself after clip.length seconds, so callers need not clean up the
		// returned source.
		Destroy (go , clip.length);
		return source;
	}

	private void OnDestroy()
	{
		CancelInvoke("OnSoundCount");
	}

	private void OnSoundCount()
	{
		Debug.Log("CON");
		countSound = 0;
	}

	///////////////////////////
	//Aqui van las funciones que reproducen con un vector de posicion en ves de la posicion de un transform
	///////////////////////////
	public AudioSource Play(string clip , Vector3 point)
	{
		return Play(GetAudioClip(clip),point);
	}
	public AudioSource Play(AudioClip clip, Vector3 point)
	{
		return Play(clip, point, (GameData.instance.fx/100f) ,1f);
	}
	
	public AudioSource Play(AudioClip clip, Vector3 point, float volume)
	{
		return Play(clip, point, volume ,1f);
	}
	
	public AudioSource Play(AudioClip clip, Vector3 point, float volume, float pitch)
	{
		// Unlike the transform version, the object is left unparented, so the sound stays where it
		// was placed.
		GameObject go = new GameObject("Audio: "+clip.name);
		go.transform.position = point;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		if(!mute)
			source.volume = volume;
		else
			source.volume = 0;
		source.pitch = pitch;
		source.maxDistance = 800;
		source.minDistance = 0;
		source.rolloffMode = AudioRolloffMode.Linear;
		source.Play();
		Destroy (go , clip.length);
		return source;
	}
}
