using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Tints the object's sprites (its own and its children's) toward tinta over speedIn seconds and,
/// when HitMe is told so, back to their own colours over speedOut seconds.
/// </summary>
public class TintSprite : MonoBehaviour {

	public Color tinta = Color.red;
	public float speedIn = 0.1f;
	public float speedOut = 0.1f;

	private List<SpriteRenderer> sprites = new List<SpriteRenderer>();
	private List<Color> originals = new List<Color>();
	private bool tintingIn;
	private bool tintingOut;
	private bool goBack;
	private float progress;

	/// <summary>
	/// Gathers the sprites, inactive ones too, and takes their present colours as their own.
	/// </summary>
	public void initialize() {
		sprites.Clear();
		originals.Clear();
		sprites.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
		foreach (SpriteRenderer sr in sprites) {
			originals.Add(sr.color);
		}
	}

	/// <summary>
	/// Starts a tint; back says whether the sprites return to their colours afterwards.
	/// </summary>
	public void HitMe(bool back) {
		goBack = back;
		tintingIn = true;
		tintingOut = false;
		progress = 0f;
	}

	void Update () {
		if (tintingIn) {
			progress = Step(progress, speedIn);
			Apply(progress);
			if (progress >= 1f) {
				tintingIn = false;
				tintingOut = goBack;
				progress = 0f;
			}
		} else if (tintingOut) {
			progress = Step(progress, speedOut);
			Apply(1f - progress);
			if (progress >= 1f) {
				tintingOut = false;
			}
		}
	}

	float Step(float p, float seconds) {
		if (seconds <= 0f) {
			return 1f;
		}
		p += Time.deltaTime / seconds;
		return p > 1f ? 1f : p;
	}

	/// <summary>
	/// amount 0 is the sprites' own colours, 1 is tinta.
	/// </summary>
	void Apply(float amount) {
		for (int i = 0; i < sprites.Count; i++) {
			if (sprites[i] != null) {
				// The alpha is left as it is (Cthulhu blinks through it while respawning).
				Color c = Color.Lerp(originals[i], tinta, amount);
				c.a = sprites[i].color.a;
				sprites[i].color = c;
			}
		}
	}
}
