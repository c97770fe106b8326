/*
 * Tracks a one-shot timeout against Time.time, plus a separate repeating interval check.
 */
using UnityEngine;

public class TimeTrigger {
	public TimeTrigger() {
		isSetTimer = false;
	}

	public void Cancel() {
		isSetTimer = false;
	}

	public void Set(float endSeconds_) {
		isSetTimer = true;
		startTime = Time.time;
		endSeconds = endSeconds_;
	}

	public bool IsEnd() {
		// Fires once per Set: more than endSeconds must pass, and firing cancels the timer.
		if( isSetTimer && (Time.time - startTime > endSeconds) ) {
			Cancel();
			return true;
		}
		return false;
	}

	public bool IsTimeInterval(float intervalSeconds_) {
		// Independent of Set; lastIntervalTime starts at 0.
		if(Time.time - lastIntervalTime > intervalSeconds_) {
			lastIntervalTime = Time.time;
			return true;
		}
		return false;
	}

	private float startTime;
	private float endSeconds;
	private float lastIntervalTime;
	private bool isSetTimer;
}
