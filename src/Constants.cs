/*
 * Defines the PlayerPrefs key strings shared by the game's scripts, along with a few static
 * counters. On Start it writes default values only for keys that are not yet stored, so saved
 * progress is kept.
 */
using UnityEngine;

/// <summary>
/// Holds the PlayerPrefs key names and seeds their defaults on first run.
/// </summary>
public class Constants : MonoBehaviour {

	/// <summary>
	/// Static counters shared across scripts; Destination compares its pickup count against
	/// curentLevel_civilians.
	/// </summary>
	public static int checkptCounts;
	public static int parkingCounts;
	public static int curentLevel_civilians;

	public static string
	current_lvl = "curnt_lvl",
	total_lvl_unlockd = "lvl_unlocked";

	public static string onMenu = "onmenu";

	public static string
	current_bus = "curnt_bus",
	bus1_colors_unlockd = "bus_1_color",
	bus1_tyres_unlockd = "bus_1_tyres",
	bus1_horns_unlockd = "bus_1_horns",
	bus2_colors_unlockd = "bus_2_color",
	bus2_tyres_unlockd = "bus_2_tyres",
	bus2_horns_unlockd = "bus_2_horns";

	public static string
	curnt_color1 = "curnt_color1",
	curnt_horn1 = "curnt_horn1",
	curnt_tyre1 = "curnt_tyre1",
	curnt_color2 = "curnt_color2",
	curnt_horn2 = "curnt_horn2",
	curnt_tyre2 = "curnt_tyre2";

	public static string
	currency = "cash";

	/// <summary>
	/// Seeds 500 cash, level 0 and bus 0, each only when its key is missing.
	/// </summary>
	void Start () {
		if (!PlayerPrefs.HasKey (currency)) {
			PlayerPrefs.SetInt (currency, 500);
		}
		if (!PlayerPrefs.HasKey (total_lvl_unlockd)) {
			PlayerPrefs.SetInt (total_lvl_unlockd, 0);
		}
		bus_1 ();
		bus_2 ();
		if (!PlayerPrefs.HasKey (current_bus)) {
			PlayerPrefs.SetInt (current_bus, 0);
		}
	}

	void Update () {
	
	}

	/// <summary>
	/// In the six-digit unlock scheme, 100000 leaves only option 0 unlocked in each of bus 1's
	/// categories; bus_2 does the same for bus 2.
	/// </summary>
	void bus_1 (){
		if (!PlayerPrefs.HasKey (bus1_colors_unlockd)) {
			PlayerPrefs.SetInt (bus1_colors_unlockd, 100000);
		}
		if (!PlayerPrefs.HasKey (bus1_tyres_unlockd)) {
			PlayerPrefs.SetInt (bus1_tyres_unlockd, 100000);
		}
		if (!PlayerPrefs.HasKey (bus1_horns_unlockd)) {
			PlayerPrefs.SetInt (bus1_horns_unlockd, 100000);
		}

	}
	void bus_2 (){
		if (!PlayerPrefs.HasKey (bus2_colors_unlockd)) {
			PlayerPrefs.SetInt (bus2_colors_unlockd, 100000);
		}
		if (!PlayerPrefs.HasKey (bus2_tyres_unlockd)) {
			PlayerPrefs.SetInt (bus2_tyres_unlockd, 100000);
		}
		if (!PlayerPrefs.HasKey (bus2_horns_unlockd)) {
			PlayerPrefs.SetInt (bus2_horns_unlockd, 100000);
		}
	}
}
