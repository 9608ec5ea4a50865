using UnityEngine;

public class MoveToBus : MonoBehaviour {

	public float speed;
	Animator anim;
	GameObject bus;

	// Use this for initialization
	void Start () {
		anim = GetComponent<Animator> ();
		anim.SetBool ("walking", true);
		bus = GameObject.FindGameObjectWithTag ("bus");
	}
	
	// Update is called once per frame
	void Update () {
		float step = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards (transform.position, bus.transform.position, step);
		if (transform.position == bus.transform.position) {
			gameObject.SetActive (false);
			// LoadCiviliansinBus stored the group's size, so the count reaches 0 with the last one aboard.
			Constants.curentLevel_civilians--;
			if (Constants.curentLevel_civilians == 0) {
				// The group goes first, since checkDrop finds the drop point's group by the same tag.
				transform.parent.gameObject.SetActive (false);
				GameObject.Find ("GameManager").GetComponent<GameManagerScript> ().checkDrop ();
				bus.GetComponent<checkparking> ().bus_enabler ();
			}
		}
	}
}
