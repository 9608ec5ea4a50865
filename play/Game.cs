// The host's part of the game, in place of Unity and the scene files: it registers the scenes "Menu"
// and "Gameplay" with their objects, loads "Menu" and takes the player's commands from standard input,
// one a line: a shown button's method (ChangeMaterial 2), play, drive NAME, wait SECONDS.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game
{
	/// <summary>
	/// Length of one frame in seconds. "wait SECONDS" runs Round(SECONDS / 0.1) frames, so "wait
	/// 4.8" runs 48 and "wait 0.04" runs none. Every other accepted command runs exactly one frame.
	/// </summary>
	const float frame = 0.1f;

	// The buttons of the running scene: what the player types, the button and its On Click.
	static readonly List<(string command, GameObject button, Action click)> buttons = new List<(string, GameObject, Action)> ();
	// What the status line reads in the running scene.
	static readonly List<(string label, GameObject shown)> signs = new List<(string, GameObject)> ();
	/// <summary>
	/// Maps each Menu palette to its six lock icons, indexed by slot. Locked reads these arrays,
	/// and Bus_Selection is handed the same arrays, so both see one set of icons.
	/// </summary>
	static readonly Dictionary<GameObject, GameObject[]> lockIcons = new Dictionary<GameObject, GameObject[]> ();
	/// <summary>
	/// Holds the two buses of the running scene, replaced by whichever scene builder ran last.
	/// Status reports only those whose root is active.
	/// </summary>
	static Bus[] buses;
	/// <summary>
	/// The audio sources that Status checks on each call, set per scene by Menu or Gameplay.
	/// </summary>
	static AudioSource[] sounds;
	/// <summary>
	/// Set only by Gameplay and cleared by NewScene, so null means the Menu scene. Status then
	/// leaves out the level, and "drive" is refused.
	/// </summary>
	static BusUpdate spawner;
	/// <summary>
	/// Non-null only in Gameplay, and Status adds the camera part only then.
	/// </summary>
	static GameManagerScript manager;

	/// <summary>
	/// Prints the opening status, then one status line per command read, until input ends.
	/// </summary>
	public static void Main ()
	{
		Console.WriteLine (Start ());
		string line;
		while ((line = Console.ReadLine ()) != null)
			Console.WriteLine (Do (line));
	}

	/// <summary>
	/// Start can run more than once in a process (the tests call it once per play), and each call
	/// loads Menu again.
	/// </summary>
	public static string Start ()
	{
		Engine.Register ("Menu", Menu);
		Engine.Register ("Gameplay", Gameplay);
		// Do treats a time scale of 0 as paused, so it is set back to 1 in case an earlier run
		// ended paused.
		Time.timeScale = 1f;
		Application.LoadLevel ("Menu");
		// One frame runs before the first status, just as one runs after every command.
		Engine.Frame (frame);
		return Status ();
	}

	/// <summary>
	/// Carries out one command, runs its frames and tells what the player now sees.
	/// </summary>
	public static string Do (string line)
	{
		// Splitting with empty entries removed and rejoining with single spaces lets "
		// ChangeMaterial   2" match the button "ChangeMaterial 2". A blank line leaves the command
		// empty and gets "unknown command: ".
		string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		string command = string.Join (" ", words);
		int frames = 1;
		// The number is parsed with the invariant culture, so "4.8" reads the same under any
		// locale. "wait soon" fails to parse and falls through to the button lookup, which answers
		// "unknown command: wait soon". A negative time gives a negative count, so the frame loop
		// runs none.
		if (words.Length == 2 && words [0] == "wait" && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
			// For example, "wait 61" gives 610 frames.
			frames = (int)Math.Round (seconds / frame);
		} else if (words.Length == 2 && words [0] == "drive") {
			// With no spawner the scene is Menu, where no bus can be driven.
			if (spawner == null)
				return "there is no bus to drive here";
			GameObject target = GameObject.Find (words [1]);
			// The bus to move is the first vehicle held by the vehicle manager, which after "play"
			// is the bus chosen in the garage.
			EVP.VehicleController bus = spawner.veh_manager.GetComponent<EVP.VehicleManager> ().vehicles [0];
			if (target == null)
				return "there is no " + words [1] + " here";
			// checkparking disables the VehicleController when the bus enters a stop, and
			// bus_enabler enables it again. Until then every drive is refused.
			if (!bus.enabled)
				return "the bus is held and doesn't move";
			// A pause shows as a time scale of 0. Later waits still run frames, but the bus can't
			// be moved.
			if (Time.timeScale == 0f)
				return "the game is paused";
			// Driving is a jump to the target's position with nothing in between. Whatever the bus
			// then touches, a stop or a hurdle, is left to the frame run below.
			bus.transform.position = target.transform.position;
		} else {
			// Several buttons can share a command, such as onRestart and onMenu on all three
			// Gameplay panels. The first one active in the hierarchy is pressed, so only the shown
			// panel's button acts.
			var pressed = buttons.Where (b => b.command == command).ToList ();
			if (pressed.Count == 0)
				return "unknown command: " + command;
			// A known command whose buttons are all hidden is refused without running a frame.
			if (!pressed.Any (b => b.button.activeInHierarchy))
				return command + " isn't shown";
			pressed.First (b => b.button.activeInHierarchy).click ();
		}
		for (int i = 0; i < frames; i++)
			Engine.Frame (frame);
		return Status ();
	}

	/// <summary>
	/// The scene, the cash, the texts on screen, the panels and signs up, the shown bus, the sounds.
	/// </summary>
	public static string Status ()
	{
		// In Gameplay the level shown is the stored current_lvl plus one, so a stored 2 reads
		// "Gameplay level 3".
		var parts = new List<string> { Engine.scene + (spawner == null ? "" : " level " + (PlayerPrefs.GetInt (Constants.current_lvl) + 1)) };
		parts.Add ("cash " + PlayerPrefs.GetInt (Constants.currency));
		// Every active object with a non-empty Text is listed as name "text", in Engine.Objects
		// order. An emptied text drops out, so a cleared status text leaves no part.
		parts.AddRange (Engine.Objects.Where (o => o.activeInHierarchy && o.GetComponent<Text> () != null && o.GetComponent<Text> ().text != "")
			.Select (o => o.name + " \"" + o.GetComponent<Text> ().text + "\""));
		// Active signs are listed in the order the scene registered them, each palette followed by
		// its locked slots, for example "shown: tyres palette (locked: 1 2 4 5), Next".
		parts.Add ("shown: " + string.Join (", ", signs.Where (s => s.shown.activeInHierarchy).Select (s => s.label + Locked (s.shown))));
		foreach (Bus bus in buses.Where (b => b.root.activeInHierarchy)) {
			// The paint shown is the material at the bus's paint slot, and the tyres are read from
			// the first tyre only. Lights and health appear only for Gameplay buses, which are the
			// only ones that have them.
			parts.Add (bus.root.name + ": paint " + bus.body.materials [bus.paint].name + ", tyres " + bus.tyres [0].material.name
				+ ", horn " + bus.horn.clip.name
				+ (bus.lights == null ? "" : ", back lights " + (bus.lights.activeSelf ? "on" : "off"))
				+ (bus.health == null ? "" : ", health " + bus.health.value));
		}
		foreach (AudioSource sound in sounds) {
			// A sound counts while playing or when a one-shot was started since the last status.
			// The one-shot's clip name wins over the source's own clip.
			if (sound.isPlaying || sound.oneShot != null)
				parts.Add ("playing " + (sound.oneShot ?? sound.clip).name);
			// Clearing the one-shot here makes each one-shot show in exactly one status.
			sound.oneShot = null;
		}
		if (manager != null) {
			// The drop-off camera is found by its "cam" tag and reported only while enabled.
			Camera cam = GameObject.FindGameObjectWithTag ("cam")?.GetComponent<Camera> ();
			parts.Add ("camera " + manager.cameramode.mode + (cam != null && cam.enabled ? ", drop-off camera on" : ""));
		}
		return string.Join (" | ", parts);
	}

	/// <summary>
	/// Returns nothing for signs that are not palettes. For a palette it lists the slots whose lock
	/// icon is itself active, so icons 1, 2, 4 and 5 on give " (locked: 1 2 4 5)".
	/// </summary>
	static string Locked (GameObject palette)
	{
		if (!lockIcons.TryGetValue (palette, out GameObject[] icons))
			return "";
		return " (locked: " + string.Join (" ", Enumerable.Range (0, icons.Length).Where (i => icons [i].activeSelf)) + ")";
	}

	// A bus as both scenes hold it: its body's paint slot, tyres, horn, and in a level its lights and health.
	class Bus
	{
		/// <summary>
		/// lights stays null in Menu, as does health.
		/// </summary>
		public GameObject root, lights;
		public MeshRenderer body;
		public MeshRenderer[] tyres;
		/// <summary>
		/// Index into body.materials of the slot that carries the paint: slot 1 of bus1's two
		/// slots, slot 3 of bus2's four.
		/// </summary>
		public int paint;
		public AudioSource horn;
		public Slider health;
	}

	/// <summary>
	/// Builds bus n (1 or 2) with a body of two or four material slots, four tyres starting on
	/// "tyres 0" and a horn tagged "horn" holding "horn 0". Status reports these names until a
	/// script swaps them.
	/// </summary>
	static Bus MakeBus (int n, GameObject parent)
	{
		Bus bus = new Bus { root = Obj ("bus" + n, parent), paint = n == 1 ? 1 : 3 };
		bus.body = Obj ("body", bus.root).AddComponent<MeshRenderer> ();
		bus.body.materials = Enumerable.Range (0, n == 1 ? 2 : 4).Select (i => new Material ("bus" + n + " part " + i)).ToArray ();
		bus.tyres = Enumerable.Range (0, 4).Select (i => Obj ("tyre", bus.root).AddComponent<MeshRenderer> ()).ToArray ();
		foreach (MeshRenderer tyre in bus.tyres)
			tyre.materials = new [] { new Material ("tyres 0") };
		bus.horn = Obj ("horn", bus.root, "horn").AddComponent<AudioSource> ();
		bus.horn.clip = new AudioClip ("horn 0");
		return bus;
	}

	// Bus_Selection and BusUpdate hold the buses, paints, tyres and horns under the same field names,
	// which the scene sets by name.
	static void Dress (dynamic script)
	{
		// The fields are bound by name at run time through dynamic. Bus_Selection and BusUpdate
		// each need every field named here, or this call throws when the scene is built.
		script.buses = buses.Select (b => b.root).ToArray ();
		script.Bus_1_mesh = buses [0].body;
		script.Bus1_tyres = buses [0].tyres;
		script.Bus1_horn = buses [0].horn;
		script.Bus_2_mesh = buses [1].body;
		script.Bus2_tyres = buses [1].tyres;
		script.Bus2_horn = buses [1].horn;
		// Each palette has six items, one per lock slot, and item i is named with its index. So
		// "bus2 paint 3" in a status means slot 3.
		script.Bus1_mats = Materials ("bus1 paint");
		script.Bus2_mats = Materials ("bus2 paint");
		script.Bus_tyre_mats = Materials ("tyres");
		script.horns = Enumerable.Range (0, 6).Select (i => new AudioClip ("horn " + i)).ToArray ();
	}

	/// <summary>
	/// Makes six materials named by kind and index, from "tyres 0" to "tyres 5".
	/// </summary>
	static Material[] Materials (string kind) { return Enumerable.Range (0, 6).Select (i => new Material (kind + " " + i)).ToArray (); }

	/// <summary>
	/// Every scene object is made here. It is parented first, then placed at (x, 0, z), then
	/// activated or hidden, so a hidden object still has its parent and position.
	/// </summary>
	static GameObject Obj (string name, GameObject parent = null, string tag = "Untagged", bool active = true, float x = 0f, float z = 0f)
	{
		GameObject o = new GameObject (name) { tag = tag };
		o.transform.parent = parent?.transform;
		o.transform.position = new Vector3 (x, 0f, z);
		o.SetActive (active);
		return o;
	}

	/// <summary>
	/// Puts an audio source on its own new child object, holding a new clip of the given name.
	/// </summary>
	static AudioSource Sound (string name, GameObject parent, string clip)
	{
		AudioSource source = Obj (name, parent).AddComponent<AudioSource> ();
		source.clip = new AudioClip (clip);
		return source;
	}

	/// <summary>
	/// The command doubles as the object's name, so GameObject.Find(command) also finds the button.
	/// A button made hidden stays registered, and Do refuses it until it shows.
	/// </summary>
	static GameObject Press (string command, GameObject parent, Action click, bool active = true)
	{
		GameObject button = Obj (command, parent, active: active);
		buttons.Add ((command, button, click));
		return button;
	}

	/// <summary>
	/// Each scene builder calls this first, so the commands, signs and lock icons of the scene
	/// before stop matching. buses and sounds are not cleared here but replaced by each builder.
	/// </summary>
	static void NewScene ()
	{
		buttons.Clear ();
		signs.Clear ();
		lockIcons.Clear ();
		spawner = null;
		manager = null;
	}

	static void Menu ()
	{
		NewScene ();
		Obj ("Constants").AddComponent<Constants> ();
		GameObject garage = Obj ("Garage");
		garage.AddComponent<AudioSource> ().clip = new AudioClip ("click");
		Bus_Selection selection = garage.AddComponent<Bus_Selection> ();
		selection.Cash = Obj ("Cash", garage).AddComponent<Text> ();
		selection.status = Obj ("status", garage).AddComponent<Text> ();
		// Purchase starts hidden and is listed further down as the "Buy" sign.
		selection.Buy = Press ("Purchase", garage, selection.Purchase, false);
		selection.BuyPrice = Obj ("BuyPrice", selection.Buy).AddComponent<Text> ();
		// The play button loads Gameplay by name.
		selection.Next_btn = Press ("play", garage, () => Application.LoadLevel ("Gameplay"));
		foreach (var (name, click) in new (string, Action) [] {
			("Color_button", selection.Color_button), ("Tyre_button", selection.Tyre_button), ("Horn_button", selection.Horn_button),
			("Next_Vehicle", selection.Next_Vehicle), ("Previous_Vehicle", selection.Previous_Vehicle) })
			Press (name, garage, click);

		// Each palette pairs its sign name, its item command prefix and the selection method that
		// an item's click calls with the slot.
		var palettes = new (string name, string item, Action<int> change) [] {
			("colours", "ChangeMaterial", selection.ChangeMaterial), ("tyres", "ChangeTyre", selection.ChangeTyre), ("horns", "ChangeHorns", selection.ChangeHorns) };
		selection.custom_palets = new GameObject[3];
		for (int p = 0; p < 3; p++) {
			GameObject palette = selection.custom_palets [p] = Obj (palettes [p].name + " palette", garage);
			var locks = lockIcons [palette] = new GameObject[6];
			for (int i = 0; i < 6; i++) {
				// Slot and method are copied on each pass, because the lambdas would otherwise
				// share the loop variable i and all call with 6.
				int slot = i;
				Action<int> change = palettes [p].change;
				// Makes item buttons "ChangeMaterial 0" to "ChangeMaterial 5" and the like, each
				// carrying a child "lock" icon stored at its slot.
				locks [i] = Obj ("lock", Press (palettes [p].item + " " + i, palette, () => change (slot)));
			}
			signs.Add ((palettes [p].name + " palette", palette));
		}
		// The selection script gets the very arrays that Locked reads, so the icons it turns on or
		// off are the ones the status lists.
		selection.colors_lockd = lockIcons [selection.custom_palets [0]];
		selection.tyres_lockd = lockIcons [selection.custom_palets [1]];
		selection.horns_lockd = lockIcons [selection.custom_palets [2]];
		signs.Add (("Buy", selection.Buy));
		signs.Add (("Next", selection.Next_btn));

		// In Menu both buses hang under the garage.
		buses = new [] { MakeBus (1, garage), MakeBus (2, garage) };
		Dress (selection);
		selection.Buy_Sound = Sound ("buy sound", garage, "buy");
		selection.canBuy = new AudioClip ("canBuy");
		selection.cannotBuy = new AudioClip ("cannotBuy");
		sounds = new [] { selection.Buy_Sound, buses [0].horn, buses [1].horn };
	}

	static void Gameplay ()
	{
		NewScene ();
		// Named GameManager because MoveToBus, TimerScript and checkparking find the manager by
		// that name.
		GameObject gm = Obj ("GameManager");
		gm.AddComponent<AudioSource> ().clip = new AudioClip ("click");
		manager = gm.AddComponent<GameManagerScript> ();
		manager.minimap = Obj ("minimap");
		manager.minimap.AddComponent<bl_MiniMap> ();
		// Sprite 0 is "music on" and sprite 1 is "music off"; the button starts on sprite 0.
		manager.musicBtnSprite = new [] { new Sprite ("music on"), new Sprite ("music off") };
		GameObject hud = Obj ("HUD");
		manager.music_btn = Press ("Toggle_GPmusic", hud, manager.Toggle_GPmusic).AddComponent<Button> ();
		manager.music_btn.image = manager.music_btn.gameObject.AddComponent<Image> ();
		manager.music_btn.image.sprite = manager.musicBtnSprite [0];
		manager.GPmusic = Sound ("music", gm, "music");
		manager.LvlCompmusic = Sound ("complete music", gm, "complete music");
		manager.LvlFailmusic = Sound ("fail music", gm, "fail music");
		manager.scream = Sound ("scream", gm, "scream");
		manager.cameramode = Obj ("camera rig").AddComponent<EVP.VehicleCameraController> ();
		// Tagged "cam" so that Status can find it; it starts disabled.
		Obj ("drop-off camera", tag: "cam").AddComponent<Camera> ().enabled = false;
		// Level n sits at index n - 1, and every level starts hidden. Drop points are built the
		// same way, one per level.
		manager.levels = Enumerable.Range (1, 10).Select (Level).ToArray ();
		manager.drop_points = Enumerable.Range (1, 10).Select (DropPoint).ToArray ();
		manager.fuelup = Obj ("fuel-up sign", active: false);

		// All three panels start hidden, and each gets its own onRestart and onMenu buttons, of
		// which Do presses the one on the shown panel.
		manager.pause_panel = Obj ("pause panel", active: false);
		Press ("onResume", manager.pause_panel, manager.onResume);
		manager.lvl_comp_panel = Obj ("complete panel", active: false);
		manager.next_btn = Press ("Next", manager.lvl_comp_panel, manager.Next);
		manager.lvl_fail_panel = Obj ("fail panel", active: false);
		foreach (GameObject panel in new [] { manager.pause_panel, manager.lvl_comp_panel, manager.lvl_fail_panel }) {
			Press ("onRestart", panel, manager.onRestart);
			Press ("onMenu", panel, manager.onMenu);
		}
		foreach (var (name, click) in new (string, Action) [] {
			("onPause", manager.onPause), ("Play_Horn", manager.Play_Horn), ("Stop_Horn", manager.Stop_Horn),
			("Turn_onBack_lights", manager.Turn_onBack_lights), ("Turn_offBack_lights", manager.Turn_offBack_lights),
			("CameraToggler", manager.CameraToggler) })
			Press (name, hud, click);
		signs.AddRange (new [] { ("minimap", manager.minimap), ("fuel-up sign", manager.fuelup), ("pause panel", manager.pause_panel),
			("complete panel", manager.lvl_comp_panel), ("Next", manager.next_btn), ("fail panel", manager.lvl_fail_panel) });

		spawner = Obj ("BusUpdate").AddComponent<BusUpdate> ();
		// spawn1 to spawn10 lie at z = -5n, so spawn3 sits at (0, 0, -15).
		spawner.spawn_pt = Enumerable.Range (1, 10).Select (n => Obj ("spawn" + n, z: -5f * n).transform).ToArray ();
		// Each spawn point faces its level's stop: a quarter turn about y.
		foreach (Transform spawn in spawner.spawn_pt)
			spawn.rotation = new Quaternion { y = 0.7071f, w = 0.7071f };
		spawner.veh_manager = Obj ("vehicle manager");
		// A single vehicle slot, which Do reads as the bus to drive.
		spawner.veh_manager.AddComponent<EVP.VehicleManager> ().vehicles = new EVP.VehicleController[1];
		spawner.target_map = manager.minimap;
		// Gameplay buses stand at the root rather than under a garage.
		buses = new [] { MakeBus (1, null), MakeBus (2, null) };
		foreach (Bus bus in buses) {
			// MoveToBus finds the bus by this tag.
			bus.root.tag = "bus";
			bus.root.AddComponent<EVP.VehicleController> ();
			bus.health = Obj ("health", bus.root).AddComponent<Slider> ();
			// CarHealth gets the slider that Status reads as health.
			bus.root.AddComponent<CarHealth> ().Bus_health = bus.health;
			bus.root.AddComponent<checkparking> ();
			// The back lights start off, and backLights switches this one object.
			bus.lights = Obj ("back lights", bus.root, active: false);
			bus.root.AddComponent<backLights> ().lights = new [] { bus.lights };
			bus.root.AddComponent<Collider> ().radius = 2f;
		}
		Dress (spawner);
		sounds = new [] { manager.GPmusic, manager.LvlCompmusic, manager.LvlFailmusic, buses [0].horn, buses [1].horn };

		// The timer's Text sits on the timer object itself, so Status lists it as timer "59".
		// TimerScript counts the 60 seconds down and fails the level at zero.
		TimerScript timer = Obj ("timer").AddComponent<TimerScript> ();
		timer.timer_txt = timer.gameObject.AddComponent<Text> ();
		timer.seconds = 60f;
	}

	// Level n: its stop, its passengers waiting there and two hurdles on the way.
	static GameObject Level (int n)
	{
		// The level starts hidden, with its stop at x = 50.
		GameObject level = Obj ("level" + n, active: false);
		Stop ("stop" + n, level, 50f);
		// The group tag is spelled "passanger" as written, both here and in DropPoint.
		GameObject group = Obj ("passengers" + n, level, "passanger");
		for (int i = 0; i < 2; i++) {
			// "abc"[i] names the two passengers a and b (passenger1a, passenger1b), standing at x
			// = 52 and 53, z = 3, a few units from the stop. Their walk script starts disabled.
			GameObject civil = Obj ("passenger" + n + "abc" [i], group, "civil", x: 52f + i, z: 3f);
			civil.AddComponent<Animator> ();
			MoveToBus walk = civil.AddComponent<MoveToBus> ();
			walk.speed = 3f;
			walk.enabled = false;
		}
		for (int i = 0; i < 2; i++)
			Obj ("hurdle" + n + "ab" [i], level, "hurdle", x: 20f, z: i == 0 ? 10f : -10f).AddComponent<Collider> ().radius = 1f;
		return level;
	}

	// Drop point n: its stop, the passengers that get out there and the target they walk to.
	static GameObject DropPoint (int n)
	{
		// Unlike a level, a drop point is made active; its stop is at x = 200.
		GameObject drop = Obj ("droppoint" + n);
		Stop ("drop" + n, drop, 200f);
		GameObject group = Obj ("dropgroup" + n, drop, "passanger");
		for (int i = 0; i < 2; i++) {
			// Riders wait 1 second before walking at speed 3, and their script starts disabled.
			GameObject civil = Obj ("rider" + n + "abc" [i], group, "civil", x: 200f + i, z: 4f);
			civil.AddComponent<Animator> ();
			civil.AddComponent<Collider> ();
			GetOutofBus getOut = civil.AddComponent<GetOutofBus> ();
			getOut.speed = 3f;
			getOut.timeWait_beforewalk = 1f;
			getOut.enabled = false;
		}
		// The riders' target is a trigger at (200, 0, 10) holding a Destination.
		GameObject target = Obj ("target" + n, drop, "target", x: 200f, z: 10f);
		Collider area = target.AddComponent<Collider> ();
		area.radius = 1f;
		area.isTrigger = true;
		target.AddComponent<Destination> ();
		return drop;
	}

	static void Stop (string name, GameObject parent, float x)
	{
		// Stops are triggers tagged "parking", the tag that checkparking reacts to by switching
		// the stop off and holding the bus.
		Collider stop = Obj (name, parent, "parking", x: x).AddComponent<Collider> ();
		stop.radius = 2f;
		stop.isTrigger = true;
	}
}
