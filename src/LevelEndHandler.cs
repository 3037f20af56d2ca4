/*
 * Fades the level-end message in and out by setting animator flags on the text found under
 * Canvas/Text at start; FadeIn also enables that animator, while FadeOut leaves it enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelEndHandler : MonoBehaviour {

    Text _infoText;

	// Use this for initialization
	void Start ()
    {
        // FadeIn and FadeOut rely on this having run first, since _infoText is set only here.
        _infoText = transform.FindChild("Canvas/Text").GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void FadeIn()
    {
        _infoText.GetComponent<Animator>().SetBool("fade_in", true);
        _infoText.GetComponent<Animator>().SetBool("fade_out", false);
        _infoText.GetComponent<Animator>().enabled = true;
    }

    public void FadeOut()
    {
        _infoText.GetComponent<Animator>().SetBool("fade_out", true);
        _infoText.GetComponent<Animator>().SetBool("fade_in", false);
    }
}
