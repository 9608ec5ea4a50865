/*
 * Moves a passenger to the object tagged "target" after timeWait_beforewalk seconds, setting the
 * Animator's walking flag, and enables the "cam" camera on start.
 */
using UnityEngine;

public class GetOutofBus : MonoBehaviour {

	public float timeWait_beforewalk;
	public float speed;
	Animator anim;
	Camera cam;
	bool walk;

	Transform target;
	// Use this for initialization
	void Start () {
		print ("o yeah !");
		anim = GetComponent<Animator> ();
		cam = GameObject.FindGameObjectWithTag ("cam").GetComponent<Camera> ();
		cam.enabled = true;
		target = getDoor ();

	}
	
	// Update is called once per frame
	void Update () {
		if (walk) {
			float step = speed * Time.deltaTime;
			// MoveTowards never overshoots, so the passenger stops exactly on the target.
			transform.position = Vector3.MoveTowards (transform.position, target.transform.position, step);
		}
	}

	Transform getDoor(){
		Transform v = GameObject.FindGameObjectWithTag ("target").transform;
		Invoke ("enableWalk", timeWait_beforewalk);
		return v;
	}
	void enableWalk(){
		anim.SetBool ("walking", true);
		walk = true;
	}
}
