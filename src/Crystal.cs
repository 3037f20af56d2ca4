/*
 * Scales a crystal's juice by the number of teleports so far, and once _move is set, flies it
 * toward a UI target, nudges that target's zoom and destroys itself.
 */
using UnityEngine;

public class Crystal : MonoBehaviour {
	public bool exponentialHpProgression;
	
	private float juiceProgress;
	
	public bool _move;
	public Transform _crystalImageTR;
	private float _maxSpeed = 0.4f;
	private float _scale = 2f;
	
	public float juice = 50f;
	public float progressionAmount = 0.1f;
	public float juiceProgressionMultiplier = 1.0f;

	// Use this for initialization
	void Start () {
		if (exponentialHpProgression) {
			// The teleport term is squared here, e.g. amount 0.1 and 5 teleports give 1 + 0.25 =
			// 1.25, against 1.5 in the linear branch.
			juiceProgress = 1 + progressionAmount * GameManager.timesTeleported * (progressionAmount * GameManager.timesTeleported) * juiceProgressionMultiplier;
		} else {
			juiceProgress = 1 + progressionAmount * GameManager.timesTeleported * juiceProgressionMultiplier;
		}
		
		juice *= juiceProgress;
	}
	
	// Update is called once per frame
	void Update () {
		if( _move ){
			// The per-frame step grows by 2 each second, capped at 1.5 units.
			_maxSpeed += Time.deltaTime * 2;
			if(_maxSpeed > 1.5f)
				_maxSpeed = 1.5f;
			
			if(_crystalImageTR){
				transform.position = Vector3.MoveTowards( transform.position, _crystalImageTR.position, _maxSpeed);
				if(Vector3.Distance(transform.position, _crystalImageTR.position) < 0.1f){
					_crystalImageTR.parent.GetComponent<ZoomElement>().SetCurrentValue(1.2f);
					Destroy(gameObject);
				}
			} else {
				Destroy(gameObject);
			}
		}
	}
}
