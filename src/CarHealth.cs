using UnityEngine;

public class CarHealth : MonoBehaviour {

	public UnityEngine.UI.Slider Bus_health;

	// Use this for initialization
	void Start () {
		Bus_health.value = 15f;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Health starts at 15 and each "hurdle" hit costs 3, so the fifth hit brings it to 0 and fails
	/// the level.
	/// </summary>
	void OnCollisionEnter(Collision o){
		if (o.gameObject.tag == "hurdle" && Bus_health.value > 0f) {
			Bus_health.value -= 3f;
			if (Bus_health.value <= 0f) {
				GameObject.Find ("GameManager").GetComponent<GameManagerScript> ().Level_failed ();
			}
		}
	}
}
