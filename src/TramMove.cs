using UnityEngine;

public class TramMove : MonoBehaviour {
	public float KMH;
	public float maxSpeed;
	public Transform currentWaypoint;
	public GameObject brake1,brake2;

	/// <summary>
	/// Derails the tram: it stops and can no longer be driven.
	/// </summary>
	public void CrashBleya () {
		KMH=0f;
		maxSpeed=0f;
	}
}
