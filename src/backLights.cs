/*
 * Switches every object in lights on together, or off together; with an empty array nothing
 * changes.
 */
using UnityEngine;

public class backLights : MonoBehaviour {

	public GameObject[] lights;

	public void LightsUp(){
		for (int i = 0; i < lights.Length; i++) {
			lights [i].SetActive (true);
		}
	}
	public void LightsDown(){
		for (int i = 0; i < lights.Length; i++) {
			lights [i].SetActive (false);
		}
	}
}
