/*
 * Holds per-tram salaries, reached through Instance once Awake has run.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour {
	public static GameInfo Instance;
	public int[] zarplats;

	void Awake () {
		Instance=this;
	}
}
