using UnityEngine;
using UnityEngine.UI;

public class TimerScript : MonoBehaviour {

	public static bool stop;
	public Text timer_txt;
	public float seconds;

	// Use this for initialization
	void Start () {
		// stop is static, so the scene before may have left it set.
		stop = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (!stop) {
			seconds -= Time.deltaTime;
			if (seconds <= 0f) {
				seconds = 0f;
				stop = true;
				GameObject.Find ("GameManager").GetComponent<GameManagerScript> ().Level_failed ();
			}
			timer_txt.text = ((int)seconds).ToString ();
		}
	}
}
