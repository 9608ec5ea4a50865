using UnityEngine;

public class checkparking : MonoBehaviour {

	/// <summary>
	/// A stop tagged "parking" is switched off so it counts once, and the bus is held there until
	/// bus_enabler lets it drive again.
	/// </summary>
	void OnTriggerEnter(Collider other){
		if (other.gameObject.tag == "parking") {
			other.gameObject.SetActive (false);
			GetComponent<EVP.VehicleController> ().enabled = false;
			GameObject.Find ("GameManager").GetComponent<GameManagerScript> ().fuel_func ();
		}
	}
	public void bus_enabler(){
		GetComponent<EVP.VehicleController> ().enabled = true;
	}
}
