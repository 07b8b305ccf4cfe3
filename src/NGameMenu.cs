/*
 * Shows the lost window on OnLost, through the Instance set in Awake.
 */
using UnityEngine;

public class NGameMenu : MonoBehaviour {
	public static NGameMenu Instance;
	public GameObject lostWindow;

	void Awake () {
		Instance=this;
	}

	public void OnLost () {
		lostWindow.SetActive(true);
	}
}
