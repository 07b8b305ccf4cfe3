/*
 * Holds a tram model's exit point, seats and two halo objects.
 */
using UnityEngine;

public class TramAI : MonoBehaviour {
	public Transform vihod;
	public Transform[] pointsToSit;
	public GameObject halo1,halo2;
}
