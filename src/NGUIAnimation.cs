using UnityEngine;

/// <summary>
/// Flip-book for a UI sprite: PlayAnimation shows frames one after another at fps, on the engine
/// clock, and stops on the last one.
/// </summary>
public class NGUIAnimation : MonoBehaviour {

	public UISprite sprite;
	public string[] frames;
	public float fps = 20f;

	private bool playing;
	private float elapsed;

	public void PlayAnimation() {
		if (sprite == null) {
			sprite = GetComponent<UISprite>();
		}
		if (sprite == null || frames == null || frames.Length == 0) {
			return;
		}
		elapsed = 0f;
		playing = true;
		sprite.spriteName = frames[0];
	}

	void Update () {
		if (!playing) {
			return;
		}
		elapsed += Time.deltaTime;
		int frame = (int)(elapsed * fps);
		if (frame >= frames.Length) {
			frame = frames.Length - 1;
			playing = false;
		}
		sprite.spriteName = frames[frame];
	}
}
