/*
 * Checks the level with xunit: each test builds a fresh Level, steps the loop, then drives it with
 * trigger messages or direct calls and reads labels, prefs and the game service. The constructor
 * resets the shared static state before every test (UI culture, PlayerPrefs and the service
 * singleton) and writes the saved prefs a menu would leave: tram 2 chosen, 1000 money and only the
 * first car open. Tests run one at a time because they share the static scene, prefs, invoke list
 * and loop clock. Any pref or service set-up a test needs is done before Begin.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests {
	/// <summary>
	/// The singleton is read through this property, not cached, because Reset in the constructor
	/// replaces it.
	/// </summary>
	UM_GameServiceManager service => UM_GameServiceManager.Instance;

	public LevelTests () {
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		PlayerPrefs.DeleteAll();
		UM_GameServiceManager.Reset();
		PlayerPrefs.SetInt("ChoosenBus", 2);
		PlayerPrefs.SetInt("SMoney", 1000);
		PlayerPrefsX.SetIntArray("OpenedTaxi", new[] { 1, 0, 0, 0, 0, 0 });
	}

	/// <summary>
	/// The 0.1 s run gives every active script its Start before the assertions.
	/// </summary>
	static Level Begin (int buildIndex = 1, int trams = 6) {
		var level = new Level(buildIndex, trams);
		EngineLoop.Run(0.1f);
		return level;
	}

	/// <summary>
	/// A fresh tagged collider is made for each hit; its name picks the zone, such as speed20.
	/// </summary>
	static void Hit (Level level, string tag, string name = "trigger", string message = "OnTriggerEnter") =>
		level.tramPlayer.SendMessage(message, Level.Trigger(tag, name));

	[Fact]
	public void LevelStartPlacesTheChosenTramOnTheRoute () {
		Level level = Begin();
		StartGenerate start = level.start;
		StationControl station = level.station;
		Transform model = level.tramPlayer.transform.FindChild("Tram2");
		Assert.True(level.tramPlayer.activeSelf);
		// ChoosenBus 2 selects Tram2, so the model sits at generatePositions[2], the animation is
		// TramGo2 and the salary is 100 + 50 * 2 = 200.
		Assert.Equal(start.SpawnPointsMarshrut2[station.curSpP].position, level.tramPlayer.transform.position);
		Assert.Same(start.SpawnPointsMarshrut2[station.curSpP], level.tramMove.currentWaypoint);
		Assert.Equal(start.generatePositions[2].position, model.position);
		Assert.Same(model.gameObject, station.TramAnim);
		Assert.Equal("TramGo2", station.nameAnim);
		Assert.Same(model, station.vihod.parent);
		Assert.Equal(model.GetComponent<TramAI>().pointsToSit, station.ptb);
		Assert.Equal(200, station.zarplata);
		for (int i = 0; i < 3; i++) Assert.Equal(i == station.curSpP, station.realSpawnPoints[i].gameObject.activeSelf);
		Assert.Same(model.FindChild("halo2").gameObject, level.tramMove.brake2);
		Assert.Equal(60f, level.tramMove.maxSpeed);
		Assert.Equal(start.firstPosCam.position, start.followCamera.transform.position);
		Assert.Same(model.FindChild("pivotInside2"), start.followCamera.pivotInside2);
		Assert.Same(model.FindChild("Body").FindChild("newBoris").gameObject, start.followCamera.vodilaBoris);
		Assert.Same(level.tramPlayer.transform, start.brakezoneContr.target);
	}

	[Fact]
	public void RouteAdvancesOnEveryLoadAndShowsItsBots () {
		// The route number carries over from one load to the next: scene 3 alternates 1, 0, 1 and
		// scene 1 cycles 1, 2, 0, 1.
		foreach (int route in new[] { 1, 0, 1 }) Assert.Equal(route, Begin(3).start.numRoute);
		foreach (int route in new[] { 1, 2, 0, 1 }) {
			StartGenerate start = Begin().start;
			Assert.Equal(route, start.numRoute);
			Assert.Same(new[] { start.busStops1, start.busStops2, start.busStops3 }[route], start.tramContr.realSpawnPoints);
			// bot1 shows unless the route is 0, and bot2 unless it is 1.
			Assert.Equal(route != 0, start.bot1.activeSelf);
			Assert.Equal(route != 1, start.bot2.activeSelf);
		}
	}

	[Fact]
	public void UnknownTramIdGetsTheLowestMaxSpeed () {
		PlayerPrefs.SetInt("ChoosenBus", 6);
		// Seven trams are made so that a model exists for index 6.
		Assert.Equal(40f, Begin(trams: 7).tramMove.maxSpeed);
	}

	[Fact]
	public void RedLightFineShowsFadesAndTakesTheMoney () {
		Level level = Begin();
		Hit(level, "RedBrake");
		Assert.Equal("Red-light running:", level.penalty.labTypeShtraf.text);
		Assert.Equal("-100$", level.penalty.labShtrafValue.text);
		// At 2 s the fine sprite is still mostly opaque and the money is untouched; by 9 s the
		// sprite is hidden and 1000 - 100 = 900.
		EngineLoop.Run(2f);
		Assert.True(level.penalty.sprShtrafi.activeSelf);
		Assert.True(level.penalty.uisprShtrafi.color.a > 0.5f);
		Assert.Equal(1000, PlayerPrefs.GetInt("SMoney"));
		EngineLoop.Run(7f);
		Assert.False(level.penalty.sprShtrafi.activeSelf);
		Assert.Equal(900, PlayerPrefs.GetInt("SMoney"));
		Assert.Equal("900$", level.moneyLabel.text);
	}

	[Fact]
	public void FineTypesOutsideZeroToTwoAreIgnoredAndMoneyStopsAtZero () {
		Level level = Begin();
		// Type 3 lies outside 0 to 2, so nothing is shown even after 9 s.
		level.penalty.showShtraf(3);
		EngineLoop.Run(9f);
		Assert.Null(level.penalty.labShtrafValue.text);
		PlayerPrefs.SetInt("SMoney", 300);
		// 300 - 500 would be -200, but the money stops at 0.
		level.penalty.showShtraf(2);
		Assert.Equal("Derailment:", level.penalty.labTypeShtraf.text);
		Assert.Equal("-500$", level.penalty.labShtrafValue.text);
		EngineLoop.Run(9f);
		Assert.Equal(0, PlayerPrefs.GetInt("SMoney"));
		Assert.Equal("0$", level.moneyLabel.text);
	}

	[Fact]
	public void BellBlocksCollisionFinesForThreeSecondsButNotRedLights () {
		Level level = Begin();
		// The bell blocks the AI collision fine but not the red light (1000 - 100 = 900); after 9
		// s a collision costs 200 and leaves 700.
		level.penalty.Zvonok_Click();
		Hit(level, "AI");
		Assert.Null(level.penalty.labTypeShtraf.text);
		Hit(level, "RedBrake");
		EngineLoop.Run(9f);
		Assert.Equal(900, PlayerPrefs.GetInt("SMoney"));
		Hit(level, "AI");
		Assert.Equal("Collision with vehicle:", level.penalty.labTypeShtraf.text);
		EngineLoop.Run(9f);
		Assert.Equal(700, PlayerPrefs.GetInt("SMoney"));
	}

	[Fact]
	public void FineLabelsAreRussianUnderARussianSystem () {
		// The Russian labels come from the UI culture through Application.systemLanguage.
		CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
		Level level = Begin();
		Hit(level, "RedBrake");
		Assert.Equal("ПРОЕЗД НА КРАСНЫЙ СВЕТ:", level.penalty.labTypeShtraf.text);
	}

	[Fact]
	public void SpeedZoneSetsTheLimitUntilAnotherZone () {
		Level level = Begin();
		// Leaving speed20 keeps its limit of 20, while entering speed50 sets 110.
		Hit(level, "TagPenalty", "speed20");
		Hit(level, "TagPenalty", "speed20", "OnTriggerExit");
		Assert.Equal(20f, level.penalty.maxAllowedSpeed);
		Hit(level, "TagPenalty", "speed50");
		Assert.Equal(110f, level.penalty.maxAllowedSpeed);
	}

	[Fact]
	public void CrashZoneDerailsOncePerEntryThenLosesAndDisarmsOnLeaving () {
		Level level = Begin();
		Hit(level, "TagPenalty", "speed40");
		level.tramMove.KMH = 45f;
		// A fixed seed makes the crash outcome repeat.
		UnityEngine.Random.InitState(1);
		Hit(level, "CrashZone");
		EngineLoop.Run(1.1f);
		// At 45 km/h against the 40 limit the tram does not derail within 1.1 s, but at 46 it
		// does.
		Assert.Equal(60f, level.tramMove.maxSpeed);
		level.tramMove.KMH = 46f;
		EngineLoop.Run(1.1f);
		Assert.Equal(0f, level.tramMove.maxSpeed);
		Assert.False(level.lostWindow.activeSelf);
		EngineLoop.Run(3f);
		Assert.True(level.lostWindow.activeSelf);
		level.tramMove.maxSpeed = 60f;
		level.tramMove.KMH = 100f;
		// After the derailment, 100 km/h for 2 s does not derail the tram again within the same
		// entry.
		EngineLoop.Run(2f);
		Assert.Equal(60f, level.tramMove.maxSpeed);
		UnityEngine.Random.InitState(1);
		Hit(level, "CrashZone");
		// Leaving the zone disarms it before any derailment.
		Hit(level, "CrashZone", message: "OnTriggerExit");
		EngineLoop.Run(2f);
		Assert.Equal(60f, level.tramMove.maxSpeed);
	}

	[Fact]
	public void SignInUnlocksOpenedCarsAndOpensCarsAtOneHundred () {
		// Opened flag 3 unlocks car3, openMap2 unlocks map2, and car2 at 100 opens flag 2.
		PlayerPrefsX.SetIntArray("OpenedTaxi", new[] { 1, 0, 0, 1, 0, 0 });
		PlayerPrefs.SetInt("openMap2", 1);
		service.UnlockAchievement("car2");
		Begin();
		Assert.Equal(100f, service.GetAchievementProgress("car3"));
		Assert.Equal(100f, service.GetAchievementProgress("map2"));
		Assert.Equal(new[] { 1, 0, 1, 1, 0, 0 }, PlayerPrefsX.GetIntArray("OpenedTaxi"));
	}

	[Fact]
	public void CheckOpensOnlyAtExactlyOneHundredAndNeverCloses () {
		PlayerPrefsX.SetIntArray("OpenedTaxi", new[] { 1, 0, 1, 0, 0, 0 });
		Level level = Begin();
		// car2 at 0 does not close flag 2, car1 at 99.99 does not open flag 1, and car5 at 100
		// opens flag 5.
		service.Progress["car2"] = 0f;
		service.Progress["car1"] = 99.99f;
		service.Progress["map2"] = 99.99f;
		service.UnlockAchievement("car5");
		level.achievements.CheckOpenCarsFromAchievements();
		Assert.Equal(new[] { 1, 0, 1, 0, 0, 1 }, PlayerPrefsX.GetIntArray("OpenedTaxi"));
		Assert.Equal(0, PlayerPrefs.GetInt("openMap2"));
		service.UnlockAchievement("map2");
		level.achievements.CheckOpenCarsFromAchievements();
		Assert.Equal(1, PlayerPrefs.GetInt("openMap2"));
	}

	[Fact]
	public void FailedAchievementsLoadWritesNothing () {
		// The load reports IsFailed, so the unlocked achievements change neither OpenedTaxi nor
		// openMap2.
		service.Unreachable = true;
		service.UnlockAchievement("car1");
		service.UnlockAchievement("map2");
		Begin();
		Assert.Equal(new[] { 1, 0, 0, 0, 0, 0 }, PlayerPrefsX.GetIntArray("OpenedTaxi"));
		Assert.Equal(0, PlayerPrefs.GetInt("openMap2"));
	}

	[Fact]
	public void PedestriansAreReachedThroughTheInstance () {
		Level level = Begin();
		Assert.Same(level.pedestrians, SpawnPatrulPeshehods.Instance);
	}
}
