/*
 * Sets up the level's route and the player's tram before play. Awake moves on to the next route
 * number stored in PlayerPrefs. Start then picks that route's spawn points, bus stops and bots,
 * and loads the chosen tram model from Resources. It parents the model under tramPlayer and passes
 * its parts to the station controller, TramMove and the follow camera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGenerate : MonoBehaviour {
	public MouseOrbit followCamera;
	public Transform firstPosCam;
	public GameObject tramPlayer;
	GameObject curTramp;
	public Transform[] generatePositions;

	int numBus;
	Transform[] currSpawnPointsMarsh;

	public Transform[] SpawnPointsMarshrut1,SpawnPointsMarshrut2,SpawnPointsMarshrut3;

	public GameObject bot1,bot2;

	public StationControl tramContr;
	public BrakeZoneControl brakezoneContr;

	public Transform[] busStops1,busStops2,busStops3;

	public string mainPath;
	public string[] CarNames,animNames;
	public int numRoute;
	void Awake () {
		int buildIndex = SceneManager.GetActiveScene().buildIndex;
		// Scene 3 alternates between routes 0 and 1, while other scenes cycle through 0, 1 and 2.
		// With no stored value GetInt returns 0, so the first load uses route 1.
		if (buildIndex == 3)
		{
			numRoute = PlayerPrefs.GetInt("numberRoute");
			if (numRoute == 0)
			{
				numRoute = 1;
			} else
			{
				numRoute = 0;
			}
			PlayerPrefs.SetInt("numberRoute", numRoute);
		} else
		{
			numRoute = PlayerPrefs.GetInt("numberRoute2");
			if (numRoute == 0)
			{
				numRoute = 1;
			} else if (numRoute == 1)
			{
				numRoute = 2;
			} else
			{
				numRoute = 0;
			}
			PlayerPrefs.SetInt("numberRoute2", numRoute);
		}
	}

	void Start () {
		numBus = PlayerPrefs.GetInt ("ChoosenBus");
		if (numRoute==0) {
			currSpawnPointsMarsh=SpawnPointsMarshrut1;
			tramContr.realSpawnPoints=busStops1;
			bot2.SetActive(true);
			bot1.SetActive(false);
		}
		if (numRoute==1) {
			currSpawnPointsMarsh=SpawnPointsMarshrut2;
			tramContr.realSpawnPoints=busStops2;
			bot1.SetActive(true);
			bot2.SetActive(false);
		}
		if (numRoute==2) {
			currSpawnPointsMarsh=SpawnPointsMarshrut3;
			tramContr.realSpawnPoints=busStops3;
			bot1.SetActive(true);
			bot2.SetActive(true);
		}
		// The player starts at a random spawn point on the route. TramMove also gets that point as
		// its first waypoint, and the station controller gets its index as curSpP.
		int rndi=Random.Range(0,currSpawnPointsMarsh.Length);
		tramPlayer.transform.position = currSpawnPointsMarsh[rndi].position;
		tramPlayer.transform.rotation = currSpawnPointsMarsh[rndi].rotation;
		// The model path is mainPath plus CarNames[numBus]. numBus also indexes generatePositions,
		// animNames and zarplats, so these arrays must line up by bus index.
		curTramp=Instantiate(Resources.Load(mainPath+CarNames[numBus]),generatePositions[numBus].position,generatePositions[numBus].rotation) as GameObject;
		curTramp.transform.parent = tramPlayer.transform;
		curTramp.name = CarNames [numBus];
		tramContr.TramAnim = curTramp;
		tramContr.nameAnim = animNames[numBus];
		tramContr.vihod = curTramp.GetComponent<TramAI>().vihod;
		tramContr.ptb = curTramp.GetComponent<TramAI>().pointsToSit;
		tramPlayer.GetComponent<TramMove>().currentWaypoint = currSpawnPointsMarsh [rndi];
		tramPlayer.GetComponent<TramMove>().brake1=curTramp.GetComponent<TramAI>().halo1;
		tramPlayer.GetComponent<TramMove> ().brake2 = curTramp.GetComponent<TramAI> ().halo2;
		tramContr.curSpP = rndi;
		tramContr.zarplata = GameInfo.Instance.zarplats[numBus];
		tramContr.ActiveCurBusStop ();
		
		// Top speed depends on the chosen bus index; any other index gets 40.
		switch (numBus) {
		case 0:tramPlayer.GetComponent<TramMove>().maxSpeed = 40f;break;
		case 1:tramPlayer.GetComponent<TramMove>().maxSpeed = 50f;break;
		case 2:tramPlayer.GetComponent<TramMove>().maxSpeed = 60f;break;
		case 3:tramPlayer.GetComponent<TramMove>().maxSpeed = 70f;break;
		case 4:tramPlayer.GetComponent<TramMove>().maxSpeed = 80f;break;
		case 5:tramPlayer.GetComponent<TramMove>().maxSpeed = 85f;break;
		default: tramPlayer.GetComponent<TramMove>().maxSpeed = 40f;break;
		}

		followCamera.transform.position = firstPosCam.position;
		followCamera.transform.rotation = firstPosCam.rotation;
		// The camera needs the model to have children named pivotInside, pivotInside2 and
		// Body/newBoris.
		followCamera.pivotInsdie = curTramp.transform.FindChild("pivotInside");
		followCamera.pivotInside2 = curTramp.transform.FindChild("pivotInside2");
		followCamera.vodilaBoris = curTramp.transform.FindChild("Body").FindChild("newBoris").gameObject;
		brakezoneContr.target = tramPlayer.transform;

		// tramPlayer is enabled only after all its references are set.
		tramPlayer.SetActive(true);
    }
}
