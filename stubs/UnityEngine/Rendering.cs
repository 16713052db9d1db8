// Stand-in for the Unity engine's rendering side: Renderer, SpriteRenderer, Sprite, Material, Camera, ParticleSystem, Animator, GUITexture (no engine on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material ()
		{
		}

		public Material (Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Sprite : Object
	{
		public Rect rect { get; set; }
	}

	/// Nothing is drawn; the values are kept for the scripts that read them.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// The first enabled camera on an active scene object tagged "MainCamera".
		public static Camera main
		{
			get {
				foreach (GameObject go in EngineHost.sceneObjects) {
					if (go.destroyed || go.tag != "MainCamera" || !go.activeInHierarchy)
						continue;
					foreach (Component c in go.components) {
						Camera cam = c as Camera;
						if (cam != null && !cam.destroyed && cam.enabled)
							return cam;
					}
				}
				return null;
			}
		}

		/// No projection here: the screen point is taken as an offset from the camera position.
		public Vector3 ScreenToWorldPoint (Vector3 position)
		{
			return transform.position + position;
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			return position - transform.position;
		}
	}

	/// No particles are simulated: Play/Stop switch isPlaying.
	public class ParticleSystem : Component
	{
		bool playing;

		public float duration = 5f;
		public bool loop = true;
		public uint randomSeed;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }

		public void Play ()
		{
			playing = true;
		}

		public void Stop ()
		{
			playing = false;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string stateName;

		public bool IsName (string name)
		{
			return (stateName ?? "") == name;
		}
	}

	/// <summary>
	/// No animation runs: parameters are kept (triggers read as bools, as in the engine) and the
	/// current state is the one the host set with EngineHost.SetAnimatorState.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		internal string stateName = "";

		public bool logWarnings { get; set; } = true;
		public float speed { get; set; } = 1f;

		public void SetBool (string name, bool value) { bools[name] = value; }
		public bool GetBool (string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetFloat (string name, float value) { floats[name] = value; }
		public float GetFloat (string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetInteger (string name, int value) { ints[name] = value; }
		public int GetInteger (string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetTrigger (string name) { bools[name] = true; }
		public void ResetTrigger (string name) { bools[name] = false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.stateName = stateName;
			return info;
		}
	}

	public class GUIElement : Behaviour
	{
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
}
