/*
 * Counts civilians entering this trigger and hides each one. When the count equals
 * Constants.curentLevel_civilians, it enables the bus's parking check, hides the camera and
 * completes the level a second later.
 */
using UnityEngine;

public class Destination : MonoBehaviour {

	Animator anim;
	Camera cam;
	int civilPicked;
	GameObject bus;

	// Use this for initialization
	void Start () {
		bus = GameObject.FindGameObjectWithTag ("bus");
		cam = GameObject.FindGameObjectWithTag ("cam").GetComponent <Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter(Collider other){
	
		if (other.gameObject.tag == "civil") {
			anim = other.gameObject.GetComponent<Animator>();
			anim.SetBool ("walking", false);
			civilPicked++;
			Check_AllCivils ();
			other.gameObject.SetActive (false);
		}

	}
	void Check_AllCivils(){
		if (Constants.curentLevel_civilians == civilPicked) {
			bus.GetComponent<checkparking> ().bus_enabler ();
			cam.gameObject.SetActive (false);
			// Invoke finds the method by name, so renaming lvl_comp breaks the delayed call.
			Invoke ("lvl_comp", 1f);
		}
	}
	void lvl_comp() {
		GameObject.Find ("GameManager").GetComponent<GameManagerScript> ().Level_Completed ();
	}
}
