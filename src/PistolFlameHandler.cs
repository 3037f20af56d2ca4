using UnityEngine;

public class PistolFlameHandler : MonoBehaviour {
	public float _visibleTime;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Removes the flash once _visibleTime seconds have elapsed.
		_visibleTime -= Time.deltaTime;
		if(_visibleTime < 0)
		{
			Destroy(gameObject);
		}
	}
}
