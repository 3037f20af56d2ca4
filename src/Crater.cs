/*
 * Waits _startFadeOutAfter seconds, then lowers the sprite's alpha by _fadeSpeed times frame time
 * each frame until it reaches zero. At the default 0.9 the fade takes about 1.1 seconds.
 */
using UnityEngine;
using System.Collections;

public class Crater : MonoBehaviour {

	private SpriteRenderer _spriteRenderer;
	public float _startFadeOutAfter = 2f;
	public float _fadeSpeed = 0.9f;
	// Use this for initialization
	void Start () {
		_spriteRenderer = this.GetComponent<SpriteRenderer>();
		Invoke("StartFadeOut", _startFadeOutAfter);
	}
	
	void StartFadeOut () {
		StartCoroutine(FadeOut());
	}

	IEnumerator FadeOut()
	{
		// Waiting zero seconds yields for one frame. The coroutine then starts itself again,
		// making it a per-frame loop.
		yield	return new WaitForSeconds(0);
		if (_spriteRenderer.color.a > 0) {
			Color color = _spriteRenderer.color;
			color.a -= Time.deltaTime*_fadeSpeed;
			_spriteRenderer.color = color;
			
			StartCoroutine(FadeOut());
		}
	}

}
