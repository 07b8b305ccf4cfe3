// Unity's part: builds the level's scene in code, with blank placeholders for art, and runs the loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the menu would have saved before the level loads.
PlayerPrefs.SetInt("ChoosenBus", 2);
// The fines come off this saved value: a 100 fine leaves 900.
PlayerPrefs.SetInt("SMoney", 1000);
// PlayerPrefsX keeps the array as the string "1,0,0,0,0,0", one flag per tram index.
PlayerPrefsX.SetIntArray("OpenedTaxi", new[] { 1, 0, 0, 0, 0, 0 });
// Builds every object inactive and then activates them, which runs each script's Awake.
var level = new Level();
// 0.1 s is five 0.02 s steps, and the first step runs each active script's Start before its
// FixedUpdate.
EngineLoop.Run(0.1f);
StationControl station = level.station;
Console.WriteLine("Route: " + level.start.numRoute);
Vector3 at = level.tramPlayer.transform.position;
Console.WriteLine($"Tram: {station.TramAnim.name} at ({at.x}, {at.y}, {at.z})");
Console.WriteLine("Current stop: " + station.realSpawnPoints[station.curSpP].gameObject.name);
Console.WriteLine("Salary: " + station.zarplata);
Console.WriteLine("Max speed: " + level.tramMove.maxSpeed);
// Delivers OnTriggerEnter, with a new collider tagged RedBrake, to every component of the tram
// that defines the method; the tests expect a 100 red-light fine from it.
level.tramPlayer.SendMessage("OnTriggerEnter", Level.Trigger("RedBrake", "trafficLight"));
// This is long enough for the fine to be paid: in the tests it is taken between 2 and 9 seconds
// after the hit.
EngineLoop.Run(10f);
Console.WriteLine("Fine: " + level.penalty.labTypeShtraf.text + " " + level.penalty.labShtrafValue.text);
Console.WriteLine("Money: " + level.moneyLabel.text);

public class Level {
	public GameObject tramPlayer, lostWindow;
	public StartGenerate start;
	public StationControl station;
	public TramMove tramMove;
	public PenaltyController penalty;
	public UILabel moneyLabel;
	public AchievementsControl achievements;
	public SpawnPatrulPeshehods pedestrians;
	/// <summary>
	/// Every object built by Make is kept here so that the constructor can activate them all at its
	/// end.
	/// </summary>
	readonly List<GameObject> made = new();

	/// <summary>
	/// Each per-tram array gets length trams and is indexed by tram id.
	/// </summary>
	public Level (int buildIndex = 1, int trams = 6) {
		// This comes first because LoadScene empties the scene list, so objects made before it
		// would drop out of the loop.
		SceneManager.LoadScene(buildIndex);
		start = Make("StartGenerate").AddComponent<StartGenerate>();
		start.mainPath = "Trams/";
		start.CarNames = new string[trams];
		start.animNames = new string[trams];
		start.generatePositions = new Transform[trams];
		GameInfo gameInfo = Make("GameInfo").AddComponent<GameInfo>();
		gameInfo.zarplats = new int[trams];
		for (int i = 0; i < trams; i++) {
			start.CarNames[i] = "Tram" + i;
			start.animNames[i] = "TramGo" + i;
			start.generatePositions[i] = Point("generatePosition" + i, i);
			// Salaries rise by 50 from 100, so tram 2 gets 200.
			gameInfo.zarplats[i] = 100 + 50 * i;
			GameObject model = Make(start.CarNames[i]);
			TramAI ai = model.AddComponent<TramAI>();
			ai.vihod = Make("vihod", model).transform;
			ai.pointsToSit = new[] { Make("seat", model).transform };
			ai.halo1 = Make("halo1", model);
			ai.halo2 = Make("halo2", model);
			Make("pivotInside", model);
			Make("pivotInside2", model);
			Make("newBoris", Make("Body", model));
			// Registered under mainPath plus the name, such as "Trams/Tram2", so that
			// Resources.Load on that path returns this model.
			Resources.Register(start.mainPath + start.CarNames[i], model);
		}
		lostWindow = Make("LostWindow");
		Make("GameMenu").AddComponent<NGameMenu>().lostWindow = lostWindow;
		GameObject money = Make("MoneyLabel");
		moneyLabel = money.AddComponent<UILabel>();
		money.AddComponent<MoneyLabelControl>();
		start.followCamera = Make("Camera").AddComponent<MouseOrbit>();
		start.firstPosCam = Point("firstPosCam", -10);
		// One StationControl serves as both start.tramContr and station.
		start.tramContr = station = Make("Station").AddComponent<StationControl>();
		start.brakezoneContr = Make("BrakeZone").AddComponent<BrakeZoneControl>();
		start.SpawnPointsMarshrut1 = Points("spawn1-");
		start.SpawnPointsMarshrut2 = Points("spawn2-");
		start.SpawnPointsMarshrut3 = Points("spawn3-");
		start.busStops1 = Points("stop1-");
		start.busStops2 = Points("stop2-");
		start.busStops3 = Points("stop3-");
		start.bot1 = Make("bot1");
		start.bot2 = Make("bot2");
		pedestrians = Make("Pedestrians").AddComponent<SpawnPatrulPeshehods>();
		pedestrians.charPrefabs = new[] { Make("pedestrian1"), Make("pedestrian2") };
		achievements = Make("Achievements").AddComponent<AchievementsControl>();
		achievements.achivs = new[] { "car1", "car2", "car3", "car4", "car5", "map2" };
		start.tramPlayer = tramPlayer = Make("TramPlayer");
		tramMove = tramPlayer.AddComponent<TramMove>();
		penalty = tramPlayer.AddComponent<PenaltyController>();
		penalty.tramMove = tramMove;
		penalty.sprShtrafi = Make("ShtrafSprite");
		penalty.uisprShtrafi = penalty.sprShtrafi.AddComponent<UISprite>();
		penalty.labTypeShtraf = Make("ShtrafType").AddComponent<UILabel>();
		penalty.labShtrafValue = Make("ShtrafValue").AddComponent<UILabel>();
		// These are the amounts for fine types 0, 1 and 2: the tests show red light at 100, a
		// vehicle collision at 200 and derailment at 500.
		penalty.penalty1 = 100;
		penalty.penalty2 = 200;
		penalty.penalty3 = 500;
		// Objects are activated in creation order, so Awake runs after all the fields above are
		// set; the tests expect tramPlayer and lostWindow to be turned on later by the scripts.
		foreach (GameObject g in made) if (g != tramPlayer && g != lostWindow) g.SetActive(true);
	}

	// A physics trigger the tram can run into: its tag says what it is, its name which one.
	public static Collider Trigger (string tag, string name) => new GameObject(name) { tag = tag }.AddComponent<Collider>();

	// Made inactive, so that Awake runs once the fields are set, as when Unity loads a scene.
	GameObject Make (string name, GameObject parent = null) {
		var g = new GameObject(name);
		g.SetActive(false);
		g.transform.parent = parent?.transform;
		made.Add(g);
		return g;
	}

	Transform Point (string name, float z) {
		Transform t = Make(name).transform;
		// Only z is set, so x and y stay 0; Transform is a class, so this edits its stored Vector3
		// in place.
		t.position.z = z;
		return t;
	}

	/// <summary>
	/// Three points per name, such as spawn1-0 to spawn1-2, at z 10, 20 and 30.
	/// </summary>
	Transform[] Points (string name) => new[] { Point(name + 0, 10), Point(name + 1, 20), Point(name + 2, 30) };
}
