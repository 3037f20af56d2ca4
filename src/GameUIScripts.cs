/*
 * Drives the in-game pause panel and a timed pop-up text. On start it registers itself with
 * GameManager, hides the panel and announces the objective unless a boss fight is running. Pausing
 * flips Time.timeScale together with the panel, the controls text and button, and the console
 * scroll animation. A pop-up sets its text, fades in, and a coroutine triggers the fade-out after
 * the given delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameUIScripts : MonoBehaviour {

	public GameObject _panel;
	private Transform _popUpTextTransform;

	void Start ()
	{
		GameManager.instance.gameMenu = this;
		// The leading slash makes Find search from the scene root, so the canvas may sit anywhere
		// relative to this object.
		_popUpTextTransform = transform.Find("/PlayerInfoCanvas/PopUpText");

		if(_panel.activeSelf)
		{
			_panel.SetActive(false);
		}

		if(!LevelCreator.instance.bossFight)
		{
			GameManager.Announce("Find the teleporter!", 5f);
		}
	}

	public void ReturnToMainMenu()
	{
		// Time scale survives scene loads, so leaving while paused would otherwise freeze the menu
		// scene.
		Time.timeScale = 1f;
		Application.LoadLevel(0);
	}

	public void ToggleFullScreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
		GameManager.instance.camScript.AdjustCamera();
	}

	public void PauseGame()
	{
		// Only exact 0 or 1 toggles; any other time scale leaves the pause state unchanged.
		if(Time.timeScale == 0f)
		{
			Time.timeScale = 1f;
			_panel.SetActive(false);
			if(!GameManager._controlsTextVisible)
			{
				GameManager._playerHandler1.UpdateControlsText(false);
			}
			GameManager._playerHandler1.ShowControlsButton();
			if(GameManager._playerHandler1._consoleAnimator)
			{
				GameManager._playerHandler1._consoleAnimator.Play("Scroll_out");
			}
		}
		else if(Time.timeScale == 1f)
		{
			Time.timeScale = 0f;
			_panel.SetActive(true);
			GameManager._playerHandler1.UpdateControlsText(true);
			GameManager._playerHandler1.HideControlsButton();
			if(GameManager._playerHandler1._consoleAnimator)
			{
				if(!GameManager._playerHandler1._consoleAnimator.enabled)
				{
					GameManager._playerHandler1._consoleAnimator.enabled = true;
				}
				// Normalized time 0 restarts the scroll-in from its first frame even if it was
				// mid-play.
				GameManager._playerHandler1._consoleAnimator.Play("Scroll_In", -1, 0f);
			}
		}
	}

	public void ShowPopUpText(string text, float popUpShowTime = 2f)
	{
		if(_popUpTextTransform)
		{
			_popUpTextTransform.GetComponent<Text>().text = text;
			Animator animator = _popUpTextTransform.GetComponent<Animator>();
			animator.SetBool("fade_out", false);
			animator.SetBool("fade_in", true);
			animator.enabled = true;
			// An earlier pop-up's fade is stopped, so the new one shows for its whole time.
			StopAllCoroutines();
			StartCoroutine(FadeOut(popUpShowTime));
		}
	}

	private IEnumerator FadeOut(float fadeOutTime)
	{
		// WaitForSeconds uses scaled time, so a pause holds the pop-up on screen until play
		// resumes.
		yield return new WaitForSeconds(fadeOutTime);
		if(_popUpTextTransform)
		{
			Animator animator = _popUpTextTransform.GetComponent<Animator>();
			animator.SetBool("fade_out", true);
			animator.SetBool("fade_in", false);
		}
	}
}
