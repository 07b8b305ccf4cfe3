/*
 * Holds two pivots and a driver object, taken from the chosen tram.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	public Transform pivotInsdie,pivotInside2;
	public GameObject vodilaBoris;
}
