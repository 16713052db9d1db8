// Stand-in for the Unity engine's audio: AudioClip, AudioSource, AudioListener (no engine on this machine).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }

		/// A clip named after the file; its length in seconds is the data size over the byte rate.
		internal static AudioClip FromWav (string name, string file)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			using (BinaryReader r = new BinaryReader(File.OpenRead(file))) {
				if (r.BaseStream.Length < 12 || Encoding.ASCII.GetString(r.ReadBytes(4)) != "RIFF")
					return clip;
				r.ReadUInt32();
				r.ReadBytes(4);
				uint byteRate = 0;
				while (r.BaseStream.Position + 8 <= r.BaseStream.Length) {
					string id = Encoding.ASCII.GetString(r.ReadBytes(4));
					uint size = r.ReadUInt32();
					long next = r.BaseStream.Position + size + (size & 1);
					if (id == "fmt " && size >= 12) {
						r.ReadBytes(8);
						byteRate = r.ReadUInt32();
					}
					else if (id == "data") {
						if (byteRate > 0)
							clip.length = (float)((double)size / byteRate);
						break;
					}
					r.BaseStream.Position = next;
				}
			}
			return clip;
		}
	}

	/// <summary>
	/// Plays nothing audible: after Play it reports isPlaying until Stop or, when not looping, until
	/// the clip's length has passed on the engine clock.
	/// </summary>
	public class AudioSource : Behaviour
	{
		bool playing;
		double startTime;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		public bool isPlaying
		{
			get {
				if (!playing || clip == null || !enabled || !gameObject.activeInHierarchy)
					return false;
				return loop || Time.now - startTime < clip.length;
			}
		}

		public void Play ()
		{
			playing = clip != null;
			startTime = Time.now;
		}

		public void Stop ()
		{
			playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
