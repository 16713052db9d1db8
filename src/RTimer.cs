using UnityEngine;

/// <summary>
/// Countdown on the engine clock (Time.time). reset starts it; time spent paused does not count.
/// </summary>
public class RTimer {

	private float seconds;
	private float startTime;
	private float pausedAt;
	private float pausedTotal;
	private bool paused;

	public void setSeconds(float seconds) {
		this.seconds = seconds;
	}

	/// <summary>
	/// Starts counting from now, running.
	/// </summary>
	public void reset() {
		startTime = Time.time;
		pausedTotal = 0;
		paused = false;
	}

	public void pause() {
		if (!paused) {
			paused = true;
			pausedAt = Time.time;
		}
	}

	public void resume() {
		if (paused) {
			pausedTotal += Time.time - pausedAt;
			paused = false;
		}
	}

	public bool isPaused() {
		return paused;
	}

	public bool ended() {
		float now = paused ? pausedAt : Time.time;
		return now - startTime - pausedTotal >= seconds;
	}
}
