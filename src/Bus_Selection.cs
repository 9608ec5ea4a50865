/*
 * Runs a two-bus customisation screen where the player previews and buys colours, tyres and horns,
 * and keeps all of its state in PlayerPrefs. Each tab button shows one of three palettes and
 * refreshes that palette's lock overlays. A Change* call previews an option on the shown bus. If
 * the option is unlocked it is saved as the bus's current choice; if it is locked, its price and
 * the Buy button are shown. Purchase then charges the cash pref and sets the matching unlock
 * digit, using the open palette and the option index remembered from the last Change* call. The
 * Final* methods re-apply saved choices so unbought previews in other categories don't linger.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Bus_Selection : MonoBehaviour {

	public GameObject Buy;
	public Text BuyPrice, Cash, status;
	public GameObject Next_btn;
	/// <summary>
	/// Indexed 0 for colours, 1 for tyres and 2 for horns; okayPurchase maps the open palette index
	/// to a category in the same order.
	/// </summary>
	public GameObject[] custom_palets;
	/// <summary>
	/// The lock overlays hold one entry per option, and check_locked_* touches indices 0 to 5, so
	/// each array needs at least six entries.
	/// </summary>
	public GameObject[] buses, colors_lockd, tyres_lockd, horns_lockd;
	public MeshRenderer Bus_1_mesh;
	public MeshRenderer[] Bus1_tyres;
	public MeshRenderer Bus_2_mesh;
	public MeshRenderer[] Bus2_tyres;
	public Material[] Bus1_mats, Bus_tyre_mats, Bus2_mats;
	public AudioSource Bus1_horn;
	public AudioClip[] horns;
	public AudioSource Bus2_horn;
	/// <summary>
	/// Price per option index. Index 0 costs 0, and the Constants defaults start that option
	/// unlocked. BuyPrice shows these values and Purchase parses them back.
	/// </summary>
	public int[] Colors_price = new int[]{
		0,500,600,700,800,1000
	};
	public int[] Tyres_price = new int[]{
		0,700,900,1000,1200,1300
	};
	public int[] Horns_price = new int[]{
		0,800,1000,1100,1300,1500
	};

	/// <summary>
	/// Option index from the last Change* call, read by okayPurchase. Any tab switch, bus switch or
	/// lock refresh sets it back to -1, so a purchase has to follow a Change* call made in the same
	/// palette.
	/// </summary>
	int purchase_value_called = -1;

	/// <summary>
	/// Bus index (0 or 1) read by check_locked_*. Next and Previous set it at once, so the lock
	/// refresh sees the new bus before Update copies it from the pref.
	/// </summary>
	int currntBus;
	public AudioSource Buy_Sound;
	public AudioClip canBuy, cannotBuy;

	/// <summary>
	/// Every scene start shows bus 0 and resets both buses' saved colour, tyre and horn choices to
	/// option 0. Unlock progress and cash are left unchanged.
	/// </summary>
	void Start () {
		status.text = string.Empty;
		close_palets ();
		PlayerPrefs.SetInt (Constants.current_bus, 0);
		currntBus = PlayerPrefs.GetInt (Constants.current_bus);

		close_buses ();
		buses [0].SetActive (true);

		PlayerPrefs.SetInt (Constants.curnt_color1, 0);
		PlayerPrefs.SetInt (Constants.curnt_tyre1, 0);
		PlayerPrefs.SetInt (Constants.curnt_horn1, 0);

		PlayerPrefs.SetInt (Constants.curnt_color2, 0);
		PlayerPrefs.SetInt (Constants.curnt_tyre2, 0);
		PlayerPrefs.SetInt (Constants.curnt_horn2, 0);
	}
	void Button_sound(){
		gameObject.GetComponent<AudioSource>().Play();
	}
	void close_palets(){
		for (int i = 0; i < custom_palets.Length; i++) {
			custom_palets [i].SetActive (false);
		}
	}

	/// <summary>
	/// Opens palette 0 and refreshes its locks, then hides Buy. It also reverts tyres and horns on
	/// the shown bus to their saved choices, which drops any unbought preview in those categories.
	/// </summary>
	public void Color_button(){
		status.text = string.Empty;
		Button_sound ();
		close_palets ();

		check_locked_Colors ();

		custom_palets [0].SetActive (true);

		Buy.SetActive (false);
		BuyPrice.text = string.Empty;

		//applying other cuz wen frm 1 bus to 2nd
		FinalTyre ();
		FinalHorns ();
	}
	/// <summary>
	/// Same steps as Color_button, but for palette 1, with colour and horn reverted to their saved
	/// choices.
	/// </summary>
	public void Tyre_button(){
		status.text = string.Empty;
		Button_sound ();
		close_palets ();

		check_locked_Tyres ();

		custom_palets[1].SetActive (true);

		Buy.SetActive (false);
		BuyPrice.text =string.Empty;

		//applying other cuz wen frm 1 bus to 2nd
		FinalColor ();
		FinalHorns ();
	}
	/// <summary>
	/// Same steps as Color_button, but for palette 2, with tyre and colour reverted to their saved
	/// choices.
	/// </summary>
	public void Horn_button(){
		status.text = string.Empty;
		Button_sound ();
		close_palets ();

		check_locked_Horns ();

		custom_palets[2].SetActive (true);

		Buy.SetActive (false);
		BuyPrice.text = string.Empty;

		//applying other cuz wen frm 1 bus to 2nd
		FinalTyre ();
		FinalColor ();
	}

	/// <summary>
	/// Applies the current bus's saved colour by copying properties from Bus1_mats or Bus2_mats.
	/// Bus 0 writes into material slot 1 of its mesh and bus 1 into slot 3.
	/// </summary>
	void FinalColor(){
		int val;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			val = PlayerPrefs.GetInt (Constants.curnt_color1);
			Bus_1_mesh.materials [1].CopyPropertiesFromMaterial (Bus1_mats [val]);
		} else {
			val = PlayerPrefs.GetInt (Constants.curnt_color2);
			Bus_2_mesh.materials[3].CopyPropertiesFromMaterial(Bus2_mats[val]);
		}
	}
	/// <summary>
	/// Puts the saved tyre material on every tyre renderer of the current bus; both buses draw from
	/// the shared Bus_tyre_mats.
	/// </summary>
	void FinalTyre(){
		int val;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			val = PlayerPrefs.GetInt (Constants.curnt_tyre1);
			for (int i = 0; i < Bus1_tyres.Length; i++) {
				Bus1_tyres [i].material = Bus_tyre_mats [val];
			}
		} else {
			val = PlayerPrefs.GetInt (Constants.curnt_tyre2);
			for (int i = 0; i < Bus2_tyres.Length; i++) {
				Bus2_tyres [i].material = Bus_tyre_mats [val];
			}
		}
	}
	/// <summary>
	/// Assigns the saved horn clip to the current bus's horn source without playing it.
	/// </summary>
	void FinalHorns(){
		int val;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			val = PlayerPrefs.GetInt (Constants.curnt_horn1);
			Bus1_horn.clip = horns [val];
		} else {
			val = PlayerPrefs.GetInt (Constants.curnt_horn2);
			Bus2_horn.clip = horns [val];
		}
	}

	/// <summary>
	/// The cash label mirrors the currency pref every frame, so it stays current without extra
	/// calls.
	/// </summary>
	void Update () {
		Cash.text = PlayerPrefs.GetInt (Constants.currency).ToString ();
		// Keeps currntBus in step with the pref that check_locked_* reads.
		currntBus = PlayerPrefs.GetInt (Constants.current_bus);
	}

	void close_buses(){
		for (int i = 0; i < buses.Length; i++) {
			buses [i].SetActive (false);
		}
	}

	/// <summary>
	/// Shows bus 1, closes any open palette, refreshes all three lock sets for that bus and applies
	/// its saved colour, tyre and horn.
	/// </summary>
	public void Next_Vehicle(){
		purchase_value_called = -1;
		status.text = string.Empty;
		Button_sound ();
		//close bus n open bus
		close_buses ();

		close_palets ();
		buses [1].SetActive (true);
		PlayerPrefs.SetInt (Constants.current_bus, 1);
		currntBus = 1;

		check_locked_Colors ();
		check_locked_Tyres ();
		check_locked_Horns ();

		Buy.SetActive (false);
		BuyPrice.text = string.Empty;

		FinalTyre ();
		FinalHorns ();
		FinalColor ();
	}
	/// <summary>
	/// Mirror of Next_Vehicle that returns to bus 0.
	/// </summary>
	public void Previous_Vehicle(){
		purchase_value_called = -1;
		status.text = string.Empty;
		Button_sound ();
		//close bus n open bus
		close_buses ();

		close_palets ();
		buses [0].SetActive (true);
		PlayerPrefs.SetInt (Constants.current_bus, 0);
		currntBus = 0;

		check_locked_Colors ();
		check_locked_Tyres ();
		check_locked_Horns ();

		Buy.SetActive (false);
		BuyPrice.text = string.Empty;

		FinalTyre ();
		FinalHorns ();
		FinalColor ();
	}

	/// <summary>
	/// Reads the current bus's six-digit unlock number, which holds one decimal digit per option
	/// with option 0 leftmost; a 0 digit shows that option's lock. The loop takes the last digit as
	/// option 5 and shifts right each step. For example, 110000 leaves options 0 and 1 unlocked and
	/// options 2 to 5 locked.
	/// </summary>
	void check_locked_Colors(){
		purchase_value_called = -1;
		int value;
		if (currntBus == 0) {
			value = PlayerPrefs.GetInt (Constants.bus1_colors_unlockd);
		} else {
			value = PlayerPrefs.GetInt (Constants.bus2_colors_unlockd);
		}
		// Every overlay starts shown, so any entries past index 5 stay locked.
		for (int i = 0; i < colors_lockd.Length; i++) {
			colors_lockd [i].SetActive (true);
		}
		for (int i = 5; i >= 0; i--) {
			if (value % 10 == 0) {
				colors_lockd [i].SetActive (true);
			} else {
				colors_lockd [i].SetActive (false);
			}
			value /= 10;
		}
	}
	/// <summary>
	/// Same digit scheme as check_locked_Colors, applied to tyres.
	/// </summary>
	void check_locked_Tyres(){
		purchase_value_called = -1;
		int value;
		if (currntBus == 0) {
			value = PlayerPrefs.GetInt (Constants.bus1_tyres_unlockd);
		} else {
			value = PlayerPrefs.GetInt (Constants.bus2_tyres_unlockd);
		}
		for (int i = 0; i < tyres_lockd.Length; i++) {
			tyres_lockd [i].SetActive (true);
		}
		for (int i = 5; i >= 0; i--) {
			if (value % 10 == 0) {
				tyres_lockd [i].SetActive (true);
			} else {
				tyres_lockd [i].SetActive (false);
			}
			value /= 10;
		}
	}
	/// <summary>
	/// Same digit scheme as check_locked_Colors, applied to horns.
	/// </summary>
	void check_locked_Horns(){
		purchase_value_called = -1;
		int value;
		if (currntBus == 0) {
			value = PlayerPrefs.GetInt (Constants.bus1_horns_unlockd);
		} else {
			value = PlayerPrefs.GetInt (Constants.bus2_horns_unlockd);
		}
		for (int i = 0; i < horns_lockd.Length; i++) {
			horns_lockd [i].SetActive (true);
		}
		for (int i = 5; i >= 0; i--) {
			if (value % 10 == 0) {
				horns_lockd [i].SetActive (true);
			} else {
				horns_lockd [i].SetActive (false);
			}
			value /= 10;
		}
	}

	/// <summary>
	/// Previews colour option value on the current bus and reads its lock state. Dividing by 10 (5
	/// - value) times brings that option's digit to the end. For value 1 and 110000, four divisions
	/// give 11, and 11 % 10 is 1, so the option is unlocked and saved. A locked option stays
	/// previewed but unsaved, and its price goes into BuyPrice.
	/// </summary>
	public void ChangeMaterial(int value){
		purchase_value_called = value;
		Button_sound ();
		int curnt_colors, check_value;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			Bus_1_mesh.materials[1].CopyPropertiesFromMaterial(Bus1_mats[value]);
			curnt_colors = PlayerPrefs.GetInt (Constants.bus1_colors_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_colors /= 10;
			}
			check_value = curnt_colors%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				// Only unlocked picks become the saved choice that the Final* methods re-apply.
				PlayerPrefs.SetInt (Constants.curnt_color1, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Colors_price [value].ToString ();
			}
		} else {
			Bus_2_mesh.materials[3].CopyPropertiesFromMaterial(Bus2_mats[value]);
			curnt_colors = PlayerPrefs.GetInt (Constants.bus2_colors_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_colors /= 10;
			}
			check_value = curnt_colors%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				PlayerPrefs.SetInt (Constants.curnt_color2, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Colors_price [value].ToString ();
			}
		}
	}
	/// <summary>
	/// Same flow as ChangeMaterial, applied to tyres: it previews on every tyre renderer, then
	/// either saves the option or offers it for sale.
	/// </summary>
	public void ChangeTyre(int value){
		purchase_value_called = value;
		Button_sound ();
		int curnt_tyres, check_value;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			for (int i = 0; i < Bus1_tyres.Length; i++) {
				Bus1_tyres [i].material = Bus_tyre_mats [value];
			}
			curnt_tyres = PlayerPrefs.GetInt (Constants.bus1_tyres_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_tyres /= 10;
			}
			check_value = curnt_tyres%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				PlayerPrefs.SetInt (Constants.curnt_tyre1, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Tyres_price [value].ToString ();
			}
		} else {
			for (int i = 0; i < Bus2_tyres.Length; i++) {
				Bus2_tyres [i].material = Bus_tyre_mats [value];
			}
			curnt_tyres = PlayerPrefs.GetInt (Constants.bus2_tyres_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_tyres /= 10;
			}
			check_value = curnt_tyres%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				PlayerPrefs.SetInt (Constants.curnt_tyre2, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Tyres_price [value].ToString ();
			}
		}
	}
	/// <summary>
	/// Plays the horn option once as a preview, stopping the source first if it is already playing.
	/// It then saves the option or offers it for sale the same way ChangeMaterial does.
	/// </summary>
	public void ChangeHorns(int value){
		purchase_value_called = value;
		int curnt_horns, check_value;
		if (PlayerPrefs.GetInt (Constants.current_bus) == 0) {
			if (Bus1_horn.isPlaying) {
				Bus1_horn.Stop ();
				Bus1_horn.PlayOneShot (horns [value]);
			} else {
				Bus1_horn.PlayOneShot (horns [value]);
			}
			curnt_horns = PlayerPrefs.GetInt (Constants.bus1_horns_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_horns /= 10;
			}
			check_value = curnt_horns%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				PlayerPrefs.SetInt (Constants.curnt_horn1, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Horns_price [value].ToString ();
			}
		} else {
			if (Bus2_horn.isPlaying) {
				Bus2_horn.Stop ();
				Bus2_horn.PlayOneShot (horns [value]);
			} else {
				Bus2_horn.PlayOneShot (horns [value]);
			}
			curnt_horns = PlayerPrefs.GetInt (Constants.bus2_horns_unlockd);
			for (int i = value; i < 5; i++) {
				curnt_horns /= 10;
			}
			check_value = curnt_horns%10;
			if (check_value == 1) {
				status.text = "UNLOCKED";
				Buy.SetActive (false);
				Next_btn.SetActive (true);
				PlayerPrefs.SetInt (Constants.curnt_horn2, value);
			} else {
				status.text = "LOCKED";
				Buy.SetActive (true);
				Next_btn.SetActive (false);
				BuyPrice.text = Horns_price [value].ToString ();
			}
		}
	}

	/// <summary>
	/// Parses the price from BuyPrice, which a locked Change* call filled in; the Buy button is
	/// only shown in that case. With enough cash, the unlock is written before the cash is
	/// deducted. Otherwise only the refusal sound plays.
	/// </summary>
	public void Purchase(){
		int curnt_cash = PlayerPrefs.GetInt (Constants.currency);
		int needed_amt = Convert.ToInt32 (BuyPrice.text);
		if (curnt_cash >= needed_amt) {
			okayPurchase ();
			Buy_Sound.PlayOneShot(canBuy);
			UpdateCash (needed_amt);
		} else {
			Buy_Sound.PlayOneShot (cannotBuy);
		}
	}
	/// <summary>
	/// Finds the open palette to choose the category, taking the last active one if several are
	/// active. It then adds the option's place value to that category's unlock number for the
	/// current bus. For example, buying tyre option 2 on bus 0 turns 100000 into 101000. If no
	/// palette is open, nothing is written. The final lock refresh also resets
	/// purchase_value_called.
	/// </summary>
	void okayPurchase(){
		int changing_value = 0;
		int additional_figure = 0;
		int activePalet = -1;
		for (int i = 0; i < custom_palets.Length; i++) {
			if (custom_palets [i].activeInHierarchy) {
				activePalet = i;
			}
		}
		int currnt_bs = PlayerPrefs.GetInt (Constants.current_bus);
		if (currnt_bs == 0) {
			switch (activePalet) {
			case 0:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus1_colors_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus1_colors_unlockd, changing_value);
				break;
			case 1:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus1_tyres_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus1_tyres_unlockd, changing_value);
				break;
			case 2:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus1_horns_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus1_horns_unlockd, changing_value);
				break;
			default:
				break;
			}
		} else {
			switch (activePalet) {
			case 0:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus2_colors_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus2_colors_unlockd, changing_value);
				break;
			case 1:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus2_tyres_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus2_tyres_unlockd, changing_value);
				break;
			case 2:
				additional_figure = AdditionalFigure (purchase_value_called);
				changing_value = PlayerPrefs.GetInt (Constants.bus2_horns_unlockd);
				changing_value += additional_figure;
				PlayerPrefs.SetInt (Constants.bus2_horns_unlockd, changing_value);
				break;
			default:
				break;
			}
		}
		status.text = string.Empty;
		Buy.SetActive (false);
		print ("purchase successful..");

		check_locked_Colors ();
		check_locked_Tyres ();
		check_locked_Horns ();
	}
	/// <summary>
	/// Maps option indices 1 to 5 onto decimal places of the six-digit unlock number, from 1 →
	/// 10000 down to 5 → 1; any other index gives -1.
	/// </summary>
	int AdditionalFigure(int pos){
		int value = -1;
		switch (pos) {
		case 1:
			value = 10000;
			break;
		case 2:
			value = 1000;
			break;
		case 3:
			value = 100;
			break;
		case 4:
			value = 10;
			break;
		case 5:
			value = 1;
			break;
		default:
			break;
		}
		return value;
	}

	/// <summary>
	/// Subtracts the price from the stored cash and updates the label immediately.
	/// </summary>
	void UpdateCash(int amt){
		int curnt_value = PlayerPrefs.GetInt (Constants.currency);
		curnt_value -= amt;		
		PlayerPrefs.SetInt (Constants.currency, curnt_value);
		Cash.text = curnt_value.ToString ();
	}
}
