/*
 * Copies the sprite renderer's sorting layer and order onto this particle system and, for blood,
 * switches the layer ID 0.2 seconds later.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
[RequireComponent(typeof(SpriteRenderer))]
public class SetParticleSortingLayer : MonoBehaviour {
	public SpriteRenderer sr;
	public bool blood;

	void Start () {
		particleSystem.renderer.sortingLayerID = sr.sortingLayerID;
		particleSystem.renderer.sortingOrder = sr.sortingOrder;
		if(blood){
			Invoke("SetLayer",0.2f);
		}
	}

	void SetLayer(){
		particleSystem.renderer.sortingLayerID = 4;
	}
}
