/*
 * Destroys its object 0.1 seconds before its particle system's duration ends.
 */
using UnityEngine;

public class DestoyParticleSystem : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Invoke("DestroySystem", gameObject.GetComponent<ParticleSystem>().duration - 0.1f );
	}
	
	public void DestroySystem(){
		Destroy(gameObject);
	}
}
