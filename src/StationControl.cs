using UnityEngine;

public class StationControl : MonoBehaviour {
	public Transform[] realSpawnPoints;
	public GameObject TramAnim;
	public string nameAnim;
	public Transform vihod;
	public Transform[] ptb;
	public int curSpP;
	public int zarplata;

	/// <summary>
	/// The current stop becomes the one active stop of the route.
	/// </summary>
	public void ActiveCurBusStop () {
		for (int i=0;i<realSpawnPoints.Length;i++) {
			realSpawnPoints[i].gameObject.SetActive(i==curSpP);
		}
	}
}
