/*
 * Drives the menu and game scenes through Host and checks what is shown, the saved prefs and the
 * console log. Each test starts fresh: the constructor points PlayerPrefs at a temp file, wipes
 * it, releases keys, captures the console and loads the menu. Tests run one at a time since
 * Engine, PlayerPrefs and Console are static and shared.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	readonly StringWriter log = new StringWriter();

	public GameTests(){
		// Set before DeleteAll so the wiped prefs, saved at the next frame, go to a temp file.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "racer-test-prefs.txt");
		PlayerPrefs.DeleteAll();
		Engine.keys.Clear();
		Console.SetOut(log);
		// Its 0.6 s of frames lets the menu create the default save data the tests read.
		Host.Load(false);
	}

	/// <summary>
	/// Find skips inactive objects, so Text throws on a hidden one and Shown is false for hidden or
	/// absent.
	/// </summary>
	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;
	static bool Shown(string name) => GameObject.Find(name) != null;
	static int Money => PlayerPrefs.GetInt("money");
	static Transform Player => GameObject.FindGameObjectWithTag("Player").transform;

	[Fact]
	public void StartMakesSaveDataShowsAndRefreshesStats(){
		// MaxSpeedCar3 is Host's 20 + 4 * 3; only car 0 and map 0 start bought.
		Assert.Equal((0, 32, 0, 1, 0, 1), (Money, PlayerPrefs.GetInt("MaxSpeedCar3"), PlayerPrefs.GetInt("GraidCountSpeed3"), PlayerPrefs.GetInt("BoughtCar0"), PlayerPrefs.GetInt("BoughtCar1"), PlayerPrefs.GetInt("BoughtMap0")));
		Assert.Equal("20", Text("_speed"));
		PlayerPrefs.SetInt("money", 700);
		Engine.Run(0.6f);
		Assert.Equal("700", Text("Text_money"));
		PlayerPrefs.SetInt("BoughtMap2", 1);
		// A reload rebuilds the lockers from prefs: with BoughtMap2 set, MapLocker1 hides while
		// MapLocker0 stays.
		Host.Load(false);
		Assert.True(Shown("MapLocker0") && !Shown("MapLocker1"));
	}

	[Fact]
	public void GarageSpawnsTurningCarOnCylinderAndDestroysBoth(){
		Host.Do("SpawnCar");
		var car = Object.FindObjectOfType<PlayerCarController>();
		var turn = car.transform.rotation;
		Engine.Run(0.5f);
		Assert.False(car.enabled);
		Assert.NotEqual(turn, car.transform.rotation);
		Assert.True(Shown("Cylinder(Clone)"));
		Host.Do("DestroyCar");
		Assert.True(Object.FindObjectOfType<PlayerCarController>() == null && !Shown("Cylinder(Clone)"));
		Host.Do("SpawnCar");
		Assert.True(Object.FindObjectOfType<PlayerCarController>() != null && Shown("Cylinder(Clone)"));
	}

	[Fact]
	public void BrowsingShowsNameStatsArrowsAndLockedCarsPrice(){
		Host.Do("SpawnCar");
		Host.Do("Next");
		Assert.True(Shown("CarName1") && !Shown("CarName0") && Shown("LockPanel") && Shown("arrowLeft") && !Shown("btn_next"));
		// Car 1 costs 1000 and its speed is 20 + 4 * 1.
		Assert.Equal(("1000", "24"), (Text("CarCost"), Text("_speed")));
		Host.Do("btn_UpGrade");
		Assert.False(Shown("GradePanel"));
		Host.Do("Prev");
		Assert.True(!Shown("LockPanel") && !Shown("arrowLeft") && Shown("arrowRight") && Shown("btn_next"));
		// Ten Nexts from car 0 still stop at car 9, the last, where the right arrow hides.
		for (int i = 0; i < 10; i++) Host.Do("Next");
		Assert.True(Shown("CarName9") && !Shown("arrowRight"));
	}

	[Fact]
	public void BuyingACarTakesItsPriceOnlyWhenMoneyIsEnough(){
		Host.Do("SpawnCar");
		Host.Do("Next");
		PlayerPrefs.SetInt("money", 999);
		Host.Do("BuyACar");
		Assert.True(Shown("LockPanel") && Money == 999 && PlayerPrefs.GetInt("BoughtCar1") == 0);
		PlayerPrefs.SetInt("money", 1500);
		Host.Do("BuyACar");
		Assert.True(!Shown("LockPanel") && Money == 500 && PlayerPrefs.GetInt("BoughtCar1") == 1 && PlayerPrefs.GetInt("currCar") == 1);
		Assert.Contains("Flurry event: Buy a car", log.ToString());
		Host.Do("btn_UpGrade");
		Assert.True(Shown("GradePanel"));
	}

	[Fact]
	public void UpgradesTakeTheirCostAndStopAfterFive(){
		Host.Do("AccelerationUpGrade");
		// With no money the upgrade is refused and car 0 keeps acceleration 2.
		Assert.Equal((2, 0), (PlayerPrefs.GetInt("AccelerationCar0"), Money));
		PlayerPrefs.SetInt("money", 5000);
		for (int i = 0; i < 6; i++) Host.Do("SpeedUpGrade");
		// Only five of six speed upgrades apply: 20 + 5 * 5 = 45, for 1500 in all.
		Assert.Equal((45, 5000 - 1500), (PlayerPrefs.GetInt("MaxSpeedCar0"), Money));
		Assert.Equal("45(max)", Text("_speed"));
		Host.Do("AccelerationUpGrade");
		Host.Do("HandlingUpGrade");
		Host.Do("PrestigeUpGrade");
		// Acceleration 2 to 3 for 200, handling 5 to 6 for 500, prestige 1 to 2 for 100.
		Assert.Equal((3, 6, 2, 3500 - 200 - 500 - 100), (PlayerPrefs.GetInt("AccelerationCar0"), PlayerPrefs.GetInt("HandlingCar0"), PlayerPrefs.GetInt("PrestigeCar0"), Money));
	}

	[Fact]
	public void BuyingAMapNeedsItsPriceAndPlayingNeedsItBought(){
		PlayerPrefs.SetInt("money", 15000);
		Host.Do("BuyAMap 2");
		Host.Do("SetMap 2");
		// Buying map 2 fails at 15000, and SetMap refuses a map not bought.
		Assert.True(Application.loadedLevel == 0 && Money == 15000 && Shown("BuyMapButton1"));
		Host.Do("BuyAMap 1");
		Assert.True(Money == 5000 && !Shown("BuyMapButton0"));
		Assert.Contains("Flurry event: Buy a map", log.ToString());
		// Called directly so no frame runs: the Panel can be seen before the level change lands at
		// the next Frame.
		Object.FindObjectOfType<MenuManager>().SetMap(1);
		Assert.True(GameObject.Find("Canvas").transform.Find("Panel").gameObject.activeSelf);
		Engine.Frame();
		Assert.True(Application.loadedLevel == 1 && Shown("Map1") && !Shown("Map0"));
		Assert.Contains("Flurry event: Tap Play Game", log.ToString());
	}

	[Fact]
	public void GameModeMusicLicenceChannelAndQuit(){
		Host.Do("GameMode 2");
		Assert.Equal(2, PlayerPrefs.GetInt("GameMode"));
		Host.Do("muslicen");
		Assert.True(Shown("mustext"));
		Host.Do("muslicen");
		Assert.False(Shown("mustext"));
		Host.Do("Click_YoutubeButton");
		Assert.Contains("OpenURL https://www.youtube.com/channel/", log.ToString());
		Host.Do("Close");
		Assert.True(Engine.quit);
		Assert.Contains("Flurry event: Quit Game", log.ToString());
	}

	[Fact]
	public void TheCarDrivesWithItsUpgradedStatsAndSteersInsideTheRoad(){
		PlayerPrefs.SetInt("money", 200);
		Host.Do("SpeedUpGrade");
		Host.Do("SetMap 0");
		var car = Object.FindObjectOfType<PlayerCarController>();
		Assert.Equal(25, car.maxSpeed);
		Assert.Contains("sound: engine plays", log.ToString());
		Host.Do("hold W 3");
		// Three seconds of W pass speed 20 and z 30 and spin the wheel.
		Assert.True(car.speed > 20 && Player.position.z > 30 && car.wheel[0].rotation.x != 0);
		Engine.keys.Add(KeyCode.D);
		Engine.Run(0.5f);
		Assert.True(car.body.rotation.z != 0 && Player.position.x > 2);
		Engine.Run(2);
		// Steering stops at x 7.5, overshooting by less than one frame's handling step.
		Assert.True(Player.position.x >= 7.5f && Player.position.x < 7.5f + car.handling * Engine.step);
		Engine.keys.Clear();
		Host.Do("hold S 1");
		Assert.True(car.speed < 20);
	}

	[Fact]
	public void TheMotorbikeLeansAndTheCameraFollowsSideways(){
		Host.Load(true);
		Host.Do("SetMap 0");
		Engine.keys.Add(KeyCode.D);
		Engine.Run(1);
		var bike = Object.FindObjectOfType<PlayerMotoController>();
		var cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Assert.True(Player.position.x > 4 && bike.body.rotation.z < 0 && bike.driving_wheel.rotation.y > 0);
		Assert.True(cam.position.x > Player.position.x);
		Assert.Equal(Player.position.z - 8, cam.position.z, 0);
	}

	[Fact]
	public void CrashingFastEndsTheRunAndPaysItsDistance(){
		Host.Do("SetMap 0");
		// At z 244 the car is 6 short of BotCar1 at (0, 0, 250), beyond the 4 at which boxes
		// touch, so no crash.
		Player.position = new Vector3(0, 0, 244);
		Engine.Run(1);
		Assert.False(Shown("LosePanel"));
		Player.position = new Vector3(0, 0, 200);
		Host.Do("hold W 5");
		// Driving from z 200 into BotCar1 ends the run and pays more than 240.
		Assert.True(Shown("LosePanel") && Money > 240 && Player.position.z < 240);
		Assert.Contains("sound: crash plays once", log.ToString());
		var cam = GameObject.FindGameObjectWithTag("MainCamera").transform;
		Engine.Run(3);
		var z = cam.position.z;
		Assert.True(z > Money);
		Engine.Run(1);
		// By then the camera's glide has slowed to a stop, so another second leaves it still.
		Assert.Equal(z, cam.position.z);
		Host.Do("Menu");
		Assert.Equal(Money.ToString(), Text("Text_money"));
	}
}
