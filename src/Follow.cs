using UnityEngine;

public class Follow : MonoBehaviour {

	public Transform _target;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A Slerp factor of 1 returns the target itself, so the follower snaps to the target each
		// frame with no easing.
		transform.position = Vector3.Slerp(transform.position, _target.position, 1);
	}
}
