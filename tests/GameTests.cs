/*
 * Plays the game through Game.Start and Game.Do as a player would, checking the status lines,
 * stored PlayerPrefs values and scene objects that each task leaves. Every test starts from empty
 * PlayerPrefs. Play loads Menu afresh and runs commands, Then continues the running scene, and
 * Shown checks whether a named object is found. The expected numbers, such as starting cash 500,
 * prices and unlock values, come from the game scripts the tests drive.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// The game played through play/'s scenes and commands by a new player, one test a task.
/// </summary>
public class GameTests
{
	/// <summary>
	/// The whole first level: drive to the stop, about seven seconds for boarding, drive to the
	/// drop point, then ten seconds to finish. Tests take slices of it: [..^1] leaves out the last
	/// wait and [1..] leaves out "play".
	/// </summary>
	static readonly string[] level1 = { "play", "drive stop1", "wait 5", "wait 2", "drive drop1", "wait 10" };

	/// <summary>
	/// xUnit builds a new instance per test, so each test starts with no saved values, like a new
	/// player.
	/// </summary>
	public GameTests () { PlayerPrefs.DeleteAll (); }

	static string Play (params string[] commands)
	{
		// Loads Menu again, so a second Play within a test starts over from the garage with the
		// saved values kept.
		string status = Game.Start ();
		foreach (string command in commands)
			status = Game.Do (command);
		return status;
	}
	static string Then (params string[] commands)
	{
		// With no commands, Then returns null.
		string status = null;
		foreach (string command in commands)
			status = Game.Do (command);
		return status;
	}
	/// <summary>
	/// The tests rely on hidden objects not being found, as with level1 during level 3.
	/// </summary>
	static bool Shown (string name) { return GameObject.Find (name) != null; }

	[Fact]
	public void FirstRunSeedsDefaultsAndKeepsSavedValues ()
	{
		// Checks that first-run seeding leaves a stored value alone: 110000 stays, while the other
		// unlock keys get 100000.
		PlayerPrefs.SetInt (Constants.bus2_tyres_unlockd, 110000);
		Play ();
		Assert.Equal (500, PlayerPrefs.GetInt (Constants.currency));
		Assert.True (PlayerPrefs.HasKey (Constants.total_lvl_unlockd) && PlayerPrefs.HasKey (Constants.current_bus));
		foreach (string key in new [] { Constants.bus1_colors_unlockd, Constants.bus1_tyres_unlockd, Constants.bus1_horns_unlockd, Constants.bus2_colors_unlockd, Constants.bus2_horns_unlockd })
			Assert.Equal (100000, PlayerPrefs.GetInt (key));
		Assert.Equal (110000, PlayerPrefs.GetInt (Constants.bus2_tyres_unlockd));
	}

	[Fact]
	public void GarageOpensOnBusOneWithChoicesReset ()
	{
		// Even with current_bus stored as 1 and a bus-2 colour of 3, the garage opens showing bus1
		// and the colour reads 0.
		PlayerPrefs.SetInt (Constants.current_bus, 1);
		PlayerPrefs.SetInt (Constants.curnt_color2, 3);
		string status = Play ();
		Assert.Contains ("| bus1:", status);
		Assert.DoesNotContain ("status \"", status);
		Assert.Equal (0, PlayerPrefs.GetInt (Constants.curnt_color2));
		// Cash set after loading shows once Color_button runs.
		PlayerPrefs.SetInt (Constants.currency, 900);
		Assert.Contains ("Cash \"900\"", Then ("Color_button"));
	}

	[Fact]
	public void SwitchingBusShowsItWithItsOwnLooksAndLocks ()
	{
		// An unlock value of 100100 frees slot 3 besides slot 0, so the colour palette reads
		// locked 1 2 4 5 and icon 3 is off.
		PlayerPrefs.SetInt (Constants.bus2_colors_unlockd, 100100);
		Play ("Color_button");
		PlayerPrefs.SetInt (Constants.curnt_color2, 3);
		PlayerPrefs.SetInt (Constants.curnt_tyre2, 4);
		PlayerPrefs.SetInt (Constants.curnt_horn2, 5);
		string status = Then ("Next_Vehicle");
		Assert.Contains ("bus2: paint bus2 paint 3, tyres tyres 4, horn horn 5", status);
		Assert.Contains ("shown: Next |", status);
		Assert.False (GameObject.Find ("Garage").GetComponent<Bus_Selection> ().colors_lockd [3].activeSelf);
		Assert.Contains ("colours palette (locked: 1 2 4 5)", Then ("Color_button"));
	}

	[Fact]
	public void OpeningAPaletteShowsItAloneWithItsLocks ()
	{
		PlayerPrefs.SetInt (Constants.bus1_tyres_unlockd, 100100);
		// An unlock value of 100100 on bus1's tyres frees slot 3. Once the tyre palette is open,
		// the colour palette is no longer listed.
		string status = Play ("Color_button", "ChangeMaterial 1", "Tyre_button");
		Assert.Contains ("shown: tyres palette (locked: 1 2 4 5) |", status);
	}

	[Fact]
	public void PreviewShowsTheItemAndSavesOnlyUnlockedOnes ()
	{
		PlayerPrefs.SetInt (Constants.bus1_tyres_unlockd, 100100);
		// Previewing locked colour 2 paints the bus but keeps curnt_color1 at 0, showing LOCKED,
		// price 600 and Buy. Unlocked tyre 3 is saved and shows Next instead.
		string status = Play ("Color_button", "ChangeMaterial 2");
		Assert.Contains ("status \"LOCKED\" | BuyPrice \"600\" | shown: colours palette (locked: 1 2 3 4 5), Buy |", status);
		Assert.Contains ("paint bus1 paint 2", status);
		Assert.Equal (0, PlayerPrefs.GetInt (Constants.curnt_color1));
		status = Then ("Tyre_button", "ChangeTyre 3");
		Assert.Contains ("status \"UNLOCKED\" | shown: tyres palette (locked: 1 2 4 5), Next |", status);
		Assert.Contains ("tyres tyres 3", status);
		Assert.Equal (3, PlayerPrefs.GetInt (Constants.curnt_tyre1));
		Assert.Contains ("playing horn 4", Then ("Horn_button", "ChangeHorns 4"));
	}

	[Fact]
	public void BuyingTakesThePriceOnlyWithEnoughCash ()
	{
		// Colour 1 costs exactly the starting 500, leaving cash 0 and setting bus1's digit for
		// slot 1, so 100000 becomes 110000.
		string status = Play ("Color_button", "ChangeMaterial 1", "Purchase");
		Assert.Contains ("cash 0 |", status);
		Assert.Contains ("colours palette (locked: 2 3 4 5) |", status);
		Assert.Contains ("playing canBuy", status);
		Assert.Equal (110000, PlayerPrefs.GetInt (Constants.bus1_colors_unlockd));

		// With 499 cash the tyre for slot 1 is refused: cash stays and the unlock value is
		// unchanged.
		PlayerPrefs.SetInt (Constants.currency, 499);
		status = Then ("Tyre_button", "ChangeTyre 1", "Purchase");
		Assert.Contains ("cash 499 |", status);
		Assert.Contains ("playing cannotBuy", status);
		Assert.Equal (100000, PlayerPrefs.GetInt (Constants.bus1_tyres_unlockd));
	}

	[Fact]
	public void UnlockDigitsAreReadAndAddedBySlot ()
	{
		// Slot i reads and adds the digit worth 10^(5 - i): slot 5 adds 1 (100100 to 100101) and
		// slot 1 adds 10000 (to 110101).
		PlayerPrefs.SetInt (Constants.bus1_horns_unlockd, 100100);
		PlayerPrefs.SetInt (Constants.currency, 5000);
		Assert.Contains ("UNLOCKED", Play ("Horn_button", "ChangeHorns 3"));
		Assert.Contains ("LOCKED", Then ("ChangeHorns 4"));
		Then ("ChangeHorns 5", "Purchase");
		Assert.Equal (100101, PlayerPrefs.GetInt (Constants.bus1_horns_unlockd));
		Then ("ChangeHorns 1", "Purchase");
		Assert.Equal (110101, PlayerPrefs.GetInt (Constants.bus1_horns_unlockd));
	}

	[Fact]
	public void BusTwoKeepsItsOwnUnlocksAndChoices ()
	{
		// bus1 has slot 5 unlocked (100001). Buying colour 1 on bus2 changes only bus2's value and
		// choice, and back on bus1 the palette shows locked 1 2 3 4.
		PlayerPrefs.SetInt (Constants.bus1_colors_unlockd, 100001);
		Play ("Next_Vehicle", "Color_button", "ChangeMaterial 1", "Purchase", "ChangeMaterial 1");
		Assert.Equal (110000, PlayerPrefs.GetInt (Constants.bus2_colors_unlockd));
		Assert.Equal (100001, PlayerPrefs.GetInt (Constants.bus1_colors_unlockd));
		Assert.Equal (1, PlayerPrefs.GetInt (Constants.curnt_color2));
		Assert.Equal (0, PlayerPrefs.GetInt (Constants.curnt_color1));
		Assert.Contains ("colours palette (locked: 1 2 3 4)", Then ("Previous_Vehicle", "Color_button"));
	}

	[Fact]
	public void LevelStartsWithTheChosenBusAtItsSpawnPoint ()
	{
		// A stored current_lvl of 2 starts level 3 at spawn3. The chosen bus2 and its choices
		// carry over, and bus1 is hidden.
		PlayerPrefs.SetInt (Constants.current_lvl, 2);
		PlayerPrefs.SetInt (Constants.bus2_colors_unlockd, 100100);
		PlayerPrefs.SetInt (Constants.bus2_tyres_unlockd, 100100);
		PlayerPrefs.SetInt (Constants.bus2_horns_unlockd, 100100);
		string status = Play ("Next_Vehicle", "Color_button", "ChangeMaterial 3", "Tyre_button", "ChangeTyre 3", "Horn_button", "ChangeHorns 3", "play");
		Assert.StartsWith ("Gameplay level 3 |", status);
		Assert.Contains ("| bus2: paint bus2 paint 3, tyres tyres 3, horn horn 3,", status);
		Assert.Contains ("playing music", status);
		Assert.False (Shown ("bus1"));
		Assert.True (Shown ("level3") && !Shown ("level1"));
		GameObject bus = GameObject.Find ("bus2");
		Assert.True (bus.transform.position == GameObject.Find ("spawn3").transform.position);
		Assert.Equal (GameObject.Find ("spawn3").transform.rotation, bus.transform.rotation);
		Assert.Same (bus, GameObject.Find ("minimap").GetComponent<bl_MiniMap> ().m_Target);
		Assert.Same (bus, GameObject.Find ("vehicle manager").GetComponent<EVP.VehicleManager> ().vehicles [0].gameObject);
	}

	[Fact]
	public void PickUpHoldsTheBusThenBoardsAndOpensTheDropPoint ()
	{
		// The stop holds the bus, and passengers still stand after 4.8 seconds but walk 0.3
		// seconds later. Within 2 more seconds they have boarded, drop1 appears with its riders
		// hidden, and the used stop1 is gone.
		string status = Play ("play", "drive stop1");
		Assert.Contains ("fuel-up sign", status);
		Assert.Equal ("the bus is held and doesn't move", Then ("drive hurdle1a"));
		Then ("wait 4.8");
		Assert.False (GameObject.Find ("passenger1a").GetComponent<Animator> ().GetBool ("walking"));
		Then ("wait 0.3");
		Assert.True (GameObject.Find ("passenger1a").GetComponent<Animator> ().GetBool ("walking"));
		Assert.False (Shown ("drop1"));
		Then ("wait 2");
		Assert.False (Shown ("passengers1") || Shown ("passenger1b"));
		Assert.True (Shown ("drop1") && !Shown ("rider1a"));
		Assert.Equal ("there is no stop1 here", Then ("drive stop1"));
		Assert.Contains ("fuel-up sign", Then ("drive drop1"));
	}

	[Fact]
	public void DropOffCompletesTheNewestLevel ()
	{
		// Runs level 1 up to the drop-off. Riders appear within 5.2 seconds with the drop-off
		// camera on, and 10 seconds later the level is complete: cash goes from 500 to 880 and one
		// level counts as unlocked.
		Play (level1 [..^1]);
		Assert.Equal ("the bus is held and doesn't move", Then ("drive hurdle1a"));
		string status = Then ("wait 5.2");
		Assert.True (Shown ("rider1a"));
		Assert.Contains ("drop-off camera on", status);
		status = Then ("wait 10");
		Assert.Contains ("cash 880 |", status);
		Assert.Contains ("shown: complete panel, Next |", status);
		Assert.DoesNotContain ("drop-off camera", status);
		Assert.Equal (1, PlayerPrefs.GetInt (Constants.total_lvl_unlockd));
	}

	[Fact]
	public void ReplayPaysLessAndTheLastLevelHidesNext ()
	{
		// With three levels unlocked, replaying level 1 pays 240 (500 to 740) and keeps the count
		// at 3. Finishing level 10 from 9 unlocked shows the complete panel without Next and
		// raises the count to 10.
		PlayerPrefs.SetInt (Constants.total_lvl_unlockd, 3);
		Assert.Contains ("cash 740 |", Play (level1));
		Assert.Equal (3, PlayerPrefs.GetInt (Constants.total_lvl_unlockd));
		PlayerPrefs.SetInt (Constants.current_lvl, 9);
		PlayerPrefs.SetInt (Constants.total_lvl_unlockd, 9);
		string status = Play ("play", "drive stop10", "wait 7", "drive drop10", "wait 10");
		Assert.Contains ("shown: complete panel |", status);
		Assert.Equal (10, PlayerPrefs.GetInt (Constants.total_lvl_unlockd));
	}

	[Fact]
	public void TheFifthHurdleHitFailsTheLevel ()
	{
		// Four hurdle hits leave health 3 and no fail panel. The fifth hit fails the level, with
		// cash 580 and the fail music.
		string status = Play ("play", "drive hurdle1a", "drive hurdle1b", "drive hurdle1a", "drive hurdle1b");
		Assert.Contains ("health 3 |", status);
		Assert.DoesNotContain ("fail panel", status);
		status = Then ("drive hurdle1a");
		Assert.Contains ("shown: fail panel |", status);
		Assert.Contains ("cash 580 |", status);
		Assert.Contains ("playing fail music", status);
	}

	[Fact]
	public void TheTimerFailsTheLevelUnlessTheStopIsReached ()
	{
		// Waiting 61 seconds with the timer running ends at "0" and fails the level. Reaching the
		// stop first leaves it at "59" with no fail.
		string status = Play ("play", "wait 61");
		Assert.Contains ("timer \"0\"", status);
		Assert.Contains ("fail panel", status);
		status = Play ("play", "drive stop1", "wait 61");
		Assert.Contains ("timer \"59\"", status);
		Assert.DoesNotContain ("fail panel", status);
	}

	[Fact]
	public void PauseStopsTimeAndAsksForAnAd ()
	{
		// Console output is captured to catch the interstitial request that ShowAds prints.
		var output = new StringWriter ();
		TextWriter console = Console.Out;
		Console.SetOut (output);
		string status = Play ("play", "onPause");
		Console.SetOut (console);
		Assert.Contains ("interstitial", output.ToString ());
		Assert.Contains ("shown: pause panel |", status);
		Assert.Equal ("the game is paused", Then ("drive stop1"));
		Assert.Contains ("shown: minimap |", Then ("onResume"));
		Assert.Contains ("fuel-up", Then ("drive stop1"));
	}

	[Fact]
	public void APausedGameDoesNotCountTheWaitAtTheStop ()
	{
		// Ten paused seconds don't count toward the hold at the stop: after resuming, the fuel-up
		// sign is still up at 4.8 seconds and gone 0.3 seconds later.
		Play ("play", "drive stop1", "onPause", "wait 10", "onResume", "wait 4.8");
		Assert.True (Shown ("fuel-up sign"));
		Then ("wait 0.3");
		Assert.False (Shown ("fuel-up sign"));
	}

	[Fact]
	public void RestartMenuAndNextLoadTheirScenes ()
	{
		// Restarting while paused mid-boarding reloads level 1 with its passengers back. After
		// completing it, Next loads level 2, and onMenu from the pause panel returns to Menu.
		Play ("play", "drive stop1", "wait 6.3", "onPause", "onRestart");
		Assert.True (Shown ("passenger1a") && !Shown ("fuel-up sign"));
		Assert.Contains ("complete panel", Then (level1 [1..]));
		Assert.StartsWith ("Gameplay level 2 |", Then ("Next"));
		Assert.StartsWith ("Menu |", Then ("onPause", "onMenu"));
	}

	[Fact]
	public void HornPlaysFromTheStartAndStops ()
	{
		// Two presses still report horn 0 playing, and Stop_Horn silences it.
		Assert.Contains ("playing horn 0", Play ("play", "Play_Horn", "Play_Horn"));
		Assert.DoesNotContain ("playing horn", Then ("Stop_Horn"));
	}

	[Fact]
	public void CameraTogglesBetweenModes ()
	{
		// CameraToggler switches between AttachTo and SmoothFollow.
		Assert.Contains ("camera AttachTo", Play ("play", "CameraToggler"));
		Assert.Contains ("camera SmoothFollow", Then ("CameraToggler"));
	}

	[Fact]
	public void MusicTogglesWithItsButtonSprite ()
	{
		// Toggling the music also swaps the button's sprite between "music off" and "music on".
		Assert.DoesNotContain ("playing music", Play ("play", "Toggle_GPmusic"));
		Assert.Equal ("music off", GameObject.Find ("Toggle_GPmusic").GetComponent<UnityEngine.UI.Image> ().sprite.name);
		Assert.Contains ("playing music", Then ("Toggle_GPmusic"));
		Assert.Equal ("music on", GameObject.Find ("Toggle_GPmusic").GetComponent<UnityEngine.UI.Image> ().sprite.name);
	}

	[Fact]
	public void BackLightsFollowTheBrake ()
	{
		Assert.Contains ("back lights on", Play ("play", "Turn_onBack_lights"));
		Assert.Contains ("back lights off", Then ("Turn_offBack_lights"));
	}
}
