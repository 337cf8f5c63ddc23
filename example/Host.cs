// The host's part, which the Unity editor and player would do: the prefabs, the two scenes, the frames,
// and a console in place of the screen: it reads typed commands and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host {

	/// <summary>
	/// Read only when Game builds level 1 inside a later Frame, so Load sets it first.
	/// </summary>
	static bool moto;

	/// <summary>
	/// Ten prefabs kept out of the scene until cloned, each tagged Player with a Rigidbody and one
	/// controller; Car3 gets maxSpeed 20 + 12 = 32, acceleration 3, handling 6, prestige 4.
	/// </summary>
	static GameObject[] Vehicles(bool moto) => Enumerable.Range(0, 10).Select(i => {
		var g = Engine.Prefab((moto ? "Moto" : "Car") + i);
		g.tag = "Player";
		g.AddComponent<Rigidbody>();
		Transform body = Engine.Prefab("Body").transform, wheel = Engine.Prefab("Wheel").transform;
		if (moto) {
			var m = g.AddComponent<PlayerMotoController>();
			(m.body, m.driving_wheel, m.arm, m.maxSpeed, m.acceleration, m.handling, m.prestige) = (body, wheel, new GameObject[0], 24 + 4 * i, 2 + i / 3, 6 + i / 2, 1 + i);
		} else {
			var c = g.AddComponent<PlayerCarController>();
			(c.body, c.wheel, c.maxSpeed, c.acceleration, c.handling, c.prestige) = (body, new[] { wheel }, 20 + 4 * i, 2 + i / 3, 5 + i / 2, 1 + i);
		}
		return g;
	}).ToArray();

	static GameObject Show(string name, bool active){ var g = new GameObject(name); g.SetActive(active); return g; }
	static Text Text(string name) => new GameObject(name).AddComponent<Text>();
	/// <summary>
	/// Row("CarName", 10, i =&gt; i == 0) gives CarName0 to CarName9 with only CarName0 active, so
	/// only it can be found by name.
	/// </summary>
	static GameObject[] Row(string name, int count, Func<int, bool> active) => Enumerable.Range(0, count).Select(i => Show(name + i, active(i))).ToArray();

	static void Menu(){
		var m = new GameObject("MenuManager").AddComponent<MenuManager>();
		m.car = Vehicles(false);
		m.Cylinder = Engine.Prefab("Cylinder");
		(m.Text_speed, m.Text_acceleration, m.Text_maneuver, m.Text_prestige, m.Text_money) = (Text("Text_speed"), Text("Text_acceleration"), Text("Text_maneuver"), Text("Text_prestige"), Text("Text_money"));
		(m._speed, m._acceleration, m._handleability, m._prestige, m.CarCost) = (Text("_speed"), Text("_acceleration"), Text("_handleability"), Text("_prestige"), Text("CarCost"));
		m.btn_UpGrade = new GameObject("btn_UpGrade").AddComponent<Button>();
		m.muslicen = new GameObject("muslicen").AddComponent<Button>();
		(m.GradePanel, m.LockPanel, m.mustext) = (Show("GradePanel", false), Show("LockPanel", false), Show("mustext", false));
		(m.btn_next, m.arrowLeft, m.arrowRight) = (Show("btn_next", true), Show("arrowLeft", true), Show("arrowRight", true));
		m.carNames = Row("CarName", 10, i => i == 0);
		m.buyBtn = Row("BuyMapButton", 3, i => true);
		m.lockers = Row("MapLocker", 3, i => true);
		// Hung under Canvas so that Transform.Find can reach the inactive Panel, which
		// GameObject.Find skips.
		Show("Panel", false).transform.parent = new GameObject("Canvas").transform;
		new GameObject("Flurry").AddComponent<LANRIDORFlurry>();
	}

	static void Game(){
		var gm = new GameObject("GameManager").AddComponent<GameManager>();
		(gm.car, gm.map, gm.LosePanel) = (Vehicles(moto), Row("Map", 4, i => false), Show("LosePanel", false));
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		// The cloned vehicle starts at the origin, so CameraController records a z gap of -8 and
		// keeps it.
		cam.transform.position = new Vector3(0, 3, -8);
		cam.AddComponent<CameraController>();
		var sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		var sm = sound.AddComponent<SoundManager>();
		(sm.carSound, sm.ccrashSound) = (new AudioClip { name = "engine" }, new AudioClip { name = "crash" });
		for (int i = 0; i < 6; i++) {
			var bot = new GameObject("BotCar" + i) { tag = "botcar" };
			bot.AddComponent<Rigidbody>();
			// Bots have no script and no velocity; x cycles -5, 0, 5 and z steps by 100, so
			// BotCar4 stands at (0, 0, 550).
			bot.transform.position = new Vector3(5 * (i % 3) - 5, 0, 150 + 100 * i);
		}
	}

	public static void Load(bool moto){
		Host.moto = moto;
		Engine.levels = new Action[] { Menu, Game };
		// Only requests level 0; Menu runs at Run's first frame, and the 0.6 s that follow also
		// send Awake and Start.
		Application.LoadLevel(0);
		Engine.Run(0.6f);
	}

	// A manager's public method with an optional number, a button's name, or hold KEYS SECONDS.
	public static void Do(string line){
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		if (w[0] == "hold") {
			// Each letter is one key, so "hold WD 2" holds W and D for two seconds; a letter
			// outside KeyCode or a missing word throws.
			foreach (char k in w[1].ToUpper()) Engine.keys.Add(Enum.Parse<KeyCode>(k.ToString()));
			Engine.Run(float.Parse(w[2], CultureInfo.InvariantCulture));
			Engine.keys.Clear();
		}
		else if (GameObject.Find(w[0])?.GetComponent<Button>() is Button button) button.onClick.Invoke();
		else {
			// MenuManager wins if both exist; with neither, manager is null and the call throws,
			// which Main reports.
			var manager = (MonoBehaviour)Object.FindObjectOfType<MenuManager>() ?? Object.FindObjectOfType<GameManager>();
			var method = manager.GetType().GetMethod(w[0]) ?? throw new ArgumentException("no such command: " + w[0]);
			// "BuyAMap 2" calls BuyAMap(2); a wrong count or a non-number throws, and exceptions
			// inside the method arrive wrapped, hence Main prints the inner one.
			method.Invoke(manager, w.Skip(1).Select(a => (object)int.Parse(a)).ToArray());
		}
		// A frame to let go of the keys, else a little more than the menu's refresh of 0.5 s.
		Engine.Run(w[0] == "hold" ? Engine.step : 0.6f);
	}

	static void Print(){
		Console.WriteLine("texts: " + string.Join(", ", Object.FindObjectsOfType<Text>().Select(t => t.gameObject.name + " " + t.text)));
		// Plain objects such as panels, rows and names: anything with a script or a Rigidbody is
		// left out, and inactive ones are skipped.
		Console.WriteLine("shown: " + string.Join(", ", Object.FindObjectsOfType<Transform>().Where(t => t.GetComponent<Behaviour>() == null && t.GetComponent<Rigidbody>() == null).Select(t => t.gameObject.name)));
		var player = GameObject.FindGameObjectWithTag("Player");
		if (Application.loadedLevel == 1 && player != null)
			Console.WriteLine("player at " + player.transform.position + ", speed " + (player.GetComponent<PlayerCarController>()?.speed ?? player.GetComponent<PlayerMotoController>().speed).ToString("F1"));
	}

	public static void Main(string[] args){
		Load(args.Contains("moto"));
		Print();
		string line;
		// Runs until a command sets Engine.quit or input ends.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			try { Do(line); }
			catch (Exception e) { Console.WriteLine("cannot run '" + line + "': " + (e.InnerException ?? e).Message); }
			Print();
		}
	}
}
