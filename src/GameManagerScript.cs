/*
 * Runs one gameplay level. Awake shows the level object chosen by the saved level index, and Start
 * plays music, hides every drop point and caches the bus and horn. checkDrop must run before the
 * second LoadCiviliansinBus call, which fuel_func starts after five seconds. The first call boards
 * passengers and later calls unload them. UI handlers pause through Time.timeScale and add
 * currency in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour {

	public GameObject minimap;
	public Button music_btn;
	public Sprite[] musicBtnSprite;
	public AudioSource GPmusic,LvlCompmusic,LvlFailmusic;

	public GameObject[] levels;
	public EVP.VehicleCameraController cameramode;
	public AudioSource scream;

	public GameObject[] drop_points;

	public GameObject fuelup;
	GameObject curent_bus;
	GameObject gameManager;
    GameObject Drop_pass;

	public GameObject pause_panel,lvl_comp_panel,lvl_fail_panel,next_btn;
    AudioSource Horn;
	bool pickup = true;
	bool isSmoothfollow = true;
	bool activemusic = true;
    void Awake()
    {
        Time.timeScale = 1;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first run shows levels[0];
        // checkDrop uses the same index for drop_points.
        int level = PlayerPrefs.GetInt(Constants.current_lvl);
        levels[level].SetActive(true);
    }
	// Use this for initialization
	void Start () {
        GPmusic.Play();
		closeAlldrop ();
		gameManager = GameObject.Find ("GameManager");
		curent_bus = GameObject.FindGameObjectWithTag ("bus");
		getbuss ();
		getHorn ();
	}
	void getbuss(){
		print ("color crnt "+PlayerPrefs.GetInt(Constants.curnt_color1));
		print ("color tyre "+PlayerPrefs.GetInt(Constants.curnt_tyre1));
	}
	void getHorn(){
		Horn = GameObject.FindGameObjectWithTag ("horn").GetComponent<AudioSource> ();
	}
	// Update is called once per frame
	void Update () {
	}

	void closeAlldrop(){
		for (int i = 0; i < drop_points.Length; i++) {
			drop_points [i].SetActive (false);
		}
	}

	void LoadCiviliansinBus(){
		// The first call boards passengers; every later call unloads them, because nothing here
		// sets pickup back to true.
		if (pickup) {
			pickup = false;
			GameObject civilians = GameObject.FindGameObjectWithTag ("passanger");
			// Each phase stores its group size, so a group with 6 children sets 6.
			Constants.curentLevel_civilians = civilians.transform.childCount;
			for (int i = 0; i < civilians.transform.childCount; i++) {
				civilians.transform.GetChild (i).GetComponent<MoveToBus> ().enabled = true;
			}
		} else {
			print ("dropinnggg now....");
			// Drop_pass is only assigned by checkDrop, so unloading needs checkDrop to have run
			// first.
			Drop_pass.SetActive(true);
			Constants.curentLevel_civilians = Drop_pass.transform.childCount;
			for (int i = 0; i < Drop_pass.transform.childCount; i++) {
				
				Drop_pass.transform.GetChild (i).GetComponent<GetOutofBus> ().enabled = true;
			}
		}
	}

	public void checkDrop(){
		int level = PlayerPrefs.GetInt (Constants.current_lvl);
		closeAlldrop ();
		drop_points [level].SetActive (true);
        // The group is cached before hiding because FindGameObjectWithTag does not find inactive
        // objects.
        Drop_pass = GameObject.FindGameObjectWithTag("passanger");
        Drop_pass.SetActive(false);

	}
	public void fuel_func(){
		TimerScript.stop = true;
		fuelup.SetActive (true);
		// The timer stops now; after 5 seconds waitforfuelup hides the fuel object and moves
		// passengers.
		Invoke ("waitforfuelup", 5f);
	}
	void waitforfuelup(){
		fuelup.SetActive (false);
        LoadCiviliansinBus();
        
    }

	public void Turn_onBack_lights(){
		curent_bus.GetComponent<backLights>().LightsUp();
	}
	public void Turn_offBack_lights(){
		curent_bus.GetComponent<backLights>().LightsDown();
	}
	public void onPause(){
        ShowAds.instance.ShowInter();
        minimap.SetActive(false);
		Button_sound ();
		// A scale of 0 freezes physics and deltaTime-driven motion until onResume, onRestart or
		// onMenu sets it back to 1.
		Time.timeScale = 0;
		pause_panel.SetActive (true);
	}
	public void onResume(){
		minimap.SetActive(true);
		Button_sound ();
		Time.timeScale = 1;
		pause_panel.SetActive (false);
	}

	public void onRestart(){
		minimap.SetActive(true);
		Button_sound ();
		Time.timeScale = 1;
		Application.LoadLevel ("Gameplay");
	}
	public void onMenu(){
		minimap.SetActive(true);
		Button_sound ();
		Time.timeScale = 1;
		Application.LoadLevel ("Menu");
	}
	public void Next(){
		Button_sound ();
		int level = PlayerPrefs.GetInt (Constants.current_lvl);
		// The incremented index is saved before reloading, so Awake in the new scene activates the
		// next level.
		level++;
		PlayerPrefs.SetInt (Constants.current_lvl,level);
		Application.LoadLevel ("Gameplay");
	}
	void Button_sound(){
		gameObject.GetComponent<AudioSource> ().Play ();
	}


	public void Level_Completed(){
        ShowAds.instance.ShowInter();
        minimap.SetActive(false);
        print ("lvl completed panel...");
		GPmusic.Stop ();
		LvlCompmusic.Play ();
		lvl_comp_panel.SetActive (true);
		int lvl_unlocked = PlayerPrefs.GetInt (Constants.total_lvl_unlockd);
		int current_Lvl = PlayerPrefs.GetInt (Constants.current_lvl);
        // Index 9 hides the Next button.
        if(current_Lvl==9)
        {
            next_btn.SetActive(false);
        }

		// Replaying a level below the unlocked count pays 240; otherwise it pays 380 and unlocks
		// the next, e.g. clearing level 3 with 3 unlocked stores 4.
		if (current_Lvl < lvl_unlocked) {
			int cash = 240;
			int curnt_cash = PlayerPrefs.GetInt (Constants.currency);
			curnt_cash += cash;
			PlayerPrefs.SetInt (Constants.currency, curnt_cash);
			print ("nothing happend. take money n go..");
		} else {
			int cash = 380;
			int curnt_cash = PlayerPrefs.GetInt (Constants.currency);
			curnt_cash += cash;
			PlayerPrefs.SetInt (Constants.currency, curnt_cash);

			current_Lvl++;
			PlayerPrefs.SetInt (Constants.total_lvl_unlockd, current_Lvl);
			print ("unlockd new level..");
		}


	}
	public void Level_failed(){
        ShowAds.instance.ShowInter();
        minimap.SetActive(false);
        int cash = 80;
		int curnt_cash = PlayerPrefs.GetInt (Constants.currency);
		curnt_cash += cash;
		PlayerPrefs.SetInt (Constants.currency, curnt_cash);
		print ("lvl failed...");
		TimerScript.stop = true;
		lvl_fail_panel.SetActive (true);
		GPmusic.Stop ();
		LvlFailmusic.Play ();
	}


	public void Play_Horn(){
		if (!Horn.isPlaying) {
			Horn.Play ();
		} else {
			Horn.Stop ();
			Horn.Play ();
		}
	}
	public void Stop_Horn(){
		Horn.Stop ();
	}

	public void CameraToggler(){

		// Each press alternates between the AttachTo and SmoothFollow camera modes.
		if (isSmoothfollow) {
			isSmoothfollow = false;
			cameramode.mode = EVP.VehicleCameraController.Mode.AttachTo;
		} else {
			isSmoothfollow = true;
			cameramode.mode = EVP.VehicleCameraController.Mode.SmoothFollow;
		}

	}

	public void Toggle_GPmusic(){
		if (activemusic) {
			// Sprite 1 shows music off and sprite 0 shows music on.
			music_btn.image.sprite = musicBtnSprite [1];
			GPmusic.Stop ();
			activemusic = false;
		} else {
			GPmusic.Play ();
			music_btn.image.sprite = musicBtnSprite [0];
			activemusic = true;
		}
	}
}
