using UnityEngine;

/// <summary>
/// Holds one target transform, which the tests expect is the player tram.
/// </summary>
public class BrakeZoneControl : MonoBehaviour {
	public Transform target;
}
